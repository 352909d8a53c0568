/*
 * Contract for one controller connection: addresses, ports, an event mask, flags for transfers in
 * progress and the latest error and status values, all settable by callers except ConnectionID and
 * UpDownInProcess. Messages go out as a parameter pair, with the reply object passed by ref; three
 * send variants cover plain, file transfer and synchronous sends.
 */
using System.Net;
using System.Threading;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public interface IMMCConnection
    {
        int ConnectionID { get; }
        uint EventMask { get; set; }

        IPAddress HostAddress { get; set; }

        IPAddress DestinationAddress { get; set; }

        int TcpPort { get; set; }

        int CbUdpPort { get; set; }

        /// <summary>
        /// These three transfer flags are writable, while UpDownInProcess on its own is read-only.
        /// </summary>
        bool FWInProcess { get; set; }

        bool DlResFileInProcess { get; set; }

        bool UploadUserFileInProcess { get; set; }

        bool UpDownInProcess { get; }

        string LastTftpError { get; set; }

        IDCommands LastErrorCommand { get; set; }

        MMCErrors LastError { get; set; }

        LibraryErrors LastLibraryError { get; set; }

        ushort LastStatus { get; set; }

        bool WarningsOn { get; set; }

        ManualResetEvent WaitHandle { get; set; }

        /// <summary>
        /// usePoll chooses how the socket check is made.
        /// </summary>
        bool IsSocketConnected(bool usePoll);

        object SendSyncObj{ get; }

        /// <summary>
        /// Because outParam is passed by ref, the call can replace the reply object itself and not
        /// only fill it.
        /// </summary>
        void SendMessage(IInParam inParam, ref IOutParam outParam);

        /// <summary>
        /// The file transfer variant also takes an IGMASOperatable for the operation in progress.
        /// </summary>
        void SendMessageFileTransfer(IInParam inParam, ref IOutParam outParam, IGMASOperatable server);

        /// <summary>
        /// The synchronous variant adds a single-axis callback, the axis it concerns and a timeout.
        /// </summary>
        void SendSyncMessage(IInParam inParam, ref IOutParam outParam, SingleAxisCBFunc cb, IMMCAxis singleAxis, int timeout);
    }
}

/*
 * Declares the TFTP server interface and its helper types. ITFTP starts on a host IP and takes a
 * root directory, and it reports the transfer count and each transfer's progress by index through
 * out parameters. GetFileDelegate supplies a Stream for a requested file name and transfer mode.
 */
using System;
using System.IO;
using System.Diagnostics.Eventing;
using System.Security.Cryptography;

namespace SyreLio.GMAS.EASComponents.TFTP
{
    public delegate System.IO.Stream GetFileDelegate(string filename, string mode);
    public delegate bool BoolEventHandler(object sender, EventArgs e);

    public interface ITFTP
    {
        void Start(string hostIP);
        void Stop();
        void SetRootDir(string path);
        void GetStatus(string name, string ip, out string status, out int persent);

        void GetTransfersNumber(out int num);
        void GetTransferStatus(int num, out string file, out string peer, out string status, out Int64 percents, out Int64 transferedLength, out string type, out string error);
    }

    public enum TFTP_ServerStatus
    {
        NotReady,
        Ready,
        Started,
        Busy
    }
}

/*
 * Declares the older SDO command set, every member of which is marked Obsolete, so each call draws
 * a compiler warning that points to DownloadSDO and UploadSDO on IMMCNode. SendSdoCmd takes a
 * service byte and returns its result through a ref IOutParam. The upload forms return an Int32,
 * and the download forms take the value as an Int32 with a separate length. Every method has an
 * overload without the timeout. The upload and download forms also have one without the slave ID.
 */
using System;
using System.Linq;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public interface IMMCSendSDO
    {
        /// <summary>
        /// The data is an Int32 here, so wider values need the typed or Ex overloads on IMMCNode.
        /// </summary>
        [Obsolete("This method is obsolete. " +
                  "Call DownloadSDO or UploadSDO from IMMCNode instead.")]
        void SendSdoCmd(Int32 lData, Byte ucService, Byte ucSubIndex,
                        UInt32 ulDataLength, UInt16 usIndex, UInt16 usSlaveID,
                        ref IOutParam outParam, int timeout);

        [Obsolete("This method is obsolete. " +
                 "Call DownloadSDO or UploadSDO from IMMCNode instead.")]
        void SendSdoCmd(Int32 lData, Byte ucService, Byte ucSubIndex,
                        UInt32 ulDataLength, UInt16 usIndex, UInt16 usSlaveID,
                        ref IOutParam outParam);

        [Obsolete("This method is obsolete. " +
                 "Call UploadSDO from IMMCNode instead.")]
        Int32 SendSdoUploadCmd(Byte ucSubIndex, UInt32 ulDataLength, UInt16 usIndex,
                        UInt16 usSlaveID, int timeout);
        
        [Obsolete("This method is obsolete. " +
                 "Call UploadSDO from IMMCNode instead.")]
        Int32 SendSdoUploadCmd(Byte ucSubIndex, UInt32 ulDataLength, UInt16 usIndex,
                        UInt16 usSlaveID);

        [Obsolete("This method is obsolete. " +
                 "Call UploadSDO from IMMCNode instead.")]
        Int32 SendSdoUploadCmd(Byte ucSubIndex, UInt32 ulDataLength, UInt16 usIndex);

        [Obsolete("This method is obsolete. " +
                 "Call DownloadSDO from IMMCNode instead.")]
        void SendSdoDownloadCmd(Int32 lData, Byte ucSubIndex, UInt32 ulDataLength,
                       UInt16 usIndex, UInt16 usSlaveID, int timeout);

        [Obsolete("This method is obsolete. " +
                 "Call DownloadSDO from IMMCNode instead.")]
        void SendSdoDownloadCmd(Int32 lData, Byte ucSubIndex, UInt32 ulDataLength,
                       UInt16 usIndex, UInt16 usSlaveID);
        
        [Obsolete("This method is obsolete. " +
                 "Call DownloadSDO from IMMCNode instead.")]
        void SendSdoDownloadCmd(Int32 lData, Byte ucSubIndex, UInt32 ulDataLength, 
                       UInt16 usIndex);
    }
}

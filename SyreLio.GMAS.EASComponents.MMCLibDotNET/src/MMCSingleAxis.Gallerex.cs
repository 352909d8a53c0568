/*
 * Sends read and write requests for interpreter variables on the drive behind this axis. Each
 * variable is named by a two-byte code and may carry an array index. Every method validates the
 * code, packs a small payload into an InterCmdArgsIN addressed by COB_ID, and sends it with
 * SendMessage or, for the blocking reads, SendSyncMessage. The response is then cast to
 * DefaultOutputArgs and passed to CheckDeviceError. The synchronous reads also hold
 * _syncSendLockObj while they clear IsNewReply, send, and then decode _replyCallbackData. Any
 * failure is copied into LastLibraryError, LastError and LastStatus before an MMCException reaches
 * the caller.
 */
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;
using System;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Handles functions relating to a single drive axis.
    /// </summary>
    public partial class MMCSingleAxis : MMCNode, IMMCSingleAxis
    {
        #region Public GMAS extended variables methods

        /// <summary>
        /// Performs an asynchronous 'get' method of interpretter integer variables supplied as array.
        /// </summary>
        public void GallerexGetAsyncIntArray(byte[] cCmd, short iArrayIdx)
        {
            // The request object is built before the name is validated so that a validation error
            // can report its CommandID, axis name, axis reference and DataOut.
            InterCmdArgsIN sendParams = new InterCmdArgsIN(0);
            sendParams.AxisReference = axisRef;
            sendParams.AxisName = AxisName;
            // check the command string
            if ((cCmd == null) || (cCmd.Length < 2))
                MMCException.Throw(hndl, "GallerexGetAsyncFloatArray Exception", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), sendParams.AxisName, sendParams.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, sendParams.DataOut(), null);

            // Only the first two bytes of cCmd form the variable name, so a longer array
            // contributes just those two. The byte-to-char-to-byte round trip keeps every value
            // from 0 to 255 unchanged.
            char[] s = new char[] { (char)cCmd[0], (char)cCmd[1] };
            string cmdStr = new string(s).ToUpper();
            // The bitwise OR merges the drive's DriveID into the bits of the PDO2_tx base
            // identifier, so each drive gets its own identifier.
            sendParams.COB_ID = (ushort)(CanValues.PDO2_tx | DriveID);
            // The payload is four bytes: two name bytes followed by the two bytes of the array
            // index.
            sendParams.CmdLength = 4;
            sendParams.pData[0] = (byte)s[0];
            sendParams.pData[1] = (byte)s[1];
            // BitConverter uses host byte order. An index of 5 therefore becomes 05 00 on a
            // little-endian host, with pData[2] = 0x05 and pData[3] = 0x00.
            byte[] b = BitConverter.GetBytes(iArrayIdx);
            sendParams.pData[2] = b[0];
            sendParams.pData[3] = b[1];
            sendParams.CmdType = INTERP_CMD_TYPE.INTERP_CMD_TYPE_GET; // mark as get.

            // A DefaultOutputArgs is passed by ref. SendMessage may replace it, which is why its
            // type is checked again after the call.
            IOutParam recieveParams = new DefaultOutputArgs();
            // execute
            try
            {
                // The method returns once this send and the device-error check finish. No variable
                // value is read or returned here.
                SendMessage(sendParams, ref recieveParams);
            }
            catch (MMCException ex)
            {
                // The error details are stored on the axis first so they stay available after the
                // exception is rethrown to the caller.
                LastLibraryError = ex.LibraryError; LastError = ex.MMCError; LastStatus = ex.Status;
                throw ex;
            }
            // The as-cast yields null if the response object is not a DefaultOutputArgs. That case
            // is reported as a library data error with status 0.
            DefaultOutputArgs swappedReceiveParams = recieveParams as DefaultOutputArgs;
            if (swappedReceiveParams == null)
            {
                // The Last* fields are set to match the data error before it is raised, so they
                // agree with the exception the caller receives.
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR; LastError = MMCErrors.NC_OK; LastStatus = 0;
                MMCException.Throw(hndl, "GallerexGetAsyncFloatArray Exception", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), sendParams.AxisName, sendParams.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, sendParams.DataOut(), null);
            }
            CheckDeviceError("GallerexGetAsyncFloatArray", (IInParam)sendParams, (SwapOutParam)swappedReceiveParams); // check device error everytime packet is recieved
        }

        /// <summary>
        /// Performs an asynchronous 'get' method of interpretter integer variable.
        /// </summary>
        public void GallerexGetAsyncIntParam(byte[] cCmd)
        {
            // This builds the same request as GallerexGetAsyncIntArray, but for a plain variable
            // with no index.
            InterCmdArgsIN sendParams = new InterCmdArgsIN(0);
            sendParams.AxisReference = axisRef;
            sendParams.AxisName = AxisName;
            // check the command string
            if ((cCmd == null) || (cCmd.Length < 2))
                MMCException.Throw(hndl, "GallerexCallAsync Exception", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), sendParams.AxisName, sendParams.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, sendParams.DataOut(), null);

            char[] s = new char[] { (char)cCmd[0], (char)cCmd[1] };
            string cmdStr = new string(s).ToUpper();
            sendParams.COB_ID = (ushort)(CanValues.PDO2_tx | DriveID);
            sendParams.CmdLength = 4;
            // The layout is identical to the array form with index 0 and no flag bit, so the
            // payload is the two name bytes followed by 00 00.
            sendParams.pData[0] = (byte)s[0];
            sendParams.pData[1] = (byte)s[1];
            sendParams.pData[2] = 0;
            sendParams.pData[3] = 0;
            sendParams.CmdType = INTERP_CMD_TYPE.INTERP_CMD_TYPE_GET; // mark as get.

            IOutParam recieveParams = new DefaultOutputArgs();
            // execute
            try
            {
                // Sending, error capture, the response type check and the device-error check
                // follow the same sequence as in the array form above.
                SendMessage(sendParams, ref recieveParams);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError; LastError = ex.MMCError; LastStatus = ex.Status;
                throw ex;
            }
            DefaultOutputArgs swappedReceiveParams = recieveParams as DefaultOutputArgs;
            if (swappedReceiveParams == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR; LastError = MMCErrors.NC_OK; LastStatus = 0;
                MMCException.Throw(hndl, "GallerexGetAsyncIntParam Exception", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), sendParams.AxisName, sendParams.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, sendParams.DataOut(), null);
            }
            CheckDeviceError("GallerexGetAsyncIntParam", (IInParam)sendParams, (SwapOutParam)swappedReceiveParams); // check device error everytime packet is recieved
        }

        /// <summary>
        /// This function performs a synchronous 'GET' method of a GMAS variable.
        /// The function returns only when a reply is recieved. If no reply is recieved the function times out.
        /// </summary>
        public void GallerexGetSyncArray(byte[] cCmd, short iArrayIdx, ref float fVal)
        {
            // The lock serialises the synchronous calls that use _syncSendLockObj. Because of it,
            // IsNewReply and _replyCallbackData, which are shared per axis, belong to one request
            // at a time.
            lock (_syncSendLockObj)
            {
                // The reply flag is cleared before sending, so a reply left over from an earlier
                // request cannot satisfy this one.
                this.IsNewReply = false;
                InterCmdArgsIN sendParams = new InterCmdArgsIN(1);
                sendParams.AxisReference = axisRef;
                sendParams.AxisName = AxisName;
                // check the command string
                if (cCmd == null || cCmd.Length < 2)
                    MMCException.Throw(hndl, "GallerexGetAsyncFloatArray Exception", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), sendParams.AxisName, sendParams.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, sendParams.DataOut(), null);

                // As in the asynchronous forms, only cCmd[0] and cCmd[1] are used as the variable
                // name.
                char[] s = new char[] { (char)cCmd[0], (char)cCmd[1] };
                sendParams.COB_ID = (ushort)(CanValues.PDO2_tx | DriveID);
                sendParams.CmdLength = 4;
                sendParams.pData[0] = (byte)s[0];
                sendParams.pData[1] = (byte)s[1];
                // Example: index 5 gives b = {0x05, 0x00} on a little-endian host. After the flag
                // below is ORed into the high byte, the payload reads name, name, 05, 80.
                byte[] b = BitConverter.GetBytes(iArrayIdx);
                sendParams.pData[2] = b[0];
                sendParams.pData[3] = b[1];
                sendParams.pData[3] |= 0x80; // mark as Float.
                sendParams.CmdType = INTERP_CMD_TYPE.INTERP_CMD_TYPE_GET; // mark as get.

                IOutParam recieveParams = new DefaultOutputArgs();
                // execute
                try
                {
                    // SendSyncMessage is used here instead of SendMessage. Once it returns,
                    // IsNewReply shows whether a callback reply arrived for this request.
                    SendSyncMessage(sendParams, ref recieveParams);
                }
                catch (MMCException ex)
                {
                    LastLibraryError = ex.LibraryError; LastError = ex.MMCError; LastStatus = ex.Status;
                    throw ex;
                }
                // If the response object is not a DefaultOutputArgs, a data error is raised before
                // any reply data is looked at.
                DefaultOutputArgs swappedReceiveParams = recieveParams as DefaultOutputArgs;
                if (swappedReceiveParams == null)
                {
                    LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR; LastError = MMCErrors.NC_OK; LastStatus = 0;
                    MMCException.Throw(hndl, "GallerexGetAsyncFloatArray Exception", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), sendParams.AxisName, sendParams.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, sendParams.DataOut(), null);
                }
                CheckDeviceError("GallerexGetAsyncFloatArray", (IInParam)sendParams, (SwapOutParam)swappedReceiveParams); // check device error everytime packet is recieved

                // wait for reply
                if (!this.IsNewReply)
                {
                    // If IsNewReply is still false, the request counts as a receive timeout. In
                    // that case _replyCallbackData is never read and fVal keeps the caller's
                    // value.
                    MMCException.Throw(hndl, "No Callback Reply", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), AxisName, AxisReference, LibraryErrors.MMC_LIB_RCV_TIMEOUT_ERR, MMCErrors.NC_OK, 0, sendParams.DataOut(), null);
                }
                // Get reply callback data
                ushort usAxisRef = ((this.IsLittleEndian) ? this._replyCallbackData.usAxisRef : SwappedParam.Swap(this._replyCallbackData.usAxisRef));
                // The reply header fields are swapped into host order only when IsLittleEndian is
                // false. Otherwise they are used as received.
                if (this.IsLittleEndian)
                {
#pragma warning disable 219
                    ushort usCOB_ID = this._replyCallbackData.usCOB_ID;
#pragma warning restore 219
                }
                else
                {
#pragma warning disable 219
                    ushort usCOB_ID = SwappedParam.Swap(this._replyCallbackData.usCOB_ID);
#pragma warning restore 219
                }
                // The error ID and status are decoded with the same byte-order rule as the axis
                // reference.
                short sErrorID = ((this.IsLittleEndian) ? this._replyCallbackData.usErrorID : SwappedParam.Swap(this._replyCallbackData.usErrorID));
                ushort usStatus = ((this.IsLittleEndian) ? this._replyCallbackData.usStatus : SwappedParam.Swap(this._replyCallbackData.usStatus));

                // A nonzero error ID from the drive is raised as that MMCErrors value, together
                // with the decoded status. The library error is NoError in this case.
                if (sErrorID != 0)
                {
                    MMCException.Throw(hndl, "GallerexGetSyncFloatParam DriveError", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), AxisName, AxisReference, LibraryErrors.NoError, (MMCErrors)sErrorID, usStatus, sendParams.DataOut(), null);
                }
                // The value is stored only when the reply names this axis. For a reply belonging
                // to another axis, the method returns without error and fVal is left as passed in.
                if (usAxisRef == this.AxisReference)
                {// save data
                    // Bytes 4 to 7 of the reply data are read as a float in host order through
                    // BitConverter. They are not passed through SwappedParam like the header
                    // fields.
                    fVal = BitConverter.ToSingle(this._replyCallbackData.data, 4);
                }
            }
        }
        /// <summary>
        /// This function performs a synchronous 'GET' method of a GMAS variable.
        /// The function returns only when a reply is recieved. If no reply is recieved the function times out.
        /// </summary>
        public void GallerexGetSyncArray(byte[] cCmd, short iArrayIdx, ref int iVal)
        {
            // This follows the same lock-and-reply sequence as the float array read, but returns
            // an int.
            lock (_syncSendLockObj)
            {
                // Clearing IsNewReply inside the lock keeps another synchronous call on this axis
                // from clearing or consuming this request's reply.
                this.IsNewReply = false;
                InterCmdArgsIN sendParams = new InterCmdArgsIN(1);
                sendParams.AxisReference = axisRef;
                sendParams.AxisName = AxisName;
                // check the command string
                if ((cCmd == null) || (cCmd.Length < 2))
                    MMCException.Throw(hndl, "GallerexGetAsyncFloatArray Exception", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), sendParams.AxisName, sendParams.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, sendParams.DataOut(), null);

                char[] s = new char[] { (char)cCmd[0], (char)cCmd[1] };
                string cmdStr = new string(s).ToUpper();
                sendParams.COB_ID = (ushort)(CanValues.PDO2_tx | DriveID);
                sendParams.CmdLength = 4;
                sendParams.pData[0] = (byte)s[0];
                sendParams.pData[1] = (byte)s[1];
                // No flag bit is set on the index here, so index 5 goes out as 05 00 and the drive
                // is asked for an integer variable.
                byte[] b = BitConverter.GetBytes(iArrayIdx);
                sendParams.pData[2] = b[0];
                sendParams.pData[3] = b[1];
                sendParams.CmdType = INTERP_CMD_TYPE.INTERP_CMD_TYPE_GET; // mark as get.

                IOutParam recieveParams = new DefaultOutputArgs();
                // execute
                try
                {
                    // The blocking send is followed by the same response type check and
                    // device-error check as in the float version.
                    SendSyncMessage(sendParams, ref recieveParams);
                }
                catch (MMCException ex)
                {
                    LastLibraryError = ex.LibraryError; LastError = ex.MMCError; LastStatus = ex.Status;
                    throw ex;
                }
                DefaultOutputArgs swappedReceiveParams = recieveParams as DefaultOutputArgs;
                if (swappedReceiveParams == null)
                {
                    LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR; LastError = MMCErrors.NC_OK; LastStatus = 0;
                    MMCException.Throw(hndl, "GallerexGetAsyncFloatArray Exception", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), sendParams.AxisName, sendParams.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, sendParams.DataOut(), null);
                }
                CheckDeviceError("GallerexGetAsyncFloatArray", (IInParam)sendParams, (SwapOutParam)swappedReceiveParams); // check device error everytime packet is recieved

                // wait for reply
                if (!this.IsNewReply)
                {
                    // This timeout report passes an empty axis name and reference 0, unlike the
                    // float array read, which passes AxisName and AxisReference.
                    MMCException.Throw(hndl, "No Callback Reply", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), string.Empty, 0, LibraryErrors.MMC_LIB_RCV_TIMEOUT_ERR, MMCErrors.NC_OK, 0, sendParams.DataOut(), null);
                }
                // Get reply callback data
                ushort usAxisRef = ((this.IsLittleEndian) ? this._replyCallbackData.usAxisRef : SwappedParam.Swap(this._replyCallbackData.usAxisRef));
                if (this.IsLittleEndian)
                {
#pragma warning disable 219
                    ushort usCOB_ID = this._replyCallbackData.usCOB_ID;
#pragma warning restore 219
                }
                else
                {
#pragma warning disable 219
                    ushort usCOB_ID = SwappedParam.Swap(this._replyCallbackData.usCOB_ID);
#pragma warning restore 219
                }
                // The error ID and status are decoded here before the axis reference is compared,
                // so a drive error is raised even if the reply belongs to another axis.
                short sErrorID = ((this.IsLittleEndian) ? this._replyCallbackData.usErrorID : SwappedParam.Swap(this._replyCallbackData.usErrorID));
                ushort usStatus = ((this.IsLittleEndian) ? this._replyCallbackData.usStatus : SwappedParam.Swap(this._replyCallbackData.usStatus));

                if (sErrorID != 0)
                {
                    MMCException.Throw(hndl, "GallerexGetSyncFloatParam DriveError", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), AxisName, AxisReference, LibraryErrors.NoError, (MMCErrors)sErrorID, usStatus, sendParams.DataOut(), null);
                }
                // iVal changes only when the reply's axis reference equals this axis. Otherwise
                // the caller's value stays as it was.
                if (usAxisRef == this.AxisReference)
                {// save data
                    // Bytes 4 to 7 of the reply data are read as a host-order Int32. For example,
                    // 2A 00 00 00 yields 42 on a little-endian host.
                    iVal = BitConverter.ToInt32(this._replyCallbackData.data, 4);
                }
            }
        }
        /// <summary>
        /// This function performs a synchronous 'GET' method of a GMAS variable.
        /// The function returns only when a reply is recieved. If no reply is recieved the function times out.
        /// </summary>
        public void GallerexGetSyncParam(byte[] cCmd, ref float fVal)
        {
            // This is the float read without an index, using the same locked send-and-wait
            // sequence.
            lock (_syncSendLockObj)
            {
                // The reply flag is reset before anything is sent, so only a reply to this request
                // can set it.
                this.IsNewReply = false;
                InterCmdArgsIN sendParams = new InterCmdArgsIN(1);
                sendParams.AxisReference = axisRef;
                sendParams.AxisName = AxisName;
                // check the command string
                if ((cCmd == null) || (cCmd.Length < 2))
                    MMCException.Throw(hndl, "GallerexCallAsync Exception", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), sendParams.AxisName, sendParams.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, sendParams.DataOut(), null);

                char[] s = new char[] { (char)cCmd[0], (char)cCmd[1] };
                string cmdStr = new string(s).ToUpper();
                sendParams.COB_ID = (ushort)(CanValues.PDO2_tx | DriveID);
                sendParams.CmdLength = 4;
                sendParams.pData[0] = (byte)(s[0]);
                sendParams.pData[1] = (byte)s[1];
                // The index bytes start at zero and the flag bit is then ORed into pData[3], so
                // the payload reads name, name, 00, 80.
                sendParams.pData[2] = 0;
                sendParams.pData[3] = 0;
                sendParams.pData[3] |= 0x80; // mark as Float.
                sendParams.CmdType = INTERP_CMD_TYPE.INTERP_CMD_TYPE_GET; // mark as get.

                IOutParam recieveParams = new DefaultOutputArgs();
                // execute
                try
                {
                    // The blocking send works as in the array reads. Any MMCException it throws is
                    // recorded on the axis and rethrown.
                    SendSyncMessage(sendParams, ref recieveParams);
                }
                catch (MMCException ex)
                {
                    LastLibraryError = ex.LibraryError; LastError = ex.MMCError; LastStatus = ex.Status;
                    throw ex;
                }
                DefaultOutputArgs swappedReceiveParams = recieveParams as DefaultOutputArgs;
                if (swappedReceiveParams == null)
                {
                    LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR; LastError = MMCErrors.NC_OK; LastStatus = 0;
                    MMCException.Throw(hndl, "GallerexGetAsyncFloatParam Exception", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), sendParams.AxisName, sendParams.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, sendParams.DataOut(), null);
                }
                CheckDeviceError("GallerexGetAsyncFloatParam", (IInParam)sendParams, (SwapOutParam)swappedReceiveParams); // check device error everytime packet is recieved

                // wait for reply
                if (!this.IsNewReply)
                {
                    // If the flag is still false, this is reported as a receive timeout carrying
                    // this axis's name and reference.
                    MMCException.Throw(hndl, "No Callback Reply", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), AxisName, AxisReference, LibraryErrors.MMC_LIB_RCV_TIMEOUT_ERR, MMCErrors.NC_OK, 0, sendParams.DataOut(), null);
                }
                // Get reply callback data
                ushort usAxisRef = ((this.IsLittleEndian) ? this._replyCallbackData.usAxisRef : SwappedParam.Swap(this._replyCallbackData.usAxisRef));
                if (this.IsLittleEndian)
                {
#pragma warning disable 219
                    ushort usCOB_ID = this._replyCallbackData.usCOB_ID;
#pragma warning restore 219
                }
                else
                {
#pragma warning disable 219
                    ushort usCOB_ID = SwappedParam.Swap(this._replyCallbackData.usCOB_ID);
#pragma warning restore 219
                }
                // Both values are swapped only on a connection that is not little-endian, matching
                // the axis-reference decode.
                short sErrorID = ((this.IsLittleEndian) ? this._replyCallbackData.usErrorID : SwappedParam.Swap(this._replyCallbackData.usErrorID));
                ushort usStatus = ((this.IsLittleEndian) ? this._replyCallbackData.usStatus : SwappedParam.Swap(this._replyCallbackData.usStatus));

                if (sErrorID != 0)
                {
                    MMCException.Throw(hndl, "GallerexGetSyncFloatParam DriveError", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), AxisName, AxisReference, LibraryErrors.NoError, (MMCErrors)sErrorID, usStatus, sendParams.DataOut(), null);
                }
                // The float is copied from the reply data only for a reply addressed to this axis.
                if (usAxisRef == this.AxisReference)
                {// save data
                    fVal = BitConverter.ToSingle(this._replyCallbackData.data, 4);
                }
            }
        }
        /// <summary>
        /// This function performs a synchronous 'GET' method of a GMAS variable.
        /// The function returns only when a reply is recieved. If no reply is recieved the function times out.
        /// </summary>
        public void GallerexGetSyncParam(byte[] cCmd, ref int iVal)
        {
            // This is the integer read without an index. It uses the same sequence as
            // GallerexGetSyncParam for floats.
            lock (_syncSendLockObj)
            {
                // The reset must come after the lock is taken, because another locked call may be
                // waiting for its own reply.
                this.IsNewReply = false;
                InterCmdArgsIN sendParams = new InterCmdArgsIN(1);
                sendParams.AxisReference = axisRef;
                sendParams.AxisName = AxisName;
                // check the command string
                if ((cCmd == null) || (cCmd.Length < 2))
                    MMCException.Throw(hndl, "GallerexCallSync Exception", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), sendParams.AxisName, sendParams.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, sendParams.DataOut(), null);

                char[] s = new char[] { (char)cCmd[0], (char)cCmd[1] };
                string cmdStr = new string(s).ToUpper();
                sendParams.COB_ID = (ushort)(CanValues.PDO2_tx | DriveID);
                sendParams.CmdLength = 4;
                sendParams.pData[0] = (byte)(s[0]);
                sendParams.pData[1] = (byte)s[1];
                // Both index bytes stay zero and no flag bit is set, so the drive sees an integer
                // variable at index 0.
                sendParams.pData[2] = 0;
                sendParams.pData[3] = 0;
                sendParams.CmdType = INTERP_CMD_TYPE.INTERP_CMD_TYPE_GET; // mark as get.

                IOutParam recieveParams = new DefaultOutputArgs();
                // execute
                try
                {
                    // The blocking send is followed by the response type check and the
                    // device-error check, the same steps the other synchronous reads take.
                    SendSyncMessage(sendParams, ref recieveParams);
                }
                catch (MMCException ex)
                {
                    LastLibraryError = ex.LibraryError; LastError = ex.MMCError; LastStatus = ex.Status;
                    throw ex;
                }
                DefaultOutputArgs swappedReceiveParams = recieveParams as DefaultOutputArgs;
                if (swappedReceiveParams == null)
                {
                    LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR; LastError = MMCErrors.NC_OK; LastStatus = 0;
                    MMCException.Throw(hndl, "GallerexGetAsyncFloatParam Exception", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), sendParams.AxisName, sendParams.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, sendParams.DataOut(), null);
                }
                CheckDeviceError("GallerexGetAsyncFloatParam", (IInParam)sendParams, (SwapOutParam)swappedReceiveParams); // check device error everytime packet is recieved

                // wait for reply
                if (!this.IsNewReply)
                {
                    // This timeout report carries an empty axis name and reference 0, as in the
                    // integer array read.
                    MMCException.Throw(hndl, "No Callback Reply", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), string.Empty, 0, LibraryErrors.MMC_LIB_RCV_TIMEOUT_ERR, MMCErrors.NC_OK, 0, sendParams.DataOut(), null);
                }
                // Get reply callback data
                ushort usAxisRef = ((this.IsLittleEndian) ? this._replyCallbackData.usAxisRef : SwappedParam.Swap(this._replyCallbackData.usAxisRef));
                if (this.IsLittleEndian)
                {
#pragma warning disable 219
                    ushort usCOB_ID = this._replyCallbackData.usCOB_ID;
#pragma warning restore 219
                }
                else
                {
#pragma warning disable 219
                    ushort usCOB_ID = SwappedParam.Swap(this._replyCallbackData.usCOB_ID);
#pragma warning restore 219
                }
                // The reply's error ID and status are decoded into host order before the error
                // check below.
                short sErrorID = ((this.IsLittleEndian) ? this._replyCallbackData.usErrorID : SwappedParam.Swap(this._replyCallbackData.usErrorID));
                ushort usStatus = ((this.IsLittleEndian) ? this._replyCallbackData.usStatus : SwappedParam.Swap(this._replyCallbackData.usStatus));

                if (sErrorID != 0)
                {
                    MMCException.Throw(hndl, "GallerexGetSyncFloatParam DriveError", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), AxisName, AxisReference, LibraryErrors.NoError, (MMCErrors)sErrorID, usStatus, sendParams.DataOut(), null);
                }
                // A reply for a different axis leaves iVal unchanged and raises no error.
                if (usAxisRef == this.AxisReference)
                {// save data
                    // The integer sits at byte offset 4 of the reply data and is read in host byte
                    // order.
                    iVal = BitConverter.ToInt32(this._replyCallbackData.data, 4);
                }
            }
        }

        /// <summary>
        /// Performs an asynchronous 'set' method of float variable supplied as array.
        /// </summary>
        public void GallerexSetAsyncArray(byte[] cCmd, short iArrayIdx, ref float fVal)
        {
            // This is an asynchronous write. The value travels in the request payload, and no
            // reply value is waited for.
            InterCmdArgsIN sendParams = new InterCmdArgsIN(1);
            sendParams.AxisReference = axisRef;
            sendParams.AxisName = AxisName;
            // check the command string
            if ((cCmd == null) || (cCmd.Length < 2))
                MMCException.Throw(hndl, "GallerexGetAsyncFloatArray Exception", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), sendParams.AxisName, sendParams.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, sendParams.DataOut(), null);

            char[] s = new char[] { (char)cCmd[0], (char)cCmd[1] };
            string cmdStr = new string(s).ToUpper();
            sendParams.COB_ID = (ushort)(CanValues.PDO2_tx | DriveID);
            // The payload is eight bytes: two for the name, two for the index, and four for the
            // float value.
            sendParams.CmdLength = 2 + 2 + 4;
            sendParams.pData[0] = (byte)s[0];
            sendParams.pData[1] = (byte)s[1];
            // As in the float reads, the index's high byte carries the flag bit. Index 3 becomes
            // 03 80 on a little-endian host.
            byte[] b = BitConverter.GetBytes(iArrayIdx);
            sendParams.pData[2] = b[0];
            sendParams.pData[3] = b[1];
            sendParams.pData[3] |= 0x80; // mark as Float.
            // fVal is only read, never assigned. Example: 1.0f gives 00 00 80 3F on a
            // little-endian host, copied into pData[4] through pData[7].
            byte[] d = BitConverter.GetBytes(fVal);
            d.CopyTo(sendParams.pData, 4);// data
            sendParams.CmdType = INTERP_CMD_TYPE.INTERP_CMD_TYPE_SET; // mark as set.

            IOutParam recieveParams = new DefaultOutputArgs();
            // execute
            try
            {
                // SendMessage is used without the lock or the reply flag, so this write does not
                // touch IsNewReply or _replyCallbackData.
                SendMessage(sendParams, ref recieveParams);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError; LastError = ex.MMCError; LastStatus = ex.Status;
                throw ex;
            }
            // A response object of the wrong type is reported as a data error after the Last*
            // fields are updated.
            DefaultOutputArgs swappedReceiveParams = recieveParams as DefaultOutputArgs;
            if (swappedReceiveParams == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR; LastError = MMCErrors.NC_OK; LastStatus = 0;
                MMCException.Throw(hndl, "GallerexGetAsyncFloatArray Exception", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), sendParams.AxisName, sendParams.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, sendParams.DataOut(), null);
            }
            CheckDeviceError("GallerexGetAsyncFloatArray", (IInParam)sendParams, (SwapOutParam)swappedReceiveParams); // check device error everytime packet is recieved
        }
        /// <summary>
        /// Performs an asynchronous 'set' method of interpretter integer variable supplied as array.
        /// </summary>
        public void GallerexSetAsyncArray(byte[] cCmd, short iArrayIdx, ref int iVal)
        {
            // This writes an integer variable. The payload layout matches the float write except
            // that the index carries no flag bit.
            InterCmdArgsIN sendParams = new InterCmdArgsIN(0);
            sendParams.AxisReference = axisRef;
            sendParams.AxisName = AxisName;
            // check the command string
            if ((cCmd == null) || (cCmd.Length < 2))
                MMCException.Throw(hndl, "GallerexGetAsyncFloatArray Exception", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), sendParams.AxisName, sendParams.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, sendParams.DataOut(), null);

            char[] s = new char[] { (char)cCmd[0], (char)cCmd[1] };
            string cmdStr = new string(s).ToUpper();
            sendParams.COB_ID = (ushort)(CanValues.PDO2_tx | DriveID);
            // The payload is eight bytes: two name bytes, two index bytes and a four-byte integer.
            sendParams.CmdLength = 2 + 2 + 4;
            sendParams.pData[0] = (byte)s[0];
            sendParams.pData[1] = (byte)s[1];
            byte[] b = BitConverter.GetBytes(iArrayIdx);
            sendParams.pData[2] = b[0];
            sendParams.pData[3] = b[1];
            // iVal is only read. Example: 258 gives 02 01 00 00 on a little-endian host, written
            // into pData[4] through pData[7].
            byte[] d = BitConverter.GetBytes(iVal);
            d.CopyTo(sendParams.pData, 4);// data
            sendParams.CmdType = INTERP_CMD_TYPE.INTERP_CMD_TYPE_SET; // mark as set.

            IOutParam recieveParams = new DefaultOutputArgs();
            // execute
            try
            {
                // The request is sent without waiting for a callback reply, so it does not take
                // _syncSendLockObj.
                SendMessage(sendParams, ref recieveParams);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError; LastError = ex.MMCError; LastStatus = ex.Status;
                throw ex;
            }
            DefaultOutputArgs swappedReceiveParams = recieveParams as DefaultOutputArgs;
            if (swappedReceiveParams == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR; LastError = MMCErrors.NC_OK; LastStatus = 0;
                MMCException.Throw(hndl, "GallerexGetAsyncFloatArray Exception", sendParams.CommandID, MMCConnection.GetDestinationAddress(hndl), sendParams.AxisName, sendParams.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, sendParams.DataOut(), null);
            }
            // Device errors in the immediate response are still checked, so a rejected write
            // surfaces as an exception.
            CheckDeviceError("GallerexGetAsyncFloatArray", (IInParam)sendParams, (SwapOutParam)swappedReceiveParams); // check device error everytime packet is recieved
        }
        #endregion
    }
}

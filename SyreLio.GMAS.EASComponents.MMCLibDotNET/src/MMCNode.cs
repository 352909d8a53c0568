using System;
using System.Runtime.InteropServices;
using System.Net;
using SyreLio.GMAS.EASComponents;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Provides MMC services for Node devices.
    /// </summary>
    public class MMCNode : MMCAxis, IMMCNode, IMMCAxis, IMMCSendSDO
    {
        #region Public

        /// <summary>
        /// MMC Node constructor.
        /// </summary>
        /// <param optional="false" name="name">This variable of type [String] defines the device ![rtf Name] within the Motion Control System.
        /// This is an optional parameter. Supplying the empty string "" will cause the preset device Name to be loaded.</param>
        /// <param optional="false" name="cntHndl">This variable of type [int] defines the communication channel in the software system.
        /// On the PC the connection handle number can be any number starting from 0.
        /// This can be found in the computer's Control Panel through the GALLEREX application utility.</param>
        /// <param optional="true"  name="axRef">This variable of type [unsigned short] identifies the device ![rtf Apt Reference] for application
        /// program to program communication.
        /// Parameter optionality is clarified by the preceding table.
        /// Defaults to 65535(no valid driver reference), the MMCNode automatically loaded the device ![rtf Apt Reference] by the preset device ![rtf Name]</param>
        public MMCNode(string name, int cntHndl, System.UInt16 axRef) : this()
        {
            SetAxName(name);
            ConnectionHandle = cntHndl;
            // 65535 means no reference was given, so the reference is looked up from the device
            // name set just above; SetAxName must run first.
            if (axRef == 65535)
            {
                GetAxisByName(ref axisRef);
            }
            else
            {
                axisRef = axRef;
            }
            // The wait handle starts signalled so the first wait does not block before any message
            // is sent.
            if (_eventWaitHandle == null)
            {
                _eventWaitHandle = new System.Threading.ManualResetEvent(true);
            }

        }

        /// <summary>
        /// MMC Node constructor.
        /// </summary>
        /// <param name="name">This variable of type [String] defines the device ![rtf Name] within the Motion Control System.
        /// This is an optional parameter. Supplying the empty string "" will cause the preset device Name to be loaded.</param>
        /// <param name="cntHndl">This variable of type [int] defines the communication channel in the software system.
        /// On the PC the connection handle number can be any number starting from 0.
        /// This can be found in the computer's Control Panel through the GALLEREX application utility.</param>
        public MMCNode(string name, int cntHndl) : this(name, cntHndl, 65535) { }

        /// <summary>
        /// Used by the public constructors through this() and by derived types that set their own
        /// name and reference.
        /// </summary>
        protected MMCNode()
        {
        }

        #region Sdo

        /// <summary>
        /// Downloads up to 4 bytes of data to an object of the drive's Object Dictionary.
        /// </summary>
        public void DownloadSDO(UInt16 objectIndex, Byte objectSubIndex, Byte[] data, UInt32 dataLength, Int32 timeout)
        {
            // All SDO transfers share one lock because they share the single reply-callback buffer
            // and the IsNewReply flag; concurrent requests would otherwise read each other's
            // replies.
            lock (_syncSendLockObj)
            {
                CheckSdoData(data, dataLength, "DownloadSDO Invalid Data");
                // The flag is cleared under the lock before sending so that only a callback
                // arriving for this request can set it; CheckReplyCallback relies on it to detect
                // a missing reply.
                IsNewReply = false;

                SendSDOArgsIN inParam = new SendSDOArgsIN();
                inParam.AxisName = AxisName;
                // Requests go to the drive reference when one is set (anything other than 65535);
                // otherwise the axis reference is used. The slave ID always stays the axis
                // reference.
                inParam.AxisReference = (DriveReference != 65535) ? DriveReference : AxisReference;
                inParam.SlaveID = AxisReference;
                inParam.SubIndex = objectSubIndex;
                inParam.Index = objectIndex;
                inParam.DataLength = dataLength;
                inParam.Service = 1; //Download
                // The data bytes are packed into one integer field, which is why at most 4 bytes
                // are accepted; CheckSdoData has already ensured at least dataLength bytes exist.
                inParam.Data = new Union8Bytes(data).Int1;

                IOutParam outParam = new SendSDOArgsOUT();

                try
                {
                    // The synchronous reply and the asynchronous callback are separate:
                    // SendSyncMessage fills outParam, while the drive's answer arrives in the
                    // callback data checked next.
                    SendSyncMessage(inParam, ref outParam, timeout);
                    // The reply callback is checked against the reference actually used in the
                    // request, which is the drive reference when one is set, not necessarily the
                    // axis reference.
                    CheckReplyCallback(inParam, "DownloadSDO Drive Error", inParam.AxisReference);
                }
                catch (MMCException ex)
                {
                    // rethrow ex
                    throw ex;
                }

                // The synchronous reply's own error code is checked after the callback, so a
                // drive-side error is reported in preference to a controller-side one.
                CheckReplyData(outParam as SendSDOArgsOUT, inParam, "DownloadSDO Exception");
            }
        }

        public void DownloadSDO(UInt16 objectIndex, Byte objectSubIndex, Int32 data, Int32 timeout)
        {
            // The four-byte overloads pass the value's native byte order; BitConverter follows the
            // host, not the controller.
            DownloadSDO(objectIndex, objectSubIndex, BitConverter.GetBytes(data), 4, timeout);
        }

        public void DownloadSDO(UInt16 objectIndex, Byte objectSubIndex, UInt32 data, Int32 timeout)
        {
            DownloadSDO(objectIndex, objectSubIndex, BitConverter.GetBytes(data), 4, timeout);
        }

        public void DownloadSDO(UInt16 objectIndex, Byte objectSubIndex, Int16 data, Int32 timeout)
        {
            DownloadSDO(objectIndex, objectSubIndex, BitConverter.GetBytes(data), 2, timeout);
        }

        public void DownloadSDO(UInt16 objectIndex, Byte objectSubIndex, UInt16 data, Int32 timeout)
        {
            DownloadSDO(objectIndex, objectSubIndex, BitConverter.GetBytes(data), 2, timeout);
        }

        public void DownloadSDO(UInt16 objectIndex, Byte objectSubIndex, Byte data, Int32 timeout)
        {
            // The byte is widened to Int16 only to pick a BitConverter overload; with length 1
            // only the low byte is sent on a little-endian host, e.g. 0x7F gives bytes {0x7F,
            // 0x00} of which the first is used.
            DownloadSDO(objectIndex, objectSubIndex, BitConverter.GetBytes((Int16)data), 1, timeout);
        }

        public void DownloadSDO(UInt16 objectIndex, Byte objectSubIndex, float data, Int32 timeout)
        {
            // The float's IEEE 754 bit pattern is sent as 4 raw bytes, not a converted integer.
            DownloadSDO(objectIndex, objectSubIndex, BitConverter.GetBytes(data), 4, timeout);
        }

        /// <summary>
        /// Uploads up to 4 bytes of data from an object of the drive's Object Dictionary.
        /// </summary>
        public void UploadSDO(UInt16 objectIndex, Byte objectSubIndex, UInt32 dataLength, out Int32 data, Int32 timeout)
        {
            lock (_syncSendLockObj)
            {
                // Upload only validates the requested length (1 to 4); there is no data buffer to
                // check.
                CheckSdoDataLength(dataLength, "UploadSDO Invalid Data Length");
                IsNewReply = false;

                SendSDOArgsIN inParam = new SendSDOArgsIN();
                inParam.AxisName = AxisName;
                inParam.AxisReference = (DriveReference != 65535) ? DriveReference : AxisReference;
                inParam.SlaveID = AxisReference;
                inParam.SubIndex = objectSubIndex;
                inParam.Index = objectIndex;
                inParam.DataLength = dataLength;
                inParam.Service = 2; //Upload
                inParam.Data = 0; /*Not in use*/

                IOutParam outParam = new SendSDOArgsOUT();

                try
                {
                    SendSyncMessage(inParam, ref outParam, timeout);
                    CheckReplyCallback(inParam, "SendSdoUploadCmd Drive Error", inParam.AxisReference);
                }
                catch (MMCException ex)
                {
                    // rethrow ex
                    throw ex;
                }

                var outData = outParam as SendSDOArgsOUT;
                CheckReplyData(outData, inParam, "SendSdoUploadCmd Exception");
                // The axis reference in the callback must match the one used, otherwise the reply
                // belongs to another request and its data is rejected.
                CheckAxisRef(inParam.AxisReference, outData, inParam, "SendSdoUploadCmd Invalid Axis Ref");
                // The returned value is parsed from the callback buffer, not from the synchronous
                // reply.
                data = ParseSdoData(inParam);
            }
        }

        public void UploadSDO(UInt16 objectIndex, Byte objectSubIndex, UInt32 dataLength, out Byte[] data, Int32 timeout)
        {
            Int32 value;
            UploadSDO(objectIndex, objectSubIndex, dataLength, out value, timeout);
            // The returned array has exactly dataLength bytes, taken from the low end of the
            // little-endian encoding of the value; e.g. length 2 and value 0x1234 gives {0x34,
            // 0x12} on a little-endian host.
            data = new Byte[dataLength];
            Array.Copy(BitConverter.GetBytes(value), 0, data, 0, (int)dataLength);
        }

        public void UploadSDO(UInt16 objectIndex, Byte objectSubIndex, out Int32 data, Int32 timeout)
        {
            UploadSDO(objectIndex, objectSubIndex, 4, out data, timeout);
        }

        public void UploadSDO(UInt16 objectIndex, Byte objectSubIndex, out UInt32 data, Int32 timeout)
        {
            Int32 value;
            UploadSDO(objectIndex, objectSubIndex, 4, out value, timeout);
            // The cast reinterprets the bits, so a 4-byte object holding 0xFFFFFFFF arrives as -1
            // and becomes 4294967295.
            data = (UInt32)value;
        }

        public void UploadSDO(UInt16 objectIndex, Byte objectSubIndex, out Int16 data, Int32 timeout)
        {
            Int32 value;
            UploadSDO(objectIndex, objectSubIndex, 2, out value, timeout);
            // The truncating cast keeps the low 16 bits of the sign-extended value, which restores
            // the original 16-bit pattern.
            data = (Int16)value;
        }

        public void UploadSDO(UInt16 objectIndex, Byte objectSubIndex, out UInt16 data, Int32 timeout)
        {
            Int32 value;
            UploadSDO(objectIndex, objectSubIndex, 2, out value, timeout);
            // Because 2-byte replies are sign-extended, this cast is what turns a negative Int32
            // back into the unsigned 16-bit value.
            data = (UInt16)value;
        }

        public void UploadSDO(UInt16 objectIndex, Byte objectSubIndex, out Byte data, Int32 timeout)
        {
            Int32 value;
            UploadSDO(objectIndex, objectSubIndex, 1, out value, timeout);
            data = (Byte)value;
        }

        public void UploadSDO(UInt16 objectIndex, Byte objectSubIndex, out float data, Int32 timeout)
        {
            Int32 value;
            UploadSDO(objectIndex, objectSubIndex, 4, out value, timeout);
            // The 32 bits are reinterpreted as an IEEE 754 float rather than converted
            // numerically.
            data = I2FUnion.IntToFloat(value);
        }

        private Int32 ParseSdoData(IInParam inParam)
        {
            // The reply length byte selects how many bytes of the reply buffer form the value; a
            // 3-byte reply is read as a full 4-byte integer, so its upper byte comes from whatever
            // the buffer holds at index 3.
            switch (_replyCallbackData.btCanDataLength)
            {
                case 4:
                case 3:
                    // On a big-endian controller the whole 32-bit value is byte-swapped after
                    // reading, so the swap must operate on the same width as the read.
                    return IsLittleEndian ? BitConverter.ToInt32(_replyCallbackData.data, 0) :
                                            SwappedParam.Swap(BitConverter.ToInt32(_replyCallbackData.data, 0));
                // A 2-byte reply is read as a signed 16-bit value and sign-extended into the Int32
                // result, so 0xFFFF comes back as -1 rather than 65535; callers wanting an
                // unsigned value cast it back down.
                case 2:
                    return IsLittleEndian ? BitConverter.ToInt16(_replyCallbackData.data, 0) :
                                            SwappedParam.Swap(BitConverter.ToInt16(_replyCallbackData.data, 0));
                case 1:
                    // A 1-byte reply is taken unsigned, so 0xFF comes back as 255, unlike the
                    // sign-extended 2-byte case.
                    return _replyCallbackData.data[0];
                // Any length outside 1 to 4, including 0, is treated as a malformed reply.
                default:
                    MMCException.Throw(hndl, "SendSdoUploadCmd Invalid Data Length", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              AxisName, AxisReference,
                                              LibraryErrors.NoError,
                                              MMCErrors.NC_OK, 0,
                                              inParam.DataOut(), null);
                    return 0;
            }
        }

        private void CheckSdoDataLength(UInt32 dataLength, String func)
        {
            // Standard SDO transfers carry at most 4 bytes; zero is rejected as well.
            if (dataLength == 0 || dataLength > 4)
            {
                IPAddress ipaddr = MMCConnection.GetDestinationAddress(hndl);
                MMCException.Throw(hndl, func, 0x203E, ipaddr, AxisName, AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, null, null);
            }
        }

        private void CheckSdoData(Byte[] data, UInt32 dataLength, String func)
        {
            // Null data, a length of 0 or over 4, or a buffer shorter than the stated length are
            // all rejected before anything is sent.
            if (data == null || dataLength == 0 || dataLength > 4 || data.Length < dataLength)
            {
                IPAddress ipaddr = MMCConnection.GetDestinationAddress(hndl);
                MMCException.Throw(hndl, func, 0x203E, ipaddr, AxisName, AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, data, null);
            }
        }

        private void CheckReplyCallback(IInParam inParam, String func, UInt32 usedRef)
        {
            IPAddress ipaddr = MMCConnection.GetDestinationAddress(hndl);
            // IsNewReply stays false when no callback arrived for this request, which is reported
            // as a receive timeout rather than a drive error.
            if (!IsNewReply)
            {
                MMCException.Throw(hndl, "No Callback Reply", inParam.CommandID, ipaddr,
                                          String.Empty, 0,
                                          LibraryErrors.MMC_LIB_RCV_TIMEOUT_ERR,
                                          MMCErrors.NC_OK, 0,
                                          inParam.DataOut(), null);
            }

            // The callback fields arrive in the controller's byte order and are swapped when the
            // host and controller differ.
            UInt16 replyRef = IsLittleEndian ? _replyCallbackData.usAxisRef : SwappedParam.Swap(_replyCallbackData.usAxisRef);
            Int16 errID = IsLittleEndian ? _replyCallbackData.usErrorID : SwappedParam.Swap(_replyCallbackData.usErrorID);
            UInt16 status = IsLittleEndian ? _replyCallbackData.usStatus : SwappedParam.Swap(_replyCallbackData.usStatus);

            // A drive error is only raised when the callback belongs to the reference used; a
            // non-zero error on another reference is ignored here and left to the axis-reference
            // check.
            if (replyRef == usedRef && errID != 0)
            {
                // Error codes not defined in MMCErrors are mapped to -1 so the exception always
                // carries a value of the enum type.
                var resultError = (MMCErrors)(SimpleEnumHelper.IsValidValue(typeof(MMCErrors), errID) ? errID : -1);
                MMCException.Throw(hndl, func, inParam.CommandID, ipaddr, AxisName, AxisReference, LibraryErrors.NoError, resultError, status, inParam.DataOut(), null);
            }
        }

        /// <summary>
        /// Handles the synchronous reply: a missing or wrong-type reply is a library data error, a
        /// non-zero error ID is the controller's error with its status.
        /// </summary>
        private void CheckReplyData(IOutParam rs, IInParam inParam, String func)
        {
            if (rs == null)
            {
                MMCException.Throw(hndl, func, inParam.CommandID,
                                          MMCConnection.GetDestinationAddress(hndl),
                                          inParam.AxisName, inParam.AxisReference,
                                          LibraryErrors.MMC_LIB_DATA_ERR,
                                          MMCErrors.NC_OK, 0,
                                          inParam.DataOut(), null);
            }
            else if (rs.ErrorID != 0) //mmc error received
            {
                MMCException.Throw(hndl, func, inParam.CommandID,
                                          MMCConnection.GetDestinationAddress(hndl),
                                          inParam.AxisName, inParam.AxisReference,
                                          LibraryErrors.NoError,
                                          (MMCErrors)rs.ErrorID, rs.Status,
                                          inParam.DataOut(), null);
            }
        }

        /// <summary>
        /// Rejects a callback whose axis reference differs from the one the request used.
        /// </summary>
        private void CheckAxisRef(UInt16 usedRef, IOutParam rs, IInParam inParam, String func)
        {
            UInt16 replyRef = IsLittleEndian ? _replyCallbackData.usAxisRef : SwappedParam.Swap(_replyCallbackData.usAxisRef);
            if (replyRef != usedRef)
            {
                MMCException.Throw(hndl, func, inParam.CommandID,
                                          MMCConnection.GetDestinationAddress(hndl),
                                          AxisName, AxisReference,
                                          LibraryErrors.NoError,
                                          (MMCErrors)rs.ErrorID, rs.Status,
                                          null, null);
            }
        }

        /// <summary>
        /// Downloads up to 80 bytes of data to an object of the drive's Object Dictionary.
        /// </summary>
        public void DownloadSdoEx(UInt16 objectIndex, Byte objectSubIndex, Byte[] data, UInt32 dataLength, Int32 timeout)
        {
            lock (_syncSendLockObj)
            {
                CheckSdoExData(data, dataLength, "DownloadSdoEx Invalid Data");
                IsNewReply = false;

                // Download uses the axis reference, while UploadSdoEx uses the drive reference
                // when one is set; the callback check below matches this by using AxisReference.
                SendSdoExArgsIN inParam = new SendSdoExArgsIN(AxisName, AxisReference, SEND_SDO_SERVICE.Download)
                {
                    SdoIndex = objectIndex,
                    SdoSubIndex = objectSubIndex,
                    SdoDataLength = (Byte)dataLength
                };
                // Only dataLength bytes are copied into the fixed request buffer; CheckSdoExData
                // has already limited this to 80 and to the supplied array length.
                Buffer.BlockCopy(data, 0, inParam.SdoData, 0, (int)dataLength);

                IOutParam outParam = new SendSdoExArgsOUT();

                try
                {
                    SendSyncMessage(inParam, ref outParam, timeout);
                    CheckSdoExReplyCallback(inParam, "DownloadSdoEx Drive Error");
                }
                catch (MMCException ex)
                {
                    // rethrow ex
                    throw ex;
                }

                CheckReplyData(outParam as SendSdoExArgsOUT, inParam, "DownloadSdoEx Exception");
            }
        }

        public void DownloadSdoEx(UInt16 objectIndex, Byte objectSubIndex, Int64 data, Int32 timeout)
        {
            // 64-bit values and doubles go through the extended SDO because they exceed the 4-byte
            // limit of DownloadSDO.
            DownloadSdoEx(objectIndex, objectSubIndex, BitConverter.GetBytes(data), 8, timeout);
        }

        public void DownloadSdoEx(UInt16 objectIndex, Byte objectSubIndex, UInt64 data, Int32 timeout)
        {
            DownloadSdoEx(objectIndex, objectSubIndex, BitConverter.GetBytes(data), 8, timeout);
        }

        public void DownloadSdoEx(UInt16 objectIndex, Byte objectSubIndex, double data, Int32 timeout)
        {
            DownloadSdoEx(objectIndex, objectSubIndex, BitConverter.GetBytes(data), 8, timeout);
        }

        /// <summary>
        /// Uploads up to 80 bytes of data from an object of the drive's Object Dictionary.
        /// </summary>
        public void UploadSdoEx(UInt16 objectIndex, Byte objectSubIndex, UInt32 dataLength, out Byte[] data, Int32 timeout)
        {
            lock (_syncSendLockObj)
            {
                CheckSdoExDataLength(dataLength, "UploadSdoEx Invalid Data Length");
                IsNewReply = false;

                // The chosen reference is kept so the callback and axis-reference checks compare
                // against exactly what was sent.
                UInt16 usedRef = (DriveReference != 65535) ? DriveReference : AxisReference;
                SendSdoExArgsIN inParam = new SendSdoExArgsIN(AxisName, usedRef, SEND_SDO_SERVICE.Upload)
                {
                    SdoIndex = objectIndex,
                    SdoSubIndex = objectSubIndex,
                    SdoDataLength = (Byte)dataLength
                };

                IOutParam outParam = new SendSdoExArgsOUT();

                try
                {
                    SendSyncMessage(inParam, ref outParam, timeout);
                    CheckReplyCallback(inParam, "UploadSdoEx Drive Error", usedRef);
                }
                catch (MMCException ex)
                {
                    // rethrow ex
                    throw ex;
                }

                var outData = outParam as SendSdoExArgsOUT;
                CheckReplyData(outData, inParam, "UploadSdoEx Exception");
                CheckAxisRef(usedRef, outData, inParam, "UploadSdoEx Invalid Axis Ref");
                // The result holds as many bytes as the drive returned, which can differ from the
                // requested length.
                data = ParseSdoExData(inParam);
            }
        }

        public void UploadSdoEx(UInt16 objectIndex, Byte objectSubIndex, out Int64 data, Int32 timeout)
        {
            Byte[] bytes;
            UploadSdoEx(objectIndex, objectSubIndex, 8, out bytes, timeout);
            // ToInt64 needs at least 8 bytes; a shorter reply from the drive makes this conversion
            // throw.
            data = BitConverter.ToInt64(bytes, 0);
        }

        public void UploadSdoEx(UInt16 objectIndex, Byte objectSubIndex, out UInt64 data, Int32 timeout)
        {
            Byte[] bytes;
            UploadSdoEx(objectIndex, objectSubIndex, 8, out bytes, timeout);
            data = BitConverter.ToUInt64(bytes, 0);
        }

        public void UploadSdoEx(UInt16 objectIndex, Byte objectSubIndex, out double data, Int32 timeout)
        {
            Byte[] bytes;
            UploadSdoEx(objectIndex, objectSubIndex, 8, out bytes, timeout);
            data = BitConverter.ToDouble(bytes, 0);
        }

        private Byte[] ParseSdoExData(IInParam inParam)
        {
            int length = _replyCallbackData.btCanDataLength;
            // Reply lengths of 0 or above 80 are rejected before copying so the copy never runs
            // past the extended buffer.
            if (length == 0 || length > 80)
            {
                MMCException.Throw(hndl, "UploadSdoEx Invalid Reply Data Length", inParam.CommandID,
                                          MMCConnection.GetDestinationAddress(hndl),
                                          AxisName, AxisReference,
                                          LibraryErrors.MMC_LIB_DATA_ERR,
                                          MMCErrors.NC_OK, 0,
                                          null, null);
            }

            Byte[] result = new Byte[length];
            Buffer.BlockCopy(_replyCallbackData.dataEx, 0, result, 0, length);
            return result;
        }

        /// <summary>
        /// Extended downloads always check the callback against the axis reference, matching the
        /// reference used in DownloadSdoEx.
        /// </summary>
        private void CheckSdoExReplyCallback(SendSdoExArgsIN inParam, String func)
        {
            CheckReplyCallback(inParam, func, AxisReference);
        }

        private void CheckSdoExData(Byte[] data, UInt32 dataLength, String func)
        {
            // Extended transfers allow 1 to 80 bytes, and the array must hold at least dataLength
            // bytes.
            if (data == null || dataLength == 0 || dataLength > 80 || data.Length < dataLength)
            {
                IPAddress ipaddr = MMCConnection.GetDestinationAddress(hndl);
                MMCException.Throw(hndl, func, 0x2132, ipaddr, AxisName, AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, data, null);
            }
        }

        private void CheckSdoExDataLength(UInt32 dataLength, String func)
        {
            if (dataLength == 0 || dataLength > 80)
            {
                IPAddress ipaddr = MMCConnection.GetDestinationAddress(hndl);
                MMCException.Throw(hndl, func, 0x2132, ipaddr, AxisName, AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, null, null);
            }
        }

        [Obsolete("This method is obsolete. Call DownloadSDO or UploadSDO instead.", false)]
        /// <summary>
        /// This routine serves as a generic method for downloading GMAS parameters that are accessible through the CAN ![rtf SDO] mechanism.<br> </br>
        /// The SDO channel is used for transferring parameters with [FunEBLP BLPs]. Other examples include initializing objects
        /// ![rtf CoO] which are stored in non-volatile memory.
        /// The routine parameters enable the user to select the Object from the [CoO](Object Dictionary) with which to communicate, the Object sub index ![rtf Sub Index], the parameters value and the required data length.
        /// </summary>
        /// <param name="lData">
        /// This variable of type [signed Long] defines the Object value to be downloaded.</param>
        /// <param name="ucService">This value can be {1, 2 Download, Upload}.
        /// This variable of type [unsigned Char] defines the type of service requested on the SDO channel.
        /// <ENUM>
        /// <MLBEGIN>
        /// <MLSTART>
        /// <ELMTITLE>LS_SendSdoService</ELMTITLE>
        /// <ELM>
        /// <MLBEGIN>
        /// <MLSTART>
        /// <ELMTITLE>ServiceDownload</ELMTITLE>
        /// <ELM>0x01 (Download)</ELM>
        /// </MLSTART>
        /// <MLEND>
        /// </ELM>
        /// </MLSTART>
        /// <MLEND>
        /// </ELMTITLE>
        /// </MLSTART>
        /// <MLEND>
        /// <MLSTART>
        /// <ELMTITLE>ServiceUpload</ELMTITLE>
        /// <ELM>0x02 (Upload)</ELM>
        /// </MLSTART>
        /// </ELMTITLE>
        /// </MLSTART>
        /// <MLEND>
        /// </ELM>
        /// </MLSTART>
        /// <MLEND>
        /// </ELMTITLE>
        /// </MLSTART>
        /// <MLEND>
        /// </ELM>
        /// </ENUM></param>
        /// <param name="ucSubIndex">This variable of type [unsigned Char] defines the Sub Index ![rtf Sub Index] within the Object Index
        /// ![rtf Index] from the Object Dictionary which is affected by that SDO.</param>
        /// <param name="ulDataLength">This variable of type [unsigned Long] defines the length in bytes of the downloaded data (only 1, 2 or 4 bytes are allowed).</param>
        /// <param name="usIndex">This variable of type [unsigned Short] defines the Index within the Object Dictionary which is affected by that SDO.
        /// The full list of Gallerex MC commands can be viewed [CmdSdoCmd](here).</param>
        /// <param name="usSlaveID">This variable of type [unsigned Short] defines the Node ID to which that SDO will be sent.
        /// Defaults to [Axis Reference]</param>
        /// <param name="outParam">Output parameters
        /// This variable of type [Object] defines the Output parameters structure which required to invoke this routine</param>
        public void SendSdoCmd(System.Int32 lData, System.Byte ucService, System.Byte ucSubIndex,
            System.UInt32 ulDataLength, System.UInt16 usIndex, System.UInt16 usSlaveID,
            ref IOutParam outParam, Int32 timeout)
        {
            // This legacy path always addresses AxisReference and takes the slave ID from the
            // caller; it takes no lock and does not clear IsNewReply, so it does not confirm a
            // callback reply arrived.
            SendSDOArgsIN inParam = new SendSDOArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;

            inParam.Data = lData;
            inParam.DataLength = ulDataLength;
            inParam.Service = ucService;

            inParam.SubIndex = ucSubIndex;
            inParam.Index = usIndex;

            inParam.SlaveID = usSlaveID;

            try
            {
                SendSyncMessage(inParam, ref outParam, timeout);
                // Only checks the callback error; the synchronous reply in outParam is left for
                // the caller to inspect.
                CheckSDOReplyData(inParam, "SendSdoCmd DriveError");
            }
            catch (MMCException ex)
            {
                // rethrow ex
                throw ex;
            }
        }

        [Obsolete("This method is obsolete. Call DownloadSDO or UploadSDO instead.", false)]
        public void SendSdoCmd(System.Int32 lData, System.Byte ucService, System.Byte ucSubIndex,
            System.UInt32 ulDataLength, System.UInt16 usIndex, System.UInt16 usSlaveID,
            ref IOutParam outParam)
        {
            // Wait No Longer that the default timeout
            SendSdoCmd(lData, ucService, ucSubIndex,
                ulDataLength, usIndex, usSlaveID,
                ref outParam, SendSyncMessageTimeout);
        }




        /// <summary>
        /// The callback's error is raised only when its axis reference equals AxisReference.
        /// </summary>
        private void CheckSDOReplyData(SendSDOArgsIN inParam, String func)
        {
            UInt16 usedRef = IsLittleEndian ? _replyCallbackData.usAxisRef : SwappedParam.Swap(_replyCallbackData.usAxisRef);
            Int16 errID = IsLittleEndian ? _replyCallbackData.usErrorID : SwappedParam.Swap(_replyCallbackData.usErrorID);
            UInt16 status = IsLittleEndian ? _replyCallbackData.usStatus : SwappedParam.Swap(_replyCallbackData.usStatus);

            if (usedRef == AxisReference && errID != 0)
            {
                var resultError = (MMCErrors)(SimpleEnumHelper.IsValidValue(typeof(MMCErrors), errID) ? errID : -1);
                IPAddress ipaddr = MMCConnection.GetDestinationAddress(hndl);
                MMCException.Throw(hndl, func, inParam.CommandID, ipaddr, AxisName, AxisReference, LibraryErrors.NoError, resultError, status, inParam.DataOut(), null);
            }
        }


        [Obsolete("This method is obsolete. Call UploadSDO instead.", false)]
        /// <summary>
        /// This SDO service method enables the user to read Objects from the CAN Object Dictionary of the controlled Axis
        /// by their Index ![rtf Index] and Sub Index ![rtf Sub Index] fields.<br> </br>
        /// The accessed Object's ![rtf CoO] definition for CANbus fields can be looked up in [CanopenObjNC](the Object Dictionary Documentation).
        /// </summary>
        /// <param name="ucSubIndex">This variable of type [unsigned Char] defines the Sub Index ![rtf Sub Index] within the Object Index
        /// ![rtf Index] from the Object Dictionary which is affected by that SDO.</param>
        /// <param name="ulDataLength">This variable of type [unsigned Long] defines the length in bytes of the transferred data.</param>
        /// <param name="usIndex">This variable of type [unsigned Short] defines the Index within the Object Dictionary which is affected by that SDO.
        /// The full list of Gallerex MC commands can be viewed [CmdSdoCmd](here).</param>
        /// <param name="usSlaveID">This variable of type [unsigned Short] defines the Node ID to which that SDO will be sent.
        /// Defaults to [Axis Reference]</param>
        /// <param name="timeout">Timeout in milliseconds.<br /></param>
        /// <returns>
        /// The amount of the parameters value which is associated with a single SendSDOArgsIN transaction.
        /// This variable of type signed Long represents the data of a defined Object.
        /// The data is taken from the [CoO]() by the usIndex and the ucSubIndex fields.
        /// The returned value can be displayed in hexadecimal format by adding the '0x' prefix to its value.
        /// Since some errors are sometimes returned also as values they can be interpreted as such.<br /> </br>
        /// An example let us say that a user tried to send this command on a drive
        /// which doesn't support CANbus then this command will time out and return undefined Long value and an exception from the library,
        /// which states there is an MMC Error ( Command timeout )
        /// </returns>
        public System.Int32 SendSdoUploadCmd(System.Byte ucSubIndex, System.UInt32 ulDataLength,
            System.UInt16 usIndex, System.UInt16 usSlaveID, Int32 timeout)
        {

            #region Syncro Send Sector
            // Unlike the newer UploadSDO, this checks the synchronous reply first and the callback
            // afterwards.
            lock (_syncSendLockObj)
            {

                IsNewReply = false;

                SendSDOArgsIN inParam = new SendSDOArgsIN();
                inParam.AxisName = AxisName;
                inParam.AxisReference = AxisReference;
                inParam.Data = 0; /*Not in use*/
                inParam.DataLength = ulDataLength;
                inParam.Service = 2; //Upload
                inParam.SubIndex = ucSubIndex;
                inParam.Index = usIndex;
                inParam.SlaveID = usSlaveID;

                IOutParam outParam = new SendSDOArgsOUT();

                try
                {
                    SendSyncMessage(inParam, ref outParam, timeout);

                }
                catch (MMCException ex)
                {
                    // rethrow ex
                    throw ex;
                }
                var outData = outParam as SendSDOArgsOUT;
                if (outData == null)
                {
                    MMCException.Throw(hndl, "SendSdoCmd Exception", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inParam.AxisName, inParam.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inParam.DataOut(), null);
                }

                if (outData.ErrorID != 0) //mmc error received
                {
                    MMCException.Throw(hndl, "SendSdoCmd Exception", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inParam.AxisName, inParam.AxisReference,
                                              LibraryErrors.NoError,
                                              (MMCErrors)outData.ErrorID, outData.Status,
                                              inParam.DataOut(), null);
                }

                if (!IsNewReply)
                {
                    MMCException.Throw(hndl, "No Callback Reply", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              String.Empty, 0,
                                              LibraryErrors.MMC_LIB_RCV_TIMEOUT_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inParam.DataOut(), null);
                }

                ushort usedRef = IsLittleEndian ? _replyCallbackData.usAxisRef : SwappedParam.Swap(_replyCallbackData.usAxisRef);
                Int16 errID = IsLittleEndian ? _replyCallbackData.usErrorID : SwappedParam.Swap(_replyCallbackData.usErrorID);
                ushort status = IsLittleEndian ? _replyCallbackData.usStatus : SwappedParam.Swap(_replyCallbackData.usStatus);

                // Any non-zero callback error is raised here regardless of which reference it came
                // from.
                if (errID != 0)
                {
                    MMCException.Throw(hndl, "SendSdoUploadCmd DriveError", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              AxisName, AxisReference,
                                              LibraryErrors.NoError,
                                              (MMCErrors)errID, status,
                                              inParam.DataOut(), null);

                }
                // Data is returned only for a callback from AxisReference; any other reference
                // raises an exception.
                if (usedRef == AxisReference)
                {
                    Int32 retVal;
                    switch (_replyCallbackData.btCanDataLength)
                    {
                        case 4:
                        case 3:
                            // Same parsing as ParseSdoData: 3 and 4 byte replies read as Int32, 2
                            // bytes sign-extended, 1 byte unsigned.
                            retVal = IsLittleEndian ? System.BitConverter.ToInt32(_replyCallbackData.data, 0) :
                                                SwappedParam.Swap(System.BitConverter.ToInt32(_replyCallbackData.data, 0));
                            break;
                        case 2:
                            retVal = IsLittleEndian ? System.BitConverter.ToInt16(_replyCallbackData.data, 0) :
                                                SwappedParam.Swap(System.BitConverter.ToInt16(_replyCallbackData.data, 0));
                            break;
                        case 1:
                            retVal = _replyCallbackData.data[0];
                            break;
                    default:
                            retVal = 0;
                            MMCException.Throw(hndl, "SendSdoUploadCmd Wrong callback data length", inParam.CommandID,
                              MMCConnection.GetDestinationAddress(hndl),
                              AxisName, AxisReference,
                              LibraryErrors.NoError,
                              (MMCErrors)errID, status,
                              inParam.DataOut(), null);
                        break;
                    }
                    return retVal;
                }
                else
                {
                    MMCException.Throw(hndl, "SendSdoUploadCmd", inParam.CommandID,
                                             MMCConnection.GetDestinationAddress(hndl),
                                             AxisName, AxisReference,
                                             LibraryErrors.NoError,
                                             (MMCErrors)errID, status,
                                             inParam.DataOut(), null);
                     return default(System.Int32);
                }
            }
            #endregion
        }

        [Obsolete("This method is obsolete. Call UploadSDO instead.", false)]
        public System.Int32 SendSdoUploadCmd(System.Byte ucSubIndex, System.UInt32 ulDataLength,
            System.UInt16 usIndex, System.UInt16 usSlaveID)
        {
            //Wait no longer than Default.
            return SendSdoUploadCmd(ucSubIndex, ulDataLength,
                            usIndex, usSlaveID, SendSyncMessageTimeout);
        }

        /// <summary>
        /// The slave ID defaults to DriveID here, while the request still targets AxisReference.
        /// </summary>
        [Obsolete("This method is obsolete. Call UploadSDO instead.", false)]
        public System.Int32 SendSdoUploadCmd(System.Byte ucSubIndex, System.UInt32 ulDataLength,
            System.UInt16 usIndex)
        {
            //Wait no longer than Default.
            return SendSdoUploadCmd(ucSubIndex, ulDataLength,
                            usIndex, DriveID);
        }

        [Obsolete("This method is obsolete. Call DownloadSDO instead.", false)]
        /// <summary>
        /// This SDO service method enables the user to write Objects to the CAN Object Dictionary of the controlled Axis
        /// by their Index ![rtf Index] and Sub Index ![rtf Sub Index] fields.<br></br>
        /// The accessed Object's ![rtf CoO] definition for CANbus fields can be looked up in [CanopenObjNC](the Object Dictionary Documentation). 
        /// </summary>
        /// <param name="lData">The amount of the parameters value which is associated with a single SendSDOArgsIN transaction.
        /// This variable of type [LongInt] represents the
        /// data of a defined Object.The data is taken from the [CoO]() by the usIndex and the ucSubIndex fields.
        /// The returned value can be displayed in hexadecimal format by adding the '0x' prefix to its value.
        /// Since some errors are sometimes returned also as values they can be interpreted as such.</param>
        /// <param name="ucSubIndex">This variable of type [UInteger8] defines the Sub Index ![rtf Sub Index] within the Object Index
        /// ![rtf Index] from the Object Dictionary which is affected by that SDO.</param>
        /// <param name="ulDataLength">This variable of type [UInteger32] defines the length in bytes of the uploaded data.</param>
        /// <param name="usIndex">This variable of type [UInteger16] defines the Index within the Object Dictionary which is affected by that SDO.
        /// The full list of Gallerex MC commands can be viewed [CmdSdoCmd](here).</param>
        /// <param name="usSlaveID">This variable of type [UInteger16] defines the Node ID to which that SDO will be sent.
        /// Defaults to [Axis Reference]</param>
        /// <param name="timeout">Timeout in milliseconds.<br /></param>
        /// <remarks>Downloaded data shouldn't exceedes 32 bits(4 bytes).<br></br>
        /// Therefore sending more data or trying to write data over a read only object will result in a timeout.</remarks>
        public void SendSdoDownloadCmd(System.Int32 lData,
            System.Byte ucSubIndex, System.UInt32 ulDataLength,
            System.UInt16 usIndex, System.UInt16 usSlaveID, Int32 timeout)
        {

            #region Syncro Send Sector
            lock (_syncSendLockObj)
            {

                IsNewReply = false;

                SendSDOArgsIN inParam = new SendSDOArgsIN();
                inParam.AxisName = AxisName;
                inParam.AxisReference = AxisReference;
                inParam.Data = lData;
                inParam.DataLength = ulDataLength;
                inParam.Service = 1; //Download
                inParam.SubIndex = ucSubIndex;
                inParam.Index = usIndex;
                inParam.SlaveID = usSlaveID;

                IOutParam outParam = new SendSDOArgsOUT();

                try
                {
                    SendSyncMessage(inParam, ref outParam, timeout);

                }
                catch (MMCException ex)
                {
                    // rethrow ex
                    throw ex;
                }
                var outData = outParam as SendSDOArgsOUT;
                if (outData == null)
                {
                    MMCException.Throw(hndl, "SendSdoCmd Exception", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inParam.AxisName, inParam.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inParam.DataOut(), null);
                }

                if (outData.ErrorID != 0) //mmc error received
                {
                    MMCException.Throw(hndl, "SendSdoCmd Exception", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inParam.AxisName, inParam.AxisReference,
                                              LibraryErrors.NoError,
                                              (MMCErrors)outData.ErrorID, outData.Status,
                                              inParam.DataOut(), null);
                }

                // Download replies carry no data, so a callback is only required to exist; its
                // error field is not checked here.
                if (!IsNewReply)
                {
                    //invoke exeption 
                    MMCException.Throw(hndl, "No Callback Reply", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              String.Empty, 0,
                                              LibraryErrors.MMC_LIB_RCV_TIMEOUT_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inParam.DataOut(), null);
                }
            }
            #endregion
        }

        [Obsolete("This method is obsolete. Call DownloadSDO instead.", false)]
        public void SendSdoDownloadCmd(System.Int32 lData,
            System.Byte ucSubIndex, System.UInt32 ulDataLength,
            System.UInt16 usIndex, System.UInt16 usSlaveID)
        {
            SendSdoDownloadCmd(lData, ucSubIndex, ulDataLength,
                               usIndex, usSlaveID, SendSyncMessageTimeout);
        }

        [Obsolete("This method is obsolete. Call DownloadSDO instead.", false)]
        public void SendSdoDownloadCmd(System.Int32 lData,
            System.Byte ucSubIndex, System.UInt32 ulDataLength,
            System.UInt16 usIndex)
        {
            // Defaults the slave ID to DriveID and the timeout to SendSyncMessageTimeout.
            SendSdoDownloadCmd(lData, ucSubIndex, ulDataLength,
                               usIndex, DriveID);
        }


        #endregion


        #region axis state
        /// <summary>
        /// Checks the device state on the controlled axis. As opposed to the ![FunMD Motor State] parameter which only
        /// indicates the power stage state, this function reports state of the device's state machine.
        /// </summary> 
        /// <returns>
        /// This variable of type [unsigned Long] indicates the current device state machine state<br></br>
        /// <ENUM>
        /// <MLBEGIN>
        /// <MLSTART>
        /// <ELMTITLE>DeviceCiA_StateNC</ELMTITLE>
        /// <ELM>
        /// <MLBEGIN>
        /// <MLSTART>
        /// <ELMTITLE>NotReadyToSwitchOn</ELMTITLE>
        /// <ELM>0x00 (This is the initial CiA 402 State after power-up)</ELM>
        /// </MLSTART>
        /// <MLEND>
        /// </ELM>
        /// </MLSTART>
        /// <MLEND>
        /// </ELMTITLE>
        /// <ELMTITLE>SwitchOnDisabled</ELMTITLE>
        /// <ELM>
        /// <MLBEGIN>
        /// <MLSTART>
        /// <ELMTITLE>SwitchedOnDisabled</ELMTITLE>
        /// <ELM>0x41 (The device is ready but has been disabled by user command)</ELM>
        /// </MLSTART>
        /// <MLEND>
        /// </ELM>
        /// </MLSTART>
        /// <MLEND>
        /// </ELM>
        /// </MLSTART>
        /// <MLEND>
        /// <MLSTART>
        /// <ELMTITLE>ReadyToSwitchOn</ELMTITLE>
        /// <ELM>
        /// <MLBEGIN>
        /// <MLSTART>
        /// <ELMTITLE>ReadyToSwitchOn</ELMTITLE>
        /// <ELM>0x21 (the device is switched off. either by user (when not in error), or when Motor Shutdown ([ReflexActions]) is triggered in response to an error)</ELM>
        /// </MLSTART>
        /// </MLEND>
        /// </ELM>
        /// </MLSTART>
        /// </ELMTITLE>
        /// <ELMTITLE>SwitchedOn</ELMTITLE>
        /// <ELM>
        /// <MLBEGIN>
        /// <MLSTART>
        /// <ELMTITLE>OperationEnable</ELMTITLE>
        /// <ELM>0x33 (the power stage is enabled, either by user command (only in the absence of error), or by the firmware following a Rapid Stop signal ([ReflexActions], after the error causing it is cleared)
        /// <MLBEGIN>
        /// <MLSTART>
        /// <ELMTITLE>DS402State</ELMTITLE>
        /// <ELM>0x33</ELM>
        /// </MLSTART>
        /// <MLEND>
        /// </ELM>
        /// </MLSTART>
        /// <MLEND>
        /// <MLSTART>
        /// <ELMTITLE>RefOrResponse</ELMTITLE>
        /// <ELM>
        /// <MLBEGIN>
        /// <MLSTART>
        /// <ELMTITLE>ReferenceLossPower</ELMTITLE>
        /// <ELM>0x13 (the device is switched on (power stage is enabled and the reference functions).
        /// An error (e.g. loss of sensor signals) occurred and the device has reacted by enabling Rapid Stop ([ReflexActions]) in order to stop the axis in a controlled manner.
        /// <MLBEGIN>
        /// <MLSTART>
        /// <ELMTITLE>DS402State</ELMTITLE>
        /// <ELM>0x13 (Motion is stopped due to an error, but the power stage is still enabled.The Rapid Stop signal ([rflRapidStop]) can be set by</ELM>
        /// </MLSTART>
        /// <MLEND>
        /// </ELM>
        /// </MLSTART>
        /// <MLEND>
        /// <MLSTART>
        /// <ELMTITLE>SwitchTriggered</ELMTITLE>
        /// <ELM><ENUM>
        /// <MLBEGIN>
        /// <MLSTART>
        /// <ELMTITLE>NC_CommandStatus</ELMTITLE>
        /// <ELM>0x333 (the device is switched on, however one or more of the command flags are triggered, and it must be released before motion can be restored.
        /// <MLBEGIN>
        /// <MLSTART>
        /// <ELMTITLE>0x33</ELMTITLE>
        /// <ELM>Thrown by any of the motion instructions, when the corresponding flag in the Command Status Word or the corresponding parameter ([FLOW-COMMUTE],[FLOW-STEP_LOSS],[FLOW-UCURRENT]) are triggered and the reaction mode is set to Rapid Stop. Motion must be released before any further motion commands may be sent.</ELM>
        /// </MLSTART>
        /// </MLEND>
        /// </ELM>
        /// </MLSTART>
        /// </ENUM>
        /// </ELM>
        /// </MLSTART>
        /// <MLEND>
        /// </ELMTITLE>
        /// <ELMTITLE>CiA402states</ELMTITLE>
        /// <ELM>
        /// <MLBEGIN>
        /// <MLSTART>
        /// <ELMTITLE>SwitchTriggeredOrDisabled</ELMTITLE>
        /// <ELM>0x31, Like {0x33 Operation Enable}, But Indicates that  Associated Support is Disabled.
        /// The Trigger can be caused and released similarly to state 0x333</ELM>
        /// </MLSTART>
        /// <MLEND>
        /// </ELM>
        /// </ELMTITLE>
        /// </MLSTART>
        /// </ENUM>
        /// </ELM>
        /// </MLSTART>
        /// </MLEND>
        /// </ELM>
        /// </MLSTART>
        /// </MLEND>
        /// </ELMTITLE>
        /// <ELMTITLE>ExceptionStates</ELMTITLE>
        /// <ELM><ENUM>
        /// <MLBEGIN>
        /// <MLSTART>
        /// <ELMTITLE>DsgZeroVelocity</ELMTITLE>
        /// <ELM>0x17 (the device is switched on,and the drive's commanded velocity was zero for more then the time set with the delay.
        /// In this state the KCOM and incremental encoders are off, and the BiSS and SinCos encoders are power down mode.</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>DsgZeroVelocityBad</ELMTITLE>
        /// <ELM>0x16 (Like 0x17 state but the encoders information is bad - meaning the positions are wrong</ELM>
        /// </MLSTART>
        /// </ENUM>
        /// </ELM>
        /// </MLSTART>
        /// </ELMTITLE>
        /// </ELM>
        /// </MLSTART>
        /// </MLEND>
        /// </ENUM></returns>
        public UInt32 ReadStatus()
        {
            // Error mask and status word are read and discarded; only the state is returned.
            UInt16 usAxisErrorID = 0;
            UInt16 usStatusWord = 0;
            return ReadStatus(ref usAxisErrorID, ref usStatusWord);
        }

        /// <summary>
        /// Checks the device state and status of the controlled Axis. As opposed to the [MD] parameter which only
        /// indicates the power stage state, this function reports state of the device's state machine. In addition, it provides
        /// the drive status word(CiA402::Status word) and error mask(CiA402::Error Mask) in GMAS.
        /// </summary> 
        /// <param name="usAxisErrorID">This variable of type [unsigned Short] represents error mask of the drive. Bits: [CiA402::Error Mask]
        ///  <REF>
        /// <ENUM>
        /// <MLBEGIN>
        /// <MLSTART>
        /// <ELMTITLE>Bit0</ELMTITLE>
        /// <ELM>0x00 When Bit0 is 0 it means that bits {0 - 12} are not in use</ELM>
        /// </MLSTART>
        /// <MLEND>
        /// </ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit1</ELMTITLE>
        /// <ELM>0x02 MpDaError</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit2</ELMTITLE>
        /// <ELM>0x04 MpSinCosError</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit3</ELMTITLE>
        /// <ELM>0x08 MpAdcError</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit4</ELMTITLE>
        /// <ELM>0x10 MpFootStepError</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit5</ELMTITLE>
        /// <ELM>0x20 MpVelocityLimit</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit8</ELMTITLE>
        /// <ELM>0x100 MpNetFhz</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit9</ELMTITLE>
        /// <ELM>0x200 MpHwPositionLimit</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit10</ELMTITLE>
        /// <ELM>0x400 MpReserved</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit11</ELMTITLE>
        /// <ELM>0x800 MpOverSpeedLimit</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit12</ELMTITLE>
        /// <ELM>0x1000 MpShutdown</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit14</ELMTITLE>
        /// <ELM>0x4000 MpBrakeError</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit15</ELMTITLE>
        /// <ELM>0x8000 MpMemoryCheckFailed</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit16</ELMTITLE>
        /// <ELM>0x10000 MpChecSumFailed</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit17</ELMTITLE>
        /// <ELM>0x20000 MpEepromReceiveBufferOverflow</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit18</ELMTITLE>
        /// <ELM>0x40000 MpRegenerationEnergy</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit19</ELMTITLE>
        /// <ELM>0x80000 MpDcBusUnder</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit20</ELMTITLE>
        /// <ELM>0x100000 MpDcBusOver</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit21</ELMTITLE>
        /// <ELM>0x200000 MpI2tProtectionError</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit22</ELMTITLE>
        /// <ELM>0x400000 MpErrorPositionLimit</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit23</ELMTITLE>
        /// <ELM>0x800000 MpErrorPositionLimitH</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit24</ELMTITLE>
        /// <ELM>0x1000000 MpDriveLimit</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit25</ELMTITLE>
        /// <ELM>0x2000000 MpDoubleCmd</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit26</ELMTITLE>
        /// <ELM>0x4000000 MpI2tLimit</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit27</ELMTITLE>
        /// <ELM>0x8000000 MpLowBatteryVoltage</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit28</ELMTITLE>
        /// <ELM>0x10000000 MpDriveOverCurrent</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit29</ELMTITLE>
        /// <ELM>0x20000000 MpDsp402IpUnderFlow</ELM>
        /// </MLSTART>
        /// </ENUM>
        /// </REF> 
        /// </param>
        /// <param name="usStatusWord">This variable of type [unsigned Short] represents drive status word at time command has been sent. Bits:
        /// <REF>
        /// <ENUM>
        /// <MLBEGIN>
        /// <MLSTART>
        /// <ELMTITLE>Bit0</ELMTITLE>
        /// <ELM>0x01 ReadyToSwitchOn</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit1</ELMTITLE>
        /// <ELM>0x02 SwitchedOn</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit2</ELMTITLE>
        /// <ELM>0x04 OperationEnable</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit3</ELMTITLE>
        /// <ELM>0x08 Fault</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit4</ELMTITLE>
        /// <ELM>0x10 VoltageDisabled</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit5</ELMTITLE>
        /// <ELM>0x20 QuickStopEnable</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit6</ELMTITLE>
        /// <ELM>0x40 SwitchOnDisabled</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit7</ELMTITLE>
        /// <ELM>0x80 Warning</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit8</ELMTITLE>
        /// <ELM>0x100 ManufacturerSpecific</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit9</ELMTITLE>
        /// <ELM>0x200 Remote</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit10</ELMTITLE>
        /// <ELM>0x400 TargetReached</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit11</ELMTITLE>
        /// <ELM>0x800 InternalLimitActive</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit12</ELMTITLE>
        /// <ELM>0x1000 SetPointAcknowledge</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit13</ELMTITLE>
        /// <ELM>0x2000 FollowingError</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>Bit15</ELMTITLE>
        /// <ELM>0x8000 CustomerSpecific</ELM>
        /// </MLSTART>
        /// </ENUM>
        /// </REF></param>
        /// <returns>The current state of the device state machine.</returns>

        public UInt32 ReadStatus(ref UInt16 usAxisErrorID, ref UInt16 usStatusWord)
        {
            ReadStatusArgsIN inParam = new ReadStatusArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            // Unlike the SDO calls, these requests use SendMessage without the SDO lock or
            // callback, so the reply comes back in outParam only.
            inParam.Enable = 1;
            inParam.Hndlr = AxisReference;
            IOutParam outParam = new ReadStatusArgsOUT();

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException ex)
            {
                // Every failure path records the library error, MMC error and status in the Last*
                // properties before throwing, so callers can read them after catching.
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            var outData = outParam as ReadStatusArgsOUT;
            if (outData == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "ReadStatus Exception", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inParam.AxisName, inParam.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inParam.DataOut(), null);
            }



            if (outData.ErrorID != 0) //mmc error received
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outData.ErrorID;
                LastStatus = outData.Status;
                MMCException.Throw(hndl, "ReadStatus Exception", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inParam.AxisName, inParam.AxisReference,
                                              LibraryErrors.NoError,
                                              (MMCErrors)outData.ErrorID, outData.Status,
                                              inParam.DataOut(), null);
            }


            // The out values are only assigned after both error checks pass; on failure the
            // caller's refs keep their previous values.
            usAxisErrorID = outData.AxisErrorID;
            usStatusWord = outData.StatusWord;

            return outData.State;
        }

        /// <summary>
        /// This routine enables the user to read generic parameters with PDO message with the MC_DataTransfer function block
        /// </summary>
        /// <param name="ucParam">
        ///  This variable of type [unsigned Char] defines the requested parameter.
        ///  <ENUM>
        ///  <MLBEGIN>
        ///  <MLSTART>
        ///  <ELMTITLE>byParamNC</ELMTITLE>
        ///  <ELM>
        ///  <MLBEGIN>
        ///  <MLSTART>
        ///  <ELMTITLE>ValueStatus</ELMTITLE>
        ///  <ELM>0 - DS402 Status word as defined in the DS402 guide</ELM>
        ///  </MLSTART>
        ///  <MLEND>
        ///  </ELM>
        ///  </MLSTART>
        ///  <MLEND>
        ///  </ELMTITLE>
        ///  <ELMTITLE>ValueMD</ELMTITLE>
        ///  <ELM>
        ///  <MLBEGIN>
        ///  <MLSTART>
        ///  <ELMTITLE>MDControlWord</ELMTITLE>
        ///  <ELM>1 - DS402 Control word as defined in the DS402 guide</ELM>
        ///  </MLSTART>
        ///  <MLEND>
        ///  </ELM>
        ///  </MLSTART>
        ///  <MLEND>
        ///  </ELM>
        /// <MLSTART>
        /// <ELMTITLE>ValueDPOS</ELMTITLE>
        /// <ELM>
        /// <MLBEGIN>
        /// <MLSTART>
        /// <ELMTITLE>VLDG</ELMTITLE>
        /// <ELM>2 -[VLDGModeByte]</ELM>
        /// </MLSTART>
        /// <MLEND>
        /// </ELM>
        /// </ELMTITLE>
        /// <ELMTITLE>MFnStatus</ELMTITLE>
        /// <ELM>25 - Current navigation code</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>MFnStaus</ELMTITLE>
        /// <ELM>26 - Current navigation code</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>MpModeOfOperation</ELMTITLE>
        /// <ELM>57 - [DsModeOfOperationEnum]</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>MFnIxIQStatus</ELMTITLE>
        /// <ELM>59 - Current navigation code</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>HeartBeat</ELMTITLE>
        /// <ELM>186 - alternates 0 and 1 so synchronization can be monitored</ELM>
        /// </MLSTART>
        /// </MLEND>
        /// </ELM>
        /// </MLSTART>
        /// </MLEND>
        /// </ELMTITLE>
        /// </MLSTART>
        /// </ENUM>
        /// </param>
        /// <returns>This variable of unsigned Long type contains the current requested value</returns>
        public UInt64 PDOGeneralRead(byte ucParam)
        {
            GeneralParamPDOReadArgsIN inParam = new GeneralParamPDOReadArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            inParam.Param = ucParam;
            IOutParam outParam = new GeneralParamPDOReadArgsOUT();

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            var outData = outParam as GeneralParamPDOReadArgsOUT;
            if (outData == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "PDOGeneralRead Exception", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inParam.AxisName, inParam.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inParam.DataOut(), null);
            }



            if (outData.ErrorID != 0) //mmc error received
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outData.ErrorID;
                LastStatus = outData.Status;
                MMCException.Throw(hndl, "PDOGeneralRead Exception", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inParam.AxisName, inParam.AxisReference,
                                              LibraryErrors.NoError,
                                              (MMCErrors)outData.ErrorID, outData.Status,
                                              inParam.DataOut(), null);
            }

            return outData.Value;
        }

        /// <summary>
        /// This routine enables the user to write generic parameters with PDO message with the MC_DataTransfer function block.
        /// </summary>
        /// <param name="val">The amount of required value which is loaded to the associatated parameter.
        /// This variable of unsigned Long type contains the desired Value</param>
        /// <param name="ucParam">This variable of unsigned Char type defines the desired parameter to which
        /// the addressed Value is sent.
        /// <ENUM>
        /// <MLBEGIN>
        /// <MLSTART>
        /// <ELMTITLE>byParamNC</ELMTITLE>
        /// <ELM>
        /// <MLBEGIN>
        /// <MLSTART>
        /// <ELMTITLE>ValueStatus</ELMTITLE>
        /// <ELM>0 - DS402 Status word as defined in the DS402 guide</ELM>
        /// </MLSTART>
        /// <MLEND>
        /// </ELM>
        /// </MLSTART>
        /// <MLEND>
        /// </ELMTITLE>
        /// <ELMTITLE>ValueMD</ELMTITLE>
        /// <ELM>
        /// <MLBEGIN>
        /// <MLSTART>
        /// <ELMTITLE>MDControlWord</ELMTITLE>
        /// <ELM>1 - DS402 Control word as defined in the DS402 guide</ELM>
        /// </MLSTART>
        /// <MLEND>
        /// </ELM>
        /// </MLSTART>
        /// <MLEND>
        /// </ELMTITLE>
        /// <MLSTART>
        /// <ELMTITLE>ValueDPOS</ELMTITLE>
        /// <ELM>
        /// <MLBEGIN>
        /// <MLSTART>
        /// <ELMTITLE>VLDG</ELMTITLE>
        /// <ELM>2 -[VLDGModeByte]</ELM>
        /// </MLSTART>
        /// <MLEND>
        /// </ELM>
        /// </ELMTITLE>
        /// <ELMTITLE>MFnStatus</ELMTITLE>
        /// <ELM>25 - Current navigation code</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>MFnStaus</ELMTITLE>
        /// <ELM>26 - Current navigation code</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>MpModeOfOperation</ELMTITLE>
        /// <ELM>57 - [DsModeOfOperationEnum]</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>MFnIxIQStatus</ELMTITLE>
        /// <ELM>59 - Current navigation code</ELM>
        /// </MLSTART>
        /// <MLSTART>
        /// <ELMTITLE>HeartBeat</ELMTITLE>
        /// <ELM>186 - alternates 0 and 1 so synchronization can be monitored</ELM>
        /// </MLSTART>
        /// </MLEND>
        /// </ELM>
        /// </MLSTART>
        /// </MLEND>
        /// </ELMTITLE>
        /// </MLSTART>
        /// </ENUM>
        /// </param>
        public void PDOGeneralWrite(UInt64 val, byte ucParam)
        {
            GeneralParamPDOWriteArgsIN inParam = new GeneralParamPDOWriteArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            inParam.Value = val;
            inParam.Param = ucParam;
            IOutParam outParam = new DefaultOutputArgs();

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            var outData = outParam as DefaultOutputArgs;
            if (outData == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "PDOGeneralWrite Exception", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inParam.AxisName, inParam.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inParam.DataOut(), null);
            }

            // Commands with no reply payload delegate the error-ID check to CheckDeviceError.
            CheckDeviceError("PDOGeneralWrite", inParam, outData);
        }

        /// <summary>
        /// This routine provides the capability to read memory ranges from the networked devices such as the Gb, Bm and Ng.
        /// For example. attempting to read from memory addresses with the MC_ReadMemoryRange function block to a 2 bytes data range (i.e.
        /// RegAdrr = 0x0000, Length = 0x02) while using a drive that provides CANbus communication might return
        /// unexpected values.<br></br>
        /// </summary>
        /// <param name="addr"> This variable of type unsigned Short defines the data source's relative address.</param>
        /// <param name="length">This variable of type unsigned Short defines the desired size of data in bytes (in a range from 1 to 8).</param>
        /// <param name="result">The data that had been read from the memory address defined in the RegAddr field.</param>
        public void EthercatReadMemoryRange(UInt16 addr,
           Byte length, out Byte[] result)
        {
            ReadMemoryRangeArgsIN inParam = new ReadMemoryRangeArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            inParam.RegAddr = addr;
            inParam.MemoryLength = length;
            IOutParam outParam = new ReadMemoryRangeArgsOUT();

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            var outData = outParam as ReadMemoryRangeArgsOUT;
            if (outData == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "ReadMemoryRange Exception", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inParam.AxisName, inParam.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inParam.DataOut(), null);
            }

            if (outData.ErrorID != 0) //mmc error received
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outData.ErrorID;
                LastStatus = outData.Status;
                // The address and length are put into the message in hex, e.g. address 0x10 and
                // length 2 give "Address: 0x10, Length: 0x2".
                MMCException.Throw(hndl,
                                    string.Format("ReadMemoryRange Exception (Address: 0x{0:X}, Length: 0x{1:X})", addr, length),
                                    inParam.CommandID,
                                    MMCConnection.GetDestinationAddress(hndl),
                                    inParam.AxisName, inParam.AxisReference,
                                    LastLibraryError, LastError, LastStatus,
                                    inParam.DataOut(), null);
            }

            // The result is a copy sized by the reply, not by the requested length.
            result = new Byte[outData.Data.Length];
            outData.Data.CopyTo(result, 0);
        }

        /// <summary>
        /// This routine provides the capability to write data to memory ranges from the networked devices such as the Gb, Bm and Ng.
        /// </summary> 
        /// <param name="addr"> This variable of type unsigned Short defines the data target's relative address.</param>
        /// <param name="length">This variable of type unsigned Short defines the desired size of data in bytes (in a range from 1 to 8).</param> 
        /// <param name="data">This variable of type unsigned Char[kwxKwinTpdoDataLength] defines the data that needed to be written in x bytes. Its greates length is 8 bytes</param>
        public void EthercatWriteMemoryRange(UInt16 addr, Byte length, Byte[] data)
        {
            WriteMemoryRangeArgsIN inParam = new WriteMemoryRangeArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            inParam.RegAddr = addr;
            inParam.MemoryLength = length;

            try
            {
                // A null data array or one longer than the request buffer fails the copy and is
                // reported as a library data error before anything is sent.
                data.CopyTo(inParam.Data, 0);
            }
            catch (Exception)
            {
                MMCException.Throw(hndl, "WriteMemoryRange", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inParam.AxisName, inParam.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inParam.DataOut(), null);
            }

            IOutParam outParam = new DefaultOutputArgs();

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            var outData = outParam as DefaultOutputArgs;
            if (outData == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl,
                                    string.Format("WriteMemoryRange Exception (Address: 0x{0:X}, Length: 0x{1:X})", addr, length),
                                    inParam.CommandID,
                                    MMCConnection.GetDestinationAddress(hndl),
                                    inParam.AxisName, inParam.AxisReference,
                                    LibraryErrors.MMC_LIB_DATA_ERR,
                                    MMCErrors.NC_OK, 0,
                                    inParam.DataOut(), null);
            }


            CheckDeviceError("WriteMemoryRange", inParam, outData);
        }


    #endregion

        /// <summary>
        /// This routine excahnges list of offsets between MMC and drive
        /// </summary>
        /// <param name="index">The index of the process image variable.</param>
        /// <param name="direction">The direction of the process image variable.</param>
        /// <param name="entry">Receives the information of the process image variable.</param>
        public void GetPIVarInfo(UInt16 index, PIVarDirection direction, ref NC_PI_ENTRY entry)
        {

            var inData = new GetPIVarInfoArgsIN
            {
                AxisName = this.AxisName,
                AxisReference = this.AxisReference,
                PIVarIndex = index,
                Direction = direction
            };

            IOutParam outParam = new GetPIVarInfoArgsOUT();

            try
            {
                SendMessage(inData, ref outParam);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            var outData = outParam as GetPIVarInfoArgsOUT;
            if (outData == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "GetPIVarInfo Exception", inData.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inData.AxisName, inData.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inData.DataOut(), null);
            }

            if (outData.ErrorID != 0) //mmc error received
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outData.ErrorID;
                LastStatus = outData.Status;
                MMCException.Throw(hndl, "GetPIVarInfo Exception", inData.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inData.AxisName, inData.AxisReference,
                                              LastLibraryError, LastError, LastStatus,
                                              inData.DataOut(), null);
            }

            // Fields are copied into the caller's entry one by one; pAliasing is copied into the
            // caller's existing array, which must be at least as long as the reply's.
            entry.usCanOpenIndex = outData.VariableInfo.usCanOpenIndex;
            entry.uiBitSize = outData.VariableInfo.uiBitSize;
            entry.uiBitOffset = outData.VariableInfo.uiBitOffset;
            entry.ucVarType = outData.VariableInfo.ucVarType;
            entry.ucCanOpenSubIndex = outData.VariableInfo.ucCanOpenSubIndex;
            outData.VariableInfo.pAliasing.CopyTo(entry.pAliasing, 0);
        }

        public Int16 GetPIVarInfoByAlias(String aliasing,
           out MMCLibDotNET.NC_PI_INFO_BY_ALIAS info)
        {

            var inData = new GetPIVarInfoByAliasArgsIn(AxisReference,
                AxisName, aliasing);

            IOutParam outParam = new GetPIVarInfoByAliasArgsOut();

            try
            {
                SendMessage(inData, ref outParam);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            var outData = outParam as GetPIVarInfoByAliasArgsOut;
            if (outData == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "GetPIVarInfoByAlias Exception", inData.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inData.AxisName, inData.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inData.DataOut(), null);

                // These lines are only reached if Throw returns, so info is defined on every path.
                info = null;
                return -9;
            }

            //hadle non 0 returns via LastError
            info = outData.PIInfoByAlias;
            // Controller errors are returned rather than thrown; a non-zero result still yields
            // whatever info the reply held.
            return outData.ErrorID;
        }

        public Int16 GetPIVarsRangeInfo(UInt16 firstIndex, UInt16 lastIndex,
            PIVarDirection direction,
            out MMCLibDotNET.NC_PI_ENTRY[] entries)
        {

            // The direction enum is narrowed to a byte for the request.
            var inData = new GetPIVarsRangeInfoArgsIn(AxisReference, AxisName,
                firstIndex, lastIndex, (byte)direction);

            IOutParam outParam = new GetPIVarsRangeInfoArgsOut();

            try
            {
                SendMessage(inData, ref outParam);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            var outData = outParam as GetPIVarsRangeInfoArgsOut;
            if (outData == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "GetPIVarsRangeInfo Exception", inData.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inData.AxisName, inData.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inData.DataOut(), null);

                entries = null;
                return -9;
            }

            //hadle non 0 returns via LastError
            entries = outData.PIVarInfo;
            // As with GetPIVarInfoByAlias, a controller error comes back as the return value and
            // is not thrown.
            return outData.ErrorID;
        }


        public void ReadPIVar(UInt16 index, PIVarDirection direction,
            VAR_TYPE varType, ref PI_VAR_UNION varUnion)
        {
            var inData = new ReadPIVarArgsIN
            {
                AxisName = this.AxisName,
                AxisReference = this.AxisReference,
                Index = index,
                Direction = direction
            };

            // The reply is decoded according to varType, so it must match the variable's real
            // type.
            IOutParam outParam = new ReadPIVarArgsOUT(varType);

            try
            {
                SendMessage(inData, ref outParam);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            var outData = outParam as ReadPIVarArgsOUT;
            if (outData == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "ReadPIVar Exception", inData.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inData.AxisName, inData.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inData.DataOut(), null);
            }



            if (outData.ErrorID != 0) //mmc  error received
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outData.ErrorID;
                LastStatus = outData.Status;
                MMCException.Throw(hndl, "ReadPIVar Exception", inData.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inData.AxisName, inData.AxisReference,
                                              LastLibraryError, LastError, LastStatus,
                                              inData.DataOut(), null);
            }

            // A null value means the reply could not be decoded for the given type, reported as a
            // format error.
            if (outData.Value == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_FORMAT_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "ReadPIVar Exception", inData.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inData.AxisName, inData.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_FORMAT_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inData.DataOut(), null);
            }
            else
            {
                // Copying the 32-bit member transfers the whole union, whatever type it holds.
                varUnion._uint32 = outData.Value._uint32;
            }
        }


        public void WritePIVar(UInt16 index, PI_VAR_UNION varUnion, VAR_TYPE varType)
        {
            var inData = new WritePIVarArgsIN(varType);
            inData.AxisName = this.AxisName;
            inData.AxisReference = this.AxisReference;
            inData.Index = index;
            inData.VarValue = varUnion;

            IOutParam outParam = new DefaultOutputArgs();

            try
            {
                SendMessage(inData, ref outParam);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            var outData = outParam as DefaultOutputArgs;
            if (outData == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "WritePIVar Exception", inData.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inData.AxisName, inData.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inData.DataOut(), null);
            }

            CheckDeviceError("WritePIVar", inData, outData);
        }

        public void ReadLargePIVar(UInt16 index, PIVarDirection direction,
            LARGE_VAR_TYPE varType, ref PI_LARGE_VAR_UNION varUnion)
        {
            var inData = new ReadLargePIVarArgsIN
            {
                AxisName = this.AxisName,
                AxisReference = this.AxisReference,
                Index = index,
                Direction = direction
            };

            IOutParam outParam = new ReadLargePIVarArgsOUT(varType);

            try
            {
                SendMessage(inData, ref outParam);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            var outData = outParam as ReadLargePIVarArgsOUT;
            if (outData == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "ReadLargePIVar Exception", inData.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inData.AxisName, inData.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inData.DataOut(), null);
            }



            if (outData.ErrorID != 0) //mmc error received
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outData.ErrorID;
                LastStatus = outData.Status;
                MMCException.Throw(hndl, "ReadLargePIVar Exception", inData.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inData.AxisName, inData.AxisReference,
                                              LastLibraryError, LastError, LastStatus,
                                              inData.DataOut(), null);
            }

            if (outData.Value == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_FORMAT_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "ReadLargePIVar Exception", inData.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inData.AxisName, inData.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_FORMAT_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inData.DataOut(), null);
            }
            else
            {
                // Typed members are copied for the 64-bit types; any other type copies the raw
                // bytes into the caller's existing buffer.
                switch (varType)
                {
                    case LARGE_VAR_TYPE.INT64:
                        varUnion._int64 = outData.Value._int64;
                        break;
                    case LARGE_VAR_TYPE.UINT64:
                        varUnion._uint64 = outData.Value._uint64;
                        break;
                    case LARGE_VAR_TYPE.DOUBLE:
                        varUnion._double = outData.Value._double;
                        break;
                    default:
                        outData.Value._rawData.CopyTo(varUnion._rawData, 0);
                        break;
                }
            }
        }


        public void WriteLargePIVar(UInt16 index, PI_LARGE_VAR_UNION varUnion, LARGE_VAR_TYPE varType)
        {
            var inData = new WriteLargePIVarArgsIN(varType);
            inData.AxisName = this.AxisName;
            inData.AxisReference = this.AxisReference;
            inData.Index = index;
            inData.VarValue = varUnion;

            IOutParam outParam = new DefaultOutputArgs();

            try
            {
                SendMessage(inData, ref outParam);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            var outData = outParam as DefaultOutputArgs;
            if (outData == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "WriteLargePIVar Exception", inData.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inData.AxisName, inData.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inData.DataOut(), null);
            }

            CheckDeviceError("WriteLargePIVar", inData, outData);
        }

        /// <summary>
        /// This command is used for rebooting the device.
        /// </summary>
        /// <returns>The error ID of the reply.</returns>
        public Int32 Reset()
        {


            ResetArgsIN inParam = new ResetArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            // Execute is 0 here and 1 in ResetAsync.
            inParam.Execute = 0;
            IOutParam outParam = new DefaultOutputArgs();

            try
            {
                //Wait No Longer that the default system receive send timeout
                SendMessage(inParam, ref outParam, MMCConnection.GetSendReceiveSystemTimeout(hndl));
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            var outData = outParam as DefaultOutputArgs;
            if (outData == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "Reset Exception", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inParam.AxisName, inParam.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inParam.DataOut(), null);
            }

            CheckDeviceError("Reset", inParam, outData);
            // After CheckDeviceError passes, the return value is the reply's error ID.
            return outData.ErrorID;
        }

        public int ResetAsync()
        {
            ResetAsyncArgsIN inParam = new ResetAsyncArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            inParam.Execute = 1;

            IOutParam outParam = new DefaultOutputArgs();

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            var outData = outParam as DefaultOutputArgs;
            if (outData == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "ResetAsync Exception", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inParam.AxisName, inParam.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inParam.DataOut(), null);
            }

            CheckDeviceError("ResetAsync", inParam, outData);
            return outData.ErrorID;
        }

        public void SetParameter(double dbValue, MMC_PARAMETER_LIST_ENUM eNumber, int iIndex)
        {
            SetParameter(dbValue, (uint)eNumber, iIndex);
        }

        public void SetParameter(double dbValue, uint parameterNumber, int iIndex)
        {
            WriteParametrArgsIN inParam = new WriteParametrArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            inParam.ParameterNumber = parameterNumber;
            inParam.ParameterArrIndex = iIndex;
            inParam.Value = dbValue;
            inParam.Enable = 1;

            IOutParam outParam = new DefaultOutputArgs();

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            var outData = outParam as DefaultOutputArgs;
            if (outData == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "SetParameter Exception", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inParam.AxisName, inParam.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inParam.DataOut(), null);
            }

            CheckDeviceError("SetParameter", inParam, outData);
        }

        public void SetParametersArray(uint parameterNumber,
            int firstIndex, int paramsCount, double[] arr)
        {
            // A negative first index, a count below 1, or an array shorter than the count is
            // rejected before any write.
            if ((firstIndex < 0) || (paramsCount < 1) || (arr == null) || (arr.Length < paramsCount))
            {
                throw new System.ApplicationException("SetParametersArray invalid input data");
            }

            // Each element is a separate request; a failure part-way leaves the earlier indexes
            // written.
            for (int i = 0; i < paramsCount; i++)
            {
                SetParameter(arr[i], parameterNumber, i + firstIndex);
            }
        }


        public void SetBoolParameter(int ulValue, MMC_BOOLEAN_PARAMETER_LIST_ENUM eNumber, System.Int32 Index)
        {
            SetBoolParameter(ulValue, (uint)eNumber, Index);
        }

        public void SetBoolParameter(int ulValue, uint eNumber, int Index)
        {
            WriteBoolParametrArgsIN inParam = new WriteBoolParametrArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            inParam.ParameterNumber = eNumber;
            inParam.ParameterArrIndex = Index;
            inParam.Value = ulValue;
            inParam.Enable = 1;
            IOutParam outParam = new DefaultOutputArgs();

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            var outData = outParam as DefaultOutputArgs;
            if (outData == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "SetBoolParameter Exception", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inParam.AxisName, inParam.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inParam.DataOut(), null);
            }

            CheckDeviceError("SetBoolParameter", inParam, outData);
        }

        public void SetBoolParametersArray(uint parameterNumber,
            int firstIndex, int paramsCount, int[] arr)
        {
            if ((firstIndex < 0) || (paramsCount < 1) || (arr == null) || (arr.Length < paramsCount))
            {
                throw new System.ApplicationException("SetBoolParametersArray invalid input data");
            }

            for (int i = 0; i < paramsCount; i++)
            {
                SetBoolParameter(arr[i], parameterNumber, i + firstIndex);
            }
        }


        /// <summary>
        /// Integer parameters use the same request as boolean parameters.
        /// </summary>
        public void SetIntParameter(int value, MMC_BOOLEAN_PARAMETER_LIST_ENUM parameter, int index)
        {
            SetBoolParameter(value, parameter, index);
        }


        public void SetIntParameter(int value, uint parameter, int index)
        {
            SetBoolParameter(value, parameter, index);
        }


        public void SetIntParametersArray(uint parameter, int firstIndex,
            int parameterCount, int[] parameterValues)
        {
            if ((firstIndex < 0) || (parameterCount < 1) || (parameterValues == null) ||
                (parameterValues.Length < parameterCount))
            {
                throw new System.ApplicationException("SetIntParametersArray invalid input data");
            }

            for (int i = 0; i < parameterCount; i++)
            {
                SetIntParameter(parameterValues[i], parameter, i + firstIndex);
            }
        }


        public double GetParameter(MMC_PARAMETER_LIST_ENUM eNumber, int iIndex)
        {
            return GetParameter((uint)eNumber, iIndex);
        }

        public double GetParameter(uint parameterNumber, int iIndex)
        {
            ReadParametrArgsIN inParam = new ReadParametrArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            inParam.ParameterNumber = parameterNumber;
            inParam.ParameterArrIndex = iIndex;
            inParam.Enable = 1;
            IOutParam outParam = new ReadParametrArgsOUT();

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            var outData = outParam as ReadParametrArgsOUT;
            if (outData == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "GetParameterth Exception", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inParam.AxisName, inParam.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inParam.DataOut(), null);
            }

            if (outData.ErrorID != 0) //mmc  error received
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outData.ErrorID;
                LastStatus = outData.Status;
                MMCException.Throw(hndl, "GetParameter Exception", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inParam.AxisName, inParam.AxisReference,
                                              LibraryErrors.NoError,
                                              (MMCErrors)outData.ErrorID, outData.Status,
                                              inParam.DataOut(), null);
            }

            return outData.Value;
        }

        public double[] GetParametersArray(uint parameterNumber,
            int firstIndex, int paramsCount)
        {
            // Invalid ranges return null instead of throwing, unlike the setters.
            if ((firstIndex < 0) || (paramsCount < 1))
            {
                return null;
            }

            double[] retArr = new double[paramsCount];
            // Each index is read with a separate request; an exception part-way discards the
            // values already read.
            for (int i = 0; i < paramsCount; i++)
            {
                retArr[i] = GetParameter(parameterNumber, i + firstIndex);
            }

            return retArr;
        }


        public uint GetBoolParameter(MMC_BOOLEAN_PARAMETER_LIST_ENUM eNumber, int iIndex)
        {
            return GetBoolParameter((uint)eNumber, iIndex);
        }

        public uint GetBoolParameter(uint eNumber, int iIndex)
        {
            ReadBoolParametrIN inParam = new ReadBoolParametrIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            inParam.ParameterNumber = eNumber;
            inParam.ParameterArrIndex = iIndex;
            inParam.Enable = 1;
            IOutParam outParam = new ReadBoolParametrOUT();

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            var outData = outParam as ReadBoolParametrOUT;
            if (outData == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "GetBoolParameter Exception", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inParam.AxisName, inParam.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inParam.DataOut(), null);
            }

            if (outData.ErrorID != 0) //mmc error received
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outData.ErrorID;
                LastStatus = outData.Status;
                MMCException.Throw(hndl, "GetBoolParameter Exception", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inParam.AxisName, inParam.AxisReference,
                                              LibraryErrors.NoError,
                                              (MMCErrors)outData.ErrorID, outData.Status,
                                              inParam.DataOut(), null);
            }

            return outData.Value;
        }

        public uint[] GetBoolParametersArray(uint parameterNumber,
            int firstIndex, int paramsCount)
        {
            if ((firstIndex < 0) || (paramsCount < 1))
            {
                return null;
            }

            uint[] retArr = new uint[paramsCount];
            for (int i = 0; i < paramsCount; i++)
            {
                retArr[i] = GetBoolParameter(parameterNumber, i + firstIndex);
            }

            return retArr;
        }


        public int GetIntParameter(MMC_BOOLEAN_PARAMETER_LIST_ENUM eNumber, int iIndex)
        {
            return GetIntParameter((uint)eNumber, iIndex);
        }


        public int GetIntParameter(UInt32 eNumber, int iIndex)
        {
            // The unsigned bool-parameter value is reinterpreted as signed, so 0xFFFFFFFF reads as
            // -1.
            return (int)GetBoolParameter(eNumber, iIndex);
        }


        public int[] GetIntParametersArray(uint parameterNumber, int firstIndex, int paramsCount)
        {
            if ((firstIndex < 0) || (paramsCount < 1))
            {
                return null;
            }

            int[] retArr = new int[paramsCount];
            for (int i = 0; i < paramsCount; i++)
            {
                retArr[i] = GetIntParameter(parameterNumber, i + firstIndex);
            }

            return retArr;
        }


        public void SetDefaultParameters()
        {
            SetDefaultParamAxisArgsIN inParam = new SetDefaultParamAxisArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            IOutParam outParam = new DefaultOutputArgs();

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            var outData = outParam as DefaultOutputArgs;
            if (outData == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "SetDefaultParameters Exception", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inParam.AxisName, inParam.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inParam.DataOut(), null);
            }

            CheckDeviceError("SetDefaultParameters", inParam, outData);
        }


        /// <summary>
        /// Sends the VoE (vendor specific data over EtherCAT) initialization command to the device.
        /// </summary>
        public void VoEInit()
        {
            var inParam = new VoEInitArgsIN()
            {
                AxisName = this.AxisName,
                AxisReference = this.AxisReference
            };

            IOutParam outParam = new DefaultOutputArgs();

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            var outData = outParam as DefaultOutputArgs;
            if (outData == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "VoEInit Exception", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inParam.AxisName, inParam.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inParam.DataOut(), null);
            }

            CheckDeviceError("VoEInit", inParam, outData);
        }

        /// <summary>
        /// Writes vendor specific data to the device over VoE.
        /// </summary>
        /// <param name="vendorID">vendorID of as given by Gallerex Technologies Ltd.</param>
        /// <param name="vendorType">VoE Data type: Parameter type of the information given within 1-Default 2-CoV(zero crossing) 3-CoP (phase position) 4-CoL (not in use)</param>
        /// <param name="timeout">Target timeout period of the VoE command in mSec </param>
        /// <param name="contextData">Local access size in drive.  0 = 32 bits, 1 = 16 bits 2= 8 bits per channel 3 = 8 bits per double channel 4+ = reserved</param>
        /// <param name="data">data to be sent of to Drive</param>
        /// <param name="dataLen">data length</param>
        public void VoEWriteData(uint vendorID, ushort vendorType,
            uint timeout, Byte[] contextData, Byte[] data, UInt16 dataLen)
        {
            var inParam = new VoEWriteDataArgsIN()
            {
                AxisName = this.AxisName,
                AxisReference = this.AxisReference
            };

            inParam.VendorID = vendorID;
            inParam.VendorType = vendorType;
            inParam.Timeout = timeout;
            inParam.DataLen = dataLen;

            // Both buffers are validated before anything is copied; a failure is reported as a
            // library data error.
            if (!VoEWriteDataArgsIN.ValidateData(contextData) ||
                !VoEWriteDataArgsIN.ValidateData(data))
            {
                IPAddress ipaddr = MMCConnection.GetDestinationAddress(hndl);
                MMCException.Throw(hndl, "VoEWriteData", 0x2139,
                    ipaddr, AxisName, AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK, 0, data, null);
            }

            // dataLen bytes are copied from both contextData and data, so both must hold at least
            // dataLen bytes and the request buffers must be large enough.
            Buffer.BlockCopy(contextData, 0, inParam.ContextData, 0, dataLen);

            Buffer.BlockCopy(data, 0, inParam.Data, 0, dataLen);


            IOutParam outParam = new DefaultOutputArgs();

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            var outData = outParam as DefaultOutputArgs;
            if (outData == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "VoEWriteData Exception", inParam.CommandID,
                                              MMCConnection.GetDestinationAddress(hndl),
                                              inParam.AxisName, inParam.AxisReference,
                                              LibraryErrors.MMC_LIB_DATA_ERR,
                                              MMCErrors.NC_OK, 0,
                                              inParam.DataOut(), null);

            }

            CheckDeviceError("VoEWriteData", inParam, outData);
        }

        #endregion


    }
}

/*
 * Reads and writes drive object-dictionary entries for one axis over SDO, and sends
 * profile-conditioning settings. The typed Send*ViaSdoEx methods parse a text command with
 * CommandToSdoObjectIdConverter.ConvertEx into index, sub-index, a read/write code and a value.
 * They pack or unpack that value at a byte width the caller gives and pass the bytes to
 * DownloadSdoEx or UploadSdoEx. SDOUploadStringSegmented builds raw CANopen SDO frames itself and
 * runs the expedited or segmented upload exchange, using private helpers that read and set bit
 * fields of the frame's command byte. The segmented and profile-conditioning paths copy error
 * codes into LastLibraryError, LastError and LastStatus before they rethrow or throw through
 * MMCException.Throw.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;
using DraleLix.Common.EASComponents.Recording;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public partial class MMCSingleAxis : MMCNode, IMMCSingleAxis
    {
        #region SDO Property Access

        #region SDO Shared

        /// <summary>
        /// Write a value to an SDO Object Id (IN)
        /// </summary>
        /// <param name="command">SDO including the Value to set - MoInfPosActual:#.[Value] or MoInfPosActual:#.0x[Value]</param>
        /// <param name="dataLength">The number of bytes representing the value</param>
        /// <param name="timeout">The time in ms to wait for the controller response (optional)</param>
        /// <param name="driveType">Intended drive type</param>
        public void SendVoidCmdViaSdoEx(string command, uint dataLength, int timeout, DriveHardwareType driveType = DriveHardwareType.Maestro)
        {
            // Sends a write whose payload depends on the converter's value type: type 1 packs the
            // parsed value into dataLength bytes, and any other type sends dataLength zero bytes.
            // At widths 8 and 4 the converter's eighth output picks the integer lVal or the
            // floating dVal; widths 2 and 1 always use lVal.
            ushort index;
            byte subIndex;
            byte valueType;
            long lVal;
            double dVal;
            bool isIntData;

            // ConvertEx fills every out value; a false result means the command text could not be
            // parsed for this drive type, and no download is attempted.
            bool rc = CommandToSdoObjectIdConverter.ConvertEx(command, driveType, out index, out subIndex, out valueType, out lVal, out dVal, out isIntData);
            if (!rc)
            {
                string msg = string.IsNullOrEmpty(command) ? "Empty SDO Command" : "Invalid SDO Command Format: " + command;
                MMCException.Throw(hndl, msg,
                    0, null, string.Empty, 0, LibraryErrors.MMC_LIB_DATA_FORMAT_ERR, MMCErrors.NC_OK, 0);
                return;
            }

            byte[] downloadBuff = null;
            if (valueType == 1)
            {
                switch (dataLength)
                {
                    case 8:
                        // BitConverter writes in the host's byte order, so on a little-endian host
                        // the least significant byte comes first.
                        downloadBuff = isIntData ? BitConverter.GetBytes(lVal) : BitConverter.GetBytes(dVal);
                        break;
                    case 4:
                        downloadBuff = isIntData ? BitConverter.GetBytes((int)lVal) : BitConverter.GetBytes((float)dVal);
                        break;
                    case 2:
                        // Casts drop high bits in the default unchecked context, e.g. lVal 70000
                        // at width 2 becomes 4464.
                        downloadBuff = BitConverter.GetBytes((Int16)lVal);
                        break;
                    case 1:
                        // Width 1 still builds a two-byte buffer: the value is cut to its low byte
                        // and widened. For example, lVal 300 becomes 44, giving bytes 44, 0 on a
                        // little-endian host, and DownloadSdoEx receives dataLength 1 alongside
                        // it.
                        downloadBuff = BitConverter.GetBytes((Int16)(byte)lVal);
                        break;
                    default:
                        // Only widths 8, 4, 2 and 1 are packed; any other width is reported as a
                        // data-format error.
                        MMCException.Throw(hndl, "Invalid SDO Data Length: " + dataLength,
                            0, null, string.Empty, 0, LibraryErrors.MMC_LIB_DATA_FORMAT_ERR, MMCErrors.NC_OK, 0);
                        break;
                }
            }
            else
            {
                // Any value type other than 1 writes zeros, e.g. dataLength 4 sends four zero
                // bytes; dataLength 0 gives an empty buffer.
                downloadBuff = new byte[dataLength];
            }

            // The index, sub-index, packed bytes and the caller's width and timeout in ms go to
            // the drive in one download.
            DownloadSdoEx(index, subIndex, downloadBuff, dataLength, timeout);
        }


        /// <summary>
        /// Sends an SDO by object Id and Sub Index according to a data length, and returns a long integer If the response is 32 it returns an Int64 (Signed)
        /// </summary>
        /// <param name="command">SDO command incorporated with Set flag - i.e. MoInfPosActual:#.0x[Value] or MoInfPosActual:#.[Value]</param>
        /// <param name="timeout">The time in ms to wait for the controller response</param>
        /// <param name="driveType">Intended drive type</param>
        public long SendLongCmdViaSdoEx(string command, int timeout, DriveHardwareType driveType = DriveHardwareType.Maestro)
        {
            // Delegates to the overload that takes only the integer flag and returns the iVal
            // member of its I2DUnion result.
            I2DUnion ret = SendCmdViaSdoEx(command, true, timeout, driveType);
            return ret.iVal;
        }

        /// <summary>
        /// Sends an SDO by object Id and Sub Index according to a data length, and returns an unsigned long if the response is 32 it returns an UInt64 (Usigned)
        /// </summary>
        /// <param name="command">SDO command incorporated with Set flag - i.e. MoInfPosActual:#.0x[Value] or MoInfPosActual:#.[Value]</param>
        /// <param name="timeout">The time in ms to wait for the controller response</param>
        /// <param name="driveType">Intended drive type</param>
        public ulong SendULongCmdViaSdoEx(string command, int timeout, DriveHardwareType driveType = DriveHardwareType.Maestro)
        {
            // Same call as the signed form, but returns the union's uVal member.
            I2DUnion ret = SendCmdViaSdoEx(command, true, timeout, driveType);
            return ret.uVal;
        }

        /// <summary>
        /// Sends an SDO by object Id and Sub Index according to a data length, and returns a double
        /// </summary>
        /// <param name="command">SDO command incorporated with Set flag - i.e. MoInfPosActual:#.0x[Value] or MoInfPosActual:#.[Value]</param>
        /// <param name="timeout">The time in ms to wait for the controller response</param>
        /// <param name="driveType">Intended drive type</param>
        public double SendDoubleCmdViaSdoEx(string command, int timeout, DriveHardwareType driveType = DriveHardwareType.Maestro)
        {
            // Passes false for the integer flag and returns the union's dVal member.
            I2DUnion ret = SendCmdViaSdoEx(command, false, timeout, driveType);
            return ret.dVal;
        }

        /// <summary>
        /// Sends an SDO by object Id and Sub Index according to a data length
        /// </summary>
        /// <param name="command">SDO command incorporated with Set flag - i.e. MoInfPosActual:#.0x[Value] or MoInfPosActual:#.[Value]</param>
        /// <param name="dataLength">The number of bytes representing the received value</param>
        /// <param name="timeout">The time in ms to wait for the controller response</param>
        /// <param name="driveType">Intended drive type</param>
        public SdoCmdUnion SendCmdViaSdoEx(string command, uint dataLength, bool isIntData, int timeout = 500, DriveHardwareType driveType = DriveHardwareType.Maestro)
        {
            // Returns a union holding either the value read from the drive or the value actually
            // written, in the member that matches dataLength and isIntData: lVal, iVal, sVal or
            // bVal for integers, and dVal or fVal for floating data.
            SdoCmdUnion ret = new SdoCmdUnion();
            ushort index;
            byte subIndex;
            byte valueType;
            byte commandType;
            long lVal;
            double dVal;
            bool isSetData;
            // Here the converter's eighth output decides whether the parsed integer lVal or the
            // parsed floating dVal is the value to write, while the caller's isIntData decides how
            // the bytes are encoded.
            bool result = CommandToSdoObjectIdConverter.ConvertEx(command, driveType, out index, out subIndex, out valueType, out lVal, out dVal, out isSetData);
            if (!result)
            {
                string msg = string.IsNullOrEmpty(command) ? "Empty SDO Command" : "Invalid SDO Command Format: " + command;
                MMCException.Throw(hndl, msg,
                    0, null, string.Empty, 0, LibraryErrors.MMC_LIB_DATA_FORMAT_ERR, MMCErrors.NC_OK, 0);
                return ret;
            }

            commandType = valueType;

            // Value type 0x02 from the converter marks a read; every other value type is handled
            // as a write.
            if (commandType == 0x02)
            {
                // Read
                byte[] upData;
                // UploadSdoEx fills upData, which is decoded from offset 0 in host byte order, so
                // it must hold at least dataLength bytes or the BitConverter calls throw.
                UploadSdoEx(index, subIndex, dataLength, out upData, timeout);

                if (isIntData)
                {
                    switch (dataLength)
                    {
                        case 8:
                            ret.lVal = BitConverter.ToInt64(upData, 0);
                            break;
                        case 4:
                            ret.iVal = BitConverter.ToInt32(upData, 0);
                            break;
                        case 2:
                            ret.sVal = BitConverter.ToInt16(upData, 0);
                            break;
                        case 1:
                            // A one-byte value is taken as an unsigned byte, while widths 2, 4 and
                            // 8 are read as signed integers.
                            ret.bVal = upData[0];
                            break;
                        default:
                            MMCException.Throw(hndl, "Invalid SDO Data Length: " + dataLength,
                                0, null, string.Empty, 0, LibraryErrors.MMC_LIB_DATA_FORMAT_ERR, MMCErrors.NC_OK, 0);
                            break;
                    }
                }
                else
                {
                    // Floating data exists only as an 8-byte double or a 4-byte float; widths 2
                    // and 1 are rejected for non-integer reads.
                    switch (dataLength)
                    {
                        case 8:
                            ret.dVal = BitConverter.ToDouble(upData, 0);
                            break;
                        case 4:
                            ret.fVal = BitConverter.ToSingle(upData, 0);
                            break;
                        default:
                            MMCException.Throw(hndl, "Invalid SDO Data Length: " + dataLength,
                                0, null, string.Empty, 0, LibraryErrors.MMC_LIB_DATA_FORMAT_ERR, MMCErrors.NC_OK, 0);
                            break;
                    }
                }
            }
            else
            {
                // Write
                if (isIntData)
                {
                    byte[] downloadBuff = null;
                    // A floating parse result is truncated toward zero before packing, e.g. 12.7
                    // becomes 12 and -3.9 becomes -3.
                    long lVal2Set = isSetData ? lVal : (long)dVal;
                    switch (dataLength)
                    {
                        case 8:
                            downloadBuff = BitConverter.GetBytes(lVal2Set);
                            break;
                        case 4:
                            downloadBuff = BitConverter.GetBytes((int)lVal2Set);
                            break;
                        case 2:
                            downloadBuff = BitConverter.GetBytes((Int16)lVal2Set);
                            break;
                        case 1:
                            // As in the void form, width 1 keeps only the low byte inside a
                            // two-byte buffer, e.g. 300 gives 44.
                            downloadBuff = BitConverter.GetBytes((Int16)(byte)lVal2Set);
                            break;
                        default:
                            MMCException.Throw(hndl, "Invalid SDO Data Length: " + dataLength,
                                0, null, string.Empty, 0, LibraryErrors.MMC_LIB_DATA_FORMAT_ERR, MMCErrors.NC_OK, 0);
                            break;
                    }
                    // The download happens before the result is filled. The union then echoes the
                    // value after the same width cast that built the buffer, e.g. 300 at width 1
                    // returns 44, so callers see what the drive was sent.
                    DownloadSdoEx(index, subIndex, downloadBuff, dataLength, timeout);
                    switch (dataLength)
                    {
                        case 8:
                            ret.lVal = lVal2Set;
                            break;
                        case 4:
                            ret.iVal = (Int32)lVal2Set;
                            break;
                        case 2:
                            ret.sVal = (Int16)lVal2Set;
                            break;
                        case 1:
                            ret.bVal = (byte)lVal2Set;
                            break;
                        default:
                            MMCException.Throw(hndl, "Invalid SDO Data Length: " + dataLength,
                                0, null, string.Empty, 0, LibraryErrors.MMC_LIB_DATA_FORMAT_ERR, MMCErrors.NC_OK, 0);
                            break;
                    }
                }
                else
                {
                    byte[] downloadBuff = null;
                    double dVal2Set = 0.0;
                    float fVal2Set = 0.0f;
                    switch (dataLength)
                    {
                        case 8:
                            // At width 8 an integer parse result is widened to double. At width 4
                            // either source is narrowed to float, which can round, e.g. 16777217
                            // becomes 16777216.
                            dVal2Set = isSetData ? (double)lVal : dVal;
                            downloadBuff = BitConverter.GetBytes(dVal2Set);
                            break;
                        case 4:
                            fVal2Set = isSetData ? (float)lVal : (float)dVal;
                            downloadBuff = BitConverter.GetBytes(fVal2Set);
                            break;
                        default:
                            MMCException.Throw(hndl, "Invalid SDO Data Length: " + dataLength,
                                0, null, string.Empty, 0, LibraryErrors.MMC_LIB_DATA_FORMAT_ERR, MMCErrors.NC_OK, 0);
                            break;
                    }
                    // The stored double or float is echoed after the download, so callers get the
                    // rounded value that was sent.
                    DownloadSdoEx(index, subIndex, downloadBuff, dataLength, timeout);
                    switch (dataLength)
                    {
                        case 8:
                            ret.dVal = dVal2Set;
                            break;
                        case 4:
                            ret.fVal = fVal2Set;
                            break;
                        default:
                            MMCException.Throw(hndl, "Invalid SDO Data Length: " + dataLength,
                                0, null, string.Empty, 0, LibraryErrors.MMC_LIB_DATA_FORMAT_ERR, MMCErrors.NC_OK, 0);
                            break;
                    }
                }
            }

            return ret;
        }
        #endregion

        #region SDO Segmented
        /// <summary>
        /// Reads an object-dictionary entry as text through a raw CANopen SDO upload. One initiate
        /// request is sent; the reply is either expedited, with up to four data bytes in the same
        /// frame, or segmented, after which segment requests are repeated and their data bytes
        /// appended in order. response stays empty when the expedited data bytes are all zero.
        /// </summary>
        public void SDOUploadStringSegmented(UInt16 index, Byte subIndex, out string response)
        {
            response = string.Empty;
            // 0x600 plus the node id is the CANopen client-to-server SDO identifier for this
            // drive, e.g. DriveID 3 gives 0x603; every frame of this upload uses it.
            UInt16 msgID = (UInt16)(0x600 + DriveID);

            InternalArgs.SendReceiveCANRawData rcvCANRawData;

            try
            {
                byte[] dataToSend = new byte[InternalArgs.Constants.FRAME_DATA_SIZE];

                SetIndex(index, ref dataToSend);
                SetSubIndex(subIndex, ref dataToSend);
                // Client specifier 2 in bits 5 to 7 makes byte 0 an initiate-upload request
                // (0x40). SetIndex and SetSubIndex write separate bytes, so the order of these
                // three calls does not matter.
                SetCommandSpecifier(0x2, ref dataToSend);
                SendAndReceiveCANRawData(msgID, InternalArgs.Constants.FRAME_DATA_SIZE, dataToSend, out rcvCANRawData);
            }
            catch (MMCException ex)
            {
                // Transport failures leave their codes in the Last* properties for the caller and
                // are rethrown unchanged.
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw;
            }

            // An abort reply is reported with the frame's error id and status before the frame is
            // read as data.
            if (IsSDOAbort(rcvCANRawData.Data))
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)rcvCANRawData.ErrorID;
                LastStatus = rcvCANRawData.Status;
                MMCException.Throw(hndl, "SDOUploadStringSegmented SDO Abort",
                    8296, MMCConnection.GetDestinationAddress(hndl), AxisName, AxisReference, LibraryErrors.NoError, (MMCErrors)rcvCANRawData.ErrorID, rcvCANRawData.Status, rcvCANRawData.Data);
            }
            // An expedited reply carries the value in bytes 4 to 7 of this same frame, so no
            // segment requests follow.
            if (IsExpeditedUpload(rcvCANRawData.Data))
            {
                if (!IsNullExpededData(rcvCANRawData.Data))
                {
                    // n counts the unused trailing data bytes, so 4 - n characters are read from
                    // byte 4 on; e.g. byte 0 = 0x4B gives n = 2 and two characters. When the size
                    // bit is clear n is 0, so all four bytes are read and trailing NUL characters
                    // are trimmed.
                    byte dataValidCount = GetExpValidCount(rcvCANRawData.Data);
                    string expededUpData = string.Empty;
                    for (int i = 0; i < 4 - dataValidCount; i++)
                    {
                        expededUpData += ((char)rcvCANRawData.Data[4 + i]).ToString(CultureInfo.InvariantCulture);
                    }

                    response = expededUpData.TrimEnd('\0');
                }
                return;
            }
            int upDataSize;
            // A segmented reply has the size bit set and the expedited bit clear, and carries the
            // total byte count in bytes 4 to 7.
            if (IsSegmentedUpload(rcvCANRawData.Data, out upDataSize))
            {
                byte[] dataToSend = new byte[InternalArgs.Constants.FRAME_DATA_SIZE];
                // Segment requests use client specifier 3 (byte 0 = 0x60 with toggle clear); the
                // first request must carry toggle 0.
                SetCommandSpecifier(0x3, ref dataToSend);
                SetToggle(ref dataToSend, false);
                int totallLength;
                // The loop runs until the advertised size is reached or the server flags the last
                // segment; a size of 0 or less sends no segment request and leaves response empty.
                for (totallLength = 0; totallLength < upDataSize; )
                {
                    try
                    {
                        SendAndReceiveCANRawData(msgID, InternalArgs.Constants.FRAME_DATA_SIZE, dataToSend, out rcvCANRawData);
                    }
                    catch (MMCException ex)
                    {
                        LastLibraryError = ex.LibraryError;
                        LastError        = ex.MMCError;
                        LastStatus       = ex.Status;
                        throw;
                    }
                    if (IsSDOAbort(rcvCANRawData.Data))
                    {
                        LastLibraryError = LibraryErrors.NoError;
                        LastError        = (MMCErrors)rcvCANRawData.ErrorID;
                        LastStatus       = rcvCANRawData.Status;
                        MMCException.Throw(hndl, "SDOUploadStringSegmented SDO Abort",
                            8296, MMCConnection.GetDestinationAddress(hndl), AxisName, AxisReference, LibraryErrors.NoError, (MMCErrors)rcvCANRawData.ErrorID, rcvCANRawData.Status, rcvCANRawData.Data);
                    }
                    // A segment frame is one command byte followed by data bytes, the last n of
                    // which are unused. The count is the frame size minus one minus n, e.g. an
                    // eight-byte frame with n = 4 yields three characters copied from offset 1.
                    int validCount = InternalArgs.Constants.FRAME_DATA_SIZE - 1 - GetSegValidCount(rcvCANRawData.Data);
                    totallLength += validCount;
                    byte[] rcvData = new byte[validCount];
                    Buffer.BlockCopy(rcvCANRawData.Data, 1, rcvData, 0, validCount);
                    response += DataToString(rcvData);
                    // Bit 0 of the server's command byte marks the final segment; its data is
                    // already appended when the loop stops.
                    if (IsUploadCompleted(rcvCANRawData.Data))
                    {
                        break;
                    }
                    // The next request's toggle is the inverse of the one just received, so
                    // successive requests alternate 0, 1, 0 as the protocol requires.
                    SetToggle(ref dataToSend, !GetToggle(rcvCANRawData.Data));
                }
            }
            else
            {
                // A reply that is neither an abort, expedited nor segmented ends the upload with
                // an error that carries the frame's error id and status.
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)rcvCANRawData.ErrorID;
                LastStatus = rcvCANRawData.Status;
                MMCException.Throw(hndl, "SDOUploadStringSegmented SDO Upload Failed",
                    8296, MMCConnection.GetDestinationAddress(hndl), AxisName, AxisReference, LibraryErrors.NoError, (MMCErrors)rcvCANRawData.ErrorID, rcvCANRawData.Status, rcvCANRawData.Data);
            }
        }

        /// <summary>
        /// BitArray numbers bits from the least significant, so Get(0) is the lowest bit of byte 0,
        /// the last-segment flag.
        /// </summary>
        private bool IsUploadCompleted(byte[] frameData)
        {
            var bitArray = new BitArray(new[] { frameData[0] });
            return bitArray.Get(0); 
        }

        /// <summary>
        /// Maps each byte to the char with the same code value, e.g. 0x41 to 'A'; bytes are not
        /// decoded as UTF-8, and NUL bytes are kept.
        /// </summary>
        private string DataToString(byte[] frameData)
        {
            string modbusString = string.Empty;
            for (int i = 0; i < frameData.Length; i++)
            {
                modbusString += ((char)frameData[i]).ToString(CultureInfo.InvariantCulture);
            }
            return modbusString;
        }
        /// <summary>
        /// Extracts bits 1 to 3 of byte 0 as a number from 0 to 7, the count of unused data bytes
        /// in a segment reply; BitArray.CopyTo packs bit i into bit i of the target byte.
        /// </summary>
        private byte GetSegValidCount(byte[] frameData)
        {
            var bitArray = new BitArray(new[] { frameData[0] });
            var validCount = new BitArray(3);
            validCount.Set(0, bitArray.Get(1));
            validCount.Set(1, bitArray.Get(2));
            validCount.Set(2, bitArray.Get(3));
            var numArr = new byte[1];
            validCount.CopyTo(numArr, 0);
            return numArr[0];
        }

        /// <summary>
        /// The BitArray spans the whole frame, but index 4 still falls in byte 0, so this reads the
        /// command byte's toggle bit.
        /// </summary>
        protected bool GetToggle(byte[] frameData)
        {
            return new BitArray(frameData).Get(4);
        }
        /// <summary>
        /// Only byte 0 is rewritten and the other frame bytes are untouched; e.g. with specifier 3
        /// already set, toggle true gives 0x70.
        /// </summary>
        private void SetToggle(ref byte[] frameData, bool value)
        {
            var bitArray = new BitArray(new[] { frameData[0] });
            bitArray.Set(4, value);
            bitArray.CopyTo(frameData, 0);
        }
        /// <summary>
        /// Returns n from bits 2 and 3 only when both the expedited and size bits are set;
        /// otherwise it returns 0, which makes the caller read all four data bytes.
        /// </summary>
        private byte GetExpValidCount(byte[] frameData)
        {
            var bitArray = new BitArray(new[] { frameData[0] });
            var validCount = new BitArray(2);
            if (bitArray.Get(0) && bitArray.Get(1))
            {
                validCount.Set(0, bitArray.Get(2));
                validCount.Set(1, bitArray.Get(3));
                var numArr = new byte[1];
                validCount.CopyTo(numArr, 0);
                return numArr[0];
            }
            return 0;
        }
        /// <summary>
        /// True when the four expedited data bytes 4 to 7 are all zero; the caller then leaves
        /// response empty.
        /// </summary>
        private bool IsNullExpededData(byte[] frameData)
        {
            return (frameData[4] == 0 && frameData[5] == 0 && frameData[6] == 0 && frameData[7] == 0);
        }
        /// <summary>
        /// upDataSize stays 0 unless bit 0 is set and bit 1 is clear.
        /// </summary>
        private bool IsSegmentedUpload(byte[] frameData, out int upDataSize)
        {
            upDataSize = 0;
            var bitArray = new BitArray(new[] { frameData[0] });
            bool response = bitArray.Get(0) && !bitArray.Get(1);
            if (response)
            {
                upDataSize = BitConverter.ToInt32(frameData, 4);
            }
            return response;
        }
        private bool IsExpeditedUpload(byte[] frameData)
        {
            var bitArray = new BitArray(new[] { frameData[0] });
            return bitArray.Get(1);
        }
        /// <summary>
        /// Tests bits 7, 6 and 5 of byte 0 for the pattern 1, 0, 0, which is server specifier 4;
        /// the low five bits are ignored.
        /// </summary>
        private bool IsSDOAbort(byte[] frameData)
        {
            var bitArray = new BitArray(frameData);
            if (bitArray.Get(7) && !bitArray.Get(6))
            {
                return !bitArray.Get(5);
            }
            return false;
        }
        /// <summary>
        /// BitConverter gives host byte order, so on a little-endian host byte 1 gets the low byte,
        /// e.g. 0x2A10 puts 0x10 in byte 1 and 0x2A in byte 2.
        /// </summary>
        private void SetIndex(UInt16 index, ref byte[] frameData)
        {
            byte[] buffer = BitConverter.GetBytes(index);
            frameData[1] = buffer[0];
            frameData[2] = buffer[1];
        }
        private void SetSubIndex(byte subindex, ref byte[] frameData)
        {
            frameData[3] = subindex;
        }
        /// <summary>
        /// Copies bits 0 to 2 of ccs into bits 5 to 7 of byte 0 and keeps bits 0 to 4, so a toggle
        /// or size bit already set survives; e.g. ccs 3 on a zero byte gives 0x60.
        /// </summary>
        protected void SetCommandSpecifier(byte ccs, ref byte[] frameData)
        {
            var bitArray = new BitArray(new[] { ccs });
            byte[] numArr = new byte[1] { frameData[0] };
            var bitArray1 = new BitArray(numArr);
            for (int index = 0; index < 3; index++)
            {
                bitArray1.Set(index + 5, bitArray.Get(index));
            }
            bitArray1.CopyTo(numArr, 0);
            frameData[0] = numArr[0];
        }
        #endregion

        #region SetProfileConditioningMode
        /// <summary>
        /// Sends one or two shaping frequencies with their damping factors and impulse counts. The
        /// check only requires non-null arrays and a frequencyNumber of 1 or 2; array lengths are
        /// not compared here.
        /// </summary>
        public void SetProfileConditioningMode(double[] frequency, double[] dampingFactor, byte[] impulses, byte frequencyNumber, byte enable, byte index)
        {
            if ((frequency == null) || (dampingFactor == null) || (impulses == null) || (frequencyNumber == 0) || (frequencyNumber > 2))
            {
                LastLibraryError = LibraryErrors.MMC_USER_ARGUMENT_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "SetProfileConditioningMode Exception", 8494, MMCConnection.GetDestinationAddress(hndl), AxisName, AxisReference,
                    LibraryErrors.MMC_USER_ARGUMENT_ERR, MMCErrors.NC_OK, 0);
            }
            
            // The request is tagged with this axis's name and reference, and Enable is assigned
            // again from the same value after construction.
            var setProfileConditioningArgs = new SetProfileConditioningArgsIN(frequency, dampingFactor, impulses, frequencyNumber, enable, index)
            {
                AxisName = AxisName,
                AxisReference = AxisReference,
                Enable = enable
            };
            IInParam inArgs = (IInParam)setProfileConditioningArgs;
            var ppDefaultOut = new DefaultOutputArgs();
            IOutParam outArgs = ppDefaultOut;
            try
            {
                // outArgs is passed by ref and may be replaced, so its type is checked after the
                // call.
                SendMessage(inArgs, ref outArgs);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw;
            }
            // A reply of any other type is reported as a library data error; otherwise the request
            // and reply go to CheckDeviceError under this method's name.
            var defaultOutputArgs = outArgs as DefaultOutputArgs;
            if (defaultOutputArgs == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "SetProfileConditioningMode Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), inArgs.AxisName, inArgs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
                    inArgs.DataOut());
            }
            CheckDeviceError("SetProfileConditioningMode", inArgs, defaultOutputArgs);
        }

        public void SetProfileConditioningMode(double frequency1, double dampingFactor1, byte impulses1, byte enable, byte index)
        {
            // Single-frequency form: the second slot of each array is filled with zero and
            // frequencyNumber is 1.
            SetProfileConditioningMode(new[] { frequency1, 0.0 }, new[] { dampingFactor1, 0.0 }, new[] { impulses1, (byte)0 }, 1, enable, index);
        }
        public void SetProfileConditioningMode(double frequency1, double frequency2, double dampingFactor1, double dampingFactor2, byte impulses1, byte impulses2, byte enable, byte index)
        {
            // Two-frequency form: both slots are used and frequencyNumber is 2.
            SetProfileConditioningMode(new[] { frequency1, frequency2 }, new[] { dampingFactor1, dampingFactor2 }, new[] { impulses1, impulses2 }, 2, enable, index);
        }

        /// <summary>
        /// Uses the same send, reply-type check and CheckDeviceError sequence as
        /// SetProfileConditioningMode, with only the enable byte as payload.
        /// </summary>
        public void EnableProfileConditioning(byte enable)
        {
            var enableProfileConditioningArgs = new EnableProfileConditioningArgsIN(enable)
            {
                AxisReference = AxisReference, 
                AxisName = AxisName 
            };
            IInParam inArgs = enableProfileConditioningArgs;
            var ppDefaultOut = new DefaultOutputArgs();
            IOutParam outArgs = ppDefaultOut;
            try
            {
                SendMessage(inArgs, ref outArgs);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw;
            }
            var defaultOutputArgs = outArgs as DefaultOutputArgs;
            if (defaultOutputArgs == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "EnableProfileConditioning Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), inArgs.AxisName, inArgs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
                    inArgs.DataOut());
            }
            CheckDeviceError("EnableProfileConditioning", inArgs, defaultOutputArgs);
        }

        public  void EnableProfileConditioning(ProfileConditioningCmd pcCmd)
        {
            // The enum is sent as its byte value.
            EnableProfileConditioning((byte)pcCmd);
        }
        #endregion

        #endregion
    }
}

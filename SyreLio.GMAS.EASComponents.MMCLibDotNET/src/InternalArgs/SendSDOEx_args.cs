/*
 * Builds the extended SDO request and parses its reply as fixed-size frames: an 8-byte header
 * followed by a 128-byte payload in each direction. SendSdoExArgsIN lays out an 80-byte data
 * block, 40 bytes of padding, then the index, subindex, service and data length in a 136-byte
 * buffer, and PutHeader writes the header. SendSdoExArgsOUT accepts a reply only if it reports a
 * 128-byte payload and is 136 bytes long. It then copies the 80 data bytes and reads status, error
 * and data length from after the padding. The sizes are cached in static fields shared by every
 * instance.
 */
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// The MMC Send SDO Call Definition
    /// </summary>
    internal class SendSdoExArgsIN : SwapInParam
    {
        public override UInt16 CommandID { get { return (UInt16)BasicCommandsID.MMC_SENDSDO_EX; } }
        /// <summary>
        /// Total frame size is 8 header bytes plus the 128-byte payload, so 136. It is cached in
        /// the static _length after the first read.
        /// </summary>
        public  Int16 Length { get {
                if (_length == 0) {
                    _length = (Int16)(8 + this.LengthWithoutHead);
                }
                return _length; } }
        
        static Int16 _length = 0;

        #region command data fields
        public byte[] SdoData { get; protected set; }
        public UInt16 SdoIndex { get; set; }
        public byte SdoSubIndex { get; set; }
        public SEND_SDO_SERVICE SdoService { get; set; }
        public byte SdoDataLength { get; set; }
        #endregion

        static Int16 _lengthWithoutHead = 0;

        public Int16 LengthWithoutHead {
            get {
                if (_lengthWithoutHead == 0) {
                    // 80 data + 40 padding + 2 index + 1 subindex + 1 service + 1 data length + 3
                    // padding = 128.
                    _lengthWithoutHead = sizeof(byte) * 80 + //data 
                              sizeof(byte) * 40 + // padding
                              sizeof(UInt16) + // index
                              sizeof(byte) + // subindex
                              sizeof(byte) + // service
                              sizeof(byte) + // Data Length
                              sizeof(byte) * 3; // padding
                }
                return _lengthWithoutHead;
            }
        }

        public SendSdoExArgsIN(string axisName,ushort axisRef) {
            this.AxisName = axisName; 
            this.AxisReference = axisRef; 
            // The 80-byte buffer matches the block DataOut copies. SdoData has a protected setter,
            // so callers fill this array in place.
            SdoData = new byte[80];
        }
        public SendSdoExArgsIN(string axisName, ushort axisRef,SEND_SDO_SERVICE service)
            : this(axisName,axisRef)
        {
            this.SdoService = service;
        }

        public override byte[] DataOut() {
            byte[] cmd = new byte[Length];
            this.PutHeader(cmd, LengthWithoutHead);

            int j = 8;
            // Data occupies offsets 8–87 and the next 40 bytes stay zero, so the index lands at
            // 128, subindex at 130, service at 131, data length at 132, and 133–135 are padding.
            this.SdoData.CopyTo(cmd, j);
            j += sizeof(byte) * 80;
            j += sizeof(byte) * 40; // padding
            BitConverter.GetBytes(swap(this.SdoIndex)).CopyTo(cmd, j); j += sizeof(UInt16);
            cmd[j] = SdoSubIndex; j++;
            cmd[j] = (byte)SdoService; j++;
            cmd[j] = SdoDataLength; j++;
            cmd[j] = 0; j++; // padding
            cmd[j] = 0; j++; // padding
            cmd[j] = 0;
            return cmd;
        }
    }

    /// <summary>
    /// The MMC Send SDO Cal Return definition.
    /// </summary>
    public class SendSdoExArgsOUT : SwapOutParam {
        #region protected fields
        /// <summary>
        /// Both caches are static, so the 128 and 136 computed on first use are shared by all reply
        /// objects.
        /// </summary>
        private static int _sizeof = 0;
        private static int _sizeofWithHead = 0;
        public byte[] SdoData { get; protected set; }
        public byte SdoDataLength { get; protected set; }
        #endregion
        public override int Sizeof {
            get {
                if (_sizeof == 0) {
                    _sizeof = (sizeof(byte) * 80 + // data
                              sizeof(byte) * 40 + // padding
                              sizeof(UInt16) + // status
                              sizeof(UInt16) + // error code
                              sizeof(byte) + // data length
                              sizeof(byte)*3); // padding
                }
                return _sizeof;
            }
        }

        public int SizeofWithHead {
            get {
                if (_sizeofWithHead == 0) {
                    _sizeofWithHead = 8 + Sizeof;
                }
                return _sizeofWithHead;
            }
        }

         public override UInt16 Status { get; protected set; }
         public override Int16 ErrorID { get; protected set; }

        public SendSdoExArgsOUT() {
            SdoData = new byte[80];
        }

        /// <summary>
        /// Only the payload size at offset 2 and the total length of 136 are checked; no numerator
        /// is compared. Status is read from offset 128, error from 130 and the data length byte
        /// from 132.
        /// </summary>
        public override bool DataIn(int length, byte[] data) {
            int index = 8;
            if (length < 8) return false;
            if (swap(BitConverter.ToUInt16(data, 0x2)) != Sizeof)
                return false;
            if (length != SizeofWithHead)
                return false;
            // Copies exactly 80 bytes into the existing SdoData array, overwriting its contents.
            Buffer.BlockCopy(data, index, SdoData, 0, 80);
            index += sizeof(byte) * 80 + // data
                     sizeof(byte) * 40; // padding
            Status = swap(BitConverter.ToUInt16(data, index)); index += sizeof(UInt16);
            ErrorID = swap(BitConverter.ToInt16(data, index)); index += sizeof(UInt16);
            SdoDataLength = data[index];
            return true;
        }

        /// <summary>
        /// Parses through the two-argument overload, so this object's properties are updated before
        /// the ref arguments receive the same status and error.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status) {
            if (!DataIn(length, data)) return false;
            error = this.ErrorID;
            status = this.Status;
            return true;
        }
    }   
}

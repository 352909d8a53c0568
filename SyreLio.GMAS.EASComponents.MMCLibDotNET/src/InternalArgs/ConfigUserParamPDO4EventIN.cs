/*
 * Builds the frame for command 0x2059 from a private struct holding a 32-bit value, a 16-bit timer
 * and four single bytes. Length is derived from Marshal.SizeOf of that struct. DataOut writes the
 * fields at fixed offsets after the header, with the base-class axis reference at offset 6.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    class ConfigUserParamPDO4EventIN : SwapInParam
    {
        public override UInt16 CommandID => 0x2059;

        /// <summary>
        /// The fields total 4 + 2 + 4×1 = 10 bytes, but the marshaled size rounds up to the 4-byte
        /// alignment of the UInt32, giving 12. Length is therefore 20, and the header length field
        /// carries 12.
        /// </summary>
        private struct ConfigUserParamPDO4Event
        {
            public UInt32 PDOCommParamEvent;
            public UInt16 EventTimer;
            public byte EventGroup;
            public byte SubIndex;
            public byte PDOCommParam;
            public byte PDOType;
        }

        /// <summary>
        /// A struct-typed field rather than a property, so the setters below change it in place
        /// instead of changing a copy.
        /// </summary>
        ConfigUserParamPDO4Event dataStruct;

        public Int16 Length => (short)(Marshal.SizeOf(dataStruct) + 8);
        public UInt32 PDOCommParamEvent { get => dataStruct.PDOCommParamEvent; set => dataStruct.PDOCommParamEvent = value; }
        public UInt16 EventTimer { get => dataStruct.EventTimer; set => dataStruct.EventTimer = value; }
        public byte EventGroup { get => dataStruct.EventGroup; set => dataStruct.EventGroup = value; }
        public byte SubIndex { get => dataStruct.SubIndex; set => dataStruct.SubIndex = value; }
        public byte PDOCommParam { get => dataStruct.PDOCommParam; set => dataStruct.PDOCommParam = value; }
        public byte PDOType { get => dataStruct.PDOType; set => dataStruct.PDOType = value; }

        public ConfigUserParamPDO4EventIN()
        {
            dataStruct = new ConfigUserParamPDO4Event();
        }
        public override byte[] DataOut()
        {
            ushort swapedCommnadId = (ushort)(swap(this.CommandID));
            Int16 length = (Int16)(swap((Int16)(this.Length - 8)));
            ushort Ref = this.swap(this.AxisReference);
            UInt32 swapedPdoCommPE = swap(PDOCommParamEvent);
            UInt16 swapedEventTimer = swap(EventTimer); 
            byte[] outData = new byte[this.Length];
            
            BitConverter.GetBytes(swapedCommnadId).CopyTo(outData, 0);
            BitConverter.GetBytes(length).CopyTo(outData, 4);
            BitConverter.GetBytes(Ref).CopyTo(outData, 6);
            // Payload offsets: 8–11 hold the swapped 32-bit value and 12–13 the swapped timer.
            // EventGroup, SubIndex, PDOCommParam and PDOType follow at offsets 14 to 17. Bytes 18
            // and 19 correspond to the alignment padding and stay zero.
            BitConverter.GetBytes(swapedPdoCommPE).CopyTo(outData, 8);
            BitConverter.GetBytes(swapedEventTimer).CopyTo(outData, 12);
            outData[14] = EventGroup;
            outData[15] = SubIndex;
            outData[16] = PDOCommParam;
            outData[17] = PDOType;
                      
            return outData;
        }
    }
}

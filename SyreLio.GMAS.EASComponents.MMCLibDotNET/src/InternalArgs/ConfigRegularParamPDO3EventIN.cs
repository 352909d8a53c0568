/*
 * Builds the frame for command 0x2056 from a private struct holding a 32-bit value, a 16-bit timer
 * and two single bytes. Length comes from Marshal.SizeOf of that struct. DataOut writes each field
 * at a fixed offset after the header, with the base-class axis reference at offset 6.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    class ConfigRegularParamPDO3EventIN : SwapInParam
    {
        public override UInt16 CommandID => 0x2056;

        /// <summary>
        /// The fields take 4, 2, 1 and 1 bytes, giving a marshaled size of 8 with no padding. The
        /// frame is therefore 16 bytes, and the header length field carries 8.
        /// </summary>
        private struct ConfigRegularParamPDO3Event
        {
            public UInt32 PDOCommParamEvent;
            public UInt16 EventTimer;
            public byte EventGroup;
            public byte PDOCommParam;
        }

        /// <summary>
        /// A struct-typed field rather than a property, so the setters below change it in place
        /// instead of changing a copy.
        /// </summary>
        ConfigRegularParamPDO3Event dataStruct;

        public UInt32 PDOCommParamEvent { get => dataStruct.PDOCommParamEvent; set => dataStruct.PDOCommParamEvent = value; }
        public UInt16 EventTimer { get => dataStruct.EventTimer; set => dataStruct.EventTimer = value; }
        public byte EventGroup { get => dataStruct.EventGroup; set => dataStruct.EventGroup = value; }
        public byte PDOCommParam { get => dataStruct.PDOCommParam; set => dataStruct.PDOCommParam = value; }
        public Int16 Length => (short)(Marshal.SizeOf(dataStruct) + 8);

        public ConfigRegularParamPDO3EventIN()
        {
            dataStruct = new ConfigRegularParamPDO3Event();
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
            // Payload offsets follow the struct order: 8–11 hold the swapped 32-bit value, 12–13
            // the swapped timer, and 14 and 15 the two single bytes.
            BitConverter.GetBytes(swapedPdoCommPE).CopyTo(outData, 8);
            BitConverter.GetBytes(swapedEventTimer).CopyTo(outData, 12);
            outData[14] = EventGroup;
            outData[15] = PDOCommParam;
                 
            return outData;
        }
    }
}

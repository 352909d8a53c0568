/*
 * Builds the request that sets the controller's clock, command 4378. SetDataStruct copies the
 * calendar fields of a DateTime into a one-byte-aligned struct. DataOut then writes an 8-byte
 * header followed by those fields, each passed through the inherited swap helper. DataOut only
 * reads the struct, so SetDataStruct must be called first, or every date field goes out as zero.
 */
using System;
using System.Runtime.InteropServices;

namespace DraleLix.GMAS.MMCLibDotNET.InternalArgs
{
    internal class SetMaestroTimeArgsIN : SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SwapInParam
    {
         [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct SetMaestroTimeStruct
        {
            public ushort usMonth;
            public ushort usDay;
            public ushort usYear;
            public ushort usHour;
            public ushort usMinute;
            public ushort usSecond;
            public ushort usMillisecond;
            public Int32 spare1;
            public Int32 spare2;
            public Int32 spare3;
            public Int32 spare4;
        }

        private SetMaestroTimeStruct dataStruct;

        public override ushort CommandID
        {
            get
            {
                return 4378;
            }
        }

        /// <summary>
        /// Header plus struct: seven two-byte fields and four spare Int32 make 30 bytes with Pack =
        /// 1, so Length is 38.
        /// </summary>
        public short Length
        {
            get
            {
                return (short)(8 + Marshal.SizeOf(dataStruct));
            }
        }
        
        public SetMaestroTimeArgsIN()
        {
            dataStruct = new SetMaestroTimeStruct();            
        }

        /// <summary>
        /// Each DateTime part fits a ushort, so the casts lose nothing; for example, 14:05:09.250
        /// gives hour 14, minute 5, second 9 and millisecond 250.
        /// </summary>
        internal void SetDataStruct(DateTime dt)
        {
            
            dataStruct.usMonth = (ushort)dt.Month;
            dataStruct.usDay = (ushort)dt.Day;
            dataStruct.usYear = (ushort)dt.Year;
            dataStruct.usHour = (ushort)dt.Hour;
            dataStruct.usMinute = (ushort)dt.Minute;
            dataStruct.usSecond = (ushort)dt.Second;
            dataStruct.usMillisecond = (ushort)dt.Millisecond;
            
        }

        public override byte[] DataOut()
        {

            ushort commandID = swap(this.CommandID);
            // The payload length excludes the 8-byte header, 38 - 8 = 30. It lands at bytes 4-5,
            // while bytes 2-3 stay zero.
            short dataLength = swap((short)(this.Length - 8));
            ushort usAxisRef = swap(this.AxisReference);
            byte[] lcoalBuffer = new byte[Length];
            System.BitConverter.GetBytes(commandID).CopyTo(lcoalBuffer, 0);
            System.BitConverter.GetBytes(dataLength).CopyTo(lcoalBuffer, 4);
            System.BitConverter.GetBytes(usAxisRef).CopyTo(lcoalBuffer, 6);
            System.BitConverter.GetBytes(swap(dataStruct.usMonth)).CopyTo(lcoalBuffer, 8);
            System.BitConverter.GetBytes(swap(dataStruct.usDay)).CopyTo(lcoalBuffer, 10);
            System.BitConverter.GetBytes(swap(dataStruct.usYear)).CopyTo(lcoalBuffer, 12);
            System.BitConverter.GetBytes(swap(dataStruct.usHour)).CopyTo(lcoalBuffer, 14);
            System.BitConverter.GetBytes(swap(dataStruct.usMinute)).CopyTo(lcoalBuffer, 16);
            System.BitConverter.GetBytes(swap(dataStruct.usSecond)).CopyTo(lcoalBuffer, 18);
            // The spare fields are not written, so bytes 22-37 of the buffer stay zero.
            System.BitConverter.GetBytes(swap(dataStruct.usMillisecond)).CopyTo(lcoalBuffer, 20);

            return lcoalBuffer;
        }


    }
}

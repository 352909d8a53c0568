/*
 * Decodes a fixed-size reply that holds the controller's clock reading: a status, an error ID and
 * seven date and time fields. These sit in a one-byte-aligned struct whose marshalled size, 34
 * bytes, sets the exact payload length expected. Each DataIn checks the 8-byte header, where bytes
 * 2-3 carry the payload size, against that size. It then reads the fields from offset 8 onward
 * through the inherited swap helper and stores them behind the read-only properties. The four
 * spare integers are never filled from the reply.
 */
using System;
using System.Runtime.InteropServices;

namespace DraleLix.GMAS.MMCLibDotNET.InternalArgs
{
    internal class GetMaestroTimeArgsOUT : SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SwapOutParam
    {
        /// <summary>
        /// Pack = 1 keeps the fields back to back with no padding, so the nine two-byte fields take
        /// 18 bytes and the four spare Int32 take 16, 34 in total. The field order matches the
        /// reply offsets read in DataIn.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct GetMaestroTimeStruct
        {
            public ushort usStatus;
            public short sErrorID;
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

        private GetMaestroTimeStruct dataStruct;

        /// <summary>
        /// Shared cache of the marshalled struct size; zero means not yet computed, since
        /// Marshal.SizeOf of this struct is never zero.
        /// </summary>
        private static int ClassSize = 0;

        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0)
                    return ClassSize;

                ClassSize = Marshal.SizeOf(dataStruct);
                return ClassSize;
            }
        }

        public override ushort Status
        {
            get
            {
                return dataStruct.usStatus;
            }

            protected set
            {
                dataStruct.usStatus = value;
            }
        }
        public override short ErrorID
        {
            get
            {
                return dataStruct.sErrorID;
            }
            protected set
            {
                dataStruct.sErrorID = value;
            }
        }

        public ushort Month { get { return dataStruct.usMonth; } protected set { dataStruct.usMonth = value; } }
        public ushort Day { get { return dataStruct.usDay; } protected set { dataStruct.usDay = value; } }
        public ushort Year { get { return dataStruct.usYear; } protected set { dataStruct.usYear = value; } }
        public ushort Hour { get { return dataStruct.usHour; } protected set { dataStruct.usHour = value; } }
        public ushort Minutes { get { return dataStruct.usMinute; } protected set { dataStruct.usMinute = value; } }
        public ushort Seconds { get { return dataStruct.usSecond; } protected set { dataStruct.usSecond = value; } }
        public ushort Milliseconds { get { return dataStruct.usMillisecond; } protected set { dataStruct.usMillisecond = value; } }
        

        public GetMaestroTimeArgsOUT()
        {
            dataStruct = new GetMaestroTimeStruct();
        }

        public override bool DataIn(int length, byte[] data)
        {

            // A length under 8 means there is no full header and no size field at offset 2 to
            // read.
            if (length < 8)
            {
                return false;
            }

            ushort msgSize = this.swap(BitConverter.ToUInt16(data, 2));

            // Both the declared size and the received length must match exactly: with the 34-byte
            // struct, a reply is accepted only if bytes 2-3 give 34 and length is 42.
            if ((msgSize != this.Sizeof) || (length != (this.Sizeof + 8)))
            {
                return false;
            }

            this.Status = swap(BitConverter.ToUInt16(data, 8));
            this.ErrorID = swap(BitConverter.ToInt16(data, 10));
            this.Month = swap(BitConverter.ToUInt16(data, 12));
            this.Day = swap(BitConverter.ToUInt16(data, 14));
            this.Year = swap(BitConverter.ToUInt16(data, 16));
            this.Hour = swap(BitConverter.ToUInt16(data, 18));
            this.Minutes = swap(BitConverter.ToUInt16(data, 20));
            this.Seconds = swap(BitConverter.ToUInt16(data, 22));
            this.Milliseconds = swap(BitConverter.ToUInt16(data, 24));
                        
            return true;
        }

        /// <summary>
        /// Parses the same way as the overload above, but status and error go to the caller's ref
        /// arguments, leaving this object's Status and ErrorID as they were; on a rejected reply
        /// neither ref is written.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {

            if (length < 8)
            {
                return false;
            }

            ushort msgSize = this.swap(BitConverter.ToUInt16(data, 2));

            if ((msgSize != this.Sizeof) || (length != (this.Sizeof + 8)))
            {
                return false;
            }

            status = swap(BitConverter.ToUInt16(data, 8));
            error = swap(BitConverter.ToInt16(data, 10));
            Month = swap(BitConverter.ToUInt16(data, 12));
            Day = swap(BitConverter.ToUInt16(data, 14));
            Year = swap(BitConverter.ToUInt16(data, 16));
            Hour = swap(BitConverter.ToUInt16(data, 18));
            Minutes = swap(BitConverter.ToUInt16(data, 20));
            Seconds = swap(BitConverter.ToUInt16(data, 22));
            Milliseconds = swap(BitConverter.ToUInt16(data, 24));
            
            return true;
        }
    }
}

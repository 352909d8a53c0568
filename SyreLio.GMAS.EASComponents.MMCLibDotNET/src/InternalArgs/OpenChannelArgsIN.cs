/*
 * Builds the 20-byte open-channel request: an 8-byte header followed by an event mask, a port and
 * four address bytes. The field values live in a private struct whose marshalled size drives
 * Length. DataOut writes them at fixed offsets, passing the multi-byte values through swap.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{

    internal class OpenChannelArgsIN : SwapInParam
    {
        private struct OpenChannelArgs
        {
            public UInt32 EventsMask;
            public Int32 Port;
            public byte First;
            public byte Second;
            public byte Third;
            public byte Fourth;
        }

        private OpenChannelArgs dataStruct;

        public override UInt16 CommandID { get { return 16476; } }
        /// <summary>
        /// Marshalled size of the struct (4 + 4 + four one-byte fields = 12) plus the 8-byte
        /// header, so 20.
        /// </summary>
        public Int16 Length { get { return (Int16)(System.Runtime.InteropServices.Marshal.SizeOf(this.dataStruct) + 8); } }

        public UInt32 EventsMask
        {
            get { return dataStruct.EventsMask; }
            set { dataStruct.EventsMask = value; }
        }

        public Int32 Port
        {
            get { return dataStruct.Port; }
            set { dataStruct.Port = value; }
        }

        public byte First
        {
            get { return dataStruct.First; }
            set { dataStruct.First = value; }
        }

        public byte Second
        {
            get { return dataStruct.Second; }
            set { dataStruct.Second = value; }
        }

        public byte Third
        {
            get { return dataStruct.Third; }
            set { dataStruct.Third = value; }
        }

        public byte Fourth
        {
            get { return dataStruct.Fourth; }
            set { dataStruct.Fourth = value; }
        }

        public OpenChannelArgsIN()
        {
            dataStruct = new OpenChannelArgs();
        }

        public override byte[] DataOut()
        {
            UInt32 EventsMask = swap(this.EventsMask);
            Int32 Port = swap(this.Port);
            UInt16 CommandID = swap(this.CommandID);
            // The header length field carries only the payload size, 12, not the full 20.
            Int16 Length = swap((Int16)(this.Length - 8));
            byte[] ret = new byte[this.Length];
            
            // Header layout: command ID at bytes 0–1, payload length at 4–5, axis reference at
            // 6–7; bytes 2–3 stay zero.
            BitConverter.GetBytes(CommandID).CopyTo(ret, 0);
            BitConverter.GetBytes(Length).CopyTo(ret, 4);
            BitConverter.GetBytes(swap(AxisReference)).CopyTo(ret, 6);
            BitConverter.GetBytes(EventsMask).CopyTo(ret, 8);
            BitConverter.GetBytes(Port).CopyTo(ret, 12);
            // The four address bytes are written unswapped in First-to-Fourth order, matching the
            // dotted order ToLog prints.
            ret[16] = First;
            ret[17] = Second;
            ret[18] = Third;
            ret[19] = Fourth;
            return ret;
        }

        public override string ToLog()
        {
            // Ex: Address=172.16.10.37; Port=514; EventsMask=0;
            string ret = base.ToLog() + " Parameters:";
            // Renders the four bytes as a dotted quad, with First as the leftmost octet.
            ret += String.Format(" Address={0}.{1}.{2}.{3};", First, Second, Third, Fourth);
            ret += String.Format(" Port={0};", Port);
            ret += String.Format(" EventsMask={0};", EventsMask);
            return ret;
        }
    }
}

/*
 * Holds one ordinary aux-bus message and serializes it in this order: start byte 0x3B, a length
 * byte equal to the data length plus 3, then source, destination, command, data, and a checksum
 * byte.
 */
using System;
using System.Linq;

namespace BeldaRix.Communication
{
    
    public class DorrovanAuxPacket
    {
        public DateTime timeStamp { get; private set; }
        public Byte source { get; private set; }
        public Byte destination { get; private set; }
        public Byte commmand { get; private set; }
        
        public Byte[] data { get; private set; }
        
        public DorrovanAuxPacket(Byte source, Byte destination, Byte commmand)
        {
            this.source = source;
            this.destination = destination;
            this.commmand = commmand;
            data = new Byte[0];
        }
        
        public DorrovanAuxPacket(Byte source, Byte destination, Byte commmand, params Byte[] data)
           : this(source, destination, commmand)
        {
            this.data = data;
        }
        
        /// <summary>
        /// For example, source 0x20, destination 0xB6 and command 0x10 with no data give 3B 03 20
        /// B6 10 17. The length cast wraps above 252 data bytes.
        /// </summary>
        public virtual Byte[] ToBinary()
        {
            Byte[] outArray = new Byte[data.Length + 6];
            outArray[0] = 0x3b;                   // Start of Packet
            outArray[1] = (Byte) (data.Length + 3); // Packet Length
            outArray[2] = source;
            outArray[3] = destination;
            outArray[4] = commmand;
            Array.Copy(data, 0, outArray, 5, data.Length);
            outArray[5 + data.Length] = GetCs(outArray);
            return outArray;
        }

        /// <summary>
        /// Subtracts every byte between the start byte and the checksum slot, so those bytes plus
        /// the checksum sum to zero modulo 256. For example, 0x03+0x20+0xB6+0x10 = 0xE9, and 0x100
        /// - 0xE9 = 0x17.
        /// </summary>
        private static Byte GetCs(Byte[] data)
        {
            Byte cs = 0x00;
            for (int i = 1; i < data.Length - 1; ++i)
                cs -= data[i];
            return cs;
        }
		
        public override String ToString()
        {
            String dataStr;
            if (data.Count() == 0)
                dataStr = ": Data=<empty>";
            else
                dataStr = " : Data[hex]= " + BitConverter.ToString(data);
            return "Src=0x" + source.ToString("X2") + " : Dst=0x" + destination.ToString("X2") + " : Cmd=0x" + commmand.ToString("X2") + dataStr;
        }
    }
}

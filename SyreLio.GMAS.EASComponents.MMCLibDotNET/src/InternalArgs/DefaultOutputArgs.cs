/*
 * Parses the common reply that carries only a status word and an error ID. Both DataIn overloads
 * check the frame size against Sizeof, then read the two swapped 16-bit values that follow the
 * eight-byte header. The second overload also hands those values back through its ref parameters.
 * Sizeof is computed once from the private struct and cached in a static field shared by all
 * instances.
 */
using System;
using System.Runtime.InteropServices;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    public class DefaultOutputArgs : SwapOutParam
    {
        private struct InnerDefaultOutput
        {
            public ushort usStatus;
            public short sErrorID;
        }
        private DefaultOutputArgs.InnerDefaultOutput dataStruct;
        /// <summary>
        /// Zero means not yet computed; Sizeof fills it on first use with 4, the marshalled size of
        /// a ushort and a short.
        /// </summary>
        private static int classSize = 0;
        
        public override ushort Status
        {
            get
            {
                return this.dataStruct.usStatus;
            }
            protected set
            {
                this.dataStruct.usStatus = value;
            }
        }
        
        public override short ErrorID
        {
            get
            {
                return this.dataStruct.sErrorID;
            }
            protected set
            {
                this.dataStruct.sErrorID = value;
            }
        }
        
        public override int Sizeof
        {
            get
            {
                if (DefaultOutputArgs.classSize == 0) 
                {
                    DefaultOutputArgs.classSize = Marshal.SizeOf((object) this.dataStruct);
                }
                return DefaultOutputArgs.classSize;
            }
        }

        public DefaultOutputArgs()
        {
            this.dataStruct = new DefaultOutputArgs.InnerDefaultOutput();
        }

        public override bool DataIn(int length, byte[] data)
        {
            // A frame passes only if it is at least a header long, its bytes 2-3 declare a payload
            // of Sizeof (4) and its total length is exactly 12. Otherwise nothing is stored and
            // false is returned.
            if (length < 8 || (int)this.swap(BitConverter.ToUInt16(data, 2)) != this.Sizeof || length != this.Sizeof + 8)
            {
                return false;
            }
            this.Status = this.swap((ushort) BitConverter.ToUInt16(data, 8));
            this.ErrorID = this.swap((short) BitConverter.ToInt16(data, 10));
            return true;
        }
        
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            // On a rejected frame the ref arguments keep the values the caller passed in.
            if (length < 8 || (int)this.swap(BitConverter.ToUInt16(data, 2)) != this.Sizeof || length != this.Sizeof + 8)
            {
                return false;
            }
            ushort num1;
            this.Status = num1 = this.swap((ushort) BitConverter.ToUInt16(data, 8));
            this.ErrorID = this.swap((short) BitConverter.ToInt16(data, 10));
            ushort num2 = num1;
            status = num2;
            short num3 = this.ErrorID;
            error = num3;
            return true;
        }
    }
}

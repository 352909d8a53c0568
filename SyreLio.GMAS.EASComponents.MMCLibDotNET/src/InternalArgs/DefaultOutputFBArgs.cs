/*
 * Parses a reply that carries a 32-bit handle ahead of the usual status and error ID. The fields
 * sit in a private struct whose marshalled size is cached once in a static. Each DataIn compares
 * that size with the one in the reply header before reading anything. The ref overload also copies
 * status and error out to the caller.
 */
using System;
using System.Runtime.InteropServices;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    public class DefaultOutputFBArgs : SwapOutParam
    {
        private struct InnerDefaultOutputFB
        {
            public uint uiHndl;
            public ushort usStatus;
            public short sErrorID;
        }
        
        private DefaultOutputFBArgs.InnerDefaultOutputFB dataStruct;
        /// <summary>
        /// Zero is the not-yet-computed marker; uint + ushort + short marshal to 8 bytes, so the
        /// cached value becomes 8.
        /// </summary>
        private static int classSize = 0;
        
        public uint Hndl
        {
            get { return dataStruct.uiHndl; }
            private set { dataStruct.uiHndl = value; }
        }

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
                if (DefaultOutputFBArgs.classSize == 0) 
                {
                    DefaultOutputFBArgs.classSize = Marshal.SizeOf((object)dataStruct);
                }
                return DefaultOutputFBArgs.classSize;
            }
        }

        public DefaultOutputFBArgs()
        {
            dataStruct = new DefaultOutputFBArgs.InnerDefaultOutputFB();
        }

        public override bool DataIn(int length, byte[] data)
        {
            // With Sizeof at 8, only a 16-byte frame whose bytes 2-3 say 8 passes. Hndl is then
            // read from offset 8, Status from 12 and ErrorID from 14.
            if (length < 8 || (int)this.swap(BitConverter.ToUInt16(data, 2)) != this.Sizeof || length != this.Sizeof + 8)
            {
                return false;
            }
            this.Hndl = swap(BitConverter.ToUInt32(data, 8));
            this.Status = this.swap(BitConverter.ToUInt16(data, 12));
            this.ErrorID = this.swap(BitConverter.ToInt16(data, 14));
            return true;
        }

        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            // A failed check returns false before Hndl, Status, ErrorID or the ref arguments
            // change.
            if (length < 8 || (int)this.swap(BitConverter.ToUInt16(data, 2)) != this.Sizeof || length != this.Sizeof + 8)
            {
                return false;
            }
           
            this.Hndl = swap(BitConverter.ToUInt32(data, 8));
            ushort num1;
            this.Status = num1 = this.swap(BitConverter.ToUInt16(data, 12));
            this.ErrorID = this.swap(BitConverter.ToInt16(data, 14));
            ushort num2 = num1;
            status = num2;
            short num3 = this.ErrorID;
            error = num3;
            return true;
        }
    }
}

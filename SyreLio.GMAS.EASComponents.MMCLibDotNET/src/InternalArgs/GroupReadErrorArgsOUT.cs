/*
 * Decodes the reply to a group error read: status, error ID and a group error ID, each 16 bits.
 * DataIn checks the reply size against Sizeof and then reads the three values at fixed offsets 8,
 * 10 and 12. The ref overload also passes status and error back to the caller.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class GroupReadErrorArgsOUT : SwapOutParam
    {
        /// <summary>
        /// Three 16-bit fields marshal to 6 bytes with no padding. A valid reply is therefore 6
        /// payload bytes plus the header.
        /// </summary>
        private struct InnerGroupReadError
        {
            public UInt16 Status;
            public Int16 ErrorID;
            public UInt16 GroupErrorID;
        }

        private InnerGroupReadError dataStruct;

        /// <summary>
        /// This static caches Sizeof for all instances and is filled on first use.
        /// </summary>
        private static int ClassSize = 0;
        public override int Sizeof {
            get {
                if (GroupReadErrorArgsOUT.ClassSize != 0) {
                    return GroupReadErrorArgsOUT.ClassSize;
                }
                GroupReadErrorArgsOUT.ClassSize = Marshal.SizeOf(this.dataStruct);
                return GroupReadErrorArgsOUT.ClassSize;
            }
        }

        public override UInt16 Status {
            get {
                return this.dataStruct.Status;
            }
            protected set {
                this.dataStruct.Status = value;
            }
        }
        public override Int16 ErrorID {
            get {
                return this.dataStruct.ErrorID;
            }
            protected set {
                this.dataStruct.ErrorID = value;
            }
        }
        public UInt16 GroupErrorID {
            get {
                return this.dataStruct.GroupErrorID;
            }
            private set {
                this.dataStruct.GroupErrorID = value;
            }
        }

        public GroupReadErrorArgsOUT() {
            this.dataStruct = new InnerGroupReadError();
        }
      
        public override bool DataIn(int length, byte[] data)
        {
        if (length < MMC_HEADER_LEN)
            return false;
        // Both the size in reply bytes 2-3 and the caller's length must match Sizeof. Otherwise
        // false is returned before any field is touched.
        if (this.swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + MMC_HEADER_LEN)
            return false;
        // These offsets are fixed rather than derived from MMC_HEADER_LEN, so they rely on the
        // payload starting at byte 8.
        this.Status = this.swap(BitConverter.ToUInt16(data, 8));
        this.ErrorID = this.swap(BitConverter.ToInt16(data, 10));
        this.GroupErrorID = this.swap(BitConverter.ToUInt16(data, 12));
            return true;
        }
        
        public override bool DataIn(int length, byte[] data, ref Int16 error, ref UInt16 status)
        {
        if (length < MMC_HEADER_LEN)
            return false;
        if (this.swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + MMC_HEADER_LEN)
            return false;
        UInt16 tmpVal=this.Status = this.swap(BitConverter.ToUInt16(data, 8));
        status = tmpVal;
        Int16 tmpVal1=this.ErrorID = this.swap(BitConverter.ToInt16(data, 10));
        error = tmpVal1;
        // GroupErrorID is kept only on this object. The ref parameters carry status and error
        // alone.
        this.GroupErrorID = this.swap(BitConverter.ToUInt16(data, 12));
            return true;
        }
    }
}

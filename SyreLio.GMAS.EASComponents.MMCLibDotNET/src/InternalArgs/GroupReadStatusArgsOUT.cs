/*
 * Decodes the reply to a group status read: a 32-bit state word, status, error ID and group error
 * ID. DataIn accepts only a reply whose size matches Sizeof, then reads the four fields at fixed
 * offsets starting at byte 8. The ref overload also returns status and error through its
 * parameters.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class GroupReadStatusArgsOUT : SwapOutParam
    {
        /// <summary>
        /// The fields add up to 4 + 2 + 2 + 2 = 10 bytes. The 4-byte alignment of State pads this
        /// to 12, so Sizeof is 12.
        /// </summary>
        private struct InnerGroupReadStatus
        {
            public UInt32 State;
            public UInt16 Status;
            public Int16 ErrorID;
            public UInt16 GroupErrorID;
        }

        private InnerGroupReadStatus dataStruct;

        /// <summary>
        /// This static cache is filled on the first Sizeof call and shared by every instance.
        /// </summary>
        private static int ClassSize = 0;
        public override int Sizeof {
            get {
                if (GroupReadStatusArgsOUT.ClassSize != 0) {
                    return GroupReadStatusArgsOUT.ClassSize;
                }
                GroupReadStatusArgsOUT.ClassSize = Marshal.SizeOf(this.dataStruct);
                return GroupReadStatusArgsOUT.ClassSize;
            }
        }

        public UInt32 State {
            get {
                return this.dataStruct.State;
            }
            private set {
                this.dataStruct.State = value;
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

        public GroupReadStatusArgsOUT() {
            this.dataStruct = new InnerGroupReadStatus();
        }
      
        public override bool DataIn(int length, byte[] data)
        {
        if (length < MMC_HEADER_LEN)
            return false;
        // The size field at bytes 2-3 and the caller's length must both agree with Sizeof. A
        // mismatch returns false without assigning any field. data must be at least length bytes
        // long.
        if (this.swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + MMC_HEADER_LEN)
            return false;
        // Offsets 8, 12, 14 and 16 follow the struct order. Bytes 18-19 are padding and are not
        // read.
        this.State = this.swap(BitConverter.ToUInt32(data, 8));
        this.Status = this.swap(BitConverter.ToUInt16(data, 12));
        this.ErrorID = this.swap(BitConverter.ToInt16(data, 14));
        this.GroupErrorID = this.swap(BitConverter.ToUInt16(data, 16));
            return true;
        }
        
        public override bool DataIn(int length, byte[] data, ref Int16 error, ref UInt16 status)
        {
        if (length < MMC_HEADER_LEN)
            return false;
        if (this.swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + MMC_HEADER_LEN)
            return false;
        this.State = this.swap(BitConverter.ToUInt32(data, 8));
        UInt16 tmpVal=this.Status = this.swap(BitConverter.ToUInt16(data, 12));
        status = tmpVal;
        Int16 tmpVal1=this.ErrorID = this.swap(BitConverter.ToInt16(data, 14));
        error = tmpVal1;
        // State and GroupErrorID are kept only on this object. Only status and error reach the ref
        // parameters.
        this.GroupErrorID = this.swap(BitConverter.ToUInt16(data, 16));
            return true;
        }
    }
}

/*
 * Parses the controller's reply to a group actual-velocity read: one velocity per coordinate, a
 * path velocity, then status and error codes. DataIn first checks that the reply is at least a
 * header long. It then checks that both the size field in the reply and the caller's length match
 * Sizeof. Only then does it decode each field at a fixed offset into dataStruct, which the
 * read-only properties expose. The second DataIn overload does the same work and also hands status
 * and error back through its ref parameters.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Read actual velocity of the group.
    /// </summary>
    internal class GroupReadActualVelocityArgsOUT : SwapOutParam
    {
        private struct InnerGroupReadActualVelocity
        {
            public Double[] Velocity;
            public Double PathVelocity;
            public UInt16 Status;
            public Int16 ErrorID;
        }

        private InnerGroupReadActualVelocity dataStruct;

        /// <summary>
        /// This is the reply payload size, cached in a static shared by all instances. Zero means
        /// it has not been computed yet.
        /// </summary>
        private static int ClassSize = 0;
        /// <summary>
        /// The size is summed from field sizes rather than taken from dataStruct. With NUM_COORDS
        /// at 16, as the inline comments assume, it is 128 + 8 + 2 + 2 + 4 = 144. The trailing 4
        /// are padding that is counted but never read.
        /// </summary>
        public override int Sizeof {
            get {
                if (GroupReadActualVelocityArgsOUT.ClassSize != 0) {
                    return GroupReadActualVelocityArgsOUT.ClassSize;
                }
                // 128
                GroupReadActualVelocityArgsOUT.ClassSize += Marshal.SizeOf(new Double()) * NUM_COORDS;
                // 8
                GroupReadActualVelocityArgsOUT.ClassSize += Marshal.SizeOf(new Double());
                // 2
                GroupReadActualVelocityArgsOUT.ClassSize += Marshal.SizeOf(new UInt16());
                // 2
                GroupReadActualVelocityArgsOUT.ClassSize += Marshal.SizeOf(new Int16());
                // 4 - padding
                GroupReadActualVelocityArgsOUT.ClassSize += Marshal.SizeOf(new Int32());
                // - 144
                return GroupReadActualVelocityArgsOUT.ClassSize;
            }
        }

        public Double[] Velocity {
            get {
                return this.dataStruct.Velocity;
            }
            private set {
                this.dataStruct.Velocity = value;
            }
        }
        public Double PathVelocity {
            get {
                return this.dataStruct.PathVelocity;
            }
            private set {
                this.dataStruct.PathVelocity = value;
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

        public GroupReadActualVelocityArgsOUT() {
            this.dataStruct = new InnerGroupReadActualVelocity();
            // The array must exist before DataIn fills it element by element. DataIn never
            // reallocates it, so a caller holding the Velocity array sees it overwritten by the
            // next parse.
            this.dataStruct.Velocity = new double[NUM_COORDS];
        }
        
        public override bool DataIn(int length, byte[] data)
        {
        if (length < MMC_HEADER_LEN)
            return false;
        // The size in reply bytes 2-3 and the caller's length must both agree with Sizeof. A
        // mismatch returns false and leaves every field unchanged. data must hold at least length
        // bytes.
        if (this.swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + MMC_HEADER_LEN)
            return false;
        for (int i = 0; i < NUM_COORDS; i++)
        {
         Double tmp;
         // Coordinate i is read from MMC_HEADER_LEN + 8·i.
         SwapIn(data, MMC_HEADER_LEN + i * sizeof(double), out tmp);
         this.Velocity[i] = tmp;
         
        }
        Double tmpPathVelocity;
        // Offset 136 is fixed, so it follows the last velocity only when the header plus
        // NUM_COORDS doubles end at byte 136. The status at 144 and error ID at 146 rest on the
        // same layout.
        SwapIn(data, 136, out tmpPathVelocity);
        this.PathVelocity = tmpPathVelocity;
        this.Status = this.swap(BitConverter.ToUInt16(data, 144));
        this.ErrorID = this.swap(BitConverter.ToInt16(data, 146));
            return true;
        }

        public override bool DataIn(int length, byte[] data, ref Int16 error, ref UInt16 status)
        {
        if (length < MMC_HEADER_LEN)
            return false;
        if (this.swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + MMC_HEADER_LEN)
            return false;
        for (int i = 0; i < NUM_COORDS; i++)
        {
         Double tmp;
         SwapIn(data, MMC_HEADER_LEN + i * sizeof(double), out tmp);
         this.Velocity[i] = tmp;
         
        }
        Double tmpPathVelocity;
        SwapIn(data, 136, out tmpPathVelocity);
        this.PathVelocity = tmpPathVelocity;
        // The value is stored in Status and also copied to the caller's ref argument. On a false
        // return the ref arguments are left as they were.
        UInt16 tmpVal=this.Status = this.swap(BitConverter.ToUInt16(data, 144));
        status = tmpVal;
        Int16 tmpVal1=this.ErrorID = this.swap(BitConverter.ToInt16(data, 146));
        error = tmpVal1;
            return true;
        }
    }
}

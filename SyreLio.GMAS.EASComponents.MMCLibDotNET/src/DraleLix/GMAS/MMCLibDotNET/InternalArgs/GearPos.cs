/*
 * Builds the request for a gear-in-position command and parses its reply. GearPosArgsIN takes its
 * values from a public Args object that the caller fills before calling DataOut. DataOut writes
 * the usual 8-byte header and then lays the fields out one after another at a running offset,
 * passing each one through swap. The buffer size comes from the marshaled size of the argument
 * type, so the written layout has to fit inside it. GearPosArgsOUT accepts only a reply whose
 * length fields match its 8-byte struct. It then reads a handle, a status and an error ID.
 */
using System;
using System.Runtime.InteropServices;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace DraleLix.GMAS.MMCLibDotNET.InternalArgs
{
    class GearPosArgsIN : SwapInParam
    {
        /// <summary>
        /// Public and mutable: the caller sets every field here before calling DataOut.
        /// </summary>
        public SyreLio.GMAS.EASComponents.MMCLibDotNET.GearInPosArgs Args = new SyreLio.GMAS.EASComponents.MMCLibDotNET.GearInPosArgs();

        public short Length
        {
            get
            {
                // The buffer is the marshaled size of GearInPosArgs plus the 8-byte header. A
                // field written past that end makes CopyTo throw, and any space left unwritten
                // stays zero.
                return (short)(Marshal.SizeOf(typeof(SyreLio.GMAS.EASComponents.MMCLibDotNET.GearInPosArgs)) + 8);
            }
        }

        public override ushort CommandID
        {
            get
            {
                return (ushort)(7469 + 1000);
            }
        }

        public override byte[] DataOut()
        {
            ushort command_id = swap(CommandID);
            short length = swap((short)(Length - 8));
            ushort axisRef = swap(AxisReference);
            ushort usMaster = swap(this.Args.UsMaster);

            byte[] tempArray = new byte[Length];
            BitConverter.GetBytes(command_id).CopyTo(tempArray, 0);
            BitConverter.GetBytes(length).CopyTo(tempArray, 4);
            BitConverter.GetBytes(axisRef).CopyTo(tempArray, 6);
            // i is the running write offset, and each field advances it by its own Marshal.SizeOf.
            // The order of the statements below therefore fixes the byte layout.
            int i = 8;
            BitConverter.GetBytes(usMaster).CopyTo(tempArray, i);
            i += Marshal.SizeOf(usMaster);
            // The 2-byte master value at offset 8 is followed by six skipped, zero bytes, so the
            // next field starts at offset 16.
            i += 6; //padding
            BitConverter.GetBytes(swap(this.Args.DbMasterStartDistance)).CopyTo(tempArray, i);
            i += Marshal.SizeOf(this.Args.DbMasterStartDistance);
            BitConverter.GetBytes(swap(this.Args.DbMasterSyncPosition)).CopyTo(tempArray, i);
            i += Marshal.SizeOf(this.Args.DbMasterSyncPosition);
            BitConverter.GetBytes(swap(this.Args.DbSlaveSyncPosition)).CopyTo(tempArray, i);
            i += Marshal.SizeOf(this.Args.DbSlaveSyncPosition);
            BitConverter.GetBytes(swap(this.Args.IRatioNumerator)).CopyTo(tempArray, i);
            i += Marshal.SizeOf(this.Args.IRatioNumerator);
            BitConverter.GetBytes(swap(this.Args.IRatioDenominator)).CopyTo(tempArray, i);
            i += Marshal.SizeOf(this.Args.IRatioDenominator);
            // The uint cast makes each enum-valued field take 4 bytes.
            BitConverter.GetBytes(swap((uint)this.Args.EMasterValueSource)).CopyTo(tempArray, i);
            i += Marshal.SizeOf((uint)this.Args.EMasterValueSource);
            BitConverter.GetBytes(swap((uint)this.Args.ESyncMode)).CopyTo(tempArray, i);
            i += Marshal.SizeOf((uint)this.Args.ESyncMode);
            BitConverter.GetBytes(swap(this.Args.DbVelocity)).CopyTo(tempArray, i);
            i += Marshal.SizeOf(this.Args.DbVelocity);
            BitConverter.GetBytes(swap(this.Args.DbAcceleration)).CopyTo(tempArray, i);
            i += Marshal.SizeOf(this.Args.DbAcceleration);
            BitConverter.GetBytes(swap(this.Args.DbDeceleration)).CopyTo(tempArray, i);
            i += Marshal.SizeOf(this.Args.DbDeceleration);
            BitConverter.GetBytes(swap(this.Args.DbJerk)).CopyTo(tempArray, i);
            i += Marshal.SizeOf(this.Args.DbJerk);
            BitConverter.GetBytes(swap((uint)this.Args.EBufferMode)).CopyTo(tempArray, i);
            i += Marshal.SizeOf((uint)this.Args.EBufferMode);
            // The execute flag is a single byte, so it is stored directly without a swap.
            tempArray[i] = this.Args.UcExecute;
            i += Marshal.SizeOf(this.Args.UcExecute);

            return tempArray;
        }
    }

    class GearPosArgsOUT : SwapOutParam
    {
        /// <summary>
        /// There is no StructLayout attribute, so default sequential layout applies. The uint,
        /// ushort and short fields marshal to 8 bytes.
        /// </summary>
        private struct GearInPosArgs
        {
            public uint uiHandle;
            public ushort usStatus;
            public short usErrorID;
        }

        private GearInPosArgs dataStruct;
        /// <summary>
        /// A static size cache shared by all instances; zero means it has not been computed yet.
        /// </summary>
        private static int ClassSize = 0;

        public override ushort Status
        {
            get { return dataStruct.usStatus; }
            protected set { dataStruct.usStatus = value; }
        }

        public override short ErrorID
        {
            get { return dataStruct.usErrorID; }
            protected set { dataStruct.usErrorID = value; }
        }

        public uint UiHandle
        {
            get { return dataStruct.uiHandle; }
            set { dataStruct.uiHandle = value; }
        }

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

        public GearPosArgsOUT()
        {
            dataStruct = new GearInPosArgs();
        }

        public override bool DataIn(int length, byte[] data)
        {
            if (length < 8)
                return false;
            // Only a reply whose length field at offset 2 is 8 and whose total length is 16
            // passes.
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof)
                return false;
            if (length != (Sizeof + 8))
                return false;
            // Reads the handle at offset 8, the status at 12 and the error ID at 14.
            UiHandle = swap(BitConverter.ToUInt32(data, 8));
            Status = swap(BitConverter.ToUInt16(data, 12));
            ErrorID = swap(BitConverter.ToInt16(data, 14));
            return true;
        }

        /// <summary>
        /// error and status are written only after DataIn succeeds; otherwise they keep the
        /// caller's values.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            bool res = DataIn(length, data);
            if (res == true)
            {
                error = ErrorID;
                status = Status;
            }
            return res;
        }
    }

}

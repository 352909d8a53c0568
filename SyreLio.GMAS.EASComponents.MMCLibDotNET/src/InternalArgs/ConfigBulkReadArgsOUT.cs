/*
 * Parses the reply to the bulk-read configuration command into 350 float factors, a status word
 * and an error ID. Both DataIn overloads validate the frame before touching any field, then read
 * the same layout starting at offset 8. The second overload also copies status and error into the
 * caller's variables. A false return leaves the previous values in place.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    class ConfigBulkReadArgsOUT : SwapOutParam
    {
        /// <summary>
        /// Allocated once with 350 entries and refilled in place by each successful DataIn. Factors
        /// returns this same array, so a later reply overwrites what callers already hold.
        /// </summary>
        private float[] fFactorsArray;
        private UInt16 usStatus;
        private Int16 usErrorID;

        public float[] Factors { get => this.fFactorsArray; }
        public override ushort Status { get => usStatus; protected set => usStatus = value; }
        public override short ErrorID { get => usErrorID; protected set => usErrorID = value; }
        /// <summary>
        /// Expected payload size, 350×4 float bytes + 2 status + 2 error = 1404. It is cached in
        /// this static the first time Sizeof is read.
        /// </summary>
        private static int ClassSize;
        public override int Sizeof
        {
            get {
                if (ClassSize != 0)
                {
                    return ClassSize;
                }
                else
                {
                    ClassSize = 1404;
                    return ClassSize;
                }
            }
        }

        public ConfigBulkReadArgsOUT()
        {
            this.fFactorsArray = new float[350];
        }
        public override bool DataIn(int length, byte[] data)
        {
            // Accepts only a frame whose swapped size field at offset 2 equals 1404 and whose
            // total length is 1404 + 8 = 1412.
            if (length < 8)
                return false;
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof)
                return false;
            if (length != Sizeof + 8)
                return false;
            int buffAddress = 8;
            for (int i = 0; i < 350; i ++)
            {

                // Each four-byte word is read as UInt32, swapped, turned back into bytes and
                // reinterpreted as a float.
                this.fFactorsArray[i] = BitConverter.ToSingle(BitConverter.GetBytes(swap(BitConverter.ToUInt32(data, buffAddress))), 0);
                buffAddress += 4;
            }
            // The status sits at offset 8 + 1400 = 1408, and the error ID at 1410.
            usStatus = swap(BitConverter.ToUInt16(data, buffAddress));
            buffAddress += 2;
            usErrorID = swap(BitConverter.ToInt16(data, buffAddress));
            
            return true;
        }

        public override bool DataIn(int length, byte[] data, ref Int16 error, ref UInt16 status)
        {
            if (length < 8)
                return false;
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof)
                return false;
            if (length != Sizeof + 8)
                return false;
            int buffAddress = 8;
            for (int i = 0; i < 350; i++)
            {

                this.fFactorsArray[i] = BitConverter.ToSingle(BitConverter.GetBytes(swap(BitConverter.ToUInt32(data, buffAddress))), 0);
                buffAddress += 4;
            }
            status = usStatus = swap(BitConverter.ToUInt16(data, buffAddress));
            buffAddress += 2;
            error = usErrorID = swap(BitConverter.ToInt16(data, buffAddress));

            return true;
        }
    }
}

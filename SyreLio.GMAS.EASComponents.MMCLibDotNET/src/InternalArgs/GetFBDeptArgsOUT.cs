/*
 * Decodes a reply carrying a 32-bit value exposed as FBInq, followed by status and error ID.
 * DataIn accepts the buffer only when the declared size at bytes 2-3 and the total length match
 * Sizeof. It then reads the value at offset 8, status at 12 and error at 14. The ref overload
 * delegates to it and copies status and error out only on success.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// checked: OK
    /// </summary>
    class GetFBDeptArgsOUT : SwapOutParam
    {
        private uint uiFbInQ;
        private ushort usStatus;
        private short usErrorID;

        public uint FBInq
        {
            get { return uiFbInQ; }
        }
        public override ushort Status
        {
            get { return usStatus; }
            protected set { usStatus = value; }
        }
        public override short ErrorID
        {
            get { return usErrorID; }
            protected set { usErrorID = value; }
        }

        static int ClassSize = 0;
        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0)
                    return ClassSize;
                // Built once into the static: 4 + 2 + 2 = 8; later calls return the cached 8.
                ClassSize += 4;//uint
                ClassSize += 2;//ushort
                ClassSize += 2;//short
                return ClassSize;
            }
        }
        public override bool DataIn(int length, byte[] data)
        {
            if (length < g_MIN_SIZE_RESPONSE)
                return false;
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + g_MIN_SIZE_RESPONSE)
                return false;

            #region InternalArgs Members
            // This call sets the Position to 8 after the read。
            int offSet = 8;

            //get fb depth
            uiFbInQ = swap(BitConverter.ToUInt32(data, offSet));
            offSet += 4;				// Advance
            //Read status field
            usStatus = swap(BitConverter.ToUInt16(data, offSet));
            offSet += 2;				// Advance
            //Read error 
            usErrorID = swap(BitConverter.ToInt16(data, offSet));
            // The final advance leaves offSet at 16, just past the 8-byte body.
            offSet += 2;				// Advance

            #endregion

            return true;
        }

        #region InternalArgs Members
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (!DataIn(length, data))
                return false;
            error = usErrorID; status = usStatus;
            return true;
        }

        #endregion
    }
}

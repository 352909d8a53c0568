/*
 * Decodes the bulk-read reply: 350 32-bit words, the preset chosen by the controller, a status and
 * an error ID. Both DataIn overloads check the header size against Sizeof (1408 payload bytes,
 * 1416 in total). They then read the fields in sequence from offset 8, passing each through swap.
 * The ref overload also copies status and error ID to the caller.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class PerformBulkReadArgsOut : SwapOutParam
    {
        private UInt32[] ulOutBuf;
        private NC_BULKREAD_PRESET_ENUM eChosenPreset;
        private UInt16 usStatus;
        private Int16 usErrorID;
        /// <summary>
        /// Shared by all instances and computed on first use.
        /// </summary>
        private static Int32 ClassSize = 0;

        public UInt32[] OutBuf
        {
            // Returns the array itself, so a later DataIn call overwrites values a caller already
            // holds.
            get { return ulOutBuf; }
        }

        public NC_BULKREAD_PRESET_ENUM ChosenPreset
        {
            get { return eChosenPreset; }
        }

        public override UInt16 Status
        {
            get { return usStatus; }
            protected set { usStatus = value; }
        }

        public override Int16 ErrorID
        {
            get { return usErrorID; }
            protected set { usErrorID = value; }
        }

        public override Int32 Sizeof
        {
            get
            {
                if (ClassSize != 0) return ClassSize;
                // 350 words of 4 bytes is 1400, plus 4 + 2 + 2 gives 1408.
                ClassSize = 350 * 4;//ulOutBuf
                ClassSize += 4; //eChosenPreset
                ClassSize += 2; //usStatus
                ClassSize += 2; //usErrorID
                return ClassSize;
            }
        }

        public PerformBulkReadArgsOut()
        {
            ulOutBuf = new uint[350];
        }

        public override bool DataIn(int length, byte[] data)
        {
            if (length < 8) return false;

            // Any mismatch returns false before the buffer or any other field changes.
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof ||
                length != (Int32)(Sizeof + 8)) return false;

            Int32 readAddr = 8;

            for (Int32 i = 0; i < 350; i++)
            {
                ulOutBuf[i] = swap(BitConverter.ToUInt32(data, readAddr));
                readAddr += 4;
            }

            // The preset follows the buffer at offset 1408 and is cast straight to the enum, so a
            // value the enum does not list is kept as is.
            eChosenPreset = (NC_BULKREAD_PRESET_ENUM)swap(BitConverter.ToUInt32(data, readAddr));
            readAddr += 4;

            usStatus = swap(BitConverter.ToUInt16(data, readAddr));
            readAddr += 2;
            usErrorID = swap(BitConverter.ToInt16(data, readAddr));

            return true;
        }

        public override bool DataIn(int length, byte[] data, ref Int16 error, ref UInt16 status)
        {
            if (length < 8) return false;

            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof ||
                length != (Int32)(Sizeof + 8)) return false;

            Int32 readAddr = 8;

            for (Int32 i = 0; i < 350; i++)
            {
                ulOutBuf[i] = swap(BitConverter.ToUInt32(data, readAddr));
                readAddr += 4;
            }

            eChosenPreset = (NC_BULKREAD_PRESET_ENUM)swap(BitConverter.ToUInt32(data, readAddr));
            readAddr += 4;
            // Status at 1412 and error ID at 1414 are stored and copied to the ref arguments in
            // one step.
            status = usStatus = swap(BitConverter.ToUInt16(data, readAddr));
            readAddr += 2;
            error = usErrorID = swap(BitConverter.ToInt16(data, readAddr));

            return true;
        }


    }
}

/*
 * Builds the request that sets a group's position. It sends one double per coordinate plus
 * coordinate system, buffer mode, Execute and Mode. Length is assembled by hand and cached in a
 * static field rather than taken from Marshal.SizeOf. DataOut fills fixed offsets: positions from
 * byte 8, the two enums at 136 and 140, and the two flags at 144 and 145.
 */
using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.CommandsContainer;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Set position of the group.
    /// </summary>
    internal class GroupSetPositionArgsIN : SwapInParam
    {
        private struct GroupSetPositionArgs
        {
            public Double[] Position;
            public MC_COORD_SYSTEM_ENUM CoordSystem;
            public MC_BUFFERED_MODE_ENUM BufferMode;
            public Byte Execute;
            public Byte Mode;
        }

        private GroupSetPositionArgs dataStruct;

        /// <summary>
        /// This static caches Length. Zero means it has not been built yet.
        /// </summary>
        private static short _length = 0;

        public override UInt16 CommandID { get => (UInt16)MmcCategoryCommand.E_MCG_MOVE_SET_POSITION; }
        /// <summary>
        /// Length is the header + 128 bytes of positions + 8 for the two enums + 2 flag bytes + 6
        /// padding. That gives a payload of 144 bytes, which is written at bytes 4-5.
        /// </summary>
        public Int16 Length {
            get {
                if (0 != _length) return _length;
                else {
                    _length = (short)MMC_HEADER_LEN;
                    _length += 128; // position coordinates
                    _length += sizeof(Int32) + sizeof(UInt32); // coord system and buffer mode
                    _length += 2;   // execute and mode
                    _length += 6;   // padding
                    return _length;
                }
            }
        }

        /// <summary>
        /// The setter replaces the whole array. DataOut reads NUM_COORDS entries from whatever
        /// array is set, so it must hold at least that many.
        /// </summary>
        public double[] Position {
            get {
                return this.dataStruct.Position;
            }
            set {
                this.dataStruct.Position = value;
            }
        }
        public MC_COORD_SYSTEM_ENUM CoordSystem {
            get {
                return this.dataStruct.CoordSystem;
            }
            set {
                this.dataStruct.CoordSystem = value;
            }
        }
        public MC_BUFFERED_MODE_ENUM BufferMode {
            get {
                return this.dataStruct.BufferMode;
            }
            set {
                this.dataStruct.BufferMode = value;
            }
        }
        public byte Execute {
            get {
                return this.dataStruct.Execute;
            }
            set {
                this.dataStruct.Execute = value;
            }
        }
        public byte Mode {
            get {
                return this.dataStruct.Mode;
            }
            set {
                this.dataStruct.Mode = value;
            }
        }

        public GroupSetPositionArgsIN() {
            this.dataStruct = new GroupSetPositionArgs();
            // The array starts as zeros, so any position left unset is sent as zero.
            this.dataStruct.Position = new double[NUM_COORDS];
        }

        public override byte[] DataOut() {
            UInt16 tmpcmd = this.swap(CommandID);
            Int16 tmplen = this.swap((Int16)(Length - MMC_HEADER_LEN));
            UInt16 tmpind = this.swap(AxisReference);
            int tmpfield1 = this.swap((int)CoordSystem);
            int tmpfield2 = this.swap((int)BufferMode);
            byte[] retData = new Byte[Length];

            BitConverter.GetBytes(tmpcmd).CopyTo(retData, 0);
            BitConverter.GetBytes(tmplen).CopyTo(retData, 4);
            BitConverter.GetBytes(tmpind).CopyTo(retData, 6);
            // Coordinate i goes to byte 8 + 8·i. With 16 coordinates the last one ends at byte
            // 135, which matches the fixed offset 136 below.
            for (int i = 0; i < NUM_COORDS; i++)
            {
                ulong tmpfield0;
                this.swap(this.Position[i], out tmpfield0);
                BitConverter.GetBytes(tmpfield0).CopyTo(retData, 8 + i * sizeof(double));
            }
            // Coordinate system and buffer mode are cast to int and take four bytes each.
            BitConverter.GetBytes(tmpfield1).CopyTo(retData, 136);
            BitConverter.GetBytes(tmpfield2).CopyTo(retData, 140);
            retData[144] = Execute;
            // Bytes from 146 to the end are the padding counted in Length and stay zero.
            retData[145] = Mode;
            return retData;
        }
    }
}

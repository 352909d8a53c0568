/*
 * Builds the request that reads a group's target position in a chosen coordinate system. The
 * payload size is computed once from the marshalled struct and cached in a static field. DataOut
 * reads LengthWithoutHeader first, which fills that cache. Only then does it use Length, which
 * adds the header to the cached value.
 */
using System;
using System.Runtime.InteropServices;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.CommandsContainer;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Read target position of the group.
    /// </summary>
    internal class GroupReadTargetPositionArgsIN : SwapInParam
    {
        private struct GroupReadTargetPositionArgs
        {
            public MC_COORD_SYSTEM_ENUM CoordSystem;
            public byte Enable;
        }

        private GroupReadTargetPositionArgs dataStruct;

        /// <summary>
        /// This static is shared across instances. Zero means the payload size has not been
        /// computed yet.
        /// </summary>
        private static short lenghtWithoutHeader = 0;

        public override UInt16 CommandID { get => (UInt16)MmcCategoryCommand.E_MCG_READ_TARGET_POSITION; }
        public short LengthWithoutHeader {
            get {
                if (GroupReadTargetPositionArgsIN.lenghtWithoutHeader == 0)
                {
                    GroupReadTargetPositionArgsIN.lenghtWithoutHeader = (short)Marshal.SizeOf(this.dataStruct);
                }
                return GroupReadTargetPositionArgsIN.lenghtWithoutHeader;
            }
        }
        /// <summary>
        /// This reads the static field directly, not LengthWithoutHeader. It therefore counts the
        /// payload only after LengthWithoutHeader has been read at least once.
        /// </summary>
        public Int16 Length { get => (Int16)(GroupReadTargetPositionArgsIN.lenghtWithoutHeader + MMC_HEADER_LEN); }

        public MC_COORD_SYSTEM_ENUM CoordSystem {
            get {
                return this.dataStruct.CoordSystem;
            }
            set {
                this.dataStruct.CoordSystem = value;
            }
        }
        public byte Enable {
            get {
                return this.dataStruct.Enable;
            }
            set {
                this.dataStruct.Enable = value;
            }
        }

        public GroupReadTargetPositionArgsIN() {
            this.dataStruct = new GroupReadTargetPositionArgs();
        }

        public override byte[] DataOut() {

            UInt16 tmpcmd = this.swap(CommandID);
            // This call must stay before the Length use below, because it fills the cached size
            // that Length depends on.
            Int16 tmplen = this.swap(this.LengthWithoutHeader);
            UInt16 tmpind = this.swap(AxisReference);
            int tmpfield0 = this.swap((int)CoordSystem);
            Byte[] retData = new Byte[Length];

            BitConverter.GetBytes(tmpcmd).CopyTo(retData, 0);
            BitConverter.GetBytes(tmplen).CopyTo(retData, 4);
            BitConverter.GetBytes(tmpind).CopyTo(retData, 6);
            BitConverter.GetBytes(tmpfield0).CopyTo(retData, 8);
            
            // CoordSystem, cast to int, fills bytes 8-11 and Enable is byte 12. The rest of the
            // array stays zero.
            retData[12] = Enable;
            return retData;
        }
    }
}

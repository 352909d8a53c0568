/*
 * Builds the request packet that asks for a group's actual velocity in a chosen coordinate system.
 * The caller sets CoordSystem and Enable, which are stored in dataStruct. DataOut then lays out
 * the header (command ID, payload length, AxisReference) followed by those fields, and each
 * multibyte value goes through swap before BitConverter copies it.
 */
using System;
using System.Runtime.InteropServices;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.CommandsContainer;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Read actual velocity of the group.
    /// </summary>
    internal class GroupReadActualVelocityArgsIN : SwapInParam
    {
        /// <summary>
        /// This struct mirrors the payload. Its marshalled size drives Length, so adding a field
        /// here grows the packet even if DataOut does not write that field.
        /// </summary>
        private struct GroupReadActualVelocityArgs
        {
            public MC_COORD_SYSTEM_ENUM CoordSystem;
            public byte Enable;
        }

        private GroupReadActualVelocityArgs dataStruct;

        public override ushort CommandID { get => (ushort)MmcCategoryCommand.E_MCG_READ_ACTUAL_VELOCITY; }

        /// <summary>
        /// The total packet size is the marshalled payload plus the header. DataOut subtracts the
        /// header again for the length field.
        /// </summary>
        public short Length { get => (short)(Marshal.SizeOf(dataStruct) + MMC_HEADER_LEN); }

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

        public GroupReadActualVelocityArgsIN() {
            this.dataStruct = new GroupReadActualVelocityArgs();
        }
        
        public override byte[] DataOut()
        {
            ushort tmpcmd = this.swap(CommandID);
            short tmplen = this.swap((short)(Length - MMC_HEADER_LEN));
            ushort tmpind = this.swap(AxisReference);
            int tmpfield0 = this.swap((int)CoordSystem);
            // Bytes 2-3 are never written and stay zero. The payload length goes at bytes 4-5 and
            // AxisReference at bytes 6-7.
            byte[] retData = new byte[Length];
            
            BitConverter.GetBytes(tmpcmd).CopyTo(retData, 0);
            BitConverter.GetBytes(tmplen).CopyTo(retData, 4);
            BitConverter.GetBytes(tmpind).CopyTo(retData, 6);
            
            // CoordSystem is cast to int, so it fills bytes 8-11 and Enable lands at byte 12. Any
            // bytes after that, up to Length, stay zero.
            BitConverter.GetBytes(tmpfield0).CopyTo(retData, 8);
            retData[12] = Enable;
            return retData;
        }
    }
}

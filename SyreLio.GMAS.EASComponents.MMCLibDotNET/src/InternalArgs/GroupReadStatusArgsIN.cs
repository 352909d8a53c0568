/*
 * Builds the request that reads a group's status. It carries the 32-bit Hndlr value and an Enable
 * byte after the header. Length comes from the marshalled struct, and DataOut writes the fields at
 * fixed offsets.
 */
using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.CommandsContainer;
using System.Runtime.InteropServices;

 namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
 {
    internal class GroupReadStatusArgsIN : SwapInParam
    {
        /// <summary>
        /// The struct is 4 + 1 bytes padded to 8. The payload length written is therefore 8, though
        /// only five bytes carry data.
        /// </summary>
        private struct GroupReadStatusArgs
        {
            public UInt32 Hndlr;
            public Byte Enable;
        }

        private GroupReadStatusArgs dataStruct;

        public override UInt16 CommandID { get => (UInt16)MmcCategoryCommand.E_MCG_READ_STATUS; }
        public Int16 Length { get => (Int16)(Marshal.SizeOf(this.dataStruct) + MMC_HEADER_LEN); }

        public UInt32 Hndlr {
            get {
                return this.dataStruct.Hndlr;
            }
            set {
                this.dataStruct.Hndlr = value;
            }
        }
        public Byte Enable {
            get {
                return this.dataStruct.Enable;
            }
            set {
                this.dataStruct.Enable = value;
            }
        }

        public GroupReadStatusArgsIN() {
            this.dataStruct = new GroupReadStatusArgs();
        }

        public override Byte[] DataOut() {
            UInt16 tmpcmd = this.swap(CommandID);
            Int16 tmplen = this.swap((Int16)(Length - MMC_HEADER_LEN));
            UInt16 tmpind = this.swap(AxisReference);
            UInt32 tmpfield0 = this.swap(Hndlr);

            Byte[] retData = new Byte[Length];
            
            BitConverter.GetBytes(tmpcmd).CopyTo(retData, 0);
            BitConverter.GetBytes(tmplen).CopyTo(retData, 4);
            BitConverter.GetBytes(tmpind).CopyTo(retData, 6);
            // Hndlr goes through swap and fills bytes 8-11. Enable is byte 12, and bytes 13-15
            // stay zero.
            BitConverter.GetBytes(tmpfield0).CopyTo(retData, 8);
            
            retData[12] = this.Enable;
            return retData;
        }
    }
 }

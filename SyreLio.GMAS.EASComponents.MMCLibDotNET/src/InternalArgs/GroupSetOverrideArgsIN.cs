/*
 * Builds the request that sets a group's velocity, acceleration and jerk override factors. The
 * setters store values into dataStruct, whose marshalled size fixes Length. DataOut converts each
 * float through the swap overload that yields a UInt32, then writes the header and fields at fixed
 * offsets.
 */
using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.CommandsContainer;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    public class GroupSetOverrideArgsIN : SwapInParam
    {
        /// <summary>
        /// The fields add up to 3 × 4 + 2 + 1 = 15 bytes. The floats' 4-byte alignment pads this to
        /// 16, so the written payload length is 16.
        /// </summary>
        private struct GroupSetOverrideArgs
        {
            public float VelFactor;
            public float AccFactor;
            public float JerkFactor;
            public UInt16 UpdateVelFactorIdx;
            public byte Enable;
        }

        private GroupSetOverrideArgs dataStruct;

        public override UInt16 CommandID { get => (UInt16)MmcCategoryCommand.E_MCG_MOVE_SET_OVERRIDE; }
        public Int16 Length { get => (Int16)(Marshal.SizeOf(this.dataStruct) + MMC_HEADER_LEN); }

        public float VelFactor {
            get {
                return this.dataStruct.VelFactor;
            }
            set {
                this.dataStruct.VelFactor = value;
            }
        }

        public float AccFactor {
            get {
                return this.dataStruct.AccFactor;
            }
            set {
                this.dataStruct.AccFactor = value;
            }
        }

        public float JerkFactor {
            get {
                return this.dataStruct.JerkFactor;
            }
            set {
                this.dataStruct.JerkFactor = value;
            }
        }

        public UInt16 UpdateVelFactorIdx {
            get {
                return this.dataStruct.UpdateVelFactorIdx;
            }
            set {
                this.dataStruct.UpdateVelFactorIdx = value;
            }
        }
        
        public byte Enable
        {
            get
            {
                return this.dataStruct.Enable;
            }
            set
            {
                this.dataStruct.Enable = value;
            }
        }

        public GroupSetOverrideArgsIN() {
            this.dataStruct = new GroupSetOverrideArgs();
        }

        public override Byte[] DataOut() {
            UInt16 tmpcmd = this.swap(CommandID);
            Int16 tmplen = this.swap((Int16)(Length - MMC_HEADER_LEN));
            UInt16 tmpind = this.swap(AxisReference);
            UInt32 tmpfield0;
            // The float is passed to swap, which returns a UInt32 that BitConverter copies as four
            // bytes.
            swap(VelFactor, out tmpfield0);
            UInt32 tmpfield1;
            swap(AccFactor, out tmpfield1);
            UInt32 tmpfield2;
            swap(JerkFactor, out tmpfield2);
            UInt16 tmpfield3 = this.swap(UpdateVelFactorIdx);
            Byte[] retData = new Byte[Length];

            BitConverter.GetBytes(tmpcmd).CopyTo(retData, 0);
            BitConverter.GetBytes(tmplen).CopyTo(retData, 4);
            BitConverter.GetBytes(tmpind).CopyTo(retData, 6);
            // The three factors fill bytes 8-11, 12-15 and 16-19, in declaration order.
            BitConverter.GetBytes(tmpfield0).CopyTo(retData, 8);
            BitConverter.GetBytes(tmpfield1).CopyTo(retData, 12);
            BitConverter.GetBytes(tmpfield2).CopyTo(retData, 16);
            // UpdateVelFactorIdx takes 16 bits at bytes 20-21 and Enable is byte 22. Byte 23 is
            // padding and stays zero.
            BitConverter.GetBytes(tmpfield3).CopyTo(retData, 20);

            retData[22] = Enable;
            return retData;
        }
    }
 }

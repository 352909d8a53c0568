/*
 * Builds the request that stops a group with a given deceleration and jerk, plus a buffer mode and
 * an Execute byte. Length comes from the marshalled struct. DataOut converts the two floats
 * through swap into UInt32 values and writes them, with the enum and the flag, at fixed offsets.
 * ToLog extends the base log text with the parameter values.
 */
using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.CommandsContainer;
using System.Runtime.InteropServices;

 namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
 {
    internal class GroupStopArgsIN : SwapInParam
    {
        /// <summary>
        /// With a 4-byte enum this is 4 + 4 + 4 + 1 = 13 bytes, padded to 16.
        /// </summary>
        private struct GroupStopArgs
        {
            public float Deceleration;
            public float Jerk;
            public MC_BUFFERED_MODE_ENUM BufferMode;
            public Byte Execute;
        }

        private GroupStopArgs dataStruct;

        public override UInt16 CommandID { get => (UInt16)MmcCategoryCommand.E_MCG_STOP; }
        public Int16 Length { get => (Int16)(Marshal.SizeOf(this.dataStruct) + MMC_HEADER_LEN); }

        public float Deceleration {
            get {
                return this.dataStruct.Deceleration;
            }
            set {
                this.dataStruct.Deceleration = value;
            }
        }
        public float Jerk {
            get {
                return this.dataStruct.Jerk;
            }
            set {
                this.dataStruct.Jerk = value;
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
        public Byte Execute {
            get {
                return this.dataStruct.Execute;
            }
            set {
                this.dataStruct.Execute = value;
            }
        }

        public GroupStopArgsIN() {
            this.dataStruct = new GroupStopArgs();
        }

        public override Byte[] DataOut() 
        {
            UInt16 tmpcmd = this.swap(CommandID);
            Int16 tmplen = this.swap((Int16)(Length - MMC_HEADER_LEN));
            UInt16 tmpind = this.swap(AxisReference);
            UInt32 tmpfield0;
            UInt32 tmpfield1;
            // Each float comes back from swap as a UInt32 and is copied as four bytes, at byte 8
            // and byte 12.
            swap(Deceleration, out tmpfield0);
            swap(Jerk, out tmpfield1);

            // BufferMode is cast to int and fills bytes 16-19.
            int tmpfield2 = this.swap((int)BufferMode);

            Byte[] retData = new Byte[Length];
            
            BitConverter.GetBytes(tmpcmd).CopyTo(retData, 0);
            BitConverter.GetBytes(tmplen).CopyTo(retData, 4);
            BitConverter.GetBytes(tmpind).CopyTo(retData, 6);
            BitConverter.GetBytes(tmpfield0).CopyTo(retData, 8);
            BitConverter.GetBytes(tmpfield1).CopyTo(retData, 12);
            BitConverter.GetBytes(tmpfield2).CopyTo(retData, 16);
            
            // Execute is byte 20. The remaining bytes up to Length are zero.
            retData[20] = Execute;
            return retData;
        }
        
        /// <summary>
        /// Each parameter is appended as a name=value; pair after the base text. The labels are
        /// fixed strings that are written independently of the property names.
        /// </summary>
        public override string ToLog()
        {
            var baseStr = base.ToLog();
            baseStr += " Parameters:";
            baseStr += $" Deseleration={this.Deceleration};";
            baseStr += $" Jerk={this.Jerk};";
            baseStr += $" BufferMode={this.BufferMode};";
            baseStr += $" Execute={this.Execute};";
            return baseStr;
        }
    }
 }

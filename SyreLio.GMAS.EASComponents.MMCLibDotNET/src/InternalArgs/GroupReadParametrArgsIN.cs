/*
 * Builds the request that reads a numeric parameter of a group. The layout matches the
 * boolean-parameter request and only the command ID differs. ParameterNumber, ParameterArrIndex
 * and Enable follow the header, and Length comes from the marshalled struct.
 */
using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.CommandsContainer;
using System.Runtime.InteropServices;

 namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
 {
    internal class GroupReadParametrArgsIN : SwapInParam
    {
        /// <summary>
        /// The struct marshals to 12 bytes (4 + 4 + 1 + 3 padding). This is the payload length
        /// written at bytes 4-5.
        /// </summary>
        private struct GroupReadParametrArgs
        {
            public UInt32 ParameterNumber;
            public Int32 ParameterArrIndex;
            public Byte Enable;
        }

        private GroupReadParametrArgs dataStruct;

        public override UInt16 CommandID { get => (UInt16)MmcCategoryCommand.E_MCG_READ_PARAMETER; }
        public Int16 Length { get => (Int16)(Marshal.SizeOf(this.dataStruct) + MMC_HEADER_LEN); }

        public UInt32 ParameterNumber {
            get {
                return this.dataStruct.ParameterNumber;
            }
            set {
                this.dataStruct.ParameterNumber = value;
            }
        }
        public Int32 ParameterArrIndex {
            get {
                return this.dataStruct.ParameterArrIndex;
            }
            set {
                this.dataStruct.ParameterArrIndex = value;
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

        public GroupReadParametrArgsIN() {
            this.dataStruct = new GroupReadParametrArgs();
        }

        public override Byte[] DataOut() {
            UInt16 tmpcmd = this.swap(CommandID);
            // Length minus the header gives the payload size. Bytes 2-3 are left zero.
            Int16 tmplen = this.swap((Int16)(Length - MMC_HEADER_LEN));
            UInt16 tmpind = this.swap(AxisReference);
            UInt32 tmpfield0 = this.swap(ParameterNumber);
            Int32 tmpfield1 = this.swap(ParameterArrIndex);

            Byte[] retData = new Byte[Length];
            
            BitConverter.GetBytes(tmpcmd).CopyTo(retData, 0);
            BitConverter.GetBytes(tmplen).CopyTo(retData, 4);
            BitConverter.GetBytes(tmpind).CopyTo(retData, 6);
            BitConverter.GetBytes(tmpfield0).CopyTo(retData, 8);
            BitConverter.GetBytes(tmpfield1).CopyTo(retData, 12);
            
            // Enable goes at byte 16, after the two 32-bit fields at bytes 8 and 12. Bytes 17-19
            // stay zero.
            retData[16] = this.Enable;
            return retData;
        }
    }
 }

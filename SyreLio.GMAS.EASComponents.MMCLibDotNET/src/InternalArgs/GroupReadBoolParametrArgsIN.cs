/*
 * Builds the request that reads one boolean parameter of a group, chosen by ParameterNumber and an
 * array index. The setters only store values into dataStruct. DataOut then writes the header,
 * followed by the two 32-bit values and the Enable byte.
 */
using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.CommandsContainer;
using System.Runtime.InteropServices;

 namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
 {
    internal class GroupReadBoolParametrArgsIN : SwapInParam
    {
        /// <summary>
        /// The struct marshals to 12 bytes: 4 + 4 + 1, padded to a multiple of 4. That 12 is the
        /// payload length that Length and DataOut report.
        /// </summary>
        private struct GroupReadBoolParametrArgs
        {
            public UInt32 ParameterNumber;
            public Int32 ParameterArrIndex;
            public Byte Enable;
        }

        private GroupReadBoolParametrArgs dataStruct;

        public override UInt16 CommandID { get => (UInt16)MmcCategoryCommand.E_MCG_READ_BOOL_PARAMETER; }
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

        public GroupReadBoolParametrArgsIN() {
            this.dataStruct = new GroupReadBoolParametrArgs();
        }

        public override Byte[] DataOut() {
            UInt16 tmpcmd = this.swap(CommandID);
            Int16 tmplen = this.swap((Int16)(Length - MMC_HEADER_LEN));
            UInt16 tmpind = this.swap(AxisReference);
            // Both numbers go through swap before BitConverter lays them out at bytes 8-11 and
            // 12-15.
            UInt32 tmpfield0 = this.swap(ParameterNumber);
            Int32 tmpfield1 = this.swap(ParameterArrIndex);

            Byte[] retData = new Byte[Length];
            
            BitConverter.GetBytes(tmpcmd).CopyTo(retData, 0);
            BitConverter.GetBytes(tmplen).CopyTo(retData, 4);
            BitConverter.GetBytes(tmpind).CopyTo(retData, 6);
            BitConverter.GetBytes(tmpfield0).CopyTo(retData, 8);
            BitConverter.GetBytes(tmpfield1).CopyTo(retData, 12);
            
            // Enable goes at byte 16. Bytes 17-19 are the struct padding and stay zero.
            retData[16] = this.Enable;
            return retData;
        }
    }
 }

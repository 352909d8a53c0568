/*
 * Builds a fixed nine-byte request that carries only an Enable flag after the header, with no
 * payload struct or Marshal sizing.
 */
using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.CommandsContainer;

 namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
 {
    internal class GroupReadErrorArgsIN : SwapInParam
    {
        public Byte Enable;
        /// <summary>
        /// The command ID is a fixed number here, not a MmcCategoryCommand member.
        /// </summary>
        public override UInt16 CommandID { get => (UInt16)8275; }
        public Int16 Length { get => (Int16)(9); }

        public GroupReadErrorArgsIN() {
           
        }

        public override Byte[] DataOut() {
            UInt16 tmpcmd = this.swap(CommandID);
            Int16 tmplen = this.swap((Int16)(Length - MMC_HEADER_LEN));
            UInt16 tmpind = this.swap(AxisReference);
            Byte[] retData = new Byte[Length];
            
            BitConverter.GetBytes(tmpcmd).CopyTo(retData, 0);
            BitConverter.GetBytes(tmplen).CopyTo(retData, 4);
            BitConverter.GetBytes(tmpind).CopyTo(retData, 6);

            // Index 8 is the last byte of the nine-byte packet. Header bytes 2-3 stay zero.
            retData[8] = this.Enable;
            return retData;
        }

    }
 }

/*
 * Builds a fixed nine-byte request that resets a group: the header followed by one Execute byte,
 * with no payload struct.
 */
using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.CommandsContainer;

 namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
 {
    /// <summary>
    /// Reset group function.
    /// </summary>
    internal class GroupResetArgsIN : SwapInParam
    {
        public Byte Execute;

        public override UInt16 CommandID { get => (UInt16)MmcCategoryCommand.E_MCG_RESET; }
        /// <summary>
        /// This is the header plus the one Execute byte. The length field written at bytes 4-5 is
        /// this value minus the header.
        /// </summary>
        public Int16 Length { get => (Int16)(9); }

        public GroupResetArgsIN() {
           
        }

        public override Byte[] DataOut() {
            UInt16 tmpcmd = this.swap(CommandID);
            Int16 tmplen = this.swap((Int16)(Length - MMC_HEADER_LEN));
            UInt16 tmpind = this.swap(AxisReference);
            Byte[] retData = new Byte[Length];
            
            BitConverter.GetBytes(tmpcmd).CopyTo(retData, 0);
            BitConverter.GetBytes(tmplen).CopyTo(retData, 4);
            BitConverter.GetBytes(tmpind).CopyTo(retData, 6);

            // Execute fills the last byte. Header bytes 2-3 stay zero.
            retData[8] = this.Execute;
            return retData;
        }


    }
 }

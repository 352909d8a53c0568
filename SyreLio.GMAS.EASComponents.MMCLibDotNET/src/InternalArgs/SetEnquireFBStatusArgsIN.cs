/*
 * Serialises the enquire-FB-status command as a 9-byte frame whose only payload is the
 * EnquireFBStatus byte at offset 8. The header carries the command id at offset 0 and a payload
 * length of 1 at offset 4; no axis reference is written.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs {
    /// <summary>
    /// The MMC Set Enquire FB Status command definition
    /// </summary>
    internal class SetEnquireFBStatusArgsIN : SwapInParam {
        public override ushort CommandID { get { return (UInt16)BasicCommandsID.MMC_SET_ENQUIRE_FB_STATUS; } }
        public Int16 Length { get { return 9; } }
        /// <summary>
        /// Backing byte for EnquireFBStatus. Set it before DataOut, which copies it to offset 8.
        /// </summary>
        private byte ucStatus;
        public byte EnquireFBStatus {
            get { return ucStatus; }
            set { ucStatus = value; }
        }

        public override byte[] DataOut() {
            var command_id = swap(this.CommandID);
            Int16 length = swap((Int16)(Length - 8));
            byte[] data = new byte[this.Length];
            BitConverter.GetBytes(command_id).CopyTo(data, 0);
            BitConverter.GetBytes(length).CopyTo(data, 4);
            int index = 8;
            data[index] = ucStatus;
            return data;
        }

        public SetEnquireFBStatusArgsIN() {
        }
    }
}

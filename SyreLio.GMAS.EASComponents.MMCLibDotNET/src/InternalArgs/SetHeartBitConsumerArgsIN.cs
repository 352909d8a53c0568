/*
 * Serialises the heartbeat-consumer command as a 12-byte frame. The command id goes at offset 0,
 * payload length 4 at offset 4 and HeartbeatTimeFactor, passed through swap, at offsets 8–11; no
 * axis reference is written.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs {
    /// <summary>
    /// The MMC Set Heartbeat Consumer command definition
    /// </summary>
    public class SetHeartBitConsumerArgsIN : SwapInParam {

        public override ushort CommandID { get { return (UInt16)BasicCommandsID.MMC_SETHEARTBITCONSUMER; } }
        public Int16 Length { get { return 12; } }
        /// <summary>
        /// Public field read only in DataOut, so set it before serialising.
        /// </summary>
        public uint HeartbeatTimeFactor;
        
        public override byte[] DataOut() {
            var commandId = swap(this.CommandID);
            Int16 i = swap((Int16)(Length - 8));
            UInt32 value = swap(HeartbeatTimeFactor);

            byte[] data = new byte[this.Length];
            BitConverter.GetBytes(commandId).CopyTo(data, 0);
            BitConverter.GetBytes(i).CopyTo(data, 4);
            BitConverter.GetBytes(value).CopyTo(data, 8);
            return data;
        }

        public SetHeartBitConsumerArgsIN() {
        }
    }
}

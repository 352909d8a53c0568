/*
 * Serialises the axis-level set-defaults command as a 9-byte frame. The command id goes at offset
 * 0, payload length 1 at offset 4, axis reference at offset 6 and the dummy byte at offset 8;
 * offsets 2–3 are left zero.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs {
    /// <summary>
    /// The MMC Set Default Parameters (axis) command definition
    /// </summary>
    internal class SetDefaultParamAxisArgsIN : SwapInParam {
        public override ushort CommandID { get { return (UInt16)BasicCommandsID.MMC_SET_DEFAULTS_PARAMETER_AXIS; } }
        public Int16 Length { get { return 9; } }
        /// <summary>
        /// Supplies the single payload byte at offset 8, the only byte after the header.
        /// </summary>
        byte dummy;

        public override byte[] DataOut() {
            var command_id = swap(this.CommandID);
            Int16 length = swap((Int16)(Length - 8));
            UInt16 axisref = swap(AxisReference);

            byte[] cmd = new byte[this.Length];
            BitConverter.GetBytes(command_id).CopyTo(cmd, 0);
            BitConverter.GetBytes(length).CopyTo(cmd, 4);
            BitConverter.GetBytes(axisref).CopyTo(cmd, 6);

            int index = 8;
            cmd[index] = dummy;
            return cmd;
        }

        public SetDefaultParamAxisArgsIN() {
        }
    }
}

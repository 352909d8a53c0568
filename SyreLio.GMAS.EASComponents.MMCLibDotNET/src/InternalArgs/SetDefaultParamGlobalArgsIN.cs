/*
 * Serialises the global set-defaults command as a 9-byte frame: command id at offset 0, payload
 * length 1 at offset 4 and the dummy byte at offset 8. No axis reference is written, so offsets
 * 2–3 and 6–7 stay zero, unlike the axis variant.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs {
    /// <summary>
    /// The MMC Set Default Parameters (global) command definition
    /// </summary>
    internal class SetDefaultParamGlobalArgsIN : SwapInParam {

        public override ushort CommandID { get { return (UInt16)BasicCommandsID.MMC_SET_DEFAULTS_PARAMETER_GLOBAL; } }
        public Int16 Length { get { return 9; } }
       byte dummy;

        public override byte[] DataOut() {
            var commandId = swap(this.CommandID);
            Int16 i = swap((Int16)(Length - 8));

            byte[] data = new byte[this.Length];
            BitConverter.GetBytes(commandId).CopyTo(data, 0);
            BitConverter.GetBytes(i).CopyTo(data, 4);

            int index = 8;
            data[index] = dummy;
            return data;
        }

        public SetDefaultParamGlobalArgsIN() {
        }
    }
}

/*
 * Serializes command 4156 as an 88-byte message whose payload is a fixed 80-byte axis-name buffer
 * filled by Init.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    public class GetAxisByNameIN : SwapInParam
    {
        private byte[] axName = new byte[80];
        public override ushort CommandID => 4156;

        public short Length => (short)(axName.Length + 8);

        public void Init(byte[] arr)
        {
            // Clearing first zero-pads a name shorter than 80 bytes and removes any earlier name;
            // an array longer than 80 makes CopyTo throw.
            Array.Clear(axName, 0, axName.Length);
            arr.CopyTo(axName, 0);
        }

        public override byte[] DataOut()
        {
            ushort CmdID = swap(CommandID);
            

            short len = swap((short)(Length - 8));

            byte[] payload = new byte[Length];

            System.BitConverter.GetBytes(CmdID).CopyTo(payload, 0);
            System.BitConverter.GetBytes(len).CopyTo(payload, 4);

            this.axName.CopyTo(payload, 8);

            return (payload);
        }
    }
}

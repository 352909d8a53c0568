/*
 * Builds the 16-byte request with command code 4314 that names a memory handle and an execute
 * flag. DataOut writes the 8-byte header with payload length 8 and the axis reference, then the
 * swapped handle at bytes 8-11 and the flag at byte 12.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    // -----------------------------------------------------------------------
    // CLASS: UnloadTableArgsIN
    // -----------------------------------------------------------------------
    internal class UnloadTableArgsIN : SwapInParam
    {
        uint hMemHandle;
        byte ucExecute;

        public override ushort CommandID { get { return 4314; } }
        /// <summary>
        /// The header payload length is derived from this as 16 - 8 = 8.
        /// </summary>
        public short Length { get { return 16; } }
        public uint MemHandle { get { return this.hMemHandle; } set { this.hMemHandle = value; } }
        public byte Exec { get { return ucExecute; } set { this.ucExecute = value; } }

        public override byte[] DataOut()
        {
            int offset = 8;
            ushort commandID = swap(CommandID);
            short length = swap((short)(Length - 8));
            ushort axisreference = swap(this.AxisReference);
            uint memhandle = swap(this.MemHandle);

            byte[] data = new byte[this.Length];
            BitConverter.GetBytes(commandID).CopyTo(data, 0);
            BitConverter.GetBytes(length).CopyTo(data, 4);
            BitConverter.GetBytes(axisreference).CopyTo(data, 6);    //8
            BitConverter.GetBytes(memhandle).CopyTo(data, offset);   //8 + 4 = 12
            offset += 4;

            // The flag is stored unswapped at offset 12; bytes 13-15 stay zero from the array
            // allocation.
            data[offset] = Exec;

            return data;
        }
    }
}

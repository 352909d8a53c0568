/*
 * Marks a received packet that carried an extended payload; it can only be read, since ToBinary
 * always throws.
 */
using System;

namespace BeldaRix.Communication
{
    public class ExtendedAuxPacket : DorrovanAuxPacket
    {
        public ExtendedAuxPacket(byte source, byte destination, byte command, byte[] data) : base(source, destination, command, data)
        {
        }

        public override byte[] ToBinary()
        {
            throw new Exception("No support for creating ext aux packets feature");
        }
    }
}

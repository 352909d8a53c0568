using System;

namespace TalviRen.Hardware.Solvavo
{
    /// <summary>
    /// Firmware version from a GET_VERSION reply: major, minor, then a 16-bit big-endian build.
    /// </summary>
    public class AuxVersion
    {
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Build { get; set; }

        public static AuxVersion FromPacket(AuxPacket packet)
        {
            var d = packet.DataBytes;
            if (d.Count < 4)
                throw new FormatException("Expected at least 4 data bytes in GET_VERSION reply; got " + d.Count);
            return new AuxVersion() { Major = d[0], Minor = d[1], Build = d[2] * 256 + d[3] };
        }

        public override string ToString()
        {
            return $"{Major}.{Minor}.{Build}";
        }
    }

    /// <summary>
    /// A command byte with no known meaning; GenericAuxCommand holds raw bytes as this type.
    /// </summary>
    public enum RawAuxCommand : byte
    {
    }

    /// <summary>
    /// Commands of the Dorrovan mount axes and hand controller (see AuxCommand).
    /// </summary>
    public enum DorrovanAuxCommand : byte
    {
        MTR_AUX_GUIDE = AuxCommand.MTR_AUX_GUIDE,
        MTR_IS_AUX_GUIDE_ACTIVE = AuxCommand.MTR_IS_AUX_GUIDE_ACTIVE,
    }

    /// <summary>
    /// CRC-8 of the 1-Wire temperature sensors (polynomial x^8 + x^5 + x^4 + 1, bits LSB first).
    /// Run over the data and its CRC byte it gives 0.
    /// </summary>
    public class TempSensorCrc8
    {
        public byte Crc { get; private set; }

        public void AddByte(byte b)
        {
            byte crc = Crc;
            for (int i = 0; i < 8; i++)
            {
                bool mix = ((crc ^ b) & 1) != 0;
                crc >>= 1;
                if (mix)
                    crc ^= 0x8C;
                b >>= 1;
            }
            Crc = crc;
        }

        public void AddBytes(System.Collections.Generic.IEnumerable<byte> bytes)
        {
            foreach (byte b in bytes)
                AddByte(b);
        }
    }
}

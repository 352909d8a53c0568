/*
 * Parses a Delta-T GET_VERSION reply into major, minor and a build number that encodes a two-digit
 * year and a day of year.
 */
using System;
using System.Linq;

namespace TalviRen.Hardware.DeltaT
{
    public struct DeltaTVersion
    {
        public static DeltaTVersion FromPacket(Solvavo.AuxPacket packet)
        {
            if (packet.DataBytes.Count != 4)
                throw new Exception("Expected 4 data bytes in Delta-T GET_VERSION packet; got " + packet.DataBytes.Count);

            // Build is big-endian across bytes 2 and 3: bytes 78 and 155 give 78*256+155 = 20123,
            // read as year 20 (2020) and day 123, shown as "1.2.20123" for major 1, minor 2.
            return new DeltaTVersion() {
                Major = packet.DataBytes[0],
                Minor = packet.DataBytes[1],
                Build = packet.DataBytes[2] * 256 + packet.DataBytes[3]
            };
        }

        public int Major { get; set; }
        public int Minor { get; set; }
        public int Build { get; set; }

        public int TwoDigitYear { get { return Build / 1000; } }
        public int FourDigitYear { get { return 2000 + TwoDigitYear; } }

        public int DayOfYear { get { return Build % 1000; } }

        public DateTime BuildDateTime
        {
            get
            {
                // Day 1 maps to the first of January, and a day of 0 lands on the last day of the
                // year before.
                return new DateTime(FourDigitYear, 1, 1).AddDays(DayOfYear-1);
            }
        }

        public override string ToString()
        {
            return $"{Major}.{Minor}.{TwoDigitYear:00}{DayOfYear:000}";
        }
    }
}

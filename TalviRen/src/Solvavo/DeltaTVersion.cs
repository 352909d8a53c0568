using System;

namespace TalviRen.Solvavo
{
    /// <summary>
    /// A return value from the GET_VERSION command; contains
    /// a Delta-T version number and build date.
    /// Major/minor/build numbers are more strict than OmniTitan;
    /// they are integral values.
    /// </summary>
    public struct DeltaTVersion
    {
        /// <summary>
        /// Repeats the 4-byte check so the struct can be built from a packet not checked by DeltaT.
        /// </summary>
        public static DeltaTVersion FromPacket(SolvavoPacket packet) {
            if (packet.DataBytes.Count != 4) {
                throw new Exception("Expected 4 data bytes in Delta-T GET_VERSION packet; got " + packet.DataBytes.Count);
            }
            // Build is big-endian: bytes 0x33 0x9C give 0x33 * 256 + 0x9C = 13212.
            return new DeltaTVersion {
                Major = packet.DataBytes[0],
                Minor = packet.DataBytes[1],
                Build = packet.DataBytes[2] * 256 + packet.DataBytes[3]
            };
        }
        /// <summary>
        /// Primary and Secondary digits, as well as the year of the build date.
        /// </summary>
        public int Major { get; set; }
        /// <summary>
        /// Minor digit of the version number.
        /// </summary>
        public int Minor { get; set; }
        /// <summary>
        /// Build date, as days since Jan 1 + 1000 * (last 2 digits of year).
        /// 
        /// For example, Sep 1, 2013 is represented as
        /// 13244 = 13 * 1000 + 244
        /// </summary>
        public int Build { get; set; }

        /// <summary>
        /// With Build 13244: TwoDigitYear is 13, FourDigitYear is 2013, DayOfYear is 244.
        /// </summary>
        public int TwoDigitYear { get { return Build / 1000; } }
        public int FourDigitYear { get { return 2000 + TwoDigitYear; } }
        public int DayOfYear { get { return Build % 1000; } }

        public DateTime BuildDateTime {
            get {
                // Day 1 maps to Jan 1, so 244 in 2013 is Sep 1. A DayOfYear of 0 gives Dec 31 of
                // the year before.
                return new DateTime(FourDigitYear, 1, 1).AddDays(DayOfYear - 1);
            }
        }

        public override string ToString() {
            // Build is shown zero-padded: Major 1, Minor 2, Build 13005 becomes "1.2.13005"; Build
            // 5 becomes "1.2.00005".
            return "{0}.{1}.{2:00}{3:000}".Fmt(Major, Minor, TwoDigitYear, DayOfYear);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using TalviRen.Astro;

namespace TalviRen.Catalogs
{
    /// <summary>
    /// The Yale Bright Star Catalogue in its binary distribution format (BSC5, little-endian): a
    /// 28-byte header (STAR0, STAR1, STARN, STNUM, MPROP, NMAG, NBENT), then NBENT bytes per star:
    /// catalogue number (float32, if STNUM is not 0), RA and Dec (float64 radians, J2000 when STARN or
    /// NMAG is negative), spectral type (2 chars), V magnitude x 100 (int16) and, if MPROP is not 0,
    /// the proper motions (float32 each).
    /// </summary>
    public static class BrightStarCatalog
    {
        /// <summary>Where Load reads from when given no path; the program sets it at start.</summary>
        public static string DefaultFilePath { get; set; }

        /// <summary>The stars of the file, named "HR n", positions at equinox 2000 (or 1950 for a B1950 file).</summary>
        public static List<Star> Load(string filePath = null)
        {
            var stars = new List<Star>();
            using (var reader = new BinaryReader(File.OpenRead(filePath ?? DefaultFilePath)))
            {
                reader.ReadInt32();
                int firstNumber = reader.ReadInt32(), count = reader.ReadInt32(), stnum = reader.ReadInt32();
                reader.ReadInt32();
                int nmag = reader.ReadInt32(), entryBytes = reader.ReadInt32();
                double equinox = count < 0 || nmag < 0 ? 2000 : 1950;
                if (entryBytes < 20 + (stnum != 0 ? 4 : 0))
                    throw new InvalidDataException("Not a BSC5 catalogue: entry size " + entryBytes);
                for (int i = 0; i < Math.Abs(count); i++)
                {
                    byte[] entry = reader.ReadBytes(entryBytes);
                    if (entry.Length < entryBytes)
                        throw new EndOfStreamException("BSC5 catalogue ends after " + i + " stars");
                    int pos = stnum != 0 ? 4 : 0;
                    int number = stnum != 0 ? (int)BitConverter.ToSingle(entry, 0) : firstNumber + i;
                    var position = new RaDec(Maths.Angle.FromRads(BitConverter.ToDouble(entry, pos)), Maths.Angle.FromRads(BitConverter.ToDouble(entry, pos + 8)), equinox);
                    stars.Add(new Star(position, BitConverter.ToInt16(entry, pos + 18) / 100.0) { Name = "HR " + number });
                }
            }
            return stars;
        }
    }
}

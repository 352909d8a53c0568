using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ValleRa;
using Xunit;

namespace Tests.ValleRa
{
    // The tests that read the catalogue share UCAC4.UCAC4Dir and MatchLib's settings, so they run one at a time.
    [CollectionDefinition("Sky", DisableParallelization = true)]
    public class SkyCollection { }

    /// <summary>A small UCAC4 catalogue made for the tests: 400 stars in a 1.6° square around RA 30°, Dec +10°.</summary>
    public static class SkyCatalog
    {
        public const double RA = 30 * Math.PI / 180, Dec = 10 * Math.PI / 180;
        public static readonly UCAC4.UC4Type[] Stars;
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "ucac4-" + Guid.NewGuid());

        static SkyCatalog()
        {
            var rnd = new Random(7);
            Stars = Enumerable.Range(0, 400).Select(i => new UCAC4.UC4Type { SeqNum = 1000 + i,
                RAmAS = (int)((29.2 + 1.6 * rnd.NextDouble()) * 3600000), DecmAS = (int)((9.2 + 1.6 * rnd.NextDouble()) * 3600000),
                Mag = (short)(9000 + rnd.Next(4500)) }).OrderBy(s => s.RAmAS).ToArray();
            foreach (string sub in new[] { "UC4", "UC4Mag14" })
            {
                Directory.CreateDirectory(Path.Combine(Dir, sub));
                var index = new int[181, 361];
                for (int zone = 0; zone < 180; zone++)
                {
                    var inZone = Stars.Where(s => (int)Math.Floor(s.DecmAS / 3600000.0 + 90) == zone).ToArray();
                    using (var w = new BinaryWriter(File.Create(Path.Combine(Dir, sub, $"Z{zone:000}.UC4"))))
                        foreach (var s in inZone) { w.Write(s.SeqNum); w.Write(s.RAmAS); w.Write(s.DecmAS); w.Write(s.Mag); w.Write(s.RAPM); w.Write(s.DecPM); w.Write(s.Flags); }
                    for (int deg = 0; deg <= 360; deg++) index[zone, deg] = inZone.Count(s => s.RAmAS < deg * 3600000L);
                }
                using (var w = new BinaryWriter(File.Create(Path.Combine(Dir, sub, "Index.UC4"))))
                    for (int deg = 0; deg <= 360; deg++) for (int zone = 0; zone <= 180; zone++) w.Write(index[zone, deg]);
            }
        }

        /// <summary>Points the library at the catalogue, triangle matching only (no ORCA files here).</summary>
        public static void Use()
        {
            MatchLib.SetCatalogLocation(Dir);
            // The reader keeps the first index it reads (a zero at [10,10] means "not read yet"): drop one that another
            // test read from another catalogue (FENREFEN's data/Kepler).
            foreach (string index in new[] { "UC4Index", "UC4Mag14Index" })
                typeof(UCAC4).GetField(index, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new int[181, 361]);
            MatchLib.EnableTriangleMatch = true;
            MatchLib.EnableLocalOrcaMatch = MatchLib.EnableAllSkyMatch = false;
        }

        public static double Arcsec(double ra1, double dec1, double ra2, double dec2) => MathLib.ArcLengthRADec(ra1, dec1, ra2, dec2) * 206264.8;
    }
}

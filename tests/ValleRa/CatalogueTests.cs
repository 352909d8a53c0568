/*
 * Checks the star and object catalogues. UCAC4 cone extraction and nearest-star search run against
 * the test catalogue. Tycho/SAO zone files are written to a temporary Kepler directory, indexed
 * and searched. The NGC position, description and name text files are built in fixed columns and
 * parsed.
 */
using System;
using System.IO;
using System.Linq;
using ValleRa;
using Xunit;

namespace Tests.ValleRa
{
    [Collection("Sky")]
    public class CatalogueTests
    {
        [Fact]
        public void Ucac4ConeAndNearestStar()
        {
            SkyCatalog.Use();
            Assert.True(UCAC4.VerifyCatalog());
            var cat = new UCAC4.UC4Type[1000];
            int n = 0;
            double r = 0.3 * Math.PI / 180;
            // The cone has a 0.3 degree radius. The count it returns must equal a brute-force
            // count of test stars whose arc length from the centre is under that radius.
            UCAC4.MakeUC4Catalog(SkyCatalog.RA, SkyCatalog.Dec, r, 99999, cat, ref n, 1000);
            int expected = SkyCatalog.Stars.Count(s => MathLib.ArcLengthRADec(SkyCatalog.RA, SkyCatalog.Dec, MathLib.MasToRad(s.RAmAS), MathLib.MasToRad(s.DecmAS)) < r);
            Assert.Equal(expected, n);

            UCAC4.UC4Type star = SkyCatalog.Stars[123];
            double dist = 0;
            // The search starts 1e-6 rad east of star 123, within a 0.001 rad radius.
            UCAC4.UC4Type found = UCAC4.FindNearestUC4(MathLib.MasToRad(star.RAmAS) + 1e-6, MathLib.MasToRad(star.DecmAS), 0.001, 2000, ref dist);
            Assert.Equal(star.SeqNum, found.SeqNum);
            // 1e-6 rad is 0.206 arcsec; times cos 10 degrees this is about 0.20 arcsec.
            Assert.InRange(dist, 0.1, 0.3);             // 1e-6 rad of RA at Dec ~10°

            // A temporary folder holds no catalogue files, so verification is expected to fail.
            MatchLib.SetCatalogLocation(Path.GetTempPath());
            Assert.False(UCAC4.VerifyCatalog());
        }

        [Fact]
        public void TychoZonesIndexedAndSearched()
        {
            string dir = Path.Combine(Path.GetTempPath(), "kep-" + Guid.NewGuid());
            KepLib.KeplerDirectory = dir;
            Directory.CreateDirectory(dir + "\\TychoSAO\\");
            var stars = new[] { Tyc(1, 45.2, 20.5, 700), Tyc(2, 45.9, 20.6, 900), Tyc(3, 44.1, 20.2, 500) };
            // Sorted by RA before writing, giving the order 3, 1, 2.
            KepLib.SortRATychoSAO(stars, 3);
            // There are 180 one-degree zones from -90; declination 20.x falls in zone 90 + 20 =
            // 110, the only file with stars.
            for (int zone = 0; zone < 180; zone++)
            {
                var z = zone == 110 ? stars : new KepLib.TychoSAOType[0];
                KepLib.WriteTycFile(KepLib.GetTycFileName(zone), ref z, z.Length);
            }
            KepLib.MakeTycIndex();

            double dist = 0;
            KepLib.TychoSAOType found = KepLib.FindNearestTyc(45.85 * Math.PI / 180, 20.6 * Math.PI / 180, 0.01, 2000, ref dist);
            // Star 2 at (45.9, 20.6) is the closest to (45.85, 20.6).
            Assert.Equal(2, found.SeqNum);
        }

        /// <summary>
        /// Degrees to milliarcseconds: x 3,600,000, truncated to int.
        /// </summary>
        static KepLib.TychoSAOType Tyc(int seq, double raDeg, double decDeg, short vmag) =>
            new KepLib.TychoSAOType { SeqNum = seq, RAmAS = (int)(raDeg * 3600000), DecmAS = (int)(decDeg * 3600000), VMag = vmag };

        [Fact]
        public void TextCataloguesGivePositionsNamesAndClusters()
        {
            CatLib.Folder = Path.Combine(Path.GetTempPath(), "cat-" + Guid.NewGuid());
            Directory.CreateDirectory(CatLib.Folder);
            File.WriteAllText(CatLib.Folder + "\\ngcpos.txt", "  7000".PadRight(21) + "20 58 47.0".PadRight(14) + "+44 20 00.0\n");   // columns 3, 22, 36
            File.WriteAllText(CatLib.Folder + "\\ngc2000.txt", " 7000 Nb".PadRight(29) + "Cyg".PadRight(11) + "   6\n");      // columns 2, 7, 30, 41
            File.WriteAllText(CatLib.Folder + "\\names.txt", "North America Nebula".PadRight(36) + " 7000\n");              // columns 1, 37, 38
            CatLib.ReadCatalogs();

            // RA 20h 58m 47s at 15 degrees per hour, compared in radians to 9 decimals.
            Assert.Equal(MathLib.DegToRad(15 * (20 + 58 / 60.0 + 47 / 3600.0)), CatLib.NGCCat[7000].RaRad2000, 9);
            Assert.Equal(MathLib.DegToRad(44 + 20 / 60.0), CatLib.NGCCat[7000].DecRad2000, 9);
            Assert.Equal("Cyg", CatLib.NGCCat[7000].Constellation);
            // Entries from names.txt are expected to be tagged with catalogue "N" for NGC.
            Assert.Contains(CatLib.Names, n => n.Name == "North America Nebula" && n.Number == "7000" && n.Catalog == "N");
        }
    }
}

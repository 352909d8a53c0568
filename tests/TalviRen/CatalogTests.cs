using System;
using System.Globalization;
using System.IO;
using TalviRen.Catalogs;
using Xunit;

namespace Tests.TalviRen
{
    public class CatalogTests
    {
        [Fact]
        public void MessierNgcCsvRowsAreReadAndABadRowIsNamed()
        {
            string path = Path.GetTempFileName();
            // The rows are a header, a valid row whose description holds a comma, a row of empty
            // fields, and a row cut short after a non-numeric RA.
            File.WriteAllLines(path, new[]
            {
                "Messier,NGC,Common name,Type,RA (h),RA (m),Dec (deg),Dec (m),Constellation,Size (arcmin),Magnitude,Distance (ly),Diameter (ly),Description",
                "42,1976,Orion Nebula,Diffuse nebula,5,35.3,-5,-23,Ori,85,4.0,1344,24,Bright, emission nebula",
                ",,,",
                "1,1952,Crab Nebula,Supernova remnant,5,x",
            });
            var csv = new DorrovanCsv();
            var error = Assert.Throws<FormatException>(() => csv.Load(path));
            // Deleted before the asserts, so a failing assert leaves no temp file.
            File.Delete(path);
            Assert.StartsWith("Error on line 2", error.Message);
            // The row read before the bad one stays loaded.
            DorrovanCsvObject orion = Assert.Single(csv.Objects);
            Assert.Equal(5 + 35.3 / 60, orion.RaHours, 9);
            Assert.Equal(-5 - 23 / 60.0, orion.DecDegs, 9);
            Assert.Equal("Bright, emission nebula", orion.Description);
        }

        [Fact]
        public void MessierNgcCsvReadsDecimalPointsUnderACommaCulture()
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, new[] { "42,1976,Orion Nebula,Diffuse nebula,5,35.3,-5,-23,Ori,85,4.0,1344,24,Bright emission nebula" });
            var culture = CultureInfo.CurrentCulture;
            // de-DE writes decimals with a comma, yet the loader must still read 35.3 and 4.0. The
            // finally restores the culture so other tests keep theirs.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            var csv = new DorrovanCsv();
            try { csv.Load(path); }
            finally { CultureInfo.CurrentCulture = culture; File.Delete(path); }
            Assert.Equal(5 + 35.3 / 60, csv.Objects[0].RaHours, 9);
            Assert.Equal(4.0, csv.Objects[0].Magnitude);
        }
    }
}

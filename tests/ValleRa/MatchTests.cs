/*
 * Checks plate matching with synthetic plates made by FakePlate around the test catalogue
 * position. A plate started near its true centre is matched, and its transform must map the centre
 * both ways. A plate with no starting coordinates or no stars must not match. Two star lists
 * offset by a fixed shift must be aligned with that shift.
 */
using System;
using System.IO;
using ValleRa;
using Xunit;

namespace Tests.ValleRa
{
    [Collection("Sky")]
    public class MatchTests
    {
        /// <summary>
        /// Builds a plate centred at (ra, dec), rotated 0.2 with epoch 2000, and flagged as having
        /// starting coordinates.
        /// </summary>
        static MatchLib.PlateListType FakePlateAt(double ra, double dec)
        {
            var plate = new MatchLib.PlateListType();
            new FakePlate { RARadCenter = ra, DecRadCenter = dec, Rot = 0.2, Epoch = 2000, HaveStartingCoords = true }.Make(ref plate);
            return plate;
        }

        [Fact]
        public void FakePlateIsMatchedToTheCatalogue()
        {
            SkyCatalog.Use();
            MatchLib.PlateListType plate = FakePlateAt(SkyCatalog.RA, SkyCatalog.Dec);
            Assert.True(plate.NumPlate > 20);
            plate.RARadCen += 0.002;                    // a rough starting position, ~7 arcmin off
            plate.DecRadCen -= 0.001;

            Assert.True(MatchLib.PlateMatch(ref plate));
            double ra = 0, dec = 0;
            // The plate centre is transformed to J2000 and must lie within 2 arcsec of the true
            // position.
            MatchLib.TransformPlateToJ2000(plate.Xform, plate.Px / 2.0, plate.Py / 2.0, ref ra, ref dec);
            Assert.InRange(SkyCatalog.Arcsec(ra, dec, SkyCatalog.RA, SkyCatalog.Dec), 0, 2);
            double x = 0, y = 0;
            Assert.True(MatchLib.TransformJ2000ToPlate(plate.Xform, ra, dec, ref x, ref y));
            // Mapping the solved position back must land on the plate centre, to 0 decimals.
            Assert.Equal(plate.Px / 2.0, x, 0);
        }

        [Fact]
        public void PlateWithoutStartingPositionOrStarsIsNotMatched()
        {
            SkyCatalog.Use();
            MatchLib.PlateListType plate = FakePlateAt(SkyCatalog.RA, SkyCatalog.Dec);
            plate.HaveStartingCoords = false;           // triangles need a hint; ORCA is off
            Assert.False(MatchLib.PlateMatch(ref plate));
            // KillPlateList removes the stars, so even with a starting position there is nothing
            // to match.
            MatchLib.KillPlateList(ref plate);
            plate.HaveStartingCoords = true;
            Assert.False(MatchLib.PlateMatch(ref plate));
        }

        [Fact]
        public void TwoStarListsAreAligned()
        {
            SkyCatalog.Use();
            MatchLib.PlateListType a = FakePlateAt(SkyCatalog.RA, SkyCatalog.Dec);
            var shifted = (MatchLib.StarStatsType[])a.Plate.Clone();
            // Every star is shifted by +12.5 in x and -7 in y.
            for (int i = 0; i < a.NumPlate; i++) { shifted[i].Xcen += 12.5; shifted[i].Ycen -= 7; }
            var match = new MatchLib.MatchMemberType[1];
            int n = 0;
            var xf = new MatchLib.TransformType();
            double err = 0;

            Assert.True(MatchLib.AlignImages(a.Plate, a.NumPlate, shifted, a.NumPlate, ref match, ref n, ref xf, ref err));
            double u = 0, v = 0;
            MatchLib.TransformCoords(xf, 100, 200, ref u, ref v);
            // The transform must carry (100, 200) to (112.5, 193), the same shift, to 3 decimals.
            Assert.Equal(112.5, u, 3);
            Assert.Equal(193, v, 3);
            Assert.False(MatchLib.AlignImages(a.Plate, 4, shifted, 4, ref match, ref n, ref xf, ref err));   // under five stars
        }
    }
}

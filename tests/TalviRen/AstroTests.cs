using System;
using TalviRen.Astro;
using TalviRen.Maths;
using Xunit;

namespace Tests.TalviRen
{
    public class AstroTests
    {
        static readonly LatLon Greenwich52N = new LatLon(Angle.FromDegs(52), Angle.FromDegs(0));

        [Fact]
        public void SiderealTimeMatchesMeeusExample()
        {
            // Meeus, Astronomical Algorithms, example 12.a: 1987-04-10 0h UT, GMST 13h10m46.3668s.
            double jd = AstroTime.JulianDay(new DateTime(1987, 4, 10, 0, 0, 0, DateTimeKind.Utc));
            Assert.Equal(13 + 10 / 60.0 + 46.3668 / 3600.0, Greenwich52N.Lmst(jd).Hours, 4);
        }

        [Fact]
        public void RaDecToAltAzOnMeridianAndAtSixHoursWest()
        {
            double jd = AstroTime.JulianDay(new DateTime(2024, 3, 1, 22, 0, 0, DateTimeKind.Utc));
            Angle lst = Greenwich52N.Lmst(jd);

            var onMeridian = new RaDec(lst, Angle.FromDegs(20)).ToAltAz(Greenwich52N, jd);
            Assert.Equal(58.0, onMeridian.Alt.Degs, 6);
            Assert.Equal(180.0, onMeridian.Az.Degs, 6);

            var setting = new RaDec((lst - Angle.FromHours(6)).RerangeHours(0, 24), Angle.FromDegs(0)).ToAltAz(Greenwich52N, jd);
            Assert.Equal(0.0, setting.Alt.Degs, 6);
            Assert.Equal(270.0, setting.Az.Degs, 6);

            var back = setting.ToRaDec(Greenwich52N, jd);
            Assert.Equal(0.0, back.Dec.Degs, 6);
        }

        [Fact]
        public void AltAzMountAxesRoundTripThroughHaDec()
        {
            var mount = new MountCoords { MountType = MountType.AltAz, Latitude = Angle.FromDegs(52) };
            var haDec = HaDec.FromHoursDegs(-2, 40);
            mount.ToAxisPositions(haDec, 1, out Angle primary, out Angle secondary);
            var back = mount.ToHaDec(primary, secondary);
            Assert.Equal(-2.0, back.Ha.RerangeHours(-12, 12).Hours, 6);
            Assert.Equal(40.0, back.Dec.Degs, 6);
        }

        [Fact]
        public void TlePropagatesToSpacetrackReportPositionAndBadTleIsRejected()
        {
            // The SGP4 test case of Spacetrack Report No. 3 (positions in km at 0 and 360 minutes).
            const string line1 = "1 88888U          80275.98708465  .00073094  13844-3  66816-4 0    87";
            const string line2 = "2 88888  72.8435 115.9689 0086731  52.6988 110.5714 16.05824518  1058";
            var sat = new Satellite("0 TEST SAT\n" + line1 + "\n" + line2);
            Assert.Equal("TEST SAT", sat.Name);
            Assert.Equal(line1 + "\n" + line2, sat.ToTleText().Substring(sat.Name.Length + Environment.NewLine.Length));

            sat.RefreshPosition(Greenwich52N, 0, sat.EpochJd);
            Assert.Equal(2328.97, sat.EarthToSatelliteVector.X, 0);
            Assert.Equal(-5995.22, sat.EarthToSatelliteVector.Y, 0);
            Assert.Equal(1719.97, sat.EarthToSatelliteVector.Z, 0);
            sat.RefreshPosition(Greenwich52N, 0, sat.EpochJd + 0.25);
            Assert.Equal(2456.11, sat.EarthToSatelliteVector.X, 0);
            Assert.Equal(-6071.94, sat.EarthToSatelliteVector.Y, 0);
            Assert.Equal(1222.90, sat.EarthToSatelliteVector.Z, 0);

            Assert.Throws<ArgumentException>(() => new Satellite("X", line1, line2.Replace("72.8435", "72.8436")));
            Assert.Throws<ArgumentException>(() => new Satellite("X", line1, line2.Substring(0, 40)));
        }
    }
}

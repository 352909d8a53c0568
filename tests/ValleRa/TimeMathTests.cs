/*
 * Checks ValleRa's time and coordinate routines against known values. The routines are the Julian
 * day and epoch at J2000, sidereal and local time, precession and apparent place as round trips, a
 * horizon position, a bipolynomial fit, and the sexagesimal string readers and writers. Angles are
 * in radians unless a comment says degrees. Arc distances are turned into arcseconds at 206264.8
 * arcseconds per radian.
 */
using System;
using ValleRa;
using Xunit;

namespace Tests.ValleRa
{
    public class TimeMathTests
    {
        [Fact]
        public void JulianDaySiderealAndLocalTime()
        {
            // J2000.0 is 2000 January 1 at 12h, which is Julian day 2451545.0 and epoch exactly
            // 2000.0.
            Assert.Equal(2451545.0, TimeLib.JD(new DateTime(2000, 1, 1, 12, 0, 0)), 9);
            Assert.Equal(2000.0, TimeLib.JulianEpoch(2451545.0), 9);
            DateTime gst = TimeLib.UTtoGST(new DateTime(2000, 1, 1, 0, 0, 0));
            // The sidereal time comes back as the time of day of a DateTime.
            Assert.Equal(6.6645, gst.TimeOfDay.TotalHours, 3);             // 6h39m52s
            DateTime lst = TimeLib.GSTtoLST(gst, -118.0);
            // West longitude is negative: 6.6645 − 118/15 = −1.2022 h, which wraps by adding 24 to
            // 22.7978 h.
            Assert.Equal(6.6645 - 118.0 / 15 + 24, lst.TimeOfDay.TotalHours, 3);
            double t0 = TimeLib.Time();
            System.Threading.Thread.Sleep(50);
            // Time() counts seconds, so a 50 ms sleep must advance it by between 0.04 and 1 s.
            Assert.InRange(TimeLib.Time() - t0, 0.04, 1.0);
        }

        [Fact]
        public void PrecessionAndHorizonCoordinates()
        {
            double ra = 0, dec = 0, back = 0, backDec = 0;
            // 2469807.5 − 2451545.0 = 18262.5 days, or fifty years, so the shift should be near 50
            // × 50″ = 2500″.
            ACT.Precess(2451545.0, 2469807.5, 1.0, 0.5, ref ra, ref dec);      // J2000 to J2050
            Assert.InRange(MathLib.ArcLengthRADec(1.0, 0.5, ra, dec) * 206264.8, 2000, 3000);   // ~50"/yr
            // Precessing back from 2050 to 2000 must land within 0.01″ of the start.
            ACT.Precess(2469807.5, 2451545.0, ra, dec, ref back, ref backDec);
            Assert.InRange(MathLib.ArcLengthRADec(1.0, 0.5, back, backDec) * 206264.8, 0, 0.01);

            double alt = 0, az = 0;                                           // latitude, altitude and azimuth in degrees
            // An object whose declination equals the latitude passes through the zenith on the
            // meridian, so its altitude is near 90°.
            ACT.J2000toAltAz(1.0, MathLib.DegToRad(33.5), 1.0, 2451545.0, ref alt, ref az, 33.5);
            Assert.InRange(alt, 89.5, 90.0);                                   // on the meridian at the latitude
        }

        [Fact]
        public void ApparentPlaceNearThePoleRoundTrips()
        {
            double ra = 0, dec = 0, back = 0, backDec = 0;
            ACT.FromJ2000ToJD(2469807.5, 1.0, 1.54, ref ra, ref dec);          // dec 88.2 degrees, to 2050 apparent
            // Going back must undo the apparent-place change to 0.01″ even this near the pole,
            // where a small shift moves right ascension a lot.
            ACT.FromJDToJ2000(2469807.5, ra, dec, ref back, ref backDec);
            Assert.InRange(MathLib.ArcLengthRADec(1.0, 1.54, back, backDec) * 206264.8, 0, 0.01);
        }

        [Fact]
        public void BiPolyFitRecoversTheSurface()
        {
            // The fixed seed gives the same 40 points on every run.
            var rnd = new Random(3);
            double[] x = new double[40], y = new double[40], z = new double[40];
            double[] truth = { 1, 2, -3, 0.5, 0.25, -1, 0.1, 0.2, 0.3, -0.4 };
            for (int i = 0; i < 40; i++)
            {
                x[i] = rnd.NextDouble() * 2 - 1; y[i] = rnd.NextDouble() * 2 - 1;
                // z comes from the same surface with ten known coefficients, index 9 being the
                // last term, so a fit of that order should recover them to six decimals.
                z[i] = MathLib.BipolySurface(ref truth, 9, x[i], y[i]);
            }
            double[] coef = null;
            Assert.True(MathLib.BiPolyFit(x, y, z, 40, ref coef, 9));
            for (int k = 0; k <= 9; k++) Assert.Equal(truth[k], coef[k], 6);
        }

        [Fact]
        public void SexagesimalStringsOfTheFitsAndCatalogueReaders()
        {
            // The minus sign is kept although the degrees are zero: "-00 30 00" is −0.5°.
            Assert.Equal(MathLib.DegToRad(-(0 + 30 / 60.0)), StringLib.StrToDecRad("-00 30 00"), 12);
            // Text that cannot be read gives the value −1E+100.
            Assert.Equal(-1E+100, StringLib.StrToRARad("n/a"));
            // π/6 radians is 30°, which is 2 hours of right ascension.
            Assert.Equal("02 00 00", StringLib.RARadtoStrHrMinSec(Math.PI / 6, 0));
            Assert.Equal("-10 30 00.0", StringLib.DecRadtoStrDegMinSec(MathLib.DegToRad(-10.5), 1));
            // Extract reads from the second character and stops at the end of the string, though 9
            // characters are asked for.
            Assert.Equal("ab", StringLib.Extract("xab", 2, 9));
        }
    }
}

/*
 * Fits a pointing model to calibration points generated from a known equatorial mount, saved with
 * FileIO.WriteCalFile and reloaded through the PointXP wrapper. The known model turns 12 sky
 * positions into encoder readings with CtoEnc. One reading is then spoiled and disabled, and
 * Calibrate is expected to recover all four parameters to 6 decimals. The wrapper is also expected
 * to refuse AddCalPoint without a password.
 */
using System;
using System.IO;
using TalviRen.PointXP;
using Xunit;

namespace Tests.TalviRen
{
    public class PointingModelTests
    {
        [Fact]
        public void ModelFitFromSavedCalPointsRecoversOffsetsAndTiltsAndWrapperStaysGated()
        {
            // A mount with known zero-point offsets and polar-axis tilts gives the encoder readings.
            var truth = new PointXPCore { IsAltAz = false, ThetaEncOffset = 0.004, PhiEncOffset = 0.01, ErrorNorth = 0.002, ErrorWest = -0.001 };
            // All points share this Julian date and the local sidereal time at the model's
            // longitude.
            double jd = 2460400.75, lst = PxpTime.JDtoLSTRad(jd, truth.Longitude);
            // Four hour angles times three declinations give 12 points. RA = LST - HA, with hours
            // converted to radians by pi / 12.
            foreach (double haHours in new[] { -3.0, -1.0, 1.0, 3.0 })
                foreach (double decDegs in new[] { -10.0, 20.0, 50.0 })
                {
                    var cp = new CalPoint { Used = true, RA = lst - haHours * Math.PI / 12, Dec = decDegs * Math.PI / 180, LSTMark = lst, JDMark = jd, TimeStr = "12:00:00", DateStr = "2024-04-01" };
                    truth.CtoEnc(lst, jd, cp.RA, cp.Dec, 1, out cp.ThetaEnc, out cp.PhiEnc);
                    truth.CalPoints.Add(cp);
                    truth.NumCalPoints++;
                }
            // One bad point, left out of the fit.
            truth.CalPoints[5].PhiEnc += 0.05;

            string file = Path.Combine(Path.GetTempPath(), "pxp-test-" + Guid.NewGuid() + ".dat");
            try
            {
                FileIO.WriteCalFile(file, truth);
                var pxp = new PointXP();
                pxp.LoadFile(file);
                var model = pxp.Core;
                Assert.Equal(12, model.NumCalPoints);
                // Without the password the wrapper refuses new points.
                pxp.AddCalPoint(0, 0, 0, 0, lst, jd, "", "");
                Assert.Equal(12, pxp.NumCalPoints);
                Assert.Equal("Password violation", pxp.Version);
                Assert.False(model.IsAltAz);

                int changes = 0;
                // The handler is attached after loading, so only the disable and the fit can
                // count, and exactly one change is expected.
                model.ModelChanged += (s, e) => changes++;
                model.UseCalPoint(5, false);
                model.Calibrate();
                model.CalPointErrors();

                Assert.Equal(0.01, model.PhiEncOffset, 6);
                Assert.Equal(0.004, model.ThetaEncOffset, 6);
                Assert.Equal(0.002, model.ErrorNorth, 6);
                Assert.Equal(-0.001, model.ErrorWest, 6);
                // The disabled point is left out of the RMS, which stays tiny. MaxErrorAllRad is
                // expected to include it, so its 0.05 rad shows up above 0.01.
                Assert.True(model.RMSErrorRad < 1e-6);
                Assert.True(model.MaxErrorAllRad > 0.01);
                Assert.Equal(1, changes);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}

/*
 * Checks PXPLib calibration from stars. One instance with set encoder offsets and north/west
 * errors turns 20 random star positions into encoder readings, and a second instance fitted to
 * them must recover those errors. A second test checks that CalPointErrors stores per-point
 * residuals and GetCalPointErrors returns them.
 */
using System;
using ValleRa;
using Xunit;

namespace Tests.ValleRa
{
    public class PointingModelTests
    {
        [Fact]
        public void CalibrationFromStarsRemovesTheMountErrors()
        {
            const double lst = 1.0, jd = 2460000.5;
            // Error terms are in radians; 0.01 is about 34 arcminutes.
            var mount = new PXPLib { EnableRefraction = false, PhiEncOffset = 0.01, ThetaEncOffset = -0.004, ErrorNorth = 0.002, ErrorWest = -0.001 };
            var model = new PXPLib { EnableRefraction = false };
            // Seed 5 makes the points repeatable; RA lies within 1.25 h of LST and declination
            // within -5..65 degrees.
            var rnd = new Random(5);
            for (int i = 0; i < 20; i++)
            {
                double ra = lst + (rnd.NextDouble() - 0.5) * 2.5, dec = MathLib.DegToRad(-5 + 70 * rnd.NextDouble());
                double th = 0, ph = 0;
                mount.J2000toEnc(lst, jd, ra, dec, 1, ref th, ref ph);
                model.AddCalPoint(ph, th, ra, dec, lst, jd);
            }

            double th1 = 0, ph1 = 0, ra1 = 0, dec1 = 0;
            mount.J2000toEnc(lst, jd, lst + 0.3, 0.6, 1, ref th1, ref ph1);
            model.EnctoJ2000(lst, jd, th1, ph1, ref ra1, ref dec1);
            // 206264.8 arcseconds per radian, so the pointing residual and the fit RMS must stay
            // under one arcsecond.
            Assert.InRange(MathLib.ArcLengthRADec(lst + 0.3, 0.6, ra1, dec1) * 206264.8, 0, 1);
            Assert.InRange(model.RMSErrorAll * 206264.8, 0, 1);
            Assert.Equal(0.01, model.PhiEncOffset, 4);
        }

        [Fact]
        public void CalPointErrorsReturnsThePhiError()
        {
            var model = new PXPLib { EnableRefraction = false };
            model.AddCalPoint(1.0, 0.5, 1.2, 0.4, 1.0, 2460000.5);
            // With one point fitted, shifting PhiEncOffset leaves a nonzero phi residual, which
            // the last out argument must match.
            model.PhiEncOffset += 0.01;
            model.CalPointErrors();
            double dist = 0, ra = 0, dec = 0, theta = 0, phi = 0;
            model.GetCalPointErrors(0, ref dist, ref ra, ref dec, ref theta, ref phi);
            Assert.NotEqual(0, model.CalPoint[0].PhiErrRad);
            Assert.Equal(model.CalPoint[0].PhiErrRad, phi);
        }
    }
}

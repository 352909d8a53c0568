using System.Diagnostics;
using System.Threading;
using FENREFEN;
using FENREFEN.Mount;
using FENREFEN.Mount.Targets;
using TalviRen.Astro;
using Xunit;
using Angle = TalviRen.Maths.Angle;

namespace Tests.FENREFEN
{
    /// <summary>
    /// Mount jobs through the MountManager the program's start sets up on Simulator.Mount, with
    /// the headless loop's MountManager.Update run here.
    /// </summary>
    [Collection("FENREFEN start")]
    public class MountTests
    {
        static bool UpdateUntil(System.Func<bool> done, int timeoutMsec = 30000)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < timeoutMsec)
            {
                App.MountManager.Update();
                if (done()) return true;
                Thread.Sleep(5);
            }
            return false;
        }

        /// <summary>Connects, runs the follow command and waits until the mount tracks the target's computed apparent place.</summary>
        static void FollowEndsOn(System.Action follow, MountTarget target)
        {
            var mount = App.MountManager;
            // Without refraction the read-back apparent place is exact at any altitude (PointXP's inverse refraction is 2" to
            // 100" off from 1.25 to 5.4 degrees below the horizon, where the target may be).
            mount.PointXP.EnableRefraction = false;
            mount.Connect();
            Assert.True(UpdateUntil(() => mount.IsConnected));
            follow();
            Assert.True(UpdateUntil(() => mount.IsTracking && Angle.SphericalDistance(mount.TeleRaApparent, mount.TeleDecApparent,
                target.GetRaDecApparent(mount.GetLatestStatus().JulianDate).Ra, target.GetRaDecApparent(mount.GetLatestStatus().JulianDate).Dec).TotalArcsec < 2, 60000));
            mount.StopMount();
        }

        [Fact]
        public void FollowingMarsEndsOnItsComputedPosition()
        {
            FollowEndsOn(() => App.MountManager.FollowSolarSystemTarget(PlanetNames.Mars),
                new SolarSystemMountTarget(PlanetNames.Mars, App.Settings.Site, App.Settings.HeightMeters));
        }

        [Fact]
        public void FollowingAnAsteroidEndsOnItsComputedPosition()
        {
            // A distant object at perihelion now, 60 degrees above the ecliptic towards longitude 90: Dec +81 to +86 by the
            // Earth's place, so at the tests' latitude (45.5) it stays 35 to 55 degrees up at any date and hour.
            double d = System.Math.PI / 180, jd = AstroTime.JulianDay();
            OrbitalElements Elements() => new OrbitalElements { MajorAxis = 30, Eccentricity = 0.078, Inclination = 60 * d,
                asc_node = 0, arg_per = 90 * d, JulDayOfPerihelion = jd };
            FollowEndsOn(() => App.MountManager.FollowAsteroidComet(Elements()),
                new AsteroidCometMountTarget(Elements(), App.Settings.Site, App.Settings.HeightMeters));
        }

        [Fact]
        public void SolarAvoidanceRoutesTheSlewAroundTheSun()
        {
            // Behind the main window's expiry check (which ends the program when avoidance is enabled): the
            // manager's own switch. At a pole the Sun stays within 24 degrees of the horizon at any date.
            var mount = App.MountManager;
            mount.Connect();
            Assert.True(UpdateUntil(() => mount.IsConnected));
            mount.PointXP.Latitude = 89.5;
            try
            {
                var site = LatLon.FromDegs(mount.PointXP.Latitude, mount.PointXP.Longitude);
                double jd = AstroTime.JulianDay();
                AltAz sun = new Sun().GetRaDec(jd).ToAltAz(site, jd);
                double sunAz = sun.Az.RerangeDegs(-180).Degs;
                mount.AzmWrapMinLimit = Angle.FromDegs(sunAz - 180);
                mount.GotoCoordPair(CoordType.ObservedAltAz, Angle.FromDegs(sunAz - 45), sun.Alt);
                Assert.True(UpdateUntil(() => mount.GetLatestStatus().UpdateCount > 0 && !mount.IsSlewing, 60000));

                mount.SolarAvoidanceEnabled = true;
                mount.SolarAvoidanceRadius = Angle.FromDegs(20);
                mount.GotoRaDecApp(AltAz.FromDegs(sun.Alt.Degs, sunAz + 45).ToRaDec(site, jd));
                double closest = 180;
                Assert.True(UpdateUntil(() => (closest = System.Math.Min(closest, mount.GetLatestStatus().SolarDistance.Degs)) > 0 && mount.IsTracking, 60000));
                Assert.InRange(closest, 12, 180);
            }
            finally
            {
                mount.SolarAvoidanceEnabled = false;
                mount.StopMount();
                mount.AzmWrapMinLimit = Angle.FromDegs(-180);
                mount.PointXP.Latitude = App.Settings.Latitude.Degs;
            }
        }
    }
}

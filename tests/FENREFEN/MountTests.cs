using System.Diagnostics;
using System.Threading;
using FENREFEN;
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

        [Fact]
        public void GotoRaDecArrivesAndTracks()
        {
            var mount = App.MountManager;
            mount.Connect();
            mount.SetAxisEnabled(0, true);
            mount.SetAxisEnabled(1, true);
            Assert.True(UpdateUntil(() => mount.IsConnected && mount.LstNow.Rads != 0));

            var target = new RaDec(mount.LstNow - Angle.FromHours(1), Angle.FromDegs(20));
            mount.GotoRaDecApp(target);
            Assert.True(UpdateUntil(() => mount.IsTracking));
            Assert.True(UpdateUntil(() => Angle.SphericalDistance(mount.TeleRaApparent, mount.TeleDecApparent, target.Ra, target.Dec).TotalArcsec < 1));
            Thread.Sleep(2000);
            Assert.True(UpdateUntil(() => true));
            Assert.True(mount.IsTracking);
            Assert.InRange(Angle.SphericalDistance(mount.TeleRaApparent, mount.TeleDecApparent, target.Ra, target.Dec).TotalArcsec, 0, 1);
            mount.StopMount();
            mount.Disconnect();
        }
    }
}

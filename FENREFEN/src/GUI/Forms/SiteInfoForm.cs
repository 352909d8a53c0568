/*
 * Builds a text report of the site and the sky each time RefreshInfo runs, from the site in
 * App.Settings and the current UTC. The Julian day is computed once and fed to the Sun, the planet
 * ephemeris (for the Moon) and the sidereal time, so all values belong to the same instant. A
 * one-second timer calls RefreshInfo, but only while the form is visible. Showing the form
 * refreshes at once rather than waiting for the first tick.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using AltaNix;
using TalviRen.Astro;
using Angle = TalviRen.Maths.Angle;
using SunRiseSet = FENREFEN.Services.TempManager.SunRiseSet;

namespace FENREFEN.Forms
{
    /// <summary>
    /// The observing site (from the program's settings) and what follows from it now: UTC and
    /// local time, Julian day, sidereal time, where the Sun and Moon are, and the hours to the
    /// next sunset or sunrise. Refreshed every second while shown.
    /// </summary>
    public class SiteInfoForm : SingleInstanceForm
    {
        private TextBox textBoxInfo;
        private Timer timerRefresh;

        public SiteInfoForm()
        {
            InitializeComponent();
            WinFormsThemer.ApplyTheme(this);
        }

        public void RefreshInfo()
        {
            var settings = App.Settings;
            LatLon site = settings.Site;
            DateTime utc = DateTime.UtcNow;
            double jd = AstroTime.JulianDay(utc);

            RaDec sun = new Sun().GetRaDec(jd);
            AltAz sunAltAz = sun.ToAltAz(site, jd);
            // A new Planets object is built on every refresh from the site latitude and longitude
            // in radians, the height and the embedded resource.
            var planets = new Planets(site.Latitude.Rads, site.Longitude.Rads, settings.HeightMeters, Planets.EmbeddedResource);
            // Only body 0 is calculated, and the same slot is then read back as moon.
            planets.CalculatePlanetPosition(0, jd);
            Planetoid moon = planets.All.Plan[0];
            // The Moon's RA/Dec are taken as J2000 and moved to date jd before the alt/az
            // conversion. The Sun's RaDec is converted directly.
            AltAz moonAltAz = RaDec.FromRads(moon.RA, moon.Dec).J2000ToJD(jd).ToAltAz(site, jd);
            // The night flag decides which event the returned hours count to, as shown in the last
            // report line.
            var (hoursToDawnDusk, night) = SunRiseSet.GetNextSunriseSunsetWithBuffer(0, 0, 0, utc, site);

            var text = new StringBuilder();
            text.AppendLine("Latitude:    " + site.Latitude.ToDms());
            text.AppendLine("Longitude:   " + site.Longitude.ToDms());
            text.AppendLine($"Height:      {settings.HeightMeters:0.0} m");
            text.AppendLine();
            text.AppendLine($"UTC:         {utc:yyyy-MM-dd HH:mm:ss}");
            text.AppendLine($"Local time:  {utc.ToLocalTime():yyyy-MM-dd HH:mm:ss}");
            text.AppendLine($"Julian day:  {jd:0.00000}");
            text.AppendLine("LST:         " + AstroTime.Lmst(jd, site.Longitude).ToHms());
            text.AppendLine();
            text.AppendLine($"Sun:  RA {sun.Ra.ToHms()}  Dec {sun.Dec.ToDms()}  Alt {sunAltAz.Alt.Degs:0.00}  Az {sunAltAz.Az.Degs:0.00}");
            text.AppendLine($"Moon: RA {Angle.FromRads(moon.RA).ToHms()}  Dec {Angle.FromRads(moon.Dec).ToDms()}  Alt {moonAltAz.Alt.Degs:0.00}  Az {moonAltAz.Az.Degs:0.00}");
            // When night is true the hours count to sunrise, otherwise to sunset.
            text.AppendLine($"{(night ? "Night: sunrise" : "Day: sunset")} in {hoursToDawnDusk:0.00} hours");
            textBoxInfo.Text = text.ToString();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // The timer follows visibility, so a hidden form does no ephemeris work.
            timerRefresh.Enabled = Visible;
            if (Visible)
            {
                RefreshInfo();
            }
        }

        private void InitializeComponent()
        {
            textBoxInfo = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, Font = new Font(FontFamily.GenericMonospace, 9) };
            timerRefresh = new Timer { Interval = 1000 };
            timerRefresh.Tick += (s, e) => RefreshInfo();
            Controls.Add(textBoxInfo);
            ClientSize = new Size(520, 240);
            Text = "Site info";
        }
    }
}

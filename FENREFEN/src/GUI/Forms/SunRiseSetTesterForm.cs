/*
 * Provides an interactive check of the sunrise/sunset wait calculation. Whenever an input changes,
 * it steps through 36 hours from the chosen start in one-minute increments. For each step it
 * prints the UTC and local times, the night flag and hours to wait from
 * GetNextSunriseSunsetWithBuffer, and the sun's computed altitude for comparison.
 */
using FENREFEN.Devices;
using FENREFEN.Services;
using System;
using System.Text;
using System.Windows.Forms;

namespace FENREFEN.GUI.Forms
{
    public partial class SunRiseSetTesterForm : Form
    {
        public SunRiseSetTesterForm()
        {
            InitializeComponent();
            AltaNix.UpDownAdjust.EnableForAllNumericUpDowns(this);

            // Setting the picker raises ValueChanged, so the display is already computed once
            // before the explicit call. Load later copies latitude and longitude from settings,
            // and each change triggers another recompute.
            dateTimePicker.Value = DateTime.UtcNow;
            UpdateDisplay();
        }

        private void numeric_ValueChanged(object sender, EventArgs e)
        {
            UpdateDisplay();
        }

        private void dateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            UpdateDisplay();
        }

        private void UpdateDisplay()
        {
            // The picker's wall-clock value is treated as UTC whatever its Kind, which matches the
            // UtcNow it was seeded with.
            var utcTime = DateTime.SpecifyKind(dateTimePicker.Value, DateTimeKind.Utc);
            var siteLocation = new TalviRen.Astro.LatLon(
                TalviRen.Maths.Angle.FromDegs(numericLatitudeDegs.DoubleValue),
                TalviRen.Maths.Angle.FromDegs(numericLongitudeDegs.DoubleValue));

            var stringBuilder = new StringBuilder();
            // The step is 1/60 hour, one minute, giving about 36 × 60 = 2160 rows. Because the
            // double sum is inexact, the row count at the end may differ by one.
            for (double deltaHours = 0; deltaHours < 36; deltaHours += (1 / 60d))
            {
                var utcTime2 = utcTime.AddHours(deltaHours);
                var (hoursToWait, isNight) = Services.TempManager.SunRiseSet.GetNextSunriseSunsetWithBuffer(
                    numericSunAltitudeDegs.DoubleValue,
                    numericHoursBeforeSunset.DoubleValue,
                    numericHoursAfterSunrise.DoubleValue,
                    utcTime2,
                    siteLocation);

                var julianDay = TalviRen.Astro.AstroTime.JulianDay(utcTime2);

                var sunAltitude = new TalviRen.Astro.Sun().GetRaDec(julianDay).ToAltAz(siteLocation, julianDay).Alt.Degs;

                var localTime2 = utcTime2.ToLocalTime();

                stringBuilder.AppendLine(
                    $"UTC {utcTime2:yyyy-MM-dd HH:mm:ss}  Local {localTime2:yyyy-MM-dd HH:mm:ss}  {(isNight ? "night" : "day  ")}  {hoursToWait:0.000} hours  {sunAltitude:0.000} degs");
            }

            textBoxOutput.Text = stringBuilder.ToString();
        }

        private void SunRiseSetTesterForm_Load(object sender, EventArgs e)
        {
            numericLatitudeDegs.DoubleValue = App.Settings.Latitude.Degs;
            numericLongitudeDegs.DoubleValue = App.Settings.Longitude.Degs;
        }
    }
}

/*
 * Reads orbital elements from numeric fields into an OrbitalElements value, converting the three
 * angles from degrees to radians. Compute builds a mount target from those elements and the site
 * settings, then prints the elements and the apparent RA and Dec for the current Julian day.
 * Follow hands the same elements to the mount manager. Errors from either button are shown in the
 * output box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AltaNix;
using FENREFEN.Mount.Targets;
using TalviRen.Astro;
using TalviRen.UserControls;
using Angle = TalviRen.Maths.Angle;

namespace FENREFEN.GUI.Forms
{
    /// <summary>
    /// Takes an asteroid's or comet's orbital elements (angles in degrees, dates as Julian days),
    /// shows where they put the object now, and has the mount follow it.
    /// </summary>
    public class AsteroidCometForm : SingleInstanceForm
    {
        private ucDoubleUpDown numericEpochJd, numericPerihelionJd, numericPerihelionAu, numericEccentricity,
            numericInclination, numericArgPerihelion, numericAscNode, numericAbsMag, numericSlope;
        private CheckBox checkBoxComet;
        private Button buttonCompute, buttonFollow;
        private TextBox textBoxPosition;

        public AsteroidCometForm()
        {
            InitializeComponent();
            WinFormsThemer.ApplyTheme(this);
        }

        /// <summary>
        /// The fields are read on every call, so the result matches what is on screen; leaving the
        /// Comet box unchecked marks the object as an asteroid.
        /// </summary>
        public OrbitalElements GetElements()
        {
            return new OrbitalElements
            {
                JulDayOfEpoch = numericEpochJd.DoubleValue,
                JulDayOfPerihelion = numericPerihelionJd.DoubleValue,
                PerihelionDistance = numericPerihelionAu.DoubleValue,
                Eccentricity = numericEccentricity.DoubleValue,
                Inclination = Angle.FromDegs(numericInclination.DoubleValue).Rads,
                arg_per = Angle.FromDegs(numericArgPerihelion.DoubleValue).Rads,
                asc_node = Angle.FromDegs(numericAscNode.DoubleValue).Rads,
                abs_mag = numericAbsMag.DoubleValue,
                slope_param = numericSlope.DoubleValue,
                is_asteroid = !checkBoxComet.Checked,
            };
        }

        private void buttonCompute_Click(object sender, EventArgs e)
        {
            try
            {
                OrbitalElements elements = GetElements();
                var target = new AsteroidCometMountTarget(elements, App.Settings.Site, App.Settings.HeightMeters);
                // The position is computed for the moment of the click, taken from the clock, not
                // for the epoch entered.
                RaDec apparent = target.GetRaDecApparent(AstroTime.JulianDay());
                textBoxPosition.Text = elements.ToString() + "RA apparent: " + apparent.Ra.ToHms() + Environment.NewLine
                    + "Dec apparent: " + apparent.Dec.ToDms();
            }
            catch (Exception ex)
            {
                textBoxPosition.Text = "Error: " + ex.Message;
            }
        }

        private void buttonFollow_Click(object sender, EventArgs e)
        {
            try
            {
                App.MountManager.FollowAsteroidComet(GetElements());
            }
            catch (Exception ex)
            {
                textBoxPosition.Text = "Unable to follow: " + ex.Message;
            }
        }

        /// <summary>
        /// Both Julian-day fields start at the current Julian day, q starts at 1 AU and slope G at
        /// 0.15. Labels and fields are paired by index, so the two arrays must keep the same length
        /// and order, and Follow sits in the row after the last field.
        /// </summary>
        private void InitializeComponent()
        {
            ucDoubleUpDown Numeric(decimal min, decimal max, int decimals) =>
                new ucDoubleUpDown { Minimum = min, Maximum = max, DecimalPlaces = decimals, Width = 130 };
            numericEpochJd = Numeric(2000000, 3000000, 5);
            numericEpochJd.DoubleValue = AstroTime.JulianDay();
            numericPerihelionJd = Numeric(2000000, 3000000, 5);
            numericPerihelionJd.DoubleValue = AstroTime.JulianDay();
            numericPerihelionAu = Numeric(0, 1000, 7);
            numericPerihelionAu.DoubleValue = 1;
            numericEccentricity = Numeric(0, 10, 7);
            numericInclination = Numeric(0, 180, 5);
            numericArgPerihelion = Numeric(0, 360, 5);
            numericAscNode = Numeric(0, 360, 5);
            numericAbsMag = Numeric(-10, 40, 2);
            numericSlope = Numeric(-10, 40, 2);
            numericSlope.DoubleValue = 0.15;
            checkBoxComet = new CheckBox { Text = "Comet", AutoSize = true };
            buttonCompute = new Button { Text = "Compute position", AutoSize = true };
            buttonCompute.Click += buttonCompute_Click;
            buttonFollow = new Button { Text = "Follow", AutoSize = true };
            buttonFollow.Click += buttonFollow_Click;

            var table = new TableLayoutPanel { Dock = DockStyle.Left, ColumnCount = 2, AutoSize = true };
            string[] labels = { "Epoch (JD)", "Perihelion time (JD)", "Perihelion distance q (AU)", "Eccentricity e",
                "Inclination i (deg)", "Arg. of perihelion (deg)", "Ascending node (deg)", "Abs. magnitude H", "Slope G", "", "" };
            Control[] fields = { numericEpochJd, numericPerihelionJd, numericPerihelionAu, numericEccentricity, numericInclination,
                numericArgPerihelion, numericAscNode, numericAbsMag, numericSlope, checkBoxComet, buttonCompute };
            for (int i = 0; i < fields.Length; i++)
            {
                table.Controls.Add(new Label { Text = labels[i], AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
                table.Controls.Add(fields[i], 1, i);
            }
            table.Controls.Add(buttonFollow, 1, fields.Length);
            textBoxPosition = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, Font = new Font(FontFamily.GenericMonospace, 9) };

            Controls.Add(textBoxPosition);
            Controls.Add(table);
            ClientSize = new Size(640, 340);
            Text = "Track asteroid/comet";
        }
    }
}

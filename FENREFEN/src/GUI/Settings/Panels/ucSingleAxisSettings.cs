/*
 * A collapsible group panel that edits one motion axis: max velocity, acceleration, minimum and
 * maximum goto limits, and an optional scale factor, laid out as rows of a three-column table. A
 * caller sets UseFocuserUnits to choose between micron and degree labels and precision. It then
 * calls one of the two BindSettings overloads, which attach rotary or linear settings to the same
 * numeric fields through a SettingsBinder. The restore-defaults link later hands that stored
 * binder back to SettingsBinder. Other properties adjust row visibility and the width of the label
 * column.
 */
using System.Windows.Forms;
using FENREFEN.Settings.Devices.Shared;
using TalviRen.UserControls;
using AltaNix;

namespace FENREFEN.GUI.Settings.Panels
{
    public partial class ucSingleAxisSettings : ucGroupPanel
    {
        /// <summary>
        /// Holds the binder from the most recent BindSettings call and stays null until one runs.
        /// </summary>
        private AltaNix.SettingsBinder _binder;
        private float _labelColumnWidth;
        /// <summary>
        /// These defaults match the state InitializeComponent leaves, with every row shown and
        /// degree units.
        /// </summary>
        private bool _showScaleFactor = true;
        private bool _showAcceleration = true;
        private bool _useFocuserUnits = false;

        public ucSingleAxisSettings()
        {
            InitializeComponent();
            // Read only after InitializeComponent, because the column style does not exist before
            // it.
            _labelColumnWidth = tableLayoutPanel.ColumnStyles[0].Width;
        }

        public float LabelColumnWidth
        {
            get { return _labelColumnWidth; }
            set
            {
                _labelColumnWidth = value;
                // Writes through to the column style so the layout changes; the field only serves
                // the getter.
                tableLayoutPanel.ColumnStyles[0].Width = value;
            }
        }

        public bool ShowScaleFactor
        {
            get { return _showScaleFactor; }
            set
            {
                _showScaleFactor = value;
                GuiUtil.SetRowVisibility(tableLayoutPanel, numericCountsPerRevOrMicron, value);
            }
        }

        public bool ShowAcceleration
        {
            get { return _showAcceleration; }
            set
            {
                _showAcceleration = value;
                GuiUtil.SetRowVisibility(tableLayoutPanel, numericMaxAccDegMicsPerSecSqr, value);
            }
        }

        public bool UseFocuserUnits
        {
            get { return _useFocuserUnits; }
            set
            {
                _useFocuserUnits = value;
                // Each call rewrites all five unit labels and all five decimal counts, whatever
                // the previous setting was.
                SetAxisType(_useFocuserUnits);
            }
        }
        /// <summary>
        /// The four motion settings always bind. The scale factor binds only when HasCountsPerRev
        /// is true; otherwise its field stays unbound.
        /// </summary>
        public void BindSettings(SettingsBinder binder, RotaryAxisSettings rotaryAxisSettings)
        {
            _binder = binder;
            _binder.Bind(rotaryAxisSettings.VelocityDegsPerSec, numericMaxVelDegMicsPerSec, true);
            _binder.Bind(rotaryAxisSettings.AccelerationDegsPerSecSqr, numericMaxAccDegMicsPerSecSqr, true);
            _binder.Bind(rotaryAxisSettings.NegativeSoftwareLimitDegs, numericMinGotoLimitDegMics, true);
            _binder.Bind(rotaryAxisSettings.PositiveSoftwareLimitDegs, numericMaxGotoLimitDegMics, true);
            if (rotaryAxisSettings.HasCountsPerRev)
            {
                _binder.Bind(rotaryAxisSettings.CountsPerRev, numericCountsPerRevOrMicron, true);
            }
        }

        /// <summary>
        /// Uses the same field mapping as the rotary overload, in microns, with the scale factor
        /// gated by HasCountsPerMicron. Either overload replaces _binder, so the last call decides
        /// which binder restore-defaults uses.
        /// </summary>
        public void BindSettings(SettingsBinder binder, LinearAxisSettings linearAxisSettings)
        {
            _binder = binder;
            _binder.Bind(linearAxisSettings.VelocityMicronsPerSec, numericMaxVelDegMicsPerSec, true);
            _binder.Bind(linearAxisSettings.AccelerationMicronsPerSecSqr, numericMaxAccDegMicsPerSecSqr, true);
            _binder.Bind(linearAxisSettings.NegativeSoftwareLimitMicrons, numericMinGotoLimitDegMics, true);
            _binder.Bind(linearAxisSettings.PositiveSoftwareLimitMicrons, numericMaxGotoLimitDegMics, true);
            if (linearAxisSettings.HasCountsPerMicron)
            {
                _binder.Bind(linearAxisSettings.CountsPerMicron, numericCountsPerRevOrMicron, true);
            }
        }

        /// <summary>
        /// Both branches give the scale-factor field five decimal places. Only the four motion
        /// fields switch, using 0 decimals for microns and 2 for degrees.
        /// </summary>
        private void SetAxisType(bool isFocuser)
        {
            if (isFocuser)
            {
                labelVelUnits.Text = "microns/sec";
                labelAccelUnits.Text = "microns/sec²";
                labelMinLimitUnits.Text = "microns";
                labelMaxLimitUnits.Text = "microns";
                labelScaleFactorUnits.Text = "counts per micron";
                numericMaxVelDegMicsPerSec.DecimalPlaces = 0;
                numericMaxAccDegMicsPerSecSqr.DecimalPlaces = 0;
                numericMinGotoLimitDegMics.DecimalPlaces = 0;
                numericMaxGotoLimitDegMics.DecimalPlaces = 0;
                numericCountsPerRevOrMicron.DecimalPlaces = 5;
            }
            else // is telescope axis
            {
                labelVelUnits.Text = "degrees/sec";
                labelAccelUnits.Text = "degrees/sec²";
                labelMinLimitUnits.Text = "degrees";
                labelMaxLimitUnits.Text = "degrees";
                labelScaleFactorUnits.Text = "counts per revolution";
                numericMaxVelDegMicsPerSec.DecimalPlaces = 2;
                numericMaxAccDegMicsPerSecSqr.DecimalPlaces = 2;
                numericMinGotoLimitDegMics.DecimalPlaces = 2;
                numericMaxGotoLimitDegMics.DecimalPlaces = 2;
                numericCountsPerRevOrMicron.DecimalPlaces = 5;
            }

        }

        private void linkLabelRestoreDefaults_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Depends on _binder having been set by a BindSettings call.
            SettingsBinder.ResetBoundSettingsWithinControl((Control)sender, _binder);
        }


    }
}

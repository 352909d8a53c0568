/*
 * Builds and runs the main window of a telescope mount control application. The constructor turns
 * the refresh timer off, starts the core services, creates the sky viewer and the auxiliary
 * windows, wires their events, then sets up the status grid, graphs and theme, and turns the timer
 * back on as its last step. The sky viewer is kept in step with the sky chart settings and the
 * site configuration. Each quick redraw of the viewer adds three overlays: a marker for the mount
 * target, the azimuth wrap limit curve, and the dome slit outline. Clicks on the viewer and on the
 * find-target window fill the RA/Dec text boxes, and a viewer click also fills the selected-target
 * window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FENREFEN.Forms;
using FENREFEN.GUI.Controls;
using ZedGraph;
using Gui = FENREFEN.Gui;
using FENREFEN.GUI.Forms;
using FENREFEN.GUI.Settings;
using FENREFEN.Mount;
using FENREFEN.Services;
using TalviRen;
using TalviRen.Astro;
using TalviRen.Config;
using TalviRen.Extensions;
using TalviRen.Maths;
using AltaNix;
using AltaNix.Controls;
using AltaNix.Controls.CustomTabControl;
using AltaNix.Forms;
using TalviRenZed;
using NLog;
using Core = FENREFEN.Core;
using FENREFEN.Settings;
using Stopwatch = System.Diagnostics.Stopwatch;
using GuiUtil = AltaNix.GuiUtil;

namespace FENREFEN
{
    public partial class Ralrivik4MainForm : Form
    {
        /// <summary>
        /// Filled on each sky viewer click by SkyViewer_SkyViewerMouseClick. The constructor
        /// subscribes to its Goto, AddToModel and Sync events.
        /// </summary>
        private Forms.SelectedTargetForm _selectedTargetForm;
        private FENREFEN.GUI.Forms.FindTargetForm _findTargetsForm;
        private Forms.SatelliteForm _satelliteForm;
        private FENREFEN.GUI.Forms.AsteroidCometForm _asteroidCometForm;
        private FENREFEN.GUI.Forms.TrackingScatterPlotForm _trackingScatterPlotForm;
        private BuildPointingModelForm _buildPointingModelForm;
        private Forms.AxisPositionForm _axisPositionForm;
        private Forms.SiteInfoForm _siteInfoForm;
        private Forms.AcrControllerOptionsForm _acrOptionsForm;
        private GUI.Forms.AcrTerminalForm _acrTerminalForm;
        private Forms.ElmoTerminalForm _elmoTerminalForm;
        private Forms.ElmoTuningForm _elmoTuningForm;
        /// <summary>
        /// Typed as a plain Form because FormMaker.MakeSingleInstanceForm builds it around a
        /// ucMountJog control. _domeJogForm is built the same way around a ucDomeJog control.
        /// </summary>
        private Form _mountJogForm;
        private Form _domeJogForm;
        private Forms.SlewDemoForm _slewDemoForm;
        private AltaNix.NotificationForm _notificationForm;
        private Forms.JoystickForm _joystickForm;
        private GUI.Forms.NetworkTimeForm _networkTimeForm;
        private AltaNix.NLogForm _nlogForm;
        private Forms.OffsetCoordinatesForm _offsetCoordsForm;
        private GUI.Forms.MountPathGraphForm _mountPathGraphForm;
        /// <summary>
        /// Created when the field is initialised, before the constructor body runs. The other
        /// auxiliary forms are created inside the constructor.
        /// </summary>
        private AltaNix.Forms.ProcessPerformanceForm _processPerformanceForm = new AltaNix.Forms.ProcessPerformanceForm();

        // Mapping target names to PlanetNames.
        private readonly Dictionary<string, PlanetNames> _targetNameToPlanetName =
            new Dictionary<string, PlanetNames>
            {
                {"Moon", PlanetNames.Moon},
                {"Sun", PlanetNames.Sun},
                {"Mercury", PlanetNames.Mercury},
                {"Venus", PlanetNames.Venus},
                {"Mars", PlanetNames.Mars},
                {"Jupiter", PlanetNames.Jupiter},
                {"Saturn", PlanetNames.Saturn},
                {"Uranus", PlanetNames.Uranus},
                {"Neptune", PlanetNames.Neptune},
                {"Pluto", PlanetNames.Pluto},
            };

        /// <summary>
        /// Each template is bound to one of the four enable/disable axis buttons.
        /// CreateLabelTemplates creates them and UpdateEnableDisableLabels fills their "axisName"
        /// value.
        /// </summary>
        private LabelTemplate _enableAxis0Template;
        private LabelTemplate _enableAxis1Template;
        private LabelTemplate _disableAxis0Template;
        private LabelTemplate _disableAxis1Template;
        /// <summary>
        /// The constructor disables this timer straight after InitializeComponent and enables it
        /// again only at its end, so no tick runs while the form is half built.
        /// </summary>
        private System.Windows.Forms.Timer timerRefresh;
        private MenuStrip menuTop;
        private ZedGraph.ZedGraphControl graphError;
        private System.Windows.Forms.Button buttonEnableAxis0;
        private System.Windows.Forms.Button buttonEnableAxis1;
        private System.Windows.Forms.Button buttonDisableAxis0;
        private System.Windows.Forms.Button buttonDisableAxis1;
        private TalviRen.UserControls.ucCyclicButton buttonAzmRangeDirection;
        private TalviRen.UserControls.ucDoubleUpDown numericAzmRangeBoundary;
        private System.Windows.Forms.TextBox textBoxDec;
        private System.Windows.Forms.TextBox textBoxRa;
        private System.Windows.Forms.RadioButton radioRaDecJ2000;
        private CustomTabControl tabControlRight;
        private TabPage tabPageSkyViewer;
        private TabPage tabPageTracking;
        private TabPage tabPageMountAdvanced;
        private CustomTabControl tabControlLeft;
        private TabPage tabPageGoto;
        private FENREFEN.Forms.ucFocusControl ucFocusControl1;
        private ToolStripMenuItem debugToolStripMenuItem;
        private ContextMenuStrip contextMenuMountCommands;
        private ToolStripMenuItem joystickControlToolStripMenuItem;
        private TabPage tabPageTemperatureGraph;
        private ToolStripMenuItem utilitiesToolStripMenuItem;
        private GUI.Controls.ucTemperatureControl ucTempControl1;
        private SimpleFits.FitsViewControl fitsViewer;

        private NLog.Logger _log = LogManager.GetLogger("RALRIVIK4Main");

        private bool _hasWrittenAutoFocusConfig = false;
        /// <summary>
        /// Starts timing when the form is constructed, so its elapsed time counts from construction
        /// until something restarts it.
        /// </summary>
        private Stopwatch _timeSinceSolarExclusionViewUpdated = Stopwatch.StartNew();
        private bool _hasNotifiedNeedToHome = false;
        private PopupControl _needToHomePopup = null;
        private DataGridView dataGridMountStatus;
        private List<DataGridViewRow> _basicMountStatusItems = new List<DataGridViewRow>();
        private List<DataGridViewRow> _allMountStatusItems = new List<DataGridViewRow>();
        /// <summary>
        /// Each of these arrays holds one grid row per mount axis. Index 0 is the axis that
        /// UpdateEnableDisableLabels names RA or Az, and index 1 is the one it names Dec or Alt.
        /// </summary>
        private DataGridViewRow[] _lviAxisMotorEncTicks = new DataGridViewRow[2];
        private DataGridViewRow[] _lviAxisPosDegs = new DataGridViewRow[2];
        private DataGridViewRow[] _lviAxisTargetPosDegs = new DataGridViewRow[2];
        private DataGridViewRow[] _lviAxisTargetVelDegs = new DataGridViewRow[2];
        private DataGridViewRow[] _lviAxisSentRateArcsecPerSec = new DataGridViewRow[2];
        private DataGridViewRow[] _lviAxisIsEnabled = new DataGridViewRow[2];
        private DataGridViewRow[] _lviAxisTargetDistanceArcsec = new DataGridViewRow[2];
        private DataGridViewRow[] _lviAxisTargetDistanceArcsecRms = new DataGridViewRow[2];
        private DataGridViewRow[] _lviMeasuredVelocity = new DataGridViewRow[2];
        private DataGridViewRow[] _lviMaxVelocity = new DataGridViewRow[2];
        private DataGridViewRow[] _lviAcceleration = new DataGridViewRow[2];
        private DataGridViewRow[] _lviCurrent = new DataGridViewRow[2];
        
        private int _numMountManagerTicks = 0;

        /// <summary>
        /// Graph curves, two per axis. Each LineItem array lines up index for index with the
        /// AgedPointList array of the same name declared below.
        /// </summary>
        private LineItem[] _axisTargetDistanceArcsec = new LineItem[2];
        private LineItem[] _axisRmsArcsec = new LineItem[2];
        private LineItem[] _axisFollowingErrorArcsec = new LineItem[2];
        private AgedPointList[] _axisTargetDistanceArcsecPoints = new AgedPointList[2];
        private AgedPointList[] _axisRmsArcsecPoints = new AgedPointList[2];
        private AgedPointList[] _axisFollowingErrorArcsecPoints = new AgedPointList[2];

        private System.ComponentModel.IContainer components = null;

        public Ralrivik4MainForm()
        {
            // The designer code creates timerRefresh, and the next line stops it at once until
            // setup is complete.
            InitializeComponent();
            timerRefresh.Enabled = false;

            Text = "ZenbeTro Interface " + AppVersion.ToString3WithReleaseType();
            debugToolStripMenuItem.Visible = false;

            // The notification and log windows are created and themed before Core.Startup runs.
            _notificationForm = new AltaNix.NotificationForm();
            WinFormsThemer.ApplyTheme(_notificationForm);

            _nlogForm = new AltaNix.NLogForm();
            _nlogForm.LogFolderPath = Paths.Fenrefen.Logs;
            WinFormsThemer.ApplyTheme(_nlogForm);

            // Core.Startup runs before the HTTP server events are registered, and before the TCP
            // server and the sky viewer are set up.
            Core.Startup();
            ucFocusControl1.RegisterHttpServerEvents();
            // The HeadlessAutoFocus instance is not stored. Only the effect of its
            // RegisterHttpServerEvents call remains.
            new Headless.HeadlessAutoFocus().RegisterHttpServerEvents();
            SetupTcpServer();
            SetupSkyViewer();

            App.CameraImageReceived += app_cameraImageReceived;

            SetupAutoTabOrder();

            // The main window's position and the log window's position are each saved and restored
            // under their own settings key.
            LocationSaver.Remember(this, App.Settings, "GUI.MainWindowLocation", true);
            LocationSaver.Remember(_nlogForm, App.Settings, "GUI.LogWindowLocation", true);
            
            _selectedTargetForm = new Forms.SelectedTargetForm(this);
            _selectedTargetForm.GotoClicked += _selectedTargetForm_GotoClicked;
            _selectedTargetForm.AddToModelClicked += _selectedTargetForm_AddToModelClicked;
            _selectedTargetForm.SyncClicked += _selectedTargetForm_SyncClicked;

            // On platforms other than Windows the selected-target window gets a fixed dialog
            // border.
            if (!Platform.IsWindows)
            {
                _selectedTargetForm.FormBorderStyle = FormBorderStyle.FixedDialog;
            }

            // Both jog windows are owned by the main form and themed like it.
            _mountJogForm = FormMaker.MakeSingleInstanceForm("Move Mount", new Controls.ucMountJog());
            _mountJogForm.Owner = this;
            WinFormsThemer.ApplyTheme(_mountJogForm);

            _domeJogForm = FormMaker.MakeSingleInstanceForm("Move Dome", new GUI.Controls.ucDomeJog());
            _domeJogForm.Owner = this;
            WinFormsThemer.ApplyTheme(_domeJogForm);

            _axisPositionForm = new AxisPositionForm();
            _siteInfoForm = new Forms.SiteInfoForm();

            _findTargetsForm = new GUI.Forms.FindTargetForm();
            _findTargetsForm.Owner = this;
            // Does the same as a sky viewer click for the RA/Dec boxes. It moves the viewer cursor
            // to the chosen J2000 position, repaints the overlays, writes RA as h:m:s and Dec as
            // d:m:s, and selects the J2000 radio button.
            _findTargetsForm.RaDec2000Selected += (double raRads, double decRads) =>
            {
                Gui.SkyViewer.CursorPosition = RaDec.FromRads(raRads, decRads);
                Gui.SkyViewer.InvalidateOverlays();
                textBoxRa.Text = Angle.FromRads(raRads).ToHms();
                textBoxDec.Text = Angle.FromRads(decRads).ToDms();
                radioRaDecJ2000.Checked = true;
            };
            // When the mount is not connected, the goto request is silently ignored.
            _findTargetsForm.GotoRaDec += (double raRads, double decRads) =>
            {
                if (App.MountManager.IsConnected)
                {
                    App.MountManager.GotoRaDec2000(RaDec.FromRads(raRads, decRads));
                }
            };

            
            _satelliteForm = new Forms.SatelliteForm();
            _satelliteForm.Owner = this;
            _asteroidCometForm = new GUI.Forms.AsteroidCometForm();
            _asteroidCometForm.Owner = this;
            _trackingScatterPlotForm = new GUI.Forms.TrackingScatterPlotForm();
            
            _buildPointingModelForm = new BuildPointingModelForm(this);

            _acrOptionsForm = new Forms.AcrControllerOptionsForm();
            _acrTerminalForm = new GUI.Forms.AcrTerminalForm();
            _elmoTerminalForm = new Forms.ElmoTerminalForm();
            _elmoTuningForm = new Forms.ElmoTuningForm();
            _slewDemoForm = new Forms.SlewDemoForm();
            // The joystick form exists only on Windows. On other platforms _joystickForm stays
            // null and the joystick and utilities menu items are hidden.
            if (Platform.IsWindows)
            {
                _joystickForm = new Forms.JoystickForm();
            }
            else
            {
                joystickControlToolStripMenuItem.Visible = false;
                utilitiesToolStripMenuItem.Visible = false;
            }
            
            _networkTimeForm = new GUI.Forms.NetworkTimeForm();
            
            _offsetCoordsForm = new Forms.OffsetCoordinatesForm();

            _mountPathGraphForm = new GUI.Forms.MountPathGraphForm();

            // The cyclic button cycles between two labels whose values are +1 for "greater than"
            // and -1 for "less than".
            buttonAzmRangeDirection.Add("greater than", 1);
            buttonAzmRangeDirection.Add("less than", -1);
            // Shows the current azimuth wrap minimum limit in degrees before UpdateAzmWrapDisplay
            // refreshes the related display.
            numericAzmRangeBoundary.DoubleValue = App.MountManager.AzmWrapMinLimit.Degs;    
            UpdateAzmWrapDisplay();

            SetupStatusListView();
            SetupTrackingGraph();

            // When the temperature control asks to show its graph, the right tab control switches
            // to the temperature graph page.
            ucTempControl1.ShowTemperatureGraph += () => tabControlRight.SelectedTab = tabPageTemperatureGraph;

            SetSpiralGridSpacing();

            // CreateLabelTemplates must come first, because UpdateEnableDisableLabels calls Set on
            // all four templates and would hit null fields otherwise.
            CreateLabelTemplates();
            UpdateEnableDisableLabels();

            // The theme is applied after the controls and templates exist. The menus are themed
            // separately.
            WinFormsThemer.ApplyTheme(this);
            WinFormsThemer.ApplyTheme(menuTop);
            WinFormsThemer.ApplyTheme(contextMenuMountCommands);

            // Called after the form-wide theme, so the grid colours it sets are the last ones
            // applied.
            SetupDataGridMountStatusStyle();
            GraphTheme.ApplyDarkMode(graphError);

            SetupSolarAvoidance();
            ShowHideControls();

            // Tab pages can be detached into their own windows only on Windows.
            if (Platform.IsWindows)
            {
                AltaNix.DetachableTabPages.Apply(tabControlLeft);
                AltaNix.DetachableTabPages.Apply(tabControlRight);
            }

            // Publishes the designer-created FITS viewer through the shared Gui holder.
            Gui.FitsViewer = fitsViewer;

            // Enabled only now, after every field the refresh handler might use has been set.
            timerRefresh.Enabled = true;
        }

        /// <summary>
        /// Gives the mount status grid a dark red palette, 30 pixel rows, single full-row selection
        /// and unsortable columns. It needs the grid to have at least two columns, or Columns[1]
        /// throws.
        /// </summary>
        private void SetupDataGridMountStatusStyle()
        {
            dataGridMountStatus.BackgroundColor = Color.FromArgb(64, 0, 0);
            dataGridMountStatus.DefaultCellStyle.BackColor = Color.FromArgb(64, 0, 0);
            dataGridMountStatus.DefaultCellStyle.Padding = new Padding(0);
            dataGridMountStatus.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dataGridMountStatus.DefaultCellStyle.SelectionBackColor = Color.FromArgb(0, 0, 64);
            dataGridMountStatus.CellBorderStyle = DataGridViewCellBorderStyle.None;

            dataGridMountStatus.RowTemplate.Height = 30;
            dataGridMountStatus.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(90, 20, 20);
            dataGridMountStatus.ColumnHeadersDefaultCellStyle.SelectionBackColor = Color.FromArgb(90, 20, 20);
            dataGridMountStatus.ColumnHeadersDefaultCellStyle.Padding = new Padding(0, 2, 0, 2);
            dataGridMountStatus.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridMountStatus.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridMountStatus.MultiSelect = false;

            dataGridMountStatus.Columns[0].SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridMountStatus.Columns[1].SortMode = DataGridViewColumnSortMode.NotSortable;
        }

        /// <summary>
        /// Binds one LabelTemplate to each axis enable/disable button. It must run before
        /// UpdateEnableDisableLabels.
        /// </summary>
        private void CreateLabelTemplates()
        {
            _enableAxis0Template = new LabelTemplate(buttonEnableAxis0);
            _enableAxis1Template = new LabelTemplate(buttonEnableAxis1);
            _disableAxis0Template = new LabelTemplate(buttonDisableAxis0);
            _disableAxis1Template = new LabelTemplate(buttonDisableAxis1);
        }

        /// <summary>
        /// Returns true at once when a camera exists. Otherwise it shows a three-button dialog:
        /// Cancel returns false, "Continue without camera" returns true, and "Setup camera..."
        /// opens the settings dialog on the Camera1 page and then returns whether a camera now
        /// exists. ownerForm is used only as the owner of the settings dialog.
        /// </summary>
        public static bool PromptIfNoCameraSelected(Form ownerForm)
        {
            if (!App.Camera.Exists())
            {
                var msg = new ThemedMessageBox(true);
                msg.Caption = "Camera not configured";
                msg.Message = "This feature requires a camera driver to be selected.";
                msg.AddButton("Setup camera...", DialogResult.OK);
                msg.AddButton("Continue without camera", DialogResult.Ignore);
                msg.AddCancelButton("Cancel", DialogResult.Cancel);
                msg.SetIconType(MessageBoxIcon.Warning);
                var dlgResult = msg.ShowDialog();
                if (dlgResult == DialogResult.Cancel)
                {
                    // Return false, camera is required but the user does not choose to configure it.
                    return false;
                }
                else if (dlgResult == DialogResult.Ignore)
                {
                    // Ignore missing camera, but return true
                    return true;
                }
                // Any dialog result other than Cancel or Ignore reaches this point, including OK.
                SettingsForm.ShowSettingsDialog(ownerForm, SettingsPageId.Camera1);
                if (!App.Camera.Exists())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Names the axes RA and Dec by default, or Az and Alt when the pointing model reports an
        /// alt-az mount. Each name goes into the "axisName" slot of the matching enable and disable
        /// button templates.
        /// </summary>
        private void UpdateEnableDisableLabels()
        {
            string axisName0 = "RA";
            string axisName1 = "Dec";
            if (App.MountManager.PointXP.Core.IsAltAz)
            {
                axisName0 = "Az";
                axisName1 = "Alt";
            }

            _enableAxis0Template.Set("axisName", axisName0);
            _enableAxis1Template.Set("axisName", axisName1);
            _disableAxis0Template.Set("axisName", axisName0);
            _disableAxis1Template.Set("axisName", axisName1);
        }

        /// <summary>
        /// Copies every sky chart setting onto the viewer. SetupSkyViewer registers it so it runs
        /// again whenever those settings change.
        /// </summary>
        private void SettingsToSkyViewer(ucNewSkyViewer skyViewer)
        {
            SkyChartSettings set = App.GuiSettings.SkyChart;
            skyViewer.FlipEastWest = set.FlipEastWest;
            skyViewer.ShowAltAzGrid = set.ShowAltAzGrid;
            skyViewer.ShowRaDecGrid = set.ShowRaDecGrid;
            skyViewer.ShowStars = set.ShowStars;
            skyViewer.ShowNgcObjects = set.ShowNgcObjects;
            skyViewer.ShowSolarSystemObjects = set.ShowSolarSystemObjects;
            skyViewer.ShowGalacticPlane = set.ShowGalacticPlane;
            skyViewer.ShowLocalHorizon = set.ShowLocalHorizon;
            skyViewer.ShowZenith = set.ShowZenith;
            skyViewer.ShowMeridian = set.ShowMeridian;
            skyViewer.ShowConstellationLines = set.ShowConstellationLines;
            skyViewer.ShowLabels = set.ShowLabels;
            skyViewer.FaintestMag = set.FaintestMag;

            // Turns seconds into milliseconds. For example 2.5 s becomes 2500 ms, and the int cast
            // drops any fractional millisecond.
            skyViewer.CachedBitmapRefreshIntervalMsec = (int)(set.RefreshIntervalSeconds.Value*1000);
        }

        /// <summary>
        /// The reverse of SettingsToSkyViewer, writing the viewer's display options back into the
        /// settings. The refresh interval is read from settings but never written back here.
        /// </summary>
        private void SkyViewerToSettings(ucNewSkyViewer skyViewer)
        {
            SkyChartSettings set = App.GuiSettings.SkyChart;
            set.FlipEastWest.Set(skyViewer.FlipEastWest);
            set.ShowAltAzGrid.Set(skyViewer.ShowAltAzGrid);
            set.ShowRaDecGrid.Set(skyViewer.ShowRaDecGrid);
            set.ShowStars.Set(skyViewer.ShowStars);
            set.ShowNgcObjects.Set(skyViewer.ShowNgcObjects);
            set.ShowSolarSystemObjects.Set(skyViewer.ShowSolarSystemObjects);
            set.ShowGalacticPlane.Set(skyViewer.ShowGalacticPlane);
            set.ShowLocalHorizon.Set(skyViewer.ShowLocalHorizon);
            set.ShowZenith.Set(skyViewer.ShowZenith);
            set.ShowMeridian.Set(skyViewer.ShowMeridian);
            set.ShowConstellationLines.Set(skyViewer.ShowConstellationLines);
            set.ShowLabels.Set(skyViewer.ShowLabels);
            set.FaintestMag.Set(skyViewer.FaintestMag);
        }

        /// <summary>
        /// Builds a fresh sky viewer, fills the sky viewer tab page with it, and publishes it as
        /// Gui.SkyViewer. The viewer shows 120 degrees per edge and loads the NGC catalogue CSV.
        /// Panning and zooming are turned off on platforms other than Windows.
        /// </summary>
        private void SetupSkyViewer()
        {
            var skyViewer = new ucNewSkyViewer();
            skyViewer.Dock = DockStyle.Fill;
            skyViewer.UseCurrentJulianDay = true;
            // The callback copies the settings into the viewer and repaints it each time the sky
            // chart settings report a change.
            App.GuiSettings.SkyChart.SetAndTrackChanges(() =>
            {
                this.SettingsToSkyViewer(skyViewer);
                skyViewer.Invalidate();
            });
            skyViewer.SkyViewerMouseClick += SkyViewer_SkyViewerMouseClick;
            skyViewer.DegsPerEdge = 120;
            skyViewer.LoadCsvObjects(Paths.Fenrefen.NgcCatalog);

            if (!Platform.IsWindows)
            {
                skyViewer.CanPan = false;
                skyViewer.CanZoom = false;
            }
            
            WinFormsThemer.ApplyTheme(skyViewer.ContextMenuStrip);

            // Removes anything already on the tab page so it holds only the new viewer.
            tabPageSkyViewer.Controls.Clear();
            tabPageSkyViewer.Controls.Add(skyViewer);
            // Must be set before UpdateSkyViewerFromConfig runs below, because that method works
            // through Gui.SkyViewer.
            Gui.SkyViewer = skyViewer;

            // Site changes in the configuration move the viewer's observer location from now on.
            // The direct call applies the current site right away.
            App.Settings.ConfigChanged += UpdateSkyViewerFromConfig;
            UpdateSkyViewerFromConfig();

            skyViewer.DrawQuickOverlayCallback = SkyViewerDrawQuickOverlay;
        }

        /// <summary>
        /// Draws the quick overlay from the latest mount status in three parts. First a blinking
        /// yellow cross on the target, then an orange curve for the azimuth wrap limit, then the
        /// dome slit outline when a dome is connected.
        /// </summary>
        private void SkyViewerDrawQuickOverlay(Graphics g)
        {
            MountManagerStatus status = App.MountManager.GetLatestStatus();

            // Target
            RaDec target = status.TargetRaDecAppNow?.NowToJ2000();
            if (target != null)
            {
                AltAz altaz = target.ToAltAz(Gui.SkyViewer.ObserverLocation, status.JulianDate);
                PointF pt = Gui.SkyViewer.AltAzToXY(altaz);
                float rad = 3;
                // Makes the cross blink once a second. |ms - 500| runs from 500 down to 0 and
                // back, so clr = 128 + 128*d/500 (integer maths) ranges from 128 to 256. For
                // example ms = 250 gives d = 250 and clr = 192, while ms = 0 gives 256, which is
                // clamped to 255.
                int ms = DateTime.Now.Millisecond;
                ms = Math.Abs(ms - 500);
                int clr = 128 + 128 * ms / 500;
                if (clr < 0) clr = 0;
                if (clr > 255) clr = 255;
                using (Pen pen = new Pen(Color.FromArgb(clr, clr, 0)))
                {
                    g.DrawLine(pen, pt.X - rad, pt.Y - rad, pt.X + rad, pt.Y + rad);
                    g.DrawLine(pen, pt.X + rad, pt.Y - rad, pt.X - rad, pt.Y + rad);
                }
            }

            // Traces the wrap limit by sampling the pointing model at the wrap minimum angle for a
            // range of values, converting each result to alt-az, and joining neighbouring samples
            // that are above the horizon.
            double wrapMin = App.MountManager.AzmWrapMinLimit.Rads;
            double raMin = 0;
            double decMin = 0;

            PointF prevPt = new PointF(float.NaN, float.NaN);

            // i runs from 0 to 30 inclusive, so there are 31 samples spaced pi/30 (6 degrees)
            // apart.
            int numPoints = 30;
            for (int i = 0; i <= numPoints; i++)
            {
                // i = 0 gives -pi/2, i = 15 gives 0, and i = 30 gives +pi/2.
                double decrad = -Math.PI / 2 + Math.PI * i / numPoints;
                App.MountManager.PointXP.EncoderToCelestial(
                    AstroTime.Lmst(Gui.SkyViewer.JulianDay, Gui.SkyViewer.ObserverLocation.Longitude).Rads,
                    Gui.SkyViewer.JulianDay,
                    decrad,
                    wrapMin,
                    ref raMin,
                    ref decMin);
                AltAz minRaAltAz = RaDec.FromRads(raMin, decMin).ToAltAz(Gui.SkyViewer.ObserverLocation, Gui.SkyViewer.JulianDay);
                // Only points above the horizon are drawn. A line is drawn only when the previous
                // point was also kept.
                if (minRaAltAz.Alt.Rads > 0)
                {
                    PointF ptwrap = Gui.SkyViewer.AltAzToXY(minRaAltAz.Alt.Rads, minRaAltAz.Az.Rads);
                    if (!float.IsNaN(prevPt.X))
                    {
                        g.DrawLine(Pens.Orange, prevPt.X, prevPt.Y, ptwrap.X, ptwrap.Y);
                    }
                    prevPt = ptwrap;
                }
                else
                {
                    // The NaN sentinel breaks the curve, so no segment is drawn across a stretch
                    // below the horizon.
                    prevPt = new PointF(float.NaN, float.NaN);
                }
            }

            // Dome slit
            if (App.DomeManager.Exists && App.DomeManager.IsConnected)
            {
                // The dome's rotation outline uses orange-red and the window opening uses green.
                Pen domeAzmPen = Pens.OrangeRed;
                Pen slitGoodPen = Pens.Green; 

                MotionControllerAxis domeWindow = App.DomeManager.MotionController.Axis.DomeWindow;
                MotionControllerAxis domeRotation = App.DomeManager.MotionController.Axis.DomeRotation;

                // The slit is drawn 16 degrees wide at the horizon. Its azimuth is the dome
                // rotation position minus the pointing model's PhiEncOffset, and its outline runs
                // from altitude 0 to 100 degrees.
                Angle slitWidthAtHorizon = Angle.FromDegs(16);
                Angle slitAzm = domeRotation.StdPosition - Angle.FromRads(App.MountManager.PointXP.PhiEncOffset);
                SkyViewerDrawRectangularSlit(g, domeAzmPen, slitWidthAtHorizon, slitAzm, Angle.Zero, Angle.FromDegs(100));
                // The window band is drawn 10 degrees above and below the window axis position,
                // and only when that axis exists.
                if (domeWindow.Exists)
                {
                    Angle windowAlt = domeWindow.StdPosition;
                    Angle windowHalfHeight = Angle.FromDegs(10);
                    SkyViewerDrawRectangularSlit(g, slitGoodPen, slitWidthAtHorizon, slitAzm, windowAlt - windowHalfHeight, windowAlt + windowHalfHeight);
                }
            }
        }
        /// <summary>
        /// Draws a slit as a four-sided outline. Altitude is mapped to a polar radius r = (90 -
        /// alt)/90, so the horizon is r = 1, the zenith is r = 0 and 100 degrees is r of about
        /// -0.111. A rectangle is built in Cartesian space around the line between the bottom and
        /// top points, and each corner is mapped back with alt = (1 - r)*pi/2 before it is plotted.
        /// Gui.SkyViewer must already be set.
        /// </summary>
        private static void SkyViewerDrawRectangularSlit(Graphics g, Pen slitPen, Angle slitWidthAtHorizon, Angle slitAzm, Angle slitBottomAlt, Angle slitTopAlt)
        {
            // Alt/Az to xy is trivial - easiest to do all calculations in polar, flip only the final points from polar to cartesian
            double minWidth = slitWidthAtHorizon.Rads;
            double rTopAlt = (90 - slitTopAlt.Degs) / 90;
            double rBottomAlt = (90 - slitBottomAlt.Degs) / 90;
            var pointBottom = MathUtil.PolarToCartesian(rBottomAlt, slitAzm.Rads);
            var pointTop = MathUtil.PolarToCartesian(rTopAlt, slitAzm.Rads);
            // The rectangle's width is the chord that the slit angle spans on the unit circle. For
            // 16 degrees this is 2*sin(8 degrees), about 0.278.
            double minHeight = 2*Math.Sin(slitWidthAtHorizon.Rads / 2);
            // The four corners come back indexed 0 to 3 and are converted back one at a time.
            var minBoundingBox = MinimumBoundingRectangle.MakeBoundingRectangleAroundLine(new[] {pointBottom, pointTop}, minHeight);
            var polar0 = MathUtil.CartesianToPolar(minBoundingBox[0].Item1, minBoundingBox[0].Item2);
            var polar1 = MathUtil.CartesianToPolar(minBoundingBox[1].Item1, minBoundingBox[1].Item2);
            var polar2 = MathUtil.CartesianToPolar(minBoundingBox[2].Item1, minBoundingBox[2].Item2);
            var polar3 = MathUtil.CartesianToPolar(minBoundingBox[3].Item1, minBoundingBox[3].Item2);
            PointF pt0 = Gui.SkyViewer.AltAzToXY((1-polar0.Item1)*Math.PI/2, polar0.Item2);
            PointF pt1 = Gui.SkyViewer.AltAzToXY((1-polar1.Item1)*Math.PI/2, polar1.Item2);
            PointF pt2 = Gui.SkyViewer.AltAzToXY((1-polar2.Item1)*Math.PI/2, polar2.Item2);
            PointF pt3 = Gui.SkyViewer.AltAzToXY((1-polar3.Item1)*Math.PI/2, polar3.Item2);
            // The corners are joined in the order 0-1-2-3-0 to close the outline.
            g.DrawLine(slitPen, pt0, pt1);
            g.DrawLine(slitPen, pt1, pt2);
            g.DrawLine(slitPen, pt2, pt3);
            g.DrawLine(slitPen, pt3, pt0);
        }

        /// <summary>
        /// Applies automatic tab ordering to every left tab page, and then to the advanced,
        /// tracking and goto pages.
        /// </summary>
        private void SetupAutoTabOrder()
        {
            foreach (TabPage page in tabControlLeft.TabPages)
            {
                AutoTabOrder.Apply(page);
            }

            AutoTabOrder.Apply(tabPageMountAdvanced);
            AutoTabOrder.Apply(tabPageTracking);
            AutoTabOrder.Apply(tabPageGoto);
        }

        /// <summary>
        /// Copies the form's BackColor onto any MdiClient found among the form's direct child
        /// controls. Nested controls are not searched.
        /// </summary>
        private void FixMdiBackgroundColor()
        {
            // Find the MDI client and set its background color manually
            foreach (var control in Controls)
            {
                MdiClient mdiClient = control as MdiClient;
                if (mdiClient != null)
                {
                    mdiClient.BackColor = BackColor;
                }
            }
        }

        private void SkyViewer_SkyViewerMouseClick(AltAz altAz, RaDec raDec, HaDec haDec, string name, bool hasMag, double mag)
        {
            // Keep the main form's RA/Dec text boxes in sync with the sky viewer.
            textBoxRa.Text = raDec.Ra.ToHms();
            // Dec is written in d:m:s, and the J2000 radio button is selected so the boxes are
            // read as J2000.
            textBoxDec.Text = raDec.Dec.ToDms();
            radioRaDecJ2000.Checked = true;

            // Update the "selected target" form, and show it near the mouse if it's hidden
            _selectedTargetForm.TargetName = name;
            _selectedTargetForm.TargetRaDec = raDec;
            // Old rows are cleared first so that rows from an earlier click don't pile up.
            _selectedTargetForm.ClearRows();
            _selectedTargetForm.AddRow("Name", name);
            // The magnitude row appears only when the clicked object has one.
            if (hasMag)
            {
                _selectedTargetForm.AddRow("Magnitude", mag.ToString("0.00"));
            }
            _selectedTargetForm.AddRow("RA (J2000)", raDec.Ra.ToHms());
            _selectedTargetForm.AddRow("Dec (J2000)", raDec.Dec.ToDms());
            _selectedTargetForm.AddRow("HA", haDec.Ha.ToHms());
            _selectedTargetForm.AddRow("Azimuth", altAz.Az.ToDms());
            _selectedTargetForm.AddRow("Altitude", altAz.Alt.ToDms());

            // The window is placed only when it becomes visible. If it is already open it keeps
            // its position and only its contents change.
            if (!_selectedTargetForm.Visible)
            {
                _selectedTargetForm.Show();
                // Placed 5 pixels below and to the right of the mouse, then moved into the working
                // area of the screen under the mouse.
                _selectedTargetForm.SetDesktopLocation(MousePosition.X + 5, MousePosition.Y + 5);
                GuiUtil.MoveFormIntoRegion(_selectedTargetForm, Screen.FromPoint(MousePosition).WorkingArea);
            }
        }

        /// <summary>
        /// Sets the viewer's observer location from the configured latitude and longitude and
        /// repaints it. It needs Gui.SkyViewer to be set, and it runs on every ConfigChanged event.
        /// </summary>
        private void UpdateSkyViewerFromConfig()
        {
            Ralrivik4Settings set = App.Settings;
            Gui.SkyViewer.ObserverLocation = new LatLon(set.Latitude, set.Longitude);
            Gui.SkyViewer.Invalidate();
        }
    }
}

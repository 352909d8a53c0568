using System;
using System.Drawing;
using System.Windows.Forms;
using AltaNix.Controls;
using AltaNix.Controls.CustomTabControl;
using static FENREFEN.GUI.Controls.ControlLayout;

namespace FENREFEN
{
    public partial class Ralrivik4MainForm
    {
        private System.Windows.Forms.Timer timerUpdateMountManager;
        private System.Windows.Forms.Timer timerWriteTelemetry;
        private FlowLayoutPanel panelStatusBar;
        private Button buttonStatusBarMount, buttonStatusBarDome, buttonStatusBarFocuser1, buttonStatusBarRotator1, buttonStatusBarTemperature,
            buttonStatusBarFans, buttonStatusBarM3, buttonStatusBarCover, buttonStatusBarSun;
        private TabPage tabPageMount, tabPageFocus, tabPageRotate, tabPageTemperature, tabPageM3, tabPageMirrorCover, tabPageDome, tabPageCamera;
        private Button buttonConnect, buttonDisconnect, buttonStop, buttonTrackingOn;
        private ucMenuButton menuButtonMountCommands;
        private CheckBox checkBoxShowRms, checkBoxShowNativeFollowingError;
        private RadioButton radioRaDecApparent;
        private TextBox textBoxGotoAltitude, textBoxGotoAzimuth;
        private NumericUpDown numericDeltaTime, numericSpiralOffsetArcmin, numericSlewTimeConstant;
        private Label labelAzmRegionValues;
        private Button buttonCameraExpose;
        private TalviRen.UserControls.ucDoubleUpDown numericCameraExposureLengthSec;
        private CheckBox checkBoxDarkFrame, checkBoxCameraSynchronousPulsing;
        private TextBox textBoxCameraEndDelay;
        private ToolStripMenuItem continuousExposuresToolStripMenuItem, shutterMovementToolStripMenuItem, flatPanelToolStripMenuItem,
            dewHeaterToolStripMenuItem, synchronousPulsingToolStripMenuItem;
        private GUI.Controls.ucRotatorControl ucRotatorControl1;
        private GUI.Controls.ucM3Control ucM3Control1;
        private GUI.Controls.ucDomeControl ucDomeControl1;
        private GUI.Controls.ucMirrorCoverControl ucMirrorCoverControl1;
        private GUI.Controls.ucTemperatureGraph ucTemperatureGraph1;

        /// <summary>
        /// The plainest layout: the left tab control holds the device tabs, the right one the sky
        /// chart and graphs; each tab's controls flow in rows.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            timerRefresh = new System.Windows.Forms.Timer(components) { Interval = 250 };
            timerRefresh.Tick += timerRefresh_Tick;
            timerUpdateMountManager = new System.Windows.Forms.Timer(components) { Interval = 20, Enabled = true };
            timerUpdateMountManager.Tick += timerUpdateMountManager_Tick;
            timerWriteTelemetry = new System.Windows.Forms.Timer(components) { Interval = 500, Enabled = true };
            timerWriteTelemetry.Tick += timerWriteTelemetry_Tick;

            // Mount tab
            buttonConnect = MakeButton("Connect", buttonConnect_Click);
            buttonDisconnect = MakeButton("Disconnect", buttonDisconnect_Click);
            buttonEnableAxis0 = MakeButton("Enable {axisName}", buttonEnableAxis0_Click);
            buttonDisableAxis0 = MakeButton("Disable {axisName}", buttonDisableAxis0_Click);
            buttonEnableAxis1 = MakeButton("Enable {axisName}", buttonEnableAxis1_Click);
            buttonDisableAxis1 = MakeButton("Disable {axisName}", buttonDisableAxis1_Click);
            buttonStop = MakeButton("STOP", buttonStop_Click);
            buttonTrackingOn = MakeButton("Start tracking", buttonTrackingOn_Click);
            contextMenuMountCommands = new ContextMenuStrip(components);
            contextMenuMountCommands.Items.AddRange(new ToolStripItem[] {
                MakeItem("Find home", homeMountToolStripMenuItem_Click),
                MakeItem("Go to park position", goToParkPositionToolStripMenuItem_Click),
                MakeItem("Set park position", setParkPositionToolStripMenuItem_Click),
                MakeItem("Offsets...", mountOffsetsToolStripMenuItem1_Click) });
            menuButtonMountCommands = new ucMenuButton { Text = "Commands", AutoSize = true, Menu = contextMenuMountCommands };
            dataGridMountStatus = new DataGridView { Width = 440, Height = 560, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            dataGridMountStatus.Columns.Add("Name", "Name");
            dataGridMountStatus.Columns.Add("Value", "Value");
            tabPageMount = MakeTab("Mount",
                Row(buttonConnect, buttonDisconnect, MakeButton("Select devices...", buttonSelectDevices_Click), MakeButton("Mount setup...", buttonMountSetup_Click)),
                Row(buttonEnableAxis0, buttonDisableAxis0, buttonEnableAxis1, buttonDisableAxis1),
                Row(buttonStop, buttonTrackingOn, MakeButton("Find home", buttonMountFindHome_Click), menuButtonMountCommands),
                dataGridMountStatus);

            // Goto tab
            textBoxRa = new TextBox { Width = 120 };
            textBoxDec = new TextBox { Width = 120 };
            radioRaDecJ2000 = new RadioButton { Text = "J2000", Checked = true, AutoSize = true };
            radioRaDecApparent = new RadioButton { Text = "Apparent", AutoSize = true };
            textBoxGotoAltitude = new TextBox { Width = 120 };
            textBoxGotoAzimuth = new TextBox { Width = 120 };
            tabPageGoto = MakeTab("Goto",
                Row(MakeLabel("RA"), textBoxRa, MakeLabel("Dec"), textBoxDec),
                Row(radioRaDecJ2000, radioRaDecApparent),
                Row(MakeButton("Goto RA/Dec", buttonGotoRaDec_Click), MakeButton("Sync", buttonSync_Click), MakeButton("Add to model", buttonAddToModel_Click)),
                Row(MakeLabel("Alt"), textBoxGotoAltitude, MakeLabel("Azm"), textBoxGotoAzimuth),
                Row(MakeButton("Goto Alt/Az", buttonGotoAltAz_Click), MakeButton("Stop", buttonStop_Click)));

            // MountAdvanced tab
            numericDeltaTime = new NumericUpDown { Width = 80, DecimalPlaces = 1, Maximum = 3600, Value = 1 };
            numericSpiralOffsetArcmin = new NumericUpDown { Width = 80, DecimalPlaces = 1, Maximum = 600, Value = 5 };
            numericSpiralOffsetArcmin.ValueChanged += numericSpiralOffsetArcmin_ValueChanged;
            buttonAzmRangeDirection = new TalviRen.UserControls.ucCyclicButton { AutoSize = true };
            numericAzmRangeBoundary = new TalviRen.UserControls.ucDoubleUpDown { Width = 90, DecimalPlaces = 3, Minimum = -720, Maximum = 720 };
            labelAzmRegionValues = MakeLabel("");
            numericSlewTimeConstant = new NumericUpDown { Width = 80, DecimalPlaces = 2, Maximum = 100, Value = 1 };
            tabPageMountAdvanced = MakeTab("Mount Advanced",
                Row(MakeLabel("Time offset (sec)"), numericDeltaTime, MakeButton("-", buttonMinusTime_Click), MakeButton("+", buttonPlusTime_Click)),
                Row(MakeLabel("Spiral (arcmin)"), numericSpiralOffsetArcmin, MakeButton("Reset", buttonSpiralReset_Click),
                    MakeButton("Prev", buttonSpiralPrev_Click), MakeButton("Next", buttonSpiralNext_Click)),
                Row(MakeLabel("Azimuth"), buttonAzmRangeDirection, numericAzmRangeBoundary, MakeButton("Apply", buttonApplyWrapRegion_Click)),
                Row(MakeLabel("Wrap region:"), labelAzmRegionValues),
                Row(MakeLabel("Slew time constant"), numericSlewTimeConstant, MakeButton("Apply", buttonApplySlewTimeConstant_Click)),
                Row(MakeButton("Offsets...", buttonMoreOffsets_Click)));

            // Device tabs
            ucFocusControl1 = new FENREFEN.Forms.ucFocusControl { Dock = DockStyle.Fill };
            tabPageFocus = MakeTab("Focus", ucFocusControl1);
            ucRotatorControl1 = new GUI.Controls.ucRotatorControl { Dock = DockStyle.Fill };
            tabPageRotate = MakeTab("Rotate", ucRotatorControl1);
            ucTempControl1 = new GUI.Controls.ucTemperatureControl { Dock = DockStyle.Fill };
            tabPageTemperature = MakeTab("Temperature", ucTempControl1);
            ucM3Control1 = new GUI.Controls.ucM3Control { Dock = DockStyle.Fill };
            tabPageM3 = MakeTab("M3", ucM3Control1);
            ucMirrorCoverControl1 = new GUI.Controls.ucMirrorCoverControl { Dock = DockStyle.Fill };
            tabPageMirrorCover = MakeTab("Mirror Cover", ucMirrorCoverControl1);
            ucDomeControl1 = new GUI.Controls.ucDomeControl { Dock = DockStyle.Fill };
            tabPageDome = MakeTab("Dome", ucDomeControl1);

            // Camera tab
            numericCameraExposureLengthSec = new TalviRen.UserControls.ucDoubleUpDown { Width = 80, DecimalPlaces = 2, Maximum = 3600, Value = 1 };
            checkBoxDarkFrame = new CheckBox { Text = "Dark", AutoSize = true };
            checkBoxCameraSynchronousPulsing = new CheckBox { Text = "Synchronous pulsing", AutoSize = true };
            textBoxCameraEndDelay = new TextBox { Width = 60, Text = "0" };
            buttonCameraExpose = MakeButton("Expose", buttonCameraExpose_Click);
            fitsViewer = new SimpleFits.FitsViewControl { Width = 440, Height = 440 };
            tabPageCamera = MakeTab("Camera",
                Row(MakeButton("Connect", buttonCameraConnect_Click), MakeButton("Disconnect", buttonCameraDisconnect_Click), MakeButton("Setup...", buttonCameraSetup_Click)),
                Row(MakeLabel("Exposure (sec)"), numericCameraExposureLengthSec, checkBoxDarkFrame, checkBoxCameraSynchronousPulsing),
                Row(MakeLabel("End delay (sec)"), textBoxCameraEndDelay, buttonCameraExpose, MakeButton("Abort", buttonCameraAbortExposure_Click)),
                fitsViewer);

            tabControlLeft = new CustomTabControl { Dock = DockStyle.Left, Width = 560 };
            tabControlLeft.TabPages.AddRange(new[] { tabPageMount, tabPageGoto, tabPageMountAdvanced, tabPageFocus, tabPageRotate,
                tabPageTemperature, tabPageM3, tabPageMirrorCover, tabPageDome, tabPageCamera });

            // Right side: sky chart, tracking graph, temperature graph
            tabPageSkyViewer = new TabPage("Sky");
            tabPageSkyViewer.DoubleClick += tabPageSkyViewer_DoubleClick;
            graphError = new ZedGraph.ZedGraphControl { Dock = DockStyle.Fill };
            checkBoxShowRms = new CheckBox { Text = "Show RMS", AutoSize = true };
            checkBoxShowRms.CheckedChanged += checkBoxShowRms_CheckedChanged;
            checkBoxShowNativeFollowingError = new CheckBox { Text = "Show following error", AutoSize = true };
            checkBoxShowNativeFollowingError.CheckedChanged += checkBoxShowNativeFollowingError_CheckedChanged;
            var trackingOptions = Row(checkBoxShowRms, checkBoxShowNativeFollowingError);
            trackingOptions.Dock = DockStyle.Top;
            tabPageTracking = new TabPage("Tracking");
            tabPageTracking.Controls.Add(graphError);
            tabPageTracking.Controls.Add(trackingOptions);
            ucTemperatureGraph1 = new GUI.Controls.ucTemperatureGraph { Dock = DockStyle.Fill };
            tabPageTemperatureGraph = new TabPage("Temperature Graph");
            tabPageTemperatureGraph.Controls.Add(ucTemperatureGraph1);
            tabControlRight = new CustomTabControl { Dock = DockStyle.Fill };
            tabControlRight.TabPages.AddRange(new[] { tabPageSkyViewer, tabPageTracking, tabPageTemperatureGraph });

            // Status bar
            buttonStatusBarMount = MakeStatusButton(buttonStatusBarMount_Click);
            buttonStatusBarDome = MakeStatusButton(buttonStatusBarDome_Click);
            buttonStatusBarFocuser1 = MakeStatusButton(buttonStatusBarFocuser1_Click);
            buttonStatusBarRotator1 = MakeStatusButton(buttonStatusBarRotator1_Click);
            buttonStatusBarTemperature = MakeStatusButton(buttonStatusBarTemperature_Click);
            buttonStatusBarFans = MakeStatusButton(buttonStatusBarFans_Click);
            buttonStatusBarM3 = MakeStatusButton(buttonStatusBarM3_Click);
            buttonStatusBarCover = MakeStatusButton(buttonStatusBarCover_Click);
            buttonStatusBarSun = MakeStatusButton(buttonStatusBarSun_Click);
            panelStatusBar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 30 };
            panelStatusBar.Controls.AddRange(new Control[] { buttonStatusBarMount, buttonStatusBarDome, buttonStatusBarFocuser1, buttonStatusBarRotator1,
                buttonStatusBarTemperature, buttonStatusBarFans, buttonStatusBarM3, buttonStatusBarCover, buttonStatusBarSun });

            // Menus
            joystickControlToolStripMenuItem = MakeItem("Joystick control", joystickControlToolStripMenuItem_Click);
            continuousExposuresToolStripMenuItem = MakeItem("Continuous exposures", null, true);
            shutterMovementToolStripMenuItem = MakeItem("Shutter movement", null, true);
            flatPanelToolStripMenuItem = MakeItem("Flat panel", null, true);
            dewHeaterToolStripMenuItem = MakeItem("Dew heater", null, true);
            synchronousPulsingToolStripMenuItem = MakeItem("Synchronous pulsing", null, true);
            utilitiesToolStripMenuItem = MakeMenu("Utilities",
                MakeItem("Device Manager", deviceManagerToolStripMenuItem_Click),
                MakeItem("Network Connections", networkConnectionsToolStripMenuItem_Click),
                MakeItem("USB log viewer", usbLogViewerToolStripMenuItem_Click),
                MakeItem("Network time", networkTimeToolStripMenuItem1_Click));
            debugToolStripMenuItem = MakeMenu("Debug",
                MakeItem("Throw GUI error", throwGUIErrorToolStripMenuItem_Click),
                MakeItem("Throw multiple GUI errors on timer", throwMultipleGUIErrorsOnTimerToolStripMenuItem_Click),
                MakeItem("Throw thread error", throwThreadErrorToolStripMenuItem_Click),
                MakeItem("Raise notification from thread", raiseNotificationFromThreadToolStripMenuItem_Click),
                MakeItem("GC.Collect", gcCollectToolStripMenuItem_Click));
            var helpToolStripMenuItem = MakeMenu("Help",
                MakeItem("Log", logToolStripMenuItem1_Click),
                MakeItem("Version history", versionHistoryToolStripMenuItem_Click),
                MakeItem("About", aboutToolStripMenuItem_Click));
            helpToolStripMenuItem.MouseDown += helpToolStripMenuItem_MouseDown;
            menuTop = new MenuStrip();
            menuTop.Items.AddRange(new ToolStripItem[] {
                MakeMenu("File",
                    MakeItem("Settings...", settingsToolStripMenuItem_Click),
                    MakeItem("View active hardware", viewActiveHardwareToolStripMenuItem_Click),
                    MakeItem("Log", logToolStripMenuItem_Click),
                    MakeItem("Notifications", notificationsToolStripMenuItem_Click),
                    MakeItem("Logs folder", logsToolStripMenuItem_Click),
                    MakeItem("Python scripting samples", pythonScriptingToolStripMenuItem_Click)),
                MakeMenu("Mount",
                    MakeItem("Find home", homeMountToolStripMenuItem_Click),
                    MakeItem("Home azimuth", homeAzimuthToolStripMenuItem_Click),
                    MakeItem("Home altitude", homeAltitudeToolStripMenuItem_Click),
                    MakeItem("Go to park position", goToParkPositionToolStripMenuItem_Click),
                    MakeItem("Set park position", setParkPositionToolStripMenuItem_Click),
                    MakeItem("Jog", jogToolStripMenuItem_Click),
                    joystickControlToolStripMenuItem,
                    MakeItem("Offsets", mountOffsetsToolStripMenuItem_Click),
                    MakeItem("Axis positions", axisPositionsToolStripMenuItem_Click),
                    MakeItem("Show full mount status", showFullMountStatusToolStripMenuItem_Click),
                    MakeItem("Tracking error scatter plot", trackingErrorScatterPlotToolStripMenuItem_Click),
                    MakeItem("Current target path graph", currentTargetPathGraphToolStripMenuItem_Click),
                    MakeItem("Multi-step goto", multistepGotoToolStripMenuItem_Click),
                    MakeItem("Set pre-slew waypoint", setPreslewWaypointToolStripMenuItem_Click),
                    MakeItem("Slew demo", slewDemoToolStripMenuItem_Click),
                    MakeItem("Dynamic leveling", dynamicLevelingToolStripMenuItem_Click),
                    MakeItem("Mount manager options", mountManagerOptionsToolStripMenuItem_Click),
                    MakeItem("Update mount limits in sky chart", updateMountLimitsInSkyViewerToolStripMenuItem_Click),
                    MakeItem("Show solar avoidance zones", showSolarAvoidanceZonesToolStripMenuItem_Click),
                    MakeItem("Site info", siteInfoToolStripMenuItem_Click)),
                MakeMenu("Targets",
                    MakeItem("Find targets", findTargetsToolStripMenuItem_Click),
                    MakeItem("Track satellite", trackSatelliteToolStripMenuItem_Click),
                    MakeItem("Track asteroid/comet", trackAsteroidcometToolStripMenuItem_Click),
                    MakeItem("Virtual eyepiece", virtualEyepieceToolStripMenuItem_Click)),
                MakeMenu("Model",
                    MakeItem("Build pointing model", buildPointingModelToolStripMenuItem_Click),
                    MakeItem("PointXP model", pointXPModelToolStripMenuItem_Click),
                    MakeItem("Save pointing model as default", savePointingModelAsDefaultToolStripMenuItem_Click),
                    MakeItem("Clear pointing model", clearPointingModelToolStripMenuItem_Click),
                    MakeItem("Polar align (STI method)", polarAlignSTIMethodToolStripMenuItem_Click),
                    MakeItem("Polar align (model method)", polarAlignfancyMethodToolStripMenuItem_Click),
                    MakeItem("Polar alignment monitor", polarAlignMonitorToolStripMenuItem_Click)),
                MakeMenu("Camera",
                    continuousExposuresToolStripMenuItem, shutterMovementToolStripMenuItem, flatPanelToolStripMenuItem,
                    dewHeaterToolStripMenuItem, synchronousPulsingToolStripMenuItem,
                    MakeItem("Subframe/binning...", subframeBinningToolStripMenuItem_Click),
                    MakeItem("Save image as...", saveImageAsToolStripMenuItem_Click),
                    MakeItem("Filter wheel control", filterWheelControlToolStripMenuItem_Click)),
                MakeMenu("Tools",
                    MakeItem("Jog dome", jogDomeToolStripMenuItem_Click),
                    MakeItem("Temperature regulation", temperatureRegulationToolStripMenuItem_Click),
                    MakeItem("Network time", networkTimeToolStripMenuItem_Click),
                    MakeItem("Data analyzer", dataAnalyzerToolStripMenuItem_Click),
                    MakeItem("Performance stats", performanceStatsToolStripMenuItem_Click),
                    MakeItem("Run AutoTuner", runAutoTunerToolStripMenuItem_Click),
                    MakeItem("Start TCP server", startTCPServerToolStripMenuItem_Click),
                    MakeItem("Stop TCP server", stopTCPServerToolStripMenuItem_Click),
                    MakeItem("ACR controller settings", aCRControllerSettingsToolStripMenuItem_Click),
                    MakeItem("ACR terminal", acrTerminalToolStripMenuItem_Click),
                    MakeItem("Motion controller tester", motionControllerTesterToolStripMenuItem_Click),
                    MakeItem("L-Mount terminal", lmountTerminalToolStripMenuItem_Click),
                    MakeItem("L-Mount tuning", lmountTuningToolStripMenuItem_Click),
                    MakeItem("Enable comm logging", enableCommLoggingToolStripMenuItem_Click),
                    MakeItem("Enable motion controller logging", enableMotionControllerLoggingToolStripMenuItem_Click),
                    MakeItem("Maestro driver options", maestroHighFreqLoggingToolStripMenuItem_Click),
                    MakeItem("Maestro: resync aux timestamp", maestroEnableResyncAuxTimestampToolStripMenuItem_Click),
                    MakeItem("Maestro: disable aux timestamp", maestroDisableAuxTimestampToolStripMenuItem_Click),
                    MakeItem("Maestro: fast round-trip retries", maestroSetFastRoundtripRetriesToolStripMenuItem_Click),
                    MakeItem("Maestro experimental options", maestroExperimentalOptionsToolStripMenuItem_Click),
                    MakeItem("EdgeController client", edgeControllerClientToolStripMenuItem_Click),
                    MakeItem("Sunrise/sunset tester", sunrisesunsetTesterToolStripMenuItem_Click)),
                utilitiesToolStripMenuItem,
                debugToolStripMenuItem,
                helpToolStripMenuItem });

            SuspendLayout();
            ClientSize = new Size(1280, 800);
            Controls.Add(tabControlRight);
            Controls.Add(tabControlLeft);
            Controls.Add(panelStatusBar);
            Controls.Add(menuTop);
            MainMenuStrip = menuTop;
            Icon = Properties.Resources.RALRIVIK4Icon;
            Load += Ralrivik4MainForm_Load;
            FormClosing += Ralrivik4MainForm_FormClosing;
            ResumeLayout(false);
            PerformLayout();
        }

        private static Button MakeStatusButton(EventHandler click)
        {
            var button = MakeButton("", click);
            button.FlatStyle = FlatStyle.Flat;
            button.ForeColor = Color.White;
            return button;
        }

        private static TabPage MakeTab(string text, params Control[] controls)
        {
            var page = new TabPage(text);
            if (controls.Length == 1 && controls[0].Dock == DockStyle.Fill)
            {
                page.Controls.Add(controls[0]);
                return page;
            }
            page.Controls.Add(Column(controls));
            return page;
        }

        private static ToolStripMenuItem MakeItem(string text, EventHandler click, bool checkOnClick = false)
        {
            var item = new ToolStripMenuItem(text) { CheckOnClick = checkOnClick };
            if (click != null)
            {
                item.Click += click;
            }
            return item;
        }

        private static ToolStripMenuItem MakeMenu(string text, params ToolStripItem[] items)
        {
            var menu = new ToolStripMenuItem(text);
            menu.DropDownItems.AddRange(items);
            return menu;
        }
    }
}

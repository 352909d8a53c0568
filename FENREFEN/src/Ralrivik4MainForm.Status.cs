/*
 * Builds and refreshes the main form's status displays: the tracking-error graph, the mount status
 * grid, the coloured status-bar buttons and the sky viewer's overlays of mount limits and solar
 * exclusion. It also starts the TCP command server and holds small helpers for tab visibility and
 * UI-thread calls. The setup methods create the graph curves and grid rows once and keep
 * references in fields, so later updates write into those objects rather than recreating them.
 * UpdateStatusBar reads live state from App's device managers and services on every call. The
 * other methods are independent and called as needed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FENREFEN.Mount;
using FENREFEN.Services;
using TalviRen.Astro;
using TalviRen.Extensions;
using TalviRen.Hardware.Solvavo;
using TalviRen.Maths;
using AltaNix;
using AltaNix.Controls;
using TalviRenZed;
using ZedGraph;
using TemperatureService = FENREFEN.Services.TemperatureService;

namespace FENREFEN
{
    public partial class Ralrivik4MainForm : Form
    {
        /// <summary>
        /// Creates three pairs of curves (target distance, RMS and following error), one per axis,
        /// with index 0 for azimuth and index 1 for altitude. The point-list arrays and curve
        /// arrays must already hold at least two slots. The backing AgedPointList objects are kept
        /// in fields so that code outside this method can append samples and the graph shows them.
        /// </summary>
        private void SetupTrackingGraph()
        {
            GraphPane pane = graphError.GraphPane;

            pane.XAxis.Title.Text = "Time (sec)";
            pane.XAxis.MajorGrid.IsVisible = true;

            pane.YAxis.Title.Text = "Error (arcsec)";
            pane.YAxis.MajorGrid.IsVisible = true;
            pane.Title.IsVisible = false;

            // These four arrays are indexed in parallel by axis within each loop below, so their
            // order must match: entry 0 is Azm and entry 1 is Alt.
            string[] axisDescriptions = new[] {"Azm", "Alt"};
            Color[] distColors = new[] {Color.DarkRed, Color.Blue};
            Color[] rmsColors = new[] {Color.Red, Color.LightBlue};
            Color[] followColors = new[] {Color.Pink, Color.Cyan};

            for (int i = 0; i < 2; i++)
            {
                _axisTargetDistanceArcsecPoints[i] = new AgedPointList();
                _axisTargetDistanceArcsec[i] = pane.AddCurve(axisDescriptions[i] + " dist to target",
                    _axisTargetDistanceArcsecPoints[i], distColors[i]);
                _axisTargetDistanceArcsec[i].Symbol.IsVisible = false;
            }

            for (int i = 0; i < 2; i++)
            {
                _axisRmsArcsecPoints[i] = new AgedPointList();
                _axisRmsArcsec[i] = pane.AddCurve(axisDescriptions[i] + " RMS", 
                    _axisRmsArcsecPoints[i], rmsColors[i]);
                _axisRmsArcsec[i].Symbol.IsVisible = false;
                _axisRmsArcsec[i].Line.Width = 2;
                // Visibility of the RMS and following-error curves is copied from their checkboxes
                // only here, at setup time; later checkbox changes have to set IsVisible
                // separately.
                _axisRmsArcsec[i].IsVisible = checkBoxShowRms.Checked;
            }

            for (int i = 0; i < 2; i++)
            {
                _axisFollowingErrorArcsecPoints[i] = new AgedPointList();
                _axisFollowingErrorArcsec[i] = pane.AddCurve(axisDescriptions[i] + " following error", 
                    _axisFollowingErrorArcsecPoints[i], followColors[i]);
                _axisFollowingErrorArcsec[i].Symbol.IsVisible = false;
                _axisFollowingErrorArcsec[i].Line.Width = 1;
                _axisFollowingErrorArcsec[i].IsVisible = checkBoxShowNativeFollowingError.Checked;
            }
        }

        /// <summary>
        /// The order of the CreateStatusLine calls is the row order in the grid. Rows created with
        /// alwaysShow true also go into the basic list. Each returned row is kept in a field so
        /// that UpdateStatusLine can later write its value cell.
        /// </summary>
        private void SetupStatusListView()
        {
            // We use these, so keep a pointer to them.. allMountStatusItems holds all items.
            _lviLatitude = CreateStatusLine("Latitude", true);
            _lviLongitude = CreateStatusLine("Longitude", true);
            _lviLst = CreateStatusLine("LST", true);
            _lviJulianDay = CreateStatusLine("JD", true);
            _lviModelNumPoints = CreateStatusLine("Points in model", true);
            _lviModelRms = CreateStatusLine("Model fit RMS", true);
            _lviCommLoopMsec = CreateStatusLine("Comm loop (msec)", true);
            _lviCommLoopMeanMsec = CreateStatusLine("Comm loop mean (msec)");
            _lviCommLoopStdDevMsec = CreateStatusLine("Comm loop stddev (msec)");
            _lviCommLoopTimeNumSamples = CreateStatusLine("Comm loop samples");

            _lviCurrentMountTarget = CreateStatusLine("Target type", true);
            _lviTeleRa2000 = CreateStatusLine("Tele RA (J2000)", true);
            _lviTeleDec2000 = CreateStatusLine("Tele Dec (J2000)", true);
            _lviTeleRaApp = CreateStatusLine("Tele RA (Apparent)", true);
            _lviTeleDecApp = CreateStatusLine("Tele Dec (Apparent)", true);
            _lviTeleHa = CreateStatusLine("Tele HA", true);


            _lviTargetRaApp = CreateStatusLine("Target RA (Apparent)", true);
            _lviTargetDecApp = CreateStatusLine("Target Dec (Apparent)", true);


            _lviAzmDegs = CreateStatusLine("Azimuth (degs)", true);

            _lviAltDegs = CreateStatusLine("Altitude (degs)", true);

            _lviAxisTargetDistanceArcsec[0] = CreateStatusLine("Axis0 Error (\")", true);


            _lviAxisTargetDistanceArcsec[1] = CreateStatusLine("Axis1 Error (\")", true);

            _lviAxisTargetDistanceArcsecRms[0] = CreateStatusLine("Axis0 RMS (\")", true);

            _lviAxisTargetDistanceArcsecRms[1] = CreateStatusLine("Axis1 RMS (\")", true);

            _lviCurrent[0] = CreateStatusLine("Axis0 current (amps)", true);

            _lviCurrent[1] = CreateStatusLine("Axis1 current (amps)", true);

            _lviParallacticAngle = CreateStatusLine("Parallactic Angle Here (degs)");
            _lviFieldAngleAtCurrentPos = CreateStatusLine("Field Angle Here (degs)", true);
            _lviFieldAngleAtTarget = CreateStatusLine("Field Angle at Tgt (degs)", true);
            _lviFieldAngleRateAtTargetArcsecPerSec = CreateStatusLine("Field Rotation Rate at Tgt (\"/sec)", true);
            _lviFieldAngleOfPath = CreateStatusLine("Field Angle of Path (degs)");
            _lviFieldAngleRateOfPathArcsecPerSec = CreateStatusLine("Field Rotation Rate of Path (\"/sec)");

            _lviAxisIsEnabled[0] = CreateStatusLine("Axis0 Enabled");
            _lviAxisIsEnabled[1] = CreateStatusLine("Axis1 Enabled");

            _lviAxisMotorEncTicks[0] = CreateStatusLine("Axis0 Motor Ticks");
            _lviAxisMotorEncTicks[1] = CreateStatusLine("Axis1 Motor Ticks");

            _lviAxisPosDegs[0] = CreateStatusLine("Axis0 Pos (degs)");
            _lviAxisPosDegs[1] = CreateStatusLine("Axis1 Pos (degs)");

            _lviAxisTargetPosDegs[0] = CreateStatusLine("Axis0 Pos of Target (degs)");
            _lviAxisTargetPosDegs[1] = CreateStatusLine("Axis1 Pos of Target (degs)");

            _lviAxisTargetVelDegs[0] = CreateStatusLine("Axis0 Vel of Target (deg/sec)");
            _lviAxisTargetVelDegs[1] = CreateStatusLine("Axis1 Vel of Target (deg/sec)");

            _lviAxisSentRateArcsecPerSec[0] = CreateStatusLine("Axis0 Sent Rate (\"/sec)");
            _lviAxisSentRateArcsecPerSec[1] = CreateStatusLine("Axis1 Sent Rate (\"/sec)");


            _lviMeasuredVelocity[0] = CreateStatusLine("Axis0 Velocity (deg/sec)");
            _lviMeasuredVelocity[1] = CreateStatusLine("Axis1 Velocity (deg/sec)");


            _lviMaxVelocity[0] = CreateStatusLine("Axis0 Max Velocity (deg/sec)");
            _lviMaxVelocity[1] = CreateStatusLine("Axis1 Max Velocity (deg/sec)");


            _lviAcceleration[0] = CreateStatusLine("Axis0 Acceleration (deg/sec²)");
            _lviAcceleration[1] = CreateStatusLine("Axis1 Acceleration (deg/sec²)");


            _lviSolarDist = CreateStatusLine("Distance to Sun (degs)", true);

            // CreateStatusLine adds every row to the grid directly, so this replaces them with
            // only the basic subset as the initial view.
            ShowBasicMountStatus();
        }

        /// <summary>
        /// Swaps the grid contents to the basic rows. The row objects themselves live on in the
        /// lists, so switching views keeps the values already written into them.
        /// </summary>
        private void ShowBasicMountStatus()
        {
            dataGridMountStatus.Rows.Clear();
            dataGridMountStatus.Rows.AddRange(_basicMountStatusItems.ToArray());
            // AddRange leaves a selected row, which would highlight a status line; clearing the
            // selection keeps the grid read-only in appearance.
            dataGridMountStatus.ClearSelection();
        }

        /// <summary>
        /// Same swap as the basic view but with every row. It also turns on the sky viewer's
        /// draw-time display, which ShowBasicMountStatus does not turn off again.
        /// </summary>
        public void ShowFullMountStatus()
        {
            dataGridMountStatus.Rows.Clear();
            dataGridMountStatus.Rows.AddRange(_allMountStatusItems.ToArray());
            dataGridMountStatus.ClearSelection();
            Gui.SkyViewer.ShowDrawTime = true;
        }

        /// <summary>
        /// Every mount command button follows the connection state. Connect and Disconnect are
        /// always opposite, so only one of them can be pressed at a time.
        /// </summary>
        private void EnableDisableControls()
        {
            bool connected = App.MountManager.IsConnected;

            buttonConnect.Enabled = !connected;
            buttonDisconnect.Enabled = connected;

            buttonEnableAxis0.Enabled = connected;
            buttonEnableAxis1.Enabled = connected;
            buttonDisableAxis0.Enabled = connected;
            buttonDisableAxis1.Enabled = connected;

            buttonStop.Enabled = connected;
            menuButtonMountCommands.Enabled = connected;
            buttonTrackingOn.Enabled = connected;
        }

        /// <summary>
        /// Recomputes every status-bar button from live device state on each call. A button is
        /// hidden when its device does not exist, and that section is then skipped. Each section
        /// assigns both color and text on every branch before writing them to its button. The sun
        /// button is always updated.
        /// </summary>
        private void UpdateStatusBar()
        {
            panelStatusBar.BackColor = Color.FromArgb(32, 32, 32);

            var mountExists = App.MountManager.Exists;
            var domeExists = App.DomeManager.Exists;
            // Focuser and rotator lookups ask for instance 0 only. The out variables are used only
            // inside the matching Exists branch below.
            var focuser1Exists = App.Focuser.Exists(0, out var focuser1);
            var rotator1Exists = App.Rotator.Exists(0, out var rotator);
            List<TemperatureService.TemperatureInterface> temperatureInterfaces = App.TemperatureInterfaces.GetAll();
            var temperaturesExist = temperatureInterfaces.Count > 0;
            var fansExists = App.FanController.Exists(out var fans);
            var m3Exists = App.M3.Exists(out var portSelector);
            var coverExists = App.MirrorCover.Exists(out var cover);

            buttonStatusBarMount.Visible = mountExists;
            buttonStatusBarFocuser1.Visible = focuser1Exists;
            buttonStatusBarRotator1.Visible = rotator1Exists;
            buttonStatusBarTemperature.Visible = temperaturesExist;
            buttonStatusBarFans.Visible = fansExists;
            buttonStatusBarM3.Visible = m3Exists;
            buttonStatusBarCover.Visible = coverExists;
            buttonStatusBarDome.Visible = domeExists;

            Color greyColor = Color.FromArgb(16, 16, 16);
            string disconnectedText = @"Disconnected";
            bool isSmall = false;
            string mountPrefix = @"Mount:";
            string domePrefix = @"Dome:";
            string focuser1Prefix = @"Focuser1:";
            string focuser2Prefix = @"Focuser2:";
            string rotator1Prefix = @"Rotator1:";
            string rotator2Prefix = @"Rotator2:";
            string temperatureInterfacesPrefix = @"Temp:";
            string fansPrefix = @"Fans:";
            string m3Prefix = @"M3:";
            string sunPrefix = @"Sun:";
            string coverPrefix = @"Cover:";
            // Below 300 pixels of bar width, labels switch to one- or two-letter prefixes and
            // shorter state texts. isSmall also shortens the fan, M3 and cover texts further down.
            if (panelStatusBar.Width < 300)
            {
                isSmall = true;
                mountPrefix = @"M";
                focuser1Prefix = @"F1";
                focuser2Prefix = @"F2";
                rotator1Prefix = @"R1";
                rotator2Prefix = @"R2";
                temperatureInterfacesPrefix = @"T";
                fansPrefix = @"F";
                m3Prefix = @"P";
                coverPrefix = @"C";
                disconnectedText = @"NC";
                sunPrefix = @"S";
            }
            Color red = Color.FromArgb(180, 0, 0);
            Color orange = Color.Goldenrod;
            Color green = Color.DarkGreen;
            Color blue = Color.DarkBlue;

            Color color;
            string text;
            if (mountExists)
            {
                // The branch order sets the priority: motion (slewing, then tracking) is reported
                // before an axis error, and an error before a de-energised axis. For example, a
                // mount that is tracking while axis 1 has an error still shows orange "Tracking".
                if (App.MountManager.IsConnected)
                {
                        
                    if (App.MountManager.IsSlewing)
                    {
                        color = orange;
                        text = "Slewing";
                    }
                    else if (App.MountManager.IsTracking)
                    {
                        color = orange;
                        text = "Tracking";
                    }
                    else if (App.MountManager.MotionController.Axis[0].HasError)
                    {
                        color = red;
                        text = "Error";
                    }
                    else if (App.MountManager.MotionController.Axis[1].HasError)
                    {
                        color = red;
                        text = "Error";
                    }
                    else if (!App.MountManager.MotionController.Axis[0].IsEnergized)
                    {
                        color = red;
                        text = "Disabled";
                    }
                    else if (!App.MountManager.MotionController.Axis[1].IsEnergized)
                    {
                        color = red;
                        text = "Disabled";
                    }
                    else 
                    {
                        color = green;
                        text = "Stopped";
                    }
                }
                else
                {
                    color = greyColor;
                    text = disconnectedText;
                }
                 
                buttonStatusBarMount.Text = $"{mountPrefix} {text}";
                buttonStatusBarMount.BackColor = color;
            }

            if (domeExists)
            {
                // Same priority scheme as the mount: following beats error, error beats disabled.
                // Only the axis with the DomeRotation role is checked.
                if (App.DomeManager.IsConnected)
                {
                    if (App.DomeManager.IsRotationFollowing)
                    {
                        color = orange;
                        text = "Following";
                    }
                    else if (App.DomeManager.MotionController.Axis[AxisRole.DomeRotation].HasError)
                    {
                        color = red;
                        text = "Error";
                    }
                    else if (!App.DomeManager.MotionController.Axis[AxisRole.DomeRotation].IsEnergized)
                    {
                        color = red;
                        text = "Disabled";
                    }
                    else 
                    {
                        color = green;
                        text = "Stopped";
                    }
                }
                else
                {
                    color = greyColor;
                    text = disconnectedText;
                }

                buttonStatusBarDome.Text = $"{domePrefix} {text}";
                buttonStatusBarDome.BackColor = color;
            }

            if (focuser1Exists)
            {
                if (focuser1.IsConnected)
                {
                    // The focuser is asked for connection state before status is fetched, whereas
                    // the rotator below reads connection state from its status. A non-null error
                    // message counts as an error even when the text is empty.
                    var status = focuser1.GetStatus();

                    if (!status.IsEnabled)
                    {
                        color = red;
                        text = "Disabled";
                    }
                    else if (status.ErrorMessage != null)
                    {
                        color = red;
                        text = "Error";
                    }
                    else if (status.IsJogging || status.IsGotoInProgress)
                    {
                        color = orange;
                        // Position is shown rounded to whole units in both the moving and idle
                        // cases; only the colour tells orange (jogging or goto) from green.
                        text = $"{status.Position:0}";
                    }
                    else 
                    {
                        color = green;
                        text = $"{status.Position:0}";
                    }
                }

                else
                {
                    color = greyColor;
                    text = disconnectedText;
                }

                buttonStatusBarFocuser1.Text = $"{focuser1Prefix} {text}";
                buttonStatusBarFocuser1.BackColor = color;
            }

            if (rotator1Exists)
            {
                // The rotator shows its position with three decimals and a degree sign. Disabled
                // takes priority over errors, and errors over moving.
                var status = rotator.GetStatus();
                if (status.IsConnected)
                {
                    if (!status.IsEnabled)
                    {
                        color = red;
                        text = "Disabled";
                    }
                    else if (status.HasErrors)
                    {
                        color = red;
                        text = "Error";
                    }
                    else if (status.IsMoving)
                    {
                        color = orange;
                        text = $"{status.Position:0.000}°";
                    }
                    else
                    {
                        color = green;
                        text = $"{status.Position:0.000}°";
                    }
                }
                else
                {
                    color = greyColor;
                    text = disconnectedText;
                }
                buttonStatusBarRotator1.Text = $"{rotator1Prefix} {text}";
                buttonStatusBarRotator1.BackColor = color;
            }

            // Starts grey "Disconnected" and only changes when some connected interface reports a
            // valid reading. So connected interfaces with no valid sensors still show as
            // disconnected.
            if (temperaturesExist)
            {
                color = greyColor;
                text = disconnectedText;
                bool foundAmbient = false;

                // Shows the most recent valid reading found, but an Ambient-role sensor wins and
                // stops the search across all interfaces. For example, readings of 20.1
                // (non-ambient) then 18.0 (ambient) show "18.0C". Valid readings from non-ambient
                // sensors only would show the last one scanned.
                foreach (var interfac in temperatureInterfaces)
                {
                    var status = interfac.GetStatus();

                    if (status.IsConnected)
                    {
                        foreach (var sensor in status.Temps)
                        {
                            if (sensor.HasValidTemprature)
                            {
                                var temp = sensor.Temperature.Celsius;

                                color = green;
                                text = $"{temp:0.0}C";
                                if (sensor.Role == TemperatureService.TempSensorRole.Ambient)
                                {
                                    foundAmbient = true;
                                    break;
                                }
                            }
                        }
                    }

                    // The inner break only leaves the sensor loop; this stops the interface loop
                    // once an ambient value has been found.
                    if (foundAmbient) break;
                }

                buttonStatusBarTemperature.Text = $"{temperatureInterfacesPrefix} {text}";
                buttonStatusBarTemperature.BackColor = color;
            }

            if (fansExists)
            {
                var status = fans.GetStatus();
                if (!status.IsConnected)
                {
                    color = greyColor;
                    text = disconnectedText;
                }
                else
                {
                    var allFans = status.Fans;
                    int numFans = allFans.Count;

                    var on = allFans.Where(f => f.IsOn);
                    int numOn = on.Count();
                    // Blue OFF when no fans run. When some run, the text shows a count unless all
                    // are on or the bar is compact; for example, 2 of 3 on gives "ON 2/3" normally
                    // and "ON" when small.
                    if (numOn == 0)
                    {
                        text = "OFF";
                        color = blue;
                    }
                    else
                    {
                        color = green;
                        if (numOn == numFans || isSmall)
                        {
                            text = "ON";    
                        }
                        else
                        {
                            text = $"ON {numOn}/{numFans}";
                        }
                    }
                }
                buttonStatusBarFans.BackColor = color;
                buttonStatusBarFans.Text = $"{fansPrefix} {text}";
            }

            if (m3Exists)
            {
                var status = portSelector.GetStatus();
                if (!status.IsConnected)
                {
                    color = greyColor;
                    text = disconnectedText;
                }
                else if (status.IsBetweenPorts)
                {
                    color = orange;
                    if (isSmall)
                    {
                        text = "X";
                    }
                    else
                    {
                        text = "Between";
                    }
                }
                else
                {
                    color = green;
                    if (isSmall)
                        text = $"{status.CurrentPort}";
                    else
                    {
                        text = $"Port {status.CurrentPort}";
                    }
                }
                buttonStatusBarM3.BackColor = color;
                buttonStatusBarM3.Text = $"{m3Prefix} {text}";
            }

            if (coverExists)
            {
                var status = cover.GetStatus();
                if (status.IsConnected)
                {
                    // Intermediate shares the default branch, so it and any unlisted state show
                    // orange "Unknown" (or "?" when small).
                    switch (status.MainBoardState)
                    {
                        case ShutterMainState.Closed:
                            text = isSmall ? "C" : "Closed";
                            color = blue;
                            break;
                        case ShutterMainState.Open:
                            text = isSmall ? "O" : "Open";
                            color = green;
                            break;
                        case ShutterMainState.Error:
                            text = isSmall ? "Err" : "Error";
                            color = red;
                            break;
                        case ShutterMainState.Between:
                            text = isSmall ? "B" : "Between";
                            color = orange;
                            break;
                        case ShutterMainState.Intermediate:
                        default:
                            text = isSmall ? "?" : "Unknown";
                            color = orange;
                            break;
                    }
                }
                else
                {
                    text = disconnectedText;
                    color = greyColor;
                }
                buttonStatusBarCover.BackColor = color;
                buttonStatusBarCover.Text = $"{coverPrefix} {text}";
            }

            {// Sun
                // The sun's altitude is recomputed on each call from the current Julian day and
                // the configured site latitude and longitude. It is orange above the horizon
                // (altitude > 0) and dark blue at or below it.
                Color sunColor;
                double jd = AstroTime.JulianDay();
                LatLon obsPos = new LatLon(App.Settings.Latitude, App.Settings.Longitude);
                var sun = new Sun();
                var sunRaDec = sun.GetRaDec(jd);
                var sunAltAz = sunRaDec.ToAltAz(obsPos, jd);
                var sunAlt = sunAltAz.Alt.Degs;
                if (sunAlt > 0)
                    sunColor = orange;
                else
                {
                    sunColor = Color.FromArgb(0, 0, 90);
                }

                buttonStatusBarSun.Text = $"{sunPrefix} {sunAltAz.Alt.Degs:0.00}°";
                buttonStatusBarSun.BackColor = sunColor;
            }
        }

        /// <summary>
        /// All command events are subscribed before StartListening, so commands received once the
        /// server is listening already have handlers. The server is then published on App for other
        /// code to reach.
        /// </summary>
        private void SetupTcpServer()
        {
            var tcpServer = new FENREFEN.Server.TcpServer();

            tcpServer.GotoRaDecReceived += _tcpServer_GotoRaDecReceived;
            tcpServer.GotoAltAzReceived += _tcpServer_GotoAltAzReceived;

            tcpServer.ParkReceived += _tcpServer_ParkReceived;
            tcpServer.SetParkReceived += _tcpServer_SetParkReceived;
            tcpServer.TleReceived += _tcpServer_TleReceived;
            tcpServer.PathReceived += _tcpServer_PathReceived;

            tcpServer.StopReceived += _tcpServer_StopReceived;
            tcpServer.TrackReceived += _tcpServer_TrackReceived;
            tcpServer.SetTimeOffsetSecondsReceived += _tcpServer_SetTimeOffsetSecondsReceived;
            tcpServer.SetRaDecOffsetReceived += _tcpServer_SetRaDecOffsetReceived;
            tcpServer.PulseGuideReceived += _tcpServer_PulseGuideReceived;

            
            tcpServer.StartListening();

            App.TcpServer = tcpServer;
        }

        /// <summary>
        /// Rows.Add returns the new row's index, which is used to fetch the row object. Every row
        /// goes into the full list, and only alwaysShow rows go into the basic list. Column 0 holds
        /// the label and column 1 is left for UpdateStatusLine.
        /// </summary>
        private DataGridViewRow CreateStatusLine(string label, bool alwaysShow = false)
        {
            int index = dataGridMountStatus.Rows.Add(label);
            var row = dataGridMountStatus.Rows[index];
            row.Cells[0].Value = label;
            _allMountStatusItems.Add(row);
            if (alwaysShow)
            {
                _basicMountStatusItems.Add(row);
            }
            return row;
        }

        /// <summary>
        /// Writes the value's text into column 1, so value must be non-null. default(Color) means
        /// "leave colour alone", so a back colour set earlier stays until a different, non-default
        /// colour is passed.
        /// </summary>
        private void UpdateStatusLine(DataGridViewRow row, object value, Color color = default(Color))
        {
                row.Cells[1].Value = value.ToString();
            if(color != default(Color))
                row.DefaultCellStyle.BackColor = color;
        }

        /// <summary>
        /// The spinner is in arcminutes and the same spacing is applied to both spiral axes; for
        /// example, 5 gives 5 arcmin in X and Y.
        /// </summary>
        private void SetSpiralGridSpacing()
        {
            App.MountManager.SpiralGridSpacingX = Angle.FromArcmin((double) numericSpiralOffsetArcmin.Value);
            App.MountManager.SpiralGridSpacingY = App.MountManager.SpiralGridSpacingX;
        }

        /// <summary>
        /// Wrapping in MethodInvoker makes the call resolve to Control.Invoke(Delegate), because
        /// this Action overload does not accept a MethodInvoker. Passing the Action directly would
        /// call this method again. The action runs synchronously on the UI thread.
        /// </summary>
        private void Invoke(Action action)
        {
            Invoke(new MethodInvoker(action));
        }

        /// <summary>
        /// Shows or hides a tab page while keeping pages in the order given by desiredTabPageOrder.
        /// A page hosted elsewhere (detached) is left alone when shown, and its host form is closed
        /// when hidden.
        /// </summary>
        private void SetTabVisible(TabControl tabControl, TabPage page, bool wantVisible, TabPage[] desiredTabPageOrder)
        {
            if (wantVisible)
            {
                if (page.Parent != null && page.Parent != tabControl)
                    return; // Already a standalone form
                if (tabControl.TabPages.Contains(page))
                    return; // already there, nothing to do

                // Inserts before the first existing page that ranks later. For example, with order
                // [A,B,C,D] and pages A,C,D present, showing B finds C (rank 2 > 1) at index 1,
                // which gives A,B,C,D. Pages missing from the array rank -1, so an unlisted page
                // goes before the first listed one.
                int desiredOrder = Array.IndexOf(desiredTabPageOrder, page);

                for (int i = 0; i < tabControl.TabPages.Count; i++)
                {
                    TabPage p2 = tabControl.TabPages[i];
                    int otherOrder = Array.IndexOf(desiredTabPageOrder, p2);
                    if (otherOrder > desiredOrder)
                    {
                        tabControl.TabPages.Insert(i, page);
                        return;
                    }
                }

                // No existing page ranks later, so the page belongs at the end.
                tabControl.TabPages.Add(page);
            }
            else
            {
                if (tabControl.TabPages.Contains(page))
                    tabControl.TabPages.Remove(page);
                else if(page.Parent != null)
                {
                    var form = page.FindForm();
                    if (form != null && form is DetachedTabForm)
                    {
                        Trace.WriteLine($"Closing detached tabpage {page}");
                        form.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Traces the sky position reached along axis 0's full software-limit range while axis 1
        /// sits at its negative limit, and draws it as a connected line on the sky viewer. It does
        /// nothing while disconnected, leaving any earlier points in place.
        /// </summary>
        private void GenerateHorizonImposedByMountLimits()
        {
            if (!App.MountManager.IsConnected)
                return;

            var controller = App.MountManager.MotionController;

            var limitAltAzPoints = new List<AltAz>();
            var axis0Neg = controller.Axis[0].NegativeSoftwareLimit.Rads;
            var axis0Pos = controller.Axis[0].PositiveSoftwareLimit.Rads;
            var axis1Neg = controller.Axis[1].NegativeSoftwareLimit.Rads;
            var axis1Pos = controller.Axis[1].PositiveSoftwareLimit.Rads;
            var axis0Range = axis0Pos - axis0Neg;
            var axis1Range = axis1Pos - axis1Neg;

            // With 100 steps the loop below makes 101 samples including both ends; for example,
            // limits of -1.5 and 1.5 rad give a 0.03 rad spacing.
            int steps = 100;

            var addPoint = new Action<double, double>((axis0, axis1) =>
                {
                    double az = 0;
                    double alt = 0;
                    // The pointing model takes the axis values in the order axis1, axis0 and fills
                    // alt and az in radians through the ref parameters.
                    App.MountManager.PointXP.EncoderToAltAz(axis1, axis0, ref alt, ref az);
                    limitAltAzPoints.Add(AltAz.FromRads(alt, az));
                }
            );

            for (int i = 0; i <= steps; i++)
            {
                double axis0 = axis0Neg + (i * axis0Range) / steps;
                addPoint(axis0, axis1Neg);
            }

            // All points are computed before the viewer's list is cleared, so the old overlay is
            // replaced in one pass.
            Gui.SkyViewer.AltAzPoints.Clear();

            foreach (var altAz in limitAltAzPoints)
            {
                var point = new AltAzPoint(altAz);
                Gui.SkyViewer.AltAzPoints.Add(point);
            }

            Gui.SkyViewer.ConnectAltAzPoints = true;
        }

        /// <summary>
        /// Marks the grid points of the visible sky that lie within the solar exclusion radius of
        /// the sun's current position and draws them on the given viewer. The radius is the larger
        /// of the avoidance radius and the minimum solar distance, counting only the limits that
        /// are enabled.
        /// </summary>
        private void GenerateSkyViewerSolarExclusionLimit(AltaNix.Controls.ucSkyViewer skyViewer)
        {
            var sw = Stopwatch.StartNew();
            List<AltAz> list = new List<AltAz>();
            skyViewer.AltAzPoints.Clear();

            double solarExclusionRadiusDegs = 0;
            if (App.MountManager.SolarAvoidanceEnabled)
                solarExclusionRadiusDegs = App.MountManager.SolarAvoidanceRadius.Degs;
            if (App.MountManager.SolarProximityLimitEnabled)
                solarExclusionRadiusDegs = Math.Max(solarExclusionRadiusDegs, App.MountManager.MinSolarDistance.Degs);

            // The viewer's points were already cleared above, so with no enabled limit (or a zero
            // radius) the overlay ends up empty.
            if (solarExclusionRadiusDegs <= 0)
                return;
                
            double jd = AstroTime.JulianDay();

            LatLon obsPos = new LatLon(App.Settings.Latitude, App.Settings.Longitude);
            var sun = new Sun();
            var sunRaDec = sun.GetRaDec(jd);
            var sunAltAz = sunRaDec.ToAltAz(obsPos, jd);
          

            // The grid is 4° in both directions: azimuth 0–356 (90 values) by altitude 0–88 (23
            // values), which gives 2070 distance tests. Only points at or above the horizon are
            // considered.
            for (double azDegs = 0; azDegs < 360; azDegs += 4)
            {
                for (double altDegs = 0; altDegs < 90; altDegs += 4)
                {
                    var dist = Angle.SphericalDistance(
                        Angle.FromDegs(azDegs), Angle.FromDegs(altDegs),
                        sunAltAz.Az, sunAltAz.Alt);

                    // Strictly inside the radius. For example, with radius 30° and the sun at alt
                    // 10°, az 180°, the point at alt 36° on that azimuth (26° away) is added,
                    // while alt 40° (exactly 30° away) is not.
                    if (dist.Degs < solarExclusionRadiusDegs)
                    {
                        // AltAz.FromDegs takes altitude first, whereas SphericalDistance above
                        // takes azimuth first; keep both orders as written.
                        list.Add(AltAz.FromDegs(altDegs, azDegs));
                    }
                }
            }

            foreach (var p in list)
            {
                var altazPoint = new AltaNix.Controls.AltAzPoint(p);

                skyViewer.AltAzPoints.Add(altazPoint);
            }

            skyViewer.ConnectAltAzPoints = true;

            sw.Stop();

            // Invalidate forces a repaint so the new points appear without waiting for the next
            // redraw.
            skyViewer.Invalidate();
        }
    }
}

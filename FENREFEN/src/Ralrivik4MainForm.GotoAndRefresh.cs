/*
 * Runs the main form's goto, stop and axis-enable buttons and its periodic refresh. Each refresh
 * tick steps the camera exposure script, updates the enabled controls, the status bar and the
 * device tabs, then fills the status grid from App.MountManager's latest status. When the mount is
 * connected, the tick also reads each of the two motion-controller axes to feed the error graph,
 * the axis position form and the virtual eyepiece. Several fields carry state from tick to tick: a
 * tick counter that spaces out temperature graph points, the rolling comm-loop statistics, the
 * running exposure script and the flags behind the home-needed popup. Closing the form stops the
 * timer and saves the GUI settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AltaNix;
using AltaNix.Forms;
using AltaNix.Controls;
using FENREFEN.Mount;
using FENREFEN.Services;
using TalviRen;
using TalviRen.Astro;
using TalviRen.Drivers.Camera;
using TalviRen.Maths;
using TalviRen.Scripting;
using FanService = FENREFEN.Services.FanService;
using HeaterService = FENREFEN.Services.HeaterService;
using TemperatureService = FENREFEN.Services.TemperatureService;

namespace FENREFEN
{
    public partial class Ralrivik4MainForm
    {
        /// <summary>
        /// Status grid rows for the mount. UpdateMountStatusRows rewrites each of them through
        /// UpdateStatusLine on every refresh tick.
        /// </summary>
        private DataGridViewRow _lviLatitude, _lviLongitude, _lviLst, _lviJulianDay, _lviModelNumPoints, _lviModelRms,
            _lviCommLoopMsec, _lviCommLoopMeanMsec, _lviCommLoopStdDevMsec, _lviCommLoopTimeNumSamples, _lviCurrentMountTarget,
            _lviTeleRa2000, _lviTeleDec2000, _lviTeleRaApp, _lviTeleDecApp, _lviTeleHa, _lviTargetRaApp, _lviTargetDecApp,
            _lviAzmDegs, _lviAltDegs, _lviParallacticAngle, _lviFieldAngleAtCurrentPos, _lviFieldAngleAtTarget, _lviFieldAngleOfPath,
            _lviFieldAngleRateAtTargetArcsecPerSec, _lviFieldAngleRateOfPathArcsecPerSec, _lviSolarDist;

        private Form _activeDevicesForm, _filterWheelForm, _maestroHighFreqLoggingForm, _maestroExperimentalFeaturesForm, _preSlewWaypointForm;
        private MultiStepGotoForm _multiStepGotoForm;
        private AltaNix.Forms.VirtualEyepieceForm _virtualEyepieceForm;

        private ExposureParameters? _exposureParameters;
        /// <summary>
        /// Holds the running exposure script. The refresh tick steps it once, and the Expose button
        /// stays disabled while this field is non-null.
        /// </summary>
        private YieldScript _cameraExposeScript;

        /// <summary>
        /// Gets one sample per refresh tick, the last mount update duration in milliseconds. Its
        /// mean, population standard deviation and sample count fill the three comm-loop statistic
        /// rows.
        /// </summary>
        private readonly RollingStatsCalculator _commLoopStats = new RollingStatsCalculator { MaxAgeSeconds = 60 };
        /// <summary>
        /// Counts refresh ticks. It is incremented before the modulo test, so the first tick gives
        /// 1 and a temperature point is added right away, then again on ticks 21, 41 and so on.
        /// </summary>
        private int _numRefreshTicks = 0;

        /// <summary>
        /// Parses the RA (hours) and Dec (degrees) text boxes; throws on bad input.
        /// </summary>
        private RaDec GetEnteredRaDec()
        {
            // Parse errors from FromHms or FromDms are not caught here. They propagate to the
            // caller, which turns them into a message box.
            return new RaDec(Angle.FromHms(textBoxRa.Text), Angle.FromDms(textBoxDec.Text));
        }

        /// <summary>
        /// Parses the entered coordinates first, so bad text shows a message and never moves the
        /// mount. The radio button then decides whether they are sent as J2000 or as apparent
        /// coordinates.
        /// </summary>
        private void buttonGotoRaDec_Click(object sender, EventArgs e)
        {
            RaDec raDec;
            try
            {
                raDec = GetEnteredRaDec();
            }
            catch (Exception ex)
            {
                ThemedMessageBox.Show("Invalid RA/Dec entered: " + ex.Message, "");
                return;
            }

            if (radioRaDecJ2000.Checked)
            {
                App.MountManager.GotoRaDec2000(raDec);
            }
            else
            {
                App.MountManager.GotoRaDecApp(raDec);
            }
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            App.MountManager.StopMount();
        }

        /// <summary>
        /// The four handlers differ only in the axis index (0 or 1) and the enabled flag passed to
        /// SetAxisEnabled.
        /// </summary>
        private void buttonEnableAxis0_Click(object sender, EventArgs e) => App.MountManager.SetAxisEnabled(0, true);
        private void buttonEnableAxis1_Click(object sender, EventArgs e) => App.MountManager.SetAxisEnabled(1, true);
        private void buttonDisableAxis0_Click(object sender, EventArgs e) => App.MountManager.SetAxisEnabled(0, false);
        private void buttonDisableAxis1_Click(object sender, EventArgs e) => App.MountManager.SetAxisEnabled(1, false);

        /// <summary>
        /// Shows the device tabs of the devices that are set up, in their fixed order.
        /// </summary>
        private void ShowHideControls()
        {
            // The mount, goto and advanced pages are listed only for ordering; this method never
            // hides them.
            var order = new[] { tabPageMount, tabPageGoto, tabPageMountAdvanced, tabPageFocus, tabPageRotate, tabPageTemperature,
                tabPageM3, tabPageMirrorCover, tabPageDome, tabPageCamera };
            SetTabVisible(tabControlLeft, tabPageFocus, App.Focuser.Exists(0, out var focuser), order);
            SetTabVisible(tabControlLeft, tabPageRotate, App.Rotator.Exists(0, out var rotator), order);
            // Because || short-circuits, the fan and heater Exists checks run only when no
            // temperature interface is registered. Any one of the three shows the tab.
            SetTabVisible(tabControlLeft, tabPageTemperature, App.TemperatureInterfaces.GetAll().Count > 0
                || App.FanController.Exists(out var fans) || App.HeaterController.Exists(out var heaters), order);
            SetTabVisible(tabControlLeft, tabPageM3, App.M3.Exists(out var m3), order);
            SetTabVisible(tabControlLeft, tabPageMirrorCover, App.MirrorCover.Exists(out var cover), order);
            // DomeManager.Exists is read as a property here, unlike the out-parameter Exists calls
            // used for the other devices.
            SetTabVisible(tabControlLeft, tabPageDome, App.DomeManager.Exists, order);
            SetTabVisible(tabControlLeft, tabPageCamera, App.Camera.Exists(out var camera), order);
        }

        /// <summary>
        /// The periodic GUI refresh: steps the camera script and updates the status rows, the
        /// tracking graph, the status bar, the enabled controls and the visible tabs.
        /// </summary>
        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            _numRefreshTicks++;
            // The script is stepped before the button state is set, so the Expose button reflects
            // the script's state after this step.
            YieldScript.Step(ref _cameraExposeScript);
            buttonCameraExpose.Enabled = _cameraExposeScript == null;

            EnableDisableControls();
            UpdateStatusBar();
            // Tab visibility is rechecked on every tick, so a device configured while the program
            // runs gets its tab on the next refresh.
            ShowHideControls();
            UpdateMountStatusRows();

            // The AutoFocus client configuration is written once, as soon as a focuser is configured.
            if (!_hasWrittenAutoFocusConfig)
            {
                // The flag takes the call's return value, so a false result leaves it unset and
                // the write is tried again on the next tick.
                _hasWrittenAutoFocusConfig = Headless.HeadlessAutoFocus.WriteClientConfig();
            }

            // Rebinds the ACR options form whenever the service reports a different controller
            // instance than the one the form holds.
            if (App.AcrControllerService.Exists(out var acr) && _acrOptionsForm.Acr != acr)
            {
                _acrOptionsForm.Acr = acr;
            }

            // A mount whose axes have not found home is pointed out once per connection.
            bool needsHome = false;
            // A disconnected mount leaves needsHome false, so an open home popup is closed on the
            // next tick.
            if (App.MountManager.IsConnected)
            {
                foreach (var axis in new[] { App.MountManager.MotionController.Axis[0], App.MountManager.MotionController.Axis[1] })
                {
                    needsHome |= axis.CanHome && !axis.IsPositionInitialized;
                }
            }
            // In this method _hasNotifiedNeedToHome is only ever set to true. After the popup is
            // closed, it does not come back while the flag stays set.
            if (needsHome && !_hasNotifiedNeedToHome)
            {
                _hasNotifiedNeedToHome = true;
                _needToHomePopup = PopupControl.Show(buttonStatusBarMount, "The mount must find home before it can point (Mount > Find home)");
            }
            else if (!needsHome && _needToHomePopup != null)
            {
                _needToHomePopup.Close();
                _needToHomePopup = null;
            }

            // Temperatures are graphed every 5 seconds.
            if (_numRefreshTicks % 20 == 1)
            {
                AddTemperatureGraphPoints();
            }
        }

        private void UpdateMountStatusRows()
        {
            // One status snapshot is read per tick, so every row filled from it describes the same
            // moment.
            MountManagerStatus status = App.MountManager.GetLatestStatus();
            _commLoopStats.Add(App.MountManager.LastUpdateDurationMsec);

            UpdateStatusLine(_lviLatitude, App.Settings.Latitude.ToDms());
            UpdateStatusLine(_lviLongitude, App.Settings.Longitude.ToDms());
            UpdateStatusLine(_lviLst, status.Lmst.ToHms());
            UpdateStatusLine(_lviJulianDay, status.JulianDate.ToString("0.00000"));
            UpdateStatusLine(_lviModelNumPoints, App.MountManager.PxpCore.NumCalPoints);
            // Converts the model's RMS error from radians to arcseconds. For example, 1e-5 rad is
            // about 2.06 arcsec and shows as 2.1".
            UpdateStatusLine(_lviModelRms, Angle.FromRads(App.MountManager.PxpCore.RMSErrorRad).TotalArcsec.ToString("0.0") + "\"");
            UpdateStatusLine(_lviCommLoopMsec, App.MountManager.LastUpdateDurationMsec.ToString("0.0"));
            UpdateStatusLine(_lviCommLoopMeanMsec, _commLoopStats.Mean.ToString("0.00"));
            UpdateStatusLine(_lviCommLoopStdDevMsec, _commLoopStats.StdDevP.ToString("0.00"));
            UpdateStatusLine(_lviCommLoopTimeNumSamples, _commLoopStats.NumSamples);
            // Slewing is checked before tracking, so a mount that reports both is shown as
            // Slewing.
            UpdateStatusLine(_lviCurrentMountTarget, status.IsSlewing ? "Slewing" : status.IsTracking ? "Tracking" : "None");
            UpdateStatusLine(_lviTeleRa2000, status.TeleRa2000.ToHms());
            UpdateStatusLine(_lviTeleDec2000, status.TeleDec2000.ToDms());
            UpdateStatusLine(_lviTeleRaApp, status.TeleRaApparent.ToHms());
            UpdateStatusLine(_lviTeleDecApp, status.TeleDecApparent.ToDms());
            UpdateStatusLine(_lviTeleHa, status.TeleHa.ToHms());
            // With no current target, both target rows show "-".
            UpdateStatusLine(_lviTargetRaApp, status.TargetRaDecAppNow?.Ra.ToHms() ?? "-");
            UpdateStatusLine(_lviTargetDecApp, status.TargetRaDecAppNow?.Dec.ToDms() ?? "-");
            UpdateStatusLine(_lviAzmDegs, status.TeleAzimuth.Degs.ToString("0.0000"));
            UpdateStatusLine(_lviAltDegs, status.TeleAltitude.Degs.ToString("0.0000"));
            UpdateStatusLine(_lviParallacticAngle, new HaDec(status.TeleHa, status.TeleDecApparent).ParallacticAngle(App.Settings.Latitude).Degs.ToString("0.000"));
            UpdateStatusLine(_lviFieldAngleAtCurrentPos, status.FieldAngleAtCurrentPosition.Degs.ToString("0.000"));
            UpdateStatusLine(_lviFieldAngleAtTarget, status.FieldAngleAtTarget.Degs.ToString("0.000"));
            UpdateStatusLine(_lviFieldAngleRateAtTargetArcsecPerSec, status.FieldAngleRateAtTargetPerSec.TotalArcsec.ToString("0.000"));
            UpdateStatusLine(_lviFieldAngleOfPath, status.FieldAngleOfPath.Degs.ToString("0.000"));
            UpdateStatusLine(_lviFieldAngleRateOfPathArcsecPerSec, status.FieldAngleRateOfPathPerSec.TotalArcsec.ToString("0.000"));
            // The row turns DarkRed only when the solar proximity limit is enabled and the
            // distance is below MinSolarDistance. Otherwise it keeps the same dark colour used for
            // an energised axis.
            UpdateStatusLine(_lviSolarDist, status.SolarDistance.Degs.ToString("0.00"),
                App.MountManager.SolarProximityLimitEnabled && status.SolarDistance < App.MountManager.MinSolarDistance ? Color.DarkRed : Color.FromArgb(64, 0, 0));

            // Everything below reads MotionController. While disconnected, the axis rows, the
            // error graph and the axis form keep their last values.
            if (!App.MountManager.IsConnected)
            {
                return;
            }

            var axes = App.MountManager.MotionController.Axis;
            for (int i = 0; i < 2; i++)
            {
                MotionControllerAxis axis = axes[i];
                UpdateStatusLine(_lviAxisIsEnabled[i], axis.IsEnergized, axis.IsEnergized ? Color.FromArgb(64, 0, 0) : Color.DarkRed);
                UpdateStatusLine(_lviAxisMotorEncTicks[i], axis.MotorCountsRaw);
                UpdateStatusLine(_lviAxisPosDegs[i], axis.MotorPosition.Degs.ToString("0.0000"));
                UpdateStatusLine(_lviAxisTargetPosDegs[i], axis.TargetPositionNow.Degs.ToString("0.0000"));
                UpdateStatusLine(_lviAxisTargetVelDegs[i], axis.TargetVelocityNow.Degs.ToString("0.00000"));
                UpdateStatusLine(_lviAxisSentRateArcsecPerSec[i], axis.VelocityPerSecSentToDrive.TotalArcsec.ToString("0.00"));
                UpdateStatusLine(_lviAxisTargetDistanceArcsec[i], axis.DistToTarget.TotalArcsec.ToString("0.00"));
                UpdateStatusLine(_lviAxisTargetDistanceArcsecRms[i], axis.DistToTargetArcsecRms.ToString("0.00"));
                UpdateStatusLine(_lviMeasuredVelocity[i], axis.EstimatedMotorVelocityPerSec.Degs.ToString("0.00000"));
                UpdateStatusLine(_lviMaxVelocity[i], axis.MaxVelPerSec.Degs.ToString("0.000"));
                UpdateStatusLine(_lviAcceleration[i], axis.MaxAccPerSecSqr.Degs.ToString("0.000"));
                UpdateStatusLine(_lviCurrent[i], axis.CurrentAmps.ToString("0.00"));

                // One point per axis per tick is appended to each error series. AxisChange then
                // rescales graphError and Invalidate redraws it.
                _axisTargetDistanceArcsecPoints[i].Add(axis.DistToTarget.TotalArcsec);
                _axisRmsArcsecPoints[i].Add(axis.DistToTargetArcsecRms);
                _axisFollowingErrorArcsecPoints[i].Add(axis.MotorServoFollowingError_TargetMinusActual.TotalArcsec);
            }
            graphError.AxisChange();
            graphError.Invalidate();

            // The axis position form is updated only while it is visible, so a hidden form costs
            // nothing per tick.
            if (_axisPositionForm.Visible)
            {
                _axisPositionForm.SetTelescopePosition(axes[0].MotorPosition.Degs, axes[1].MotorPosition.Degs);
                _axisPositionForm.SetTargetPosition(axes[0].TargetPositionNow.Degs, axes[1].TargetPositionNow.Degs);
                _axisPositionForm.SetTelescopeLimits(axes[0].NegativeSoftwareLimit.Degs, axes[0].PositiveSoftwareLimit.Degs,
                    axes[1].NegativeSoftwareLimit.Degs, axes[1].PositiveSoftwareLimit.Degs);
                _axisPositionForm.Refresh();
            }

            // The virtual eyepiece shows the UCAC4 stars (the virtual camera's catalogue) around the mount's J2000 position.
            if (_virtualEyepieceForm?.Visible == true && ValleRa.UCAC4.VerifyCatalog())
            {
                VirtualEyepiece eyepiece = _virtualEyepieceForm.VirtualEyepiece;
                eyepiece.StarField.Center = new RaDec(status.TeleRa2000, status.TeleDec2000);
                // The buffer caps the star count. The limit passed is one less than its length.
                var stars = new ValleRa.UCAC4.UC4Type[20000];
                int numStars = 0;
                // The radius is half the eyepiece diagonal in pixels, converted to radians
                // (206264.8 arcsec per radian). For example, 800×600 px gives a 1000 px diagonal,
                // half is 500 px, and at 2 arcsec/px that is 1000 arcsec, about 0.00485 rad.
                double radiusRads = Math.Sqrt(eyepiece.Width * eyepiece.Width + eyepiece.Height * eyepiece.Height) / 2 * eyepiece.StarField.ArcsecPerPixel / 206264.8;
                ValleRa.UCAC4.MakeUC4Catalog(status.TeleRa2000.Rads, status.TeleDec2000.Rads, radiusRads, 99999, stars, ref numStars, stars.Length - 1);
                // The star list is cleared and rebuilt on every tick, centred on the current J2000
                // position.
                eyepiece.StarField.Stars.Clear();
                for (int i = 0; i < numStars; i++)
                {
                    // Catalogue positions are in milliarcseconds and magnitudes in thousandths. A
                    // Mag of 12345 becomes 12.345.
                    eyepiece.StarField.Stars.Add(new SkyChartObject { RaDec = RaDec.FromRads(ValleRa.MathLib.MasToRad(stars[i].RAmAS), ValleRa.MathLib.MasToRad(stars[i].DecmAS)), HasMag = true, Mag = stars[i].Mag / 1000.0 });
                }
                eyepiece.Invalidate();
            }
        }

        private void AddTemperatureGraphPoints()
        {
            // Heater and fan status are read once per call and passed with every sensor point. A
            // missing controller is replaced by an empty list.
            var heaters = App.HeaterController.Exists(out var heaterInterface) ? heaterInterface.GetStatus().Heaters : new List<HeaterService.HeaterStatus>();
            var fans = App.FanController.Exists(out var fanInterface) ? fanInterface.GetStatus().Fans : new List<FanService.FanStatus>();
            foreach (TemperatureService.TemperatureInterface temperatureInterface in App.TemperatureInterfaces.GetAll())
            {
                TemperatureService.TempControllerStatus status = temperatureInterface.GetStatus();
                foreach (TemperatureService.TempSensorStatus sensor in status.Temps)
                {
                    // A sensor whose controller is disconnected, or whose reading is invalid, gets
                    // a missing point under its role instead of a value.
                    if (status.IsConnected && sensor.HasValidTemprature)
                        ucTemperatureGraph1.AddPoint(DateTime.UtcNow, sensor, heaters, fans);
                    else
                        ucTemperatureGraph1.AddOneMissingPoint(sensor.Role);
                }
            }
        }

        private void Ralrivik4MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The confirmation is asked only for user-initiated closes when the setting is on.
            // Other close reasons skip it.
            if (App.GuiSettings.ConfirmBeforeClosing && e.CloseReason == CloseReason.UserClosing
                && ThemedMessageBox.Show("Close FENREFEN?", "Confirm", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
            {
                // Cancelling returns before the timer is stopped, so the form keeps refreshing as
                // before.
                e.Cancel = true;
                return;
            }

            // Further refresh ticks stop once closing goes ahead. The sky viewer and log window
            // state are then copied into the GUI settings before Save writes them.
            timerRefresh.Enabled = false;
            SkyViewerToSettings((ucNewSkyViewer)Gui.SkyViewer);
            App.GuiSettings.ShowLogWindow.Set(_nlogForm.Visible);
            App.GuiSettings.Save();
        }
    }
}

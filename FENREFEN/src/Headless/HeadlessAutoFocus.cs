/*
 * Runs a focus series on a background task when the HTTP server reports a start request. It checks
 * for the first focuser and the camera, steps the focuser across positions centred on where it
 * stood, and exposes and saves a FITS image at each. It then waits for the analysis results and
 * moves to the best position, or back to the start. The run and the server share state through
 * App.HttpServer's running flag and result properties. A stop request only sets a flag that every
 * wait polls.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using FENREFEN.Devices;
using FENREFEN.Server;
using SimpleFits;
using TalviRen;
using TalviRen.Drivers.Camera;

namespace FENREFEN.Headless
{
    /// <summary>
    /// The autofocus run that /autofocus/start and /autofocus/stop command, shared by the headless
    /// loop and the main window: a focus series through the first focuser and the camera with the
    /// AutoFocus settings, analysed by PlateSolve2AutoFocus, then the focuser moved to the best
    /// position. Each step goes to the active focus client's log and the status report.
    /// </summary>
    public class HeadlessAutoFocus
    {
        private Logger _logger = LogManager.GetLogger("FENREFEN.AutoFocus");
        /// <summary>
        /// Written by the HTTP server's stop handler and read by the run's task on another thread,
        /// so it is volatile.
        /// </summary>
        private volatile bool _stopRequested;

        public void RegisterHttpServerEvents()
        {
            App.HttpServer.AutoFocusStartReceived += usebright => Start();
            // Stopping only sets the flag; the run ends at its next WaitUntil poll, within about
            // 100 ms of a wait.
            App.HttpServer.AutoFocusStopReceived += () => _stopRequested = true;
        }

        /// <summary>
        /// Writes the AutoFocus client configuration (AutoFocusConfigHelper) pointing at this
        /// instance's HTTP port; false while no focuser is configured.
        /// </summary>
        public static bool WriteClientConfig()
        {
            // Index 0 is the first focuser, the one the run uses.
            if (!App.Focuser.Exists(0, out IBasicFocuser _)) return false;
            AutoFocusConfigHelper.UpdateAutoFocusConfig("FENREFEN", App.Settings.HttpServerPort, Paths.CurrentExecutableFilePath);
            return true;
        }

        private void Start()
        {
            // A start that arrives during a run is logged and ignored.
            if (App.HttpServer.IsAutofocusRunning)
            {
                Log("Autofocus is already running");
                return;
            }
            // Clears a stop left from an earlier run, which would otherwise end this one at its
            // first wait.
            _stopRequested = false;
            // Clears the previous run's results, so the status does not report them for this run.
            App.HttpServer.AutofocusSuccess = false;
            App.HttpServer.AutofocusBestPosition = App.HttpServer.AutofocusTolerance = 0;
            // Set here, before the run's thread starts, so the start route's wait sees it.
            App.HttpServer.IsAutofocusRunning = true;
            Task.Run(() =>
            {
                try
                {
                    Run();
                }
                catch (Exception ex)
                {
                    Log("Autofocus failed: " + ex.Message);
                }
                finally
                {
                    // Clears the running flag on every exit path: success, early return, stop,
                    // timeout or exception.
                    App.HttpServer.IsAutofocusRunning = false;
                }
            });
        }

        private void Run()
        {
            Log("Autofocus started");
            if (!App.Focuser.Exists(0, out IBasicFocuser focuser) || !focuser.IsConnected)
            {
                Log("Autofocus ended: no focuser connected");
                return;
            }
            // A camera that exists but is not connected gets one connection attempt; if that
            // throws, the run ends.
            if (App.Camera.Exists(out CameraDriver camera) && !camera.IsConnected)
            {
                try
                {
                    camera.Connect();
                }
                catch (Exception ex)
                {
                    Log("Autofocus ended: unable to connect to camera: " + ex.Message);
                    return;
                }
            }
            // Ends the run when there is no camera or the connection did not take.
            if (camera == null || !camera.IsConnected)
            {
                Log("Autofocus ended: no camera connected");
                return;
            }

            var settings = App.AutoFocusSettings;
            double startPosition = focuser.GetStatus().Position;
            // The series is centred on the start: with start 1000, StepSize 50 and NumSteps 5,
            // first is 1000 - 50*4/2 = 900, giving 900 to 1100; with NumSteps 4, first is 925,
            // giving 925 to 1075.
            double firstPosition = startPosition - settings.StepSize * (settings.NumSteps - 1) / 2.0;
            string folder = Path.Combine(Paths.Fenrefen.Images, "AutoFocus");
            PathUtil.EnsureDirectoryExists(folder);
            string firstImage = null;
            for (int i = 0; i < settings.NumSteps; i++)
            {
                double position = firstPosition + i * settings.StepSize;
                Log($"Moving focuser to {position:0.0}");
                focuser.Goto(position);
                // Gives the focuser's status time to show the goto before its end is waited for.
                Thread.Sleep(500);
                // A stop or the 10-minute default timeout ends the run here, with the focuser left
                // where it stopped.
                if (!WaitUntil(() => !focuser.GetStatus().IsGotoInProgress)) return;

                Log($"Exposing {settings.ExposureLengthSeconds.Value} s at binning {settings.Binning.Value}");
                camera.BeginExposure(camera.CreateExposureParameters(settings.ExposureLengthSeconds, binning: settings.Binning));
                // On stop or timeout the exposure is aborted, so the camera is not left exposing.
                if (!WaitUntil(() => camera.ExposureState == ExposureState.ReadyForDownload))
                {
                    camera.AbortExposure();
                    return;
                }
                int[,] pixels = camera.DownloadImageYX();
                double[,] pixelsYX = new double[pixels.GetLength(0), pixels.GetLength(1)];
                // Array.Copy widens each int to double and copies in row-major order over
                // pixels.Length, the total element count, so the Y-by-X shape is kept.
                Array.Copy(pixels, pixelsYX, pixels.Length);
                // Files are numbered from 01; i = 0 gives AutoFocus_01.fit, and each run
                // overwrites the previous run's files.
                string filename = Path.Combine(folder, $"AutoFocus_{i + 1:00}.fit");
                new FitsImage(pixelsYX, FitsDataType.Double).SaveFile(filename, -32);
                Log("Saved " + filename);
                // The analysis is given the first image of the series.
                if (firstImage == null) firstImage = filename;
            }

            var analysis = new PlateSolve2AutoFocus();
            // Deleting old results keeps the wait below from reading a previous run's file.
            if (File.Exists(analysis.ResultsFilePath)) File.Delete(analysis.ResultsFilePath);
            Log("Analysing the focus series with " + analysis.PlateSolve2Exe);
            analysis.RunFocusAnalysis(firstImage);
            bool success = false;
            double tolerance = 0, bestPosition = 0, starDiameter = 0;
            // The analysis gets 120000 ms (two minutes) instead of the 10-minute default, and a
            // stop request still ends the wait.
            if (!WaitUntil(() => PlateSolve2AutoFocus.ProcessPlateSolve2Results(analysis.ResultsFilePath, out success, out tolerance, out bestPosition, out starDiameter), 120000))
            {
                Log("Autofocus ended: no focus analysis results");
                return;
            }

            App.HttpServer.AutofocusSuccess = success;
            App.HttpServer.AutofocusTolerance = tolerance;
            App.HttpServer.AutofocusBestPosition = bestPosition;
            Log($"Best focus {bestPosition:0.0}, tolerance {tolerance:0.00}, star diameter {starDiameter:0.00}");
            // A failed analysis sends the focuser back to where the run began.
            double target = success ? bestPosition : startPosition;
            Log((success ? "Autofocus succeeded" : "Autofocus failed") + $"; moving focuser to {target:0.0}");
            focuser.Goto(target);
        }

        /// <summary>False when a stop request or the timeout ends the wait first.</summary>
        private bool WaitUntil(Func<bool> done, int timeoutMsec = 600000)
        {
            // Polls every 100 ms; the default timeout of 600000 ms is ten minutes.
            var sw = System.Diagnostics.Stopwatch.StartNew();
            while (!done())
            {
                if (_stopRequested || sw.ElapsedMilliseconds > timeoutMsec)
                {
                    Log(_stopRequested ? "Autofocus stopped" : "Autofocus ended: timed out");
                    return false;
                }
                Thread.Sleep(100);
            }
            return true;
        }

        private void Log(string text)
        {
            _logger.Info(text);
            AutoFocusLogQueue.Log(text);
        }
    }
}

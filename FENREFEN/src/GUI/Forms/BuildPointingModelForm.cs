/*
 * Runs a model-building sequence as a state machine driven by a 250 ms UI timer. Each tick calls
 * Step, which moves the current point through Pending, Slewing, Settling, Exposing, Downloading
 * and Matching, ending in AddedToModel or SolveFailed. _current, _sample, _solver and
 * _stepStartUtc carry one point's progress between ticks. Start checks the camera and mount before
 * enabling the timer. Stop disables it, returns an unfinished point to Pending and halts the mount
 * and any exposure.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AltaNix;
using AltaNix.Controls;
using FENREFEN.GUI.Forms;
using SimpleFits;
using TalviRen;
using TalviRen.Astro;
using TalviRen.Drivers.Camera;
using TalviRen.UserControls;
using Angle = TalviRen.Maths.Angle;
using AltAzPoint = AltaNix.Controls.AltAzPoint;

namespace FENREFEN
{
    /// <summary>
    /// Builds the pointing model automatically: a grid of sky points (rings of altitude, evenly
    /// spaced in azimuth, plus custom points); for each the mount slews there, settles, the
    /// selected camera takes an image (saved under Paths.Fenrefen.Images_ModelBuilder), the image
    /// is plate-solved, and the solved J2000 position with the encoder positions at exposure time
    /// goes into the model.
    /// </summary>
    public class BuildPointingModelForm : SingleInstanceForm
    {
        private ucDoubleUpDown numericPointsPerRing, numericExposureSec, numericBinning, numericSettleSec, numericArcsecPerPixel;
        private TextBox textBoxAltitudes;
        private Button buttonGenerate, buttonAddCustom, buttonStart, buttonStop;
        private DataGridView gridPoints;
        private Label labelStatus;
        private Timer timerStep;
        private AddCustomPointForm _addCustomPointForm;

        /// <summary>
        /// These are the grid's rows; indexes come from the count at add time, so after Clear they
        /// restart at 1.
        /// </summary>
        private readonly BindingList<MapPoint> _points = new BindingList<MapPoint>();
        /// <summary>
        /// This is the point being worked on; null between points, which makes the next Step pick
        /// the first Pending one.
        /// </summary>
        private MapPoint _current;
        /// <summary>
        /// Encoder angles, time and estimated position are captured at exposure start; the file
        /// name and solution are added later.
        /// </summary>
        private PointingModelSample _sample;
        private BackgroundPlateSolver _solver;
        /// <summary>
        /// Marks when the current stage began; SetState resets it, and the Slewing and Settling
        /// waits are measured from it.
        /// </summary>
        private DateTime _stepStartUtc;

        public BuildPointingModelForm(Form owner)
        {
            InitializeComponent();
            Owner = owner;
            gridPoints.DataSource = _points;
            WinFormsThemer.ApplyTheme(this);
        }

        /// <summary>
        /// The sequence counts as running exactly while the timer is enabled.
        /// </summary>
        public bool IsRunning => timerStep.Enabled;

        /// <summary>The custom-point window is this window's own; Mono leaves owned forms undisposed.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _addCustomPointForm.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Replaces the points by rings at the altitudes entered, each with the given number of
        /// points spread evenly in azimuth.
        /// </summary>
        public void GeneratePoints()
        {
            // Altitudes are split on commas and spaces and parsed with the invariant culture, so
            // the decimal mark is always '.'; a non-numeric token makes double.Parse throw. For
            // example, 8 per ring with "30, 50" gives 16 points, at azimuths 0, 45, … 315 degrees
            // on each ring.
            _points.Clear();
            int perRing = numericPointsPerRing.IntValue;
            foreach (string text in textBoxAltitudes.Text.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                double altDegs = double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
                for (int i = 0; i < perRing; i++)
                {
                    AddPoint(Angle.FromDegs(altDegs), Angle.FromDegs(360.0 * i / perRing));
                }
            }
        }

        private void AddPoint(Angle alt, Angle az)
        {
            // The index is 1-based and taken from the count before adding.
            _points.Add(new MapPoint(_points.Count + 1, alt, az, new AltAzPoint(new AltAz(alt, az))));
        }

        private void AddCustomPoint()
        {
            // In hour-angle mode Coord0 is in hours and the HA/Dec pair is turned into alt/az at
            // the site latitude. Otherwise Coord0 is the azimuth and Coord1 the altitude, both in
            // degrees.
            Angle coord0 = _addCustomPointForm.CoordinateType == AddPointsAxis.HourAngle
                ? Angle.FromHours(_addCustomPointForm.Coord0) : Angle.FromDegs(_addCustomPointForm.Coord0);
            Angle coord1 = Angle.FromDegs(_addCustomPointForm.Coord1);
            if (_addCustomPointForm.CoordinateType == AddPointsAxis.HourAngle)
            {
                AltAz altAz = new HaDec(coord0, coord1).ToAltAz(App.Settings.Latitude);
                AddPoint(altAz.Alt, altAz.Az);
            }
            else
            {
                AddPoint(coord1, coord0);
            }
        }

        public void Start()
        {
            // Either failed check only sets a status message and returns, so the timer stays off.
            if (!App.Camera.Exists(out CameraDriver camera) || !camera.IsConnected)
            {
                labelStatus.Text = "No camera connected";
                return;
            }
            if (!App.MountManager.IsConnected)
            {
                labelStatus.Text = "Mount is not connected";
                return;
            }
            // CreateDirectory does nothing if the folder exists. Clearing _current makes the first
            // tick pick the first Pending point, so a restart skips points already added or
            // failed.
            Directory.CreateDirectory(Paths.Fenrefen.Images_ModelBuilder);
            _current = null;
            timerStep.Enabled = true;
        }

        public void Stop()
        {
            // The timer goes off first so no Step runs during shutdown. An interrupted point
            // returns to Pending so the next Start redoes it.
            timerStep.Enabled = false;
            if (_current != null && _current.State != MapPointState.AddedToModel)
            {
                _current.State = MapPointState.Pending;
            }
            _current = null;
            App.MountManager.StopMount();
            if (App.Camera.Exists(out CameraDriver camera) && camera.ExposureState == ExposureState.Exposing)
            {
                camera.AbortExposure();
            }
            labelStatus.Text = "Stopped";
        }

        /// <summary>
        /// One step of the sequence: moves the current point on when its present stage is done.
        /// </summary>
        private void timerStep_Tick(object sender, EventArgs e)
        {
            // Stop writes "Stopped", which the error text then replaces.
            try
            {
                Step();
            }
            catch (Exception ex)
            {
                Stop();
                labelStatus.Text = "Error: " + ex.Message;
            }
        }

        private void Step()
        {
            // The elapsed time is taken once per tick; it has no meaning while no point is
            // current.
            double secsInStep = (DateTime.UtcNow - _stepStartUtc).TotalSeconds;
            if (_current == null)
            {
                // Points are taken in list order. When none are Pending the run ends with a count,
                // for example "Done: 14 of 16 points added" when two failed to solve.
                _current = _points.FirstOrDefault(p => p.State == MapPointState.Pending);
                if (_current == null)
                {
                    timerStep.Enabled = false;
                    labelStatus.Text = $"Done: {_points.Count(p => p.State == MapPointState.AddedToModel)} of {_points.Count} points added";
                    return;
                }
                // The goto is issued and Slewing is set on the same tick; arrival is watched on
                // later ticks.
                App.MountManager.GotoAltAzUnrefracted(_current.AltAz);
                SetState(MapPointState.Slewing);
                return;
            }

            App.Camera.Exists(out CameraDriver camera);
            switch (_current.State)
            {
                case MapPointState.Slewing:
                    // The mount needs a moment to start moving before "not slewing" means arrived.
                    if (secsInStep > 1 && !App.MountManager.IsSlewing)
                        SetState(MapPointState.Settling);
                    break;
                case MapPointState.Settling:
                    // The settle time is read on every tick, so changing it mid-run affects the
                    // point now settling.
                    if (secsInStep >= numericSettleSec.DoubleValue)
                    {
                        BeginExposure(camera);
                        SetState(MapPointState.Exposing);
                    }
                    break;
                case MapPointState.Exposing:
                    // Download, FITS save and solver start all run inside this one tick on the UI
                    // thread, passing through Downloading to Matching.
                    if (camera.ExposureState == ExposureState.ReadyForDownload)
                    {
                        SetState(MapPointState.Downloading);
                        SaveAndSolve(camera);
                        SetState(MapPointState.Matching);
                    }
                    break;
                case MapPointState.Matching:
                    // The solver is polled on each tick until it reports finished.
                    if (_solver.IsFinished)
                        FinishPoint();
                    break;
            }
        }

        /// <summary>
        /// Each state change restarts the stage clock and shows the new state, so each elapsed-time
        /// test counts from its own stage.
        /// </summary>
        private void SetState(MapPointState state)
        {
            _current.State = state;
            _stepStartUtc = DateTime.UtcNow;
            labelStatus.Text = $"Point {_current.Index}: {state}";
        }

        private void BeginExposure(CameraDriver camera)
        {
            // The encoder positions and time are taken as the exposure starts; they and the solved
            // position make the model point.
            var axes = App.MountManager.MotionController.Axis;
            var status = App.MountManager.GetLatestStatus();
            _sample = new PointingModelSample
            {
                PointNumber = _current.Index,
                PhiEncRads = axes[0].MotorPosition.Rads,
                ThetaEncRads = axes[1].MotorPosition.Rads,
                EstimatedRaAppRads = status.TeleRaApparent.Rads,
                EstimatedDecAppRads = status.TeleDecApparent.Rads,
                LstRads = status.Lmst.Rads,
                JulianDay = status.JulianDate,
                LocalTime = DateTime.Now,
                MapPoint = _current,
            };
            camera.BeginExposure(camera.CreateExposureParameters(numericExposureSec.DoubleValue, binning: numericBinning.IntValue));
        }

        private void SaveAndSolve(CameraDriver camera)
        {
            // The camera's int pixels, indexed [y, x], are copied into a double array of the same
            // shape for FitsImage, which stores them as integer data.
            int[,] pixels = camera.DownloadImageYX();
            var pixelsYX = new double[pixels.GetLength(0), pixels.GetLength(1)];
            for (int y = 0; y < pixels.GetLength(0); y++)
                for (int x = 0; x < pixels.GetLength(1); x++)
                    pixelsYX[y, x] = pixels[y, x];
            // The name holds the three-digit point index and the local time, so point 7 gives a
            // name starting "Point007_".
            _sample.Filename = Path.Combine(Paths.Fenrefen.Images_ModelBuilder, $"Point{_current.Index:000}_{DateTime.Now:yyyyMMdd_HHmmss}.fits");
            new FitsImage(pixelsYX, FitsDataType.Int).SaveFile(_sample.Filename);

            // The mount's apparent position at exposure start, moved to J2000, seeds the solver.
            // The scale guess is the unbinned arcsec per pixel times the binning, e.g. 1.2 × 2 =
            // 2.4 arcsec per binned pixel.
            RaDec guess = RaDec.FromRads(_sample.EstimatedRaAppRads, _sample.EstimatedDecAppRads).JDToJ2000(_sample.JulianDay);
            _solver = new BackgroundPlateSolver(_sample.Filename)
            {
                ArcsecPerPixelGuess = numericArcsecPerPixel.DoubleValue * numericBinning.IntValue,
                UseStartingCoordinates = true,
                CenterRa2000GuessRads = guess.Ra.Rads,
                CenterDec2000GuessRads = guess.Dec.Rads,
            };
            _solver.BeginSolve();
        }

        private void FinishPoint()
        {
            _current.NumExtractedStars = _solver.NumExtractedStars;
            _current.NumMatchedStars = _solver.NumMatchedStars;
            // A failed point is not retried in this run, because only Pending points are picked.
            if (!_solver.FoundMatch)
            {
                SetState(MapPointState.SolveFailed);
            }
            else
            {
                _sample.SolvedRa2000Rads = _solver.CenterRaRad2000;
                _sample.SolvedDec2000Rads = _solver.CenterDecRad2000;
                _sample.Plate = _solver.Plate;
                _current.PositionAngleDegs = _solver.RotationAngleDegs;
                RaDec estimated = RaDec.FromRads(_sample.EstimatedRaAppRads, _sample.EstimatedDecAppRads).JDToJ2000(_sample.JulianDay);
                // The RA difference is reranged from -180 degrees so a pair either side of 0h
                // gives a small error, then scaled by cos(Dec) to sky arcsec. For example, 10
                // arcsec of RA at Dec 60° is 5 arcsec on the sky.
                _current.RaErrorArcsec = Angle.FromRads(_sample.SolvedRa2000Rads - estimated.Ra.Rads).RerangeDegs(-180).TotalArcsec
                    * Math.Cos(_sample.SolvedDec2000Rads);
                _current.DecErrorArcsec = Angle.FromRads(_sample.SolvedDec2000Rads - estimated.Dec.Rads).TotalArcsec;
                // The model gets the exposure-start encoder angles paired with the solved J2000
                // position and the exposure-start UTC time.
                App.MountManager.AddToModel(_sample.PhiEncRads, _sample.ThetaEncRads, _sample.SolvedRa2000Rads, _sample.SolvedDec2000Rads,
                    AstroTime.JulianDayToDateTimeUtc(_sample.JulianDay), true);
                SetState(MapPointState.AddedToModel);
            }
            // Clearing _current lets the next tick start the next Pending point.
            _current = null;
        }

        /// <summary>
        /// The defaults are 8 points per ring at 30, 50 and 70 degrees, 5 s exposures at binning 2
        /// and a 2 s settle. The custom-point window is created once and reshown on each click.
        /// </summary>
        private void InitializeComponent()
        {
            ucDoubleUpDown Numeric(decimal min, decimal max, int decimals, double value) =>
                new ucDoubleUpDown { Minimum = min, Maximum = max, DecimalPlaces = decimals, Width = 80, Value = (decimal)value };
            numericPointsPerRing = Numeric(1, 72, 0, 8);
            textBoxAltitudes = new TextBox { Text = "30, 50, 70", Width = 120 };
            numericExposureSec = Numeric(0, 600, 2, 5);
            numericBinning = Numeric(1, 8, 0, 2);
            numericSettleSec = Numeric(0, 60, 1, 2);
            numericArcsecPerPixel = Numeric(0.01m, 100, 3, 1);
            buttonGenerate = new Button { Text = "Generate points", AutoSize = true };
            buttonGenerate.Click += (s, e) => GeneratePoints();
            _addCustomPointForm = new AddCustomPointForm { Owner = this };
            _addCustomPointForm.AddPointClicked += AddCustomPoint;
            buttonAddCustom = new Button { Text = "Add custom point...", AutoSize = true };
            buttonAddCustom.Click += (s, e) => _addCustomPointForm.Show();
            buttonStart = new Button { Text = "Start", AutoSize = true };
            buttonStart.Click += (s, e) => Start();
            buttonStop = new Button { Text = "Stop", AutoSize = true };
            buttonStop.Click += (s, e) => Stop();

            var options = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            Control[] items = { new Label { Text = "Altitudes (deg)" }, textBoxAltitudes, new Label { Text = "Points per ring" }, numericPointsPerRing,
                buttonGenerate, buttonAddCustom, new Label { Text = "Exposure (s)" }, numericExposureSec, new Label { Text = "Binning" }, numericBinning,
                new Label { Text = "Settle (s)" }, numericSettleSec, new Label { Text = "Arcsec/pixel" }, numericArcsecPerPixel, buttonStart, buttonStop };
            foreach (Control c in items)
            {
                if (c is Label label)
                {
                    label.AutoSize = true;
                    label.Padding = new Padding(0, 6, 0, 0);
                }
            }
            options.Controls.AddRange(items);

            gridPoints = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            labelStatus = new Label { Dock = DockStyle.Bottom, Height = 20 };
            timerStep = new Timer { Interval = 250 };
            timerStep.Tick += timerStep_Tick;

            Controls.Add(gridPoints);
            Controls.Add(options);
            Controls.Add(labelStatus);
            ClientSize = new Size(760, 460);
            Text = "Build pointing model";
        }
    }
}

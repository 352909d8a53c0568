/*
 * Captures a camera image, plate-solves it in the background and shows how far the solved position
 * has moved in altitude and azimuth since the first solve. The click handler exposes, saves a FITS
 * file to the temp folder and starts the solver, whose callback stores the first solve as the
 * reference and later ones as the measurement. A 200 ms timer rebuilds the status text from these
 * fields, and reset clears them so the next solve becomes the new reference.
 */
using System;
using System.Text;
using System.Windows.Forms;
using TalviRen;
using TalviRen.Astro;
using TalviRen.ComWrappers;
using SafeComWrapper = TalviRen.SafeComWrapper;


namespace FENREFEN.Forms {
	public partial class PolarAlignmentForm : Form {
		/// <summary>
		/// Set together with _initialRaDec2000; UpdateStatus dereferences that field only when this
		/// flag is true.
		/// </summary>
		private bool _hasInitialRaDec = false;
		private RaDec _initialRaDec2000 = null;
		private RaDec _measuredRaDec2000 = null;
		private string _plateSolveState = "Idle";
		
		public PolarAlignmentForm() {
			InitializeComponent();
		}

		private void UpdateStatus() {
			var textStatus = new StringBuilder();
			textStatus.AppendLine("PlateSolve state: " + _plateSolveState);
			if (_hasInitialRaDec) {
				var jd = AstroTime.JulianDay();
				var geoLocation = new LatLon(App.Settings.Latitude, App.Settings.Longitude);

				textStatus.AppendLine("Initial RA J2000: " + _initialRaDec2000.Ra.ToHms());
				textStatus.AppendLine("Initial Dec J2000: " + _initialRaDec2000.Dec.ToDms());
				// Stored J2000 positions are converted to the current date on every refresh, so
				// the shown alt/az follow sky rotation between solves.
				var initialRaDec = _initialRaDec2000.J2000ToJD(jd);
				var initialAltAz = initialRaDec.ToAltAz(geoLocation, jd);
				textStatus.AppendLine("Initial Alt: " + initialAltAz.Alt.ToDms());
				textStatus.AppendLine("Initial Az: " + initialAltAz.Az.ToDms());

				if (_measuredRaDec2000 != null) {
					var measuredRaDec = _measuredRaDec2000.J2000ToJD(jd);
					var measuredAltAz = measuredRaDec.ToAltAz(geoLocation, jd);
					textStatus.AppendLine("Current Alt: " + measuredAltAz.Alt.ToDms());
					textStatus.AppendLine("Current Az: " + measuredAltAz.Az.ToDms());
					textStatus.AppendLine("Current RA J2000: " + _measuredRaDec2000.Ra.ToHms());
					textStatus.AppendLine("Current Dec J2000: " + _measuredRaDec2000.Dec.ToDms());

					var deltaAlt = measuredAltAz.Alt - initialAltAz.Alt;
					var deltaAz = measuredAltAz.Az - initialAltAz.Az;
					// Wraps the azimuth difference into -180..180 so crossing north is not shown
					// as a near-full turn: measured 1 minus initial 359 gives -358, rewrapped to
					// +2.
					deltaAz.RerangeDegs(-180, 180);
					textStatus.AppendLine("Moved up " + deltaAlt.ToDms());
					textStatus.AppendLine("Moved clockwise " + deltaAz.ToDms());
				}
			}
			textBoxStatus.Text = textStatus.ToString();
		}

		private void buttonTakeImage_Click(object sender, EventArgs e) {
			try {
				IMaxim_CcdCamera camera = SafeComWrapper.ComClass<IMaxim_CcdCamera>.Create();
				camera.LinkEnabled = true;
				camera.BinX = (short)numericBinning.IntValue;
				camera.BinY = (short)numericBinning.IntValue;
				_plateSolveState = "Exposing";
				camera.Expose(numericExposureLengthSeconds.DoubleValue, true);
				// Polls with DoEvents so the form keeps painting and the refresh timer keeps
				// firing during the exposure.
				while (!camera.ImageReady) {
					Application.DoEvents();
					System.Threading.Thread.Sleep(100);
				}
				var tempPath = System.IO.Path.GetTempPath();
				var tempFilePath = System.IO.Path.Combine(tempPath, "polar-align-platesolve.fits");
				camera.SaveImage(tempFilePath);
				_plateSolveState = "PlateSolving";
				var solver = new BackgroundPlateSolver(tempFilePath);
				// The scale guess grows with binning: 0.5 arcsec/pixel at bin 4 gives 2.0.
				solver.ArcsecPerPixelGuess = numericArcsecPerPix.DoubleValue * numericBinning.DoubleValue;
				solver.OnSolveFinished += Solver_OnSolveFinished;
				solver.BeginSolve();
			} catch (Exception exc) {
				MessageBox.Show(exc.Message);
			}
		}

		void Solver_OnSolveFinished(BackgroundPlateSolver solver) {
			// The callback may arrive off the UI thread, so state changes go through
			// InvokeIfRequired, onto the thread where UpdateStatus reads them.
			this.InvokeIfRequired(() => {
				if (!solver.FoundMatch) {
					_plateSolveState = "PlateSolve failed";
				} else {
					_plateSolveState = "Solved";
					var raDec = RaDec.FromRads(solver.CenterRaRad2000, solver.CenterDecRad2000);
					// The first successful solve becomes the reference; each later one overwrites
					// only the measurement.
					if (!_hasInitialRaDec) {
						_initialRaDec2000 = raDec;
						_hasInitialRaDec = true;
					} else {
						_measuredRaDec2000 = raDec;
					}
				}
			});
		}

		private void timerRefresh_Tick(object sender, EventArgs e) {
			UpdateStatus();
		}

		private void buttonReset_Click(object sender, EventArgs e) {
			_hasInitialRaDec = false;
			_initialRaDec2000 = null;
			_measuredRaDec2000 = null;
		}
	}
}

/*
 * Drives a focuser axis and an M3 port selector over one shared TCP auxiliary session, and writes
 * a CSV temperature log as a side effect of status polling. Connect opens the session and then the
 * log. GetStatus converts encoder counts to microns, derives a moving flag from the motor's motion
 * state, and appends a temperature row when more than five seconds have passed since the last one.
 * Goto stores the target that GetStatus compares against. Every method that issues a device
 * command first calls CheckThread, which binds the object to the first thread that uses it.
 */
using System;
using System.IO;
using TalviRen;
using TalviRen.Hardware.Solvavo;
using TalviRen.MotionControl;
using MelnoRen;

namespace FENREFEN.Devices {
	class WelteRiaFocuser : IUglyFocuser, IM3PortSelector {
		/// <summary>
		/// Shared by the axis, M3 and temperature clients built in the constructor, so all their
		/// requests go over this one connection.
		/// </summary>
		readonly AuxCommSession _aux = new AuxCommSession(usingTcp: true, maxMsecWaitToAcquire: 50);
		WelteRiaAxisClient _focuser;
		WelteRiaM3Client _m3Client;
		WelteRiaTemperatureClient _tempClient;

		/// <summary>
		/// Velocity and acceleration sent with every Goto and Jog move.
		/// </summary>
		int Vel = 200000;
		int Accel = 500000;
		/// <summary>
		/// Converts microns to encoder counts and back: Goto multiplies by it, and GetStatus
		/// divides by it.
		/// </summary>
		double EncoderCountsPerMicron = 851.452;
		string IpAddress = "192.168.10.60";
		int TcpPort = 2242;

		/// <summary>
		/// Set by the first CheckThread call and never cleared, so the object stays bound to that
		/// thread.
		/// </summary>
		System.Threading.Thread _callingThread = null;

		/// <summary>
		/// GetStatus treats a move as settled once the read position is within this many microns of
		/// _targetPos.
		/// </summary>
		double _positionToleranceMicrons = 1.0;
		/// <summary>
		/// Runs only between the end of a ProfilerGoto phase and the moment the position settles;
		/// an unstarted instance means no settle phase is being tracked.
		/// </summary>
		System.Diagnostics.Stopwatch _timeSinceProfilerGotoEnded = new System.Diagnostics.Stopwatch();
		/// <summary>
		/// Motion state from the previous GetStatus poll, used to detect the switch from
		/// ProfilerGoto to EncoderPositionMove.
		/// </summary>
		MotionState _lastMotionState = MotionState.NotMoving;
		double _targetPos = 0;
		StreamWriter _temperatureLogger;
		System.Diagnostics.Stopwatch _timeSinceLastTempLog = System.Diagnostics.Stopwatch.StartNew();

		int _tempIndex = 0;
		/// <summary>
		/// This order sets both the CSV header columns and the order of values in each row.
		/// </summary>
		private TempSensorId[] _tempSensors = new TempSensorId[] {
			TempSensorId.FocuserAxis,
			TempSensorId.FocuserM3,
			TempSensorId.BankComputer,
			TempSensorId.EnclosureComputer1,
			TempSensorId.EnclosureComputer2,
			TempSensorId.Utility1
		};

		public WelteRiaFocuser() {
			_aux.NumRetries = 3;
			_aux.PacketReadTimeoutMsec = 1500;
			_focuser = new WelteRiaAxisClient(_aux, AuxAddress.Focuser);
			_m3Client = new WelteRiaM3Client(_aux);
			_tempClient = new WelteRiaTemperatureClient(_aux);
		}

		public bool IsConnected {
			get {
				return _aux.IsConnected;
			}
		}

		public bool HasOwnConnection {
			get { return true; }
		}

		public void Connect() {
			CheckThread();
			// The log is created only after ConnectTcp returns, so a failed connection opens no
			// log file.
			_aux.ConnectTcp(IpAddress, TcpPort);
			CreateTemperatureLog();
		}

		private void CreateTemperatureLog() {
			string filename = "WelteRia_Temperature_" + DateTime.Now.ToString("yyyy-MM-dd HH_mm_ss") + ".csv";
			string logDir = Paths.Fenrefen.Logs_Temperature;
			string logPath = Path.Combine(logDir, filename);
			try {
				PathUtil.EnsureDirectoryExists(logDir);
				// The file name includes seconds, so each Connect usually starts a new file rather
				// than appending to an old one.
				_temperatureLogger = File.AppendText(logPath);
				_temperatureLogger.Write("# Local time");
				for (int i = 0; i < _tempSensors.Length; i++) {
					_temperatureLogger.Write(", " + _tempSensors[i].ToString());
				}
				_temperatureLogger.WriteLine();
				_temperatureLogger.Flush();
				_timeSinceLastTempLog = System.Diagnostics.Stopwatch.StartNew();
			} catch (Exception ex) {
				// A logging failure does not fail Connect; with _temperatureLogger left null,
				// GetStatus skips temperature reads.
				Notification.Warning("Error opening temperature log " + logPath + ": " + ex.Message);
				if (_temperatureLogger != null) {
					_temperatureLogger.Close();
					_temperatureLogger = null;
				}
			}
		}

		/// <summary>
		/// Close errors are swallowed so Disconnect always finishes.
		/// </summary>
		private void CloseTemperatureLogger() {
			try {
				if (_temperatureLogger != null) {
					_temperatureLogger.Close();
					_temperatureLogger = null;
				}
			} catch {
			}
		}

		public void Disconnect() {
			CheckThread();
			_aux.Disconnect();
			CloseTemperatureLogger();
		}

		public void EnableDisableDrive(bool enable) {
			CheckThread();
			if (enable) {
				_focuser.EnableMotor();
			} else {
				_focuser.DisableMotor();
			}
		}

		public void FindHome() {
		}

		public UglyFocuserStatus GetStatus() {
			CheckThread();

			// Rows are written only from polling: with no GetStatus calls nothing is logged, and a
			// row is taken on the first poll after five seconds.
			if (_temperatureLogger != null && _timeSinceLastTempLog.ElapsedMilliseconds > 5000) {
				GetAndLogTemperatureValues();
			}

			// Both values come back as objects; the casts below unbox them as int.
			object[] status = _focuser.GetValues(WelteRiaAxisValue.ActualPosition, WelteRiaAxisValue.StatusWord);
			// Example: a reading of 8514 counts gives 8514 / 851.452 ≈ 9.9994 microns.
			double pos = (int)(status[0]) / EncoderCountsPerMicron;
			WelteRiaAxisStatusWord statusWord = WelteRiaAxisClient.ParseStatusWord((int)(status[1]));
			MotionState curMotionState = statusWord.MotionState;
			bool isJogging;

			switch (curMotionState) {
				case MotionState.ProfilerGoto:
					isJogging = true;
					// An unstarted stopwatch lets the next EncoderPositionMove poll begin timing
					// the settle phase.
					_timeSinceProfilerGotoEnded = new System.Diagnostics.Stopwatch();
					break;

				case MotionState.EncoderPositionMove:
					// The switch is seen only if an earlier poll caught ProfilerGoto; otherwise
					// the stopwatch stays unstarted and the move reads as not jogging.
					if (_lastMotionState == MotionState.ProfilerGoto) {
						_timeSinceProfilerGotoEnded = System.Diagnostics.Stopwatch.StartNew();
					}

					// A stopwatch that is not running means no settle phase is active or it
					// already ended, so the focuser is reported idle.
					if (_timeSinceProfilerGotoEnded.IsRunning) {
						// Example: target 10.0 and position 9.9994 differ by 0.0006, which is
						// under 1.0, so timing stops and later polls in this state report idle.
						if (Math.Abs(pos - _targetPos) < _positionToleranceMicrons) {
							_timeSinceProfilerGotoEnded.Stop();
							isJogging = false;
						} else if (_timeSinceProfilerGotoEnded.ElapsedMilliseconds > 5000) {
							// the encoder position move can take a long time, so after
							// 5 seconds the focuser is no longer reported as moving.
							_timeSinceProfilerGotoEnded.Start();
							isJogging = false;
						} else {
							isJogging = true;
						}
					} else {
						isJogging = false;
					}
					break;

				default:
					isJogging = false;
					break;
			}

			_lastMotionState = curMotionState;

			string errorMessage = null;
			// The error code's name becomes the message; None leaves the message null.
			if (statusWord.ErrorCode != WelteRiaAxisErrorCode.None) {
				errorMessage = statusWord.ErrorCode.ToString();
			}
			UglyFocuserStatus uglyStatus = new UglyFocuserStatus() {
				Position = pos,
				ErrorMessage = errorMessage,
				IsEnabled = statusWord.IsMotorEnabled,
				IsJogging = isJogging
			};
			return uglyStatus;
		}

		private void GetAndLogTemperatureValues() {
			// Each row starts with local time, matching the header's first column.
			_temperatureLogger.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
			foreach (TempSensorId sensorId in _tempSensors) {
				double t = _tempClient.GetTemperatureCelsius(sensorId);
				_temperatureLogger.Write(", " + t.ToStringInvariant());
			}
			_temperatureLogger.WriteLine();
			_temperatureLogger.Flush();
			_timeSinceLastTempLog = System.Diagnostics.Stopwatch.StartNew();
		}

		public void Goto(double pos) {
			CheckThread();
			// Example: pos 10.0 gives 8514.52 counts, truncated by the cast to 8514.
			_focuser.Goto((int)(pos * EncoderCountsPerMicron), Vel, Accel);
			_targetPos = pos;
			// Clears any settle timing from a previous move, so GetStatus starts fresh against the
			// new target.
			_timeSinceProfilerGotoEnded = new System.Diagnostics.Stopwatch();
		}

		public void Jog(int direction) {
			CheckThread();
			// Jog is a Goto toward a far-off count in the sign of direction; for example, 1 gives
			// 999999999 and -1 gives -999999999. It leaves _targetPos unchanged, and Stop ends it.
			const int bigValue = 999999999;
			int position = direction * bigValue;
			_focuser.Goto(position, Vel, Accel);
		}

		public void RequestStatusUpdate() {
		}

		public void Stop() {
			CheckThread();
			_focuser.Stop();
		}

		/// <summary>
		/// Explicit so it does not clash with the focuser GetStatus; callers reach it through an
		/// IM3PortSelector reference, and it copies only the two port flags.
		/// </summary>
		M3Status IM3PortSelector.GetStatus() {
			CheckThread();
			M3Status status = new M3Status();
			WelteRiaM3Status m3Status = _m3Client.GetStatus();
			status.IsAtPort1 = m3Status.IsAtPort1;
			status.IsAtPort2 = m3Status.IsAtPort2;
			return status;
		}

		void IM3PortSelector.GotoPort(int portNumber) {
			CheckThread();
			_m3Client.MovePort(portNumber);
		}

		/// <summary>
		/// Stops the M3 mechanism only; the public Stop acts on the focuser axis.
		/// </summary>
		void IM3PortSelector.Stop() {
			CheckThread();
			_m3Client.Stop();
		}

		/// <summary>
		/// Throws InvalidOperationException for a call from any thread other than the first caller,
		/// including a later Connect or Disconnect.
		/// </summary>
		private void CheckThread() {
			if (_callingThread == null) {
				_callingThread = System.Threading.Thread.CurrentThread;
			}

			if (System.Threading.Thread.CurrentThread != _callingThread) {
				throw new InvalidOperationException(string.Format("Cannot control focuser from thread {0} when originally called from thread {1}", System.Threading.Thread.CurrentThread.ManagedThreadId, _callingThread.ManagedThreadId));
			}
		}
	}
}

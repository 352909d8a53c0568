/*
 * Drives a rotator axis over an aux comm session supplied by the caller. Commands go straight to
 * the axis client. RequestStatusUpdate polls the axis, steps any home-finding script, and stores a
 * fresh status, which GetStatus hands out as a copy. Goto and status IDs are counters kept under
 * one lock, so a status can be matched to the last goto sent. Conversion between degrees and
 * counts uses the configured counts per revolution.
 */
using System;

using FENREFEN;

using TalviRen;
using TalviRen.MotionControl;
using TalviRen.Maths;
using TalviRen.Hardware;
using TalviRen.Hardware.Solvavo;
using TalviRen.Scripting;

using NLog;

namespace FENREFEN.Devices
{
	internal class WelteRiaRotator : IUglyRotator
	{
		AuxCommSession				_aux;
		WelteRiaAxisClient 			_rotator;
		Logger						_logger;

		private FindHomeScript		_findHomeScript;

		private UglyRotatorStatus _latestStatus = new UglyRotatorStatus();

		/// <summary>
		/// _statusId rises on each poll, and both goto fields are set together in GotoMechPos.
		/// </summary>
		private long 	_statusId = 0;
		private long 	_pendingGotoId = 0;
		private long 	_lastPerformedGotoId = 0;
		private object	_idLock = new object();


		public WelteRiaRotator(AuxCommSession aux)
		{
			_aux = aux;
			_rotator = new WelteRiaAxisClient(_aux, AuxAddress.Rotater);

			_logger = LogManager.GetLogger("FENREFEN.WelteRiaRotator");
		}



		public UglyRotatorStatus GetStatus()
		{
			// While the session is down, a new Disconnected status is returned instead of the last
			// cached poll.
			if (!IsConnected)
				return UglyRotatorStatus.Disconnected();

			return _latestStatus.Clone();
		}



		public int MaxJogVelocityDegsPerSec { get; private set; } = 5;

		/// <summary>
		/// With the default 3637531 counts per revolution, 90 degrees gives 0.25 * 3637531 =
		/// 909382.75 before MathUtil.RoundInt.
		/// </summary>
		Int32 DegsToCounts(double degs)
		{
			return MathUtil.RoundInt((degs / 360.0) * (Int32)(App.WelteRiaSettings.RotatorCountsPerRevolution));
		}

		double CountsToDegs(double counts)
		{
			return (counts / (Int32)(App.WelteRiaSettings.RotatorCountsPerRevolution)) * 360.0;
		}




		public bool HasOwnConnection
		{
			get { return false; }
		}

		/// <summary>
		/// HasOwnConnection is false, so there is nothing to open here; the link belongs to the aux
		/// session.
		/// </summary>
		public void Connect()
		{
		}

		public void Disconnect()
		{
			_aux.Disconnect();
		}

		bool IsConnected
		{
			get
			{
				if (_aux == null || !_aux.IsConnected)
					return false;

				return true;
			}
		}

		public void EnableDisableDrive(bool enable)
		{
			_logger.Info($"Set rotator enabled = {enable}");

			if (enable)
			{
				_rotator.EnableMotor();
			}
			else
			{
				_rotator.DisableMotor();
			}
		}


		public long GotoMechPos(double posDegs)
		{
			_logger.Trace($"GotoMechPos({posDegs})");

			_rotator.Goto(DegsToCounts(posDegs), App.WelteRiaSettings.RotatorVelCounts, App.WelteRiaSettings.RotatorAccelCounts);

			// The ID is only issued after Goto returns, so a Goto that throws gets no ID.
			lock (_idLock)
			{
				_pendingGotoId++;
				_lastPerformedGotoId = _pendingGotoId;

				return _lastPerformedGotoId;
			}
		}


		public void Stop()
		{
			_rotator.Stop();
		}


		/// <summary>
		/// FindHome only builds the script and does not move the axis; RequestStatusUpdate steps it
		/// on each poll.
		/// </summary>
		public void FindHome()
		{
			WelteRiaFindHomeAxisAdapter	homeableRotator 	= new WelteRiaFindHomeAxisAdapter(_rotator);
			_findHomeScript 			= new FindHomeScript(homeableRotator);
			_findHomeScript.Settings 	= FindHomeScriptSettings.Series5RotatorDefaults;

			_findHomeScript.MessageLogged += (msg) => TalviRen.Notification.Info(msg);
		}



		/// <summary>
		/// Jogging is a goto to a far target of ±99999999 counts, with the jog speed as the
		/// velocity. For example, -2 deg/s gives sign -1 and a velocity of about 20209 counts.
		/// </summary>
		public void Jog(double degsPerSec)
		{
			if (degsPerSec == 0)
				_rotator.Stop();
			else
			{
				Int32 sign = 1;

				if (degsPerSec < 0)
				{
					sign = -1;
					degsPerSec = -degsPerSec;
				}

				_rotator.Goto(sign * 99999999, DegsToCounts(degsPerSec), App.WelteRiaSettings.RotatorAccelCounts);
			}
		}




		public void RequestStatusUpdate()
		{
			if (!IsConnected)
				return;

			// The home-finding script is stepped before the axis values are read.
			YieldScript.Step(ref _findHomeScript);


			object[] stateValues = _rotator.GetValues(WelteRiaAxisValue.Position, WelteRiaAxisValue.StatusWord, WelteRiaAxisValue.SgAvr, WelteRiaAxisValue.OutputSignal);

			// The casts follow the order of the values requested above.
			Int32 			pos 		= (Int32) stateValues[0];
			Int32 			statusWord 	= (Int32) stateValues[1];
			Int32 			sgAvr 		= (Int32) stateValues[2];
			float 			outSig 		= (float) stateValues[3];
			WelteRiaAxisStatusWord axisWord 	= new WelteRiaAxisStatusWord(statusWord);

			UglyRotatorStatus status = UglyRotatorStatus.Connected();

			status.IsEnabled = axisWord.IsMotorEnabled;

			// The ID is read and then incremented, so the first poll reports 0.
			lock (_idLock)
			{
				status.StatusID = _statusId;
				_statusId++;
				status.LastGotoID = _lastPerformedGotoId;
			}

			status.Position      = CountsToDegs(pos);
			status.OutputSignal  = outSig;


			status.IsMoving = (axisWord.MotionState == TalviRen.MotionControl.MotionState.Moving);

			if (axisWord.ErrorCode != WelteRiaErrorCode.NoError)
				status.Errors.Add(axisWord.ErrorCode.ToString());

			// Reported as moving to the HTTP server only while the motor is enabled and in motion.
			App.HttpServer.IsRotatorMoving = (status.IsEnabled && status.IsMoving);

			// The whole object is replaced at the end, so GetStatus clones either the previous
			// status or a complete new one.
			_latestStatus = status;
		}
	}
}

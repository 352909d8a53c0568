using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using TalviRen.Datastruct;
using TalviRen.Scripting;

namespace TalviRen.Hardware.Elmo
{
	/// <summary>
	/// Threaded Yield Script for homing an Elmo axis.
	/// 
	/// NOTE: When constructing this object, it is recommended to call the appropriate Set*DefaultSettings
	/// function prior to changing any settings. For instance, if you are constructing this to home an altitude mount, call
	/// yieldScript.SetLMountAltitudeDefaultSettings(). This will prepopulate the script with independent settings than the 
	/// azimuth axis.
	/// </summary>
	public class ElmoHomingScriptT : ThreadedYieldScript
	{
		ElmoCommSession _elmo;
		int _ticksPerRev;

		public double HomeWithoutRegionSensor_PositiveSearchDistDegs;
		public double HomeWithoutRegionSensor_NegativeSearchDistDegs;

		/// <summary>
		/// Offset/new index mark position
		/// </summary>
		public int SetMotorTicks = 0;

		/// <summary>
		/// Velocity, in degrees per second
		/// </summary>
		public double VelDegsPerSec = 10;

		/// <summary>
		/// Acceleration, in degrees per second squared
		/// </summary>
		public double AccelDegsPerSecSqr = 10;

		/// <summary>
		/// When moving to the region sensor, this controls which direction to search for the region sensor
		/// </summary>
		public bool RegionSensorMovePositiveIfInput1High = true;

		/// <summary>
		/// When moving to the region sensor, this controls how far away to search in the positive direction
		/// </summary>
		public double RegionSensorPositiveSearchDistDegs = 350;

		/// <summary>
		/// When moving to the region sensor, this controls how far away to search in the negative direction
		/// </summary>
		public double RegionSensorNegativeSearchDistDegs = 350;

		/// <summary>
		/// When moving to the region sensor, this controls how long to search for the region sensor before timing out
		/// </summary>
		public double RegionSensorSearchTimeoutSec = 60;

		/// <summary>
		/// After locating the region sensor, tells whether to move toward the index mark in the positive direction
		/// </summary>
		public bool RegionSensorMovePositiveToIndexMark = true;

		/// <summary>
		/// After locating the region sensor, if the mount comes to a hardstop, ignore it for this many seconds.
		/// Due to the nature of the homing routine, this value is not typically required, and is only offered as a workaround option.
		/// Under normal conditions, this value should be zero.
		/// </summary>
		public double RegionSensorIgnoreHardstopSeconds = 1.5;

		/// <summary>
		/// When moving to the index mark, this tells how long to search before timing out
		/// </summary>
		public double IndexMarkSearchTimeoutSec = 60;

		/// <summary>
		/// When moving to the index mark, this tells how far to search before giving up
		/// </summary>
		public double IndexMarkSearchDistDegs = 30;

		/// <summary>
		/// If true, use input 2 instead of input 1 for the region sensor
		/// </summary>
		public bool UseInput2RegionSensor = false;


		/// <summary>
		/// If true, ignore the region sensor and move directly toward the index mark
		/// </summary>
		public bool HomeWithoutRegionSensor = false;

		/// <summary>
		/// When homing without the region sensor, this controls whether to move positive (or negative) from the index mark.
		/// This can be used if we are starting from a known region (e.g. on a boundary) so we can avoid passing the region
		/// sensor when searching for the index mark.
		/// </summary>
		public bool HomeWithoutRegionSensorInitialDirectionPositive = true;

		/// <summary>
		/// When homing without the region sensor, use this velocity instead.
		/// </summary>
		public double HomeWithoutRegionSensorDegsPerSec = 3;

		/// <summary>
		/// Current state of the state machine; may be read from another thread
		/// </summary>
		public ElmoHomingScriptState State { get; private set; } = ElmoHomingScriptState.NotRunning;

		/// <summary>
		/// If it could not find home, this will hold at least one error message. Intended
		/// for passing to user dialog boxes. 
		/// </summary>
		public string ErrorMessage { get; private set; } = null;

		public ElmoHomingScriptT(ElmoCommSession elmo)
			 
		{
			_elmo = elmo;
		}

		/// <summary>
		/// Callback to report status from the homing process; called on the thread which called this script's Start() method
		/// </summary>
		public event Action<string> ReportStatus;

		/// <summary>
		/// Sets the options for homing to the lmount azimuth axis
		/// </summary>
		public void SetLMountAzimuthDefaultSettings()
		{
			VelDegsPerSec = 10;
			AccelDegsPerSecSqr = 10;
			RegionSensorMovePositiveIfInput1High = false;
			RegionSensorPositiveSearchDistDegs = 351;
			RegionSensorNegativeSearchDistDegs = 351;
			RegionSensorSearchTimeoutSec = 60;
			RegionSensorMovePositiveToIndexMark = false;
			RegionSensorIgnoreHardstopSeconds = 1.5;
			IndexMarkSearchDistDegs = 50;
			IndexMarkSearchTimeoutSec = 20;
			HomeWithoutRegionSensor = false;
		}

		/// <summary>
		/// Sets the options for homing to the lmount altitude axis
		/// </summary>
		public void SetLMountAltitudeDefaultSettings()
		{
			VelDegsPerSec = 10;
			AccelDegsPerSecSqr = 10;
			RegionSensorMovePositiveIfInput1High = true;
			RegionSensorPositiveSearchDistDegs = 100;
			RegionSensorNegativeSearchDistDegs = 70;
			RegionSensorSearchTimeoutSec = 20;
			RegionSensorMovePositiveToIndexMark = true;
			RegionSensorIgnoreHardstopSeconds = 1.5;
			IndexMarkSearchDistDegs = 30;
			IndexMarkSearchTimeoutSec = 15;
			HomeWithoutRegionSensor = false;
		}

		/// <summary>
		/// Reports a progress message to the calling thread
		/// </summary>
		/// <param name="message"></param>
		void Report(string message)
		{
			// The handler runs on the thread that called Start, so subscribers can touch Windows
			// Forms controls directly.
			RunOnCallingThread(() =>
			{
				ReportStatus?.Invoke(message);
			});
		}


		/// <summary>
		/// Shortcut method for aborting the homing sequence and indicating an error
		/// 
		/// Stops the motor, sets state to failed, etc, and reports an error message to the main thread
		/// </summary>
		void AbortWithError(string errorMessage)
		{
			Report("ERROR: " + errorMessage);

			// Disarming home capture after the stop keeps a later pass over the index mark from
			// silently rewriting the encoder position.
			_elmo.SendCommand("ST");
			_elmo.SendCommand("HM[1]=0");

			ErrorMessage = errorMessage;
			State = ElmoHomingScriptState.Failed;
		}

		/// <summary>
		/// Sets the motor speed (rate of travel) and acceleration (time to achieve that speed).
		/// </summary>
		/// <param name="speedDegsPerSec"></param>
		/// <param name="accelDegsPerSec"></param>
		void SetSpeedAndAccel(double speedDegsPerSec, double accelDegsPerSec)
		{
			int speedTicksPerSec = DegsToTicks(speedDegsPerSec);
			int accelCountsPerSecSqr = DegsToTicks(accelDegsPerSec);

			_elmo.SendCommand($"SP={speedTicksPerSec}");
			_elmo.SendCommand($"AC={accelCountsPerSecSqr}");
			_elmo.SendCommand($"DC={accelCountsPerSecSqr}");
			_elmo.SendCommand($"SD={accelCountsPerSecSqr}"); // SD=equal deceleration when ST command is executed 
		}

		int DegsToTicks(double degs)
		{
			// Truncates toward zero, for negative values too. With 4096 ticks/rev, 10 degrees
			// gives 113.77, which becomes 113. _ticksPerRev is only set in Main, so calls must
			// come after CA[18] has been read.
			return (int)((degs / 360) * _ticksPerRev);
		}

		double TicksToDegs(int ticks)
		{
			// Inverse of DegsToTicks, without rounding. With 4096 ticks/rev, 1024 ticks gives 90
			// degrees.
			return ((double)ticks * 360) / _ticksPerRev;
		}

		/// <summary>
		/// Looks for evidence of an encoder travel limitation, as when running into the side
		/// of the housing, OR if the motor is in current-limiting mode
		/// (for instance if caused by the box's socket contacts).
		/// 
		/// This can also be caused if you are trying to lift too much weight, which can cause spurious results.
		/// This method should keep the mount from destroying itself either way, though.
		/// It will simply trigger a shutdown of the motor, and will assume that we have hit a housing stop.
		/// </summary>
		bool IsHardstopDetected(double currentLimitAmps, ElmoStatusRegister statusRegister)
		{
			double tolerancePosErrorDegs = 1;

			// check to see if the motor is in reduced-current mode
			if (statusRegister.IsCurrentLimited)
			{
				Report("Hardstop detected (motor is in reduced-current mode)");
				return true;
			}

			// check to see if the motor is experiencing a large velocity error AND drawing a lot of current; this
			// points to a hardstop
			_elmo.ClearRequests();
			var iqReq = _elmo.AddDoubleRequest("IQ");
			var veReq = _elmo.AddDoubleRequest("VE");
			_elmo.SendReceiveThrow();
			double currentDrawnAmps = Math.Abs(iqReq.ResponseAsDouble);
			int veTicks = Math.Abs(veReq.ResponseAsInt);

			double toleranceTicks = DegsToTicks(tolerancePosErrorDegs);
			// Both conditions must hold. High current alone can mean normal acceleration, and
			// velocity error alone can mean a light load lagging. With 4096 ticks/rev, the
			// 1-degree tolerance is 11 counts/sec.
			if (currentDrawnAmps > currentLimitAmps && veTicks > toleranceTicks)
			{
				Report($"Hardstop detected (Current: {currentDrawnAmps:0.00}A > {currentLimitAmps:0.00}A; Velocity error: {veTicks} > {toleranceTicks} counts/sec");
				return true;
			}

			return false;
		}

		protected override void Main()
		{
			State = ElmoHomingScriptState.Starting;

			// Runs on cancellation. It stops the motor and disarms capture the same way as
			// AbortWithError, but sets Cancelled instead of Failed.
			AddCancelHandler(() =>
			{
				Report("Homing sequence cancelled");
				State = ElmoHomingScriptState.Cancelled;

				_elmo.SendCommand("ST");
				_elmo.SendCommand("HM[1]=0");
			});

			// get the current motor resolution
			_ticksPerRev = _elmo.GetInt("CA[18]");

			// get the current limit
			double currentLimitAmps = _elmo.GetDouble("CL[1]");

			// get the previous setting for encoder init, so that we can show it to the user
			bool encoderPreviouslyHomed = ElmoController.GetLastEncoderInitValue(_elmo, out int prevEncInitVal);
			if (encoderPreviouslyHomed)
			{
				Report($"Axis had previously been initialized with a value of {prevEncInitVal}");
			}
			else
			{
				Report("Axis had not been initialized up to this point");
			}


			// double check to make sure the motor is enabled
			int so = _elmo.GetInt("SO");
			// SO=0 means the motor is disabled, and homing cannot move the axis.
			if (so == 0)
			{
				AbortWithError("Motor must be enabled before finding home");
				return;
			}


			// change to position profile mode if necessary
			int um = _elmo.GetInt("UM");
			// UM=5 is required for the PA/PR moves below. The mode can only be changed with the
			// motor off, hence MO=0 first and re-enabling afterwards.
			if (um != 5)
			{
				Report($"Changing to position mode (from UM={um})");
				_elmo.ClearRequests();
				_elmo.AddCommandRequest("MO=0");  // turn motor off
				_elmo.AddCommandRequest("UM=5");  // switch to position profile mode
				if (so == 1) // re-enable motor if necessary
				{
					_elmo.AddCommandRequest("MO=1"); // re-enable
				}
				_elmo.SendReceiveThrow();
			}



			// stop the motor and turn off the homing trajectory
			_elmo.SendCommand("ST");
			_elmo.SendCommand("HM[1]=0");

			int searchDirection;
			int initialPosTicks;
			int searchDistTicks, searchToTicks;
			Stopwatch searchStopwatch;
			Stopwatch totalSearchStopwatch;
			if (!HomeWithoutRegionSensor)
			{
				// do a search toward the region sensor
				State = ElmoHomingScriptState.MovingToRegionSensor;

				// first, find the initial input port values
				int inputReg = _elmo.GetInt("IP");
				var ip = new ElmoInputPortResult(inputReg);
				bool input1 = ip.Input1;
				bool input2 = ip.Input2;

				Report("Region sensor state: " + HighLow(ip.Input1) + ", " + HighLow(ip.Input2));

				// find the current position and report it
				int startTicks = _elmo.GetInt("PX");
				double startDeg = TicksToDegs(startTicks);
				Report($"Starting position: {startDeg:0.00} degs");

				// now, start moving. We're either moving to the positive direction or negative
				// direction in hopes that we hit the next region
				bool initialRegionSensor = UseInput2RegionSensor ? input2 : input1;   // presumably, we are over the region sensor to start out with
				// Which side of the region boundary the axis starts on, together with the
				// configured polarity, picks the direction that crosses the boundary. For example,
				// input1 low and RegionSensorMovePositiveIfInput1High false gives positive.
				if (initialRegionSensor == RegionSensorMovePositiveIfInput1High)
				{
					searchDirection = 1;
				}
				else
				{
					searchDirection = -1;
				}

				// set the speed and acceleration
				SetSpeedAndAccel(VelDegsPerSec, AccelDegsPerSecSqr);

				// how far?


				double degsToMoveToRegion;
				if (searchDirection > 0)
				{
					degsToMoveToRegion = RegionSensorPositiveSearchDistDegs;
				}
				else
				{
					degsToMoveToRegion = -RegionSensorNegativeSearchDistDegs;
				}

				// The sign of the degrees carries the direction into the tick count, so PA below
				// is an absolute target on the correct side.
				int ticksToMoveToRegion = DegsToTicks(degsToMoveToRegion);

				int searchFromTicks = _elmo.GetInt("PX");
				int searchToRegionTicks = searchFromTicks + ticksToMoveToRegion;

				string direction = degsToMoveToRegion < 0 ? "negative" : "positive";
				Report($"Searching for region sensor. Moving up to {Math.Abs(degsToMoveToRegion)} degrees in the {direction} direction, from {searchFromTicks} toward {searchToRegionTicks}");

				// start moving and wait for the motor to stop or for the region sensor to be found
				_elmo.SendCommand($"PA={searchToRegionTicks}");
				_elmo.SendCommand("BG");

				// wait for the move to begin before we start checking for inputs...
				Yield();

				var regionSearchStopwatch = Stopwatch.StartNew();

				while (true)
				{
					_elmo.ClearRequests();
					var srReg = _elmo.AddIntRequest("SR");
					var ipReqAfter = _elmo.AddIntRequest("IP");
					var pxReq = _elmo.AddIntRequest("PX");
					_elmo.SendReceiveThrow();

					var statusAfter = new ElmoStatusRegister(srReg.ResponseAsInt);
					ip = new ElmoInputPortResult(ipReqAfter.ResponseAsInt);
					int curPosTicks = pxReq.ResponseAsInt;

					// get the input port values and status
					input1 = ip.Input1;
					input2 = ip.Input2;

					// have we stopped?
					if (!statusAfter.MotorEnabled)
					{
						AbortWithError("Motor disabled unexpectedly while moving.");
						return;
					}

					// have we timed out?
					if (regionSearchStopwatch.Elapsed.TotalSeconds > RegionSensorSearchTimeoutSec)
					{
						AbortWithError($"Timed out after searching for region sensor for {regionSearchStopwatch.Elapsed.TotalSeconds:0.0} seconds. Current position: {curPosTicks}");
						return;
					}

					// if we've reached the end of the search distance, we have a problem
					// (have to allow some small tolerance)
					int tickTolerance = DegsToTicks(0.1);
					// The 0.1 degree tolerance flags the search as failed slightly before the
					// target, since the profile may settle just short of PA. With 100000
					// ticks/rev, 0.1 degree is 27 ticks.
					bool overshot = searchDirection < 0 && curPosTicks < searchToRegionTicks + tickTolerance
						|| searchDirection > 0 && curPosTicks > searchToRegionTicks - tickTolerance;
					if (overshot)
					{
						AbortWithError($"Region sensor not found after moving {degsToMoveToRegion} degrees.");
						return;
					}

					// check for a hardstop. This only applies after we've been under way for
					// a few seconds
					bool shouldCheckHardstop = regionSearchStopwatch.Elapsed.TotalSeconds > RegionSensorIgnoreHardstopSeconds;
					bool hardstopDetected = IsHardstopDetected(currentLimitAmps, statusAfter);
					if (shouldCheckHardstop && hardstopDetected)
					{
						AbortWithError("Possible hardstop detected, or axis is too far out of balance. Please check balance and region sensors.");

						// The motor is disabled as well as stopped, so it no longer pushes against
						// the stop.
						Report("Turning off motor");
						_elmo.SendCommand("MO=0");
						return;
					}

					// check for region sensor (its state changes when we reach the next region)
					if ((UseInput2RegionSensor ? input2 : input1) != initialRegionSensor)
					{
						// stop
						_elmo.SendCommand("ST");
						int ticksTraveled = curPosTicks - searchFromTicks;
						double degsTraveled = TicksToDegs(ticksTraveled);

						Report($"Found region sensor after moving {degsTraveled:0.00} degrees");
						break;
					}

					// keep waiting...
					Yield();
				}

				// choose a direction for the index mark now that we've found the region sensor
				if (RegionSensorMovePositiveToIndexMark)
					searchDirection = 1;
				else
					searchDirection = -1;


			}
			else
			{
				// we are not using the region sensor to approach the index mark
				if (HomeWithoutRegionSensorInitialDirectionPositive)
					searchDirection = 1;
				else
					searchDirection = -1;

				// We need a slower velocity to find the index mark
				double newVelDegsPerSec = Math.Min(VelDegsPerSec, HomeWithoutRegionSensorDegsPerSec);
				SetSpeedAndAccel(newVelDegsPerSec, AccelDegsPerSecSqr);
			}

			State = ElmoHomingScriptState.MovingToIndexMark;

			initialPosTicks = _elmo.GetInt("PX");  // current position ticks

			double indexTravelLimit = IndexMarkSearchDistDegs;
			if (HomeWithoutRegionSensor)
			{
				if (HomeWithoutRegionSensorInitialDirectionPositive)
				{
					indexTravelLimit = HomeWithoutRegionSensor_PositiveSearchDistDegs;
				}
				else
				{
					indexTravelLimit = HomeWithoutRegionSensor_NegativeSearchDistDegs;
				}
			}

			// searchDirection is +1 or -1 and sets the sign of the index search distance.
			searchDistTicks = searchDirection * DegsToTicks(indexTravelLimit);
			searchToTicks = initialPosTicks + searchDistTicks;
			Report($"Searching for index mark. Moving up to {indexTravelLimit} degs, from {initialPosTicks} to {searchToTicks}");


			// set the motor counters, and turn the "waiting for index mark" bit on, then search for the home position
			_elmo.ClearRequests();
			// Order matters. The HM parameters are written before HM[1]=1 arms the capture, and
			// PA/BG go in the same batch so the move starts with the capture already armed and the
			// mark cannot be passed unwatched.
			_elmo.AddRequest($"HM[2]={SetMotorTicks}", ElmoRequest.ResponseType.String);
			_elmo.AddRequest("HM[3]=3", ElmoRequest.ResponseType.String);
			_elmo.AddRequest("HM[4]=0", ElmoRequest.ResponseType.String);
			_elmo.AddRequest("HM[5]=0", ElmoRequest.ResponseType.String);
			_elmo.AddRequest("HM[1]=1", ElmoRequest.ResponseType.String);
			_elmo.AddRequest($"PA={searchToTicks}", ElmoRequest.ResponseType.String);
			_elmo.AddRequest("BG", ElmoRequest.ResponseType.String);
			_elmo.SendReceiveThrow();

			// Wait for the move to become effective before we start monitoring it
			Yield();

			// Number of hardstops encountered so far
			int hardstopFailCount = 0;

			// Number of hardstops tolerated by reversing direction
			int hardstopRetries = 0;

			// When homing without the region sensor, allow one reversal
			if (HomeWithoutRegionSensor)
			{
				hardstopRetries = 1;
			}

			searchStopwatch = new Stopwatch();
			totalSearchStopwatch = Stopwatch.StartNew();
			while (true)
			{
				_elmo.ClearRequests();
				var indexPos = _elmo.AddIntRequest("PX");
				var srReq = _elmo.AddIntRequest("SR");
				_elmo.SendReceiveThrow();

				var stat = new ElmoStatusRegister(srReq.ResponseAsInt);
				int posErrTicks = indexPos.ResponseAsInt;

				// did we find the mark?
				if (!stat.IsHomeCaptureActive)
				{
					// store the new setting as the current encoder init
					ElmoController.SetLastEncoderInitValue(_elmo, SetMotorTicks);

					// compute the position change
					int indexTicks = _elmo.GetInt("HM[7]");
					// Worked example: if the mark was latched at HM[7]=12000 and SetMotorTicks=0,
					// the encoder is shifted by -12000 ticks.
					int indexTicksChange = SetMotorTicks - indexTicks;
					// Measured from initialPosTicks, the position read after the region sensor
					// stop, so this distance includes any coast after ST.
					int regionToIndexTicks = indexTicks - initialPosTicks;
					double regionToIndexDegs = TicksToDegs(regionToIndexTicks);
					Report($"Found home position {regionToIndexDegs:0.00} degrees away from region sensor.");
					Report($"Offsetting encoder position by {indexTicksChange} ticks, from {indexTicks} to {SetMotorTicks}");

					Report("HOMING COMPLETE");

					State = ElmoHomingScriptState.Succeeded;
					return;
				}

				// did the motor stop?
				if (!stat.MotorEnabled)
				{
					AbortWithError("Motor disabled unexpectedly while moving.");
					return;
				}

				// did we time out?
				if (totalSearchStopwatch.Elapsed.TotalSeconds > IndexMarkSearchTimeoutSec)
				{
					AbortWithError($"Timed out after searching for index mark for {totalSearchStopwatch.Elapsed.TotalSeconds:0.0} seconds. Current position: {posErrTicks}");
					return;
				}

				// did we move through the entire search distance?
				bool didntFindIndexMark = searchDirection > 0 && posErrTicks > searchToTicks
						|| searchDirection < 0 && posErrTicks < searchToTicks;

				if (didntFindIndexMark)
				{
					AbortWithError($"Did not find index mark after moving {indexTravelLimit:0.0} degrees towards {posErrTicks} ticks");
					return;
				}


				// True only after at least one reversal and within 1000 ms of it. While the motor
				// brakes and reverses, current and velocity error run high, and this keeps that
				// from counting as a second hardstop.
				bool shouldX = hardstopFailCount > 0 && searchStopwatch.ElapsedMilliseconds < 1000;
				bool detectHardstop = IsHardstopDetected(currentLimitAmps, stat);
				if (!shouldX && detectHardstop)
				{

					// Bump, restart in the opposite direction
					Report("Detected possible hardstop");
					hardstopFailCount++;

					// Too many hardstops; give up
					if (hardstopFailCount > hardstopRetries)
					{
						AbortWithError("Too many hardstop encounters. Turning motor off");
						_elmo.SendCommand("HM[1]=0");
						// The motor is disabled after capture is disarmed, so it stops pushing
						// against the stop.
						_elmo.SendCommand("MO=0");
						return;
					}

					// Otherwise reverse direction and keep searching
					Report("Reversing direction");
					_elmo.SendCommand("ST");
					// Relative move of 5,000,000 ticks opposite to the current search direction,
					// far enough that the index mark, a timeout or a second hardstop ends the loop
					// first. The stopwatch restart below opens the one-second window in which
					// hardstop detection is ignored.
					_elmo.SendCommand($"PR={-searchDirection * 5000000}"); 
					_elmo.SendCommand("BG");
					searchStopwatch = Stopwatch.StartNew();
				}

				Yield();
			}

		}


		static string HighLow(bool input)
		{
			return input ? "high" : "low";
		}
	}

	/// <summary>
	/// Holds the status returned from the elmo's IP register
	/// </summary>
	public class ElmoInputPortResult
	{
		public bool Input1;
		public bool Input2;
		public bool Input3;
		public bool Input4;

		public ElmoInputPortResult(int inputBitfield)
		{
			// The drive's general-purpose inputs 1 to 4 are read from bits 16 to 19 of the IP
			// register.
			Input1 = BitfieldHelper.IsBitSet(16, inputBitfield);
			Input2 = BitfieldHelper.IsBitSet(17, inputBitfield);
			Input3 = BitfieldHelper.IsBitSet(18, inputBitfield);
			Input4 = BitfieldHelper.IsBitSet(19, inputBitfield);
		}
	}
}

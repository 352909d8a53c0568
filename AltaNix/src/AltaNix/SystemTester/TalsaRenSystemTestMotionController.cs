/*
 * Drives one EtherCAT motor axis through a TalsaRenClient for the system tester. DefaultAxis picks
 * the axis, and it is mapped to a node index by reading each node's configured alias once, on
 * first use. Positions and speeds in degrees or microns are converted with CountsPerDegOrMicron,
 * which GetDriveSettings sets from the drive. Acceleration must be set through
 * SetAccelPerSec_Degs_Microns before Goto or Stop. GetBasicStatus polls status and derives
 * position, inputs, goto completion and error state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using BitfieldHelper = TalviRen.BitfieldHelper;
using TalviRen.Datastruct;
using TalviRen.Hardware.Elmo;
using TalviRen.Hardware.TalsaRen;
using TalviRen.Maths;

namespace AltaNix.SystemTester
{

	public class TalsaRenSystemTestMotionController : SystemTestMotionController
	{
		public TalsaRenSystemTestMotionController(TalsaRenClient ecatClient)
		{
			ECatClient = ecatClient;
		}

		/// <summary>
		/// Set by Goto, and cleared by the next GetBasicStatus, EnableMotor, Stop or
		/// GetDriveSettings. While it is set, a goto is reported unfinished even if demand velocity
		/// is still zero.
		/// </summary>
		bool _hasRequestedGoto = false;

		public TalsaRenClient ECatClient;

		public override bool IsConnected
		{
			get { return ECatClient.IsConnected; }
		}

		/// <summary>
		/// Previous limit switch readings, kept only so GetBasicStatus can log transitions.
		/// </summary>
		bool _lastForwardLimitSwitchState = false;
		bool _lastReverseLimitSwitchState = false;
		/// <summary>
		/// Zero until SetAccelPerSec_Degs_Microns runs; CheckAccel rejects motion while it is zero
		/// or negative.
		/// </summary>
		int _accelCountsPerSecSqr = 0;
		/// <summary>
		/// Null until SelectedAxisIndex is first read, then cached with no refresh. If detection
		/// throws, it stays null and the next read retries.
		/// </summary>
		Dictionary<TestAxisId, byte> _axisIdToIndex = null;

		/// <summary>
		/// The EtherCAT node index that we want to control, 0 to (NumNodes-1).
		/// </summary>
		public byte SelectedAxisIndex
		{
			get
			{
				if (_axisIdToIndex == null)
					DetectAxisRoles();

				// A role with no matching node raises here on every access, which stops any
				// command that needs the axis.
				if (_axisIdToIndex.ContainsKey(DefaultAxis))
					return _axisIdToIndex[DefaultAxis];
				else
					throw new InvalidOperationException($"Axis {DefaultAxis} not detected");
			}
		}

		/// <summary>
		/// The SDO node index for the selected axis, 1 to (NumNodes).
		/// </summary>
		private byte SelectedSdoIndex
		{
			// SDO nodes count from 1, so axis index 0 is SDO node 1.
			get { return (byte)(SelectedAxisIndex + 1); }
		}

		public override void DisableMotor()
		{
			// https://www.elmomc.com/files/installation/Elmo-Gold-EtherCAT-Education-(CoE)(v211).pdf slide 57
			ECatClient.DisableMotor(SelectedAxisIndex);
		}

		public override void EnableMotor()
		{
			_hasRequestedGoto = false;
			ClearErrors();
			// https://www.elmomc.com/files/installation/Elmo-Gold-EtherCAT-Education-(CoE)(v211).pdf slide 56
			ECatClient.EnableMotor(SelectedAxisIndex);

			// wait for motor enable to take effect
			Stopwatch sw = Stopwatch.StartNew();
			// Polls every 200 ms for up to 10 s. On timeout it returns without raising, so callers
			// see the outcome only through later status.
			while (sw.ElapsedMilliseconds < 10000)
			{
				TalsaRenStatus s = ECatClient.GetStatus();
				if (s.Axis[SelectedAxisIndex].IsMotorEnabled)
					return;

				Thread.Sleep(200);
			}
		}

		public override void Stop()
		{
			CheckAccel();
			_hasRequestedGoto = false;
			ECatClient.FakeStop(SelectedAxisIndex, _accelCountsPerSecSqr);
		}

		public override void GetDriveSettings()
		{
			// Example: a CA[18] reading of 3,600,000, divided by 360 and rounded, gives 10,000
			// counts per unit.
			CountsPerDegOrMicron = MathUtil.RoundInt(ECatClient.ElmoGetInt(SelectedSdoIndex, "CA[18]") / 360.0);
			int numInputsSupportingCapture = ECatClient.ElmoGetInt(SelectedSdoIndex, "CA[41]");
			if (numInputsSupportingCapture == 2)
				HasHallSensors = true;
			_hasRequestedGoto = false;
		}

		public override void GetBasicStatus()
		{
			TalsaRenStatus status = ECatClient.GetStatus();
			TalsaRenAxisStatus axis = status.Axis[SelectedAxisIndex];
			// Counts become degrees or microns. For rotary axes the following error is then turned
			// into arcseconds: 50 counts at 10,000 per degree is 0.005 degrees, or 18 arcsec.
			Position_Degs_Microns = axis.ActualPosCounts / CountsPerDegOrMicron;			
			PositionError_Arcsec_Microns = axis.FollowingErrorCounts / CountsPerDegOrMicron;
			if (!IsLinearAxis)
				PositionError_Arcsec_Microns = MathUtil.DegsToArcsec(PositionError_Arcsec_Microns);

			VelocityPerSec_Degs_Microns = axis.ActualVelCountsPerSec / CountsPerDegOrMicron;
			CurrentAmps = axis.CurrentAmps;			
			ElmoStatusRegister statusReg = new ElmoStatusRegister((int)axis.StatusRegister);

			// Input labels depend on the axis role. For roles not listed, InputNames keeps its
			// previous value and Inputs is sized from that.
			if (DefaultAxis == TestAxisId.Azimuth)
			{
				InputNames = new string[] { "CW Region Sensor", "CCW Region Sensor" };
			}
			else if (DefaultAxis == TestAxisId.Altitude)
			{
				InputNames = new string[] { "Lower limit", "Upper limit" };
			}
			else if (DefaultAxis == TestAxisId.RoboticPiggybackMount)
			{
				InputNames = new string[] { "Home sensor", "(none)" };
			}
			else if (DefaultAxis == TestAxisId.EnclosureRotation)
			{
				InputNames = new string[] { "Positive region", "Negative region", "Positive limit", "Negative limit" };
			} 
			else if (DefaultAxis == TestAxisId.EnclosureShutter)
			{
				InputNames = new string[] { "Closed sensor" };
			}
			else if (DefaultAxis == TestAxisId.EnclosureWindow)
			{
				InputNames = new string[] { "Lower limit", "Upper limit" };
			}

			Inputs = new bool[InputNames.Length];
			uint inputBits = axis.DigitalInputs;
			// Input i is bit 16+i of DigitalInputs, so the second input is bit 17. The forward and
			// reverse limit switches are bits 6 and 7.
			for (int i = 0; i < InputNames.Length; i++)
				Inputs[i] = BitfieldHelper.IsBitSet((byte)(16 + /* inputBits start at bit 16 */										   i), inputBits);

			bool forwardLimitSwitchState = BitfieldHelper.IsBitSet(6, inputBits);
			bool reverseLimitSwitchState = BitfieldHelper.IsBitSet(7, inputBits);
			HeatsinkTempF = 0;

			IsMotorEnabled = statusReg.MotorEnabled;
			
			// A goto counts as finished once no goto is pending and demand velocity is zero, or at
			// once when either limit switch is active.
			IsGotoFinished = !_hasRequestedGoto && axis.DemandVelCountsPerSec == 0;
			if (!IsGotoFinished)
			{
				if (forwardLimitSwitchState)
					IsGotoFinished = true;
				if (reverseLimitSwitchState)
					IsGotoFinished = true;
			}
			
			if (_lastForwardLimitSwitchState != forwardLimitSwitchState)
			{
				Log($"Forward limit switch changed from {_lastForwardLimitSwitchState} to {forwardLimitSwitchState} at position {Position_Degs_Microns}");
				_lastForwardLimitSwitchState = forwardLimitSwitchState;
			}

			if (_lastReverseLimitSwitchState != reverseLimitSwitchState)
			{
				Log($"Reverse limit switch changed from {_lastReverseLimitSwitchState} to {reverseLimitSwitchState} at position {Position_Degs_Microns}");
				_lastReverseLimitSwitchState = reverseLimitSwitchState;
			}

			HallAState = statusReg.HallAState;
			HallBState = statusReg.HallBState;
			HallCState = statusReg.HallCState;

			// Only the first matching condition is reported, in this order: motor off, fault,
			// amplifier status, current limit. With none of them, errors are cleared.
			if (!IsMotorEnabled)
				SetError("Motor is powered off");
			else if (statusReg.FaultOccurred)
				SetError("Motor fault occurred");
			else if ((int)statusReg.AmplifierStatus != 0)
				SetError("Motor amplifier error: " + statusReg.AmplifierStatus);
			else if (statusReg.IsCurrentLimited)
				SetError("Motor exceeded continuous current limit for too long");
			else
				ClearErrors();

			// Clearing here means the poll right after Goto always reports unfinished unless a
			// limit switch is active. Later polls rely on demand velocity alone.
			if (_hasRequestedGoto) // let it go a bit longer and make sure the motor actually started moving
				_hasRequestedGoto = false;
		}

		public override string GetString(string command)
		{
			return "GetString not supported";
		}

		public override int GetInt(string command)
		{
			return ECatClient.ElmoGetInt(SelectedSdoIndex, command);
		}

		public override double GetDouble(string command)
		{
			return ECatClient.ElmoGetFloat(SelectedSdoIndex, command);
		}

		void CheckAccel()
		{
			if (_accelCountsPerSecSqr <= 0)
				throw new InvalidOperationException("Acceleration must be set before commanding motion");
		}

		internal override void Goto(double target_Degs_Microns, double maxVelPerSec_Degs_Microns)
		{
			CheckAccel();

			// The casts truncate: 12.34567 degrees at 10,000 counts per degree becomes 123456
			// counts.
			int targetCounts = (int)(target_Degs_Microns * CountsPerDegOrMicron);
			int maxVelAbs = (int)(maxVelPerSec_Degs_Microns * CountsPerDegOrMicron);

			// https://www.elmomc.com/files/installation/Elmo-Gold-EtherCAT-Education-(CoE)(v211).pdf slide 49
			// However, give 'deceleration' the copy of acceleration, since we give the option to decell faster during Stop() command.
			ECatClient.Goto(SelectedAxisIndex, targetCounts, maxVelAbs, _accelCountsPerSecSqr, _accelCountsPerSecSqr);

			_hasRequestedGoto = true;
		}


		public override void SendCommand(string rawCommand)
		{
			throw new NotImplementedException("SendCommand(string) not implemented for EtherCAT");
		}

		internal override void SetAccelPerSec_Degs_Microns(double accelPerSecSqr_Degs_Microns)
		{
			//1 Acceleration rate in user position counts / sec ^ 2.Set the same value as in DC andSD unless a significantly higher torque is required during the changes and modes of motion.Optional values 1 z 230 - str.

			_accelCountsPerSecSqr = MathUtil.RoundInt(accelPerSecSqr_Degs_Microns * CountsPerDegOrMicron);
			// SD is only ever raised, never lowered. Example: 0.5 degrees/s² at 10,000 counts per
			// degree gives 5000, which is written only if the drive's SD is smaller.
			int currentAccel = ECatClient.ElmoGetInt(SelectedSdoIndex, "SD");
			if (_accelCountsPerSecSqr > currentAccel)
				ECatClient.ElmoSetInt(SelectedSdoIndex, "SD", _accelCountsPerSecSqr, false);
		}

		public override void SetControllerLimitsEnabled(bool isEnabled)
		{
			// Must have a way to disable controller software limits during testing.  At the moment, not sure how to do this in Elmo + EtherCAT.
		}

		/// <summary>
		/// Sets the <see cref="_axisIdToIndex"/> dictionary so we know the purpose of each
		/// axis in the EtherCAT network.
		/// </summary>
		private void DetectAxisRoles()
		{
			TalsaRenStatus status = ECatClient.GetStatus();

			Log($"Detecting {status.NumAxes} axes on EtherCAT network");
			Dictionary<TestAxisId, byte> axisIdToIndex = new Dictionary<TestAxisId, byte>();
			// APRD uses EtherCAT position addressing, where the first node is 0 and each next node
			// is one lower, hence the negated index.
			for (byte nodeIndex = 0; nodeIndex < status.NumAxes; nodeIndex++)
			{
				ushort slaveIndex = (ushort)(nodeIndex + 1);
				ushort id;
				ECatClient.APRD(unchecked((short)-nodeIndex), TalsaRenRegisters.ConfiguredAlias, out id);
				ElmoRotarySwitchID sw = (ElmoRotarySwitchID)id;

				Log($"Node {nodeIndex} identified with ID 0x{id:X2} ({sw})");

				// Aliases outside these cases are ignored, and if two nodes share an alias, the
				// later node wins.
				switch (sw)
				{
					case ElmoRotarySwitchID.Azimuth: axisIdToIndex[TestAxisId.Azimuth] = nodeIndex; break;
					case ElmoRotarySwitchID.Altitude: axisIdToIndex[TestAxisId.Altitude] = nodeIndex; break;
					case ElmoRotarySwitchID.EnclosureRotation: axisIdToIndex[TestAxisId.EnclosureRotation] = nodeIndex; break;
					case ElmoRotarySwitchID.EnclosureShutter: axisIdToIndex[TestAxisId.EnclosureShutter] = nodeIndex; break;
					case ElmoRotarySwitchID.EnclosureWindow: axisIdToIndex[TestAxisId.EnclosureWindow] = nodeIndex; break;
					case ElmoRotarySwitchID.Focus1: axisIdToIndex[TestAxisId.Focuser1] = nodeIndex; break;
					case ElmoRotarySwitchID.Focus2: axisIdToIndex[TestAxisId.Focuser2] = nodeIndex; break;
					case ElmoRotarySwitchID.Rot1: axisIdToIndex[TestAxisId.Rotator1] = nodeIndex; break;
					case ElmoRotarySwitchID.Rot2: axisIdToIndex[TestAxisId.Rotator2] = nodeIndex; break;
				}
			}

			// The map is built locally and assigned only once complete, so the null check in
			// SelectedAxisIndex never sees a partial map.
			_axisIdToIndex = axisIdToIndex;
		}

	}
}

using System;
using TalviRen.Datastruct;
using TalviRen.Hardware.Elmo;

namespace TalviRen.Hardware.TalsaRen
{
	/// <summary>Value of TalsaRen Status Register</summary>
	public struct TalsaRenALStatus
	{
		/// <summary>Raw status word</summary>
		public ushort RawValue;

		/// <summary>Create new instance</summary>
		/// <param name="rawValue"></param>
		public TalsaRenALStatus (ushort rawValue)
		{
			RawValue = rawValue;
		}

		/// <summary>EtherCAT operating state</summary>
		public TalsaRenOpState State {
			get {
				// The low 4 bits hold the state and bit 4 is a separate flag, so a raw value of
				// 0x18 reads as state 8 with an error.
				var state = RawValue & 0x0F;
				return (TalsaRenOpState) state;
			}
		}

		/// <summary>True if the device has an error</summary>
		public bool HasError {
			// This is the same bit 4 that the State getter masks away.
			get => (RawValue & 0x10) != 0;
		}

		/// <inheritDoc/>
		public override string ToString ()
		{
			string str = State.ToString ();
			if (HasError) {
				str += " (ERROR)";
			}
			return str;
		}
	}

	/// <summary>Value of TalsaRen Control Register</summary>
	public struct TalsaRenALControl
	{
		/// <summary>Raw control word</summary>
		public ushort RawValue;

		/// <summary>Create new instance</summary>
		/// <param name="rawValue"></param>
		public TalsaRenALControl (ushort rawValue)
		{
			RawValue = rawValue;
		}

		/// <summary>Requested operational state of the device</summary>
		public TalsaRenOpState State {
			get {
				var state = RawValue & 0x0F;
				return (TalsaRenOpState) state;
			}
		}

		/// <summary>True if the acknowledge bit is set</summary>
		public bool HasAck {
			get => (RawValue & 0x10) != 0;
		}

		/// <inheritDoc/>
		public override string ToString ()
		{
			string str = State.ToString ();
			if (HasAck) {
				str += " (ACK)";
			}
			return str;
		}
	}

	/// <summary>
	/// Current status of an axis, as returned by the TalsaRen.
	/// </summary>
	public class TalsaRenAxisStatus
	{
		public int ActualPosCounts;

		public double DemandPosCounts;

		public int FollowingErrorCounts;
		public double ActualPosDegs {
			// Counts are cast to double by CountsPerRev, so with 1000 counts per revolution, 250
			// counts gives 90 degrees. The default of 1 means raw counts are read as whole
			// revolutions.
			get => ActualPosCounts / CountsPerRev * 360.0;
		}
		public double DemandPosDegs {
			get => DemandPosCounts / CountsPerRev * 360.0;
		}
		public double FollowingErrorArcsec {
			// Degrees times 3600 gives arcseconds; 1 count at 1296000 counts per revolution is 1
			// arcsecond.
			get => FollowingErrorCounts / CountsPerRev * 360.0 * 60.0 * 60.0;
		}
		public double ActualVelCountsPerSec;
		public double DemandVelCountsPerSec;
		public double ActualVelDegsPerSec {
			get => ActualVelCountsPerSec / CountsPerRev * 360.0;
		}
		public double DemandVelDegsPerSec {
			get => DemandVelCountsPerSec / CountsPerRev * 360.0;
		}
		public int ActualTorqueRaw;
		public double CurrentAmps {
			// With the default of 0 continuous amps, the result depends only on how
			// RawTorqueToCurrentAmps handles a zero rating.
			get => TalsaRenClient.RawTorqueToCurrentAmps (ContinuousCurrentAmps, ActualTorqueRaw);
		}
		public ushort StatusWord;
		public string StatusWordString {
			get => GetStatusWordString (StatusWord);
		}

		/// <summary>Bitfield of digital input states.</summary>
		public uint DigitalInputs;
		/// <summary>True if input bit 16 is set</summary>
		public bool Input1 {
			get => BitfieldHelper.IsBitSet (16, DigitalInputs);
		}
		/// <summary>True if input bit 17 is set</summary>
		public bool Input2 {
			get => BitfieldHelper.IsBitSet (17, DigitalInputs);
		}
		/// <summary>True if input bit 18 is set</summary>
		public bool Input3 {
			get => BitfieldHelper.IsBitSet (18, DigitalInputs);
		}
		/// <summary>True if input bit 19 is set</summary>
		public bool Input4 {
			get => BitfieldHelper.IsBitSet (19, DigitalInputs);
		}
		/// <summary>True if input bit 3 is clear</summary>
		public bool EmergencyStopPressed {
			// The stop input is read as active low, so when no inputs are set, this reports the
			// stop as pressed.
			get => !BitfieldHelper.IsBitSet (3, DigitalInputs);
		}
		public bool IsMotorEnabled {
			get => (StatusWord & 0b0000_0000_0000_0100) != 0;
		}
		public bool MotorFault {
			get => (StatusWord & 0b0000_0000_0000_1000) != 0;
		}
		public uint StatusRegister;
		public double TargetPosCounts;
		public uint DigitalOutputs;
		public ushort ControlWord;
		public string ControlWordString {
			get => GetControlWordString (ControlWord);
		}
		public double TargetVelCountsPerSec;
		public double TargetAccelCountsPerSec;
		public double TargetDecelCountsPerSec;

		/// <summary>
		/// Convert raw value to a string containing the checked bit flags with names.
		/// </summary>
		/// <param name="statusWord"></param>
		/// <returns></returns>
		public static string GetStatusWordString (int statusWord)
		{
			// The int is cast straight to the flags enum, so bits with no named flag are passed to
			// ToFlagString as they are.
			return EnumUtil.ToFlagString (((ElmoStatusWordFlags) statusWord), Environment.NewLine);
		}

		/// <summary>
		/// Convert raw value to a string containing the checked bit flags with names.
		/// </summary>
		/// <param name="controlWord"></param>
		/// <returns></returns>
		public static string GetControlWordString (int controlWord)
		{
			return EnumUtil.ToFlagString (((ElmoControlWordFlags) controlWord), Environment.NewLine);
		}

		public TalviRen.Hardware.Elmo.ElmoRotarySwitchID AxisID = (TalviRen.Hardware.Elmo.ElmoRotarySwitchID) 0;

		public double CountsPerRev = 1;
		public double ContinuousCurrentAmps = 0;
	}
}

/*
 * Holds one heater status report and converts it to and from a packed little-endian byte layout.
 * FromDataBytes and ToBytes walk the fields in the same fixed order, so a report written by one
 * reads back unchanged through the other. The wire order puts Setpoint right after Mode, which
 * differs from the field declaration order.
 */
using System.Text;
using TalviRen.Datastruct;
using TalviRen.Hardware.CymeRa;
using TalviRen.Maths;

namespace TalviRen.Hardware.DeltaT
{
	/// <summary>
	/// Data structure representing standard status report from DeltaT unit
	/// </summary>
	public class DeltaTReport
	{
		#region Request status structure
		HeaterError _errorCode;
		HeaterState _state;
		HeaterMode _mode;
		int _associatedTempSensorId;
		int _associatedTempRaw;
		int _ambientTempRaw;
		int _periodHundredthsSecond;
		int _dutyCyclePercent;
		int _setpoint;

		/// <summary>
		/// Reads 13 bytes in this order: three single bytes for error, state and mode, a signed
		/// 16-bit setpoint, a sensor id byte, three unsigned 16-bit values for the two temperatures
		/// and the period, and a duty cycle byte. Changing this order breaks the round trip with
		/// ToBytes.
		/// </summary>
		public static DeltaTReport FromDataBytes(byte[] bytes)
		{
			DeltaTReport report = new DeltaTReport();
			EndianStructParser parser = new EndianStructParser(bytes, Endianness.LittleEndian);
			report.ErrorCode = (HeaterError)parser.GetByte();
			report.State = (HeaterState)parser.GetByte();
			report.Mode = (HeaterMode)parser.GetByte();
			report.Setpoint = parser.GetInt16();
			report.AssociatedTempSensorId = parser.GetByte();
			report.AssociatedTempRaw = parser.GetUInt16();
			report.AmbientTempRaw = parser.GetUInt16();
			report.PeriodHundredthsSecond = parser.GetUInt16();
			report.DutyCyclePercent = parser.GetByte();

			return report;
		}

		/// <summary>
		/// The casts truncate without an error when a value is out of range. For example, a
		/// Setpoint of 40000 becomes the short -25536, and a duty cycle of 300 is written as 44.
		/// </summary>
		public byte[] ToBytes()
		{
			EndianStructBuilder builder = new EndianStructBuilder(Endianness.LittleEndian);
			builder.AddByte((byte)ErrorCode);
			builder.AddByte((byte)State);
			builder.AddByte((byte)Mode);
			builder.AddInt16((short)Setpoint);
			builder.AddByte((byte)AssociatedTempSensorId);
			builder.AddUInt16((ushort)AssociatedTempRaw);
			builder.AddUInt16((ushort)AmbientTempRaw);
			builder.AddUInt16((ushort)PeriodHundredthsSecond);
			builder.AddByte((byte)DutyCyclePercent);
			return builder.GetBytes();
		}

		public HeaterError ErrorCode
		{
			get { return _errorCode; }
			set { _errorCode = value; }
		}

		public HeaterState State
		{
			get { return _state; }
			set { _state = value; }
		}

		public HeaterMode Mode
		{
			get { return _mode; }
			set { _mode = value; }
		}

		public int Setpoint
		{
			get { return _setpoint; }
			set { _setpoint = value; }
		}

		public int AssociatedTempSensorId
		{
			get { return _associatedTempSensorId; }
			set { _associatedTempSensorId = value; }
		}

		public int AssociatedTempRaw
		{
			get { return _associatedTempRaw; }
			set { _associatedTempRaw = value; }
		}

		public int AmbientTempRaw
		{
			get { return _ambientTempRaw; }
			set { _ambientTempRaw = value; }
		}

		public int PeriodHundredthsSecond
		{
			get { return _periodHundredthsSecond; }
			set { _periodHundredthsSecond = value; }
		}

		/// <summary>
		/// This value is read-only and is derived from the hundredths count. For example, 250 gives
		/// 2.5 seconds.
		/// </summary>
		public double PeriodSeconds
		{
			get { return _periodHundredthsSecond / 100.0; }
		}

		public int DutyCyclePercent
		{
			get { return _dutyCyclePercent; }
			set { _dutyCyclePercent = value; }
		}

		/// <summary>
		/// Writes one line per field. The temperatures are printed as raw counts, and the period is
		/// shown in seconds to two decimal places.
		/// </summary>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.AppendLine("Error code: {0}".Fmt(ErrorCode));
			builder.AppendLine("Heater state: {0}".Fmt(State));
			builder.AppendLine("Heater mode: {0}".Fmt(Mode));
			builder.AppendLine("Setpoint: {0}".Fmt(Setpoint));
			builder.AppendLine("Associated sensor: {0}".Fmt(AssociatedTempSensorId));
			builder.AppendLine("Associated temp: {0}".Fmt(AssociatedTempRaw));
			builder.AppendLine("Ambient temp: {0}".Fmt(AmbientTempRaw));
			builder.AppendLine("Period: {0:0.00} sec".Fmt(PeriodSeconds));
			builder.AppendLine("Duty cycle: {0}%".Fmt(DutyCyclePercent));

			return builder.ToString();
		}

		#endregion
	}
}

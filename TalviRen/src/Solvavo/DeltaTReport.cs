/*
 * Decodes a little-endian heater status record into a report object and formats it as multi-line
 * text. FromDataBytes reads each field in sequence through one parser, so the order of its reads
 * is the record layout. ToString reads the properties back, including PeriodSeconds, which is
 * derived from the raw period.
 */
namespace TalviRen.Solvavo
{
public class DeltaTReport
{
	private HeaterError errorCode;
	
	private HeaterState state;
	
	private HeaterMode mode;
	
	private int setpoint;
	
	private int associatedTempSensorId;
	
	private int associatedTempRaw;
	
	private int ambientTempRaw;
	
	private int periodHundredthsSecond;
	
	private int dutyCyclePercent;
	/// <summary>
	/// Consumes 13 bytes in this order: byte 0 error, 1 state, 2 mode, 3–4 setpoint, 5 sensor id,
	/// 6–7 associated temp, 8–9 ambient temp, 10–11 period, 12 duty cycle. Reordering any read
	/// shifts every later field.
	/// </summary>
	public static DeltaTReport FromDataBytes(byte[] bytes)
	{
		DeltaTReport report = new DeltaTReport();
		TalviRen.Datastruct.EndianStructParser parser = (new TalviRen.Datastruct.EndianStructParser(bytes, TalviRen.Datastruct.Endianness.LittleEndian));
		// The enum casts accept any byte, so a value with no named member still becomes a
		// HeaterError, HeaterState or HeaterMode.
		report.ErrorCode = (HeaterError)parser.GetByte();
		report.State = (HeaterState)parser.GetByte();
		report.Mode = (HeaterMode)parser.GetByte();
		// The setpoint is read as a signed 16-bit value and the three raw readings as unsigned, so
		// only the setpoint can be negative; bytes F6 FF give -10.
		report.Setpoint = parser.GetInt16();
		report.AssociatedTempSensorId = parser.GetByte();
		report.AssociatedTempRaw = parser.GetUInt16();
		report.AmbientTempRaw = parser.GetUInt16();
		report.PeriodHundredthsSecond = parser.GetUInt16();
		report.DutyCyclePercent = parser.GetByte();
		return report;
	}
	public HeaterError ErrorCode 
	{
		get
		{
			return this.errorCode;
		}
		set
		{
			this.errorCode = value;
		}
	}
	public HeaterState State 
	{
		get
		{
			return this.state;
		}
		set
		{
			this.state = value;
		}
	}
	public HeaterMode Mode 
	{
		get
		{
			return this.mode;
		}
		set
		{
			this.mode = value;
		}
	}
	public int Setpoint 
	{
		get
		{
			return this.setpoint;
		}
		set
		{
			this.setpoint = value;
		}
	}
	public int AssociatedTempSensorId 
	{
		get
		{
			return this.associatedTempSensorId;
		}
		set
		{
			this.associatedTempSensorId = value;
		}
	}
	public int AssociatedTempRaw 
	{
		get
		{
			return this.associatedTempRaw;
		}
		set
		{
			this.associatedTempRaw = value;
		}
	}
	public int AmbientTempRaw 
	{
		get
		{
			return this.ambientTempRaw;
		}
		set
		{
			this.ambientTempRaw = value;
		}
	}
	public int PeriodHundredthsSecond 
	{
		get
		{
			return this.periodHundredthsSecond;
		}
		set
		{
			this.periodHundredthsSecond = value;
		}
	}
	public int DutyCyclePercent 
	{
		get
		{
			return this.dutyCyclePercent;
		}
		set
		{
			this.dutyCyclePercent = value;
		}
	}
	public double AssociatedTempC 
	{
		get
		{
			return 0.0;
		}
	}
	public double AmbientTempC 
	{
		get
		{
			return 0.0;
		}
	}
	public double PeriodSeconds 
	{
		get
		{
			// Dividing by 100.0 rather than 100 keeps the fraction: a raw 250 gives 2.5 seconds
			// instead of 2.
			return (this.PeriodHundredthsSecond / 100.0);
		}
	}
	public override string ToString()
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		builder.AppendLine(("Error code: {0}".Fmt(new object[]{this.ErrorCode})));
		builder.AppendLine(("Heater state: {0}".Fmt(new object[]{this.State})));
		builder.AppendLine(("Heater mode: {0}".Fmt(new object[]{this.Mode})));
		builder.AppendLine(("Setpoint: {0}".Fmt(new object[]{this.Setpoint})));
		builder.AppendLine(("Associated sensor: {0}".Fmt(new object[]{this.AssociatedTempSensorId})));
		builder.AppendLine(("Associated temp: {0}".Fmt(new object[]{this.AssociatedTempRaw})));
		builder.AppendLine(("Ambient temp: {0}".Fmt(new object[]{this.AmbientTempC})));
		// The 0.00 format always prints two decimals, so 2.5 seconds appears as 2.50 sec.
		builder.AppendLine(("Period: {0:0.00} sec".Fmt(new object[]{this.PeriodSeconds})));
		builder.AppendLine(("Duty cycle: {0}%".Fmt(new object[]{this.DutyCyclePercent})));
		return builder.ToString();
	}
}
}

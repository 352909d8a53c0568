using System;
using System.Diagnostics;
using System.Globalization;

namespace TalviRen
{
	/// <summary>
	/// A point in time together with the zone (local or UTC) in which it is shown.
	/// </summary>
	public struct DateTimeWithZone
	{
		private readonly DateTime _utc;
		private readonly bool _isUtc;

		public DateTimeWithZone(DateTime time, bool showAsUtc)
		{
			_utc = time.ToUniversalTime();
			_isUtc = showAsUtc;
		}

		public static DateTimeWithZone Now => new DateTimeWithZone(DateTime.Now, false);
		public static DateTimeWithZone UtcNow => new DateTimeWithZone(DateTime.UtcNow, true);

		public DateTime AsLocalTime => _utc.ToLocalTime();
		public DateTime AsUtcTime => _utc;
		private DateTime Shown => _isUtc ? _utc : _utc.ToLocalTime();

		public string YearToSecond() => Shown.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		public string YearToMillisecond() => Shown.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
		public string YearToSecond_FilenameSafe() => Shown.ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.InvariantCulture);
		public string YearToMillisecond_FilenameSafe() => Shown.ToString("yyyy-MM-dd HH-mm-ss.fff", CultureInfo.InvariantCulture);

		public override string ToString() => YearToMillisecond();
	}

	/// <summary>The current time, for log lines and file names.</summary>
	public static class Timestamp
	{
		public static DateTimeWithZone Now => DateTimeWithZone.Now;
		public static DateTimeWithZone UtcNow => DateTimeWithZone.UtcNow;
	}

	/// <summary>Lines for the trace listeners (the debugger's output window), each led by the local time.</summary>
	public static class TraceUtil
	{
		public static void Timestamp(string message) => Trace.WriteLine(DateTimeWithZone.Now.YearToMillisecond() + " " + message);
	}

	/// <summary>
	/// A UTC clock finer than DateTime.UtcNow's tick: DateTime.UtcNow taken once, advanced by the
	/// high-resolution Stopwatch.
	/// </summary>
	public static class HighResolutionDateTime
	{
		private static readonly DateTime _start = DateTime.UtcNow;
		private static readonly System.Diagnostics.Stopwatch _sinceStart = System.Diagnostics.Stopwatch.StartNew();

		public static DateTime UtcNow => _start.AddTicks((long)(_sinceStart.ElapsedTicks * (10000000.0 / System.Diagnostics.Stopwatch.Frequency)));
	}
}

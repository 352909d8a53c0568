/*
 * Holds one log record: a level, a message, an optional exception, and the zone-aware time of
 * creation, all read-only to callers and set once by the constructor.
 */
using System;

namespace TalviRen
{
	public class LogEntry
	{
		public LogEntry(LogLevel level, string message, Exception ex)
		{
			Timestamp = DateTimeWithZone.Now;
			Level = level;
			Message = message;
			Exception = ex;
		}

		/// <summary>
		/// Entries without an exception chain to the full constructor, which leaves Exception null.
		/// </summary>
		public LogEntry(LogLevel level, string message) :
			this(level, message, null)
		{
		}

		public DateTimeWithZone Timestamp { get; private set; }
		public LogLevel Level { get; private set; }
		public string Message { get; private set; }
		public Exception Exception { get; private set; }

		public string ToString(string format)
		{
			DateTime now = Timestamp.AsLocalTime;
			return "";
		}
	}
}

/*
 * Collects timed log lines in shared static state: Begin restarts the clock, Log appends lines,
 * and Report returns and then clears them.
 */
using System.Text;
using System.Diagnostics;

namespace SyreLio
{
	class PerfTrace
	{
		static Stopwatch _sw = new Stopwatch();
		static double _lastMsec = 0;
		static StringBuilder _messages = new StringBuilder();

		public static void Begin()
		{
			_messages.Clear();
			_lastMsec = 0;
			_sw = Stopwatch.StartNew();
		}

		public static void Log(string message)
		{
			double msec = _sw.ElapsedMilliseconds;
			// Delta is the time since the previous Log or Begin: logs at 120 and 150 msec print
			// 150.00 (+30.00).
			double delta = msec - _lastMsec;
			_lastMsec = msec;
			string s = string.Format("{0:0.00} (+{1:0.00}) {2}", msec, delta, message);
			_messages.AppendLine(s);
		}
		public static string Report()
		{
			string result = _messages.ToString();
			_messages.Clear();
			return result;
		}
	}
}

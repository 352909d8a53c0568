// A small countdown utility to simplify tasks that need "at least N seconds" or "up to N seconds"
//
using System;
using System.Diagnostics;

namespace TalviRen
{
	/// <summary>
	/// Decides each round whether a task runs, by a minimum time gap, by a number of skipped
	/// rounds, or both. A task may also be given a limited number of runs.
	/// </summary>
	public class RoundRobinTask<T>
	{
		public RoundRobinTask(T taskTag) {
			Task = taskTag;
			UsesTimeInterval = false;
			IntervalMsec = 0;
			UsesSkipInterval = true;
			SkipInterval = 1;
			// -1 means no limit. A positive count goes down with each run, and at 0 the task
			// reports ShouldBeRemoved.
			RemainingTimesScheduledBeforeRemoval = -1;
			// The countdown starts already expired, so a task that uses a time interval can run on
			// its first round.
			TimeUntilNextScheduled = Countdown.AlreadyExpired;
		}

		public T Task { get; set; }
		public bool UsesTimeInterval { get; set; }
		public int IntervalMsec { get; set; }
		public Countdown TimeUntilNextScheduled { get; set; }
		public bool UsesSkipInterval { get; set; }
		public int SkipInterval { get; set; }
		/// <summary>
		/// Starts at 0 and is decremented before the check, so a new task can run on its first
		/// TryToSchedule call.
		/// </summary>
		public int RemainingSkipsUntilNextScheduled { get; set; }
		public int RemainingTimesScheduledBeforeRemoval { get; set; }

		public bool IsEligible
		{
			get
			{
				// Every enabled condition must hold. If both intervals are used, the task needs
				// the time gap and the skip count.
				if (UsesTimeInterval && !TimeUntilNextScheduled.Expired)
				{
					return false;
				}
				else if (UsesSkipInterval && RemainingSkipsUntilNextScheduled > 0)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
		}

		public bool ShouldBeRemoved
		{
			get { return RemainingTimesScheduledBeforeRemoval == 0; }
		}

		/// <summary>
		/// Call this once per round. It returns true when the task should run now, and in that case
		/// it resets the intervals and uses up one of the remaining runs.
		/// </summary>
		public bool TryToSchedule()
		{
			if (ShouldBeRemoved)
			{
				return false;
			}

			// Counts as a 'skipped iteration' regardless of whether we schedule in this iteration
			RemainingSkipsUntilNextScheduled--;

			if (!IsEligible)
			{
				return false;
			}

			if (RemainingTimesScheduledBeforeRemoval > 0)
			{
				RemainingTimesScheduledBeforeRemoval--;
			}

			if (UsesSkipInterval)
			{
				// With SkipInterval = 1, the next round decrements this to 0, so the task runs
				// every round. With 3, it runs every third round.
				RemainingSkipsUntilNextScheduled = SkipInterval;
			}

			if (UsesTimeInterval)
			{
				TimeUntilNextScheduled = Countdown.Milliseconds(IntervalMsec);
			}

			return true;
		}
	}

	public class Countdown
	{
		private Stopwatch _stopwatch;
		private double _seconds;

		public Countdown(double seconds) {
			_seconds = seconds;
			_stopwatch = Stopwatch.StartNew();
		}

		/// <summary>
		/// A -1 s target means Expired is true from the moment it is created.
		/// </summary>
		public static Countdown AlreadyExpired {
			get { return Countdown.Seconds(-1); }
		}

		public static Countdown Seconds(double seconds) {
			return new Countdown(seconds);
		}

		public static Countdown Milliseconds(double milliseconds) {
			return new Countdown(milliseconds / 1000);
		}

		/// Given any number of countdowns, returns the smallest non-negative value of
		/// MillisecondsRemaining among those countdowns, rounded up
		///
		/// This is convenient to use as the timeout of WaitHandle.WaitOne (or the one-handle
		/// WaitHandle.WaitAny variant), because that function does not support infinity
		/// but it does support -1 and 0.  Specifically, we can pass in one or more countdowns
		/// and this function will generate a timeout that would force blocking to return
		/// exactly when the *first/smallest* timeout would have occurred
		///  
		public static int SmallestMillisecondsRemaining(Countdown countdown1, params Countdown[] countdowns) {
			double minimum = countdown1.MillisecondsRemaining;

			foreach (var c in countdowns) {
				if (c.MillisecondsRemaining < minimum) {
					minimum = c.MillisecondsRemaining;
				}
			}

			// An expired countdown gives exactly 0, which makes the wait return at once. This
			// avoids the +1 rounding for that case.
			if (minimum == 0) {
				return 0;
			}
			else {
				// Truncation plus 1 rounds up. For example, 12.3 ms becomes 13, so the wait never
				// returns before the deadline.
				return (int)(minimum + 1); // Used as a timeout, so round up just to be safe
			}
		}

		public bool Expired {
			get { return _stopwatch.Elapsed.TotalSeconds >= _seconds; }
		}

		public TimeSpan TimeRemaining {
			// Unlike SecondsRemaining, this can be negative once the deadline has passed.
			get { return TimeSpan.FromSeconds(_seconds) - _stopwatch.Elapsed; }
		}

		public double SecondsRemaining {
			// Clamped at 0, so values used as wait timeouts are never negative.
			get { return Math.Max(0, _seconds - _stopwatch.Elapsed.TotalSeconds); }
		}

		public double MillisecondsRemaining {
			get { return 1000.0 * SecondsRemaining; }
		}

		/// Returns a positive value if we are past the deadline (seconds)
		public double SecondsPastDeadline {
			get { return _stopwatch.Elapsed.TotalSeconds - _seconds; }
		}

		/// Returns a positive value if we are past the deadline (ms)
		public double MillisecondsPastDeadline {
			get { return 1000.0 * SecondsPastDeadline; }
		}

		public TimeSpan Elapsed {
			get { return _stopwatch.Elapsed; }
		}

		/// <summary>
		/// Restarts the same length of time from now. The target duration stays the same.
		/// </summary>
		public void Restart() {
			_stopwatch.Reset();
			_stopwatch.Start();
		}
	}
}

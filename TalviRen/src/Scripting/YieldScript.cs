using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace TalviRen.Scripting
{
	/// <summary>The cancel handlers shared by YieldScript and ThreadedYieldScript.</summary>
	public abstract class CancellableScript
	{
		private readonly List<Action> _cancelHandlers = new List<Action>();

		/// <summary>Adds an action to run if the script is cancelled; returns it for RemoveCancelHandler.</summary>
		public Action AddCancelHandler(Action handler)
		{
			_cancelHandlers.Add(handler);
			return handler;
		}

		public void RemoveCancelHandler(Action handler)
		{
			_cancelHandlers.Remove(handler);
		}

		/// <summary>Runs the handlers in the order they were added.</summary>
		protected void RunCancelHandlers()
		{
			foreach (var handler in _cancelHandlers.ToArray())
			{
				handler();
			}
		}
	}

	/// <summary>
	/// A coroutine stepped by its owner's loop: each Step() runs Main() up to its next
	/// "yield return". Yielding WaitTime(s) (or calling Delay(ms) before "yield return 0") makes the
	/// next steps return at once until the time has passed. Cancel() runs the cancel handlers, in the
	/// order they were added, and ends the script.
	/// </summary>
	public class YieldScript : CancellableScript
	{
		private readonly Func<YieldScript, IEnumerator> _script;
		private IEnumerator _enumerator;
		private readonly System.Diagnostics.Stopwatch _delayTimer = new System.Diagnostics.Stopwatch();
		private double _delayMilliseconds;

		/// <summary>For subclasses, which override Main.</summary>
		public YieldScript()
		{
		}

		/// <summary>Runs script(this) as the coroutine.</summary>
		public YieldScript(Func<YieldScript, IEnumerator> script)
		{
			_script = script;
		}

		public bool IsFinished { get; private set; }
		public bool IsCancelling { get; private set; }

		/// <summary>Yield this to resume on the next step.</summary>
		public object NextCycle => null;

		protected virtual IEnumerator Main()
		{
			return _script(this);
		}

		/// <summary>
		/// Runs the script to its next yield, unless it is finished or waiting out a delay. Returns
		/// true while the script is still running.
		/// </summary>
		public bool Step()
		{
			if (IsFinished || (_delayTimer.IsRunning && _delayTimer.Elapsed.TotalMilliseconds < _delayMilliseconds))
			{
				return !IsFinished;
			}
			_delayTimer.Reset();
			if (_enumerator == null)
			{
				_enumerator = Main();
			}
			try
			{
				if (!_enumerator.MoveNext())
				{
					IsFinished = true;
				}
			}
			catch
			{
				IsFinished = true;
				throw;
			}
			return !IsFinished;
		}

		/// <summary>Steps the script and sets the variable to null once the script has finished.</summary>
		public static void Step(ref YieldScript script)
		{
			if (script == null)
			{
				return;
			}
			script.Step();
			if (script.IsFinished)
			{
				script = null;
			}
		}

		/// <summary>The next steps do nothing until milliseconds have passed.</summary>
		public void Delay(double milliseconds)
		{
			_delayMilliseconds = milliseconds;
			_delayTimer.Restart();
		}

		/// <summary>Yield the result to resume after the given time.</summary>
		public object WaitTime(double seconds)
		{
			Delay(seconds * 1000.0);
			return null;
		}

		public void Cancel()
		{
			if (IsFinished || IsCancelling)
			{
				return;
			}
			IsCancelling = true;
			try
			{
				RunCancelHandlers();
			}
			finally
			{
				(_enumerator as IDisposable)?.Dispose();
				IsFinished = true;
			}
		}
	}

	/// <summary>
	/// A script whose Main() runs on its own thread but only between Step() calls: Yield() hands
	/// control back to the stepping thread until its next Step(). RunOnCallingThread queues work
	/// for the stepping thread (e.g. GUI updates). After Cancel(), Yield() ends Main.
	/// </summary>
	public abstract class ThreadedYieldScript : CancellableScript
	{
		private Thread _thread;
		private readonly SemaphoreSlim _resume = new SemaphoreSlim(0);
		private readonly SemaphoreSlim _yielded = new SemaphoreSlim(0);
		private readonly Queue<Action> _callingThreadActions = new Queue<Action>();

		private class CancelledException : Exception { }

		public bool IsFinished { get; private set; }
		public bool IsCancelling { get; private set; }

		/// <summary>The exception that ended Main, if any.</summary>
		public Exception Error { get; private set; }

		protected abstract void Main();

		/// <summary>Runs Main to its next yield. Returns true while the script is still running.</summary>
		public bool Step()
		{
			if (IsFinished)
			{
				return false;
			}
			if (_thread == null)
			{
				_thread = new Thread(RunMain) { IsBackground = true, Name = GetType().Name };
				_thread.Start();
			}
			_resume.Release();
			_yielded.Wait();
			RunQueuedActions();
			return !IsFinished;
		}

		private void RunMain()
		{
			_resume.Wait();
			try
			{
				if (!IsCancelling)
				{
					Main();
				}
			}
			catch (CancelledException)
			{
			}
			catch (Exception e)
			{
				Error = e;
			}
			finally
			{
				IsFinished = true;
				_yielded.Release();
			}
		}

		protected void Yield()
		{
			_yielded.Release();
			_resume.Wait();
			if (IsCancelling)
			{
				throw new CancelledException();
			}
		}

		protected void RunOnCallingThread(Action action)
		{
			lock (_callingThreadActions)
			{
				_callingThreadActions.Enqueue(action);
			}
		}

		private void RunQueuedActions()
		{
			while (true)
			{
				Action action;
				lock (_callingThreadActions)
				{
					if (_callingThreadActions.Count == 0) return;
					action = _callingThreadActions.Dequeue();
				}
				action();
			}
		}

		/// <summary>Runs the cancel handlers and lets Main end at its next Yield.</summary>
		public void Cancel()
		{
			if (IsFinished || IsCancelling)
			{
				return;
			}
			IsCancelling = true;
			RunCancelHandlers();
			if (_thread == null)
			{
				IsFinished = true;
				return;
			}
			_resume.Release();
			_yielded.Wait();
			RunQueuedActions();
		}
	}
}

/*
 * Passes log events to a wrapped target only around trigger events. Events below TriggerLogLevel
 * wait in a bounded queue. An event at or above that level writes a header, itself, a count line
 * and the queued events. Up to TrailingMessagesToWrite later events then pass straight through
 * before an end marker. InitializeTarget must run before Write, since it creates the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog.Config;
using NLog.Targets;
using NLog.Targets.Wrappers;

using NLog;
using NLog.Common;

namespace TalviRen.Logging {
	public class LastNMessagesTarget : WrapperTargetBase {
		public int LeadingMessagesToWrite { get; set; } = 100;
		public int TrailingMessagesToWrite { get; set; } = 100;
		public NLog.LogLevel TriggerLogLevel { get; set; } = NLog.LogLevel.Warn;

		/// <summary>
		/// Holds at most LeadingMessagesToWrite events, oldest first; every event that leaves it,
		/// whether written or dropped, gets its continuation called with null.
		/// </summary>
		private Queue<AsyncLogEventInfo> _messageQueue;
		private int _numTrailingMessagesWritten = 0;
		private bool _isWritingTrailingMessages = false;

		public LastNMessagesTarget(string name, Target wrappedTarget) {
			Name = name;
			WrappedTarget = wrappedTarget;
		}

		protected override void InitializeTarget() {
			base.InitializeTarget();
			_messageQueue = new Queue<AsyncLogEventInfo>();
		}

		protected override void Write(AsyncLogEventInfo logEvent) {
			bool sentToOutput = false;
			if(_isWritingTrailingMessages) {
				if(_numTrailingMessagesWritten < TrailingMessagesToWrite) {
					WrappedTarget.WriteAsyncLogEvent(logEvent);
					_numTrailingMessagesWritten++;
					sentToOutput = true;
				}
				else {
					// The event that finds the window full is not forwarded; it writes the end
					// marker and then falls to the queue check below, e.g. with
					// TrailingMessagesToWrite = 2 the third event after a trigger is queued.
					LogDirectly("END OF TRIGGERED MESSAGES", logEvent.LogEvent.LoggerName);
					_isWritingTrailingMessages = false;
				}
			}
			
			if(!sentToOutput && logEvent.LogEvent.Level < TriggerLogLevel) {
				WriteToQueue(logEvent);
			}

			// The trigger event is not queued above, so it is written here once unless it was
			// already written as trailing. A trigger inside the trailing window resets the trailing count.
			if(logEvent.LogEvent.Level >= TriggerLogLevel) {
				var loggerName = logEvent.LogEvent.LoggerName;
				LogDirectly("LOGGING TRIGGERED by the following message:", loggerName);
				if(!sentToOutput) {
					WrappedTarget.WriteAsyncLogEvent(logEvent);
				}
				// The count is read before Flush drains the queue, so it is the number of leading
				// events about to be written.
				LogDirectly(string.Format("Writing {0} leading messages and up to {1} trailing messages for context",
					_messageQueue.Count, TrailingMessagesToWrite), loggerName);
				Flush();				
			}
		}

		public void Flush() {
			while(_messageQueue.Count > 0) {
				var qItem = _messageQueue.Dequeue();
				WrappedTarget.WriteAsyncLogEvent(qItem);
				qItem.Continuation(null);
			}
			_isWritingTrailingMessages = true;
			_numTrailingMessagesWritten = 0;
		}

		private void LogDirectly(string message, string loggerName) {
			var logInfo = new LogEventInfo(
				NLog.LogLevel.Info,
				loggerName,
				message);

			var asyncInfo = new AsyncLogEventInfo(logInfo,
				(AsyncContinuation)((ex) => { }));

			WrappedTarget.WriteAsyncLogEvent(asyncInfo);
		}

		private void WriteToQueue(AsyncLogEventInfo logEvent) {
			_messageQueue.Enqueue(logEvent);
			while(_messageQueue.Count > LeadingMessagesToWrite) {
				_messageQueue.Dequeue().Continuation(null);
			}
		}
	}
}

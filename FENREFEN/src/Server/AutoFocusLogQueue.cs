using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;

namespace FENREFEN.Server
{
	public class AutoFocusLogQueue
	{
		/// <summary>
		/// Each client has its own queue, and only the active focus client receives new entries.
		/// </summary>
		static Dictionary<string, Queue<string>> LogMessages = new Dictionary<string, Queue<string>>();
		private static object _locker = new object();
		private static string ActiveFocusClientId = "";

		private const int MAX_LOG_QUEUE_SIZE = 100;

		// Add log entry for the active focus client
		public static void Log(string text)
		{
			lock (_locker)
			{
				// While no client is active, messages are dropped, not buffered.
				if (ActiveFocusClientId == "")
				{
					return;
				}
				if (!LogMessages.ContainsKey(ActiveFocusClientId))
				{
					LogMessages[ActiveFocusClientId] = new Queue<string>();
				}
				LogMessages[ActiveFocusClientId].Enqueue(text);
				// Only the newest 100 messages are kept; the oldest are discarded first.
				while (LogMessages[ActiveFocusClientId].Count > MAX_LOG_QUEUE_SIZE)
				{
					LogMessages[ActiveFocusClientId].Dequeue();
				}
			}
		}

		// Get all the log messages as an array
		public static string[] GetLogMessages(string clientId)
		{
			lock (_locker)
			{
				if (LogMessages.ContainsKey(clientId))
				{
					// Reading drains the queue, so each message is returned at most once.
					var result = LogMessages[clientId].ToArray();
					LogMessages[clientId].Clear();

					// Clear out empty queues of inactive clients
					ClearOldClients();

					return result;
				}
				// An unknown client gets an empty array, not null.
				return new string[0];
			}
		}

		public static void SetActiveFocusClientId(string clientId)
		{
			lock (_locker)
			{
				ActiveFocusClientId = clientId;
				// This is a periodic routine to prevent piling up of old data.
				ClearOldClients();
			}
		}

		private static void ClearOldClients()
		{
			// Safe to call while the lock is already held, because C# locks are reentrant.
			lock (_locker)
			{
				// Clear out empty queues of inactive clients
				foreach (var key in LogMessages.Keys.ToArray())
				{
					// Skip the active client, always
					if (key == ActiveFocusClientId)
						continue;

					// Remove if this client has nothing queued
					if (LogMessages[key].Count == 0)
					{
						LogMessages.Remove(key);
					}
				}
			}
		}
	}
}

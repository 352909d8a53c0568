using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace TalviRen
{
	/// <summary>
	/// Lets one copy of a program run: Run() calls RunApp if it holds the named mutex, else AppAlreadyRunning.
	/// </summary>
	public class SingleInstanceApp
	{
		private readonly string _mutexName;

		public SingleInstanceApp(string mutexName)
		{
			_mutexName = mutexName;
		}

		public event Action AppAlreadyRunning;
		public event Action RunApp;

		public void Run()
		{
			using (var mutex = new Mutex(true, _mutexName, out bool createdNew))
			{
				if (!createdNew)
				{
					AppAlreadyRunning?.Invoke();
					return;
				}
				RunApp?.Invoke();
				mutex.ReleaseMutex();
			}
		}

		/// <summary>Brings the main window of another process of this program to the front; false if there is none.</summary>
		public static bool ShowOtherInstance()
		{
			var current = Process.GetCurrentProcess();
			var other = Process.GetProcessesByName(current.ProcessName).FirstOrDefault(p => p.Id != current.Id && p.MainWindowHandle != IntPtr.Zero);
			if (other == null || !Platform.IsWindows)
			{
				return false;
			}
			PInvoke.ShowWindow(other.MainWindowHandle, PInvoke.ShowWindowCommands.Restore);
			return PInvoke.SetForegroundWindow(other.MainWindowHandle);
		}
	}

	/// <summary>The version of the running program, as shown in titles and logs.</summary>
	public static class AppVersion
	{
		public static Version Version => (System.Reflection.Assembly.GetEntryAssembly() ?? typeof(AppVersion).Assembly).GetName().Version;

		/// <summary>"4.1.2", or "4.1.2 beta" when the revision number is not zero.</summary>
		public static string ToString3WithReleaseType() => Version.ToString(3) + (Version.Revision > 0 ? " beta" : "");
	}
}

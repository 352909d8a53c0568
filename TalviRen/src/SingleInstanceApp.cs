using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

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
			_lockFile = Path.Combine(Path.GetTempPath(), _mutexName + ".lock");
			using (var mutex = new Mutex(true, _mutexName, out bool createdNew))
			using (var lockFile = Platform.IsWindows ? null : new FileStream(_lockFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
			using (var watcher = Platform.IsWindows ? null : new FileSystemWatcher(Path.GetTempPath(), Path.GetFileName(_lockFile)))
			{
				if (!createdNew || (lockFile != null && !TryLock(lockFile)))
				{
					AppAlreadyRunning?.Invoke();
					return;
				}
				if (watcher != null)
				{
					// A write to the lock file (ShowOtherInstance in another copy) brings the first
					// window of this copy to the front.
					watcher.Changed += (s, e) =>
					{
						Form form = Application.OpenForms.Cast<Form>().FirstOrDefault();
						form?.BeginInvoke(new Action(() => { form.Activate(); form.BringToFront(); }));
					};
					watcher.EnableRaisingEvents = true;
				}
				RunApp?.Invoke();
				mutex.ReleaseMutex();
			}
		}

		/// <summary>
		/// Mono's named mutexes hold only within one process, so there a lock on a file named after
		/// the mutex tells a running copy apart.
		/// </summary>
		private static bool TryLock(FileStream lockFile)
		{
			try
			{
				lockFile.Lock(0, 1);
				return true;
			}
			catch (IOException)
			{
				return false;
			}
		}

		private static string _lockFile;

		/// <summary>Brings the main window of another process of this program to the front; false if there is none.
		/// Elsewhere than on Windows it writes to the lock file that the running copy watches.</summary>
		public static bool ShowOtherInstance()
		{
			if (!Platform.IsWindows && _lockFile != null)
			{
				File.AppendAllText(_lockFile, "show" + Environment.NewLine);
				return true;
			}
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

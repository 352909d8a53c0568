using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.ComponentModel;
using System.Text;

namespace TalviRen
{
	public class ProcessUtils
	{
		public static bool IsProcessRunning(string processName) {
			return Process.GetProcessesByName(processName).Length > 0;
		}

		/// <summary>
		/// Throws ArgumentException when the file is missing. Errors from starting the process
		/// itself are passed on to the caller.
		/// </summary>
		public static void StartProgram(string pathToExe) {
			if (File.Exists(pathToExe)) {
				var proc = new Process();
				proc.StartInfo.FileName = pathToExe;
				proc.Start();
			}
			else {
				throw new ArgumentException("Executable file not found: " + pathToExe);
			}
		}

		/// True if the current process is a 32-bit process, false otherwise
		public static bool Is32BitProcess {
			get { return IntPtr.Size == 4; }
		}

		/// True if the current process is a 64-bit process, false otherwise
		public static bool Is64BitProcess {
			get { return IntPtr.Size == 8; }
		}

		/// Kills any user-mode processes whose friendly name begins with 'friendlyNamePrefix'
		public static void KillByPrefix(string friendlyNamePrefix) {
			var allProcs = Process.GetProcesses();
			foreach (var proc in allProcs) {
				if (proc.ProcessName.StartsWith(friendlyNamePrefix, StringComparison.InvariantCultureIgnoreCase)) {
					proc.Kill();
					if (!proc.WaitForExit(5000)) {
						Trace.WriteLine("Was NOT able to kill process " + friendlyNamePrefix);
					}
				}
			}
		}

		/// True if the current process runs with administrator rights
		public static bool IsRunningAsAdminWin32() {
			WindowsPrincipal pricipal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
			return pricipal.IsInRole(WindowsBuiltInRole.Administrator);
		}

		public static bool RunElevatedWin32(string pathToExecutable, string args = "") {
			ProcessStartInfo procInfo = new ProcessStartInfo();
			// The "runas" verb asks Windows for elevation through the UAC prompt. A refused prompt
			// ends up as Win32Exception.
			procInfo.Verb = "runas";
			procInfo.FileName = pathToExecutable;
			procInfo.Arguments = args;

			try {
				Process.Start(procInfo);
				return true;
			}
			catch (Win32Exception) {
				// Permission denied
			}

			return false;
		}

		/// Asks the OS to start the most appropriate tool/program to deal with
		/// the provided path: for directories this could be explorer, for a url this would
		/// be the web browser, and so on.
		public static void NavigateTo(string path) {
			// On Unix this tries xdg-open, then kfmclient, then gnome-open. It throws only when
			// all three fail to start.
			if (Platform.IsWindows) {
				Process.Start(path);
			}
			else if (Platform.IsUnix) {
				// The XDG mono library seemed like a great way to do this but it segfaults on Mono Mac
				// and doesn't seem to be working on mono from the OpenSUSE build service on Linux;
				// so I'm instead going try for exception + kfmclient/gnome-open as fallbacks on those environments.
				// Details at http://www.monobjc.net/xdg-open-for-dotnet.html and http://lists.ximian.com/pipermail/mono-list/2012-December/046133.html
				string argForStarting = "\"" + path + "\"";
				try {
					Process.Start("xdg-open", argForStarting);
				}
				catch {
					try {
						Process.Start("kfmclient", "open " + argForStarting);
					}
					catch {
						try {
							Process.Start("gnome-open", argForStarting);
						}
						catch {
							throw new InvalidOperationException("Unable to find a program that can launch '" + path + "'");
						}
					}
				}
			}
			else {
				throw new PlatformNotSupportedException("Unable to navigate to " + path + ": Platform not supported");
			}
		}

		/// Navigates to the given path, or to the closest existing containing folder if that
		/// path doesn't exist.
		/// 
		/// For example, if the path is:
		/// C:\Users\ZenbeTro\MyDocuments\MoreDocs\MyLogs
		/// but that's the only existing folder in that hierarchy, this function is equivalent to
		/// ProcessUtils.NavigateTo("C:\Users\ZenbeTro\MyDocuments\MoreDocs\MyLogs")
		/// 
		/// but if only "C:\Users" exists, then this function is equivalent to
		/// ProcessUtils.NavigateTo("C:\Users"
		/// 
		/// If nothing exists, this function will do nothing at all, even if passed invalid illegal data.
		/// 
		/// Quirks: This function doesn't detect whether the final folder of the provided path actually exists and is a file;  
		/// It will always treat the final folder as a regular folder for 'deepest existing containing folder' processing.  
		/// This won't be a problem for real log dirs as none of those are files, but keep this in mind
		/// if you want to use this function to navigate in other contexts.  
		public static void NavigateToDeepestExistingFolder(string path) {
			// Walks up one parent at a time until a folder exists. GetDirectoryName returns null
			// above a root, which ends the loop without navigating.
			while (!Directory.Exists(path)) {
				var containingFolder = Path.GetDirectoryName(path);
				path = containingFolder;
				if (containingFolder == null || path == null) {
					return; // We bubbled up all the way to no containing folder --> i.e. the drive didn't exist.  Happens in some unit tests.
				}
			}

			NavigateTo(path);
		}

		/// Launches explorer.exe and tells it to select the provided file
		public static void ShowExplorerWindowAndSelect(string filePath) {
			// The "/select," prefix with no space makes Explorer open the containing folder with
			// the file highlighted.
			Process.Start("explorer.exe", "/select," + filePath);
		}

		/// Useful for running command-line programs and retrieving their output as a string.
		/// Throws TimeoutException if the program doesn't exit within 'timeoutMsec' of being started.
		/// For example: ProcessUtils.RunCommandCaptureOutput("systeminfo.exe");
		public static string RunCommandCaptureOutput(string command, string arguments = null, int timeoutMsec = 20 * 1000) {
			var proc = new Process();
			proc.StartInfo.CreateNoWindow = true;
			// ASCII decoding turns any non-ASCII output bytes into '?'.
			proc.StartInfo.StandardOutputEncoding = Encoding.ASCII; // this may help with parsing the output, since it was getting intermittently corrupted
			proc.StartInfo.RedirectStandardOutput = true;
			proc.StartInfo.UseShellExecute = false;
			proc.StartInfo.FileName = command;
			if (arguments != null) {
				proc.StartInfo.Arguments = arguments;
			}
			proc.Start();
			// Drain the output while waiting so a full pipe buffer cannot block the child process
			var outputTask = proc.StandardOutput.ReadToEndAsync();
			var exited = proc.WaitForExit(timeoutMsec);
			if (!exited) {
				// The child process keeps running after the timeout. It is not killed here.
				throw new TimeoutException("Timed out waiting for command to run: " + command);
			}

			// After the process has exited, this waits for the rest of the output to be read.
			var fullOutput = outputTask.Result;
			return fullOutput;
		}
	}
}

/*
 * Declares the user32 functions for listing top-level windows, reading their titles and bringing
 * one to the front.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace TalviRen
{
	/// <summary>The user32 window calls of GuiUtil and SingleInstanceApp (Windows only: callers check Platform.IsWindows).</summary>
	public static class PInvoke
	{
		/// <summary>
		/// EnumWindows calls this once for each top-level window, and returning false stops the
		/// enumeration.
		/// </summary>
		public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

		public enum ShowWindowCommands
		{
			Hide = 0,
			Normal = 1,
			Minimized = 2,
			Maximized = 3,
			Restore = 9,
		}

		[DllImport("user32.dll")]
		public static extern bool EnumWindows(EnumWindowsProc enumProc, IntPtr lParam);

		/// <summary>
		/// CharSet.Unicode binds GetWindowTextW; maxCount is the builder's capacity and includes
		/// the terminating null.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		public static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount);

		[DllImport("user32.dll")]
		public static extern bool ShowWindow(IntPtr hWnd, ShowWindowCommands command);

		[DllImport("user32.dll")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool BringWindowToTop(IntPtr hWnd);
	}
}

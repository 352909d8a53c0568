using System;

namespace TalviRen
{
	/// <summary>
	/// Which operating system the program runs on, for the Windows-only calls (winmm, user32, registry).
	/// </summary>
	public static class Platform
	{
		public static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT
			|| Environment.OSVersion.Platform == PlatformID.Win32Windows;

		public static bool IsUnix => Environment.OSVersion.Platform == PlatformID.Unix
			|| Environment.OSVersion.Platform == PlatformID.MacOSX;
	}
}

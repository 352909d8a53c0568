using System.Collections.Generic;
using Microsoft.Win32;

namespace TalviRen.ComWrappers.ASCOM
{
	/// <summary>An installed ASCOM driver: its ProgID and the name it registers.</summary>
	public class AscomDriverDescriptor
	{
		public string ProgID { get; set; }
		public string Name { get; set; }
	}

	/// <summary>
	/// Lists the ASCOM drivers of one device type ("Camera", ...) from the profile the ASCOM
	/// platform keeps in the registry; with no platform (or off Windows) the list is empty.
	/// </summary>
	public static class AscomDriverEnumerator
	{
		public static List<AscomDriverDescriptor> GetDrivers(string deviceType)
		{
			var drivers = new List<AscomDriverDescriptor>();
			if (!Platform.IsWindows) return drivers;
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ASCOM\" + deviceType + " Drivers"))
			{
				if (key == null) return drivers;
				foreach (string progId in key.GetSubKeyNames())
				{
					using (RegistryKey driverKey = key.OpenSubKey(progId))
						drivers.Add(new AscomDriverDescriptor { ProgID = progId, Name = driverKey?.GetValue("") as string ?? progId });
				}
			}
			return drivers;
		}
	}
}

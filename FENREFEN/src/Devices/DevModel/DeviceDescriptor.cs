using System;

namespace FENREFEN.Devices.DevModel
{
	/// <summary>
	/// Each device owns a Descriptor Object, which 
	/// contains basic/static info about the device.
	/// They're immutable and never change.
	/// </summary>
	public class DeviceDescriptor
	{
		/// <summary>
		/// Arguments are stored as given, including null.
		/// </summary>
		public DeviceDescriptor(string name, string configID, DeviceType deviceType)
		{
			Name			= name;
			ConfigID		= configID;
			DeviceType		= deviceType;
		}

		/// <summary>
		/// Get-only, so the values set in the constructor cannot change afterwards.
		/// </summary>
		public string Name { get; }
		public string ConfigID { get; }
		public DeviceType DeviceType { get; }

	}
}

/*
 * Declares every AutoTuner setting with its key in the file and its default. The constructor
 * points the SettingsGroup base at AutoTuner.cfg and registers each field through Add(ref ...),
 * which is how the fields get their setting objects. The connection settings are public Setting
 * fields, which Mount.Connect reads. The sweep options are private fields behind plain-typed
 * properties.
 */
using System.Collections.Generic;
using TalviRen;
using TalviRen.Config;

namespace AutoTuner
{
	/// <summary>
	/// AutoTuner's settings, saved as "key = value" lines in AutoTuner.cfg under the tuning home
	/// folder. The sweep options (retries, currents, slew limits, homing) are plain values for the
	/// program, still read from the file and from --settings.
	/// </summary>
	public class AutoTunerSettings : SettingsGroup
	{
		public EnumSetting<MountInterface> Mount;
		public Setting<string> LMountConnectionMethod;
		public Setting<string> LMountIPAddress;
		public Setting<string> LMountSerialPort1;
		public Setting<string> LMountSerialPort2;
		public Setting<bool> UseMaestro;
		public Setting<bool> UseTalsaRen;
		public Setting<string> MaestroIpAddress;
		public Setting<string> TalsaRenIpAddress;
		public Setting<string> UdpIpAddressAxis0;
		public Setting<string> UdpIpAddressAxis1;
		private Setting<int> _lowQualityRetryCount;
		private Setting<double> _peakSweepCurrentAmpsAxis0;
		private Setting<double> _peakSweepCurrentAmpsAxis1;
		private Setting<double> _maxSlewPositionErrorDegs;
		private Setting<double> _maxSlewVelocityErrorDegs;
		private Setting<bool> _skipHoming;
		private Setting<bool> _skipGenericParameters;

		public AutoTunerSettings()
		{
			DefaultDirectory = Paths.AutoTuner.HomeDir;
			DefaultFilename = "AutoTuner.cfg";
			// Defaults to the L-Series mount; the dictionary gives the text used for each
			// interface.
			Add(ref Mount, "Mount", MountInterface.LMount, new Dictionary<MountInterface, string> { { MountInterface.UDP, "udp" }, { MountInterface.LMount, "lmount" } });
			// Mount.Connect treats any value other than "ethernet" or "serial" as USB and finds
			// the two ports itself, so this default needs no port settings.
			Add(ref LMountConnectionMethod, "LMountConnectionMethod", "usb");
			// Used by the ethernet method: axis 0 at Mount.ElmoPort (5001) and axis 1 at 5002.
			Add(ref LMountIPAddress, "LMountIPAddress", "192.168.1.40");
			Add(ref LMountSerialPort1, "LMountSerialPort1", "COM1");
			Add(ref LMountSerialPort2, "LMountSerialPort2", "COM2");
			// With Mount on UDP and either of these true, Mount.Connect throws
			// NotSupportedException instead of connecting.
			Add(ref UseMaestro, "UseMaestro", false);
			Add(ref UseTalsaRen, "UseTalsaRen", false);
			Add(ref MaestroIpAddress, "MaestroIpAddress", "192.168.1.3");
			Add(ref TalsaRenIpAddress, "TalsaRenIpAddress", "192.168.1.4");
			// Each UDP drive has its own address, and both use Mount.ElmoPort.
			Add(ref UdpIpAddressAxis0, "UdpIpAddressAxis0", "192.168.1.10");
			Add(ref UdpIpAddressAxis1, "UdpIpAddressAxis1", "192.168.1.11");
			Add(ref _lowQualityRetryCount, "LowQualityRetryCount", 2);
			Add(ref _peakSweepCurrentAmpsAxis0, "PeakSweepCurrentAmpsAxis0", 1.5);
			Add(ref _peakSweepCurrentAmpsAxis1, "PeakSweepCurrentAmpsAxis1", 1.5);
			Add(ref _maxSlewPositionErrorDegs, "MaxSlewPositionErrorDegs", 5.0);
			Add(ref _maxSlewVelocityErrorDegs, "MaxSlewVelocityErrorDegs", 20.0);
			Add(ref _skipHoming, "SkipHoming", false);
			Add(ref _skipGenericParameters, "SkipGenericParameters", false);
		}

		/// <summary>
		/// Each getter converts the setting to its plain value implicitly, and each setter writes
		/// Value, so changes go to the registered setting.
		/// </summary>
		public int LowQualityRetryCount { get => _lowQualityRetryCount; set => _lowQualityRetryCount.Value = value; }
		public double PeakSweepCurrentAmpsAxis0 { get => _peakSweepCurrentAmpsAxis0; set => _peakSweepCurrentAmpsAxis0.Value = value; }
		public double PeakSweepCurrentAmpsAxis1 { get => _peakSweepCurrentAmpsAxis1; set => _peakSweepCurrentAmpsAxis1.Value = value; }
		public double MaxSlewPositionErrorDegs { get => _maxSlewPositionErrorDegs; set => _maxSlewPositionErrorDegs.Value = value; }
		public double MaxSlewVelocityErrorDegs { get => _maxSlewVelocityErrorDegs; set => _maxSlewVelocityErrorDegs.Value = value; }
		public bool SkipHoming { get => _skipHoming; set => _skipHoming.Value = value; }
		public bool SkipGenericParameters { get => _skipGenericParameters; set => _skipGenericParameters.Value = value; }
	}
}

/*
 * Settings group kept in WelteRia.cfg in the Fenrefen settings folder. It holds feature switches,
 * focuser and rotator motion values in counts, conversion factors and serial link options. Add
 * registers each setting with a name and a default.
 */
using System;
using FENREFEN;
using TalviRen.Config;
using TalviRen;

namespace FENREFEN.Settings
{
	class WelteRiaSettings : SettingsGroup
	{

		public readonly Setting<bool> Exists;

		public readonly Setting<bool> UseFocuser;
		public readonly Setting<bool> UseRotator;
		public readonly Setting<bool> UseM3;

		public readonly Setting<Int32> FocuserVelCounts;
		public readonly Setting<Int32> FocuserAccelCounts;

		/// <summary>
		/// GotoMechPos uses both of these, while Jog uses only the acceleration and sets its own
		/// velocity.
		/// </summary>
		public readonly Setting<Int32> RotatorVelCounts;
		public readonly Setting<Int32> RotatorAccelCounts;

		public readonly Setting<Int32> RotatorCountsPerRevolution;

		public readonly Setting<bool> UseSerialPort;
		public readonly Setting<string> SerialPort;
		public readonly Setting<Int32> ControllerAddress;

		public readonly Setting<double> FocuserCountsPerMicron;


		public WelteRiaSettings()
		{
			this.DefaultFilename = "WelteRia.cfg";
			this.DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;

			Add(ref Exists,			"Exists",				false);
			Add(ref UseFocuser,		"UseFocuser",			false);
			Add(ref UseRotator,		"UseRotator",			false);
			Add(ref UseM3, 			"UseM3", 				false);
			Add(ref FocuserVelCounts, 	"FocuserVelCounts", 	50000);
			Add(ref FocuserAccelCounts, "FocuserAccelCounts", 	100000);
			Add(ref FocuserCountsPerMicron, "FocuserCountsPerMicron", 464.4283);
			Add(ref RotatorVelCounts, 	"RotatorVelCounts", 	50000);
			Add(ref RotatorAccelCounts, "RotatorAccelCounts", 	100000);
			// WelteRiaRotator converts degrees and counts with this value. At the default, one
			// degree is 3637531 / 360, or about 10104 counts.
			Add(ref RotatorCountsPerRevolution, "RotatorCountsPerRevolution", 		3637531);

			Add(ref UseSerialPort, 		"UseSerialPort", 		true);
			Add(ref SerialPort,			"SerialPort", 			"COM18");
			Add(ref ControllerAddress, 	"ControllerAddress", 	49);
		}
	}
}

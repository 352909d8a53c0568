namespace TalviRen.Hardware.Elmo
{
	/// <summary>
	/// The programs that run on a drive report their ID in UI[3]; the dome shutter watchdog keeps
	/// its state in further user integers (UI[7] disabled, UI[8] automatically closed). The motor
	/// lockout flag is taken to be UI[9], the one user integer between those and the shutter
	/// positions (UI[10], UI[11]) that nothing else names: a placeholder, as the program itself is
	/// not part of this library.
	/// </summary>
	public static class ElmoOnBoardPrograms
	{
		public const int ShutterWatchdogID = 99000003;
		public const int RotationLimiterID = 99000004;

		public static string GetNameOfProgramID(int programID)
		{
			switch (programID)
			{
				case ShutterWatchdogID: return "Shutter watchdog";
				case RotationLimiterID: return "Rotation limiter";
				default: return "Unknown program " + programID;
			}
		}

		/// <summary>
		/// Clears the flag the shutter watchdog sets when it has closed the shutter by itself.
		/// </summary>
		public static void AcknowledgeAutoClose(IElmoValueGetterSetter elmo)
		{
			elmo.SetValue("UI[8]", 0);
		}

		public static void SetMotorLockout(IElmoValueGetterSetter elmo, bool isLockedOut)
		{
			elmo.SetValue("UI[9]", isLockedOut ? 1 : 0);
		}
	}
}

using System.Collections.Generic;

namespace TalviRen.Hardware.Amc
{
	/// <summary>
	/// List of all AMC commands that are used by us.
	/// That means that not every possible AMC command is necessarily in this list.
	/// </summary>
	public class AmcCommands
	{
		/// <summary>
		/// Index 216, offset 88, one 16-bit word read as ushort.
		/// </summary>
		public static AmcCommand
			DrivePeakCurrentAmps = new AmcCommand(AmcCommandName.DrivePeakCurrentAmps,
				216, 88, 1, typeof(ushort));
	}
}

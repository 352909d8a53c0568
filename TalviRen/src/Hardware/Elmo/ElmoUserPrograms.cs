namespace TalviRen.Hardware.Elmo
{
	/// <summary>
	/// These checksums identify expected builds of the brake-control user program.
	/// </summary>
	public class ElmoUserPrograms
	{
		// Compiled check sums for user programs
		public const int Version10BrakeControl_Easii2314_Checksum = -926251;
		public const int Version10BrakeControl_Easii2400_Checksum = -922139;
	}
}

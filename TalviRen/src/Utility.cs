/*
 * Lists virtual-machine kinds, with None at 0 as the default, and holds fixed name strings for
 * single-instance checks.
 */
namespace TalviRen
{
	public enum VirtualMachine
	{
		None,
		VirtualBox,
		VMWare,
		VirtualPC,
		Parallels,
	}

	public static class SingleInstanceAppIds
	{
		/// <summary>
		/// Constants are compiled into callers, so changing a string requires rebuilding them. Each
		/// of the six values is distinct.
		/// </summary>
		public const string RALRIVIK2 = "RALRIVIK2SingleInstanceMutex";
		public const string RALRIVIK3 = "RALRIVIK3SingleInstanceMutex";
		public const string FENREFEN = "RALRIVIK4SingleInstanceMutex";
		public const string DorrovanRalrivik = "DorrovanRALRIVIKSingleInstanceMutex";
		public const string VelriNor = "VelriNorSingleInstanceMutex";
		public const string AutoTuner = "AutoTunerSingleInstanceMutex";
	}
}

namespace AutoTuner
{
	/// <summary>The program's shared state: its settings, the mount, and the running data collection.</summary>
	public static class App
	{
		public static AutoTunerSettings Settings { get; } = new AutoTunerSettings();
		public static Mount Mount { get; } = new Mount();
		public static DataCollectionScript DataCollectionScript { get; set; }
	}
}

namespace AutoTuner
{
	/// <summary>One line of the positions list: where to put the mount, which axis to sweep, and how.</summary>
	public class Experiment
	{
		public double Axis0Degs;
		public double Axis1Degs;
		public int AxisToScan;
		public int NumPoints;
		public double StartFreqHz;
		public double EndFreqHz;
		public bool DoAdaptiveResampling;
		public bool HasCustomCurrent;
		public double CustomCurrentAmps;

		public override string ToString() => $"Axis{AxisToScan} at {Axis0Degs:0.##}, {Axis1Degs:0.##}";
	}

	public enum DataCollectionStatus
	{
		NotStarted,
		Running,
		Complete,
		Cancelled,
		Failed
	}
}

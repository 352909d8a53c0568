namespace TalviRen.Hardware.Elmo
{
	public enum ElmoRecorderVarType
	{
		Int48,
		Float,
	}

	/// <summary>
	/// Recorder signal numbers (RV[n]) that the recorder and the frequency sweep name. The current
	/// command is 29, as ElmoRecorder's simulation notes; the other numbers are placeholders in the
	/// order the sweep uses them, as the drive's signal table is not known here. Positions and
	/// velocities are integer signals, currents are floats.
	/// </summary>
	public class ElmoRecorderVariable
	{
		public const int Position = 1;
		public const int Velocity = 2;
		public const int Socket4Position = 3;
		public const int Socket4Velocity = 4;
		public const int Socket4Current = 5;
		public const int TotalCurrentCommandAmps = 29;

		public int Number { get; private set; }
		public ElmoRecorderVarType DataType { get; private set; }

		public static ElmoRecorderVariable GetByNumber(int number)
		{
			bool isCurrent = number == Socket4Current || number == TotalCurrentCommandAmps;
			return new ElmoRecorderVariable { Number = number, DataType = isCurrent ? ElmoRecorderVarType.Float : ElmoRecorderVarType.Int48 };
		}
	}
}

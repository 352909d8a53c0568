/*
 * Pass/fail rule that ties one digital input's required state to an inclusive position range.
 */
using TalviRen.Datastruct;

namespace AltaNix.SystemTester
{
	class InputRange
	{
		public InputRange(int inputIndex, double minPosition, double maxPosition, bool requiredState)
		{
			InputIndex = inputIndex;
			MinPosition = minPosition;
			MaxPosition = maxPosition;
			RequiredState = requiredState;
		}

		public int InputIndex { get; }
		public double MinPosition { get; }
		public double MaxPosition { get; }

		public bool RequiredState { get; }

		public bool IsOK(double position, bool[] inputs)
		{
			// Example: a range of 10 to 20 requiring input 1 true fails at 15 when inputs[1] is
			// false, and passes at 25 whatever the input.
			if (position >= MinPosition && position <= MaxPosition)
				return inputs[InputIndex] == RequiredState;

			return true;
		}
	}
}

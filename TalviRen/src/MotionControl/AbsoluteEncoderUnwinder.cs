using System;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace TalviRen.MotionControl {
	/// <summary>
	/// Result of one unwind attempt. HasError is true unless every check passed with no message.
	/// </summary>
	public class AbsoluteEncoderUnwinderResult {
		public double InputPosDegs;
		public double UnwoundPosDegs;
		public double ConstrainedRangeMinDegs;
		public double ConstrainedRangeMaxDegs;
		public int NumRevsToUnwind;
		public double NumDegsToUnwind {
			get { return NumRevsToUnwind * 360; }
		}
		public bool PassesConstraints;
		public bool HasError {
			get { 
				return !PassesConstraints || !String.IsNullOrEmpty(FailedConstraintInfo); 
			}
		}
		public string FailedConstraintInfo;

		public bool OutputMatchesInput;

		public override string ToString() {
			var sb = new System.Text.StringBuilder();
			sb.AppendLine(string.Format("Input pos: {0}", this.InputPosDegs));
			sb.AppendLine(string.Format("Unwound pos: {0}", this.UnwoundPosDegs));
			sb.AppendLine(string.Format("Constrained range: {0} - {1}", ConstrainedRangeMinDegs, ConstrainedRangeMaxDegs));
			sb.AppendLine(string.Format("Revs to unwind: {0}", NumRevsToUnwind));
			sb.AppendLine(string.Format("Passes constraints: {0}", PassesConstraints));
			if(HasError) {
				sb.AppendLine("Error: "+FailedConstraintInfo);
			}
			return sb.ToString();
		}
	}

	/// <summary>
	/// Maps an absolute encoder reading into one multi-turn position, using the limit sensor states
	/// to pick which turn it is on. This needs each sensor case's range to be narrower than 360
	/// degrees.
	/// </summary>
	public class AbsoluteEncoderUnwinder {
		public bool UseCcwSensor = true;
		public bool UseCwSensor = true;

		public double MinPosDegsIfCwHigh;
		public double MaxPosDegsIfCwLow;
		public double MinPosDegsIfCcwLow;
		public double MaxPosDegsIfCcwHigh;

		public double MaxPosDegs;
		public double MinPosDegs;

		/// <summary>
		/// Returns true if the unwinder is valid for all input cases.
		/// Sets the error parameter
		/// </summary>
		/// <param name="error"></param>
		/// <returns></returns>
		public bool ValidateParams(out string error, out double smallestTolerance) {
			error = null;
			// 9999 means no case had a valid range. Otherwise this ends as the smallest margin
			// under 360 across all four sensor combinations.
			smallestTolerance = 9999;

			CheckParamCase(false, false, ref error, ref smallestTolerance);
			CheckParamCase(false, true, ref error, ref smallestTolerance);
			CheckParamCase(true, false, ref error, ref smallestTolerance);
			CheckParamCase(true, true, ref error, ref smallestTolerance);
			// If several cases fail, only the last failing case's message is kept.
			return error == null;
		}

		void CheckParamCase(bool ccw, bool cw, ref string error, ref double smallestTolerance) {
			double minPosDegs;
			double maxPosDegs;
			GetConstrainedRange(ccw, cw, out minPosDegs, out maxPosDegs);
			double range = maxPosDegs - minPosDegs;
			var tolerance = 360 - range;
			Trace.WriteLine(string.Format("For unwinder case {0},{1}: range={2}, tolerance={3}", ccw, cw, range, tolerance));
			// A range of 360 or more fits two windings of the same reading, so the turn would be
			// ambiguous.
			if(range >= 360) {
				error = (string.Format("Unwinder not adequately constrained when ccw={0}, cw={1}: range = {2} ({3} - {4})",
					ccw, cw, range, minPosDegs, maxPosDegs));
			}
			else smallestTolerance = Math.Min(tolerance, smallestTolerance);
		}

		public AbsoluteEncoderUnwinderResult Unwind(double posDegs, bool ccwIsHigh, bool cwIsHigh) {
			double minPosDegs;
			double maxPosDegs;
			GetConstrainedRange(ccwIsHigh, cwIsHigh, out minPosDegs, out maxPosDegs);


			double posUnwound = posDegs;
			if(!Double.IsNegativeInfinity(minPosDegs)) {
				// Raises the value to the lowest winding at or above min, then lowers it to the
				// highest winding at or below max. If the range is under 360, the result lands
				// inside it whenever a winding fits.
				posUnwound = UnwindToSmallestValueGreaterThan(posUnwound, minPosDegs);
			}
			if(!Double.IsPositiveInfinity(maxPosDegs)) {
				posUnwound = UnwindToGreatestValueLessThan(posUnwound, maxPosDegs);
			}


			var result = new AbsoluteEncoderUnwinderResult();
			result.InputPosDegs = posDegs;
			result.UnwoundPosDegs = posUnwound;
			result.ConstrainedRangeMinDegs = minPosDegs;
			result.ConstrainedRangeMaxDegs = maxPosDegs;
			// Rounding absorbs floating-point error. For example, going from 10 to 370 gives 1
			// revolution.
			result.NumRevsToUnwind = (int)Math.Round( (posUnwound - posDegs) / 360);
			result.PassesConstraints = false;
			result.FailedConstraintInfo = "";

			result.OutputMatchesInput = Math.Abs(posUnwound - posDegs) < .000001;

			if(maxPosDegs - minPosDegs >= 360) {
				result.FailedConstraintInfo = "Not sufficiently constrained by settings";
				return result;
			}

			if(posUnwound < minPosDegs || posUnwound > maxPosDegs) {
				result.FailedConstraintInfo = string.Format("Unable to unwind {0} into range {1} - {2}; CCW={3}, CW={4}"
								, posDegs, minPosDegs, maxPosDegs, ccwIsHigh, cwIsHigh);
				return result;
			}

			if(UseCwSensor) {
				if(cwIsHigh) {
					if(posUnwound < MinPosDegsIfCwHigh) {
						result.FailedConstraintInfo = "Pos < MinPosDegsIfCwHigh";
						return result;
					}
				}
				else {
					if(posUnwound > MaxPosDegsIfCwLow) {
						result.FailedConstraintInfo = "Pos > MaxPosDegsIfCwLow";
						return result;
					}
				}
			}

			if(UseCcwSensor) {
				if(ccwIsHigh) {
					if(posUnwound > MaxPosDegsIfCcwHigh) {
						result.FailedConstraintInfo = "Pos > MaxPosDegsIfCcwHigh";
						return result;
					}
				}
				else {
					if(posUnwound < MinPosDegsIfCcwLow) {
						result.FailedConstraintInfo = "Pos < MinPosDegsIfCcwLow";
						return result;
					}
				}
			}

			if(posUnwound > MaxPosDegs) {
				result.FailedConstraintInfo = "Pos > MaxPos";
				return result;
			}

			if(posUnwound < MinPosDegs) {
				result.FailedConstraintInfo = "Pos < MinPos";
				return result;
			}

			// Every failure above returns early, so this is only reached if that rule is broken by
			// a later edit.
			if(!String.IsNullOrEmpty(result.FailedConstraintInfo)){
				result.FailedConstraintInfo = " -- ADDITIONAL ERROR: Error result not returned in proper location. This is a bug!";
				return result;
			}

			result.PassesConstraints = true;
			return result;
		}

		/// <summary>
		/// GetConstrainedRange
		/// </summary>
		/// <param name="ccwLimitTriggered"></param>
		/// <param name="cwLimitTriggered"></param>
		/// <param name="minPosDegs"></param>
		/// <param name="maxPosDegs"></param>
		private void GetConstrainedRange(bool ccwLimitTriggered, bool cwLimitTriggered, out double minPosDegs, out double maxPosDegs) {
			// Each sensor narrows one side of the global range. A high CW sensor raises the
			// minimum, a low CW sensor lowers the maximum, and the CCW sensor does the opposite.
			minPosDegs = MinPosDegs;
			maxPosDegs = MaxPosDegs;
			if(UseCwSensor) {
				if(cwLimitTriggered) {
					minPosDegs = Math.Max(minPosDegs, MinPosDegsIfCwHigh);
				}
				else {
					maxPosDegs = Math.Min(maxPosDegs, MaxPosDegsIfCwLow);
				}
			}

			if(UseCcwSensor) {
				if(ccwLimitTriggered) {
					maxPosDegs = Math.Min(maxPosDegs, MaxPosDegsIfCcwHigh);
				}
				else {
					minPosDegs = Math.Max(minPosDegs, MinPosDegsIfCcwLow);
				}
			}
		}


		static double UnwindToSmallestValueGreaterThan(double degrees, double minValue) {
			//get range from input to min
			var diff = minValue - degrees;
			//divide range by 360 to find the number of full rotations needed
			//to get within 360 of min. We could still be small or large wrt the
			//value in this case.
			var turnsNeeded = diff / 360;

			//as long as we don't exceed our range, we should encounter the min value
			//if we round turnsNeeded away from zero and apply that number of turns
			//to the input angle.
			var turnsNeededCeilingRounded = (int)Math.Ceiling(turnsNeeded);

			// Ceiling gives the smallest value at or above the minimum. For example, degrees 10
			// and min -352 give diff -362, which is -1.0056 turns, ceiling -1, so the result is
			// -350.
			return degrees + turnsNeededCeilingRounded * 360;
		}

		static double UnwindToGreatestValueLessThan(double degrees, double maxValue) {
			//get range from input to max
			var diff = maxValue - degrees;
			//divide range by 360 to find the number of full rotations needed
			//to get within 360 of max. We could still be small or large wrt the
			//value in this case.
			var turnsNeeded = diff / 360;

			//as long as we don't exceed our range, we should encounter the max value
			//if we round turnsNeeded toward zero and apply that number of turns
			//to the input angle.
			var turnsNeededFloorRounded = (int)Math.Floor(turnsNeeded);

			// Floor gives the largest value at or below the maximum. For example, degrees 370 and
			// max 352 give diff -18, floor -1, so the result is 10.
			return degrees + turnsNeededFloorRounded * 360;
		}

	}
}

using System;

namespace FENREFEN.Services.MotionControllerService
{
	class MotionControllerHelper
	{

		/** Checks a goto command to see if it should be accepted, rejected, or
		 * clamped within limits.
		 *   @param axis the axis we want to move (with current status from the motor)
		 *   @param targetDegsMics the goto position, either in mics (rotary axis) or degs (linear axis) 
		 *   @param clampedTargetDegsOrMics if the goto is allowed but should be clamped within the limits,
		 *      this is set to the new goto position.
		 *   @param isClamped true if it should be clamped within limits.
		 *   @param reject true if the goto should be rejected. Note that this and "clamped" are mutually exclusive.
		 */
		public static void CheckGotoLimits(double targetDegsMics, MotionControllerAxis axis, out double clampedTargetDegsOrMics, out bool isClamped, out bool reject)
		{
			// Assume defaults
			reject = false;
			// Clamped and rejected are never both set; each exit path sets at most one of them.
			isClamped = false;
			clampedTargetDegsOrMics = targetDegsMics;

			// If there are no limits, then the goto should be completely accepted and we can exit quickly
			if (!axis.HasEffectivePositiveLimit && !axis.HasEffectiveNegativeLimit)
			{
				// With no effective limit on either side, every target passes unchanged, even one
				// far outside the travel range.
				return;
			}

			// For simplicity
			double currentDegs = axis.StdPosition.Degs;

			// Get the direction of the goto
			int gotoDir = Math.Sign(targetDegsMics - currentDegs);


			// Check whether we are at an effective limit
			bool isAtNegative = false;
			bool isAtPositive = false;
			bool isBeyondNegative = false;
			bool isBeyondPositive = false;
			if (axis.HasEffectiveNegativeLimit)
			{
				// The "at" tests use the current position and the "beyond" tests use the target;
				// touching a limit counts as being at it.
				isAtNegative = currentDegs <= axis.EffectiveNegativeLimit.Degs;
				isBeyondNegative = targetDegsMics <= axis.EffectiveNegativeLimit.Degs;
			}
			if (axis.HasEffectivePositiveLimit)
			{
				isAtPositive = currentDegs >= axis.EffectivePositiveLimit.Degs;
				isBeyondPositive = targetDegsMics >= axis.EffectivePositiveLimit.Degs;
			}

			// The goto is zero, no need to worry
			if (gotoDir == 0)
				return;

			// Check whether we are trying to run into limits we are already pressed against
			if (gotoDir > 0)
			{
				// Example: positive limit 90, axis at 90, target 95 is rejected; axis at 80,
				// target 95 is clamped to 90; a target of 85 passes.
				if (isAtPositive)
				{
					reject = true;
				}
				else if (isBeyondPositive)
				{
					isClamped = true;
					clampedTargetDegsOrMics = axis.EffectivePositiveLimit.Degs;
				}
			}
			else
			{
				// Negative gotos
				if (isAtNegative)
				{
					// A move away from a limit the axis is pressed against still passes, because
					// only the limit in the direction of travel is checked.
					reject = true;
				}
				else if (isBeyondNegative)
				{
					isClamped = true;
					clampedTargetDegsOrMics = axis.EffectiveNegativeLimit.Degs;
				}
			}
		}
	}
}

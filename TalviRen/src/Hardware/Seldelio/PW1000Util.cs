using TalviRen.MotionControl;
using System;
using System.Linq;

namespace TalviRen.Hardware.Seldelio
{
    /// <summary>
    /// Utilities, specific mini3 specifics
    /// </summary>
    public class PW1000Util
    {
        public static readonly AbsoluteEncoderUnwinder AzimuthUnwinder = AbsoluteEncoderUnwinders.PW1000Azimuth();
        public static readonly AbsoluteEncoderUnwinder RotatorUnwinder = AbsoluteEncoderUnwinders.PW1000Rotator();


        public static void GetExpectedEncoderValueOLD(double currentEncoderDegs,
            bool isInCcwRegion, bool isInCwRegion,
            out double encoderOffsetDegs, out bool isValid)
        {
            // The AZ encoder is mounted in the wrong direction, so the
            // limits are actually flipped from what you'd expect
            var limitsDegs = new double[] { -5, +5 };

            if (isInCcwRegion && isInCwRegion)
            {
                //
                // Ambiguous case. Only use logic if it is unambiguous what turns to take.
                //

                // Number of times to turn +180 to get "current encoder position +
                // number of turns" to between [-180,+180).
                int numTimesToAdd180ToEncoderValue = (int) Math.Floor((currentEncoderDegs + 180) / 360.0);
                encoderOffsetDegs = -360 * numTimesToAdd180ToEncoderValue;

                // Now that we have moved encoder value into [-180,180), we need to fix it again
                // so it is within some allowable range.
                var newPositionDegs = currentEncoderDegs + encoderOffsetDegs;
                if (newPositionDegs < limitsDegs[0] || newPositionDegs > limitsDegs[1])
                {
                    // We were supposed to be within plus or minus 180 to begin with!
                    isValid = false;
                }
                else
                {
                    // All good
                    isValid = true;
                }
            }
            else if (isInCcwRegion)
            {
                //
                // Near-full-negative case
                //

                var numTurnsToAdd = (int)Math.Floor((currentEncoderDegs + 360.0) / 360.0);
                encoderOffsetDegs = -360 * numTurnsToAdd;

                if ((currentEncoderDegs + encoderOffsetDegs) < -356)
                {
                    isValid = false;
                }
                else
                {
                    isValid = true;
                }
            }
            else if (isInCwRegion)
            {
                //
                // Near-full-positive case
                //

                var numTurnsToAdd = (int)Math.Floor((currentEncoderDegs + 0) / 360.0);
                encoderOffsetDegs = -360 * numTurnsToAdd;
                if ((currentEncoderDegs + encoderOffsetDegs) > 356)
                {
                    isValid = false;
                }
                else
                {
                    isValid = true;
                }
            }
            else
            {
                //
                // Neither region is detected. Bad!
                //
                encoderOffsetDegs = 0;
                isValid = false;
            }
        }

        /// <summary>
        /// Alias for unwind method.
        /// </summary>
        public static AbsoluteEncoderUnwinderResult GetUnwoundEncoderState(int eplNode,
            double currentEncoderDegs, bool isInCcwRegion, bool isInCwRegion)
        {
            AbsoluteEncoderUnwinder a;
            if (eplNode == AcrAxis.Azimuth.EplNode)
                a = PW1000Util.AzimuthUnwinder;
            else if ((eplNode == AcrAxis.Rotator1.EplNode)
                || (eplNode == AcrAxis.Rotator2.EplNode))
                a = PW1000Util.RotatorUnwinder;
            else
                throw new ArgumentException(string.Format(
                    "Unsupported EPL node number for encoder unwinding: {0}",
                    eplNode));

            return a.Unwind(currentEncoderDegs, isInCcwRegion, isInCwRegion);

        }

        /// <summary>
        /// Gets region bits for Az,Alt,Rot1,Rot2
        /// </summary>
        public static void GetRegionBits(AcrController acr, out bool[] ccwBits,
            out bool[] cwBits)
        {
            // Index 1 repeats the Axis0 bits, so the array stays aligned with axis indices 0-3
            // even though index 1 has no region bits of its own.
            ccwBits = acr.GetBits(new int[] {
                AcrBit.WELVARIA.Axis0CcwRegion,
                AcrBit.WELVARIA.Axis0CcwRegion,
                AcrBit.WELVARIA.Rot1CcwRegion,
                AcrBit.WELVARIA.Rot2CcwRegion });
            cwBits = acr.GetBits(new int[] {
                AcrBit.WELVARIA.Axis0CwRegion,
                AcrBit.WELVARIA.Axis0CwRegion,
                AcrBit.WELVARIA.Rot1CwRegion,
                AcrBit.WELVARIA.Rot2CwRegion });            
        }

        public static void GetEncoders(AcrController acr,
            out double[] encodersRaw, out double[] encoderScaleFactors,
            out double[] encoderDegs)
        {
            encodersRaw = acr.GetParams(new int[] {
                AcrParameter.ActualPosition(0),
                AcrParameter.ActualPosition(1),
                AcrParameter.ActualPosition(2),
                AcrParameter.ActualPosition(3)});
            encoderScaleFactors = acr.GetParams(new int[] {
                AcrParameter.PositionScaleFactor(0),
                AcrParameter.PositionScaleFactor(1),
                AcrParameter.PositionScaleFactor(2),
                AcrParameter.PositionScaleFactor(3)});
            encoderDegs = new double[encodersRaw.Length];
            for (int i = 0; i < encoderDegs.Length; i++)
            {
                // This converts raw counts to degrees. For example, 36000 counts with a scale
                // factor of 100 gives 360 degrees.
                encoderDegs[i] = encodersRaw[i] / encoderScaleFactors[i];
            }
        }

        /// <summary>
        /// Adjusts an encoder value so that the encoder value matches what we expect it to be
        /// based on which regions are hit.
        /// </summary>
        /// <param name="acr"></param>
        /// <param name="axis"></param>
        public static void UnwrapEncoder(AcrController acr, int axis,
            bool onlyIfNotInitialized = true)
        {
            var log = NLog.LogManager.GetLogger("PW1000Util");
            if (onlyIfNotInitialized)
            {
                // Once the initialized flag is set, later calls do nothing unless
                // onlyIfNotInitialized is false.
                if (acr.HasEncoderBeenInitialized(axis))
                {
                    return;
                }
            }

            // Get current data from relevant params
            bool[] ccwBits, cwBits;
            GetRegionBits(acr, out ccwBits, out cwBits);
            double[] rawEncoders, scaleFactors, encoderDegs;
            GetEncoders(acr, out rawEncoders, out scaleFactors, out encoderDegs);

            // The axis index is passed as the EPL node number, so axis indices must equal AcrAxis
            // EplNode values, or this throws ArgumentException.
            var unwind = GetUnwoundEncoderState(axis, encoderDegs[axis], ccwBits[axis], cwBits[axis]);
            if (unwind.HasError)
            {
                Notification.Error(
                    string.Format(
                        "Absolute encoder position ({0} degs) is inconsistent with region sensor bits (CCW={1}, CW={2}). {3}",
                        encoderDegs[axis], ccwBits[axis], cwBits[axis], unwind.FailedConstraintInfo) + Environment.NewLine
                        + "Region sensors may not be working properly, or encoder position may need to be recalibrated. Contact ZenbeTro Instruments for help.",
                        "");
                // On inconsistent region bits the encoder is left unchanged and not marked
                // initialized, so a later call will retry.
                return;
            }

            log.Info(string.Format("Unwrapping axis {0} encoder by {1} revolutions ({2} degrees)",
                axis, unwind.NumRevsToUnwind, unwind.NumDegsToUnwind));
                
            OffsetEncoder(acr, axis, unwind.NumDegsToUnwind);
            // The axis is marked initialized only after the offset has been written, so a failed
            // write leaves the axis open to retry.
            acr.SetEncoderInitializationStatus(axis, true);                
        }

        /// <summary>
        /// Turns the encoder by the specified amount of degrees.
        /// </summary>
        /// <param name="acr"></param>
        /// <param name="axis"></param>
        /// <param name="offsetDegs"></param>
        public static void OffsetEncoder(AcrController acr, int axis, double offsetDegs)
        {
            int encoderParam = AcrParameter.ActualPosition(axis);
            int scaleFactorParam = AcrParameter.PositionScaleFactor(axis);
            string offsetDegsAsString = StringUtil.FormatDoubleStrict(offsetDegs);
            // The current position in degrees is read on the controller itself (P_pos/P_scale),
            // not from values taken earlier, so motion between the read and the write does not
            // skew the result.
            acr.WriteLine(string.Format("RES AXIS{0} (P{1}/P{2} + {3})",
                axis, encoderParam, scaleFactorParam, offsetDegsAsString));
        }

        public static void UnwrapAllEncoders(AcrController acr,
            bool onlyIfNotInitialized = true)
        {
            // Only unwrap on active axes
            if (acr.GetEplNodeStatus(0) == 1)
                UnwrapEncoder(acr, 0, onlyIfNotInitialized);
            if (acr.GetEplNodeStatus(2) == 1)
                UnwrapEncoder(acr, 2, onlyIfNotInitialized);
            if (acr.GetEplNodeStatus(3) == 1)
                UnwrapEncoder(acr, 3, onlyIfNotInitialized);
        }

    }


}

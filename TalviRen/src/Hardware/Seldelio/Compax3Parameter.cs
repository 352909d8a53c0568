/*
 * Names Compax3 drive parameters by packing each index and subindex pair into one int, and turns
 * such an int back into its parts or a "index.subindex" string. The named fields are computed by
 * Pack when the type initializes. Unpack reverses Pack only while the subindex fits in 8 bits.
 */
namespace TalviRen.Hardware.Seldelio
{
    public class Compax3Parameter
    {
        /// <summary>
        /// Pack(230, 45) is 230 × 256 + 45 = 58925. UnpackToString(58925) returns "230.45".
        /// </summary>
        public static int SwitchingFrequencyDoubling = Compax3Parameter.Pack(index: 230, subIndex: 45);
        public static int ReferenceCurrentMilliamps = Compax3Parameter.Pack(index: 232, subIndex: 2);
        public static int PeakCurrentTime = Compax3Parameter.Pack(index: 236, subIndex: 18);
        public static int PositiveCurrentLimitPercent = Compax3Parameter.Pack(index: 402, subIndex: 3);
        public static int NegativeCurrentLimitPercent = Compax3Parameter.Pack(index: 402, subIndex: 4);
        public static int TrackingErrorLimitIncrements = Compax3Parameter.Pack(index: 420, subIndex: 2);
        public static int TrackingErrorTime500us = Compax3Parameter.Pack(index: 420, subIndex: 3);
        public static int MotorUtilizationPercentRated = Compax3Parameter.Pack(683, 3);
        public static int MotorUtilizationPercentPeak = Compax3Parameter.Pack(683, 4);
        public static int BusVoltage = Compax3Parameter.Pack(685, 2);
        public static int CurrentPhaseU = Compax3Parameter.Pack(688, 9);
        public static int CurrentPhaseV = Compax3Parameter.Pack(688, 10);
        public static int ActualRmsCurrent = Compax3Parameter.Pack(688, 19);

        public static int StatusWord1 = Compax3Parameter.Pack(1000, 3);
        public static int ControlWord1 = Compax3Parameter.Pack(1100, 3);

        public static int CommutationRampTime = Compax3Parameter.Pack(2190, 1);
        public static int CommutationStartingCurrent = Compax3Parameter.Pack(2190, 2);
        public static int CommutationMotionThreshold = Compax3Parameter.Pack(2190, 3);
        public static int CommutationMotionReduction = Compax3Parameter.Pack(2190, 4);
        public static int CommutationStandstillThreshold = Compax3Parameter.Pack(2190, 7);
        public static int CommutationPeakCurrent = Compax3Parameter.Pack(2190, 8);

        /// <summary>
        /// Shifts the index left by 8 and ORs in the subindex. A subindex of 256 or more spills
        /// into the index bits and no longer round-trips through Unpack.
        /// </summary>
        public static int Pack(int index, int subIndex)
        {
            return (index << 8) | subIndex;
        }

        public static void Unpack(int value, out int index, out int subIndex)
        {
            // The low 8 bits are the subindex and the rest is the index; for 174851 (Pack(683, 3))
            // this gives subindex 3 and index 683.
            subIndex = value & 0xFF;
            index = value >> 8;
        }

        public static string UnpackToString(int value)
        {
            int index;
            int subIndex;
            Unpack(value, out index, out subIndex);
            return string.Format("{0}.{1}", index, subIndex);
        }
    }
}

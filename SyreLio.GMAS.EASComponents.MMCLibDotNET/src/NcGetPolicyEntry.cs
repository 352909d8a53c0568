namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Policy get entry implementation
    /// </summary>
    public class NcGetPolicyEntry
    {
        /// <summary>For get policy only</summary>
        public byte Policy;
        /// <summary>For get policy only</summary>
        public byte Threshold;
        /// <summary>For get policy only</summary>
        public byte CurrentVal;

        /// <summary>
        /// Struct size in bytes
        ///</summary>
        public static short Lengs
        {
            get
            {
                // Three one-byte fields, Policy, Threshold and CurrentVal, give 3 bytes.
                return 3;
            }
        }

        /// <summary>
        /// constructor
        ///</summary>
        /// <param name="current">current value</param>
        /// <param name="policy">policy</param>
        /// <param name="threshold">threshold</param>
        public NcGetPolicyEntry(
            byte current,
            byte policy,
            byte threshold)
        {
            // Parameters come in the order current, policy, threshold, which differs from the
            // order the fields are declared in.
            CurrentVal = current;
            Policy = policy;
            Threshold = threshold;
        }

        /// <summary>
        /// constructor
        ///</summary>
        public NcGetPolicyEntry() : this(0, 0, 0) { }
    }
}

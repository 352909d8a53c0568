using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Diagnostics.CodeAnalysis;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Policy entry implementation
    /// </summary>
    public class NcPolicyEntry : ICloneable
    {
        /// <summary>Error type (the error number)</summary>
        public MC_ERROR_TYPE ErrType;
        /// <summary>
        /// Policy 0 (disable, ignore)
        /// 1 default (enable)
        /// [0,1] else;
        /// </summary>
        public byte Policy; 
        /// <summary>
        /// Error count threshold for disable before use policy
        /// </summary>
        public byte Threshold;
        /// <summary>Spare byte</summary>
        public byte Spare1;
        /// <summary>Spare byte</summary>
        public byte Spare2;

        /// <summary>
        /// Struct size in bytes
        /// </summary>
        public static short Lengs
        {
            get
            {
                // Size of the enum's underlying type plus the four byte fields; with an int-backed
                // enum this is 4 + 4 = 8 bytes.
                return (short)(Marshal.SizeOf(Enum.GetUnderlyingType(typeof(MC_ERROR_TYPE)))
                            + sizeof(byte) * 4);
            }
        }

        /// <summary>
        /// constructor
        ///</summary>
        /// <param name="errType">error type</param>
        /// <param name="policy">policy</param>
        /// <param name="threshold">threshold</param>
        public NcPolicyEntry(
            MC_ERROR_TYPE errType,
            byte policy,
            byte threshold)
        {
            ErrType = errType;
            Policy = policy;
            Threshold = threshold;
            // Spare bytes are always zeroed here, so every entry built through this constructor
            // carries zero spares.
            Spare1 = 0;
            Spare2 = 0;
        }

        /// <summary>
        /// constructor
        ///</summary>
        public NcPolicyEntry() : this(MC_ERROR_TYPE.eNODE_ERROR_MAX, 0, 0) { }

        #region ICloneable Members

        /// <summary>
        /// Creates a copy of this entry
        /// </summary>
        public object Clone()
        {
            // Spare1 and Spare2 are not passed on; the constructor sets them to zero in the copy.
            return new NcPolicyEntry(ErrType, Policy, Threshold);
        }

        #endregion
    }
}

/*
 * Holds one 64-bit unsigned integer behind UInt64Value; the attributes silence two StyleCop naming
 * rules. PI_LARGE_VAR_UNION keeps one instance as the unsigned reading of the first eight raw
 * bytes.
 */
using System.Diagnostics.CodeAnalysis;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// unsigned long
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:ParameterNamesMustBeginWithLowerCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1307:AccessibleFieldsMustBeginWithUpperCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    public class PI_UINT64_VAR
    {
        /// <summary>
        /// Reads 0 until set; an int64 view of -1 reads here as 18446744073709551615.
        /// </summary>
        private ulong _uint64;
        /// <summary>
        /// unsigned long
        /// </summary>
        public ulong UInt64Value
        {
            get
            {
                return _uint64;
            }
            set
            {
                _uint64 = value;
            }
        }//end of property
    }
}

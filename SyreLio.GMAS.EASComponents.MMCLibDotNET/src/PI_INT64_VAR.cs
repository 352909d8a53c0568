/*
 * Holds one 64-bit signed integer behind Int64Value; the attributes silence two StyleCop naming
 * rules. PI_LARGE_VAR_UNION keeps one instance as the signed reading of the first eight raw bytes.
 */
using System.Diagnostics.CodeAnalysis;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Long
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:ParameterNamesMustBeginWithLowerCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1307:AccessibleFieldsMustBeginWithUpperCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    public class PI_INT64_VAR
    {
        /// <summary>
        /// Reads 0 until set.
        /// </summary>
        private long _int64;
        /// <summary>
        /// Long
        /// </summary>
        public long Int64Value
        {
            get { return _int64; }
            set { _int64 = value; }
        }//end of property
    }
}

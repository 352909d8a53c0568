/*
 * Holds one 32-bit signed integer behind Int32Value; the attributes silence two StyleCop naming
 * rules. PI_VAR_UNION keeps one instance as the signed reading of its four raw bytes.
 */
using System.Diagnostics.CodeAnalysis;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Int
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:ParameterNamesMustBeginWithLowerCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1307:AccessibleFieldsMustBeginWithUpperCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    public class PI_INT_VAR
    {
        /// <summary>
        /// Reads 0 until set; no range check is applied.
        /// </summary>
        private int _int32;
        /// <summary>
        /// Int
        /// </summary>
        public int Int32Value
        {
            get
            {
                return _int32;
            }
            set
            {
                _int32 = value;
            }
        }//end of property
    }
}

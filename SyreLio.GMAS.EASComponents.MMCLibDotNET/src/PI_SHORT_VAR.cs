/*
 * Holds one 16-bit signed integer behind Int16Value; the attributes silence two StyleCop naming
 * rules. PI_VAR_UNION keeps one instance as the signed reading of its first two raw bytes.
 */
using System.Diagnostics.CodeAnalysis;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Short
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:ParameterNamesMustBeginWithLowerCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1307:AccessibleFieldsMustBeginWithUpperCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    public class PI_SHORT_VAR
    {
        /// <summary>
        /// Reads 0 until set; range -32768 to 32767.
        /// </summary>
        private short _int16;
        /// <summary>
        /// Short
        /// </summary>
        public short Int16Value
        {
            get
            {
                return _int16;
            }
            set
            {
                _int16 = value;
            }
        }//end of property
    }
}

/*
 * Holds one 16-bit unsigned integer behind UInt16Value; the attributes silence two StyleCop naming
 * rules. PI_VAR_UNION keeps one instance as the unsigned reading of its first two raw bytes.
 */
using System.Diagnostics.CodeAnalysis;
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// unsigned short
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:ParameterNamesMustBeginWithLowerCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1307:AccessibleFieldsMustBeginWithUpperCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    public class PI_USHORT_VAR
    {
        /// <summary>
        /// Reads 0 until set; range 0 to 65535.
        /// </summary>
        private ushort _uint16;
        /// <summary>
        /// unsigned short
        /// </summary>
        public ushort UInt16Value
        {
            get
            {
                return _uint16;
            }
            set
            {
                _uint16 = value;
            }
        }//end of property
    }
}

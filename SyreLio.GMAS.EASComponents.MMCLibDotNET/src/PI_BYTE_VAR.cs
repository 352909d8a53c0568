/*
 * Holds one unsigned byte behind ByteValue; the attributes silence two StyleCop naming rules for
 * the class. PI_VAR_UNION keeps one instance as its byte view and refreshes it from the first raw
 * byte.
 */
using System.Diagnostics.CodeAnalysis;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Unsigned int as char
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:ParameterNamesMustBeginWithLowerCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1307:AccessibleFieldsMustBeginWithUpperCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    public class PI_BYTE_VAR
    {
        /// <summary>
        /// Starts at zero until ByteValue is set.
        /// </summary>
        private byte _byte;
        /// <summary>
        /// Unsigned int as char
        /// </summary>
        public byte ByteValue
        {
            get
            {
                return _byte;
            }
            set
            {
                _byte = (byte)value;
            }
        }//end of property
    }
}

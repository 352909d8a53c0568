/*
 * Holds one signed byte behind SByteValue; the attributes silence two StyleCop naming rules.
 * PI_VAR_UNION keeps one instance, filled by casting the first raw byte, so 0xFF reads as -1.
 */
using System.Diagnostics.CodeAnalysis;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// signed char
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:ParameterNamesMustBeginWithLowerCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1307:AccessibleFieldsMustBeginWithUpperCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    public class PI_SBYTE_VAR
    {
        /// <summary>
        /// Reads 0 until set; range -128 to 127.
        /// </summary>
        private sbyte _sbyte;
        /// <summary>
        /// signed char
        /// </summary>
        public sbyte SByteValue
        {
            get
            {
                return _sbyte;
            }
            set
            {
                _sbyte = value;
            }
        }//end of property
    }
}

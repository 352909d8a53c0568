/*
 * Holds one 32-bit unsigned integer behind UInt32Value; the attributes silence two StyleCop naming
 * rules. PI_VAR_UNION keeps one instance as the unsigned reading of its four raw bytes.
 */
using System.Diagnostics.CodeAnalysis;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// unsigned int
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:ParameterNamesMustBeginWithLowerCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1307:AccessibleFieldsMustBeginWithUpperCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    public class PI_UINT_VAR
    {
        /// <summary>
        /// Reads 0 until set; an int32 view of -1 reads here as 4294967295.
        /// </summary>
        private uint _uint32;
        /// <summary>
        /// unsigned int
        /// </summary>
        public uint UInt32Value
        {
            get
            {
                return _uint32;
            }
            set
            {
                _uint32 = value;
            }
        }//end of property
    }
}

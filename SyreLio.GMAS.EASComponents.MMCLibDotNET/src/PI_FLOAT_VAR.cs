/*
 * Holds one float behind SingleValue; the attributes silence two StyleCop naming rules.
 * PI_VAR_UNION keeps one instance as the float reading of its four raw bytes.
 */
using System.Diagnostics.CodeAnalysis;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Single
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:ParameterNamesMustBeginWithLowerCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1307:AccessibleFieldsMustBeginWithUpperCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    public class PI_FLOAT_VAR
    {
        /// <summary>
        /// Starts at 0.0f; any float, NaN included, is stored as given.
        /// </summary>
        private float _single;
        /// <summary>
        /// Single
        /// </summary>
        public float SingleValue
        {
            get
            {
                return _single;
            }
            set
            {
                _single = value;
            }
        }//end of property
    }
}

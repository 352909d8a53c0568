/*
 * Holds one double behind DoubleValue; the attributes silence two StyleCop naming rules.
 * PI_LARGE_VAR_UNION keeps one instance as its double view, rewritten from the first eight raw
 * bytes whenever another view is set.
 */
using System.Diagnostics.CodeAnalysis;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Double
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:ParameterNamesMustBeginWithLowerCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1307:AccessibleFieldsMustBeginWithUpperCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    public class PI_DOUBLE_VAR
    {
        /// <summary>
        /// Reads 0.0 until set.
        /// </summary>
        private double _double;
        /// <summary>
        /// Double
        /// </summary>
        public double DoubleValue
        {
            get
            {
                return _double;
            }
            set
            {
                _double = value;
            }
        }//end of property
    }
}

using System;
using System.Windows.Forms;

namespace TalviRen.UserControls
{
    /// <summary>
    /// A NumericUpDown whose value can also be read and written as a double or an int. Values set
    /// that way are clamped into Minimum..Maximum.
    /// </summary>
    public class ucDoubleUpDown : NumericUpDown
    {
        public double DoubleValue
        {
            get { return (double)Value; }
            set { Value = Math.Max(Minimum, Math.Min(Maximum, (decimal)value)); }
        }

        public int IntValue
        {
            get { return (int)Math.Round(Value); }
            set { DoubleValue = value; }
        }
    }
}

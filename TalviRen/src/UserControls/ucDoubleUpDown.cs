using System;
using System.Windows.Forms;

namespace TalviRen.UserControls
{
    /// <summary>
    /// A NumericUpDown whose value can also be read and written as a double or an int. Values set
    /// that way are clamped into Minimum..Maximum. With EnableLogarithmicIncrements the arrows step by
    /// the power of ten just below the value (1 → 0.9 → 0.8 ... 0.1 → 0.09).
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

        public bool EnableLogarithmicIncrements { get; set; }

        public override void UpButton() { SetLogIncrement(1e-9); base.UpButton(); }
        public override void DownButton() { SetLogIncrement(-1e-9); base.DownButton(); }

        private void SetLogIncrement(double nudge)
        {
            if (EnableLogarithmicIncrements && Value != 0)
                Increment = Math.Max((decimal)Math.Pow(10, -DecimalPlaces), (decimal)Math.Pow(10, Math.Floor(Math.Log10((double)Math.Abs(Value)) + nudge)));
        }
    }
}

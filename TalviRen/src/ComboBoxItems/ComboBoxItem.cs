namespace TalviRen.ComboBoxItems
{
    /// <summary>
    /// An entry of a ComboBox: the text it shows and the value it stands for. Items compare by
    /// reference, so a caller that checks the selected item against its own fields keeps them.
    /// </summary>
    public class ComboBoxItem<T>
    {
        public ComboBoxItem(string text, T value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; private set; }

        public T Value { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// An entry whose value is a number, e.g. a time range in hours.
    /// </summary>
    public class ComboBoxItem : ComboBoxItem<double>
    {
        public ComboBoxItem(string text, double value)
            : base(text, value)
        {
        }
    }
}

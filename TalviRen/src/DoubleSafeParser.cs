namespace TalviRen.Utility
{
    /// <summary>Parses a number typed by the user the same way on every culture (point as decimal mark).</summary>
    public static class DoubleSafeParser
    {
        public static double Parse(string text)
        {
            return StringUtil.ParseDoubleStrict(text);
        }
    }
}

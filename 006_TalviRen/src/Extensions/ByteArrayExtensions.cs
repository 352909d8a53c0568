namespace TalviRen.Extensions
{
    public static class ByteArrayExtensions
    {
        /// <summary>"01 A2 FF", as StringUtil.ToHexString.</summary>
        public static string ToHexString(this byte[] bytes) => StringUtil.ToHexString(bytes);
    }
}

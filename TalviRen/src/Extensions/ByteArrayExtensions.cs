namespace TalviRen.Extensions
{
    public static class ByteArrayExtensions
    {
        /// <summary>"01 A2 FF", as StringUtil.ToHexString.</summary>
        public static string ToHexString(this byte[] bytes) => StringUtil.ToHexString(bytes);

        /// <summary>The first count bytes.</summary>
        public static string ToHexString(this byte[] bytes, int count) => StringUtil.ToHexString(bytes, count);
    }
}

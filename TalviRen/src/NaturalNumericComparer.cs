/*
 * Adapts StringUtil.NaturalNumericCompare to IComparer<string> so it can be passed to sorting
 * APIs.
 */
using System.Collections.Generic;

namespace TalviRen
{
    public class NaturalNumericComparer : IComparer<string>
    {
        public int Compare(string x, string y) => StringUtil.NaturalNumericCompare(x, y);
    }
}

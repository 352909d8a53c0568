/*
 * Splits an enum value into the named members whose bits it contains. GetFlags matches against
 * every member and GetIndividualFlags only against single-bit members; both use the same greedy
 * matcher. ToFlagString joins the individual matches with the separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalviRen
{
    public static class EnumUtil
    {
        public static string ToFlagString(Enum value, string separator = ", ")
        {
            return string.Join(separator, GetIndividualFlags(value).Select(flag => flag.ToString()).ToArray());
        }

        public static IEnumerable<Enum> GetFlags(Enum value)
        {
            return GetFlags(value, Enum.GetValues(value.GetType()).Cast<Enum>().ToArray());
        }

        public static IEnumerable<Enum> GetIndividualFlags(Enum value)
        {
            return GetFlags(value, GetFlagValues(value.GetType()).ToArray());
        }

        private static IEnumerable<Enum> GetFlags(Enum value, Enum[] values)
        {
            long bits = Convert.ToInt64(value);
            var results = new List<Enum>();
            // Scanning from the last member down, each fully contained member is taken and its
            // bits are removed. With 1, 2 and 4 defined, a value of 5 yields 4 and then 1. A zero
            // member at index 0 ends the scan and is never reported.
            for (int i = values.Length - 1; i >= 0; i--)
            {
                long mask = Convert.ToInt64(values[i]);
                if (i == 0 && mask == 0L)
                    break;
                if ((bits & mask) == mask)
                {
                    results.Add(values[i]);
                    bits -= mask;
                }
            }
            return results;
        }

        private static IEnumerable<Enum> GetFlagValues(Type enumType)
        {
            ulong flag = 0x1;
            foreach (var value in Enum.GetValues(enumType).Cast<Enum>())
            {
                ulong bits = ToUnsignedBits(value);
                if (bits == 0L)
                    continue; // skip the zero value
                while (flag != 0 && flag < bits) flag <<= 1;
                if (flag == bits)
                    yield return value;
            }
        }

        private static ulong ToUnsignedBits(Enum value)
        {
            // Signed values are reinterpreted at their own width, so an Int32 member of
            // -2147483648 becomes the single bit 0x80000000 and is not sign-extended to 64 bits.
            switch (value.GetTypeCode())
            {
                case TypeCode.SByte: return unchecked((byte)Convert.ToSByte(value));
                case TypeCode.Int16: return unchecked((ushort)Convert.ToInt16(value));
                case TypeCode.Int32: return unchecked((uint)Convert.ToInt32(value));
                case TypeCode.Int64: return unchecked((ulong)Convert.ToInt64(value));
                default: return Convert.ToUInt64(value);
            }
        }
    }
}

using System;
using System.Reflection;
using System.Collections.Generic;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Helper collectin of static methods for seamless work with enums
    /// </summary>
    public static class SimpleEnumHelper
    {
        /// <summary>
        /// Checks if the given value belongs to the given enum
        /// </summary>
        /// <param name="enumType">Enum type reference object</param>
        /// <param name="enumVal">Value to be validated upon given enum</param>
        /// <returns>True if the given value belongs to the given enum</returns>
        public static bool IsValidValue(Type enumType, int enumVal)
        {
            // A non-enum type gives null here and therefore false.
            object[] values = GetValues(enumType);
            if (values == null) return false;
            foreach (var v in values)
            {
                // Casting the boxed value to int only works for enums whose underlying type is
                // int; other underlying types throw InvalidCastException.
                if ((int)v == enumVal)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets all the possible value for the given enum
        /// </summary>
        /// <param name="enumType">Enum type</param>
        /// <returns>Enum literal values</returns>
        public static object[] GetValues(Type enumType)
        {
            // Returns null instead of throwing, so callers must check.
            if (!enumType.IsEnum)
            {
                return null;
            }
            var vals = new List<object>();

            var fields = enumType.GetFields();
            foreach(var f in fields)
            {
                // Only the enum members are literal fields; the instance value__ field is excluded
                // by this check.
                if (f.IsLiteral)
                {
                    // For a static literal the target argument is ignored, so passing the Type
                    // object does no harm.
                    vals.Add(f.GetValue(enumType));
                }
            }

            return vals.ToArray();
        }
    }
}

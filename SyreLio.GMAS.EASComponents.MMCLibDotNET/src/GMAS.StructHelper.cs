/*
 * Builds a single trace string describing an object through reflection: its type name, then a
 * "Fields: " section and a "Properties: " section of name=value; entries. Array fields also list
 * their elements in parentheses, and array properties list each element's public properties. The
 * separator follows the header and every entry, so with the default empty separator everything
 * runs together. For example, a type P with only field X=3 and separator "\n" gives "P:\nFields:
 * \nX=3;\n".
 */
using System;
using System.Reflection;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Helper for user-defined structs
    /// </summary>
    public static class StructHelper
    {
        #region Public Methods
        /// <summary>
        /// Get structure info string for trace purpose
        /// </summary>
        /// <param name="obj">Structure instance</param>
        /// <param name="separator">Strings separator</param>
        /// <returns>All struct field names with values in subsequent lines</returns>
        public static string GetStructInfo(Object obj, string separator = "")
        {
            // A null object yields an empty string, without even a type name.
            if (obj == null)
            {
                return string.Empty;
            }

            Type objType = obj.GetType();
            string buff = objType.Name + ":";
            // A null or empty separator adds nothing here; the same test guards every separator
            // append below.
            if (!String.IsNullOrEmpty(separator))
            {
                buff += separator;
            }

            buff = GetFieldsInfo(obj, buff, separator);
            // Fields come first, then properties, each appending to the same growing string.
            return GetPropertiesInfo(obj, buff, separator);
        }
        #endregion

        #region Private methods
        private static string GetFieldsInfo(object obj, string buff, string separator)
        {
            // Fields
            var fields = obj.GetType().GetFields();
            // The "Fields: " header is written only when the type has public fields.
            if (fields.Length > 0)
            {
                buff += "Fields: ";
                if (!String.IsNullOrEmpty(separator))
                {
                    buff += separator;
                }
            }

            foreach (FieldInfo field in fields)
            {
                // Arrays appear first through their ToString, e.g. "A=System.Int32[];", and then
                // by element, e.g. "(1;2)".
                buff += string.Format("{0}={1};", field.Name, field.GetValue(obj));
                if (field.FieldType.IsArray)
                {
                    // Arrays: specific processing is made for simple array containing single type items
                    var arr = field.GetValue(obj) as System.Collections.IList;
                    if (arr == null)
                    {
                        continue;
                    }
                    buff += "(";
                    for (int i = 0; i < arr.Count; i++)
                    {
                        buff = i > 0
                                 ? string.Format("{0};{1}", buff, arr[i])
                                 : string.Format("{0}{1}", buff, arr[i]);
                    }
                    buff += ")";
                }

                if (!String.IsNullOrEmpty(separator))
                {
                    buff += separator;
                }
            }
            return buff;
        }

        private static string GetPropertiesInfo(object obj, string buff, string separator)
        {
            // properties
            var properties = obj.GetType().GetProperties();
            if (properties.Length > 0)
            {
                buff += "Properties: ";
                if (!String.IsNullOrEmpty(separator))
                {
                    buff += separator;
                }
            }

            foreach (PropertyInfo prop in properties)
            {
                // Each property is read once for its name=value pair; array-typed properties are
                // read again through their getter to list their elements.
                buff += string.Format("{0}={1};", prop.Name, prop.GetValue(obj, null));
                var getter = prop.GetGetMethod();
                if (getter != null && getter.ReturnType.IsArray)
                {
                    var arr = getter.Invoke(obj, null) as Array;
                    if (arr != null)
                    {
                        foreach (var element in arr)
                        {
                            // Each element contributes its own public properties as name=value;
                            // pairs, with no marker between elements.
                            var aprops = element.GetType().GetProperties();
                            foreach (var ap in aprops)
                            {
                                buff += String.Format("{0}={1};", ap.Name, ap.GetGetMethod().Invoke(element, null));
                            }
                        }
                    }
                }
                if (!String.IsNullOrEmpty(separator))
                {
                    buff += separator;
                }
            }
            return buff;
        }
        #endregion
    }
}

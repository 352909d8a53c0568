using System.Collections.Generic;
using System.Linq;

namespace TalviRen.Config
{
    /// <summary>
    /// Holds a list-valued setting, stored as one comma-separated string of primitive values.
    /// </summary>
    public class ListSetting<T> : Setting<List<T>>
    {
        public ListSetting(string keyword, List<T> defaultValue) : base(keyword, defaultValue) { }

        public override void SetValueFromString(string configStr)
        {            
            Value = StringToList(configStr);
        }
        public override string GetValueAsString(SettingValueType valueType)
        {
            return ListToString(GetValue(valueType));
        }

        private static List<T> StringToList(string commaSeparatedString)
        {
            List<T> result = new List<T>();
            // Items are split on every comma with no escaping, so an item whose own text contains
            // a comma becomes two items. An empty string yields an empty list.
            if (commaSeparatedString.Length == 0)
                return result;
            string[] array = commaSeparatedString.Split(',');
            foreach (string item in array)
            {
                T convertedValue = SettingNode.ConvertStringToPrimitive<T>(item);
                result.Add(convertedValue);
            }
            return result;
        }
        private static string ListToString(List<T> list)
        {
            // Written back with the same comma joining, so a round trip keeps the item order.
            return string.Join(",", list.Select(x => SettingNode.ConvertPrimitiveToString(x)).ToArray());
        }
    }
}

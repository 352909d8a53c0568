/*
 * Typed configuration entries that register with a NewConfig when constructed and convert their
 * values to and from text for the configuration file. CfgEntry gives the parent a type-free view
 * for loading defaults and round-tripping strings, while Cfg<T> holds the typed value, its default
 * and whether it has been assigned. ValueChanged fires only when an assignment changes the stored
 * value.
 */
using System;

namespace TalviRen.Config
{
    public abstract class CfgEntry
    {
        public CfgEntry(NewConfig parent, string configName)
        {
            ConfigName = configName;
            // Registration runs in the base constructor, before the Cfg<T> constructor body has
            // stored DefaultValue or the value.
            parent.AddEntry(this);
        }

        public string ConfigName { get; private set; }
        public event Action ValueChanged;

        protected void OnValueChanged()
        {
            if (ValueChanged != null)
                ValueChanged();
        }

        public abstract void LoadDefaultValue();
        public abstract string ValueToString();
        public abstract void ValueFromString(string valueStr);
    }

    public class Cfg<T> : CfgEntry
    {
        public Cfg(NewConfig parent, string configName, T defaultValue) : base(parent, configName)
        {
            DefaultValue = defaultValue;
            // Assigning the field directly, not through Value, raises no ValueChanged and leaves
            // ValueExplicitlySet false.
            _value = defaultValue;
            ValueExplicitlySet = false; // Indicates whether the value has been set to something other than the default value.  For instance we would look like this if we hadn't read from the configuration file yet!
        }

        public T DefaultValue { get; private set; }
        public bool ValueExplicitlySet { get; private set; }

        public override void LoadDefaultValue()
        {
            // The setter raises ValueChanged if the current value differs from the default, but it
            // also sets ValueExplicitlySet to true, so the flag must be cleared after this line.
            Value = DefaultValue;
            ValueExplicitlySet = false;
        }

        public override string ValueToString()
        {
            if (typeof(T) == typeof(double))
            {
                return StringUtil.FormatDoubleStrict((double)(object)Value);
            }
            else if (typeof(T) == typeof(bool))
            {
                var b = (bool)(object)Value;
                // Lowercase text matches the exact "true" check in ValueFromString, so bools
                // round-trip.
                return b ? "true" : "false";
            }
            else
            {
                return Value.ToString();
            }
        }

        public override void ValueFromString(string str)
        {
            if (typeof(T) == typeof(string))
            {
                Value = (T)(object)str;
            }
            else if (typeof(T) == typeof(double))
            {
                Value = (T)(object)StringUtil.ParseDoubleStrict(str);
            }
            else if (typeof(T) == typeof(bool))
            {
                bool b = false;
                // Only the lowercase word counts: " true " gives true, while "True" or "1" gives
                // false.
                if (str.Trim() == "true")
                    b = true;
                Value = (T)(object)b;
            }
            else if (typeof(T) == typeof(int))
            {
                Value = (T)(object)Int32.Parse(str);
            }
        }

        private T _value = default(T);
        public T Value
        {
            get { return _value; }
            set
            {
                // object.Equals handles null on either side, so a string entry can be set to null.
                if (!object.Equals(value, _value))
                {
                    _value = value;
                    OnValueChanged();
                }
                // Set even when the value is unchanged, so assigning the default still marks the
                // entry as explicitly set.
                ValueExplicitlySet = true;
            }
        }
    }
}

/*
 * Maps public fields and properties marked with AutoParamAttribute onto named configuration
 * entries, either reading entries into the object or writing its values back. A reflection walk
 * over the runtime type hands each marked member, with its attribute, to a callback. One callback
 * assigns either the attribute's default or the value looked up by key through the base class's
 * typed getters. The other reads the member's current value and stores it under its key with a
 * typed setter. Only bool, int, double and string are handled; other types throw.
 */
using System;
using System.Reflection;

namespace TalviRen.Config {
    public class AutoParamConfig : Configuration {

        /// <summary>
        /// Use [AutoParam] attributes to declare options
        /// </summary>
        public AutoParamConfig(string defaultFilename)
            : base(defaultFilename) {
        }

        /// <summary>
        /// Handy little internal method for finding properties or fields with AutoParamAttribute attributes
        /// </summary>
        protected void ForEachAutoParam(Action<MemberInfo, AutoParamAttribute> action) {
            // GetType() returns the runtime subclass, so members declared on derived configs are
            // found; GetMembers() without binding flags returns only public members, so non-public
            // marked fields are never visited.
            foreach (var memberInfo in GetType().GetMembers()) {
                if (memberInfo.MemberType != MemberTypes.Property 
                && memberInfo.MemberType != MemberTypes.Field) {
                    continue;
                }
                object[] attribs = memberInfo.GetCustomAttributes(typeof(AutoParamAttribute), true);
                if (attribs.Length == 0) {
                    continue;
                }
                // AllowMultiple is not set on the attribute, so at most one attribute can appear
                // and taking the first is enough.
                var autoParamAttribute = (AutoParamAttribute)attribs[0];
                action(memberInfo, autoParamAttribute);
            }
        }

        /// <summary>
        /// Use this to get only the default values for the options
        /// </summary>
        protected void GetAutoParamDefaults() {
            GetAutoParams(true);
        }

        /// <summary>
        /// Use this to retrieve options from the last file loaded
        /// </summary>
        protected void GetAutoParams() {
            GetAutoParams(false);
        }

        /// <summary>
        /// With defaultsOnly true the attribute's DefaultValue is assigned directly; otherwise it
        /// becomes the fallback passed to the base getter for that key.
        /// </summary>
        protected void GetAutoParams(bool defaultsOnly) {
            ForEachAutoParam((member, autoParamAttribute) => {
                string key = autoParamAttribute.ConfigEntryName;
                Action<object> setValueAction;
                Type memberType;
                if (member is FieldInfo) {
                    var fieldInfo = (FieldInfo)member;
                    memberType = fieldInfo.FieldType;
                    setValueAction = value => fieldInfo.SetValue(this, value);
                } else if (member is PropertyInfo) {
                    var propertyInfo = (PropertyInfo)member;
                    memberType = propertyInfo.PropertyType;
                    setValueAction = value => propertyInfo.SetValue(this, value, null);
                } else {
                    throw new Exception(string.Format("Unsupported member type: {0}", member.GetType()));
                }
                object defaultValue = autoParamAttribute.DefaultValue;
                if (memberType == typeof(bool)) {
                    // This is an unboxing cast, so the boxed default must be exactly the member's
                    // type; a default of 1 on a bool member throws InvalidCastException here.
                    var bDefaultValue = (bool)defaultValue;
                    if (defaultsOnly) {
                        setValueAction(bDefaultValue);
                    } else {
                        setValueAction(Get(key, bDefaultValue));
                    }
                } else if (memberType == typeof(int)) {
                    var iDefaultValue = (int)defaultValue;
                    if (defaultsOnly) {
                        setValueAction(iDefaultValue);
                    } else {
                        setValueAction(GetInt(key, iDefaultValue));
                    }
                } else if (memberType == typeof(double)) {
                    // A default written as the literal 3 is a boxed int, and unboxing it straight
                    // to double would throw, so it is converted first (3 becomes 3.0); other
                    // numeric types such as float are not converted.
                    if (defaultValue is int) {
                        defaultValue = (double)(int)defaultValue;
                    }
                    var dDefaultValue = (double)defaultValue;
                    if (defaultsOnly) {
                        setValueAction(dDefaultValue);
                    } else {
                        setValueAction(GetDouble(key, dDefaultValue));
                    }
                } else if (memberType == typeof(string)) {
                    var sDefaultValue = (string)defaultValue;
                    if (defaultsOnly) {
                        setValueAction(sDefaultValue);
                    } else {
                        setValueAction(Get(key, sDefaultValue));
                    }
                } else {
                    // Reached for any member type outside the four above, for example a long or an
                    // enum field.
                    throw new Exception(string.Format("Unsupported field type: {0}", memberType));
                }
            });
        }

        /// <summary>
        /// Dispatch here goes on the runtime type of the current value, not the declared member
        /// type, so the order of checks only matters for distinguishing boxed values.
        /// </summary>
        protected void SetAutoParams() {
            ForEachAutoParam((member, autoParamAttribute) => {
                string key = autoParamAttribute.ConfigEntryName;
                object value;
                if (member is FieldInfo) {
                    value = ((FieldInfo)member).GetValue(this);
                } else if (member is PropertyInfo) {
                    value = ((PropertyInfo)member).GetValue(this, null);
                } else {
                    throw new Exception(string.Format("Unsupported member type: {0}", member.GetType()));
                }
                if (value is double) {
                    Set(key, (double)value);
                } else if (value is int) {
                    Set(key, (int)value);
                } else if (value is string || value == null) {
                    Set(key, (string)value);
                } else if (value is bool) {
                    Set(key, (bool)value);
                } else {
                    throw new Exception(string.Format("Unknown AutoParam type: {0}",value.GetType()));
                }
            });
        }

        /// <summary>
        /// Holds the entry key and default for one member; DefaultValue is an object so any
        /// attribute constant fits, but GetAutoParams requires its boxed type to match the member's
        /// type, except that an int is accepted for a double.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
        public class AutoParamAttribute : Attribute {
            public AutoParamAttribute(string configEntryName, object defaultValue) {
                ConfigEntryName = configEntryName;
                DefaultValue = defaultValue;
            }

            public string ConfigEntryName { get; set; }
            public object DefaultValue { get; set; }
        }
    }
}

/*
 * Reads and writes a public property chosen by name at run time, using reflection on the object's
 * runtime type. Both methods reject a null object or an unknown property name with an exception
 * before any access, so a misspelled name never yields a silent null.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Reflection;
using AltaNix;

namespace FENREFEN.GUI.Settings {
    class BindingUtil {

        public static object GetPropertyValue(object obj, string propertyName) {
            if (obj == null) {
                throw new ArgumentNullException("obj");
            }

            Type objType = obj.GetType();
            // GetProperty matches the name case-sensitively, and the error message names the
            // runtime type that was searched.
            PropertyInfo p = objType.GetProperty(propertyName);
            if (p == null) {
                throw new ArgumentException("Property '" + propertyName + "' not found on object of type '" + objType.FullName + "'.");
            }

            return p.GetValue(obj, null);
        }

        public static void SetPropertyValue(object obj, string propertyName, object value) {
            if (obj == null) {
                throw new ArgumentNullException("obj");
            }

            Type objType = obj.GetType();
            PropertyInfo p = objType.GetProperty(propertyName);
            if (p == null) {
                throw new ArgumentException("Property '" + propertyName + "' not found on object of type '" + objType.FullName + "'.");
            }

            p.SetValue(obj, value, null);
        }
    }
}

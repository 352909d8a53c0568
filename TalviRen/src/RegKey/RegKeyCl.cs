/*
 * Wraps one subkey under HKEY_CURRENT_USER, opened or created by the constructor, for reading and
 * writing named values; the finalizer closes it.
 */
using Microsoft.Win32;

namespace RegKey
{
    class RegKeyCl
    {
        private RegistryKey mKey;

        private string KeyName
        {
            get { return mKey.ToString(); }
        }

        public RegKeyCl(string Key)
        {
            mKey = Registry.CurrentUser.CreateSubKey(Key);
        }

        ~RegKeyCl()
        {
            mKey.Close();
        }

        public object Get(string Entry)
        {
            //Read the value and return it
            object oRet = mKey.GetValue(Entry);
            // A missing value comes back as an empty string, never null.
            if (oRet == null) oRet = "";
            return oRet;
        }

        public void Set(string Entry, object Value)
        {
            //Write a value
            mKey.SetValue(Entry, Value);
        }
    }
}

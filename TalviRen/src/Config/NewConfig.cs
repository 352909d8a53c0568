/*
 * A configuration whose settings are Cfg<T> entries kept in a list in creation order. Loading
 * defaults, reading from the base class's _configFileDict and writing back to it each loop over
 * every registered entry.
 */
using System;
using System.Collections.Generic;
using NLog;

namespace TalviRen.Config
{
    public class NewConfig : ConfigurationBase
    {
        public NewConfig(string defaultFileName) : base(defaultFileName) { }

        protected List<CfgEntry> AllEntries = new List<CfgEntry>();

        public void AddEntry(CfgEntry entry)
        {
            AllEntries.Add(entry);
        }

        /// <summary>
        /// Taking the field by ref lets a derived constructor assign its readonly entry fields
        /// through this helper.
        /// </summary>
        public void Cfg<T>(ref Cfg<T> entry, string name, T defaultValue)
        {
            entry = new Cfg<T>(this, name, defaultValue);
        }

        public Cfg<double> CfgDouble(string name, double defaultValue)
        {
            return new Cfg<double>(this, name, defaultValue);
        }

        public Cfg<bool> CfgBool(string name, bool defaultValue)
        {
            return new Cfg<bool>(this, name, defaultValue);
        }

        public Cfg<int> CfgInt(string name, int defaultValue)
        {
            return new Cfg<int>(this, name, defaultValue);
        }

        public Cfg<string> CfgString(string name, string defaultValue)
        {
            return new Cfg<string>(this, name, defaultValue);
        }

        public override void LoadDefaultValues()
        {
            foreach (var entry in AllEntries)
                entry.LoadDefaultValue();
        }

        protected override void GetValues()
        {
            foreach (var entry in AllEntries)
            {
                // Keys absent from the dictionary leave the entry at its current value.
                if (_configFileDict.ContainsKey(entry.ConfigName))
                {
                    var sval = _configFileDict[entry.ConfigName];
                    // If ValueFromString throws, the exception is discarded and the loop goes on
                    // with the next entry.
                    try
                    {
                        entry.ValueFromString(sval);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        protected override void SetValues()
        {
            foreach (var entry in AllEntries)
            {
                // Every entry is written, replacing any existing text for that key, including
                // entries still at their default.
                _configFileDict[entry.ConfigName] = entry.ValueToString();
            }
        }
    }
}

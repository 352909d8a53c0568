using NLog;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using TalviRen.Datastruct;

namespace TalviRen.Config
{
    /// <summary>
    /// Dictionary that can be read from a config file, manipulated and written back.
    /// 
    /// Reads/writes lines of the form
    /// 
    ///     <key>=<value>
    ///     
    /// where
    /// 
    ///     <key> is 
    ///             at least one character that is letter|digit|underscore|dot
    ///             (you can change this by changing ValidKeyPattern, it is a .NET regex)
    ///     
    ///     <value> is
    ///             any string of characters that does not contain control characters (e.g newline)
    ///             (you can change this by ValidValuePattern, it is a .NET regex)
    /// 
    /// Lines not of this form are ignored.
    /// </summary>
    public class ConfigFileDict
    {
        #region Instance Variables
        // Key/values in the config file
        private OrderedDictionary<string, string> _backingDictionary;
        #endregion

        #region Constants

        const string ValidKeyPattern = @"^[A-Za-z0-9._]+$";
        const string ValidValuePattern = @"^[ -~]*$"; // doesn't match control characters
        const string CommentLinePattern = @"^\s*#";  // lines beginning with # (possibly preceeded by whitespace) are comments

        #endregion

        #region Constructors, Initializers

        public ConfigFileDict()
        {
            _backingDictionary = new OrderedDictionary<string, string>();
        }


        #endregion

        #region Public Properties

        /// <summary>
        /// This affects only the order of output from ToString and Save, not the stored order.
        /// </summary>
        public bool SortKeysByName { get; set; } = false;

        #endregion

        #region Public methods

        /// <summary>
        /// Return a list of the keys, in insertion order
        /// </summary>
        public List<String> Keys
        {
            get {
                // Returns a copy, so changing the list does not change the settings.
                return new List<string>(_backingDictionary.Keys);
            }
        }

        /// <summary>
        /// Get/Set string values in the config file.
        /// 
        /// key arguments are case sensitive.
        /// </summary>
        public string this[string key]
        {
            get {
                return _backingDictionary[key];
            }
            set
            {
                // Both checks run before anything is stored, so an invalid key or value leaves the
                // dictionary unchanged.
                if (!ConfigFileDict.IsValidKeyName(key))
                {
                    throw new ArgumentException("Invalid key string '{0}'".Fmt(key));
                }
                if (!ConfigFileDict.IsValidValue(value))
                {
                    throw new ArgumentException("Invalid value string '{0}'".Fmt(value));
                }

                _backingDictionary[key] = value;
            }
        }

        /// <summary>
        /// Check whether a key is present.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey(string key)
        {
            return _backingDictionary.ContainsKey(key);
        }

        /// <summary>
        /// Delete a key/value pair, if present
        /// </summary>
        /// <param name="key"></param>
        public void Remove(string key)
        {
            _backingDictionary.Remove(key);
        }

        /// <summary>
        /// Read key/values from a config file.
        /// 
        /// This discards any setting on entry to this method.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>
        /// a (possibly empty) array of messages on parse problems,
        /// which the client should log at a Warning.Log level
        /// </returns>
        public string[] Load(string filePath)
        {
            using (StreamReader fileStream = File.OpenText(filePath))
            {
                return LoadFromReader(fileStream);
            }
        }

        /// <summary>
        /// Like Load but reads from non-disk source.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public string[] LoadFromReader(TextReader reader)
        {
            // Settings are cleared before reading. If the reader throws partway, only the lines
            // read so far remain.
            _backingDictionary.Clear();
            var parseWarnings = new List<string>();

            string line;
            while((line = reader.ReadLine()) != null)
            {
                string warning = ParseLine(line);
                if(! String.IsNullOrEmpty(warning))
                {
                    parseWarnings.Add(warning);
                }
            }

            return parseWarnings.ToArray();
        }

        public string[] LoadFromString(string contents)
        {
            using(StringReader fileStream = new StringReader(contents))
            {
                return LoadFromReader(fileStream);
            }
        }

        /// <summary>
        /// Write key/values to a config file.
        /// 
        /// The prior contents of the file are discarded.
        /// </summary>
        /// <param name="filePath"></param>
        public void Save(string filePath)
        {
            File.WriteAllText(filePath, ToString());
        }

        /// <summary>
        /// Load key/values from the public readable/writable properties of the object.
        /// 
        /// Just calls ToString on each value.
        /// </summary>
        public void Serialize<T>(T obj)
        {
            // Properties are read from the runtime type rather than T, so a derived object's
            // properties are included.
            PropertyInfo[] properties = obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);

            foreach (var property in properties)
            {
                // Only properties that can be both read and written are copied.
                if (!property.CanRead || !property.CanWrite)
                {
                    continue;
                }

                // The property name becomes the key, so it must match the key pattern or the
                // indexer throws.
                string name = property.Name;
                object objValue = property.GetValue(obj, null);

                // Doubles get their own formatter. Every other non-null value uses its own ToString,
                // and null is stored as an empty string.
                if(objValue is double)
                {
                    this[name] = StringUtil.FormatDoubleStrict((double)objValue);
                }
                else
                { 
                    this[name] = objValue == null ? "" : objValue.ToString();
                }
            }
        }


        /// <summary>
        /// Write key/values in a format suitable for saving to disk.
        /// 
        /// This is the same format Load expects.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Copying the keys lets them be sorted for output without reordering the dictionary
            // itself. Array.Sort on strings uses the current culture's ordering.
            var keys = new string[_backingDictionary.Keys.Count];
            _backingDictionary.Keys.CopyTo(keys, 0);
            if (SortKeysByName)
            {
                Array.Sort(keys);
            }

            // Keys are padded to the longest key so the '=' signs line up. For keys "a" and "port"
            // the padding is 4, giving "a    = 1" and "port = 80". With no keys the result is an
            // empty string.
            int namePadding = 0;
            foreach (var key in keys)
            {
                namePadding = Math.Max(namePadding, key.Length);
            }
            foreach (var key in keys)
            {
                sb.AppendLine(FormatString(key, this[key], namePadding));
            }

            return sb.ToString();
        }

        #endregion

        #region Constants and validity functions
        public static bool IsValidKeyName(string key)
        {
            return Regex.IsMatch(key, ValidKeyPattern);
        }

        public static bool IsValidValue(string value)
        {
            return Regex.IsMatch(value, ValidValuePattern);
        }

        public static bool IsCommentLine(string line)
        {
            return Regex.IsMatch(line, CommentLinePattern);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Returns a warning string if there was a problem with the configuration setting.
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        private string ParseLine(string line)
        {
            // tolerate empty lines
            if(line.Trim().Length == 0)
            {
                // An empty string means "no warning", and LoadFromReader skips it.
                return "";
            }

            // comment line
            if(IsCommentLine(line))
            {
                return "";
            }

            // parse key/value
            var splits = line.Split(new char[] { '=' }, 2);
            if(splits.Length != 2)
            {
                return  "Ignoring config file line with no '=' character: '{0}'".Fmt(line);
            }

            // Only the first '=' splits the line, so "url=a=b" gives key "url" and value "a=b". A
            // '#' after the key is kept as part of the value, because only whole lines can be
            // comments.
            var key = splits[0].Trim();
            // whitespace around the key and before the value isn't significant
            var value = splits[1].TrimStart();
            if(!ConfigFileDict.IsValidKeyName(key))
            {
                return "Ignoring config file with invalid key: '{0}'".Fmt(line);
            }
            // Values are limited to printable ASCII from space to tilde, so tabs and non-ASCII
            // letters are rejected. An empty value is accepted.
            if(!ConfigFileDict.IsValidValue(value))
            {
                return  "Ignoring config file with invalid value: '{0}'".Fmt(line);
            }

            // A later line with the same key replaces the earlier value. Going through the indexer
            // checks the key and value a second time.
            this[key] = value;
            return "";
        }

        private string FormatString(string key, string value, int namePadding)
        {
            string keyFormatString = "{0,-" + namePadding.ToString() + "} = {1}";
            return keyFormatString.Fmt(key, value);
        }
        #endregion Private methods
    }
}

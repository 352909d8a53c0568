using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Security.Policy;
using System.Text;
using System.Text.RegularExpressions;
using TalviRen.Maths;

namespace TalviRen.Config
{
    /// <summary>Abstract root of Setting and SettingsGroup</summary>
    public abstract class SettingNode
    {
        /// <summary>Loads a default value from this instance's configured default value,
        /// except in the case of a SettingsGroup.</summary>
        public abstract void LoadDefaultValue();
        /// <summary>Returns the value of this instance as a string, except for a SettingsGroup</summary>
        public abstract string GetValueAsString();


        /// <summary>Parses the input string and overwrites this instance's value with the value from the string,
        /// except for a SettingsGroup.
        /// If an error is encountered, throws an exception.</summary>
        public abstract void SetValueFromString(string valueStr);

        /// <summary>
        /// Setting&lt;T&gt; overrides this so it can also hide values that equal their default.
        /// </summary>
        public virtual bool IncludeInConfigFile { get; set; } = true;

        /// <summary>Runs validation on this node and returns any issues found</summary>
        public abstract ValidationIssues Validate();

        /// <summary>Copies the source's value into this setting node.  Source must be the same type.</summary>
        public abstract void CopyValuesFrom(SettingNode source);

        /// <summary>Copies the source's default value into this setting node and loads that value.
        /// Source must be the same type.</summary>
        public abstract void CopyDefaultsFrom(SettingNode source);



        public SettingNode()
        {
            Keyword = null;
        }
        public SettingNode(string keyword)
        {
            Keyword = keyword;
        }

        /// <summary>The keyword for a group must be null</summary>
        public string Keyword { get; private set; }
        public event Action ValueChanged;
        /// <summary>
        /// Groups subscribe to this in Add, so a change in any child also raises the event on every
        /// enclosing group.
        /// </summary>
        protected void OnValueChanged()
        {
            ValueChanged?.Invoke();
        }

        /// <summary>Calls the action on each later change of this node (or, for a group, of any
        /// setting under it) until the returned tracker is unregistered.</summary>
        public SettingChangedTracker TrackChanges(Action onChange)
        {
            ValueChanged += onChange;
            return new SettingChangedTracker(() => ValueChanged -= onChange);
        }

        /// <summary>Like TrackChanges, but calls the action once right away.</summary>
        public SettingChangedTracker SetAndTrackChanges(Action onChange)
        {
            onChange();
            return TrackChanges(onChange);
        }

        /// <summary>Reads a string, double, bool ("true") or int from its config-file text.</summary>
        public static T ConvertStringToPrimitive<T>(string str)
        {
            var setting = new Setting<T>(null, default(T));
            setting.SetValueFromString(str);
            return setting.Value;
        }

        /// <summary>The config-file text of a string, double, bool or int.</summary>
        public static string ConvertPrimitiveToString<T>(T value)
        {
            return new Setting<T>(null, value).GetValueAsString();
        }
    }


    /// <summary>
    /// A single keyword/value pair. SetValueFromString handles string, double, bool and int; for
    /// any other T it leaves the value unchanged.
    /// </summary>
    /// <summary>Which of a setting's values is meant: the current one or its default.</summary>
    public enum SettingValueType
    {
        Current,
        Default
    }

    /// <summary>The value side of a setting, as a binder or a caller that only reads and writes it sees it.</summary>
    public interface ISettingsValue<T>
    {
        T Value { get; set; }
    }

    public class Setting<T> : SettingNode, ISettingsValue<T>
    {
        private T _value;
        private T _defaultValue;

        public bool HideIfValueEqualsDefault { get; set; } = false;
        public ValidatorChain<T> Validators;

        public Setting(string keyword, T defaultValue) : base(keyword)
        {
            DefaultValue = defaultValue;
            _value = defaultValue;
            ValueHasBeenSet = false;
            Validators = new ValidatorChain<T>(this);
        }

        public T Value
        {
            get { return _value; }
            set
            {
                // The event fires only on a real change, but the set flag is recorded even when
                // the same value is assigned again.
                if (!value.Equals(_value))
                {
                    _value = value;
                    OnValueChanged();
                }
                ValueHasBeenSet = true;
            }
        }

        /// <summary>If Value has not been set yet, then setting the default also sets the value
        /// to the new default.  The ValueHasBeenSet flag remains unaffected.</summary>
        public T DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                // No ValueChanged event is raised here, even when _value follows the new default.
                _defaultValue = value;
                if (!ValueHasBeenSet)
                {
                    _value = value;
                }
            }
        }

        /// <summary>True if Value has been set by any means</summary>
        public bool ValueHasBeenSet { get; private set; }

        public bool ValueEqualsDefault => Value.Equals(DefaultValue);

        public override bool IncludeInConfigFile
        {
            get
            {
                // With HideIfValueEqualsDefault set, a value equal to its default is left out of
                // the file. It then reloads as missing and keeps the default.
                return base.IncludeInConfigFile && (!HideIfValueEqualsDefault || !ValueEqualsDefault);
            }
            set => base.IncludeInConfigFile = value;
        }

        /// <summary>Sets the value</summary>
        public void Set(T value)
        {
            Value = value;
        }

        public override void LoadDefaultValue()
        {
            Value = DefaultValue;
            // This must come after the assignment, because the Value setter has just set the flag
            // to true.
            ValueHasBeenSet = false;
        }
        public T GetValue(SettingValueType valueType)
        {
            return valueType == SettingValueType.Default ? DefaultValue : Value;
        }

        public override string GetValueAsString()
        {
            return GetValueAsString(SettingValueType.Current);
        }

        public virtual string GetValueAsString(SettingValueType valueType)
        {
            T value = GetValue(valueType);
            // Doubles use the strict formatter so that ParseDoubleStrict can read the text back.
            if (typeof(T) == typeof(double))
            {
                return StringUtil.FormatDoubleStrict((double)(object)value);
            }
            else if (typeof(T) == typeof(bool))
            {
                bool isTrue = (bool)(object)value;
                if (isTrue)
                {
                    // Lowercase text matches the exact "true" comparison in SetValueFromString.
                    return "true";
                }
                else
                {
                    return "false";
                }
            }
            else
            {
                return value.ToString();
            }
        }
        public override void SetValueFromString(string str)
        {
            if (typeof(T) == typeof(string))
            {
                Value = (T)(object)str;
            }
            else if (typeof(T) == typeof(double))
            {
                Value = (T)(object)(StringUtil.ParseDoubleStrict(str));
            }
            else if (typeof(T) == typeof(bool))
            {
                bool b = false;
                // Only "true" (ignoring surrounding whitespace, but not case) is true. Any other
                // text, including "True", quietly becomes false rather than throwing.
                if (str.Trim() == "true")
                {
                    b = true;
                }
                Value = (T)(object)b;
            }
            else if (typeof(T) == typeof(int))
            {
                // int.Parse throws on bad text. ReadFromDict catches that and falls back to the
                // default.
                Value = (T)(object)(int.Parse(str));
            }
        }

        public override ValidationIssues Validate()
        {
            return Validators.Validate(Value);
        }
        public override void CopyValuesFrom(SettingNode source)
        {
            // The cast throws InvalidCastException if the source is a different setting type.
            Setting<T> sourceAsT = (Setting<T>)source;
            this.Value = sourceAsT.Value;
        }

        public override void CopyDefaultsFrom(SettingNode source)
        {
            Setting<T> sourceAsT = (Setting<T>)source;
            this.DefaultValue = sourceAsT.DefaultValue;
        }

        /// <summary>
        /// This implicit conversion operator means that you can access the 
        /// value of a Setting<T> directly, without having to access its Value field:
        /// Setting<int> numClients = ...
        /// int numRead = numClients.Value; 
        /// int numWrite = numClients; // This is only possible because of this operator.
        /// </summary>
        public static implicit operator T(Setting<T> rhs)
        {
            return rhs.Value;
        }
    }
    /// <summary>
    /// The file holds the mapped string, not the enum name. Both directions throw FormatException
    /// when the mapping lacks an entry.
    /// </summary>
    public class EnumSetting<T> : Setting<T> where T : Enum
    {
        public Dictionary<T, String> EnumToStringMapping;
        public EnumSetting(string keyword, T defaultValue, Dictionary<T, string> enumToStringMapping) : base(keyword, defaultValue)
        {
            EnumToStringMapping = enumToStringMapping;
        }
        public override void SetValueFromString(string str)
        {
            // When nothing matches, FirstOrDefault returns a default pair whose Value is null,
            // which the next check detects.
            KeyValuePair<T, String> kvp = EnumToStringMapping.FirstOrDefault(x => x.Value == str);
            if (kvp.Value == null)
            {
                throw new FormatException("No enum maps to string '" + str + "'");
            }
            Value = kvp.Key;
        }
        public override string GetValueAsString()
        {
            bool foundIt = EnumToStringMapping.TryGetValue(Value, out string result);
            if (foundIt)
            {
                return result;
            }
            throw new FormatException("No string maps to enum '" + Value + "'");
        }
    }
    /// <summary>
    /// Paths under the user's documents folder are stored with a &lt;HOME&gt; prefix, so the file
    /// still works when that folder moves.
    /// </summary>
    public class PathSetting : Setting<String>
    {
        public PathSetting(string keyword, string defaultValue) : base(keyword, defaultValue) { }
        public override void SetValueFromString(string configStr)
        {
            Value = ParameterizedPathToRealPath(configStr);
        }
        public override string GetValueAsString()
        {
            return MakeParameterizedPath(Value);
        }
        private static string MakeParameterizedPath(string path)
        {
            string realMyDocs = Paths.MyDocs;
            // Trailing separators are stripped and exactly one is added back. That way the pattern
            // matches only a whole folder prefix, whether or not MyDocs ends with a separator.
            string realMyDocsStripped = realMyDocs.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
            realMyDocs = realMyDocsStripped + System.IO.Path.DirectorySeparatorChar;
            string realPath = System.IO.Path.GetFullPath(path);
            string regexPattern = "^" + Regex.Escape(realMyDocs);
            // Matching ignores case, as Windows paths do. The ^ anchor limits the replacement to
            // the start of the path.
            string newPath = Regex.Replace(realPath, regexPattern, "<HOME>" + System.IO.Path.DirectorySeparatorChar, RegexOptions.IgnoreCase);
            return newPath;
        }
        private static string ParameterizedPathToRealPath(string paramPath)
        {
            string realMyDocs = TalviRen.Paths.MyDocs;
            string newPath = paramPath.Replace("<HOME>", realMyDocs + System.IO.Path.DirectorySeparatorChar);
            // GetFullPath also turns relative text into an absolute path, based on the process's
            // current directory.
            newPath = System.IO.Path.GetFullPath(newPath);
            return newPath;
        }
    }

    /// <summary>
    /// A node that holds child settings and nested groups. In the file, a nested group's keys are
    /// its keywords joined with dots.
    /// </summary>
    public class SettingsGroup : SettingNode
    {

        protected ConfigFileDict _configFileDict;
        public ValidatorChain<SettingsGroup> Validators;

        public SettingsGroup() : this(null) { }
        public List<SettingNode> ChildSettings = new List<SettingNode>();
        public SettingsGroup(string keyword) : base(keyword)
        {
            DefaultDirectory = TalviRen.Paths.ZenbeTroHomeDir;
            Validators = new ValidatorChain<SettingsGroup>(this);
        }

        public string DefaultDirectory { get; set; }

        /// <summary>If you call Load() or Save() without a filepath then
        /// the DefaultDirectory and DefaultFilename will be used. </summary>
        public string DefaultFilename { get; set; }

        /// <summary>Adds the specified instance to our list of child settings.</summary>
        public T Add<T>(T instance) where T : SettingNode
        {
            ChildSettings.Add(instance);
            // This forwards child changes up the tree. A node added to two groups would notify
            // both.
            instance.ValueChanged += OnValueChanged;
            return instance;
        }
        public Setting<T> Add<T>(string keyword, T defaultValue)
        {
            return Add(new Setting<T>(keyword, defaultValue));
        }
        /// <summary>
        /// The ref parameter lets a subclass store the new setting in its field and register it in
        /// one call.
        /// </summary>
        public void Add<T>(ref T targetVariable, T instance) where T : SettingNode
        {
            targetVariable = instance;
            Add(instance);
        }
        public void Add<T>(ref Setting<T> targetVariable, string keyword, T defaultValue)
        {
            Add(ref targetVariable, new Setting<T>(keyword, defaultValue));
        }
        public void Add<T>(ref EnumSetting<T> targetVariable, string keyword, T defaultValue, Dictionary<T, string> enumToStringMapping) where T : Enum
        {
            Add(ref targetVariable, new EnumSetting<T>(keyword, defaultValue, enumToStringMapping));
        }
        public void Add(ref PathSetting targetVariable, string keyword, string defaultValue)
        {
            Add(ref targetVariable, new PathSetting(keyword, defaultValue));
        }



        /// <summary>Loads a default value from this instance's configured default value.</summary>
        public override void LoadDefaultValue()
        {
            foreach (var setting in ChildSettings)
            {
                setting.LoadDefaultValue();
            }
        }

        /// <summary>Returns the value of this instance as a string, except for a SettingsGroup</summary>
        public override string GetValueAsString()
        {
            throw new InvalidOperationException("GetValueAsString should not be called on a SettingsGroup");
        }


        /// <summary>Parses the input string and overwrites this instance's value with the value
        /// from the string, except for a SettingsGroup.
        /// If an error is encountered, throws an exception.</summary>
        public override void SetValueFromString(string valueStr)
        {
            throw new NotImplementedException("SetValueAsString should not be called on a SettingsGroup");
        }

        public override ValidationIssues Validate()
        {
            var bigResult = new ValidationIssues();
            // Child issues come first, then this group's own cross-setting checks.
            foreach (var childItem in this.ChildSettings)
            {
                var result = childItem.Validate();
                bigResult.AddRange(result);
            }
            var myResult = Validators.Validate(this);
            bigResult.AddRange(myResult);
            return bigResult;
        }

        public override void CopyValuesFrom(SettingNode source)
        {
            SettingsGroup sourceAsT = (SettingsGroup)source;
            foreach (var setting in ChildSettings)
            {

                // We could optimize this out and just use indexing, by adding an optional T index member onto Setting which can cache its index,
                // but its not worth the risk of not validating that the lists of settings are the same (both copy-pasted as pairs, by keyword).
                var sourceSetting = sourceAsT.ChildSettings.First((other) => other.Keyword == setting.Keyword);
                setting.CopyValuesFrom(sourceSetting);
            }
        }
        public override void CopyDefaultsFrom(SettingNode source)
        {
            SettingsGroup sourceAsT = (SettingsGroup)source;
            foreach (var setting in ChildSettings)
            {
                // First throws InvalidOperationException if the source has no child with this
                // keyword.
                var sourceSetting = sourceAsT.ChildSettings.First((other) => other.Keyword == setting.Keyword);
                setting.CopyDefaultsFrom(sourceSetting);
            }
        }
        public LoadSettingsResult Load()
        {
            if (DefaultFilename == null)
            {
                throw new InvalidOperationException("DefaultFilename has not been specified");
            }
            return Load(DefaultFilename);
        }
        public LoadSettingsResult Load(string filePath)
        {
            var result = new LoadSettingsResult();
            // A fresh dictionary on every load means keys from an earlier load are not carried
            // over.
            _configFileDict = new ConfigFileDict();
            if (!System.IO.Path.IsPathRooted(filePath))
            {
                filePath = System.IO.Path.Combine(DefaultDirectory, filePath);
            }
            // A missing file is not an error. The settings keep their current values, and every
            // setting is reported as missing.
            result.FileExists = System.IO.File.Exists(filePath);
            result.ReadFileError = null;
            if (result.FileExists)
            {
                // If the config file is there, then we need to read it in.
                // Otherwise, we can just use what is already loaded in the settings object
                // (which should already contain a loaded default value).
                try
                {
                    string[] warnings = _configFileDict.Load(filePath);
                    result.Warnings.AddRange(warnings);
                }
                catch (Exception e)
                {
                    // However, if we're unable to read the config file, then we want to include
                    // the exception so that it can be shown to the user. We will continue to load
                    // what we have. The ToString() represents what to show to the user.
                    result.ReadFileError = e;
                }
            }

            // This will catch every field and give a reason for every missing field,
            // including when we failed to even read the whole file.
            result.UnmappedValues.AddRange(_configFileDict.Keys);
            ReadFromDict(result);

            // We check validation only when loading or saving, because we expect Set to be called
            // in the middle of configuration (and change GUI states) and we don't want to cause
            // invalid intermediate states to be validation errors (and implement transaction).
            result.ValidationIssues.AddRange(Validate());

            return result;
        }

        public LoadSettingsResult LoadFromString(string text)
        {
            var result = new LoadSettingsResult();
            _configFileDict = new ConfigFileDict();
            // Unlike Load, a parse failure here is not caught and reaches the caller.
            string[] warnings = _configFileDict.LoadFromString(text);
            result.Warnings.AddRange(warnings);
            result.UnmappedValues.AddRange(_configFileDict.Keys);
            ReadFromDict(result);
            result.ValidationIssues.AddRange(Validate());
            return result;
        }
        public void Save()
        {
            if (DefaultFilename == null)
            {
                throw new InvalidOperationException("DefaultFilename has not been specified");
            }
            Save(DefaultFilename);
        }
        public void TrySave()
        {
            try
            {
                Save();
            }
            catch (Exception e)
            {
                // Failures are reported as a warning instead of being thrown, so callers can save
                // without their own handler.
                Notification.Warning("Error saving configuration file " + DefaultFilename, e.Message, exception: e);
            }
        }
        public void Save(string filePath)
        {
            // The dictionary from the last load is reused, so any entry that no setting overwrites
            // or removes stays in it and is saved with the rest.
            WriteToDict();
            // If it's a relative path, then make it relative to the default directory
            if (!System.IO.Path.IsPathRooted(filePath))
            {
                filePath = System.IO.Path.Combine(DefaultDirectory, filePath);
            }

            // Create the directory if it doesn't already exist
            string dir = System.IO.Path.GetDirectoryName(filePath);
            // CreateDirectory also creates any missing parent directories.
            if (!System.IO.Directory.Exists(dir))
            {
                System.IO.Directory.CreateDirectory(dir);
            }

            _configFileDict.Save(filePath);
        }

        public string ToConfigText()
        {
            WriteToDict();
            return _configFileDict.ToString();
        }


        public void ReadFromDict(LoadSettingsResult loadSettingsResult, string prefix = "")
        {
            ReadFromDict(_configFileDict, loadSettingsResult, prefix);
        }


        public void ReadFromDict(ConfigFileDict cfd, LoadSettingsResult loadSettingsResult, string prefix = "")
        {
            foreach (SettingNode item in this.ChildSettings)
            {
                // Group keywords become dotted prefixes, e.g. group "GUI" with child "X" gives the
                // key "GUI.X".
                string newPrefix = prefix + item.Keyword;
                SettingsGroup settingsGroup = item as SettingsGroup;
                if (settingsGroup != null)
                {
                    // Keep recursing until we get to a simple setting, deepening the prefix each time
                    settingsGroup.ReadFromDict(cfd, loadSettingsResult, newPrefix + ".");
                }
                else
                {
                    if (cfd.ContainsKey(newPrefix))
                    {
                        loadSettingsResult.UnmappedValues.Remove(newPrefix);
                        string value = cfd[newPrefix];
                        try
                        {
                            item.SetValueFromString(value);
                        }
                        catch (Exception e)
                        {
                            // We failed to read the value, so use the default value
                            item.LoadDefaultValue();
                            // And record an error message that will be shown to the user
                            string badValueMessage = newPrefix + ": " + e.Message;
                            loadSettingsResult.BadValues.Add(badValueMessage);
                        }

                    }
                    else
                    {
                        // The updated config file was missing a keyword for this item.
                        // Leave it in the instance at its loaded default value.
                        loadSettingsResult.MissingValues.Add(item);
                    }

                }
            }
        }
        public void WriteToDict(string prefix = "")
        {
            // This lets ToConfigText and Save work before any Load has run.
            if (_configFileDict == null)
            {
                _configFileDict = new ConfigFileDict();
            }

            WriteToDict(_configFileDict, prefix);
        }

        public void WriteToDict(ConfigFileDict configDict, string prefix = "")
        {
            foreach (SettingNode item in this.ChildSettings)
            {
                if (!item.IncludeInConfigFile)
                {
                    configDict.Remove(prefix + item.Keyword);
                    continue;
                }
                string newPrefix = prefix + item.Keyword;
                SettingsGroup settingsGroup = item as SettingsGroup;
                if (settingsGroup != null)
                {
                    // Keep recursing until we get to a simple setting, deepening the prefix each time
                    settingsGroup.WriteToDict(configDict, newPrefix + ".");
                }
                else
                {
                    configDict[newPrefix] = item.GetValueAsString();
                }
            }
        }
    }

    /// <summary>Holds the result of loading a configuration file</summary>
    public class LoadSettingsResult
    {
        /// <summary>Gets the warning (or error) string, with multiple lines indicating multiple
        /// warnings. Can be empty string if no warnings.</summary>
        public string GetWarningsAndError(bool reportMissingFile = true,
            bool reportMissingValues = true,
            bool reportUnknownKeywords = true)
        {
            StringBuilder sb = new StringBuilder();
            // FileExists defaults to true, so results that were not loaded from a file do not
            // report a missing file.
            if ((reportMissingFile) && (!FileExists))
            {
                sb.AppendLine("File does not exist");
            }
            if (ReadFileError != null)
            {
                sb.AppendLine("Error reading file: " + ReadFileError.Message);
            }
            if (Warnings.Count > 0)
            {
                foreach (string warning in Warnings)
                {
                    sb.AppendLine("Warning: " + warning);
                }
            }

            if (reportMissingValues)
            {
                foreach (var missing in MissingValues)
                {
                    sb.AppendLine("Missing value: " + missing.Keyword);
                }
            }
            // Bad values are always reported, whatever the flags are set to.
            foreach (var bad in BadValues)
            {
                sb.AppendLine("Unable to parse value for keyword: " + bad);
            }

            if (reportUnknownKeywords)
            {
                foreach (var unknown in UnmappedValues)
                {
                    sb.AppendLine("Unknown keyword: " + unknown);
                }
            }
            foreach (var problem in ValidationIssues)
            {
                sb.AppendLine($"Validation error: {problem}");
            }
            return sb.ToString();
        }

        /// <summary>Returns a string that lists the errors as well as warnings.</summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($"FileExists: {FileExists}");
            sb.AppendLine("ReadFileError: " + (ReadFileError?.Message ?? "None"));
            sb.AppendLine("Warnings: " + (Warnings.Count == 0 ? "None" : ""));
            foreach (var item in Warnings)
            {
                sb.AppendLine("  " + item);
            }
            sb.AppendLine("Missing values: " + (MissingValues.Count == 0 ? "None" : ""));
            foreach (var item in MissingValues)
            {
                sb.AppendLine("  " + item.Keyword);
            }
            sb.AppendLine("Bad values: " + (BadValues.Count == 0 ? "None" : ""));
            foreach (var item in BadValues)
            {
                sb.AppendLine("  " + item);
            }
            sb.AppendLine("Unmapped values: " + (UnmappedValues.Count == 0 ? "None" : ""));
            foreach (var item in UnmappedValues)
            {
                sb.AppendLine("  " + item);
            }
            sb.AppendLine("Validation errors: " + (ValidationIssues.Count == 0 ? "None" : ""));
            foreach (var item in ValidationIssues)
            {
                sb.AppendLine($"  {item}");
            }

            return sb.ToString();
        }
        /// <summary>If the settings file specified to Load() didn't exist, then this
        /// is false. Use the .ToString() method for more info.</summary>
        public bool FileExists { get; set; } = true;

        /// <summary>If we loaded a file but we couldn't read it for some reason, then we
        /// use what was already in the settings object (which should contain the default
        /// values). And this exception then tells us the reason why we weren't able to
        /// read the file.</summary>
        public Exception ReadFileError { get; set; } = null;

        /// <summary>General warnings are stored here</summary>
        public List<string> Warnings { get; private set; } = new List<string>();

        /// <summary>The settings that were missing from the file are listed here.</summary>
        public List<SettingNode> MissingValues { get; private set; } = new List<SettingNode>();

        /// <summary>The keyword to which each warning refers is listed here.</summary>
        public List<string> BadValues { get; private set; } = new List<string>();

        /// <summary>The keyword to which each warning refers is listed here.</summary>
        public List<string> UnmappedValues { get; private set; } = new List<string>();

        /// <summary>Issues found with individual settings that are out of spec</summary>
        public ValidationIssues ValidationIssues { get; private set; } = new ValidationIssues();
    }

    public class ValidationIssue
    {
        public readonly SettingNode Setting;
        public readonly string Message;

        public ValidationIssue(SettingNode setting, string message)
        {
            Setting = setting;
            Message = message;
        }

        public override string ToString()
        {
            // Setting may be a group, whose keyword can be null. In that case the text starts with
            // ": ".
            return Setting.Keyword + ": " + Message;
        }
    }

    /// <summary>Returned by Validate</summary>
    public class ValidationIssues : List<ValidationIssue>
    {
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in this)
            {
                sb.AppendLine(item.ToString());
            }
            return sb.ToString();
        }
    }

    /// <summary>Allows specifying multiple validation rules that apply to a specific setting</summary>
    public class ValidatorChain<T>
    {
        private SettingNode _settingNode;
        private List<System.Func<T, ValidationIssue>> _validators = new List<System.Func<T, ValidationIssue>>();

        public ValidatorChain(SettingNode settingNode)
        {
            _settingNode = settingNode;
        }

        /// <summary>
        /// Returns the chain itself, so calls can be chained. The checker returns true when the
        /// value is acceptable.
        /// </summary>
        public ValidatorChain<T> Check(System.Func<T, bool> checker, string errorMessage)
        {
            var func = new System.Func<T, ValidationIssue>(value =>
            {
                if (!checker(value))
                {
                    return new ValidationIssue(_settingNode, errorMessage);
                }
                return null;
            });
            _validators.Add(func);
            return this;
        }

        /// <summary>Adds a checker that works with a stricter type of T - required becauase C# generics are invariant.</summary>
        public ValidatorChain<T> Check<T_Arg>(System.Func<T_Arg, bool> checker, string errorMessage) where T_Arg : T
        {
            var func = new System.Func<T, ValidationIssue>(value =>
            {
                // The cast throws if the value at run time is not a T_Arg, so the checker is never
                // run with the wrong type.
                T_Arg valueAsArg = (T_Arg)(object)value;
                if (!checker(valueAsArg))
                {
                    return new ValidationIssue(_settingNode, errorMessage);
                }
                return null;
            });
            _validators.Add(func);
            return this;
        }

        public ValidationIssues Validate(T value)
        {
            var result = new ValidationIssues();
            foreach (var item in _validators)
            {
                var problem = item(value);
                if (problem != null)
                {
                    result.Add(problem);
                }
            }
            return result;
        }

        private ValidatorChain<T> CompareTo(T otherValue, System.Func<int, bool> comparisonCheck, string errorMessage)
        {
            // A non-comparable bound fails here, when the rule is set up, not later during
            // validation.
            IComparable comparableOtherValue = otherValue as IComparable;
            if (comparableOtherValue == null)
            {
                throw new InvalidOperationException("Cannot perform comparison validation on a non-comparable type");
            }
            this.Check(value =>
                comparisonCheck(((IComparable)(object)value).CompareTo(comparableOtherValue)),
                errorMessage);
            return this;
        }

        /// <summary>
        /// The message shows the bound by its ToString, e.g. "Must be greater than 0".
        /// </summary>
        public ValidatorChain<T> GreaterThan(T otherValue)
            => CompareTo(otherValue, c => c > 0, $"Must be greater than {otherValue}");
        public ValidatorChain<T> LessThan(T otherValue)
            => CompareTo(otherValue, c => c < 0, $"Must be less than {otherValue}");
        public ValidatorChain<T> AtLeast(T otherValue)
            => CompareTo(otherValue, c => c >= 0, $"Must be at least {otherValue}");
        public ValidatorChain<T> AtMost(T otherValue)
            => CompareTo(otherValue, c => c <= 0, $"Must be at most {otherValue}");
    }
}

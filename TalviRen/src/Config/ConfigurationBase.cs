using System;
using System.IO;
using NLog;

namespace TalviRen.Config
{
	/// <summary>
	/// The older settings base: a subclass maps its properties to keys of a key = value file
	/// (ConfigFileDict) in GetValues/SetValues, through the typed Get/Set below.
	/// </summary>
	public abstract class ConfigurationBase
	{
		private static readonly Logger _log = LogManager.GetCurrentClassLogger();

		protected ConfigFileDict _configFileDict = new ConfigFileDict();

		/// <summary>A relative file name is taken under DefaultDirectory (the ZenbeTro documents folder unless set).</summary>
		public ConfigurationBase(string defaultFileName)
		{
			DefaultFileName = defaultFileName;
			DefaultDirectory = Paths.ZenbeTroHomeDir;
		}

		public string DefaultDirectory { get; set; }
		public string DefaultFileName { get; set; }
		public string FilePath => Path.Combine(DefaultDirectory, DefaultFileName);
		public bool FileExists => File.Exists(FilePath);

		/// <summary>Why the last Load could not read the file, or null.</summary>
		public string LoadError { get; private set; }

		/// <summary>Raised after each Load and Save.</summary>
		public event Action ConfigChanged;

		public abstract void LoadDefaultValues();
		protected abstract void GetValues();
		protected abstract void SetValues();

		/// <summary>Resets to the defaults, reads the file if there is one, and maps its values.</summary>
		public void Load()
		{
			LoadError = null;
			LoadDefaultValues();
			_configFileDict = new ConfigFileDict();
			if (FileExists)
			{
				try
				{
					foreach (var warning in _configFileDict.Load(FilePath))
					{
						_log.Warn(FilePath + ": " + warning);
					}
				}
				catch (Exception e)
				{
					LoadError = e.Message;
				}
			}
			GetValues();
			ConfigChanged?.Invoke();
		}

		public void Save()
		{
			SetValues();
			PathUtil.EnsureDirectoryExistsForFile(FilePath);
			_configFileDict.Save(FilePath);
			ConfigChanged?.Invoke();
		}

		/// <summary>Saves, and posts a warning instead of throwing if that fails.</summary>
		public bool TrySave()
		{
			try
			{
				Save();
				return true;
			}
			catch (Exception e)
			{
				Notification.Warning("Error saving configuration file " + FilePath, e.Message, exception: e);
				return false;
			}
		}

		public bool HasValue(string key) => _configFileDict.ContainsKey(key);
		public void Remove(string key) => _configFileDict.Remove(key);

		public string Get(string key, string defaultValue) => HasValue(key) ? _configFileDict[key] : defaultValue;

		public bool Get(string key, bool defaultValue)
		{
			string text = Get(key, (string)null)?.Trim();
			return text == "true" ? true : text == "false" ? false : defaultValue;
		}

		public int GetInt(string key, int defaultValue) => int.TryParse(Get(key, (string)null), out int value) ? value : defaultValue;

		public double GetDouble(string key, double defaultValue) => HasDouble(key, out double value) ? value : defaultValue;

		/// <summary>True if the key holds a number, which is then returned.</summary>
		public bool HasDouble(string key, out double value)
		{
			value = 0;
			return HasValue(key) && StringUtil.TryParseDoubleStrict(_configFileDict[key], out value);
		}

		/// <summary>Overwrites value only if the key holds a number.</summary>
		public bool Get(string key, ref double value)
		{
			if (!HasDouble(key, out double read)) return false;
			value = read;
			return true;
		}

		public void Set(string key, string value) => _configFileDict[key] = value ?? "";
		public void Set(string key, bool value) => Set(key, value ? "true" : "false");
		public void Set(string key, int value) => Set(key, value.ToString());
		public void Set(string key, double value) => Set(key, StringUtil.FormatDoubleStrict(value));
	}

	/// <summary>A plain key = value file with no mapped properties, read through Get/HasDouble.</summary>
	public class Configuration : ConfigurationBase
	{
		public Configuration(string filePath) : base(filePath) { }

		public override void LoadDefaultValues() { }
		protected override void GetValues() { }
		protected override void SetValues() { }
	}
}

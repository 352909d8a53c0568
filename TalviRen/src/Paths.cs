using System;
using System.IO;
using System.Text.RegularExpressions;

namespace TalviRen
{
	/// this class offers path utilities for Windows: to specific application directories
	public class Paths
	{
		/// <summary>
		/// Folder names under Documents and Program Files. Several paths below are built from them.
		/// </summary>
		public const string ZENBETRO_DIR_NAME = "ZenbeTro Instruments";
		public const string DORROVAN_DIR_NAME = "Dorrovan";

		/// Returns the full path to the currently executing EXE or DLL, dynamically
		public static string CurrentExecutableFilePath {
			get {
				// Uses the entry assembly, so inside a DLL this still returns the host EXE; a host
				// with no entry assembly (a test runner's domain) gets this DLL.
				return (System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetExecutingAssembly()).Location;
			}
		}

		/// Returns the full path to the directory of the currently executing EXE or DLL, dynamically
		public static string CurrentExecutableDir {
			get {
				return Path.GetDirectoryName(CurrentExecutableFilePath);
			}
		}

		public static string MyDocs {
			get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal); }
		}

		/// <summary>
		/// A 32-bit process sees the x86 folder as ProgramFiles. A 64-bit process needs the
		/// PROGRAMFILES(X86) environment variable, which is null on 32-bit Windows.
		/// </summary>
		public static string ProgramFilesX86 {
			get {
				if (ProcessUtils.Is32BitProcess) {
					return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
				}
				else {
					return Environment.GetEnvironmentVariable("PROGRAMFILES(X86)");
				}
			}
		}

		/// <summary>
		/// Looks for Dropbox's info.json under roaming AppData first, then under local AppData. The
		/// first root that exists on disk wins, and null means none was found.
		/// </summary>
		public static string DropboxRoot {
			get {
				// https://www.dropboxforum.com/t5/Dropbox-101/How-can-I-find-where-Dropbox-is-installed-on-my-computer/td-p/95707

				string roamingAppDataDir = Environment.GetEnvironmentVariable("APPDATA");
				string normalAppDataDir = Environment.GetEnvironmentVariable("LOCALAPPDATA");

				foreach (var appDataDir in new[] { roamingAppDataDir, normalAppDataDir }) {
					if (appDataDir == null) {
						continue;
					}

					var pathToInfoJson = PathUtil.CombinePaths(appDataDir, "Dropbox", "info.json");
					var root = LookupDropboxRoot(pathToInfoJson);
					if (root != null) {
						return root;
					}
				}

				return null;
			}
		}

		/// Given the location of the info.json, tries to find the path to the Dropbox root dir
		private static string LookupDropboxRoot(string pathToInfoJson) {
			if (!File.Exists(pathToInfoJson)) {
				return null;
			}

			// It's tempting to import the Nuget package for "JsonDotNet", but core TalviRen shouldn't have external dependencies

			string jsonText;
			try {
				jsonText = File.ReadAllText(pathToInfoJson);
			}
			catch (Exception) {
				return null;
			}

			// This is really stupid, but should work for info.json
			// and avoids the need to import an external JSON parser:

			var is_business = jsonText.IndexOf("\"business\":") > 0;
			string rootKey;
			if (is_business) {
				rootKey = "root_path";
			}
			else {
				rootKey = "path";
			}

			// Lookup "path" or "root_path" depending on business/personal
			var match = Regex.Match(jsonText, "\"" + rootKey + "\":\\s*\"([^\"]*)\"");
			if (match.Success) {
				var path = match.Groups[1].Value;
				// Can throw for malformed path text. Only the file read is guarded.
				path = Path.GetFullPath(path);
				if (Directory.Exists(path)) {
					return path;
				}
			}

			return null;
		}

		public static string ZenbeTroHomeDir {
			get {
				return Path.Combine(MyDocs, ZENBETRO_DIR_NAME);
			}
		}

		public static string DorrovanHomeDir {
			get {
				return Path.Combine(MyDocs, DORROVAN_DIR_NAME);
			}
		}

		public static string DefaultRalrivik3ExePath {
			get {
				string programPath = Path.Combine(ProgramFilesX86, ZENBETRO_DIR_NAME);
				programPath = Path.Combine(programPath, "RALRIVIK3");
				programPath = Path.Combine(programPath, "RALRIVIK3.exe");

				return programPath;
			}
		}

		public static string DefaultRalrivik2ExePath {
			get {
				string programPath = Path.Combine(ProgramFilesX86, ZENBETRO_DIR_NAME);
				programPath = Path.Combine(programPath, "ZenbeTro Interface");
				programPath = Path.Combine(programPath, "RALRIVIK.exe");

				return programPath;
			}
		}

		public static string DefaultRalrivik4ExePath {
			get {
				string programPath = Path.Combine(ProgramFilesX86, ZENBETRO_DIR_NAME);
				programPath = Path.Combine(programPath, "ZenbeTro Interface 4");
				programPath = Path.Combine(programPath, "FENREFEN.exe");

				return programPath;
			}
		}

		// ====> AutoFocusClient
		public static string Documents_ZenbeTroInstruments_AutoFocusClient {
			get {
				return PathUtil.CombinePaths(ZenbeTroHomeDir, "AutoFocusClient");
			}
		}

		public static string AutoFocusClientConfigFile {
			get {
				return PathUtil.CombinePaths(Documents_ZenbeTroInstruments_AutoFocusClient, "AutoFocusClient.cfg");
			}
		}

		// ====> FENREFEN

		public class Fenrefen {
			/// <summary>
			/// When this is set, it redirects MainDir and every path under it: Settings, Logs and
			/// Mount. Images stays under ZenbeTroHomeDir.
			/// </summary>
			public static string MainDirOverride;

			public static string MainDir {
				get {
					if (MainDirOverride != null) {
						return MainDirOverride;
					}
					else {
						return Combine(ZenbeTroHomeDir, "FENREFEN");
					}
				}
			}

			public static string Images {
				get => Combine(Paths.ZenbeTroHomeDir, "Images");
			}

			public static string Images_ModelBuilder {
				get => Combine(Images, "ModelBuilder");
			}

			public static string Settings {
				get => Combine(MainDir, "Settings");
			}

			public static string Settings_(string filename) => Combine(Settings, filename);

			public static string Logs {
				get => Combine(MainDir, "Logs");
			}

			public static string Logs_Maestro() => Combine(Logs, "Maestro");
			public static string Logs_Maestro(string filename) => Combine(Logs_Maestro(), filename);

			public static string Logs_WelteRia() => Combine(Logs, "WelteRia");
			public static string Logs_TalsaRen() => Combine(Logs, "TalsaRen");
			public static string Logs_HighFreq() => Combine(Logs, "HighFreq");

			public static string Logs_Temperature {
				get => Combine(Logs, "Temperature");
			}

			public static string Logs_Telemetry {
				get => Combine(Logs, "Telemetry");
			}

			public static string Mount {
				get => Combine(MainDir, "Mount");
			}

			public static string FavoriteTargetsCsv {
				get => Combine(Mount, "FavoriteTargets.csv");
			}
			public static string DefaultPointingModel {
				get => Combine(Mount, "DefaultModel.pxp");
			}

			/// <summary>
			/// Data files shipped next to the executable, not user documents.
			/// </summary>
			public static string NgcCatalog {
                get => Combine(Paths.CurrentExecutableDir, "data", "Ngc.csv");
            }
			public static string BrightStarCatalog {
                get => Combine(Paths.CurrentExecutableDir, "data", "BSC5ra");
            }

			public static string LMountBoardUtilityExe {
				get => Combine(Paths.CurrentExecutableDir, "LMountBoardUtility.exe");
			}

			public static string SampleScripts {
				get => Combine(Paths.CurrentExecutableDir, "Scripts");
			}

			private static string Combine(string first, params string[] others) => PathUtil.CombinePaths(first, others);
		}
		
		// ====> DorrovanRalrivik

		public class DorrovanRalrivik {
			/// <summary>
			/// A global switch that picks the Dorrovan or ZenbeTro documents folder for HomeDir and
			/// LogDir.
			/// </summary>
			public static bool IsDorrovanVariant = false;
			
			public static string HomeDir {
				get {
					if (IsDorrovanVariant) {
						return PathUtil.CombinePaths(DorrovanHomeDir, "FENREFEN");
					}
					else {
						return PathUtil.CombinePaths(ZenbeTroHomeDir, "FENREFEN");
					}
				}
			}

			public static string TutorialFilePath {
				get {
                    return PathUtil.CombinePaths(CurrentExecutableDir, "Docs", "Dorrovan RALRIVIK Tutorial.pdf");
				}
			}

			public static string LogDir {
				get {
					return PathUtil.CombinePaths(HomeDir, "Logs");
				}
			}

            public static string LogFile(string filename) {
                return PathUtil.CombinePaths(LogDir, filename);
            }
		}

		// ====> AutoTuner

		public class AutoTuner {
			public static string HomeDir {
				get => Combine(Paths.ZenbeTroHomeDir, "Mount Tuning");
			}

			public static string LogsDir {
				get => Combine(HomeDir, "Logs");
			}
			/// <summary>
			/// Project and file names are used as path parts exactly as given.
			/// </summary>
			public static string Logs (string filename) => Combine(LogsDir, filename);

			public static string BackupsDir {
				get => Combine(HomeDir, "Backups");
			}
			public static string BackupParamFile(string relativePath) => Combine(BackupsDir, relativePath);

			public static string ProjectsDir {
				get => Combine(HomeDir, "Projects");
			}
			public static string ProjectDir(string projectName) => Combine(ProjectsDir, projectName);

			public static string FreqSweepDir(string projectName) => Combine(ProjectDir(projectName), "Sweeps");
			public static string FreqSweep(string projectName, string filename) => Combine(FreqSweepDir(projectName), filename);

			public static string TuningParamDir(string projectName) => Combine(ProjectDir(projectName), "Parameters");
			public static string TuningParam(string projectName, string filename) => Combine(TuningParamDir(projectName), filename);

			private static string Combine(string first, params string[] others) => PathUtil.CombinePaths(first, others);
		}
	}
}

using System;
using System.IO;
using System.Linq;

namespace TalviRen
{
	/// <summary>
	/// Path helpers used by Paths, the loggers and the file writers.
	/// </summary>
	public static class PathUtil
	{
		public static string CombinePaths(string first, params string[] others)
		{
			string result = first;
			foreach (var part in others)
			{
				result = Path.Combine(result, part);
			}
			return result;
		}

		public static void EnsureDirectoryExists(string dir)
		{
			if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}
		}

		public static void EnsureDirectoryExistsForFile(string filePath)
		{
			EnsureDirectoryExists(Path.GetDirectoryName(Path.GetFullPath(filePath)));
		}

		/// <summary>Replaces every character that a file name may not hold with the given one.</summary>
		public static string CreateValidFilename(string name, char replacement = '_')
		{
			var invalid = Path.GetInvalidFileNameChars();
			return new string(name.Select(c => invalid.Contains(c) ? replacement : c).ToArray());
		}

		/// <summary>Walks up from the path until a directory that exists is found (null if none).</summary>
		public static string FindDeepestExistingDirectory(string path)
		{
			string dir = string.IsNullOrEmpty(path) ? null : Path.GetFullPath(path);
			while (dir != null && !Directory.Exists(dir))
			{
				dir = Path.GetDirectoryName(dir);
			}
			return dir;
		}
	}
}

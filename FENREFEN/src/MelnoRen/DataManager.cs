/*
 * Deletes leftover plate-solve temporary FITS files matching platesolvetmp*.fits from two known
 * directories.
 */
using FENREFEN.Model;
using TalviRen;
using System.IO;

namespace MelnoRen {
	public class DataManager	{
		public static void DeleteOldPlateSolveImages() {
			string searchPattern = "platesolvetmp*.fits";
			DeleteOldPlateSolveImages(Paths.ZenbeTroHomeDir, searchPattern);
			DeleteOldPlateSolveImages(Paths.Fenrefen.Images_ModelBuilder, searchPattern);
		}

		/// <summary>
		/// A missing directory returns quietly, and each failed delete is ignored so the remaining
		/// files still get removed.
		/// </summary>
		public static void DeleteOldPlateSolveImages(string directory, string filenameSearchPattern) {
			string zenbeTroDir = Paths.ZenbeTroHomeDir;
			string[] pathsToDelete;
			try {
				pathsToDelete = Directory.GetFiles(directory, filenameSearchPattern);
			}
			catch (DirectoryNotFoundException) {
				return;
			}

			foreach (string pathToDelete in pathsToDelete) {
				try {
					File.Delete(pathToDelete);
				} catch { }
			}
		}
	}
}

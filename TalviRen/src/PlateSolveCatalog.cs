/*
 * Locates a PlateSolve UCAC4 star catalog on disk. AutoDetectUcac4CatalogPath tries a fixed list
 * of root folders in order and returns the first one that IsUcac4CatalogOk accepts, logging each
 * attempt and each rejection reason. The check looks only for six named files under the root's
 * Orca and UC4 subfolders, and each must exist and be non-empty; file contents are not read.
 */
using System;
using System.IO;
using System.Linq;

namespace TalviRen
{
    public class PlateSolveCatalog
    {
        static NLog.Logger log = NLog.LogManager.GetLogger("PlateSolveCatalog");

        public static readonly string DefaultPath1_MyDocs = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.Personal),
            "Kepler");

        /// <summary>
        /// Computed on each access, and null when not on Windows so the search skips it.
        /// </summary>
        public static string DefaultPath2_ProgramFilesX86 => Platform.IsWindows ?
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
                         "ZenbeTro Instruments",
                         "Catalogs")
            : null;

        // Returns null if not found
        public static string AutoDetectUcac4CatalogPath()
        {
            // The order sets priority: if both folders pass, the Documents folder wins.
            var candidate_paths = // (non-empty) ones we have
                new[] { DefaultPath1_MyDocs, DefaultPath2_ProgramFilesX86 }
                .Where(x => x != null);

            foreach (string candidate_path in candidate_paths)
            {
                log.Info("Searching for PlateSolve UCAC4 catalog under " + candidate_path);
                string errorMessage;
                if (IsUcac4CatalogOk(candidate_path, out errorMessage))
                {
                    log.Info("PlateSolve UCAC4 catalog found");
                    return candidate_path;
                }
                // errorMessage names the first missing or empty file, which tells why this
                // candidate was rejected.
                log.Info(errorMessage);
            }
            log.Info("PlateSolve UCAC4 catalog not found");
            return null;
        }

        // returns errMsg if returns failure, or null if success
        public static bool IsUcac4CatalogOk(string rootDir, out string errorMessage)
        {
            var orcaFilenames = new[] { "DistOrca0025.orc", "Orca0025.orc", "StarOrca0025.orc" };
            var uc4Filenames = new[] { "Index.UC4", "Z000.UC4", "Z179.UC4" };
            string orcDir = Path.Combine(rootDir, "Orca");
            string uc4Dir = Path.Combine(rootDir, "UC4");

            var fullFilenames = new System.Collections.Generic.List<string>();
            foreach (var filename in orcaFilenames)
            {
                var fullfilename = Path.Combine(orcDir, filename);
                fullFilenames.Add(fullfilename);
            }
            foreach (var filename in uc4Filenames)
            {
                var fullfilename = Path.Combine(uc4Dir, filename);
                fullFilenames.Add(fullfilename);
            }

            // The check stops at the first failing file, and the Orca files are tested before the
            // UC4 ones, so only one problem is reported; an empty root reports
            // Orca/DistOrca0025.orc as not found.
            foreach (var fn in fullFilenames)
            {
                var fileInfo = new FileInfo(fn);
                if (!fileInfo.Exists)
                {
                    errorMessage = $"File not found: {fn}";
                    return false;
                }
                if (fileInfo.Length == 0)
                {
                    errorMessage = $"File is empty: {fn}";
                    return false;
                }
            }
            errorMessage = null;
            return true; // OK
        }
    }
}

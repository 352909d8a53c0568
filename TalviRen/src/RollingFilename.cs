/*
 * Names files as base_yyyy-MM-dd_sequence.extension under a directory and parses such names back.
 * It lists the matching files in a directory, newest first. Files are ordered by date and then by
 * sequence number, so a caller can pick the latest file or find the next sequence.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace TalviRen {
    public class RollingFilename {
        public string Directory;
        public string FilenameBase;
        public DateTime Date;
        public int Sequence;
        public string Extension;

        public string FullFilename {
            get {
                return string.Format("{0}_{1:yyyy-MM-dd}_{2}{3}", FilenameBase, Date, Sequence, Extension);
            }
        }

        public string FullFilePath {
            get {
                return Path.Combine(Directory, FullFilename);
            }
        }

        public static bool TryParse(string filePath, out RollingFilename result) {
            result = new RollingFilename();
            result.Directory = Path.GetDirectoryName(filePath);
            string filename = Path.GetFileName(filePath);

            // The first group is greedy, so a base that contains underscores still splits at the
            // last date-and-sequence run. The extension group takes everything from the dot after
            // the sequence.
            string evRegex = @"(.*)_(\d\d\d\d-\d\d-\d\d)_(\d+)(\..+)";
            var m = Regex.Match(filename, evRegex);
            if (!m.Success) { return false; }

            result.FilenameBase = m.Groups[1].Value;
            string dateText = m.Groups[2].Value;
            string seqText = m.Groups[3].Value;
            result.Extension = m.Groups[4].Value;

            // result is already partly filled when false is returned here, so callers must check
            // the return value.
            if (!DateTime.TryParse(dateText, out result.Date)) {
                return false;
            }
            if (!int.TryParse(seqText, out result.Sequence)) {
                return false;
            }
            return true;

        }

        public static List<RollingFilename> FindRollingFilesOrderedByAge(string directory, string filenameBase) {
            var results = new List<RollingFilename>();


            string[] files;
            try {
                files = System.IO.Directory.GetFiles(directory);
            } catch (DirectoryNotFoundException ) { 
                return results;
            }
            
            foreach (var file in files) {
                RollingFilename f;
                bool valid = TryParse(file, out f);
                if (!valid) { continue; }
                if (!f.FilenameBase.Equals(filenameBase, StringComparison.InvariantCultureIgnoreCase)) { continue; }
                results.Add(f);
            }

            // Passing b before a reverses the order, so the latest date comes first, and within
            // one date the highest sequence comes first.
            results.Sort((a,b) => b.CompareByAge(a));
            return results;

        }

        /// <summary>
        /// Date decides first; the sequence number only breaks ties on an equal date.
        /// </summary>
        public int CompareByAge(RollingFilename other) {
            if(Date == other.Date) {
                return Sequence.CompareTo(other.Sequence);
            }
            return Date.CompareTo(other.Date);
        }

        public override string ToString() {
            return FullFilePath;
        }
    }
}

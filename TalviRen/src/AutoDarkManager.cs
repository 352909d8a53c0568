using System.IO;
namespace TalviRen
{
    /// <summary>
    /// Class for saving/retrieving cached autodarks
    /// </summary>
    public class AutoDarkManager
    {
        /// <summary>
        /// Only the most recently recorded dark is remembered, so one written for other settings is
        /// never reused after a newer dark replaces it.
        /// </summary>
        private AutoDarkParams _lastAutoDark;
        private string _darkFilenameTag;

        /// <summary>
        /// Create a new auto dark manager
        /// </summary>
        /// <param name="filenameTag">A short identifier, generally describing the camera.
        /// This allows several AutoDarkManagers to exist at the same time, using the same temp directory.
        /// The autodark manager will temporarily store AutoDark files in the temp directory, of the form AutoDark_cameratag_*.
        /// </param>
        public AutoDarkManager(string filenameTag)
        {
            _darkFilenameTag = filenameTag;
            MaxTempDifferenceC = 2;
        }

        /// <summary>
        /// Maximum allowed temperature difference to re-use a cached autodark
        /// </summary>
        public double MaxTempDifferenceC { get; set; }

        /// <summary>
        /// Get the full path an autodark should be saved to
        /// </summary>
        public string GetDarkFilePath(AutoDarkParams imageParams)
        {
            return Path.Combine(Path.GetTempPath(), imageParams.GetFilename(_darkFilenameTag));
        }

        /// <summary>
        /// Returns the path to the last-saved compatible autodark
        /// If no compatible autodark exists, returns null
        /// </summary>
        public string GetDarkFilePathIfExists(AutoDarkParams imageParams)
        {
            // Compatibility is checked against the recorded parameters, and the path is rebuilt
            // from them rather than from the request, because a reused dark may differ in
            // temperature by up to MaxTempDifferenceC.
            if ((_lastAutoDark != null) && _lastAutoDark.IsCompatibleWith(imageParams, MaxTempDifferenceC))
            {
                var path = GetDarkFilePath(_lastAutoDark);
                // The file can vanish from the temp directory behind our back, so existence is
                // checked before the path is handed out.
                if (File.Exists(path))
                {
                    return path;
                }
            }

            return null;
        }

        /// <summary>
        /// Note that we have saved an AutoDark for the given image parameters.
        /// Assumes that you have already saved the AutoDark to GetDarkFilePath(imageParams)
        /// </summary>
        public void RecordDark(AutoDarkParams imageParams)
        {
            _lastAutoDark = imageParams;
        }

        /// <summary>
        /// Clear any saved autodarks and remove them from the path (useful for testing)
        /// </summary>
        public void ClearAutoDarks()
        {
            _lastAutoDark = null;
            DeleteDarkFiles();
        }

        /// <summary>
        /// Delete any autodarks; called when camera is closed
        /// </summary>
        public void DeleteDarkFiles()
        {
            try
            {
                // The wildcard matches every file with this tag, including files left by another
                // manager sharing the same tag.
                var wildcard = AutoDarkParams.GetFilenameWildcard(_darkFilenameTag);
                var folder = new DirectoryInfo(Path.GetTempPath());
                var files = folder.GetFiles(wildcard);
                // Any failed delete ends the loop and is swallowed, so the remaining files stay on
                // disk.
                foreach (var file in files)
                {
                    file.Delete();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Delete any autodark files created by this class on destruction
        /// </summary>
        ~AutoDarkManager()
        {
            try
            {
                // Runs on the finalizer thread, so an exception here must never escape.
                DeleteDarkFiles();
            }
            catch
            {
            }
        }
    }
}

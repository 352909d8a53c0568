using System;
using System.IO;

namespace TalviRen
{
    /// <summary>
    /// A text file writer that will automatically 'shift' the filenames (filename1, filename2, etc)
    /// once the file being written to reachs a certain size
    /// </summary>
    public class RollingFileWriter : IDisposable
    {
        private StreamWriter _writer;
        private string _filePath;
        private object _locker = new object();

        public string NewFileHeader { get; set; } = null;

        public RollingFileWriter(string filePath)
        {
            string directoryName = Path.GetDirectoryName(filePath);
            if (!Directory.Exists(directoryName))
                Directory.CreateDirectory(directoryName);

            // Appending means Position starts at the existing length, so the header is only
            // written into an empty file.
            _writer = File.AppendText(filePath);
            _filePath = filePath;
            MaxFileSizeBytes = 100 * 1000 * 1000;
            MaxNumArchivedFiles = 9;
            // For example, "trace.log" with archive number 3 becomes "trace_03.log".
            ArchivedFilenameFormat = "{0}_{1:00}{2}";  // <-- 'base filename, number(2 digit), filename extension'
        }

        public int MaxFileSizeBytes { get; set; }
        public int MaxNumArchivedFiles { get; set; }

        public string ArchivedFilenameFormat { get; set; }

        public string MakeFilename(string dirPath, string baseFilename, string extension, int archiveNumber)
        {
            string fileName = string.Format(ArchivedFilenameFormat, baseFilename, archiveNumber, extension);
            return Path.Combine(dirPath, fileName);
        }

        public void Write(string line, params string[] args)
        {
            lock (_locker)
            {
                WriteHeaderIfNeeded();
                _writer.Write(String.Format(line, args));
                _writer.Flush(); // Commit to the log file...
                ShiftFileIfNeeded();
            }
        }

        public void WriteLine(string line, params object[] args)
        {
            lock (_locker)
            {
                WriteHeaderIfNeeded();
                _writer.WriteLine(String.Format(line, args));
                _writer.Flush(); // Commit to the log file...
                ShiftFileIfNeeded();
            }
        }

        public void Close()
        {
            Dispose();
        }

        private void WriteHeaderIfNeeded()
        {
            lock (_locker)
            {
                if (NewFileHeader == null)
                    return;

                if (_writer.BaseStream.Position != 0)
                    return;

                // The header is skipped when twice its character count exceeds MaxFileSizeBytes.
                // For example, a 60-character header needs a limit of at least 120.
                if (NewFileHeader.Length * 2 > MaxFileSizeBytes)                   
                    return;

                _writer.WriteLine(NewFileHeader);
                _writer.Flush();
            }
        }

        // Shift if we've gone over the file size
        private void ShiftFileIfNeeded()
        {
            lock (_locker)
            {
                // This runs after the write and flush, so a file is shifted only once it has
                // reached the limit.
                if (_writer.BaseStream.Position < MaxFileSizeBytes)
                    return;

                ShiftFiles();
            }
        }

        private void ShiftFiles()
        {
            // Prepare stuff
            string path = Path.GetDirectoryName(_filePath);
            string baseFilename = Path.GetFileNameWithoutExtension(_filePath);
            string ext = Path.GetExtension(_filePath);

            // Delete highest file if it's there
            string highestFilePath = MakeFilename(path, baseFilename, ext, MaxNumArchivedFiles);
            if (File.Exists(highestFilePath))
                File.Delete(highestFilePath);

            if (MaxNumArchivedFiles >= 2)
            {
                // Shift down remaining highest-1 files
                for (int ii = MaxNumArchivedFiles; ii > 1; ii--)
                {
                    string fromFile = MakeFilename(path, baseFilename, ext, ii - 1);
                    string toFile = MakeFilename(path, baseFilename, ext, ii);
                    if (File.Exists(fromFile))
                        File.Move(fromFile, toFile);
                }
            }

            // Close the current file
            _writer.Close();

            // Move files from current file to 1st file above
            if (MaxNumArchivedFiles > 0)
            {
                string fromFile = MakeFilename(path, baseFilename, ext, 1);
                File.Move(_filePath, fromFile);
            }

            // Create a new empty handle
            _writer = File.CreateText(_filePath);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // In a good world, this would be the only place that we
                // set _writer to null.
                if (_writer != null)
                {
                    _writer.Dispose();
                    _writer = null;
                }
            }
        }
    }
}

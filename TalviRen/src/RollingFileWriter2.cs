using System;
using System.Collections.Generic;
using System.IO;

namespace TalviRen
{
    /// <summary>
    /// A text file writer that will roll over to a new file when the current file is above a certain size,
    /// and is not the same date as the current log file (files are grouped by date)
    /// </summary>
    public class RollingFileWriter2 : IDisposable
    {
        /// <summary>
        /// Writes and roll-overs run under _locker. ShiftFiles always replaces _currentFilename and
        /// _writer together.
        /// </summary>
        private StreamWriter _writer;               // Current log file to be written to
        private string _dirName;                    // Sub-Directory containing log files
        private string _filenameBase;               // Base name of current log file
        private string _filenameExtension;          // Extension '.log' of current log file
        private RollingFilename _currentFilename;   // Name of the file currently written to
        private object _locker = new object();      // Ensure we only access current file one thread at a time

        // Optional GZip (normally happens when roll over to new log file)
        public bool GzipOldFiles { get; set; } = false;

        // Alows to use a different method to obtain a date and time value, if not provided then use the current system date and time
        public Func<DateTime> DateTimeProvider { get; set; } = () => DateTime.Now;


        
        /// <summary>
        /// Creates a file writer to dirName as Directory, filenameBase as base of filename, and Extension
        /// If the Directory does not exist in the current DIR 'location' then it will be created
        /// </summary>
        /// <param name="dirName"> Directory Name, e.g.  "LogData\Guider" </param>
        /// <param name="filenameBase"> Filename: first half before the '.' , e.g. "Guider-UtcOffset_-8" </param>
        /// <param name="filenameExtension"> Filename: second half .ftr "File TRace" extention, or .log "text log" extension etc. </param>
        public RollingFileWriter2(string dirName, string filenameBase, string filenameExtension)
        {
            if (!Directory.Exists(dirName))
                Directory.CreateDirectory(dirName);

            _dirName = dirName;
            _filenameBase = filenameBase;
            _filenameExtension = filenameExtension;
            // At this point _writer is null, so ShiftFiles only picks a name and opens the file.
            // It does not read the limits that are set below.
            ShiftFiles();  // We figure out what the current filename is and create and open the _currentFilename, _writer pair

            // The limits are first read at the next roll-over, so setting them after ShiftFiles is
            // enough.
            MaxFileSizeBytes = 10 * 1000 * 1000;  // Default is 10MB
            MaxTotalSizeBytes = 100 * 1000 * 1000;
            MaxAgeDays = 60;
        }

        /// <summary>
        /// The sequence is one above the highest already on disk for the current observing day,
        /// starting at 1. For example, today's files 1 and 3 give 4. Every construction therefore
        /// starts a new file.
        /// </summary>
        public RollingFilename NextFilename(string dirName, string filenameBase, string extension)
        {
            var allFiles = RollingFilename.FindRollingFilesOrderedByAge(dirName, filenameBase);

            var sequence = 0;
            foreach (var file in allFiles)
            {
                if (file.Date == this.Today)
                    sequence = Math.Max(sequence, file.Sequence);
            }

            RollingFilename result = new RollingFilename()
            {
                Date = this.Today,
                Directory = dirName,
                FilenameBase = filenameBase,
                Extension = extension,
                Sequence = sequence + 1,
            };

            return result;
        }


        private List<RollingFilename> GetFilesToDelete(string dirName, string filenameBase)
        {
             List<RollingFilename> result = new List<RollingFilename>();
            var allFiles = RollingFilename.FindRollingFilesOrderedByAge(dirName, filenameBase);

            // The total builds up in the order FindRollingFilesOrderedByAge returns the files.
            // Once it passes MaxTotalSizeBytes, every later file is selected too. For example,
            // with a 100 MB limit and 40 MB files, the third and all later ones are selected.
            long runningTotal = 0;
            foreach (var file in allFiles)
            {
                FileInfo info = new FileInfo(file.FullFilePath);
                long fileSize = info.Length;
                runningTotal += fileSize;
                // Both values are noon-based day dates, so days is a whole number. Files older
                // than MaxAgeDays are selected whatever their size.
                var days = (this.Today - file.Date).TotalDays;
                if (runningTotal > MaxTotalSizeBytes || days > MaxAgeDays)
                   result.Add(file);
            }
            return result;
        }

        /// <summary>
        /// These limits are int, so they cannot exceed about 2.1 GB.
        /// </summary>
        public int MaxFileSizeBytes { get; set; }
        public int MaxTotalSizeBytes { get; set; }
        public int MaxAgeDays { get; set; }

        /// <summary>
        /// "Today" DateTime DATE portion of the DateTime, e.g. DateTime = 2021-06-17 10:05:55.333  --> .Date =  2021-06-17
        /// </summary>
        private DateTime Today
        {
            get
            {
                DateTime dt = DateTimeProvider();
                // For example, 03:00 on day D maps to D-1, while 12:00 and 23:00 on D map to D.
                dt -= TimeSpan.FromHours(12);       // hours from noon is the new start of "day" instead of midnight, noon still accounts / tracks midnights, sunrises, etc.
                return dt.Date;
            }
        }

        /// <summary>
        /// line is always passed through String.Format, so literal braces must be doubled even when
        /// there are no args.
        /// </summary>
        public void Write(string line, params string[] args)
        {
            lock (_locker)
            {
                _writer.Write(String.Format(line, args));
                // Flushing before TryFileShift makes BaseStream.Position include this write.
                _writer.Flush(); // Commit to the log file...
                TryFileShift();
            }
        }

        public void WriteLine(string line, params object[] args)
        {
            lock (_locker)
            {
                _writer.WriteLine(String.Format(line, args));
                _writer.Flush(); // Commit to the log file...
                TryFileShift();
            }
        }

        public void Close()
        {
            Dispose();
        }

        // Shift if we've gone over the file size
        private void TryFileShift()
        {
            lock (_locker)
            {
                // the .BaseStream.Position * ALREADY * accounts for our own added text tags, 
                // _writer.BaseStream.Position is the CORRECT number of bytes in the file!!!
                bool fileSizeTooLarge = _writer.BaseStream.Position >= MaxFileSizeBytes;

                // Roll-over only happens during a write. An idle writer keeps its file past noon
                // until the next write.
                bool isNewDate = _currentFilename.Date != Today;  // Next day -> Next file

                // The check runs after the write, so a file can pass MaxFileSizeBytes by up to one
                // message.
                if (fileSizeTooLarge || isNewDate)
                    ShiftFiles();
            }
        }

        private void ShiftFiles()
        {
            //This is the life cycle of the logfile
            //1) We take the current file writer, close it, and optionally compress and delete it.
            //2) Next we Find all of the files (in order of recency)
            //3) We calculate the sum of the files that exist and the max alloted file size
            //4) We move any files that exceed our max total alloted file size or age to the "DELETED" directory
            //5) Get the next filename

            //======= Close current file writer
            if (_writer != null)
            {
                // The writer is closed first so the file is no longer held open when it is
                // compressed, deleted or moved.
                _writer.Close();
                if (GzipOldFiles)
                {
                    GZip.CompressFile(_currentFilename.FullFilePath, null);
                    File.Delete(_currentFilename.FullFilePath);
                }

                var filesToDelete = GetFilesToDelete(_dirName, _filenameBase);

                //----------- Place files to delete into 'DELETED' folder
                var backupDirectory = Path.Combine(_dirName, "DELETED");
                // Selected files are moved into a DELETED subfolder rather than removed.
                PathUtil.EnsureDirectoryExists(backupDirectory);
                foreach (RollingFilename name in filesToDelete)
                {
                    File.Move(name.FullFilePath, Path.Combine(backupDirectory, name.FullFilename));
                }
            }


            //==========  Find current files MATCHING the file name format in the DIRECTORY, 
            //            In Date order, put into '_currentFilename'
            _currentFilename = NextFilename(_dirName, _filenameBase, _filenameExtension);

            // AppendText creates the file if it is missing and otherwise appends to it.
            _writer = File.AppendText(_currentFilename.FullFilePath);
        }

        /// <summary>
        /// Release current file handle
        /// </summary>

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

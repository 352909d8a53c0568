/*
 * Writes timestamped lines through a RollingFileWriter that is opened lazily on the first enabled
 * write and closed whenever the enable checker returns false. Each reopening appends a session
 * header with local time, UTC time and UTC offset before the entry. Errors during a write are only
 * sent to Trace. WriteRateLimited drops repeated entries per id within a minimum interval, and
 * Dispose releases the file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace TalviRen
{
    /// <summary>
    /// Simple log-to-file class.
    /// </summary>
    public class SimpleLogger : IDisposable
    {
        private RollingFileWriter _logFile;
        private string _filePath;
        public bool UseUtcTimestamps = false;
        /// <summary>
        /// One stopwatch per entry id, restarted each time that id is actually written.
        /// </summary>
        private Dictionary<string, Stopwatch> _timeSinceLastLogEntry;
        private Func<bool> _logEnabledChecker = () => true;

        public SimpleLogger(string filePath)
        {
            _filePath = filePath;
            _timeSinceLastLogEntry = new Dictionary<string, Stopwatch>();
        }

        /// <summary>
        /// Sets the function that decides whether logging is enabled
        /// </summary>
        /// <param name="checker"></param>
        public void SetLogEnabledChecker(Func<bool> checker)
        {
            _logEnabledChecker = checker;
        }

        public void Write(string line, params object[] args)
        {
            try
            {
                string logPrepend;
                // The prefix is built before the enable check and is shared by the header lines
                // and the entry.
                if (UseUtcTimestamps)
                {
                    logPrepend = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff");
                    logPrepend += " UT: ";
                }
                else
                {
                    logPrepend = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                    logPrepend += " LT: ";
                }

                // Closing here releases the file while logging is off; the next enabled write
                // reopens it and writes a new session header.
                if (!_logEnabledChecker())
                {
                    if (_logFile != null)
                    {
                        _logFile.Close();
                        _logFile = null;
                    }
                    return;
                }

                if (_logFile == null)
                {
                    _logFile = new RollingFileWriter(_filePath);
                    // These limits, 50 MB per file and 5 archives, replace the writer's defaults
                    // of 100 MB and 9.
                    _logFile.MaxFileSizeBytes = 50 * 1000 * 1000;
                    _logFile.MaxNumArchivedFiles = 5;

                    _logFile.WriteLine(logPrepend + "STARTING NEW LOG SESSION");
                    _logFile.WriteLine(logPrepend + "Current local time: " + Timestamp.Now.YearToMillisecond());
                    _logFile.WriteLine(logPrepend + "Current UTC time: " + Timestamp.UtcNow.YearToMillisecond());
                    _logFile.WriteLine(logPrepend + "Current UTC offset: " + TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).ToString());
                }
                // The line is treated as a String.Format pattern, so literal braces must be
                // doubled or the FormatException is caught below.
                _logFile.WriteLine(logPrepend + line, args);
            }
            catch (Exception ex)
            {
                // The entry is dropped and the writer is left as it was, so the next call tries
                // again.
                Trace.WriteLine("LogComm error: " + ex.Message);
            }
        }


        /// <summary>
        /// The first call for an id always writes; e.g. with 1000 ms, calls at 0, 400 and 1100 ms
        /// write, skip, write.
        /// </summary>
        public void WriteRateLimited(string logEntryId, int minIntervalMsec, string text)
        {
            if (_timeSinceLastLogEntry.ContainsKey(logEntryId))
            {
                if (_timeSinceLastLogEntry[logEntryId].ElapsedMilliseconds < minIntervalMsec)
                    return;
            }

            Write(text);
            // The timer restarts even when Write was disabled or failed, so the interval runs from
            // the last attempt.
            _timeSinceLastLogEntry[logEntryId] = Stopwatch.StartNew();
        }

        #region IDisposable Support

        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_logFile != null)
                        _logFile.Dispose();

                    _logFile = null;
                }

                // Later Dispose calls do nothing once this flag is set.
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace TalviRen
{
    // Not thread-safe due to iterator state
    public class FileLineFollower : IDisposable
    {
        private FileStream _fileStream;
        private IEnumerator<string> _lineEnumerator; // Initially null until ReadLine() is called
        private byte[] _readBuffer = new byte[4096];

        public FileLineFollower(string filename)
        {
            // FileShare.ReadWrite lets another process keep writing to the file while it is
            // followed.
            _fileStream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        // Note: this returns null if FILE EOF has been reached (but not if the buffer is empty because we are waiting for the file to be appended to)
        // Note: lines may be larger than the internal buffer size
        public string ReadLine()
        {
            if (_lineEnumerator == null)
            {
                // The iterator is created lazily, so SkipToEnd or ReadRawLine can reposition the
                // stream before reading starts.
                _lineEnumerator = ReadLines();
            }

            // MoveNext's result is not needed because the iterator never ends. Current is null
            // whenever the stream is at its length, and a later call can return lines appended
            // since.
            _lineEnumerator.MoveNext();
            return _lineEnumerator.Current;
        }

        public string ReadRawLine()
        {
            if (_lineEnumerator != null)
            {
                throw new InvalidOperationException("Cannot ReadRawLine() after ReadLine() has been called");
            }

            // Reads one byte at a time, so the stream position ends just after the returned
            // line and later calls continue from there.
            var bytes = new List<byte>();
            bool atStart = _fileStream.Position == 0;
            int b;
            while ((b = _fileStream.ReadByte()) != -1 && b != '\n')
            {
                bytes.Add((byte)b);
            }
            if (b == -1 && bytes.Count == 0)
            {
                return null;
            }
            if (bytes.Count > 0 && bytes[bytes.Count - 1] == '\r')
            {
                bytes.RemoveAt(bytes.Count - 1);
            }
            string line = Encoding.UTF8.GetString(bytes.ToArray());
            return atStart ? line.TrimStart('\uFEFF') : line;
        }

        // bytesBeforeEnd is the approximate number of bytes from the end of the file.
        // If a newline is next in the file, we will start after the newline
        // If a newline is not next in the file, we will skip to after the next newline found. Therefore the number of bytes from the end can vary from 0 to bytesBeforeEnd
        public void SkipToEnd(int bytesBeforeEnd = 2000)
        {
            if (_lineEnumerator != null)
            {
                throw new InvalidOperationException("Cannot SkipToEnd() after ReadLine() has been called");
            }

            // The offset is clamped to the length, so a short file seeks to 0. The ReadLine that
            // follows drops text up to the first newline, even a full first line. It also starts
            // the iterator, so SkipToEnd and ReadRawLine can't be used afterwards.
            _fileStream.Seek(-Math.Min((long)bytesBeforeEnd, _fileStream.Length), SeekOrigin.End);
            ReadLine();
        }


        // Reads and returns lines in file, including the trailing \n
        private IEnumerator<string> ReadLines()
        {
            StringBuilder lineBuffer = new StringBuilder(); // Contains only the current unfinished line

            while (true)
            {
                if (_fileStream.Position == _fileStream.Length)
                {
                    // After yielding null at end of file, resuming tries to read again. A read of
                    // 0 bytes simply loops back here.
                    yield return null;
                }

                int numRead = _fileStream.Read(_readBuffer, 0, _readBuffer.Length);
                // ASCII decodes each byte on its own, so a line split across two reads joins
                // without loss.
                string readBuffer = Encoding.ASCII.GetString(_readBuffer, 0, numRead);

                while (true) // For each line, possibly across read buffer boundaries
                {
                    int indexOfNextNewline = readBuffer.IndexOf('\n');
                    if (indexOfNextNewline < 0)
                    {
                        // No newlines in the read buffer. Add the entire buffer to the line buffer and break out to read more from the file.
                        lineBuffer.Append(readBuffer);
                        break;
                    }

                    // We found the end of a line. Build the line from possibly multiple read buffers
                    lineBuffer.Append(readBuffer.Substring(0, indexOfNextNewline + 1));
                    // The line keeps its trailing '\n', and its '\r' for CRLF files. An
                    // unterminated last line waits in lineBuffer until its newline is written.
                    yield return lineBuffer.ToString();
                    lineBuffer.Length = 0;

                    // Setup for the loop
                    readBuffer = readBuffer.Substring(indexOfNextNewline + 1);
                }
            }
        }

        public void Close()
        {
            Dispose();
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _fileStream.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}

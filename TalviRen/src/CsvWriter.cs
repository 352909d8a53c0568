/*
 * Writes comma-separated lines to a text file, tracking whether the next field starts a line so
 * that separators go only between fields. Open must come before any write; Open and Close may be
 * repeated, and Open closes any previous file first.
 */
using System.IO;

namespace TalviRen
{
  public class CsvWriter
  {
    public CsvWriter() {}

    public CsvWriter(string filepath, bool append = false) : this() 
    {
      Open(filepath, append);
    }
    
    public bool FlushEachLine = true;
    
    public bool IsAtStartOfFile
    {
      // With append, the stream starts at the end of the existing file, so this tells whether that
      // file was empty, for example to decide on writing a header.
      get { return _dataLogger.BaseStream.Position == 0; }
    }

    public void Open(string filepath, bool append = false)
    {
      // Closing first lets one writer be reopened on another file without leaving the old stream
      // open.
      Close();
      if (append)
      {
        _dataLogger = File.AppendText(filepath);
      }
      else
      {
        _dataLogger = File.CreateText(filepath);
      }
    }

    public void Close()
    {
      if (_dataLogger != null)
      {
        try
        {
          _dataLogger.Close();
        }
        catch
        {
        }
        _dataLogger = null;
      }
    }

    public void WriteHeaderOnce(params string[] names)
    {
      if (!_hasWrittenHeader)
      {
        // _hasWrittenHeader is not reset by Open, so a reopened writer skips the header.
        WriteHeader(names);
        _hasWrittenHeader = true;
      }
    }

    public void WriteHeader(params string[] names)
    {
      _dataLogger.Write("# ");
      WriteLine(names);
    }

    public void WriteLine(params object[] fields)
    {
      WriteFields(fields);
      _dataLogger.WriteLine();
      // Reset so the next line starts without a leading comma.
      _isFirstFieldOfLine = true;
      if (FlushEachLine)
      {
        Flush();
      }
    }

    // Writes each field, with the appropriate commas
    public void WriteField(object field)
    {
      if (_isFirstFieldOfLine)
      {
        _isFirstFieldOfLine = false;
      }
      else
      {
        _dataLogger.Write(", ");
      }

      if (field is double)
      {
        var dbl = (double) field;
        _dataLogger.Write(StringUtil.FormatDoubleStrict(dbl));
      }
      else
      {
        _dataLogger.Write(field.ToString());
      }
    }

    public void WriteFields(params object[] fields)
    {
      foreach (var field in fields)
      {
        WriteField(field);
      }
    }

    public void Flush()
    {
      _dataLogger.Flush();
    }

    private StreamWriter _dataLogger;
    private bool _isFirstFieldOfLine = true;
    private bool _hasWrittenHeader = false;
  }
}

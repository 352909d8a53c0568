using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;

namespace DraleLix.GMAS.MMCLibDotNET.ProfilerSimulator
{
    /// <summary>
    /// The client end of the profiler simulator server's named pipe: one text line per request,
    /// one text line per reply.
    /// </summary>
    public class NamedPipeClient : IDisposable
    {
        private NamedPipeClientStream _pipe;
        private StreamReader _reader;
        private StreamWriter _writer;

        public NamedPipeClient() { }

        public NamedPipeClient(string pipeName, int timeout)
        {
            Connect(pipeName, timeout);
        }

        public bool IsConnected { get { return _pipe != null && _pipe.IsConnected; } }

        public bool Connect(string pipeName, int timeoutMs)
        {
            Dispose();
            _pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut);
            try
            {
                _pipe.Connect(timeoutMs);
            }
            catch (TimeoutException)
            {
                return false;
            }
            _reader = new StreamReader(_pipe, Encoding.UTF8);
            _writer = new StreamWriter(_pipe, new UTF8Encoding(false)) { AutoFlush = true };
            return true;
        }

        /// <summary>
        /// Sends one line and waits up to timeout ms for the reply line; null when none came.
        /// </summary>
        public string SendRequest(string text, int timeout)
        {
            _writer.WriteLine(text);
            Task<string> read = _reader.ReadLineAsync();
            return read.Wait(timeout) ? read.Result : null;
        }

        /// <summary>
        /// Sends one line without waiting for an answer; returns what was sent.
        /// </summary>
        public string WriteLine(string text)
        {
            _writer.WriteLine(text);
            return text;
        }

        public void Dispose()
        {
            _pipe?.Dispose();
            _pipe = null;
        }
    }

    /// <summary>
    /// XML text of the structs the pipe protocol carries, on one line so that it fits the
    /// line-based requests.
    /// </summary>
    public static class PipeClientXmlSerializer
    {
        public static string SerializeStruct<T>(T value)
        {
            try
            {
                var sb = new StringBuilder();
                var settings = new XmlWriterSettings { OmitXmlDeclaration = true, Indent = false, NewLineHandling = NewLineHandling.Entitize };
                using (var w = XmlWriter.Create(sb, settings))
                    new XmlSerializer(typeof(T)).Serialize(w, value);
                return sb.ToString();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static bool DeserializeStruct<T>(string text, out T value)
        {
            try
            {
                using (var r = new StringReader(text))
                    value = (T)new XmlSerializer(typeof(T)).Deserialize(r);
                return true;
            }
            catch (Exception)
            {
                value = default(T);
                return false;
            }
        }
    }

    /// <summary>
    /// The client-side failures of a profiler simulator request, below the simulator's own codes.
    /// </summary>
    public static class INT_ERROR_TYPE
    {
        public const int PROF_SIM_NO_ERROR = 0;
        public const int PROF_SIM_INTERNAL_ERROR = -1;
        public const int PROF_SIM_PIPE_CLIENT_ERROR = -2;
        public const int PROF_SIM_PARAM_ILLEGAL_DATA = -3;
        public const int PROF_SIM_DESERIALIZATION_ERROR = -4;
        public const int PROF_SIM_TIMEOUT_ERROR = -5;
    }
}

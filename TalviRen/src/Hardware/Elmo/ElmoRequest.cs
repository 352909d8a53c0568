using System.Text;

namespace TalviRen.Hardware.Elmo
{
    /// <summary>
    /// One text command to a drive and its reply. The drive echoes the command up to a carriage
    /// return, then sends the response up to a semicolon; a response that starts with '?' is an
    /// error, and digits after the '?' give the drive's error code.
    /// </summary>
    public class ElmoRequest
    {
        public enum ResponseType
        {
            String,
            Integer,
            Double,
            Empty
        }

        public ElmoRequest(string command, ResponseType expectedResponseType)
        {
            Command = command;
            ExpectedResponseType = expectedResponseType;
        }

        public string Command { get; private set; }
        public ResponseType ExpectedResponseType { get; private set; }

        /// <summary>Bytes before the carriage return; null until the echo has arrived.</summary>
        public byte[] EchoBytes;

        /// <summary>Bytes before the semicolon; null until the response has arrived.</summary>
        public byte[] ResponseBytes;

        public bool HasResponse => ResponseBytes != null;

        public bool IsError => HasResponse && ResponseBytes.Length > 0 && ResponseBytes[0] == (byte)'?';

        public string ResponseAsString => HasResponse ? Encoding.ASCII.GetString(ResponseBytes) : null;

        public int ResponseAsInt
        {
            get
            {
                ThrowIfError();
                return int.Parse(ResponseAsString.Trim(), System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public double ResponseAsDouble
        {
            get
            {
                ThrowIfError();
                return StringUtil.ParseDoubleStrict(ResponseAsString);
            }
        }

        /// <summary>
        /// Throws ElmoException if no response has arrived, the drive reported an error, or the
        /// response does not read as the expected type.
        /// </summary>
        public void ThrowIfError()
        {
            if (!HasResponse)
                throw new ElmoException("No response to command '" + Command + "'");
            if (IsError)
            {
                string text = ResponseAsString.Substring(1);
                if (int.TryParse(text, out int code))
                    throw new ElmoException("Command '" + Command + "' failed: " + ElmoErrorCodes.GetDescription(code), code);
                throw new ElmoException("Command '" + Command + "' failed");
            }
            string s = ResponseAsString.Trim();
            bool ok = true;
            switch (ExpectedResponseType)
            {
                case ResponseType.Integer: ok = int.TryParse(s, out _); break;
                case ResponseType.Double: ok = StringUtil.TryParseDoubleStrict(s, out _); break;
                case ResponseType.Empty: ok = s.Length == 0; break;
            }
            if (!ok)
                throw new ElmoException("Unexpected response '" + s + "' to command '" + Command + "'");
        }

        public override string ToString()
        {
            return Command + " -> " + (ResponseAsString ?? "(no response)");
        }
    }
}

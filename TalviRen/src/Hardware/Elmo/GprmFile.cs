/*
 * Loads and writes drive parameter files made of "% Prefix: value" header lines and "name=value"
 * parameter lines. Read sends header lines to ParseHeaderLine, which fills the public header
 * fields. Parameter lines go into an ordered dictionary, so they are written back in file order.
 * ToString rebuilds the text from the header fields and then the parameters. Nonzero CA[41]–CA[44]
 * values are written as 0 in place and repeated with their real values at the end.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using TalviRen.Datastruct;

namespace TalviRen.Hardware.Elmo
{
    public class GprmFile
    {
        /*** OrderedDictionary is used to preserve line order and content during
         * saving and loading. 
         * 
         * We don't want to interfere with someone else's GPRM file format,
         * and certainly don't want to reorganize it. This ordered dictionary 
         * makes that possible.
         * 
         * The one restriction is that each line contains only one parameter.
         * This is probably fine.
         * 
         * Additionally, array parameters such as UF[3] are compared exactly,
         * without normalizing the number of whitespace characters around the
         * brackets.
         */
        TalviRen.Datastruct.OrderedDictionary<string, string> _orderedValues;

        /// <summary>
        /// Header prefixes used for both parsing and writing, so a change here alters which lines
        /// Read recognises and what ToString emits.
        /// </summary>
        private const string HeaderDriveFWVersion = "Drive FW Version";
        private const string HeaderSerialNumber = "Serial Number";
        private const string HeaderPAL = "PAL";
        private const string HeaderUploadDate = "Upload date";
        private const string HeaderCRC = "CRC";
        private const string HeaderID = "ID";

        public string DriveFirmwareVersion = null;
        public string SerialNumber = null;
        public string PalVersion = null;
        public string CRC = null;
        public string UploadDate = null;
        /// <summary>
        /// Filled from the file's ID header, but CreateHeaderString always writes "0" and ignores
        /// this field.
        /// </summary>
        public string ID = "0";

        public GprmFile()
        {
            _orderedValues = new OrderedDictionary<string, string>();
        }

        public ICollection<string> OrderedKeys
        {
            get
            {
                return _orderedValues.Keys;
            }
        }

        /// <summary>
        /// Leading whitespace is trimmed. Blank lines are skipped, lines starting with "%" are
        /// treated as headers, and any other line is kept only if it holds exactly one "=".
        /// </summary>
        public static GprmFile Read(string filePath)
        {
            GprmFile result = new GprmFile();

            string[] lines = File.ReadAllLines(filePath);
            foreach (string rawLine in lines)
            {
                string line = rawLine.TrimStart();
                if (line.Length == 0)
                {
                    continue;
                }

                if (line.StartsWith("%"))
                {
                    result.ParseHeaderLine(line);
                }
                else
                {
                    // A line such as "A=B=C", or text with no "=", splits into a token count other
                    // than 2 and is dropped, so it is lost when the file is saved again.
                    string[] tokens = line.Split('=');
                    if (tokens.Length != 2)
                    {
                        continue;
                    }

                    string left = tokens[0].Trim();
                    string right = tokens[1].Trim();

                    // Keys and values are trimmed, so "KP[2] = 5" is stored as key "KP[2]" and
                    // value "5". A repeated key overwrites the earlier value.
                    result._orderedValues[left] = right;
                }
            }

            return result;
        }

        /// <summary>
        /// Uses a 12-hour clock with an AM/PM designator, so 14:05:09 becomes "02:05:09 PM" under
        /// an English culture. The date separator and designator come from the current culture.
        /// </summary>
        public static string FormatUploadTime(DateTime localTime)
        {
            // MM/DD/YYYY HH:MM:SS AM/PM
            return localTime.ToString("MM/dd/yyyy hh:mm:ss tt");
        }

        public void SetUploadTimeToNow()
        {
            UploadDate = FormatUploadTime(DateTime.Now);
        }

        public void Save(string filename)
        {
            File.WriteAllText(filename, this.ToString());
        }

        /// <summary>
        /// Lines that do not match are ignored, as are prefixes other than the six known ones.
        /// Prefixes are compared without regard to case.
        /// </summary>
        public void ParseHeaderLine(string line)
        {
            // The first group is greedy, so "% A: B: C" yields prefix "A: B" and value "C". A
            // space is required after "%" and after the colon.
            string pattern = "% (.*): (.*)";
            Match m = Regex.Match(line, pattern);

            if (!m.Success)
            {
                return;
            }

            string prefix = m.Groups[1].Value;
            string value = m.Groups[2].Value;

            StringComparison comparison = StringComparison.InvariantCultureIgnoreCase;
            if (prefix.Equals(HeaderDriveFWVersion, comparison))
            {
                DriveFirmwareVersion = value;
            }
            else if (prefix.Equals(HeaderSerialNumber, comparison))
            {
                SerialNumber = value;
            }
            else if (prefix.Equals(HeaderPAL, comparison))
            {
                PalVersion = value;
            }
            else if (prefix.Equals(HeaderUploadDate, comparison))
            {
                UploadDate = value;
            }
            else if (prefix.Equals(HeaderCRC, comparison))
            {
                CRC = value;
            }
            else if (prefix.Equals(HeaderID, comparison))
            {
                ID = value;
            }
        }

        public string CreateHeaderString()
        {
            StringBuilder sb = new StringBuilder();

            // Null fields are left out entirely, so a file read without, say, a CRC header is
            // written back without one.
            Action<string, string> cond = delegate (string prefix, string value)
            {
                if (value != null)
                {
                    sb.AppendLine("% " + prefix + ": " + value);
                }
            };

            cond(HeaderDriveFWVersion, DriveFirmwareVersion);
            cond(HeaderSerialNumber, SerialNumber);
            cond(HeaderPAL, PalVersion);
            cond(HeaderUploadDate, UploadDate);
            cond(HeaderCRC, CRC);
            cond(HeaderID, "0"); // useless tag..

            return sb.ToString();
        }

        /// <summary>
        /// Headers come first, then each parameter in stored order. This is the text that Save
        /// writes.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(CreateHeaderString());

            // Keys must match exactly, so "CA[ 42 ]" is not treated as one of these.
            string[] eeReserved = { "CA[41]", "CA[42]", "CA[43]", "CA[44]" };
            List<string> pendingKeyValuePairs = new List<string>();

            foreach (KeyValuePair<string, string> pair in _orderedValues)
            {
                string line = pair.Key + "=" + pair.Value;
                // can't save directly to EE_RESERVED register. store for later.
                if (eeReserved.Contains(pair.Key) && pair.Value != "0")
                {
                    // schedule some string for later
                    // now, overwrite line with a safe value
                    pendingKeyValuePairs.Add(line);
                    // For example, CA[42]=7 is written as "CA[42]=0" in its original position, and
                    // "CA[42]=7" is appended after all other parameters.
                    line = pair.Key + "=0";
                }

                sb.AppendLine(line);
            }

            // now we write the EE_RESERVED values 
            foreach (string line in pendingKeyValuePairs)
            {
                sb.AppendLine(line);
            }

            return sb.ToString();
        }

        // formats array index for retrieving registers or parameters by name.
        // does not verify that the array exists.
        public static string MakeArrayName(string baseName, int index)
        {
            // For example, ("KP", 2) gives "KP[2]", while a negative index returns the bare base
            // name.
            if (index < 0)
            {
                return baseName;
            }
            else
            {
                return string.Format("{0}[{1}]", baseName, index);
            }
        }

        /// <summary>
        /// With an index, the lookup uses the "base[index]" form built by MakeArrayName. Only exact
        /// key text matches.
        /// </summary>
        public bool HasName(string baseName, int index = -1)
        {
            if (index < 0)
            {
                return _orderedValues.ContainsKey(baseName);
            }
            else
            {
                return HasName(MakeArrayName(baseName, index));
            }
        }

        /// <summary>
        /// The name is built the same way as in HasName; HasName can be used to check for presence
        /// first.
        /// </summary>
        public string GetString(string baseName, int index = -1)
        {
            string name = MakeArrayName(baseName, index);
            return _orderedValues[name];
        }

        /// <summary>
        /// The stored text is parsed with StringUtil.ParseDoubleStrict, so the value written in the
        /// file decides the result.
        /// </summary>
        public double GetDouble(string baseName, int index = -1)
        {
            string raw = GetString(baseName, index);
            return StringUtil.ParseDoubleStrict(raw);
        }

        public void SetString(string name, string value)
        {
            _orderedValues[name] = value;
        }

        public void SetInt(string name, int value)
        {
            _orderedValues[name] = value.ToString();
        }

        public void SetDouble(string name, double value)
        {
            // Formats the value with ElmoCommSession.FormatDouble, the same formatter the session
            // code provides.
            _orderedValues[name] = ElmoCommSession.FormatDouble(value);
        }

    }
}

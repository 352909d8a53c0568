/*
 * Parses a text drive command into an SDO object index, a subindex and an optional value, and
 * decides whether it is a read or a write. The first Convert matches the text with regular
 * expressions and derives the index, either from a four-digit object reference read as hex or from
 * a two-character mnemonic mapped by ConvertCmdToIndex. The other Convert and ConvertEx call it,
 * then parse the value as int/float or long/double. A command without '=value' is a read (service
 * 2); one with it is a write (service 1).
 */
using System.Globalization;
using System.Text.RegularExpressions;
using DraleLix.Common.EASComponents.Recording;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public static class CommandToSdoObjectIdConverter
    {
        /// <summary>
        /// The SDO service of a converted command: 1 writes (download), 2 reads (upload).
        /// </summary>
        public enum SDOCommandType : byte
        {
            DOWNLOAD = 1,
            UPLOAD = 2
        }

        /// <summary>
        /// Returns false with index and subIndex zeroed when the text does not match. Otherwise
        /// valueToSet holds the text after '=', which is empty for a read, and subIndex is 1 when
        /// no [n] is given.
        /// </summary>
        public static bool Convert(
            string command,
            DriveHardwareType driveType,
            out int index,
            out int subIndex,
            out string valueToSet)
        {
            valueToSet = null;

            string axisPattern = string.Empty;
            string commandPattern = @"(?<index>[a-zA-Z][a-zA-Z1-8])";
            string subIndexPattern = @"(\[(?<subIndex>\d{1,3})\])";
            // The whole '= value' group is optional; the value takes an optional sign, digits, an
            // optional fraction and an optional exponent, with spaces allowed around '='.
            string setValuePattern = @"(\s*\=\s*(?<value>[\-\+]?\d+(\.\d+)?([e|E][\-\+]?\d+)?))?";
            Match m = null;
            bool isGmbus = false;
            // gmas
            if (driveType == DriveHardwareType.GAS)
            {
                // Only GAS drives accept the object form, such as 'OJ.2010[3]' or 'oh.2010[3]=5';
                // here the subindex brackets are required, unlike in the mnemonic form.
                string gmasPattern = @"(O|o)(J|j|H|h)\.(?<index>\d{4})";
                Regex rgGmas = new Regex("^\\s*" + gmasPattern + subIndexPattern + setValuePattern + "\\s*$");
                if (rgGmas.IsMatch(command))
                {
                    isGmbus = true;
                    m = rgGmas.Match(command);
                }
                else
                {
                    // When the object form does not match, a GAS command may put an axis prefix
                    // such as 'AX2.' in front of the mnemonic.
                    axisPattern = @"((A|a)(X|x)(?<axisIndex>\d)\.)?";
                }
            }

            if (!isGmbus)
            {
                // command : <index as sequence of chars>[subIdx]=value
                Regex rg = new Regex("^\\s*" + axisPattern + commandPattern + subIndexPattern + "?" + setValuePattern + "\\s*$");

                if (!rg.IsMatch(command))
                {
                    index = 0;
                    subIndex = 0;
                    return false;
                }
                m = rg.Match(command);
            }

            string strIndex = m.Result("${index}");
            string strSubIndex = m.Result("${subIndex}");

            valueToSet = m.Result("${value}");

            if (isGmbus)
            {
                // The four digits are read as hex, so 'OJ.2010' gives index 0x2010.
                index = ushort.Parse(strIndex, NumberStyles.HexNumber);
            }
            else
            {
                index = ConvertCmdToIndex(strIndex[0], strIndex[1], driveType);

                if (driveType == DriveHardwareType.GAS)
                {
                    string axisId = m.Result("${axisIndex}");
                    // A missing axis prefix counts as axis 1 and adds nothing; each further axis
                    // moves the index by 0x800, so 'AX2.PX' gives 0x323D + 0x800 = 0x3A3D.
                    int axis = string.IsNullOrEmpty(axisId) ? 1 : int.Parse(axisId);
                    index += 0x800 * (axis - 1);
                }
            }

            subIndex = string.IsNullOrEmpty(strSubIndex) ? 1 : int.Parse(strSubIndex);
           
            return true;
        }

        public static bool Convert(
            string command,
            DriveHardwareType driveType,
            out ushort index,
            out byte subIndex,
            out byte service,
            out int iVal,
            out float fVal,
            out bool isIntVal)
        {
            int intIndex, intSubIndex;
            string strVal;
            if (!Convert(command, driveType, out intIndex, out intSubIndex, out strVal))
            {
                index = 0;
                subIndex = 0;
                service = 0;
                iVal = 0;
                fVal = 0;
                isIntVal = false;
                return false;
            }

            index = (ushort)intIndex;
            subIndex = (byte)intSubIndex;
            // A value without '.' takes the integer path; the empty value of a read also passes
            // this test, but isIntVal is set back to false just below.
            isIntVal = !strVal.Contains(".");
            
            if (string.IsNullOrEmpty(strVal))
            {
                service = 2;    // read
                iVal = 0;
                fVal = 0;
                isIntVal = false;
            }
            else
            {
                service = 1;    // write

                if (isIntVal)
                {
                    fVal = 0;
                    // On a parse failure the method returns false with index, subIndex and service
                    // already filled and the failed value set to -1.
                    if (!int.TryParse(strVal, out iVal))
                    {
                        iVal = -1;
                        return false;
                    }
                }
                else
                {
                    iVal = 0;
                    if (!float.TryParse(strVal, NumberStyles.Float, CultureInfo.InvariantCulture, out fVal))
                    {
                        fVal = -1;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Works like the float overload, but parses the value as long or double, so integers
        /// beyond the int range keep their full value.
        /// </summary>
        public static bool ConvertEx(
            string command,
            DriveHardwareType driveType,
            out ushort index,
            out byte subIndex,
            out byte service,
            out long iVal,
            out double dVal,
            out bool isIntVal)
        {
            int intIndex, intSubIndex;
            string strVal;
            if (!Convert(command, driveType, out intIndex, out intSubIndex, out strVal))
            {
                index = 0;
                subIndex = 0;
                service = 0;
                iVal = 0;
                dVal = 0;
                isIntVal = false;
                return false;
            }

            index = (ushort)intIndex;
            subIndex = (byte)intSubIndex;
            isIntVal = !strVal.Contains(".");

            if (string.IsNullOrEmpty(strVal))
            {
                service = 2;    // read
                iVal = 0;
                dVal = 0;
                isIntVal = false;
            }
            else
            {
                service = 1;    // write

                if (isIntVal)
                {
                    dVal = 0;
                    if (!long.TryParse(strVal, out iVal))
                    {
                        iVal = -1;
                        return false;
                    }
                }
                else
                {
                    iVal = 0;
                    if (!double.TryParse(strVal, NumberStyles.Float, CultureInfo.InvariantCulture, out dVal))
                    {
                        dVal = -1;
                        return false;
                    }
                }
            }
            return true;
        }

        private static ushort ConvertCmdToIndex(char char1, char char2, DriveHardwareType driveType)
        {
            char1 = char.ToUpper(char1);
            char2 = char.ToUpper(char2);

            if (driveType == DriveHardwareType.GAS)
            {
                // Both characters are upper-cased first. For GAS each first letter owns 36 (0x24)
                // slots, and the second character counts 0 to 9 for digits and 10 to 35 for
                // letters: 'PX' gives 0x3000 + 15*36 + 33 = 0x3000 + 0x21C + 0x21 = 0x323D.
                return (ushort)(0x3000 +
                    0x24 * (char1 - 'A') +
                    ((char2 - '0') - (char2 > '9' ? 7 : 0)));
            }
            else
            {
                // Other drives use 26 slots per first letter and count the second character from
                // 'A': 'PX' gives 0x3000 + 15*26 + 23 = 0x3000 + 0x186 + 0x17 = 0x319D.
                return (ushort)(0x3000 + (0x1a * (char1 - 'A')) + (char2 - 'A'));
            }
        }
    }
}

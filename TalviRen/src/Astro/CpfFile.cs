/*
 * Reads line-oriented CPF prediction text from a file, string, stream or reader into a CpfFile by
 * dispatching each line on its leading record tag to a per-type Parse method. Position records
 * (type 10) are kept in file order, and GetPositionForJD picks the latest one at or before a
 * requested Julian Day without interpolating. CreateArrays then copies the records into parallel
 * time and coordinate arrays. Every format problem is reported as a CpfFormatException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace TalviRen.Astro
{
    public class CpfFile
    {
        /// <summary>
        /// Filled in file order by FromReader; the header fields stay null when their line is
        /// absent.
        /// </summary>
        public List<CpfRecord10> Positions = new List<CpfRecord10>();
        public CpfHeader1 Header1;
        public CpfHeader2 Header2;
        public CpfHeader5 Header5;
        /// <summary>
        /// These four arrays stay null until CreateArrays is called and share one index per
        /// position record.
        /// </summary>
        public double[] SecondsPastFirstEntry;
        public double[] XPositions;
        public double[] YPositions;
        public double[] ZPositions;

        private CpfFile()
        {
            // deliberately hidden, use FromFile() or FromString()
        }

        public static CpfFile FromFile(string filePath)
        {
            // FromStream's StreamReader disposes the stream when it finishes, and this using
            // disposes it again on exit.
            using (var cpfFileStream = File.OpenRead(filePath))
            {
                return FromStream(cpfFileStream);
            }
        }

        public static CpfFile FromString(string cpfString)
        {
            using (var sr = new StringReader(cpfString))
            {
                return FromReader(sr);
            }
        }

        public static CpfFile FromStream(Stream stream)
        {
            using (var sr = new StreamReader(stream))
            {
                return FromReader(sr);
            }
        }

        /// <summary>
        /// Repeated H1, H2 or H5 lines overwrite the earlier ones, so the last one wins. The tags
        /// "10 ", "H1 ", "H2 " and "H5 " need a trailing space, while H9 and 99 must make up the
        /// whole trimmed line; a blank line matches neither and throws.
        /// </summary>
        public static CpfFile FromReader(TextReader reader)
        {
            var file = new CpfFile();
            
            while(true)
            {
                var s = reader.ReadLine();
                if (s == null)
                    break;

                if (s.StartsWith("10 "))
                {
                    var record = CpfRecord10.Parse(s);
                    file.Positions.Add(record);
                }
                else if (s.StartsWith("H1 "))
                {
                    file.Header1 = CpfHeader1.Parse(s);
                }
                else if (s.StartsWith("H2 "))
                {
                    file.Header2 = CpfHeader2.Parse(s);
                }
                else if (s.StartsWith("H5 "))
                {
                    file.Header5 = CpfHeader5.Parse(s);
                }
                else if (s.Trim() == "H9")
                {
                    // no defined format for this record, just ignore it
                    continue;
                }
                else if (s.Trim() == "99")
                {
                    // end of file marker, ignore it
                    continue;
                }
                else
                {
                    // anything else, throw an exception
                    throw new CpfFormatException("Unrecognized CPF record type in line: '" + s + "'");
                }
            }
            // Guarantees Positions[0] exists, which GetPositionForJD and CreateArrays index
            // without checking.
            if (file.Positions.Count == 0)
            {
                throw new CpfFormatException("CPF file must have at least 1 Position record (type 10)");
            }

            return file;
        }

        /// <summary>
        /// Returns the last record whose MJD is not later than the request, assuming the records
        /// are in ascending time. With records at MJD 60000.0 and 60000.5, a jd of 2460000.75 gives
        /// cpfMjd 60000.25, and the first record is returned.
        /// </summary>
        public CpfRecord10 GetPositionForJD(double jd)
        {
            // our MJD is referenced relative to a different time base,
            // so convert before doing time comparisons.
            double cpfMjd = jd - (2400000 + 0.5);

            // Seeded with the first record, so a time before every entry returns that record.
            CpfRecord10 prevPos = Positions[0];
            foreach (var pos in Positions)
            {
                if (pos.MJD > cpfMjd)
                {
                    return prevPos;
                }

                prevPos = pos;
            }

            // just return the last position.
            // Note that orbit prediction will go bad if the time base requested is past the final entry.
            // I do not recomend doing this, but we'll do something reasonable here.
            return prevPos;
        }

        /// <summary>
        /// Must be called again after Positions changes. A record half a day after the first gets
        /// 43200 seconds.
        /// </summary>
        public void CreateArrays()
        {
            int count = Positions.Count;
            SecondsPastFirstEntry = new double[count];
            XPositions = new double[count];
            YPositions = new double[count];
            ZPositions = new double[count];

            var firstJd = Positions[0].JD;
            for (int i = 0; i < count; ++i)
            {
                SecondsPastFirstEntry[i] = (Positions[i].JD - firstJd) * 60 * 60 * 24;
                XPositions[i] = Positions[i].GeocentricXMeters;
                YPositions[i] = Positions[i].GeocentricYMeters;
                ZPositions[i] = Positions[i].GeocentricZMeters;
            }
        }
    }

    /*
     
     CPF file format records:
     
     H1 - header text records
     H2 - additional detail
     H5 - reflector position relative to center of mass for center of mass corrections

     10: postion vector entry

    H1 CPF 1 SP3-C 2000 8 10 00 385 TOPEX_CN TOPEX_CN_file_Consolid"99t9912.Z"
     */


    public class CpfHeader1
    {
        public int FormatVersion;
        public string EphemerisSource;
        public int Year;
        public int Month;
        public int Day;
        public int Hour;
        public int SequenceNumber;
        public string TargetName;
        public string Notes;
        public DateTime CreationDateUtc;

        /// <summary>
        /// After trimming, the line is split on runs of spaces. Fields are: 1 the literal CPF, 2
        /// the version (must be 1), 3 the ephemeris source, 4 to 7 year, month, day and hour, 8 the
        /// sequence number, 9 the target, and 10 the notes.
        /// </summary>
        public static CpfHeader1 Parse(string line)
        {
            var header = new CpfHeader1();

            var fields = Regex.Split(line.Trim(), " +");
            if (fields.Length < 10)
            {
                throw new CpfFormatException(String.Format("H1 header should have at least 10 fields, but only found {0}", fields.Length));
            }

            var id = fields[0];
            var format = fields[1];
            if (format != "CPF")
            {
                throw new CpfFormatException("H1 header should begin with the text 'CPF', but found '" + format + "'");
            }

            if (!Int32.TryParse(fields[2], out header.FormatVersion))
            {
                throw new CpfFormatException("H1 header did not include valid format version");
            }
            if (header.FormatVersion != 1)
            {
                throw new CpfFormatException("Only format version 1 is currently supported");
            }

            header.EphemerisSource = fields[3];
            var success = true;
            // The && stops at the first bad field, leaving the later date parts at 0 before the
            // throw.
            success = success && Int32.TryParse(fields[4], out header.Year);
            success = success && Int32.TryParse(fields[5], out header.Month);
            success = success && Int32.TryParse(fields[6], out header.Day);
            success = success && Int32.TryParse(fields[7], out header.Hour);
            if (!success)
            {
                throw new CpfFormatException("Invalid numeric date values in H1 header");
            }

            // The DateTime constructor rejects impossible values such as month 13 or hour 24; that
            // error is rethrown as a format error that keeps only its message.
            try
            {
                header.CreationDateUtc = new DateTime(header.Year, header.Month, header.Day, header.Hour, 0, 0, DateTimeKind.Utc);
            }
            catch (Exception ex)
            {
                throw new CpfFormatException("Invalid date values in H1 header: " + ex.Message);
            }

            if (!Int32.TryParse(fields[8], out header.SequenceNumber))
            {
                throw new CpfFormatException("Invalid sequence number in H1 header");
            }

            header.TargetName = fields[9];

            header.Notes = "";
            // Because the split is on spaces, Notes holds only the first word after the target,
            // and any further words are dropped.
            if (fields.Length > 10)
            {
                header.Notes = fields[10];
            }

            return header;
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.AppendLine("Ephemeris source: '" + EphemerisSource + "'");
            sb.AppendLine(String.Format("Creation date: '{0}'", CreationDateUtc));
            sb.AppendLine(String.Format("Sequence number: '{0}'", SequenceNumber));
            sb.AppendLine("Target name: '" + TargetName + "'");
            sb.AppendLine("Notes: '" + Notes + "'");

            return sb.ToString();
        }
    }

    public class CpfHeader2
    {
        public int CosparId;
        public int Sic;
        public int NoradId;
        public int StartingYearUtc;
        public int StartingMonthUtc;
        public int StartingDayUtc;
        public int StartingHourUtc;
        public int StartingMinuteUtc;
        public int StartingSecondUtc;
        public int EndingYearUtc;
        public int EndingMonthUtc;
        public int EndingDayUtc;
        public int EndingHourUtc;
        public int EndingMinuteUtc;
        public int EndingSecondUtc;
        public int SecondsBetweenEntries;
        public int TivCompatibility;
        public int TargetType;
        public int ReferenceFrame;
        public int RotationAngleType;
        public int CenterOfMassCorrection;

        /// <summary>
        /// Requires exactly 22 space-separated fields, and fields 1 to 21 must be integers. The tag
        /// in field 0 is not checked here. Parse failures and overflows are rewrapped with their
        /// message only, without the inner exception.
        /// </summary>
        public static CpfHeader2 Parse(string line)
        {
            var header = new CpfHeader2();

            var fields = Regex.Split(line.Trim(), " +");
            if (fields.Length != 22)
            {
                throw new CpfFormatException(String.Format("H2 header should have 22 fields, but found {0}", fields.Length));
            }

            try
            {
                header.CosparId = Int32.Parse(fields[1]);
                header.Sic = Int32.Parse(fields[2]);
                header.NoradId = Int32.Parse(fields[3]);
                header.StartingYearUtc = Int32.Parse(fields[4]);
                header.StartingMonthUtc = Int32.Parse(fields[5]);
                header.StartingDayUtc = Int32.Parse(fields[6]);
                header.StartingHourUtc = Int32.Parse(fields[7]);
                header.StartingMinuteUtc = Int32.Parse(fields[8]);
                header.StartingSecondUtc = Int32.Parse(fields[9]);
                header.EndingYearUtc = Int32.Parse(fields[10]);
                header.EndingMonthUtc = Int32.Parse(fields[11]);
                header.EndingDayUtc = Int32.Parse(fields[12]);
                header.EndingHourUtc = Int32.Parse(fields[13]);
                header.EndingMinuteUtc = Int32.Parse(fields[14]);
                header.EndingSecondUtc = Int32.Parse(fields[15]);
                header.SecondsBetweenEntries = Int32.Parse(fields[16]);
                header.TivCompatibility = Int32.Parse(fields[17]);
                header.TargetType = Int32.Parse(fields[18]);
                header.ReferenceFrame = Int32.Parse(fields[19]);
                header.RotationAngleType = Int32.Parse(fields[20]);
                header.CenterOfMassCorrection = Int32.Parse(fields[21]);

                return header;
            }
            catch (Exception ex)
            {
                throw new CpfFormatException("Invalid numeric value in H2 header: " + ex.Message);
            }
        }
    }

    public class CpfHeader5
    {
        public double CenterOfMassToReflectorMeters;

        public static CpfHeader5 Parse(string line)
        {
            // The tag is checked before the count; Regex.Split always returns at least one
            // element, so fields[0] exists even for an empty line.
            var fields = Regex.Split(line.Trim(), " +");
            if (fields[0] != "H5")
            {
                throw new CpfFormatException("Expected record of type 'H5', but got '" + fields[0] + "'");
            }

            if (fields.Length != 2)
            {
                throw new CpfFormatException(String.Format("CPF record type H5 must have 2 fields, but found {0}", fields.Length));
            }

            var rec = new CpfHeader5();
            try
            {
                rec.CenterOfMassToReflectorMeters = StringUtil.ParseDoubleStrict(fields[1]);
            }
            catch (Exception ex)
            {
                throw new CpfFormatException("Error parsing line: " + ex.Message + " (line: '" + line + "')");
            }

            return rec;
        }
    }

    public class CpfRecord10
    {
        public int DirectionFlag;
        public int IntMJD;
        public double SecondsOfDayUtc;
        public int LeapSecondFlag;
        public double GeocentricXMeters;
        public double GeocentricYMeters;
        public double GeocentricZMeters;

        /// <summary>
        /// Field layout: 1 the direction flag, 2 the integer MJD, 3 the seconds of day, 4 the leap
        /// second flag, and 5 to 7 the geocentric X, Y and Z in meters.
        /// </summary>
        public static CpfRecord10 Parse(string line)
        {
            var fields = Regex.Split(line.Trim(), " +");
            if (fields[0] != "10")
            {
                throw new CpfFormatException("Expected record of type '10', but got '" + fields[0] + "'");
            }

            if (fields.Length != 8)
            {
                throw new CpfFormatException(String.Format("CPF record type 10 must have 8 fields, but found {0}", fields.Length));
            }

            var rec = new CpfRecord10();
            try
            {
                rec.DirectionFlag = Int32.Parse(fields[1]);
                rec.IntMJD = Int32.Parse(fields[2]);
                rec.SecondsOfDayUtc = StringUtil.ParseDoubleStrict(fields[3]);
                rec.LeapSecondFlag = Int32.Parse(fields[4]);
                rec.GeocentricXMeters = StringUtil.ParseDoubleStrict(fields[5]);
                rec.GeocentricYMeters = StringUtil.ParseDoubleStrict(fields[6]);
                rec.GeocentricZMeters = StringUtil.ParseDoubleStrict(fields[7]);
            }
            catch (Exception ex)
            {
                throw new CpfFormatException("Error parsing line: " + ex.Message + " (line: '" + line + "')");
            }

            return rec;
        }

        /// <summary>
        /// Adds the day fraction to the integer day; 43200 seconds gives MJD n.5, and JD adds
        /// 2400000.5 to that.
        /// </summary>
        public double MJD { get { return (double)IntMJD + (SecondsOfDayUtc / (60 * 60 * 24)); } }
        public double JD { get { return MJD + (2400000 + 0.5); } }
    }

    [Serializable]
    public class CpfFormatException : Exception
    {
        public CpfFormatException() { }
        public CpfFormatException(string message) : base(message) { }
        public CpfFormatException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Serialization constructor required by the [Serializable] pattern.
        /// </summary>
        protected CpfFormatException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}

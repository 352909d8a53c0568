/*
 * Holds the servo assembly's configuration as public fields and converts it between a fixed binary
 * layout and text lines of the form Name=value. FromBytes reads the layout with
 * EndianStructParser, and ToBytes writes it with EndianStructBuilder in exactly the same field
 * order. Both switch to big endian for the latitude and tick-count block and then switch back.
 * FromCarFile sets fields by reflection from each line's name, so the field names themselves are
 * the text keys, and ToString(bool) writes those same names back out. SaveCarFile writes that text
 * form to disk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TalviRen.Datastruct;
using System.IO;
using System.Reflection;

namespace TalviRen.Hardware.CymeRa
{
    /// <summary>
    /// Contains all of the hardware configuration for the Axis Servo Assembly.  Can be read from and written to the
    /// Servo Pic, and exported / imported to *.CAR files.
    /// </summary>
    public class CymeRaConfigData
    {
        // 24 bytes little endian (including one padding byte):
        public int XRampSpeed;
        public int XBacklash;
        public short XErrorLimit;
        public short XPropBand;
        public short XIntegral;
        public short XDerivative;
        public short XOutLimit;
        public short XCurrentLimit;
        public short XIntegralLimit;
        /// <summary>
        /// In the binary form this byte is followed by one padding byte, so the X block fills
        /// offsets 0–23 and the Y block fills 24–47.
        /// </summary>
        public byte XBits;

        // 24 bytes little endian (including one padding byte):
        public int YRampSpeed;
        public int YBacklash;
        public short YErrorLimit;
        public short YPropBand;
        public short YIntegral;
        public short YDerivative;
        public short YOutLimit;
        public short YCurrentLimit;
        public short YIntegralLimit;
        public byte YBits;

        // 14 bytes little endian (including one padding byte):
        public byte ModuleAddress;
        /// <summary>
        /// ModuleAddress sits at offset 48 with a padding byte at 49, so this int starts at offset
        /// 50 and the platform block ends at 61.
        /// </summary>
        public int PlatformTrackingRate;
        public int PlatformUpDownAdjust;
        public int PlatformGoal;

        // 18 bytes big endian:
        public short Latitude; // The latitude... crazy.
        /// <summary>
        /// This big-endian block runs from offset 62 to 79: the 2-byte Latitude followed by four
        /// 4-byte counts.
        /// </summary>
        public int AzimuthEncoderTicksPerRev;
        public int AltitudeEncoderTicksPerRev;
        public int AzimuthMotorTicksPerRev;
        public int AltitudeMotorTicksPerRev;

        // 24 bytes little endian:
        public int XSlewRate;
        /// <summary>
        /// The six little-endian rate ints occupy offsets 80–103.
        /// </summary>
        public int YSlewRate;
        public int XPanRate;
        public int YPanRate;
        public int XGuideRate;
        public int YGuideRate;

        /// <summary>
        /// Each of these three bytes is followed by a padding byte in the binary form, giving 6
        /// bytes at offsets 104–109.
        /// </summary>
        public byte PicServoCommTimeout;
        public byte BaudRate;
        public byte ArgoNavisBits;


        // 18 bytes little endian (including two padding bytes):
        public int SpiralDistance;
        /// <summary>
        /// This block runs from offset 110, with two trailing padding bytes, so the whole layout
        /// totals 128 bytes before any checksum.
        /// </summary>
        public int SpiralSpeed;
        public int BacklashSpeed;  // This is a new variable; everything else in this group is the same as before.
        public int YPECFullTicks;


        #region CAR file methods

        /// <summary>
        /// Returns a new CymeRaConfigData from the given file path to a *.CAR file.
        /// <para/> Returns any warnings, if any occur.
        /// </summary>
        /// <param name="carFilePath">The path to the *.CAR file from which to read values.</param>
        public static CymeRaConfigData FromCarFile(string carFilePath, out string[] warnings)
        {
            // Any field that no line mentions keeps its default value of 0.
            var configData = new CymeRaConfigData();

            var warningsList = new List<string>();
            // File.ReadAllLines throws if the file can't be read, so no warnings are returned in
            // that case.
            string[] lines = File.ReadAllLines(carFilePath);
            foreach (string line in lines)
            {
                // This line is correct for AzMaster.car; for rcx400.car, its "Created by Class SCOPE_CONFIG".
                if(line.StartsWith("Created by Class"))
                {
                    continue;
                }

                // Only the whole line is trimmed, not each part. An empty line splits into a
                // single part, and a line with two '=' signs splits into three, so both give an
                // "Invalid line format" warning.
                string[] parts = line.Trim().Split('=');
                if (parts.Length != 2)
                {
                    warningsList.Add("Invalid line format: '{0}'".Fmt(line));
                    continue;
                }

                // Spaces around the name are kept, so "XBits =5" looks up "XBits " and is reported
                // as unrecognized, whereas int.TryParse accepts spaces around the number.
                string fieldName = parts[0];
                int value;
                if (!int.TryParse(parts[1], out value))
                {
                    warningsList.Add("Invalid number format: '{0}'".Fmt(line));
                    continue;
                }

                // GetField with no binding flags matches public fields by exact, case-sensitive
                // name. If a name appears twice, the later line overwrites the earlier value.
                var field = typeof (CymeRaConfigData).GetField(fieldName);
                if (field == null)
                {
                    warningsList.Add("Unrecognized entry: '{0}'".Fmt(fieldName));
                    continue;
                }

                // The casts below narrow the parsed int. In an unchecked context, 300 written to a
                // byte field becomes 44 and 70000 written to a short field becomes 4464, with no
                // warning.
                if (field.FieldType == typeof (short))
                {
                    field.SetValue(configData, (short)value);
                }
                else if (field.FieldType == typeof (byte))
                {
                    field.SetValue(configData, (byte)value);
                }
                else
                {
                    // All remaining fields are int, so the parsed value is stored unchanged.
                    field.SetValue(configData, value);
                }
            }

            warnings = warningsList.ToArray();
            return configData;
        }



        /// <summary>
        /// This form always uses "\n" line endings and the header line, unlike the plain
        /// ToString().
        /// </summary>
        public string ToCarFileString()
        {
            return ToString(true);
        }

        public void SaveCarFile(string filePath)
        {
            // File.WriteAllText replaces any existing file at the path.
            File.WriteAllText(filePath, ToCarFileString());
        }

        #endregion

        #region Bytes/Bitstring IO methods

        /// <summary>
        /// Returns a new CymeRa Config Data from the given bytes.
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static CymeRaConfigData FromBytes(byte[] bytes)
        {
            var configData = new CymeRaConfigData();

            // The parser reads the fields in sequence from the start of the array. The order below
            // must stay identical to ToBytes, or every later field shifts.
            var parser = new EndianStructParser(bytes, Endianness.LittleEndian);

            // Axis X & Y
            configData.XRampSpeed = parser.GetInt32();
            configData.XBacklash = parser.GetInt32();
            configData.XErrorLimit = parser.GetInt16();
            configData.XPropBand = parser.GetInt16();
            configData.XIntegral = parser.GetInt16();
            configData.XDerivative = parser.GetInt16();
            configData.XOutLimit = parser.GetInt16();
            configData.XCurrentLimit = parser.GetInt16();
            configData.XIntegralLimit = parser.GetInt16();
            configData.XBits = parser.GetByte();
            // The padding byte is read only to advance past it; its value is discarded, so it
            // can't round-trip.
            parser.GetByte();

            configData.YRampSpeed = parser.GetInt32();
            configData.YBacklash = parser.GetInt32();
            configData.YErrorLimit = parser.GetInt16();
            configData.YPropBand = parser.GetInt16();
            configData.YIntegral = parser.GetInt16();
            configData.YDerivative = parser.GetInt16();
            configData.YOutLimit = parser.GetInt16();
            configData.YCurrentLimit = parser.GetInt16();
            configData.YIntegralLimit = parser.GetInt16();
            configData.YBits = parser.GetByte();
            parser.GetByte();

            // This group puts its padding byte directly after the address, at offset 49, rather
            // than at the end of the group.
            configData.ModuleAddress = parser.GetByte();
            parser.GetByte();
            configData.PlatformTrackingRate = parser.GetInt32();
            configData.PlatformUpDownAdjust = parser.GetInt32();
            configData.PlatformGoal = parser.GetInt32();


            // For these 18 bytes the high byte comes first. For example, Latitude bytes 0x00 0x2A
            // read as 42 here, whereas little endian would read them as 10752.
            parser.Endianness = Endianness.BigEndian;
            configData.Latitude = parser.GetInt16();
            configData.AzimuthEncoderTicksPerRev = parser.GetInt32();
            configData.AltitudeEncoderTicksPerRev = parser.GetInt32();
            configData.AzimuthMotorTicksPerRev = parser.GetInt32();
            configData.AltitudeMotorTicksPerRev = parser.GetInt32();

            // The order must switch back before the rates, or every remaining int would be
            // byte-swapped.
            parser.Endianness = Endianness.LittleEndian;
            configData.XSlewRate = parser.GetInt32();
            configData.YSlewRate = parser.GetInt32();
            configData.XPanRate = parser.GetInt32();
            configData.YPanRate = parser.GetInt32();
            configData.XGuideRate = parser.GetInt32();
            configData.YGuideRate = parser.GetInt32();


            // Comm Settings
            configData.PicServoCommTimeout = parser.GetByte();
            // Each comm setting is followed by one discarded padding byte.
            parser.GetByte();
            configData.BaudRate = parser.GetByte();
            parser.GetByte();
            configData.ArgoNavisBits = parser.GetByte();
            parser.GetByte();

            // Backlash Parameters
            configData.SpiralDistance = parser.GetInt32();
            configData.SpiralSpeed = parser.GetInt32();
            configData.BacklashSpeed = parser.GetInt32();
            configData.YPECFullTicks = parser.GetInt32();
            // These are the two trailing padding bytes. A checksum appended by ToBytes(true) is
            // not read or checked here.
            parser.GetByte();
            parser.GetByte();

            return configData;
        }

        /// <summary>
        /// Returns the bytes corresponding to this <see cref="CymeRaConfigData"/> data structure.
        /// <para/> The bytes should be identical to that generated by the raw Pipeworks software.
        /// </summary>
        public byte[] ToBytes(bool includeChecksum)
        {
            // The builder appends the fields in order, so this sequence defines the 128-byte
            // layout that FromBytes expects.
            var builder = new EndianStructBuilder(Endianness.LittleEndian);

            // The value 255 is written to every padding position. FromBytes ignores padding, so
            // bytes read in and written out again may differ only at these positions.
            byte b = unchecked ((byte) -1);

            // Axis X & Y 
            builder.AddInt32(XRampSpeed);
            builder.AddInt32(XBacklash);
            builder.AddInt16(XErrorLimit);
            builder.AddInt16(XPropBand);
            builder.AddInt16(XIntegral);
            builder.AddInt16(XDerivative);
            builder.AddInt16(XOutLimit);
            builder.AddInt16(XCurrentLimit);
            builder.AddInt16(XIntegralLimit);
            builder.AddByte(XBits);
            builder.AddByte(b);

            builder.AddInt32(YRampSpeed);
            builder.AddInt32(YBacklash);
            builder.AddInt16(YErrorLimit);
            builder.AddInt16(YPropBand);
            builder.AddInt16(YIntegral);
            builder.AddInt16(YDerivative);
            builder.AddInt16(YOutLimit);
            builder.AddInt16(YCurrentLimit);
            builder.AddInt16(YIntegralLimit);
            builder.AddByte(YBits);
            builder.AddByte(b);


            // Address & Platform
            builder.AddByte(ModuleAddress);
            builder.AddByte(b);
            builder.AddInt32(PlatformTrackingRate);
            builder.AddInt32(PlatformUpDownAdjust);
            builder.AddInt32(PlatformGoal);


            // This must mirror the switch in FromBytes, so that Latitude and the four tick counts
            // go out with the high byte first.
            builder.Endianness = Endianness.BigEndian;
            builder.AddInt16(Latitude);
            builder.AddInt32(AzimuthEncoderTicksPerRev);
            builder.AddInt32(AltitudeEncoderTicksPerRev);
            builder.AddInt32(AzimuthMotorTicksPerRev);
            builder.AddInt32(AltitudeMotorTicksPerRev);


            builder.Endianness = Endianness.LittleEndian;
            builder.AddInt32(XSlewRate);
            builder.AddInt32(YSlewRate);
            builder.AddInt32(XPanRate);
            builder.AddInt32(YPanRate);
            builder.AddInt32(XGuideRate);
            builder.AddInt32(YGuideRate);

            builder.AddByte(PicServoCommTimeout);
            builder.AddByte(b);
            builder.AddByte(BaudRate);
            builder.AddByte(b);
            builder.AddByte(ArgoNavisBits);
            builder.AddByte(b);

            builder.AddInt32(SpiralDistance);
            builder.AddInt32(SpiralSpeed);
            builder.AddInt32(BacklashSpeed);
            builder.AddInt32(YPECFullTicks);
            builder.AddByte(b);
            builder.AddByte(b);


            // The checksum is computed over the 128 bytes built so far and appended after them.
            // The builder is little endian again at this point, so a checksum of 0x1234 should go
            // out as 0x34 0x12.
            if (includeChecksum)
            {
                ushort checksum = TalviRen.CymeRa.CymeRaChecksums.SendConfigChecksum(builder.GetBytes());
                builder.AddUInt16(checksum);
            }

            // When includeChecksum is true the result is 130 bytes; otherwise it is 128.
            return builder.GetBytes();
        }

        public override string ToString()
        {
            // This form has no header line and uses the platform's newline, so it differs slightly
            // from the text saved to disk.
            return ToString(false);
        }

        /// <summary>
        /// The *.car file looks like a C#/C++ text dump of the Argo struct.  This string will exactly match a
        /// *.car file if one were to be written out using this Config Data object (ToString() will match reasonably
        /// closely, but not exactly).
        /// </summary>
        string ToString(bool useCarFileFormat)
        {
            var builder = new StringBuilder();

            // Environment.NewLine is the default for the display form returned by ToString().
            string NewLine = Environment.NewLine; // "\r\n" on Windows; "\n" on Unix
            if (useCarFileFormat)
            {
                // The saved file is forced to "\n" on every platform, so its line endings match
                // the header format described here.
                NewLine = "\n"; // On Mono on Linux, using RALRIVIK3 to save out the car file still outputs \r\n, but this
                // impacts compatibility with the PIC-side code if we encounter it, and doesn't match the header format.
            }

            // FromCarFile skips any line that starts with "Created by Class", so this header never
            // becomes a warning when the file is read back.
            if(useCarFileFormat) builder.Append("Created by Class ServoData" + NewLine); // Could also be SCOPE_CONFIG

// ReSharper disable AccessToStaticMemberViaDerivedType
            builder.AppendFormat("XRampSpeed={0}{1}", XRampSpeed, NewLine);
            builder.AppendFormat("XBacklash={0}{1}", XBacklash, NewLine);
            builder.AppendFormat("XErrorLimit={0}{1}", XErrorLimit, NewLine);
            builder.AppendFormat("XPropBand={0}{1}", XPropBand, NewLine);
            builder.AppendFormat("XIntegral={0}{1}", XIntegral, NewLine);
            builder.AppendFormat("XDerivative={0}{1}", XDerivative, NewLine);
            builder.AppendFormat("XOutLimit={0}{1}", XOutLimit, NewLine);
            builder.AppendFormat("XCurrentLimit={0}{1}", XCurrentLimit, NewLine);
            builder.AppendFormat("XIntegralLimit={0}{1}", XIntegralLimit, NewLine);
            builder.AppendFormat("XBits={0}{1}", XBits, NewLine);

            builder.AppendFormat("YRampSpeed={0}{1}", YRampSpeed, NewLine);
            builder.AppendFormat("YBacklash={0}{1}", YBacklash, NewLine);
            builder.AppendFormat("YErrorLimit={0}{1}", YErrorLimit, NewLine);
            builder.AppendFormat("YPropBand={0}{1}", YPropBand, NewLine);
            builder.AppendFormat("YIntegral={0}{1}", YIntegral, NewLine);
            builder.AppendFormat("YDerivative={0}{1}", YDerivative, NewLine);
            builder.AppendFormat("YOutLimit={0}{1}", YOutLimit, NewLine);
            builder.AppendFormat("YCurrentLimit={0}{1}", YCurrentLimit, NewLine);
            builder.AppendFormat("YIntegralLimit={0}{1}", YIntegralLimit, NewLine);
            builder.AppendFormat("YBits={0}{1}", YBits, NewLine);

            builder.AppendFormat("ModuleAddress={0}{1}", ModuleAddress, NewLine);
            builder.AppendFormat("PlatformTrackingRate={0}{1}", PlatformTrackingRate, NewLine);
            builder.AppendFormat("PlatformUpDownAdjust={0}{1}", PlatformUpDownAdjust, NewLine);
            builder.AppendFormat("PlatformGoal={0}{1}", PlatformGoal, NewLine);

            // Latitude is written as a plain number here; its big-endian ordering applies only to
            // the binary form.
            builder.AppendFormat("Latitude={0}{1}", Latitude, NewLine);
            builder.AppendFormat("AzimuthEncoderTicksPerRev={0}{1}", AzimuthEncoderTicksPerRev, NewLine);
            builder.AppendFormat("AltitudeEncoderTicksPerRev={0}{1}", AltitudeEncoderTicksPerRev, NewLine);
            builder.AppendFormat("AzimuthMotorTicksPerRev={0}{1}", AzimuthMotorTicksPerRev, NewLine);
            builder.AppendFormat("AltitudeMotorTicksPerRev={0}{1}", AltitudeMotorTicksPerRev, NewLine);

            builder.AppendFormat("XSlewRate={0}{1}", XSlewRate, NewLine);
            builder.AppendFormat("YSlewRate={0}{1}", YSlewRate, NewLine);
            builder.AppendFormat("XPanRate={0}{1}", XPanRate, NewLine);
            builder.AppendFormat("YPanRate={0}{1}", YPanRate, NewLine);
            builder.AppendFormat("XGuideRate={0}{1}", XGuideRate, NewLine);
            builder.AppendFormat("YGuideRate={0}{1}", YGuideRate, NewLine);

            builder.AppendFormat("PicServoCommTimeout={0}{1}", PicServoCommTimeout, NewLine);
            builder.AppendFormat("BaudRate={0}{1}", BaudRate, NewLine);
            builder.AppendFormat("ArgoNavisBits={0}{1}", ArgoNavisBits, NewLine);

            // A file that omits the lines from here on still loads, but with these fields left at
            // 0.
            builder.AppendFormat("SpiralDistance={0}{1}", SpiralDistance, NewLine);
            builder.AppendFormat("SpiralSpeed={0}{1}", SpiralSpeed, NewLine);
            builder.AppendFormat("BacklashSpeed={0}{1}", BacklashSpeed, NewLine);
            builder.AppendFormat("YPECFullTicks={0}{1}", YPECFullTicks, NewLine);
// ReSharper restore AccessToStaticMemberViaDerivedType
            return builder.ToString();
        }
        #endregion
    }
}

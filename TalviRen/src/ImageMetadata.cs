/*
 * Saves and loads per-image metadata as text: exposure start, exposure duration and a plate-solve
 * transform. ToString writes key=value lines followed by the transform text under the "xform"
 * prefix. FromString reads the same keys through ConfigFileDict and parses the transform from the
 * whole text with that same prefix.
 */
using TalviRen.Config;
using static ValleRa.MatchLib;
using System;
using System.IO;
using System.Text;

namespace TalviRen
{
    public class ImageMetadata
    {
        private const string XformPrefix = "xform";

        public string Filename { get; set; }

        public TransformType Transform { get; set; }
        public DateTime ExposureStartUtc { get; set; }
        public double ExposureDurationSeconds { get; set; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // The start time is written with six fractional digits, keeping it to the microsecond.
            sb.AppendLine("ExposureStartUtc=" + ExposureStartUtc.ToString("yyyy-MM-dd HH:mm:ss.ffffff"));
            sb.AppendLine("ExposureDurationSeconds=" + StringUtil.FormatDoubleStrict(ExposureDurationSeconds));
            string xform = PlateSolveTransformIO.ToString(Transform, XformPrefix);
            sb.AppendLine(xform);
            return sb.ToString();
        }

        public void WriteFile(string filePath)
        {
            File.WriteAllText(filePath, ToString());
        }

        public static ImageMetadata FromString(string s)
        {
            ImageMetadata meta = new ImageMetadata();
            ConfigFileDict cfg = new ConfigFileDict();
            cfg.LoadFromString(s);

            meta.ExposureDurationSeconds = StringUtil.ParseDoubleStrict(cfg["ExposureDurationSeconds"]);
            meta.ExposureStartUtc = StringUtil.ParseDateTimeUtcYMDHMS(cfg["ExposureStartUtc"]);
            meta.Transform = PlateSolveTransformIO.FromString(s, XformPrefix);

            return meta;
        }

        public static ImageMetadata FromFile(string path)
        {
            string s = File.ReadAllText(path);
            ImageMetadata meta = FromString(s);
            // Filename is never part of the text, so it is set only here, from the path that was
            // read.
            meta.Filename = path;
            return meta;
        }
    }
}

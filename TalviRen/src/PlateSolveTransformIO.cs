/*
 * Turns a plate-solve transform into line-based key=value text and reads it back into a new
 * transform. Writing appends each numeric field to a shared StringBuilder in a fixed order.
 * Reading first loads the whole text into a config dictionary, then looks each key up by the same
 * names. Keys come from nameof on the transform's members, so renaming a member changes its key,
 * and text written before the rename no longer matches. A non-empty prefix gets a dot appended
 * before use, which lets several transforms share one text block.
 */
namespace TalviRen {
    public class PlateSolveTransformIO {

        public static string ToString(ValleRa.MatchLib.TransformType x, string keywordPrefix="") {
            StructToStringBuilder topdef = new StructToStringBuilder {
                keywordPrefix = keywordPrefix,
                sb = new System.Text.StringBuilder()
            };

            // With the prefix "wcs" this gives keys such as "wcs.A"; with no prefix the key is
            // just "A", with no leading dot.
            if (topdef.keywordPrefix != "") {
                topdef.keywordPrefix = topdef.keywordPrefix + ".";
            }
            
            _(nameof(x.A), x.A, ref topdef);
            _(nameof(x.B), x.B, ref topdef);
            _(nameof(x.C), x.C, ref topdef);
            _(nameof(x.D), x.D, ref topdef);
            _(nameof(x.U0), x.U0, ref topdef);
            _(nameof(x.V0), x.V0, ref topdef);
            _(nameof(x.Alfa), x.Alfa, ref topdef);
            _(nameof(x.Beta), x.Beta, ref topdef);
            _(nameof(x.Theta), x.Theta, ref topdef);
            _(nameof(x.Gamma), x.Gamma, ref topdef);
            _(nameof(x.EpsX), x.EpsX, ref topdef);
            _(nameof(x.EpsY), x.EpsY, ref topdef);
            _(nameof(x.RACen), x.RACen, ref topdef);
            _(nameof(x.DecCen), x.DecCen, ref topdef);
            _(nameof(x.Px), x.Px, ref topdef);
            _(nameof(x.Py), x.Py, ref topdef);

            // NumCoef is written before the coefficient lines so that a reader can size the arrays
            // before reading them.
            _(nameof(x.NumCoef), x.NumCoef, ref topdef);
            if(x.NumCoef>0) {
                // The bound is inclusive, so each array holds NumCoef+1 values. For NumCoef = 2,
                // indexes 0, 1 and 2 are written for all four arrays, giving twelve lines named
                // UCoef0 to YCoef2.
                for (int i=0; i<=x.NumCoef; i++) {
                    _($"UCoef{i}", x.UCoef[i], ref topdef);
                    _($"VCoef{i}", x.VCoef[i], ref topdef);
                    _($"XCoef{i}", x.XCoef[i], ref topdef);
                    _($"YCoef{i}", x.YCoef[i], ref topdef);
                }
            }
            
            _(nameof(x.FitErrorRadians), x.FitErrorRadians, ref topdef);
            _(nameof(x.FitErrorPix), x.FitErrorPix, ref topdef);
            _(nameof(x.FitError3Radians), x.FitError3Radians, ref topdef);
            _(nameof(x.FitError3Pix), x.FitError3Pix, ref topdef);

            _(nameof(x.Stretch), x.Stretch, ref topdef);
            _(nameof(x.Skew), x.Skew, ref topdef);
            _(nameof(x.Scale), x.Scale, ref topdef);
            _(nameof(x.Rotation), x.Rotation, ref topdef);
            
            return topdef.sb.ToString();
        }

        public static ValleRa.MatchLib.TransformType FromString(string s, string keywordPrefix="") {
            StructFromStringBuilder topdef = new StructFromStringBuilder {
                keywordPrefix = keywordPrefix,
                d = new Config.ConfigFileDict()
            };
            // The text is parsed once here, and every later field read is a lookup in this
            // dictionary.
            topdef.d.LoadFromString(s);

            if (topdef.keywordPrefix != "") {
                topdef.keywordPrefix = topdef.keywordPrefix + ".";
            }

            var x = new ValleRa.MatchLib.TransformType();

            __(nameof(x.A), ref x.A, ref topdef);
            __(nameof(x.B), ref x.B, ref topdef);
            __(nameof(x.C), ref x.C, ref topdef);
            __(nameof(x.D), ref x.D, ref topdef);
            __(nameof(x.U0), ref x.U0, ref topdef);
            __(nameof(x.V0), ref x.V0, ref topdef);
            __(nameof(x.Alfa), ref x.Alfa, ref topdef);
            __(nameof(x.Beta), ref x.Beta, ref topdef);
            __(nameof(x.Theta), ref x.Theta, ref topdef);
            __(nameof(x.Gamma), ref x.Gamma, ref topdef);
            __(nameof(x.EpsX), ref x.EpsX, ref topdef);
            __(nameof(x.EpsY), ref x.EpsY, ref topdef);
            __(nameof(x.RACen), ref x.RACen, ref topdef);
            __(nameof(x.DecCen), ref x.DecCen, ref topdef);
            __(nameof(x.Px), ref x.Px, ref topdef);
            __(nameof(x.Py), ref x.Py, ref topdef);

            // The helper reads only doubles, so NumCoef goes through a temporary and is truncated
            // to int by the cast.
            double d = 0;
            __(nameof(x.NumCoef), ref d, ref topdef);
            x.NumCoef = (int)d;
            // NumCoef must be known before the arrays can be allocated. When it is 0, the
            // coefficient arrays are left as the new transform's defaults.
            if(x.NumCoef != 0) {
                x.UCoef = new double[x.NumCoef+1];
                x.VCoef = new double[x.NumCoef+1];
                x.XCoef = new double[x.NumCoef+1];
                x.YCoef = new double[x.NumCoef+1];
                for (int i=0; i<=x.NumCoef; i++) {
                    __($"UCoef{i}", ref x.UCoef[i], ref topdef);
                    __($"VCoef{i}", ref x.VCoef[i], ref topdef);
                    __($"XCoef{i}", ref x.XCoef[i], ref topdef);
                    __($"YCoef{i}", ref x.YCoef[i], ref topdef);
                }
            }
            
            __(nameof(x.FitErrorRadians), ref x.FitErrorRadians, ref topdef);
            __(nameof(x.FitErrorPix), ref x.FitErrorPix, ref topdef);
            __(nameof(x.FitError3Radians), ref x.FitError3Radians, ref topdef);
            __(nameof(x.FitError3Pix), ref x.FitError3Pix, ref topdef);

            __(nameof(x.Stretch), ref x.Stretch, ref topdef);
            __(nameof(x.Skew), ref x.Skew, ref topdef);
            __(nameof(x.Scale), ref x.Scale, ref topdef);
            __(nameof(x.Rotation), ref x.Rotation, ref topdef);
            
            return x;
        }

        private struct StructToStringBuilder {
            public System.Text.StringBuilder sb;
            public string keywordPrefix;
        }

        /// <summary>
        /// Appends one "prefix+name=value" line. The value goes through the strict formatter from
        /// StringUtil, which must stay paired with the strict parser used when reading.
        /// </summary>
        private static void _(string varName, double value, ref StructToStringBuilder topdef) {
            topdef.sb.AppendLine(topdef.keywordPrefix + varName + "=" + StringUtil.FormatDoubleStrict(value));
        }

        private struct StructFromStringBuilder {
            public Config.ConfigFileDict d;
            public string keywordPrefix;
        }

        private static void __(string varName, ref double value, ref StructFromStringBuilder topdef) {
            // The key is built exactly as on the write side, so both directions must apply the
            // same prefix.
            value = StringUtil.ParseDoubleStrict(topdef.d[topdef.keywordPrefix + varName]);
        }

    }
}

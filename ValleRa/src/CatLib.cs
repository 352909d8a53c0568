/*
 * Loads several fixed-width astronomical catalog text files from Folder into shared static arrays,
 * once per process. ReadCatalogs is the only public entry point: it runs the private readers in a
 * fixed sequence and then sets IsLoaded, so later calls do nothing. NGC and IC entries are filled
 * by two readers each: the position files supply coordinates and ngc2000.txt supplies magnitude,
 * type and constellation for the same catalog numbers. Common names and open clusters are stored
 * in file order and then Shell-sorted by name length. A missing file is skipped without notice,
 * while a read or conversion error shows a message box and abandons the rest of that file.
 */
using System;
using System.IO;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ValleRa
{
    public class CatLib
    {
        // NGCIC catalog entries
        public struct NGCICType
        {
            public double RaRad2000;
            /// <summary>
            /// Filled from StringLib.StrToDecRad on the Dec column of the position files.
            /// </summary>
            public double DecRad2000;
            public string Classification;
            public string Constellation;
            /// <summary>
            /// Set to 99 when the magnitude field in ngc2000.txt is blank.
            /// </summary>
            public double Mag;
        }

        // Common names
        public struct NamesType
        {
            public string Name;
            /// <summary>
            /// "N" when the catalog column is blank, "X" when the number field is not numeric.
            /// </summary>
            public string Catalog;
            /// <summary>
            /// Integer text of the parsed number, or "0" for entries marked "X".
            /// </summary>
            public string Number;
            public string Comments;
            /// <summary>
            /// Length of Name after StringLib.RemoveWhiteSpace; the only key ShellSortNames orders
            /// by.
            /// </summary>
            public int NameLength;
        }

        // Open cluster catalog
        public struct OpenType
        {
            public double RaRad2000;
            public double DecRad2000;
            public string Name;
            public float Diam;
            public int Members;
            /// <summary>
            /// Length of Name with white space removed; the sort key for ShellSortOpens.
            /// </summary>
            public int NameLength;
        }

        // SAO catalog
        [Serializable]
        public struct SAOType
        {
            public double RaRad2000;
            public double DecRad2000;
            public float PMRA;
            public float PMDec;
            /// <summary>
            /// Both magnitudes are 99 when their field is not numeric, and both proper motions are
            /// 0 in that case.
            /// </summary>
            public float Vmag;
            public float Pmag;
            /// <summary>
            /// 0 when the HD field is not numeric.
            /// </summary>
            public int HD;
            public string SPType;
        }

        // WDS catalog
        public struct WDSType
        {
            public double RaRad2000;
            public double DecRad2000;
            public string Name;
            public int Components;
            public float Mag1;
            public float Mag2;
            public string SpType;
            public int Year1;
            public int Year2;
            public int PA1;
            public int PA2;
            public float Sep1;
            public float Sep2;
        }

        /// <summary>
        /// Each array below has one slot more than its count, so catalog numbers 1 to N index it
        /// directly and slot 0 is left for out-of-range designations.
        /// </summary>
        public const int NumNames = 227;
        public const int NumNGC = 7840;
        public const int NumIC = 5386;
        public const int NumSAO = 258997;
        public const int NumOpen = 2174;
        public const int NumWDS = 125000;

        /// <summary>
        /// Set by ReadCatalogs even when files are missing or reading failed, so no later call
        /// retries the load.
        /// </summary>
        public static bool IsLoaded;
        /// <summary>
        /// Filled from index 0 in file order; at most 228 lines fit before the write throws and
        /// reading stops.
        /// </summary>
        public static NamesType[] Names = new NamesType[228];
        public static NGCICType[] NGCCat = new NGCICType[7841];
        public static NGCICType[] ICCat = new NGCICType[5387];
        public static SAOType[] SAOCat = new SAOType[258998];
        public static OpenType[] OpenCat = new OpenType[2175];
        public static WDSType[] WDSCat = new WDSType[125001];

        /// <summary>
        /// Every reader appends a backslash and a file name to this path, so it must be set before
        /// the first ReadCatalogs call to take effect.
        /// </summary>
        public static string Folder = "C:\\Users\\Observer\\Documents\\Catalogs";

        /// <summary>
        /// Adds magnitude, classification and constellation to NGCCat or ICCat entries whose
        /// coordinates the position readers fill.
        /// </summary>
        private static void ReadNGC2000()
        {
            string FN = Folder + "\\ngc2000.txt";
            string line, oID, cType, Cat, con, sIDenum;
            int i = 1;

            if (File.Exists(FN))
            {
                try
                {
                    using (System.IO.StreamReader sRead = new System.IO.StreamReader(FN))
                    {
                        while (!sRead.EndOfStream)
                        {
                            line = sRead.ReadLine();
                            Cat = StringLib.Extract(line, 1, 1);
                            if (Cat == " ") Cat = "N";
                            oID = StringLib.Extract(line, 2, 5);
                            cType = StringLib.Extract(line, 7, 9);
                            con = StringLib.Extract(line, 30, 32);
                            // The magnitude field; its trimmed text decides between the 99
                            // placeholder and a parsed value.
                            sIDenum = StringLib.Extract(line, 41, 44);
                            sIDenum = Strings.Trim(sIDenum);

                            if (sIDenum == "")
                                sIDenum = Conversions.ToString(99);
                            else
                            {
                                // Appending a zero keeps the value, e.g. "11.3" becomes "11.30",
                                // which still converts to 11.3.
                                sIDenum = sIDenum + "0";
                            }

                            if (Cat == "N")
                            {
                                // A non-numeric oID or a number above 7840 throws here, which ends
                                // the whole file through the catch below.
                                NGCCat[Conversions.ToInteger(oID)].Mag = Conversions.ToDouble(sIDenum);
                                NGCCat[Conversions.ToInteger(oID)].Classification = cType;
                                NGCCat[Conversions.ToInteger(oID)].Constellation = con;
                            }

                            if (Cat == "I")
                            {
                                ICCat[Conversions.ToInteger(oID)].Mag = Conversions.ToDouble(sIDenum);
                                ICCat[Conversions.ToInteger(oID)].Classification = cType;
                                ICCat[Conversions.ToInteger(oID)].Constellation = con;
                            }

                            i += 1;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Lines already read stay stored; only the remaining lines are lost.
                    Interaction.MsgBox("Error reading ngc2000.dat");
                }
            }
        }

        /// <summary>
        /// Reads names.txt into Names in file order, then sorts it; the sort is skipped only when
        /// an exception ends the read.
        /// </summary>
        private static void ReadNames()
        {
            String FN = Folder + "\\names.txt";
            string line, name, catalog, comments, l;
            int i = 0, num;

            if (File.Exists(FN))
            {
                try
                {
                    using (System.IO.StreamReader sRead = new System.IO.StreamReader(FN))
                    {
                        while (!sRead.EndOfStream)
                        {
                            line = sRead.ReadLine();
                            name = Strings.Trim(StringLib.Extract(line, 1, 35));
                            catalog = StringLib.Extract(line, 37, 37);
                            if (catalog == " ") catalog = "N";
                            l = StringLib.Extract(line, 38, 41);
                            // A non-numeric number marks the entry as catalog "X" with number 0
                            // instead of failing the line.
                            if (Information.IsNumeric(l))
                                num = Conversions.ToInteger(l);
                            else
                            {
                                catalog = "X";
                                num = 0;
                            }

                            // Comments are kept untrimmed, exactly as the field Extract returns.
                            comments = StringLib.Extract(line, 43, 70);
                            Names[i].Name = name;
                            Names[i].Catalog = catalog;
                            Names[i].Number = Conversions.ToString(num);
                            Names[i].Comments = comments;
                            Names[i].NameLength = Strings.Len(StringLib.RemoveWhiteSpace(name));
                            i += 1;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Interaction.MsgBox("Error reading names.dat");
                    // Returning here leaves Names unsorted; a missing file instead falls through
                    // and sorts the empty default entries.
                    return;
                }
            }
            ShellSortNames();
        }

        /// <summary>
        /// Orders Names by ascending NameLength with an in-place Shell sort whose gaps follow 1, 4,
        /// 13, 40, 121, 364.
        /// </summary>
        private static void ShellSortNames()
        {
            NamesType temp;
            long i, GapSize = 0, count, first, last, j, low, high;

            low = Information.LBound(Names, 1);
            // The upper bound is UBound minus one, so with 228 slots the sort covers indices 0 to
            // 226 and slot 227 keeps its place.
            high = Information.UBound(Names, 1) - 1;
            count = high - low + 1;
            // Grows the gap past the count: for 227 entries it stops at 364, and the first pass
            // divides it back to 121.
            do { GapSize = GapSize * 3 + 1; } while (GapSize <= count);

            do
            {
                // Passes run with gaps 121, 40, 13, 4 and finally 1, which is a plain insertion
                // sort that leaves the range fully ordered.
                GapSize /= 3;
                first = GapSize + low;
                last = high;
                for (i = first; i <= last; i++)
                {
                    j = i;
                    temp = Names[i];

                    // Strict greater-than stops at equal lengths; Shell sort still does not keep
                    // the original order of equal names.
                    while (Names[j - GapSize].NameLength > temp.NameLength)
                    {
                        Names[j] = Names[j - GapSize];
                        j -= GapSize;
                        // Stops before the next comparison would read below index 0; i starts at
                        // first, so the first comparison is always in range.
                        if (j - GapSize < low) break;
                    }

                    // Unused slots have NameLength 0, so after sorting they sit ahead of every
                    // loaded name.
                    Names[j] = temp;
                }
            } while (!(GapSize == 1));
        }
        /// <summary>
        /// Same Shell sort as ShellSortNames applied to OpenCat; for its 2174 sorted slots the gaps
        /// run 1093, 364, 121, 40, 13, 4, 1.
        /// </summary>
        private static void ShellSortOpens()
        {
            OpenType temp;
            long i, GapSize = 0, count, first, last, j, low, high;

            low = Information.LBound(OpenCat, 1);
            // Slot 2174 is left out of the sort, as with Names.
            high = Information.UBound(OpenCat, 1) - 1;
            count = high - low + 1;
            do { GapSize = GapSize * 3 + 1; } while (GapSize <= count);

            do
            {
                GapSize /= 3;
                first = GapSize + low;
                last = high;
                for (i = first; i <= last; i++)
                {
                    j = i;
                    temp = OpenCat[i];

                    while (OpenCat[j - GapSize].NameLength > temp.NameLength)
                    {
                        OpenCat[j] = OpenCat[j - GapSize];
                        j -= GapSize;
                        if (j - GapSize < low) break;
                    }

                    OpenCat[j] = temp;
                }
            } while (!(GapSize == 1));
        }

        /// <summary>
        /// Fills ICCat coordinates from icpos.txt, indexing by the designation number read from
        /// each line.
        /// </summary>
        private static void ReadICPos()
        {
            String FN = Folder + "\\icpos.txt";
            string line, strRA, strDec;
            double RaRad, DecRad;
            int i = 0, num = 0;

            if (File.Exists(FN))
            {
                try
                {
                    using (System.IO.StreamReader sRead = new System.IO.StreamReader(FN))
                    {
                        while (!sRead.EndOfStream)
                        {
                            line = sRead.ReadLine();
                            string ii = StringLib.Extract(line, 3, 6);

                            // When the number is not numeric, num keeps the previous line's value,
                            // so this line's position overwrites that earlier entry.
                            if (Information.IsNumeric(ii))
                                num = Conversions.ToInteger(ii);
                            else
                            {
                                Interaction.MsgBox("Error reading number, line = " + Conversions.ToString(i));
                            }

                            strRA = StringLib.Extract(line, 22, 34);
                            strDec = StringLib.Extract(line, 36, 48);
                            // The result is turned into text, trimmed and parsed back to a double
                            // before checking.
                            RaRad = Conversions.ToDouble(Strings.Trim(Conversions.ToString(StringLib.StrToRARad(strRA))));
                            DecRad = Conversions.ToDouble(Strings.Trim(Conversions.ToString(StringLib.StrToDecRad(strDec))));
                            // A value at or below -1e10 is reported as a parse failure, but it is
                            // still stored.
                            if (RaRad <= -1e+10)
                                Interaction.MsgBox("Error Reading RA, Str = " + strRA + " RARad = " + Conversions.ToString(RaRad));
                            if (DecRad <= -1e+10)
                                Interaction.MsgBox("Error reading dec, Str = " + strDec + " DecRad = " + Conversions.ToString(DecRad));

                            // Only reported: 0 writes slot 0, and a value above 5386 or below 0
                            // throws on the next line and ends the read.
                            if (num > NumIC | num < 1)
                                Interaction.MsgBox("Error in designation, outside of range, Des = " + Conversions.ToString(num));

                            ICCat[num].RaRad2000 = RaRad;
                            ICCat[num].DecRad2000 = DecRad;
                            i += 1;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Interaction.MsgBox("Error reading icpos.dat");
                }
            }
        }

        /// <summary>
        /// Reads sao.txt into SAOCat by catalog number; unlike the NGC and IC readers, coordinates
        /// are read as plain numbers rather than parsed by StrToRARad.
        /// </summary>
        private static void ReadSAO()
        {
            String FN = Folder + "\\sao.txt";
            string line, spt, pmRa, pmDec, Vm, Pm, hd;
            int HD;
            int i = 0, num;
            double RaRad, DecRad;
            float PmRA, PmDec, vMag, pMag;

            if (File.Exists(FN))
            {
                try
                {
                    using (System.IO.StreamReader sRead = new System.IO.StreamReader(FN))
                    {
                        while (!sRead.EndOfStream)
                        {
                            line = sRead.ReadLine();
                            // A non-numeric number or one above 258997 throws and ends the read of
                            // the remaining lines.
                            num = Conversions.ToInteger(StringLib.Extract(line, 1, 6));
                            string th = StringLib.Extract(line, 7, 7);
                            // Lines flagged "D" in column 7 are skipped, leaving that slot at its
                            // default zeros.
                            if (th != "D")
                            {
                                // A non-numeric coordinate field throws here, unlike the other
                                // fields, which fall back to defaults.
                                RaRad = Conversions.ToDouble(StringLib.Extract(line, 184, 193));
                                DecRad = Conversions.ToDouble(StringLib.Extract(line, 194, 204));

                                pmRa = StringLib.Extract(line, 18, 22);
                                pmDec = StringLib.Extract(line, 52, 57);
                                Vm = StringLib.Extract(line, 81, 84);
                                Pm = StringLib.Extract(line, 77, 80);
                                // The spectral type is stored untrimmed.
                                spt = StringLib.Extract(line, 85, 87);
                                hd = StringLib.Extract(line, 118, 123);

                                if (Information.IsNumeric(pmRa))
                                    PmRA = Conversions.ToSingle(pmRa);
                                else
                                {
                                    PmRA = 0;
                                }

                                if (Information.IsNumeric(pmDec))
                                    PmDec = Conversions.ToSingle(pmDec);
                                else
                                {
                                    PmDec = 0;
                                }

                                if (Information.IsNumeric(Pm))
                                    pMag = Conversions.ToSingle(Pm);
                                else
                                {
                                    pMag = 99;
                                }

                                if (Information.IsNumeric(Vm))
                                    vMag = Conversions.ToSingle(Vm);
                                else
                                {
                                    vMag = 99;
                                }

                                if (Information.IsNumeric(hd))
                                    HD = Conversions.ToInteger(hd);
                                else
                                {
                                    HD = 0;
                                }

                                SAOCat[num].RaRad2000 = RaRad;
                                SAOCat[num].DecRad2000 = DecRad;
                                SAOCat[num].PMRA = PmRA;
                                SAOCat[num].PMDec = PmDec;
                                SAOCat[num].Vmag = vMag;
                                SAOCat[num].Pmag = pMag;
                                SAOCat[num].SPType = spt;
                                SAOCat[num].HD = HD;
                            }

                            i += 1;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Interaction.MsgBox("Error reading sao.dat");
                }
            }
        }

        /// <summary>
        /// Reads openclusters.dat into OpenCat from index 0 in file order, then sorts it by name
        /// length unless an exception ended the read.
        /// </summary>
        private static void ReadOpen()
        {
            String FN = Folder + "\\openclusters.dat";
            string line, strRa, strDec;
            double RaRad, DecRad, Diam;
            string nm, di, mem;
            int i = 0;
            int members;

            if (File.Exists(FN))
            {
                try
                {
                    using (System.IO.StreamReader sRead = new System.IO.StreamReader(FN))
                    {
                        while (!sRead.EndOfStream)
                        {
                            line = sRead.ReadLine();
                            strRa = StringLib.Extract(line, 19, 26);
                            strDec = StringLib.Extract(line, 28, 36);
                            // No -1e10 check is made here, so whatever StrToRARad returns for a
                            // bad field is stored.
                            RaRad = StringLib.StrToRARad(strRa);
                            DecRad = StringLib.StrToDecRad(strDec);
                            nm = Strings.Trim(StringLib.Extract(line, 1, 17));
                            di = StringLib.Extract(line, 42, 47);
                            mem = StringLib.Extract(line, 94, 96);
                            if (Information.IsNumeric(di))
                                Diam = Conversions.ToDouble(di);
                            else
                            {
                                Diam = 0.0;
                            }

                            if (Information.IsNumeric(mem))
                                members = Conversions.ToInteger(mem);
                            else
                            {
                                members = 0;
                            }

                            OpenCat[i].RaRad2000 = RaRad;
                            OpenCat[i].DecRad2000 = DecRad;
                            OpenCat[i].Name = nm;
                            // Diameter is parsed as a double and narrowed to float for storage.
                            OpenCat[i].Diam = (float)Diam;
                            OpenCat[i].Members = members;
                            // White space is removed before measuring, so the sort key counts only
                            // visible characters.
                            OpenCat[i].NameLength = Strings.Len(StringLib.RemoveWhiteSpace(nm));
                            i += 1;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Interaction.MsgBox("Error reading openclusters.dat");
                    // Returning here skips ShellSortOpens, leaving any loaded clusters in file
                    // order.
                    return;
                }
            }
            ShellSortOpens();
        }

        /// <summary>
        /// Fills NGCCat coordinates from ngcpos.txt, following the same rules as ReadICPos with the
        /// range check against NumNGC.
        /// </summary>
        private static void ReadNGCPos()
        {
            String FN = Folder + "\\ngcpos.txt";
            string line, strRA, strDec;
            double RaRad, DecRad;
            int i = 0, num = 0;

            if (File.Exists(FN))
            {
                try
                {
                    using (System.IO.StreamReader sRead = new System.IO.StreamReader(FN))
                    {
                        while (!sRead.EndOfStream)
                        {
                            line = sRead.ReadLine();
                            string ii = StringLib.Extract(line, 3, 6);

                            // A non-numeric number leaves num at the previous line's value, so
                            // that entry is overwritten.
                            if (Information.IsNumeric(ii))
                                num = Conversions.ToInteger(ii);
                            else
                            {
                                Interaction.MsgBox("Error reading number, line = " + Conversions.ToString(i));
                            }

                            strRA = StringLib.Extract(line, 22, 34);
                            strDec = StringLib.Extract(line, 36, 48);
                            RaRad = Conversions.ToDouble(Strings.Trim(Conversions.ToString(StringLib.StrToRARad(strRA))));
                            DecRad = Conversions.ToDouble(Strings.Trim(Conversions.ToString(StringLib.StrToDecRad(strDec))));
                            if (RaRad <= -1e+10)
                                Interaction.MsgBox("Error Reading RA, Str = " + strRA + " RARad = " + Conversions.ToString(RaRad));
                            if (DecRad <= -1e+10)
                                Interaction.MsgBox("Error reading dec, Str = " + strDec + " DecRad = " + Conversions.ToString(DecRad));

                            // Designations above 7840 are reported and then throw on the write
                            // below, ending the read.
                            if (num > NumNGC | num < 1)
                                Interaction.MsgBox("Error in designation, outside of range, Des = " + Conversions.ToString(num));

                            NGCCat[num].RaRad2000 = RaRad;
                            NGCCat[num].DecRad2000 = DecRad;
                            i += 1;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Interaction.MsgBox("Error reading ngcpos.dat");
                }
            }
        }

        /// <summary>
        /// Loads all catalogs once; the NGC/IC readers write disjoint fields of the same entries,
        /// so their relative order does not change the result.
        /// </summary>
        public static void ReadCatalogs()
        {
            if (!IsLoaded)
            {
                ReadNGCPos();
                ReadICPos();
                ReadNames();
                ReadNGC2000();
                ReadSAO();
                ReadOpen();
                // Set after all readers return, whether or not any file existed or loaded
                // completely.
                IsLoaded = true;
            }
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;


namespace ValleRa
{
    public class UCAC4
    {
        public struct UC4Type
        {  //The UCAC4 structure
            public Int32 SeqNum;
            public Int32 RAmAS, DecmAS;
            public Int16 Mag, RAPM, DecPM, Flags;
        };

        struct UCAC4PreType
        {  //The UCAC4 prerelease structure.
            public Int32 RAmAS, DecmAS, UCAC4mMag, ApmMag, ObTypeFlag, DoubleStarFlag, CatFlag, RAPM, DecPM;
            public Int32 ID2MASS, Jmag, Hmag, Kmag, Bmag, Vmag, gmag, rmag, imag, LEDAMatch, ExtendedSource, MPOS;
            public Int32 HipCat, TyCat, AC2000, AGK2Bonn, AGK2Ham, ZA, BY, Lick, NPM, SPM;
        };

        const int MaxUC4SeqNum = 112466258;  //The maximum sequence number of UCAC4 stars.
        /// <summary>
        /// Must equal the packed size of UC4Type: 4+4+4+2+2+2+2 = 20. Every seek and record count
        /// depends on it.
        /// </summary>
        const int NumBytesPerUC4 = 20;  //The number of bytes per UC4 record.
        //"Z000.UC4" to "Z179.UC4" are the catalogue zone files in RA order.
        static int[,] UC4Index = new int[181, (360 + 1)];  //For each zone and for each RA deg (0-360), this is the "Z000.UC4" record containing the first star above that RA.
        static int[,] UC4Mag14Index = new int[181, (360 + 1)];  //"Zxxx.UC4Mag14" are the magnitude 14 and brighter UCAC4 zone files.
        static int[] UC4SeqNum = new int[181];  //For each of the 180 zones, the overall sequence number of the first star.

        //Caller must set up the UCAC4 directory before using this subroutine:
        public static string UCAC4Dir = "";  //Root directory containing .UC4 files. 

        static string DirectoryUCAC4Pre = @"C:\Users\Observer\Documents\UCAC4 Prerelease\Unzipped\";  //The UCAC4 prerelease directory.
        static string DirectoryUC4 = "UC4";
        //"Index.UC4" is an index of star RA/Dec vs. stored Record Numbers.
        //In "Index.UC4", for each zone and for each RA deg (0-360), there is the "Z###.UC4" record
        //containing the first star above that RA.  There are 181*361 = 65341 pairs of Rec/Zones.
    
        static string DirUC4Mag14 = "UC4Mag14";

        //************* UCAC4 PRERELEASE code:
        static int ReadUCAC4Prerelease(string FileName, ref UCAC4PreType[] UCAC4Pre)
        {  //Gets records from a UCAC prerelease .zone file, the original source of the UCAC4.
            int NumRec; string FilePath;
            char[] C = new char[301];
            FilePath = DirectoryUCAC4Pre + FileName;

            string S; UCAC4PreType R;

            System.IO.FileInfo FileMeta = new System.IO.FileInfo(FilePath);
            // The record count is the file length divided by 242 characters per record, rounded.
            // The count is returned even if the file does not exist.
            int NumCat = FileMeta.Exists ? (int)Math.Round(FileMeta.Length / 242.0) : 0;
            // One spare slot beyond the record count.
            UCAC4Pre = new UCAC4PreType[NumCat + 1];
            NumRec = NumCat;
            if (System.IO.File.Exists(FilePath))
            {
                System.IO.BinaryReader br = new System.IO.BinaryReader(System.IO.File.Open(FilePath, System.IO.FileMode.Open));
                try
                {
                    for (int i = 0; i <= NumCat - 1; i++)    //read all records
                    {
                        C = br.ReadChars(242);    // size of one record = 242 bytes
                        S = new string(C);
                        R.RAmAS = Convert.ToInt32(StringLib.Extract(S, 1, 10));
                        R.DecmAS = Convert.ToInt32(StringLib.Extract(S, 11, 21));
                        R.UCAC4mMag = Convert.ToInt32(StringLib.Extract(S, 22, 27));
                        R.ApmMag = Convert.ToInt32(StringLib.Extract(S, 28, 34));
                        R.ObTypeFlag = Convert.ToInt32(StringLib.Extract(S, 40, 41));
                        R.DoubleStarFlag = Convert.ToInt32(StringLib.Extract(S, 42, 44));
                        R.CatFlag = Convert.ToInt32(StringLib.Extract(S, 64, 65));
                        R.RAPM = Convert.ToInt32(StringLib.Extract(S, 78, 84));
                        R.DecPM = Convert.ToInt32(StringLib.Extract(S, 85, 91));
                        R.ID2MASS = Convert.ToInt32(StringLib.Extract(S, 102, 112));
                        R.Jmag = Convert.ToInt32(StringLib.Extract(S, 113, 118));
                        R.Hmag = Convert.ToInt32(StringLib.Extract(S, 119, 124));
                        R.Kmag = Convert.ToInt32(StringLib.Extract(S, 125, 130));
                        R.Bmag = Convert.ToInt32(StringLib.Extract(S, 149, 154));
                        R.Vmag = Convert.ToInt32(StringLib.Extract(S, 155, 160));
                        R.gmag = Convert.ToInt32(StringLib.Extract(S, 161, 166));
                        R.rmag = Convert.ToInt32(StringLib.Extract(S, 167, 172));
                        R.imag = Convert.ToInt32(StringLib.Extract(S, 173, 178));
                        R.HipCat = Convert.ToInt32(StringLib.Extract(S, 207, 208));
                        R.TyCat = Convert.ToInt32(StringLib.Extract(S, 209, 210));
                        R.AC2000 = Convert.ToInt32(StringLib.Extract(S, 211, 212));
                        R.AGK2Bonn = Convert.ToInt32(StringLib.Extract(S, 213, 214));
                        R.AGK2Ham = Convert.ToInt32(StringLib.Extract(S, 215, 216));
                        R.ZA = Convert.ToInt32(StringLib.Extract(S, 217, 218));
                        R.BY = Convert.ToInt32(StringLib.Extract(S, 219, 220));
                        R.Lick = Convert.ToInt32(StringLib.Extract(S, 221, 222));
                        R.NPM = Convert.ToInt32(StringLib.Extract(S, 223, 224));
                        R.SPM = Convert.ToInt32(StringLib.Extract(S, 225, 226));
                        R.LEDAMatch = Convert.ToInt32(StringLib.Extract(S, 227, 229));
                        R.ExtendedSource = Convert.ToInt32(StringLib.Extract(S, 230, 232));
                        R.MPOS = Convert.ToInt32(StringLib.Extract(S, 233, 242));

                        UCAC4Pre[i] = R;

                    }
                }
                catch (Exception)
                {
                    // A read or parse error stops the loop. Records parsed before the error stay
                    // in the array, but the full count is still returned.
                    Interaction.MsgBox("Unable to read " + FilePath, MsgBoxStyle.OkOnly);
                }
                finally { br.Close(); }

            }
            return NumRec;
        }

        static string UCAC4PreToStr(UCAC4PreType U)
        {
            string Line = U.RAmAS.ToString() + "  " + U.DecmAS.ToString() + "  " + U.UCAC4mMag.ToString() + "  " + U.ApmMag.ToString() + "  " + U.ObTypeFlag.ToString();
            Line += "  " + U.DoubleStarFlag.ToString() + "  " + U.CatFlag.ToString() + "  " + U.RAPM.ToString() + "  " + U.DecPM.ToString() + "  ";
            Line += U.ID2MASS.ToString() + "  " + U.Jmag.ToString() + "  " + U.Hmag.ToString() + "  " + U.Kmag.ToString() + "  " + U.Bmag.ToString() + "  ";
            Line += U.Vmag.ToString() + "  " + U.gmag.ToString() + "  " + U.rmag.ToString() + "  " + U.imag.ToString() + "  " + U.LEDAMatch.ToString() + "  ";
            Line += U.ExtendedSource.ToString() + "  " + U.MPOS.ToString() + "  " + U.HipCat.ToString() + "  " + U.TyCat.ToString() + "  " + U.AC2000.ToString();
            return Line;               
        }

        //************ UCAC4 code:
        public static string UC4ToStrDeg(UC4Type UC4)
        { //Converts UC4 record to string, text in (Dec) degrees.
            double RADeg, DecDeg;
            RADeg = UC4.RAmAS / 3600000.0;
            DecDeg = UC4.DecmAS / 3600000.0;
            return Math.Round(RADeg, 6).ToString() + "  " + Math.Round(DecDeg, 6).ToString() + "  " +
                   UC4.RAPM + "  " + UC4.DecPM + "  " + UC4.Mag + "  " + UC4.SeqNum + "  " + UC4.Flags;
        }

        static string GetUCAC4PreFileName(int Num)
        {  //Num=Zone number (0-179). Get name of UCAC4 prerelease catalog file for that zone.
            string Name;
            // Conversion.Str puts a leading space before non-negative numbers, hence the Trim. Two
            // pad steps give three digits, so 7 becomes "Z007.UC4".
            Name = Strings.Trim(Conversion.Str(Num));
            if (Strings.Len(Name) < 3) Name = "0" + Name;
            if (Strings.Len(Name) < 3) Name = "0" + Name;
            Name = "Z" + Name;
            return Name;
        }

        static string GetUC4FileName(int Num)
        {  //Num=Zone number (0-179). Get name of UCAC4 catalog file for that zone.
            string Name;
            Name = Strings.Trim(Conversion.Str(Num));
            if (Strings.Len(Name) < 3) Name = "0" + Name;
            if (Strings.Len(Name) < 3) Name = "0" + Name;
            Name = "Z" + Name + ".UC4";
            return Name;
        }

        static void SortRAUC4(UC4Type[] UC4, int NumCat)
        { //Sort UC4 into RA order using shell sort:
            long i, j, k;
            UC4Type C; double x;
            // The gap starts at half the count and shrinks by a factor of 1.3. At gap 1, each swap
            // steps back one place, like insertion sort, so the array ends fully sorted.
            k = NumCat / 2;
            do
            {
                for (i = k; i <= NumCat - 1; i++)
                {
                    j = i - k;
                    if (UC4[(int)j].RAmAS > UC4[(int)i].RAmAS)
                    {
                        C = UC4[(int)j];
                        UC4[(int)j] = UC4[(int)i];
                        UC4[(int)i] = C;
                        if (k == 1) { if (j > 0) i = j - 1; }
                    }
                }
                x = Math.Floor(k / 1.3); k = (long)x;
            } while (k != 0);
        }

        public static void SortUC4byMag(UC4Type[] UC4, int NumCat)
        { //Sort UC4 into Magnitude order using shell sort:
            long i, j, k;
            UC4Type C; double x;
            k = NumCat / 2;
            do
            {
                for (i = k; i <= NumCat - 1; i++)
                {
                    j = i - k;
                    if (UC4[(int)j].Mag > UC4[(int)i].Mag)
                    {
                        C = UC4[(int)j];
                        UC4[(int)j] = UC4[(int)i];
                        UC4[(int)i] = C;
                        if (k == 1) { if (j > 0) i = j - 1; }
                    }
                }
                x = Math.Floor(k / 1.3); k = (long)x;
            } while (k != 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        static void WriteUC4File (string FileName, ref UC4Type[] UC4, int NumRec)
        {  //Write UC4 catalog file from array UC4.
            int i, fn; string FilePath;

            fn = FileSystem.FreeFile();
            FilePath = UC4FilePath(FileName);
            // Writes structs back to back. The layout must match the 20-byte records that
            // ReadUC4File and ReadUC4Records expect.
            FileSystem.FileOpen(fn, FilePath, OpenMode.Binary, OpenAccess.Write, OpenShare.Default, -1);
            for (i = 0; i <= NumRec - 1; i++)
                FileSystem.FilePut(fn, UC4[i]);
            FileSystem.FileClose(new int[] { fn });
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        static void WriteUC4Mag14File(string FileName, ref UC4Type[] UC4Mag14, int NumRec)
        {  //Write UC4 catalog file for stars of mag 14 and brighter from array UC4Mag14.
            int i, fn; string FilePath;
            fn = FileSystem.FreeFile();
            FilePath = UC4Mag14FilePath(FileName);
            FileSystem.FileOpen(fn, FilePath, OpenMode.Binary, OpenAccess.Write, OpenShare.Default, -1);
            for (i = 0; i <= NumRec - 1; i++)
                FileSystem.FilePut(fn, UC4Mag14[i]);
            FileSystem.FileClose(new int[] { fn });
        }

        public static Int32 ReadUC4File(string FileName, ref UC4Type[] UC4)
        {  //Read catalog, put into UC4 array:
            //UCAC4 files are arrays of Type UC4 structures.
            int i; string FilePath;
            FilePath = UC4FilePath(FileName);

            System.IO.FileStream f;
            System.IO.BinaryReader br;
            UC4Type R;

            System.IO.FileInfo FileMeta = new System.IO.FileInfo(FilePath);
            int NumCat = (int)Math.Round(FileMeta.Length / (double)NumBytesPerUC4);
            UC4 = new UC4Type[NumCat + 1];

            f = new System.IO.FileStream(FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            br = new System.IO.BinaryReader(f);
            br.BaseStream.Seek(0L, System.IO.SeekOrigin.Begin);
            for (i = 0; i <= NumCat - 1; i++)
            {
                // The read order must match UC4Type field order and the 20-byte layout: three
                // Int32 values (12 bytes) plus four Int16 values (8 bytes).
                R.SeqNum = br.ReadInt32();
                R.RAmAS = br.ReadInt32();
                R.DecmAS = br.ReadInt32();
                R.Mag = br.ReadInt16();
                R.RAPM = br.ReadInt16();
                R.DecPM = br.ReadInt16();
                R.Flags = br.ReadInt16();
                UC4[i] = R;
            }
            br.Close();
            f.Close();

            return NumCat;
        }

        public static Int32 ReadUC4Mag14File(string FileName, ref UC4Type[] UC4Mag14)
        { //Read file of UCAC4 stars of mag 14 and brighter:
            //UCAC4 files are arrays of Type UC4 structures.
            int i; string FilePath;
            FilePath = UC4Mag14FilePath(FileName);

            System.IO.FileStream f;
            System.IO.BinaryReader br;
            UC4Type R;

            System.IO.FileInfo FileMeta = new System.IO.FileInfo(FilePath);
            int NumCat = (int)Math.Round(FileMeta.Length / (double)NumBytesPerUC4);
            UC4Mag14 = new UC4Type[NumCat + 1];

            f = new System.IO.FileStream(FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            br = new System.IO.BinaryReader(f);
            br.BaseStream.Seek(0L, System.IO.SeekOrigin.Begin);
            for (i = 0; i <= NumCat - 1; i++)
            {
                R.SeqNum = br.ReadInt32();
                R.RAmAS = br.ReadInt32();
                R.DecmAS = br.ReadInt32();
                R.Mag = br.ReadInt16();
                R.RAPM = br.ReadInt16();
                R.DecPM = br.ReadInt16();
                R.Flags = br.ReadInt16();
                UC4Mag14[i] = R;
            }
            br.Close();
            f.Close();

            return NumCat;
        }

        public static Int32 ReadUC4Records(string FileName, ref UC4Type[] UC4, Int32 Rec0, Int32 Rec1, int MagLim = 99999)
        {  //Read records from a UC4 File. Returns the number of records read.
            int i; string FilePath;
            FilePath = UC4FilePath(FileName);

            // Mag is compared in the same units as 14000, so MagLim <= 14000 means magnitude 14 or
            // brighter. In that case the smaller Mag14 file of the same name is read instead.
            if (MagLim <= 14000) FilePath = UC4Mag14FilePath(FileName);

            System.IO.FileStream f;
            System.IO.BinaryReader br;
            UC4Type R;

            System.IO.FileInfo FileMeta = new System.IO.FileInfo(FilePath);
            int NumCat = (int)Math.Round(FileMeta.Length / (double)NumBytesPerUC4);
            // Clamps the range to the file. An end past the last record is cut to the last one,
            // and a start after the end collapses to a single record. A negative start becomes 0.
            int R0 = Rec0; int R1 = Rec1;
            if (R1 > NumCat - 1) R1 = NumCat - 1;
            if (R0 > R1) R0 = R1;
            if (R0 < 0) R0 = 0;

            int NumRec = R1 - R0 + 1;
            // One spare slot beyond NumRec. Only the first returned-count entries hold stars that
            // passed the magnitude filter; the rest stay default.
            UC4 = new UC4Type[NumRec + 1];

            f = new System.IO.FileStream(FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            br = new System.IO.BinaryReader(f);
            // Offset = record number * 20 bytes. For example, record 1000 starts at byte 20000.
            // The multiply is done in long so large record numbers can't overflow int.
            br.BaseStream.Seek(R0 * (long)NumBytesPerUC4, System.IO.SeekOrigin.Begin);
            int Num = 0;
            for (i = 0; i <= NumRec - 1; i++)
            {
                R.SeqNum = br.ReadInt32();
                R.RAmAS = br.ReadInt32();
                R.DecmAS = br.ReadInt32();
                R.Mag = br.ReadInt16();
                R.RAPM = br.ReadInt16();
                R.DecPM = br.ReadInt16();
                R.Flags = br.ReadInt16();
                if (R.Mag <= MagLim)
                {
                    UC4[Num] = R; Num++;
                }
            }
            br.Close();
            f.Close();
            return Num;
        }

        public static UC4Type ReadUC4Record(string FileName, Int32 RecNum)
        {  //Read individual record from a UC4 File:
            string FilePath;
            FilePath = UC4FilePath(FileName);
            System.IO.BinaryReader br;
            System.IO.FileStream f;
            UC4Type R;

            System.IO.FileInfo FileMeta = new System.IO.FileInfo(FilePath);
            long NumCat = (long)Math.Round(FileMeta.Length / (double)NumBytesPerUC4);

            // An out-of-range record number returns an all-default record instead of reading.
            if ((RecNum < 0) | (RecNum > NumCat - 1)) return new UC4Type();

            f = new System.IO.FileStream(FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            br = new System.IO.BinaryReader(f);
            br.BaseStream.Seek(RecNum * (long)NumBytesPerUC4, System.IO.SeekOrigin.Begin);
            R.SeqNum = br.ReadInt32();
            R.RAmAS = br.ReadInt32();
            R.DecmAS = br.ReadInt32();
            R.Mag = br.ReadInt16();
            R.RAPM = br.ReadInt16();
            R.DecPM = br.ReadInt16();
            R.Flags = br.ReadInt16();
            br.Close();
            f.Close();
            return R;
        }

        static void WriteUC4Record(string FileName, int RecNum, UC4Type UC4)
        {  //Write individual record to a UC4 File:
            string FilePath;
            FilePath = UC4FilePath(FileName);

            System.IO.BinaryWriter br;
            System.IO.FileStream f;

            System.IO.FileInfo FileMeta = new System.IO.FileInfo(FilePath);
            int NumCat = (int)Math.Round(FileMeta.Length / (double)NumBytesPerUC4);
            // Only overwrites existing records. A record number at or past the end is ignored, so
            // the file never grows here.
            if ((RecNum < 0) | (RecNum > NumCat - 1)) return;

            f = new System.IO.FileStream(FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Write);
            br = new System.IO.BinaryWriter(f);
            br.BaseStream.Seek((long)RecNum * NumBytesPerUC4, System.IO.SeekOrigin.Begin);
            br.Write(UC4.SeqNum);
            br.Write(UC4.RAmAS);
            br.Write(UC4.DecmAS);
            br.Write(UC4.Mag);
            br.Write(UC4.RAPM);
            br.Write(UC4.DecPM);
            br.Write(UC4.Flags);
            br.Close();
            f.Close();
        }

        /// <summary>
        /// Binary search over an RA-sorted array. RA at or past 360 degrees returns the last index,
        /// and exactly 0 returns index 0. Otherwise the search ends when the midpoint meets either
        /// bound, leaving i at or next to the first star above RAmAS.
        /// </summary>
        static int FindUC4IndexInRA(UC4Type[] UC4, long NumRec, double RAmAS)
        {  //Get the record containing the first star above RAmas:
            int i, i1, i2;
            bool E = false;

            const int RAmAS0 = 0;
            const int RAmAS1 = 360 * 3600000;

            if (RAmAS >= RAmAS1) return (int)(NumRec - 1);
            if (RAmAS == RAmAS0) return 0;
            i1 = 0; //Use binary search:
            i2 = (int)(NumRec - 1);
            // Rounding the midpoint up lets i reach i2, which is one of the two stopping
            // conditions.
            i = (int)Math.Round((double)NumRec / 2.0);
            while (!E)
            {
                if (UC4[i].RAmAS > RAmAS)
                {
                    i2 = i;
                    i = (int)Math.Round((double)(i1 + i2) / 2);
                    if ((i == i2) | (i == i1)) E = true;
                }
                else
                {
                    i1 = i;
                    i = (int)Math.Round((double)(i1 + i2) / 2);
                    if ((i == i2) | (i == i1)) E = true;
                }
            }
            return i;
        }

        static int FindUC4Mag14IndexInRA(UC4Type[] UC4Mag14, long NumRec, double RAmAS)
        {  //Get the record containing the first star above RAmas:
            int i, i1, i2;
            bool E = false;

            const int RAmAS0 = 0;
            const int RAmAS1 = 360 * 3600000;

            if (RAmAS >= RAmAS1) return (int)(NumRec - 1);
            if (RAmAS == RAmAS0) return 0;
            i1 = 0; //Use binary search:
            i2 = (int)(NumRec - 1);
            i = (int)Math.Round((double)NumRec / 2.0);
            while (!E)
            {
                if (UC4Mag14[i].RAmAS > RAmAS)
                {
                    i2 = i;
                    i = (int)Math.Round((double)(i1 + i2) / 2);
                    if ((i == i2) | (i == i1)) E = true;
                }
                else
                {
                    i1 = i;
                    i = (int)Math.Round((double)(i1 + i2) / 2);
                    if ((i == i2) | (i == i1)) E = true;
                }
            }
            return i;
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        static void ReadUC4Index(ref int[,] Index)
        { //Read index file UC4/Index, set up UC4index array.
            string FilePath;
            // The array is reallocated at 181 x 361 before filling, because FileGetArray takes its
            // sizes from the array.
            Index = new int[181, (360 + 1)];
            int fn = FileSystem.FreeFile();
            FilePath = UC4FilePath("Index.UC4");
            FileSystem.FileOpen(fn, FilePath, OpenMode.Binary, OpenAccess.Read, OpenShare.Default, -1);
            FileGetArray(fn, ref Index);
            FileSystem.FileClose(new int[] { fn });
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        static void ReadUC4Mag14Index(ref int[,] Mag14Index)
        { //Read index file UC4/Mag14Index, set up UC4Mag14index array.
            string FilePath;
            Mag14Index = new int[181, (360 + 1)];
            int fn = FileSystem.FreeFile();
            FilePath = UC4Mag14FilePath("Index.UC4");
            FileSystem.FileOpen(fn, FilePath, OpenMode.Binary, OpenAccess.Read, OpenShare.Default, -1);
            FileGetArray(fn, ref Mag14Index);
            FileSystem.FileClose(new int[] { fn });
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        static void FileGetArray(int FileNumber, ref int[,] Value)
        {  //Quick and dirty pseudo Visual Studio .NET "FileGet is buggy" method:
            //Purpose is to read the correct data into an Integer 2-d array 
            //after a bug shut down FileGet for that data type.
            //It ain't so kosher, but it should work...
            //The array length is known when you call it.
            int N1 = Value.GetLength(0); 
            // Reads with the second index in the outer loop, so values are taken column by column.
            // This order must match how Index.UC4 was written, or the table is transposed.
            int N2 = Value.GetLength(1);
            for (int j = 0; j <= N2 - 1; j++)
            {
                for (int i = 0; i <= N1 - 1; i++)
                    FileSystem.FileGet(FileNumber, ref Value[i,j]);
            }
        }

        /// <summary>
        /// Adds to Cat starting at NumCat and advances NumCat by the number read. Records that
        /// don't fit in Cat are dropped, but they are still counted, so NumCat can exceed
        /// Cat.Length.
        /// </summary>
        static void ReadUC4SubCat(int Zone, int RADeg0, int RADeg1, int MagLim, UC4Type[] Cat, ref int NumCat)
        {  //Read a range of RA degrees in a zone from a UC4 catalog, put into partial catalog:
            int i, i0, i1;
            string FileName;
            UC4Type[] TempCat = new UC4Type[(1) + 1];

            // The index tables are loaded on first use. A zero at [10,10] is taken to mean "not
            // loaded yet". Only the table for the chosen magnitude branch is read.
            if ((UC4Index[10, 10] == 0) & (MagLim > 14000)) ReadUC4Index(ref UC4Index);  //Read catalog index file.
            if ((UC4Mag14Index[10, 10] == 0) & (MagLim <= 14000)) ReadUC4Mag14Index(ref UC4Mag14Index);  //Read catalog index file.

            if (MagLim > 14000)
            {
                // The start is widened by one record and the end by one, so stars just past either
                // RA boundary are still read. The later cone test discards the extras.
                i0 = UC4Index[Zone, RADeg0] - 1;  //First star above that RA is in the first star record above (-1 for UCAC4).
                if (i0 < 0) i0 = 0;
                i1 = UC4Index[Zone, RADeg1] + 1;  //Last star is below that RA.
                FileName = GetUC4FileName(Zone); //Zone number Z to file name.
                int NR = ReadUC4Records(FileName, ref TempCat, i0, i1, MagLim);  //Read the catalog records from RADeg0 to RADeg1, save them.

                for (i = 0; i <= NR - 1; i++)
                {
                    int j = i + NumCat;
                    if (j < Cat.Length) Cat[j] = TempCat[i];
                }

                NumCat = NumCat + NR;   
            }
            else
            {
                i0 = UC4Mag14Index[Zone, RADeg0] - 1;  //First star above that RA is in the first star record above (-1 for UCAC4).
                if (i0 < 0) i0 = 0;
                i1 = UC4Mag14Index[Zone, RADeg1] + 1;  //Last star is below that RA.
                // Both branches pass the same zone file name. ReadUC4Records picks the UC4Mag14
                // folder itself when MagLim <= 14000, which is what makes the Mag14 index line up
                // with the file read.
                FileName = GetUC4FileName(Zone); //Zone number Z to file name.
                int NR = ReadUC4Records(FileName, ref TempCat, i0, i1, MagLim);  //Read the catalog records from RADeg0 to RADeg1, save them.

                for (i = 0; i <= NR - 1; i++)
                {
                    int j = i + NumCat;
                    if (j < Cat.Length) Cat[j] = TempCat[i];
                }

                NumCat = NumCat + NR;
            }
        }

        //MakeCatalog makes a UC4 cat with stars within RadRad of catalog center, up to a magnitude limit.
        public static void MakeUC4Catalog(double RARad0, double DecRad0, double RadRad, int MagLim, UC4Type[] Cat, ref int NumCat, int MaxStars)
        {  //Get stars in a cone around RA0, Dec0, with cone half angle Rad.
            double Theta0, Phi0, Theta1 = 0, Phi1 = 0;
            MathLib.Vect3 V, N1 = default(MathLib.Vect3), N2 = default(MathLib.Vect3), P = default(MathLib.Vect3);
            double Dist;

            double[] RARadMin, RARadMax;
            RARadMin = new double[180 + 1];
            RARadMax = new double[180 + 1];
            int Zone, RA0, RA1;
            UC4Type[] TempCat = new UC4Type[(250000) + 1];
            int NumRead = 0;  //Number of stars read into TempCat.

            if (RARad0 >= 6.283185307179586) RARad0 = RARad0 - 6.283185307179586;
            if (RARad0 < 0) RARad0 = RARad0 + 6.283185307179586;

            //**** Prepare:
            for (Zone = 1; Zone <= 180; Zone++)
            {
                // Every zone starts with min = max = RARad0. Zones the rim never touches keep that
                // equality and are skipped when reading.
                RARadMin[Zone] = RARad0;
                RARadMax[Zone] = RARad0;
            }

            //Get Search Limits:
            double W = 0.005 / RadRad;  //Azimuth increment = 0.005 / radius.
            if (W > 0.05) W = 0.05;  //radians

            //Portion of sky inside a circle Radrad around RA0, Dec0:
            Theta0 = 1.5707963267948966 - DecRad0;
            Phi0 = RARad0;
            V = ACT.ThetaPhiToX(Theta0, Phi0);
            MathLib.TangentPlane(V, ref N1, ref N2);  //the "tangent plane" has normal vectors N1, N2
            double Az = 0;
            while ((W >= 0) ? Az <= 6.283185307179586 : Az >= 6.283185307179586)
            {
                double CosAz = Math.Cos(Az);
                double SinAz = Math.Sin(Az);
                P.X = V.X + RadRad * (CosAz * N1.X + SinAz * N2.X);
                P.Y = V.Y + RadRad * (CosAz * N1.Y + SinAz * N2.Y);
                P.Z = V.Z + RadRad * (CosAz * N1.Z + SinAz * N2.Z);

                ACT.XtoThetaPhi(P, 1, ref Theta1, ref Phi1);
                double RA = Phi1;                                 //RA in radians.
                double Decl = 1.5707963267948966 - Theta1;        //Dec in radians.
                double DecD = MathLib.RadToDeg(Decl);
                // Zone = floor(Dec in degrees + 90). For example, Dec -89.5 gives zone 0 and Dec
                // 45.2 gives zone 135.
                Zone = (int)Conversion.Int(DecD + 90);            //Zone number.
                // Rim RAs are unwrapped to lie within pi of the centre. Min can then fall below 0,
                // or max rise above 2 pi, and the reading loop splits those zones into two RA
                // ranges.
                if (Math.Abs(RA - RARad0) >= Math.PI)             //Limit RA range.
                {
                    if ((RARad0 < Math.PI) & (RA >= Math.PI)) RA = RA - 6.283185307179586;
                    if ((RARad0 >= Math.PI) & (RA < Math.PI)) RA = RA + 6.283185307179586;
                }
                RARadMin[Zone] = Math.Min(RARadMin[Zone], RA);
                RARadMax[Zone] = Math.Max(RARadMax[Zone], RA);
                Az = Az + W;
            }

            // Theta is measured from the north pole. Theta0 - RadRad <= 0 means the cone covers
            // the north pole, so the northernmost zones (179 downward) take the full RA circle.
            double DecMin = Theta0 - RadRad;  //Rad measured from north pole in the tangent.
            if (DecMin <= 0)
            {
                // The number of extra zones past the pole, in whole degrees of overshoot.
                int PolesOut = (int)Conversion.Int(-DecMin * 57.29577951308232);
                for (int zone = 0; zone <= PolesOut; zone++)
                {
                    Zone = 179 - zone;
                    RARadMin[Zone] = 0;
                    RARadMax[Zone] = 6.283185307179586;
                }
            }
            if (MathLib.RadToDeg(Math.Abs(DecMin)) <= 1)
            {
                RARadMin[179] = 0; RARadMax[179] = 6.283185307179586;
            }

            // Theta0 + RadRad > pi means the cone covers the south pole, so zones from 0 upward
            // take the full RA circle.
            double DecMax = Theta0 + RadRad;
            if (DecMax > Math.PI)
            {
                int PolesOut = (int)Conversion.Int((DecMax - Math.PI) * 57.29577951308232);
                for (int zone = 0; zone <= PolesOut; zone++)
                {
                    Zone = zone;
                    RARadMin[Zone] = 0;
                    RARadMax[Zone] = 6.283185307179586;
                }
            }
            if (MathLib.RadToDeg(Math.Abs(DecMax - Math.PI)) <= 1)
            {
                RARadMin[0] = 0; RARadMax[0] = 6.283185307179586;
            }

            for (Zone = 0; Zone <= 179; Zone++)
            {
                if (RARadMin[Zone] != RARadMax[Zone])
                {
                    if (RARadMin[Zone] < 0)
                    {
                        // RA below 0 is read as two pieces: from (360 + min) to 360, then from 0
                        // to max. For example, a min of -2.5 degrees reads from 357.
                        RA0 = (int)Conversion.Int(360 + MathLib.RadToDeg(RARadMin[Zone]));
                        RA1 = 360;
                        ReadUC4SubCat(Zone, RA0, RA1, MagLim, TempCat, ref NumRead);
                        RA0 = 0;
                        RA1 = (int)Math.Round(1 + Conversion.Int(MathLib.RadToDeg(RARadMax[Zone])));
                        if (RA1 > 360) RA1 = 360;
                        ReadUC4SubCat(Zone, RA0, RA1, MagLim, TempCat, ref NumRead);
                    }
                    if (RARadMax[Zone] > 6.283185307179586)
                    {
                        RA0 = (int)Conversion.Int(MathLib.RadToDeg(RARadMin[Zone]));
                        RA1 = 360;
                        ReadUC4SubCat(Zone, RA0, RA1, MagLim, TempCat, ref NumRead);
                        RA0 = 0;
                        // RA above 2 pi is read from min to 360, then from 0 to (max - 360 + 1)
                        // degrees.
                        RA1 = (int)Math.Round(1 + Conversion.Int(MathLib.RadToDeg(RARadMax[Zone]) - 360));
                        if (RA1 > 360) RA1 = 360;
                        ReadUC4SubCat(Zone, RA0, RA1, MagLim, TempCat, ref NumRead);
                    }
                    if (RARadMin[Zone] >= 0 & RARadMax[Zone] <= 6.283185307179586)
                    {
                        RA0 = (int)Conversion.Int(MathLib.RadToDeg(RARadMin[Zone]));
                        // The end degree is rounded up by one so the partial degree at the top is
                        // included. It is capped at 360, the last index column.
                        RA1 = (int)Math.Round(1 + Conversion.Int(MathLib.RadToDeg(RARadMax[Zone])));
                        if (RA1 > 360) RA1 = 360;
                        ReadUC4SubCat(Zone, RA0, RA1, MagLim, TempCat, ref NumRead);
                    }
                }
            }

            // ********* Stars in region are now read into TempCat. Pick out the right ones, based on RadRad and Magnitude.
            NumCat = 0;  //Count Actual Stars:
            // Caps the loop at the size of TempCat, whose last index is 250000.
            int HiStar = Math.Min(NumRead - 1, 250000);  //Don't try to get more stars than are in the current catalog.

            for (int temp = 0; temp <= HiStar; temp++)
            {
                // The star is copied into the next free slot first and only counted if it lies
                // inside the cone. A rejected star is overwritten by the next candidate.
                Cat[NumCat] = TempCat[temp];

                double rRadRad = MathLib.MasToRad(TempCat[temp].RAmAS);  //Convert UC4 to rad.
                double rDecRad = MathLib.MasToRad(TempCat[temp].DecmAS);
                
                Dist = MathLib.ArcLengthRADec(RARad0, DecRad0, rRadRad, rDecRad);  //Dist to catalog center, in rad.
                // The cone test uses the stored catalogue positions, without proper motion. Once
                // MaxStars is reached, no further stars are kept.
                if ((Dist < RadRad) & (NumCat < MaxStars)) NumCat++;    //Keep the star if it's inside the cone.
                if (NumCat >= Cat.Length) break;

            }
        }

        static void UC4ToRADecRad(UC4Type UC4, ref double RARad, ref double DecRad)
        {  //Convert UC4 record to RA, Dec in rad.
            RARad = MathLib.MasToRad(UC4.RAmAS);
            DecRad = MathLib.MasToRad(UC4.DecmAS);
        }

        public static void UC4ToRad(UC4Type UC4, double Epoch, ref double RARad, ref double DecRad)
        {  //Convert UC4 star with proper motion to RADec at an epoch.
            double Years, DecArcSec, DecDeg, RAArcSec, RADeg, CosDec;
            Years = Epoch - 2000;
            // DecmAS and DecPM are combined in the same milliarcsecond scale. For example, DecPM =
            // 100 at Epoch 2010 adds 1000 mas. Despite the variable name, the value is in
            // milliarcseconds, and dividing by 3600000 gives degrees.
            DecArcSec = UC4.DecmAS + (UC4.DecPM * Years);
            DecRad = 0.017453292519943295 * (DecArcSec / 3600000.0);
            const double DecLim = 1.5707963267948966;
            if (DecRad < -DecLim) DecRad = -DecLim;
            if (DecRad > DecLim) DecRad = DecLim;
            // The RA motion is scaled by 1/cos(Dec) to turn it into an RA angle. Clamping cos(Dec)
            // at 0.00001 keeps the result finite at the poles.
            CosDec = Math.Cos(DecRad); if (CosDec < 0.00001) CosDec = 0.00001;
            RAArcSec = UC4.RAmAS + (UC4.RAPM * Years / CosDec);  //Apply RA Proper Motion.
            RADeg = 0.017453292519943295 * (RAArcSec / 3600000.0);
            RARad = RADeg;
            // Wraps RA back into 0 to 2 pi after the proper motion has been applied.
            if (RARad < 0) RARad = RARad + 2.0 * Math.PI;
            if (RARad > 2 * Math.PI) RARad = RARad - 2.0 * Math.PI;
        }

        public static UC4Type FindNearestUC4(double RARad0, double DecRad0, double RadRad, double Epoch, ref double DistAS, int MagLim = 99999)
        {  //Find nearest UC4 star to coordinates. Output in ArcSec.
            const int MaxStars = 10000;
            UC4Type[] Cat = new UC4Type[(MaxStars) + 1]; 
            int NumCat = 0; double Dist;
            // Stars are chosen by their catalogue positions, but ranked below by position at
            // Epoch. A star moved out of the cone by proper motion can still be returned.
            MakeUC4Catalog(RARad0, DecRad0, RadRad, MagLim, Cat, ref NumCat, MaxStars);  //This is just to find if any stars are close.
            if (NumCat == 0) return new UC4Type();

            //Cat is unsorted at this point. Find the nearest star.
            double BestDist = 1e+30;
            double RA = 0, DecRadP = 0;
            int NearestIndex = -1;  //Should always be overwritten.
            for (int i = 0; i <= NumCat - 1; i++)
            {
                UC4ToRad(Cat[i], Epoch, ref RA, ref DecRadP);
                Dist = MathLib.ArcLengthRADec(RARad0, DecRad0, RA, DecRadP);  //Angular distance.
                if (Dist < BestDist) { BestDist = Dist; NearestIndex = i; }
            }

            // Converts radians to arcseconds. For example, 1e-5 rad is about 2.06 arcsec.
            DistAS = (BestDist * 57.29577951308232) * 3600;
            // NumCat > 0 here, and any finite distance beats 1e30, so NearestIndex is always set.
            return Cat[NearestIndex];
        }

        public static bool IsTycho(UC4Type UC4)
        {  //Is the UCAC4 star From the Tycho2 catalog?
            // Bit 5 has the value 32.
            int Bit = UC4.Flags & 32;  //Bit 5 = Tycho-2 (HDTYC)
            if (Bit > 0) return true;
            else return false;
        }

        public static bool IsTychoSAO(UC4Type UC4)
        {  //Is the UCAC4 star From the Tycho2 catalog and agrees with SAO star name?
            // Bit 11 has the value 2048.
            int Bit = UC4.Flags & 2048;  //Bit 11
            if (Bit > 0) return true;
            else return false;
        }

        static void MakeSeqNumIndex()
        {  //Read the overall sequence number of the first star in each zone, put in array:
            int Zone = 0;
            do
            {
                UC4Type R;
                string FileName = GetUC4FileName(Zone);
                R = ReadUC4Record(FileName, 0);
                UC4SeqNum[Zone] = R.SeqNum;
                Zone = Zone + 1;
            } while (Zone <= 179);
            // The extra entry past zone 179 sets the upper bound for the last zone. It lets the
            // zone search below stop for any SeqNum up to MaxUC4SeqNum.
            UC4SeqNum[180] = MaxUC4SeqNum + 1;
        }

        public static UC4Type ReadUC4RecordBySeqNum(int SeqNum)
        {  //Read a record given the sequence number:
            // The sequence index is built lazily. A zero in slot 10 is taken to mean "not built
            // yet".
            if (UC4SeqNum[10] == 0) MakeSeqNumIndex();
            if (SeqNum < 1 | SeqNum > MaxUC4SeqNum) return new UC4Type();

            bool Ended = false;
            int Zone = -1;
            while (!Ended)
            {
                Zone = Zone + 1;
                if (SeqNum >= UC4SeqNum[Zone] & SeqNum < UC4SeqNum[Zone + 1]) Ended = true;
            }
            // The position within the zone file. For example, a SeqNum 5 above the zone's first
            // SeqNum reads record 5.
            int Num = SeqNum - UC4SeqNum[Zone];
            string FileName = GetUC4FileName(Zone);
            return ReadUC4Record(FileName, Num);
        }

        public static bool VerifyCatalog()
        {  //Check if the ucac4 catalog is present:
            bool Result;
            Result = File.Exists(UC4FilePath("Index.UC4"));
            Result &= File.Exists(UC4FilePath("Z000.UC4"));
            Result &= File.Exists(UC4FilePath("Z179.UC4"));
            return Result;
        }

        public static string UC4FilePath(string Filename)
        {  //Get full path to the catalog file.
            return StringLib.CombinePaths(UCAC4Dir, DirectoryUC4, Filename);
        }

        public static string UC4Mag14FilePath(string Filename)
        {  //Get full path to the catalog file.
            return StringLib.CombinePaths(UCAC4Dir, DirUC4Mag14, Filename);
        }

        static void WriteUC4RecordBySeqNum(int SeqNum, UC4Type UC4)
        {  //Write a record given the sequence number:
            if (UC4SeqNum[10] == 0) MakeSeqNumIndex();
            if (SeqNum < 1 | SeqNum > MaxUC4SeqNum) return;

            bool Ended = false;
            int Zone = -1;
            while (!Ended)
            {
                Zone = Zone + 1;
                if (SeqNum >= UC4SeqNum[Zone] & SeqNum < UC4SeqNum[Zone + 1]) Ended = true;
            }
            int Num = SeqNum - UC4SeqNum[Zone];
            string FileName = GetUC4FileName(Zone);
            WriteUC4Record(FileName, Num, UC4);
        }
    }
}

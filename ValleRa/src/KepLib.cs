/*
 * Reads, indexes and searches a star catalog kept as fixed-size binary records spread over 180
 * zone files, one per declination band, each file sorted by right ascension. MakeTycIndex stores
 * each zone's record position at every whole degree of RA in Index.tyc, and ReadTycSubCat loads it
 * into TycIndex on first use. MakeTycCatalog traces a circle on the sky to work out which bands
 * and RA ranges to read, gathers them through ReadTycSubCat, then keeps only stars inside the
 * radius. FindNearestTyc builds on that. Lookup by sequence number uses TycSeqNum, which
 * MakeSeqNumIndex builds from the first record of each zone.
 */
using System;
using System.Linq;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime;
using System.Runtime.CompilerServices;
using ValleRa;

namespace ValleRa
{
public class KepLib
{
		/// <summary>
		/// Count of records loaded into TycMag10 by ReadTycMag10.
		/// </summary>
		public static int NumTycMag10;
		/// <summary>
		/// Matches the packed size of TychoSAOType: 4+2+2+1+4+4+4+2+2+2+2+1+1 = 31 bytes. Record
		/// counts and seek offsets throughout depend on it.
		/// </summary>
		public const int NumBytesPerTychoSAO = 31;

		//for filesystem
		private const string DirectoryTycho = "\\TychoSAO\\";

		//for sequence number indexing
		public static int[] TycSeqNum = new int[181];
		/// <summary>
		/// Held as object, so comparisons and arithmetic on it go through the late-bound Operators
		/// helpers.
		/// </summary>
		public static object MaxTycSeqNum = 2432539;
		//for RA deg indexing
		public static TychoSAOType[] TycMag10 = new TychoSAOType[2];
		/// <summary>
		/// Rows are zones 0-179 and columns are whole RA degrees 0-360. Each entry is a record
		/// position in that zone's file. An all-zero table means the table has not been loaded yet.
		/// </summary>
		public static int[,] TycIndex = new int[180 + 1, 360 + 1];
		/// <summary>
		/// Combined with DirectoryTycho and a file name to form every catalog path read or written
		/// here.
		/// </summary>
		public static object KeplerDirectory = @"C:\Users\Observer\Documents\Kepler";

        public KepLib()
        {
        }

		/// <summary>
		/// One catalog record. The readers decode the fields in exactly this order, so reordering
		/// them changes the file layout.
		/// </summary>
		public struct TychoSAOType
		{
			public int SeqNum;
			public short Tyc1;
			public short Tyc2;
			public byte Tyc3;
			public int SAONum;
			/// <summary>
			/// RAmAS and DecmAS are in milliarcseconds, so dividing by 3,600,000 gives degrees. The
			/// sort, the RA index and the radius filter all use RAmAS.
			/// </summary>
			public int RAmAS;
			public int DecmAS;
			public short VMag;
			public short BMV;
			public short RAPM;
			public short DecPM;
			//10-1 mas/yr unit
			public byte SpecType;
			/// <summary>
			/// Bit 0 is the flag tested by IsBS.
			/// </summary>
			public byte Flags;
		}

		public static bool IsBS(TychoSAOType Tyc)
		{
			bool functionReturnValue = false;
			// Masks off every bit except bit 0, so a Flags value of 3 gives 1 and returns true,
			// while 2 gives 0 and returns false.
			int i = Tyc.Flags & 1;
			if (i > 0)
				return true;
			return functionReturnValue;
		}


		public static string TycToStrDeg(TychoSAOType Tyc)
		{
			// Example: an RAmAS of 324,000,000 gives 90 degrees. Both values are rounded to 6
			// decimals in the text.
			double RADeg = Tyc.RAmAS / 3600000d;
			double DecDeg = Tyc.DecmAS / 3600000d;
			return System.Convert.ToString(Tyc.SeqNum) + "  " + System.Convert.ToString(Math.Round(RADeg, 6)) + "  " + System.Convert.ToString(Math.Round(DecDeg, 6)) + "  " + System.Convert.ToString((int) Tyc.RAPM) + "  " + System.Convert.ToString((int) Tyc.DecPM) + "      " + System.Convert.ToString((int) Tyc.VMag) + "  " + System.Convert.ToString((int) Tyc.BMV) + "  " + System.Convert.ToString((int) Tyc.Tyc1) + "-" + System.Convert.ToString((int) Tyc.Tyc2) + "-" + System.Convert.ToString(Tyc.Tyc3) + "  " + System.Convert.ToString(Tyc.SAONum) + "  " + System.Convert.ToString(Tyc.SpecType) + "  " + System.Convert.ToString(Tyc.Flags);
		}


		public static string GetTycFileName(int Zone)
		{
			string functionReturnValue = null;
			//Zone 0-179 representing Kepler ZTC files
			functionReturnValue = Strings.Trim(Conversion.Str(Zone));
			if (Strings.Len(functionReturnValue) < 3)
				functionReturnValue = "0" + functionReturnValue;
			if (Strings.Len(functionReturnValue) < 3)
				functionReturnValue = "0" + functionReturnValue;
			functionReturnValue = "Z" + functionReturnValue + ".tyc";
			return functionReturnValue;
		}


		/// <summary>
		/// Sorts the first NumCat records ascending by RAmAS in place. The gap starts at NumCat/2
		/// and shrinks by a factor of 1.3: for 10 records the gaps are 5, 3, 2, 1, then 0 ends the
		/// loop. Fewer than 2 records means no pass runs.
		/// </summary>
		public static void SortRATychoSAO(TychoSAOType[] Tyc, int NumCat)
		{
			TychoSAOType TycHold = default(TychoSAOType);

			//do a shell sort

			for (long incr_Renamed = NumCat / 2; incr_Renamed != 0; incr_Renamed = (long) Conversion.Int(incr_Renamed / 1.3))
			{
				for (long i = incr_Renamed; i <= (NumCat - 1); i++)
				{
					long j = i - incr_Renamed;
					if (Tyc[(int) j].RAmAS > Tyc[(int) i].RAmAS)
					{
						TycHold = Tyc[(int) j];
						Tyc[(int) j] = Tyc[(int) i];
						Tyc[(int) i] = TycHold;
						// At gap 1, stepping i back to j-1 makes the loop's i++ land on j. The
						// swapped record is then compared with its new left neighbour and keeps
						// moving left until it is in place. This is what makes the final pass a
						// full sort rather than a single sweep.
						if (incr_Renamed == 1)
							if (j > 0)
								i = j - 1;
					}
				}
			}
		}


		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static void WriteTycFile(string FileName, ref TychoSAOType[] Tyc, int NumRec)
		{
			int i_Renamed = 0;
			string FileNameFull = null;

			int FileNum = FileSystem.FreeFile();

			FileNameFull = Convert.ToString(KeplerDirectory + DirectoryTycho + FileName);
			// Records are written back to back with no header, which is the layout ReadTycFile and
			// ReadTycRecords expect.
			FileSystem.FileOpen(FileNum, FileNameFull, OpenMode.Binary, OpenAccess.Write);
			for (i_Renamed = 0; i_Renamed <= (NumRec - 1); i_Renamed++)
				FileSystem.FilePut(FileNum, Tyc[i_Renamed]);
			FileSystem.FileClose(FileNum);
		}


		public static int ReadTycFile(string FileName, ref TychoSAOType[] Tyc)
		{

			string FileNameFull = null;


			FileNameFull = Convert.ToString(KeplerDirectory + DirectoryTycho + FileName);
            FileInfo oFileInfo = new FileInfo(FileNameFull);
            // The record count comes from file length divided by 31, rounded. A truncated trailing
            // record still counts when at least half of it is present.
            int numRec = (int)Math.Round(oFileInfo.Length / (double)NumBytesPerTychoSAO);

			// The array gets one spare slot beyond the record count. Callers should use the
			// returned count, not Tyc.Length.
			Tyc = new TychoSAOType[numRec + 1];
            FileStream fs = new FileStream(FileNameFull, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(fs);
			reader.BaseStream.Seek(0, SeekOrigin.Begin);

			TychoSAOType TycRec;
			int i;
			for (i = 0; i <= (numRec - 1); i++)
			{
                // BinaryReader reads little-endian values in the struct's field order. This block
                // is repeated in ReadTycRecords and ReadTycRecord, and all three copies must
                // change together.
                TycRec.SeqNum = reader.ReadInt32();

                TycRec.Tyc1 = reader.ReadInt16();
                TycRec.Tyc2 = reader.ReadInt16();
                TycRec.Tyc3 = reader.ReadByte();
                TycRec.SAONum = reader.ReadInt32();

                TycRec.RAmAS = reader.ReadInt32();
                TycRec.DecmAS = reader.ReadInt32();

                TycRec.VMag = reader.ReadInt16();
                TycRec.BMV = reader.ReadInt16();

                TycRec.RAPM = reader.ReadInt16();
                TycRec.DecPM = reader.ReadInt16();
                TycRec.SpecType = reader.ReadByte();
                TycRec.Flags = reader.ReadByte();

				Tyc[i] = TycRec;
			}
			reader.Close();
			fs.Close();

            return numRec;
		}



		/// <summary>
		/// Reads records Rec0 through Rec1 inclusive and keeps those with VMag &lt;= MagLim, packed
		/// from index 0. Returns how many were kept.
		/// </summary>
		public static int ReadTycRecords(string FileName, ref TychoSAOType[] Tyc, int Rec0, int Rec1, int MagLim = 99999)
		{
            string FileNameFull = null;

			TychoSAOType TycRec;
			int i;
			int numRec;
			int rec0;
			int rec1;
			int ncat_Renamed = 0;

			FileNameFull = Convert.ToString(KeplerDirectory + DirectoryTycho + FileName);
            FileInfo oFileInfo = new FileInfo(FileNameFull);
            numRec = (int)Math.Round(oFileInfo.Length / (double)NumBytesPerTychoSAO);
			rec0 = Rec0;
			rec1 = Rec1;
			// Clamps the range to the file. With 100 records, Rec0 = -1 and Rec1 = 150 become 0
			// and 99. An empty file ends with rec0 = 0 and rec1 = -1, so nothing is read.
			if (rec1 > numRec - 1)
				rec1 = numRec - 1;
			if (rec0 > rec1)
				rec0 = rec1;
			if (rec0 < 0)
				rec0 = 0;
			numRec = rec1 - rec0 + 1;
			Tyc = new TychoSAOType[numRec + 1];
            FileStream fs = new FileStream(FileNameFull, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(fs);
            // Jumps straight to the first requested record. This works because every record is
            // exactly NumBytesPerTychoSAO bytes.
            reader.BaseStream.Seek(rec0 * NumBytesPerTychoSAO, SeekOrigin.Begin);
			ncat_Renamed = 0;
			for (i = 0; i <= (numRec - 1); i++)
			{
                TycRec.SeqNum = reader.ReadInt32();

                TycRec.Tyc1 = reader.ReadInt16();
                TycRec.Tyc2 = reader.ReadInt16();
                TycRec.Tyc3 = reader.ReadByte();
                TycRec.SAONum = reader.ReadInt32();

                TycRec.RAmAS = reader.ReadInt32();
                TycRec.DecmAS = reader.ReadInt32();

                TycRec.VMag = reader.ReadInt16();
                TycRec.BMV = reader.ReadInt16();

                TycRec.RAPM = reader.ReadInt16();
                TycRec.DecPM = reader.ReadInt16();
                TycRec.SpecType = reader.ReadByte();
                TycRec.Flags = reader.ReadByte();

				if ((TycRec.VMag <= MagLim))
				{
					Tyc[ncat_Renamed] = TycRec;
					ncat_Renamed += 1;
				}
			}
			reader.Close();
			fs.Close();
			return ncat_Renamed;
		}

		public static TychoSAOType ReadTycRecord(string FileName, int RecNum)
		{
            string FileNameFull = null;

			
            TychoSAOType TycRec;
			int numRec;

			FileNameFull = Convert.ToString(KeplerDirectory + DirectoryTycho + FileName);
			FileInfo oFileInfo = new FileInfo(FileNameFull);
			numRec = (int) Math.Round(oFileInfo.Length / (double) NumBytesPerTychoSAO);
			TychoSAOType rtn;
			// An out-of-range record number returns an all-zero record, so SeqNum 0 is how callers
			// can tell there was no record.
			if (RecNum < 0 | RecNum > numRec - 1)
				rtn = default(TychoSAOType);
			else
			{

                FileStream fs = new FileStream(FileNameFull, FileMode.Open, FileAccess.Read);
                BinaryReader reader = new BinaryReader(fs);
                reader.BaseStream.Seek(RecNum * NumBytesPerTychoSAO, SeekOrigin.Begin);

                TycRec.SeqNum = reader.ReadInt32();

                TycRec.Tyc1 = reader.ReadInt16();
                TycRec.Tyc2 = reader.ReadInt16();
                TycRec.Tyc3 = reader.ReadByte();
                TycRec.SAONum = reader.ReadInt32();

                TycRec.RAmAS = reader.ReadInt32();
                TycRec.DecmAS = reader.ReadInt32();

                TycRec.VMag = reader.ReadInt16();
                TycRec.BMV = reader.ReadInt16();

                TycRec.RAPM = reader.ReadInt16();
                TycRec.DecPM = reader.ReadInt16();
                TycRec.SpecType = reader.ReadByte();
                TycRec.Flags = reader.ReadByte();

				reader.Close();
				fs.Close();
				rtn = TycRec;
			}

			return rtn;
		}


		/// <summary>
		/// This is a bisection that keeps pos1 and pos2 as bounds. It stops when the rounded
		/// midpoint equals either bound. Math.Round rounds halves to even. Example with RAs
		/// 0,10,20,30,40 and target 25: mid 2 (20 &lt;= 25, so pos1=2), mid 3 (30 &gt; 25, so
		/// pos2=3), then round(2.5) = 2 equals pos1, and 2 is returned.
		/// </summary>
		public static int FindTycIndexInRA(TychoSAOType[] Tyc, long NumRec, double RAmAS)
		{
			//Returns the array index number of the Tyc record with the highest
			//"right ascension" that is less than or equal to RAmAS.  This is a 0-based index.
			//The Tyc records must be sorted by the field RAmAS in ascending order.

			int pos1, pos2;
			int NumRec_Renamed = 0;
			bool Found = false;
			// 360 degrees in milliarcseconds (360 × 3,600,000). Any target at or beyond it maps to
			// the last record.
			int MaxRA = 1296000000;

			if (RAmAS >= MaxRA)
				return checked((int) (NumRec - 1));
			else if (RAmAS == 0)
				return 0;
			else
			{
				pos1 = 0;
				pos2 = (int) (NumRec - 1);
				NumRec_Renamed = (int) Math.Round(NumRec / 2d);
				while (!Found)
				{
					if (Tyc[NumRec_Renamed].RAmAS > RAmAS)
					{
						pos2 = NumRec_Renamed;
						NumRec_Renamed = checked((int) Math.Round((pos1 + pos2) / 2d));
						if (NumRec_Renamed == pos2 | NumRec_Renamed == pos1)
							Found = true;
					}
					else
					{
						pos1 = NumRec_Renamed;
						NumRec_Renamed = checked((int) Math.Round((pos1 + pos2) / 2d));
						if (NumRec_Renamed == pos2 | NumRec_Renamed == pos1)
							Found = true;
					}
				}
				return NumRec_Renamed;
			}
		}


		/// <summary>
		/// Reads all 180 zone files completely. For each whole degree d from 0 to 360, it stores
		/// the position found for d × 3,600,000 mas. Degree 360 therefore always maps to the last
		/// record, and degree 0 to record 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static void MakeTycIndex()
		{
			int[,] Index = new int[181, 361];
			TychoSAOType[] Tyc = new TychoSAOType[2];
			int NumRec;
			int Zone = 0;
			int RA;
			double RAmAS;
			int Ret;

			string Name = null;

			do
			{
				Name = GetTycFileName(Zone);
				NumRec = ReadTycFile(Name, ref Tyc);
				RA = 0;
				do
				{
					RAmAS = checked(RA * 3600000);
					Ret = FindTycIndexInRA(Tyc, NumRec, RAmAS);
					Index[Zone, RA] = Ret;
					RA = checked(RA + 1);
				}
				while (RA <= 360);
				Zone = checked(Zone + 1);
			}
			while (Zone <= 179);

			string FileName = null;

			int FileNum = FileSystem.FreeFile();

			FileName = Convert.ToString(KeplerDirectory + DirectoryTycho + "Index.tyc");
			FileSystem.FileOpen(FileNum, FileName, OpenMode.Binary, OpenAccess.Write);

			// Writes the whole 181×361 array, including the unused row 180. ReadTycIndex reads it
			// back into an array of the same shape.
			FileSystem.FilePut(FileNum, Index);
			FileSystem.FileClose(FileNum);
		}


		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static void ReadTycIndex(ref int[,] Index)
		{
			string FileName = null;

			// Preallocating the shape is needed before the read, because FileGet fills an existing
			// array rather than creating one.
			Index = new int[181, 361];

			int FileNum = FileSystem.FreeFile();

			FileName = Convert.ToString(KeplerDirectory + DirectoryTycho + "Index.tyc");
			FileSystem.FileOpen(FileNum, FileName, OpenMode.Binary, OpenAccess.Read);

			Array IndexArray = Index;
			FileSystem.FileGet(FileNum, ref IndexArray);
			Index = (int[,]) IndexArray;
			FileSystem.FileClose(FileNum);
		}


		public static void ReadTycSubCat(int Zone, int RADeg0, int RADeg1, int MagLim, TychoSAOType[] Cat, ref int NumCat)
		{
			int rec0_Renamed = 0;
			int rec1_Renamed = 0;
			int EffZone;
			int WorkCat;
			string TycName = null;
			TychoSAOType[] Cat2 = new TychoSAOType[2];

			// Uses one entry as a sentinel for an index that has not been loaded yet. The table is
			// read from disk only on the first call.
			if (TycIndex[10, 10] == 0)
				ReadTycIndex(ref TycIndex);

			// Widens the range by one record on each side, because the indexed positions are only
			// approximate bounds for a degree. Going past the end of the file is clamped inside
			// ReadTycRecords.
			rec0_Renamed = TycIndex[Zone, RADeg0] - 1;
			if (rec0_Renamed < 0)
				rec0_Renamed = 0;
			rec1_Renamed = TycIndex[Zone, RADeg1] + 1;

			TycName = GetTycFileName(Zone);
			WorkCat = ReadTycRecords(TycName, ref Cat2, rec0_Renamed, rec1_Renamed, MagLim);
			for (int i = 0; i <= (WorkCat - 1); i++)
			{
				EffZone = NumCat + i;
				// Records that do not fit in Cat are dropped. NumCat still grows by the full
				// WorkCat, so it can exceed Cat.Length. MakeTycCatalog bounds its loop for that
				// reason.
				if (EffZone < Cat.Length)
					Cat[NumCat + i] = Cat2[i];
			}



			NumCat = NumCat + WorkCat;
		}

		/// <summary>
		/// Works in two stages. It reads every star in the declination bands and RA ranges touched
		/// by the circle into CatReserved. Then it copies into Cat only those whose catalog
		/// position (without proper motion) lies within RadRad of the center, up to MaxStars.
		/// </summary>
		public static void MakeTycCatalog(double RARad0, double DecRad0, double RadRad, int MagLim, TychoSAOType[] Cat, ref int NumCat, int MaxStars)
		{
			double theta_Renamed;
			double phi_Renamed;
			MathLib.Vect3 CatCenter;
			double ArcLen;
			MathLib.Vect3 unit1 = new MathLib.Vect3();
			MathLib.Vect3 unit2 = new MathLib.Vect3();
			MathLib.Vect3 p;
			double sinAng;
			double cosAng;
			double alpha_Renamed;
			double delta_Renamed = 0;
			double phideg;
			int BandMin;
			int k;
			const int NBand = 180;
			double[] rmin = new double[NBand + 1];
			double[] rmax = new double[NBand + 1];
			double twopi = 2 * Math.PI;
			double PhiLim;
			int PhiLimInt;
			int PhiLimInt0;
			int PhiLimInt1;
			double delstep;
			const int AReserve = 300000;
			TychoSAOType[] CatReserved = new TychoSAOType[AReserve + 1];
			int NReserved = 0;

			//Makes a catalog of all stars in the TYC 1 and 2 that are within radius RadRad and
			//location RARad0,DecRad0.
			//
			//Stores the array in Cat, and returns the count of the number of stars in NumCat
			//

			if (RARad0 >= twopi)
				RARad0 = RARad0 - twopi;
			// Only a single wrap is applied, so the input is expected to be within one turn of [0,
			// 2π).
			if (RARad0 < 0)
				RARad0 = RARad0 + twopi;

			//"bands" in declination
			//The sky is divided into 1 deg bands of declination.  The circle of radius RadRad
			//around the center is sampled in angle, and for each band the minimum and maximum
			//RA touched by the circle is saved.  Bands around a pole inside the circle are read in full.

			theta_Renamed = Math.PI / 2 - DecRad0;
			phi_Renamed = RARad0;
			CatCenter = ACT.ThetaPhiToX(theta_Renamed, phi_Renamed);
			MathLib.TangentPlane(CatCenter, ref unit1, ref unit2);

			BandMin = 1;
			do
			{
				// Each band starts with an empty range at the center RA. A band the circle never
				// touches keeps rmin equal to rmax and is skipped later. Band 0 is not initialised
				// here and stays 0 to 0 unless set.
				rmin[BandMin] = RARad0;
				rmax[BandMin] = RARad0;
				BandMin += 1;
			}
			while (BandMin <= NBand);

			// The step is chosen so each step along the circle moves about 0.005 rad. For RadRad =
			// 1 that is about 1,257 samples. For RadRad = 0.01 the raw step of 0.5 is capped at
			// 0.05 rad, giving about 126 samples.
			delstep = 0.005 / RadRad;

			//limit size of delstep to 3 deg.
			if (delstep > 0.05)
				delstep = 0.05;

						for (alpha_Renamed = 0; alpha_Renamed <= twopi; alpha_Renamed += delstep)
			{
				cosAng = Math.Cos(alpha_Renamed);
				sinAng = Math.Sin(alpha_Renamed);
				// Each sample point is the center moved by RadRad along a direction in the tangent
				// plane spanned by unit1 and unit2.
				p.X = CatCenter.X + RadRad * (cosAng * unit1.X + sinAng * unit2.X);
				p.Y = CatCenter.Y + RadRad * (cosAng * unit1.Y + sinAng * unit2.Y);
				p.Z = CatCenter.Z + RadRad * (cosAng * unit1.Z + sinAng * unit2.Z);

				ACT.XtoThetaPhi(p, 1, ref delta_Renamed, ref phi_Renamed);

				theta_Renamed = Math.PI / 2 - delta_Renamed;
				phideg = MathLib.RadToDeg(theta_Renamed);
				// Band index is the floor of the declination in degrees plus 90. The pole code
				// below confirms this layout, with band 179 next to +90.
				BandMin = (int) Conversion.Int(phideg + 90);

				// Unwraps RA so a band's range stays continuous across 0. Example: with the center
				// at 0.1 rad, a sample at 6.2 rad becomes about -0.083 rad. That leaves rmin
				// negative, or rmax above 2π in the mirror case.
				if (Math.Abs(phi_Renamed - RARad0) >= Math.PI)
				{
					if (RARad0 < Math.PI & phi_Renamed >= Math.PI)
						phi_Renamed -= twopi;
					if (RARad0 >= Math.PI & phi_Renamed < Math.PI)
						phi_Renamed += twopi;
				}

				rmin[BandMin] = Math.Min(rmin[BandMin], phi_Renamed);
				rmax[BandMin] = Math.Max(rmax[BandMin], phi_Renamed);

				
			}




			// Zero or below means the circle reaches or passes the north pole. The overshoot in
			// degrees sets how many bands below 179 are read in full RA. For example, an overshoot
			// of 2.5 degrees gives PhiLimInt 2 and fills bands 179, 178 and 177. 57.2957… is
			// degrees per radian.
			PhiLim = Math.PI / 2 - DecRad0 - RadRad;
			if (PhiLim <= 0)
			{
				PhiLimInt = (int) Conversion.Int(-PhiLim * 57.29577951308232);
				for (k = 0; k <= (PhiLimInt); k++)
				{
					BandMin = NBand - 1 - k;
					rmin[BandMin] = 0;
					rmax[BandMin] = twopi;
				}
			}

			// Within 1 degree of touching the pole, band 179 is also read in full, because
			// sampling may not reach it.
			if (MathLib.RadToDeg(Math.Abs(PhiLim)) <= 1)
			{
				rmin[NBand - 1] = 0;
				rmax[NBand - 1] = twopi;
			}

			// The mirror test for the south pole, which fills bands 0 upward.
			PhiLim = Math.PI / 2 - DecRad0 + RadRad;
			if (PhiLim > Math.PI)
			{
				PhiLimInt = (int) Conversion.Int((PhiLim - Math.PI) * 57.29577951308232);
				for (k = (PhiLimInt); k >= (0); k--)
				{
					BandMin = k;
					rmin[BandMin] = 0;
					rmax[BandMin] = twopi;
				}
			}

			if (MathLib.RadToDeg(Math.Abs(PhiLim - Math.PI)) <= 1)
			{
				rmin[0] = 0;
				rmax[0] = twopi;
			}


			BandMin = 0;
			do
			{
				if (rmin[BandMin] != rmax[BandMin])
				{
					// A negative rmin is split into two reads across RA 0. Example: rmin of -4.76
					// degrees and rmax of 11.46 degrees read degrees 355-360 and then 0-12. The
					// upper bound always adds one degree so the top partial degree is included.
					if (rmin[BandMin] < 0)
					{
						PhiLimInt0 = checked((int) Conversion.Int(360 + MathLib.RadToDeg(rmin[BandMin])));
						PhiLimInt1 = 360;

						ReadTycSubCat(BandMin, PhiLimInt0, PhiLimInt1, MagLim, CatReserved, ref NReserved);
						PhiLimInt0 = 0;
						PhiLimInt1 = checked((int) Math.Round(1 + Conversion.Int(MathLib.RadToDeg(rmax[BandMin]))));
						if (PhiLimInt1 > 360)
							PhiLimInt1 = 360;

						ReadTycSubCat(BandMin, PhiLimInt0, PhiLimInt1, MagLim, CatReserved, ref NReserved);
					}
					else
						if (rmax[BandMin] > twopi)
						{
							PhiLimInt0 = checked((int) Conversion.Int(MathLib.RadToDeg(rmin[BandMin])));
							PhiLimInt1 = 360;

							ReadTycSubCat(BandMin, PhiLimInt0, PhiLimInt1, MagLim, CatReserved, ref NReserved);
							PhiLimInt0 = 0;
							// rmax is above 2π here, so its part past 360 degrees is read as a
							// second range starting at 0.
							PhiLimInt1 = checked((int) Math.Round(1 + Conversion.Int(MathLib.RadToDeg(rmax[BandMin]) - 360)));
							if (PhiLimInt1 > 360)
								PhiLimInt1 = 360;

							ReadTycSubCat(BandMin, PhiLimInt0, PhiLimInt1, MagLim, CatReserved, ref NReserved);
						}
						else
						{
							PhiLimInt0 = checked((int) Conversion.Int(MathLib.RadToDeg(rmin[BandMin])));
							PhiLimInt1 = checked((int) Math.Round(1 + Conversion.Int(MathLib.RadToDeg(rmax[BandMin]))));
							if (PhiLimInt1 > 360)
								PhiLimInt1 = 360;
							ReadTycSubCat(BandMin, PhiLimInt0, PhiLimInt1, MagLim, CatReserved, ref NReserved);
						}
				}
				BandMin += 1;
			}
			while (BandMin <= NBand - 1);

			//Make new Cat
			NumCat = 0;
			int bbLimit = Math.Min((int) (NReserved - 1), CatReserved.Length - 1);
			for (int i = 0; i <= bbLimit; i++)
			{
				// Keeps the last slot of Cat free. A candidate is written at NumCat but kept only
				// if NumCat advances, so a star outside the radius or past MaxStars is overwritten
				// by the next one.
				if (NumCat < (Cat.Length - 1))
				{
					Cat[NumCat] = CatReserved[i];

					alpha_Renamed = MathLib.MasToRad(CatReserved[i].RAmAS);
					delta_Renamed = MathLib.MasToRad(CatReserved[i].DecmAS);

					ArcLen = MathLib.ArcLengthRADec(RARad0, DecRad0, alpha_Renamed, delta_Renamed);
					if (ArcLen < RadRad & NumCat < MaxStars)
						NumCat += 1;
				}
			}
		}




		public static void TycToRad(TychoSAOType Tyc, double Epoch, ref double RARad, ref double DecRad)
		{
			double cy_Renamed;
			double Mas;
			double cosDec;
			double pi2 = Math.PI / 2;
			const double RadPerDeg = Math.PI / 180;
			const double twopi = 2 * Math.PI;

			// Proper motion is scaled by years from 2000. For example, Epoch 2010 with DecPM 50
			// adds 500 mas.
			cy_Renamed = Epoch - 2000;

			Mas = Tyc.DecmAS + Tyc.DecPM * cy_Renamed;
			DecRad = RadPerDeg * (Mas / 3.6e+06);
			if (DecRad < -pi2)
				DecRad = -pi2;
			if (DecRad > pi2)
				DecRad = pi2;
			//correct for pi/2 at poles -- just a fudge

			cosDec = Math.Cos(DecRad);
			// Caps the 1/cos(Dec) factor at 100,000 so the RA motion stays finite at or near a
			// pole.
			if (cosDec < 1e-05)
				cosDec = 1e-05;

			// RA proper motion is divided by cos(Dec) before being added to the RA in mas.
			Mas = Tyc.RAmAS + cy_Renamed * Tyc.RAPM / cosDec;
			RARad = RadPerDeg * (Mas / 3.6e+06);

			// Only one wrap in each direction is applied to bring RA into [0, 2π].
			if (RARad < 0)
				RARad = RARad + twopi;
			if (RARad > twopi)
				RARad = RARad - twopi;
		}





		/// <summary>
		/// Collects up to 10,000 candidates within RadRad, moves each to Epoch, and returns the one
		/// closest to the center. DistAS is set in arcseconds, for example 1e-5 rad gives about
		/// 2.06 arcsec. If no star is found it returns an all-zero record and leaves DistAS
		/// unchanged.
		/// </summary>
		public static TychoSAOType FindNearestTyc(double RARad0, double DecRad0, double RadRad, double Epoch, ref double DistAS, int MagLim = 99999)
		{
			//Finds the Tyc or SAO catalog star closest to RARad0, DecRad0.

			//Radad = search radius
			//version 9/14/2011.
			TychoSAOType rtn;
			int NumRec = 0;
			int I;
			TychoSAOType[] Tyc = new TychoSAOType[10001];
			double RA = 0;
			double Dec = 0;
			int IMin = -1;
			double RMin = 1e30;
			const double DegPerRad = 180 / Math.PI;
			const double ARCSECPERDEGREE = 3600;

			MakeTycCatalog(RARad0, DecRad0, RadRad, MagLim, Tyc, ref NumRec, 10000);

			int lastIndex;
			double R0;
			if (NumRec == 0)
				rtn = default(TychoSAOType);
			else
			{
				lastIndex = checked(NumRec - 1);
				for (I = 0; I <= (lastIndex); I++)
				{
					TycToRad(Tyc[I], Epoch, ref RA, ref Dec);
					R0 = MathLib.ArcLengthRADec(RARad0, DecRad0, RA, Dec);
					if (R0 < RMin)
					{
						RMin = R0;
						IMin = I;
					}
				}
				DistAS = RMin * DegPerRad * ARCSECPERDEGREE;
				rtn = Tyc[IMin];
		}
		return rtn;
	}





	public static void ReadTycMag10()
	{
		// Loads the whole file into TycMag10 and records its count. The array is replaced by
		// ReadTycFile.
		NumTycMag10 = ReadTycFile("TychoMag10.tyc", ref TycMag10);
	}








	/// <summary>
	/// Records the sequence number of record 0 in each zone file, giving a sorted table of zone
	/// starting points. Entry 180 is MaxTycSeqNum + 1, so the search in ReadTycRecordBySeqNum
	/// always stops by zone 179 for any valid number.
	/// </summary>
	public static void MakeSeqNumIndex()
	{
        int I = 0;

        TychoSAOType TycRec;
		do
		{
			string Name = GetTycFileName(I);
            TycRec = ReadTycRecord(Name, 0);
			TycSeqNum[I] = TycRec.SeqNum;
			I = checked(I + 1);
		}
		while (I <= 179);
		TycSeqNum[180] = Convert.ToInt32(Operators.AddObject(MaxTycSeqNum, 1));
	}


	/// <summary>
	/// Finds the zone whose first sequence number is at or below SeqNum and whose next zone starts
	/// above it. The record offset is then SeqNum minus the zone's first number. Example: zones
	/// starting at 40,000 and 52,000 put SeqNum 45,000 at record 5,000 of zone 3. This relies on
	/// sequence numbers running without gaps inside each zone file.
	/// </summary>
	public static TychoSAOType ReadTycRecordBySeqNum(int SeqNum)
	{
		int i_Renamed;
		TychoSAOType rtn;

		// Uses one entry as a sentinel to build the table only once, on the first lookup.
		if (TycSeqNum[10] == 0)
			MakeSeqNumIndex();

		// Rejects numbers outside 1 to MaxTycSeqNum. The comparison goes through Operators because
		// MaxTycSeqNum is an object.
		if (Convert.ToBoolean(Operators.OrObject(SeqNum < 1, Operators.CompareObjectGreater(SeqNum, MaxTycSeqNum, false))))
			rtn = default(TychoSAOType);
		else
		{

			bool Found = false;
			i_Renamed = -1;
			while (!Found)
			{
				i_Renamed = checked(i_Renamed + 1);
				if (SeqNum >= TycSeqNum[i_Renamed] & SeqNum < TycSeqNum[checked(i_Renamed + 1)])
					Found = true;
			}

			int ZoneZeroRec;
			ZoneZeroRec = checked(SeqNum - TycSeqNum[i_Renamed]);
			string Name = GetTycFileName(i_Renamed);
			rtn = ReadTycRecord(Name, ZoneZeroRec);
		}

		return rtn;
		}
    }
}

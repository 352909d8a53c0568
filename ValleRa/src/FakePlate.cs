/*
 * Simulates a star plate. Catalog stars near a sky centre are projected onto a screen and kept if
 * they fall inside the field. They get random magnitude and position errors and an optional radial
 * distortion, and random false stars are added. The list is then sorted by flux, cut to MaxStars
 * and written into the caller's PlateList. Field geometry, error sizes and limits come from the
 * public fields, which callers set before calling Make.
 */
using System;

namespace ValleRa
{
    public class FakePlate
    {
        public double XSize;
        public double Ysize;
        public double Rot;
        public double MagLim;
        public double MagErr;
        public double PosErrPix;
        public double RARadCenter;
        public double DecRadCenter;
        public double PixPerRadian;
        public double Distortion;
        public int MaxStars;
        public double Epoch;
        public bool TangentPlane;
        public int NumFalseStars;
        public bool HaveStartingCoords;
        /// <summary>
        /// Defaults give a square field of round(206264.806 × 0.01745329) = 3600 pixels a side,
        /// with no errors, distortion or false stars; HaveStartingCoords is left false.
        /// </summary>
        public FakePlate()
        {
            XSize = 0.017453292519943295;
            Ysize = XSize;
            Rot = 0.0;
            MagLim = 14000.0;
            MagErr = 0.0;
            PosErrPix = 0.0;
            RARadCenter = 0.0;
            DecRadCenter = 0.0;
            PixPerRadian = 206264.80624709636;
            Distortion = 0.0;
            MaxStars = 1000;
            Epoch = 2013.5;
            TangentPlane = false;
            NumFalseStars = 0;
        }

        public void Make(ref MatchLib.PlateListType PlateList)

        {
            bool IsOnPlate = default;
            double RARad = default;
            double DecRad = default;
            double dis, dis2;
            int NC;
            int NR;
            int i;
            int NumUC = default;
            UCAC4.UC4Type[] U = new UCAC4.UC4Type[200000L + 1];
            MatchLib.StarStatsType[] P = new MatchLib.StarStatsType[100000L + 1];
            int NumP = default;
            var SP2 = new MathLib.Vect2();
            double cr;
            double cd, ccr, disdist;
            Random R2 = new Random();
            double CenX, CenY;
            double MagPlusErr;
            NC = checked((int)Math.Round(PixPerRadian * XSize));
            NR = checked((int)Math.Round(PixPerRadian * Ysize));
            CenX = NC / 2.0;
            CenY = NR / 2.0;

            PlateList.Plate = new MatchLib.StarStatsType[100000L + 1];
            PlateList.NumPlate = 0;

            // The screen origin, scale, J2000 centre and rotation are set before any J2000ToScreen
            // call; the loop then compares screen coordinates directly with half of XSize and
            // Ysize.
            var Screen = new Projection(false);
            {
                var withBlock = Screen;
                withBlock.SetScreen(0.0d, 0.0d, 1.0);
                withBlock.SetProjectionJ2000(RARadCenter, DecRadCenter, Rot);
                // The catalog is searched within half the field diagonal and down to round(MagLim
                // + MagErr), so stars that the error can push below MagLim are included.
                dis = Math.Sqrt(Math.Pow(XSize, 2) + Math.Pow(Ysize, 2)) / 2.0;
                MagPlusErr = MagLim + MagErr;
                UCAC4.MakeUC4Catalog(RARadCenter, DecRadCenter, dis, checked((int)Math.Round(MagPlusErr)), U, ref NumUC, 200000);

                UCAC4.SortUC4byMag(U, NumUC);
                // Only the first 100000 entries after the magnitude sort are kept, matching P's
                // capacity.
                if (NumUC > 100000)
                    NumUC = 100000;

                var loopTo = NumUC - 1;
                for (i = 0; i <= loopTo; i++)
                {
                    UCAC4.UC4ToRad(U[i], Epoch, ref RARad, ref DecRad);
                    SP2 = Screen.J2000ToScreen(RARad, DecRad, ref IsOnPlate);

                    if (IsOnPlate)
                    {
                        if (SP2.X > (-XSize / 2.0) & SP2.X < (XSize / 2.0) & SP2.Y > (-Ysize / 2.0) & SP2.Y < (Ysize / 2.0))
                        {
                            cr = SP2.X;
                            cd = SP2.Y;
                            disdist = R2.NextDouble();
                            // The magnitude error is uniform in ±MagErr; stars whose perturbed
                            // magnitude exceeds MagLim are dropped.
                            ccr = U[i].Mag + (disdist - 0.5d) * 2.0d * MagErr;
                            if (ccr <= MagLim)
                            {
                                // dis2 is the squared distance from the centre over the squared
                                // half-diagonal, about 1 in the corners, so Distortion = 2
                                // stretches corner positions by 2%. Position noise is uniform in
                                // ±PosErrPix pixels.
                                dis2 = (Math.Pow(cr, 2d) + Math.Pow(cd, 2d)) / Math.Pow(dis, 2);
                                disdist = (R2.NextDouble() - 0.5d) * 2.0d;
                                P[NumP].Xcen = (1.0 + Distortion * dis2 / 100.0) * cr * PixPerRadian + CenX + PosErrPix * disdist;
                                disdist = (R2.NextDouble() - 0.5d) * 2.0d;
                                P[NumP].Ycen = (1.0 + Distortion * dis2 / 100.0) * cd * PixPerRadian + CenY + PosErrPix * disdist;
                                P[NumP].Mag = ccr;
                                // Total = 10^(−Mag/2500), so a Mag of 2500 gives 0.1 and a Mag of
                                // 0 gives 1.
                                P[NumP].Total = Math.Pow(10d, (-ccr / 2500d));
                                P[NumP].SeqNum = U[i].SeqNum;
                                P[NumP].RARad = RARad;
                                P[NumP].DecRad = DecRad;
                                NumP = checked(NumP + 1);
                            }
                        }
                    }
                }
            }

            // False stars land uniformly anywhere on the NC by NR pixels with Total 1.0, the flux
            // a catalog star of Mag 0 would get, and carry no sequence number or sky coordinates.
            int limit1 = NumFalseStars - 1;
            for (i = 0; i <= limit1; i++)
            {
                P[NumP].Xcen = NC * R2.NextDouble();
                P[NumP].Ycen = NR * R2.NextDouble();
                P[NumP].Mag = 0.0d;
                P[NumP].Total = 1.0d;
                NumP = checked(NumP + 1);
            }

            MatchLib.SortByTotal(ref P, NumP);
            if (NumP > MaxStars)
                NumP = MaxStars;
            PlateList.NumPlate = NumP;
            // The result array is reallocated to NumP + 1 entries after sorting and truncation.
            PlateList.Plate = new MatchLib.StarStatsType[checked(NumP + 1)];
            for (i = 0; i <= NumP - 1; i++)
                PlateList.Plate[i] = P[i];
            PlateList.Px = NC;
            PlateList.Py = NR;
            PlateList.XSize = XSize;
            PlateList.YSize = Ysize;
            PlateList.RARadCen = RARadCenter;
            PlateList.DecRadCen = DecRadCenter;
            PlateList.HaveStartingCoords = HaveStartingCoords;
        }
    }
}

using System;
using Microsoft.VisualBasic;

namespace ValleRa

{
public class HartmannLib
{
		/// <summary>
		///Makes a hexagonal pattern.
		/// </summary>
		/// <param name="R0">Inner radius; points at or inside it are excluded</param>
		/// <param name="R1">Radius of aperture of pattern</param>
		/// <param name="H">Separation of adgacent centers on diagonal</param>
		/// <param name="Points">Points of pattern</param>
		/// <param name="N">Number of points</param>
		/// <param name="ForSpider">Exclude all points on the x-axis and on the y-axis</param>
		public static void MakeHexPattern(double R0, double R1, double H, ref MathLib.Vect2[] Points, ref int N, bool ForSpider = false)
		{
		// checked makes any int overflow in the index arithmetic throw instead of wrapping.
		checked
			{
				int imin_Renamed = (int) (System.Math.Ceiling(R1 / (System.Math.Sqrt(0.75) * H)));
				// Candidate steps run to 2*R1/H in both directions, so every point within R1 gets
				// generated before the radius filter.
				int MaxSteps = (int) (System.Math.Ceiling((2 * R1 / H)));
				int count = 0;
				int j;
				double R;
				for (int istep = 0; istep <= (MaxSteps); istep++)
				{
					// jstep moves by 2 so X = H*j/2 lands on whole multiples of H; odd rows use
					// j+1 to shift by half a spacing, which gives the hex offset.
					for (int jstep = 0; jstep <= (MaxSteps); jstep += 2)
					{
						// ForSpider drops the whole istep==0 row, which is the x-axis.
						if (ForSpider & istep == 0)
							continue;
						if (istep % 2 == 0)
							j = jstep;
						else
							j = jstep + 1;
						if (ForSpider & j == 0)
							continue;
						// Each (j, istep) is mirrored into up to four quadrants. The j==0 and
						// istep==0 checks stop a point on an axis being stored twice. Points must
						// be sized for all candidates, not just the final count.
						Points[count].X = H * j / 2;
						Points[count].Y = System.Math.Sqrt(0.75) * H * istep;
						count += 1;
						if (j != 0)
						{
							Points[count].X = -H * j / 2;
							Points[count].Y = System.Math.Sqrt(0.75) * H * istep;
							count += 1;
						}
						if (istep != 0)
						{
							Points[count].X = H * j / 2;
							Points[count].Y = -System.Math.Sqrt(0.75) * H * istep;
							count += 1;
							if (j != 0)
							{
								Points[count].X = -H * j / 2;
								Points[count].Y = -System.Math.Sqrt(0.75) * H * istep;
								count += 1;
							}
						}
					}
				}
				N = count;
				count = 0;
				// Compacts in place: count never passes i, so the kept points overwrite the front
				// of the array. Both bounds are strict, so points exactly on R0 or R1 are dropped.
				for (int i = 0; i <= (N - 1); i++)
				{
					R = System.Math.Sqrt(System.Math.Pow(Points[i].X, 2) + System.Math.Pow(Points[i].Y, 2));
					if (R < R1 & R > R0)
					{
						Points[count] = Points[i];
						count += 1;
					}
				}
				N = count;
			}
		}
    }
}

/*
 * Finds where a star plate points on the sky by matching four-star patterns against a catalog.
 * SolvePlate walks the four-star combinations of the leading plate stars and reduces each to
 * scale-free distance ratios. It binary-searches the catalog, sorted by the sum of those ratios,
 * and for each nearby catalog quad checks the ratio error. It then fits an affine map from the
 * projected catalog stars to the plate stars in all 24 corner orders. The projection and fit from
 * the last attempt stay in fields that GetObjectLocationOnImage and GetPlateCoordinateRaDec reuse
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace PlateMakerSolver.Model.Lisa2P0
{
    public class Lisa2P0
    {
        /// <summary>
        /// Catalog stars; quads refer to them by position through StarIndices.
        /// </summary>
        private Star[] StarCatalog;
        /// <summary>
        /// Must be sorted ascending by NormalizedDistances[0], because _FindStartingQuadIndex
        /// binary-searches it and the scan stops at the first sum past the window.
        /// </summary>
        private Quad[] QuadCatalog;

        /// <summary>
        /// Projection centered on the first star of the catalog quad tested last; replaced on every
        /// _ProjectQuad call.
        /// </summary>
        private SphericalProjection spherical;
        /// <summary>
        /// Affine fit from the last tried corner order; it maps projected catalog positions onto
        /// plate pixels.
        /// </summary>
        private AffineTransformation affine;
        public Lisa2P0(Quad[] quadCatalog, Star[] starCatalog)
        {
            QuadCatalog = quadCatalog;
            StarCatalog = starCatalog;
        }

        /// <summary>
        /// Tries quads in index order and returns once MatchCount results agree, so with the
        /// default of 1 the first passing quad wins. Returns an unsolved Result when the
        /// combinations run out, which includes any plate with fewer than four stars.
        /// </summary>
        public Result SolvePlate (PlateStar[] plate, SolveConstraints constraints)
        {
            List<Result> results = new List<Result>();

            Console.WriteLine($"LISA 2.0 solve using {plate.Count()} stars");
            int index1 = 0;
            int index2 = 1;
            int index3 = 2;
            int index4 = 2;

            // Caps the combinations searched: with the default 25 stars that is C(25,4) = 12650
            // quads.
            int maxPlateStarIteration = plate.Count() > constraints.MAX_PLATE_SEARCH ? constraints.MAX_PLATE_SEARCH : plate.Count();

            // The first call advances index4 to 3, so the first quad tried is 0,1,2,3.
            while (_IncrementSelectedQuad(maxPlateStarIteration, ref index1, ref index2, ref index3, ref index4))
            {
                PlateQuad quad = _MakeQuadFromPlateStars(plate[index1], plate[index2], plate[index3], plate[index4]);
                // The catalog window is the plate sum plus or minus 0.01; e.g. a plate sum of 3.83
                // scans catalog sums from 3.82 up to 3.84.
                int startingIndex = _FindStartingQuadIndex(quad.NormalizedDistances[0] - 0.01);
                while (_DatabaseQuadDistanceValid(startingIndex, quad.NormalizedDistances[0] + 0.01))
                {
                    CelestialCoordinate quadCentroid = new CelestialCoordinate(StarCatalog[QuadCatalog[startingIndex].StarIndices[0]].RARad, StarCatalog[QuadCatalog[startingIndex].StarIndices[0]].DecRad);

                    // Without a bias every quad is tested; with one, quads whose first catalog
                    // star lies farther than MAX_BIAS_DISTANCE (5 degrees in radians by default)
                    // are skipped.
                    if (!constraints.IsBiased || quadCentroid.GetDistanceFrom(constraints.Bias) < constraints.MAX_BIAS_DISTANCE)
                    {
                        if (_DoQuadsMatch(QuadCatalog[startingIndex], quad, constraints))
                        {
                            Result result = _MarkAsSolved(QuadCatalog[startingIndex], quad);
                            // RA is printed in hours (radians times 12/π) and Dec in degrees.
                            Console.WriteLine("RA: " + result.centroid.raRad * 12.0 / Math.PI + " Dec: " + result.centroid.decRad*180.0/Math.PI + " Affine error: " + affine.Error);
                            Console.WriteLine("    Skew: " + affine.GeometricTransform.Skew);
                            Console.WriteLine("    Stretch: " + affine.GeometricTransform.Stretch);
                            Console.WriteLine("    Scale: " + affine.GeometricTransform.Scale);
                            Console.WriteLine("    Rotation: " + affine.GeometricTransform.Rotation);
                            Console.WriteLine("    Indices: " + index1 + " " + index2 + " " + index3 + " " + index4);
                            Console.WriteLine("    NDS Error: " + Math.Abs(QuadCatalog[startingIndex].NormalizedDistances[0] - quad.NormalizedDistances[0]));
                            results.Add(result);

                            // A result counts itself plus every other result whose first solved
                            // star lies within 0.1 degree (in radians) of its own, and the first
                            // result reaching MatchCount is returned. E.g. with MatchCount 3,
                            // three results that share a first star position return the earliest
                            // of them.
                            if (results.Count() >= constraints.MatchCount)
                            {
                                for (int r1Index = 0; r1Index < results.Count(); ++r1Index)
                                {
                                    int matches = 1;
                                    for (int r2Index = 0; r2Index < results.Count(); ++r2Index)
                                    {
                                        if (r1Index != r2Index && results[r1Index].solvedPlate.Stars[0].GetDistanceFrom(results[r2Index].solvedPlate.Stars[0]) < (0.1 * Math.PI/180.0))
                                        {
                                            ++matches;
                                        }
                                    }
                                    if (matches >= constraints.MatchCount)
                                    {
                                        return results[r1Index];
                                    }
                                }
                            }
                        }
                    }

                    ++startingIndex;
                }
            }

            return new Result() { solved = false};
        }

        /// <summary>
        /// True when all six pairwise pixel distances are at most maxDistance; a single longer edge
        /// rejects the quad.
        /// </summary>
        private bool _IsStarSpacingValid(PlateStar s1, PlateStar s2, PlateStar s3, PlateStar s4, double maxDistance)
        {
            double[] distances = new double[]
            {
                _GetPlateStarDistance(s1, s2),
                _GetPlateStarDistance(s1, s3),
                _GetPlateStarDistance(s1, s4),
                _GetPlateStarDistance(s2, s3),
                _GetPlateStarDistance(s2, s4),
                _GetPlateStarDistance(s3, s4)
            };

            for (int i = 0; i < 6; ++i)
            {
                if (distances[i] > maxDistance)
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// The catalog scan continues while the index lies between 1 and the last entry and that
        /// entry's sum is still below maxValue.
        /// </summary>
        private bool _DatabaseQuadDistanceValid(int index, double maxValue)
        {
            return (index > 0 && index < QuadCatalog.Count() && QuadCatalog[index].NormalizedDistances[0] < maxValue);
        }

        /// <summary>
        /// The centroid is the plate coordinate at index 0, in the order the fitting permutation
        /// left it, mapped back through the inverse fit and the projection. Stars receives the
        /// catalog RA/Dec of the quad stars in StarIndices order.
        /// </summary>
        private Result _MarkAsSolved (Quad passingQuad, PlateQuad plateQuad)
        {
            Result result = new Result();
            result.solved = true;
            result.centroid = GetPlateCoordinateRaDec(plateQuad.Coordiantes[0]);
            for (int i = 0; i < 4; ++i)
            {
                double starRa = StarCatalog[passingQuad.StarIndices[i]].RARad;
                double starDec = StarCatalog[passingQuad.StarIndices[i]].DecRad;

                plateQuad.Stars[i] = new CelestialCoordinate( starRa,  starDec);
            }

            result.solvedPlate = plateQuad;

            return result;
        }

        /// <summary>
        /// The cheap ratio error must be under MAX_PLATE_DISTANCE_ERROR before the catalog quad is
        /// projected and a fit is tried for each corner order. Permutate reorders
        /// plateQuad.Coordiantes in place, so on success the array keeps the order that fitted,
        /// which _MarkAsSolved relies on; after a full failed pass the original order is back.
        /// </summary>
        private bool _DoQuadsMatch (Quad catalogQuad, PlateQuad plateQuad, SolveConstraints constraints)
        {
            double distanceError = _CalculateQuadRmsDistanceError(catalogQuad, plateQuad);
            if (distanceError < constraints.MAX_PLATE_DISTANCE_ERROR)
            {
                PlateCoordinate[] quadCoordinates = _ProjectQuad (catalogQuad, constraints.PixelScale);

                foreach (var p in Permutate(plateQuad.Coordiantes, plateQuad.Coordiantes.Count()))
                {
                    plateQuad.Coordiantes = (PlateCoordinate[])p;
                    affine = new AffineTransformation (quadCoordinates, plateQuad.Coordiantes);
                    if (_ValidateAffineFit(affine, constraints))
                    {
                        Console.WriteLine("Distance Error: " + distanceError);
                        return true;
                    }
                }                
            }
            return false;
        }

        /// <summary>
        /// Moves the element at count-1 to the front and shifts the first count-1 elements right by
        /// one; e.g. [a,b,c,d] with count 3 becomes [c,a,b,d].
        /// </summary>
        public static void RotateRight(System.Collections.IList sequence, int count)
        {
            object tmp = sequence[count - 1];
            for (int i = count - 1; i > 0; i--)
                sequence[i] = sequence[i - 1];
            sequence[0] = tmp;
        }

        /// <summary>
        /// Yields every ordering of the first count elements as the same list object reordered in
        /// place, so each yield must be used before advancing. For count 4 that is 24 yields, and
        /// the rotations at each level restore the starting order after a full pass.
        /// </summary>
        public static IEnumerable<System.Collections.IList> Permutate(System.Collections.IList sequence, int count)
        {
            if (count == 1) yield return sequence;
            else
            {
                for (int i = 0; i < count; i++)
                {
                    foreach (var perm in Permutate(sequence, count - 1))
                        yield return perm;
                    RotateRight(sequence, count);
                }
            }
        }

        /// <summary>
        /// Accepts a fit whose residual is under MAX_AFFINE_FIT_ERROR and whose shape is near
        /// identity: absolute stretch within MAX_STRETCH of 1, skew within MAX_SKEW of 0 and scale
        /// within MAX_SCALE of 1.
        /// </summary>
        private bool _ValidateAffineFit (AffineTransformation aff, SolveConstraints constraints)
        {
            return (affine.Error < constraints.MAX_AFFINE_FIT_ERROR &&
                    Math.Abs(Math.Abs (affine.GeometricTransform.Stretch) - 1.0) < constraints.MAX_STRETCH &&
                    Math.Abs (affine.GeometricTransform.Skew) < constraints.MAX_SKEW &&
                    Math.Abs (affine.GeometricTransform.Scale - 1.0) < constraints.MAX_SCALE);
        }

        private PlateCoordinate[] _CreatePlateCoordinate (PlateStar s1, PlateStar s2, PlateStar s3, PlateStar s4)
        {
            PlateCoordinate[] pc = new PlateCoordinate[4];
            pc[0] = new PlateCoordinate (s1.X, s1.Y);
            pc[1] = new PlateCoordinate (s2.X, s2.Y);
            pc[2] = new PlateCoordinate (s3.X, s3.Y);
            pc[3] = new PlateCoordinate (s4.X, s4.Y);
            return pc;
        }

        /// <summary>
        /// Projects the four catalog stars around the quad's first star, which lands at (0,0). It
        /// also replaces the spherical field that the public lookups use.
        /// </summary>
        private PlateCoordinate[] _ProjectQuad (Quad q, double pixelScale)
        {
            double centroidRa = StarCatalog[q.StarIndices[0]].RARad;
            double centroidDec = StarCatalog[q.StarIndices[0]].DecRad;

            spherical = new SphericalProjection (centroidRa, centroidDec, pixelScale);
            PlateCoordinate[] coordinates = new PlateCoordinate[4];

            for (int i = 0; i < 4; ++i)
            {
                CelestialCoordinate cc = new CelestialCoordinate(StarCatalog[q.StarIndices[i]].RARad, StarCatalog[q.StarIndices[i]].DecRad);
                coordinates[i] = spherical.Project(cc);
            }

            return coordinates;
        }

        //Calcuate the RMS error between 2 quads (q1 from catalog, q2 from Plate)
        private double _CalculateQuadRmsDistanceError (Quad q1, PlateQuad q2)
        {
            // Slot 0 holds the sum already used to choose the window, so only the five ratios are
            // compared. The result is the square root of their summed squared differences, with no
            // division by the count.
            double distanceError = 0.0;

            for (int d = 1; d < 6; ++d)
            {
                distanceError += (q1.NormalizedDistances[d] - q2.NormalizedDistances[d]) * (q1.NormalizedDistances[d] - q2.NormalizedDistances[d]);
            }

            return Math.Sqrt(distanceError);
        }

        /// <summary>
        /// A value at or below the first sum returns 1, and a value above the last returns Count,
        /// which ends the scan at once. Otherwise the last midpoint probed is returned. E.g. with
        /// sums [1,2,3,4,5] and value 2.5, middle 2 sets last=2, middle 1 sets first=1, and 1 is
        /// returned.
        /// </summary>
        private int _FindStartingQuadIndex (double sumNormalizedDistance)
        {
            int first = 0;
            int last = QuadCatalog.Count() - 1;
            int middle = 0;

            if (sumNormalizedDistance <= QuadCatalog[0].NormalizedDistances[0])
            {
                return 1;
            }
            else if (sumNormalizedDistance > QuadCatalog[QuadCatalog.Count()-1].NormalizedDistances[0])
            {
                return QuadCatalog.Count();
            }
            else
            {
                while (first + 1 < last)
                {
                    middle = (first+last)/2;

                    if (sumNormalizedDistance >= QuadCatalog[middle].NormalizedDistances[0])
                        first = middle;
                    if (sumNormalizedDistance < QuadCatalog[middle].NormalizedDistances[0])
                        last = middle;
                }
            }

            return middle;
        }

        /// <summary>
        /// The six pairwise distances are sorted largest first, the other five are divided by the
        /// largest, and slot 0 becomes the sum of those ratios. E.g. a unit square gives
        /// √2,√2,1,1,1,1, which becomes ratios 1, 0.707, 0.707, 0.707, 0.707 with a sum of 3.83.
        /// The largest distance must be nonzero. Coordiantes keeps argument order.
        /// </summary>
        private PlateQuad _MakeQuadFromPlateStars (PlateStar star1, PlateStar star2, PlateStar star3, PlateStar star4)
        {
            PlateQuad q = new PlateQuad();
            q.Coordiantes[0] = new PlateCoordinate (star1.X, star1.Y);
            q.Coordiantes[1] = new PlateCoordinate (star2.X, star2.Y);
            q.Coordiantes[2] = new PlateCoordinate (star3.X, star3.Y);
            q.Coordiantes[3] = new PlateCoordinate (star4.X, star4.Y);
            q.NormalizedDistances[0] = _GetPlateStarDistance (star1, star2);
            q.NormalizedDistances[1] = _GetPlateStarDistance (star1, star3);
            q.NormalizedDistances[2] = _GetPlateStarDistance (star1, star4);
            q.NormalizedDistances[3] = _GetPlateStarDistance (star2, star3);
            q.NormalizedDistances[4] = _GetPlateStarDistance (star2, star4);
            q.NormalizedDistances[5] = _GetPlateStarDistance (star3, star4);

            Array.Sort (q.NormalizedDistances, (i1, i2) => i2.CompareTo (i1));

            q.NormalizedDistances[1] /= q.NormalizedDistances[0];
            q.NormalizedDistances[2] /= q.NormalizedDistances[0];
            q.NormalizedDistances[3] /= q.NormalizedDistances[0];
            q.NormalizedDistances[4] /= q.NormalizedDistances[0];
            q.NormalizedDistances[5] /= q.NormalizedDistances[0];
            q.NormalizedDistances[0] = q.NormalizedDistances[1] + q.NormalizedDistances[2] + q.NormalizedDistances[3] + q.NormalizedDistances[4] + q.NormalizedDistances[5];
            return q;
        }

        /// <summary>
        /// Euclidean pixel distance; the squares are summed in long arithmetic before conversion to
        /// double.
        /// </summary>
        private double _GetPlateStarDistance (PlateStar s1, PlateStar s2)
        {
            return Math.Sqrt ((double)((s1.X - s2.X)*(s1.X - s2.X) + (s1.Y - s2.Y)*(s1.Y - s2.Y)));
        }

        /// <summary>
        /// Steps the indices like an odometer through every increasing tuple
        /// i1&lt;i2&lt;i3&lt;i4&lt;max and returns false when none remain. E.g. max 5 yields 0123,
        /// 0124, 0134, 0234 and 1234, while any max below 4 yields nothing.
        /// </summary>
        private bool _IncrementSelectedQuad (int max, ref int i1, ref int i2, ref int i3, ref int i4)
        {
            if (++i4 >= max)
            {
                if (++i3 >= max-1)
                {
                    if (++i2 >= max-2)
                    {
                        if (++i1 >= max-3)
                        {
                            return false;
                        }
                        i2 = i1 + 1;
                    }
                    i3 = i2 + 1;
                }
                i4 = i3 + 1;
            }
            return true;
        }

        /// <summary>
        /// Uses the projection and fit left by the last quad tested, so a prior SolvePlate must
        /// have reached the fitting stage.
        /// </summary>
        public PlateCoordinate GetObjectLocationOnImage (CelestialCoordinate celest)
        {
            PlateCoordinate pc = spherical.Project(celest);
            return affine.Transform (pc);
        }

        /// <summary>
        /// Reverse of GetObjectLocationOnImage: undoes the fit, then deprojects about the last
        /// projection center.
        /// </summary>
        public CelestialCoordinate GetPlateCoordinateRaDec (PlateCoordinate plate)
        {
            plate = affine.TransformInverse (plate);
            return spherical.DeProject (plate);
        }

        /// <summary>
        /// Coordiantes holds pixel positions, reordered during matching; NormalizedDistances holds
        /// the sum followed by five ratios; Stars is filled only when a match is marked solved.
        /// </summary>
        public class PlateQuad
        {
            public CelestialCoordinate[] Stars;
            public PlateCoordinate[] Coordiantes;
            public double[] NormalizedDistances;

            public PlateQuad()
            {
                Stars = new CelestialCoordinate[4];
                Coordiantes = new PlateCoordinate[4];
                NormalizedDistances = new double[6];
            }
        }

        public class Result
        {
            public CelestialCoordinate centroid;
            public PlateQuad solvedPlate;
            public bool solved = false;
        }
    }
}

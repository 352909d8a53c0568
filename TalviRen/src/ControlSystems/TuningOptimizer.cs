using TalviRen.Hardware.Elmo;
using System.Numerics;
using TalviRen.Maths;
using System;
using System.Collections.Generic;

namespace TalviRen.ControlSystems
{
    public class TuningOptimizer
    {
        public TuningOptimizerSettings Settings;

        /// <summary>The list of plant samples the optimizer should use</summary>
        public List<PlantSample> PlantSamples;

        /// <param name="abortIfVelGainMoreConstrainedThan">Can be used to speed up the search.
        /// Note that there is no point searching for a position gain that is higher than the
        /// velocity gain must be, because if that is true then the position gain doesn't matter
        /// as the system will already be considered unstable.
        /// So to speed up the search we can pass in our target velocity gain.</param>
        public static double CalculateGainThatTouchesInstabilityRegion(
             bool isPosLoop,
            ElmoTuningParameters initialTuningParameters,
            List<PlantSample> plantSamples,
            double phaseMarginDegs,
            double gainMarginDb, double abortIfVelGainMoreConstrainedThan = 0.0)
        {


            TransferFuncEvaluator tfEvaluator = new TransferFuncEvaluator();
            tfEvaluator.Parameters = initialTuningParameters;
            tfEvaluator.PlantSamples = plantSamples;

            double mCircleRadius = NicholsStabilityBoundary.PhaseMarginToMCircleRadius(
                phaseMarginDegs: phaseMarginDegs);

            double upperOffsetDb, lowerOffsetDb;
            NicholsStabilityBoundary.GetUpperAndLowerOffsetsDb(
                gainMarginDb, mCircleRadius, out upperOffsetDb, out lowerOffsetDb);
            double lowerOffsetRatio = TransferFunction.DbToRatio(lowerOffsetDb);

            // We want to find the maximum gain   [*].
            // We search for it by using "gainThatTouchesInstability" as a candidate.
            // I.e. 
            //      For any frequency, G(s) * [*] touches close to our boundary,
            //      then is [*] too high? Well, it happens to touch close to the boundary, so perhaps [*] is the highest gain possible that gets close to the boundary?
            //      It's kind of confusing because if [*] was much higher G [*] would be an inverted polarity at that one frequency and would "touch" the instability region.
            //      But G can never be below the beginning of the stable region, and the stable region is convex (and since the instability region is concave the entire plot is concave), 
            //      so one of these frequencies must determine the highest [*] we can get.
            //      Our algorithm determines that this candidate[*] is either good or bad. If it is bad, then there must be some frequency which tells us that the candidate[*] is needs to be lower to stay in the stable region.
            //      Our search algorithm runs the candidate [*] over all the frequencies and returns the one that is the lowest, Therefore, the lowest is our new best [*].
            double maxGainFound = 0;

            // A candidate gain k here is a multiplier on the current gain, so the final answer is
            // currentGain divided by the largest candidate found.
            double currentGain = isPosLoop ?
                tfEvaluator.Parameters.PositionGain :
                tfEvaluator.Parameters.VelocityGain;
            // Zero means no early abort. Otherwise the threshold is currentGain / target, e.g.
            // currentGain 10 and target 4 give 2.5. Any candidate above 2.5 means the allowed gain
            // is below the target, so the search can stop.
            double abortThreshold = 0.0;
            if (abortIfVelGainMoreConstrainedThan > 0.0)
            {
                abortThreshold = currentGain / abortIfVelGainMoreConstrainedThan;
            }

            // The arrays must exist before EvaluateSingleIndex fills EvaluatedSamples one index at
            // a time.
            tfEvaluator.CreateArrays();
            for(int i=0; i < tfEvaluator.PlantSamples.Count; i++)
            {
                tfEvaluator.EvaluateSingleIndex(i);
                Complex G = isPosLoop ? tfEvaluator.EvaluatedSamples[i].PosOpenLoop : tfEvaluator.EvaluatedSamples[i].VelOpenLoop;
                // Scaling 1/G by the lower offset ratio puts the boundary test in the form
                // AmagSq*k^2 + A*k + C = 0, where k is the gain multiplier.
                Complex OneOverG = (Complex)lowerOffsetRatio / G;
                double A = 2 * OneOverG.Real; // This is twice because of our equation simplification.
                double B = OneOverG.Imaginary;
                double AmagSq = (OneOverG.Real * OneOverG.Real) + (B * B);
                // A zero magnitude would divide by zero in the root below, so that sample gives no
                // candidate.
                if (AmagSq == 0) { continue; }
                // C goes negative when the M-circle radius is above 1. Then the product AmagSq*C
                // is negative and the discriminant stays positive.
                double C = 1 - (mCircleRadius * mCircleRadius);
                double quadDiscr = (A * A) - (4 * AmagSq * C);
                // A negative discriminant means this frequency never reaches the boundary at any
                // gain, so it sets no limit.
                if (quadDiscr < 0) { continue; }
                // Only the larger root is taken. Negative roots are not physical gains and are
                // skipped next.
                double gainThatTouchesInstability = (-A + Math.Sqrt(quadDiscr)) / (2 * AmagSq);
                if (gainThatTouchesInstability < 0) { continue; }
                // The largest multiplier k gives the smallest allowed gain 1/k, so the tightest
                // frequency wins.
                if (gainThatTouchesInstability > maxGainFound)
                {
                    maxGainFound = gainThatTouchesInstability;
                    if ((abortThreshold > 0.0) && (maxGainFound > abortThreshold))
                    {
                        // Early termination - this gain is already known to not meet the requirements.
                        return 0.0;
                    }
                }
            }

            // If no sample gave a candidate, maxGainFound is still 0 and this division yields
            // positive infinity. Example: candidate 2 with current gain 10 returns 5.
            double maxGain = 1.0 / maxGainFound;
            double appliedGain = maxGain * currentGain;
            return appliedGain;
        }

        /// <summary>
        /// Fills in random parameters for one filter, according to its type, for a tuning search.
        /// Frequencies are always drawn from freqDistribution, so an empty list makes the index 0
        /// out of range. None, and any type not listed, leave the filter unchanged.
        /// </summary>
        public static void RandomizeFilterParameters(
            List<double> freqDistribution,
            Random rnd, ElmoFilterParameters filter)
        {
            int distSize = freqDistribution.Count;

            switch (filter.FilterType)
            {
                case ElmoFilterType.None:
                    break;
                case ElmoFilterType.LowPass:
                    {
                        double randomFreq = freqDistribution[rnd.Next(distSize)];
                        // Damping falls in [0.3, 0.9).
                        double randomDamping = (rnd.NextDouble() * 0.6) + 0.3;
                        filter.Param[0] = randomFreq;
                        filter.Param[1] = randomDamping;
                    }
                    break;
                case ElmoFilterType.LeadLag1:
                    {
                        double randomFreq = freqDistribution[rnd.Next(distSize)];
                        // Phase falls in [-60, 60) degrees.
                        double randomPhase = 120 * (rnd.NextDouble() - 0.5);
                        filter.Param[0] = randomFreq;
                        filter.Param[1] = randomPhase;
                    }
                    break;

                case ElmoFilterType.LeadLag2:
                    {
                        double randomFreq = freqDistribution[rnd.Next(distSize)];
                        // Phase falls in [-90, 90) degrees, wider than LeadLag1.
                        double randomPhase = 180 * (rnd.NextDouble() - 0.5);
                        filter.Param[0] = randomFreq;
                        filter.Param[1] = randomPhase;
                    }
                    break;
                case ElmoFilterType.Notch:
                    {
                        double randomFreq = freqDistribution[rnd.Next(distSize)];
                        // Gain falls in [0.5, 2.0), and the next line draws a value in [0, 40).
                        double randomGain = (rnd.NextDouble() * 1.5) + 0.5;
                        double randomDamping = rnd.NextDouble() * 40;
                        filter.Param[0] = randomFreq;
                        filter.Param[1] = randomGain;
                        filter.Param[2] = randomDamping;
                    }
                    break;
                case ElmoFilterType.GeneralBiQuad:
                    {
                        double randomFreq1 = freqDistribution[rnd.Next(distSize)];
                        double randomFreq2 = freqDistribution[rnd.Next(distSize)];
                        // Adding 0.01 keeps each damping at 0.01 or above, so it is never zero.
                        // The range is [0.01, 4.01).
                        double randomDamping1 = (rnd.NextDouble() * 4) + 0.01;
                        double randomDamping2 = (rnd.NextDouble() * 4) + 0.01;
                        filter.Param[0] = randomFreq1;
                        filter.Param[1] = randomDamping1;
                        filter.Param[2] = randomFreq2;
                        filter.Param[3] = randomDamping2;
                    }
                    break;
            }


        }

    }
}

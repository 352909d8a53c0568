/*
 * Checks the velocity-loop frequency response against a plant known in closed form, sampled at 1,
 * 3 and 10 Hz. It also checks the tuning optimizer's proportional gain against the M-circle radius
 * for 45 degrees of phase margin. The evaluator's open loop is compared to a hand-built product of
 * plant, PI controller and low-pass filter. The closed loop is then converted back to the raw
 * plant and compared with the original sample.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using TalviRen.ControlSystems;
using TalviRen.Hardware.Elmo;
using Xunit;

namespace Tests.TalviRen
{
    public class ServoLoopTests
    {
        [Fact]
        public void VelocityLoopEvaluatedFromThePlantAndTheGainLimitTouchesTheMCircle()
        {
            // Plant 1e4 / (s (s + 50)), PI controller (Kp 2, Ki 5 Hz), a 200 Hz second-order low pass.
            var samples = new List<PlantSample>();
            foreach (double f in new[] { 1.0, 3, 10 })
            {
                // From the expected formula below, s is treated as j times 2 pi f for f in Hz.
                Complex s = TransferFuncEvaluator.FreqToS(f);
                samples.Add(new PlantSample(f, 1e4 / (s * (s + 50))));
            }
            var tp = new ElmoTuningParameters { VelocityGain = 2, VelocityIntegral = 5 };
            tp.VelFilter[0].FilterType = ElmoFilterType.LowPass;
            tp.VelFilter[0].Param[0] = 200;
            tp.VelFilter[0].Param[1] = 0.7;
            var evaluator = new TransferFuncEvaluator { Parameters = tp, PlantSamples = samples };
            evaluator.Evaluate();

            Complex s10 = TransferFuncEvaluator.FreqToS(10);
            double w = 2 * Math.PI * 200;
            // Open loop = plant x Kp (1 + 2 pi Ki / s) x w^2 / (s^2 + 2 zeta w s + w^2), with zeta
            // 0.7 (so 1.4) and w = 2 pi x 200.
            Complex expected = 1e4 / (s10 * (s10 + 50)) * 2 * (1 + 2 * Math.PI * 5 / s10) * (w * w / (s10 * s10 + 1.4 * w * s10 + w * w));
            Assert.InRange((evaluator.EvaluatedSamples[2].VelOpenLoop - expected).Magnitude / expected.Magnitude, 0, 1e-9);
            // Undoing the loop from the closed-loop value should reproduce the plant sample's gain
            // in dB and phase to 6 decimals.
            PlantSample back = evaluator.ConvertVelClosedLoopToRawPlantSample(new PlantSample(10, evaluator.EvaluatedSamples[2].VelClosedLoop));
            Assert.Equal(samples[2].GainDb, back.GainDb, 6);
            Assert.Equal(samples[2].PhaseDegs, back.PhaseDegs, 6);

            // Proportional only: at the gain found for 45 degrees of phase margin the closest sample (the last, 10 Hz)
            // touches the M circle around -1 (inverse Nyquist plane).
            tp.VelocityIntegral = 0;
            tp.VelocityGain = TuningOptimizer.CalculateGainThatTouchesInstabilityRegion(false, tp, samples, 45, -100);
            evaluator.Evaluate();
            // Distance of each sample from -1 in the inverse Nyquist plane, |1 + 1/L|.
            double[] distances = evaluator.EvaluatedSamples.Select(e => (1 + 1 / e.VelOpenLoop).Magnitude).ToArray();
            Assert.Equal(NicholsStabilityBoundary.PhaseMarginToMCircleRadius(45), distances[2], 6);
            // The 1 Hz and 3 Hz samples must lie farther out, so the 10 Hz sample is the one that
            // touches.
            Assert.True(distances[0] > distances[2] && distances[1] > distances[2]);
        }
    }
}

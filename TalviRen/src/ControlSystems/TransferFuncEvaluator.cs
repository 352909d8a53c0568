/*
 * Computes, at each measured plant frequency, the complex response of a velocity loop nested
 * inside a position loop, using the PI gains, position gain, feed-forward and filter settings in
 * an ElmoTuningParameters. Set PlantSamples and Parameters first. Evaluate then allocates
 * EvaluatedSamples and fills one TransferFuncEvaluatorSample per plant sample, at the same index.
 * CalcSample builds the velocity loop first, because the velocity closed loop becomes the plant of
 * the position loop. ConvertVelClosedLoopToRawPlantSample runs the velocity loop backwards,
 * recovering a raw plant sample from a measured velocity closed-loop response.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using TalviRen.Maths;
using TalviRen.Hardware.Elmo;

namespace TalviRen.ControlSystems
{
    /// <summary>
    /// Holds every intermediate complex response at one frequency, so any stage of either loop can
    /// be plotted or checked.
    /// </summary>
    public class TransferFuncEvaluatorSample
    {
        /// <summary>
        /// FreqHz reads through this field, so it throws NullReferenceException when PlantSample is
        /// left null, as it is on the object built inside ConvertVelClosedLoopToRawPlantSample.
        /// </summary>
        public PlantSample PlantSample;
        public Complex VelPIController;
        public Complex VelFilter1;
        public Complex VelFilter2;
        public Complex VelFilter3;
        public Complex VelFilter4;
        public Complex VelFilters;
        public Complex VelControllerAndFilters;
        /// <summary>
        /// VelOpenLoop is plant × PI × filters. VelClosedLoop is L/(1+L) and VelLoopSensitivity is
        /// 1/(1+L), so the two always add up to 1.
        /// </summary>
        public Complex VelOpenLoop;
        public Complex VelClosedLoop;
        public Complex VelLoopSensitivity;
        public Complex PosFilter1;
        public Complex PosFilter2;
        public Complex PosFilters;
        public Complex PosControllerAndFilters;
        /// <summary>
        /// PosPlant is the velocity closed loop divided by s, which integrates velocity into
        /// position.
        /// </summary>
        public Complex PosPlant;
        public Complex PosOpenLoop;
        public Complex PosClosedLoop;
        /// <summary>
        /// Response when the reference also reaches the plant through s times the velocity
        /// feed-forward gain, in addition to the position controller.
        /// </summary>
        public Complex PosClosedLoopWithVelocityFeedForward;
        public Complex PosLoopSensitivity;

        public double FreqHz
        {
            get
            { 
                return PlantSample.FreqHz;
            }
        }
    }

    public class TransferFuncEvaluator
    {
        /// <summary>
        /// Must be set before Evaluate. EvaluatedSamples[i] always corresponds to PlantSamples[i].
        /// </summary>
        public List<PlantSample> PlantSamples;
        public ElmoTuningParameters Parameters;
        public TransferFuncEvaluatorSample[] EvaluatedSamples;

        public bool ExtrapolateLowFrequencies = false;

        /// <summary>
        /// Allocates one empty slot per plant sample. Calling it again discards any earlier
        /// results.
        /// </summary>
        public void CreateArrays()
        {
            int numSamples = PlantSamples.Count;
            EvaluatedSamples = new TransferFuncEvaluatorSample[numSamples];
        }

        /// <summary>
        /// s = jω with ω = 2πf. For example, 1 Hz gives s = 0 + 6.283j.
        /// </summary>
        public static Complex FreqToS(double freqHz)
        {
            double omega = 2 * Math.PI * freqHz;
            Complex s = new Complex(0, omega);
            return s;
        }

        /// <summary>
        /// The measured closed loop is T = L/(1+L), so the open loop is L = T/(1−T). Dividing L by
        /// the PI controller and the velocity filters then leaves the plant alone. Example: T = 0.5
        /// gives L = 1. Needs Parameters set.
        /// </summary>
        public PlantSample ConvertVelClosedLoopToRawPlantSample(PlantSample velClosedLoopSample)
        {
            Complex s = FreqToS(velClosedLoopSample.FreqHz);

            TransferFuncEvaluatorSample evalSample = new TransferFuncEvaluatorSample();

           
            evalSample.VelPIController = TransferFunction.PI(s,
                Parameters.VelocityGain, Parameters.VelocityIntegral);

            evalSample.VelFilter1 = EvaluateFilter(ElmoFilterSlot.VelocityFilter1, s);
            evalSample.VelFilter2 = EvaluateFilter(ElmoFilterSlot.VelocityFilter2, s);
            evalSample.VelFilter3 = EvaluateFilter(ElmoFilterSlot.VelocityFilter3, s);
            evalSample.VelFilter4 = EvaluateFilter(ElmoFilterSlot.VelocityFilter4, s);

            evalSample.VelFilters = evalSample.VelFilter1 * evalSample.VelFilter2 * evalSample.VelFilter3 * evalSample.VelFilter4;

            evalSample.VelControllerAndFilters = evalSample.VelPIController * evalSample.VelFilters;


            Complex c = velClosedLoopSample.AsComplex / (1 - velClosedLoopSample.AsComplex);

            Complex d = c / (evalSample.VelControllerAndFilters);

            PlantSample plantSample = new PlantSample(velClosedLoopSample.FreqHz, d);
            return plantSample;

        }

        private TransferFuncEvaluatorSample CalcSample(PlantSample plantSample, int i, Complex s)
        {
            TransferFuncEvaluatorSample evalSample = new TransferFuncEvaluatorSample();

            evalSample.PlantSample = plantSample;

            //velocity loop
            evalSample.VelPIController = TransferFunction.PI(s,
                Parameters.VelocityGain, Parameters.VelocityIntegral);

            evalSample.VelFilter1 = EvaluateFilter(ElmoFilterSlot.VelocityFilter1, s);
            evalSample.VelFilter2 = EvaluateFilter(ElmoFilterSlot.VelocityFilter2, s);
            evalSample.VelFilter3 = EvaluateFilter(ElmoFilterSlot.VelocityFilter3, s);
            evalSample.VelFilter4 = EvaluateFilter(ElmoFilterSlot.VelocityFilter4, s);

            evalSample.VelFilters = evalSample.VelFilter1 * evalSample.VelFilter2 * evalSample.VelFilter3 * evalSample.VelFilter4;

            evalSample.VelControllerAndFilters = evalSample.VelPIController * evalSample.VelFilters;

            // The plant's complex gain multiplies the controller and filters, giving the velocity
            // open loop.
            evalSample.VelOpenLoop = plantSample.AsComplex * evalSample.VelControllerAndFilters;

            evalSample.VelClosedLoop = evalSample.VelOpenLoop / (1 + evalSample.VelOpenLoop);

            evalSample.VelLoopSensitivity = 1 / (1 + evalSample.VelOpenLoop);
                    
            //position loop
            evalSample.PosPlant = evalSample.VelClosedLoop / s;
            evalSample.PosFilter1 = EvaluateFilter(ElmoFilterSlot.PositionFilter1, s);
            evalSample.PosFilter2 = EvaluateFilter(ElmoFilterSlot.PositionFilter2, s);
            evalSample.PosFilters = evalSample.PosFilter1 * evalSample.PosFilter2;

            // The position controller is a pure proportional gain, shaped only by the two position
            // filters.
            evalSample.PosControllerAndFilters = Parameters.PositionGain * evalSample.PosFilters;

            evalSample.PosOpenLoop = evalSample.PosPlant * evalSample.PosControllerAndFilters;
            evalSample.PosClosedLoop = evalSample.PosOpenLoop / (1 + evalSample.PosOpenLoop);
            // (s·Kff + C)·P/(1+C·P). Here C is PosControllerAndFilters and P is PosPlant. The term
            // s·Kff turns the position reference into a velocity command.
            evalSample.PosClosedLoopWithVelocityFeedForward = (s * Parameters.VelocityFeedForward + evalSample.PosControllerAndFilters) * evalSample.PosPlant / (1 + evalSample.PosOpenLoop);

            evalSample.PosLoopSensitivity = 1 / (1 + evalSample.PosOpenLoop);

            return evalSample;
        }

        /// <summary>
        /// Maps a filter slot to its transfer function at s. Param holds the frequency and damping
        /// for a low pass; the frequency, Q and depth in dB for a notch or anti-notch; the
        /// frequency and phase for a lead-lag; and the frequencies and dampings of numerator and
        /// denominator for a biquad.
        /// </summary>
        private Complex EvaluateFilter(ElmoFilterSlot filterSlot, Complex s)
        {
            //Elmo documentation: "Note: Disabled filters are considered transparent with a gain equal to 1 (0dB) and a phase equal to 0°."
            ElmoFilterParameters filterParams = Parameters.GetParametersForFilterSlot(filterSlot);
            // A disabled filter contributes unity gain, so it drops out of the products.
            if (filterParams.FilterType == ElmoFilterType.None)
                return Complex.One;

            if (filterParams.FilterType == ElmoFilterType.LowPass)
            {
                return TransferFunction.LowPass(s, filterParams.Param[0], filterParams.Param[1]);
            }

            if (filterParams.FilterType == ElmoFilterType.Notch)
            {
                return TransferFunction.ElmoNotch(s, filterParams.Param[0], filterParams.Param[1], filterParams.Param[2]);
            }

            if (filterParams.FilterType == ElmoFilterType.AntiNotch)
            {
                return TransferFunction.ElmoAntiNotch(s, filterParams.Param[0], filterParams.Param[1], filterParams.Param[2]);
            }

            if (filterParams.FilterType == ElmoFilterType.LeadLag1)
            {
                return TransferFunction.ElmoLeadLag(s, filterParams.Param[0], filterParams.Param[1]);
            }

            if (filterParams.FilterType == ElmoFilterType.LeadLag2)
            {
                return TransferFunction.ElmoDoubleLeadLag(s, filterParams.Param[0], filterParams.Param[1]);
            }

            if (filterParams.FilterType == ElmoFilterType.GeneralBiQuad)
            {
                return TransferFunction.Biquad(s, filterParams.Param[0], 
                    filterParams.Param[1],
                    filterParams.Param[2],
                    filterParams.Param[3]);
            }
            // Any filter type without a branch above stops evaluation with an exception.
            throw new Exception("Filter type " + filterParams.FilterType.ToString() + " not yet implemented!");
        }

        /// <summary>
        /// Reallocates the results and then computes every index in order.
        /// </summary>
        public void Evaluate()
        {
            CreateArrays();

            for (int i = 0; i < PlantSamples.Count; i++)
            {
                EvaluateSingleIndex(i);
            }
        }

        /// <summary>
        /// Needs EvaluatedSamples allocated, by CreateArrays or Evaluate, and an index i that is in
        /// range for both lists.
        /// </summary>
        public void EvaluateSingleIndex(int i)
        {
            PlantSample plantSample = PlantSamples[i];
            Complex s = FreqToS(plantSample.FreqHz);

            TransferFuncEvaluatorSample evalSample = CalcSample(plantSample, i, s);
            EvaluatedSamples[i] = evalSample;
        }

    }
}

/*
 * Serializes a batch of per-axis motion requests into one command payload. A
 * TalsaRenMultiMotionCommand collects requests in order and writes a one-byte count followed by
 * each request. Each TalsaRenAxisMotionRequest writes a three-byte header (a zero byte, the axis
 * index and the motion type) and then a field block whose layout depends on the motion type.
 * Requests can only be made through the static factories, which set the fields that the matching
 * layout reads; fields that a layout does not use keep their defaults and are never written.
 */
using TalviRen.Datastruct;
using System;
using System.Collections.Generic;

namespace TalviRen.Hardware.TalsaRen
{
    public class TalsaRenMultiMotionCommand
    {
        /// <summary>
        /// Requests are kept in insertion order, which is the order they take in the payload;
        /// duplicate requests for the same axis are not rejected.
        /// </summary>
        List<TalsaRenAxisMotionRequest> AxisRequests { get; } = new List<TalsaRenAxisMotionRequest>();
                
        public TalsaRenMultiMotionCommand()
        {
            
        }

        public void Add(TalsaRenAxisMotionRequest axisRequest)
        {
            AxisRequests.Add(axisRequest);
        }

        public void BuildCommandPayload(EndianStructBuilder builder)
        {
            // The count is cast to a byte, so 256 requests would be written as a count of 0.
            builder.AddByte(NumAxisRequests);
            foreach (var axisRequest in AxisRequests)
            {
                axisRequest.AddToCommandPayload(builder);
            }
        }

        public byte NumAxisRequests => (byte)AxisRequests.Count;
        
    }

    public class TalsaRenAxisMotionRequest
    {
        /// <summary>
        /// Private so that instances come only from the factories below; the public setters still
        /// allow changes before serialization.
        /// </summary>
        TalsaRenAxisMotionRequest() { }

        public void AddToCommandPayload(EndianStructBuilder builder)
        {
            builder.AddByte(0);
            builder.AddByte(AxisIndex);
            builder.AddByte((byte)MotionType);
            // The header bytes are already in the builder when an unsupported type throws, so
            // after that exception the builder holds a partial request.
            switch (MotionType)
            {
                case TalsaRenMotionType.Stop: AddStopPayload(builder); break;
                case TalsaRenMotionType.ProfiledGoto: AddGotoPayload(builder); break;
                case TalsaRenMotionType.CspPolynomial: AddPolynomialPayload(builder); break;
                // All four wave shapes share one layout; only the motion type byte tells them
                // apart.
                case TalsaRenMotionType.CspSine:
                case TalsaRenMotionType.CspSquare:
                case TalsaRenMotionType.CspSawtooth:
                case TalsaRenMotionType.CspRandom: AddWavePayload(builder); break;
                case TalsaRenMotionType.ProfiledPolynomialPlusSquare: AddProfiledPolynomialPlusSquarePayload(builder); break;
                case TalsaRenMotionType.ProfiledSquare: AddProfiledWavePayload(builder); break;
                default: throw new Exception($"Motion type {MotionType} not yet supported");
            }
        }

        /// <summary>
        /// 4 bytes: the deceleration only.
        /// </summary>
        void AddStopPayload(EndianStructBuilder builder)
        {
            builder.AddInt32(DecelerationCountsPerSecSqr);
        }

        /// <summary>
        /// 16 bytes: target, velocity, acceleration and deceleration, each a 32-bit int.
        /// </summary>
        void AddGotoPayload(EndianStructBuilder builder)
        {
            builder.AddInt32(GotoTargetCounts);
            builder.AddInt32(VelocityCountsPerSec);
            builder.AddInt32(AccelerationCountsPerSecSqr);
            builder.AddInt32(DecelerationCountsPerSecSqr);
        }

        /// <summary>
        /// 24 bytes: the 8-byte reference DC time and the 8-byte frequency, then amplitude and bias
        /// as 32-bit ints.
        /// </summary>
        void AddWavePayload(EndianStructBuilder builder)
        {
            builder.AddUInt64(ReferenceDCTime);
            builder.AddDouble(FrequencyHz);
            builder.AddInt32(AmplitudeCounts);
            builder.AddInt32(BiasCounts);
        }

        /// <summary>
        /// 40 bytes: the wave layout followed by velocity, acceleration and an 8-byte time
        /// constant.
        /// </summary>
        void AddProfiledWavePayload(EndianStructBuilder builder)
        {
            builder.AddUInt64(ReferenceDCTime);
            builder.AddDouble(FrequencyHz);
            builder.AddInt32(AmplitudeCounts);
            builder.AddInt32(BiasCounts);
            builder.AddInt32(VelocityCountsPerSec);
            builder.AddInt32(AccelerationCountsPerSecSqr);
            builder.AddDouble(TimeConstantSeconds);
        }

        /// <summary>
        /// 64 bytes: the four polynomial-layout fields, then frequency, amplitude, bias, velocity,
        /// acceleration and time constant.
        /// </summary>
        void AddProfiledPolynomialPlusSquarePayload(EndianStructBuilder builder)
        {
            builder.AddUInt64(ReferenceDCTime);
            builder.AddDouble(ConstantTerm);
            builder.AddDouble(LinearTerm);
            builder.AddDouble(QuadraticTerm);
            builder.AddDouble(FrequencyHz);
            builder.AddInt32(AmplitudeCounts);
            builder.AddInt32(BiasCounts);
            builder.AddInt32(VelocityCountsPerSec);
            builder.AddInt32(AccelerationCountsPerSecSqr);
            builder.AddDouble(TimeConstantSeconds);
        }

        /// <summary>
        /// 32 bytes: the reference DC time and three doubles for the constant, linear and quadratic
        /// terms.
        /// </summary>
        void AddPolynomialPayload(EndianStructBuilder builder)
        {
            builder.AddUInt64(ReferenceDCTime);
            builder.AddDouble(ConstantTerm);
            builder.AddDouble(LinearTerm);
            builder.AddDouble(QuadraticTerm);
        }

        /// <summary>
        /// Example: Stop(2, 5000) inside a one-request command serializes to 1 + 3 + 4 = 8 payload
        /// bytes.
        /// </summary>
        public static TalsaRenAxisMotionRequest Stop(byte axisIndex, int decelCounts)
        {
            return new TalsaRenAxisMotionRequest
            {
                MotionType = TalsaRenMotionType.Stop,
                AxisIndex = axisIndex,
                DecelerationCountsPerSecSqr = decelCounts
            };
        }

        /// <summary>
        /// A command holding one Goto serializes to 1 + 3 + 16 = 20 bytes.
        /// </summary>
        public static TalsaRenAxisMotionRequest Goto(byte axisIndex, int targetCounts, int velocityCountsPerSec, int accelCounts, int decelCounts)
        {
            return new TalsaRenAxisMotionRequest
            {
                MotionType = TalsaRenMotionType.ProfiledGoto,
                AxisIndex = axisIndex,
                GotoTargetCounts = targetCounts,
                VelocityCountsPerSec = velocityCountsPerSec,
                AccelerationCountsPerSecSqr = accelCounts,
                DecelerationCountsPerSecSqr = decelCounts,
            };

        }

        /// <summary>
        /// The motionType argument picks the layout at serialization. Any of the four Csp wave
        /// types gives the 24-byte wave block, while other values go to whichever case they match
        /// or throw.
        /// </summary>
        public static TalsaRenAxisMotionRequest Wave(TalsaRenMotionType motionType, byte axisIndex, ulong referenceDcTime, double freqHz, int amplitudeCounts, int biasCounts)
        {
            return new TalsaRenAxisMotionRequest
            {
                MotionType = motionType,
                ReferenceDCTime = referenceDcTime,
                AxisIndex = axisIndex,
                FrequencyHz = freqHz,
                AmplitudeCounts = amplitudeCounts,
                BiasCounts = biasCounts
            };
        }

        public static TalsaRenAxisMotionRequest CspPolynomial(
            byte axisIndex,
            ulong referenceDcTime,
            double constant,
            double linear,
            double quadratic)
        {
            return new TalsaRenAxisMotionRequest
            {
                MotionType = TalsaRenMotionType.CspPolynomial,
                ReferenceDCTime = referenceDcTime,
                AxisIndex = axisIndex,
                ConstantTerm = constant,
                LinearTerm = linear,
                QuadraticTerm = quadratic
            };
        }

        /// <summary>
        /// When creating profiled curves, use this method to create the actual numeric polynomial/wave.
        /// </summary>
        public static TalsaRenAxisMotionRequest ProfiledPolynomialPlusSquare(
            TalsaRenMotionType motionType,
            byte axisIndex,
            ulong referenceDcTime,
            double constant,
            double linear,
            double quadratic,
            double freqHz,
            int amplitudeCounts,
            int biasCounts,
            int maxVelocityCounts,
            int accelerationCounts,
            double timeConstantSeconds)
        {
            // Only ProfiledPolynomialPlusSquare as motionType selects the 64-byte layout that
            // writes all of these fields; ProfiledSquare, for example, would write the 40-byte
            // layout and drop the three terms.
            return new TalsaRenAxisMotionRequest
            {
                MotionType = motionType,
                ReferenceDCTime = referenceDcTime,
                AxisIndex = axisIndex,
                ConstantTerm = constant,
                LinearTerm = linear,
                QuadraticTerm = quadratic,
                FrequencyHz = freqHz,
                AmplitudeCounts = amplitudeCounts,
                BiasCounts = biasCounts,
                VelocityCountsPerSec = maxVelocityCounts,
                AccelerationCountsPerSecSqr = accelerationCounts,
                TimeConstantSeconds = timeConstantSeconds
            };
        }

        /// <summary>
        /// When creating profiled curves, use this method to create the actual numeric polynomial/wave.
        /// </summary>
        public static TalsaRenAxisMotionRequest ProfiledWave(
            TalsaRenMotionType motionType,
            byte axisIndex,
            ulong referenceDcTime,
            double freqHz,
            int amplitudeCounts,
            int biasCounts,
            int maxVelocityCounts,
            int accelerationCounts,
            double timeConstantSeconds)
        {
            // With ProfiledSquare this yields the 40-byte layout; the Csp wave types would write
            // only the first four fields and drop velocity, acceleration and time constant.
            return new TalsaRenAxisMotionRequest
            {
                MotionType = motionType,
                ReferenceDCTime = referenceDcTime,
                AxisIndex = axisIndex,
                FrequencyHz = freqHz,
                AmplitudeCounts = amplitudeCounts,
                BiasCounts = biasCounts,
                VelocityCountsPerSec = maxVelocityCounts,
                AccelerationCountsPerSecSqr = accelerationCounts,
                TimeConstantSeconds = timeConstantSeconds
            };
        }

        public byte AxisIndex { get; set; }
        public TalsaRenMotionType MotionType { get; set; }

        /// <summary>
        /// Written first in every wave and polynomial layout; Stop and Goto do not use it.
        /// </summary>
        public ulong ReferenceDCTime { get; set; }

        public int GotoTargetCounts { get; set; }

        /// <summary>
        /// Written by Goto and by the profiled layouts; the profiled factories fill it from their
        /// maxVelocityCounts argument.
        /// </summary>
        public int VelocityCountsPerSec { get; set; }

        public int AccelerationCountsPerSecSqr { get; set; }
        public int DecelerationCountsPerSecSqr { get; set; }
        public double FrequencyHz { get; set; }
        public int AmplitudeCounts { get; set; }
        public int BiasCounts { get; set; }
        public double ConstantTerm { get; set; }
        public double LinearTerm { get; set; }
        public double QuadraticTerm { get; set; }
        public double TimeConstantSeconds { get; set; }
    }
}

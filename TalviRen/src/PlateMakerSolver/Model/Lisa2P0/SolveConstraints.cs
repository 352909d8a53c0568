/*
 * Thresholds and optional hints for SolvePlate; each setter stores its value and raises the
 * matching flag.
 */
using System;

namespace PlateMakerSolver.Model.Lisa2P0
{
    public class SolveConstraints
    {
        public int MAX_PLATE_SEARCH = 25;
        public double MAX_PLATE_DISTANCE_ERROR = 0.025;
        public double MAX_AFFINE_FIT_ERROR = 1.0;
        public double MAX_SKEW = 0.05;
        public double MAX_STRETCH = 0.05;
        public double MAX_SCALE = 0.05;
        /// <summary>
        /// Five degrees in radians, about 0.0873.
        /// </summary>
        public double MAX_BIAS_DISTANCE = 5.0 * Math.PI / 180.0;
        public bool IsPixelScaleKnown { get; private set; } = false;
        /// <summary>
        /// Multiplies the projected unit-sphere coordinates, so at the default a point 0.001 radian
        /// from center lands about 1000 pixels out.
        /// </summary>
        public double PixelScale { get; private set; } = 1000000.0;
        public bool IsBiased { get; private set; } = false;
        public CelestialCoordinate Bias { get; private set; }
        /// <summary>
        /// Number of mutually agreeing matches SolvePlate needs before returning.
        /// </summary>
        public int MatchCount { get; private set; } = 1;

        public void SetBias (CelestialCoordinate bias)
        {
            IsBiased = true;
            Bias = bias;
        }

        public void SetPixelScale (double pixelScale)
        {
            IsPixelScaleKnown = true;
            PixelScale = pixelScale;
        }

        public void SetMatchCount (int matchCount)
        {
            MatchCount = matchCount;
        }
    }
}

/*
 * Result of a focus-curve fit: coefficients, best focus, diameter there and tolerance, or IsValid
 * false with ErrorMessage. VCurve is the square root of the quadratic, for fits on squared
 * diameters; Poly is the quadratic itself.
 */
using System;
using System.Collections.Generic;

namespace TalviRen.FocusAnalyzer
{
    public class VCurveResult
    {
        public List<FocusSample> FocusSamples;
        public bool IsValid;
        public string ErrorMessage;

        public double BestFocusPosition;
        public double StarDiamAtBestFocusPosition;
        public double Tolerance;

        public double A;
        public double B;
        public double C;

        public static VCurveResult Error(string message)
        {
            return new VCurveResult() { IsValid = false, ErrorMessage = message };
        }

        public double VCurve(double x)
        {
            return Math.Sqrt(A * x * x + B * x + C);
        }
        public double Poly(double x)
        {
            return A * x * x + B * x + C;
        }
    }
}

/*
 * Static building blocks that evaluate transfer functions at a complex frequency s, normally jω
 * from GetS. Frequencies are passed in Hz and multiplied by PI2 to get rad/s. The Elmo-style
 * filters are built on Biquad and ElmoLeadLag, and OpenLoop and ClosedLoop combine TransferFunc
 * delegates.
 */
using System;
using System.Linq;
using System.Numerics;
using TalviRen.Maths;

namespace TalviRen.ControlSystems
{
    public class TransferFunction
    {
        
        public static double PI2 = 2 * Math.PI;

        public delegate Complex TransferFunc(Complex s);

        /// <summary>
        /// This is 20·log10(ratio). For example, a ratio of 10 gives 20 dB, and DbToRatio below
        /// reverses it, so −6 dB gives about 0.501.
        /// </summary>
        public static double RatioToDb(double ratio)
        {
            return 20 * Math.Log(ratio) / Math.Log(10);
        }

        public static double DbToRatio(double dB)
        {
            return Math.Exp(dB * Math.Log(10) / 20);
        }

        public static Complex GetS(double freqHz)
        {
            return new Complex(0, PI2 * freqHz);
        }

        public static Complex Integral(Complex s)
        {
            return 1 / s;
        }

        public static Complex Diff(Complex s)
        {
            return s;
        }

        public static Complex LowPass(Complex s, double freqHz)
        {
            freqHz *= PI2;
            // First-order low pass. At s = jω it has magnitude 1/√2, about −3 dB.
            return freqHz / (s + freqHz);
        }

        public static Complex LowPass(Complex s, double freqHz, double damping)
        {
            double omega = freqHz * PI2;
            double eta = damping;
            return omega * omega / (s * s + 2 * eta * omega * s + omega * omega);
        }

        public static Complex Biquad(Complex s, double numFreq, double numDamp, double denFreq, double denDamp)
        {
            //convert hertz to rad/s
            numFreq *= PI2;
            denFreq *= PI2;

            Complex num = s * s + 2 * numDamp * numFreq * s + numFreq * numFreq;
            Complex den = s * s + 2 * denDamp * denFreq * s + denFreq * denFreq;

            // k makes the gain at s = 0 exactly 1, because num(0)/den(0) is numFreq²/denFreq².
            double k = denFreq * denFreq / (numFreq * numFreq);
            return (num / den) * k;
        }

        public static Complex Notch(Complex s, double freqHz, double d)
        {
            double omega = freqHz * PI2;
            return (s * s + omega * omega) / (s * s + 2 * d * omega * s + omega * omega);
        }

        public static Complex ElmoNotch(Complex s, double freqHz, double Q, double magDb)
        {
            // The damping is 1/(2Q). The numerator damping is divided by the depth ratio, so the
            // gain at the centre frequency is 10^(−magDb/20). Example: Q = 2 and magDb = 20 give
            // dampings of 0.25 and 0.025, for −20 dB at the centre.
            double den = (1.0/2.0) / Q;
            double num = den / Math.Pow(10, magDb / 20);
            return TransferFunction.Biquad(s, freqHz, num, freqHz, den);
        }

        public static Complex ElmoAntiNotch(Complex s, double freqHz, double Q, double magDb)
        {
            // The reciprocal of the notch, so it boosts by magDb at the centre frequency.
            return 1 / ElmoNotch(s, freqHz, Q, magDb);
        }

        public static Complex ElmoLeadLag(Complex s, double freqHz, double phaseDegs)
        {
            double phaseRad = phaseDegs * Math.PI / 180;
            double w = 2 * Math.PI * freqHz;
            // w1 = √A·w and w2 = w/√A, so w is their geometric mean, where the phase peaks. gain =
            // 1/A keeps the gain at s = 0 at 1. Example: 30° gives sin = 0.5 and A = 1/3.
            double A = (1 - Math.Sin(phaseRad)) / (1 + Math.Sin(phaseRad));
            double w2 = Math.Sqrt(w * w / A);
            double w1 = A * w2; // Rad
            double gain = w2 / w1;

            return gain * (s + w1) / (s + w2);
        }

        public static Complex ElmoDoubleLeadLag(Complex s, double freqHz, double phaseDegs)
        {
            // The phase is split equally across two identical stages.
            return ElmoLeadLag(s, freqHz, phaseDegs / 2) * ElmoLeadLag(s, freqHz, phaseDegs / 2);
        }

        // PI Controller
        public static Complex PI(Complex s, double Kp, double Ki)
        {
            //convert KI from hertz to rad/s
            Ki *= PI2;

            // Kp·(1 + Ki·2π/s). Ki is given in Hz.
            return (Ki / s + 1) * Kp;
        }

        public static Complex OpenLoop(Complex s, TransferFunc G, TransferFunc H)
        {
            return  G(s) * H(s);
        }

        public static Complex ClosedLoop(Complex s, TransferFunc G, TransferFunc H)
        {
            // G is called twice here.
            return G(s) / (1 + G(s) * H(s));
        }

        public static Complex Resonance(Complex s, double Jm, double Jl, double Kcv, double Ks)
        {
            // 1/((Jm+Jl)s²) scaled by a ratio of two quadratics. At s → 0 the ratio tends to 1,
            // leaving a double integrator over Jm+Jl.
            return 1/  ((Jm+Jl) * s * s) * (
                    ((Jl * s * s + Kcv * s + Ks) / ((Jm*Jl) / (Jm+Jl) * s * s + Kcv * s + Ks))
                );
        }
    }
}

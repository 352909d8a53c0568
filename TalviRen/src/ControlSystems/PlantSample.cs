using System.Numerics;
using TalviRen.Maths;

namespace TalviRen.ControlSystems
{
    /// <summary>
    /// Plant response to CTS command, user current command, or whatever the inputs is, at a single frequency.
    /// </summary>
    public class PlantSample
    {
        public double FreqHz;
        public double GainDb;
        public double PhaseDegs;
        public double Quality;
        /// <summary>
        /// Only qualities within [0, 1] count as readings; the default -1 marks no reading.
        /// </summary>
        public bool HasQualityReading { get; set; } = false ;

        public Complex AsComplex;

        public PlantSample(double freqHz, double gainDb, double phaseDegs, double quality = -1.0)
        {
            this.FreqHz = freqHz;
            this.GainDb = gainDb;
            this.PhaseDegs = phaseDegs;
            this.Quality = quality;
            if ((quality >= 0) && (quality <= 1))
                HasQualityReading = true;
            else
                HasQualityReading = false;

            //convert the gain and phase to a complex number
            double gain = TransferFunction.DbToRatio(gainDb);
            double phase = MathUtil.DegsToRads(phaseDegs);

            AsComplex = Complex.FromPolarCoordinates(gain, phase);
        }
        
        public PlantSample(double freqHz, Complex gainPhase)
        {
            this.FreqHz = freqHz;
            this.AsComplex = gainPhase;
            this.GainDb = TransferFunction.RatioToDb(gainPhase.Magnitude);
            this.PhaseDegs = MathUtil.RadsToDegs(gainPhase.Phase);
            // No quality reading here, so Quality takes the -1 marker.
            this.Quality = -1.0;
            HasQualityReading = false;
        }
    }
}

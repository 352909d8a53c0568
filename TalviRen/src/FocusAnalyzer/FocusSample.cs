/*
 * One point on a focus curve: star size and count measured at one focuser position.
 */
namespace TalviRen.FocusAnalyzer
{
    public class FocusSample {
        public bool IsValid;
        public double FocusPosition;
        public double StarDiameter;
        public int NumStars;
        public double WRMS;
        public double MedianAspectRatio;
    }
}

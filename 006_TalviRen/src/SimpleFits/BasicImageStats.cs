namespace SimpleFits
{
    /// <summary>
    /// Summary values for one image's pixels; every setter is private, so the values are only ever
    /// filled in by the class itself.
    /// </summary>
    public class BasicImageStats
    {
        public double MinValue { get; private set; }
        public double MaxValue { get; private set; }
        public double Mean { get; private set; }
        public double Variance { get; private set; }
        public double StdDev { get; private set; }
        public double Sum { get; private set; }
        public int PixelCount { get; private set; }
    }
}

/*
 * Pairs a horizon position with how to draw it, defaulting to a yellow marker of size 3 until the
 * caller changes them.
 */
using TalviRen.Astro;

namespace TalviRen {
    public class AltAzPoint {
        public AltAzPoint(AltAz altAz) {
            AltAz = altAz;
            Color = System.Drawing.Color.Yellow;
            Size = 3;
        }

        public AltAz AltAz { get; set; }
        public System.Drawing.Color Color { get; set; }
        public int Size { get; set; }
    }
}

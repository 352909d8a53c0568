/*
 * Motion controller axis that adds a motion handler, a byte address with an index derived from it,
 * and current settings.
 */
using System;

using FENREFEN.Services;

namespace FENREFEN.Services
{
    internal class TalsaRenAxis : MotionControllerAxis
    {
        public AxisMotionHandler MotionHandler { get; set; } = AxisMotionHandler.None();

        public TalsaRenAxis(AxisRole role, short apAddressAbs = 0)
            : base(role)
        {
            ApAddressAbs = (byte)apAddressAbs;
        }

        public byte ApAddressAbs { get; set; }
        
        public UInt16 SdoIndex {
            // The byte widened to Int16 is never negative, so the result is the address plus one,
            // e.g. 5 gives 6.
            get { return (UInt16)(Math.Abs((Int16)ApAddressAbs) + 1); }
        }

        public Double ContinuousCurrentAmps { get; set; }
        public Int32 LastSDSet { get; set; } //Last set raw value, in sampled current dataformat
    }
}

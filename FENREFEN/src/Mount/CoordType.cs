/*
 * Six coordinate kinds, numbered 0 to 5 in declaration order.
 */
using NLog;

namespace FENREFEN.Mount
{
    public enum CoordType
    {
        RaDec2000,
        RaDecApparent,
        TopocentricAltAz,
        ObservedAltAz,
        Raw,
        Directional,
    }

}

/*
 * Defines the callback shape for receiving a latitude and longitude in degrees.
 */
using TalviRen;

namespace FENREFEN.Server
{
    public delegate void LocationReceivedEventHandler(double latitudeDegs, double longitudeDegs);
}

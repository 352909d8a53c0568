/*
 * Four axes for adding points, and the states a map point passes through, from Pending to
 * AddedToModel.
 */
namespace FENREFEN.GUI.Forms
{
    public enum AddPointsAxis
    {
        Azimuth,
        Altitude,
        HourAngle,
        Declination
    }
}

namespace FENREFEN
{
    internal enum MapPointState
    {
        Pending,
        Slewing,
        Settling,
        Exposing,
        Downloading,
        Loading,
        Extracting,
        Matching,
        Solved,
        SolveFailed,
        BadPoint,
        AddedToModel,
    }
}

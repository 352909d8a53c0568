namespace FENREFEN.Mount
{
    /// <summary>
    /// Solar-system bodies the mount can follow. The value is the body's index in the Planets
    /// calculator's table.
    /// </summary>
    public enum PlanetNames
    {
        Moon,
        Sun,
        Mercury,
        Venus,
        Mars,
        Jupiter,
        Saturn,
        Uranus,
        Neptune,
        Pluto,
    }
}

namespace TalviRen.ComWrappers.ASCOM
{
  // ASCOM Rotation axes
  public enum TelescopeAxes
  {
    /// <summary>
    /// Primary is 0, Secondary 1, Tertiary 2; the numeric value doubles as the axis index.
    /// </summary>
    Primary,
    Secondary,
    Tertiary
  }
}

namespace TalviRen.Hardware.Elmo
{
  // Elmo exposes a number of different filter types,
  // although we use only a few of them.
  public enum ElmoFilterType
  {
    /// <summary>
    /// Zero means no filter.
    /// </summary>
    None = 0,
    LowPass,
    LeadLag1,
    LeadLag2,
    Notch,
    AntiNotch,
    GeneralBiQuad
  }
}

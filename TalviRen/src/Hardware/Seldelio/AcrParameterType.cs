namespace TalviRen.Hardware.Seldelio
{
  // This enumeration specifies ACR parameter value types
  public enum AcrParameterType
  {
    /// <summary>
    /// -1 marks an unknown type, so the valid types are 0 and 1.
    /// </summary>
    Unknown          = -1,
    Long             = 0,
    Float            = 1
  }
}

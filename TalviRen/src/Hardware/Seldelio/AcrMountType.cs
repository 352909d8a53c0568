namespace TalviRen.Hardware.Seldelio
{
  // enumerates mount variants
  public enum AcrMountType
  {
    /// <summary>
    /// AutoDetect is 0, the default.
    /// </summary>
    AutoDetect,
    WELVARIA,
    CDK700WF,
    CDK700Rev1
  }
}

/*
 * AD7 ABG states stored as ushort values 0 to 3.
 */
namespace TalviRen.Hardware.SBIG
{
  // AD7 ABG states
  public enum AbgState7 : ushort
  {
    ABG_LOW7      = 0,
    ABG_CLK_LOW7  = 1,
    ABG_CLK_MED7  = 2,
    ABG_CLK_HI7   = 3
  }
}

/*
 * Ushort request codes 0 to 6 that select which CCD info block to ask for; GetCCDInfoParams
 * carries one in its request field.
 */
namespace TalviRen.Hardware.SBIG
{
  // CCD info request codes
  public enum CcdInfoRequest : ushort
  {
    CCD_INFO_IMAGING                    = 0,
    CCD_INFO_TRACKING                   = 1,
    CCD_INFO_EXTENDED                   = 2,
    CCD_INFO_EXTENDED_5C                = 3,
    CCD_INFO_EXTENDED2_IMAGING          = 4,
    CCD_INFO_EXTENDED2_TRACKING         = 5,
    CCD_INFO_EXTENDED3                  = 6
  }
}

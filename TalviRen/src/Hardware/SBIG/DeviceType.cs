/*
 * Port codes stored as ushort: 0 means none, 1 to 3 are parallel ports, and 0x7f00 upward are USB
 * and Ethernet.
 */
namespace TalviRen.Hardware.SBIG
{
  // Device/port codes
  public enum DeviceType : ushort
  {
    DEV_NONE       = 0,
    DEV_LPT1       = 1,
    DEV_LPT2       = 2,
    DEV_LPT3       = 3,
    DEV_USB      = 0x7f00,
    DEV_ETH      = 0x7f01,
    DEV_USB1     = 0x7f02,
    DEV_USB2     = 0x7f03,
    DEV_USB3     = 0x7f04,
    DEV_USB4     = 0x7f05
  }
}

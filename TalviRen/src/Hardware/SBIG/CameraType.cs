/*
 * Camera type codes stored as ushort, with 4 through 22 naming the known camera types.
 */
namespace TalviRen.Hardware.SBIG
{
  // enumerates camera type codes 
  public enum CameraType : ushort
  {
    ST7_CAMERA         =  4,
    ST8_CAMERA         =  5,
    ST5C_CAMERA        =  6,
    TCE_CONTROLLER     =  7,
    ST237_CAMERA       =  8,
    STK_CAMERA         =  9,
    ST9_CAMERA         = 10,
    STV_CAMERA         = 11,
    ST10_CAMERA        = 12,
    ST1K_CAMERA        = 13,
    ST2K_CAMERA        = 14,
    STL_CAMERA         = 15,
    ST402_CAMERA       = 16,
    STX_CAMERA         = 17,  
    ST4K_CAMERA        = 18,  
    STT_CAMERA         = 19, 
    STI_CAMERA         = 20, 
    STF_CAMERA         = 21, 
    NEXT_CAMERA        = 22,
    /// <summary>
    /// 0xffff is ushort.MaxValue, kept apart from the real type codes to mean that no camera is
    /// present.
    /// </summary>
    NO_CAMERA          = 0xffff
  }
}

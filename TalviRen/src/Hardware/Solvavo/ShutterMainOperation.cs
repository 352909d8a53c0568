/*
 * Operation codes of the flapper main controller, ordered as an opening sequence (1 to 5), a
 * closing sequence (6 to 10), then stop, recovery and lock.
 */
namespace TalviRen.Hardware.Solvavo
{
  // Flapper main controller operation codes
  
  public enum ShutterMainOperation
  {
    FLM_OP_IDLE           = 0,
    FLM_OP_OPENA          = 1,
    FLM_OP_WAITOPENA      = 2,
    FLM_OP_OPENB          = 3,
    FLM_OP_WAITOPENB      = 4,
    FLM_OP_PAUSEOPENED    = 5,
    /// <summary>
    /// Closing runs B before A, the reverse of the opening order.
    /// </summary>
    FLM_OP_CLOSEB         = 6,
    FLM_OP_WAITCLOSEB     = 7,
    FLM_OP_CLOSEA         = 8,
    FLM_OP_WAITCLOSEA     = 9,
    FLM_OP_PAUSECLOSED    = 10,
    FLM_OP_STOP           = 11,
    FLM_OP_RECOVER        = 12,
    FLM_OP_ERRLOCK        = 13,
    RefineMotion          = 14
  }
}

/*
 * Flapper main controller command codes; 129, 233 and 254 share their numbers with
 * PROGRAMMER_ENABLE, CMD_RESTOREDFLTS and GET_VERSION in SolvavoCommand.
 */
namespace TalviRen.Hardware.Solvavo
{
  // Flapper main controller protocol commands
  
  public enum ShutterMainCommand
  {
    FLM_OPEN                = 1,
    FLM_CLOSE               = 2,
    FLM_SPEED               = 3,
    FLM_STATUS              = 4,
    FLM_STOP                = 5,
    FLM_ADC                 = 6,
    FLM_RESET               = 15,
    FLM_PROGRAMMER_ENABLE   = 129,
    FLM_RESTOREDFLTS        = 233,
    FLM_GET_VERSION         = 254
  }
}

using System;

namespace TalviRen.Hardware.Solvavo
{
  // Use this delegate to receive text status messages
  // used by the SOLVAVO driver's comm log.
  public delegate void SolvavoCommLogEventHandler(String logText);
}

/*
 * Profiler modes returned by MO queries, numbered 0 to 10.
 */
namespace TalviRen.Hardware.Elmo
{
  // MO queries return a profiler mode
  public enum ElmoProfilerMode
  {
    NoMotion                    = 0,
    ProfilePositionMode         = 1,
    /// <summary>
    /// This alias also has value 1, so converting 1 back to a name may yield either
    /// ProfilePositionMode or this member.
    /// </summary>
    ProfiledPositionMode        = ProfilePositionMode,
    Reserved1                   = 2,
    ProfileVelocityMode         = 3,
    ProfileTorqueMode           = 4,
    Reserved2                   = 5,
    Ds402HomingMode             = 6,
    InterpolatedPositionMode    = 7,
    Ds402CyclicSyncPositionMode = 8,
    Ds402CyclicSyncVelocityMode = 9,
    Ds402cyclicSyncTorqueMode   = 10
  }
}

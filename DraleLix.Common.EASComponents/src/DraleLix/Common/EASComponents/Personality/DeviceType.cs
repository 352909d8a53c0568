/*
 * Codes for device, drive and signal kinds. Names shared by DriveType and DeviceType carry
 * different numbers, for example DriveSimplIQ is 1 in one and 3 in the other.
 */
namespace DraleLix.Common.EASComponents.Personality
{
    public enum DriveType
    {
        Unknown = 0,
        DriveSimplIQ = 1,
        DriveGold,
        DrivePlatinum
    }
    public enum DeviceType
    {
        Unknown = 0,
        GMAS = 1,
        DriveGold,
        DriveSimplIQ,
        DrivePlatinum
    }
    public enum signalType
    {
        Int = 0,
        Float = 1,
        Unsigned = 2
    }
}

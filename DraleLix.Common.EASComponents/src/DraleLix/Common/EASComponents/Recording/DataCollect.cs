/*
 * Option enums for recording triggers, signal number formats and chart styling, plus a drive
 * hardware kind.
 */
namespace DraleLix.Common.EASComponents.Recording
{
    public enum TriggerOp
    {
        No = 0,
        And,
        Or,
        Chain
    }
    public enum TriggerSetupType
    {
        Immediate = 0,
        Begin = 1,
        /// <summary>
        /// Digital and Analog follow Begin, so they take 2 and 3.
        /// </summary>
        Digital,
        Analog,
        /// <summary>
        /// Value 4 is unused; Combination is fixed at 5.
        /// </summary>
        Combination = 5
    }
    public enum SignalNumberFormat
    {
        Dec = 0,
        Hex64Bits,
        Hex32Bits,
        Hex16Bits,
        Hex8Bits
    }
    public enum ScaleTypeGallerex
    {
        Linear = 0,
        Log = 1
    }
    public enum LineStyleGallerex
    {
        None = 0,
        Solid = 1,
        /// <summary>
        /// Dot and Dash are declared out of numeric order, so Dash is 2 and Dot is 3.
        /// </summary>
        Dot = 3,
        Dash = 2,
        DashDot = 4,
        DashDotDot = 5
    }
    public enum LineWidth
    {
        OnePoint = 1,
        TwoPoint = 2,
        ThreePoint = 3,
        FourPoint = 4,
        FivePoint = 5
    }
    public enum DriveHardwareType
    {
        /// <summary>
        /// Unlike the other enums here, this one starts at Gold = 0; Unknown comes after the drives.
        /// </summary>
        Gold,
        SimplIQ,
        PlatDrive,
        Maestro,
        GAS,
        Unknown
    }
}

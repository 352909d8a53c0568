using TalviRen.Datastruct;

namespace TalviRen.Hardware.Solvavo
{
    /// <summary>
    /// Converts the two-byte status that TSX reports into a single shutter state.
    /// </summary>
    public class ShutterAxisBoard
    {
        // this is how TSX interprets the shutter status bytes.
        public static ShutterSingleState MCBytesToShutterState(byte[] statusBytes)
        {
            // Byte 1 is the operation and byte 2 the limit state; byte 0 is not read here.
            var shutterStatus = ShutterAxisStatus.FromSeparateBytes(statusBytes[1], statusBytes[2]);
            return shutterStatus.ToFlapperShutterState();
        }

    }
}

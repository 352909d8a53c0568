namespace TalviRen.Hardware.Solvavo
{
    /// <summary>
    /// Decodes the one-byte shutter status from the main board, checking sentinel values before the
    /// nibble decode.
    /// </summary>
    public class ShutterMainBoard
    {
        // this is what TSX seems to do, as far as I can tell by looking at CWSA_FlapperShutterInfo
        public static ShutterSingleState ByteToShutterState(byte shutterByte)
        {
            // These two sentinels must be tested first, because as nibbles they would decode to
            // ordinary operation and limit values.
            if (shutterByte == 0xef) { return ShutterSingleState.ShutterNotPresent; }
            if (shutterByte == 0xff) { return ShutterSingleState.ErrorComm; }

            var status = ShutterAxisStatus.FromSingleByte(shutterByte);
            return status.ToFlapperShutterState();
        }

    }
}

namespace TalviRen.Hardware.Solvavo
{
  // Enumerates codes returned by the AUX packet scanner
  public enum AuxPacketScannerResult
  {
    /// <summary>
    /// Only the zero code yields a packet with a good checksum.
    /// </summary>
    PacketWithGoodChecksum = 0,
    /// <summary>
    /// A complete packet was framed but its checksum did not match.
    /// </summary>
    PacketWithBadChecksum,
    /// <summary>
    /// SOM is the start-of-message marker; without it the scanned bytes are discarded.
    /// </summary>
    SomNotFound,
    NotEnoughBytes,
    /// <summary>
    /// The packet is longer than the allowed size.
    /// </summary>
    TooLong,
    InvalidLength,
    /// <summary>
    /// A new start marker appeared before the current packet ended.
    /// </summary>
    SawNextSom
  }
}

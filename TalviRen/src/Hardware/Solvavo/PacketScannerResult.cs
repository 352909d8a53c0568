/*
 * Names the possible outcomes of scanning received bytes for one packet.
 */
namespace TalviRen.Hardware.Solvavo {
  public enum PacketScannerResult {
    PacketWithGoodChecksum,
    PacketWithBadChecksum,
    SomNotFound,
    NotEnoughBytes,
    TooLong,
    InvalidLength,
    SawNextSom,
  }
}

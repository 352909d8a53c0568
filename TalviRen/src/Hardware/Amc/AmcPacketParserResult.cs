/*
 * Parser outcomes: 0 means a whole packet with both checksums good, and 1 to 4 name the failures.
 */
namespace TalviRen.Hardware.Amc
{
  // Parser result codes
  public enum AmcPacketParserResult
  {
    PacketWithGoodChecksums = 0x00,
    PacketWithBadHeaderChecksum = 0x01,
    PacketWithBadDataChecksum = 0x02,
    SofNotFound = 0x03,
    NotEnoughBytes = 0x04
  }
}

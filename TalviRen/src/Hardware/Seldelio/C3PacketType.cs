/*
 * Packet type codes that are not in numeric order: ReadResponse 5, PosAck 6 and NegAck 7 are
 * listed after 212.
 */
namespace TalviRen.Hardware.Seldelio
{
  // Enumerates Compumotor Protocol 3 packet types
  public enum C3PacketType
  {
    Unknown           = 0,
    Ascii             = 1,
    ReadObject        = 164,
    WriteObject       = 196,
    WriteIec61131Block = 212,
    ReadResponse      = 5,
    PosAck            = 6,
    NegAck            = 7
  }
}

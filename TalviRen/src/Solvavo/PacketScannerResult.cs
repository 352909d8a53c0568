/*
 * Outcomes that SolvavoPacket.ScanForPacket reports when it tests a byte array for one packet.
 */
namespace TalviRen.Solvavo
{
	public enum PacketScannerResult
	{
		PacketWithGoodChecksum,
		PacketWithBadChecksum,
		SomNotFound,
		NotEnoughBytes,
		TooLong,
		InvalidLength,
		SawNextSom
	};

}

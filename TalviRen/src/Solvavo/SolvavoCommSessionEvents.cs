using System.Collections.Concurrent;
using System.IO.Ports;

namespace TalviRen.Solvavo
{
	/// <summary>Delegates for SolvavoCommSession events</summary>
	public delegate void ReceivedBytesEventHandler(byte[] bytes);
	/// <summary>
	/// The array passed to these handlers holds exactly one byte per call, because the session
	/// reads and writes one byte at a time.
	/// </summary>
	public delegate void SendingBytesEventHandler(byte[] bytes);
	public delegate void PacketReceivedEventHandler(SolvavoPacket packet);
	public delegate void PacketSentEventHandler(SolvavoPacket packet);
	/// <summary>
	/// No event of this type is declared in SolvavoCommSession.
	/// </summary>
	public delegate void SolvavoCommLogEventHandler(string logText);
}

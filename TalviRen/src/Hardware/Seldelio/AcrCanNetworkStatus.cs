using System.Net.Sockets;
using NLog;
using TalviRen.Datastruct;

namespace TalviRen.Hardware.Seldelio
{
	/// <summary>
	/// Represents a status update from the ASCOM driver regarding the CAN network.
	/// </summary>
	public class AcrCanNetworkStatus
	{
		/// <summary>
		/// Plain public flags that default to false; the shown code sets none of them itself.
		/// </summary>
		public bool StartCanNetwork;
		public bool ResetCanNetwork;
		public bool CanNetworkOperational;
		public bool CanNetworkStartFailed;
		public bool CanNetworkNodeFailure;
		public bool CanNetworkStarting;
		public bool CanNetworkResetting;

	}
}

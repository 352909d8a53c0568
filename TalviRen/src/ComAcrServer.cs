/*
 * Declares the transport codes and the COM channel and event interfaces used to reach the
 * controller. A caller connects with a transport number and an index, then reads or writes
 * controller memory, parameters and flags, and can subscribe to the parameterless DataWaiting
 * event.
 */
using TalviRen.SafeComWrapper;

namespace TalviRen
{
	#region Com Enums

	/// <summary>
	/// The numbers are explicit and 1 is unused, so members must not be reordered or renumbered. An
	/// int cast of a member is the kind of transport number that Connect takes as nTransport.
	/// </summary>
	public enum AcrTransport
	{
		Offline = 0,
		Serial = 2,
		Ethernet = 3, // TransportLan
		USB = 4
	}

	#endregion Com Enums
}

namespace TalviRen.ComWrappers
{
	#region Com Events

	public delegate void DataWaitingEventHandler();

	/// <summary>
	/// The attribute pairs the event interface with the sink type that receives the COM callbacks,
	/// together with an interface id string.
	/// </summary>
	[ComEvents(typeof(ComAcrServerChannelEventSink), "957F976B-D90E-47E8-94FD-6C4A35FE19B5")]
	public interface IComAcrServerChannelEvents
	{
		event DataWaitingEventHandler DataWaiting;
	}

	#endregion Com Events

	#region Com Interfaces
	/// <summary>
	/// The ACR server ASCOM driver is a COM DLL, which is how the Zenbetro Interface software accesses the ACR USB port.
	/// </summary>
	[ComProgId("ComACRServer.Channel")]
	public interface IComAcrServer_Channel : IComAcrServerChannelEvents
	{
		string bstrVersion { get; }

		string bstrIP { get; set; }

		int nPort { get; set; }

		bool isOffline { get; }

	    void Connect(/* enum TransportType value -> TransportSerial */ int nTransport, int nIndex);

		void Disconnect();

		bool TestConnect();

	    object GetACRCustom(string bstrRequest);

	    int GetParmAddr(int nParameter);

        /// <summary>
        /// Returns an object array of nCount values read from nAddress. SetACRMemory takes the same
        /// type and address arguments, with an object array to write.
        /// </summary>
        object[] GetACRMemory(int nType, int nAddress, int nCount);

	    void SetACRMemory(int nType, int nAddress, object[] values);

	    bool IsFlagSet(int group, int index);

		string Read();

		void Write(string send);

	    void SetFlag(int nBit, bool bValue, bool bFast);

	    void SetParmFloat(int nParam, float fValue, bool bFast);
        
	    void SetParmLong(int nParam, int nValue, bool bFast);
        
	    void EthernetPing();
	}
	#endregion Com Interfaces
}

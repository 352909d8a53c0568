using System;
using System.Collections.Generic;
using System.Xml;
using System.Net;
using System.Text.RegularExpressions;
using System.IO;
using System.Threading;
using System.Net.NetworkInformation;
using System.Resources;

using DraleLix.GMAS.MMCLibDotNET.InternalArgs;
using DraleLix.GMAS.MMCLibDotNET;
using DeviceUdpLocator;

using SyreLio.GMAS.EASComponents.MMCLibDotNET;
using DraleLix.Common.EASComponents.Utils;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
	/// <summary>
	/// This class manages the communication with GMAS.
	/// The communication with GMAS could be done using UDP or via RPC.( To use RPC the registry should be modified)
	/// </summary>
	public static class MMCConnection
	{
		/// <summary>
		/// GMAS initialize FW command has a timeout period that is different from the rest of the commands
		/// The timeout for it is set to 60 sec.
		/// </summary>
		public const uint InitFwTimeout = 60000;

		public const uint PlatinumDataTransferStepTimeout	= 360000;  

		public const uint PlatinumStepTimeout = 240000;  

		public const uint PlatinumCPLDTimeout = 60000;  

		public const uint PlatinumBurningTimeout = 300000;  

		public const uint GoldDataTransferStepTimeout = 180000;

		public const uint GoldStepTimeout = 120000;

    public const int PlatinumInitFwTimout = 2000;

		//Closing the MMC Connection object with the Profiler might take up to CloseConnectionTimout
		public const int CloseConnectionTimout = 1000;

		/// <summary>
		/// The dictionary represents all the active connections with GMAS and the Profiler
		/// </summary>
		internal static Dictionary<Int32, MMCConnectionObject> Connections { get; private set; }
		internal static GMASDataDownloader Downloader { get; private set; }
		internal static GMASDataUploader Uploader { get; private set; }

		/// <summary>
		/// Class default constructor
		/// </summary>
		static MMCConnection()
		{
			// All access to Connections runs on one map; opening, closing and lookup by handle or
			// address take its lock.
			Connections = new Dictionary<Int32, MMCConnectionObject>();
		}

		/// <summary>
		/// Open a connection with GMAS on the default remote port with the default event mask.
		/// </summary>
		/// <returns>0 if the operation succeeded, otherwise an error code</returns>
		/// <param name="destinationAddress">Main Server Ip Address</param>
		/// <param name="hostAddress">Local NIC Address</param>
		/// <param name="hostPort">Local Port Number</param>
		/// <param name="hndl">out param that represents the local Id of the connection <param/>.
		/// <param name="pollBeforeSend">A switch that declares whether before sending the command, should we poll if server is open to requests</param>
		/// <param name="sendReceiveTimeout">Timeout between send and receive.</param>
		/// <param name="sendReceiveSystemTimeout">Timeout between send and receive of system messages.</param>
		public static Int32 ConnectRPC(IPAddress destinationAddress, IPAddress hostAddress, Int32 hostPort, out Int32 hndl, bool pollBeforeSend = true, int sendReceiveTimeout = 3000, int sendReceiveSystemTimeout = 15000)
		{
			// Defaults: remote port 4000 and no async callback.
			return ConnectRPC(destinationAddress, 4000, hostAddress, hostPort, 
				null, 0xEFFFFFFF, out hndl, pollBeforeSend, sendReceiveTimeout, sendReceiveSystemTimeout);
		}

		/// <summary>
		/// Open a connection with GMAS using either RPC or UDP. 
		/// UDP connections are faster but have a lot more overhead packages to manage out of the machine they run in.
		/// To use RPC there must be a GMAS function that behaves like an RPC server otherwise connection cannot be established.
		/// In addition the RPC connection needs approval by modifying the registry with RPCConfigApp.exe prior to opening the connection.
		/// Every connection except for the Profiler Simulator has an independent ConnectionID that is used to identify the  hndl parameter in all EAS API calls.
		/// </summary>
		/// <returns> 
		/// 0 - operation succeeded, otherwise see SetLastMMCError() values for additional information
		/// </returns>
		/// <param name="destinationAddress">Main Server Ip Address</param>
		/// <param name="destinationPort">UDP Listener port for the specific connection</param>
		/// <param name="hostAddress">Local NIC Address</param>
		/// <param name="hostPort">Local Port Number</param>
		/// <param name="callbackFunc">Event handler Delegates for the supported GEMAS events</param>
		/// <param name="eventMask">Event Subscription message mask that synchronizes GMAS's events with the Events triggered through the local callback</param>
		/// <param name="hndl">out param that represents the local Id of the connection <param/>.
		/// <param name="pollBeforeSend">A switch that declares whether before sending the command, should we poll if server is open to requests</param>
		/// <param name="sendReceiveTimeout">Timeout between send and receive.</param>
		/// <param name="sendReceiveSystemTimeout">Timeout between send and receive of system messages.</param>
		public static Int32 ConnectRPC(IPAddress destinationAddress, Int32 destinationPort, 
			IPAddress hostAddress, Int32 hostPort, 
			cbFunc callbackFunc, UInt32 eventMask, out Int32 hndl,bool pollBeforeSend = true, int sendReceiveTimeout = 3000, int sendReceiveSystemTimeout = 15000)
		{
			var currentConnObj = new MMCConnectionObject(
				destinationAddress, destinationPort, 
				hostAddress, hostPort,
				eventMask,pollBeforeSend,sendReceiveTimeout,
				sendReceiveSystemTimeout);

			currentConnObj.RegisterAsyncReplyEvent(callbackFunc);

			// Only the connection map is locked here; the callback was already registered on the
			// new object, so a duplicate handle returns 0 and the new object is dropped without
			// being opened.
			lock (Connections) {
				hndl = currentConnObj.ConnectionID;

				//if their is already a connection open with the same id as u are trying to open
				if (Connections.ContainsKey(hndl)) {
					// A handle already in the map counts as success and hndl points at the
					// existing connection, so calling twice for the same target is harmless.
					return 0;
				}

				// OpenConnection takes this value in milliseconds; 500 ms covers ten 50 ms polling
				// steps.
				const int connectTimout = 500; // 10 * 50ms (BaseCommunicationHandle)
				Int32 connectionResult = currentConnObj.OpenConnection(connectTimout);

				if (connectionResult != 0) {
					return connectionResult;
				}

				// The connection joins the map before the endianness check and UDP channel open,
				// so a failure below must remove it again through CloseConnection.
				Connections.Add(hndl, currentConnObj);
			}

			// These steps run outside the map lock because they send commands, and sending looks
			// the connection up by handle, which needs it to be in the map already.
			try {
				currentConnObj.VerifyEndianness();
				currentConnObj.OpenUDPChannel();
			}
			catch (MMCException ex) {
				MMCDebugLogger.Debug(ex.ToString());
				// A failed open removes the entry, closes the socket and returns the controller's
				// error ID instead of throwing.
				CloseConnection(currentConnObj);
				return ex.ErrorID;
			}
			return 0;
		}

		/// <summary>
		/// Connects to the profiler simulator. The simulator connection object is created on the first call.
		/// </summary>
		/// <param name="throwExceptionOnNotSupportedFunction">This parameter determine if unsupported commands "throw" exception or just return error status  .As default the option is to not calling "throw"</param>
		/// <param name="hndl">out param that represents the Id of the connection <param/>.</param>
		/// <returns>The profiler simulator instance.</returns>
		public static IMMCProfilerSimulator ConnectProfilerSimulator(out Int32 hndl, bool throwExceptionOnNotSupportedFunction = false)
		{
			// The simulator uses one fixed handle, so every call shares the same simulator entry.
			hndl = MMCProfilerSimulator.SimulatorHandle;
			lock (Connections) {
				//if its the first time connecting a simulator connection object needs to be generated
				if (!Connections.ContainsKey(hndl)) {
					// The simulator entry is created on first use only; later calls reuse it.
					Connections.Add(hndl, new MMCProfilerSimulatorConnectionObject());
				}
			}

			return MMCProfilerSimulator.GetInstance(throwExceptionOnNotSupportedFunction );
		}
		/// <summary>
		/// Removes the profiler simulator connection and closes it.
		/// </summary>
		public static void DisconnectProfilerSimulator()
		{
			lock (Connections) {
				if (Connections.ContainsKey(MMCProfilerSimulator.SimulatorHandle)) {
					var currentConnection = Connections[MMCProfilerSimulator.SimulatorHandle] as MMCProfilerSimulatorConnectionObject;

					// Only a simulator object is removed; any other object stored under that
					// handle stays in place.
					if (currentConnection != null) {
						Connections.Remove(MMCProfilerSimulator.SimulatorHandle);
						currentConnection.CloseConnection();
					}
				}
			}
		}

		/// <summary>
		/// Retrives the connection object associated with the gien Handle.
		/// If the hndl does not describe a valid MMCConnectionObject then null is retruned.
		/// </summary>
		/// <returns>
		/// MMCConnectionobject which is the object the represents the connection with Gmas that is associated with the given Handle.
		/// if the Handle provided is invalid then null is retruned.
		/// </returns>
		/// <param name="hndl">The handle of the connection to retrieve</param>
		public static MMCConnectionObject GetConnection(Int32 hndl)
		{
			lock (Connections) {
				MMCConnectionObject value;
				if (Connections.TryGetValue(hndl, out value))
					return value;
				else
					return null;
			}
		}

		/// <summary>
		/// Retrives the connection object associated with the gien Address.
		/// If the Address does not describe a valid MMCConnectionObject then null is retruned.
		/// </summary>
		/// <returns>
		/// MMCConnectionobject which is the object the represents the connection with Gmas that is associated with the given Address.
		/// if the Address provided is invalid then null is retruned.
		/// </returns>
		/// <param name="address">The DestinationAddress of the connection to retrieve</param>
		public static MMCConnectionObject GetConnection(IPAddress address)
		{
			lock (Connections) {
				if (address != null) {
					// This is a linear search; with several connections to one address, the first
					// one found wins.
					foreach (var con in Connections) {
						if (address.Equals(con.Value.DestinationAddress)) {
							return con.Value;
						}
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Retrives the Driver's ip associated with the given communication Handle.
		/// </summary>
		/// <example> This sample shows how to call the <see cref="GetDestinationAddress"/> method.
		/// <code>
		/// IPAddress result = GetDestinationAddress(0x0E655918);
		/// </code> 
		/// </example>
		/// <returns>
		/// Drive IP Address
		/// </returns>
		/// <param name="hndl">The handle of the connection to retrieve</param>
		public static IPAddress GetDestinationAddress(Int32 hndl)
		{
			// An unknown handle gives IPAddress.None instead of null.
			return GetConnection(hndl)?.DestinationAddress ?? IPAddress.None;
		}

		/// <summary>
		/// Retrives the Host's ip associated with the given communication Handle.
		/// </summary>
		/// <example> This sample shows how to call the <see cref="GetHostAddress"/> method.
		/// <code>
		/// IPAddress result = GetHostAddress(0x0E655918);
		/// </code> 
		/// </example>
		/// <returns>
		/// Host IP Address
		/// </returns>
		/// <param name="hndl">The handle of the connection to retrieve</param>
		public static IPAddress GetHostAddress(Int32 hndl)
		{
			return GetConnection(hndl)?.HostAddress ?? IPAddress.None;
		}

		/// <summary>
		/// Get the SendReceive Timeout for system messages;
		/// </summary>
		public static int GetSendReceiveSystemTimeout(Int32 hndl)
		{
			// An unknown handle gives the 15000 ms default.
			return GetConnection(hndl)?.SendReceiveSystemTimeout ?? 15000;
		}

		/// <summary>
		/// Set the SendReceive Timeout for system messages.
		/// </summary>
		public static int SetSendReceiveSystemTimeout(Int32 hndl, Int32 timeout = 15000)
		{
			// The previous timeout is returned so the caller can restore it; for an unknown handle
			// the 15000 ms default comes back and nothing is changed.
			int result = 15000;
			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) != null) {
				result = mmcCon.SendReceiveSystemTimeout;
				mmcCon.SendReceiveSystemTimeout = timeout;
			}
			return result;
		}

		internal static void UploadUserFileInProcess(Int32 hndl, bool val)
		{
			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) != null) {
				mmcCon.UploadUserFileInProcess = val;
			}
		}

		internal static void DownloadResFileInProcess(Int32 hndl, bool val)
		{
			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) != null) {
				mmcCon.DlResFileInProcess = val;
				MMCDebugLogger.Debug($"ResFile Downloading to {mmcCon.DestinationAddress} {(val ? "in process" : "not in process")}");
			}
		}

		internal static void DownloadFWInProcess(Int32 hndl, bool val)
		{
			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) != null) {
				mmcCon.FWInProcess = val;
				MMCDebugLogger.Debug($"Firmware Downloading to {mmcCon.DestinationAddress} {(val ? "in process" : "not in process")}");
			}
		}

		/// <summary>
		/// This command returns true if socket connection legit and there is UDP channel  is opened .
		/// </summary>
		/// <param name="hndl">The handle of the connection to retrieve</param>
		/// <param name="usePoll">A switch that declares whether we should poll if a server is open to requests</param>
    /// <returns>
    /// True if this instance is online the specified poll; otherwise, false. 
    /// </returns>
		public static bool IsOnline(Int32 hndl, bool usePoll)
		{
			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) != null) {
				return mmcCon.IsSocketConnected(usePoll);
			}
			return false;
		}

		/// <summary>
		/// This command returns UDP listener port number associated with MMCConnection object as specified by the given communication Handle. 
		/// </summary>
		/// <example> This sample shows how to call the <see cref="GetUDPListenerPortNumber"/> method.
		/// <code>
		/// Int32 hndl = 0xA17;
		/// Int32 result = GetUDPListenerPortNumber(hndl);
		/// </code> 
		/// </example>
		/// <param name="hndl">The handle of the connection to retrieve</param>
		/// <returns>UDP listener port number. If there is no UDP channel or no such MMCConnection object associated with the given Handle 0 is returned.
		/// </returns>
		public static Int32 GetUDPListenerPortNumber(Int32 hndl)
		{
			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) == null) {
				return 0;
			}
			        // 0 here means no UDP channel.
			        return mmcCon.CbUdpPort;
		}

		#region Internal API MMC Connection

		/// <summary>
		/// This function interprets the command and performs the following action.
		/// 1. Searches all axes in the system for the axis with the corresponding CAN ID
		/// 2. Returns the found Reference (AxisIdx=0xFFFF if not found)
		/// 3. No return value.
		/// Use GetLastMMCError() or GetLastLibraryError() to check validity of reference obtained.
		/// Use GetLastCommandLog() to obtain all data pertaining to the last command sent.
		/// </summary>
		/// <example> This sample shows how to call the <see cref="GetAxisReferenceByCanID"/> method.
		/// <code>
		/// Byte canID = MMCELMO_CID_DEFAULT;
		/// UInt16 axisRef = 0xFFFF;
		/// GetAxisReferenceByCanID(hndl, canID, out axisRef);
		/// </code> 
		/// </example>
		/// <param name="hndl">communication handle.</param>
		/// <param name="canID">CanOpen node ID.</param>
		/// <param name="axisRef">axis reference</param>
		public static void GetAxisReferenceByCanID(Int32 hndl, Byte canID, out UInt16 axisRef)
		{
			var inParam = new GetAxisByCANID_IN();

			inParam.CanID = canID;

			IOutParam outParam = new GetAxisByCANID_OUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as GetAxisByCANID_OUT;
			if (o == null) {
				MMCException.Throw(hndl, "GetAxisReferenceByCanID Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "GetAxisReferenceByCanID Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			axisRef = o.AxisIdx;
		}

		/// <summary>
		/// This command terminates the MMC Connection Object associated with the given communication Handle and releases all resources allocated to it.
		/// </summary>
		/// <example> This sample shows how to call the <see cref="CloseConnection"/> method.
		/// <code>
		/// Int32 hndl = 0xA17;
		/// CloseConnection(hndl);
		/// </code> 
		/// </example>
		/// <param name="cn">MMCConnection object</param>
		public static void CloseConnection(MMCConnectionObject cn)
		{
			// The send lock is taken first so no command is in flight while the connection leaves
			// the map and its sockets close; the map lock goes inside it, in that order.
			lock (cn.SendSyncObj) {
				lock (Connections) {
					Int32 hndl = cn.ConnectionID;

					if (Connections.ContainsKey(hndl)) {
						Connections.Remove(hndl);
					}
				}
				// The UDP channel is closed only while the socket still answers a poll, because
				// closing it is itself a message to the controller.
				if (cn.IsSocketConnected(true) && cn.IsUDPChannelOpened) {
					MMCConnectionObject.CloseUDPChannel(cn);
				}
				// The socket is closed even when the UDP channel could not be closed, so the
				// object is always released.
				cn.CloseConnection();
			}
		}

		/// <summary>
		/// This command terminates the MMC Connection Object associated with the given communication Handle and releases all resources allocated to it.
		/// </summary>
		/// <example> This sample shows how to call the <see cref="CloseConnection"/> method.
		/// <code>
		/// Int32 hndl = 0xA17;
		/// CloseConnection(hndl);
		/// </code> 
		/// </example>
		/// <param name="hndl">The handle of the connection to retrieve</param>
		public static void CloseConnection(Int32 hndl)
		{
			var connObj = GetConnection(hndl);
			if (connObj != null) {
				CloseConnection(connObj);
			}
		}

		/// <summary>
		/// Set the IpArgs of the controlled device.
		/// </summary>
		/// <returns>True if ip args succeeded</returns>
		public static bool SetIpArgs(IPAddress hostAddress, IPAddress currentIp, IPAddress newIp, IPAddress subnet, IPAddress gateway, PhysicalAddress macAddr, out short errorId)
		{
			//New 
			var setDataPack = new SetIpArgsInParams(newIp, subnet, gateway, macAddr);
			//Current
			var mdOut = new MaestroDetailsOutParams();

			// The 7000 ms wait is longer than the 3000 ms used for plain detail queries, since the
			// device has to apply the new addresses before it answers.
			GetAnswerFromMaestroOnDifferentPort(currentIp, hostAddress, setDataPack, mdOut, 5657, 7000);
			if (!mdOut.ResponseFound || mdOut.ErrorID != 0) {
				errorId = mdOut.ErrorID;
				return false;
			}

			else {
				errorId = 0;
				// Success needs an error-free reply and also that the reported IP, subnet and
				// gateway equal the requested ones; a reply with other values returns false with
				// errorId 0.
				return (subnet.Equals(mdOut.Subnet) && gateway.Equals(mdOut.Gateway) && newIp.Equals(mdOut.MaestroIp));
			}
		}

		/// <summary>
		/// Broadcast With the given Ip and get the drive's Details.
		/// </summary>
		/// <returns>True if succeeded</returns>
		public static bool GetMaestroDetails(IPAddress ipAddr, IPAddress nicIp, out IPAddress subnetMask, out IPAddress gateway, out PhysicalAddress macAddress, out short errorId)
		{
			var controlPack = new MaestroDetailsInParams(); //broadcast
			var mdOut = new MaestroDetailsOutParams(); //recieve

			// Port 5657 is used for device discovery, not the command port of the connection; no
			// open handle is needed.
			GetAnswerFromMaestroOnDifferentPort(ipAddr, nicIp, controlPack, mdOut, 5657, 3000);
			if (!mdOut.ResponseFound || mdOut.ErrorID != 0) {
				subnetMask = null;
				gateway = null;
				macAddress = null;
				errorId = mdOut.ErrorID;
				return false;
			}
			//returned properly
			errorId = 0;
			subnetMask = mdOut.Subnet;
			gateway = mdOut.Gateway;
			macAddress = mdOut.MacAddr;
			return true;
		}

		/// <summary>
		/// MMCConnection command
		/// </summary>
		/// <example> This sample shows how to call the <see cref="SendMessage"/> method.
		/// <code>
		/// SendMessage(hndl, inParam, out outParam);
		/// </code> 
		/// </example>
		public static void SendMessage(Int32 hndl, IInParam inParam, ref IOutParam outParam)
		{
			MMCConnectionObject mmcCon = GetConnection(hndl);
			if (mmcCon != null) {
				mmcCon.SendMessage(inParam, ref outParam);
			}
			else {
				MMCException.Throw(hndl, "Invalid communication handle", 0, null, String.Empty, 0, LibraryErrors.MMC_LIB_SEND_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
		}

		/// <summary>
		/// MMCConnection command
		/// </summary>
		/// <example> This sample shows how to call the <see cref="SendMessage"/> method.
		/// <code>
		/// SendMessage(hndl, inParam, out outParam, sendReceiveTimeout);
		/// </code> 
		/// </example>
		public static void SendMessage(Int32 hndl, IInParam inParam, ref IOutParam outParam, int sendReceiveTimeout)
		{
			// -1 marks that the socket timeout was never changed, so the finally block leaves the
			// connection alone when the handle lookup failed.
			int prevTimeout = -1;
			bool prevPollBeforeSend = false;
			MMCConnectionObject mmcCon = null;
			try {
				if ((mmcCon = GetConnection(hndl)) != null) {
					prevTimeout = mmcCon.SetSendReceiveTimeoutForSocket(sendReceiveTimeout);
					prevPollBeforeSend = mmcCon.PollBeforeSend;
					// Polling is forced on for this call only; the old timeout and poll flag come
					// back in the finally block even if the send throws.
					mmcCon.PollBeforeSend = true;
					mmcCon.SendMessage(inParam, ref outParam);
				}
				else {
					MMCException.Throw(hndl, "Invalid communication handle", 0, null, String.Empty, 0, LibraryErrors.MMC_LIB_SEND_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
				}
			}
			finally {
				//make sure we reset the timeout
				if (mmcCon != null && prevTimeout > 0) {
					mmcCon.SetSendReceiveTimeoutForSocket(prevTimeout);
					mmcCon.PollBeforeSend = prevPollBeforeSend;
				}
			}
		}

		/// <summary>
		/// MMCConnection command
		/// </summary>
		/// <example> This sample shows how to call the <see cref="SendFastMessage"/> method.
		/// <code>
		/// SendFastMessage(hndl, inParam, out outParam);
		/// </code> 
		/// </example>
		public static void SendFastMessage(Int32 hndl, IInParam inParam, ref IOutParam outParam)
		{
			bool previousPollBeforeSend = false;
			MMCConnectionObject mmcCon = null;
			try {
				if ((mmcCon = GetConnection(hndl)) != null) {
					previousPollBeforeSend = mmcCon.PollBeforeSend;
					// Polling is skipped to cut round trip time; recording status and data reads
					// go through here because they are called often.
					mmcCon.PollBeforeSend = false;
					mmcCon.SendMessage(inParam, ref outParam);
				}
				else {
					MMCException.Throw(hndl, "Invalid communication handle", 0, null, String.Empty, 0, LibraryErrors.MMC_LIB_SEND_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
				}
			}
			finally {
				// The caller's poll setting comes back whether or not the send succeeded.
				if (mmcCon != null) {
					mmcCon.PollBeforeSend = previousPollBeforeSend;
				}
			}
		}

		/// <summary>
		/// MMCConnection command		
		/// </summary>
		public static void SendMessageFileTransfer(Int32 hndl, IInParam inParam, ref IOutParam outParam, IGMASOperatable server)
		{
			//try to find an open connection with the given hndl
			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) != null) {
				mmcCon.SendMessageFileTransfer(inParam, ref outParam, server);
			}
			else {
				MMCException.Throw(hndl, "Invalid communication handle", 0, null, String.Empty, 0, LibraryErrors.MMC_LIB_SEND_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
		}

		/// <summary>
		/// MMCConnection command		
		/// </summary>
		public static void SendMessageFileTransfer(Int32 hndl, IInParam inParam, ref IOutParam outParam, IGMASOperatable server, int sendReceiveTimeout)
		{
			//Make sure we set it back if its changed
			int prevTimeout = -1;
			bool prevPollBeforeSend = false;
			MMCConnectionObject mmcCon = null;
			try {
				if ((mmcCon = GetConnection(hndl)) != null) {
					prevTimeout = mmcCon.SetSendReceiveTimeoutForSocket(sendReceiveTimeout);
					prevPollBeforeSend = mmcCon.PollBeforeSend;
					mmcCon.PollBeforeSend = true;
					mmcCon.SendMessageFileTransfer(inParam, ref outParam, server);
				}
				else {
					MMCException.Throw(hndl, "Invalid communication handle", 0, null, String.Empty, 0, LibraryErrors.MMC_LIB_SEND_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
				}
			}
			finally {
				if (mmcCon != null && prevTimeout > 0) {
					mmcCon.SetSendReceiveTimeoutForSocket(prevTimeout);
					mmcCon.PollBeforeSend = prevPollBeforeSend;
				}
			}
		}

		/// <summary>
		/// This command allows to create and excute multi asynx commands in the same time with the transferWaitCB that will APLLY FOR ALL COMMANDS : 
		/// The commad will send IMMCAxis* "cb" for any relative message like on/off amp or moving status.
		/// </summary>
		/// <example> This sample shows how to call the <see cref="SendSyncMessage"/> method.
		/// <code>
		/// SendMessage(hndl, inParam, out outParam, &some_Method);
		/// </code> 
		/// </example>
		public static void SendSyncMessage(Int32 hndl, IInParam inParam, ref IOutParam outParam, SingleAxisCBFunc cb, IMMCAxis singleAxis, int timeout)
		{
			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) != null) {
				mmcCon.SendSyncMessage(inParam, ref outParam, cb, singleAxis, timeout);
			}
			else {
				MMCException.Throw(hndl, "Invalid communication handle", 0, null, String.Empty, 0, LibraryErrors.MMC_LIB_SEND_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
		}

		/// <summary>
		/// <para> This helper function's creates an UDP local socket and sends a broadcast on a certain port ans waits for any acknowledge back </para>
		/// </summary>
		/// <param name="ipAddr">ip addrress</param>
		/// <param name="nicIp">net work interface controller</param>
		/// <param name="dataToSend">data that will be send</param>
		/// <param name="answer">will wait to get returned by the recipient in the pre defined timeout</param>
		/// <param name="portNum">port numbers</param>
		/// <param name="timeout">timeout from send until recieving answer</param>
		public static void GetAnswerFromMaestroOnDifferentPort(IPAddress ipAddr, IPAddress nicIp, SwapInParam dataToSend, SwapOutParam answer, int portNum, int timeout)
		{
			//will wait for the answer
			var l = new Listener(nicIp, ipAddr, answer, portNum);
			// Start blocks until the listener is bound, so the reply to the send below cannot
			// arrive before anyone is listening.
			l.Start();

			UdpLocator.Send(nicIp, ipAddr, dataToSend.DataOut());

			l.WaitForRead(timeout);
			// The socket is closed whether or not an answer came; with no answer, the out object
			// is left as constructed and ResponseFound reports it.
			l.Stop();
		}

    /// <summary>
    /// Waits on a background thread for one UDP reply on a fixed port, so the request can go out
    /// only after the socket is bound.
    /// </summary>
    private class Listener
    {
      private Thread worker;
      private readonly ManualResetEvent startEvent;
      private IPAddress _nicIp;
      private IPAddress _listenTo;
      private readonly int _portNum;
      private readonly SwapOutParam _response;
      private System.Net.Sockets.UdpClient _udpClient;

      public SwapOutParam Response
      {
        get
        {
          return _response;
        }
      }

      public Listener(IPAddress nicIp, IPAddress listenTo, SwapOutParam response, int portNum)
      {
        _nicIp = nicIp;
        _portNum = portNum;
        _listenTo = listenTo;
        _response = response;
        startEvent = new System.Threading.ManualResetEvent(false);
      }

      public void Start()
      {
        // The event is reset before each start so WaitOne blocks until the new worker has bound
        // its socket or failed.
        startEvent.Reset();
        worker = new Thread(StartListening) { IsBackground = true };
        worker.Start();
        // Start returns only after the socket is bound; sending earlier could lose a reply that
        // arrives before the bind.
        startEvent.WaitOne();
      }

      private void StartListening()
      {
        try
        {
          _udpClient = new System.Net.Sockets.UdpClient();
          // Address reuse lets this listener share the port with other sockets on the same
          // machine.
          _udpClient.ExclusiveAddressUse = false;
          _udpClient.Client.SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.ReuseAddress, true);
          
          //Binding it the the AD over all NICs - doesnt wotk
          if (_nicIp != null)
          {
            var local = new IPEndPoint(_nicIp, _portNum);
            _udpClient.Client.Bind(local);

            // The event is set after Bind and before Receive, because Receive blocks until a
            // datagram arrives.
            startEvent.Set();
            var remote = new IPEndPoint(IPAddress.Any, _portNum);

            // Any sender on this port is accepted; the first datagram that arrives is taken as the
            // answer.
            byte[] readData = _udpClient.Receive(ref remote);
            // The reply fills the caller's SwapOutParam directly, so after WaitForRead the caller
            // reads the result from the object it passed in.
            _response.DataIn(readData.Length, readData);
          }
          else
          {
            startEvent.Set();
          }
        }
        catch (Exception)
        {
          // Any failure, including the socket closed by Stop during Receive, still releases Start
          // so it cannot hang.
          startEvent.Set();
        }
      }

      public void WaitForRead(int msecsTimeout)
      {
        // Join waits at most the timeout; if no reply came, the thread is still blocked in Receive
        // until Stop closes the socket.
        worker.Join(TimeSpan.FromMilliseconds(msecsTimeout));
      }

      public void Stop()
      {
        try
        {
          // Closing the client ends a Receive still waiting; exceptions are swallowed because the
          // socket may never have been created or may already be closed.
          _udpClient.Close();
        }
        catch
        {

        }
      }
    }

    ///<summary>This command returns the two-letter command name held in the reply data.  </summary>
    public static string GetGallerexCommandName(MMC_CAN_REPLY_DATA_OUT data)
		{
			// The first two data bytes are read as single-byte characters to form the two-letter
			// command name.
			return new string(new char[] { (char)data.data[0], (char)data.data[1] });
		}

		///<summary>This command returns the command index held in the reply data, in brackets, or an empty string if there is none.  </summary>
		public static string GetGallerexCommandIndex(MMC_CAN_REPLY_DATA_OUT data)
		{
			// Bytes 2 and 3 of the reply data hold a 16-bit index in machine byte order; zero
			// means the command has no index.
			var command_index = BitConverter.ToInt16(data.data, 2);
			if (command_index == 0) {
				return string.Empty;
			}

			// When the top bit is set, only the low 14 bits are kept; for example 0x8005 becomes 5
			// and prints as "[5]".
			if ((command_index & 0x8000) != 0)		//Exraction does not need to be converted to endianness fix array
				command_index &= 0x3FFF;
			return "[" + command_index.ToString(System.Globalization.CultureInfo.InvariantCulture) + "]";
		}

		///<summary>This function writes a module's parameter in a specific vector index in GMAS's SHM.</summary>\n
		///<copydetails cref="DraleLix.GMAS.MMCLibDotNET.InternalArgs.WriteGlobalParametrArgsIN" />\n
		public static void WriteGlobalParameter(Int32 hndl, double value, MMC_PARAMETER_LIST_ENUM eParameter, Int32 parameterIndex, byte enable)
		{

			WriteGlobalParameter(hndl, value, (UInt32)eParameter, parameterIndex, enable);
		}

		public static void WriteGlobalParameter(Int32 hndl, double value, UInt32 parameterNum, Int32 parameterIndex, byte enable)
		{
			var inParam = new WriteGlobalParametrArgsIN();

			inParam.Value = value;
			inParam.ParameterNumber = parameterNum;
			inParam.ParameterArrIndex = parameterIndex;
			inParam.Enable = enable;

			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "WriteGlobalParameter Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			// A positive ErrorID is a warning; it throws only when warnings are on, while a
			// negative ErrorID always throws.
			if (o.ErrorID != 0 && (o.ErrorID <= 0 || GetWarningsState(hndl))) {
				MMCException.Throw(hndl, "WriteGlobalParameter Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		///<summary>This function writes a module's BOOLEAN parameter in a specific vector index in GMAS's SHM.</summary>\n
		///<copydetails cref="DraleLix.GMAS.MMCLibDotNET.InternalArgs.WriteGlobalBoolParametrArgsIN" />\n
		public static void WriteGlobalBoolParameter(Int32 hndl, UInt32 value, MMC_BOOLEAN_PARAMETER_LIST_ENUM parameterNum, Int32 parameterIndex, byte enable)
		{
			WriteGlobalBoolParameter(hndl, value, (UInt32)parameterNum, parameterIndex, enable);
		}

		///<summary>This function writes a module's BOOLEAN parameter in a specific vector index in GMAS's SHM.</summary>\n
		///<copydetails cref="DraleLix.GMAS.MMCLibDotNET.InternalArgs.WriteGlobalBoolParametrArgsIN" />\n
		public static void WriteGlobalBoolParameter(Int32 hndl, UInt32 value, UInt32 parameterNum, Int32 parameterIndex, byte enable)
		{
			var inParam = new WriteGlobalBoolParametrArgsIN();

			inParam.Value = value;
			inParam.ParameterNumber = parameterNum;
			inParam.ParameterArrIndex = parameterIndex;
			inParam.Enable = enable;
			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "WriteGlobalBoolParameter Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0 && (o.ErrorID <= 0 || GetWarningsState(hndl))) {
				MMCException.Throw(hndl, "WriteGlobalBoolParameter Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		///<summary>This function writes a module's INT parameter in a specific vector index in GMAS's SHM.</summary>\n
		///<copydetails cref="DraleLix.GMAS.MMCLibDotNET.InternalArgs.WriteWriteGlobalIntParameterArgsIN" />\n
		public static void WriteGlobalIntParameter(Int32 hndl, Int32 value, UInt32 parameterNum, int parameterIndex, byte enable)
		{
			// Integer parameters use the boolean write command; the Int32 is reinterpreted as
			// UInt32, so -1 is sent as 0xFFFFFFFF.
			WriteGlobalBoolParameter(hndl, (UInt32)value, parameterNum, parameterIndex, enable);
		}

		///<summary>This function writes a module's INT parameter in a specific vector index in GMAS's SHM.</summary>\n
		///<copydetails cref="DraleLix.GMAS.MMCLibDotNET.InternalArgs.WriteWriteGlobalIntParameterArgsIN" />\n
		public static void WriteGlobalIntParameter(Int32 hndl, Int32 value, MMC_BOOLEAN_PARAMETER_LIST_ENUM parameterNum, Int32 parameterIndex, byte enable)
		{
			WriteGlobalIntParameter(hndl, value, (UInt32)parameterNum, parameterIndex, enable);
		}

		///<summary>This function reads a module's parameter from a specific vector index in GMAS's SHM.</summary>\n
		///<copydetails cref="DraleLix.GMAS.MMCLibDotNET.InternalArgs.ReadGlobalParametersArgsIN" />\n
		public static double ReadGlobalParameter(Int32 hndl, MMC_PARAMETER_LIST_ENUM parameterNum, Int32 parameterIndex, byte enable)
		{
			return ReadGlobalParameter(hndl, (UInt32)parameterNum, parameterIndex, enable);
		}

		///<summary>This function reads a module's parameter from a specific vector index in GMAS's SHM. </summary>
		public static double ReadGlobalParameter(Int32 hndl, UInt32 parameterNum, Int32 parameterIndex, byte enable)
		{
			var inParam = new ReadGlobalParametersArgsIN();

			inParam.ParameterNumber = parameterNum;
			inParam.ParameterArrIndex = parameterIndex;
			inParam.Enable = enable;

			IOutParam outParam = new ReadGlobalParametersArgsOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as ReadGlobalParametersArgsOUT;
			if (o == null) {
				MMCException.Throw(hndl, "ReadGlobalParameter Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				// A warning with warnings off still returns the value that was read; errors and
				// warnings with warnings on throw.
				if (o.ErrorID > 0 && (GetWarningsState(hndl) == false))
					return o.Value;
				MMCException.Throw(hndl, "ReadGlobalParameter Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)(o.ErrorID), o.Status, inParam.DataOut());
			}
			return o.Value;
		}

		///<summary>This function reads a module's BOOLEAN parameter from a specific vector index in GMAS's SHM.</summary>\n
		///<copydetails cref="DraleLix.GMAS.MMCLibDotNET.InternalArgs.ReadGlobalBoolParametersArgsIN" />\n
		public static UInt32 ReadGlobalBoolParameter(Int32 hndl, MMC_BOOLEAN_PARAMETER_LIST_ENUM parameterNum, Int32 parameterIndex, byte enable)
		{
			return ReadGlobalBoolParameter(hndl, (UInt32)parameterNum, parameterIndex, enable);
		}

		///<summary>This function reads a module's BOOLEAN parameter from a specific vector index in GMAS's SHM.</summary>\n
		///<copydetails cref="DraleLix.GMAS.MMCLibDotNET.InternalArgs.ReadGlobalBoolParametersArgsIN" />\n
		public static UInt32 ReadGlobalBoolParameter(Int32 hndl, UInt32 parameterNum, Int32 parameterIndex, byte enable)
		{
			var inParam = new ReadGlobalBoolParametersArgsIN();

			inParam.ParameterNumber = parameterNum;
			inParam.ParameterArrIndex = parameterIndex;
			inParam.Enable = enable;

			IOutParam outParam = new ReadGlobalBoolParametersArgsOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as ReadGlobalBoolParametersArgsOUT;
			if (o == null) {
				MMCException.Throw(hndl, "ReadGlobalBoolParameter Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				if (o.ErrorID > 0 && (GetWarningsState(hndl) == false))
					return o.Value;
				MMCException.Throw(hndl, "ReadGlobalBoolParameter Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)(o.ErrorID), o.Status, inParam.DataOut());
			}
			return o.Value;
		}

		///<summary>This function reads a module's INT parameter from a specific vector index in GMAS's SHM.</summary>\n
		///<copydetails cref="DraleLix.GMAS.MMCLibDotNET.InternalArgs.ReadGlobalIntParameterArgsIN" />\n
		public static Int32 ReadGlobalIntParameter(Int32 hndl, MMC_BOOLEAN_PARAMETER_LIST_ENUM parameterNum, Int32 parameterIndex, byte enable)
		{
			return ReadGlobalIntParameter(hndl, (UInt32)parameterNum, parameterIndex, enable);
		}

		///<summary>This function reads a module's INT parameter from a specific vector index in GMAS's SHM.</summary>\n
		///<copydetails cref="DraleLix.GMAS.MMCLibDotNET.InternalArgs.ReadGlobalIntParameterArgsIN" />\n
		public static Int32 ReadGlobalIntParameter(Int32 hndl, UInt32 parameterNum, Int32 parameterIndex, byte enable)
		{
			// Integer parameters use the boolean read command; the UInt32 reply is reinterpreted,
			// so 0xFFFFFFFF reads back as -1.
			var r = ReadGlobalBoolParameter(hndl, parameterNum, parameterIndex, enable);
			return (Int32)r;
		}

		///<summary>This function can group a number of reads together and return the values of the array withing 1-2 ms.</summary>
		///<copydetails cref="DraleLix.GMAS.MMCLibDotNET.InternalArgs.ReadGroupParametersArgsIN" />\n
		public static void ReadGroupParameters(int hndl, ReadGroupParametersArgs[] argsArray, byte numOfParams, ref double[] values, ref byte problematicEntry)
		{
			var inParam = new ReadGroupParametersArgsIN();

			// Only the first numOfParams entries are copied; argsArray must hold at least that
			// many, and the limit of the Parameters array applies.
			for (int i = 0; i < numOfParams; i++) {
				inParam.Parameters[i] = argsArray[i];
			}

			inParam.NumberOfParameters = numOfParams;

			IOutParam outParam = new ReadGroupParametersArgsOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as ReadGroupParametersArgsOUT;
			if (o == null) {
				MMCException.Throw(hndl, "ReadGroupParameters", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "ReadGroupParameters", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			// The output array is replaced, not filled; problematicEntry comes from the reply and
			// is only set on success.
			values = o.DoubleValue;
			problematicEntry = o.ProblematicEntry;
		}

		///<summary>This function returns all parameters to their default values.</summary>
		///<param name="hndl">MMC connection handle. </param>
		public static void SetDefaultParametersGlobal(Int32 hndl)
		{
			var inParam = new SetDefaultParamGlobalArgsIN();

			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "SetDefaultParametersGlobal Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "SetDefaultParametersGlobal Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		/// <summary>
		/// This function converts strings to byte-arrays
		/// </summary>
		/// <param name="str">the string</param>
		/// <returns>the byte array</returns>
		public static Byte[] ConvertStringToByteArray(String str)
		{
			// Null or empty input gives null, not an empty array; callers treat null as an invalid
			// name.
			if (String.IsNullOrEmpty(str)) {
				return null;
			}

			// One byte per character, keeping only the low 8 bits of each UTF-16 code unit;
			// characters above 0xFF are truncated.
			Byte[] ret = new Byte[str.Length];
			for (int i = 0; i < ret.Length; i++) {
				ret[i] = (Byte)str[i];
			}

			return ret;
		}

		///<summary>This command returns the Reference number (handle) of the axis oe group by its name. </summary>
		///<param name="hndl">MMC connection handle.</param> 
		///<param name="axisName">Axis name.</param>
		///<returns>If succeeded returns the reference number (handle), else return 0xffff - invalid handle.</returns>
		public static UInt16 GetAxisRefByName(Int32 hndl, String axisName)
		{
			var tmp = ConvertStringToByteArray(axisName);
			if (tmp == null) {
				MMCDebugLogger.Debug("Invalid Axis Name");
				// 0xFFFF is the invalid axis reference, returned instead of throwing for a bad
				// name, a send failure or an error reply.
				return 0xFFFF; //void ref
			}

			var inParam = new GetAxisByNameIN();

			inParam.Init(tmp);

			IOutParam outParam = new GetAxisByNameOUT();
			// Only MMCException is caught here; other exceptions from the send still reach the
			// caller.
			try {
				SendMessage(hndl, inParam, ref outParam);
			}
			catch (MMCException ex) {
				MMCDebugLogger.Debug(ex.ToString());
				return 0xFFFF; //void ref
			}
			var o = outParam as GetAxisByNameOUT;
			if (o == null) {
				MMCDebugLogger.Debug("Axis Name cannot be retrieved: Invalid Data");
				return 0xFFFF; //void ref
			}
			if (o.ErrorID != 0) {
				MMCDebugLogger.Debug($"Axis Name cannot be retrieved: Error {o.ErrorID}");
				return 0xFFFF; //void ref
			}
			return o.AxisIdx;
		}

		///<summary>This command returns the Reference number (handle) of the axis oe group by its name</summary>
		///<param name="hndl">MMC connection handle. </param>
		///<param name="groupName">Axis name.</param> 
		///<returns>If succeeded returns the reference number (handle), else return 0xffff - invalid handle.</returns>
		public static UInt16 GetGroupRefByName(Int32 hndl, String groupName)
		{
			UInt16 axisRef = 0;
			var tmp = ConvertStringToByteArray(groupName);
			if (tmp == null) {
				MMCDebugLogger.Debug("Invalid Group Name");
				return 0xFFFF; //void ref
			}
			var inParam = new GetGroupByNameIN();

			inParam.Init(tmp);

			IOutParam outParam = new GetAxisByNameOUT();

			try {
				// Send failures are turned into the invalid reference 0xFFFF instead of being
				// rethrown.
				SendMessage(hndl, inParam, ref outParam);
			}
			catch (MMCException ex) {
				MMCDebugLogger.Debug(ex.ToString());
				return 0xFFFF; //void ref
			}
			var o = outParam as GetAxisByNameOUT;
			if (o == null) {
				MMCDebugLogger.Debug("Group Name cannot be retrieved: Invalid Data");
				return 0xFFFF; //void ref
			}
			if (o.ErrorID != 0) {
				MMCDebugLogger.Debug($"Group Name cannot be retrieved: Error {o.ErrorID}");
				return 0xFFFF; //void ref
			}
			axisRef = o.AxisIdx;
			return axisRef;
		}

		#region MMCConnection Errors

		/// <summary>
		/// Get - which commands has produced the last MMC library or MMC function error on the specified handle -
		/// </summary>
		/// <returns>The last error command.</returns>
		/// <param name="hndl">Hndl.</param>
		public static IDCommands GetLastErrorCommand(Int32 hndl)
		{
			// An unknown handle gives MC_EXIT_ID as a placeholder.
			return GetConnection(hndl)?.LastErrorCommand ?? IDCommands.MC_EXIT_ID;
		}

		/// <summary>
		/// Set - which commands has produced the last MMC library or MMC function error on the specified handle -
		/// </summary>
		/// <param name="hndl">Hndl.</param>
		/// <param name="command">Command.</param>
		public static void SetLastErrorCommand(Int32 hndl, IDCommands command)
		{
			MMCConnectionObject mmcCon = GetConnection(hndl);
			if (mmcCon != null)
				if (mmcCon.LastErrorCommand != command) {
					mmcCon.LastErrorCommand = command;
				}
		}

		/// <summary>
		/// Get - which commands has produced the last MMC library or MMC function error on the specified handle -
		/// </summary>
		/// <returns>The last MMC error.</returns>
		/// <param name="hndl">Hndl.</param>
		public static MMCErrors GetLastMMCError(Int32 hndl)
		{
			// An unknown handle reports NC_OPEN_COMM_FAIL, so callers see a communication failure.
			return GetConnection(hndl)?.LastError ?? MMCErrors.NC_OPEN_COMM_FAIL;
		}

		/// <summary>
		/// Set - which commands has produced the last MMC library or MMC function error on the specified handle -
		/// </summary>
		/// <param name="hndl">Hndl.</param>
		/// <param name="error">Error.</param>
		public static void SetLastMMCError(Int32 hndl, MMCErrors error)
		{
			MMCConnectionObject mmcCon = GetConnection(hndl);
			if (mmcCon != null)
				if (mmcCon.LastError != error) {
					mmcCon.LastError = error;
					// Only a change to a non-OK value is logged; setting the same value twice does
					// not log twice.
					if (error != MMCErrors.NC_OK)
						MMCDebugLogger.Debug(String.Format("Last MMC Error {0}", error));
				}
		}

		/// <summary>
		/// Get - which commands has produced the last MMC library or MMC function error on the specified handle -
		/// </summary>
		/// <returns>The last library error.</returns>
		/// <param name="hndl">Hndl.</param>
		public static LibraryErrors GetLastLibraryError(Int32 hndl)
		{
			// An unknown handle reports a library connection error.
			return GetConnection(hndl)?.LastLibraryError ?? LibraryErrors.MMC_LIB_CONNECTION_ERR;
		}

		/// <summary>
		/// Set - which commands has produced the last MMC library or MMC function error on the specified handle -
		/// </summary>
		/// <param name="hndl">Hndl.</param>
		/// <param name="error">Error.</param>
		public static void SetLastLibraryError(Int32 hndl, LibraryErrors error)
		{
			MMCConnectionObject mmcCon = GetConnection(hndl);
			if (mmcCon != null)
				if (mmcCon.LastLibraryError != error) {
					mmcCon.LastLibraryError = error;
					if (error != LibraryErrors.NoError)
						MMCDebugLogger.Debug(String.Format("Last LIB Error {0}", error));
				}
		}

       

		/// <summary>
		/// Get the last GMAS status sent when receiving an ACK or NACK from GMASLib.
		/// </summary>
		/// <param name="hndl">hndl - communication handle.</param>
		/// <returns>Variable from type UInt16.</returns>
		public static UInt16 GetLastStatus(Int32 hndl)
		{
			MMCConnectionObject mmcCon = GetConnection(hndl);
			return mmcCon?.LastStatus ?? 0;
		}

		/// <summary>
		/// Change the last GMAS status that was sent when receiving an ACK or NACK from GMASLib.
		/// </summary>
		/// <example> This sample shows how to call the <see cref="SetLastStatus"/> method.
		/// <code>
		/// SetLastStatus(hndl, error);
		/// </code> 
		/// </example>
		/// <param name="hndl">hndl - communication handle.</param>
		/// <param name="status">Variable from type UInt16.</param>
		public static void SetLastStatus(Int32 hndl, UInt16 status)
		{
			MMCConnectionObject mmcCon = GetConnection(hndl);
			if (mmcCon != null)
				mmcCon.LastStatus = status;
		}

		/// <summary>
		/// This command returns string of all data sent (read)  by the last command sent.
		/// </summary>
		///<param name="hndl">MMC connection handle.</param>
		///<param name="reset">Variable from type bool.</param>		/// <returns>Text data</returns>
		public static String GetLastCommandLog(Int32 hndl, bool reset)
		{
			return GetConnection(hndl)?.GetLastCommandLog(reset) ?? string.Empty;
		}

		/// <summary>
		/// This command returns string of all data sent (read)  by the last command sent.
		/// </summary>
		///<param name="hndl">MMC connection handle.</param>
		/// <returns>Text data</returns>
		public static String GetLastCommandLog(Int32 hndl)
		{
			return GetLastCommandLog(hndl, true);
		}

		/// <summary> 
		/// Stores the last TFTP error of the connection and logs it.
		/// </summary>  
		/// <param name="hndl"> </param>  
		/// <param name="value"> </param>
		public static void SetLastTftpError(Int32 hndl, String value)
		{
			var mmcCon = GetConnection(hndl);
			if (mmcCon != null) {
				mmcCon.LastTftpError = value;
				MMCDebugLogger.Debug("Last TFTP Error " + value);
			}
		}

		/// <summary> 
		/// Returns the last TFTP error of the connection, optionally clearing it.
		/// </summary>  
		/// <param name="hndl"> </param>  
		/// <param name="reset"> </param>
		public static String GetLastTftpError(Int32 hndl, bool reset)
		{
			MMCConnectionObject mmcCon = GetConnection(hndl);
			if (mmcCon == null) {
				return string.Empty;
			}

			var lastTftpError = mmcCon.LastTftpError;
			if (reset) {
				// Reading with reset clears the stored error, so the next read gives an empty
				// string until a new error is stored.
				mmcCon.LastTftpError = string.Empty;
			}
			return lastTftpError;
		}

		/// <summary> 
		/// Returns the last TFTP error of the connection and clears it.
		/// </summary>  
		/// <param name="hndl"> </param>
		public static String GetLastTftpError(Int32 hndl)
		{
			return GetLastTftpError(hndl, true);
		}

		/// <summary>
		/// Determine whether warnings are enabled for this connection.
		/// </summary>
		///<param name="hndl">MMC connection handle.</param>
		///<param name="isEnable">Variable from type bool.</param>/// <returns>True if succeeded.</returns>
		public static Boolean IsWarningsEnabled(Int32 hndl, out bool isEnable)
		{
			MMCConnectionObject mmcCon;
			// The first return value says whether the handle exists; isEnable holds the setting
			// itself.
			if ((mmcCon = GetConnection(hndl)) == null) {
				isEnable = false;
				return false;
			}

			isEnable = mmcCon.WarningsOn;
			return true;
		}

		/// <summary>
		/// Set to enable or disable warnings for this connection.
		/// </summary>
		///<param name="hndl">MMC connection handle.</param>
		/// <param name="enable">Variable from type bool.</param>
		public static Boolean EnableWarning(Int32 hndl, bool enable)
		{
			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) == null) {
				return false;
			}

			mmcCon.WarningsOn = enable;
			return true;
		}

		/// <summary>
		/// Set to enable or disable warnings for this connection.
		/// </summary>
		///<param name="handle">MMC connection handle.</param>
		///<returns>Variable from type bool.</returns>
		public static Boolean GetWarningsState(Int32 handle)
		{
			bool state;
			// An unknown handle counts as warnings on, so warnings throw rather than being dropped
			// silently.
			return !IsWarningsEnabled(handle, out state) || state;
		}

		#endregion

		#region Error strings

		private static Dictionary<int, string > PersonalityErrors(String path)
		{
			// A missing file gives null instead of throwing.
			if (!File.Exists(path)) return null;
			try
			{
				int i = 0;
				var result = new Dictionary<int, string>();
				var textReader = new XmlTextReader(path); //Parse the xml via a stream 
				// A null resolver stops the reader from fetching external entities or DTDs while
				// the file is parsed.
				textReader.XmlResolver = null;
				var doc = new XmlDocument();
				//Load the stream into the document crawler 
				doc.Load(textReader);
				textReader.Close();

				XmlNode nodeNamesList = doc.SelectSingleNode("ROOT/Text_10");
				if (nodeNamesList == null)
					return null;
				String strErrorTable = nodeNamesList.InnerText;
				if (String.IsNullOrEmpty(strErrorTable))
					return null;

				String[] lines = strErrorTable.Split(new char[] { '\n' });

				// Key 0 is set to "Unknown", and each line of the table gets the next number from
				// 1 in order, so line n maps to error code n.
				result.Add(0, "Unknown");
				foreach (var line in lines) {
					// Only the text after the first comma is kept; a line with no comma is kept
					// whole, because IndexOf returns -1 and Substring starts at 0.
					String tmpStr = line.Substring(line.IndexOf(',') + 1);
					tmpStr = tmpStr.Trim();
					i++;
					result.Add(i, tmpStr);
				}
				return result;
			}
			catch
			{
				return null;
			}
		}

		private static Dictionary<int, string> LoadGmasErorList(String path)
		{
			// A missing file gives null; parse errors after this point still throw to the caller.
			if (!File.Exists(path)) return null;

			var textReader = new XmlTextReader(path); //Parse the xml via a stream 
			// A null resolver stops the reader from fetching external entities while the file is
			// parsed.
			textReader.XmlResolver = null;
			var doc = new XmlDocument();
			//Load the stream into the document crawler 
			doc.Load(textReader);
			textReader.Close();

			var print = new Dictionary<int, string>();
			XmlNode errorsNode = doc.SelectSingleNode("Root/Errors");
			if (errorsNode == null)
				return null;
			
			// Entries without ID or Text, or whose ID is not an integer, are skipped.
			foreach (XmlNode node in errorsNode.ChildNodes) {
				XmlNode idNode = node.SelectSingleNode("ID");
				if (idNode == null) {
					continue;
				}
				XmlNode textNode = node.SelectSingleNode("Text");
				if (textNode == null) continue;
				String idString = idNode.InnerText;

				if (String.IsNullOrEmpty(idString))
					continue;
				int val;
				if (Int32.TryParse(idString, out val)) {
					String tmp = textNode.InnerText;
					XmlNode resolutionNode = node.SelectSingleNode("Resolution");
					if (resolutionNode != null)
						tmp = tmp + "<Resolution>" + resolutionNode.InnerText;
					// The first entry for a duplicate ID wins; later ones are ignored.
					if (print.ContainsKey(val) == false)
						print.Add(val, tmp);
				}
			}
			return print;
		}
		/// <summary>
		/// This function returns an error code string.
		/// </summary>       
		public static void GetErrorCodeDescriptionByID(int hndl, int errCode, byte errType, out byte[] resolution, out byte[] description)
		{
			var inParam = new GetErrorCodeDescriptionByIDArgsIN();

			inParam.SCode = errCode;
			inParam.CType = errType;

			IOutParam outParam = new GetErrorCodeDescriptionByIDArgsOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as GetErrorCodeDescriptionByIDArgsOUT;
			if (o == null) {
				MMCException.Throw(hndl, "GetErrorCodeDescriptionByID Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "GetErrorCodeDescriptionByID Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			// The arrays are copied so the caller owns buffers that are independent of the reply
			// object.
			resolution = (byte[])o.Resolution.Clone();
			description = (byte[])o.Description.Clone();
		}
		/// <summary>
		/// This function returns an error code string.
		/// </summary>       
		public static void GetErrorCodeDescriptionByID(int hndl, int errCode, byte errType, out String resolution, out String description)
		{
			var inParam = new GetErrorCodeDescriptionByIDArgsIN();
			inParam.SCode = errCode;
			inParam.CType = errType;

			IOutParam outParam = new GetErrorCodeDescriptionByIDArgsOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as GetErrorCodeDescriptionByIDArgsOUT;
			if (o == null) {
				MMCException.Throw(hndl, "GetErrorCodeDescriptionByID Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "GetErrorCodeDescriptionByID Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			var resolutionByre = (byte[])o.Resolution.Clone();
			var descriptionByte = (byte[])o.Description.Clone();

			var resolutionChar = new char[resolutionByre.Length];
			for (int i = 0; i < resolutionByre.Length; i++) {
				// Each byte maps to the char with the same code (0 to 255); trailing zero bytes
				// stay in the string.
				resolutionChar[i] = Convert.ToChar(resolutionByre[i]);
			}
			resolution = new string(resolutionChar);
			var descriptionChar = new char[descriptionByte.Length];
			for (int i = 0; i < descriptionByte.Length; i++) {
				descriptionChar[i] = Convert.ToChar(descriptionByte[i]);
			}
			description = new string(descriptionChar);
		}
		/// <summary>
		/// This function returns a description of the error. 
		/// </summary>
		/// <param name="errCode">Error code</param>
		/// <param name="path"></param>
		/// <returns></returns>
		public static string GetErrStringFromPersonalityFileDrive(int errCode, string path)
		{
			String res = string.Empty;
			var errors = PersonalityErrors(path);
			if (errors == null)
			{
				return res;
			}
			// An unknown code leaves res null, since TryGetValue sets the out value to default on
			// a miss.
			errors.TryGetValue(errCode, out res);
			return res;
		}
		/// <summary>
		/// This function returns a description of the error. 
		/// </summary>
		/// <param name="errCode">Error code</param>
		/// <param name="path"></param>
		/// <returns></returns>
		public static string GetErrStringFromPersonalityFileGMAS(int errCode,string path)
		{
			String res= string.Empty;
			var errors = LoadGmasErorList(path);
			if (errors==null)
				return res;
			// An unknown code returns null, because TryGetValue overwrites res with default.
			errors.TryGetValue(errCode, out res);
			return res;
		}

		/// <summary>
		/// This function resets all axes on the bus  and their errors 
		/// </summary>
		public static void ResetSystemErrors(int hndl)
		{
			var inParam = new ResetSystemErrorsArgsIn();

			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "ResetSystemErrors Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "ResetSystemErrors Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		/// <summary>
		/// This function sets for an error types their behavioring policy.
		/// </summary>

		public static void RegisterErrorPolicy(int hndl, NcPolicyEntry[] policies, byte number, UInt16 axisRef)
		{
			var inParam = new RegisterErrorPolicyArgsIn(policies, number, axisRef);

			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "RegisterErrorPolicy Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "RegisterErrorPolicy Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		/// <summary>
		/// This command returns the current policy implemented for any known error type. 
		/// </summary>

		public static void GetErrorPolicy(int hndl, MC_ERROR_TYPE[] errorTypes, byte number, UInt16 axisRef, out NcGetPolicyEntry[] policies)
		{
			var inParam = new GetErrorPolicyArgsIn(errorTypes, number, axisRef);

			IOutParam outParam = new GetErrorPolicyArgsOut();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as GetErrorPolicyArgsOut;
			if (o == null) {
				MMCException.Throw(hndl, "GetErrorPolicy Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "GetErrorPolicy Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			policies = o.Policies;
		}

		#endregion

		#region Events, Mask- Callback, HBeat , Centrals etc

		public static Boolean SetEventMask(Int32 hndl, eEVENT_MASK eventMask)
		{
			return SetEventMask(hndl, (UInt32)eventMask);
		}

		/// <summary>
		/// <para>This command allows the host to receive all/some the emergency, digital inputs value, usr prog error and controller error.</para>
		/// <para>The Host will be able to receive this message from each drive in the network configured with SetEventMask that includes the relevant bit set in the mask.</para>
		/// </summary>
		///<param name="hndl">MMC connection handle.</param>
		/// <param name="eventMask">Event Mask int value. Describes which data needs to be re-broadcast to the host.</param>
		/// <returns>Returns true if the command succeeded.</returns>
		public static Boolean SetEventMask(Int32 hndl, UInt32 eventMask)
		{
			var inParam = new SetEventMaskArgsIn((int)eventMask);

			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "SetEventMask Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "SetEventMask Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			MMCConnectionObject mmcCon;
			// The local copy of the mask is updated only after the controller accepted it, so a
			// failed call leaves it unchanged.
			if ((mmcCon = GetConnection(hndl)) != null) {
				mmcCon.EventMask = eventMask;
			}

			return true;
		}

    public static Boolean ClearEventMask(Int32 hndl, eEVENT_MASK eventMask)
    {
      return ClearEventMask(hndl, (uint)eventMask);
    }

    public static Boolean ClearEventMask(Int32 hndl, UInt32 eventMask)
    {
      var inParam = new ClearEventMaskArgsIn((int)eventMask);

      IOutParam outParam = new DefaultOutputArgs();

      SendMessage(hndl, inParam, ref outParam);
      var o = outParam as DefaultOutputArgs;
      if (o == null)
      {
        MMCException.Throw(hndl, "ClearEventMask Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
        return false;
      }
      if (o.ErrorID != 0)
      {
        MMCException.Throw(hndl, "ClearEventMask Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
        return false;
      }
      MMCConnectionObject mmcCon;
      if ((mmcCon = GetConnection(hndl)) != null)
      {
        // Only the cleared bits are removed from the cached mask; other bits stay as they were.
        mmcCon.EventMask &= ~eventMask;
      }
      return true;
    }

		/// <summary>
		/// <para>This command returns which information is to be re-broadcast to the host.</para>
		/// <para>	The host is able to receive emergency,digital inputs value, usr prog error and controller error  from each drive in the network configured with eventMask that includes the relevant bit set in the mask. </para>
		/// </summary>
		///<param name="hndl">MMC connection handle.</param>
		/// <returns>Describes which events need to be re-broadcast to the host.</returns>
		public static UInt32 GetEventMask(Int32 hndl)
		{
			var inParam = new GetEventMaskArgsIn();

			IOutParam outParam = new GetEventMaskArgsOut();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as GetEventMaskArgsOut;
			if (o == null) {
				MMCException.Throw(hndl, "GetEventMask Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "GetEventMask Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) != null) {
				// The reply refreshes the cached mask so it matches what the controller really
				// holds.
				mmcCon.EventMask = (UInt32)o.EventMask;
			}

			return (UInt32)o.EventMask;
		}

		/// <summary>
		/// <copydoc cref="GetEventMask"/>
		/// </summary>
		public static eEVENT_MASK GetEventMaskEnum(Int32 hndl)
		{
			return (eEVENT_MASK)GetEventMask(hndl);
		}


		/// <summary>
		/// Registers the delegate for the event handler
		///	These Events are issues for the invocation of special methods that log these events.
		///	They tell you which message receieved you from the Busbox.
		///	Use of these Eheck Macros or use Preprocessor directive in order to 
		///	Probe the event generating and based on that send the important messages.
		///</summary>
    ///<param name="hndl">MMC connection handle.</param>
		///<param name="cb">callback delegate</param>
		public static Boolean RegisterAsyncReplyEventCallback(Int32 hndl, cbFunc cb)
		{
			// A null delegate is refused instead of being registered.
			if (cb == null) {
				return false;
			}

			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) == null) {
				return false;
			}

			mmcCon.RegisterAsyncReplyEvent(cb);
			return true;
		}

    ///<summary>
    /// Unregisters the delegate for the event handler
    ///</summary>
    ///<param name="hndl">MMC connection handle.</param>
    ///<param name="cb">callback delegate</param>
	  public static Boolean UnregisterAsyncReplyEventCallback(Int32 hndl, cbFunc cb)
	  {
	    if (cb == null)
		  {
		    return false;
		  }

		  MMCConnectionObject mmcCon;
		  if ((mmcCon = GetConnection(hndl)) == null) {
		    return false;
		  }

		  mmcCon.UnregisterAsyncReplyEvent(cb);
		  return true;
	  }

    ///<summary>
    ///  Registration of delegate for the event handler - Event Messages 
    ///</summary>
    ///<param name="hndl">MMC connection handle.</param>
    ///<param name="cb">callback delegate</param>
    public static Boolean RegisterEndMotionEventCallback(Int32 hndl, MotionEndEvent cb)
		{
			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) == null) {
				return false;
			}

			mmcCon.RegisterEndMotionEvent(cb);
			return true;
		}

    /// <summary>
    /// <para> This function registers a callback to a pre-defined/user design async message. </para>
    /// <para>  Register with the command each user's function that should handle a certain async message </para>
    /// </summary>
    ///<param name="hndl">MMC connection handle.</param>
    ///<param name="cb">callback delegate</param>
    public static Boolean RegisterGlobalAsyncReplayCallback(Int32 hndl, GlobalAsyncReplayCallback cb)
    {
      MMCConnectionObject mmcCon;
      if ((mmcCon = GetConnection(hndl)) == null)
      {
        return false;
      }

      mmcCon.RegisterGlobalAsyncReplay(cb);
      return true;
    }

    ///<summary>
    ///  Registration of delegate for the event handler - End Homing Messages 
    ///</summary>
    ///<param name="hndl">MMC connection handle.</param>
    ///<param name="cb">callback delegate</param>
	  public static Boolean RegisterEndHomingEventCallback(Int32 hndl, HomingEndEvent cb)
		{
			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) == null)
			{
				return false;
			}

			mmcCon.RegisterEndHomingEvent(cb);
			return true;
		}
 

    ///<summary>
    /// Register for callbackfunction - Internal UDP "alive" signal from every GMAS device in NC
    ///</summary>
    ///<param name="hndl">MMC connection handle.</param>
    ///<param name="cb">callback delegate</param>
    public static Boolean RegisterHBeatEventCallback(Int32 hndl, HBeatEventCallback cb)
		{
			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) == null) {
				return false;
			}

			mmcCon.RegisterHBeatEvent(cb);
			return true;
		}

    ///<summary>
    ///  A functionthat that registers the behavior taken whenever event messages are received from a drive in the Bus.
    ///</summary>
    ///<param name="hndl">MMC connection handle.</param>
    ///<param name="cb">callback delegate</param>
    public static Boolean RegisterPdoRcvEventCallback(Int32 hndl, PdoRcvEventCallback cb)
    {
      MMCConnectionObject mmcCon;
      if ((mmcCon = GetConnection(hndl)) == null)
      {
        return false;
      }

      mmcCon.RegisterPdoRcvEvent(cb);
      return true;
    }

    ///<summary>
    /// registering the callback for controller error messages
    ///</summary>
    ///<param name="hndl">MMC connection handle.</param>
    ///<param name="cb">callback delegate</param>
    public static Boolean RegisterErrorStateCallback(Int32 hndl, ErrorStateEventCallback cb)
		{
			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) == null) {
				return false;
			}

			mmcCon.RegisterErrorState(cb);
			return true;
		}

    ///<summary>
    /// Communication failed callback - event for Communication Failed
    ///</summary>
    ///<param name="hndl">MMC connection handle.</param>
    ///<param name="cb">callback delegate</param>
    public static Boolean RegisterCommunicationFailCallback(Int32 hndl, CommunicationFailEvent cb)
		{
			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) == null) {
				return false;
			}

			mmcCon.RegisterCommunicationFail(cb);
			return true;
		}

    ///<summary>
    ///	callback functions for emergency and error events.
    ///</summary>
    ///<param name="hndl">MMC connection handle.</param>
    ///<param name="cb">callback delegate</param>
    public static Boolean RegisterEmergencyEventCallback(Int32 hndl, EmergencyEventCallback cb)
		{
			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) == null) {
				return false;
			}

			mmcCon.RegisterEmergencyEvent(cb);
			return true;
		}

    /// <summary>
    /// Callback  That Hold Target info of After Fixed Interval, Hlt status after decreasing interval and located  bits
    /// </summary>
    ///<param name="hndl">MMC connection handle.</param>
    ///<param name="cb">callback delegate</param>
    public static Boolean RegisterTouchProbeEndCallback(Int32 hndl, TouchProbeEndCallback cb)
		{
			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) == null) {
				return false;
			}

			mmcCon.RegisterTouchProbeEnd(cb);
			return true;
		}

    ///<summary> 
    ///	callback functions for modbus Write.
    ///</summary>
    ///<param name="hndl">MMC connection handle.</param>
    ///<param name="cb">callback delegate</param>
    public static Boolean RegisterModbusWriteCallback(Int32 hndl, ModbusWriteCallback cb)
    {
      MMCConnectionObject mmcCon;
      if ((mmcCon = GetConnection(hndl)) == null)
      {
        return false;
      }

      mmcCon.RegisterModbusWrite(cb);
      return true;
    }

    ///<summary> 
    ///	callback functions for user program function call.
    ///</summary>
    ///<param name="hndl">MMC connection handle.</param>
    ///<param name="cb">callback delegate</param>
    public static Boolean RegisterUserProgramCallback(Int32 hndl, UserProgramEventCallback cb)
    {
      MMCConnectionObject mmcCon;
      if ((mmcCon = GetConnection(hndl)) == null)
      {
        return false;
      }

      mmcCon.RegisterUserProgram(cb);
      return true;
    }

    ///<summary>
    /// This function registers a delegate for a callback event
    ///</summary>
    ///<param name="hndl">MMC connection handle.</param>
    ///<param name="cb">callback delegate</param>
    public static Boolean RegisterTableUnderflowCallback(Int32 hndl, TableUnderflowEventCallback cb)
    {
      MMCConnectionObject mmcCon;
      if ((mmcCon = GetConnection(hndl)) == null)
      {
        return false;
      }

      mmcCon.RegisterTableUnderflow(cb);
      return true;
    }

    /// <summary>
    /// A Callback That monitors Error that occured while transfering UDP Packets
    /// </summary>
    ///<param name="hndl">MMC connection handle.</param>
    ///<param name="cb">callback delegate</param>
    public static Boolean RegisterUDPDataErrorCallback(Int32 hndl, UDPCallbackDataError cb)
    {
      MMCConnectionObject mmcCon;
      if ((mmcCon = GetConnection(hndl)) == null)
      {
        return false;
      }

      mmcCon.RegisterUDPDataError(cb);
      return true;
    }

    /// <summary>
    ///	This function  is called when receiving an EVENT message that highlights one (or more) of the system policies has ended a system policy.
    /// </summary>
    ///<param name="hndl">MMC connection handle.</param>
    ///<param name="cb">callback delegate</param>
    public static Boolean RegisterPolicyEndedCallback(Int32 hndl, PolicyEndedCallback cb)
		{
			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) == null) {
				return false;
			}

			mmcCon.RegisterPolicyEnded(cb);
			return true;
		}

    ///<summary>  
    /// Callback function for received message that deliver a designed by a user notification functions
    ///</summary>
    ///<param name="hndl">MMC connection handle.</param>
    ///<param name="cb">callback delegate</param>
    public static Boolean RegisterFBNotificationCallback(Int32 hndl, FBNotificationEventCallback cb)
		{
			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) == null) {
				return false;
			}

			mmcCon.RegisterFBNotification(cb);
			return true;
		}

    ///<summary> called when users axis stop on limit  </summary>
    ///<copydetails cref="DraleLix.GMAS.MMCLibDotNET.StopOnLimitEventCallback" />>
    ///<param name="hndl">MMC connection handle.</param>
    ///<param name="cb">callback delegate</param>
    public static Boolean RegisterStopOnLimitCallback(Int32 hndl, StopOnLimitEventCallback cb)
		{
			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) == null) {
				return false;
			}

			mmcCon.RegisterStopOnLimit(cb);
			return true;
		}

		///<summary>
		///  Node Connected callback - System Event / Message
		///</summary>
		public static Boolean RegisterNodeConnectedCallback(Int32 hndl, NodeConnectedEventCallback cb)
		{
			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) == null) {
				return false;
			}

			mmcCon.RegisterNodeConnected(cb);
			return true;
		}

		///<summary>
		///  Node Init Finished callback - System Event / Message
		///</summary>
		public static Boolean RegisterNodeInitFinishedCallback(Int32 hndl, NodeInitFinishedEventCallback cb)
		{
			MMCConnectionObject mmcCon;
			if ((mmcCon = GetConnection(hndl)) == null) {
				return false;
			}

			mmcCon.RegisterNodeInitFinished(cb);
			return true;
		}
		#endregion

		#region Centrals


		///<summary>
		///<para> Set the controlled device's HB Factor Times the Master HeartBeat Time. and apply from now on i.e. when enter pre op state </para>
		///<para> This command is relevant in case the drive is defined by GSV file as ECAT slave with Heartbeat mechanism. Hence the drive will become The master once entering Pre op state</para>
		///</summary>
		///<param name="hndl">MMC connection handle.</param>
		///<param name="uiHeartbeatTimeFactor">uiHeartbeatTimeFactor.</param>
		public static void SetHeartBeatConsumerEx(Int32 hndl, UInt32 uiHeartbeatTimeFactor)
		{
			var inParam = new SetHeartBitConsumerArgsIN();

			inParam.HeartbeatTimeFactor = uiHeartbeatTimeFactor;

			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "SetHeartBeatConsumerEx Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				// Warnings with warnings off are ignored, as in ReadGlobalParameter.
				if (o.ErrorID > 0 && (GetWarningsState(hndl) == false))
					return;
				MMCException.Throw(hndl, "ReadGlobalBoolParameter Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)(o.ErrorID), o.Status, inParam.DataOut());
			}
		}

		#endregion

		#region Drive Information

		/// <summary>
		/// Returns true if the connected drive is Big Endian based
		/// </summary>
		public static Boolean IsBigEndianConnetion(Int32 hndl)
		{
			MMCConnectionObject mmcCon = GetConnection(hndl);
			return mmcCon?.IsBigEndian ?? false;
		}

		/// <summary>
		/// Returns true if the connected drive is Little Endian based
		/// </summary>
		public static Boolean IsLittleEndianConnetion(Int32 hndl)
		{
			MMCConnectionObject mmcCon = GetConnection(hndl);
			return mmcCon?.IsLittleEndian ?? false;
		}

		/// <summary>
		/// This function returns the endianness of the target processor in GMAS.
		/// Big Endian is returned when the information cannot be obtained.
		/// </summary>
		public static Endianness GetGMASEndianness(Int32 hndl)
		{
			var inParam = new GetGMASInfoArgsIn();
			{
				IOutParam outParam = new GetGMASInfoArgsOut();
				try {
					SendMessage(hndl, inParam, ref outParam);
					var o = outParam as GetGMASInfoArgsOut;
					if (o == null)
					{
						return Endianness.BigEndian;
					}
					// An error reply with a nonzero endianness falls back to big endian; an error
					// reply that reports zero returns that zero value.
					if (o.ErrorID != 0 && o.TargetEndianness != 0)
					{
						return Endianness.BigEndian;
					}
					return o.TargetEndianness;
				}
				catch
                {
					return Endianness.BigEndian;
				}			
			}
		}

		#endregion

		#region Files Transfer

		/// <summary>
		/// This command checks if an upload or download operation has been started.
		/// </summary>
		public static Boolean IsDownloadOrUploadStarted()
		{
			// True while either shared transfer object reports it has started.
			return IsUploadStarted() || IsDownloadStarted();
		}

		/// <summary>
		/// This command checks if an upload or download operation has been started.
		/// </summary>
		/// <returns>True if an upload operation has been started.</returns>
		public static Boolean IsUploadStarted()
		{
		    // No uploader yet counts as not started.
		    return Uploader?.IsStarted() ?? false;
		}

		/// <summary>
		/// This command checks if an upload or download operation has been started.
		/// </summary>
		/// <returns>True if a download operation has been started.</returns>
		public static Boolean IsDownloadStarted()
		{
		    return Downloader?.IsStarted() ?? false;
		}

		public static string GetParsedVersion(Int32 hndl)
		{
			String version;
			if (!GetVersionInternal(hndl, out version))
			{
				return String.Empty;
			}
			
			if ((new Version(version)).CompareTo(new Version(1, 1, 1, 6 )) < 0)
			{
				return version;
			}
			String versionEx;
			if (!GetVersionExInternal(hndl, out versionEx)) {
				return version;
			}
			// The extended string must start with "version:" followed by four digits, then hold a
			// creation date and time; otherwise the plain version is returned.
			var regext = new Regex(@"^version:\s+(?<ver>\d{4})(?<verEx>.*)\s*,\s*creation date:\s*(?<date>\w+\s*\w+\s*\w+)\s*,*\s*creation time:\s(?<time>\d{1,2}:\d{1,2}:\d{1,2}).+");
			if (!regext.IsMatch(versionEx)) {
				return version;
			}
       
			var formatedVer = regext.Match(versionEx).Result("${ver}");
			if (formatedVer.Length >= 4 ) {
		    formatedVer = string.Format("{0}.{1}.{2}.{3}", formatedVer[0], formatedVer[1], formatedVer[2], formatedVer[3]);
			}
			var verExStr = regext.Match(versionEx).Result("${verEx}").Trim();
			var dateStr = regext.Match(versionEx).Result("${date}");
			// Slashes in the date become dots, for example "12/Mar/2020" turns into "12.Mar.2020".
			return string.Format("{0} {1} {2}", formatedVer, verExStr, ((dateStr.Replace("/", "."))));
		}

	    static private bool GetVersionInternal(int hndl, out String version)
        { 
            version = string.Empty;
			try {
				uint val;
				GetVersion(hndl, out val, out version);
			}
			catch (MMCException) { return false; }
			return true;
        }

		static private bool GetVersionExInternal(int hndl, out String version)
        {
		    version = string.Empty;
			try {
			    GetVersionEx(hndl, out version);
			}
			catch (MMCException) { return false; }
			return true;
        }

		public static void GetVersion(Int32 hndl, out UInt32 bootVersion, out String version)
		{
			var inParam = new GetVersionIN();

			IOutParam outParam = new GetVersionOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as GetVersionOUT;
			if (o == null) {
				MMCException.Throw(hndl, "Get Version Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "Get Version Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			bootVersion = o.UbootVer;
			// The four fields are joined with invariant culture so the string reads the same on
			// every locale.
			version = o.First.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." + o.Second.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
											o.Third.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." + o.Fourth.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		public static void GetVersionEx(Int32 hndl, out String version)
		{
			var inParam = new GetVersionExIN();

			IOutParam outParam = new GetVersionExOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as GetVersionExOUT;
			if (o == null) {
				MMCException.Throw(hndl, "Get VersionEx Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "Get Version Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			version = o.Version;
		}


		/// <summary>
		/// This command gets the status of controller's firmware
		/// </summary>
		public static void ReadDownloadVersionStatus(Int32 hndl, out UInt32 downloadVersionStatus)
		{
			var inParam = new ReadDownloadVersionStatusIN();

			IOutParam outParam = new ReadDownloadVersionStatusOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as ReadDownloadVersionStatusOUT;
			if (o == null) {
				MMCException.Throw(hndl, "ReadDownloadVersionStatus Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "ReadDownloadVersionStatus Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			downloadVersionStatus = o.DownloadStatus;
		}

		#region Files Main Methods

		/// <summary>
		/// This function imports a file from the host to GMAS through TFTP.
		///  This command is actually the core Import of GMAS that handle all Imports.
		/// </summary>
		/// <param name="hndl">MMC connection handle.</param>
		/// <param name="filename">Path and file name. If it contains a directory it must contain the full path.</param>
		/// <param name="loadType">Type od file to Import.</param>
    /// <param name="server"> the server handling the transfer</param>
		public static void CoreImport(Int32 hndl, String filename, Byte loadType, IGMASOperatable server)
		{
			var inParam = new ResImportFileArgsIN();
			inParam.FileName = filename; //if file contain directory it must contain the full path
			// The host address of this connection becomes the TFTP server address the controller
			// pulls from or pushes to.
			inParam.Server = GetHostAddress(hndl);
			inParam.LoadType = loadType; //see file info eLoadType

			IOutParam outParam = new DefaultOutputArgs();

			// Transfers use the longer system timeout and always poll before sending, since the
			// controller answers only after the TFTP transfer ends.
			SendMessageFileTransfer(hndl, inParam, ref outParam, server, GetSendReceiveSystemTimeout(hndl));

			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "CoreImport Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				// This error code with the Windows firewall on is reported as a library firewall
				// error without the command data, so the caller can tell a blocked transfer apart.
				if (o.ErrorID == -129 && FirewallHelper.IsFirewallEnabled()) {
					MMCException.Throw(hndl, "CoreImport Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_TFTP_BLOCKED_BY_FIREWALL, MMCErrors.NC_OK, 0, null);
				} else {
					MMCException.Throw(hndl, "CoreImport Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
				}
			}
		}

		/// <summary>
		/// This Command exports a file from GMAS to the host through TFTP.
		///  This command is actually the core Export of GMAS that handle all exports.
		/// </summary>
		/// <param name="hndl">MMC connection handle.</param>
		/// <param name="filename">Path and file name. If it contains a directory it must contain the full path.</param>
		/// <param name="loadType">Type od file to export.</param>
    /// <param name="server"> the server handling the transfer</param>
		public static void CoreExport(Int32 hndl, String filename, Byte loadType, IGMASOperatable server)
		{
			var inParam = new ResExportFileArgsIN();
			inParam.FileName = filename; //if file contain directory it must contain the full path
			inParam.Server = GetHostAddress(hndl);
			inParam.LoadType = loadType; //see file info eLoadType

			IOutParam outParam = new DefaultOutputArgs();

			SendMessageFileTransfer(hndl, inParam, ref outParam, server, GetSendReceiveSystemTimeout(hndl));

			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "CoreExport Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				// Exports check a different controller error code than imports before reporting a
				// firewall block.
				if (o.ErrorID == -256 && FirewallHelper.IsFirewallEnabled()) {
					MMCException.Throw(hndl, "CoreExport Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_TFTP_BLOCKED_BY_FIREWALL, MMCErrors.NC_OK, 0, null);
				} else {
					MMCException.Throw(hndl, "CoreExport Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
				}
			}
		}


		/// <summary>
		/// This function set TFTP Server IP so that the drive knows where to upload the file and report back OR download it's files from
		/// </summary>
		private static void SetServerIP(int hndl)
		{
			// The same system timeout covers both the preliminary config command and the server IP
			// command.
			int timeout = GetSendReceiveSystemTimeout(hndl);
			{
				var br = new ConfigArgsIN();
				IOutParam outParam = new DefaultOutputArgs();

				// The reply to this config command is not checked; only the server IP command
				// below can throw.
				SendMessage(hndl, br, ref outParam, timeout);
			}

			var inParam = new SetServerIPArgsIN();
			// The UDP listener port is 0 when the connection has none, and 0 is then what gets
			// sent.
			inParam.Port = GetUDPListenerPortNumber(hndl);
			inParam.IPAddress = GetHostAddress(hndl);

			IOutParam outParam1 = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam1, timeout);

			var o = outParam1 as DefaultOutputArgs;

			if (o == null) {
				MMCException.Throw(hndl, "SetServerIP Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName,
					inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "SetServerIP Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName,
					inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		/// <summary>
		/// Handle spaces on maestro's given file path case supply operation fails
		/// </summary>
		public static string PrepareFileName(string fileName)
		{
			// fileName must not be null; Trim throws on null.
			fileName = fileName.Trim();
			if (string.IsNullOrEmpty(fileName))
				return fileName;
			// Only names with a space are quoted; names already starting and ending with a quote
			// are left unchanged, so quoting is never doubled.
			if (fileName.IndexOf(' ') == -1)
				return fileName;
			//Wait if the fo is already concated
			if (fileName[0] == '"' && fileName[fileName.Length - 1] == '"')
				return fileName;
			fileName = '"' + fileName + '"';
			return fileName;
		}

		/// <summary>
		/// This function set file name for Version file so that the Drive knows which version to download.
		/// </summary>
		private static void SetVersionPath(Int32 hndl, String path)
		{
			var inParam = new SetVersionPathArgsIN();
			// The path sent here is only the file name, which must be at most 32 characters.
			inParam.VersionPath = path; //MAX 32 char
			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam, GetSendReceiveSystemTimeout(hndl));
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "SetVersionPath Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "SetVersionPath Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		/// <summary>
		/// Starts firmware's download
		/// </summary>
		private static void DownloadVersion(Int32 hndl, UInt32 crc)
		{
			var inParam = new DownloadVersionArgsIN();
			inParam.CheckSum = crc;
			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "DownloadVersion Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "DownloadVersion Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		#endregion
		#region System Commands

		/// <summary>
		///  This function can be used to burn the booth for both soft and hard boot options.
		/// </summary>
		/// <param name="hndl">MMC connection handle.</param>
		/// <param name="cpldUpdate">If set to <c>true</c> cpld update.</param>
		/// <param name="bootUpdate">If set to <c>true</c> boot update.</param>
		public static void SystemUpdate(Int32 hndl, bool cpldUpdate, bool bootUpdate)
		{
			ushort burnOptions = 0;//Default
			// Bit 0 asks for the CPLD update and bit 1 for the boot update; both give 3.
			if (cpldUpdate)
				burnOptions |= 1;
			if (bootUpdate)
				burnOptions |= 2;
			SystemUpdate(hndl, burnOptions);
		}

		public static void SystemUpdate(Int32 hndl, ushort burnOptions)
		{
			var inParam = new SystemUpdateArgsIN(burnOptions);

			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "ResetControl Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			else if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "SystemUpdate Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		/// <summary>
		/// This command is used by the host to restart the lower levelcontroller.
		/// Once invoked GMAS is immediately transformed into a state similar to that ofthe state on power up.
		/// </summary>
		public static void ResetControl(Int32 hndl)
		{
			var inParam = new ResetControlArgsIN();

			// Enable = 1 asks the controller to perform the reset.
			inParam.Enable = 1;

			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "ResetControl Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "ResetControl Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		#region GetMaestroTime
		/// <summary>
		/// This command returns maestro's clock
		/// </summary>
		public static void GetMaestroTime(Int32 hndl, out DateTime clock)
		{

			GetMaestroTimeArgsIN inParam = new GetMaestroTimeArgsIN();

			IOutParam outParam = new GetMaestroTimeArgsOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as GetMaestroTimeArgsOUT;
			if (o == null) {
				MMCException.Throw(hndl, "Get Real Time Clock Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "Get Real Time Clock Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			// The clock fields are cast to int; values out of range make the DateTime constructor
			// throw ArgumentOutOfRangeException.
			clock = new DateTime((int)o.Year, (int)o.Month, (int)o.Day, (int)o.Hour, (int)o.Minutes, (int)o.Seconds, (int)o.Milliseconds);
		}

		///<summary> This command sets maestro's clock.</summary>
		public static void SetMaestroTime(Int32 hndl, DateTime clock)
		{
			var inParam = new SetMaestroTimeArgsIN();
			inParam.SetDataStruct(clock);

			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);
			// The reply is read through the interface without a type check, so any reply type with
			// an ErrorID is accepted.
			if (outParam.ErrorID != 0) {
				MMCException.Throw(hndl, "Set Real Time Clock Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)outParam.ErrorID, outParam.Status, inParam.DataOut());
			}
		}

			#endregion
		#region Bulk read
		///<summary>Sets up a bulk read from a few axes (presets)</summary>
		///<copydetails cref="DraleLix.GMAS.MMCLibDotNET.InternalArgs.ConfigBulkReadArgsIN" />
		public static void ConfigBulkRead(Int32 hndl, NC_BULKREAD_PRESET_ENUM preset, NC_BULKREAD_CONFIG_ENUM config, UInt16[] nodes, UInt16 nodeNum, out float[] fFactors)
		{
			var inParam = new ConfigBulkReadArgsIN();

			inParam.PresetValue = preset;
			inParam.Configuration = config;
			inParam.AxisRefArray = nodes;
			inParam.NumberOfAxes = nodeNum;
			// 1 marks a preset-based bulk read; the other overload sends 0 with an explicit
			// parameter list.
			inParam.Preset = 1;
			
			IOutParam outParam = new ConfigBulkReadArgsOUT();

				SendMessage(hndl, inParam, ref outParam);
			var o = outParam as ConfigBulkReadArgsOUT;
			if (o == null) {
				MMCException.Throw(hndl, "ConfigBulkRead Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "ConfigBulkRead Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			// The factors are copied into a new array of 350 entries; the reply array must hold no
			// more than that or CopyTo throws.
			fFactors = new float[350];
			o.Factors.CopyTo(fFactors, 0);
		}

		/// <summary>
		///<copydetails cref="DraleLix.GMAS.MMCLibDotNET.InternalArgs.ConfigBulkReadArgsIN" /> 
		///<copydetails cref="DraleLix.GMAS.MMCLibDotNET.InternalArgs.ConfigBulkReadArgsIN" />
		/// </summary>
		public static void ConfigBulkRead(Int32 hndl, UInt32[] readParameters, NC_BULKREAD_CONFIG_ENUM config, UInt16[] nodes, UInt16 nodeNum, out float[] fFactors)
		{

			var inParam = new ConfigBulkReadArgsIN();

			inParam.BulkReadParameters = readParameters;
			inParam.Configuration = config;
			inParam.AxisRefArray = nodes;
			inParam.NumberOfAxes = nodeNum;
			inParam.Preset = 0;

			IOutParam outParam = new ConfigBulkReadArgsOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as ConfigBulkReadArgsOUT;
			if (o == null) {
				MMCException.Throw(hndl, "ConfigBulkRead Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "ConfigBulkRead Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			fFactors = new float[350];
			o.Factors.CopyTo(fFactors, 0);
		}

		/// <summary>
		///<copydetails cref="DraleLix.GMAS.MMCLibDotNET.InternalArgs.PerformBulkReadArgsIN" />
		///  If the buffer has data, the info will be sent to the host computer. 
		///      This would essentially the same as a read_variables command, but controlled by the GMAS.
		///  The host can read the readings by uploading the outputs2 buffer.The data will be returned in floating point format.
		///</summary>
		public static void PerformBulkRead(Int32 hndl, NC_BULKREAD_CONFIG_ENUM config, out NC_BULKREAD_PRESET_ENUM chosenPreset, out UInt32[] outBuff)
		{
			var inParam = new PerformBulkReadArgsIN();

			inParam.Configuration = config;

			IOutParam outParam = new PerformBulkReadArgsOut();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as PerformBulkReadArgsOut;
			if (o == null) {
				MMCException.Throw(hndl, "PerformBulkRead Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "PerformBulkRead Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			// Like the factors, the output is a fresh copy of 350 entries so the caller's data is
			// independent of the reply.
			outBuff = new UInt32[350];
			o.OutBuf.CopyTo(outBuff, 0);
			chosenPreset = o.ChosenPreset;
		}

		///<summary>
		/// This function Allows to configure reading/writing of PI variables in bulk-read commands.
		///</summary>
		public static void ConfigPIBulkRead(Int32 hndl, NC_BULKREAD_CONFIG_PI_ENUM bufferNum, PI_BULKREAD_ENTRY[] PIToRead)
		{

			var inParam = new ConfigPIBulkreadArgsIN();
			inParam.pVarsArray = PIToRead;
			inParam.eConfiguration = bufferNum;

			IOutParam outParam = new ConfigPIBulkreadArgsOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as ConfigPIBulkreadArgsOUT;
			if (o == null) {
				MMCException.Throw(hndl, "ConfigBulkRead Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "ConfigBulkRead Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		///<summary>Function to manually read/write the PI variables defined by the ConfigPIBulkRead() function.</summary>
		public static void PerformPIBulkRead(Int32 hndl, NC_BULKREAD_CONFIG_PI_ENUM bufferNum, out byte[] outBuff)
		{
			var inParam = new PerformPIBulkreadArgsIN();
			inParam.eConfiguration = bufferNum;

			IOutParam outParam = new PerformPIBulkreadArgsOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as PerformPIBulkreadArgsOUT;
			if (o == null) {
				MMCException.Throw(hndl, "PerformBulkRead Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "PerformBulkRead Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			outBuff = o.ulOutBuff;
		}

		#endregion 

		/// <summary>
		/// This function rises an event handle for GMAS Upload - that will Upload a file from SHMEM into  local WORKDIR folder.
		/// </summary>
		public static bool UploadParametersFile(Int32 hndl, string dirPath, string fileName,
			GMASStartOperationCallback onStart,
			GMASProgressOperationCallback onProgress,
			GMASFinishOperationCallback onFinish)
		{
			// Only one transfer runs at a time across all connections, because the uploader and
			// downloader are shared static objects.
			if (IsDownloadOrUploadStarted())
				return false;
			var fullPath = Path.Combine(dirPath, fileName);
			// The uploader is created once and then re-initialised for each transfer, so it keeps
			// its event subscribers.
			if (Uploader == null) {
				Uploader = new GMASDataUploader(hndl, fullPath, LoadType.Parameters);
			}
			else {
				Uploader.Initialize(hndl, fullPath, LoadType.Parameters);
			}
			// Handlers are added with +=, and each call adds more to the shared uploader, so a
			// handler passed twice fires twice.
			if (onStart != null)
				Uploader.onStart += onStart;
			if (onProgress != null)
				Uploader.onProgress += onProgress;
			if (onFinish != null)
				Uploader.onFinish += onFinish;
			return Uploader.Start();
		}

		/// <summary>
		/// As part of Upload process this function Uploads the file
		/// </summary>
		internal static void UploadParameters(Int32 hndl, String filename, IGMASOperatable server)
		{
			CoreExport(hndl, filename, (Byte)LoadType.Parameters, server);
		}

		/// <summary>
		/// This command Uploads gmasShared Memory into CF as Snapshot Parameters file into the Working Directory
		/// </summary>
		public static bool UploadParametersSnapshotFile(Int32 hndl, string dirPath, string fileName,
			GMASStartOperationCallback onStart,
			GMASProgressOperationCallback onProgress,
			GMASFinishOperationCallback onFinish)
		{
			if (IsDownloadOrUploadStarted())
				return false;
			var fullPath = Path.Combine(dirPath, fileName);
			if (Uploader == null) {
				Uploader = new GMASDataUploader(hndl, fullPath, LoadType.SnapshotParameters);
			}
			else {
				Uploader.Initialize(hndl, fullPath, LoadType.SnapshotParameters);
			}
			if (onStart != null)
				Uploader.onStart += onStart;
			if (onProgress != null)
				Uploader.onProgress += onProgress;
			if (onFinish != null)
				Uploader.onFinish += onFinish;
			return Uploader.Start();
		}

		/// <summary>
		/// As part of Upload Snapsot this command uploads the file a snapshot of unsaved to SHMEM parameters
		/// </summary>
		internal static void UploadParametersSnapshot(Int32 hndl, String filename, IGMASOperatable server)
		{
			CoreExport(hndl, filename, (Byte)LoadType.SnapshotParameters, server);
		}

		/// <summary>
		/// This command Uploads a specific User file
		/// </summary>
		public static bool UploadUserFile(Int32 hndl, string dirPath, string fileName,
			GMASStartOperationCallback onStart,
			GMASProgressOperationCallback onProgress,
			GMASFinishOperationCallback onFinish)
		{
			if (IsDownloadOrUploadStarted())
				return false;
			var fullPath = Path.Combine(dirPath, fileName);
			if (Uploader == null) {
				Uploader = new GMASDataUploader(hndl, fullPath, LoadType.UserFile);
			}
			else {
				Uploader.Initialize(hndl, fullPath, LoadType.UserFile);
			}
			if (onStart != null)
				Uploader.onStart += onStart;
			if (onProgress != null)
				Uploader.onProgress += onProgress;
			if (onFinish != null)
				Uploader.onFinish += onFinish;
			return Uploader.Start();
		}

		/// <summary>
		/// This command uploads a User File
		/// </summary>
		internal static void UploadUserFile(Int32 hndl, String filename, IGMASOperatable server)
		{
			UploadUserFileInProcess(hndl, true);
			// The system timeout is raised to 300000 ms (5 minutes) for a user-file export, and
			// the old value comes back afterwards.
			int timeout = SetSendReceiveSystemTimeout(hndl, 300000);
			CoreExport(hndl, filename, (Byte)LoadType.UserFile, server);
		    // If CoreExport throws, this line is skipped and the raised timeout stays in place.
		    SetSendReceiveSystemTimeout(hndl, timeout);
		}

		/// <summary>
		/// This command uploads a collection of user files
		/// </summary>
		public static bool UploadUserFiles(Int32 hndl, String folder, UserFileTransferDictionary files,
			GMASStartOperationCallback onStart,
			GMASProgressOperationCallback onProgress,
			GMASFinishOperationCallback onFinish)
		{
			// Refuses to start while any upload or download is running.
			if (IsDownloadStarted() || (IsUploadStarted()))
				return false;
			if (Uploader == null) {
				Uploader = new GMASDataUploader(hndl, folder, files);
			}
			else {
				Uploader.Initialize(hndl, folder, files);
			}
			if (onStart != null)
				Uploader.onStart += onStart;
			if (onProgress != null)
				Uploader.onProgress += onProgress;
			if (onFinish != null)
				Uploader.onFinish += onFinish;
			return Uploader.Start();
		}


		/// <summary>
		/// This command rises an event handler until the file is downloaded into the drive
		/// be aware that the path is relative to the path on the Drive.
		/// </summary>
		public static bool DownloadParametersFile(Int32 hndl, string path,
			GMASStartOperationCallback onStart,
			GMASProgressOperationCallback onProgress,
			GMASFinishOperationCallback onFinish)
		{
			if (IsDownloadStarted() || (IsUploadStarted()))
				return false;
			// A downloader made for another handle is replaced instead of reused, so it never
			// talks to the wrong connection.
			if ((Downloader == null) || (Downloader.ConnectionHandle != hndl))
				Downloader = new GMASDataDownloader(hndl, path, LoadType.Parameters);
			else
				Downloader.Initialize(hndl, path, LoadType.Parameters);

			if (onStart != null)
				Downloader.onStart += onStart;
			if (onProgress != null)
				Downloader.onProgress += onProgress;
			if (onFinish != null)
				Downloader.onFinish += onFinish;
			return Downloader.Start();
		}

		/// <summary>
		/// Download FOE - PAL, SIL, Drive FOE Firmware.
		/// This command sets up the drive to support the FOE download.
		/// </summary>
		/// <param name="hndl">MMC connection handle.</param>
		/// <param name="file">File.</param>
		/// <param name="slaveNum">Slave number.</param>
		/// <param name="slaves">Slaves.</param>
		/// <param name="serverIP">Server ip.</param>
		internal static void DownloadFOE(Int32 hndl, String file, Byte slaveNum, UInt16[] slaves, IPAddress serverIP)
		{
			var inParam = new DownloadFOEArgsIN();
			inParam.FileName = file;
			inParam.SlaveNumber = slaveNum;
			inParam.Slaves = slaves;// [MAXDOWNLOADPARAMSLAVES]; // list of slaves, maximum size 999, null terminated
			inParam.ServerIP = serverIP;

			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam, GetSendReceiveSystemTimeout(hndl));
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "DownloadFOE Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "DownloadFOE Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		/// <summary>
		/// This command rises an event handle until the host finish downloading a file.
		/// Based on the file it has been decided if its Drive\SIL\PAL
		/// </summary>
		public static bool DownloadFOE_PAL(Int32 hndl, String file, Byte slaveNum, UInt16[] slaves, GMASStartOperationCallback onStart, GMASProgressOperationCallback onProgress, GMASFinishOperationCallback onFinish, GetFOEStatus onStatus)
		{
			return DownloadFOEFile(hndl, file, slaveNum, slaves, onStart, onProgress, onFinish, onStatus, LoadType.PAL);
		}

		/// <summary>
		/// This command rises an event handle until the host finish downloading a file.
		/// Based on the file it has been decided if its Drive\SIL\PAL
		/// </summary>
		public static bool DownloadFOE_SIL(Int32 hndl, String file, Byte slaveNum, UInt16[] slaves, GMASStartOperationCallback onStart, GMASProgressOperationCallback onProgress, GMASFinishOperationCallback onFinish, GetFOEStatus onStatus)
		{
			return DownloadFOEFile(hndl, file, slaveNum, slaves, onStart, onProgress, onFinish, onStatus, LoadType.SIL);
		}

		/// <summary>
		/// This command rises an event handle until the host finish downloading a file.
		/// Based on the file it has been decided if its Drive\SIL\PAL
		/// </summary>
		public static bool DownloadFOE_DriveFW(Int32 hndl, String file, Byte slaveNum, UInt16[] slaves, GMASStartOperationCallback onStart, GMASProgressOperationCallback onProgress, GMASFinishOperationCallback onFinish, GetFOEStatus onStatus)
		{
			return DownloadFOEFile(hndl, file, slaveNum, slaves, onStart, onProgress, onFinish, onStatus, LoadType.DriveFOEFirmware);
		}

		/// <summary>
		/// This command rises an event handle until the host finish downloading a file.
		/// Based on the file it has been decided if its Drive\SIL\PAL
		/// </summary>
		public static bool DownloadFOEFile(Int32 hndl, String file, Byte slaveNum,
			UInt16[] slaves,
			GMASStartOperationCallback onStart,
			GMASProgressOperationCallback onProgress,
			GMASFinishOperationCallback onFinish,
			GetFOEStatus onStatus,
			LoadType type)
		{
			if (IsDownloadStarted() || (IsUploadStarted()))
				return false;
			if ((Downloader == null) || (Downloader.ConnectionHandle != hndl))
				Downloader = new GMASDataDownloader(hndl, file, slaveNum, slaves, onStatus, type);
			else
				Downloader.Initialize(hndl, file, slaveNum, slaves, onStatus, type);

			if (onStart != null)
				Downloader.onStart += onStart;
			if (onProgress != null)
				Downloader.onProgress += onProgress;
			if (onFinish != null)
				Downloader.onFinish += onFinish;
			return Downloader.Start();
		}

		/// <summary>
		/// Command to provide the status of a firmware over FOE (Modules Downloader) FOE
		/// </summary>
		public static void GetFOEStatus(Int32 hndl, out FOEStatus status)
		{
			var inParam = new GetFOEStatusArgsIN();

			IOutParam outParam = new GetFOEStatusArgsOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as GetFOEStatusArgsOUT;
			if (o == null) {
				MMCException.Throw(hndl, "GetFOEStatus Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.StatusFOE.usErrorID != 0) {
				status = o.StatusFOE;
				MMCException.Throw(hndl, "GetFOEStatus Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.StatusFOE.usErrorID, o.StatusFOE.usStatus, inParam.DataOut());
			}
			status = o.StatusFOE;
		}

		/// <summary>
		/// This is the implementation of  DownloadParametersFile function.
		/// 	</summary>
		internal static void DownloadParameters(Int32 hndl, String filename, IGMASOperatable server)
		{
			CoreImport(hndl, filename, (Byte)LoadType.Parameters, server);
		}

		/// <summary>
		/// This Command Saves Whatever is in SHM in the Flash Memory permanently
		/// </summary>
		public static void SaveParams(Int32 hndl)
		{
			var inParam = new SaveParamsArgsIN();
			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);

			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "SaveParams Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "SaveParams Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		/// <summary>
		/// This function loads the drive's Non Volatile Memory ot its Share Memories.
		/// </summary>
		public static void LoadParams(Int32 hndl)
		{
			var inParam = new LoadParamsArgsIN();
			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "LoadParams Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "LoadParams Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		/// <summary>
		///  This command rises an event handler for GMAS Upload - that will Upload a file from SHMEM into  local WORKDIR folder.
		/// </summary>
		public static bool UploadPersonalityFile(Int32 hndl, String dirPath, string fileName,
			GMASStartOperationCallback onStart,
			GMASProgressOperationCallback onProgress,
			GMASFinishOperationCallback onFinish)
		{
			if (IsDownloadOrUploadStarted())
				return false;
			var fullPath = Path.Combine(dirPath, fileName);
			if (Uploader == null) {
				Uploader = new GMASDataUploader(hndl, fullPath, LoadType.Personality);
			}
			else {
				Uploader.Initialize(hndl, fullPath, LoadType.Personality);
			}
			if (onStart != null)
				Uploader.onStart += onStart;
			if (onProgress != null)
				Uploader.onProgress += onProgress;
			if (onFinish != null)
				Uploader.onFinish += onFinish;
			return Uploader.Start();
		}

		/// <summary>
		/// This command rises an event handler for GMAS Upload - that will Upload a file from SHMEM into  local WORKDIR folder.
		/// </summary>
		public static bool UploadPersonalityFile(Int32 hndl, String dirPath,
			GMASStartOperationCallback onStart,
			GMASProgressOperationCallback onProgress,
			GMASFinishOperationCallback onFinish)
		{
			return UploadPersonalityFile(hndl, dirPath, "Personality.xml", onStart, onProgress, onFinish);
		}

		/// <summary>
		/// This command Uploads GMAS Core Personality file into file
		/// </summary>
		internal static void UploadPersonality(Int32 hndl, String filename, IGMASOperatable server)
		{
			CoreExport(hndl, filename, (Byte)LoadType.Personality, server);
		}

		/// <summary>
		/// <para>This command rises an event handler for GMAS Upload - that will Upload a file from SHMEM into  local WORKDIR folder.</para>
		/// </summary>
		public static bool UploadResourceFile(Int32 hndl, String dirPath, String fileName,
			GMASStartOperationCallback onStart,
			GMASProgressOperationCallback onProgress,
			GMASFinishOperationCallback onFinish)
		{
			if (IsDownloadOrUploadStarted())
				return false;
			var fullPath = Path.Combine(dirPath, fileName);
			if (Uploader == null) {
				Uploader = new GMASDataUploader(hndl, fullPath, LoadType.Resources);
			}
			else {
				Uploader.Initialize(hndl, fullPath, LoadType.Resources);
			}
			if (onStart != null)
				Uploader.onStart += onStart;
			if (onProgress != null)
				Uploader.onProgress += onProgress;
			if (onFinish != null)
				Uploader.onFinish += onFinish;
			return Uploader.Start();
		}

		/// <summary>
		/// <para>This command Uploads GMAS Core Resource file into file</para>
		/// </summary>
		internal static void UploadResource(Int32 hndl, String filename, IGMASOperatable server)
		{
			CoreExport(hndl, filename, (Byte)LoadType.Resources, server);
		}

		/// <summary>
		/// This command rises an event handler for file download, until it is downloaded into the drive.
		/// </summary>
		public static bool DownloadResouceFile(Int32 hndl, String path,
			GMASStartOperationCallback onStart,
			GMASProgressOperationCallback onProgress,
			GMASFinishOperationCallback onFinish)
		{
			// Resource files must be named MMCResources.xml; a file named MMCResources.gxml is
			// first copied next to itself under the expected name.
			string fileName = PrepareFile(path, "MMCResources.xml", "MMCResources.gxml");
			if (string.IsNullOrEmpty(fileName))
				return false;

			// The file is prepared before the busy check, so a refused call may still leave the
			// copied file on disk.
			if (IsDownloadStarted() || (IsUploadStarted()))
				return false;
			if ((Downloader == null) || (Downloader.ConnectionHandle != hndl))
				Downloader = new GMASDataDownloader(hndl, fileName, LoadType.Resources);
			else
				Downloader.Initialize(hndl, fileName, LoadType.Resources);

			if (onStart != null)
				Downloader.onStart += onStart;
			if (onProgress != null)
				Downloader.onProgress += onProgress;
			if (onFinish != null)
				Downloader.onFinish += onFinish;
			return Downloader.Start();
		}

    /// <summary>
    /// This command rises an event handler for file download, until it is downloaded into the drive.
    /// </summary>
    public static bool DownloadResouceFile(Int32 hndl, String path)
    {
      return DownloadResouceFile(hndl, path, null, null, null);
    }

		/// <summary>
		/// This command rises an event handler for resource and comfig file download,
		/// with the given condition (if name is mmcResource.gxml file will be renamed to mmcResource.xml)
		/// </summary>
		public static bool DownloadResouceAndConfigFile(Int32 hndl, String path, GMASStartOperationCallback onStart, GMASProgressOperationCallback onProgress, GMASFinishOperationCallback onFinish)
		{
			string fileName = PrepareResourceAndConfigFile(path);
			if (string.IsNullOrEmpty(fileName))
				return false;

			if (IsDownloadOrUploadStarted())
				return false;
			if ((Downloader == null) || (Downloader.ConnectionHandle != hndl))
				Downloader = new GMASDataDownloader(hndl, fileName, LoadType.ResourceAndConfig);
			else
				Downloader.Initialize(hndl, fileName, LoadType.ResourceAndConfig);

			if (onStart != null)
				Downloader.onStart += onStart;
			if (onProgress != null)
				Downloader.onProgress += onProgress;
			if (onFinish != null)
				Downloader.onFinish += onFinish;
			return Downloader.Start();
		}

    /// <summary>
    /// This command rises an event handler for resource and comfig file download,
    /// with the given condition (if name is mmcResource.gxml file will be renamed to mmcResource.xml)
    /// </summary>
    public static bool DownloadResouceAndConfigFile(Int32 hndl, String path)
    {
      return DownloadResouceAndConfigFile(hndl, path, null, null, null);
    }

		/// <summary>
		/// This command rises an event handler for resource download, with the given condition (if name is mmcResource.gxml file will be renamed to mmcResource.xml)
		/// it will not wait until the file is downloaded into the drive
		/// </summary>
		internal static void DownloadResource(Int32 hndl, String filename, IGMASOperatable server)
		{
			// The resource-in-process flag is set before the import, and it is not cleared here
			// when the import throws.
			DownloadResFileInProcess(hndl, true);
			CoreImport(hndl, filename, (Byte)LoadType.Resources, server);
		}

		/// <summary>
		/// This command rises an event handler for ECAT Configuration file download, until it is downloaded into the drive.
		/// </summary>
		public static bool DownloadECATConfigFile(Int32 hndl, String path,
			GMASStartOperationCallback onStart,
			GMASProgressOperationCallback onProgress,
			GMASFinishOperationCallback onFinish)
		{
			string fileName = PrepareFile(path, "Cfg.xml", "Config.xml");
			if (string.IsNullOrEmpty(fileName))
				return false;
			if (IsDownloadOrUploadStarted())
				return false;
			if ((Downloader == null) || (Downloader.ConnectionHandle != hndl))
				Downloader = new GMASDataDownloader(hndl, fileName, LoadType.Config);
			else
				Downloader.Initialize(hndl, fileName, LoadType.Config);

			if (onStart != null)
				Downloader.onStart += onStart;
			if (onProgress != null)
				Downloader.onProgress += onProgress;
			if (onFinish != null)
				Downloader.onFinish += onFinish;
			return Downloader.Start();
		}

		/// <summary>
		/// This command rises an event handler for ECAT Configuration file download, until it is downloaded into the drive.
		/// </summary>
		internal static void DownloadECATConfig(Int32 hndl, String filename, IGMASOperatable server)
		{
			CoreImport(hndl, filename, (Byte)LoadType.Config, server);
		}

		internal static string PrepareFile(string path, string trueName, string reservedName)
		{
			if (String.IsNullOrEmpty(path)) return string.Empty;
			try
			{
				var f = new FileInfo(path);
				if (!f.Exists) return string.Empty;
				// Names are compared ignoring case; a file with the expected name is used as it
				// is.
				if (string.Compare(f.Name, trueName, StringComparison.InvariantCultureIgnoreCase) != 0)
				{
					// Any name other than the two accepted ones, or a file with no directory,
					// gives an empty string, which callers treat as failure.
					if ((string.Compare(f.Name, reservedName, StringComparison.InvariantCultureIgnoreCase) != 0) || (f.DirectoryName == null))
						return string.Empty;
					path = Path.Combine(f.DirectoryName, trueName);
					// The copy overwrites any file already at the target path.
					f.CopyTo(path, true);
				}
				return path;
			}
			catch
			{
				return string.Empty;
			}
		}
		internal static string PrepareResourceAndConfigFile(string path)
		{
			try
			{
				string resourceFileName = PrepareFile(path, "MMCResources.xml", "MMCResources.gxml");
				if (string.IsNullOrEmpty(resourceFileName))
					return string.Empty;
				string directoryName = Path.GetDirectoryName(path);
				if (string.IsNullOrEmpty(directoryName))
					return string.Empty;
				// A Cfg.xml in the same folder is preferred; otherwise Config.xml there is copied
				// to Cfg.xml. Without either, the whole preparation fails.
				string configName = PrepareFile(Path.Combine(directoryName, "Cfg.xml"), "Cfg.xml", "Config.xml");
				if (string.IsNullOrEmpty(configName))
				{
					configName = PrepareFile(Path.Combine(directoryName, "Config.xml"), "Cfg.xml", "Config.xml");
					if (string.IsNullOrEmpty(configName))
						return string.Empty;
				}
				// Only the resource path is returned; the config file is expected beside it under
				// its fixed name.
				return resourceFileName;
			}
			catch
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// This command rises an event handler for file download, until it is downloaded into the drive.
		/// </summary>
		public static bool DownloadUserFile(Int32 hndl, String path,
			GMASStartOperationCallback onStart,
			GMASProgressOperationCallback onProgress,
			GMASFinishOperationCallback onFinish)
		{
			if (IsDownloadStarted() || (IsUploadStarted()))
				return false;
			if ((Downloader == null) || (Downloader.ConnectionHandle != hndl))
				Downloader = new GMASDataDownloader(hndl, path, LoadType.UserFile);
			else
				Downloader.Initialize(hndl, path, LoadType.UserFile);

			if (onStart != null)
				Downloader.onStart += onStart;
			if (onProgress != null)
				Downloader.onProgress += onProgress;
			if (onFinish != null)
				Downloader.onFinish += onFinish;
			return Downloader.Start();
		}

		/// <summary>
		/// This function downloads the UserFile. If the file doesn't exists at the Drive side a new file is created
		/// based on the data sent in parameters.
		/// The Drive doesn't act as a server in this file transfer.
		/// </summary>
		internal static void DownloadUserFile(Int32 hndl, String filename, IGMASOperatable server)
		{

			// Names longer than 32 characters are refused before any command is sent.
			if (String.IsNullOrEmpty(filename) || (filename.Length > 32)) {
				MMCException.Throw(hndl, "Invalid User File Name", 4121, GetDestinationAddress(hndl), "Not Defined", 0, LibraryErrors.MMC_USER_ARGUMENT_ERR_FILENAME_PROP_ERRSIZE, MMCErrors.NC_OK, 0);
			}
			CoreImport(hndl, filename, (Byte)LoadType.UserFile, server);
		}

		/// <summary>
		/// This command rises an event handler for User Files download, until it is downloaded into the drive.
		/// </summary>
		public static bool DownloadUserFiles(Int32 hndl, String folder, UserFileTransferDictionary files,
			GMASStartOperationCallback onStart,
			GMASProgressOperationCallback onProgress,
			GMASFinishOperationCallback onFinish)
		{
			if (IsDownloadStarted() || (IsUploadStarted()))
				return false;
			if ((Downloader == null) || (Downloader.ConnectionHandle != hndl))
				Downloader = new GMASDataDownloader(hndl, folder, files);
			else
				Downloader.Initialize(hndl, folder, files);

			if (onStart != null)
				Downloader.onStart += onStart;
			if (onProgress != null)
				Downloader.onProgress += onProgress;
			if (onFinish != null)
				Downloader.onFinish += onFinish;
			return Downloader.Start();
		}

		/// <summary>
		/// This command Uploads an ECAT configuration file into the working directory
		/// </summary>
		public static bool UploadECATConfigFile(Int32 hndl, String dirPath, String fileName,
			GMASStartOperationCallback onStart,
			GMASProgressOperationCallback onProgress,
			GMASFinishOperationCallback onFinish)
		{
			if (IsDownloadOrUploadStarted())
				return false;
			String fullPath = Path.Combine(dirPath, fileName);
			if (Uploader == null)
				Uploader = new GMASDataUploader(hndl, fullPath, LoadType.Config);
			else
				Uploader.Initialize(hndl, fullPath, LoadType.Config);

			if (onStart != null)
				Uploader.onStart += onStart;
			if (onProgress != null)
				Uploader.onProgress += onProgress;
			if (onFinish != null)
				Uploader.onFinish += onFinish;
			return Uploader.Start();
		}

		/// <summary>
		/// This Command Uploads GMAS Core Configuration file into file
		/// </summary>

		internal static void UploadECATConfig(Int32 hndl, String filename, IGMASOperatable server)
		{
			CoreExport(hndl, filename, (Byte)LoadType.Config, server);
		}


		#endregion
		#region Scope
		/// <summary>
		/// This command enables the developer to configure the recorder properties including time base,
		/// signals to be recorded and internal parameters to monitor as part of the recorder triggering mechanism.
		/// It also can be used to check the status of recording with Triggering mask
		/// </summary>
		public static void BeginRecording(Int32 hndl, UInt32 Gap, UInt32 DataLength, UInt32 SigBitMask, UInt32[] ParamArray, UInt32[] SignalArray)
		{
			var inParam = new BeginRecordingArgsIN();
			inParam.RG = Gap;
			inParam.RL = DataLength;
			inParam.RC = SigBitMask;
			inParam.RV = SignalArray;
			inParam.RP = ParamArray;

			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);

			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "BeginRecording Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "BeginRecording Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		/// <summary>
		/// This command enables the developer to configure the recorder properties including time base, signals to be recorded
		/// and internal parameters to monitor as part of the recorder triggering mechanism.
		/// It also allows to check specific trigger setting or all signals chosen for recording.
		/// </summary>
		public static void BeginRecordingEx(Int32 hndl, UInt32 Gap, UInt32 DataLength, UInt32 SigBitMask, UInt32[] ParamArray, UInt32[] SignalArray)
		{
			var inParam = new BeginRecordingExArgsIN();
			inParam.RG = Gap;
			inParam.RL = DataLength;
			inParam.RC = SigBitMask;
			inParam.RV = SignalArray;
			inParam.RP = ParamArray;

			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);

			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "BeginRecordingEx Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "BeginRecordingEx Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		/// <summary>
		/// This command enables the developer to configure the recorder properties including time base,
		/// signals to be recorded and internal parameters to monitor as part of the recorder triggering mechanism. 
		/// It gives the option of setting around 1000 signals recorded and triggered under a maximum recording speed of 1KHz.
		/// </summary>
		public static void BeginEnhancedRecording(Int32 hndl, UInt32 Gap, UInt32 DataLength, UInt32[] ParamArray, UInt32[] SignalArray)
		{
			// The number of signals is taken from ParamArray's length, not SignalArray's;
			// ParamArray must not be null.
			BeginEnhancedRecording(hndl, Gap, DataLength, ParamArray, SignalArray, (uint)ParamArray.Length);
		}

		/// <summary>
		/// <copydetails cref="BeginEnhancedRecording(int,uint,uint,uint[],uint[])"/>
		/// </summary>
		public static void BeginEnhancedRecording(Int32 hndl, UInt32 Gap, UInt32 DataLength, UInt32[] ParamArray, UInt32[] SignalArray, UInt32 NumberOfSignals)
		{
			var inParam = new BeginEnhancedRecordingArgsIN();
			inParam.RG = Gap;
			inParam.RL = DataLength;
			inParam.RV = SignalArray;
			inParam.RP = ParamArray;
			inParam.Nrv = NumberOfSignals;

			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);

			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "BeginEnhancedRecording Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "BeginEnhancedRecording Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		/// <summary>
		/// This command can be used to check the status of the recording.
		/// </summary>
		public static void GetRecordingStatus(Int32 hndl, out UInt32 RecordignIndex, out UInt32 TriggerStatus)
		{
			var inParam = new GetRecordingStatusIN();

			IOutParam outParam = new GetRecordingStatusOUT();

			// The fast path skips polling before send, to keep round trips short during recording.
			SendFastMessage(hndl, inParam, ref outParam);

			var o = outParam as GetRecordingStatusOUT;
			if (o == null) {
				MMCException.Throw(hndl, "GetRecordingStatus Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "GetRecordingStatus Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			RecordignIndex = o.RecordingIndex;
			TriggerStatus = o.TriggerStatus;
		}

		/// <summary>
		/// This command gets recorded signals stored in the specified recording buffer.
		/// </summary>
		public static void GetRecordingDataHeader(Int32 hndl, out UploadRecorderHeaderParam data)
		{
			var inParam = new UploadDataArgsIN();
			// Index, From and To of zero request the recording header rather than sample data.
			inParam.Index = 0;
			inParam.To = 0;
			inParam.From = 0;

			IOutParam outParam = new UploadDataArgsOut();

			SendFastMessage(hndl, inParam, ref outParam);

			var o = outParam as UploadDataArgsOut;
			if (o == null) {
				MMCException.Throw(hndl, "GetRecordingDataHeader Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "GetRecordingDataHeader Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			var outParamHeader = new UploadRecordingHeaderOUT();
			// The endianness of the reply is copied first so the header fields are decoded in the
			// controller's byte order.
			outParamHeader.TargetEndianness = o.TargetEndianness;
			// The header is parsed from the raw reply, with 8 bytes added to the header size for
			// the reply prefix; a parse failure gives null data instead of an exception.
			if (outParamHeader.DataIn((int)(outParamHeader.Sizeof + 8), o.CoreData)) {
				data = outParamHeader.Data;
			}
			else {
				data = null;
			}
		}

		/// <summary>
		/// This command gets recorded signals stored in the specified recording buffer.
		/// </summary>
		public static void GetRecordingData(Int32 hndl, UInt32 from, UInt32 to, UInt32 bufIndex, out Int32[] data)
		{
			var inParam = new UploadDataArgsIN();
			inParam.Index = bufIndex;
			inParam.To = to;
			inParam.From = from;

			IOutParam outParam = new UploadDataArgsOut();

			SendFastMessage(hndl, inParam, ref outParam);

			var o = outParam as UploadDataArgsOut;
			if (o == null) {
				MMCException.Throw(hndl, "GetRecordingData Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "GetRecordingData Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			data = o.UpdatData;
		}

		/// <summary>
		/// This command can be used to get the Enhanced recording parameters.
		/// </summary>
		public static void GetEnhancedRecordingDataHeader(Int32 hndl, out UploadEnhancedRecorderHeaderParam data)
		{
			var inParam = new EnhancedUploadDataArgsIN();
			inParam.Index = 0;
			inParam.To = 0;
			inParam.From = 0;

			IOutParam outParam = new UploadDataArgsOut();

			SendFastMessage(hndl, inParam, ref outParam);

			var o = outParam as UploadDataArgsOut;
			if (o == null) {
				MMCException.Throw(hndl, "GetEnhancedRecordingDataHeader Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "GetEnhancedRecordingDataHeader Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			var outParamHeader = new UploadEnhancedRecordingHeaderOUT();
			outParamHeader.TargetEndianness = o.TargetEndianness;
			if (outParamHeader.DataIn((int)(outParamHeader.Sizeof + 8), o.CoreData)) {
				data = outParamHeader.Data;
			}
			else {
				data = null;
			}
		}

		/// <summary>
		/// This function instructs the drive to stop recording
		/// </summary>
		public static void StopRecording(Int32 hndl)
		{
			var inParam = new StopRecordingArgsIN();
			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "StopRecording Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "StopRecording Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		#endregion
		#region CANopen Configuration

		/// <summary>
		/// OBSELETE, DO NOT USE
		/// </summary>
		public static void EnableConfigMode(Int32 hndl)
		{
			MMCDebugLogger.Debug("ECAT Api - MMCConnection.EnableConfigMode");
			var inParam = new EnabeleConfigModeArgsIN();
			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam, GetSendReceiveSystemTimeout(hndl));
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "EnableConfigMode Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "EnableConfigMode Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		/// <summary>
		/// This commands Diables ConfigMode AKA PreOP
		/// </summary>
		public static void DisableConfigMode(Int32 hndl)
		{
			MMCDebugLogger.Debug("ECAT Api - MMCConnection.DisableConfigMode");
			var inParam = new DisableConfigModeArgsIN();
			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "DisableConfigMode Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "DisableConfigMode Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		/// <summary>
		/// <para>This command returns whether we are in ECAT configuration mode</para>
		/// </summary>
		public static void IsEthercatConfigMode(Int32 hndl, out byte mode)
		{
			// mode starts at 0 so it is set even on the paths that end in an exception.
			mode = 0;
			var inParam = new IsEthercatConfigModeArgsIN();
			IOutParam outParam = new IsEthercatConfigModeArgsOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as IsEthercatConfigModeArgsOUT;
			if (o == null) {
				MMCException.Throw(hndl, "IsEthercatConfigMode Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "IsEthercatConfigMode Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			mode = o.Result;
		}

		/// <summary>
		/// <para>This function enters the PreOP mode or PreOP configuration Mode </para>
		/// </summary>
		public static void EnablePreOPMode(Int32 hndl)
		{

			var inParam = new EnablePreOPModeArgsIN();
			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "EnablePreOPModeArgsIN Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "EnablePreOPModeArgsIN Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		/// <summary>
		/// <para>This function enters the Operation mode in case this slave was configured as part of ETHERCAT network/bus. </para>
		/// <para>This command would be relevant only in case of error in applying the configuration settings when trying to enter from Pre Op mode to Operational mode. </para>
		/// </summary>		
		public static void EnableOPMode(Int32 hndl)
		{

			var inParam = new EnableOPModeArgsIN();
			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "EnablePreOPModeArgsIN Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "EnablePreOPModeArgsIN Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		/// <summary>
		/// <para>This function returns a drive's Operating Mode</para>
		/// </summary>
		public static void GetOperationMode(Int32 hndl, out byte mode)
		{

			var inParam = new GetOPerationModeArgsIN();
			// The operation-mode reply shares the config-mode reply type, so the mode comes back
			// in Result.
			IOutParam outParam = new IsEthercatConfigModeArgsOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as IsEthercatConfigModeArgsOUT;
			if (o == null) {
				MMCDebugLogger.Debug("GetOperationMode failed with library data error");
				MMCException.Throw(hndl, "GetOperationMode Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCDebugLogger.Debug(string.Concat("GetOperationMode failed with error ", o.ErrorID));
				MMCException.Throw(hndl, "GetOperationMode Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			mode = o.Result;
		}

		#endregion
		#region Download\Burn Firmware
		/// <summary>
		/// This command rises an event handler to check if a path is a valid gsv file that happen to be a Driver's firmware Burn(Burn - meenas to make it permanently resistant )
		/// </summary>
		public static bool DownloadFirmwareFile(Int32 hndl, String path,
			GMASStartOperationCallback onStart,
			GMASProgressOperationCallback onProgress,
			GMASFinishOperationCallback onFinish)
		{
			if (IsDownloadStarted() || (IsUploadStarted()))
				return false;
			// A platinum firmware downloader is always replaced, since it is a different type from
			// the one this path needs.
			if ((Downloader == null) || (Downloader.ConnectionHandle != hndl) || (Downloader as PmasFirmwareDownloader != null)) {
				Downloader = new GMASDataDownloader(hndl, path, LoadType.Firmware);
			}
			else {
				Downloader.Initialize(hndl, path, LoadType.Firmware);
			}
			if (onStart != null)
				Downloader.onStart += onStart;
			if (onProgress != null)
				Downloader.onProgress += onProgress;
			if (onFinish != null)
				Downloader.onFinish += onFinish;
			return Downloader.Start();
		}

		/// <summary>
		/// <para> This function Burns the platinum Firmware by a few steps: </para>
		/// <para> 1. declare in the EAS the GMAS will be stuck? - INIT </para>
		/// <para> 2. download vesion file to file system on flash - Transfer data and erase all in SRAM  </para>
		/// <para> 3. use Version file by version drvie to ful fill and then burn the rest of hte drivers - Burn it to the processors </para>
		/// <para> Thence the Gmas after burn will find the last slecedted version file and load it in to memory  </para>
		/// <para> That way when  it boot up it will need to perform the burn process  again  </para>
		///  <para> No Status Bits are needed in SHM  </para>
		/// </summary>
		public static bool DownloadPlatinumFirmwareFile(Int32 hndl, String path,
			GMASProgressOperationCallback onProgress,
			GMASFinishOperationCallback onFinish)
		{
			if (IsDownloadStarted() || (IsUploadStarted()))
				return false;
			// Platinum firmware download is refused on big-endian connections.
			if (IsBigEndianConnetion(hndl))
				return false;
			var pmasFirmwareDownloader = Downloader as PmasFirmwareDownloader;
			// The downloader is reused only when it is already a platinum downloader for this
			// handle.
			if ((pmasFirmwareDownloader == null) || (pmasFirmwareDownloader.ConnectionHandle != hndl)) {
				Downloader = new PmasFirmwareDownloader(hndl, path);
				pmasFirmwareDownloader = (PmasFirmwareDownloader)Downloader;
			}
			else {
				pmasFirmwareDownloader.Initialize(hndl, path);
			}
			if (onProgress != null)
				pmasFirmwareDownloader.onProgress += onProgress;
			if (onFinish != null)
				pmasFirmwareDownloader.onFinish += onFinish;
			return pmasFirmwareDownloader.Start();
		}

		/// <summary>
		/// This function is to preform the last stage of downloading files to the drive 
		/// by sending the IP Adress of the server that hosts the TFTP Tranfers
		///  Set the Path to be the version file path on the target drive.
		/// Download the Course Version file. In case prior version is written to the drive already.
		/// </summary>
		internal static void DownloadFirmware(Int32 hndl, String filename)
		{
			try {
				// The in-process flag goes up before the three steps, and the catch lowers it on
				// failure so the connection is not left marked as busy.
				DownloadFWInProcess(hndl, true);
				// The order matters: the TFTP server address, then the version file name, then the
				// download start with the file's checksum.
				SetServerIP(hndl);
				SetVersionPath(hndl, Path.GetFileName(filename));
				DownloadVersion(hndl, Md5Helper.ComputeHash(filename));
			}
			catch (MMCException ex) {
				DownloadFWInProcess(hndl, false);
				// throw ex rethrows the same exception object, but its stack trace restarts at
				// this line.
				throw ex;
			}
		}

		#endregion
		#region IEC
		/// <summary>
		/// This function enables stopping and running the IEC tasks. 
		/// If the IEC tasks are stopped, then the values of the IEC parameters are retain,
		/// though the PLC outputs are cleared. 
		/// After startup the IEC tasks are in a stop mode.
		/// </summary>		
		public static MMC_IECISRUNNING_ENUM IECControl(Int32 hndl, MMC_IECCTRL_ENUM controlOption, byte[] iecRuntimeSwitches)
		{
			var inParam = new IECCtrlArgsIN();

			inParam.IECCtrlOption = controlOption;
			inParam.IECRuntimeSwitches = iecRuntimeSwitches;

			IOutParam outParam = new IECCtrlArgsOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as IECCtrlArgsOUT;
			if (o == null) {
				MMCException.Throw(hndl, "IECControl Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "IECControl Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			// Only the run option waits; stop and other options return at once.
			if (controlOption == MMC_IECCTRL_ENUM.eMMC_IECCTRL_OPTION_RUN)
				Thread.Sleep(100);
			return o.IsIECRunning;
		}
		#endregion
		#endregion

		#region Math Function

		/// <summary>
		/// This function checks the FB's status
		/// </summary>
		public static UInt32 GetFBStatus(Int32 hndl, UInt32 fbHndl)
		{
			
			// UiHndl identifies which function block's status is queried.
			var inParam = new CommandStatusArgsIN(){UiHndl = fbHndl};

		  IOutParam outParam = new CommandStatusArgsOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as CommandStatusArgsOUT;
			if (o == null) {
				// GetConnection is used without a null check, so an unknown handle fails here with
				// NullReferenceException instead of an MMC error.
				MMCException.Throw(hndl, "GetFBStatus Exception", inParam.CommandID, GetConnection(hndl).DestinationAddress, inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			int e = 0;
			// A command error takes priority; the function block's own error is reported only when
			// the command itself succeeded.
			if (o.ErrorID != 0)
				e = o.ErrorID;
			else if (o.usFbErrorID != 0)
				e = o.usFbErrorID;
			if (e != 0) {
				MMCException.Throw(hndl, "GetFBStatus Exception", inParam.CommandID, GetConnection(hndl).DestinationAddress, inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)e, o.Status, inParam.DataOut());
			}
			return o.uiFbStatus;
		}

		/// <summary>
		/// This command deletes the entire math function executor tasks. 
		/// It clears all the variables, as well as kill current downloaded functions.
		/// The live list is cleaned, therefore it clears itself after the transaction has been completed.
		/// The command can be executed at any time, regardless of the busy status, and regardless of the activity of function calls
		/// and it cancels all the profiler's current tasks.
		/// </summary>
		public static void ResetFBList(Int32 hndl, UInt16 axisToReset)
		{

			var inParam = new ClearFBListArgsIN();
			inParam.ReferencedAxis = axisToReset;
			
			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "ResetFBList Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "ResetFBList Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		/// <summary>
		/// This function is used to get the drive's math implementation.
		/// </summary>
		public static byte GetEnquireFBStatus(Int32 hndl)
		{

			var inParam = new GetEnquireFBStatusArgsIN();
			IOutParam outParam = new GetEnquireFBStatusArgsOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as GetEnquireFBStatusArgsOUT;
			if (o == null) {
				MMCException.Throw(hndl, "GetEnquireFBStatus Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "GetEnquireFBStatus Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			return o.CurrentStatus;
		}

		/// <summary>
		/// This fucntion is used to set the drive's math mode
		/// </summary>
		public static void SetEnquireFBStatus(Int32 hndl, byte enquireFBStatus)
		{
			var inParam = new SetEnquireFBStatusArgsIN();
			inParam.EnquireFBStatus = enquireFBStatus;
			
			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "SetEnquireFBStatus Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "SetEnquireFBStatus Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		/// <summary>
		/// <para>This function reads the number of FBs the GMAS has from the general array </para>
		/// </summary>
		public static UInt32 GetFBDept(Int32 hndl, UInt32 AxisReferenceHandle)
		{

			var inParam = new GetFBDeptArgsIN();
			inParam.AxisHandle = AxisReferenceHandle;

			IOutParam outParam = new GetFBDeptArgsOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as GetFBDeptArgsOUT;
			if (o == null) {
				MMCException.Throw(hndl, "GetFBDept Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "GetFBDept Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			return o.FBInq;
		}

        #endregion
        #region Get information

        /// <summary>
        /// This command supplies the amount of CPU cycles is allocated to multientity scheduler.
        /// </summary>
        public static UInt32 GetCyclesCounter(Int32 hndl)
        {
            var inParam = new GetCyclesCounterArgsIN();

            IOutParam outParam = new GetCyclesCounterArgsOUT();

            SendMessage(hndl, inParam, ref outParam);
            var o = outParam as GetCyclesCounterArgsOUT;
            if (o == null)
            {
                MMCException.Throw(hndl, "GetCyclesCounter Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
            }
            if (o.ErrorID != 0)
            {
                MMCException.Throw(hndl, "GetCyclesCounter Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
            }
            return o.CyclesCounter;
        }

        /// <summary>
        /// This command is used to get how big the GMAS SHM supplied by the
        /// drive is
        /// </summary>
        public static UInt32 GetShmSize(Int32 hndl)
        {
            var inParam = new GetShmSizeArgsIN();

            IOutParam outParam = new GetShmSizeArgsOUT();

            SendMessage(hndl, inParam, ref outParam);

            var o = outParam as GetShmSizeArgsOUT;
            if (o == null)
            {
                MMCException.Throw(hndl, "GetShmSize Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
            }
            if (o.ErrorID != 0)
            {
                MMCException.Throw(hndl, "GetShmSize Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
            }
            return o.ShmSize;
        }

        #endregion
        #region Profile Table
        /// <summary>
        /// This command lets users see which attribute belongs to which handle.
        /// </summary>
        public static string GetTableInfo(Int32 hndl, UInt32 memoryHandle)
		{
			var inParam = new GetTableInfoArgsIN();
			inParam.MemHandle = memoryHandle;

			IOutParam outParam = new GetTableInfoArgsOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as GetTableInfoArgsOUT;
			if (o == null) {
				MMCException.Throw(hndl, "GetTableInfo", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
				return string.Empty;
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "GetTableInfo Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
				return string.Empty;
			}
			return o.NameVal;
		}

		/// <summary>
		/// This command reads all memoryHanldes for exists tables. 
		/// </summary>
		public static List<UInt32> GetTableList(Int32 hndl, NC_MOTION_TABLE_TYPE_ENUM tableType)
		{
			var inParam = new GetTableListArgsIN(tableType);

			IOutParam outParam = new GetTableListArgsOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as GetTableListArgsOUT;
			if (o == null) {
				MMCException.Throw(hndl, "GetTableList", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
				return null;
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "GetTableList Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
				return null;
			}
			var result = new List<uint>();
			// Only the first HandlersNumber entries of the reply are returned, not the full
			// buffer.
			for (int i = 0; i < o.HandlersNumber; i++) {
				result.Add(o.Handlers[i]);
			}
			return result;
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		public static List<UInt32> GetTableList(Int32 hndl, UInt32 tableType)
		{
			return GetTableList(hndl, (NC_MOTION_TABLE_TYPE_ENUM)tableType);
		}

		/// <summary>
		/// This command returns the last index that has in the table.
		/// </summary>
		public static UInt32 GetTableIndex(Int32 hndl, UInt32 memoryHandle)
		{
			var inParam = new GetTableIndexArgsIN();
			inParam.MemHandle = memoryHandle;

			IOutParam outParam = new GetTableIndexArgsOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as GetTableIndexArgsOUT;
			if (o == null) {
				MMCException.Throw(hndl, "GetTableIndex", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "GetTableIndex Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			return o.CurrentIndex;
		}

		/// <summary>
		/// This command resets all parameters in the table to their startup defaults.
		/// </summary>
		public static void UnloadTable(Int32 hndl, UInt32 hMemHandle)
		{
			var inParam = new UnloadTableArgsIN();
			inParam.MemHandle = hMemHandle;
			// Exec = 1 makes the controller carry out the unload.
			inParam.Exec = 1;
			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "UnloadTable Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "UnloadTable Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		/// <summary>
		/// This Datail alows attributes and values for the table to be set.
		/// </summary>
		public static void AppendPointsToTable(Int32 hndl, Double[] table, NC_MOTION_TABLE_TYPE_ENUM tableType, UInt32 memHandle, UInt32 startIndex, UInt32 pointsNumber, Byte absTime, Byte autoAppend)
		{
			var inParam = new AppendPointsToTableArgsIN();

			inParam.Table = table;
			inParam.TableType = tableType;
			inParam.MemHandle = memHandle;
			inParam.StartIndex = startIndex;
			inParam.NumberOfPoints = pointsNumber;
			inParam.AbsTime = absTime;
			inParam.AutoAppend = autoAppend;

			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "AppendPointsToTable Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "AppendPointsToTable Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		/// <summary>
		/// This command launches a table motion from the given xml path.
		/// </summary>
		public static UInt32 LoadTableFromFile(Int32 hndl, float[] transitiomParams, NC_TRANSITION_MODE_ENUM transitionMode, MC_BUFFERED_MODE_ENUM bufferedMode, NC_MOTION_TABLE_TYPE_ENUM tableType, MC_COORD_SYSTEM_ENUM coordSystem, UInt16 refAxis, Byte[] pathToTableFile)
		{
			var inParam = new LoadTableFromFileIN();
			// transitiomParams must fit into the fixed TransitiomParameter array, or CopyTo
			// throws.
			transitiomParams.CopyTo(inParam.TransitiomParameter, 0);
			inParam.TransitionMode = transitionMode;
			inParam.BufferMode = bufferedMode;
			inParam.TableType = tableType;
			inParam.CoordSystem = coordSystem;
			inParam.ReferencedAxis = refAxis;
			inParam.PathToTableFile = pathToTableFile;

			IOutParam outParam = new DefaultOutputFBArgs();

			// Loading from a file uses the longer system timeout, since the controller reads the
			// file before it answers.
			SendMessage(hndl, inParam, ref outParam, GetSendReceiveSystemTimeout(hndl));
			var o = outParam as DefaultOutputFBArgs;
			if (o == null) {
				MMCException.Throw(hndl, "LoadTableFromFile Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "LoadTableFromFile Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			return o.Hndl;
		}


		/// <summary>
		/// This command launches a table motion from the given xml path.
		/// </summary>
		public static UInt32 LoadTableFromFile(Int32 hndl, float[] transitiomParams, NC_TRANSITION_MODE_ENUM transitionMode, MC_BUFFERED_MODE_ENUM bufferedMode, NC_MOTION_TABLE_TYPE_ENUM tableType, MC_COORD_SYSTEM_ENUM coordSystem, UInt16 refAxis, String strPathToTableFile)
		{
			return LoadTableFromFile(hndl, transitiomParams, transitionMode, bufferedMode, tableType, coordSystem, refAxis, LoadTableFromFileIN.PreparePathToFile(strPathToTableFile));
		}

		/// <summary>
		/// This function initializes all relevant table mode attributes such as dimension, cyclic etc.
		/// </summary>
		public static UInt32 InitTable(Int32 hndl, float[] transitiomParams, NC_TRANSITION_MODE_ENUM transitionMode, MC_BUFFERED_MODE_ENUM bufferedMode, NC_MOTION_TABLE_TYPE_ENUM tableType,
			MC_COORD_SYSTEM_ENUM coordSystem, UInt32 maxPoints, UInt32 underflowThreashold, UInt16 refAxis, UInt16 dimension, Byte isDynamicMode, Byte isPosAbsolute, Byte isCyclic, Byte superImposed, Byte execute)
		{
			var inParam = new InitTableArgsIN();
			transitiomParams.CopyTo(inParam.TransitiomParameter, 0);
			inParam.TransitionMode = transitionMode;
			inParam.BufferMode = bufferedMode;
			inParam.TableType = tableType;
			inParam.CoordSystem = coordSystem;
			inParam.MaxNumberOfPoints = maxPoints;
			inParam.UnderflowThreshold = underflowThreashold;
			inParam.ReferencedAxis = refAxis;
			inParam.Dimension = dimension;
			inParam.IsDynamicMode = isDynamicMode;
			inParam.IsPosAbsolute = isPosAbsolute;
			inParam.IsCyclic = isCyclic;
			inParam.SuperImposed = superImposed;
			inParam.Execute = execute;

			IOutParam outParam = new DefaultOutputFBArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputFBArgs;
			if (o == null) {
				MMCException.Throw(hndl, "InitTable Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "InitTable Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			return o.Hndl;
		}

		/// <summary>
		/// This function intializes all relevant attributes such as Dim, is Cyclic yet Online
		/// </summary>
		public static UInt32 InitTableEx(Int32 hndl, Double constVelocity, Double constTime, MC_BUFFERED_MODE_ENUM bufferMode, NC_MOTION_TABLE_TYPE_ENUM tableType, MC_COORD_SYSTEM_ENUM coordSystem, NC_ONLINE_SPLINE_MODE_ENUM splineMode, UInt32 maxNumberOfPoints, UInt32 underflowThreshold, UInt16 referencedAxis,
			UInt16 dimension, bool isDynamicMode, bool isPosAbsolute, bool isCyclic, bool superimposed, bool execute)
		{
			var inParam = new InitTableExArgsIn(constVelocity, constTime,
				bufferMode, tableType, coordSystem, splineMode, maxNumberOfPoints, underflowThreshold, referencedAxis, dimension,
				(Byte)(isDynamicMode ? 0x01 : 0x0), (Byte)(isPosAbsolute ? 0x01 : 0x0), (Byte)(isCyclic ? 0x01 : 0x0), (Byte)(superimposed ? 0x01 : 0x0), (Byte)(execute ? 0x01 : 0x0));

			IOutParam outParam = new DefaultOutputFBArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputFBArgs;
			if (o == null) {
				MMCException.Throw(hndl, "InitTableEx Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
				return 0;
			}
			if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "InitTableEx Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
				return 0;
			}
			return o.Hndl;
		}

		#endregion

		/// <summary>
		/// This command causes a sine wave generator to commence. The user sets the mode of operation,
		/// 2nd harmonic on or off, the amplitude of the wave, and the adjustment of amplitude, frequency and the offset. 
		/// </summary>
		public static void SineGeneratorStart(Int32 hndl, SIN_GEN_TYPE_ENUM sineGenType, Double amp, Double ampRate, Double freq, Double freqRate, Double offset, Double offsetRate)
		{
			var inParam = new SineGeneratorArgsIn(SIN_GEN_CMD_ENUM.SIN_GEN_START, sineGenType);
			inParam.Amp = amp;
			inParam.AmpRate = ampRate;
			inParam.Freq = freq;
			inParam.FreqRate = freqRate;
			inParam.Offset = offset;
			inParam.OffsetRate = offsetRate;

			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "SineGeneratorStart Exception", inParam.CommandID, GetDestinationAddress(hndl), String.Empty, 0, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			else if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "SineGeneratorStart Exception", inParam.CommandID, GetDestinationAddress(hndl), String.Empty, 0, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		/// <summary>
		/// This command causes a sine wave generator to stop. 
		/// </summary>
		public static void SineGeneratorStop(Int32 hndl, SIN_GEN_TYPE_ENUM sineGenType, Double ampRate, Double freq, Double freqRate, Double offset, Double offsetRate)
		{
			SineGeneratorStop(hndl, SIN_GEN_CMD_ENUM.SIN_GEN_STOP, sineGenType, ampRate, freq, freqRate, offset, offsetRate);
		}

		/// <summary>
		/// This command causes a sine wave generator to stop immedaitly. The user sets the mode of operation,
		/// 2nd harmonic on or off, the amplitude of the wave, and the adjustment of amplitude, frequency and the offset. 
		/// </summary>
		public static void SineGeneratorStopImmediately(Int32 hndl, SIN_GEN_TYPE_ENUM sineGenType, Double ampRate, Double freq, Double freqRate, Double offset, Double offsetRate)
		{
			SineGeneratorStop(hndl, SIN_GEN_CMD_ENUM.SIN_GEN_STOP_IMM, sineGenType, ampRate, freq, freqRate, offset, offsetRate);
		}

		/// <summary>
		/// This command sends the given stop command to the sine wave generator. 
		/// </summary>
		internal static void SineGeneratorStop(Int32 hndl, SIN_GEN_CMD_ENUM sineGenCmd, SIN_GEN_TYPE_ENUM sineGenType, Double ampRate, Double freq, Double freqRate, Double offset, Double offsetRate)
		{
			var inParam = new SineGeneratorArgsIn(sineGenCmd, sineGenType);
			inParam.AmpRate = ampRate;
			inParam.Freq = freq;
			inParam.FreqRate = freqRate;
			inParam.Offset = offset;
			inParam.OffsetRate = offsetRate;

			IOutParam outParam = new DefaultOutputArgs();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as DefaultOutputArgs;
			if (o == null) {
				MMCException.Throw(hndl, "SineGeneratorStop Exception", inParam.CommandID, GetDestinationAddress(hndl), String.Empty, 0, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			else if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "SineGeneratorStop Exception", inParam.CommandID, GetDestinationAddress(hndl), String.Empty, 0, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
		}

		/// <summary>
		/// Obtains the position mode as well as which axes are in un/wrapped mode
		/// </summary>
		public static void GetProfileConditioningMode(Int32 hndl, out ProfileConditioningDataForAxis[] data, out Int32 numberOfActiveAxes)
		{
			var inParam = new GetProfileConditioningArgsIN();
			IOutParam outParam = new GetProfileConditioningArgsOUT();

			SendMessage(hndl, inParam, ref outParam);
			var o = outParam as GetProfileConditioningArgsOUT;
			if (o == null) {
				MMCException.Throw(hndl, "GetProfileConditioningMode Exception", inParam.CommandID, GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
			}
			else if (o.ErrorID != 0) {
				MMCException.Throw(hndl, "GetProfileConditioningMode Exception", inParam.CommandID, GetDestinationAddress(hndl), String.Empty, 0, LibraryErrors.NoError, (MMCErrors)o.ErrorID, o.Status, inParam.DataOut());
			}
			data = o.Data;
			numberOfActiveAxes = (int)o.NumberOfActiveAxes;
		}

		#endregion
	}
}

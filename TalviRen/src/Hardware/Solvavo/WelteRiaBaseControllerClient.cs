using TalviRen.Datastruct;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;

namespace TalviRen.Hardware.Solvavo
{
	/// <summary>
	/// Provides methods encapsulating control of a WelteRia Base or Series5 Controller.
	/// </summary>
    /// <remarks><para>References found req_welteria_base_command_methodology.doc.</para>
    /// <para>All methods in this class are safe to multithread, however, communication
    /// with provided AuxCommSession objects is not. AuxCommSession provides the
    /// multithreading. Thus, if you want to spawn multiple threads of WelteRiaBaseControllerClient, 
    /// you need to provide a separate AuxCommSession object for each one.
    /// </para>
    /// </remarks>
	public class WelteRiaBaseControllerClient
	{
		/// <summary>
		/// Series5 and OTA share the same default address, so GetDefaultIP returns the same string
		/// for both.
		/// </summary>
		public const string DEFAULT_IP_SERIES5_CONTROLLER = "192.168.10.60";
		public const string DEFAULT_IP_OTA_CONTROLLER = "192.168.10.60";
		public const string DEFAULT_IP_BASE_CONTROLLER = "192.168.10.61";

        protected AuxCommSession _auxComm;

		#region SET/GET Network Config Commands (From OTA Drfibe Command doc)
		public enum EthernetAddressAsignmentMethod
		{
			Static,
			Dhcp
		}

		public const byte NETMODE_DHCP = 0xFF;
		public const byte NETMODE_STATIC = 0x00;
		#endregion


        #region Boilerplate

        /// <summary>
        /// Get DEFAULT_IP_SERIES5_CONTROLLER or DEFAULT_IP_BASE_CONTROLLER.		
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
		public static string GetDefaultIP(AuxAddress address)
		{
			// Any address other than the three controllers is rejected rather than given a guess.
			if (address == AuxAddress.Series5Controller)
				return DEFAULT_IP_SERIES5_CONTROLLER;
			else if (address == AuxAddress.OtaController)
				return DEFAULT_IP_OTA_CONTROLLER;
            else if (address == AuxAddress.WelteRiaBaseController)
				return DEFAULT_IP_BASE_CONTROLLER;
			else
				throw new ArgumentException("Unrecognized controller address: " + address.ToString());
		}


        /// <summary>
        /// The address of the controller that commands are sent to.
        /// </summary>
        public AuxAddress Address { get; set; }

        /// <summary>
        /// The session is held, not copied; every call on this client goes through it, so one
        /// session must not be shared across threads.
        /// </summary>
        public WelteRiaBaseControllerClient(AuxCommSession commSession) : this(commSession, AuxAddress.OtaController)
        {
        }

        public WelteRiaBaseControllerClient(AuxCommSession commSession, AuxAddress address)
		{
			_auxComm = commSession;
			Address = address;
        }
        #endregion

        #region Implementation of WelteRiaBaseControllerClient
        public AuxVersion GetVersion()
		{
			// Expects exactly 4 data bytes in the reply.
			AuxPacket resp = _auxComm.SendReceiveRetry(Address, SolvavoCommand.GET_VERSION, 4);
			AuxVersion result = AuxVersion.FromPacket(resp);

			return result;
        }


        public AuxVersion GetVersionExtended(AuxAddress address)
		{
			// The extra data byte 2 asks for the extended form, which replies with 8 bytes instead
			// of 4.
			AuxPacket resp = _auxComm.SendReceiveRetry(address, SolvavoCommand.GET_VERSION, 8, 
												(byte)2);
			AuxVersion result = AuxVersion.FromPacket(resp);

			return result;
        }
        /// <summary>
        /// Same as GetVersionExtended(AuxAddress address), except this implementation defaults to
        /// using Address as the target.
        /// </summary>
        /// <returns></returns>
		public AuxVersion GetVersionExtended()
		{
			return GetVersionExtended(Address);
		}

		public EthernetAddressAsignmentMethod GetAddressAssignmentMethod()
		{
			// The reply is one mode byte: 0xFF means DHCP and 0x00 means static; any other value
			// throws.
			AuxPacket resp = _auxComm.SendReceiveRetry(Address, SolvavoCommand.CMD_NETMODE, 1);

			byte mode = resp.DataBytes[0];
			if (mode == NETMODE_DHCP)
				return EthernetAddressAsignmentMethod.Dhcp;
			else if (mode == NETMODE_STATIC)
				return EthernetAddressAsignmentMethod.Static;
			else
				throw new Exception(string.Format("Unrecognized network mode: {0:X2}", mode));
		}

		public void SetAddressAssignmentMethod(EthernetAddressAsignmentMethod method)
		{
			byte mode;
			// Any value other than Dhcp is sent as static.
			if (method == EthernetAddressAsignmentMethod.Dhcp)
				mode = NETMODE_DHCP;
			else
				mode = NETMODE_STATIC;

			// The int array is passed instead of a plain reply length, so the call accepts a reply
			// of either 0 or 1 data bytes.
			_auxComm.SendReceiveRetry(Address, SolvavoCommand.CMD_NETMODE, new int[] { 0, 1 }, mode);
		}

        public void GetStaticIpConfig(out string ipAddress, out string netMask, out string gateway)
        {
            // The reply is 12 bytes: address, mask and gateway, four bytes each, least significant
            // octet first.
            AuxPacket resp = _auxComm.SendReceiveRetry(Address,
                                                       SolvavoCommand.CMD_NETSTATIC, 12);

            byte[] b = resp.DataBytes.ToArray();

            // The bytes are reversed, so 0x3C,0x0A,0xA8,0xC0 reads as 192.168.10.60.
            ipAddress = string.Format("{0}.{1}.{2}.{3}", b[3], b[2], b[1], b[0]);
            netMask = string.Format("{0}.{1}.{2}.{3}", b[7], b[6], b[5], b[4]);
            gateway = string.Format("{0}.{1}.{2}.{3}", b[11], b[10], b[9], b[8]);
        }

        /// <summary>
        /// Only the address comes from the caller; the mask and gateway are always the fixed values
        /// below.
        /// </summary>
        public void SetStaticIp(string ipStr)
        {
            // Parse throws on a malformed string; an IPv6 string would give 16 bytes, and only the
            // first four of them would be sent.
            System.Net.IPAddress ip = System.Net.IPAddress.Parse(ipStr);
            byte[] ipBytes = ip.GetAddressBytes();

            System.Net.IPAddress netMask = System.Net.IPAddress.Parse("255.255.255.0");
            byte[] netMaskBytes = netMask.GetAddressBytes();

            byte[] gatewayBytes = System.Net.IPAddress.Parse("192.168.1.1").GetAddressBytes();

            // Each group is written in reverse octet order, matching what GetStaticIpConfig reads
            // back.
            byte[] d = new byte[] 
            {   ipBytes[3], ipBytes[2], ipBytes[1], ipBytes[0],     // Ip
                netMaskBytes[3], netMaskBytes[2], netMaskBytes[1], netMaskBytes[0],    //NetMask
                gatewayBytes[3], gatewayBytes[2], gatewayBytes[1], gatewayBytes[0] };  //Gateway

             _auxComm.SendReceiveRetry(Address, SolvavoCommand.CMD_NETSTATIC,
                                             new int[] { 0, 1 }, d);
        }


		/// <summary>
		/// Get the address the OTA via the QNX "Network Manager" rather than asking
		/// the OTA internal storage what it is.  This will tell you the true address,
		/// not a potentially stale configuration.
		/// </summary>
		/// <returns></returns>
		public string GetActualIpAddress()
		{
			// Unlike GetStaticIpConfig, these four bytes are already in dotted order and are not
			// reversed.
			AuxPacket resp = _auxComm.SendReceiveRetry(Address, SolvavoCommand.CMD_IPADDR, 4);
			byte[] b = resp.DataBytes.ToArray();

			string result = string.Format("{0}.{1}.{2}.{3}", b[0], b[1], b[2], b[3]);
			return result;
		}

		/// <summary>
		/// Controller redirects requests for two particular ports to new addresses.  Returns the port number of the port inside the controller.
		/// </summary>
		/// <param name="axisNumber"></param>
		/// <returns></returns>
		public int GetPort(byte axisNumber)
		{
            AuxPacket resp = _auxComm.SendReceiveRetry(Address,
													   SolvavoCommand.CMD_NETPORT, 4, axisNumber);
			// The port comes back as a 4-byte little-endian integer.
			EndianBitConverter bc = new EndianBitConverter(Endianness.LittleEndian);
			int result = bc.BytesToInt32(resp.DataBytes.ToArray(), 0);

			return result;
		}


		public byte[] GetMacAddress()
		{
			AuxPacket resp = _auxComm.SendReceiveRetry(Address, SolvavoCommand.CMD_MACADDR, 6);
            return resp.DataBytes.ToArray();
		}

        /// <summary>
        /// Get the unique serial number for this controller.
        /// Available in both Base Controller AND Series 5 Controller.
        /// </summary>
        /// <returns></returns>
		public byte[] GetSerialNumber()
		{
			AuxPacket resp = _auxComm.SendReceiveRetry(Address, SolvavoCommand.CMD_DEVSERNO, 4);
            return resp.DataBytes.ToArray();
		}

        /// <summary>
        /// Set the unique serial number for this controller.
        /// Available in both Base Controller AND Series 5 Controller.
        /// </summary>
        /// <returns></returns>
        public byte[] SetSerialNumber(byte[] serialNumber4Bytes)
        {
            // A reply length of 0 means the controller sends no data back, so the returned array
            // is expected to be empty.
            AuxPacket resp = _auxComm.SendReceiveRetry(Address, SolvavoCommand.CMD_DEVSERNO, 0, serialNumber4Bytes);
            return resp.DataBytes.ToArray();
        }

        /// <summary>
        /// The MAC address programmed into the controller's hardware settings (CMD_DEVMACADDR);
        /// GetMacAddress gives the one in use.
        /// </summary>
        public byte[] GetProgrammedMacAddress()
        {
            return _auxComm.SendReceiveRetry(Address, SolvavoCommand.CMD_DEVMACADDR, 6).DataBytes.ToArray();
        }

        /// <summary>
        /// Writes the 6-byte MAC address; the controller answers CMD_ERR_LOCKED (thrown as a
        /// WelteRiaResponseException) while its hardware settings are locked.
        /// </summary>
        public void SetProgrammedMacAddress(byte[] macAddress6Bytes)
        {
            WelteRiaEepromClientHelper.ThrowOnError(_auxComm.SendReceiveRetry(Address, SolvavoCommand.CMD_DEVMACADDR, 1, macAddress6Bytes));
        }

        public void UnlockHardwareSettings()
        {
            WelteRiaEepromClientHelper.ThrowOnError(_auxComm.SendReceiveRetry(Address, SolvavoCommand.CMD_DEVLOCK, 1, 0));
        }

        public void LockHardwareSettings()
        {
            WelteRiaEepromClientHelper.ThrowOnError(_auxComm.SendReceiveRetry(Address, SolvavoCommand.CMD_DEVLOCK, 1, 1));
        }

        /// <summary>
        /// 0 while the hardware settings (MAC address, serial number) are unlocked.
        /// </summary>
        public byte GetHardwareLockStatus()
        {
            return _auxComm.SendReceiveRetry(Address, SolvavoCommand.CMD_DEVLOCK, 1).DataBytes[0];
        }

        /// <summary>
        /// Show the WelteRia Base Controller that all further interaction will be with a programmer
        /// device.
        /// </summary>
        public void PrepareForReprogramming()
        {
            PrepareForReprogramming(Address, true);
        }

        /// <summary>
        /// Broadcast enter reprogramming mode. This stops all applications and allows programming.
        /// </summary>
        /// <param name="boardAddress">This parameter has no bearing on the binary image. It is only so
        /// the optional peek responses can be filtered.</param>
		public void PrepareForReprogramming(AuxAddress boardAddress, bool closeBaseConnection)
        {
            // The packet is built here and written raw, because SendReceiveRetry would wait for a
            // reply that never comes.
            AuxPacket prepPacket = new AuxPacket(AuxAddress.Computer, boardAddress,
                                                 SolvavoCommand.PROGRAMMER_ENABLE);
            byte[] prepBytes = prepPacket.ToBytes().ToArray();

            // This packet does not expect any response, so the bytes are written one at a time
            // and a failure while writing the last byte is only logged.
            for (int i = 0; i < prepBytes.Length-1; i++)
            {
                _auxComm.WriteByte(prepBytes[i]);
            }

            try
            {
                _auxComm.WriteByte(prepBytes[prepBytes.Length-1]);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(
                    "Warning: last byte in PrepareForReprogramming() threw: " + ex.ToString());
            }

            // The connection is closed only if requested; the board stops its applications after
            // this, so the link cannot be reused for ordinary commands.
            if (closeBaseConnection)
                _auxComm.KillConnection();
        }

        public AuxAddress GetControllerAddress(out AuxVersion firmwareVersion)
        {
			// Sender checking is turned off because a broadcast reply comes from an address not
			// yet known; the finally block restores the caller's setting even if the call throws.
			bool verifyResponses = _auxComm.VerifyResponseSenderAddress;
			try
			{
				_auxComm.VerifyResponseSenderAddress = false;
				// The sender of the first reply becomes the result, so with several boards
				// answering, only one of them is reported.
				AuxPacket resp = _auxComm.SendReceiveRetry(AuxAddress.Broadcast, SolvavoCommand.GET_VERSION, 4);
				AuxAddress result = resp.SourceAddress;
				firmwareVersion = AuxVersion.FromPacket(resp);
				return result;
			}
			finally
			{
				_auxComm.VerifyResponseSenderAddress = verifyResponses;
			}            
        }

        public AuxAddress GetControllerAddressExtendedBUGGY(out AuxVersion firmwareVersion)
        {
			bool verifyResponses = _auxComm.VerifyResponseSenderAddress;
			try
			{
				_auxComm.VerifyResponseSenderAddress = false;
				AuxPacket resp = _auxComm.SendReceiveRetry(AuxAddress.Broadcast, SolvavoCommand.GET_VERSION, 8, 
														   (byte)2);
				AuxAddress result = resp.SourceAddress;
				firmwareVersion = AuxVersion.FromPacket(resp);
				return result;
			}
			finally
			{
				_auxComm.VerifyResponseSenderAddress = verifyResponses;
			}            
		}

        /// <summary>
        /// Broadcasts a GET_VERSION packet which populates firmwareVersion if there is only 
        /// a single board that responds.  The return value is true if CAN Bus version is detected.
        /// </summary>
        /// <remarks>Several warnings:
        ///     - This code doesn't (yet) do anything to distinguish between an
        /// echo of the sent GET_VERSION packet, and a response from the passthru/btm.
        /// This appears to be working okay, but that could be luck.  Probably should
        /// sniff the ifname attribute to make sure we don't echo our own transmit command.
        /// 
        /// 	- Also this code currently also only reads 1 response from the UartSniffer session, this means that if the passthru/btm code ever disappears, then we could use the BaseController's GET_VERSION packet.</remarks>
        /// <param name="passthruVersion"></param>
        /// <returns></returns>
        public bool LookForPassthruDevice(AuxAddress passthruAddress, out AuxVersion passthruVersion)
        {
            // This default value is left in place when the method returns false.
            passthruVersion = new AuxVersion();

            // Both requests are sent before anything is read, so the order of the replies decides
            // the result: the passthru device answering first means it is present.
            _auxComm.SendPacket(AuxAddress.Computer, passthruAddress, SolvavoCommand.GET_VERSION, (byte)2);
            _auxComm.SendPacket(AuxAddress.Computer, Address, SolvavoCommand.GET_VERSION);

            // Each read waits up to 5000 ms; a null result means nothing arrived in that time.
            AuxPacket first = _auxComm.ReadNextValidPacket(5000);
            if (first == null)
                throw new TimeoutException("Timed out waiting for response while querying passthru device " + passthruAddress.ToString());

            // Was the first response the WelteRia Base? If yes, then the passthru device did not respond
            // within the timeout window. (And hopefully, the BaseController response does not
            // get returned.)
            if (first.SourceAddress == Address && first.ReceiverAddress == AuxAddress.Computer && first.HasGoodChecksum 
                && first.Command == SolvavoCommand.GET_VERSION)
            {
                return false;
            }

            // Else was the first response from the passthru device?
            if (first.SourceAddress == passthruAddress && first.ReceiverAddress == AuxAddress.Computer && first.HasGoodChecksum
                && first.Command == SolvavoCommand.GET_VERSION)
            {
                passthruVersion = AuxVersion.FromPacket(first);
            }
            else
            {
                // Unexpected response. Maybe the response came from a controller between the AuxVision computer
                // and the passthru device.
                throw new InvalidOperationException("Unexpected first response while querying passthru device: " + first);
            }

            // With the passthru device found, the base reply must follow, so that it is consumed
            // and not left for the next read.
            AuxPacket second = _auxComm.ReadNextValidPacket(5000);
            if (second == null)
                throw new TimeoutException("Timed out waiting for second response while querying passthru device " + passthruAddress.ToString());

            if (!(second.SourceAddress == Address && second.ReceiverAddress == AuxAddress.Computer && second.HasGoodChecksum
                && second.Command == SolvavoCommand.GET_VERSION))
            {
                throw new InvalidOperationException("Unexpected second response while querying passthru device: " + second);
            }

            return true;
        }

        #endregion
    }
}

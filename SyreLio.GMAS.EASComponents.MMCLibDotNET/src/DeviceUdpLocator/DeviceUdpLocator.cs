/*
 * Finds devices on the local networks by UDP broadcast. FetchDevices collects the IPv4 addresses
 * of the Ethernet and Wi-Fi adapters and starts one Listener on port 5657 for each address. It
 * then broadcasts a 48-byte DataObject request from each address, waits for the timeout, closes
 * the listeners, and merges and sorts their replies. Each Listener runs a background thread that
 * keeps unique matching replies as IpAddressIdentity records. Listeners are started before any
 * request is sent so that early replies are not missed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DeviceUdpLocator
{
	#region UdpLocator
	//==========================================================================================
	// Class UdpLocator
	//==========================================================================================
	internal class UdpLocator
	{
		internal const string GoldType = "GOLD";
		internal const string GoldTitanType = "TITAN";
		internal const string GmasType = "GMAS";
		internal const string HerculesType = "Hercules";

		internal static List<IpAddressIdentity> LocateGmasDevices(int timeout)
		{
			return FetchDevices(GmasType, timeout);
		}

		internal static List<IpAddressIdentity> LocateGoldDrives(int timeout)
		{
			return FetchDevices(GoldType, timeout);
		}

		/// <summary>
		/// Returns null when no adapter address is found; otherwise it returns a sorted list, which
		/// may be empty. For GMAS the request goes out twice per adapter, once in each byte order.
		/// </summary>
		internal static List<IpAddressIdentity> FetchDevices(string deviceType, int timeout)
		{
			List<Listener> listeners = new List<Listener>();
			Listener listener;
			List<IPAddress> nicAddresses = GetAllNicIp();

			if (nicAddresses.Count == 0)
				return null;

			// Start ipAddresses listeners
			foreach (IPAddress nicIp in nicAddresses)
			{
				listener = new Listener(deviceType);
				listener.Start(nicIp);
				listeners.Add(listener);
			}

			// Broadcasting
			foreach (IPAddress nicIp in nicAddresses)
			{
				Send(nicIp, deviceType, false);

				// A reply to the little-endian request begins with the word 0x8000, which the
				// listener records as a Hercules device.
				if (string.Compare(deviceType, GmasType, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					Send(nicIp, deviceType, true);
				}
			}

			// Sleep
			Thread.Sleep(timeout);

			// Stop sniffing
			foreach (Listener stopListener in listeners)
				stopListener.Stop();

			// Aggregate results from each listener
			List<IpAddressIdentity> aggregated = new List<IpAddressIdentity>();

			foreach (Listener resultListener in listeners)
			{
				if (resultListener.ResultsCount != 0)
					aggregated.AddRange(resultListener.GetResults());
			}

			return SortDevices(aggregated);
		}

		internal static void Send(IPAddress nicIp, string deviceType, bool littleEndian)
		{
			Send(nicIp, IPAddress.Broadcast, deviceType, littleEndian);
		}

		/// <summary>
		/// Binds to the adapter address on port 5657 with address reuse, so it can share the port
		/// with that adapter's Listener. Any failure is swallowed, and a failed send simply
		/// produces no replies.
		/// </summary>
		internal static void Send(IPAddress nicIp, IPAddress destIp, string deviceType, bool littleEndian)
		{
			try
			{
				UdpClient client;
				IPEndPoint rep;
				IPEndPoint lep;

				byte[] sendBytes;

				client = new UdpClient();

				client.ExclusiveAddressUse = false;
				client.Client.SetSocketOption(SocketOptionLevel.Socket,
				SocketOptionName.ReuseAddress, true);

				lep = new IPEndPoint(nicIp, UdpLocatorConsts.SendPort);

				client.Client.Bind(lep);

				rep = new IPEndPoint(destIp, UdpLocatorConsts.SendPort);

				sendBytes = new DataObject(deviceType, littleEndian).ToBytes();

				client.Send(sendBytes, sendBytes.Length, rep);

				client.Close();
			}
			catch { }
		}

		/// <summary>
		/// Takes only Wireless80211 and Ethernet interfaces, and from those only IPv4 unicast
		/// addresses. Operational status is not checked. An exception ends the scan and returns
		/// whatever was gathered up to that point.
		/// </summary>
		internal static List<IPAddress> GetAllNicIp()
		{
			List<IPAddress> nicAddresses = new List<IPAddress>();
			try
			{
				IEnumerator<NetworkInterface> enumerator = ((IEnumerable<NetworkInterface>)NetworkInterface.GetAllNetworkInterfaces()).GetEnumerator();

				while (enumerator.MoveNext() == true)
				{
					NetworkInterface nic = enumerator.Current;

					if (nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ||
						nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
					{
						IEnumerator<UnicastIPAddressInformation> enumerator2 = nic.GetIPProperties().UnicastAddresses.GetEnumerator();

						while (enumerator2.MoveNext() == true)
						{
							UnicastIPAddressInformation nicInfo = enumerator2.Current;

							if (nicInfo.Address.AddressFamily == AddressFamily.InterNetwork)
							{
								nicAddresses.Add(nicInfo.Address);
							}
						}
					}
				}
			}
			catch { }

			return nicAddresses;
		}

		internal static List<IpAddressIdentity> SortDevices(List<IpAddressIdentity> list)
		{
			if (list == null)
				return null;

			Comparison<IpAddressIdentity> comp =
				new Comparison<IpAddressIdentity>(
				delegate(IpAddressIdentity ip1, IpAddressIdentity ip2)
				{
					return string.Compare(ip1.DeviceIpAddress.ToString(), ip2.DeviceIpAddress.ToString(), StringComparison.InvariantCultureIgnoreCase);
				});

			list.Sort(comp);
			return list;
		}
	}
	#endregion

	#region Listener
	//==========================================================================================
	// Class Listener
	//==========================================================================================
	internal class Listener
	{
		/// <summary>
		/// Created by the worker thread and closed by Stop on the caller's thread.
		/// </summary>
		private UdpClient client;
		private Thread worker;
		private List<IpAddressIdentity> results;
		private bool stopping;
		private readonly string deviceType;
		/// <summary>
		/// Handshake that lets Start wait until the worker has bound its socket or has failed.
		/// </summary>
		private readonly ManualResetEvent startEvent;

		internal Listener(string deviceType)
		{
			startEvent = new ManualResetEvent(false);
			this.deviceType = deviceType;
		}

		/// <summary>
		/// Each call replaces the result list. WaitOne returns once the socket is bound, or once
		/// binding has failed and the catch has set the event.
		/// </summary>
		internal void Start(IPAddress nicIp)
		{
			results = new List<IpAddressIdentity>();
			stopping = false;
			startEvent.Reset();
			worker = new Thread(new ParameterizedThreadStart(StartListening));
			worker.IsBackground = true;
			worker.Start(nicIp);
			startEvent.WaitOne(); // make sure that listener thread is running
		}

		/// <summary>
		/// Receive blocks until a packet arrives. Stop closes the client, which makes Receive
		/// throw, and the catch then ends the thread. Any other exception ends listening in the
		/// same way.
		/// </summary>
		private void StartListening(object nicIp)
		{
			try
			{
				client = new UdpClient();

				client.ExclusiveAddressUse = false;
				client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

				IPEndPoint localEP = new IPEndPoint(nicIp as IPAddress, 5657);
				client.Client.Bind(localEP);

				startEvent.Set(); // inform main thread that we are ready to receive udp packets

				while (!stopping)
				{
					IPEndPoint remoteEP = new IPEndPoint(IPAddress.Any, 5657);

					byte[] receiveBytes = client.Receive(ref remoteEP);

					string result = string.Empty;

					// Maps each byte to the char with the same value, so the type names can be
					// searched as text.
					for (int i = 0; i < receiveBytes.Length; i++)
						result += (char)receiveBytes[i];

					int pos1 = result.IndexOf(deviceType);
					int pos2 = -1;

					// A match at position 0 is ignored. The request itself carries the type only
					// once, at byte 8, so a looped-back request gives pos1 == pos2 and is
					// rejected.
					if (pos1 > 0)
						pos2 = result.LastIndexOf(deviceType);

					// For GOLD, a reply with only one GOLD is still accepted if it also contains
					// TITAN. LastIndexOf returns -1 when TITAN is absent.
					if (pos2 == pos1 && deviceType == "GOLD")
						pos2 = result.LastIndexOf("TITAN");

					if (pos1 > 0 && pos2 > 0 && pos1 != pos2)
					{
						// Duplicates are judged by both the device address and the adapter
						// address. A device seen through two adapters therefore yields two
						// records.
						bool deviceExits = false;

						// Add unique UDP Driver response

						foreach (IpAddressIdentity identity in results)
							if (identity.DeviceIpAddress.ToString().Equals(remoteEP.Address.ToString()) && identity.NicIpAddress.ToString() == localEP.Address.ToString())
							{
								deviceExits = true;
								break;
							}

						if (deviceExits == false)
						{
							// extract driver id for GOLD devices
							if (string.Compare(deviceType, UdpLocator.GoldType, StringComparison.InvariantCultureIgnoreCase) == 0) // GOLD
							{
								// Bytes 29..32 are reversed before conversion, so on a
								// little-endian host they are read as big-endian. For example, 00
								// 00 01 02 becomes {02,01,00,00}, which is 0x102 or "258".
								results.Add(
									new IpAddressIdentity(
											remoteEP.Address,
											localEP.Address,
											GetDriveSerialNumber(new byte[] { receiveBytes[32], receiveBytes[31], receiveBytes[30], receiveBytes[29] })));
							}
							else
							{
								// BitConverter reads in host order. On a little-endian host, first
								// bytes 00 80 give 0x8000, matching the FunctionId of the
								// little-endian request.
								bool littleEndian = BitConverter.ToUInt16(receiveBytes, 0) == 0x8000;
								string id = littleEndian ? UdpLocator.HerculesType : deviceType; // found new device (Hercules) using new parser
								results.Add(new IpAddressIdentityEx(remoteEP.Address, localEP.Address, id, littleEndian));
							}
						}
					}
				}
			}
			catch
			{
				startEvent.Set(); // thread is started and no reason to wait anymore, exit this thread
			}
		}

		/// <summary>
		/// Returns "0" if the conversion throws, for example when fewer than four bytes are passed.
		/// </summary>
		internal string GetDriveSerialNumber(byte[] arr)
		{
			string ans;
			try
			{
				ans = BitConverter.ToUInt32(arr, 0).ToString(CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				ans = "0";
			}

			return ans;
		}

		/// <summary>
		/// Sets the flag first, then closes the socket to unblock Receive. If the client was never
		/// created, the resulting exception is swallowed.
		/// </summary>
		internal void Stop()
		{
			try
			{
				stopping = true;
				client.Close();
			}
			catch { }
		}

		/// <summary>
		/// Reports 0 before Start has created the list.
		/// </summary>
		internal int ResultsCount
		{
			get
			{
				if (results == null)
					return 0;
				return results.Count;
			}
		}

		/// <summary>
		/// Returns the listener's own list object.
		/// </summary>
		internal List<IpAddressIdentity> GetResults()
		{
			return results;
		}
	}
	#endregion

	#region IpAddressIdentity
	//==========================================================================================
	// Class IpAddressIdentity
	//==========================================================================================
	public class IpAddressIdentity
	{
		public readonly IPAddress DeviceIpAddress;
		public readonly IPAddress NicIpAddress;
		public string DeviceId;

		public IpAddressIdentity(IPAddress deviceIpAddress, IPAddress nicIpAddress, string deviceId)
		{
			this.DeviceIpAddress = deviceIpAddress;
			this.NicIpAddress = nicIpAddress;
			this.DeviceId = deviceId;
		}

		public IpAddressIdentity(IPAddress deviceIpAddress, IPAddress nicIpAddress) :
			this(deviceIpAddress, nicIpAddress, "")
		{ }

		/// <summary>
		/// Equality uses the device and adapter addresses only, and DeviceId is ignored. Because
		/// the types must match exactly, an IpAddressIdentity and an IpAddressIdentityEx with the
		/// same addresses are unequal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			if (GetType() != obj.GetType())
				return false;

			IpAddressIdentity o = (IpAddressIdentity)obj;
			return (object.Equals(DeviceIpAddress, o.DeviceIpAddress) && object.Equals(NicIpAddress, o.NicIpAddress));
		}

		public override int GetHashCode()
		{
			// The sum of the two address hashes, consistent with Equals.
			return DeviceIpAddress.GetHashCode() + NicIpAddress.GetHashCode();
		}

		/// <summary>
		/// Handles null on either side before calling Equals.
		/// </summary>
		public static bool operator ==(IpAddressIdentity objA, IpAddressIdentity objB)
		{
			if (object.Equals(objA, null) && object.Equals(objB, null))
				return true;
			if (object.Equals(objA, null) || object.Equals(objB, null))
				return false;

			return objA.Equals(objB);
		}

		public static bool operator !=(IpAddressIdentity objA, IpAddressIdentity objB)
		{
			return !(objA == objB);
		}
	}
	#endregion

	#region IpAddressIdentityEx
	//==========================================================================================
	// Class IpAddressIdentityEx
	//==========================================================================================
	public class IpAddressIdentityEx : IpAddressIdentity
	{
		/// <summary>
		/// True when the reply's first word read 0x8000; such devices get the Hercules id.
		/// </summary>
		public bool LittleEndian;

		public IpAddressIdentityEx(IPAddress deviceIpAddress, IPAddress nicIpAddress, string deviceId, bool littleEndian) :
			base(deviceIpAddress, nicIpAddress, deviceId)
		{
			this.LittleEndian = littleEndian;
		}

		public IpAddressIdentityEx(IPAddress deviceIpAddress, IPAddress nicIpAddress) :
			this(deviceIpAddress, nicIpAddress, "", false)
		{ }
	}
	#endregion

	#region DataObject
	//==========================================================================================
	// Class DataObject
	//==========================================================================================
	internal class DataObject
	{
		private ushort FunctionId;
		private ushort IdNumerator;
		private ushort DataSize;
		private ushort Spare;

		private string data;

		/// <summary>
		/// When littleEndian is false, each value is byte-swapped so that BitConverter writes it
		/// big-endian on a little-endian host. For example, 0x8000 goes out as bytes 80 00 instead
		/// of 00 80.
		/// </summary>
		public DataObject(string deviceType, bool littleEndian)
		{
			this.FunctionId = littleEndian ? (ushort)0x8000 : swap(0x8000);
			this.IdNumerator = littleEndian ? (ushort)0x01 : swap(0x01);
			this.DataSize = littleEndian ? (ushort)0x04 : swap(0x04);
			this.data = deviceType;
		}

		/// <summary>
		/// Layout: bytes 0-1 FunctionId, 2-3 IdNumerator, 4-5 DataSize (4), 6-7 zero, 8-11 the
		/// first four ASCII characters of the type, and the rest zero. For example, "GMAS" fills
		/// bytes 8-11 with G, M, A, S. A type shorter than four characters makes BlockCopy throw,
		/// which Send swallows.
		/// </summary>
		public byte[] ToBytes()
		{
			byte[] bytes = new byte[48];

			// Notice am not going to worry about memory alignments ...
			byte[] tmp = BitConverter.GetBytes(FunctionId);

			bytes[0] = tmp[0];
			bytes[1] = tmp[1];

			tmp = BitConverter.GetBytes(IdNumerator);

			bytes[2] = tmp[0];
			bytes[3] = tmp[1];

			tmp = BitConverter.GetBytes(DataSize);

			bytes[4] = tmp[0];
			bytes[5] = tmp[1];

			bytes[6] = 0x00;
			bytes[7] = 0x00;

			Buffer.BlockCopy(
				Encoding.ASCII.GetBytes(data),
				0,
				bytes,
				8,
				4);

			return bytes;
		}

		/// <summary>
		/// Reverses the two bytes, so 0x0001 becomes 0x0100.
		/// </summary>
		private static ushort swap(ushort value)
		{
			byte[] data = new byte[2];

			byte[] tmp = BitConverter.GetBytes(value);

			data[0] = tmp[1];
			data[1] = tmp[0];

			return BitConverter.ToUInt16(data, 0);
		}
	}
	#endregion

	#region UdpLocatorConsts
	//==========================================================================================
	// Class UdpLocatorConsts
	//==========================================================================================
	internal static class UdpLocatorConsts
	{
		/// <summary>
		/// Listener binds the same port number, written there as the literal 5657.
		/// </summary>
		internal const int SendPort = 5657;
	}
	#endregion
}

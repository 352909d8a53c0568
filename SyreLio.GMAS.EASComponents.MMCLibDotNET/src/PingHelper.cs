/*
 * Checks whether a destination answers an ICMP echo by calling the Windows IP Helper ICMP
 * functions directly. The IsAddressAccessible overloads narrow from a connection handle, to host
 * and destination names, to IPv4 addresses, then retry SendPing up to a cycle count and report
 * true on the first successful reply. SendPing builds the native options, sends one echo through a
 * shared, lazily created ICMP handle and copies the result into its own PingReply type. In the
 * name and address overloads every failure, thrown exceptions included, becomes false.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Ping helper class
    /// </summary>
    public static class PingHelper
    {
        /// <summary>
        /// Default ping timeout
        /// </summary>
        public const int DefaultPingTimeout = 2000;
        /// <summary>
        /// Default ping cycles
        /// </summary>
        public const int DefaultPingCycles = 2;

        /// <summary>
        /// safe ping mode
        /// </summary>
        public static bool SafePingMode { get; set; }

        /// <summary>
        /// Leaves pings on the caller's thread until SafePingMode is switched on.
        /// </summary>
        static PingHelper()
        {
            SafePingMode = false;
        }

        /// <summary>
        /// Is the destination IP address accessible from the host IP address
        /// </summary>
        public static bool IsAddressAccessible(int mmcHandle, int timeout = DefaultPingTimeout, uint cycles = DefaultPingCycles)
        {
            // A handle with no connection gives null and the method returns false without sending
            // anything.
            var inst = MMCConnection.GetConnection(mmcHandle);
            if (inst == null )
                return false;
            return IsAddressAccessible(inst.HostAddress, inst.DestinationAddress, timeout, cycles);
        }

        /// <summary>
        /// Is the destination IP address accessible from the host IP address
        /// </summary>
        public static bool IsAddressAccessible(string hostAddress, string destAddress, int timeout = DefaultPingTimeout, uint cycles = DefaultPingCycles)
        {
            try
            {
                // The first IPv4 address of each name is used. A host with none gives null, which
                // leaves the source to the system; a destination with none makes SendPing throw,
                // and the catch below turns that into false.
                IPAddress hostIP = Array.Find(Dns.GetHostAddresses(hostAddress), a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);
                IPAddress destIP = Array.Find(Dns.GetHostAddresses(destAddress), a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);

                return IsAddressAccessible(hostIP, destIP, timeout, cycles);

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Is the destination IP address accessible from the host IP address
        /// </summary>
        public static bool IsAddressAccessible(IPAddress hostAddress, IPAddress destAddress, int timeout = DefaultPingTimeout, uint cycles = DefaultPingCycles)
        {
            try
            {
                // Each pass sends one echo; cycles is the number of attempts, so 0 returns false
                // without sending. With the defaults, an unreachable address costs up to two 2000
                // ms waits, about 4 s.
                while (cycles > 0)
                {
                    PingReply reply = null;
                    // SafePingMode runs the send on a task so the caller waits at most twice the
                    // timeout per attempt.
                    if (SafePingMode)
                    {
                        var t = new Task<PingReply>(() => SendPing(hostAddress, destAddress, timeout));
                        t.Start();
                        // If the task is still running, the method returns false at once and the
                        // remaining cycles are not tried. A fault in SendPing instead surfaces
                        // from Wait as an exception and reaches the catch.
                        if (!t.Wait(timeout * 2))
                        {
                            t.Dispose();
                            return false;
                        }
                        reply = t.Result;
                    }
                    else
                    {
                        reply = SendPing(hostAddress, destAddress, timeout);
                    }

                    if (reply != null && reply.Status == IPStatus.Success)
                    {
                        return true;
                    }

                    cycles--;
                }
                return false;
            }
            catch (System.Exception)
            {
                // Exceptions, including the ArgumentException SendPing throws for unusable
                // addresses, count as not accessible.
                return false;
            }
        }

        /// <summary>
        /// Send ping helper
        /// </summary>
        /// <param name="hostAddress"> host address</param>
        /// <param name="destAddress"> destination address</param>
        /// <param name="timeout">optional</param>
        /// <param name="buffer">optional</param>
        /// <param name="po">optional</param>
        public static PingReply SendPing(
            IPAddress hostAddress,
            IPAddress destAddress,
            int timeout = DefaultPingTimeout,
            byte[] buffer = null,
            PingOptions po = null)
        {
            if ((destAddress == null)
                || (destAddress.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
                || (destAddress.Equals(IPAddress.Any))
                || ((hostAddress != null) && (hostAddress.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)))
            {
                throw new ArgumentException();
            }

            var srcAddr = hostAddress != null ? BitConverter.ToUInt32(hostAddress.GetAddressBytes(), 0) : 0;
            var dstAddr = BitConverter.ToUInt32(destAddress.GetAddressBytes(), 0);
            var sendBuffer = buffer ?? new byte[0];
            // TTL defaults to 255 and becomes the caller's value when options are given; Flags is
            // 2 when DontFragment is set and 0 otherwise. Tos and the option data stay zero.
            var opt = new Interop.Option()
            {
                Ttl = (po == null) ? (byte)0xFF : (byte)po.Ttl,
                Flags = (byte)((po != null) ? (po.DontFragment ? 2 : 0) : 0),
            };

            // The reply buffer holds one reply structure followed by a copy of the echoed data, so
            // it grows with the request size, plus room for an ICMP error message.
            var replySize = Interop.ReplyMarshalLength + sendBuffer.Length + 8;

            // Unmanaged memory the native call writes the reply into; it is freed in the finally
            // block on every path, exceptions included.
            var replyBuffer = Marshal.AllocHGlobal(replySize);

            try
            {
                // This wall-clock start is only used for the round trip reported when the call
                // fails.
                var dt = DateTime.Now;
                var nativeCode = Interop.IcmpSendEcho2Ex(Interop.IcmpHandle,
                    IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, srcAddr, dstAddr,
                    sendBuffer, (short)sendBuffer.Length, ref opt, replyBuffer, replySize, timeout);
                // Read straight after the call, before any other native work can overwrite the
                // thread's last error.
                var lastError = Marshal.GetLastWin32Error();

                var roundTripTime = (DateTime.Now - dt);

                // Copy reply data from unmanaged memory buffer to a managed structure:
                var reply = (Interop.Reply)Marshal.PtrToStructure(replyBuffer, typeof(Interop.Reply));

                // Copy the user data from unmanaged memory to a managed buffer:
                byte[] data = null;
                if (sendBuffer.Length > 0)
                {
                    data = new byte[sendBuffer.Length];
                    // The echoed payload is taken from just after the reply structure in the same
                    // buffer.
                    Marshal.Copy(replyBuffer + Interop.ReplyMarshalLength,
                        data, 0, sendBuffer.Length);
                }

                // On failure the measured elapsed time replaces the native one, and PingReply
                // turns a zero native code into TimedOut, so lastError does not reach Status.
                if (nativeCode == 0)
                {
                    return new PingReply(nativeCode, lastError, new IPAddress(reply.Address), roundTripTime);
                }

                // On success the native status and round-trip milliseconds are used, and the
                // payload copy is attached.
                return new PingReply(nativeCode, reply.Status,
                    new IPAddress(reply.Address), reply.RoundTripTime, data);
            }
            finally
            {
                Marshal.FreeHGlobal(replyBuffer);
            }
        }

        /// <summary>
        /// Declarations for the native ICMP calls plus lazily filled, process-wide caches of the
        /// handle and reply size.
        /// </summary>
        private static class Interop
        {
            private static IntPtr? icmpHandle;
            private static int? _replyStructLength;

            [DllImport("Iphlpapi.dll", SetLastError = true)]
            private static extern IntPtr IcmpCreateFile();

            [DllImport("Iphlpapi.dll", SetLastError = true)]
            private static extern bool IcmpCloseHandle(IntPtr handle);

            [DllImport("Iphlpapi.dll", SetLastError = true)]
            public static extern UInt32 IcmpSendEcho2Ex(IntPtr icmpHandle,
              IntPtr Event, IntPtr apcroutine, IntPtr apccontext,
              UInt32 sourceAddress, UInt32 destinationAddress,
              byte[] requestData, Int16 requestSize,
              ref Option requestOptions, IntPtr replyBuffer, Int32 replySize,
              Int32 timeout);

            /// <summary>
            /// Created on first use and cached, so every later send reuses the same handle.
            /// </summary>
            public static IntPtr IcmpHandle
            {
                get
                {
                    if (icmpHandle == null)
                    {
                        icmpHandle = IcmpCreateFile();
                    }
                    return icmpHandle.GetValueOrDefault();
                }
            }

            /// <summary>
            /// Size of Reply as marshalled, computed once; it contains IntPtr fields, so it differs
            /// between 32-bit and 64-bit processes.
            /// </summary>
            public static int ReplyMarshalLength
            {
                get
                {
                    if (_replyStructLength == null)
                    {
                        _replyStructLength = Marshal.SizeOf(typeof(Reply));
                    }
                    return _replyStructLength.GetValueOrDefault();
                }
            }

            public static void CloseIcmpHandle()
            {
                if (icmpHandle == null)
                    return;
                try
                {
                    IcmpCloseHandle(icmpHandle.Value);
                }
                catch (Exception)
                { }
                finally
                {
                    icmpHandle = null;
                }
            }

            /// <summary>
            /// Sequential layout mirroring the native IP option structure passed by reference to
            /// the send call; field order must not change.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public struct Option
            {
                public byte Ttl;
                public readonly byte Tos;
                public byte Flags;
                public readonly byte OptionsSize;
                public readonly IntPtr OptionsData;
            }

            /// <summary>
            /// Sequential layout read from the start of the reply buffer by PtrToStructure; field
            /// order and types must match the native echo reply layout.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public struct Reply
            {
                public readonly uint Address;
                public readonly Int32 Status;
                public readonly Int32 RoundTripTime;
                public readonly Int16 DataSize;
                public readonly Int16 Reserved;
                public readonly IntPtr DataPtr;
                public readonly Option Options;
            }
        }

        /// <summary>
        /// The outcome of one echo request (System.Net's PingReply has no public constructor).
        /// Status is the native IP status, Success when a reply came back.
        /// </summary>
        public class PingReply
        {
            public long NativeCode { get; }
            public IPStatus Status { get; }
            public IPAddress Address { get; }
            public long RoundtripTime { get; }
            public byte[] Buffer { get; }

            /// <summary>
            /// Failure form: the elapsed TimeSpan is truncated to whole milliseconds, so 1.7 ms
            /// becomes 1, and no payload is kept.
            /// </summary>
            public PingReply(long nativeCode, int status, IPAddress address, TimeSpan roundTripTime)
                : this(nativeCode, status, address, (long)roundTripTime.TotalMilliseconds, null) { }

            public PingReply(long nativeCode, int status, IPAddress address, long roundTripTime, byte[] buffer)
            {
                NativeCode = nativeCode;
                // A zero native code always maps to TimedOut, whatever status was passed;
                // otherwise the native status number is cast to IPStatus.
                Status = nativeCode == 0 ? IPStatus.TimedOut : (IPStatus)status;
                Address = address;
                RoundtripTime = roundTripTime;
                // Buffer is never null; an absent payload becomes an empty array.
                Buffer = buffer ?? new byte[0];
            }
        }
    }
}

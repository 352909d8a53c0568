/*
 * Extends Socket with a flag that records disposal, so IsAvailable can test a socket without
 * touching a disposed one.
 */
using System.Net.Sockets;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class DisposableSocket : Socket
    {
        public bool IsDisposed { get; protected set; }

        public DisposableSocket(AddressFamily addressFamily, SocketType socketType, ProtocolType protocolType)
            : base(addressFamily, socketType, protocolType)
        {
            IsDisposed = false;
        }
        public DisposableSocket(SocketInformation socketInformation)
            : base(socketInformation)
        {
            IsDisposed = false;
        }
        /// <summary>
        /// Both Dispose() and Close() end up in this override, so the flag is set on either path,
        /// before the base releases the socket.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            IsDisposed = true;
            base.Dispose(disposing);
        }
        /// <summary>
        /// Returns false for null as well as for a disposed socket.
        /// </summary>
        public static bool IsAvailable(DisposableSocket socket)
        {
            if (socket != null) return !socket.IsDisposed;
            return false;
        }
    }
}

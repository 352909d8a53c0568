/*
 * Wraps a UdpClient that receives status datagrams: Listen binds it, the read methods drain
 * whatever is queued without blocking, and Close releases it. ReadLatestStatus keeps only the
 * newest datagram and parses it, while ReadAllReceivedStatuses parses every queued datagram and
 * stamps each with its local receive time. The read methods need a successful Listen first, since
 * they use _udp without a null check.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace TalviRen.Hardware.TalsaRen
{
    public class TalsaRenUdpReceiver
    {
        UdpClient _udp;

        public System.Net.EndPoint LocalEndPoint { get { return _udp?.Client?.LocalEndPoint; } }
        /// <summary>
        /// True from a successful Listen until Close; a failed Listen leaves it false.
        /// </summary>
        public Boolean IsListening { get { return _udp != null; } }

        public TalsaRenUdpReceiver()
        {
        }

        /// <summary>
        /// Windows seems to have trouble receiving UDP packets > 65535 bytes, so I currently
        /// recommend that the PDO status is <= 16384 bytes (probably by some factor lower).
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="listenPort"></param>
        /// <param name="receiveBufferSize"></param>
        public void Listen(String ipAddress, Int32 listenPort, Int32 receiveBufferSize = 0)
        {
            try
            {
                IPAddress addr = IPAddress.Parse(ipAddress);
                IPEndPoint localEndPoint = new IPEndPoint(addr, listenPort);

                _udp = new UdpClient(localEndPoint);

                // A timeout of 0 means Receive may wait indefinitely, but the read methods only
                // call it while Available reports queued data.
                _udp.Client.ReceiveTimeout = 0;

                // A value of 0 or less keeps the socket's default buffer size.
                if (receiveBufferSize > 0)
                {
                    _udp.Client.ReceiveBufferSize = receiveBufferSize;
                }
            }
            catch
            {
                // Clears the field so IsListening reports false, then rethrows the original
                // exception.
                _udp = null;
                throw;
            }
        }

        public void Close()
        {
            try
            {
                _udp?.Close();
            }
            finally
            {
                // Cleared in finally so the receiver reads as closed even if Close throws.
                _udp = null;
            }
        }

        public TalsaRenStatus ReadLatestStatus(TalsaRenAxisContext axisContext, out Int32 numReceives)
        {
            Byte[] bytes = ReadLatestDatagram(out numReceives);
            if (bytes == null)
            {
                return null;
            }

            return TalsaRenStatus.FromBytes(bytes, axisContext);
        }

        public Byte[] ReadLatestDatagram(out Int32 numReceives)
        {
            Byte[] receivedBytes = null;
            numReceives = 0;

            // Drains the queue and keeps only the last datagram: with three queued, numReceives is
            // 3 and the third is returned; with none queued, the result is null.
            while (_udp.Available > 0)
            {
                IPEndPoint remote = null;
                receivedBytes = _udp.Receive(ref remote);
                numReceives++;
            }

            return receivedBytes;
        }

        public List<TalsaRenStatus> ReadAllReceivedStatuses(TalsaRenAxisContext axisContext)
        {
            List<TimestampedDatagram> receivedDatagrams = ReadAllReceivedDatagrams();

            List<TalsaRenStatus> addlStats = new List<TalsaRenStatus>();

            foreach (TimestampedDatagram dg in receivedDatagrams)
            {
                TalsaRenStatus stat = TalsaRenStatus.FromBytes(dg.Bytes, axisContext);
                // FromBytes only stamps parse time, so the drain time is copied on here;
                // ReadLatestStatus leaves this field unset.
                stat.LocalReceiveDateTimeUtc = dg.LocalReceiveDateTimeUtc;
                addlStats.Add(stat);
            }

            return addlStats;
        }

        public List<TimestampedDatagram> ReadAllReceivedDatagrams()
        {
            List<TimestampedDatagram> addlBytes = new List<TimestampedDatagram>();

            while (_udp.Available > 0)
            {
                IPEndPoint remote = null;
                Byte[] receivedBytes = _udp.Receive(ref remote);

                // The timestamp is taken as each datagram is pulled from the queue, so it can lag
                // the true arrival.
                TimestampedDatagram dg = new TimestampedDatagram()
                {
                    Bytes = receivedBytes,
                    LocalReceiveDateTimeUtc = HighResolutionDateTime.UtcNow
                };

                addlBytes.Add(dg);
            }

            return addlBytes;

        }
    }

    public class TimestampedDatagram
    {
        public Byte[] Bytes;
        public DateTime LocalReceiveDateTimeUtc;
    }
}

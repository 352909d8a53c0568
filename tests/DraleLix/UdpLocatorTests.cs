/*
 * Exercises the UDP device listener. A loopback UdpClient sends datagrams to port 5657, where the
 * listener started on the loopback address receives them; the listener is then stopped and the
 * results it kept are read. Each test sends one packet the listener should reject and one it
 * should accept, so Assert.Single proves both the filtering and the parsing.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DeviceUdpLocator;
using Xunit;

namespace Tests.DraleLix
{
    public class UdpLocatorTests
    {
        [Fact]
        public void ListenerKeepsADeviceReplyAndDropsTheBareRequest()
        {
            // The encoded request is checked byte for byte here and then reused below as the echo
            // the listener has to ignore.
            byte[] request = new DataObject(UdpLocator.GmasType).ToBytes();
            Assert.Equal(new byte[] { 0x80, 0, 0, 1, 0, 4, 0, 0, (byte)'G', (byte)'M', (byte)'A', (byte)'S' }, request.Take(12));

            var listener = new Listener(UdpLocator.GmasType);
            listener.Start(IPAddress.Loopback);
            // Port 0 lets the system pick any free local port for the sending socket.
            using (var device = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                var nic = new IPEndPoint(IPAddress.Loopback, 5657);
                device.Send(request, request.Length, nic);                         // names the type once: an echo
                byte[] reply = Encoding.ASCII.GetBytes("..GMAS..GMAS-reply");
                device.Send(reply, reply.Length, nic);
                // Gives the listener time to receive both datagrams before it is stopped and its
                // results are read.
                Thread.Sleep(300);
            }
            listener.Stop();

            var found = Assert.Single(listener.GetResults());
            Assert.Equal(IPAddress.Loopback, found.DeviceIpAddress);
            Assert.Equal(UdpLocator.GmasName, found.DeviceType);
        }

        [Fact]
        public void GoldDriveReplyGivesSerialNumberAndTooShortOneIsDropped()
        {
            var listener = new Listener(UdpLocator.GoldType);
            listener.Start(IPAddress.Loopback);
            using (var device = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                var nic = new IPEndPoint(IPAddress.Loopback, 5657);
                // These ten bytes name the type twice, but they are shorter than the reply the
                // serial number is read from, so the test expects the listener to drop them.
                byte[] shortReply = Encoding.ASCII.GetBytes(".GOLD.GOLD");
                device.Send(shortReply, shortReply.Length, nic);
                // Apart from the type text and the four serial bytes, all 40 bytes stay zero.
                byte[] reply = new byte[40];
                Encoding.ASCII.GetBytes(".GOLD.GOLD").CopyTo(reply, 0);
                reply[29] = 0; reply[30] = 0; reply[31] = 0x30; reply[32] = 0x39;   // 12345, high byte first
                device.Send(reply, reply.Length, nic);
                Thread.Sleep(300);
            }
            listener.Stop();

            var found = Assert.Single(listener.GetResults());
            Assert.Equal(UdpLocator.GoldDriveName, found.DeviceType);
            Assert.Equal("12345", found.DeviceId);
        }
    }
}

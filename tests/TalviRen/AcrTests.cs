using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TalviRen;
using TalviRen.Hardware.Seldelio;
using Xunit;

namespace Tests.TalviRen
{
    public class AcrTests
    {
        /// <summary>
        /// AcrController over its TCP adapter (HBIN on port 5006): each parameter query is 00 88 and the
        /// parameter number; the reply echoes it and adds the value, after stray ASCII text.
        /// A parameter the server does not know gets a short reply, which times out.
        /// </summary>
        [Fact]
        public void AcrControllerReadsAriesDriveErrorsAndRejectsShortReply()
        {
            // These drive-1 flags should give exactly one error, the one checked below.
            var values = new Dictionary<int, int> {
                { AcrParameter.AriesDriveStatus1Flags(1), 1 << 26 },
                { AcrParameter.AriesDriveErrorFlags(1), 0 },
                { AcrParameter.AriesDriveStatus2Flags(1), 1 << 3 } };
            HardwareTests.ServeOnce(req =>
            {
                Assert.Equal(new byte[] { 0x00, 0x88 }, req.Take(2).ToArray());
                // BitConverter reads in host byte order, which is little-endian on the platforms
                // these tests run on.
                int param = BitConverter.ToUInt16(req, 2);
                // The Compax3 query below asks for a parameter that is not in this map. The six
                // echoed bytes carry no value, so the client waits and times out.
                if (!values.ContainsKey(param)) return req.Take(6).ToArray();
                // The reply is the stray ASCII prefix, then four echoed request bytes, then the
                // four-byte value.
                return Encoding.ASCII.GetBytes("P00>").Concat(req.Take(4)).Concat(BitConverter.GetBytes(values[param])).ToArray();
            }, AcrTcpConnection.DEFAULT_ACR_PORT);
            var acr = new AcrController();
            acr.Connect("127.0.0.1");
            try
            {
                acr.GetAriesDriveErrors(1, out bool hasErrors, out string[] errors);
                Assert.True(hasErrors);
                Assert.Equal(new[] { "Motor thermal model fault" }, errors);
                Assert.ThrowsAny<System.Net.Sockets.SocketException>(() => acr.GetCompax3ErrorCode(1));
            }
            finally
            {
                acr.Disconnect();
            }
        }

        [Fact]
        public void AcrReplyCutByClosedConnectionThrows()
        {
            HardwareTests.ServeCut(new byte[] { 0x00, 0x88 }, AcrTcpConnection.DEFAULT_ACR_PORT);
            var acr = new AcrController();
            acr.Connect("127.0.0.1");
            // Runs on a task so that a read which never returns fails the five-second Wait instead
            // of hanging the test run.
            var read = System.Threading.Tasks.Task.Run(() => Assert.ThrowsAny<System.Net.Sockets.SocketException>(() => acr.GetParamInt(AcrParameter.SdoTransferData)));
            Assert.True(read.Wait(5000), "the read still waits after the controller closed the connection");
            acr.Disconnect();
        }

        [Fact]
        public void Compax3WritePacketParsesAndBadCrcIsRejected()
        {
            byte[] bytes = C3Packet.CreateWriteObjectPacket(new C3ObjectId("420.3"), C3Packet.I24ToBytes(25)).ToBytes().ToArray();
            var parsed = new C3Packet();
            foreach (byte b in bytes) parsed.AddByte(b);
            Assert.True(parsed.IsPacketFinished && parsed.HasGoodCrc);
            Assert.StartsWith("WrObj: 420.3", parsed.ToString());
            Assert.Contains("I24=25 ([I24] FollowingError.Time)", parsed.ToString());
            // Flipping one bit inside the packet must make the CRC check fail.
            bytes[3] ^= 1;
            var bad = new C3Packet();
            foreach (byte b in bytes) bad.AddByte(b);
            Assert.False(bad.HasGoodCrc);
        }
    }
}

/*
 * Runs the network clients against in-process loopback servers: a UDP SNTP responder, an
 * HttpListener that records request paths and serves a key=value status text, and a
 * connection-state object driven without any network. Each server listens on a free port chosen by
 * the system and answers on a Task.Run loop. Each loop serves exactly two requests and then ends,
 * so each test makes exactly two client calls, in the order the replies were built for.
 */
using System;
using System.Linq;
using System.Text;
using TalviRen.Models;
using TalviRen.SDK;
using TalviRen.Services;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Collections.Generic;
using TalviRen.Net;
using Xunit;

namespace Tests.TalviRen
{
    public class NetTests
    {
        [Fact]
        public void SntpQueryToALocalServerGivesItsClockAndAnAlarmThrows()
        {
            // A one-shot SNTP server on 127.0.0.1 whose clock runs 10 s ahead; its second answer carries the alarm (LI 3).
            using (var server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                Task.Run(() =>
                {
                    // leap takes 0 and then 3, so the first reply is normal and the second carries
                    // the alarm.
                    for (int leap = 0; leap <= 3; leap += 3)
                    {
                        var from = new IPEndPoint(IPAddress.Any, 0);
                        server.Receive(ref from);
                        var reply = new byte[48];
                        // Leap indicator in the top two bits, version 3 in bits 3 to 5, mode 4
                        // (server) in the low three bits; for leap 3 this is 192 + 24 + 4 = 220.
                        reply[0] = (byte)(leap << 6 | 3 << 3 | 4);
                        // Byte 1 is the stratum, read back as 1.
                        reply[1] = 1;
                        // Bytes 12 to 15 hold the reference identifier as four ASCII characters.
                        reply[12] = (byte)'T'; reply[13] = (byte)'E'; reply[14] = (byte)'S'; reply[15] = (byte)'T';
                        // NTP timestamps count seconds from 1900-01-01; adding 10 s puts this
                        // server's clock ahead of the local one.
                        double seconds = (DateTime.UtcNow.AddSeconds(10) - new DateTime(1900, 1, 1)).TotalSeconds;
                        // Offsets 32 and 40 are the receive and transmit timestamps; both get the
                        // same value.
                        for (int offset = 32; offset <= 40; offset += 8)
                        {
                            // The whole seconds and the fraction are stored as unsigned 32-bit
                            // values, with the fraction scaled by 2^32, so 0.5 s becomes
                            // 2147483648.
                            byte[] whole = BitConverter.GetBytes((uint)seconds), fraction = BitConverter.GetBytes((uint)((seconds % 1) * 4294967296.0));
                            // Reversing the bytes assumes BitConverter produced little-endian
                            // bytes; NTP fields are big-endian.
                            Array.Reverse(whole);
                            Array.Reverse(fraction);
                            whole.CopyTo(reply, offset);
                            fraction.CopyTo(reply, offset + 4);
                        }
                        server.Send(reply, reply.Length, from);
                    }
                });

                // The server was bound to port 0, so the client reads the port the system actually
                // assigned.
                var client = new SntpClient { NtpServer = "127.0.0.1", NtpPort = ((IPEndPoint)server.Client.LocalEndPoint).Port, TimeoutMilliseconds = 5000 };
                DateTime serverUtc = client.GetNetworkTime();
                // With the server 10 s ahead, both the returned time and the estimated clock error
                // should land near +10 s.
                Assert.InRange((serverUtc - DateTime.UtcNow).TotalSeconds, 9.5, 10.5);
                Assert.InRange(client.EstimatedClockError_ActualMinusLocal.TotalSeconds, 9.5, 10.5);
                Assert.Equal(1, client.Stratum);
                Assert.Equal("TEST", client.ReferenceIdentifier);
                // The second reply has leap indicator 3. Assert.Throws requires exactly
                // System.Exception, not a subclass.
                Assert.Throws<Exception>(() => client.GetNetworkTime());
            }
        }

        [Fact]
        public void StatusAndCommandsOfTheHttpApiAreRequestedAndParsed()
        {
            // Nineteen site, mount, focuser and rotator numeric keys; the loop below adds the
            // per-axis ones, and every numeric key is given 12.5.
            var keys = new List<string> { "site.latitude_degs", "site.longitude_degs", "site.height_meters", "site.lmst_hours", "mount.ra_apparent_hours",
                "mount.dec_apparent_degs", "mount.ra_j2000_hours", "mount.dec_j2000_degs", "mount.target_ra_apparent_hours", "mount.target_dec_apparent_degs",
                "mount.azimuth_degs", "mount.altitude_degs", "mount.field_angle_here_degs", "mount.field_angle_at_target_degs",
                "mount.field_angle_rate_at_target_degs_per_sec", "mount.model.rms_error_arcsec", "focuser.position", "rotator.mech_position_degs", "rotator.field_angle_degs" };
            for (int i = 0; i < 2; i++)
                keys.AddRange(new[] { "rms_error_arcsec", "dist_to_target_arcsec", "servo_error_arcsec", "position_degs" }.Select(k => $"mount.axis{i}.{k}"));
            var text = new StringBuilder(string.Concat(keys.Select(k => k + "=12.5\n")));
            // Twelve boolean flags, all served as True.
            foreach (string k in new[] { "mount.is_connected", "mount.is_slewing", "mount.is_tracking", "mount.axis0.is_enabled", "mount.axis1.is_enabled", "focuser.is_connected",
                "focuser.is_enabled", "focuser.is_moving", "rotator.is_connected", "rotator.is_enabled", "rotator.is_moving", "rotator.is_slewing" })
                text.Append(k + "=True\n");
            text.Append("mount.geometry=2\nmount.model.num_points_total=40\nmount.model.num_points_enabled=38\nm3.port=1\nmount.model.filename=model.pxp\n");

            // HttpListener prefixes need a concrete port, so a free one is found by binding a
            // TcpListener to port 0 and stopping it again.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var requested = new List<string>();
            using (var server = new HttpListener())
            {
                server.Prefixes.Add($"http://127.0.0.1:{port}/");
                server.Start();
                Task.Run(() =>
                {
                    // Two requests are served, for GetStatus and FollowTle; a third client call
                    // would get no answer.
                    for (int n = 0; n < 2; n++)
                    {
                        HttpListenerContext context = server.GetContext();
                        // RawUrl keeps the path and query as sent, so the assertion below also
                        // checks their encoding.
                        requested.Add(context.Request.RawUrl);
                        byte[] body = Encoding.UTF8.GetBytes(text.ToString());
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        // Closing the response ends the body, which lets the client's read
                        // complete.
                        context.Response.Close();
                    }
                });

                var comm = new Ralrivik4Comm { ServerUrlBase = $"http://127.0.0.1:{port}/" };
                Ralrivik4Status status = comm.GetStatus();
                Assert.Equal(12.5, status.Site.LatitudeDegs);
                Assert.Equal(12.5, status.Mount.Axis[1].PositionDegs);
                Assert.True(status.Rotator.IsSlewing);
                Assert.Equal(38, status.Mount.Model.NumPointsEnabled);
                Assert.Equal("model.pxp", status.Mount.Model.Filename);
                comm.FollowTle("ISS", "1 25544U", "2 25544");
                // The three TLE strings go into the line1 to line3 query parameters, with spaces
                // encoded as %20.
                Assert.Equal(new[] { "/status", "/mount/follow_tle?line1=ISS&line2=1%2025544U&line3=2%2025544" }, requested);
            }
        }

        [Fact]
        public void ServiceConnectionTakesOneConnectRequestAndRecordsAFailure()
        {
            var connection = new ServiceConnection();
            connection.RequestConnect();
            // The repeated request is expected to change nothing: the monitor's Version stays at
            // 1.
            connection.RequestConnect();
            Assert.True(connection.ConnectRequested);
            Assert.Equal(ConnectionState.Connecting, connection.Info.State);
            Assert.Equal(1, connection.InfoMonitor.Version);

            // The failure is expected to land in Disconnected with reason FailedToConnect and keep
            // its message. The later RequestDisconnect leaves neither request flag set.
            connection.HandlingConnectRequest();
            connection.FailedToConnect("no route to host");
            connection.RequestDisconnect();
            Assert.False(connection.ConnectRequested || connection.DisconnectRequested);
            Assert.Equal(ConnectionState.Disconnected, connection.Info.State);
            Assert.Equal(DisconnectReason.FailedToConnect, connection.Info.Reason);
            Assert.Equal("no route to host", connection.Info.Message);
        }
    }
}

// Stand-in for the devices on the AUX bus that TalviRen/src/Hardware/Solvavo (AuxCommSession and
// its clients) and TalviRen/src/Hardware/DeltaT talk to: the WelteRia Base, Series 5/OTA and
// mirror-cover controllers (heater/fan outputs, M3 port selector, 1-wire temperature sensors),
// their focuser and rotator axis boards, the shutter (mirror cover) main and axis boards, the
// SOLVAVO focuser/temperature and rotator/fan boards and the Delta-T dew controller. It is no
// controller: it reads AUX frames (0x3B, length, source, destination, command, data, checksum)
// from a TCP connection on 127.0.0.1 or from a pseudo-terminal, and answers each one from a simple
// state kept in AuxBus.cs (axes move toward their goto target at the commanded rate, the M3 and the
// shutters travel over a few seconds, outputs switch, temperatures settle toward their heaters).
//
// Start: mono WelteRiaAuxStandIn.exe [tcpPort=2242] [--controller address=49]
//        mono WelteRiaAuxStandIn.exe --tty /tmp/ttyAUX1      (serial: the other end of a socat pty pair)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace WelteRiaAuxStandIn
{
    public static class Program
    {
        public const byte SOM = 0x3B;

        public static int Main(string[] args)
        {
            int port = 2242;
            string tty = null;
            byte controller = AuxBus.OtaController;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--tty")
                    tty = args[++i];
                else if (args[i] == "--controller")
                    controller = byte.Parse(args[++i]);
                else
                    port = int.Parse(args[i]);
            }

            var bus = new AuxBus(controller);
            if (tty != null)
            {
                using (var stream = new FileStream(tty, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1))
                {
                    Console.WriteLine("WelteRia AUX stand-in serving " + tty);
                    Serve(bus, stream);
                }
                return 0;
            }

            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("WelteRia AUX stand-in listening on 127.0.0.1:" + port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                client.NoDelay = true;
                new Thread(() => { using (client) Serve(bus, client.GetStream()); }) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// Reads frames from the stream until it ends and writes the reply to each one. Bytes that
        /// start no frame with a good checksum are dropped one at a time, as the client's reader does.
        /// </summary>
        public static void Serve(AuxBus bus, Stream stream)
        {
            var buffer = new List<byte>();
            var chunk = new byte[512];
            try
            {
                int n;
                while ((n = stream.Read(chunk, 0, chunk.Length)) > 0)
                {
                    for (int i = 0; i < n; i++)
                        buffer.Add(chunk[i]);
                    while (true)
                    {
                        int som = buffer.IndexOf(SOM);
                        if (som < 0)
                        {
                            buffer.Clear();
                            break;
                        }
                        buffer.RemoveRange(0, som);
                        if (buffer.Count < 2)
                            break;
                        int length = buffer[1];
                        if (length < 3)
                        {
                            buffer.RemoveAt(0);
                            continue;
                        }
                        if (buffer.Count < length + 3)
                            break;
                        byte[] frame = buffer.GetRange(0, length + 3).ToArray();
                        if (Checksum(frame, length + 2) != frame[length + 2])
                        {
                            buffer.RemoveAt(0);
                            continue;
                        }
                        buffer.RemoveRange(0, length + 3);

                        var data = new byte[length - 3];
                        Array.Copy(frame, 5, data, 0, data.Length);
                        byte from;
                        byte[] reply = bus.Handle(frame[3], frame[4], data, out from);
                        if (reply == null)
                            continue;
                        byte[] bytes = Frame(from, frame[2], frame[4], reply);
                        stream.Write(bytes, 0, bytes.Length);
                        stream.Flush();
                    }
                }
            }
            catch (IOException)
            {
                // the client closed the connection
            }
        }

        public static byte[] Frame(byte source, byte destination, byte command, byte[] data)
        {
            var bytes = new byte[data.Length + 6];
            bytes[0] = SOM;
            bytes[1] = (byte)(data.Length + 3);
            bytes[2] = source;
            bytes[3] = destination;
            bytes[4] = command;
            Array.Copy(data, 0, bytes, 5, data.Length);
            bytes[bytes.Length - 1] = Checksum(bytes, bytes.Length - 1);
            return bytes;
        }

        /// <summary>
        /// Two's complement of the sum of length, addresses, command and data (every byte after SOM).
        /// </summary>
        static byte Checksum(byte[] frame, int end)
        {
            int sum = 0;
            for (int i = 1; i < end; i++)
                sum += frame[i];
            return (byte)(-sum & 0xFF);
        }
    }
}

// Stand-in for the Elmo servo drives of the L-mount (008 ElmoControllerService) and of the mounts that
// AutoTuner (001 Mount) tunes, as TalviRen/src/Hardware/Elmo (ElmoCommSession, ElmoRequest,
// ElmoController, ElmoSignalGenerator, ElmoRecorder) speaks to them: text commands ending in a carriage
// return (or ';'), each character echoed, the terminator echoed as a carriage return, then the reply and
// ';' ("?code;" for an error). Not the drives: one simulated axis per drive (Drive.cs), each reached
// over TCP on 127.0.0.1 (axis i on port+i, default 5001/5002, with the 6-byte greeting ElmoCommSession
// reads on connecting), over UDP (axis i on 127.0.0.(1+i):udp-port, default 5001, one reply datagram
// per command datagram), and with --pty over a pseudo-terminal (socat, link PREFIX0, PREFIX1, ...).
// Usage: ElmoStandIn.exe [--port N] [--udp-port N] [--pty PREFIX] [--axes N] [--start DEGS,DEGS,...]
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs.Elmo
{
    class Program
    {
        const string Greeting = "ELMO> "; // six bytes, no terminator in them

        static void Main(string[] args)
        {
            int port = 5001, udpPort = 5001, axes = 2;
            string pty = null;
            double[] start = { 30, -20 };
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[++i]); break;
                    case "--udp-port": udpPort = int.Parse(args[++i]); break;
                    case "--pty": pty = args[++i]; break;
                    case "--axes": axes = int.Parse(args[++i]); break;
                    case "--start": start = args[++i].Split(',').Select(s => double.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray(); break;
                    default: Console.Error.WriteLine("Usage: ElmoStandIn.exe [--port N] [--udp-port N] [--pty PREFIX] [--axes N] [--start DEGS,DEGS,...]"); return;
                }
            }
            var drives = Enumerable.Range(0, axes).Select(i => new Drive(i, i < start.Length ? start[i] : 0)).ToArray();
            new Thread(() => Simulate(drives)) { IsBackground = true }.Start();
            var where = new List<string>();
            for (int i = 0; i < axes; i++)
            {
                Drive drive = drives[i];
                var listener = new TcpListener(IPAddress.Loopback, port + i);
                listener.Start();
                new Thread(() => AcceptTcp(listener, drive)) { IsBackground = true }.Start();
                var udp = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0." + (1 + i)), udpPort));
                new Thread(() => ServeUdp(udp, drive)) { IsBackground = true }.Start();
                string line = $"axis {i}: tcp 127.0.0.1:{port + i}, udp 127.0.0.{1 + i}:{udpPort}";
                if (pty != null)
                {
                    string link = pty + i;
                    var socat = Process.Start(new ProcessStartInfo("socat", $"pty,link={link},raw,echo=0 STDIO")
                        { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
                    AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { socat.Kill(); } catch { } };
                    new Thread(() => Serve(drive, socat.StandardOutput.BaseStream, socat.StandardInput.BaseStream)) { IsBackground = true }.Start();
                    while (!File.Exists(link))
                        Thread.Sleep(10);
                    line += ", pty " + link;
                }
                where.Add(line);
            }
            Console.WriteLine("Elmo stand-in: " + string.Join("; ", where));
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Keeps every axis moving in real time, also while no command comes.</summary>
        static void Simulate(Drive[] drives)
        {
            while (true)
            {
                foreach (Drive drive in drives)
                    lock (drive.Lock)
                        drive.Advance();
                Thread.Sleep(5);
            }
        }

        static void AcceptTcp(TcpListener listener, Drive drive)
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                client.NoDelay = true;
                new Thread(() =>
                {
                    using (client)
                    {
                        NetworkStream stream = client.GetStream();
                        byte[] greeting = Encoding.ASCII.GetBytes(Greeting);
                        stream.Write(greeting, 0, greeting.Length);
                        Serve(drive, stream, stream);
                    }
                }) { IsBackground = true }.Start();
            }
        }

        /// <summary>A byte stream (TCP, pseudo-terminal): each character is echoed as it comes, a backspace removes the last one.</summary>
        static void Serve(Drive drive, Stream input, Stream output)
        {
            var line = new StringBuilder();
            var chunk = new byte[4096];
            try
            {
                int n;
                while ((n = input.Read(chunk, 0, chunk.Length)) > 0)
                {
                    var reply = new StringBuilder();
                    for (int i = 0; i < n; i++)
                        Take(drive, (char)chunk[i], line, reply);
                    byte[] bytes = Encoding.ASCII.GetBytes(reply.ToString());
                    output.Write(bytes, 0, bytes.Length);
                    output.Flush();
                }
            }
            catch (IOException)
            {
                // the client went away
            }
        }

        static void Take(Drive drive, char c, StringBuilder line, StringBuilder reply)
        {
            if (c == '\r' || c == ';')
            {
                reply.Append('\r').Append(drive.Execute(line.ToString())).Append(';');
                line.Clear();
                return;
            }
            if (c == '\n')
                return;
            reply.Append(c);
            if (c == '\b')
            {
                if (line.Length > 0)
                    line.Length--;
            }
            else
                line.Append(c);
        }

        static void ServeUdp(UdpClient udp, Drive drive)
        {
            while (true)
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                byte[] datagram;
                try
                {
                    datagram = udp.Receive(ref from);
                }
                catch (SocketException)
                {
                    continue; // an earlier reply's port was closed
                }
                var line = new StringBuilder();
                var reply = new StringBuilder();
                foreach (byte b in datagram)
                    Take(drive, (char)b, line, reply);
                byte[] bytes = Encoding.ASCII.GetBytes(reply.ToString());
                if (bytes.Length > 0)
                    udp.Send(bytes, bytes.Length, from);
            }
        }
    }
}

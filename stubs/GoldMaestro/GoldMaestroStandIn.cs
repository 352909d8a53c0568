// Stand-in for the Gold Maestro motion controller that SyreLio.GMAS.EASComponents.MMCLibDotNET
// (MMCConnection, MMCSingleAxis, MMCNode) talks to. It is no controller: it listens on
// 127.0.0.1, answers the library's TCP requests (8-byte big-endian header: command, numerator,
// payload length, axis reference; reply header: numerator echo, payload length) from a simple
// per-axis state, and sends the UDP asynchronous replies (SDO results) to the channel the library
// opens. Axes move toward their target at the commanded velocity; power and error bits; a small
// object dictionary per axis for SDO. Every reply is computed from the request and the state.
//
// Start: mono GoldMaestroStandIn.exe [tcpPort=4000] [axis names, default a01 a02 a03]
// (an axis name may carry drive parameters and switches on its inputs 1 and 2, on below or
// above a position in counts: a01:CA[18]=1000000:CA[41]=24:in1<0:in2>0)
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GoldMaestroStandIn
{
    public static class Program
    {
        const short NC_OK = 0, NC_NODE_NOT_FOUND = -9, NC_NODE_DISABLED = -10, NC_NOT_SUPPORTED_FB_TYPE = -15, NC_INVALID_AXIS_ID = -173;
        static readonly int HM1 = Key('H', 'M', 1);

        /// <summary>The object dictionary key (index << 8 | subindex) of drive command XY[n]: index 0x3000 + 26*(X-'A') + (Y-'A').</summary>
        static int Key(char x, char y, int n) { return ((0x3000 + 26 * (x - 'A') + (y - 'A')) << 8) | n; }
        const uint ERROR_STOP = 0x400, DISABLED = 0x200, STAND_STILL = 0x80, DISCRETE_MOTION = 0x40;

        class Axis
        {
            public string Name;
            public bool Powered, Error;
            public double Position, Target, Rate, Acceleration, Velocity;
            public readonly Stopwatch Clock = Stopwatch.StartNew();
            public readonly Dictionary<int, int> Sdo = new Dictionary<int, int>();
            public readonly List<Tuple<int, bool, double>> Switches = new List<Tuple<int, bool, double>>();

            /// <summary>
            /// Advances the axis for the time passed since the last call, in 1 ms steps: the
            /// velocity changes at the commanded acceleration (at once where none was given) toward
            /// the commanded rate, slowing so as to stop at the target.
            /// </summary>
            public void Update()
            {
                double t = Clock.Elapsed.TotalSeconds;
                Clock.Restart();
                for (double dt; t > 0; t -= dt)
                {
                    dt = Math.Min(t, 0.001);
                    double left = Target - Position, a = Acceleration > 0 ? Acceleration : double.PositiveInfinity;
                    double wanted = left == 0 ? 0 : Math.Sign(left) * Math.Min(Rate, Math.Sqrt(2 * a * Math.Abs(left)));
                    Velocity += Math.Max(-a * dt, Math.Min(a * dt, wanted - Velocity));
                    Position += Velocity * dt;
                    if (Math.Sign(Target - Position) != Math.Sign(left) || (Math.Abs(Target - Position) < 1e-6 && Math.Abs(Velocity) < a * dt))
                    {
                        Position = Target;
                        Velocity = 0;
                    }
                }
            }
            public bool Moving { get { return Position != Target || Velocity != 0; } }
        }

        static readonly List<Axis> Axes = new List<Axis>();
        static byte OperationMode = 2; // EtherCAT pre-operational until enabled
        static IPEndPoint EventChannel;
        static readonly Dictionary<uint, Tuple<List<uint>, List<ushort>>> BulkReads = new Dictionary<uint, Tuple<List<uint>, List<ushort>>>();
        static readonly UdpClient Udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 4000;
            var names = args.Length > 1 ? new List<string>(args).GetRange(1, args.Length - 1) : new List<string> { "a01", "a02", "a03" };
            foreach (var n in names)
            {
                // name[:XY[i]=value...]: drive commands set in the axis's object dictionary
                var parts = n.Split(':');
                var axis = new Axis { Name = parts[0] };
                for (int i = 1; i < parts.Length; i++)
                {
                    var sw = System.Text.RegularExpressions.Regex.Match(parts[i], @"^in([12])([<>])(-?\d+)$");
                    if (sw.Success) // a switch wired to input 1 or 2, on below or above a position (counts)
                    {
                        axis.Switches.Add(Tuple.Create(int.Parse(sw.Groups[1].Value), sw.Groups[2].Value == ">", double.Parse(sw.Groups[3].Value)));
                        continue;
                    }
                    var m = System.Text.RegularExpressions.Regex.Match(parts[i], @"^([A-Z])([A-Z])\[(\d+)\]=(-?\d+)$");
                    axis.Sdo[Key(m.Groups[1].Value[0], m.Groups[2].Value[0], int.Parse(m.Groups[3].Value))] = int.Parse(m.Groups[4].Value);
                }
                Axes.Add(axis);
            }
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Gold Maestro stand-in on 127.0.0.1:" + port + ", axes " + string.Join(" ", names));
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient client)
        {
            client.NoDelay = true;
            NetworkStream s = client.GetStream();
            try
            {
                while (true)
                {
                    byte[] head = Read(s, 8);
                    if (head == null) return;
                    byte[] req = new byte[8 + U16(head, 4)];
                    head.CopyTo(req, 0);
                    byte[] body = Read(s, req.Length - 8);
                    if (body == null) return;
                    body.CopyTo(req, 8);
                    lock (Axes)
                    {
                        byte[] udp;
                        byte[] reply = Handle(req, out udp);
                        s.Write(reply, 0, reply.Length);
                        if (udp != null && EventChannel != null)
                            Udp.Send(udp, udp.Length, EventChannel);
                    }
                }
            }
            catch (Exception) { }
            finally { client.Close(); }
        }

        static byte[] Read(NetworkStream s, int n)
        {
            byte[] b = new byte[n];
            for (int got = 0; got < n;)
            {
                int r = s.Read(b, got, n - got);
                if (r <= 0) return null;
                got += r;
            }
            return b;
        }

        /// <summary>
        /// One request in, one reply out (payload sizes as the library's reply classes count them,
        /// struct padding included); an SDO request also yields the UDP asynchronous reply.
        /// </summary>
        static byte[] Handle(byte[] q, out byte[] udp)
        {
            udp = null;
            ushort cmd = U16(q, 0), axRef = U16(q, 6);
            Axis ax = axRef < Axes.Count ? Axes[axRef] : null;
            ax?.Update();
            switch (cmd)
            {
                case 0x405C: // open UDP channel: events mask, port, host IP
                    EventChannel = new IPEndPoint(new IPAddress(new[] { q[16], q[17], q[18], q[19] }), (int)U32(q, 12));
                    return Reply(q, Status(NC_OK));
                case 0x405D: // close UDP channel
                    EventChannel = null;
                    return Reply(q, Status(NC_OK));
                case 0x103C: // axis by name
                {
                    string name = Encoding.ASCII.GetString(q, 8, q.Length - 8).TrimEnd('\0');
                    int i = Axes.FindIndex(a => a.Name == name);
                    return Reply(q, Status(i < 0 ? NC_NODE_NOT_FOUND : NC_OK), BE((ushort)Math.Max(i, 0)));
                }
                case 0x108D: // operation mode
                    return Reply(q, Status(NC_OK), new[] { OperationMode, (byte)0 });
                case 0x10C9: // configure a bulk read: 32 parameter IDs, configuration, 100 axis references, their count
                {
                    var read = new List<uint>();
                    for (int i = 0; i < 32 && U32(q, 8 + 4 * i) != 0; i++) read.Add(U32(q, 8 + 4 * i));
                    var nodes = new List<ushort>();
                    for (int i = 0; i < U16(q, 340); i++) nodes.Add(U16(q, 140 + 2 * i));
                    BulkReads[U32(q, 136)] = Tuple.Create(read, nodes);
                    var factors = new byte[350 * 4];
                    for (int i = 0; i < read.Count * nodes.Count; i++) BE(1f).CopyTo(factors, 4 * i);
                    return Reply(q, factors, Status(NC_OK));
                }
                case 0x10CA: // perform a bulk read: per axis, the configured parameters
                {
                    Tuple<List<uint>, List<ushort>> config;
                    if (!BulkReads.TryGetValue(U32(q, 8), out config))
                        return Reply(q, new byte[350 * 4 + 4], Status(NC_NOT_SUPPORTED_FB_TYPE));
                    var values = new byte[350 * 4];
                    int n = 0;
                    foreach (ushort node in config.Item2)
                    {
                        Axes[node].Update();
                        foreach (uint parameter in config.Item1) BE((uint)Parameter(Axes[node], parameter)).CopyTo(values, 4 * n++);
                    }
                    return Reply(q, values, BE(0u), Status(NC_OK));
                }
                case 0x108C: // enable operational mode
                    OperationMode = 8;
                    return Reply(q, Status(NC_OK));
            }
            if (ax == null)
                return Reply(q, Status(NC_INVALID_AXIS_ID));
            switch (cmd)
            {
                case 0x202B: // boolean parameter (parameter 5: the drive ID)
                    return Reply(q, BE(U32(q, 8) == 5 ? (uint)axRef + 1 : 0u), Status(NC_OK));
                case 0x2023: // power on/off
                    ax.Powered = q[12] != 0;
                    ax.Target = ax.Position;
                    ax.Velocity = 0;
                    return Reply(q, BE(1u), Status(NC_OK));
                case 0x2024: // reset (a plain status reply, no function-block handle)
                    ax.Error = false;
                    return Reply(q, Status(NC_OK));
                case 0x201B: // move absolute: position double, velocity float
                    if (!ax.Powered || ax.Error)
                        return Reply(q, BE(0u), Status(NC_NODE_DISABLED));
                    ax.Target = Double(q, 8);
                    ax.Rate = Math.Abs(Single(q, 16));
                    ax.Acceleration = q.Length >= 24 ? Math.Abs(Single(q, 20)) : 0;
                    return Reply(q, BE(1u), Status(NC_OK));
                case 0x2022: // stop: halt where the axis is
                    ax.Target = ax.Position;
                    ax.Velocity = 0;
                    return Reply(q, BE(1u), Status(NC_OK));
                case 0x2028: // read status: state, status, error, axis error, status word
                {
                    return Reply(q, BE(State(ax)), Status(NC_OK), BE((ushort)(ax.Error ? 1 : 0)), BE(StatusWord(ax)));
                }
                case 0x202E: // actual position
                    return Reply(q, BE(ax.Position), Status(NC_OK), new byte[4]);
                case 0x2033: // actual velocity
                    return Reply(q, BE(ax.Velocity), Status(NC_OK), new byte[4]);
                case 0x203E: // SDO: data, length, slave, index, subindex, service (1 write, 2 read)
                {
                    int key = (U16(q, 18) << 8) | q[20];
                    if (q[21] == 1) ax.Sdo[key] = (int)U32(q, 8);
                    if (q[21] == 1 && key == HM1 && ax.Sdo[key] == 1) // homing armed (immediate): the position becomes HM[2]
                    {
                        int v;
                        double shift = (ax.Sdo.TryGetValue(HM1 + 1, out v) ? v : 0) - ax.Position;
                        ax.Position += shift;
                        ax.Target += shift;
                        ax.Sdo[HM1 + 6] = (int)Math.Round(ax.Position);
                        ax.Sdo[HM1] = 0;
                    }
                    int value = ObjectValue(ax, key);
                    udp = AsyncReply(U16(q, 2), axRef, q[21] == 2 ? value : 0);
                    return Reply(q, BE((uint)value), BE(U32(q, 12)), Status(NC_OK));
                }
            }
            return Reply(q, Status(NC_NOT_SUPPORTED_FB_TYPE));
        }

        /// <summary>
        /// A parameter of the axis by its MMC parameter number (state, DS402 status word, positions,
        /// velocities, digital inputs).
        /// </summary>
        static int Parameter(Axis ax, uint parameter)
        {
            switch (parameter)
            {
                case 3: return (int)State(ax);
                case 90: return StatusWord(ax);
                case 10: case 11: return (int)Math.Round(ax.Position);
                case 12: return (int)Math.Round(ax.Target);
                case 13: case 14: return (int)Math.Round(ax.Velocity);
                case 0x57: return ObjectValue(ax, 0x60FD << 8);
            }
            return 0;
        }

        static uint State(Axis ax)
        {
            return ax.Error ? ERROR_STOP : !ax.Powered ? DISABLED : ax.Moving ? DISCRETE_MOTION : STAND_STILL;
        }

        /// <summary>
        /// The object dictionary: written entries as stored, the CiA 402 actual values from the
        /// axis state, anything else 0.
        /// </summary>
        static int ObjectValue(Axis ax, int key)
        {
            switch (key >> 8)
            {
                case 0x6041: return StatusWord(ax);
                case 0x6061: return OperationMode;
                case 0x6064: return (int)Math.Round(ax.Position);
                case 0x60FD: // digital inputs: general-purpose inputs from bit 16, each on where its switch is
                    int inputs = 0;
                    foreach (var sw in ax.Switches)
                        if (sw.Item2 ? ax.Position > sw.Item3 : ax.Position < sw.Item3) inputs |= 1 << (15 + sw.Item1);
                    return inputs;
                case 0x607A: return (int)Math.Round(ax.Target);
                case 0x606B: return (int)Math.Round(ax.Velocity); // velocity demand
            }
            int v;
            return ax.Sdo.TryGetValue(key, out v) ? v : 0;
        }

        static ushort StatusWord(Axis ax)
        {
            return (ushort)((ax.Powered ? 0x0027 : 0x0040) | (ax.Error ? 0x0008 : 0) | (ax.Moving ? 0 : 0x0400));
        }

        /// <summary>
        /// Function ID 0, the request's numerator, status, COB-ID, spare, error, axis reference,
        /// data length, spare, 8 data bytes, spare, 80 extended data bytes: 106 bytes.
        /// </summary>
        static byte[] AsyncReply(ushort numerator, ushort axRef, int value)
        {
            var d = new byte[106];
            BE(numerator == 0 ? (ushort)1 : numerator).CopyTo(d, 2);
            BE(axRef).CopyTo(d, 12);
            d[14] = 4;
            BE((uint)value).CopyTo(d, 16);
            BE((uint)value).CopyTo(d, 26);
            return d;
        }

        static byte[] Reply(byte[] q, params byte[][] parts)
        {
            int n = 0;
            foreach (var p in parts) n += p.Length;
            var r = new byte[8 + n];
            r[0] = q[2]; r[1] = q[3];
            BE((ushort)n).CopyTo(r, 2);
            int o = 8;
            foreach (var p in parts) { p.CopyTo(r, o); o += p.Length; }
            return r;
        }

        static byte[] Status(short error) { return Cat(BE((ushort)(error == 0 ? 0 : 1)), BE((ushort)error)); }
        static byte[] Cat(byte[] a, byte[] b) { var r = new byte[a.Length + b.Length]; a.CopyTo(r, 0); b.CopyTo(r, a.Length); return r; }
        static byte[] BE(ushort v) { return new[] { (byte)(v >> 8), (byte)v }; }
        static byte[] BE(uint v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
        static byte[] BE(float v) { var b = BitConverter.GetBytes(v); Array.Reverse(b); return b; }
        static byte[] BE(double v) { var b = BitConverter.GetBytes(v); Array.Reverse(b); return b; }
        static ushort U16(byte[] b, int o) { return (ushort)((b[o] << 8) | b[o + 1]); }
        static uint U32(byte[] b, int o) { return (uint)((b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3]); }
        static double Double(byte[] b, int o) { var t = new byte[8]; Array.Copy(b, o, t, 0, 8); Array.Reverse(t); return BitConverter.ToDouble(t, 0); }
        static float Single(byte[] b, int o) { var t = new byte[4]; Array.Copy(b, o, t, 0, 4); Array.Reverse(t); return BitConverter.ToSingle(t, 0); }
    }
}

// Stand-in for the TalsaRen EtherCAT controller (the master with its Elmo servo drives) as
// TalviRen/src/Hardware/TalsaRen (TalsaRenClient, TalsaRenCommSession, TalsaRenUdpReceiver, TalsaRenStatus)
// speaks to it: framed requests on TCP 127.0.0.1:<port> (default 5500), status records on the UDP stream that
// CREATE_UDP_STREAM asks for. Not the device: a plain little-endian controller whose drives (Drive.cs) keep a
// position that moves toward its target at the commanded rate, their SDO objects and their ESC registers. The
// packet framing, the status layout and the command and result codes are 006's own classes.
// Usage: TalsaRen.exe [--port N] AXIS...   one AXIS per drive on the bus, in bus order (see Drive.Parse)
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TalviRen.Datastruct;
using TalviRen.Hardware.TalsaRen;

namespace Stubs.TalsaRen
{
    class Program
    {
        static readonly object _lock = new object();
        static readonly Stopwatch _clock = Stopwatch.StartNew();
        static readonly UdpClient _udp = new UdpClient();
        static Drive[] _drives;
        static bool _cyclic;
        static int _cycleDelayUsec = 1000;
        static ulong _loops;
        static IPEndPoint _udpTarget;
        // One I/O panel (index 0): its relay outputs (the enclosure fan is bit 0) and its inputs.
        static readonly byte[] _ioOutputs = new byte[1], _ioInputs = new byte[1];

        static void Main(string[] args)
        {
            TalsaRenRegisters.Init();
            int port = TalsaRenCommSession.DEFAULT_PORT;
            var drives = new List<Drive>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port")
                    port = int.Parse(args[++i]);
                else
                    drives.Add(Drive.Parse(drives.Count, args[i]));
            }
            _drives = drives.ToArray();
            new Thread(CycleLoop) { IsBackground = true }.Start();
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine($"TalsaRen stand-in on 127.0.0.1:{port} with {_drives.Length} axes");
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        /// <summary>The EtherCAT loop: runs while cyclic mode is on, one cycle per cycle delay.</summary>
        static void CycleLoop()
        {
            double last = 0;
            while (true)
            {
                Thread.Sleep(Math.Max(1, _cycleDelayUsec / 1000));
                lock (_lock)
                {
                    double now = _clock.Elapsed.TotalSeconds;
                    if (_cyclic)
                        RunCycle(now - last);
                    last = now;
                }
            }
        }

        static void RunCycle(double dt)
        {
            _loops++;
            foreach (var drive in _drives)
                drive.Update(dt);
            if (_udpTarget != null)
            {
                byte[] bytes = Status().ToBytes();
                _udp.Send(bytes, bytes.Length, _udpTarget);
            }
        }

        static TalsaRenStatus Status()
        {
            DateTime now = DateTime.UtcNow;
            var status = new TalsaRenStatus(_drives.Length)
            {
                MessageVersion = 1,
                CyclicModeState = (byte)(_cyclic ? 1 : 0),
                DCTimeNanoseconds = TalsaRenStatus.DateTimeToDCTimeNSec(now),
                MasterReceiveTime1970Usec = (now - new DateTime(1970, 1, 1)).Ticks / 10,
                TotalLoops = _loops,
                LastCycleTimeUsec = (uint)_cycleDelayUsec,
                NumAxes = _drives.Length,
            };
            for (int i = 0; i < _drives.Length; i++)
                _drives[i].Fill(status.Axis[i], now);
            return status;
        }

        static void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    while (true)
                    {
                        TalsaRenPacket request = ReadPacket(stream);
                        if (!request.HasValidChecksum)
                            continue;
                        byte[] payload;
                        lock (_lock)
                            payload = Handle(request);
                        byte[] bytes = new TalsaRenPacket(request.Tag, request.Command, payload).ToBytes();
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        static TalsaRenPacket ReadPacket(Stream stream)
        {
            var head = new byte[3];
            do
                ReadExactly(stream, head, 0, 1);
            while (head[0] != TalsaRenPacket.SOM);
            ReadExactly(stream, head, 1, 2);
            var bytes = new byte[TalsaRenPacket.GetTotalLengthFromHeader(head, Endianness.LittleEndian)];
            Array.Copy(head, bytes, 3);
            ReadExactly(stream, bytes, 3, bytes.Length - 3);
            return TalsaRenPacket.FromBytes(bytes, Endianness.LittleEndian);
        }

        static void ReadExactly(Stream stream, byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int n = stream.Read(buffer, offset, count);
                if (n == 0)
                    throw new IOException("Connection closed");
                offset += n;
                count -= n;
            }
        }

        static Drive Axis(byte index)
        {
            if (index >= _drives.Length)
                throw new ArgumentException($"No axis {index} on the bus");
            return _drives[index];
        }

        /// <summary>A node by auto-increment position (0, -1, -2, ...) or by SDO slave number (1, 2, ...); null when none answers.</summary>
        static Drive Node(int position) => position >= 0 && position < _drives.Length ? _drives[position] : null;

        static byte[] Handle(TalsaRenPacket request)
        {
            var p = request.GetPayloadParser();
            var r = new EndianStructBuilder(Endianness.LittleEndian);
            r.AddByte((byte)TalsaRenCommandResult.OK);
            try
            {
                Drive drive;
                ushort address, length;
                switch (request.Command)
                {
                    case TalsaRenCommand.GET_VERSION:
                        r.AddByte(1);
                        r.AddByte(1);
                        r.AddUInt16(0);
                        break;
                    case TalsaRenCommand.CREATE_UDP_STREAM:
                        byte[] ip = p.GetBytes(4);
                        Array.Reverse(ip);
                        _udpTarget = new IPEndPoint(new IPAddress(ip), p.GetUInt16());
                        break;
                    case TalsaRenCommand.CLOSE_UDP_STREAM:
                        _udpTarget = null;
                        break;
                    case TalsaRenCommand.GET_BULK_STATUS:
                        r.AddRawBytes(Status().ToBytes());
                        break;
                    case TalsaRenCommand.GOTO_PREP:
                        Axis(p.GetByte());
                        break;
                    case TalsaRenCommand.GOTO:
                        drive = Axis(p.GetByte());
                        int target = p.GetInt32(), vel = p.GetInt32();
                        int acc = p.NumRemainingBytes >= 8 ? p.GetInt32() : 0;
                        drive.Goto(target, vel, acc, p.NumRemainingBytes >= 4 ? p.GetInt32() : acc);
                        break;
                    case TalsaRenCommand.MULTI_MOVE_WITH_STATUS:
                        int count = p.GetByte();
                        for (int i = 0; i < count; i++)
                        {
                            p.GetByte();
                            drive = Axis(p.GetByte());
                            drive.Move((TalsaRenMotionType)p.GetByte(), p);
                        }
                        r.AddRawBytes(Status().ToBytes());
                        break;
                    case TalsaRenCommand.SET_CONTROLWORD:
                        Axis(p.GetByte()).ControlWord = p.GetUInt16();
                        break;
                    case TalsaRenCommand.SET_OP_MODE:
                        byte state = p.GetByte();
                        foreach (var d in _drives)
                            d.WriteRegister(TalsaRenRegisters.ALControl.Address, new byte[] { state, 0 });
                        break;
                    case TalsaRenCommand.GET_IO_PANEL_BITS:
                        int panel = p.GetByte();
                        r.AddByte(_ioInputs[panel]);
                        r.AddByte(_ioOutputs[panel]);
                        break;
                    case TalsaRenCommand.SET_IO_PANEL_OUTPUT_BIT:
                        panel = p.GetByte();
                        int bit = 1 << p.GetByte();
                        _ioOutputs[panel] = (byte)(p.GetByte() != 0 ? _ioOutputs[panel] | bit : _ioOutputs[panel] & ~bit);
                        break;
                    case TalsaRenCommand.SET_DRIVE_DIGITAL_OUTPUTS:
                        Axis(p.GetByte()).DigitalOutputs = p.GetUInt32();
                        break;
                    case TalsaRenCommand.RUN_SINGLE_ITER:
                        RunCycle(_cycleDelayUsec / 1e6);
                        break;
                    case TalsaRenCommand.SET_CYCLIC_MODE:
                        _cyclic = p.GetByte() != 0;
                        break;
                    case TalsaRenCommand.SET_CYCLIC_DELAY_USEC:
                        _cycleDelayUsec = p.GetUInt16();
                        break;
                    case TalsaRenCommand.EC_APRD:
                    case TalsaRenCommand.EC_FPRD:
                        if (request.Command == TalsaRenCommand.EC_APRD)
                            drive = Node(-p.GetInt16());
                        else
                        {
                            ushort station = p.GetUInt16();
                            drive = _drives.FirstOrDefault(d => d.Register16(TalsaRenRegisters.ConfiguredAddress.Address) == station);
                        }
                        address = p.GetUInt16();
                        length = p.GetUInt16();
                        byte[] registers = drive?.ReadRegister(address, length) ?? new byte[length];
                        r.AddInt16((short)(drive == null ? 0 : 1));
                        r.AddUInt16((ushort)registers.Length);
                        r.AddRawBytes(registers);
                        break;
                    case TalsaRenCommand.EC_APWR:
                        drive = Node(-p.GetInt16());
                        address = p.GetUInt16();
                        length = p.GetUInt16();
                        drive?.WriteRegister(address, p.GetBytes(length));
                        r.AddInt16((short)(drive == null ? 0 : 1));
                        break;
                    case TalsaRenCommand.SDO_READ:
                        drive = Node(p.GetUInt16() - 1);
                        ushort index = p.GetUInt16();
                        byte sub = p.GetByte();
                        byte[] data = drive?.SdoRead(index, sub, p.GetUInt16()) ?? new byte[0];
                        r.AddInt16((short)(drive == null ? 0 : 1));
                        r.AddUInt16((ushort)data.Length);
                        r.AddRawBytes(data);
                        break;
                    case TalsaRenCommand.SDO_WRITE:
                    case TalsaRenCommand.SDO_WRITE_BEGIN:
                        drive = Node(p.GetUInt16() - 1);
                        index = p.GetUInt16();
                        sub = p.GetByte();
                        drive?.SdoWrite(index, sub, p.GetBytes(p.GetUInt16()));
                        r.AddInt16((short)(drive == null ? 0 : 1));
                        break;
                    case TalsaRenCommand.SDO_WRITE_END:
                        drive = Node(p.GetUInt16() - 1);
                        r.AddUInt16((ushort)(drive == null ? 0 : 1));
                        break;
                    default:
                        throw new NotSupportedException($"Command {request.Command} is not served by this stand-in");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Command {request.Command}: {ex.Message}");
                return new[] { (byte)(0xFF ^ (byte)TalsaRenCommandResult.OK) }; // any code but OK
            }
            return r.GetBytes();
        }
    }
}

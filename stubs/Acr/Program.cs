// Stand-in for the Seldelio ACR motion controller (with its Compax3 drives on the EPL link) as 006's AcrController,
// ComAcrServerAdapter, AcrTcpConnection and AcrFastStatusConnection speak to it: TCP 127.0.0.1:5006 (the port the
// client code fixes) carries 4-byte units, binary requests (00 88/8A parameter reads with the request echoed before
// the little-endian value, 00 89/8B writes, 00 93 parameter addresses, 00 90 memory peeks, 1C/1D bit set and clear)
// mixed with ASCII command lines, which are echoed and answered with the controller's prompt; UDP 127.0.0.1:5003
// sends fast-status records to the subscriber. Not the device: the state is a plain model (Controller.cs).
// Usage: AcrStandIn.exe [cdk700v1|cdk700v2|welvaria]   (the mount the controller sits in; default welvaria)
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TalviRen.Hardware.Seldelio;
using P = TalviRen.Hardware.Seldelio.AcrParameter;

namespace Stubs.Acr
{
    class Program
    {
        const string Prompt = "P00>";
        static Controller _acr;
        static IPEndPoint _subscriber;
        static int _rateMsec = 100;

        static void Main(string[] args)
        {
            var mount = args.Length > 0 ? (MountKind)Enum.Parse(typeof(MountKind), args[0], true) : MountKind.WELVARIA;
            _acr = new Controller(mount);
            new Thread(() => { while (true) { Thread.Sleep(10); lock (_acr.Lock) _acr.Advance(); } }) { IsBackground = true }.Start();
            var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 5003));
            new Thread(() => FastStatusRequests(udp)) { IsBackground = true }.Start();
            new Thread(() => FastStatusStream(udp)) { IsBackground = true }.Start();
            var listener = new TcpListener(IPAddress.Loopback, AcrTcpConnection.DEFAULT_ACR_PORT);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            for (int attempt = 0; ; attempt++)
            {
                // The port is fixed: wait a little for a previous holder of it to let go.
                try { listener.Start(); break; }
                catch (SocketException) when (attempt < 50) { Thread.Sleep(100); }
            }
            Console.WriteLine($"ACR stand-in ({mount}) on 127.0.0.1:{AcrTcpConnection.DEFAULT_ACR_PORT}, fast status on UDP 5003");
            while (true)
            {
                Socket client = listener.AcceptSocket();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        /// <summary>Subscribe (1, rate in ms) and unsubscribe (0, 0), big-endian.</summary>
        static void FastStatusRequests(UdpClient udp)
        {
            while (true)
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                byte[] d;
                try { d = udp.Receive(ref from); } catch (SocketException) { continue; }
                if (d.Length < 8)
                    continue;
                int cmd = d[0] << 24 | d[1] << 16 | d[2] << 8 | d[3], rate = d[4] << 24 | d[5] << 16 | d[6] << 8 | d[7];
                if (cmd == 1)
                    _rateMsec = Math.Max(1, rate);
                _subscriber = cmd == 1 ? from : null;
            }
        }

        static void FastStatusStream(UdpClient udp)
        {
            while (true)
            {
                Thread.Sleep(_rateMsec);
                var to = _subscriber;
                if (to == null)
                    continue;
                byte[] record;
                lock (_acr.Lock)
                    record = _acr.FastStatus();
                try { udp.Send(record, record.Length, to); } catch (SocketException) { }
            }
        }

        static bool ReadFull(Socket s, byte[] buf)
        {
            for (int got = 0, n; got < buf.Length; got += n)
                if ((n = s.Receive(buf, got, buf.Length - got, SocketFlags.None)) == 0)
                    return false;
            return true;
        }

        static void Serve(Socket s)
        {
            var unit = new byte[4];
            var extra = new byte[4];
            var line = new StringBuilder();
            try
            {
                s.Send(Encoding.ASCII.GetBytes(Prompt));
                while (ReadFull(s, unit))
                {
                    int num = unit[2] | unit[3] << 8;
                    byte[] reply = null;
                    if (unit[0] == 0 && unit[1] >= 0x80)
                    {
                        if (unit[1] == 0x89 || unit[1] == 0x8B || unit[1] == 0x90)
                            ReadFull(s, extra);
                        lock (_acr.Lock)
                        {
                            _acr.Advance();
                            switch (unit[1])
                            {
                                case 0x88: reply = unit.Concat(BitConverter.GetBytes((int)Math.Round(_acr.Get(num)))).ToArray(); break;
                                case 0x8A: reply = unit.Concat(BitConverter.GetBytes((float)_acr.Get(num))).ToArray(); break;
                                case 0x89: _acr.WriteParam(num, BitConverter.ToInt32(extra, 0)); break;
                                case 0x8B: _acr.WriteParam(num, BitConverter.ToSingle(extra, 0)); break;
                                case 0x93: reply = unit.Concat(BitConverter.GetBytes(Controller.Address(num))).ToArray(); break;
                                case 0x90: reply = Peek(unit, BitConverter.ToInt32(extra, 0)); break;
                            }
                        }
                    }
                    else if (unit[0] == 0x1C || unit[0] == 0x1D)
                    {
                        lock (_acr.Lock)
                            _acr.WriteBit(unit[1] | unit[2] << 8, unit[0] == 0x1C);
                    }
                    else
                    {
                        var text = new StringBuilder();
                        foreach (byte b in unit.Where(b => b != 0 && b != '\n'))
                        {
                            if (b == 0x18 || b == 0x19)
                                lock (_acr.Lock) _acr.Kill(b == 0x18);
                            else if (b != '\r')
                                line.Append((char)b);
                            else
                            {
                                text.Append(line + "\r\n");
                                lock (_acr.Lock)
                                    text.Append(new Terminal(_acr).Run(line.ToString()));
                                text.Append(Prompt);
                                line.Clear();
                            }
                        }
                        if (text.Length > 0)
                            reply = Encoding.ASCII.GetBytes(text.ToString());
                    }
                    if (reply != null)
                        s.Send(reply);
                }
            }
            catch (SocketException) { }
            s.Close();
        }

        /// <summary>00 90 type count, address: the 8-byte request echoed, then count 4-byte items (long or float).</summary>
        static byte[] Peek(byte[] unit, int address)
        {
            var reply = unit.Concat(BitConverter.GetBytes(address)).ToList();
            for (int i = 0; i < unit[3]; i++)
            {
                double v = _acr.GetAt(address + 4 * i);
                reply.AddRange(unit[2] == 0 ? BitConverter.GetBytes((int)Math.Round(v)) : BitConverter.GetBytes((float)v));
            }
            return reply.ToArray();
        }
    }

    /// <summary>
    /// One ASCII command line: statements split by ':'. JOG VEL/ACC/DEC/JRK/ABS/INC/RES/OFF/FWD/REV AXISn [value]...,
    /// RES AXISn value..., SET n, CLR n, Pn=value, Pn (prints it), PRINT value or ?value. A value is a number, Pn,
    /// + - * / and parentheses. Returns what the controller prints.
    /// </summary>
    class Terminal
    {
        readonly Controller _acr;
        string _s;
        int _i;

        public Terminal(Controller acr) { _acr = acr; }

        public string Run(string line)
        {
            var output = new StringBuilder();
            foreach (string statement in line.Split(':'))
            {
                _s = statement.Trim().ToUpperInvariant();
                _i = 0;
                if (_s.Length == 0)
                    continue;
                try
                {
                    string printed = Statement();
                    if (printed != null)
                        output.Append(printed + "\r\n");
                    if (_i < _s.Length)
                        throw new FormatException("unexpected '" + _s.Substring(_i) + "'");
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                {
                    output.Append("ERROR: " + ex.Message + " in \"" + statement.Trim() + "\"\r\n");
                    break;
                }
                _acr.Advance();
            }
            return output.ToString();
        }

        string Statement()
        {
            if (Word("JOG"))
            {
                string sub = new[] { "VEL", "ACC", "DEC", "JRK", "ABS", "INC", "RES", "OFF", "FWD", "REV" }.FirstOrDefault(Word);
                if (sub == null)
                    throw new FormatException("unknown JOG command");
                while (Word("AXIS"))
                {
                    int a = Axis();
                    var ax = _acr.Axes[a];
                    bool hasValue = sub != "OFF" && sub != "FWD" && sub != "REV";
                    double v = hasValue && !AtEnd() && !Peek("AXIS") ? Expr() : 0;
                    switch (sub)
                    {
                        case "VEL": _acr.Set(P.JogVelocitySetting(a), v); break;
                        case "ACC": _acr.Set(P.JogAccelerationSetting(a), v); break;
                        case "DEC": _acr.Set(P.JogDecelerationSetting(a), v); break;
                        case "JRK": _acr.Set(P.JogJerkSetting(a), v); break;
                        case "ABS": _acr.JogTo(a, v * ax.Ppu); break;
                        case "INC": _acr.JogTo(a, ax.Enc + v * ax.Ppu); break;
                        case "RES": _acr.Set(P.JogOffset(a), ax.Enc / ax.Ppu - v); break;   // jog coordinate now reads v
                        case "OFF": _acr.JogOff(a); break;
                        default: _acr.WriteBit(sub == "FWD" ? AcrBit.JogForward(a) : AcrBit.JogReverse(a), true); break;
                    }
                }
                return null;
            }
            if (Word("RES"))
            {
                while (Word("AXIS"))
                {
                    var ax = _acr.Axes[Axis()];
                    ax.Offset = (AtEnd() || Peek("AXIS") ? 0 : Expr()) * ax.Ppu - ax.Phys;
                }
                return null;
            }
            if (Word("SET") || Word("CLR"))
            {
                bool set = _s.StartsWith("SET");
                _acr.WriteBit(Integer(), set);
                return null;
            }
            if (Word("PRINT") || Word("?"))
                return Format(Expr(), false);
            if (Peek("P"))
            {
                _i++;
                int p = Integer();
                if (!Peek("="))
                    return Format(_acr.Get(p), ComAcrServerAdapter.IsFloatParam(p));
                _i++;
                _acr.WriteParam(p, Expr());
                return null;
            }
            throw new FormatException("unknown command");
        }

        static string Format(double v, bool asFloat)
        {
            return asFloat ? ((float)v).ToString("R", CultureInfo.InvariantCulture) : v.ToString("R", CultureInfo.InvariantCulture);
        }

        void Skip() { while (_i < _s.Length && _s[_i] == ' ') _i++; }

        bool AtEnd() { Skip(); return _i >= _s.Length; }

        bool Peek(string w) { Skip(); return string.CompareOrdinal(_s, _i, w, 0, w.Length) == 0; }

        bool Word(string w)
        {
            if (!Peek(w) || (_i + w.Length < _s.Length && char.IsLetter(_s[_i + w.Length]) && char.IsLetter(w[0])))
                return false;
            _i += w.Length;
            return true;
        }

        int Integer()
        {
            Skip();
            int start = _i;
            while (_i < _s.Length && char.IsDigit(_s[_i])) _i++;
            return int.Parse(_s.Substring(start, _i - start), CultureInfo.InvariantCulture);
        }

        int Axis()
        {
            int a = Integer();
            if (a >= _acr.Axes.Length)
                throw new FormatException("no axis " + a);
            return a;
        }

        double Expr()
        {
            double v = Term();
            while (Peek("+") || Peek("-"))
                v = _s[_i++] == '+' ? v + Term() : v - Term();
            return v;
        }

        double Term()
        {
            double v = Factor();
            while (Peek("*") || Peek("/"))
                v = _s[_i++] == '*' ? v * Factor() : v / Factor();
            return v;
        }

        double Factor()
        {
            if (Peek("-")) { _i++; return -Factor(); }
            if (Peek("(")) { _i++; double v = Expr(); if (!Peek(")")) throw new FormatException("missing ')'"); _i++; return v; }
            if (Peek("P")) { _i++; return _acr.Get(Integer()); }
            int start = _i;
            while (_i < _s.Length && (char.IsDigit(_s[_i]) || _s[_i] == '.' || _s[_i] == 'E'
                || ((_s[_i] == '-' || _s[_i] == '+') && _i > start && _s[_i - 1] == 'E')))
                _i++;
            return double.Parse(_s.Substring(start, _i - start), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}

// One servo drive of the Elmo stand-in (see Program.cs): the command interpreter as 006's
// ElmoCommSession, ElmoController, ElmoSignalGenerator, ElmoRecorder and FrequencySweepScript write
// and read it, over a simple simulated axis. Not the drive's firmware: its own parameter table,
// expression evaluator, profiler, control loops, signal generator and recorder, written from those
// callers.
// The axis is a mass with viscous friction driven through a current loop with a dead time D and a
// first-order lag T, from commanded current i to position: di'/dt = (i(t - D) - i')/T, dv/dt = A*i' - B*v,
// with D = T = 0.5 ms, A = 10 degrees/s^2 per amp (CA[18]/36 counts) and B = 0.5 /s. The loops:
// velocity command = FF[2]*profiler velocity + KP[3]*(profiler position - PX), current =
// KP[2]*(e + 2*pi*KI[2]*integral(e)) with e the velocity error (KP[2] in A per count/s, KI[2] in Hz as
// 006's TransferFunction.PI takes it, KP[3] in 1/s), limited to PL[1]. The signal generator (SE[], TW[80]) adds to the position, velocity or current
// command as CA[68..70] choose; the recorder (RV, RC, RG, RL, RR, RP, BH) samples every RG cycles of
// TS microseconds, and TW[81] fits a sine at SE[3] to the recorded signals (WS[91..94], quality
// WS[99], WS[100]). Homing (HM[]) captures on the encoder's index marks, every 10 degrees from 5; the
// region sensor (input 1, IP bit 16) is high on the half turn above its edge (axis 0, azimuth) or below it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TalviRen.Hardware;
using TalviRen.Hardware.Elmo;

namespace Stubs.Elmo
{
    class DriveError : Exception
    {
        public readonly int Code;
        public DriveError(int code) { Code = code; }
    }

    class Drive
    {
        // name:size (0 = no index), then flags: f float, r read only, p kept in flash, m set with the motor off only
        const string Table = "MO:0 SO:0r UM:0pm PX:0 PA:0 PR:0 SP:0p AC:0p DC:0p SD:0p JV:0 VX:0r PE:0r VE:0r IQ:0fr ID:0fr " +
            "MS:0r MF:0r SR:0r IP:0r TS:0pm CA:100pm KP:3fp KI:3fp KV:100fp FF:3fp ER:3p CL:3fp PL:2fp TR:2p HM:7 HF:4p " +
            "UI:24 UF:24f TW:100 WS:100fr SE:8f RV:16 RP:10 FT:2f RC:0 RG:0 RL:0 RR:0 SN:4r AA:30r OV:60r VR:0r BG:0 ST:0 SV:0 LD:0 BH:0";
        static readonly Dictionary<string, string> Flags = new Dictionary<string, string>();
        static readonly Dictionary<string, int> Sizes = new Dictionary<string, int>();
        static readonly int[] RecorderSignals = { 1, 2, 3, 4, 5, 8, 29 };
        const double IndexMarkEveryDegs = 10, IndexMarkFirstDegs = 5, FrictionPerSec = 0.5, CurrentLagSec = 0.0005, CurrentDelaySec = 0.0005;
        const int RecorderMaxSamples = 16384;

        static Drive()
        {
            foreach (string entry in Table.Split(' '))
            {
                string[] parts = entry.Split(':');
                Sizes[parts[0]] = int.Parse(parts[1].TrimEnd('f', 'r', 'p', 'm'));
                Flags[parts[0]] = parts[1].Substring(parts[1].TrimEnd('f', 'r', 'p', 'm').Length);
            }
        }

        public readonly object Lock = new object();
        readonly int _axis;
        readonly Dictionary<string, double[]> _values = new Dictionary<string, double[]>();
        Dictionary<string, double[]> _flash;
        readonly System.Diagnostics.Stopwatch _clock = System.Diagnostics.Stopwatch.StartNew();
        double _simTime;

        // the axis: physical position (counts) and velocity, the encoder offset PX = raw + _offset
        double _theta, _omega, _current, _currentFiltered, _currentActual;
        readonly Queue<double> _currentDelay = new Queue<double>();
        long _offset;
        // the profiler and loops
        enum Motion { Idle, Ptp, Jog, Stopping }
        Motion _motion, _nextMotion = Motion.Ptp;
        double _pRef, _vRef, _vCmd, _target, _integral;
        // signal generator, recorder and homing
        bool _generating;
        double _genTime, _genPos, _genVel, _genCur;
        int _recState, _recCycle, _recPre;
        readonly List<double>[] _recorded = { new List<double>(), new List<double>() };
        double _lastTrigger = double.NaN;

        public Drive(int axis, double startDegs)
        {
            _axis = axis;
            foreach (var size in Sizes)
                _values[size.Key] = new double[size.Value + 1];
            int countsPerRev = 1 << 24;
            Set("CA", 18, countsPerRev);
            Set("CA", 41, 1);
            Set("UM", 0, 5);
            Set("TS", 0, 100);
            Set("SP", 0, countsPerRev / 72);
            foreach (string accel in new[] { "AC", "DC", "SD" })
                Set(accel, 0, countsPerRev / 36);
            Set("KP", 2, 4e-4);
            Set("KI", 2, 30);
            Set("KP", 3, 40);
            Set("FF", 2, 1);
            Set("ER", 2, countsPerRev / 10);
            Set("ER", 3, countsPerRev / 100);
            Set("CL", 1, 3);
            Set("PL", 1, 6);
            Set("TR", 1, 200);
            Set("SN", 4, 40100 + axis);
            Set("AA", 29, 114);
            Set("RG", 0, 1);
            Set("RL", 0, 500);
            _theta = Math.Round(startDegs / 360 * countsPerRev);
            _pRef = _target = PX;
        }

        double Get(string name, int index = 0) => _values[name][index];
        void Set(string name, int index, double value) => _values[name][index] = value;
        bool MotorOn => Get("MO") != 0;
        double CountsPerRev => Math.Max(1, Get("CA", 18));
        long PX => (long)Math.Round(_theta) + _offset;

        /// <summary>Runs one command line and returns the reply text: a value, "" for a set or an action, "?code" for an error.</summary>
        public string Execute(string line)
        {
            lock (Lock)
            {
                Advance();
                try
                {
                    return Run(line.Trim().ToUpperInvariant());
                }
                catch (DriveError e)
                {
                    return "?" + e.Code;
                }
            }
        }

        string Run(string cmd)
        {
            if (cmd.Length == 0)
                return "";
            int eq = cmd.IndexOf('=');
            if (eq >= 0)
            {
                var target = new Parser(this, cmd.Substring(0, eq));
                string name = target.Name();
                int index = target.Index(name);
                target.End();
                if (name == "BH")
                    return RecordedData((int)new Parser(this, cmd.Substring(eq + 1)).Evaluate(out _));
                Assign(name, index, new Parser(this, cmd.Substring(eq + 1)).Evaluate(out _));
                return "";
            }
            // VR answers with this fixed text in this stub, while a real Elmo drive reports its
            // own firmware version.
            if (cmd == "VR")
                return "Elmo stand-in drive " + _axis + " 1.0";
            if (cmd == "BG" || cmd == "ST" || cmd == "SV" || cmd == "LD")
            {
                Action(cmd);
                return "";
            }
            double value = new Parser(this, cmd).Evaluate(out bool isFloat);
            return isFloat ? value.ToString("G7", CultureInfo.InvariantCulture) : ((long)value).ToString(CultureInfo.InvariantCulture);
        }

        void Action(string cmd)
        {
            switch (cmd)
            {
                case "BG":
                    if (!MotorOn)
                        throw new DriveError(ElmoErrorCodes.MotorMustBeOn);
                    _motion = _nextMotion;
                    break;
                case "ST":
                    if (_motion != Motion.Idle)
                        _motion = Motion.Stopping;
                    break;
                case "SV":
                    if (MotorOn)
                        throw new DriveError(ElmoErrorCodes.MotorMustBeOff);
                    // SV keeps the flash copy in memory only in this stub, so it is lost when the
                    // process ends, unlike a real drive's flash, which survives a power cycle.
                    _flash = _values.Where(v => Flags[v.Key].Contains("p")).ToDictionary(v => v.Key, v => (double[])v.Value.Clone());
                    break;
                case "LD":
                    if (MotorOn)
                        throw new DriveError(ElmoErrorCodes.MotorMustBeOff);
                    if (_flash != null)
                        foreach (var saved in _flash)
                            _values[saved.Key] = (double[])saved.Value.Clone();
                    break;
            }
        }

        /// <summary>The value of NAME or NAME[index], as a query or an expression reads it.</summary>
        public double Read(string name, int index, out bool isFloat)
        {
            isFloat = Flags[name].Contains("f");
            switch (name)
            {
                case "PX": return PX;
                case "VX": return Math.Round(_omega);
                case "PE": return MotorOn ? Math.Round(_pRef + _genPos - PX) : 0;
                case "VE": return MotorOn ? Math.Round(_vCmd - _omega) : 0;
                case "IQ": return _current;
                case "SO": return Get("MO");
                case "MS": return _motion != Motion.Idle ? 2 : MotorOn && Math.Abs(_target - PX) > Get("TR", 1) ? 1 : 0;
                case "SR": return StatusRegister();
                case "IP": return RegionSensor() ? 1 << 16 : 0;
                case "OV":
                    if (index != 52)
                        break;
                    if (_flash == null)
                        throw new DriveError(ElmoErrorCodes.CrcNotValid);
                    var crc = new Crc16Ccitt();
                    foreach (var saved in _flash)
                        crc.AddBytes(Encoding.ASCII.GetBytes(saved.Key + string.Join(",", saved.Value)));
                    return crc.Crc;
                case "BG": case "ST": case "SV": case "LD": case "BH": case "VR":
                    throw new DriveError(2);
            }
            return Get(name, index);
        }

        int StatusRegister()
        {
            int sr = 0;
            if (MotorOn) sr |= 1 << 4;
            if (Get("MF") != 0) sr |= 1 << 6;
            if (Get("HM", 1) != 0) sr |= 1 << 7;
            if (_motion != Motion.Idle) sr |= (int)ElmoProfilerMode.ProfilePositionMode << 8;
            if (_currentFiltered > Get("CL", 1)) sr |= 1 << 13;
            sr |= 3 << 14; // safety inputs OK
            sr |= _recState << 16;
            if (_motion == Motion.Idle && MotorOn) sr |= 1 << 18;
            return sr;
        }

        /// <summary>Region sensor as 006's L-mount homing defaults expect it: high on the half turn above 7.5 degrees for
        /// axis 0 (azimuth; index mark searched below), below 42.5 for the others (altitude, edge inside its travel; mark
        /// searched above). The searched mark is 2.5 degrees past the edge, the other 7.5 back, beyond the stop from 10 degrees/s.</summary>
        bool RegionSensor()
        {
            double degs = (_theta / CountsPerRev * 360 - (_axis == 0 ? 7.5 : 42.5)) % 360;
            if (degs > 180) degs -= 360;
            if (degs <= -180) degs += 360;
            return _axis == 0 ? degs > 0 : degs <= 0;
        }

        void Assign(string name, int index, double value)
        {
            string flags = Flags[name];
            if (flags.Contains("r") || name == "ST" || name == "BG" || name == "SV" || name == "LD")
                throw new DriveError(23);
            if (flags.Contains("m") && MotorOn)
                throw new DriveError(ElmoErrorCodes.MotorMustBeOff);
            if (!flags.Contains("f"))
                value = Math.Round(value);
            switch (name)
            {
                case "MO":
                    if (value != 0 && !MotorOn)
                    {
                        _pRef = _target = PX;
                        _vRef = _integral = 0;
                        Set("MF", 0, 0);
                    }
                    if (value == 0)
                        _motion = Motion.Idle;
                    value = value != 0 ? 1 : 0;
                    break;
                case "UM":
                    if (value < 1 || value > 5)
                        throw new DriveError(21);
                    break;
                case "PX":
                    _offset = (long)value - (long)Math.Round(_theta);
                    _pRef = _target = value;
                    return;
                case "PA":
                    _target = value;
                    _nextMotion = Motion.Ptp;
                    break;
                case "PR":
                    _target = Math.Round(_pRef) + value;
                    _nextMotion = Motion.Ptp;
                    break;
                case "JV":
                    _nextMotion = Motion.Jog;
                    break;
                case "CA":
                    Set(name, index, value);
                    if (index == 41)
                        _offset = value == 5 ? (long)Get("CA", 91) : 0;
                    return;
                case "HM":
                    if (index == 1 && value != 0 && Get("HM", 3) == 0)
                    {
                        Capture();
                        return;
                    }
                    break;
                case "TW":
                    if (index == 80)
                    {
                        _generating = value != 0;
                        _genTime = 0;
                    }
                    else if (index == 81)
                        SineAnalysis((int)value);
                    break;
                case "RV":
                    if (index != 16 && !RecorderSignals.Contains((int)value))
                        throw new DriveError(21);
                    break;
                case "RR":
                    StartRecorder((int)value);
                    break;
            }
            Set(name, index, value);
        }

        /// <summary>Home capture: PX becomes HM[2] at the captured position (HM[7]); HM[4]=0 then stops.</summary>
        void Capture()
        {
            Set("HM", 7, PX);
            long shift = (long)Get("HM", 2) - PX;
            _offset += shift;
            _pRef += shift;
            _target += shift;
            Set("HM", 1, 0);
            if (Get("HM", 4) == 0 && _motion != Motion.Idle)
                _motion = Motion.Stopping;
        }

        /// <summary>Brings the simulation up to now, one control cycle (TS microseconds) at a time.</summary>
        public void Advance()
        {
            double dt = Math.Max(Get("TS"), 10) * 1e-6;
            double now = _clock.Elapsed.TotalSeconds;
            // The simulated axis only moves when Advance runs, as each Execute does, and any lag
            // beyond 10 s is dropped. A real drive runs its loops all the time, whether or not
            // commands arrive.
            if (now - _simTime > 10)
                _simTime = now - 10;
            while (_simTime + dt <= now)
            {
                Step(dt);
                _simTime += dt;
            }
        }

        void Step(double dt)
        {
            double countsPerDeg = CountsPerRev / 360;
            double gen = 0;
            if (_generating)
            {
                double t = _genTime;
                gen = Get("SE", 6) + Get("SE", 7) * t + Get("SE", 2) * Wave(Get("SE", 3) * t) + Get("SE", 4) * Wave(Get("SE", 5) * t);
                _genTime += dt;
            }
            bool routed = Get("CA", 44) == 8;
            _genPos = routed && Get("CA", 68) == 4 ? gen : 0;
            _genVel = routed && Get("CA", 69) == 4 ? gen : 0;
            _genCur = routed && Get("CA", 70) == 4 ? gen : 0;

            double current = 0;
            _vCmd = 0;
            if (MotorOn)
            {
                Profile(dt);
                int um = (int)Get("UM");
                if (um == 1)
                    current = _genCur;
                else
                {
                    _vCmd = Get("FF", 2) * _vRef + _genVel;
                    if (um != 2)
                        _vCmd += Get("KP", 3) * (_pRef + _genPos - PX);
                    double e = _vCmd - _omega;
                    _integral += e * dt;
                    current = Get("KP", 2) * (e + 2 * Math.PI * Get("KI", 2) * _integral) + _genCur;
                }
                double limit = _currentFiltered > Get("CL", 1) ? Get("CL", 1) : Get("PL", 1);
                current = Math.Max(-limit, Math.Min(limit, current));
            }
            _current = current;
            _currentFiltered += (Math.Abs(current) - _currentFiltered) * dt;

            Record(); // the cycle's samples, before its current acts on the axis
            double before = _theta;
            _currentDelay.Enqueue(current);
            double delayed = _currentDelay.Count > Math.Round(CurrentDelaySec / dt) ? _currentDelay.Dequeue() : 0;
            _currentActual += (delayed - _currentActual) * Math.Min(1, dt / CurrentLagSec);
            _omega += (countsPerDeg * 10 * _currentActual - FrictionPerSec * _omega) * dt;
            _theta += _omega * dt;

            if (MotorOn && Get("UM") != 1)
            {
                uint fault = 0;
                if (Math.Abs(_vCmd - _omega) > Get("ER", 2)) fault |= (uint)ElmoDriveFaultBitmask.SpeedTrackingError;
                if (Get("UM") != 2 && Math.Abs(_pRef + _genPos - PX) > Get("ER", 3)) fault |= (uint)ElmoDriveFaultBitmask.PositionTrackingError;
                if (fault != 0)
                {
                    Set("MF", 0, fault);
                    Set("MO", 0, 0);
                    _motion = Motion.Idle;
                }
            }
            if (Get("HM", 1) != 0 && Get("HM", 3) != 0)
            {
                double mark = IndexMarkEveryDegs * countsPerDeg;
                double first = IndexMarkFirstDegs * countsPerDeg;
                if (Math.Floor((before - first) / mark) != Math.Floor((_theta - first) / mark))
                    Capture();
            }
        }

        double Wave(double cycles) => Get("SE", 8) == 1 ? Math.Sign(Math.Sin(2 * Math.PI * cycles)) : Math.Sin(2 * Math.PI * cycles);

        /// <summary>The profiler: point to point (PA, PR) at SP with AC and DC, jog at JV, stop with SD.</summary>
        void Profile(double dt)
        {
            double want;
            switch (_motion)
            {
                case Motion.Ptp:
                    double d = _target - _pRef;
                    want = Math.Sign(d) * Math.Min(Get("SP"), Math.Sqrt(2 * Get("DC") * Math.Abs(d)));
                    break;
                case Motion.Jog:
                    want = Get("JV");
                    break;
                default:
                    want = 0;
                    break;
            }
            double rate = _motion == Motion.Stopping ? Get("SD") : Math.Abs(want) > Math.Abs(_vRef) && want * _vRef >= 0 ? Get("AC") : Get("DC");
            double step = Math.Max(rate, 1) * dt;
            _vRef = Math.Abs(want - _vRef) <= step ? want : _vRef + Math.Sign(want - _vRef) * step;
            double last = _pRef;
            _pRef += _vRef * dt;
            if (_motion == Motion.Ptp && (Math.Abs(_target - _pRef) < 1 || Math.Sign(_target - _pRef) != Math.Sign(_target - last)))
            {
                _pRef = _target;
                _vRef = 0;
                _motion = Motion.Idle;
            }
            else if (_motion == Motion.Stopping && _vRef == 0)
            {
                _motion = Motion.Idle;
                _target = _pRef;
            }
        }

        double Signal(int number)
        {
            switch (number)
            {
                case 1: return PX;
                case 2: return Math.Round(_omega);
                case 3: return _genPos;
                case 4: return _genVel;
                case 5: return _genCur;
                default: return _current;
            }
        }

        static bool IsIntegerSignal(int number) => number == 1 || number == 2;

        /// <summary>RR=0 stops the recorder, RR=2 starts it now, RR=3 arms it for the trigger (RP[3]=2: RV[16] rising past RP[4] or FT[1]).</summary>
        void StartRecorder(int mode)
        {
            if (mode == 0)
            {
                if (_recState != 2)
                    _recState = 0;
                return;
            }
            int length = (int)Get("RL");
            if (length < 1 || length > RecorderMaxSamples || Get("RG") < 1 || Get("RC") == 0)
                throw new DriveError(69);
            foreach (var channel in _recorded)
                channel.Clear();
            _recCycle = 0;
            _lastTrigger = double.NaN;
            bool triggered = mode == 3 && Get("RP", 3) == 2;
            _recPre = triggered ? length * (int)Get("RP", 2) / 100 : 0;
            _recState = triggered ? 1 : 3;
        }

        void Record()
        {
            if (_recState != 1 && _recState != 3)
                return;
            if (++_recCycle < Get("RG"))
                return;
            _recCycle = 0;
            int length = (int)Get("RL");
            for (int c = 0; c < 2; c++)
                if (((int)Get("RC") & (1 << c)) != 0)
                    _recorded[c].Add(Signal((int)Get("RV", c + 1)));
            if (_recState == 1)
            {
                int trigger = (int)Get("RV", 16);
                double level = IsIntegerSignal(trigger) ? Get("RP", 4) : Get("FT", 1);
                double value = Signal(trigger);
                if (_lastTrigger < level && value >= level)
                    _recState = 3;
                _lastTrigger = value;
                foreach (var channel in _recorded)
                    if (channel.Count > _recPre)
                        channel.RemoveAt(0);
            }
            else if (_recorded.Max(c => c.Count) >= length)
                _recState = 2;
        }

        /// <summary>BH=mask: the recorded samples RP[8]..RP[9] of the channels in mask, as hex digits after a header.</summary>
        string RecordedData(int mask)
        {
            if (_recState == 1 || _recState == 3)
                throw new DriveError(67);
            var text = new StringBuilder();
            for (int c = 0; c < 2; c++)
            {
                if ((mask & (1 << c)) == 0)
                    continue;
                List<double> data = _recorded[c];
                int first = (int)Get("RP", 8), last = (int)Get("RP", 9);
                if (_recState != 2 || data.Count == 0)
                    throw new DriveError(70);
                if (first < 0 || last >= data.Count || last < first)
                    throw new DriveError(21);
                bool isInteger = IsIntegerSignal((int)Get("RV", c + 1));
                var bytes = new List<byte> { (byte)(isInteger ? 0 : 1), 8 };
                bytes.AddRange(BigEndian(BitConverter.GetBytes((short)(last - first + 1))));
                bytes.AddRange(BigEndian(BitConverter.GetBytes((short)1)));
                bytes.AddRange(BigEndian(BitConverter.GetBytes(1f)));
                for (int i = first; i <= last; i++)
                    bytes.AddRange(BigEndian(isInteger ? BitConverter.GetBytes((int)data[i]) : BitConverter.GetBytes((float)data[i])));
                foreach (byte b in bytes)
                    text.Append(b.ToString("X2"));
            }
            return text.ToString();
        }

        static byte[] BigEndian(byte[] bytes)
        {
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            return bytes;
        }

        /// <summary>TW[81]=mask: least-squares fit of sin, cos and offset at SE[3] Hz to each recorded channel.</summary>
        void SineAnalysis(int mask)
        {
            if (_recState != 2)
                throw new DriveError(70);
            double w = 2 * Math.PI * Get("SE", 3) * Get("TS") * Get("RG") * 1e-6;
            for (int c = 0; c < 2; c++)
            {
                if ((mask & (1 << c)) == 0)
                    continue;
                List<double> y = _recorded[c];
                var m = new double[3, 4];
                for (int n = 0; n < y.Count; n++)
                {
                    double[] basis = { Math.Sin(w * n), Math.Cos(w * n), 1 };
                    for (int r = 0; r < 3; r++)
                    {
                        for (int k = 0; k < 3; k++)
                            m[r, k] += basis[r] * basis[k];
                        m[r, 3] += basis[r] * y[n];
                    }
                }
                double[] fit = Solve(m);
                double mean = y.Count > 0 ? y.Average() : 0, total = 0, residual = 0;
                for (int n = 0; n < y.Count; n++)
                {
                    double model = fit[0] * Math.Sin(w * n) + fit[1] * Math.Cos(w * n) + fit[2];
                    total += (y[n] - mean) * (y[n] - mean);
                    residual += (y[n] - model) * (y[n] - model);
                }
                Set("WS", 91 + 2 * c, fit[0]);
                Set("WS", 92 + 2 * c, fit[1]);
                Set("WS", 99 + c, total > 0 ? Math.Max(0, 1 - residual / total) : 0);
            }
        }

        /// <summary>Gaussian elimination of a 3x3 system given as an augmented matrix; a singular system gives zeros.</summary>
        static double[] Solve(double[,] m)
        {
            for (int col = 0; col < 3; col++)
            {
                int pivot = Enumerable.Range(col, 3 - col).OrderByDescending(r => Math.Abs(m[r, col])).First();
                if (Math.Abs(m[pivot, col]) < 1e-12)
                    return new double[3];
                for (int k = 0; k < 4; k++)
                {
                    double swap = m[col, k]; m[col, k] = m[pivot, k]; m[pivot, k] = swap;
                }
                for (int r = 0; r < 3; r++)
                {
                    if (r == col) continue;
                    double f = m[r, col] / m[col, col];
                    for (int k = 0; k < 4; k++)
                        m[r, k] -= f * m[col, k];
                }
            }
            return new[] { m[0, 3] / m[0, 0], m[1, 3] / m[1, 1], m[2, 3] / m[2, 2] };
        }

        /// <summary>Expressions as the interpreter takes them: numbers, NAME or NAME[expr], + - * / and parentheses.</summary>
        class Parser
        {
            readonly Drive _drive;
            readonly string _text;
            int _pos;
            bool _isFloat;

            public Parser(Drive drive, string text)
            {
                _drive = drive;
                _text = text.Replace(" ", "");
            }

            public double Evaluate(out bool isFloat)
            {
                double value = Sum();
                End();
                isFloat = _isFloat;
                return value;
            }

            public void End()
            {
                if (_pos != _text.Length)
                    throw new DriveError(19);
            }

            char Peek => _pos < _text.Length ? _text[_pos] : '\0';

            double Sum()
            {
                double value = Product();
                while (Peek == '+' || Peek == '-')
                    value = _text[_pos++] == '+' ? value + Product() : value - Product();
                return value;
            }

            double Product()
            {
                double value = Factor();
                while (Peek == '*' || Peek == '/')
                {
                    if (_text[_pos++] == '*')
                        value *= Factor();
                    else
                    {
                        double divisor = Factor();
                        if (divisor == 0)
                            throw new DriveError(22);
                        value /= divisor;
                        if (value != Math.Floor(value))
                            _isFloat = true;
                    }
                }
                return value;
            }

            double Factor()
            {
                if (Peek == '-')
                {
                    _pos++;
                    return -Factor();
                }
                if (Peek == '(')
                {
                    _pos++;
                    double value = Sum();
                    if (Peek != ')')
                        throw new DriveError(19);
                    _pos++;
                    return value;
                }
                if (char.IsLetter(Peek))
                {
                    string name = Name();
                    int index = Index(name);
                    double value = _drive.Read(name, index, out bool isFloat);
                    _isFloat |= isFloat;
                    return value;
                }
                int start = _pos;
                while (char.IsDigit(Peek) || Peek == '.' || _pos > start && (Peek == 'E' || (Peek == '-' || Peek == '+') && _text[_pos - 1] == 'E'))
                    _pos++;
                string number = _text.Substring(start, _pos - start);
                if (!double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out double result))
                    throw new DriveError(19);
                _isFloat |= number.Contains('.') || number.Contains('E');
                return result;
            }

            public string Name()
            {
                int start = _pos;
                while (char.IsLetter(Peek))
                    _pos++;
                string name = _text.Substring(start, _pos - start);
                if (!Sizes.ContainsKey(name))
                    throw new DriveError(2);
                return name;
            }

            public int Index(string name)
            {
                if (Peek != '[')
                {
                    if (Sizes[name] > 0)
                        throw new DriveError(16);
                    return 0;
                }
                _pos++;
                double index = Sum();
                if (Peek != ']')
                    throw new DriveError(19);
                _pos++;
                if (Sizes[name] == 0 || index < 0 || index > Sizes[name] || index != Math.Floor(index))
                    throw new DriveError(3);
                return (int)index;
            }
        }
    }
}

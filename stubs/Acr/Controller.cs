// Stand-in for the Seldelio ACR motion controller: its state. Not the device: a plain controller with six axes
// (azimuth, altitude, rotator 1 and 2, focuser 1 and 2, as 008's AcrControllerService numbers them), one Compax3
// drive per axis on the EPL link, the mount's digital inputs and outputs (region, home and limit sensors, fans,
// heaters, the M3 port motor run by program 1) and its analog temperature inputs. Parameters and flag bits are
// numbered as 006's AcrParameter and AcrBit name them; flag bit n lives in parameter 4096 + n / 32.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using TalviRen.Hardware.Seldelio;
using P = TalviRen.Hardware.Seldelio.AcrParameter;
using B = TalviRen.Hardware.Seldelio.AcrBit;

namespace Stubs.Acr
{
    enum MountKind { CDK700v1, CDK700v2, WELVARIA }

    class Axis
    {
        public double Ppu;          // counts per unit (degree or micron): the axis's PositionScaleFactor
        public double Phys;         // where the axis physically is, in counts; the sensors look at this
        public double Offset;       // encoder reading minus Phys, set by RES
        public int Mode;            // 0 stopped, 1 velocity jog in direction Dir, 2 jog to Target (encoder counts)
        public int Dir;
        public double Target, Vel;
        public double EnabledAt = -1;
        public Dictionary<int, object> C3 = new Dictionary<int, object>();   // drive objects by index << 8 | subindex
        public int C3Pending = -1;                                            // object asked for by the last read request
        public double Enc { get { return Phys + Offset; } }
    }

    class Controller
    {
        // Compax3 reply types as AcrController.GetCompax3Value decodes them, and the EPL error codes given out.
        const int C3T_CHAR = 0, C3T_UINT8 = 2, C3T_COS22 = 3, C3T_REAL = 7;
        const int NoSuchObject = 0x06020000, NoSuchNode = 0x05040000, BadRequest = 0x06090030;

        public readonly object Lock = new object();
        public readonly MountKind Mount;
        public readonly Axis[] Axes = new Axis[6];
        readonly Dictionary<int, double> _p = new Dictionary<int, double>();
        readonly Stopwatch _clock = Stopwatch.StartNew();
        readonly double _ambient = 12.5;
        readonly int[] _heaters;        // M1, M2, M3 heater outputs
        readonly int[][] _fans;         // fan outputs that cool M1, M2, M3
        double _last, _eplStartAt = -1, _m3Pos, _m3Since;
        int _m3Dir;

        public Controller(MountKind mount)
        {
            Mount = mount;
            bool cdk = mount != MountKind.WELVARIA;
            double mountPpu = cdk ? 16000000 / 360.0 : 268435456 / 360.0;
            double[] ppu = { mountPpu, mountPpu, 268435456 / 360.0, 268435456 / 360.0, 10, 10 };
            double[] start = { 100, 30, 50, -20, 5000, 3000 };      // physical positions, units
            double[] speed = { 2, 2, 5, 5, 300, 300 };              // default jog velocity, units/s
            int[] refCurrent = { 8000, 8000, 3000, 3000, 1500, 1500 };
            for (int a = 0; a < Axes.Length; a++)
            {
                var ax = Axes[a] = new Axis { Ppu = (float)ppu[a] };
                ax.Phys = start[a] * ax.Ppu;
                // Absolute encoders (WELVARIA azimuth and rotators) read within one turn; relative ones start at 0.
                if (!cdk && a != 1 && a < 4)
                    ax.Offset = (((start[a] % 360) + 360) % 360 - start[a]) * ax.Ppu;
                else if (cdk && a < 2)
                    ax.Offset = -ax.Phys;
                Set(P.PositionScaleFactor(a), ax.Ppu);
                Set(P.JogVelocitySetting(a), speed[a]);
                Set(P.JogAccelerationSetting(a), speed[a] * 5);
                Set(P.JogDecelerationSetting(a), speed[a] * 5);
                Set(P.EplNodeStatus(a), 1);
                Set(P.EplDriveVendorId(a), 0x2000089);      // Compax3
                Set(P.Compax3ErrorCode(a), Compax3ErrorCodes.FbiTimeout);   // latched while the EPL link was down
                string name = AcrAxis.FromEplNumber(a).Name.ToUpperInvariant() + " MOTOR";
                ax.C3[Key(232, 2)] = refCurrent[a];
                ax.C3[Key(231, 50)] = name.PadRight(32).Substring(0, 16);
                ax.C3[Key(231, 51)] = name.PadRight(32).Substring(16);
                ax.C3[Key(402, 3)] = 100;
                ax.C3[Key(402, 4)] = 100;
                ax.C3[Key(420, 2)] = 0.5;
                ax.C3[Key(420, 3)] = 25;
                ax.C3[Key(551, 1)] = 0;
                ax.C3[Key(690, 1)] = 0.25;      // commutation offset, movement (COS22), max speed (REAL)
                ax.C3[Key(690, 2)] = 0.01;
                ax.C3[Key(690, 3)] = 12.5;
                ax.C3[Key(690, 4)] = 0;         // elapsed time in 500 µs counts, iterations
                ax.C3[Key(690, 5)] = 0;
                ax.C3[Key(2190, 10)] = 0;
                ax.C3[Key(1000, 3)] = 0;        // status and control word 1: computed when read
                ax.C3[Key(1100, 3)] = 0;
            }
            Set(P.BoardSerialNumber, 4650);
            Set(P.BoardFirmwareVersion, 11803);
            Set(P.Cdk700Revision, cdk ? 2 : 0);
            Set(P.Cdk700M3MoveTimeoutMsec, 10000);
            if (mount != MountKind.CDK700v1)
                PutBit(B.CanNetworkOperational, true);     // started by the controller's own power-up program
            for (int i = 0; i < 3; i++)
            {
                Set(P.AnalogInput(i), _ambient + 2);
                Set(P.AnalogInput(4 + i), _ambient);
            }
            Set(P.AmbientTemperature, _ambient);
            if (cdk)
            {
                _heaters = new[] { B.CDK700WF.PrimaryHeater, B.CDK700WF.SecondaryHeater, B.CDK700WF.M3Heater };
                _fans = new[] { new[] { B.CDK700WF.FanZone1Rear, B.CDK700WF.FanZone2Side }, new int[0], new int[0] };
            }
            else
            {
                _heaters = new[] { B.WELVARIA.PrimaryHeater, B.WELVARIA.SecondaryHeater, B.WELVARIA.M3Heater };
                _fans = new[] { new[] { B.WELVARIA.FanZone1Rear, B.WELVARIA.FanZone4Side },
                    new[] { B.WELVARIA.FanZone2Secondary }, new[] { B.WELVARIA.FanZone3M3 } };
            }
            Advance();
        }

        static int Key(int index, int subindex) { return index << 8 | subindex; }

        public double Get(int p) { double v; return _p.TryGetValue(p, out v) ? v : 0; }

        public void Set(int p, double v) { _p[p] = v; }

        public bool Bit(int n) { return ((int)Get(4096 + n / 32) >> (n % 32) & 1) == 1; }

        void PutBit(int n, bool on)
        {
            int p = 4096 + n / 32, v = (int)Get(p);
            _p[p] = on ? v | (1 << n % 32) : v & ~(1 << n % 32);
        }

        /// <summary>The address the binary protocol gives out for a parameter; PeekMemory reads from it.</summary>
        public static int Address(int p) { return 0x10000 + 4 * p; }

        public double GetAt(int address) { return Get((address - 0x10000) / 4); }

        /// <summary>A bit set or cleared by the host (binary 1C/1D, or SET/CLR): the controller acts on the ones it serves.</summary>
        public void WriteBit(int n, bool on)
        {
            Advance();
            PutBit(n, on);
            for (int a = 0; a < Axes.Length; a++)
            {
                if (n == B.JogForward(a) || n == B.JogReverse(a))
                {
                    if (on) StartJog(a, n == B.JogForward(a) ? 1 : -1);
                    else Axes[a].Mode = 0;
                }
                else if (on && n == B.DriveReset(a))
                {
                    Set(P.Compax3ErrorCode(a), 0);
                    PutBit(B.DriveFaultLatched(a), false);
                    PutBit(B.LatchedExcessPositionError(a), false);
                    PutBit(n, false);
                }
            }
            for (int prog = 0; on && prog < 16; prog++)
            {
                if (n == B.RunProgram(prog) || n == B.HaltProgram(prog))
                {
                    PutBit(B.IsProgramRunning(prog), n == B.RunProgram(prog));
                    PutBit(n, false);
                }
            }
            if (on && (n == B.SendViaSdoTransfer || n == B.GetViaSdoTransfer))
            {
                Set(P.EplOperationErrorCode, Sdo(n == B.SendViaSdoTransfer));
                PutBit(n, false);
            }
            else if (on && n == B.StartEplNetwork)
            {
                _eplStartAt = Now;
                PutBit(B.EplNetworkStarting, true);
                PutBit(n, false);
            }
            else if (on && (n == B.ResetEplNetwork || n == B.ResetCanNetwork || n == B.StartCanNetwork))
            {
                if (n == B.ResetEplNetwork)
                    PutBit(B.EplNetworkOperational, false);
                else
                    PutBit(B.CanNetworkOperational, n == B.StartCanNetwork);
                PutBit(n, false);
            }
            Advance();
        }

        public void WriteParam(int p, double v)
        {
            Advance();
            Set(p, v);
            Advance();
        }

        double Now { get { return _clock.Elapsed.TotalSeconds; } }

        bool IsEnabled(int a)
        {
            return Bit(B.DriveEnableOutput(a)) && Get(P.Compax3ErrorCode(a)) == 0 && Bit(B.EplNetworkOperational);
        }

        void StartJog(int a, int dir)
        {
            if (IsEnabled(a) && !Bit(B.KillAllMotionRequest(a)))
            {
                Axes[a].Mode = 1;
                Axes[a].Dir = dir;
            }
        }

        public void JogTo(int a, double encCounts)
        {
            if (IsEnabled(a) && !Bit(B.KillAllMotionRequest(a)))
            {
                Axes[a].Mode = 2;
                Axes[a].Target = encCounts;
            }
        }

        public void JogOff(int a)
        {
            Axes[a].Mode = 0;
            PutBit(B.JogForward(a), false);
            PutBit(B.JogReverse(a), false);
        }

        /// <summary>Ctrl-X sets every axis's kill request and stops it; ctrl-Y clears them.</summary>
        public void Kill(bool kill)
        {
            for (int a = 0; a < Axes.Length; a++)
            {
                PutBit(B.KillAllMotionRequest(a), kill);
                if (kill) JogOff(a);
            }
            Advance();
        }

        /// <summary>Moves everything on to now and refreshes the parameters and bits the controller keeps.</summary>
        public void Advance()
        {
            double now = Now, dt = now - _last;
            _last = now;
            Set(P.GlobalSystemClock, unchecked((int)(long)(now * 1000)));
            if (_eplStartAt >= 0 && now - _eplStartAt > 0.3)
            {
                _eplStartAt = -1;
                PutBit(B.EplNetworkStarting, false);
                PutBit(B.EplNetworkOperational, true);
            }
            for (int a = 0; a < Axes.Length; a++)
                Move(a, now, dt);
            Sensors();
            RunM3Program(now, dt);
            for (int m = 0; m < 3; m++)
            {
                bool heater = Bit(_heaters[m]);
                double rate = _fans[m].Any(Bit) ? 0.2 : 0.05;
                Approach(P.AnalogInput(m), _ambient + (heater ? 5 : 0), rate * dt);
                Approach(P.AnalogInput(4 + m), _ambient + (heater ? 15 : 0), 0.5 * dt);
            }
        }

        void Approach(int p, double goal, double step)
        {
            double t = Get(p);
            Set(p, Math.Abs(goal - t) <= step ? goal : t + Math.Sign(goal - t) * step);
        }

        void Move(int a, double now, double dt)
        {
            var ax = Axes[a];
            bool enabled = IsEnabled(a);
            if (!enabled)
                ax.EnabledAt = -1;
            else if (ax.EnabledAt < 0)
                ax.EnabledAt = now;
            if (!enabled || Bit(B.KillAllMotionRequest(a)))
                ax.Mode = 0;
            double speed = Math.Abs(Get(P.JogVelocitySetting(a))) * ax.Ppu;
            double enc = ax.Enc, next = enc;
            ax.Vel = ax.Mode == 1 ? ax.Dir * speed : ax.Mode == 2 ? Math.Sign(ax.Target - enc) * speed : 0;
            if (ax.Mode == 2 && Math.Abs(ax.Target - enc) <= speed * dt)
            {
                next = ax.Target;
                ax.Mode = 0;
            }
            else
                next += ax.Vel * dt;
            double hi = Get(P.PositiveSoftLimitPosition(a)) * ax.Ppu, lo = Get(P.NegativeSoftLimitPosition(a)) * ax.Ppu;
            bool hiOn = Bit(B.PositiveSoftLimitEnabled(a)), loOn = Bit(B.NegativeSoftLimitEnabled(a));
            if (hiOn && next > hi && next > enc)
            {
                next = Math.Max(enc, hi);
                ax.Mode = 0;
            }
            if (loOn && next < lo && next < enc)
            {
                next = Math.Min(enc, lo);
                ax.Mode = 0;
            }
            if (ax.Mode == 0)
                ax.Vel = 0;
            ax.Phys = next - ax.Offset;
            Set(P.ActualPosition(a), Math.Round(next));
            Set(P.CurrentPosition(a), Math.Round(next));
            Set(P.TargetPosition(a), Math.Round(ax.Mode == 2 ? ax.Target : next));
            Set(P.FollowingError(a), 0);
            Set(P.InstantaneousJogVelocity(a), ax.Vel / ax.Ppu);
            // Output level: 10 % of the reference current holding, 30 % while moving.
            Set(P.FinalOutputSignal(a), enabled ? (ax.Vel != 0 ? 9.1551 : 3.0517) : 0);
            PutBit(B.JogActive(a), ax.Mode != 0);
            PutBit(B.PhysicalDriveEnableState(a), enabled);
            PutBit(B.PositiveSoftLimitCurrentState(a), hiOn && next >= hi);
            PutBit(B.NegativeSoftLimitCurrentState(a), loOn && next <= lo);
            if (enabled && now - ax.EnabledAt >= 0.3 && (int)ax.C3[Key(690, 4)] == 0)
            {
                ax.C3[Key(690, 4)] = (int)((now - ax.EnabledAt) * 2000);
                ax.C3[Key(690, 5)] = (int)ax.C3[Key(690, 5)] + 1;
            }
        }

        double Units(int a) { return Axes[a].Phys / Axes[a].Ppu; }

        /// <summary>The mount's sensors, from where each axis physically is.</summary>
        void Sensors()
        {
            double azm = Units(0), alt = Units(1);
            if (Mount == MountKind.WELVARIA)
            {
                PutBit(B.WELVARIA.Axis0CcwRegion, azm < 2);
                PutBit(B.WELVARIA.Axis0CwRegion, azm > -2);
                PutBit(B.WELVARIA.Axis1LowerLimit, alt < -2);
                PutBit(B.WELVARIA.Axis1UpperLimit, alt > 92);
                PutBit(B.WELVARIA.Rot1CcwRegion, Units(2) < 2);
                PutBit(B.WELVARIA.Rot1CwRegion, Units(2) > -2);
                PutBit(B.WELVARIA.Rot2CcwRegion, Units(3) < 2);
                PutBit(B.WELVARIA.Rot2CwRegion, Units(3) > -2);
                PutBit(B.WELVARIA.Port1FocuserHome, Units(4) > 500);
                PutBit(B.WELVARIA.Port2FocuserHome, Units(5) > 500);
            }
            else if (Mount == MountKind.CDK700v2)
            {
                PutBit(B.CDK700WF.AzmCwRegion, azm > 0);
                PutBit(B.CDK700WF.AzmCcwRegion, azm < 0);
                PutBit(B.CDK700WF.AzmCwLimit, azm > 270);
                PutBit(B.CDK700WF.AzmCcwLimit, azm < -270);
                PutBit(B.CDK700WF.AzmHomeMask, azm < 60);
                PutBit(B.CDK700WF.AltHomeMask, alt < 45);
                PutBit(B.CDK700WF.AltUpperLimit, alt > 92);
                PutBit(B.CDK700WF.AltLowerLimit, alt < -2);
            }
            else
            {
                // The first CDK700 breakout box reads its inputs active-low.
                PutBit(B.CDK700.AzmCwRegion, !(azm > 0));
                PutBit(B.CDK700.AzmCcwRegion, !(azm < 0));
                PutBit(B.CDK700.AzmCwLimit, !(azm > 270));
                PutBit(B.CDK700.AzmCcwLimit, !(azm < -270));
                PutBit(B.CDK700.AzmHomeMask, !(azm < 60));
                PutBit(B.CDK700.AltHomeMask, !(alt < 45));
                PutBit(B.CDK700.AltUpperLimit, !(alt > 92));
                PutBit(B.CDK700.AltLowerLimit, !(alt < -2));
            }
        }

        /// <summary>
        /// Program 1, the M3 monitor: serves the request bits while it runs. The port motor runs between the CW limit
        /// (port 1) and the CCW limit (port 2) in 2 s, and gives up after P1 milliseconds.
        /// </summary>
        void RunM3Program(double now, double dt)
        {
            if (Bit(B.IsProgramRunning(1)))
            {
                if (Bit(B.WELVARIA.M3MonitorRequestStop))
                {
                    if (_m3Dir != 0)
                        PutBit(B.WELVARIA.M3MonitorMotionAborted, true);
                    _m3Dir = 0;
                    PutBit(B.WELVARIA.M3MotorStart, false);
                    PutBit(B.WELVARIA.M3MonitorRequestStop, false);
                }
                foreach (int request in new[] { B.WELVARIA.M3MonitorRequestCw, B.WELVARIA.M3MonitorRequestCcw })
                {
                    if (!Bit(request))
                        continue;
                    PutBit(request, false);
                    _m3Dir = request == B.WELVARIA.M3MonitorRequestCw ? -1 : 1;
                    _m3Since = now;
                    PutBit(B.WELVARIA.M3MotorStart, true);
                    PutBit(B.WELVARIA.M3MotorDirectionCcw, _m3Dir > 0);
                    PutBit(B.WELVARIA.M3MonitorMotionComplete, false);
                    PutBit(B.WELVARIA.M3MonitorMotionAborted, false);
                    PutBit(B.WELVARIA.M3MonitorMotionTimedOut, false);
                }
            }
            if (_m3Dir != 0 && !Bit(B.WELVARIA.M3MotorStart))
                _m3Dir = 0;
            if (_m3Dir != 0)
            {
                _m3Pos = Math.Max(0, Math.Min(1, _m3Pos + _m3Dir * 0.5 * dt));
                bool arrived = _m3Dir < 0 ? _m3Pos == 0 : _m3Pos == 1;
                bool timedOut = !arrived && (now - _m3Since) * 1000 > Get(P.Cdk700M3MoveTimeoutMsec);
                if (arrived || timedOut)
                {
                    _m3Dir = 0;
                    PutBit(B.WELVARIA.M3MotorStart, false);
                    PutBit(arrived ? B.WELVARIA.M3MonitorMotionComplete : B.WELVARIA.M3MonitorMotionTimedOut, true);
                }
            }
            PutBit(B.WELVARIA.M3CwLimitPort1, _m3Pos == 0);
            PutBit(B.WELVARIA.M3CcwLimitPort2, _m3Pos == 1);
        }

        /// <summary>
        /// An SDO transfer to the drive that SdoTransferNodeId names (1-based). Object 0x2200 takes a Compax3
        /// request word (51: read object, 4: write object from SdoTransferData2...), 0x2201 gives the reply to the
        /// last read request, 0x6041 is status word 1, 0x2016.10 validates the parameters. Returns the error code.
        /// </summary>
        int Sdo(bool write)
        {
            int node = (int)Get(P.SdoTransferNodeId), index = (int)Get(P.SdoTransferIndexNumber);
            int sub = (int)Get(P.SdoTransferSubIndexNumber);
            if (node < 1 || node > Axes.Length || !Bit(B.EplNetworkOperational))
                return NoSuchNode;
            var ax = Axes[node - 1];
            if (write && index == 0x2200)
            {
                int word = (int)Get(P.SdoTransferData), cmd = word >> 24 & 0xFF, key = word & 0xFFFFFF;
                int c3Key = Key(key & 0xFFFF, key >> 16);
                if (cmd == 51)
                    ax.C3Pending = c3Key;
                else if (cmd == 4 && ax.C3.ContainsKey(c3Key))
                    WriteC3(node - 1, c3Key);
                else
                    return cmd == 4 ? NoSuchObject : BadRequest;
                return 0;
            }
            if (write && index == 0x2016 && sub == 10)
                return 0;
            if (!write && index == 0x2201)
            {
                if (ax.C3Pending < 0 || !ax.C3.ContainsKey(ax.C3Pending))
                    return NoSuchObject;
                int[] words = ReadC3(node - 1, ax.C3Pending);
                for (int i = 0; i < 8; i++)
                    Set(P.SdoTransferData + i, i < words.Length ? words[i] : 0);
                Set(P.SdoTransferActualLength, 4 * words.Length);
                return 0;
            }
            if (!write && index == 0x6041)
            {
                Set(P.SdoTransferData, StatusWord1(node - 1));
                Set(P.SdoTransferActualLength, 2);
                return 0;
            }
            return NoSuchObject;
        }

        /// <summary>Ready and switched on while enabled; operation enabled (0x04) once commutated, 0.3 s later.</summary>
        int StatusWord1(int a)
        {
            var ax = Axes[a];
            if (Get(P.Compax3ErrorCode(a)) != 0)
                return 0x08;
            return ax.EnabledAt < 0 ? 0 : Now - ax.EnabledAt >= 0.3 ? 0x07 : 0x03;
        }

        object C3Value(int a, int key)
        {
            if (key == Key(1000, 3))
                return StatusWord1(a);
            if (key == Key(1100, 3))
                return IsEnabled(a) ? 0x0F : 0x06;
            return Axes[a].C3[key];
        }

        /// <summary>The reply words: a header (type, byte count << 16) and the value as GetCompax3Value unpacks it.</summary>
        int[] ReadC3(int a, int key)
        {
            object v = C3Value(a, key);
            if (v is string)
            {
                var bytes = ((string)v).Select(c => (byte)c).ToArray();
                var words = new int[5];
                words[0] = C3T_CHAR | bytes.Length << 16;
                for (int i = 0; i < bytes.Length && i < 16; i++)
                    words[1 + i / 4] |= bytes[i] << 8 * (3 - i % 4);
                return words;
            }
            if (v is int)
                return new[] { C3T_UINT8 | 3 << 16, (int)v << 8 };
            double d = (double)v;
            if (key == Key(690, 1) || key == Key(690, 2))
                return new[] { C3T_COS22 | 3 << 16, ((int)Math.Round((d < 0 ? d + 2 : d) / 2 * 16777215) & 0xFFFFFF) << 8 };
            if (d < 0)
                d += 16777216.0;
            int whole = (int)d, frac = (int)((d - whole) * 16777216.0) & 0xFFFFFF;
            return new[] { C3T_REAL | 6 << 16, whole << 8 | frac >> 16 & 0xFF, frac << 16 };
        }

        /// <summary>A write request: the value in SdoTransferData2... packed as SetCompax3Value packs the object's type.</summary>
        void WriteC3(int a, int key)
        {
            var ax = Axes[a];
            object old = ax.C3[key];
            int w1 = (int)Get(P.SdoTransferData2), w2 = (int)Get(P.SdoTransferData3);
            if (old is string)
            {
                var chars = new char[16];
                for (int i = 0; i < 16; i++)
                    chars[i] = (char)((int)Get(P.SdoTransferData2 + i / 4) >> 8 * (3 - i % 4) & 0xFF);
                ax.C3[key] = new string(chars);
            }
            else if (old is int)
                ax.C3[key] = w1 >> 8;
            else if (key == Key(690, 1) || key == Key(690, 2))
                ax.C3[key] = ((uint)w1 >> 8) / 16777215.0 * 2 - 1;
            else
            {
                double d = (w1 >> 8 & 0xFFFFFF) + ((w1 & 0xFF) << 16 | w2 >> 16 & 0xFFFF) / 16777216.0;
                ax.C3[key] = d >= 8388608 ? d - 16777216.0 : d;
            }
            if (key == Key(2190, 10) && w1 >> 8 == 1)
            {
                // Commutation reset: the drive commutates again on its next enable.
                ax.C3[Key(690, 4)] = 0;
                ax.EnabledAt = -1;
            }
        }

        /// <summary>
        /// One fast-status record: 10 groups of 8 fields, big-endian integers, FP32 fields (groups 2 and 5) in the
        /// little-endian wire order AcrFastStatusConnection.ParseStatus reads. Groups, per axis where it applies:
        /// 0 actual position, 1 following error, 2 jog velocity (units/s), 3 primary axis flags, 4 quaternary axis
        /// flags (drive enable and faults), 5 analog inputs 0-7 (°C), 6 I/O flag parameters 4104-4111 (bits 256-511:
        /// sensors, fans, heaters, M3), 7 EPL node status, 8 Compax3 error code, 9 system clock, firmware, the EPL
        /// and CAN network flag parameters.
        /// </summary>
        public byte[] FastStatus()
        {
            Advance();
            var bytes = new byte[320];
            var conv = new TalviRen.Datastruct.EndianBitConverter(TalviRen.Datastruct.Endianness.BigEndian);
            var le = new TalviRen.Datastruct.EndianBitConverter(TalviRen.Datastruct.Endianness.LittleEndian);
            for (int g = 0; g < 10; g++)
            {
                for (int j = 0; j < 8; j++)
                {
                    bool axis = j < Axes.Length;
                    double v;
                    switch (g)
                    {
                        case 0: v = axis ? Get(P.ActualPosition(j)) : 0; break;
                        case 1: v = axis ? Get(P.FollowingError(j)) : 0; break;
                        case 2: v = axis ? Get(P.InstantaneousJogVelocity(j)) : 0; break;
                        case 3: v = axis ? Get(P.PrimaryAxisFlags(j)) : 0; break;
                        case 4: v = axis ? Get(P.QuaternaryAxisFlags(j)) : 0; break;
                        case 5: v = Get(P.AnalogInput(j)); break;
                        case 6: v = Get(4104 + j); break;
                        case 7: v = axis ? Get(P.EplNodeStatus(j)) : 0; break;
                        case 8: v = axis ? Get(P.Compax3ErrorCode(j)) : 0; break;
                        default:
                            int[] ps = { P.GlobalSystemClock, P.BoardFirmwareVersion, 4096 + B.StartEplNetwork / 32,
                                4096 + B.StartCanNetwork / 32 };
                            v = j < ps.Length ? Get(ps[j]) : 0; break;
                    }
                    if (g == 2 || g == 5)
                        le.FloatToBytes((float)v, bytes, 4 * (8 * g + j));
                    else
                        conv.Int32ToBytes((int)v, bytes, 4 * (8 * g + j));
                }
            }
            return bytes;
        }
    }
}

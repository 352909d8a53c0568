// Part of the TalsaRen controller stand-in (see Program.cs): one Elmo drive on the EtherCAT bus, with its
// position, CiA 402 control and status words, SDO objects (Elmo commands such as CA[18] map to objects
// 0x3000 + ..., as TalsaRenClient.ElmoCommandToSdo maps them), flash copy and ESC register memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TalviRen.Datastruct;
using TalviRen.Hardware.Elmo;
using TalviRen.Hardware.TalsaRen;

namespace Stubs.TalsaRen
{
    class Drive
    {
        readonly byte[] _registers = new byte[0x1000];
        Dictionary<(ushort, byte), byte[]> _sdo = new Dictionary<(ushort, byte), byte[]>();
        Dictionary<(ushort, byte), byte[]> _flash;

        double _pos, _vel;
        // The goal: _target + _linear*t + _quadratic*t^2 (+ a square wave), t seconds since _start, followed at _rate.
        double _target, _linear, _quadratic, _bias, _amplitude, _freqHz, _rate, _accel, _decel;
        DateTime _start;
        double _home = double.NaN, _ccw = double.NaN, _min = double.MinValue, _max = double.MaxValue;
        uint _inputs = 1 << 3; // input 3 set: emergency stop released

        public ushort ControlWord;
        public uint DigitalOutputs;

        bool Enabled => (ControlWord & 0x0F) == 0x0F;

        /// <summary>
        /// AXIS is ID[:KEY=VALUE,...]: ID is the rotary-switch alias (an ElmoRotarySwitchID name or a number); keys
        /// are pos (counts), home (counts at and above which input 1, the home or CW region sensor, is on), ccw
        /// (counts at and below which input 2, the CCW region sensor, is on), min and max (hard stops: the drive
        /// disables there), inputs (digital input bits), an Elmo command (CA[18]=..., CL[1]=4.0; a value with a point
        /// is a float) or an object 0xIIII[.SS]. Unset: CA[18]=67108864, CA[41]=5, CL[1]=4.0, 0x6075=4000 (mA); the
        /// mount azimuth's region sensors overlap from -2 to +2 degrees, where its unwinders expect them.
        /// </summary>
        public static Drive Parse(int position, string spec)
        {
            var drive = new Drive();
            string[] parts = spec.Split(new[] { ':' }, 2);
            ushort alias = ushort.TryParse(parts[0], out ushort n) ? n : (ushort)(ElmoRotarySwitchID)Enum.Parse(typeof(ElmoRotarySwitchID), parts[0], true);
            drive.SetRegister16(TalsaRenRegisters.ConfiguredAddress.Address, (ushort)(0x1001 + position));
            drive.SetRegister16(TalsaRenRegisters.ConfiguredAlias.Address, alias);
            drive.SetRegister16(TalsaRenRegisters.ALStatus.Address, 0x08);
            drive.SetRegister16(TalsaRenRegisters.WatchdogDivider.Address, 2498);
            drive.SetRegister16(TalsaRenRegisters.WatchdogTimeSM.Address, 1000);
            string defaults = "CA[18]=67108864,CA[41]=5,CL[1]=4.0,0x6075=4000";
            foreach (string item in (defaults + (parts.Length > 1 ? "," + parts[1] : "")).Split(','))
            {
                string[] kv = item.Split('=');
                double value = double.Parse(kv[1].StartsWith("0x") ? Convert.ToInt64(kv[1], 16).ToString() : kv[1], CultureInfo.InvariantCulture);
                switch (kv[0])
                {
                    case "pos": drive._pos = drive._target = value; break;
                    case "home": drive._home = value; break;
                    case "ccw": drive._ccw = value; break;
                    case "min": drive._min = value; break;
                    case "max": drive._max = value; break;
                    case "inputs": drive._inputs = (uint)value; break;
                    default:
                        ushort index;
                        byte sub = 0;
                        if (kv[0].StartsWith("0x"))
                        {
                            string[] obj = kv[0].Substring(2).Split('.');
                            index = Convert.ToUInt16(obj[0], 16);
                            if (obj.Length > 1)
                                sub = byte.Parse(obj[1]);
                        }
                        else
                            TalsaRenClient.ElmoCommandToSdo(kv[0], out index, out sub);
                        drive._sdo[(index, sub)] = kv[1].Contains('.') ? BitConverter.GetBytes((float)value) : BitConverter.GetBytes((int)value);
                        break;
                }
            }
            if (alias == (ushort)ElmoRotarySwitchID.MountAxis0 && double.IsNaN(drive._home) && double.IsNaN(drive._ccw))
            {
                drive._home = -drive.Int("CA[18]") / 180.0;
                drive._ccw = drive.Int("CA[18]") / 180.0;
            }
            return drive;
        }

        double Goal(DateTime now)
        {
            double t = (now - _start).TotalSeconds;
            double square = _freqHz > 0 ? _amplitude * Math.Sign(Math.Sin(2 * Math.PI * _freqHz * t)) : 0;
            return _target + _linear * t + _quadratic * t * t + _bias + square;
        }

        void Follow(double target, double linear, double quadratic, double rate, DateTime start)
        {
            _target = target;
            _linear = linear;
            _quadratic = quadratic;
            _rate = rate;
            _start = start;
            _bias = _amplitude = _freqHz = 0;
        }

        public void Goto(int target, int vel, int accel, int decel)
        {
            // A goto at zero velocity is how the client stops an axis.
            Follow(vel == 0 ? _pos : target, 0, 0, Math.Abs(vel), DateTime.UtcNow);
            _accel = accel;
            _decel = decel;
        }

        /// <summary>One axis request of a multi-motion command, read in the layout TalsaRenAxisMotionRequest writes.</summary>
        public void Move(TalsaRenMotionType type, EndianStructParser p)
        {
            switch (type)
            {
                case TalsaRenMotionType.Stop:
                    _decel = p.GetInt32();
                    Follow(_pos, 0, 0, 0, DateTime.UtcNow);
                    break;
                case TalsaRenMotionType.ProfiledGoto:
                    int target = p.GetInt32(), vel = p.GetInt32(), accel = p.GetInt32();
                    Goto(target, vel, accel, p.GetInt32());
                    break;
                case TalsaRenMotionType.CspPolynomial:
                    Follow(0, 0, 0, double.PositiveInfinity, Start(p.GetUInt64()));
                    _target = p.GetDouble();
                    _linear = p.GetDouble();
                    _quadratic = p.GetDouble();
                    break;
                case TalsaRenMotionType.ProfiledPolynomialPlusSquare:
                case TalsaRenMotionType.MultiMoveRapidTrajectoryWithIoTrigger: // the service builds it in this layout
                    Follow(0, 0, 0, 0, Start(p.GetUInt64()));
                    _target = p.GetDouble();
                    _linear = p.GetDouble();
                    _quadratic = p.GetDouble();
                    _freqHz = p.GetDouble();
                    _amplitude = p.GetInt32();
                    _bias = p.GetInt32();
                    _rate = Math.Abs(p.GetInt32());
                    _accel = _decel = p.GetInt32();
                    p.GetDouble(); // the time constant: this drive follows at once
                    break;
                default:
                    throw new NotSupportedException($"Motion type {type} is not served by this stand-in");
            }
        }

        /// <summary>A reference DC time of 0 means now.</summary>
        static DateTime Start(ulong referenceDcTime) =>
            referenceDcTime == 0 ? DateTime.UtcNow : TalsaRenStatus.DCTimeNSecToDateTime((long)referenceDcTime);

        public void Update(double dt)
        {
            double before = _pos;
            if (!Enabled)
                Follow(_pos, 0, 0, 0, DateTime.UtcNow);
            else
            {
                double goal = Goal(DateTime.UtcNow);
                _pos += Math.Sign(goal - _pos) * Math.Min(Math.Abs(goal - _pos), _rate * dt);
                if (_pos <= _min || _pos >= _max)
                {
                    _pos = Math.Max(_min, Math.Min(_max, _pos));
                    ControlWord = 0x0006; // against a hard stop the drive drops out of operation
                }
            }
            _vel = dt > 0 ? (_pos - before) / dt : 0;
        }

        public void Fill(TalsaRenAxisStatus axis, DateTime now)
        {
            axis.ActualPosCounts = (int)Math.Round(_pos);
            axis.DemandPosCounts = axis.ActualPosCounts;
            axis.ActualVelCountsPerSec = axis.DemandVelCountsPerSec = _vel;
            ushort state = (ControlWord & 0x0F) == 0x0F ? (ushort)0x0027 : (ControlWord & 0x07) == 0x07 ? (ushort)0x0023 : (ControlWord & 0x07) == 0x06 ? (ushort)0x0021 : (ushort)0x0040;
            axis.StatusWord = (ushort)(state | (_vel == 0 ? 0x0400 : 0)); // bit 10: target reached
            axis.DigitalInputs = _inputs | (_pos >= _home ? 1u << 16 : 0) | (_pos <= _ccw ? 1u << 17 : 0);
            axis.StatusRegister = Enabled ? 1u << 4 : 0; // Elmo SR bit 4: motor on
            axis.TargetPosCounts = Math.Round(Math.Max(int.MinValue, Math.Min(int.MaxValue, Goal(now))));
            axis.DigitalOutputs = DigitalOutputs;
            axis.ControlWord = ControlWord;
            axis.TargetVelCountsPerSec = double.IsInfinity(_rate) ? 0 : _rate;
            axis.TargetAccelCountsPerSec = _accel;
            axis.TargetDecelCountsPerSec = _decel;
        }

        public byte[] SdoRead(ushort index, byte sub, int length)
        {
            byte[] value = _sdo.TryGetValue((index, sub), out byte[] v) ? v : new byte[4];
            return value.Take(Math.Min(length, value.Length)).ToArray();
        }

        public void SdoWrite(ushort index, byte sub, byte[] data)
        {
            _sdo[(index, sub)] = data;
            if (index == 0x6060)
                _sdo[(0x6061, 0)] = data; // the mode of operation in effect follows the one asked for
            if (Is(index, sub, "SV"))
                _flash = new Dictionary<(ushort, byte), byte[]>(_sdo);
            if (Is(index, sub, "LD") && _flash != null)
                _sdo = new Dictionary<(ushort, byte), byte[]>(_flash);
            // Homing armed with an immediate event (HM[3] = 0): capture the position in HM[7] and set it to HM[2].
            if (Is(index, sub, "HM[1]") && BitConverter.ToInt32(data, 0) == 1 && Int("HM[3]") == 0)
            {
                Set("HM[7]", (int)Math.Round(_pos));
                _pos = Int("HM[2]");
                Follow(_pos, 0, 0, 0, DateTime.UtcNow);
                Set("HM[1]", 0);
            }
        }

        static bool Is(ushort index, byte sub, string command)
        {
            TalsaRenClient.ElmoCommandToSdo(command, out ushort i, out byte s);
            return i == index && s == sub;
        }

        int Int(string command)
        {
            TalsaRenClient.ElmoCommandToSdo(command, out ushort i, out byte s);
            return BitConverter.ToInt32(SdoRead(i, s, 4).Concat(new byte[4]).ToArray(), 0);
        }

        void Set(string command, int value)
        {
            TalsaRenClient.ElmoCommandToSdo(command, out ushort i, out byte s);
            _sdo[(i, s)] = BitConverter.GetBytes(value);
        }

        public byte[] ReadRegister(ushort address, int length) => _registers.Skip(address).Take(length).ToArray();

        public ushort Register16(ushort address) => BitConverter.ToUInt16(_registers, address);

        void SetRegister16(ushort address, ushort value) => BitConverter.GetBytes(value).CopyTo(_registers, address);

        public void WriteRegister(ushort address, byte[] data)
        {
            data.CopyTo(_registers, address);
            if (address == TalsaRenRegisters.ALControl.Address)
                SetRegister16(TalsaRenRegisters.ALStatus.Address, (ushort)(data[0] & 0x0F)); // the state asked for is taken at once
        }
    }
}

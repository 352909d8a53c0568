// Stand-in for the AUX bus devices (see Program.cs): the state of each board and its answer to each
// command, with the command codes and reply layouts as 006's clients write and parse them
// (WelteRiaBaseControllerClient, WelteRiaHeaterFanClient, WelteRiaM3Client, WelteRiaTemperatureClient,
// WelteRiaEepromClientHelper, WelteRiaAxisClient, ShutterController, SolvavoKit, SolvavoAxis, DeltaT).
// Time runs on a stopwatch; each request first brings every board up to the present.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace WelteRiaAuxStandIn
{
    public class AuxBus
    {
        public const byte Broadcast = 0, SolvavoFocusAndTemp = 18, SolvavoRotatorAndFan = 19, ShutterMain = 23,
            BaseController = 48, OtaController = 49, DeltaT = 50, Series5Controller = 51, MirrorCoverController = 0x23,
            Rot11 = 52, Rot12 = 53, Foc11 = 56, Foc12 = 57, GET_VERSION = 254;

        // result codes of the WelteRia and shutter boards
        public const byte CMD_OK = 0, CMD_ERR_OUTOFRANGE = 1, CMD_ERR_MISSINGPARAM = 2, CMD_ERR_UNSUPPORTED = 3, CMD_ERR_FAILED = 4, CMD_ERR_LOCKED = 5;

        readonly Dictionary<byte, Board> _boards = new Dictionary<byte, Board>();
        readonly byte _controllerAddress;
        readonly Stopwatch _clock = Stopwatch.StartNew();
        double _time;

        public AuxBus(byte controllerAddress)
        {
            _controllerAddress = controllerAddress;
            var controller = new WelteRiaController();
            foreach (byte a in new[] { BaseController, OtaController, Series5Controller, MirrorCoverController })
                _boards[a] = controller;
            _boards[Foc11] = new WelteRiaAxis(25000);
            _boards[Foc12] = new WelteRiaAxis(25000);
            _boards[Rot11] = new WelteRiaAxis(60000);
            _boards[Rot12] = new WelteRiaAxis(60000);
            var shutters = new ShutterMainBoard();
            _boards[ShutterMain] = shutters;
            for (int i = 0; i < 4; i++)
                _boards[(byte)(ShutterMain + 1 + i)] = shutters.Shutters[i];
            _boards[SolvavoFocusAndTemp] = new SolvavoBoard(true);
            _boards[SolvavoRotatorAndFan] = new SolvavoBoard(false);
            _boards[DeltaT] = new DeltaTBoard();
        }

        /// <summary>
        /// The reply data to one request, or null where the addressed board is absent or sends
        /// none; from is the address the reply comes from (a broadcast is answered by the controller).
        /// </summary>
        public byte[] Handle(byte destination, byte command, byte[] data, out byte from)
        {
            from = destination == Broadcast ? _controllerAddress : destination;
            Board board;
            if (!_boards.TryGetValue(from, out board))
                return null;
            lock (this)
            {
                // in steps of at most 50 ms, so that one board sees another's move as it happens
                double now = _clock.Elapsed.TotalSeconds;
                while (_time < now)
                {
                    _time = Math.Min(now, _time + 0.05);
                    foreach (var b in _boards.Values.Distinct())
                        b.Advance(_time);
                }
                return board.Handle(command, data, now);
            }
        }

        public static byte[] Int32LE(params int[] values)
        {
            return values.SelectMany(v => BitConverter.GetBytes(v)).ToArray();
        }

        public static byte[] UInt16LE(int value)
        {
            return new[] { (byte)value, (byte)(value >> 8) };
        }
    }

    public abstract class Board
    {
        protected double Last;
        public readonly byte[] Version = { 1, 4, 0, 17 };

        /// <summary>Brings the board's motion and temperatures up to the time now (seconds).</summary>
        public void Advance(double now)
        {
            double dt = now - Last;
            Last = now;
            if (dt > 0)
                Step(dt);
        }

        protected virtual void Step(double dt) { }

        public abstract byte[] Handle(byte command, byte[] data, double now);

        /// <summary>GET_VERSION: major, minor, 16-bit build; the extended form (data 2) adds four more bytes.</summary>
        protected byte[] VersionReply(byte[] data, byte[] extra)
        {
            return data.Length > 0 && data[0] == 2 ? Version.Concat(extra).ToArray() : Version;
        }
    }

    /// <summary>
    /// 1-wire temperature sensors behind a board: each settles toward the ambient temperature plus
    /// its offset plus 0.05 degrees per percent of its heater's duty cycle.
    /// </summary>
    public class TempSensors
    {
        public const double Ambient = 10.0, TimeConstantSec = 20.0;

        public class Sensor
        {
            public byte Id;
            public double Offset, Temp;
            public Func<int> HeaterDuty = () => 0;
        }

        public readonly List<Sensor> List = new List<Sensor>();
        public int PollMode = 1, PollIntervalSec = 5;
        readonly bool _msbFirst;

        public TempSensors(bool msbFirst, params double[] idAndOffset)
        {
            _msbFirst = msbFirst;
            for (int i = 0; i < idAndOffset.Length; i += 2)
                List.Add(new Sensor { Id = (byte)idAndOffset[i], Offset = idAndOffset[i + 1], Temp = Ambient + idAndOffset[i + 1] });
        }

        public void Step(double dt)
        {
            foreach (var s in List)
                s.Temp += (Ambient + s.Offset + 0.05 * s.HeaterDuty() - s.Temp) * (1 - Math.Exp(-dt / TimeConstantSec));
        }

        /// <summary>Answers the temperature commands (38, 41-43, 45-47, 191), or null for other commands.</summary>
        public byte[] Handle(byte command, byte[] data)
        {
            switch (command)
            {
                case 43: // GET_NUM_TEMP_SENSORS
                case 191: // COH_RESCAN
                    return new[] { (byte)List.Count };
                case 38: // TEMP_GET by sensor ID: 1/16 degree, 0x7F 0x7F for no such sensor
                    {
                        var s = data.Length > 0 ? List.FirstOrDefault(x => x.Id == data[0]) : null;
                        if (s == null)
                            return new byte[] { 0x7F, 0x7F };
                        int raw = Raw(s.Temp);
                        return _msbFirst ? new[] { (byte)(raw >> 8), (byte)raw } : new[] { (byte)raw, (byte)(raw >> 8) };
                    }
                case 45: // TS_POLLING: read mode and interval, or set them
                    if (data.Length < 2)
                        return new[] { (byte)PollMode, (byte)PollIntervalSec };
                    PollMode = data[0];
                    PollIntervalSec = data[1];
                    return new[] { AuxBus.CMD_OK };
            }
            if (command != 41 && command != 42 && command != 46 && command != 47)
                return null;
            if (data.Length < 1)
                return new[] { AuxBus.CMD_ERR_MISSINGPARAM };
            if (data[0] >= List.Count)
                return new[] { AuxBus.CMD_ERR_OUTOFRANGE };
            var sensor = List[data[0]];
            switch (command)
            {
                case 41: // GET_TEMP_SENSOR_ROM: family 0x28, serial, CRC
                    return WithCrc(new byte[] { 0x28, sensor.Id, data[0], 0x5A, 0x07, 0x03, 0x00 });
                case 42: // GET_TEMP_SENSOR_SCRATCHPAD: temperature LSB, MSB, user byte (the ID), 12-bit config, CRC
                    {
                        int raw = Raw(sensor.Temp);
                        return WithCrc(new byte[] { (byte)raw, (byte)(raw >> 8), sensor.Id, 0, 0x7F, 0xFF, 0, 0x10 });
                    }
                case 46: // GET_TEMP_SENSOR_ADDRESS
                    return new[] { sensor.Id };
                case 47: // SET_TEMP_SENSOR_ADDRESS
                    if (data.Length < 2)
                        return new[] { AuxBus.CMD_ERR_MISSINGPARAM };
                    sensor.Id = data[1];
                    return new[] { AuxBus.CMD_OK };
            }
            return null;
        }

        static int Raw(double tempC)
        {
            return (int)Math.Round(tempC * 16) & 0xFFFF;
        }

        /// <summary>Appends the 1-wire CRC-8 (x^8 + x^5 + x^4 + 1, least significant bit first).</summary>
        static byte[] WithCrc(byte[] bytes)
        {
            byte crc = 0;
            foreach (byte x in bytes)
            {
                byte b = x;
                for (int i = 0; i < 8; i++)
                {
                    bool mix = ((crc ^ b) & 1) != 0;
                    crc >>= 1;
                    if (mix)
                        crc ^= 0x8C;
                    b >>= 1;
                }
            }
            return bytes.Concat(new[] { crc }).ToArray();
        }
    }

    /// <summary>
    /// A WelteRia Base / Series 5 / OTA controller: heater and fan outputs, the M3 port selector,
    /// temperature sensors, network settings, serial number and EEPROM.
    /// </summary>
    public class WelteRiaController : Board
    {
        const byte IO_ERR_NONE = 128, IO_ERR_INVALIDCHANNEL = 129, IO_ERR_PWMPERIOD = 130, IO_ERR_PWMDUTYCYCLE = 131;
        const byte NETMODE_DHCP = 0xFF;
        const double M3TravelSec = 3.0;

        // heater/fan outputs
        readonly bool[] _on = new bool[8];
        readonly int[] _periodMsec = new int[8], _duty = new int[8];

        // M3: the port it stands at (0 between ports), the port it moves to (0 none), the hold state
        int _m3Port = 1, _m3Target, _m3Hold;
        double _m3Moved;
        int _m3TimeoutMsec = 10000, _m3RampdownMsec = 500, _m3BrakeReleaseMsec = 100;

        byte _netMode = NETMODE_DHCP;
        byte[] _netStatic = { 60, 10, 168, 192, 0, 255, 255, 255, 1, 10, 168, 192 };
        byte[] _serial = { 0x15, 0x02, 0x00, 0x07 };
        readonly byte[] _mac = { 0x00, 0x50, 0xC2, 0x3B, 0x10, 0x07 };
        byte[] _programmedMac = { 0x00, 0x50, 0xC2, 0x3B, 0x10, 0x07 };
        byte _hardwareLock;
        readonly byte[] _eeprom = Enumerable.Repeat((byte)0xFF, 1024).ToArray();

        // M1 mirror 0, ambient 1, M2 mirror 2, backplate 3, M3 mirror 4, OTA controller board 129
        readonly TempSensors _temps = new TempSensors(true, 0, -0.5, 1, 0, 2, -0.4, 3, 1.5, 4, -0.3, 129, 12);

        /// <summary>Outputs 3 and 4 (the heaters of the program's five-output layout) warm the M1 and M2 mirrors.</summary>
        public WelteRiaController()
        {
            _temps.List[0].HeaterDuty = () => _on[3] ? _duty[3] : 0;
            _temps.List[2].HeaterDuty = () => _on[4] ? _duty[4] : 0;
        }

        protected override void Step(double dt)
        {
            _temps.Step(dt);
            if (_m3Target == 0)
                return;
            _m3Moved += dt;
            if (_m3Moved * 1000 > _m3TimeoutMsec)
            {
                _m3Hold = 15; // TimeoutHold
                _m3Target = 0;
            }
            else if (_m3Moved >= M3TravelSec)
            {
                _m3Port = _m3Target;
                _m3Target = 0;
            }
        }

        public override byte[] Handle(byte command, byte[] data, double now)
        {
            var temps = _temps.Handle(command, data);
            if (temps != null)
                return temps;
            switch (command)
            {
                case 1: // HFIO_NUMCHANS
                    return new[] { (byte)_on.Length };
                case 2: // HFIO_ONMANUAL: channel, period (ms, 16-bit LE), duty %
                    {
                        if (data.Length < 4)
                            return new[] { AuxBus.CMD_ERR_MISSINGPARAM };
                        int ch = data[0], period = data[1] | data[2] << 8, duty = data[3];
                        if (ch >= _on.Length)
                            return new[] { IO_ERR_INVALIDCHANNEL };
                        if (period == 0)
                            return new[] { IO_ERR_PWMPERIOD };
                        if (duty == 0 || duty > 100)
                            return new[] { IO_ERR_PWMDUTYCYCLE };
                        _on[ch] = true;
                        _periodMsec[ch] = period;
                        _duty[ch] = duty;
                        return new[] { IO_ERR_NONE };
                    }
                case 3: // HFIO_OFF
                    if (data.Length < 1)
                        return new[] { AuxBus.CMD_ERR_MISSINGPARAM };
                    if (data[0] >= _on.Length)
                        return new[] { IO_ERR_INVALIDCHANNEL };
                    _on[data[0]] = false;
                    return new[] { IO_ERR_NONE };
                case 4: // HFIO_BITCTRLCH: bit n set while output n is on
                    {
                        int bits = 0;
                        for (int i = 0; i < _on.Length; i++)
                            if (_on[i])
                                bits |= 1 << i;
                        return new[] { (byte)bits };
                    }
                case 16: // M3_GETSTATUS (LE word)
                    return AuxBus.UInt16LE(M3Status());
                case 17: // M3_MOVEPORT
                    if (data.Length < 1)
                        return new[] { AuxBus.CMD_ERR_MISSINGPARAM };
                    if (data[0] != 1 && data[0] != 2)
                        return new[] { AuxBus.CMD_ERR_OUTOFRANGE };
                    if (_m3Hold != 0)
                        return new[] { AuxBus.CMD_ERR_FAILED };
                    if (data[0] != _m3Port && data[0] != _m3Target)
                    {
                        _m3Target = data[0];
                        _m3Port = 0;
                        _m3Moved = 0;
                    }
                    return new[] { AuxBus.CMD_OK };
                case 18: // M3_STOP: it stays between the ports
                    _m3Target = 0;
                    return new[] { AuxBus.CMD_OK };
                case 19: // M3_TIMEOUT: read (2 bytes LE) or set
                    return ReadOrSet(ref _m3TimeoutMsec, data);
                case 20: // M3_RAMPDOWN
                    return ReadOrSet(ref _m3RampdownMsec, data);
                case 21: // M3_RESET_MOTOR_FAULT
                    _m3Hold = 0;
                    return new[] { AuxBus.CMD_OK };
                case 22: // M3_BRKRELTIME
                    return ReadOrSet(ref _m3BrakeReleaseMsec, data);
                case 129: // PROGRAMMER_ENABLE: no reply
                    return null;
                case 224: // CMD_NETSTATIC: address, mask, gateway, each least significant octet first
                    if (data.Length == 0)
                        return _netStatic;
                    if (data.Length < 12)
                        return new[] { AuxBus.CMD_ERR_MISSINGPARAM };
                    _netStatic = data.Take(12).ToArray();
                    return new[] { AuxBus.CMD_OK };
                case 225: // CMD_NETMODE
                    if (data.Length == 0)
                        return new[] { _netMode };
                    _netMode = data[0];
                    return new[] { AuxBus.CMD_OK };
                case 227: // CMD_MACADDR
                    return _mac;
                case 228: // CMD_IPADDR: the address in use, in dotted order
                    return _netMode == NETMODE_DHCP ? new byte[] { 127, 0, 0, 1 } : _netStatic.Take(4).Reverse().ToArray();
                case 241: // CMD_DEVSERNO: read, or set with no reply data
                    if (data.Length == 0)
                        return _serial;
                    _serial = data.Take(4).ToArray();
                    return new byte[0];
                case 243: // CMD_DEVMACADDR: the programmed MAC; writing it fails while the hardware settings are locked
                    if (data.Length == 0)
                        return _programmedMac;
                    if (_hardwareLock != 0)
                        return new[] { AuxBus.CMD_ERR_LOCKED };
                    if (data.Length < 6)
                        return new[] { AuxBus.CMD_ERR_MISSINGPARAM };
                    _programmedMac = data.Take(6).ToArray();
                    return new[] { AuxBus.CMD_OK };
                case 244: // CMD_DEVLOCK: read or set the hardware lock
                    if (data.Length == 0)
                        return new[] { _hardwareLock };
                    _hardwareLock = data[0];
                    return new[] { AuxBus.CMD_OK };
                case 250: // CMD_EEPROM
                    return Eeprom(_eeprom, data);
                case AuxBus.GET_VERSION:
                    return VersionReply(data, _serial);
            }
            return new[] { AuxBus.CMD_ERR_UNSUPPORTED };
        }

        /// <summary>
        /// Bits 0/1 at port 1/2, bits 2-5 the movement state, bit 6 motor start, bit 7 direction
        /// (toward port 2), bit 8 brake released.
        /// </summary>
        int M3Status()
        {
            int status = _m3Port == 1 ? 1 : _m3Port == 2 ? 2 : 0;
            if (_m3Target != 0)
                status |= _m3Target << 2 | 1 << 6 | (_m3Target == 2 ? 1 << 7 : 0) | 1 << 8;
            else
                status |= _m3Hold << 2;
            return status;
        }

        static byte[] ReadOrSet(ref int value, byte[] data)
        {
            if (data.Length < 2)
                return AuxBus.UInt16LE(value);
            value = data[0] | data[1] << 8;
            return new[] { AuxBus.CMD_OK };
        }

        /// <summary>
        /// Read: block, offset, length gives that many bytes (a single 0xFF past the end). Write:
        /// block 0, offset, length, bytes gives one result byte.
        /// </summary>
        public static byte[] Eeprom(byte[] eeprom, byte[] data)
        {
            if (data.Length < 3)
                return new[] { AuxBus.CMD_ERR_MISSINGPARAM };
            int start = data[0] * 256 + data[1], length = data[2];
            if (start + length > eeprom.Length)
                return new byte[] { 0xFF };
            if (data.Length == 3)
                return eeprom.Skip(start).Take(length).ToArray();
            if (data.Length != 3 + length)
                return new[] { AuxBus.CMD_ERR_MISSINGPARAM };
            Array.Copy(data, 3, eeprom, start, length);
            return new[] { AuxBus.CMD_OK };
        }
    }

    /// <summary>
    /// A focuser or rotator axis board (WelteRiaAxisCommand set). It moves toward the goto target
    /// at the commanded velocity; its home sensor (status word bit 5) is on above a fixed mechanical
    /// position, whatever the encoder has been set to.
    /// </summary>
    public class WelteRiaAxis : Board
    {
        const int MS_STOPPED = 1, MS_GOTO = 3, MS_GOTO_FINISHED = 4;
        const byte POSITIVE_LIMIT_ENABLED = 145, POSITIVE_LIMIT_COUNTS = 146, NEGATIVE_LIMIT_ENABLED = 147,
            NEGATIVE_LIMIT_COUNTS = 148, DEFAULT_VELOCITY = 142;

        // the values WelteRiaAxisClient reads as floats
        static readonly byte[] FloatValues = { 3, 4, 8, 11, 12, 15, 16, 128, 129, 131, 132, 133, 135, 138, 143, 144 };

        readonly double _homeMechanical;
        double _position, _encoderOffset, _target, _velocity, _moveVelocity;
        int _state = MS_STOPPED;
        bool _enabled;
        readonly Dictionary<byte, int> _config = new Dictionary<byte, int>();
        readonly byte[] _eeprom = Enumerable.Repeat((byte)0xFF, 256).ToArray();

        public WelteRiaAxis(double homeMechanical)
        {
            _homeMechanical = homeMechanical;
            _config[DEFAULT_VELOCITY] = 20000;
        }

        bool Moving => _state == MS_GOTO;

        protected override void Step(double dt)
        {
            _moveVelocity = 0;
            if (!Moving)
                return;
            double remaining = _target - _position, step = _velocity * dt;
            if (Math.Abs(remaining) <= step)
            {
                _position = _target;
                _state = MS_GOTO_FINISHED;
            }
            else
            {
                _position += Math.Sign(remaining) * step;
                _moveVelocity = Math.Sign(remaining) * _velocity;
            }
        }

        int Config(byte id)
        {
            int v;
            return _config.TryGetValue(id, out v) ? v : 0;
        }

        public override byte[] Handle(byte command, byte[] data, double now)
        {
            switch (command)
            {
                case 1: // GET_VALUES: 4 bytes LE per requested value ID
                    return data.SelectMany(id => BitConverter.GetBytes(Value(id, now))).ToArray();
                case 2: // SET_VALUE: ID, 4 bytes LE
                    if (data.Length < 5)
                        return new[] { AuxBus.CMD_ERR_MISSINGPARAM };
                    if (data[0] < 128)
                        return new[] { AuxBus.CMD_ERR_UNSUPPORTED };
                    _config[data[0]] = BitConverter.ToInt32(data, 1);
                    return new[] { AuxBus.CMD_OK };
                case 3: // STOP
                    _target = _position;
                    _state = MS_STOPPED;
                    return new[] { AuxBus.CMD_OK };
                case 4: // GOTO_POS: position, velocity, acceleration (counts, int32 LE)
                    {
                        if (data.Length < 12)
                            return new[] { AuxBus.CMD_ERR_MISSINGPARAM };
                        if (!_enabled)
                            return new[] { AuxBus.CMD_ERR_FAILED };
                        double target = BitConverter.ToInt32(data, 0);
                        if (Config(POSITIVE_LIMIT_ENABLED) != 0)
                            target = Math.Min(target, Config(POSITIVE_LIMIT_COUNTS));
                        if (Config(NEGATIVE_LIMIT_ENABLED) != 0)
                            target = Math.Max(target, Config(NEGATIVE_LIMIT_COUNTS));
                        int velocity = Math.Abs(BitConverter.ToInt32(data, 4));
                        _velocity = velocity > 0 ? velocity : Config(DEFAULT_VELOCITY);
                        _target = target;
                        _state = MS_GOTO;
                        return new[] { AuxBus.CMD_OK };
                    }
                case 5: // SET_ENCODER: the present position reads as the given count from now on
                    if (data.Length < 4)
                        return new[] { AuxBus.CMD_ERR_MISSINGPARAM };
                    double encoder = BitConverter.ToInt32(data, 0);
                    _encoderOffset += encoder - _position;
                    _position = _target = encoder;
                    if (Moving)
                        _state = MS_STOPPED;
                    return new[] { AuxBus.CMD_OK };
                case 6: // ENABLE_MOTOR
                    _enabled = true;
                    return new[] { AuxBus.CMD_OK };
                case 7: // DISABLE_MOTOR: a move in progress ends
                    _enabled = false;
                    if (Moving)
                        _state = MS_STOPPED;
                    return new[] { AuxBus.CMD_OK };
                case 250: // CMD_EEPROM
                    return WelteRiaController.Eeprom(_eeprom, data);
                case AuxBus.GET_VERSION:
                    return VersionReply(data, new byte[4]);
            }
            return new[] { AuxBus.CMD_ERR_UNSUPPORTED };
        }

        /// <summary>The raw 4 bytes of one value: an int, or the bits of a float for the float values.</summary>
        int Value(byte id, double now)
        {
            float current = _enabled ? (Moving ? 0.8f : 0.2f) : 0f;
            double value;
            switch (id)
            {
                case 1: value = Math.Round(now * 1000) % int.MaxValue; break; // CLOCK (ms)
                case 2: case 5: value = Math.Round(_position); break;  // POSITION, POSITION_SETPOINT
                case 3: case 6: case 16: value = _moveVelocity; break;   // MEASURED_, SETPOINT, FILTERED_VELOCITY
                case 4: case 12: value = current; break;                 // MEASURED_CURRENT, FINAL_OUTPUT_SIGNAL
                case 7: value = Math.Round(_target); break;              // TARGET_POSITION
                case 10: value = Moving ? _velocity : 0; break;          // TARGET_VELOCITY
                case 13:                                                 // STATUS_WORD
                    value = _state | (_enabled ? 1 << 4 : 0) | (_position - _encoderOffset >= _homeMechanical ? 1 << 5 : 0);
                    break;
                case 15: value = current / 2; break;                     // MOTOR_UTILIZATION
                default:
                    // POSITION_ERROR, VELOCITY_ERROR and the other servo terms are 0: the
                    // position follows its setpoint exactly. Configuration values as last set.
                    return id >= 128 ? Config(id) : 0;
            }
            return FloatValues.Contains(id) ? BitConverter.ToInt32(BitConverter.GetBytes((float)value), 0) : (int)value;
        }
    }

    /// <summary>
    /// One shutter (mirror cover petal) axis board: position 0 (closed) to 1 (open), travelling
    /// over 4 seconds at 100 % speed. Its replies start with result, operation and limit state.
    /// </summary>
    public class ShutterAxisBoard : Board
    {
        const byte FLX_OP_IDLE = 0, FLX_OP_OPENING = 1, FLX_OP_CLOSING = 2;
        const byte FLX_STATUS_BETWEEN = 0, FLX_STATUS_CLOSED = 1, FLX_STATUS_OPEN = 2;
        const double TravelSec = 4.0;

        public double Fraction;
        public int Direction, SpeedPercent = 100;
        int _closeCounts = 0, _openCounts = 12000;

        public bool IsOpen => Fraction >= 1;
        public bool IsClosed => Fraction <= 0;

        public void Move(int direction)
        {
            Direction = direction;
        }

        protected override void Step(double dt)
        {
            Fraction = Math.Max(0, Math.Min(1, Fraction + Direction * dt * SpeedPercent / 100 / TravelSec));
            if ((Direction > 0 && IsOpen) || (Direction < 0 && IsClosed))
                Direction = 0;
        }

        byte Operation => Direction > 0 ? FLX_OP_OPENING : Direction < 0 ? FLX_OP_CLOSING : FLX_OP_IDLE;
        byte Limits => IsOpen ? FLX_STATUS_OPEN : IsClosed ? FLX_STATUS_CLOSED : FLX_STATUS_BETWEEN;

        /// <summary>The main board's status byte for this shutter: operation in the high nibble, limits in the low.</summary>
        public byte StatusByte => (byte)(Operation << 4 | Limits);

        byte[] Reply(byte result, params byte[] more)
        {
            return new[] { result, Operation, Limits }.Concat(more).ToArray();
        }

        public override byte[] Handle(byte command, byte[] data, double now)
        {
            switch (command)
            {
                case 1: // FLX_OPEN [timeout]: fails when already open
                    if (IsOpen)
                        return Reply(AuxBus.CMD_ERR_FAILED);
                    Move(1);
                    return Reply(AuxBus.CMD_OK);
                case 2: // FLX_CLOSE [timeout]
                    if (IsClosed)
                        return Reply(AuxBus.CMD_ERR_FAILED);
                    Move(-1);
                    return Reply(AuxBus.CMD_OK);
                case 3: // FLX_SPEED: read, or set 1-100 %
                    if (data.Length == 0)
                        return Reply(AuxBus.CMD_OK, (byte)SpeedPercent);
                    if (data[0] < 1 || data[0] > 100)
                        return Reply(AuxBus.CMD_ERR_OUTOFRANGE);
                    SpeedPercent = data[0];
                    return Reply(AuxBus.CMD_OK);
                case 4: // FLX_STATUS
                case 15: // FLX_RESET
                    return Reply(AuxBus.CMD_OK);
                case 5: // FLX_STOP
                    Move(0);
                    return Reply(AuxBus.CMD_OK);
                case 9: // FLX_POSITION: read close, open and current counts; or limits on/off; or set a limit
                    if (data.Length == 0)
                        return Reply(AuxBus.CMD_OK, AuxBus.Int32LE(_closeCounts, _openCounts,
                            (int)Math.Round(_closeCounts + Fraction * (_openCounts - _closeCounts))));
                    if (data.Length >= 5)
                    {
                        if (data[0] == 0)
                            _closeCounts = BitConverter.ToInt32(data, 1);
                        else
                            _openCounts = BitConverter.ToInt32(data, 1);
                    }
                    return Reply(AuxBus.CMD_OK);
                case 233: // CMD_RESTOREDFLTS
                    SpeedPercent = 100;
                    return Reply(AuxBus.CMD_OK);
                case 128: // CMD_FORCE_RESET: no reply
                    return null;
                case AuxBus.GET_VERSION:
                    return Reply(AuxBus.CMD_OK, Version);
            }
            return Reply(AuxBus.CMD_ERR_UNSUPPORTED);
        }
    }

    /// <summary>
    /// The shutter main board: opens group A (shutters 1, 2) then group B (3, 4), and closes B then A.
    /// </summary>
    public class ShutterMainBoard : Board
    {
        const byte FLM_OP_IDLE = 0, FLM_OP_OPENA = 1, FLM_OP_OPENB = 3, FLM_OP_CLOSEB = 6, FLM_OP_CLOSEA = 8, FLM_OP_STOP = 11;
        const byte FLM_STATE_OPEN = 1, FLM_STATE_CLOSED = 2, FLM_STATE_BETWEEN = 3;

        public readonly ShutterAxisBoard[] Shutters = Enumerable.Range(0, 4).Select(i => new ShutterAxisBoard()).ToArray();
        byte _operation = FLM_OP_IDLE;

        IEnumerable<ShutterAxisBoard> GroupA => Shutters.Take(2);
        IEnumerable<ShutterAxisBoard> GroupB => Shutters.Skip(2);

        protected override void Step(double dt)
        {
            // the shutters themselves are advanced as boards of their own; here only the sequence
            if (_operation == FLM_OP_OPENA && GroupA.All(s => s.IsOpen))
                Start(FLM_OP_OPENB, GroupB, 1);
            else if (_operation == FLM_OP_CLOSEB && GroupB.All(s => s.IsClosed))
                Start(FLM_OP_CLOSEA, GroupA, -1);
            else if ((_operation == FLM_OP_OPENB && GroupB.All(s => s.IsOpen)) || (_operation == FLM_OP_CLOSEA && GroupA.All(s => s.IsClosed)))
                _operation = FLM_OP_IDLE;
        }

        void Start(byte operation, IEnumerable<ShutterAxisBoard> group, int direction)
        {
            _operation = operation;
            foreach (var s in group)
                s.Move(direction);
        }

        public override byte[] Handle(byte command, byte[] data, double now)
        {
            switch (command)
            {
                case 1: // FLM_OPEN
                    if (Shutters.All(s => s.IsOpen))
                        return new[] { AuxBus.CMD_ERR_FAILED };
                    Start(FLM_OP_OPENA, GroupA, 1);
                    return new[] { AuxBus.CMD_OK };
                case 2: // FLM_CLOSE
                    if (Shutters.All(s => s.IsClosed))
                        return new[] { AuxBus.CMD_ERR_FAILED };
                    Start(FLM_OP_CLOSEB, GroupB, -1);
                    return new[] { AuxBus.CMD_OK };
                case 4: // FLM_STATUS: state, operation, one status byte per shutter
                    {
                        byte state = Shutters.All(s => s.IsOpen) ? FLM_STATE_OPEN : Shutters.All(s => s.IsClosed) ? FLM_STATE_CLOSED : FLM_STATE_BETWEEN;
                        return new[] { state, _operation }.Concat(Shutters.Select(s => s.StatusByte)).ToArray();
                    }
                case 5: // FLM_STOP
                    Start(FLM_OP_STOP, Shutters, 0);
                    return new[] { AuxBus.CMD_OK };
                case 15: // FLM_RESET
                    _operation = FLM_OP_IDLE;
                    return new[] { AuxBus.CMD_OK };
                case 233: // FLM_RESTOREDFLTS
                    foreach (var s in Shutters)
                        s.SpeedPercent = 100;
                    return new[] { AuxBus.CMD_OK };
                case 129: // FLM_PROGRAMMER_ENABLE: no reply
                    return null;
                case AuxBus.GET_VERSION:
                    return Version;
            }
            return new[] { AuxBus.CMD_ERR_UNSUPPORTED };
        }
    }

    /// <summary>
    /// A SOLVAVO focuser (with temperature sensors) or rotator (with fans) board: a 24-bit position
    /// that moves at a goto or track rate, with a hard stop 5000 counts below where it starts; with
    /// stop detection on, running into it ends the move as aborted.
    /// </summary>
    public class SolvavoBoard : Board
    {
        const int Wrap = 1 << 24;
        const byte GOTO_IN_PROGRESS = 0, GOTO_ABORTED = 254, GOTO_OVER = 255;
        const double TrackRateUnitsPerTick = 79.101, CoarseGotoRate = 20000, FineGotoRate = 3000;
        static readonly int[] SlewRates = { 0, 96, 195, 779, 1557, 3117, 12459, 23306, 46603, 69907 };

        readonly TempSensors _temps;
        double _mechanical = 5000, _encoderOffset, _target, _rate;
        bool _goto, _stopDetect, _fansOn;
        byte _gotoStatus = GOTO_OVER;

        public SolvavoBoard(bool focuserAndTemp)
        {
            if (focuserAndTemp)
                _temps = new TempSensors(false, 1, 0.8, 2, 0.3);
        }

        double Encoder => _mechanical + _encoderOffset;

        protected override void Step(double dt)
        {
            _temps?.Step(dt);
            double next = _mechanical + _rate * dt;
            if (_goto && Math.Abs(_target - Encoder) <= Math.Abs(_rate) * dt)
            {
                next = _target - _encoderOffset;
                Halt(GOTO_OVER);
            }
            if (next < 0)
            {
                next = 0;
                if (_stopDetect)
                    Halt(GOTO_ABORTED);
            }
            _mechanical = next;
        }

        void Halt(byte status)
        {
            _goto = false;
            _rate = 0;
            _gotoStatus = status;
        }

        /// <summary>Starts a goto; the 24-bit target is reached the short way round.</summary>
        void Goto(int target, double ticksPerSec)
        {
            int delta = ((target - (int)Math.Round(Encoder)) % Wrap + Wrap + Wrap / 2) % Wrap - Wrap / 2;
            _target = Math.Round(Encoder) + delta;
            _rate = Math.Sign(delta) * ticksPerSec;
            _goto = true;
            _gotoStatus = delta == 0 ? GOTO_OVER : GOTO_IN_PROGRESS;
            if (delta == 0)
                Halt(GOTO_OVER);
        }

        void Run(double ticksPerSec)
        {
            _goto = false;
            _rate = ticksPerSec;
            _gotoStatus = GOTO_OVER;
        }

        static int Int24(byte[] data, int offset)
        {
            return data[offset] << 16 | data[offset + 1] << 8 | data[offset + 2];
        }

        public override byte[] Handle(byte command, byte[] data, double now)
        {
            var temps = _temps?.Handle(command, data);
            if (temps != null)
                return temps;
            switch (command)
            {
                case 1: // MTR_GET_POS: 24 bits, most significant first
                    {
                        int p = ((int)Math.Round(Encoder) % Wrap + Wrap) % Wrap;
                        return new[] { (byte)(p >> 16), (byte)(p >> 8), (byte)p };
                    }
                case 2: // MTR_GOTO
                    if (data.Length < 3)
                        return new[] { AuxBus.CMD_ERR_MISSINGPARAM };
                    Goto(Int24(data, 0), CoarseGotoRate);
                    return new byte[0];
                case 23: // MTR_GOTO_POS2: target, or target and rate (acknowledged with one byte)
                    if (data.Length < 3)
                        return new[] { AuxBus.CMD_ERR_MISSINGPARAM };
                    if (data.Length < 6)
                    {
                        Goto(Int24(data, 0), FineGotoRate);
                        return new byte[0];
                    }
                    Goto(Int24(data, 0), Math.Max(1, Int24(data, 3) / TrackRateUnitsPerTick));
                    return new byte[] { 1 };
                case 4: // MTR_OFFSET_CNT: the present position reads as the given count
                    if (data.Length < 3)
                        return new[] { AuxBus.CMD_ERR_MISSINGPARAM };
                    _encoderOffset = Int24(data, 0) - _mechanical;
                    return new byte[0];
                case 19: // MTR_GOTO_OVER: 0 goto in progress, 255 over (or running at a rate), 254 aborted
                    return new[] { _gotoStatus };
                case 6: // MTR_PTRACK
                case 7: // MTR_NTRACK
                    if (data.Length < 3)
                        return new[] { AuxBus.CMD_ERR_MISSINGPARAM };
                    Run((command == 6 ? 1 : -1) * Int24(data, 0) / TrackRateUnitsPerTick);
                    return new byte[0];
                case 36: // MTR_PMSLEW_RATE
                case 37: // MTR_NMSLEW_RATE
                    if (data.Length < 1 || data[0] >= SlewRates.Length)
                        return new[] { AuxBus.CMD_ERR_OUTOFRANGE };
                    Run((command == 36 ? 1 : -1) * SlewRates[data[0]]);
                    return new byte[0];
                case 238: // MTR_GET_STOP_DETECT
                    return new[] { (byte)(_stopDetect ? 1 : 0) };
                case 239: // MTR_STOP_DETECT
                    _stopDetect = data.Length > 0 && data[0] != 0;
                    return new byte[0];
                case 39: // FANS_SET
                    if (_temps != null || data.Length < 1)
                        break;
                    _fansOn = data[0] != 0;
                    return new[] { (byte)(_fansOn ? 1 : 0) };
                case 40: // FANS_GET: 1 while the fans run
                    if (_temps != null)
                        break;
                    return new[] { (byte)(_fansOn ? 1 : 0) };
                case AuxBus.GET_VERSION: // major, minor
                    return Version.Take(2).ToArray();
            }
            return new[] { AuxBus.CMD_ERR_UNSUPPORTED };
        }
    }

    /// <summary>
    /// The Delta-T dew controller: two PWM heaters, heater 0 warming the mirror sensor (ID 0) and
    /// heater 1 the backplate sensor (ID 3); the ambient sensor is ID 1.
    /// </summary>
    public class DeltaTBoard : Board
    {
        const byte ERR_NONE = 0x80, ERR_INVALID_HEATER = 0x82, ERR_PWM_PERIOD = 0x84, ERR_PWM_DUTY = 0x85;
        const byte MODE_MANUAL = 1;

        readonly bool[] _on = new bool[2];
        readonly int[] _periodHundredths = { 100, 100 }, _duty = new int[2];
        readonly TempSensors _temps = new TempSensors(true, 0, -0.6, 1, 0, 3, 0.4);

        public DeltaTBoard()
        {
            _temps.List[0].HeaterDuty = () => _on[0] ? _duty[0] : 0;
            _temps.List[2].HeaterDuty = () => _on[1] ? _duty[1] : 0;
        }

        protected override void Step(double dt)
        {
            _temps.Step(dt);
        }

        public override byte[] Handle(byte command, byte[] data, double now)
        {
            var temps = _temps.Handle(command, data);
            if (temps != null)
                return temps;
            if (command >= 177 && command <= 181 && (data.Length < 1 || data[0] >= _on.Length))
                return new[] { data.Length < 1 ? AuxBus.CMD_ERR_MISSINGPARAM : ERR_INVALID_HEATER };
            switch (command)
            {
                case 176: // COH_NUMHEATERS
                    return new[] { (byte)_on.Length };
                case 177: // COH_ON_MANUAL: heater, period (10 ms units, LE), duty %
                    {
                        if (data.Length < 4)
                            return new[] { AuxBus.CMD_ERR_MISSINGPARAM };
                        int period = data[1] | data[2] << 8;
                        if (period < 1 || period > 1000)
                            return new[] { ERR_PWM_PERIOD };
                        if (data[3] < 1 || data[3] > 100)
                            return new[] { ERR_PWM_DUTY };
                        _on[data[0]] = true;
                        _periodHundredths[data[0]] = period;
                        _duty[data[0]] = data[3];
                        return new[] { ERR_NONE };
                    }
                case 180: // COH_OFF
                    _on[data[0]] = false;
                    return new[] { ERR_NONE };
                case 181: // COH_REPORT: error, state, mode, setpoint, sensor, its raw temperature, ambient raw, period, duty (LE)
                    {
                        int h = data[0];
                        var sensor = _temps.List[h == 0 ? 0 : 2];
                        return new[] { ERR_NONE, (byte)(_on[h] ? 1 : 0), MODE_MANUAL, (byte)0, (byte)0, sensor.Id }
                            .Concat(AuxBus.UInt16LE((int)Math.Round(sensor.Temp * 16)))
                            .Concat(AuxBus.UInt16LE((int)Math.Round(_temps.List[1].Temp * 16)))
                            .Concat(AuxBus.UInt16LE(_periodHundredths[h]))
                            .Concat(new[] { (byte)(_on[h] ? _duty[h] : 0) }).ToArray();
                    }
                case AuxBus.GET_VERSION:
                    return Version;
            }
            return new[] { AuxBus.CMD_ERR_UNSUPPORTED };
        }
    }
}

/*
 * Sends commands to one axis over an AuxCommSession and decodes its replies. Setters and motion
 * commands pack little-endian payloads with EndianStructBuilder and hand them to SendCommand,
 * which reads one result byte and throws WelteRiaResponseException unless it is CMD_OK. GetValues
 * fetches several values in one GET_VALUES exchange and decodes each 4-byte slot as a float or an
 * int according to IsFloatValue. WelteRiaAxisStatusWord splits a raw STATUS_WORD into fields
 * through BitfieldHelper.
 */
using System.Linq;
using TalviRen.Datastruct;
using TalviRen.MotionControl;

namespace TalviRen.Hardware.Solvavo
{
    /// <summary>
    /// One motor axis (focuser or rotator) on the WelteRia bus, driven with the WelteRiaAxisCommand
    /// set. Values travel as 4-byte little-endian numbers: floats for the values IsFloatValue
    /// names, ints for the rest. Commands other than GET_VALUES reply with one result byte.
    /// </summary>
    public class WelteRiaAxisClient
    {
        private AuxCommSession _aux;
        public AuxAddress Address;

        public WelteRiaAxisClient(AuxCommSession aux, AuxAddress address)
        {
            _aux = aux;
            Address = address;
        }

        /// <summary>
        /// Any value not listed here is read with GetInt32, so a float value missing from this
        /// switch would come back as its raw bits taken as an integer.
        /// </summary>
        public static bool IsFloatValue(WelteRiaAxisValue value)
        {
            switch (value)
            {
                case WelteRiaAxisValue.MEASURED_VELOCITY:
                case WelteRiaAxisValue.MEASURED_CURRENT:
                case WelteRiaAxisValue.POSITION_ERROR:
                case WelteRiaAxisValue.VELOCITY_ERROR:
                case WelteRiaAxisValue.FINAL_OUTPUT_SIGNAL:
                case WelteRiaAxisValue.MOTOR_UTILIZATION:
                case WelteRiaAxisValue.FILTERED_VELOCITY:
                case WelteRiaAxisValue.PEAK_CURRENT:
                case WelteRiaAxisValue.CONTINUOUS_CURRENT:
                case WelteRiaAxisValue.VEL_P:
                case WelteRiaAxisValue.VEL_I:
                case WelteRiaAxisValue.VEL_D:
                case WelteRiaAxisValue.POS_P:
                case WelteRiaAxisValue.VEL_FILTER_TIME_CONSTANT_SEC:
                case WelteRiaAxisValue.OUTPUT_SIGNAL_LIMIT:
                case WelteRiaAxisValue.MANUAL_OUTPUT_SIGNAL:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The request lists one byte per value ID; the reply holds the values in the same order,
        /// each an int or a float (see IsFloatValue).
        /// </summary>
        public object[] GetValues(params WelteRiaAxisValue[] values)
        {
            byte[] ids = values.Select(v => (byte)v).ToArray();
            // The reply size is passed as 4 bytes per requested value, for example 12 for three
            // values; with no values the request carries no IDs and the result is an empty array.
            AuxPacket resp = _aux.SendReceiveRetry(Address, WelteRiaAxisCommand.GET_VALUES, 4 * values.Length, ids);
            var p = new EndianStructParser(resp.DataBytes.ToArray(), Endianness.LittleEndian);
            // The parser reads sequentially and advances 4 bytes per call, so this Select must
            // walk values in request order to line up with the reply.
            return values.Select(v => IsFloatValue(v) ? (object)p.GetFloat() : p.GetInt32()).ToArray();
        }

        public void SetIntValue(WelteRiaAxisValue value, int x)
        {
            var b = new EndianStructBuilder(Endianness.LittleEndian);
            // The SET_VALUE payload is the value ID byte followed by the 4-byte value, 5 bytes in
            // all.
            b.AddByte((byte)value);
            b.AddInt32(x);
            SendCommand(WelteRiaAxisCommand.SET_VALUE, b.GetBytes());
        }

        public void SetFloatValue(WelteRiaAxisValue value, float x)
        {
            var b = new EndianStructBuilder(Endianness.LittleEndian);
            b.AddByte((byte)value);
            b.AddFloat(x);
            SendCommand(WelteRiaAxisCommand.SET_VALUE, b.GetBytes());
        }

        public void Goto(int position, int velocity, int acceleration)
        {
            var b = new EndianStructBuilder(Endianness.LittleEndian);
            // The GOTO_POS payload is 12 bytes: position, velocity, then acceleration.
            b.AddInt32(position);
            b.AddInt32(velocity);
            b.AddInt32(acceleration);
            SendCommand(WelteRiaAxisCommand.GOTO_POS, b.GetBytes());
        }

        public void SetEncoder(int position)
        {
            var b = new EndianStructBuilder(Endianness.LittleEndian);
            b.AddInt32(position);
            SendCommand(WelteRiaAxisCommand.SET_ENCODER, b.GetBytes());
        }

        public void Stop() => SendCommand(WelteRiaAxisCommand.STOP);
        public void EnableMotor() => SendCommand(WelteRiaAxisCommand.ENABLE_MOTOR);
        public void DisableMotor() => SendCommand(WelteRiaAxisCommand.DISABLE_MOTOR);

        public static WelteRiaAxisStatusWord ParseStatusWord(int rawValue)
        {
            return new WelteRiaAxisStatusWord(rawValue);
        }

        private void SendCommand(WelteRiaAxisCommand command, params byte[] data)
        {
            // The reply size is always 1 here, the single result byte read below.
            AuxPacket resp = _aux.SendReceiveRetry(Address, command, 1, data);
            // Any result other than CMD_OK throws, so a failed command never returns normally to
            // its caller.
            var result = (WelteRiaCommandResult)resp.DataBytes[0];
            if (result != WelteRiaCommandResult.CMD_OK)
                throw new WelteRiaResponseException(result);
        }
    }

    /// <summary>
    /// The STATUS_WORD value of an axis: bits 0-3 the motion state, bit 4 motor enabled, bit 5
    /// input 1 (the home sensor), bits 8-15 the error code.
    /// </summary>
    public class WelteRiaAxisStatusWord
    {
        public int RawValue;

        public WelteRiaAxisStatusWord(int rawValue)
        {
            RawValue = rawValue;
        }

        public MotionState MotionState => (MotionState)BitfieldHelper.ExtractBits(RawValue, 0, 3);
        /// <summary>
        /// IsBitSet takes the bit index first and the value second, the reverse of ExtractBits; for
        /// example, a raw value of 0x10 sets only bit 4 and reads as motor enabled.
        /// </summary>
        public bool IsMotorEnabled => BitfieldHelper.IsBitSet(4, RawValue);
        public bool Input1 => BitfieldHelper.IsBitSet(5, RawValue);
        /// <summary>
        /// Codes with no named WelteRiaErrorCode member still cast and show up as plain numbers.
        /// </summary>
        public WelteRiaErrorCode ErrorCode => (WelteRiaErrorCode)BitfieldHelper.ExtractBits(RawValue, 8, 15);
    }

    public enum WelteRiaErrorCode
    {
        /// <summary>
        /// Zero is the only named code; a status word carrying any other error code holds an
        /// unnamed enum value.
        /// </summary>
        NoError = 0,
    }
}

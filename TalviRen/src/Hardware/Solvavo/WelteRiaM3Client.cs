using System.Linq;
using System.Text;
using TalviRen.Datastruct;

namespace TalviRen.Hardware.Solvavo
{
	/// <summary>
	/// Representation of the M3 board. 
	/// 
	/// Thread safety: I believe this class can be shared 
	/// across multiple threads, but the AuxCommSession object
	/// handles ALL communication so it should be used wisely.
	/// </summary>
    /// <remarks>
    /// <para>All methods in this class are safe to multithread, however, communication
    /// with provided AuxCommSession objects is not. AuxCommSession provides the
    /// multithreading. Thus, if you want to spawn multiple threads of WelteRiaM3Client, 
    /// you need to provide a separate AuxCommSession object for each one.
    /// </para>
    /// </remarks>
    public class WelteRiaM3Client
	{
		private AuxCommSession _aux;
		/// <summary>
		/// Sending commands to the M3
		/// assumes default OTA IP address.
		/// </summary>
		public AuxAddress Address = AuxAddress.OtaController;


		public WelteRiaM3Client(AuxCommSession aux)
		{
			_aux = aux;
		}

		public int GetStatusRaw()
		{
			AuxPacket resp = SendReceiveRetry(WelteRiaM3Command.M3_GETSTATUS, 2);
			// The status word is little-endian: byte 0 is the low part and byte 1 the high part.
			return resp.DataBytes[0] + (resp.DataBytes[1] << 8);
		}

		public WelteRiaM3Status GetStatus()
		{
			int raw = GetStatusRaw();
			return new WelteRiaM3Status(raw);
		}

		public WelteRiaCommandResult MovePort(int port)
		{
			// The port is cast to a byte, so port numbers above 255 wrap.
			AuxPacket resp = SendReceiveRetry(WelteRiaM3Command.M3_MOVEPORT, 1, (byte)port);
			return (WelteRiaCommandResult)resp.DataBytes[0];
		}

		public WelteRiaCommandResult Stop()
		{
			AuxPacket resp = SendReceiveRetry(WelteRiaM3Command.M3_STOP, 1);
			return (WelteRiaCommandResult)resp.DataBytes[0];
		}

		public int GetTimeoutMsec()
		{
			// The 0201 command is not part of the M3 command system,
			// it's part of the motor driver itself
			AuxPacket resp = _aux.SendReceiveRetry(Address, SolvavoCommand.MTR_GOTO_OVER, 2);
			EndianStructParser p = new EndianStructParser(resp.DataBytes.ToArray(), Endianness.LittleEndian);
			return p.GetUInt16();
		}

		public WelteRiaCommandResult SetTimeoutMsec(int msec)
		{
			EndianStructBuilder build = new EndianStructBuilder(Endianness.LittleEndian);
			// The millisecond value is cast to 16 bits, so anything above 65535 wraps.
			build.AddUInt16((ushort)msec);
			AuxPacket resp = SendReceiveRetry(WelteRiaM3Command.M3_TIMEOUT, 1, build.GetBytes());

			return (WelteRiaCommandResult)resp.DataBytes[0];
		}

		public int GetRampdownTimeMsec()
		{
			AuxPacket resp = SendReceiveRetry(WelteRiaM3Command.M3_RAMPDOWN, 2);
			EndianStructParser p = new EndianStructParser(resp.DataBytes.ToArray(), Endianness.LittleEndian);
			return p.GetUInt16();
		}

		public WelteRiaCommandResult SetRampdownTimeMsec(int msec)
		{
			EndianStructBuilder build = new EndianStructBuilder(Endianness.LittleEndian);
			build.AddUInt16((ushort)msec);
			// The same command both reads and writes: sending 2 data bytes sets the value and
			// returns a one-byte result.
			AuxPacket resp = SendReceiveRetry(WelteRiaM3Command.M3_RAMPDOWN, 1, build.GetBytes());

			return (WelteRiaCommandResult)resp.DataBytes[0];
		}

		public int GetBrakeReleaseTimeMsec()
		{
			AuxPacket resp = SendReceiveRetry(WelteRiaM3Command.M3_BRKRELTIME, 2);
			EndianStructParser p = new EndianStructParser(resp.DataBytes.ToArray(), Endianness.LittleEndian);
			return p.GetUInt16();
		}

		public WelteRiaCommandResult SetBrakeReleaseTimeMsec(int msec)
		{
			EndianStructBuilder build = new EndianStructBuilder(Endianness.LittleEndian);
			build.AddUInt16((ushort)msec);
			AuxPacket resp = SendReceiveRetry(WelteRiaM3Command.M3_BRKRELTIME, 1, build.GetBytes());

			return (WelteRiaCommandResult)resp.DataBytes[0];
		}

        public WelteRiaCommandResult ResetMotorFault()
        {
            int responseSize = 1;

            AuxPacket resp = SendReceiveRetry(WelteRiaM3Command.M3_RESET_MOTOR_FAULT, responseSize);

            // Also in failure, the first byte will be a negative WelteRiaCommandResult (0xFF)

            return (WelteRiaCommandResult)resp.DataBytes[0];
        }

		private AuxPacket SendReceiveRetry(WelteRiaM3Command command, int numResponseDataBytes, params byte[] dataBytes)
		{
			return _aux.SendReceiveRetry(Address, (SolvavoCommand)command, numResponseDataBytes, dataBytes);
		}
	}
}

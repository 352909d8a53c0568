using System.Linq;
using TalviRen.Datastruct;

namespace TalviRen.Hardware.Solvavo
{
	/// <summary>
	/// Provides helper methods for communicating with a temperature sensing firmware application.
	/// </summary>
	public class WelteRiaTemperatureClient
	{
		private AuxCommSession _aux;

		public AuxAddress Address = AuxAddress.OtaController;


        public WelteRiaTemperatureClient(AuxCommSession aux)
        {
	        _aux = aux;
	    }

        /// <summary>
        /// Convenience method for calling _aux.SendReceiveRetry(Address, ....
        /// </summary>
        /// <param name="command"></param>
        /// <param name="numResponseDataBytes"></param>
        /// <param name="dataBytes"></param>
        /// <returns></returns>
        private AuxPacket SendReceiveRetry(WelteRiaTemperatureCommand command, int numResponseDataBytes, params byte[] dataBytes)
        {
			return _aux.SendReceiveRetry(Address, (SolvavoCommand)command, numResponseDataBytes, dataBytes);
        }
        

		/// <summary>
		/// Forces a search for temp sensors.
		/// </summary>
		/// <returns>Number of sensors the controller found</returns>
		public int RescanForTempSensors()
		{
			AuxPacket resp = SendReceiveRetry(WelteRiaTemperatureCommand.COH_RESCAN, 1);
			return resp.DataBytes[0];
		}


		public int GetNumTempSensors()
		{
			AuxPacket resp = SendReceiveRetry(WelteRiaTemperatureCommand.GET_NUM_TEMP_SENSORS, 1);
			return resp.DataBytes[0];
		}

		public byte[] GetTempSensorRom(int sensorIndex)
		{
			AuxPacket resp = SendReceiveRetry(WelteRiaTemperatureCommand.GET_TEMP_SENSOR_ROM, 8, (byte)sensorIndex);
			return resp.DataBytes.ToArray();
		}

		public byte[] GetTempSensorScratchpadRaw(int sensorIndex)
		{
			AuxPacket resp = SendReceiveRetry(WelteRiaTemperatureCommand.GET_TEMP_SENSOR_SCRATCHPAD, 9, (byte)sensorIndex);
			return resp.DataBytes.ToArray();
		}

		public TempSensorScratchpad GetTempSensorScratchpad(int sensorIndex)
		{
			byte[] raw = GetTempSensorScratchpadRaw(sensorIndex);
			return new TempSensorScratchpad(raw);
		}

		public byte[] GetTemperatureRaw(int sensorAddress)
		{
			AuxPacket resp = SendReceiveRetry(WelteRiaTemperatureCommand.TEMP_GET, 2, (byte)sensorAddress);
			return resp.DataBytes.ToArray();
		}


		public double GetTemperatureCelsius(TempSensorId id)
		{
			return GetTemperatureCelsius((int)id);
		}

		public double GetTemperatureCelsius(int sensorAddress)
		{
			byte[] raw = GetTemperatureRaw(sensorAddress);
			// A 0x7F,0x7F reply is passed on as the sentinel -999.0 rather than converted.
			if (raw[0] == 0x7F && raw[1] == 0x7F)
				return -999.0;

			double result = SolvavoConvert.RawTemperatureToCelsius(raw[0], raw[1]);
			return result;
		}


        /// <summary>
        /// The controller stores the address in its interface for each temp sensor when they are discovered.
        /// The sensors ALWAYS have two bytes as their Address, and the most significant byte is always 0x00.
        /// </summary>
        /// <remarks>For historical reasons, the length of the address is variable in the SOLVAVO
        /// controller firmware.
        /// </remarks>
        /// <param name="sensorIndex"></param>
        /// <returns></returns>
        public int GetTempSensorId(byte sensorIndex)
        {
			// One data byte is requested, so only the low byte of the address is returned.
			AuxPacket resp = SendReceiveRetry(WelteRiaTemperatureCommand.GET_TEMP_SENSOR_ADDRESS, 1, sensorIndex);
			return resp.DataBytes[0];
		}

		/// <remarks>For historical reasons, the length of the address is variable in the SOLVAVO
        /// controller firmware.
        /// </remarks>
        /// <param name="sensorIndex"></param>
        /// <param name="newId"></param>
        public void SetTempSensorId(byte sensorIndex, byte newId)
        {
			// The reply may carry 0 or 1 data bytes; whatever comes back is ignored.
			_aux.SendReceiveRetry(Address, SolvavoCommand.SET_TEMP_SENSOR_ADDRESS, new int[]{0, 1}, sensorIndex, newId);
		}


		#region Polling
		public void GetPollingInfo(out WelteRiaTemperaturePollingMode mode, 
											 out int intervalSeconds)
		{
			AuxPacket resp = SendReceiveRetry(WelteRiaTemperatureCommand.TS_POLLING, 2);
			// The reply is the mode byte, then the interval in seconds (0 to 255).
			mode = (WelteRiaTemperaturePollingMode)resp.DataBytes[0];
			intervalSeconds = resp.DataBytes[1];
		}

		public WelteRiaCommandResult SetPollingInfo(WelteRiaTemperaturePollingMode mode, byte intervalSeconds)
		{
			AuxPacket resp = SendReceiveRetry(WelteRiaTemperatureCommand.TS_POLLING, 1, (byte)mode, intervalSeconds);
			return (WelteRiaCommandResult)resp.DataBytes[0];
		}

		public WelteRiaCommandResult PollOnceNow()
		{
			// Asks for one immediate poll; the interval of 1 is sent along with it.
			return SetPollingInfo(WelteRiaTemperaturePollingMode.TS_POLL_SINGLE, 1);
		}
		#endregion
	}
}

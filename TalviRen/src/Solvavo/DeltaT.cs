using System;

namespace TalviRen.Solvavo {

  /// <summary>
  /// Owns its own SolvavoCommSession, created here and released in Dispose; after Dispose every other
  /// member fails because the session is null.
  /// </summary>
  public class DeltaT : IDisposable {

    private SolvavoCommSession _comm;

    public DeltaT() {
      _comm = new SolvavoCommSession(true);
    }

    public void Dispose() {
      if (_comm != null) {
        _comm.Dispose();
        _comm = null;
      }
    }

    /// <summary>
    /// Throws rather than returning false once the object has been disposed.
    /// </summary>
    public bool IsConnected { get { return _comm.IsConnected; } }

    public void Connect(string comPortName) {
      _comm.Connect(comPortName);
    }

    public void Disconnect() {
      _comm.Disconnect();
    }

    /// <summary>
    /// Gets Delta-T's software version.
    /// </summary>
    public DeltaTVersion GetVersion() {
      // Each request follows the same order: checksum first, then command and data length, then
      // the error code where the reply carries one, so later checks read bytes already known to be
      // framed right.
      var ret = SendReceive(SolvavoCommand.GET_VERSION);
      CheckChecksum(ret);
      CheckResponse(ret, SolvavoCommand.GET_VERSION, 4);
      return DeltaTVersion.FromPacket(ret);
    }

    /// <summary>
    /// Gets Delta-T's software version string.
    /// </summary>
    public string GetVersionString() {
      return GetVersion().ToString();
    }

    /// <summary>
    /// Turns the specified heater on, with the specified approximate
    /// period and duty cycle.
    /// </summary>
    /// <param name="heaterIndex">0 or 1.</param>
    /// <param name="periodSeconds">The period length, in seconds.
    /// Internally, MUST be a multiple of 0.01 in the range [0.01, 10.0].</param>
    /// <param name="dutyCyclePercent">On duty cycle as a percentage.
    /// MUST be in the range [1, 100].
    /// For example, 25%.</param>
    public void HeaterOn(int heaterIndex, double periodSeconds, int dutyCyclePercent) {
      CheckHeaterIndex(heaterIndex);
      // Upper bound keeps the hundredths count at 1000, well inside the two bytes sent; the lower
      // bound keeps it from reaching zero.
      if (periodSeconds < 0.01 || periodSeconds > 10) {
        throw new ArgumentException("Heater period {0} invalid; must be between 0.01 and 10 seconds".Fmt(periodSeconds));
      }
      if (dutyCyclePercent < 1 || dutyCyclePercent > 100) {
        throw new ArgumentException("Duty cycle '{0}' out of range. Must be between 1 and 100".Fmt(dutyCyclePercent));
      }

      // Hundredths of a second, split low byte first: 2.5 s gives 250, sent as 0xFA then 0x00; 10
      // s gives 1000, sent as 0xE8 then 0x03. The cast truncates, so a period between multiples of
      // 0.01 is rounded down.
      int period = (int)(periodSeconds * 100);
      var heaterSpec = (byte)heaterIndex;
      var periodByte1 = (byte)(period & 0xFF);
      var periodByte2 = (byte)((period >> 8) & 0xFF);
      var dutyByte = (byte)dutyCyclePercent;
      var ret = SendReceive(SolvavoCommand.COH_ON_MANUAL, heaterSpec, periodByte1, periodByte2, dutyByte);
      CheckChecksum(ret);
      // The single reply byte is a status code; CheckErrorCode accepts only 0x80.
      CheckResponse(ret, SolvavoCommand.COH_ON_MANUAL, 1);
      CheckErrorCode(ret);
    }

    /// <summary>
    /// Turns the specified heater off.
    /// </summary>
    /// <param name="heaterIndex">0 or 1.</param>
    public void HeaterOff(int heaterIndex) {
      CheckHeaterIndex(heaterIndex);
      var ret = SendReceive(SolvavoCommand.COH_OFF, (byte)heaterIndex);
      CheckChecksum(ret);
      CheckResponse(ret, SolvavoCommand.COH_OFF, 1);
      CheckErrorCode(ret);
    }

    public DeltaTReport GetHeaterReport(int heaterIndex) {
      CheckHeaterIndex(heaterIndex);
      var ret = SendReceive(SolvavoCommand.COH_REPORT, (byte)heaterIndex);
      CheckChecksum(ret);
      // The report reply is 13 data bytes, and its first byte is also checked as a status code
      // before all 13 are handed to DeltaTReport.
      CheckResponse(ret, SolvavoCommand.COH_REPORT, 13);
      CheckErrorCode(ret);
      return DeltaTReport.FromDataBytes(ret.DataBytes.ToArray());
    }

    /// <summary>
    /// Tells Delta-T to rescan for connected temperature sensors.
    /// </summary>
    /// <returns>the number of temperature sensors connected after rescanning.</returns>
    public int RescanForTempSensors() {
      var ret = SendReceive(SolvavoCommand.COH_RESCAN);
      CheckChecksum(ret);
      CheckResponse(ret, SolvavoCommand.COH_RESCAN, 1);

      // One data byte, so the count reported is at most 255.
      return ret.DataBytes[0];
    }

    /// <summary>
    /// Gets the number of temperature sensors currently connected to Delta-T.
    /// </summary>
    public int GetNumTempSensors() {
      var ret = SendReceive(SolvavoCommand.GET_NUM_TEMP_SENSORS);
      CheckChecksum(ret);
      CheckResponse(ret, SolvavoCommand.GET_NUM_TEMP_SENSORS, 1);

      return ret.DataBytes[0];
    }

    /// <summary>
    /// Gets the ROM code (which is an internal serial number) of the
    /// temporature sensor at the specified index.
    /// </summary>
    /// <param name="sensorAddress">A value between 0 and the number of
    /// temp sensors, exclusive.</param>
    /// <returns>A byte array consisting of 8 bytes.</returns>
    public byte[] GetTempSensorRom(int sensorAddress) {
      // The address is cast to a byte without a range check, so values above 255 wrap before they
      // are sent.
      var ret = SendReceive(SolvavoCommand.GET_TEMP_SENSOR_ROM, (byte)sensorAddress);
      CheckChecksum(ret);
      CheckResponse(ret, SolvavoCommand.GET_TEMP_SENSOR_ROM, 8);
      return ret.DataBytes.ToArray();
    }

    /// <summary>
    /// Gets the 9-byte "scratchpad" of the temperature sensor at
    /// the specified index.
    /// </summary>
    /// <param name="sensorAddress">A value between 0 and the number of
    /// temp sensors, exclusive.</param> 
    /// <returns>A byte array consisting of 9 bytes.</returns>
    public byte[] GetTempSensorScratchpad(int sensorAddress) {
      var ret = SendReceive(SolvavoCommand.GET_TEMP_SENSOR_SCRATCHPAD, (byte)sensorAddress);
      CheckChecksum(ret);
      CheckResponse(ret, SolvavoCommand.GET_TEMP_SENSOR_SCRATCHPAD, 9);
      return ret.DataBytes.ToArray();
    }


    /// <summary>
    /// Gets the temperature at the specified temperature sensor, in
    /// degrees Celsius.
    /// </summary>
    /// <param name="sensorAddress">A value between 0 and the number of
    /// temp sensors, exclusive.</param> 
    /// <returns>Temperature in degrees C.</returns>
    public double GetTemperatureCelsius(int sensorAddress) {
      var ret = SendReceive(SolvavoCommand.TEMP_GET, (byte)sensorAddress);
      CheckChecksum(ret);
      CheckResponse(ret, SolvavoCommand.TEMP_GET, 2);

      // A reply of 0x7F 0x7F marks an absent sensor and is returned as -999 instead of being
      // converted, so callers must test for -999 before using the value.
      if (ret.DataBytes[0] == 0x7F && ret.DataBytes[1] == 0x7F) {
        // No sensor
        return -999;
      } else {
        return SolvavoConvert.RawTemperatureToCelsius(ret.DataBytes[0], ret.DataBytes[1]);
      }
    }

    /// <summary>
    /// Tells Delta-T to enable its serial port for programming.
    /// Once Delta-T receives this message, it will allow for
    /// reprogramming.
    /// 
    /// This message does not require a response; this SolvavoCommSession object
    /// should take no extra action to read the next packet from
    /// the COM port.
    /// </summary>
    public void PrepareForReprogramming() {
      // Sent without waiting for a reply, then the connection is dropped at once; no other call on
      // this object is made while the port is gone.
      _comm.SendPacket(SolvavoAddress.Computer, SolvavoAddress.DeltaT, SolvavoCommand.PROGRAMMER_ENABLE, new byte[0]);
      // Kill the serial port connection to Delta-T.
      _comm.KillConnection();
    }


    // --- HELPERS --- //

    private void CheckHeaterIndex(int heaterIndex) {
      if (heaterIndex != 0 && heaterIndex != 1) {
        throw new ArgumentException("Heater index {0} not recognized; must be 0 or 1".Fmt(heaterIndex));
      }
    }

    #region Packet Helpers
    
    /// <summary>
    /// Every request goes to the Delta-T address.
    /// </summary>
    private SolvavoPacket SendReceive(SolvavoCommand command, params byte[] dataBytes) {
      return _comm.SendReceive(SolvavoAddress.DeltaT, command, dataBytes);
    }

    private void CheckChecksum(SolvavoPacket packet) {
      if (!packet.HasGoodChecksum) {
        throw new Exception("Bad checksum: received 0x{0:X2}, sould be 0x{1:X2}".Fmt(packet.ReceivedChecksum, packet.CalculatedChecksum));
      }
    }

    private void CheckResponse(SolvavoPacket packet, SolvavoCommand expectedCommand, int expectedDataSize) {
      if (packet.Command != expectedCommand) {
        throw new Exception("Expected response of type {0}, but got {1}".Fmt(expectedCommand, packet.Command));
      }
      // A length mismatch is an error even when extra bytes are present, so a reply layout change
      // will surface here.
      if (packet.DataBytes.Count != expectedDataSize) {
        throw new Exception("Expected response {0} to have {1} data bytes, but got {2}".Fmt(packet.Command, expectedDataSize, packet.DataBytes.Count));
      }
    }

    private void CheckErrorCode(SolvavoPacket packet) {
      // Guards the index read below for replies whose expected size is zero.
      if (packet.DataBytes.Count == 0) {
        throw new Exception("Packet response {0} does not have en error code".Fmt(packet.Command));
      }
      var code = packet.DataBytes[0];
      // 0x80 is the only success value; any other byte is reported through its HeaterError name.
      if (code != 0x80) {
        throw new Exception("{0} responded with error code 0x{1:X2}: {2}".Fmt(packet.Command, code, (HeaterError)code));
      }
    }
    #endregion

  } // end class DeltaT

} // end namespace

using System;
#if !MF
#endif
using System.Linq;
using System.Text;
using TalviRen.Hardware.Solvavo;

namespace TalviRen.Hardware.DeltaT
{
    /// <summary>
    /// This class provides the communications layer that interfaces with the Delta-T heater controller.
    /// See Appendix D of the Pipe Works documentation for SOLVAVO implementation details.
    /// Includes all Delta-T specific implementations, but does not implement any generic SOLVAVO supervisor features.
    /// </summary>
    public class DeltaT : IDisposable
    {
        AuxCommSession _comm;

        public DeltaT()
        {
            _comm = new AuxCommSession(true, -1);
        }

        public void Dispose()
        {
            if(_comm != null)
            {
                _comm.Dispose();
                _comm = null;
            }
        }
        
        /// <summary>
        /// Returns whether we are connected to a Delta-T device.  Does not perform any signal checking.
        /// </summary>
        public bool IsConnected
        {
            get { return _comm.IsConnected; }
        }

        /// <summary>
        /// Returns the number of <see cref="AuxPacket"/>s sent during the lifetime of this <see cref="DeltaT"/> object.
        /// </summary>
        public int NumPacketsSent
        {
            get { return _comm.NumPacketsSent; }
        }

        /// <summary>
        /// Returns the total number of retransmissions during during the lifetime of this <see cref="DeltaT"/> object.
        /// </summary>
        public int TotalRetries
        {
            get { return _comm.TotalRetries; }
        }

        /// <summary>
        /// Connects to the Delta-T.  If successful, you can call GetVersion.  On failure, will throw an exception.
        /// </summary>
        /// <param name="comPortName"></param>
        public void Connect(string comPortName)
        {
            _comm.Connect(comPortName);
        }
        
        /// <summary>
        /// Disconnects from the COM port.  Does not throw if already disconnected.
        /// </summary>
        public void Disconnect()
        {
            _comm.Disconnect();
        }

        /// <summary>
        /// Gets the version string of the Delta-T.
        /// </summary>
        /// <returns></returns>
        public AuxVersion GetVersion()
        {
            var pkt = SendReceiveRetry(SolvavoCommand.GET_VERSION, 4);
            return AuxVersion.FromPacket(pkt);
        }

        /// <summary>
        /// Gets the version string of the remote Delta-T controller board (eg, "Version 0.1.2.0").
        /// </summary>
        public string GetVersionString()
        {
            return GetVersion().ToString();
        }

        /// <summary>
        /// Returns the Board Revision number, which apparently tells us what firmware revision the Delta-T has.
        /// </summary>
        public int GetBoardRevision()
        {
            var response = SendReceiveRetry(SolvavoCommand.MTR_GET_MODEL, 1);
            return response.DataBytes[0];
        }

        /// <summary>
        /// Sets a heater on for the specified period and duty cycle.  The Delta-T will handle the on/off PWM cycles.
        /// </summary>
        /// <param name="heaterIndex">The hardware index of the heater (0 or 1).</param>
        /// <param name="periodSeconds">The period of the pulse width modulated (PWM) cycles, in seconds.</param>
        /// <param name="dutyCyclePercent">The duty cycle, between 1 and 100 percent.</param>
        public void HeaterOn(int heaterIndex, double periodSeconds, int dutyCyclePercent)
        {
            CheckHeaterIndex(heaterIndex);
            
            // Check the period is between .01 and 10 seconds inclusive.
            if (periodSeconds < 0.01 || periodSeconds > 10)
            {
                throw new ArgumentException("Heater period {0} invalid; must be between 0.01 and 10 seconds".Fmt(periodSeconds));
            }
            if(dutyCyclePercent < 1 || dutyCyclePercent > 100)
            {
                throw new ArgumentException("Duty cycle '{0}' out of range. Must be between 1 and 100".Fmt(dutyCyclePercent));
            }


            // Encoding: number of 10ms units.
            int periodXms = (int)(periodSeconds * 100);

            var heater = (byte)heaterIndex;
            byte periodLowByte = (byte)(periodXms & 0xFF);   // low 8 bits
            byte periodHighByte = (byte)((periodXms >> 8) & 0xFF); // next 8 bits

            var ontimelSB = (byte)dutyCyclePercent;
            var response = SendReceiveRetry(SolvavoCommand.COH_ON_MANUAL, 1, heater, periodLowByte, periodHighByte, ontimelSB);
            CheckErrorCode(response);
        }

        /// <summary>
        /// Turns the specified heater index off.
        /// </summary>
        /// <param name="heaterIndex"></param>
        public void HeaterOff(int heaterIndex)
        {
            CheckHeaterIndex(heaterIndex);
            var response = SendReceiveRetry(SolvavoCommand.COH_OFF, 1, (byte)heaterIndex);
            CheckErrorCode(response);
        }

        /// <summary>
        /// Returns the <see cref="DeltaTReport"/> corresponding to the given heater index.
        /// </summary>
        /// <param name="heaterIndex">The index of the heater.</param>
        public DeltaTReport GetHeaterReport(int heaterIndex)
        {
            CheckHeaterIndex(heaterIndex);
            var response = SendReceiveRetry(SolvavoCommand.COH_REPORT, 13, (byte)heaterIndex);
            CheckErrorCode(response);

            return DeltaTReport.FromDataBytes(response.DataBytes.ToArray());
        }

        /// <summary>
        /// Forces a rescan for temperature sensors.  Doesn't clear existing sensors.
        /// </summary>
        /// <returns>Returns the number of temp sensors found.</returns>
        public int RescanForTempSensors()
        {
            var response = SendReceiveRetry(SolvavoCommand.COH_RESCAN, 1);
            return response.DataBytes[0];
        }

        /// <summary>
        /// Returns the number of attached temp sensors.  If this is 0, then the Heaters won't work.
        /// </summary>
        public int GetNumTempSensors()
        {
            var response = SendReceiveRetry(SolvavoCommand.GET_NUM_TEMP_SENSORS, 1);
            return response.DataBytes[0];
        }

        /// <summary>
        /// Return an 8-byte array of this temperature sensors ROM.
        /// </summary>
        /// <param name="sensorIndex">The zero-based index of the temp sensor.</param>
        public byte[] GetTempSensorRom(int sensorIndex)
        {
            var pkt = SendReceiveRetry(SolvavoCommand.GET_TEMP_SENSOR_ROM, 8, (byte)sensorIndex);
            return pkt.DataBytes.ToArray();
        }

        /// <summary>
        /// Returns the scratchpad of the given sensor.  See Dallas OneWire protocol for description.
        /// </summary>
        /// <param name="sensorIndex">The sensor index for which to look up the scratchpad.
        /// <para/>The sensor indexes are automatically assigned by a startup scan.  They will stay the same for the
        /// life of this object (monotonically sequential).</param>
        public byte[] GetTempSensorScratchpad(int sensorIndex)
        {
            var pkt = SendReceiveRetry(SolvavoCommand.GET_TEMP_SENSOR_SCRATCHPAD, 9, (byte)sensorIndex);
            return pkt.DataBytes.ToArray();
        }
        
        /// <summary>
        /// Returns the raw bytes of the current temperature of the given sensor address.
        /// <para/>A sensor address is different from a sensor index -- the index is the zero-based index given to
        /// the sensor by the hardware scan when the Delta-T first starts, while the address may be assigned by the
        /// user.
        /// <para/>Any failure to obtain a temperature will return 0x7f7f.
        /// </summary>
        /// <param name="sensorAddress">The sensor address assigned by SetTempSensorId().</param>
        public byte[] GetTemperatureRaw(int sensorAddress)
        {
            var pkt = SendReceiveRetry(SolvavoCommand.TEMP_GET, 2, (byte)sensorAddress);
            return pkt.DataBytes.ToArray();
        }

        /// <summary>
        /// Returns the temperature of the given sensor in degrees Celcius.
        /// <para/>A sensor address is different from a sensor index -- the index is the zero-based index given to the
        /// sensor by the hardware scan when the Delta-T first starts, while the address may be assigned by the user.
        /// </summary>
        /// <param name="sensorAddress">The sensor address assigned by SetTempSensorId().</param>
        public double GetTemperatureCelsius(int sensorAddress)
        {
            var raw = GetTemperatureRaw(sensorAddress);
            if(raw[0] == 0x7F && raw[1] == 0x7F)
            {
                // 0x7F7F is how the DeltaT indicates an error like a disconnected temperature sensor, or
                // similar abnormal failure.  Return -999 degrees Celcius to indicate an absurd temperature.  No other
                // failure status is reported.
                return -999;
            }
            return SolvavoConvert.RawTemperatureToCelsius(raw[0], raw[1]);
        }

        /// <summary>
        /// Returns the index of the temperature sensor, which in the Dallas 18B20 is its index on the 1-wire bus.
        /// </summary>
        /// <param name="sensorIndex">The zero-based index of the temp sensor.</param>
        public int GetTempSensorId(byte sensorIndex)
        {
            var pkt = SendReceiveRetry(SolvavoCommand.GET_TEMP_SENSOR_ADDRESS, 1, sensorIndex);
            return pkt.DataBytes[0];
        }

        /// <summary>
        /// Sets the Id of the sensor at the zero-based given index to the given id.  This is equivalent to
        /// changing the index of the sensor on the 1-wire bus.
        /// </summary>
        /// <param name="sensorIndex">The zero-based index of the temp sensor.</param>
        /// <param name="newId">The new Id of the sensor at the given index.</param>
        public void SetTempSensorId(byte sensorIndex, byte newId)
        {
            var pkt = SendReceiveRetry(SolvavoCommand.SET_TEMP_SENSOR_ADDRESS, 1, sensorIndex, newId);
        }

        public void PrepareForReprogramming()
        {
            // Sending PROGRAMMER_ENABLE tells the Delta-T controller to go into programmer mode.  We can't use
            // SendReceiveRetry, as that would wait for a reply.  Instead we send the packet manually without waiting
            // for a response, and immediately return.

            var pkt = new AuxPacket(AuxAddress.Computer, AuxAddress.DeltaT, SolvavoCommand.PROGRAMMER_ENABLE);
            var bytes = pkt.ToBytes().ToArray();
            
            // The very last byte (checksum) is sent separately, because as soon as the DeltaT gets the complete
            // packet it may stop listening.

            // Send the packet without waiting for a response or retrying.
            for(int i = 0; i < bytes.Length - 1; i++)
            {
                _comm.WriteByte(bytes[i]);
            }

            // A failure on the final byte is only reported as a warning.
            try
            {
                _comm.WriteByte(bytes[bytes.Length - 1]);
            }
            catch(Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Warning: last byte in PrepareForReprogramming() threw: " +
                    ex.ToString());
            }
            _comm.KillConnection();
        }
        
        /// <summary>
        /// Reboots the Delta-T board into its main application.  Does not confirm that it went into the new
        /// application correctly.
        /// </summary>
        public void RebootController()
        {
            var pkt = SendReceiveRetry(SolvavoCommand.CMD_FORCE_RESET, 0);
        }
        
        public int DetectPowerStatus()
        {
            var response = SendReceiveRetry (SolvavoCommand.COH_DETECTPOWER, 1);
            return response.DataBytes [0];
        }


        #region Helper Methods

        void CheckHeaterIndex(int heaterIndex)
        {
            if(heaterIndex != 0 && heaterIndex != 1)
            {
                throw new ArgumentException("Heater index {0} not recognized; must be 0 or 1".Fmt(heaterIndex));
            }
        }

        /// <summary>
        /// Sends a packet, receives the response, and returns the response.
        /// </summary>
        AuxPacket SendReceiveRetry(SolvavoCommand command, int numResponseDataBytes, params byte[] dataBytes)
        {
            return _comm.SendReceiveRetry(AuxAddress.DeltaT, command, numResponseDataBytes, dataBytes);
        }

        void CheckErrorCode(AuxPacket packet)
        {
            if(packet.DataBytes.Count == 0)
            {
                throw new Exception("Packet response {0} does not have en error code".Fmt(packet.Command));
            }
            int error = packet.DataBytes[0];
            if(error != 0x80)
            {
                throw new Exception(
                    "{0} responded with error code 0x{1:X2}: {2}".Fmt(packet.Command, error, (HeaterError)error));
            }
        }
        #endregion
    }
}

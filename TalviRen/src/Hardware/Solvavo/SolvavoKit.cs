using System;
using System.Linq;
using TalviRen.Maths;

namespace TalviRen.Hardware.Solvavo
{
    /// <summary>
    /// An "SOLVAVO Kit" is use to communicate with an SOLVAVO using the
    /// "AUX protocol" documented by Paramount:
    /// http://www.paramountmyt.com/support/software/
    /// 
    /// Connect by calling ConnectSerial() or ConnectTcp().
    /// After connection is established, all communication takes place
    /// using methods on the "sub modules", which have names like Focuser.
    /// </summary>
    public class SolvavoKit : IDisposable
    {
        private AuxCommSession _comm;

        public SolvavoKit()
        {
        }

        /// <summary>Works on a session that its owner has already connected.</summary>
        public SolvavoKit(AuxCommSession comm)
        {
            _comm = comm;
            SetupAxes();
        }

        #region Public members

        public static string GetSensorNameFromId(int id)
        {
            if (Enum.IsDefined(typeof(TempSensorId), id))
            {
                return ((TempSensorId)id).ToString();
            }
            return "UNKNOWN(" + id.ToString() + ")";
        }

        /// <summary>
        /// Rotator device
        /// </summary>
        public SolvavoAxis Rotator { get; private set; }

        /// <summary>
        /// Focuser device
        /// </summary>
        public SolvavoAxis Focuser { get; private set; }

        /// <summary>
        /// An array of the available (usually 2) devices used for
        /// slewing the axes of the mount.
        /// Which addressed are used depends on the polarity of the available
        /// axes, and is not the same for all mounts.
        /// If the mount axis pointing polarity is "standard", info for RA goes
        /// with AXIS1 and info for DEC goes with AXIS2. For "Flipped" polarity,
        /// they're reversed, while "Other" polarity seems to place RA in AXIS2
        /// and DEC in AXIS1.
        /// </summary>
        public SolvavoAxis[] MountAxis { get; private set; }

        /// <summary>
        /// Sometimes a convenient alias for MountAxis[0] if the
        /// polarity is "Standard"
        /// </summary>
        public SolvavoAxis MountAxis0 { get { return MountAxis[0]; } }

        /// <summary>
        /// Sometimes a convenient alias for MountAxis[1] if the
        /// polarity is "Standard"
        /// </summary>
        public SolvavoAxis MountAxis1 { get { return MountAxis[1]; } }

        public int NumPacketsSent
        {
            get
            {
                // This reads _comm without a null check, so it throws before any Connect.
                // RoundTripTimeMsecHistogram instead returns null in that case.
                return _comm.NumPacketsSent;
            }
        }

        public int TotalRetries
        {
            get
            {
                return _comm.TotalRetries;
            }
        }

        public Histogram RoundTripTimeMsecHistogram
        {
            get
            {
                var comm = _comm;
                if (comm != null)
                    return comm.RoundTripTimeMsecHistogram;
                return null;
            }
        }

        /// <summary>
        /// How many msec will we wait for a response to a given AuxPacket
        /// before deciding to retry the packet exchange?
        /// </summary>
        public int PacketReadTimeoutMsec
        {
            get
            {
                return _comm.PacketReadTimeoutMsec;
            }
            set
            {
                _comm.PacketReadTimeoutMsec = value;
            }
        }

        /// <summary>
        /// How many times will AUX retry packet exchanges before giving up
        /// with a TimeoutException?
        /// </summary>
        public int NumRetries
        {
            get
            {
                return _comm.NumRetries;
            }
            set
            {
                _comm.NumRetries = value;
            }
        }

        public int SleepAfterResponseMsec
        {
            get
            {
                return _comm.SleepAfterResponseMsec;
            }
            set
            {
                _comm.SleepAfterResponseMsec = value;
            }
        }



        public void Dispose()
        {
            if (_comm != null)
            {
                _comm.Dispose();
                _comm = null;
            }
        }

        /// <summary>
        /// Connect to the device at the given COM port.
        /// </summary>
        /// <param name="comPortName">Eg, "COM3"</param>
        public void Connect(string comPortName)
        {
            Connect(comPortName, SolvavoProtocolMode.PCPort);
        }

        /// <summary>
        /// Connect to the device at the given COM port.
        /// </summary>
        /// <param name="comPortName">For example, "COM3"</param>
        /// <param name="protocolMode">Usually SolvavoProtocolMode.PCPort</param>
        public void Connect(string comPortName, SolvavoProtocolMode protocolMode)
        {
            // protocolMode is passed on, so ConnectSerial applies its passthru rejection.
            // RTS/CTS is always on along this path.
            Connect(comPortName, protocolMode, true);
        }

        /// <summary>
        /// Connect to the device at the given COM port.
        /// </summary>
        /// <param name="comPortName">For example, "COM3"</param>
        /// <param name="protocolMode">Usually SolvavoProtocolMode.PCPort</param>
        /// <param name="useRtsCts">True to use RTS/CTS signaling</param>
        public void Connect(string comPortName, SolvavoProtocolMode protocolMode, bool useRtsCts)
        {
            ConnectSerial(comPortName, AuxCommSession.PC_PORT_BAUD_RATE, protocolMode, useRtsCts);
        }

        /// <summary>
        /// Connect to the device at the given COM port.
        /// </summary>
        /// <param name="comPortName">Eg, "COM3"</param>
        public void ConnectSerial(string comPortName, int baudRate, SolvavoProtocolMode protocolMode, bool useRtsCts)
        {
            if (protocolMode == SolvavoProtocolMode.HandControlPassthru)
                throw new Exception("Protocol " + protocolMode.ToString() + " not supported");
            // The session is built as non-DeltaT, which also turns on echo handling. The caller's
            // useRtsCts then overrides only the handshake.
            _comm = new AuxCommSession(false);
            _comm.UseRtsCts = useRtsCts;
            // The axes are bound to this new session before connecting. Each connect replaces the
            // session without disposing the previous one.
            SetupAxes();
            _comm.ConnectSerial(comPortName, baudRate);
        }

        /// <summary>
        /// Connect to the device at the given TCP/IP address
        /// </summary>
        /// <param name="host">Host name or IP address</param>
        /// <param name="port">TCP port</param>
        public void ConnectTcp(String host, int port)
        {
            // TCP is built as DeltaT, so there is no RTS/CTS and no echo handling.
            _comm = new AuxCommSession(true);
            SetupAxes();
            _comm.ConnectTcp(host, port);
        }

        /// <summary>
        /// Disconnect from the device
        /// </summary>
        public void Disconnect()
        {
            _comm.Disconnect();
        }

        /// <summary>
        /// Pass in one of the SolvavoAddress tags to find the corresponding
        /// SolvavoAxis. Generally the application is already dealing with the correct Addresses
        /// and this just helps minimize conditional clauses.
        /// </summary>
        public SolvavoAxis GetAxis(AuxAddress address)
        {
            // Returns a new wrapper on each call, bound to the current session. Axes made before a
            // reconnect keep the old session.
            return new SolvavoAxis(address, _comm);
        }

        /// <summary>
        /// True if the Connect method has been invoked and there has been
        /// no call to Disconnect. Method returns false if the serial port is
        /// unavailable.
        /// </summary>
        public bool IsConnected
        {

            get
            {
                return _comm != null && _comm.IsConnected;
            }
        }

        /// <summary>
        /// Send a packet with the given data bytes to the specified device and
        /// return the response. Throws a TimeoutException if no valid response
        /// arrives after all retries.
        /// </summary>
        /// <param name="address">The device to send to</param>
        /// <param name="command">The command to send</param>
        /// <param name="payload">The data bytes of the packet</param>
        public AuxPacket SendReceiveRetry(AuxAddress address, SolvavoCommand command,
            params byte[] payload)
        {
            // A null size list accepts a response payload of any length.
            return _comm.SendReceiveRetry(address, command, null, payload);
        }       

        #endregion

        #region Fans

        /// <summary>
        /// Switch the fans on or off
        /// </summary>
        /// <param name="fansOn">True to switch the fans on</param>
        public void SetFans(bool fansOn)
        {
            byte stateByte = 0x00;
            if (fansOn)
                stateByte = 0x01;
            _comm.SendReceiveRetry(AuxAddress.SolvavoRotatorAndFan, SolvavoCommand.FANS_SET, 1, stateByte);            
        }

        /// <summary>Switch the fans on or off over a session that is already connected.</summary>
        public static void SetFans(AuxCommSession comm, bool fansOn)
        {
            new SolvavoKit(comm).SetFans(fansOn);
        }

        /// <summary>Returns true if the fans are on, over a session that is already connected.</summary>
        public static bool GetFanState(AuxCommSession comm)
        {
            return new SolvavoKit(comm).GetFanState();
        }

        /// <summary>
        /// Returns true if the fans are on or false otherwise.
        /// </summary>
        public bool GetFanState()
        {
            AuxPacket packet = _comm.SendReceiveRetry(AuxAddress.SolvavoRotatorAndFan,
                SolvavoCommand.FANS_GET, 1);
            return packet.DataBytes[0] != 0 ? true : false;
        }

        #endregion

        #region Temp sensors

        /// <summary>
        /// Returns a count of the number of sensors the Focuser has identified.
        /// </summary>
        public int GetNumTempSensors()
        {
            AuxPacket packet = _comm.SendReceiveRetry(AuxAddress.SolvavoFocusAndTemp,
                SolvavoCommand.GET_NUM_TEMP_SENSORS, 1/*expected return sizes*/, new byte[0]);
                return packet.DataBytes[0];
        }

        /// <summary>
        /// Tells the focuser to rescan its bus for sensors. This is good to call if no sensors
        /// are found (ie, temp sensor count is zero), and then sensors are plugged-in.
        /// </summary>
        public void RescanSensors()
        { 
            // instead of sending an actual RESCAN_TEMP_SENSORS command,
            // just query the version which causes it to rescan:
            string version = Focuser.GetVersion();
        }

        /// <summary>
        /// Returns an 8-byte array containing the unique manufacturer's ID
        /// of the specified sensor on the One-Wire bus.
        /// </summary>
        /// <param name="sensorIndex">The controller keeps an array of identified sensors. To address
        /// the first sensor use index 0, second sensor uses 1, etc. Use GetNumTempSensors() to determine
        /// how many sensors are present.</param>
        public byte[] GetTempSensorRom(int sensorIndex)
        {
            AuxPacket packet = _comm.SendReceiveRetry(AuxAddress.SolvavoFocusAndTemp,
                SolvavoCommand.GET_TEMP_SENSOR_ROM, 8, (byte)sensorIndex);
                return packet.DataBytes.ToArray();
        }

        public byte[] GetTempSensorScratchpad(int sensorIndex)
        {
                AuxPacket packet = _comm.SendReceiveRetry(AuxAddress.SolvavoFocusAndTemp,
                    SolvavoCommand.GET_TEMP_SENSOR_SCRATCHPAD, 9, (byte)sensorIndex);
                return packet.DataBytes.ToArray();
        }


        /// <summary>
        /// Sensor IDs are one byte read back from the first byte of a sensor's
        /// ROM memory space. The SOLVAVO doc calls this the "dallas family code."
        /// Paramount supplies unique IDs per sensor so that in the event
        /// multiple sensors are connected, each can be consistently identified
        /// by the application. It is also possible for users to overwrite
        /// the fixed ID and assign new ones.
        /// </summary>
        public int GetTempSensorId(byte sensorIndex)
        {
            AuxPacket packet = _comm.SendReceiveRetry(AuxAddress.SolvavoFocusAndTemp,
                SolvavoCommand.GET_TEMP_SENSOR_ADDRESS, 1/*expected return sizes*/, sensorIndex);
                return packet.DataBytes[0];
        }

        /// <summary>
        /// Assigns a new ID for a given sensor. The ID (dallas family code)
        /// will be found at ROM byte index 0.
        /// </summary>
        /// <param name="sensorIndex">There is a list of identified sensors managed by the 
        /// Focuser controller on the SOLVAVO. Sensors are indicated by a zero-based index.</param>
        /// <param name="newId">The value of the new ID. This get written to the first 
        /// byte (index 0) of the ROM of the sensor. 0 changes the sensor's ID back
        /// to the value burned into the sensor.</param>
        public void SetTempSensorId(byte sensorIndex, byte newId)
        {
            AuxPacket packet = _comm.SendReceiveRetry(AuxAddress.SolvavoFocusAndTemp,
                SolvavoCommand.SET_TEMP_SENSOR_ADDRESS, 1/*expected return sizes*/, sensorIndex, newId);
        }

        /// <summary>
        /// Read current temperature from a given sensor. 
        /// </summary>
        /// <param name="sensorId">Also known as the Dallas ID of the sensor. This is read from
        /// the first byte of the ROM of the specified sensor.</param>
        /// <returns>Temperature in degrees celsius</returns>
        public double GetTemperatureCelsius(int sensorId)
        {
            AuxPacket packet = _comm.SendReceiveRetry(AuxAddress.SolvavoFocusAndTemp,
                SolvavoCommand.TEMP_GET, 2, (byte)sensorId);
            // 127 in both bytes is treated as no reading and returns -999 rather than a converted
            // value.
            if (packet.DataBytes[0] == 127 && packet.DataBytes[1] == 127)
                return -999;
            // The payload is LSB first, so byte 1 is passed as the MSB.
            return SolvavoConvert.RawTemperatureToCelsius(packet.DataBytes[1], packet.DataBytes[0]);
        }

        #endregion

        public byte[] GetDorrovanHandControlVersion()
        {
            // A null data argument becomes a null params array. Behaviour then depends on how the
            // AuxPacket constructor handles null, since the response size is unrestricted.
            AuxPacket packet = _comm.SendReceiveRetry(AuxAddress.DorrovanHandController, SolvavoCommand.GET_VERSION, null);
                return packet.DataBytes.ToArray();
        }

        #region Private

        private void SetupAxes()
        {
            Focuser = GetAxis(AuxAddress.SolvavoFocusAndTemp);
            Rotator = GetAxis(AuxAddress.SolvavoRotatorAndFan);
            MountAxis = new SolvavoAxis[] { GetAxis(AuxAddress.DorrovanPrimaryAxis), GetAxis(AuxAddress.DorrovanSecondaryAxis) };
        }

        #endregion
    }
}

namespace TalviRen.Hardware.TalsaRen
{
    using TalviRen.Datastruct;
    using TalviRen.Hardware.Elmo;
    using TalviRen.Net;
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Client for PicoWeb EtherCAT servers.
    /// </summary>
    public class TalsaRenClient
    {
        TalsaRenCommSession _comm;
        EndianStructBuilder _builder;
        Endianness _endianness;
        EndianBitConverter _littleEndianConverter = new EndianBitConverter(Endianness.LittleEndian);

        /// <summary>
        /// Initializes a new instance of the <see cref="TalsaRenClient"/> class.
        /// </summary>
        /// <param name="comm">An optional communication session, defaults to <see cref="TalsaRenCommSession"/>.</param>
        /// <param name="endianness">Endianness to use by default.</param>
        public TalsaRenClient(
            TalsaRenCommSession comm = null,
            Endianness endianness = Endianness.LittleEndian)
        {
            if (comm == null)
            {
                _comm = new TalsaRenCommSession();
            }
            else
            {
                _comm = comm;
            }

            Endianness = endianness;

            // These lookup tables are initialised each time a client is constructed, before any
            // register or status lookup runs.
            TalsaRenRegisters.Init();
            TalsaRenALStatusCodes.Init();
            TalsaRenSdoObjects.Init();
        }

        /// <summary>
        /// Connects to a PicoWeb host with the specified <paramref name="host"/> name.
        /// </summary>
        /// <remarks>
        /// This is just a shortcut to call <see cref="TalsaRenCommSession.Connect(string, int)"/> on this
        /// object's underlying communication session.
        /// </remarks>
        /// <param name="host">The remote host name to connect to.</param>
        public void Connect(string host)
        {
            _comm.Connect(host, 5500);
        }

        /// <summary>
        /// Disconnects from the remote host.
        /// </summary>
        /// <remarks>
        /// This is just a shortcut to call <see cref="TalsaRenCommSession.Disconnect"/>
        /// on this object's underlying communication session.
        /// </remarks>
        public void Disconnect()
        {
            _comm.Disconnect();
        }

        public void RefreshAxisContext()
        {
            AxisContext = GetAxisContext();
        }

        /// <summary>
        /// Gets or sets the endianness mode of this client and its underlying communication session.
        /// </summary>
        public Endianness Endianness
        {
            get
            {
                return _endianness;
            }
            set
            {
                _endianness = value;
                // The shared builder is recreated so payloads built afterwards use the new byte
                // order; the session is updated to match.
                _builder = new EndianStructBuilder(_endianness);
                _comm.Endianness = _endianness;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this client's underlying communication session is
        /// connected.
        /// </summary>
        public bool IsConnected => _comm.IsConnected;

        /// <summary>
        /// Gets or sets the read timeout to use when receiving replies from the remote server in
        /// milliseconds.
        /// </summary>
        public int ReadTimeoutMsec
        {
            get => _comm.ReadTimeoutMsec;
            set => _comm.ReadTimeoutMsec = value;
        }

        public TalsaRenAxisContext AxisContext { get; private set; }

        /// <summary>
        /// Asserts correctness of the response code in an EtherCAT PicoWeb payload, whether
        /// because of endianness mistakes or other error types.
        /// </summary>
        /// <param name="r">The EtherCAT PicoWeb endian structure parser.</param>
        /// <exception cref="System.Exception">
        /// Thrown if a <see cref="TalsaRenCommandResult"/> value other than
        /// <see cref="TalsaRenCommandResult.OK"/> is received.
        /// </exception>
        private void ValidateResponseCode(EndianStructParser r)
        {
            TalsaRenCommandResult result = (TalsaRenCommandResult)r.GetByte();
            if (result != TalsaRenCommandResult.OK)
            {
                throw new Exception("Command error: " + result);
            }
        }

        /// <summary>
        /// Asserts correctness of the working counter parameter, indicating the number of slaves that
        /// successfully received a PDU with data.
        /// </summary>
        /// <param name="r">The EtherCAT PicoWeb endian structure parser.</param>
        /// <param name="expectedWkc">The expected WKC.</param>
        /// <returns>The woking counter extracted from the response.</returns>
        /// <exception cref="System.Exception">
        /// Thrown if something unexpected occurred.
        /// </exception>
        private int ValidateWkc(EndianStructParser r, int expectedWkc)
        {
            int wkc = r.GetInt16();
            if (wkc != expectedWkc)
            {
                throw new Exception(
                    $"Wrong WKC: expected {expectedWkc} but got {wkc}");
            }
            return wkc;
        }

        #region Definition-based SDO

        public byte[] SdoRead(ushort slaveNumber, ushort sdoIndex, byte sdoSubindex, ref ushort length)
        {
            _builder.Clear();
            _builder.AddUInt16(slaveNumber);
            _builder.AddUInt16(sdoIndex);
            _builder.AddByte(sdoSubindex);
            _builder.AddUInt16(length);
            // Command 2000 payload is slave(2) index(2) subindex(1) length(2), 7 bytes, encoded in
            // the client's current endianness.
            TalsaRenPacket packet = _comm.SendReceive((ushort)2000, _builder.GetBytes());
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
            // Every SDO command here requires a working counter of exactly 1, so addressing
            // several slaves at once throws even if each one succeeded.
            ValidateWkc(r, 1);
            // The reply length replaces the requested length, so callers see how many bytes
            // actually arrived; it may be shorter than requested.
            length = r.GetUInt16();
            var ret = r.GetBytes(length);
            return ret;
        }

        public int SdoWrite(ushort slaveNumber, ushort sdoIndex, byte sdoSubindex, byte[] data)
        {
            _builder.Clear();
            _builder.AddUInt16(slaveNumber);
            _builder.AddUInt16(sdoIndex);
            _builder.AddByte(sdoSubindex);
            _builder.AddUInt16((ushort)data.Length);
            _builder.AddRawBytes(data, 0, data.Length);
            TalsaRenPacket packet = _comm.SendReceive((ushort)2001, _builder.GetBytes());
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
            int wkc = ValidateWkc(r, 1);
            return wkc;
        }

        public int SdoWriteBegin(ushort slaveNumber, ushort sdoIndex, byte sdoSubindex, byte[] data)
        {
            _builder.Clear();
            _builder.AddUInt16(slaveNumber);
            _builder.AddUInt16(sdoIndex);
            _builder.AddByte(sdoSubindex);
            _builder.AddUInt16((ushort)data.Length);
            _builder.AddRawBytes(data, 0, data.Length);
            TalsaRenPacket packet = _comm.SendReceive((ushort)2004, _builder.GetBytes());
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
            int wkc = ValidateWkc(r, 1);
            return wkc;
        }

        public int SdoWriteEnd(ushort slaveNumber, ushort sdoIndex, byte sdoSubindex, ushort timeout)
        {
            _builder.Clear();
            _builder.AddUInt16(slaveNumber);
            _builder.AddUInt16(sdoIndex);
            _builder.AddByte(sdoSubindex);
            _builder.AddUInt16(timeout);
            TalsaRenPacket packet = _comm.SendReceive((ushort)2005, _builder.GetBytes());
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
            // The working counter is read as unsigned and returned without checking, unlike the
            // other SDO calls, which require exactly 1.
            int wkc = r.GetUInt16();
            return wkc;
        }

        #endregion Definition-based SDO

        #region Long control commands

        /// <summary>
        /// Runs a single loop of the socket listener.
        /// </summary>
        public void RunSingleIter()
        {
            TalsaRenPacket packet = _comm.SendReceive((ushort)900);
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
        }

        /// <summary>
        /// Enabled or disables cyclic mode of the TCP command handling interface to EtherCAT.
        /// </summary>
        /// <param name="enabled">Whether to enable cyclic mode.</param>
        public void SetCyclicMode(bool enabled)
        {
            byte[] payload = new byte[1];
            if (enabled)
            {
                payload[0] = 1;
            }
            TalsaRenPacket packet = _comm.SendReceive((ushort)901, payload);
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
        }

        /// <summary>
        /// Sets the delay in [µsec] after each receive call, defining a cyclic loop interval.
        /// This is only relevant when <see cref="SetCyclicMode(bool)"/> has been called with
        /// <c>enabled == true</c>.
        /// </summary>
        /// <param name="intervalUsec">The cyclic loop interval in [µsec].</param>
        public void SetCyclicDelay(ushort intervalUsec)
        {
            _builder.Clear();
            _builder.AddUInt16(intervalUsec);
            TalsaRenPacket packet = _comm.SendReceive((ushort)902, _builder.GetBytes());
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
        }

        public void SetEoeTimeoutUsec(ushort timeoutUsec)
        {
            _builder.Clear();
            _builder.AddUInt16(timeoutUsec);
            TalsaRenPacket packet = _comm.SendReceive((ushort)903, _builder.GetBytes());
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
        }

        public void SetEoeEnabled(bool enabled)
        {
            _builder.Clear();
            _builder.AddByte(enabled ? (byte)1 : (byte)0);
            TalsaRenPacket packet = _comm.SendReceive((ushort)904, _builder.GetBytes());
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
        }

        public void SetEoeSendEnabled(bool enabled)
        {
            _builder.Clear();
            _builder.AddByte(enabled ? (byte)1 : (byte)0);
            TalsaRenPacket packet = _comm.SendReceive((ushort)905, _builder.GetBytes());
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
        }

        public void SetEoeReceiveMode(byte mode)
        {
            _builder.Clear();
            _builder.AddByte(mode);
            TalsaRenPacket packet = _comm.SendReceive((ushort)906, _builder.GetBytes());
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
        }

        /// <summary>
        /// Configures DC mode.
        /// </summary>
        public void ConfigDC()
        {
            TalsaRenPacket packet = _comm.SendReceive((ushort)907);
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
        }

        /// <summary>
        /// Requests a mailbox receive on the remote for the specified <paramref name="slaveIndex"/>.
        /// </summary>
        /// <param name="slaveIndex">The slave index (0 for the first node).</param>
        public void MBoxReceive(byte slaveIndex)
        {
            TalsaRenPacket packet = _comm.SendReceive((ushort)908, slaveIndex);
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
        }

        /// <summary>
        /// Sets the target cyclic interval in microseconds.
        /// </summary>
        /// <param name="targetIntervalUsec">The target interval in microseconds.</param>
        public void SetTargetCyclicIntervalUsec(uint targetIntervalUsec)
        {
            _builder.Clear();
            _builder.AddUInt32(targetIntervalUsec);
            TalsaRenPacket packet = _comm.SendReceive((ushort)909, _builder.GetBytes());
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
        }

        /// <summary>
        /// Sets the a delay for the single-iteration receive function.
        /// </summary>
        /// <param name="delayUsec">The delay in microseconds for receive calls.</param>
        /// <param name="loopsUntilDelay">
        /// The number of loop iterations to use the delay, prior to changing to a buffered receive
        /// call.
        /// </param>
        public void SetSingleIterDelay(int delayUsec, int loopsUntilDelay)
        {
            _builder.Clear();
            _builder.AddInt32(delayUsec);
            _builder.AddInt32(loopsUntilDelay);
            TalsaRenPacket packet = _comm.SendReceive((ushort)910, _builder.GetBytes());
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
        }

        #endregion Long control commands

        #region Short control commands and ethdirect

        /// <summary>
        /// Performs a non-broadcast read command by calling <c>ec_APRD</c>.
        /// </summary>
        /// <param name="apNodeIndex0OrNegative">
        /// The AP node index in zero-based format, or a zero or negative number to indicate a broadcast
        /// command.
        /// </param>
        /// <param name="address">The register address.</param>
        /// <param name="length">The number of bytes to read.</param>
        /// <param name="data">Returns the data bytes as received.</param>
        /// <returns>The working counter.</returns>
        /// <exception cref="System.Exception">
        /// Thrown if an error occurs on the remote end.
        /// </exception>
        public int APRD(short apNodeIndex0OrNegative, ushort address, ushort length, out byte[] data)
        {
            _builder.Clear();
            _builder.AddInt16(apNodeIndex0OrNegative);
            _builder.AddUInt16(address);
            _builder.AddUInt16(length);
            TalsaRenPacket packet = _comm.SendReceive((ushort)1000, _builder.GetBytes());
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
            int wkc = ValidateWkc(r, 1);
            length = r.GetUInt16();
            data = r.GetBytes(length);
            return wkc;
        }

        public int APRD<T>(short apNodeIndex0OrNegative, TalsaRenRegister reg, out T value)
        {
            int wkc = APRD(apNodeIndex0OrNegative, reg.Address, (ushort)reg.Length, out byte[] data);
            var p = new EndianStructParser(data, Endianness.LittleEndian);
            var dataArray = p.GetValues(reg.DataType);
            // Only the first decoded value is returned, and Convert.ChangeType throws if it cannot
            // become T.
            value = (T)Convert.ChangeType(dataArray[0], typeof(T));
            return wkc;
        }

        /// <summary>
        /// Performs a non-broadcast write command by calling <c>ec_APWR</c>.
        /// </summary>
        /// <param name="apNodeIndex0OrNegative">
        /// The AP node index in zero-based format, or a zero or negative number to indicate a broadcast
        /// command.
        /// </param>
        /// <param name="address">The register address.</param>
        /// <param name="length">The number of bytes to write.</param>
        /// <param name="data">The data bytes to write.</param>
        /// <returns>The working counter.</returns>
        /// <exception cref="System.Exception">
        /// Thrown if an error occurs on the remote end.
        /// </exception>
        public int APWR(short apNodeIndex0OrNegative, ushort address, ushort length, byte[] data)
        {
            _builder.Clear();
            _builder.AddInt16(apNodeIndex0OrNegative);
            _builder.AddUInt16(address);
            _builder.AddUInt16(length);
            _builder.AddRawBytes(data, 0, (int)length);
            TalsaRenPacket packet = _comm.SendReceive((ushort)1010, _builder.GetBytes());
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
            int wkc = ValidateWkc(r, 1);
            return wkc;
        }

        public int APWR(short apNodeIndex0OrNegative, TalsaRenRegister reg, object value)
        {
            // Uses a private little-endian builder rather than the shared one, because register
            // bytes follow the slave's order and must not disturb _builder.
            var builder = new EndianStructBuilder(Endianness.LittleEndian);
            value = System.Convert.ChangeType(value, reg.DataType);
            builder.AddFields(value);
            byte[] data = builder.GetBytes();
            return APWR(apNodeIndex0OrNegative,
                reg.Address,
                (ushort)reg.Length,
                data);
        }

        /// <summary>
        /// Performs a non-broadcast read command by calling <c>ec_FPRD</c>.
        /// </summary>
        /// <param name="configuredSlaveAddress">The configrued slave address.</param>
        /// <param name="address">The register address.</param>
        /// <param name="length">The number of bytes to read.</param>
        /// <param name="data">Returns the data bytes as received.</param>
        /// <returns>The working counter.</returns>
        /// <exception cref="System.Exception">
        /// Thrown if an error occurs on the remote end.
        /// </exception>
        public int FPRD(ushort configuredSlaveAddress, ushort address, ushort length, out byte[] data)
        {
            _builder.Clear();
            _builder.AddUInt16(configuredSlaveAddress);
            _builder.AddUInt16(address);
            _builder.AddUInt16(length);
            TalsaRenPacket packet = _comm.SendReceive((ushort)1001, _builder.GetBytes());
            var r = packet.GetPayloadParser();
            TalsaRenCommandResult result = (TalsaRenCommandResult)r.GetByte();
            if (result != TalsaRenCommandResult.OK)
            {
                throw new Exception($"Command error: " + result);
            }
            // Unlike APRD, the working counter is returned unchecked, so callers must inspect it
            // themselves; a read reaching no slave returns 0 rather than throwing.
            int wkc = r.GetInt16();
            length = r.GetUInt16();
            data = r.GetBytes(length);
            return wkc;
        }

        /// <summary>
        /// Reads the specified register at an AP node address by calling <c>ec_APRD</c> and
        /// determining the register type to parse.
        /// </summary>
        /// <param name="apNodeIndex">
        /// The AP node index in zero-based format.
        /// </param>
        /// <param name="reg">The PicoWeb EtherCAT register (address, length, type).</param>
        /// <returns>The parsed response data value, as an object.</returns>
        /// <exception cref="InvalidOperationException">
        /// Thrown if the working counter received was not 1, indicating not enough slaves received the PDU.
        /// </exception>
        public object ReadRegAP(int apNodeIndex, TalsaRenRegister reg)
        {
            // The AP node index is negated because the remote addresses nodes by auto-increment
            // position, so node 2 is sent as -2; node 0 is sent as 0.
            int wkc = APRD((short)-apNodeIndex, reg.Address, (ushort)reg.Length, out byte[] recvData);
            if (wkc != 1)
            {
                throw new InvalidOperationException($"Error reading AP node {apNodeIndex} register 0x{reg.Address:X4}: wkc = {wkc}");
            }
            // Decoding is always little-endian here regardless of the client's Endianness
            // property, since register contents come from the slave, not from the bridge protocol.
            return this._littleEndianConverter.BytesToType(recvData, reg.DataType);
        }

        public ushort ReadRegAP_ui16(int apNodeIndex, TalsaRenRegister reg)
        {
            int wkc = APRD((short)-apNodeIndex, reg.Address, (ushort)reg.Length, out byte[] recvData);
            if (wkc != 1)
            {
                throw new InvalidOperationException($"Error reading AP node {apNodeIndex} register 0x{reg.Address:X4}: wkc = {wkc}");
            }
            return this._littleEndianConverter.BytesToUInt16(recvData, 0);
        }

        public uint ReadRegAP_ui32(int apNodeIndex, TalsaRenRegister reg)
        {
            int wkc = APRD((short)-apNodeIndex, reg.Address, (ushort)reg.Length, out byte[] recvData);
            if (wkc != 1)
            {
                throw new InvalidOperationException($"Error reading AP node {apNodeIndex} register 0x{reg.Address:X4}: wkc = {wkc}");
            }
            return this._littleEndianConverter.BytesToUInt32(recvData, 0);
        }

        public void WriteRegAP(int apNodeIndex, TalsaRenRegister reg, ushort value)
        {
            byte[] buf = new byte[2];
            _littleEndianConverter.UInt16ToBytes(value, buf, 0);
            // Always writes exactly two bytes regardless of reg.Length, so this is only suitable
            // for 16-bit registers.
            int wkc = APWR((short)-apNodeIndex,
                reg.Address,
                (ushort)2,
                buf);
            if (wkc != 1)
            {
                throw new InvalidOperationException($"Error writing to AP node {apNodeIndex} register 0x{reg.Address:X4}: wkc = {wkc}");
            }
        }

        /// <summary>
        /// Gets the application layer status code from node via ethdirect read.
        /// </summary>
        /// <param name="apNodeIndex">
        /// The AP node index in zero-based format.
        /// </param>
        /// <returns>The application layer status code.</returns>
        public TalsaRenALStatusCode GetALStatusCode(int apNodeIndex)
        {
            ushort value = ReadRegAP_ui16(apNodeIndex, TalsaRenRegisters.ALStatusCode);
            return TalsaRenALStatusCodes.Get(value);
        }

        /// <summary>
        /// Gets the application layer status from node via ethdirect read.
        /// </summary>
        /// <param name="apNodeIndex">
        /// The AP node index in zero-based format.
        /// </param>
        /// <returns>The application layer status.</returns>
        public TalsaRenALStatus GetALStatus(int apNodeIndex)
        {
            ushort value = ReadRegAP_ui16(apNodeIndex, TalsaRenRegisters.ALStatus);
            return new TalsaRenALStatus(value);
        }

        /// <summary>
        /// Gets the application layer control from node via ethdirect read.
        /// </summary>
        /// <param name="apNodeIndex">
        /// The AP node index in zero-based format.
        /// </param>
        /// <returns>The application layer control.</returns>
        public TalsaRenALControl GetALControl(int apNodeIndex)
        {
            ushort value = ReadRegAP_ui16(apNodeIndex, TalsaRenRegisters.ALControl);
            return new TalsaRenALControl(value);
        }

        /// <summary>
        /// Sets the application layer control of a node via ethdirect write.
        /// </summary>
        /// <param name="apNodeIndex">
        /// The AP node index in zero-based format.
        /// </param>
        /// <param name="value">The application layer value to write.</param>
        public void SetALControl(int apNodeIndex, ushort value)
        {
            WriteRegAP(apNodeIndex, TalsaRenRegisters.ALControl, value);
        }

        public int GetConfiguredAddress(int apNodeIndex)
        {
            return ReadRegAP_ui16(apNodeIndex, TalsaRenRegisters.ConfiguredAddress);
        }

        public int GetConfiguredAlias(int apNodeIndex)
        {
            return ReadRegAP_ui16(apNodeIndex, TalsaRenRegisters.ConfiguredAlias);
        }

        public UInt32 GetDLControl(int apNodeIndex)
        {
            return ReadRegAP_ui32(apNodeIndex, TalsaRenRegisters.DLControl);
        }

        public int GetDLStatus(int apNodeIndex)
        {
            return ReadRegAP_ui16(apNodeIndex, TalsaRenRegisters.DLStatus);
        }

        public int GetWatchdogDivider(int apNodeIndex)
        {
            return ReadRegAP_ui16(apNodeIndex, TalsaRenRegisters.WatchdogDivider);
        }

        /// <summary>
        /// Gets the process data watchdog timeout threshold set at the specified AP node.
        /// </summary>
        /// <param name="apNodeIndex">
        /// The AP node index in zero-based format.
        /// </param>
        /// <returns>The watchdog timeout threshold in number of [WD x 25 μs ticks].</returns>
        public int GetProcessDataWatchdogThreshold(int apNodeIndex)
        {
            return ReadRegAP_ui16(apNodeIndex, TalsaRenRegisters.WatchdogTimeSM);
        }

        /// <summary>
        /// Sets the process data watchdog timeout threshold at the specified AP node.
        /// </summary>
        /// <param name="apNodeIndex">
        /// The AP node index in zero-based format.
        /// </param>
        /// <param name="value">
        /// The value counting watchdog threshold in number of [WD x 25 μs ticks] (default is 2498).
        /// </param>
        public void SetProcessDataWatchdogThreshold(int apNodeIndex, ushort value)
        {
            WriteRegAP(apNodeIndex, TalsaRenRegisters.WatchdogTimeSM, value);
        }

        #endregion Short control commands and ethdirect

        #region 6060 SDO helpers

        public void SetModeOfOperation(ushort nodeI1, ElmoProfilerMode mode)
        {
            SdoWrite(nodeI1,
                0x6060,
                0,
                new byte[] { (byte)mode });
        }

        public ElmoProfilerMode GetModeOfOperation(ushort nodeI1)
        {
            ushort length = 1;
            byte[] data = SdoRead(nodeI1,
                0x6061,
                0,
                ref length);
            // Reads 0x6061, the mode actually in effect, rather than 0x6060, the requested mode,
            // so it can lag behind SetModeOfOperation.
            return (ElmoProfilerMode)data[0];
        }

        #endregion 6060 SDO helpers

        #region Axis control commands

        /// <summary>
        /// Sets the 6040 ControlWord value for the specified axis (drive).
        /// </summary>
        /// <param name="axis">The axis index to operate on (0 or 1).</param>
        /// <param name="controlWordValue">The new ControlWord value to write.</param>
        public void SetControlWord(byte axis, ushort controlWordValue)
        {
            _builder.Clear();
            _builder.AddByte(axis);
            _builder.AddUInt16(controlWordValue);
            var packet = _comm.SendReceive((ushort)200, _builder.GetBytes());
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
        }

        public void SetOpMode(bool isOpMode)
        {
            // The axis count comes from a fresh status query, so this needs a live connection.
            var status = GetStatus();
            var nAxes = status.NumAxes;
            if (!isOpMode)
            {
                // Leaving operational mode first zeroes each node's process-data watchdog so the
                // drives do not fault once cyclic traffic stops, and only then stops cyclic mode
                // and writes AL control 0x12.
                for (int axisNum = 0; axisNum < nAxes; axisNum++)
                {
                    SetProcessDataWatchdogThreshold(axisNum, 0);
                }
                SetCyclicMode(false);
                byte alControlValue = 0x12;
                for (int axisNum = 0; axisNum < nAxes; axisNum++)
                {
                    SetALControl(axisNum, alControlValue);
                }
            }
            else
            {
                SetCyclicMode(true);
            }
        }

        public void SetOpModeV2(byte opMode)
        {
            _builder.Clear();
            _builder.AddByte(opMode);
            var packet = _comm.SendReceive((ushort)201, _builder.GetBytes());
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
        }

        public void SetOpModeV2(TalsaRenOpState opMode)
        {
            SetOpModeV2((byte)opMode);
        }

        public static void ElmoCommandToSdo(string command,
            out ushort index,
            out byte subIndex)
        {
            command = command.Trim().ToUpper();
            // Accepts exactly two characters, optionally followed by a decimal subindex in
            // brackets, such as "CA[18]"; the input is trimmed and upper-cased first, so "ca[18]"
            // is accepted too.
            Match m = Regex.Match(command, @"^(..)(\[(\d+)\])?$");
            if (!m.Success)
            {
                throw new ArgumentException("Not a valid Elmo command");
            }
            string alphaPart = m.Groups[1].Value;
            // With no bracketed subindex the subindex defaults to 1, not 0, so "SV" addresses
            // subindex 1.
            subIndex = 1;
            if (m.Groups[3].Success)
            {
                // byte.Parse throws OverflowException for subindices above 255 even though the
                // regex accepts any digit count.
                subIndex = byte.Parse(m.Groups[3].Value);
            }
            // Maps two letters to 0x3000 + first*26 + second, for example "CA" gives 0x3000 + 2*26
            // + 0 = 0x3034, which is the index GetCountsPerRev reads. Characters outside A-Z pass
            // the regex but yield indices outside this range.
            index = (ushort)(0x3000
                + (alphaPart[0] - 'A') * 26
                + (alphaPart[1] - 'A'));
        }

        public static void ElmoSetIntCommandToSdo(string command,
            out ushort index,
            out byte subIndex,
            out int value)
        {
            // A value containing '=' or a command without one is rejected; the value part must
            // parse as a decimal int or int.Parse throws.
            string[] parts = command.Split('=');
            if (parts.Length != 2)
            {
                throw new ArgumentException("Invalid assignment command: must contain exactly one '=' symbol");
            }
            ElmoCommandToSdo(parts[0], out index, out subIndex);
            value = int.Parse(parts[1]);
        }

        /// <summary>
        /// Reads the specified Elmo command or config value as a byte array from the specified slave
        /// (or -1 to read from all slaves, though that may be an error).
        /// </summary>
        /// <param name="slaveI1">The slave index starting at 1.</param>
        /// <param name="command">The Elmo command or config value to read from.</param>
        /// <returns>The values read as a byte array.</returns>
        /// <exception cref="ArgumentException">
        /// Thrown if the passed command is not in the correct format (two letters followed by a
        /// subindex indicated in square brackets).
        /// </exception>
        public byte[] ElmoGetBytes(ushort slaveI1, string command)
        {
            ElmoCommandToSdo(command, out ushort index, out byte subIndex);
            // Requests up to 256 bytes and relies on the reply length; ElmoGetInt and ElmoGetFloat
            // then decode only the first four bytes.
            ushort length = 256;
            var ret = SdoRead(slaveI1, index, subIndex, ref length);
            return ret;
        }

        public int ElmoGetInt(ushort slaveI1, string command)
        {
            var ret = ElmoGetBytes(slaveI1, command);
            return _littleEndianConverter.BytesToInt32(ret, 0);
        }

        public float ElmoGetFloat(ushort slaveI1, string command)
        {
            var ret = ElmoGetBytes(slaveI1, command);
            return _littleEndianConverter.BytesToFloat(ret, 0);
        }

        public void ElmoSetBytes(ushort slaveI1, string command, byte[] bytes, bool useAsync = false)
        {
            ElmoCommandToSdo(command, out ushort index, out byte subIndex);
            if (!useAsync)
            {
                SdoWrite(slaveI1, index, subIndex, bytes);
                return;
            }

            // The async path only starts the write with command 2004; completion is never awaited
            // here, so SdoWriteEnd must be called separately to confirm it.
            SdoWriteBegin(slaveI1, index, subIndex, bytes);
        }

        public void ElmoSetInt(ushort slaveI1,
            string command,
            int value,
            bool useAsync = false)
        {
            byte[] bytes = new byte[4];
            _littleEndianConverter.Int32ToBytes(value, bytes, 0);
            ElmoSetBytes(slaveI1, command, bytes, useAsync);
        }

        public void ElmoSetFloat(ushort slaveI1,
            string command,
            float value,
            bool useAsync = false)
        {
            byte[] bytes = new byte[4];
            _littleEndianConverter.FloatToBytes(value, bytes, 0);
            ElmoSetBytes(slaveI1, command, bytes, useAsync);
        }

        /// <summary>
        /// Saves current configuration from RAM to flash on the specified slave (or -1 for all
        /// slaves).
        /// </summary>
        /// <param name="slaveI1">The slave index starting at 1.</param>
        public void ElmoSaveToFlash(ushort slaveI1)
        {
            // Sent asynchronously because a flash save can outlast the normal reply timeout; the
            // call returns before the save completes.
            ElmoSetInt(slaveI1, "SV", 1, true);
        }

        /// <summary>
        /// Loads configuration from flash to RAM on the specified slave (or -1 for all slaves).
        /// </summary>
        /// <param name="slaveI1">The slave index starting at 1.</param>
        public void ElmoLoadFromFlash(ushort slaveI1)
        {
            ElmoSetInt(slaveI1, "LD", 1, true);
        }

        public void EnableMotor(byte axis)
        {
            // Follows the CiA 402 state sequence: fault reset, shutdown, switch on, then enable
            // operation. Reordering or skipping a step leaves the drive short of the enabled
            // state.
            SetControlWord(axis, 0x0080);
            SetControlWord(axis, 0x0006);
            SetControlWord(axis, 0x0007);
            SetControlWord(axis, 0x000F);
        }

        public void DisableMotor(byte axis)
        {
            // 0x0006 (shutdown) drops the drive back to ready-to-switch-on rather than removing
            // power outright.
            SetControlWord(axis, 0x0006);
        }

        public void ResetFault(byte axis)
        {
            SetControlWord(axis, 0x0080);
        }

        #endregion Axis control commands

        #region Application commands

        /// <summary>
        /// Gets a new axis context for this client and its remote.
        /// </summary>
        /// <returns>A new axis context.</returns>
        public TalsaRenAxisContext GetAxisContext()
        {
            // Status is parsed with the current AxisContext, which may still be null before the
            // first refresh.
            var status = GetStatus();
            var axisContext = new TalsaRenAxisContext();
            for (int axis = 0; axis < status.NumAxes; axis++)
            {
                // SDO slave numbers start at 1 while axis indices start at 0.
                ushort aiNode1 = (ushort)(axis + 1);

                double cl1Amps = ElmoGetFloat(aiNode1, "CL[1]");

                int countsPerRev = ElmoGetInt(aiNode1, "CA[18]");

                // Axis index is negated for auto-increment addressing, matching ReadRegAP; the
                // returned working counter is not checked.
                int res = APRD<ushort>((short)-axis, TalsaRenRegisters.ConfiguredAlias, out ushort alias);

                axisContext.AddAxisContext(axis, countsPerRev, cl1Amps, alias);
            }
            return axisContext;
        }

        /// <summary>
        /// Gets the EtherCAT motion status from the remote PicoWeb.
        /// </summary>
        /// <returns>A <see cref="TalsaRenStatus"/> object.</returns>
        public TalsaRenStatus GetStatus()
        {
            // The stopwatch covers only the send and receive, so the recorded round trip excludes
            // parsing.
            var sw = Stopwatch.StartNew();
            var packet = _comm.SendReceive((ushort)100);
            sw.Stop();

            var pcTimeReceived = HighResolutionDateTime.UtcNow;

            var r = packet.GetPayloadParser();
            return ParseStatusResponse(r, AxisContext, sw, pcTimeReceived);
        }

        public TalsaRenStatus ParseStatusResponse(EndianStructParser parser,
            TalsaRenAxisContext axisContext,
            Stopwatch roundTripStopwatch,
            DateTime pcTimeReceived)
        {
            ValidateResponseCode(parser);
            // Everything after the result byte is handed to TalsaRenStatus, so the status layout
            // there must match what the remote sends.
            byte[] rest = parser.GetBytes(parser.NumRemainingBytes);
            TalsaRenStatus st = TalsaRenStatus.FromBytes(rest, axisContext);
            st.TcpStatusRoundTripMsec = roundTripStopwatch.Elapsed.TotalMilliseconds;
            st.LocalReceiveDateTimeUtc = pcTimeReceived;
            return st;
        }

        public void Goto(byte axis,
            int targetPosCounts,
            int targetVelCounts,
            int accelCountsPerSec,
            int decelCountsPerSec)
        {
            // The axis is sent alone under command 104 before the move itself; its reply is
            // discarded unchecked and the variable is overwritten by the 105 reply below.
            var packet = _comm.SendReceive((ushort)104, axis);

            _builder.Clear();
            _builder.AddByte(axis);
            _builder.AddInt32(targetPosCounts);
            _builder.AddInt32(targetVelCounts);
            // Acceleration and deceleration are optional on the wire: with accel <= 0 neither is
            // sent, so the payload is 9 bytes; with accel > 0 a non-positive decel is replaced by
            // accel, giving 17 bytes.
            if (accelCountsPerSec > 0)
            {
                _builder.AddInt32(accelCountsPerSec);
                if (decelCountsPerSec > 0)
                {
                    _builder.AddInt32(decelCountsPerSec);
                }
                else
                {
                    _builder.AddInt32(accelCountsPerSec);
                }
            }
            packet = _comm.SendReceive((ushort)105, _builder.GetBytes());
        
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
        }

        [Obsolete]
        public TalsaRenStatus MultiGotoWithStatus(int targetPosCounts0,
            int targetVelCounts0,
            int accelCountsPerSec0,
            int decelCountsPerSec0,
            int targetPosCounts1,
            int targetVelCounts1,
            int accelCountsPerSec1,
            int decelCountsPerSec1)
        {
            _builder.Clear();
            var multiMotionCommand = new TalsaRenMultiMotionCommand();

            multiMotionCommand.Add(TalsaRenAxisMotionRequest.Goto(0,
                targetPosCounts0,
                targetVelCounts0,
                accelCountsPerSec0,
                decelCountsPerSec0));
            multiMotionCommand.Add(TalsaRenAxisMotionRequest.Goto(1,
                targetPosCounts1,
                targetVelCounts1,
                accelCountsPerSec1,
                decelCountsPerSec1));

            multiMotionCommand.BuildCommandPayload(_builder);

            var sw = Stopwatch.StartNew();
            var packet = _comm.SendReceive((ushort)106, _builder.GetBytes());
            sw.Stop();

            var pcTimeReceived = HighResolutionDateTime.UtcNow;

            var r = packet.GetPayloadParser();
            return ParseStatusResponse(r, AxisContext, sw, pcTimeReceived);
        }

        public TalsaRenStatus MultiMoveWithStatus(TalsaRenMultiMotionCommand multiMotionCommand)
        {
            _builder.Clear();
            multiMotionCommand.BuildCommandPayload(_builder);

            var sw = Stopwatch.StartNew();
            var packet = _comm.SendReceive((ushort)106, _builder.GetBytes());
            sw.Stop();

            var pcTimeReceived = HighResolutionDateTime.UtcNow;

            var r = packet.GetPayloadParser();
            return ParseStatusResponse(r, AxisContext, sw, pcTimeReceived);
        }

        public void OffsetMountAxes(bool isRelative, int axis0OffsetCounts, int axis1OffsetCounts)
        {
            _builder.Clear();
            _builder.AddByte(isRelative ? (byte)1 : (byte)0);
            _builder.AddInt32(axis0OffsetCounts);
            _builder.AddInt32(axis1OffsetCounts);
            TalsaRenPacket packet = _comm.SendReceive((ushort)107, _builder.GetBytes());
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
        }

        public void FakeStop(byte axis, int decelCountsPerSec)
        {
            // Reuses Goto with target position and velocity of zero, passing the same value for
            // accel and decel; a decel of zero or less omits both, leaving the remote to apply its
            // own ramps.
            Goto(axis, 0, 0, decelCountsPerSec, decelCountsPerSec);
        }

        public int SetEncoder(ushort slaveIndexI1, int newPosCounts)
        {
            // Clears the homing options in HM[3..5] and stages the new position in HM[2] before
            // HM[1] arms homing, so the drive captures the value at once; HM[7] is read back as
            // the result.
            ElmoSetInt(slaveIndexI1, "HM[3]", 0);
            ElmoSetInt(slaveIndexI1, "HM[4]", 0);
            ElmoSetInt(slaveIndexI1, "HM[5]", 0);
            ElmoSetInt(slaveIndexI1, "HM[2]", newPosCounts);
            ElmoSetInt(slaveIndexI1, "HM[1]", 1);
            int res7 = ElmoGetInt(slaveIndexI1, "HM[7]");
            return res7;
        }

        public static double RawTorqueToCurrentAmps(double cl1Amps, int rawTorque)
        {
            // The raw torque is in thousandths of the CL[1] current, for example 500 with CL[1] =
            // 4 A gives 0.5 * 4 = 2 A.
            return (rawTorque / 1000d) * cl1Amps;
        }

        public void SetEoeNode(int eoeNode)
        {
            // The node number is truncated to a byte, so values above 255 wrap around.
            TalsaRenPacket packet = _comm.SendReceive((ushort)500, (byte)eoeNode);
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
        }

        public void GetIoPanelBits(int ioPanelIndex,
            out byte digitalInputs,
            out byte digitalOutputs)
        {
            var packet = _comm.SendReceive((ushort)300, (byte)ioPanelIndex);
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
            digitalInputs = r.GetByte();
            digitalOutputs = r.GetByte();
        }

        public void SetIoPanelOutputBit(int ioPanelIndex,
            int pin,
            bool isOn)
        {
            // The panel index, pin and state are each sent as a single byte.
            var packet = _comm.SendReceive((ushort)301,
                (byte)ioPanelIndex, (byte)pin, (byte)(isOn ? 1 : 0));
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
        }

        /// <summary>
        /// Gets the configured encoder increments per rev (<c>CA[18]</c>).
        /// </summary>
        /// <param name="nodeStartingAt1">
        /// The EtherCAT node number to send to, indexed at 1.
        /// </param>
        /// <returns>The encoder increments per rev (e.g. 1000).</returns>
        public int GetCountsPerRev(int nodeStartingAt1)
        {
            ushort length = 4;
            byte[] data = SdoRead((ushort)nodeStartingAt1,
                0x3034,
                18,
                ref length);
            return _littleEndianConverter.BytesToInt32(data, 0);
        }

        /// <summary>
        /// Gets the continuous current limit (object <c>0x6075</c>), in amps.
        /// </summary>
        /// <param name="nodeStartingAt1">
        /// The EtherCAT node number to send to, indexed at 1.
        /// </param>
        /// <returns>The configured continuous current in amps.</returns>
        public double GetContinuousCurrentAmps(int nodeStartingAt1)
        {
            ushort length = 4;
            byte[] data = SdoRead((ushort)nodeStartingAt1,
                0x6075,
                0,
                ref length);
            // The drive reports the value in milliamps, so 2500 becomes 2.5 A.
            return _littleEndianConverter.BytesToInt32(data, 0) / 1000d;
        }

        #endregion Application commands

        #region Connection commands

        public Endianness DetectAndSetEndianness()
        {
            var e = _comm.DetermineEndianness();
            // Goes through the property so the struct builder and the session pick up the detected
            // byte order together.
            Endianness = e;
            return e;
        }

        public void GetVersion(out int major, out int minor, out int rev)
        {
            TalsaRenPacket packet = _comm.SendReceive((ushort)1);
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
            // The version reply is major(1) minor(1) revision(2), for example 1.4.12.
            major = r.GetByte();
            minor = r.GetByte();
            rev = r.GetUInt16();
        }

        public string GetVersionString()
        {
            GetVersion(out var major, out var minor, out var rev);
            return $"{major}.{minor}.{rev}";
        }

        public string TestPayload()
        {
            TalsaRenPacket packet = _comm.SendReceive((ushort)3);
            var r = packet.GetPayloadParser();
            // The first byte is the command result and is only displayed, not validated, so this
            // works as a raw check of the decoding at the current endianness.
            byte b0 = r.GetByte();
            float f0 = r.GetFloat();
            double d0 = r.GetDouble();
            ulong ui64 = r.GetUInt64();
            uint ui32 = r.GetUInt32();
            long i64 = r.GetInt64();
            int i32 = r.GetInt32();
            ushort ui16 = r.GetUInt16();
            short i16 = r.GetInt16();
            byte b1 = r.GetByte();

            var sb = new StringBuilder();

            void AddLine(string text)
            {
                sb.AppendLine(text);
            }

            AddLine("Command result: " + b0);
            AddLine("float: " + f0);
            AddLine("double: " + d0);
            AddLine("ui64: " + ui64);
            AddLine("ui32: " + ui32);
            AddLine("i64: " + i64);
            AddLine("i32: " + i32);
            AddLine("ui16: " + ui16);
            AddLine("i16: " + i16);
            AddLine("byte: " + b1);

            return sb.ToString();
        }

        public static IPAddress GetUdpListenerIP(IPAddress remoteIPAddress)
        {
            return SocketUtils.GetLocalIPAddress(remoteIPAddress);
        }

        public IPAddress CreateUdpStream(string ipAddress, int port)
        {
            _builder.Clear();

            IPAddress address;
            // An empty address means the local interface that reaches the bridge, so the UDP
            // stream comes back on the same network path.
            if (string.IsNullOrEmpty(ipAddress))
            {
                if (!(_comm.RemoteEndPoint is IPEndPoint remoteEndpoint))
                {
                    throw new InvalidOperationException("Remote endpoint is not a valid IP address");
                }

                address = GetUdpListenerIP(remoteEndpoint.Address);
            }
            else
            {
                address = IPAddress.Parse(ipAddress);
            }

            if (address.AddressFamily != AddressFamily.InterNetwork)
            {
                throw new ArgumentException("Only IPv4 addresses are supported");
            }

            byte[] addressBytes = address.GetAddressBytes();

            // The IPv4 bytes come out of GetAddressBytes in network order; they are reversed for a
            // little-endian session so the remote reads them as a native 32-bit value.
            if (Endianness == Endianness.LittleEndian)
            {
                _builder.AddByte(addressBytes[3]);
                _builder.AddByte(addressBytes[2]);
                _builder.AddByte(addressBytes[1]);
                _builder.AddByte(addressBytes[0]);
            }
            else
            {
                _builder.AddByte(addressBytes[0]);
                _builder.AddByte(addressBytes[1]);
                _builder.AddByte(addressBytes[2]);
                _builder.AddByte(addressBytes[3]);
            }

            // Ports above 65535 are silently truncated by the cast.
            _builder.AddUInt16((ushort)port);
            var packet = _comm.SendReceive((ushort)10, _builder.GetBytes());
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);

            return address;
        }

        public void CloseUdpStream()
        {
            _builder.Clear();
            var packet = _comm.SendReceive((ushort)11);
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
        }

        public void StartLogging(RollingFileWriter writer) => _comm.StartLogging(writer);
        public void StopLogging() => _comm.StopLogging();

        public void SetDriveDigitalOutputs(byte axis, uint digitalOutputs)
        {
            _builder.Clear();
            _builder.AddByte(axis);
            _builder.AddUInt32(digitalOutputs);
            TalsaRenPacket packet = _comm.SendReceive((ushort)320, _builder.GetBytes());
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
        }

        /// <summary>
        /// Gets the cycle interval at which to adjust the EtherCAT clock times.
        /// </summary>
        /// <returns>The cycle interval, in messages.</returns>
        public int GetClockNudgeCycleInterval()
        {
            TalsaRenPacket packet = _comm.SendReceive((ushort)911);
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
            return r.GetInt32();
        }

        /// <summary>
        /// Sets the cycle interval at which to adjust the EtherCAT clock times.
        /// </summary>
        /// <param name="cycleInterval">The cycle interval, in messages.</param>
        public void SetClockNudgeCycleInterval(int cycleInterval)
        {
            _builder.Clear();
            _builder.AddInt32(cycleInterval);
            TalsaRenPacket packet = _comm.SendReceive((ushort)912, _builder.GetBytes());
            var r = packet.GetPayloadParser();
            ValidateResponseCode(r);
        }

        #endregion Connection commands
    }
}

/*
 * Drives a dome controller over a serial link. Connect opens the port, and each public command
 * builds a request packet and hands it to SendReceive, which writes it and blocks until a fixed
 * number of reply bytes arrive; the command then checks the reply's command code. Azimuth travels
 * as tenths of a degree in two bytes, low byte first. All commands share the single SerialPort
 * held in _port, so Connect must succeed before any command, and Disconnect releases the port.
 */
using System;
using System.IO.Ports;

namespace TalviRen.Hardware.ObservaDome {
    public class ObservaDome {
        /// <summary>
        /// Null until Connect and again after Disconnect; Connected and CheckConnected both test
        /// it.
        /// </summary>
        SerialPort _port = null;
        const int BAUD_RATE = 19200;

        /// <summary>
        /// The port name is only a default; set PortName before calling Connect to use another
        /// port.
        /// </summary>
        public ObservaDome() {
            this.PortName = "COM7";
        }

        public bool Connected {
            get {
                return _port != null && _port.IsOpen;
            }
        }

        public SerialPort Port {
            get {
                return _port;
            }
        }

        public string PortName { get; set; }

        public void Connect() {
            // The 19200 baud, 8 data bits, no parity, one stop bit framing must match the
            // controller's serial settings, or replies will be garbled.
            _port = new SerialPort(PortName, baudRate: BAUD_RATE, parity: Parity.None, dataBits: 8, stopBits: StopBits.One);
            // With 5000 ms timeouts, a controller that stops replying makes Read or Write throw
            // TimeoutException instead of blocking forever.
            _port.ReadTimeout = 5000;
            _port.WriteTimeout = 5000;
            _port.RtsEnable = true;

            _port.Open();
            // Discarding anything already buffered keeps stale bytes from being read as the start
            // of the first reply.
            _port.DiscardInBuffer();
            _port.DiscardOutBuffer();
        }

        /// <summary>
        /// Calling this repeatedly is harmless: once _port is null it does nothing, and a port that
        /// is already closed is disposed without a second Close.
        /// </summary>
        public void Disconnect() {
            if (_port != null) {
                if (_port.IsOpen) {
                    _port.Close();
                }
                _port.Dispose();
                _port = null;
            }
        }

        /// <summary>
        /// The caller supplies the exact reply length because the reply is read by count rather
        /// than up to a terminator. Reading stops after exactly that many bytes, and only then is
        /// the packet parsed.
        /// </summary>
        ObservaDomePacket SendReceive(ObservaDomePacket outgoingPacket, int expectedResponseLength) {
            CheckConnected();
            // Assumed settings: 19200 8N1, (port set to RS232)

            byte[] rgb = outgoingPacket.ToBytes();
            _port.Write(rgb, 0, rgb.Length);
            byte[] response = new byte[expectedResponseLength];
            int cBytesRead = 0;
            // Eat the bytes
            while (cBytesRead < expectedResponseLength) {
                // Read may return fewer bytes than were asked for, so the loop keeps filling the
                // buffer from cBytesRead until it is full.
                int cBytes = _port.Read(response, cBytesRead, expectedResponseLength - cBytesRead);
                // A zero-byte read is treated as a closed link, because waiting longer would never
                // complete the packet.
                if (cBytes == 0) {
                    throw new Exception("Connection closed before end of packet received");
                }
                cBytesRead += cBytes;
            }
            return ObservaDomePacket.Parse(response);
        }

        public double GetAzimuth() {
            ObservaDomePacket pkt = new ObservaDomePacket(CommandCode.GetAzimuth);
            ObservaDomePacket pktResponse = SendReceive(pkt, 6);
            // Response should be type 144
            if (pktResponse.Command != 144) {
                throw new Exception("Unexpected response type");
            }
            // The reply is reassembled as little-endian. For Data[0]=0xD2 and Data[1]=0x04, rawAz
            // = 0x04D2 = 1234, which gives 123.4 degrees.
            int rawAz = 0;
            rawAz |= pktResponse.Data[1];
            rawAz <<= 8;
            rawAz |= pktResponse.Data[0];
            double trueAz = rawAz / 10.0;
            return trueAz;
        }

        public void GotoAzimuth(double targetAzimuth) {
            // The cast truncates toward zero, so 123.45 becomes 1234, which is sent as 0xD2 then
            // 0x04. Only the low 16 bits are kept.
            int intValue = (int)(targetAzimuth * 10);
            byte[] valueBytes = new byte[2];
            valueBytes[0] = (byte)(intValue & 0xFF);
            intValue >>= 8;
            valueBytes[1] = (byte)(intValue & 0xFF);

            ObservaDomePacket pkt = new ObservaDomePacket(CommandCode.GotoAzimuth, valueBytes);
            ObservaDomePacket pktResponse = SendReceive(pkt, 6);

            // Response should be type 160
            if (pktResponse.Command != 160) {
                throw new Exception("Unexpected response");
            }
        }

        public void SyncToAzimuth(double az) {
            int intValue = (int)(az * 10);
            // Unlike GotoAzimuth, the sync payload puts a zero byte before the low and high
            // azimuth bytes, making three bytes in all.
            byte[] valueBytes = new byte[3];
            valueBytes[0] = 0;
            valueBytes[1] = (byte)(intValue & 0xFF);
            intValue >>= 8;
            valueBytes[2] = (byte)(intValue & 0xFF);

            ObservaDomePacket pkt = new ObservaDomePacket(CommandCode.SetAzimuth, valueBytes);
            ObservaDomePacket pktResponse = SendReceive(pkt, 6);

            // Response should be type 160
            if (pktResponse.Command != 160) {
                throw new Exception("Unexpected response");
            }
        }

        public RotationState GetRotationState() {
            ObservaDomePacket pkt = new ObservaDomePacket(CommandCode.GetAzState);
            // This reply is one byte shorter than the others, and its first data byte is cast
            // directly to RotationState.
            ObservaDomePacket pktResponse = SendReceive(pkt, 5);
            if (pktResponse.Command != 156) {
                throw new Exception("Unexpected response");
            }
            return (RotationState)pktResponse.Data[0];
        }

        public void HaltDome() {
            ObservaDomePacket pkt = new ObservaDomePacket(CommandCode.HaltDome);
            ObservaDomePacket pktResponse = SendReceive(pkt, 6);
            if (pktResponse.Command != 160) {
                throw new Exception("Unexpected response");
            }
        }

        /// <summary>
        /// SendReceive calls this first, so a command on a closed or never-opened port fails with a
        /// clear message.
        /// </summary>
        void CheckConnected() {
            if (Connected == false) {
                throw new Exception("Not connected");
            }
        }
    }
}

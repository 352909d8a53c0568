using System;
using System.Linq;
using System.Text;
using System.Net.Sockets;

namespace TalviRen.Hardware.Seldelio
{
    /// <summary>
    /// Client for the binary protocol over one TCP socket. It is not synchronized, so each request
    /// must read its whole reply before the next request is sent, or replies get mismatched.
    /// </summary>
    public class AcrTcpConnection
    {
        // the 4102 controller actually uses port 5007, but the methods in this class automatically
        // strip the HBIN off of all responses, so we can validate that the response came from the
        // 4102 or 7700 instead of a PC that was listening in on the network.  The ACR4102
        // does not strip the HBIN off, so the PC with port 5007 receives read request on all messages not
        // intended for it.  It actually goes through a synchronized circular buffer
        // that manages data based upon the destination port, and so the stream with port 5007
        // on the PC will always be empty since everything has HBIN.
        public const int DEFAULT_ACR_PORT = 5006;

        /// <summary>
        /// The declaration order gives Long 0, Double 1 and Float 2, and PeekMemory sends this byte
        /// on the wire, so the members must not be reordered.
        /// </summary>
        public enum AcrType : byte
        {
            Long,
            Double,
            Float,
        }

        Socket _sock;

        int _commTimeoutMsec;

        StringBuilder _asciiBuffer = new StringBuilder();

        public AcrTcpConnection()
        {
            this.ConnectTimeoutMsec = 1000;
            this.CommTimeoutMsec = 1000;
        }

        public bool IsConnected { get { return _sock != null && _sock.Connected; } }

        public int ConnectTimeoutMsec { get; set; }

        public int CommTimeoutMsec
        {
            get { return _commTimeoutMsec; }
            // A timeout set while disconnected is stored and applied by Connect.
            set
            {
                _commTimeoutMsec = value;
                if (this.IsConnected)
                {
                    _sock.ReceiveTimeout = value;
                    _sock.SendTimeout = value;
                }
            }
        }

        /// <summary>
        /// Throws if no socket has been created or after Disconnect.
        /// </summary>
        public int NumAvailableBytes { get { return _sock.Available; } }

        /// <summary>
        /// You can pass in .IP as the string using the back arrows
        /// </summary>
        /// <param name="address"></param>
        public void Connect(string address)
        {
            _sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            // we're not sure how to set the connection timeout operation using the Connect method
            // so it's using the Async methods to determine if the connection didn't open in time, which could be a very long time.
            IAsyncResult result = _sock.BeginConnect(address, DEFAULT_ACR_PORT, null, null);
            // The wait result is ignored; success is judged only by Connected, so a connect that
            // finishes after the timeout is still treated as a failure.
            result.AsyncWaitHandle.WaitOne(this.ConnectTimeoutMsec, true);
            if (_sock.Connected == false)
            {
                _sock.Close();
                throw new TimeoutException("Unable to connect to " + address);
            }

            // Applies timeouts kept from before the connection existed. The defaults come from the
            // constructor.
            _sock.ReceiveTimeout = _commTimeoutMsec;
            _sock.SendTimeout = _commTimeoutMsec;
        }

        public void Disconnect()
        {
            if (_sock != null)
            {
                try
                {
                    // A socket that was never connected is not closed, but the reference is still
                    // dropped.
                    if (_sock.Connected)
                    {
                        _sock.Close();
                    }
                }
                finally
                {
                    _sock = null;
                }
            }
        }

        public byte[] Read(int numBytes)
        {
            byte[] buffer = new byte[numBytes];
            int readSoFar = 0;
            while (readSoFar < numBytes)
            {
                // Receive returns 0 once the peer closes the connection, which is reported as a
                // socket error. A timeout makes it throw as well.
                int received = _sock.Receive(buffer, readSoFar, buffer.Length - readSoFar, SocketFlags.None);
                if (received == 0)
                {
                    throw new SocketException((int)SocketError.ConnectionReset);
                }
                readSoFar += received;
            }
            return buffer;
        }

        /// <summary>
        /// The HBIN scheme does a filtering by scanning for null characters,
        /// but this means we can't filter out any other text that might be intended for other ports,
        /// but ended up on this socket anyway.  This method assumes that any ASCII data will filtered
        /// out so that the next message will be what is expected.
        /// </summary>
        /// <param name="numBinaryBytesToRead"></param>
        /// <returns></returns>
        public byte[] ReadBinary(int numBinaryBytesToRead)
        {
            int readSoFar = 0;
            byte[] builder = new byte[numBinaryBytesToRead];
            // Nonzero bytes are treated as stray ASCII only until the first zero byte is seen,
            // which is the reply prefix. After that every byte counts, including nonzero data
            // bytes.
            bool filterNoise = true;
            while (readSoFar < numBinaryBytesToRead)
            {
                byte[] oneByte = Read(1);
                if (filterNoise && oneByte[0] != 0)
                {
                    // Kept text is capped at 50000 characters; bytes past the cap are still
                    // consumed but dropped.
                    if (_asciiBuffer.Length < 50000)
                    {
                        // keep the strings until this gets collected
                        _asciiBuffer.Append(ASCIIEncoding.ASCII.GetString(oneByte));
                    }
                    continue;
                }
                else
                {
                    filterNoise = false;
                }
                builder[readSoFar] = oneByte[0];
                readSoFar++;
            }
            return builder;
        }

        public string ReadAvailableAscii()
        {
            int available = _sock.Available;

            // see if we've received any ascii messages for other components
            if (available > 0)
            {
                byte[] checkAvail = new byte[available];
                // Peek first, so that the reply starting at the first zero byte stays in the
                // socket for ReadBinary.
                int gotBytes = _sock.Receive(checkAvail, 0, checkAvail.Length, SocketFlags.Peek);
                int findNullOffset = 0;
                while (findNullOffset < gotBytes)
                {
                    if (checkAvail[findNullOffset] == 0)
                    {
                        break;
                    }
                    findNullOffset++;
                }
                if (findNullOffset > 0)
                {
                    // only grab data that doesn't include the alert buffer
                    int pickUpAscii = _sock.Receive(checkAvail, findNullOffset, SocketFlags.None);
                    string s = ASCIIEncoding.ASCII.GetString(checkAvail, 0, pickUpAscii);
                    _asciiBuffer.Append(s);
                }

            }

            // return the available buffer
            string result = _asciiBuffer.ToString();
            // Clears the buffer, so each piece of text is returned once only.
            _asciiBuffer.Length = 0;
            return result;
        }

        public void Write(byte[] bytes)
        {
            // Commands are sent in 4-byte units padded with zeros; a 3-byte message goes out as 4
            // bytes and a 5-byte message as 8.
            int paddedLength = PaddedLength(bytes.Length);
            byte[] paddedByes = new byte[paddedLength];
            for (int i = 0; i < paddedByes.Length; i++)
            {
                if (i < bytes.Length)
                {
                    paddedByes[i] = bytes[i];
                }
                else
                {
                    paddedByes[i] = 0;
                }
            }
            int totalSent = 0;
            while (totalSent < paddedByes.Length)
            {
                int justSent = _sock.Send(paddedByes, totalSent, paddedByes.Length - totalSent, SocketFlags.None);
                totalSent += justSent;
            }
        }

        public void Write(string asciiText)
        {
            byte[] bytes = ASCIIEncoding.ASCII.GetBytes(asciiText);
            // Text is padded to a 4-byte boundary with zero bytes as well.
            this.Write(bytes);
        }


        public int GetLong(int paramNumber)
        {
            // spec x1FF00iiiii
            TalviRen.Datastruct.EndianStructBuilder msg = new Datastruct.EndianStructBuilder(Datastruct.Endianness.LittleEndian);

            msg.AddByte(0x00); // Prefix
            msg.AddByte(0x88); // Command code
            // Parameter numbers above 65535 are silently cut to their low 16 bits.
            msg.AddUInt16((ushort)paramNumber);

            this.Write(msg.GetBytes());


            // The reply is 8 bytes: it echoes the 4-byte request, followed by a 4-byte
            // little-endian value. The echoed fields are read to move past them but are not
            // checked.
            byte[] response = this.ReadBinary(8);
            TalviRen.Datastruct.EndianStructParser resp = new Datastruct.EndianStructParser(response, Datastruct.Endianness.LittleEndian);

            byte prefix = resp.GetByte();
            byte cmdCode = resp.GetByte();
            ushort paramId = resp.GetUInt16();
            int value = resp.GetInt32();
            return value;
        }

        public void SetLong(int paramNumber, int value)
        {
            // spec x1FF01iiiff -- ff is a 4 byte integer value
            TalviRen.Datastruct.EndianStructBuilder msg = new Datastruct.EndianStructBuilder(Datastruct.Endianness.LittleEndian);
            msg.AddByte(0x00); // Prefix
            msg.AddByte(0x89); //Command code
            msg.AddUInt16((ushort)paramNumber);
            msg.AddInt32(value);
            // No reply is read. If the controller answers this command, those bytes are left in
            // the socket for the next read.
            this.Write(msg.GetBytes());
        }

        public float GetFloat(int paramNumber)
        {
            #region DOCUMENTATION -- return point query

            // http://www.acroname.com/robotics/seldelio/ACR/HEncSrlB2.html  -- this is pretty clearly wrong

            /* ACR-HBIN Example -- Return Point Query

The PC sends a binary message requesting the current value of the X Axis Reference Position which is
stored in Parameter 106 as a floating point number. The message is as follows:

x00 x8A x6A x00

The value x6A00 is the hexidecimal value of the parameter number, 106.

After receiving this message, the ACR-Munition will return a message containing the value of the requested
parameter. Assuming that the X Axis Reference Position is 10000, the ACR-Munition response will be:

x00 x8A x6A x00 x00 x00 x40 x46

The value of 10000 in Little Endian IEEE 754 floating point format is x46400000. The ACR-HBIN response is the
echo of the original query command, followed by the Little Endian floating point value.

            */

            #endregion


            // spec x1FF04iiiiffff
            TalviRen.Datastruct.EndianStructBuilder msg = new Datastruct.EndianStructBuilder(Datastruct.Endianness.LittleEndian);
            msg.AddByte(0x00); // Prefix
            msg.AddByte(0x8A); //Command code
            msg.AddUInt16((ushort)paramNumber);

            this.Write(msg.GetBytes());


            // The reply layout is the same as GetLong, with an IEEE 754 single-precision value;
            // for example, 10000 comes back as bytes 00 00 40 46.
            byte[] response = this.ReadBinary(8);
            TalviRen.Datastruct.EndianStructParser resp = new Datastruct.EndianStructParser(response, Datastruct.Endianness.LittleEndian);

            byte prefix = resp.GetByte();
            byte cmdCode = resp.GetByte();
            ushort paramId = resp.GetUInt16();
            float value = resp.GetFloat();

            return value;
        }

        public void SetFloat(int paramNumber, float value)
        {
            // spec x1FF05iiiiffff
            TalviRen.Datastruct.EndianStructBuilder msg = new Datastruct.EndianStructBuilder(Datastruct.Endianness.LittleEndian);
            msg.AddByte(0x00); // Prefix
            msg.AddByte(0x8B); //Command code
            msg.AddUInt16((ushort)paramNumber);
            msg.AddFloat(value);
            this.Write(msg.GetBytes());
        }

        public int GetParamAddress(int paramNumber)
        {
            // spec x019300iiii
            TalviRen.Datastruct.EndianStructBuilder msg = new Datastruct.EndianStructBuilder(Datastruct.Endianness.LittleEndian);
            msg.AddByte(0x00); // Prefix
            msg.AddByte(0x93); //Command code
            msg.AddUInt16((ushort)paramNumber);

            this.Write(msg.GetBytes());

            byte[] response = this.ReadBinary(8);
            TalviRen.Datastruct.EndianStructParser resp = new Datastruct.EndianStructParser(response, Datastruct.Endianness.LittleEndian);

            byte prefix = resp.GetByte();
            byte cmdCode = resp.GetByte();
            ushort paramId = resp.GetUInt16();

            int value = resp.GetInt32();
            return value;
        }

        /// <summary>
        /// Sends 8 bytes: 00 90, then the type, the count and a 4-byte address. An 8-byte header is
        /// read and discarded, then itemCount items of 4 bytes each are read.
        /// </summary>
        public object[] PeekMemory(AcrType itemType, byte itemCount, int address)
        {
            TalviRen.Datastruct.EndianStructBuilder msg = new Datastruct.EndianStructBuilder(Datastruct.Endianness.LittleEndian);
            msg.AddByte(0x00);
            msg.AddByte(0x90);
            msg.AddByte((byte)itemType);
            msg.AddByte(itemCount);
            msg.AddInt32(address);

            this.Write(msg.GetBytes());

            byte[] response = this.ReadBinary(8);
            // Every type is read as 4 bytes and decoded as Int32 or float, and the Double branch
            // decodes as float too, so results are boxed int or float.
            int itemSize = 4;
            object[] result = new object[itemCount];
            var fixer = new Datastruct.EndianBitConverter(Datastruct.Endianness.LittleEndian);
            for (int i = 0; i < itemCount; i++)
            {
                byte[] item = this.Read(itemSize);
                if (itemType == AcrType.Long)
                {
                    result[i] = fixer.BytesToInt32(item, 0);
                }
                else if (itemType == AcrType.Float)
                {
                    result[i] = fixer.BytesToFloat(item, 0);
                }
                else if (itemType == AcrType.Double)
                {
                    result[i] = fixer.BytesToFloat(item, 0);
                }
            }

            return result;
        }


        public void SetBit(int bitNumber)
        {
            TalviRen.Datastruct.EndianStructBuilder msg = new Datastruct.EndianStructBuilder(Datastruct.Endianness.LittleEndian);
            // The bit command is 4 bytes: opcode, 16-bit little-endian bit number, and a zero
            // byte. No reply is read.
            msg.AddByte(0x1C);
            msg.AddUInt16((ushort)bitNumber);
            msg.AddByte(0x00);
            this.Write(msg.GetBytes());
        }

        public void ClearBit(int bitNumber)
        {
            TalviRen.Datastruct.EndianStructBuilder msg = new Datastruct.EndianStructBuilder(Datastruct.Endianness.LittleEndian);
            msg.AddByte(0x1D);
            msg.AddUInt16((ushort)bitNumber);
            msg.AddByte(0x00);
            this.Write(msg.GetBytes());
        }

        private int PaddedLength(int numBytes)
        {
            // 4 byte commands
            int paddedLength = (numBytes / 4) * 4;
            if (numBytes > paddedLength)
            {
                paddedLength += 4;
            }
            return paddedLength;
        }

    }
}

namespace TalviRen.Hardware.ObservaDome
{
    /// <summary>
    /// A Packet is the fundamental unit that is exchanged with the main computer.
    /// </summary>
    /// <remarks>
    /// Packets are communicated with a binary packet format as follows
    ///   Byte index  Byte description
    ///   0 Command byte
    ///   1 DataLength Lower byte
    ///   2 DataLength Upper byte
    ///   3 Data byte 0
    ///   ... ...
    ///   DataLength + 2 Data byte DataLength-1
    ///   DataLength + 3 Checksum
    /// </remarks>
    public class ObservaDomePacket
    {
        /// <summary>Initialize a packet with a command code and no data.</summary>
        public ObservaDomePacket( CommandCode command )
            : this( (byte)command )
        {}

        /// <summary>Initialize a packet to be sent to the dome.</summary>
        public ObservaDomePacket( CommandCode command, byte[] data )
            : this( (byte)command, data )
        {}


        /// <summary>Initialize a packet to be sent to the dome.</summary>
        /// <param name="command">command code to use for the packet</param>
        public ObservaDomePacket( byte command )
            : this( command, (byte[])null )
        {}


        /// <summary>Initialize a packet to be sent to the dome.</summary>
        /// <param name="command">command code to use for the packet</param>
        /// <param name="data">data bytes which must conform to the length limit</param>
        public ObservaDomePacket( byte command, byte[] data )
        {
            // Data is never null after construction, so DataLength and ToBytes can read
            // Data.Length without a check.
            Command = command;
            if( data == null )
            {
                Data = new byte[0];
            }
            else
            {
                Data = data;
            }
        }


        /// <summary>Packet command code.</summary>
        /// <value>Command code (byte) in the packet.</value>
        public byte Command { get; set; }

        /// <summary>Data bytes.</summary>
        /// <value>Data value in the packet as an array of bytes.</value>
        public byte[] Data { get; set; }

        /// <summary>Data bytes length.</summary>
        /// <value> Length of data as bytes.</value>
        public ushort DataLength { get { return (ushort)Data.Length; } }


        /// <summary>Parse the raw byte data into a packet.</summary>
        /// <param name="bytes">Byte array from the serial port</param>
        /// <returns>The parsed packet</returns>
        /// <exception cref="System.Exception">If parsing fails for whatever reason.</exception>
        public static ObservaDomePacket Parse( byte[] bytes )
        {
            // validate length
            if ( bytes.Length < 4 )
            {
                var msg = string.Format( "Packet too short; only got {0} bytes", bytes.Length );
                throw new System.Exception( msg );
            }


            byte command = bytes[ 0 ];
            // Little-endian length: bytes[1]=0x05, bytes[2]=0x01 gives 0x0105 = 261 data bytes.
            ushort dataLength = (ushort)( bytes[ 1 ] | bytes[ 2 ] << 8 );
            int actualPacketLength = bytes.Length;
            // The length field must agree exactly with the received byte count; trailing or
            // missing bytes both fail here.
            int expectedPacketLength = ExpectedPacketLength( dataLength );
            if ( actualPacketLength != expectedPacketLength )
            {
                var msg = string.Format(
                    "Bad packet length; expected {0}, got {1}",
                    expectedPacketLength,
                    actualPacketLength );
                throw new System.Exception( msg );
            }


            // A zero-length packet still yields an empty array, not null.
            var data = new byte[ dataLength ];
            System.Array.Copy( bytes, 3, data, 0, dataLength );


            byte receivedChecksum = bytes[ bytes.Length - 1 ];
            // The checksum covers the command, length and data bytes but not the checksum byte
            // itself.
            byte calcChecksum = CalcChecksum( bytes, bytes.Length - 1 );
            if ( receivedChecksum != calcChecksum )
            {
                var msg = string.Format( "Bad checksum: expected {0}, got {1}", calcChecksum, receivedChecksum );
                throw new System.Exception( msg );
            }


            return new ObservaDomePacket( command, data );
        }


        /// <summary>
        /// Four bytes of framing around the data, so a packet with no data is 4 bytes and with 10
        /// data bytes is 14.
        /// </summary>
        public static int ExpectedPacketLength( int dataLength )
        {
            // Format: command (1) + length (2) + data (n) + checksum (1)
            return 3 + dataLength + 1;
        }

        public byte[] ToBytes()
        {
            // DataLength truncates to ushort, so data longer than 65535 bytes would not round-trip
            // through Parse.
            int numBytes = ExpectedPacketLength( DataLength );
            var output = new byte[numBytes];

            int bi = 0;        // byte index
            output[bi++] = Command;
            output[bi++] = (byte)( DataLength & 0xff );
            output[bi++] = (byte)( ( DataLength >> 8 ) & 0xff );
            for( int i = 0; i < Data.Length; i++ )
            {
                output[bi++] = Data[ i ];
            }
            // bi is the count of bytes written so far, so the checksum is taken over everything
            // before its own slot.
            output[bi++] = CalcChecksum( output, bi );

            return output;
        }


        /// <summary>
        /// XOR of the first length bytes; for command 0x01, length 0x02 0x00 and data 0x10 0x20 the
        /// result is 0x01^0x02^0x00^0x10^0x20 = 0x33.
        /// </summary>
        public static byte CalcChecksum( byte[] bytes, int length )
        {
            byte result = (byte)0;
            for( int i = 0; i < length; i++ )
            {
                result ^= bytes[ i ];
            }
            return result;
        }
    }

}

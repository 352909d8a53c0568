/*
 * Accumulates raw bytes and moves complete, checksum-valid packets from the front of the buffer
 * into a queue. Ordinary packets start with 0x3B or 'v'. Extended packets start with 0x3C and are
 * recognized only while EnableExtendedPacketParsing is true. Any other leading byte is dropped one
 * at a time until a start byte appears. Add parses at once, and callers drain the queue with
 * HasPackets and GetPacket.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using NLog;

namespace BeldaRix.Communication
{
    public class DorrovanAuxParser
    {
        private const byte START_OF_PACKET = 0x3b;

        // Defined extended packet with 4 bytes of data length in MSB order
        private const byte START_OF_EXTENDED = 0x3c;

        /// <summary>
        /// Caps the ordinary length byte at MAX_PACKET_SIZE - 5 = 11, which means at most 8 data
        /// bytes and 14 bytes in all.
        /// </summary>
        private const int MAX_PACKET_SIZE = 16;

        public void Add(Byte[] data)
        {
            rawData.AddRange(data);
            _ParseData();
        }

        public Boolean HasPackets()
        {
            return _foundPackets.Count() > 0;
        }

        /// <summary>
        /// Dequeue throws InvalidOperationException when the queue is empty, so check HasPackets
        /// first.
        /// </summary>
        public DorrovanAuxPacket GetPacket()
        {
            return _foundPackets.Dequeue();
        }

        /// <summary>
        /// Loops until the buffer is empty or the front packet is incomplete; an incomplete packet
        /// stays buffered for the next Add. A bad length or checksum drops only the first byte, so
        /// a real packet beginning inside the rejected bytes is still found.
        /// </summary>
        private void _ParseData()
        {
            Boolean done = false;
            while (!done)
            {
                // No data in buffer
                if (rawData.Count() == 0)
                    done = true;

                // Need to parse for a DORROVAN AUX PACKET
                else if (rawData[0] == START_OF_PACKET || rawData[0] == 'v')
                {
                    // Packet meets Minimum Length
                    if(rawData.Count() > 1)
                    {
                        // Dorrovan Aux packet data length must be between 3 and 11 inclusive
                        if(rawData[1] < 3 || rawData[1] > MAX_PACKET_SIZE - 5)
                        {
                            // The length byte counts source, destination, command and data, so 3
                            // means no data and the whole packet is length + 3 bytes.
                            PopFirstByte("Length byte is invalid, value: " + rawData[1]);
                            continue;
                        }

                        // We did not find a whole packet yet (Keep waiting)
                        if(rawData.Count() < (rawData[1] + 3))
                            done = true;

                        // Found whole Dorrovan Aux Packet
                        else if(_GetCS() == rawData[rawData[1] + 2])
                        {
                            _foundPackets.Enqueue(_GeneratePacket());
                            rawData.RemoveRange(0, (rawData[1] + 3));
                        }

                        // Point to Next Byte - start of packet error
                        else
                        {
                            PopFirstByte("CS failure");
                        }
                    }
                    else
                        done = true;
                }

                // Parse Extended AUX packet
                else if (EnableExtendedPacketParsing && rawData[0] == START_OF_EXTENDED)
                {
                    /*
                     * Occasionally, SOP is followed by 02 02 which is an error condition.
                     */
                    for (int i = 0; i < rawData.Count - 2; i++)
                    {
                        // Removes the two bytes after every 0x3B 0x02 0x02 found anywhere in the
                        // buffer before the length is read. Count is re-read on each pass as the
                        // list shrinks.
                        if (rawData[i] == 0x3B && rawData[i + 1] == 0x02 && rawData[i+2] == 0x02)
                            rawData.RemoveRange(i+1, 2);
                    }

                    // Waits for at least six bytes: the start byte, four length bytes and one
                    // more.
                    if (rawData.Count > 5)
                    {
                        // Total size is the data length plus 6: start byte, four length bytes and
                        // checksum. A length whose top bit is set comes out negative and fails the
                        // range test.
                        Int32 packetLength = _GetExtendedPacketLength() + 6;

                        if (packetLength > 1024 || packetLength < 6)
                        {
                            PopFirstByte("Ext packet length too long, length = " + packetLength);
                            continue;
                        }

                        if (rawData.Count < packetLength)
                        {
                            done = true;
                        }
                        else
                        {
                            // The extended checksum is additive: bytes 1 through the checksum byte
                            // itself must sum to zero modulo 256.
                            Byte cs = 0;
                            for (int i = 1; i < packetLength; i++)
                            {
                                cs += rawData[i];
                            }

                            if (cs == 0)
                            {
                                _foundPackets.Enqueue(_GeneratePacket());
                                rawData.RemoveRange(0, packetLength);
                            }
                            else
                            {
                                PopFirstByte("Ext CS failure");
                            }
                        }
                    }
                    else
                        done = true;
                }
                else
                {
                    PopFirstByte("Not SOP");
                }
            }
        }

        private void PopFirstByte(String message)
        {
            Byte value = rawData[0];
            rawData.RemoveAt(0);
        }

        private DorrovanAuxPacket _GeneratePacket()
        {
            DorrovanAuxPacket packet;
            // Extended packets get zero source, destination and command, and their payload is the
            // bytes after the four length bytes.
            if (rawData[0] == START_OF_EXTENDED)
            {
                // Packet Length
                Int32 numBytes = _GetExtendedPacketLength();

                Byte[] data = new Byte[numBytes];
                Array.Copy(rawData.ToArray(), 5, data, 0, data.Length);
                packet = new ExtendedAuxPacket(
                    //Source
                    (Byte)0,
                    //Destination
                    (Byte)0,
                    //Command(unused)
                    (Byte)0,
                    data);
                
            }
            else
            {
                // Packet Length
                Int32 numBytes = rawData[1] - 3;
                // The ordinary payload starts at index 5 and runs for the length byte minus 3
                // bytes.
                Byte[] data = new Byte[numBytes];
                Array.Copy(rawData.ToArray(), 5, data, 0, numBytes);
                packet = new DorrovanAuxPacket(
                    // Source
                    rawData[2],
                    // Destination
                    rawData[3],
                    // Command
                    rawData[4],
                    data);
            }
            return packet;
        }


        public void Reset()
        {
            rawData.Clear();
            _foundPackets.Clear();
        }

        private Byte _GetCS()
        {
            Byte cs = 0;
            for (int i = 1; i < rawData[1] + 2; ++i)
            {
                cs -= rawData[i];
            }
            
            return cs;
        }

        private Int32 _GetExtendedPacketLength()
        {
            // Big-endian, so 00 00 01 00 gives 256.
            return rawData[1] << 24 | rawData[2] << 16 | rawData[3] << 8 | rawData[4];
        }
        #region Class Fields and Properties

        /// <summary>
        /// The bus turns this on only around an extended exchange.
        /// </summary>
        public bool EnableExtendedPacketParsing { get; set; } = false;
        private List<Byte> rawData = new List<byte>();
        private Queue<DorrovanAuxPacket> _foundPackets = new Queue<DorrovanAuxPacket>();
        readonly NLog.Logger log = LogManager.GetLogger("DorrovanAuxParser");
        #endregion
    }
}

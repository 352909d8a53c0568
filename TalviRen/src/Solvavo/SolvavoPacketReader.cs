using System;
using System.Collections.Generic;
using System.Linq;
using TalviRen;

namespace TalviRen.Solvavo
{
    /// <summary>
    /// Synchronously consumes bytes and reassembles the packets they represent.
    /// </summary>
    public class SolvavoPacketReader
    {
        /// <summary>
        /// Passed to ScanForPacket as its maximum number of data bytes, not the total frame length.
        /// </summary>
        public int MaxAllowedLength { get; set; }

        /// <summary>
        /// How long to wait to receive the next byte in the middle of a packet before giving up and testing the remaining bytes for a complete packet
        /// </summary>
        public int PacketFinishTimeoutMilliseconds { get; set; }

        private List<byte> _buffer = new List<byte>();
        /// <summary>
        /// This is the TalviRen Stopwatch, because System.Diagnostics is not imported here.
        /// </summary>
        private Stopwatch _timeSinceLastByteReceived = new Stopwatch();

        public SolvavoPacket LastPacket { get; private set; }
        
        public SolvavoPacketReader(int maxAllowedLength)
        {
            MaxAllowedLength = maxAllowedLength;
            PacketFinishTimeoutMilliseconds = 50;
        }

        /// <summary>
        /// Each call restarts the inter-byte timer that LookForPacket uses to decide when a partial
        /// packet is abandoned.
        /// </summary>
        public void AddBytes(byte[] bytes)
        {
                _buffer.AddRange(bytes);
                _timeSinceLastByteReceived.Reset();
                _timeSinceLastByteReceived.Start();
        }

        /// <summary>
        /// Inspects the accumulated bytes for the presence of a complete packet.
        /// </summary>
        /// <returns>Whether a packet was found.</returns>
        public bool LookForPacket()
        {
            while (_buffer.Count > 0) // Several branches loop around to try again with the remaining bytes
            {

                // Skip non-SOM bytes
                ScanForSom();

                // Were we able to find a complete packet on the first try?
                if (_buffer.Count == 0) return false;

                SolvavoPacket packet;
                int numBytesInPacket;
                var result = SolvavoPacket.ScanForPacket(_buffer.ToArray(), MaxAllowedLength, out packet, out numBytesInPacket);

                if (result == PacketScannerResult.PacketWithGoodChecksum)
                {
                    _buffer.RemoveRange(0, numBytesInPacket);

                    LastPacket = packet;
                    return true;
                }
                else if (result == PacketScannerResult.PacketWithBadChecksum)
                {
                    _buffer.RemoveAt(0); // remove only one SOM byte since there may be a properly-formed packet inside of this one that we have to reparse with a new SOM reference point
                }
                else if (result == PacketScannerResult.TooLong || result == PacketScannerResult.InvalidLength)
                {
                    _buffer.RemoveAt(0); // remove only one SOM byte since there may be a properly-formed packet inside of this one
                }
                else if (result == PacketScannerResult.SawNextSom)
                {
                    _buffer.RemoveAt(0); // remove only one SOM byte since there may be a properly-formed packet inside of this one
                }
                else if (result == PacketScannerResult.NotEnoughBytes)
                {
                    // Wait for the remainder of the packet
                    if (_timeSinceLastByteReceived.ElapsedMilliseconds > PacketFinishTimeoutMilliseconds)
                    {
                        // Timed out, discard SOM byte and look for next SOM
                        _buffer.RemoveAt(0);
                    }
                    else
                        return false;
                }else if (result == PacketScannerResult.SomNotFound)
                {
                    continue;// Will terminate because we stripped the SOM before calling ScanForPacket
                }
                else
                    throw new Exception("Unhandled PacketScannerResult case: " + result);
            }

            return false;
        }

        private void ScanForSom()
        {
            // Removing from the front makes this quadratic in the number of leading junk bytes.
            while (_buffer.Count > 0 && _buffer[0] != SolvavoPacket.SOM)
                _buffer.RemoveAt(0);
        }
    }
}

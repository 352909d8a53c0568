using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace TalviRen.Hardware.Solvavo
{
    // NB: This class doesn't know anything about the packet's meaning. It only deals with packet integrity (SOM, length, checksum).
    public class AuxPacketReader
    {
        /// <summary>
        /// The packet completion timeout defaults to 50 ms; set it again after construction to
        /// change it.
        /// </summary>
        public AuxPacketReader(int maxAllowedDataLength)
        {
            MaxAllowedDataLength = maxAllowedDataLength;
            PacketFinishTimeoutMilliseconds = 50;
        }

        // maximum expected command length we will receive
        public int MaxAllowedDataLength { get; set; }
        // how long after the most recent byte we've seen a packet can go silent before it's considered complete / bad
        public int PacketFinishTimeoutMilliseconds { get; set; }

        // Subscribe to this event
        public event DiscardedBytesEventHandler DiscardedBytes;
        protected void OnDiscardedBytes(AuxPacketScannerResult reason, int numBytesDiscarded)
        {
            if (DiscardedBytes != null)
            { 
                DiscardedBytes(reason, numBytesDiscarded);
            }
        }

        // Useful for debugging, etc. May be null. Will be the most recent valid packet received through LookForPacket()
        public AuxPacket LastPacket { get; private set; }

        public void AddBytes(byte[] bytes)
        {
            AddBytes(bytes, bytes.Length);
        }

        /// <summary>
        /// Each call restarts the silence timer that LookForPacket uses to give up on an incomplete
        /// packet.
        /// </summary>
        public void AddBytes(byte[] bytes, int length)
        {
            for (int k = 0; k < length; ++k)
            {
                _buffer.Add(bytes[k]);
            }

            this._timeSinceLastByteReceived.Reset();
            this._timeSinceLastByteReceived.Start();
        }

        // Returns true if we are returning a new packet (at this.LastPacket)
        // Returns false if we didn't find one. 
        // Client code should call this after adding bytes.
        // Client code is also responsible for regularly calling this when we're not receiving data, to top this clean up bad packets, etc.
        public bool LookForPacket()
        {
            // Each pass either returns or removes at least one byte, so the loop always ends.
            while (_buffer.Count > 0)
            {

                // clean up any junk at the front (e.g. partial response probably due to timeout from PC) that doesn't start with a SOM
                this.ScanForSom();

                if (_buffer.Count == 0)
                {
                    // no SOM found; buffer is empty
                    return false;
                }

                AuxPacket packet;
                int bytesConsumed;
                // The whole buffer is copied on every pass; bytesConsumed counts from the front,
                // which is a SOM after ScanForSom.
                AuxPacketScannerResult result = AuxPacket.ScanForPacket(_buffer.ToArray(), MaxAllowedDataLength, out packet, out bytesConsumed);
                if (result == AuxPacketScannerResult.PacketWithGoodChecksum)
                {
                    // we have a valid packet!
                    _buffer.RemoveRange(0, bytesConsumed);
                    this.LastPacket = packet;
                    return true;
                }
                else if (result == AuxPacketScannerResult.PacketWithBadChecksum)
                {
                    // bad checksum. Discard the 1st byte so we can continue scanning with the next SOM (or fail and exit this loop)
                    _buffer.RemoveAt(0);
                    this.OnDiscardedBytes(result, 1);
                }
                else if (result == AuxPacketScannerResult.TooLong || result == AuxPacketScannerResult.InvalidLength)
                {
                    // bad length. Discard the 1st byte, just like we would for a bad checksum
                    _buffer.RemoveAt(0);
                    this.OnDiscardedBytes(result, 1);
                }
                else if (result == AuxPacketScannerResult.SawNextSom)
                {
                    // we found a SOM but not enough trailing bytes to check for validity.
                    // so discard the first SOM so we can keep advancing through the buffer, scanning later
                    _buffer.RemoveAt(0);
                    this.OnDiscardedBytes(result, 1);
                }
                else if (result == AuxPacketScannerResult.NotEnoughBytes)
                {
                    // not enough bytes found to complete a packet, but we did find a SOM. 
                    // We need to return control back to the caller who is in charge of monitoring incoming bytes and tracking packet timeout.
                    // If timeout hasn't yet occurred, likely result, we'll retry later as other bytes are received.
                    // If timed out, first, discard the 1st SOM so we can advance through the packet, scanning for a new SOM, later.
                    if (_timeSinceLastByteReceived.ElapsedMilliseconds > PacketFinishTimeoutMilliseconds)
                    {
                        _buffer.RemoveAt(0);
                        this.OnDiscardedBytes(result, 1);
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (result == AuxPacketScannerResult.SomNotFound)
                {
                    // the call to ScanForSom() above took care of this
                    continue;
                }
                else
                {
                    throw new Exception("Unhandled PacketScannerResult case: " + result.ToString());
                }
            }

            return false;
        }

        // removes any of the stream that isn't the start of a new packet.
        private void ScanForSom()
        {
            int numNotSom = 0;
            // 59 is the start-of-message byte (';').
            while (_buffer.Count > 0 && _buffer[0] != 59)
            {
                _buffer.RemoveAt(0);
                ++numNotSom;
            }
            if (numNotSom > 0)
            {
                this.OnDiscardedBytes(AuxPacketScannerResult.SomNotFound, numNotSom);
            }

        }

        /// <summary>
        /// Only whole packets are removed from the front; partial data stays here between calls.
        /// </summary>
        private List<byte> _buffer = new List<byte>();
        private Stopwatch _timeSinceLastByteReceived = new Stopwatch();
    }

}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace TalviRen.Hardware.Amc
{
    /// <summary>
    /// Given bytes as they come in from a data source,
    /// find AMC packets and yield complete ones out.
    /// </summary>
    public class AmcPacketReader
    {
        public delegate void DiscardedBytesEventHandler(
            AmcPacketParserResult reason,
            IList<byte> discardedBytes);

        public event DiscardedBytesEventHandler BytesDiscarded;

        private List<byte> _buffer = new List<byte>();

        /// <summary>
        /// Not running until bytes arrive, so the elapsed time reads zero before the first
        /// AddBytes.
        /// </summary>
        private Stopwatch _timeSinceLastByteReceived = new Stopwatch();

        public AmcPacketReader()
        {
            // A partial frame is dropped once no byte has arrived for 50 ms.
            PacketFinishTimeoutMilliseconds = 50;
        }

        /// <summary>
        /// Add one or more bytes to the buffer of data.
        /// Call ScanForPacket to look for a complete packet in the buffer.
        /// </summary>
        public void AddBytes(byte[] bytes)
        {
            AddBytes(bytes, bytes.Length);
        }

        /// <summary>
        /// length must not exceed bytes.Length. The timer restarts only when bytes are added, so
        /// empty reads do not keep a stalled frame alive.
        /// </summary>
        public void AddBytes(byte[] bytes, int length)
        {
            for (int i = 0; i < length; i++)
            {
                _buffer.Add(bytes[i]);
            }

            if (length > 0)
            {
                _timeSinceLastByteReceived = Stopwatch.StartNew();
            }
        }

        /// <summary>
        /// Returns at most one packet per call, so call again until null to drain the buffer.
        /// Returns null while a partial frame is still within its timeout.
        /// </summary>
        public AmcPacket ScanForPacket()
        {
            // On every invocation, look for a packet

            while (true)
            {
                ScanForStartOfFrame();

                if (_buffer.Count == 0)
                {
                    // no data, so no packet
                    return null;
                }

                int bytesRead;
                AmcPacket packet;
                // TryParse works on a copy, so the buffer changes only through the removals below.
                AmcPacketParserResult parserResult = AmcPacket.TryParse(_buffer.ToArray(),
                    out packet, out bytesRead);

                // On a checksum failure or a timed-out partial frame, only the SOF byte is
                // dropped. A real frame that starts inside the rejected bytes is then found on the
                // next pass.
                if (parserResult == AmcPacketParserResult.PacketWithGoodChecksums)
                {
                    // Woohoo!
                    _buffer.RemoveRange(0, bytesRead);
                    // Removes exactly one frame, and any bytes after it stay for the next call.
                    this.LastPacket = packet;

                    return packet;
                }
                else if (parserResult == AmcPacketParserResult.PacketWithBadHeaderChecksum)
                {
                    // Report this packet
                    DiscardBytes(parserResult, 1);

                    // And keep scanning...
                }
                else if (parserResult == AmcPacketParserResult.PacketWithBadDataChecksum)
                {
                    // Report this packet
                    DiscardBytes(parserResult, 1);

                    // And keep scanning...
                }
                else if (parserResult == AmcPacketParserResult.NotEnoughBytes)
                {
                    // This can mean that there's still a partial packet there waiting
                    // to come in.

                    if (_timeSinceLastByteReceived.ElapsedMilliseconds > PacketFinishTimeoutMilliseconds)
                    {
                        // Time to give up on this partial packet
                        DiscardBytes(parserResult, 1);

                        // And keep scanning...
                    }
                    else
                    {
                        // Keep accumulating bytes on this partial packet.
                        return null;
                    }
                }
                else if (parserResult == AmcPacketParserResult.SofNotFound)
                {
                    continue;
                }
                else
                {
                    throw new Exception("Unhandled ScanForPacketResult case: " + parserResult.ToString());
                }

            }
        }

        /// <summary>
        /// Measured from the last AddBytes call that added data, and checked only while
        /// ScanForPacket runs.
        /// </summary>
        public int PacketFinishTimeoutMilliseconds { get; set; }

        public AmcPacket LastPacket { get; private set; }

        /// <summary>
        /// Copies the bytes out before removing them, so the handler receives what was dropped.
        /// </summary>
        private void DiscardBytes(AmcPacketParserResult reason, int numBytes)
        {
            var bytesDiscarded = new byte[numBytes];
            for (int i = 0; i < numBytes; i++)
            {
                bytesDiscarded[i] = _buffer[i];
            }

            _buffer.RemoveRange(0, numBytes);
            OnBytesDiscarded(reason, bytesDiscarded);
        }

        protected void OnBytesDiscarded(AmcPacketParserResult reason,
            IList<byte> discardedBytes)
        {
            if (BytesDiscarded != null)
            {
                BytesDiscarded(reason, discardedBytes);
            }
        }

        /// <summary>
        /// Search through the byte buffer until we hit the start
        /// of frame byte, or until we run out of data
        /// </summary>
        private void ScanForStartOfFrame()
        {
            // peek at upcoming bytes looking for 0xA5
            // if we come to some other byte, just discard that
            // and keep scanning.

            List<byte> discards = new List<byte>();

            // Every leading non-SOF byte is collected and reported as one batch with reason
            // SofNotFound.
            while ((_buffer.Count > 0) && (_buffer[0] != AmcPacket.SOF))
            {
                discards.Add(_buffer[0]);
                _buffer.RemoveAt(0);
            }

            if (discards.Count > 0)
            {
                OnBytesDiscarded(AmcPacketParserResult.SofNotFound, discards);
            }
        }
    }
}

/*
 * Turns the traffic of one communication session into a readable text log, raising it piece by
 * piece through the LogUpdate event. The constructor hooks six session events. Raw sent and
 * received bytes are appended as hex to a running line. Packet, retry and discard events each
 * write their own indented line. Two fields, the current line state and the direction of the last
 * raw bytes, decide when a newline or a "SEND: "/"RECV: " header is needed, and the handlers also
 * keep running totals.
 */
using System;

namespace TalviRen.Hardware.Solvavo
{
        /// <summary>
        /// SolvavoCommLogger is a class that blindly writes all out-going and incoming
        /// data passing over a given serial connection.
        /// </summary>
    public class SolvavoCommLogger
    {
        /// <summary>
        /// Direction of the most recent raw-byte event, so a header is opened only when traffic
        /// changes direction; None makes the next bytes of either direction open a new header.
        /// </summary>
        private enum LastSerialEvent
        {
            None = 0,
            Receive = 1,
            Send = 2,
        }

        /// <summary>
        /// True when the last text raised ended a line; every writer checks it to put a newline in
        /// front of its own text, so packet lines never join a hex run.
        /// </summary>
        bool _atStartOfNewLine = true;
        LastSerialEvent _lastSerialEvent = LastSerialEvent.None;

        /// <summary>
        /// Only attaches handlers; nothing in this class ever detaches them.
        /// </summary>
        public SolvavoCommLogger(AuxCommSession solvavoCommSession)
        {
            solvavoCommSession.ReceivedBytes += solvavoCommSession_ReceivedBytes;
            solvavoCommSession.SendingBytes += solvavoCommSession_SendingBytes;
            solvavoCommSession.PacketReceived += solvavoCommSession_PacketReceived;
            solvavoCommSession.PacketSent += solvavoCommSession_PacketSent;
            solvavoCommSession.DiscardedBytes += solvavoCommSession_DiscardedBytes;
            solvavoCommSession.RetryPacketExchange += solvavoCommSession_RetryPacketExchange;
        }

        public event SolvavoCommLogEventHandler LogUpdate;

        /// <summary>
        /// Incremented by the handlers below; the public setters let a caller reset them.
        /// </summary>
        public int TotalBadChecksums { get; set; }
        public int TotalRetries { get; set; }
        public int TotalPacketsSent { get; set; }
        public int TotalPacketsReceived { get; set; }

        void solvavoCommSession_PacketSent(AuxPacket packet)
        {
            TotalPacketsSent++;
            string eol = "";
            if (!_atStartOfNewLine)
            {
                eol = System.Environment.NewLine;
            }

            // Example: after "SEND: 01 02 " the flag is false, so this line starts on a fresh
            // line.
            OnLogUpdate(eol + "  PKTSEND: " + packet.ToString() + System.Environment.NewLine);
            _atStartOfNewLine = true;
        }

        void solvavoCommSession_PacketReceived(AuxPacket packet)
        {
            TotalPacketsReceived++;
            string eol = "";
            if (!_atStartOfNewLine)
            {
                eol = System.Environment.NewLine;
            }

            OnLogUpdate(eol + "  PKTRECV: " + packet.ToString() + System.Environment.NewLine);
            // Received packets reset the direction, but sent packets do not, so bytes sent right
            // after a PacketSent get only an inline "SEND: " and no new header call.
            _lastSerialEvent = LastSerialEvent.None;
            _atStartOfNewLine = true;
        }

        void solvavoCommSession_SendingBytes(byte[] bytes)
        {
            // Change of direction: OnStartingToSend writes the header and clears the line flag, so
            // sendHeader below stays empty.
            if (_lastSerialEvent != LastSerialEvent.Send)
            {
                OnStartingToSend();
                _lastSerialEvent = LastSerialEvent.Send;
            }

            string sendHeader = "";
            // Reached with a true flag only when the direction is unchanged but a packet or status
            // line just ended the previous line.
            if (_atStartOfNewLine)
            {
                sendHeader = "SEND: ";
            }
            OnLogUpdate(sendHeader + StringUtil.ToHexString(bytes) + " ");
            _atStartOfNewLine = false;
        }

        void solvavoCommSession_ReceivedBytes(byte[] bytes)
        {
            // Same pattern as sending, but the receive header also carries a timestamp.
            if (_lastSerialEvent != LastSerialEvent.Receive)
            {
                OnStartingToReceive();
                _lastSerialEvent = LastSerialEvent.Receive;
            }

            string recvHeader = "";
            if (_atStartOfNewLine)
            {
                recvHeader = "RECV: ";
            }
            OnLogUpdate(recvHeader + StringUtil.ToHexString(bytes) + " ");
            _atStartOfNewLine = false;
        }

        void solvavoCommSession_RetryPacketExchange(int retryNumber, int maxRetryCount)
        {
            TotalRetries++;
            string eol = "";
            if (!_atStartOfNewLine)
            {
                eol = System.Environment.NewLine;
            }

            OnLogUpdate(eol + "  Retry: " + retryNumber.ToString() + " of " + maxRetryCount.ToString() + System.Environment.NewLine);
            _atStartOfNewLine = true;
            _lastSerialEvent = LastSerialEvent.None;
        }

        void solvavoCommSession_DiscardedBytes(AuxPacketScannerResult reason, int numBytesToDiscard)
        {
            // Only bad checksums are counted; discards for other reasons are just logged.
            if (reason == AuxPacketScannerResult.PacketWithBadChecksum)
            {
                TotalBadChecksums++;
            }
            string eol = "";
            if (!_atStartOfNewLine)
            {
                eol = System.Environment.NewLine;
            }

            OnLogUpdate(
                  eol
                + "  Discard " + numBytesToDiscard.ToString() + " bytes ( " + reason.ToString() + ")"
                + System.Environment.NewLine);

            _atStartOfNewLine = true;
            _lastSerialEvent = LastSerialEvent.None;
        }

        protected void OnLogUpdate(string text)
        {
            // With no subscriber the text is dropped, though the counters still change.
            if (LogUpdate != null)
            {
                LogUpdate(text);
            }
        }

        protected void OnStartingToSend()
        {
            string eol = "";
            if (!_atStartOfNewLine)
            {
                eol = System.Environment.NewLine;
            }

            OnLogUpdate(eol + "SEND: ");
            _atStartOfNewLine = false;
        }

        protected void OnStartingToReceive()
        {
            // Local wall-clock time with milliseconds, so the gap between a send and its reply can
            // be read from consecutive receive headers.
            string timestamp = System.DateTime.Now.ToString("HH:mm:ss.fff");

            string eol = "";
            if (!_atStartOfNewLine)
            {
                eol = System.Environment.NewLine;
            }

            OnLogUpdate(eol + timestamp + " RECV: ");
            _atStartOfNewLine = false;
        }
    }
}

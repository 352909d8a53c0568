/*
 * Turns the six traffic events of one session into text for LogUpdate subscribers. Sent and
 * received packets each become a whole line, while raw bytes and the start of a send or receive
 * are written in pieces. A shared flag, _atStartOfNewLine, records whether the text so far ends a
 * line, which decides whether a "SEND: " or "RECV: " prefix or a line break is added. When
 * LogUpdate has no subscriber, nothing is written and the flag is left unchanged.
 */
using System;
using System.Windows.Forms;

namespace TalviRen.Solvavo
{
    public delegate void SolvavoCommLogEventHandler(string text);

    /// <summary>
    /// Passively monitors communication in an SolvavoCommSession
    /// object, producing human-readable strings as they are sent
    /// or received.
    /// </summary>
    public class SolvavoCommLogger
    {
        public SolvavoCommLogger(SolvavoCommSession solvavoCommSession) {
            solvavoCommSession.StartingToReceive += solvavoCommSession_StartingToReceive;
            solvavoCommSession.StartingToSend += solvavoCommSession_StartingToSend;
            solvavoCommSession.ReceivedBytes += solvavoCommSession_ReceivedBytes;
            solvavoCommSession.SendingBytes += solvavoCommSession_SendingBytes;
            solvavoCommSession.PacketReceived += solvavoCommSession_PacketReceived;
            solvavoCommSession.PacketSent += solvavoCommSession_PacketSent;
        }

        public event SolvavoCommLogEventHandler LogUpdate;

        /// <summary>
        /// The text ends with a newline, so the flag is set and the next bytes get a fresh prefix.
        /// </summary>
        private void solvavoCommSession_PacketSent(SolvavoPacket packet) {
            if (LogUpdate != null) {
                LogUpdate(packet.ToString() + Environment.NewLine);
                _atStartOfNewLine = true;
            }
        }

        /// <summary>
        /// Received packets are indented and bracketed, which sets them apart from sent ones.
        /// </summary>
        private void solvavoCommSession_PacketReceived(SolvavoPacket packet) {
            if (LogUpdate != null) {
                LogUpdate("  [" + packet.ToString() + "]" + Environment.NewLine);
                _atStartOfNewLine = true;
            }
        }

        /// <summary>
        /// The prefix is added only at a line start, so bytes that follow StartingToSend on the
        /// same line are appended without repeating "SEND: ".
        /// </summary>
        private void solvavoCommSession_SendingBytes(byte[] bytes) {
            if (LogUpdate != null) {
                var prefix = "";
                if (_atStartOfNewLine) {
                    prefix = "SEND: ";
                }
                LogUpdate(prefix + StringUtil.ToHexString(bytes) + " ");
                _atStartOfNewLine = false;
            }
        }

        private void solvavoCommSession_ReceivedBytes(byte[] bytes) {
            if (LogUpdate != null) {
                var prefix = "";
                if (_atStartOfNewLine) {
                    prefix = "RECV: ";
                }
                LogUpdate(prefix + StringUtil.ToHexString(bytes) + " ");
                _atStartOfNewLine = false;
            }
        }

        /// <summary>
        /// After "RECV: 01 02 " a new send writes a line break first, then "SEND: ".
        /// </summary>
        private void solvavoCommSession_StartingToSend() {
            if (LogUpdate != null) {
                var prefix = "";
                if (!_atStartOfNewLine) {
                    prefix = Environment.NewLine;
                }
                LogUpdate(prefix + "SEND: ");
                _atStartOfNewLine = false;
            }
        }

        private void solvavoCommSession_StartingToReceive() {
            if (LogUpdate != null) {
                var prefix = "";
                if (!_atStartOfNewLine) {
                    prefix = Environment.NewLine;
                }
                LogUpdate(prefix + "RECV: ");
                _atStartOfNewLine = false;
            }
        }

        /// <summary>
        /// Starts true, so the first bytes logged get a prefix.
        /// </summary>
        private bool _atStartOfNewLine = true;
    }
}

using TalviRen.Datastruct;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalviRen.Hardware.Solvavo
{
    /// <summary>
    /// Decoded shutter position response; when IsSupported is false, the other fields keep their
    /// defaults.
    /// </summary>
    public class ShutterPositionStatus
    {
        public bool IsSupported { get; private set; }
        public int OpenPosition;
        public int ClosePosition;
        public int CurrentPosition;
        public ShutterCommandResult CommandResult;
        public ShutterAxisOperation Operation;
        public ShutterAxisLimitState LimitState;

        public byte[] RawBytes;


        public static ShutterPositionStatus NotSupported { get => _notSupported; }
        private static readonly ShutterPositionStatus _notSupported = new ShutterPositionStatus() { IsSupported = false };

        /// <summary>
        /// Expects at least 15 bytes when supported; an empty or short list is reported as
        /// not supported.
        /// </summary>
        public static ShutterPositionStatus FromBytes(List<byte> bytes)
        {

            var result = new ShutterPositionStatus();
            // Keeps a copy of every response, including unsupported or short ones, so callers can
            // log what was received.
            result.RawBytes = bytes.ToArray();

            // Check unsupported. b0 = ff
            // Also, if there aren't enough bytes we can't parse this. Fixed response length of 15 bytes (including CRC16)
            if (bytes.Count < 15 || bytes[0] == 0xff)
            {
                result.IsSupported = false;
                return result;
            }

            // Field order below fixes the wire layout: three single bytes, then three
            // little-endian 32-bit positions, close before open. That is 15 bytes read, with the
            // CRC16 trailer counted inside the 15.
            var parser = new EndianStructParser(result.RawBytes, Endianness.LittleEndian);

            result.IsSupported = true;
            result.CommandResult = (ShutterCommandResult)parser.GetByte();
            result.Operation = (ShutterAxisOperation)parser.GetByte();
            result.LimitState = (ShutterAxisLimitState)parser.GetByte();
            result.ClosePosition = parser.GetInt32();
            result.OpenPosition = parser.GetInt32();
            result.CurrentPosition = parser.GetInt32();

            return result;
        }
    }
}

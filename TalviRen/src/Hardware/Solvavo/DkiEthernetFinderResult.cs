/*
 * Turns a UDP discovery reply into a read-only description of the board that sent it. FromBytes
 * reads fixed byte offsets from the packet into private-set properties, and the derived properties
 * then format the stored address bytes, MAC bytes and firmware version bytes for display.
 * DkiEthernetFinder's receive callback calls FromBytes with the sender's address. ToString lists
 * every raw and derived value.
 */
using System;
using System.Net;
using System.Text;
using TalviRen.Extensions;


namespace TalviRen.Hardware.Solvavo {
    /// <summary>
    /// Instances are filled only by FromBytes, because every setter is private. A
    /// default-constructed instance has GotResponse false and null arrays, so ClientIpAddress,
    /// MacAddressString, FirmwareVersion and ToString would throw on it.
    /// </summary>
    public class DkiEthernetFinderResult {
        /// <summary>
        /// Throws ArgumentException for a null or short packet. In
        /// DkiEthernetFinder.HandleIncomingData that exception is caught and kept as LastError, so
        /// no result is set.
        /// </summary>
        public static DkiEthernetFinderResult FromBytes(IPAddress boardIpAddress, byte[] bytes) {
            int APP_TITLE_OFFSET = 19;  //number of bytes to skip before reading ascii app title
            int CHECKSUM_OFFSET = 83;   //position of the checksum byte, the last field read from the packet

            // Index 83 is the last byte read, so at least 84 bytes are required.
            if (bytes == null || bytes.Length <= CHECKSUM_OFFSET) {
                throw new ArgumentException(string.Format("Discovery response is too short: expected at least {0} bytes, got {1}", CHECKSUM_OFFSET + 1, bytes == null ? 0 : bytes.Length), "bytes");
            }

            // The title is null-terminated. If there is no zero byte, it runs to the last byte of
            // the packet.
            int titleTerminatorIdx = Array.IndexOf(bytes, (byte)0, APP_TITLE_OFFSET, bytes.Length - APP_TITLE_OFFSET);

            if (titleTerminatorIdx < 0) {
                titleTerminatorIdx = bytes.Length - 1;
            }

            // Example: a zero byte at index 27 gives an 8-byte title taken from bytes 19 to 26. A
            // zero byte at index 19 gives an empty title.
            int appTitleLength = titleTerminatorIdx - APP_TITLE_OFFSET;

            var result = new DkiEthernetFinderResult();
            result.GotResponse = true;
            result.BoardIPAddress = boardIpAddress;
            // Bytes 0 to 4 are single-byte fields, each widened to int as an unsigned value from 0
            // to 255.
            result.TagStatus = (int)bytes[0];
            result.PacketLength = (int)bytes[1];
            result.CmdDiscoverTarget = (int)bytes[2];
            result.BoardType = (int)bytes[3];
            result.BoardId = (int)bytes[4];
            // The address bytes are copied into new arrays, so the result does not share the
            // caller's receive buffer.
            result.ClientIpAddressBytes = new byte[] { bytes[5], bytes[6], bytes[7], bytes[8] };
            result.MacAddressBytes = new byte[] { bytes[9], bytes[10], bytes[11], bytes[12], bytes[13], bytes[14] };
            // Stored reversed: bytes 18 down to 15. FirmwareVersion then reads them as major,
            // minor and a 16-bit build number.
            result.FirmwareVersionBytes = new byte[] { bytes[18], bytes[17], bytes[16], bytes[15]};
            result.AppTitle = Encoding.UTF8.GetString(bytes, APP_TITLE_OFFSET, appTitleLength);

            // The checksum is stored as it was read and is not checked against the packet
            // contents.
            result.Checksum = bytes[CHECKSUM_OFFSET];

            return result;
        }

        public bool GotResponse { get; private set; }

        public int TagStatus { get; private set; }
        public int PacketLength { get; private set; }
        public int CmdDiscoverTarget { get; private set; }
        public int BoardType { get; private set; }
        public int BoardId { get; private set; }

        public byte[] ClientIpAddressBytes { get; private set; }
        public byte[] MacAddressBytes { get; private set; }
        public byte[] FirmwareVersionBytes { get; private set; }
        public string AppTitle { get; private set; }
        public int Checksum { get; private set; }

        public IPAddress BoardIPAddress { get; private set; }
        /// <summary>
        /// Creates a new IPAddress from the four stored bytes on every read, taking them in packet
        /// order.
        /// </summary>
        public IPAddress ClientIpAddress {
            get { return new IPAddress(ClientIpAddressBytes); }
        }

        /// <summary>
        /// Formats the six bytes as uppercase two-digit hex pairs separated by colons. Example:
        /// bytes 0, 26, 43, 60, 77, 94 give 00:1A:2B:3C:4D:5E.
        /// </summary>
        public string MacAddressString {
            get {
                return string.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}", MacAddressBytes[0], MacAddressBytes[1], MacAddressBytes[2], MacAddressBytes[3], MacAddressBytes[4], MacAddressBytes[5]);
            }
        }

        //addresses are in reverse order, I guess
        public string FirmwareVersion {
            get {
                // Example: bytes {1,2,0,5} format as "1.2.5".
                return string.Format("{0}.{1}.{2}", FirmwareVersionBytes[0], FirmwareVersionBytes[1], (FirmwareVersionBytes[2] << 8) + FirmwareVersionBytes[3]);
            }
        }

        /// <summary>
        /// Writes one "Name: value" line per property. Because it also reads the derived
        /// properties, it needs the arrays that FromBytes fills.
        /// </summary>
        public override string ToString() {
            var sb = new StringBuilder();
            sb.AppendLine(String.Format("GotResponse: {0}", GotResponse));
            sb.AppendLine(String.Format("TagStatus: {0}", TagStatus));
            sb.AppendLine(String.Format("PacketLength: {0}", PacketLength));
            sb.AppendLine(String.Format("CmdDiscoverTarget: {0}", CmdDiscoverTarget));
            sb.AppendLine(String.Format("BoardType: {0}", BoardType));
            sb.AppendLine(String.Format("BoardId: {0}", BoardId));
            sb.AppendLine(String.Format("ClientIpAddressBytes: {0}", ClientIpAddressBytes.ToHexString()));
            sb.AppendLine(String.Format("MacAddressBytes: {0}", MacAddressBytes.ToHexString()));
            sb.AppendLine(String.Format("FirmwareVersionBytes: {0}", FirmwareVersionBytes.ToHexString()));
            sb.AppendLine(String.Format("AppTitle: {0}", AppTitle));
            sb.AppendLine(String.Format("Checksum: {0}", Checksum));
            sb.AppendLine(String.Format("BoardIPAddress: {0}", BoardIPAddress));
            sb.AppendLine(String.Format("ClientIpAddress: {0}", ClientIpAddress));
            sb.AppendLine(String.Format("MacAddressString: {0}", MacAddressString));
            sb.AppendLine(String.Format("FirmwareVersion: {0}", FirmwareVersion));
            return sb.ToString();
        }
    }
}

using System;

namespace TalviRen.Solvavo
{
    /// <summary>
    /// An SOLVAVO component with Axis communications,
    /// specifically an OmniTitan or Delta-T.
    /// </summary>
    public class SolvavoAxis
    {
        public SolvavoAxis(SolvavoAddress address, SolvavoCommSession commSession) {
            Address = address;
            _comm = commSession;
        }

        private SolvavoCommSession _comm;

        public SolvavoAddress Address { get; private set; }

        /// <summary>
        /// Gets the component's software version.
        /// </summary>
        public string GetVersion() {
            var ret = SendReceive(SolvavoCommand.GET_VERSION);
            CheckChecksum(ret);
            // Unlike Delta-T's 4-byte reply, this version reply is two bytes shown as
            // "major.minor".
            CheckResponse(ret, SolvavoCommand.GET_VERSION, 2);
            return "{0}.{1}".Fmt(ret.DataBytes[0], ret.DataBytes[1]);
        }

        /// <summary>
        /// Gets the current axis position, in encoder counts.
        /// </summary>
        public int GetPosition() {
            var ret = SendReceive(SolvavoCommand.MTR_GET_POS);
            CheckChecksum(ret);
            CheckResponse(ret, SolvavoCommand.MTR_GET_POS, 3);
            // Three bytes, high first, give an unsigned 24-bit count from 0 to 16777215; no sign
            // extension is applied, so 0xFF 0xFF 0xFF reads as 16777215, not -1.
            return ret.DataBytes[0] << 16 | ret.DataBytes[1] << 8 | ret.DataBytes[2];
        }


        #region Packet Helpers
        private SolvavoPacket SendReceive(SolvavoCommand command, params byte[] data) {
            // Requests go to this axis's own address, so several SolvavoAxis objects can share one
            // session.
            return _comm.SendReceive(Address, command, data);
        }

        private void CheckChecksum(SolvavoPacket packet) {
            if (!packet.HasGoodChecksum) {
                throw new Exception("Bad checksum: received 0x{0:X2}, sould be 0x{1:X2}".Fmt(packet.ReceivedChecksum, packet.CalculatedChecksum));
            }
        }

        private void CheckResponse(SolvavoPacket packet, SolvavoCommand expectedCommand, int expectedDataSize) {
            if (packet.Command != expectedCommand) {
                throw new Exception("Expected response of type {0}, but got {1}".Fmt(expectedCommand, packet.Command));
            }
            if (packet.DataBytes.Count != expectedDataSize) {
                throw new Exception("Expected response {0} to have {1} data bytes, but got {2}".Fmt(packet.Command, expectedDataSize, packet.DataBytes.Count));
            }
        }
        #endregion
    }
}

/*
 * Builds a fixed 48-byte request, command 132, that sets a controller's IP address, subnet mask
 * and gateway and names the target by its MAC address. Constant bytes fill offsets 2-5 and 8-11,
 * and bytes not written stay zero.
 */
using System.Net;
using System.Net.NetworkInformation;

namespace DraleLix.GMAS.MMCLibDotNET.InternalArgs
{
    internal class SetIpArgsInParams :SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SwapInParam
    {
        private readonly IPAddress _ip;
        private readonly IPAddress _subnet;
        private readonly IPAddress _gateway;
        private PhysicalAddress _macAddr;

        public short Length
        {
            get
            {
                return 48;
            }
        }

        public override ushort CommandID
        {
            get
            {
                return 132;
            }
        }


        public SetIpArgsInParams(IPAddress ip, IPAddress subnet, IPAddress gateway,PhysicalAddress macAddr)
        {
            _ip = ip;
            _subnet = subnet;
            _gateway = gateway;
            _macAddr = macAddr;
        }

        public override byte[] DataOut()
        {
            ushort commandId = CommandID;

            byte[] inputBuffer = new byte[Length];

            // BitConverter writes the command ID to bytes 0-1 in the host's byte order, with no
            // swap.
            System.BitConverter.GetBytes(commandId).CopyTo(inputBuffer, 0);
            inputBuffer[2] = 0x00;
            inputBuffer[3] = 0x01;
            inputBuffer[4] = 0x00;
            inputBuffer[5] = 0x28;
            inputBuffer[8] = 0x47;
            inputBuffer[9] = 0x4D;
            inputBuffer[10] = 0x41;
            inputBuffer[11] = 0x53;
            // The MAC must yield at least six bytes, or the indexing below throws.
            byte [] macAddr = _macAddr.GetAddressBytes();
            inputBuffer[12] = macAddr[0];
            inputBuffer[13] = macAddr[1];
            inputBuffer[14] = macAddr[2];
            inputBuffer[15] = macAddr[3];
            inputBuffer[16] = macAddr[4];
            inputBuffer[17] = macAddr[5];

            // IPv4 addresses take four bytes each: the IP at 18-21, the subnet at 36-39 and the
            // gateway at 40-43. A 16-byte IPv6 gateway would run past the 48-byte buffer and make
            // CopyTo throw.
            _ip.GetAddressBytes().CopyTo(inputBuffer, 18);
            _subnet.GetAddressBytes().CopyTo(inputBuffer, 36);
            _gateway.GetAddressBytes().CopyTo(inputBuffer, 40);

            return inputBuffer;
        }
    }
}

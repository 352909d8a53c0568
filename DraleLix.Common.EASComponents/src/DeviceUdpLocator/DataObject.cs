/*
 * Builds a fixed 48-byte request packet: three 16-bit header fields, two zero bytes, then four
 * ASCII bytes of the device type at offset 8, with the remaining bytes left zero.
 */
namespace DeviceUdpLocator;

using System;
using System.Text;

public class DataObject
{
    private ushort functionId;

    private ushort numeratorId;

    private ushort dataSize;

    private string data;

    public DataObject(string deviceType, UInt16 commandID = 0x8000)
    {
        // Swap reverses the host byte order, so on a little-endian host the default 0x8000 lands
        // in the packet as 0x80 then 0x00.
        functionId = Swap(commandID);
        numeratorId = Swap((ushort)1);
        dataSize = Swap((ushort)4);
        data = deviceType;
    }

    public byte[] ToBytes()
    {
        byte[] packet = new byte[48];

        byte[] bytes1 = BitConverter.GetBytes(functionId);
        packet[0] = bytes1[0];
        packet[1] = bytes1[1];

        byte[] bytes2 = BitConverter.GetBytes(numeratorId);
        packet[2] = bytes2[0];
        packet[3] = bytes2[1];

        byte[] bytes3 = BitConverter.GetBytes(dataSize);
        packet[4] = bytes3[0];
        packet[5] = bytes3[1];
        packet[6] = 0;
        packet[7] = 0;

        // deviceType must encode to at least four ASCII bytes or BlockCopy throws, and only the
        // first four are sent.
        Buffer.BlockCopy(Encoding.ASCII.GetBytes(data), 0, packet, 8, 4);

        return packet;
    }

    private static ushort Swap(ushort value)
    {
        var result = new byte[2];
        byte[] bytes = BitConverter.GetBytes(value);

        result[0] = bytes[1];
        result[1] = bytes[0];
        return BitConverter.ToUInt16(result, 0);
    }
}

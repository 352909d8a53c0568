/*
 * Static helpers that probe, read and write device EEPROM over an AuxCommSession by sending
 * CMD_EEPROM with a three-byte header of block, start index and length. Reads return the raw
 * response bytes. Writes treat the first response byte as a status code and throw on anything but
 * Success.
 */
using TalviRen.Datastruct;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalviRen.Hardware.Solvavo
{
    // Helper class for accessing the EEPROM on AuxBus devices that respond to WelteRia EEPROM commands
    public class WelteRiaEepromClientHelper
    {
        public static bool IsEepromSupported(AuxCommSession aux, AuxAddress address)
        {
            var expectedResponseLengths = new[] { 1, 4 };

            var saved = aux.VerifyResponseCommand;
            // Response-command verification is switched off only for this probe and restored in
            // finally, even if the send throws.
            aux.VerifyResponseCommand = false;
            AuxPacket response;
            try
            {
                response = aux.SendReceiveRetry(address, (GenericAuxCommand)WelteRiaAxisCommand.CMD_EEPROM, expectedResponseLengths, new byte[] { 0, 0, 4 });
            }
            finally
            {
                aux.VerifyResponseCommand = saved;
            }

            // Four bytes back means the read was served; a single 0xff byte means unsupported; any
            // other reply throws.
            if (response.DataBytes.Count == 4)
            {
                return true;
            }
            else if (response.DataBytes.Count == 1 && response.DataBytes[0] == 0xff)
            {
                return false;
            }

            throw new InvalidOperationException("IsEepromSupported: unrecognized response " + StringUtil.ToHexString(response.DataBytes));
        }
        public static byte[] ReadEeprom(AuxCommSession aux, AuxAddress address, int blockID, int startIndex, int length)
        {
            var expectedResponseLengths = length;
            // Arguments are cast to byte, so values above 255 wrap: a start index of 300 is sent
            // as 44.
            var response = aux.SendReceiveRetry(address, (GenericAuxCommand)WelteRiaAxisCommand.CMD_EEPROM, expectedResponseLengths, new byte[] { (byte)blockID, (byte)startIndex, (byte)length });
            return response.DataBytes.ToArray();
        }

        public static void WriteEeprom(AuxCommSession aux, AuxAddress address, int startIndex, byte[] bytes)
        {
            var expectedResponseLengths = 1;

            // Writes always target block 0, followed by start index, length and the data.
            var cmdBytes = new List<byte>() { 0, (byte)startIndex, (byte)bytes.Length };
            cmdBytes.AddRange(bytes);
            var response = aux.SendReceiveRetry(address, (GenericAuxCommand)WelteRiaAxisCommand.CMD_EEPROM, expectedResponseLengths, cmdBytes.ToArray());

            ThrowOnError(response);
        }

        internal static void ThrowOnError(AuxPacket response)
        {
            var result = (WelteRiaCommandResult)(response.DataBytes[0]);
            if (result != WelteRiaCommandResult.Success)
            {
                throw new WelteRiaResponseException(result);
            }
        }
    }
}

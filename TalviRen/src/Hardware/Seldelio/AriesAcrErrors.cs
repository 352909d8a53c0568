using System.Collections.Generic;

namespace TalviRen.Hardware.Seldelio
{
    /// <summary>
    /// Decodes the Aries drive flag words that the ACR mirrors per axis (AcrParameter
    /// AriesDriveErrorFlags, AriesDriveStatus1Flags, AriesDriveStatus2Flags). Flags are packed 32 per
    /// parameter from P4096 (AcrController.GetAcrBitParameterAndPosition), so AcrBit.AriesDriveFaulted
    /// is a bit of the status 1 word and the named fault flags are bits of the status 2 word. The
    /// error-flag word has no named bits in this library; its bits are reported by number.
    /// </summary>
    public static class AriesAcrErrors
    {
        static readonly Dictionary<int, string> _status2Faults = new Dictionary<int, string>
        {
            { AcrBit.AriesMotorThermalModelFault(0) % 32, "Motor thermal model fault" },
            { AcrBit.AriesBadHallStateFault(0) % 32, "Bad hall state fault" },
            { AcrBit.AriesEncoderLossFault(0) % 32, "Encoder loss fault" },
            { AcrBit.AriesNetworkLossFault(0) % 32, "Network loss fault" },
        };

        public static bool IsAxisFaulted(int driveStatus1Flags)
        {
            return (driveStatus1Flags & (1 << (AcrBit.AriesDriveFaulted(0) % 32))) != 0;
        }

        public static string[] GetErrors(int axis, int driveErrorFlags, int driveStatus1Flags, int driveStatus2Flags)
        {
            var errors = new List<string>();
            for (int bit = 0; bit < 32; ++bit)
            {
                if ((driveErrorFlags & (1 << bit)) != 0)
                    errors.Add("Drive error flag " + bit);
                if ((driveStatus2Flags & (1 << bit)) != 0 && _status2Faults.ContainsKey(bit))
                    errors.Add(_status2Faults[bit]);
            }
            if (errors.Count == 0 && IsAxisFaulted(driveStatus1Flags))
                errors.Add("Drive faulted");
            return errors.ToArray();
        }
    }
}

/*
 * Maps four ElmoRecorderStatus values to fixed display strings; any other value, including a
 * number cast to the enum with no name, falls back to the enum's own ToString text.
 */
namespace TalviRen.Hardware.Elmo
{
    public class ElmoRecorderStatusStrings
    {
        public static string Get(ElmoRecorderStatus status)
        {
            switch (status)
            {
                case ElmoRecorderStatus.NotActive: return "Not active";
                case ElmoRecorderStatus.WaitingForTrigger: return "Waiting for trigger";
                case ElmoRecorderStatus.RecordingComplete: return "Recording complete";
                case ElmoRecorderStatus.RecordingInProgress: return "Recording in progress";
            }
            return status.ToString();
        }
    }
}

/*
 * Maps each temperature sensor role to the human-readable label that TempSensorStatus stores as
 * its Name and prints in ToString.
 */
namespace FENREFEN.Services.TemperatureService {
    class TempSensorName {
        public static string FromRole(TempSensorRole role) {
            switch (role) {
                case TempSensorRole.Ambient: {
                        return "Ambient";
                    }
                // M1 and M2 get spelled-out labels while M3 keeps its short form; these strings
                // are what status text shows, so changing one changes displayed names.
                case TempSensorRole.M1Mirror: {
                        return "Primary mirror";
                    }
                case TempSensorRole.M2Mirror: {
                        return "Secondary mirror";
                    }
                case TempSensorRole.M3Mirror: {
                        return "M3 mirror";
                    }
                case TempSensorRole.Backplate: {
                        return "Backplate";
                    }
                case TempSensorRole.M1Heater: {
                        return "Primary heater";
                    }
                case TempSensorRole.M2Heater: {
                        return "Secondary heater";
                    }
                case TempSensorRole.M3Heater: {
                        return "M3 heater";
                    }
                case TempSensorRole.OtaControllerPcb: {
                        return "OTA Controller PCB";
                    }
                case TempSensorRole.BackplatePcb: {
                        return "Backplate PCB";
                    }
                case TempSensorRole.BaseControllerPcb: {
                        return "Base Controller PCB";
                    }
                // A role with no case above falls back to its enum name, so this never throws and
                // never returns null.
                default: {
                        return role.ToString();
                    }
            }
        }
    }
}

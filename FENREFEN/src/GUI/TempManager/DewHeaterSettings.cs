/*
 * Declares the saved options of the dew-heater manager: the weather driver id, auto-connect and
 * auto-enable switches, which heating and cooling rules are active, their margins in degrees
 * Celsius, and two heater duty cycles. Each setting is registered through Add with its name and
 * default value. The group's default file is DewHeaterManager.cfg in the directory given by
 * TalviRen.Paths.ZenbeTroHomeDir.
 */
using TalviRen.Config;

namespace FENREFEN.GUI.TempManager
{
    class DewHeaterSettings : SettingsGroup
    {
        public readonly Setting<string> AscomWeatherDriver;
        public readonly Setting<bool> AutoConnectFenrefen;
        public readonly Setting<bool> AutoConnectWeatherStation;
        public readonly Setting<bool> AutoEnableTemperatureRegulation;
        public readonly Setting<bool> HeatRelativeToDewPoint;
        public readonly Setting<bool> HeatRelativeToAmbient;
        public readonly Setting<bool> CoolRelativeToAmbient;
        public readonly Setting<double> HeaterDewPointDeltaC;
        public readonly Setting<double> HeaterAmbientDeltaC;
        public readonly Setting<double> FansAmbientDeltaC;
        public readonly Setting<int> PrimaryDutyCyclePercent;
        public readonly Setting<int> SecondaryDutyCyclePercent;

        public DewHeaterSettings()
        {
            DefaultFilename = "DewHeaterManager.cfg";
            DefaultDirectory = TalviRen.Paths.ZenbeTroHomeDir;

            Add(ref AscomWeatherDriver, "AscomWeatherDriver", "ASCOM.Simulator.ObservingConditions");
            Add(ref AutoConnectFenrefen, "AutoConnectFenrefen", false);
            Add(ref AutoConnectWeatherStation, "AutoConnectWeatherStation", false);
            Add(ref AutoEnableTemperatureRegulation, "AutoEnableTemperatureRegulation", false);
            Add(ref HeatRelativeToDewPoint, "HeatRelativeToDewPoint", true);
            Add(ref HeatRelativeToAmbient, "HeatRelativeToAmbient", true);
            Add(ref CoolRelativeToAmbient, "CoolRelativeToAmbient", true);
            // With these defaults the mirrors are heated until 5.0 °C above dew point or 0.25 °C
            // above ambient, and cooled until 0.5 °C above ambient. The form's labels describe
            // each margin the same way.
            Add(ref HeaterDewPointDeltaC, "HeaterDewPointDeltaC", 5.0);
            Add(ref HeaterAmbientDeltaC, "HeaterAmbientDeltaC", 0.25);
            Add(ref FansAmbientDeltaC, "FansAmbientDeltaC", 0.5);
            // Duty cycles are whole percentages; the primary heater defaults to full duty and the
            // secondary to 30 percent.
            Add(ref PrimaryDutyCyclePercent, "PrimaryDutyCyclePercent", 100);
            Add(ref SecondaryDutyCyclePercent, "SecondaryDutyCyclePercent", 30);
        }
    }
}

using FENREFEN.Services.TempManager;
using TalviRen.Config;
using System.Collections.Generic;
using System.Diagnostics;
using static FENREFEN.Settings.TempManager.TempZoneSettings;

namespace FENREFEN.Settings.TempManager;

// Just a convenience class to bundle all temp manager settings together.
class TempManagerSettings : SettingsGroup
{
    public readonly TempZoneSettings M1Zone;
    public readonly TempZoneSettings M2Zone;
    public readonly TempZoneSettings M3Zone;
    
    // Applies to these temp regulation modes: Base setpoint with mask, base setpoint with half mask, at sunset
    public readonly Setting<bool> AutoEnableTempRegulation;

    // If false: Fans/heaters are regulated to the target temp 24/7; temp settings expressed in 'abosolute' terms.
    // If true: Fans/heaters are regulated to the target temp only while it's dark; temp settings exprssed in 'sun-relative' terms.
    public readonly Setting<bool> RegulateBasedOnSun;

    // The number of hours before sunset that RALRIVIK should stop temp regulation and return to forced-on.
    public readonly Setting<double> BufferHoursBeforeSunset;

    // The number of hours after sunrise that RALRIVIK should resume temp regulations.
    public readonly Setting<double> BufferHoursAfterSunrise;


    /// <summary>
    /// Enables extra detail in temperature manager logging.
    /// </summary>
    public readonly Setting<bool> LogDetails;

    public TempManagerSettings() : base()
    {
        DefaultFilename = "TempManager.cfg";
        DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;

        // The three zones share one class; the keyword keeps each zone's keys separate inside
        // TempManager.cfg.
        Add(ref M1Zone, new TempZoneSettings("M1Zone"));
        Add(ref M2Zone, new TempZoneSettings("M2Zone"));
        // Only M2 overrides the default here, capping its heater at 30 percent instead of 100.
        // This must follow the Add call, because M2Zone is assigned by it.
        M2Zone.MaxHeaterPowerPercent.DefaultValue = 30;
        Add(ref M3Zone, new TempZoneSettings("M3Zone"));

        Add(ref AutoEnableTempRegulation, "AutoEnableTempRegulation", false);
        Add(ref RegulateBasedOnSun, "RegulateBasedOnSun", false);
        // Both buffers default to zero, so with sun-based regulation the switch happens exactly at
        // sunset and sunrise.
        Add(ref BufferHoursBeforeSunset, "BufferHoursBeforeSunset", 0);
        Add(ref BufferHoursAfterSunrise, "BufferHoursAfterSunrise", 0);


        Add(ref LogDetails, "LogDetails", false);
    }
}

/// <summary>
/// Settings for one temperature zone. The keyword must start with "M", which the debug assertion
/// checks.
/// </summary>
public class TempZoneSettings : SettingsGroup
{
    /// <summary>
    /// Maps each mode to the string written in the config file. Renaming a string would stop older
    /// files from reading back that mode.
    /// </summary>
    public static readonly Dictionary<FanMode, string> FanModeToConfigName = new()
    {
        { Services.TempManager.FanMode.Off, "off" },
        { Services.TempManager.FanMode.On, "on" },
        { Services.TempManager.FanMode.Regulate, "regulate" }
    };
    public readonly EnumSetting<FanMode> FanMode;

    public static readonly Dictionary<HeaterMode, string> HeaterModeToConfigName = new()
    {
        { Services.TempManager.HeaterMode.Off, "off" },
        { Services.TempManager.HeaterMode.Regulate, "regulate" }
    };
    public readonly EnumSetting<HeaterMode> HeaterMode;


    // NOTE: Only applies when in 'sun-relative' mode; ignored otherwise.
    //
    // The target temp (celsius) for fans/heaters while it is dark. A positive number means it should be a certain amount
    //     warmer than outside; a negative number means it should be colder.
    public readonly Setting<double> SetpointDeltaC;

    public readonly Setting<int> MaxHeaterPowerPercent;


    public TempZoneSettings(string keyword) : base(keyword)
    {
        Debug.Assert(keyword.StartsWith("M"), "Currently only support two-character keywords: M1, M2, M3 (and need to be careful w.r.t. plurality)");

        // Fans default to forced on and heaters to off, so a new zone does not regulate until it
        // is configured.
        Add(ref FanMode, "FanMode", Services.TempManager.FanMode.On, FanModeToConfigName);
        Add(ref HeaterMode, "HeaterMode", Services.TempManager.HeaterMode.Off, HeaterModeToConfigName);
        Add(ref SetpointDeltaC, "SetpointDeltaC", 0.5);
        Add(ref MaxHeaterPowerPercent, "MaxHeaterPowerPercent", 100);
    }
}

/*
 * Plain result of Battery.GetBatteryStatus: voltage in volts, a level code and a charge-state
 * string.
 */
using System;

namespace TalviRen.Hardware.Solvavo
{

    public class BatteryStatus
    {
        public Double Voltage { get; set; }
        public BATTERY_LEVEL BatteryLevel { get; set; }
        public String ChargeState { get; set; }

        public enum BATTERY_LEVEL
        {
            HIGH=0,
            MID=1,
            LOW=2,
        }
    }
}

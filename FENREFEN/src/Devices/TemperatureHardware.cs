/*
 * Records which temperature sensor, fan and heater roles are present: callers register each role
 * through an Add overload and later test for it with the matching Has overload. Each kind is kept
 * in its own list, and the compiler picks the list from the argument's type, so one method name
 * serves all three.
 */
using FENREFEN.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using TemperatureService = FENREFEN.Services.TemperatureService;
using FanService = FENREFEN.Services.FanService;
using HeaterService = FENREFEN.Services.HeaterService;

namespace FENREFEN.Devices
{
    /// <summary>
    /// Lists of temperature sensors, fans and heaters present; duplicates are not prevented.
    /// </summary>
    public class TemperatureHardware
    {
        /// <summary>
        /// The properties are get-only, but the lists stay mutable, so callers can also add to or
        /// clear them directly.
        /// </summary>
        public List<TemperatureService.TempSensorRole> TempSensors { get; } = new List<TemperatureService.TempSensorRole>();
        public List<HeaterService.HeaterRole> Heaters { get; } = new List<HeaterService.HeaterRole>();
        public List<FanService.FanRole> Fans { get; } = new List<FanService.FanRole>();

        public void Add(TemperatureService.TempSensorRole tempSensor)
        {
            TempSensors.Add(tempSensor);
        }

        public void Add(FanService.FanRole fan)
        {
            Fans.Add(fan);
        }

        public void Add(HeaterService.HeaterRole heater)
        {
            Heaters.Add(heater);
        }



        /// <summary>
        /// Uses the role types' own equality.
        /// </summary>
        public bool Has(TemperatureService.TempSensorRole tempSensor)
        {
            // Contains scans the list from the start, so each check costs time in proportion to
            // the number of registered sensors.
            return TempSensors.Contains(tempSensor);
        }

        public bool Has(FanService.FanRole fan)
        {
            return Fans.Contains(fan);
        }

        public bool Has(HeaterService.HeaterRole heater)
        {
            return Heaters.Contains(heater);
        }
    }
}

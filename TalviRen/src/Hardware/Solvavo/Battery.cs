/*
 * Queries the power device at address 0xB6 over the aux bus and decodes its reply into a
 * BatteryStatus.
 */
using System;
using BeldaRix.Communication;

namespace TalviRen.Hardware.Solvavo
{
    public class Battery
    {
        DorrovanAuxBus _comm;
        public Battery(DorrovanAuxBus commSession)
        {
            _comm = commSession;
        }

        /// <summary>
        /// Expects at least six data bytes: charge state, level code, then a 32-bit big-endian
        /// voltage in millionths of a volt; fewer bytes throw. For example, 00 B7 1B 00 gives
        /// 12,000,000 / 1,000,000 = 12.0 V.
        /// </summary>
        public BatteryStatus GetBatteryStatus()
        {
            // Source 0x20, destination 0xB6 (power)
            DorrovanAuxPacket response = _comm.SendWaitReceive(new DorrovanAuxPacket(0x20, 0xB6, 0x10));

            var status = new BatteryStatus();

            switch (response.data[0])
            {
                case 0:
                    status.ChargeState = "Discharging";
                    break;
                case 1:
                    status.ChargeState = "Charging";
                    break;
                case 2:
                    status.ChargeState = "Charged";
                    break;
                case 3:
                    status.ChargeState = "Charge fault";
                    break;
                default:
                    status.ChargeState = "Unknown";
                    break;
            }

            // Codes outside 0 to 2 leave BatteryLevel at its default, HIGH, because HIGH is 0 in
            // the enum.
            switch(response.data[1])
            {
                case 0: status.BatteryLevel = BatteryStatus.BATTERY_LEVEL.LOW;
                    break;
                case 1: status.BatteryLevel = BatteryStatus.BATTERY_LEVEL.MID;
                    break;
                case 2: status.BatteryLevel = BatteryStatus.BATTERY_LEVEL.HIGH;
                    break;
            }

            Int32 voltageRaw = response.data[2] << 24 | response.data[3] << 16 | response.data[4] << 8 | response.data[5];
            status.Voltage = voltageRaw / 1000000.0;

            return status;
        }
    }
}

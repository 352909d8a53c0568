/*
 * Translates between fan and heater roles and the IO channel roles that drive them, in both
 * directions. A static constructor fills two fixed tables before any lookup runs. The forward
 * lookups throw when a role has no channel, while the reverse lookups report a miss through their
 * bool result, so callers can probe any channel role.
 */
using TalviRen.Datastruct;
using TalviRen.Hardware.Solvavo;
using System.Collections.Generic;

namespace FENREFEN.Services
{
    /// <summary>
    /// Maps various roles between the various roles of IO channels on the PW Bus
    /// and other things (e.g. fans).
    /// </summary>
    class WelteRiaIORoleMapping
    {
        /// <summary>
        /// Fixed table pairing each fan role with one channel role, searchable by either side;
        /// filled once during type initialization.
        /// </summary>
        static BiDictionary<FanService.FanRole, WelteRiaIOChannelRole> _fanToIOChannelMapping;
        static BiDictionary<HeaterService.HeaterRole, WelteRiaIOChannelRole> _heaterToIOChannelMapping;

        /// <summary>
        /// Runs before the first use of any member, so both tables are in place before any lookup.
        /// </summary>
        static WelteRiaIORoleMapping()
        {
            CreateFanToIOChannelMapping();
        }

        /// <summary>
        /// Throws KeyNotFoundException for any fan role other than the eight added in the table.
        /// </summary>
        public static WelteRiaIOChannelRole FanToIORole(FanService.FanRole fanRole)
        {
            if ( _fanToIOChannelMapping.TryGetByFirst( fanRole, out WelteRiaIOChannelRole role ) )
                return role;
            else
                throw new KeyNotFoundException($"FanRole does not have corresponding IOChannelRole: {fanRole}");
        }

        /// <summary>
        /// Returns false for any channel not in the fan table, e.g. HeaterInduction1, instead of
        /// throwing.
        /// </summary>
        public static bool TryIORoleToFan(WelteRiaIOChannelRole ioChannelRole, out FanService.FanRole fanRole)
        {
            if ( _fanToIOChannelMapping.TryGetBySecond( ioChannelRole, out fanRole ) )
                return true;
            else
                return false;
        }

        /// <summary>
        /// Only M1Heater, M2Heater and M3Heater resolve; any other heater role throws
        /// KeyNotFoundException.
        /// </summary>
        public static WelteRiaIOChannelRole HeaterToIORole(HeaterService.HeaterRole heaterRole)
        {
            if (_heaterToIOChannelMapping.TryGetByFirst(heaterRole, out WelteRiaIOChannelRole role))
                return role;
            else
                throw new KeyNotFoundException($"HeaterRole does not have corresponding IOChannelRole: {heaterRole}");
        }

        /// <summary>
        /// Returns false for a channel not in the heater table, e.g. Fan1.
        /// </summary>
        public static bool TryIORoleToHeater(WelteRiaIOChannelRole ioChannelRole, out HeaterService.HeaterRole heaterRole)
        {
            if (_heaterToIOChannelMapping.TryGetBySecond(ioChannelRole, out heaterRole))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Builds the heater table as well as the fan table, so both tables are created here.
        /// </summary>
        private static void CreateFanToIOChannelMapping()
        {
            _fanToIOChannelMapping = new BiDictionary<FanService.FanRole, WelteRiaIOChannelRole>();
            // Fan roles take Fan1 through Fan8 in the order added, one channel per role.
            _fanToIOChannelMapping.Add(FanService.FanRole.M1Fans, WelteRiaIOChannelRole.Fan1);
            _fanToIOChannelMapping.Add(FanService.FanRole.M1RearFans, WelteRiaIOChannelRole.Fan2);
            _fanToIOChannelMapping.Add(FanService.FanRole.M1SideFans, WelteRiaIOChannelRole.Fan3);
            _fanToIOChannelMapping.Add(FanService.FanRole.M2Fans, WelteRiaIOChannelRole.Fan4);
            _fanToIOChannelMapping.Add(FanService.FanRole.M3Fans, WelteRiaIOChannelRole.Fan5);
            _fanToIOChannelMapping.Add(FanService.FanRole.M1HeaterFans, WelteRiaIOChannelRole.Fan6);
            _fanToIOChannelMapping.Add(FanService.FanRole.M2HeaterFans, WelteRiaIOChannelRole.Fan7);
            _fanToIOChannelMapping.Add(FanService.FanRole.M3HeaterFans, WelteRiaIOChannelRole.Fan8);

            _heaterToIOChannelMapping = new BiDictionary<HeaterService.HeaterRole, WelteRiaIOChannelRole>();
            // Each heater role gets the induction channel with the same number as its M prefix.
            _heaterToIOChannelMapping.Add(HeaterService.HeaterRole.M1Heater, WelteRiaIOChannelRole.HeaterInduction1);
            _heaterToIOChannelMapping.Add(HeaterService.HeaterRole.M2Heater, WelteRiaIOChannelRole.HeaterInduction2);
            _heaterToIOChannelMapping.Add(HeaterService.HeaterRole.M3Heater, WelteRiaIOChannelRole.HeaterInduction3);
        }
    }
}

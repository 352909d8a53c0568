/*
 * Maps each FanRole to a display name, preset for the mirror, side, rear, heatsink and cabinet fan
 * roles. Set adds or changes one entry, and ToName falls back to the enum's own text for any role
 * without an entry.
 */
using System.Collections.Generic;

namespace FENREFEN.Services.FanService
{
    public class FanRoleNames
    {
        private Dictionary<FanRole, string> _roleToName = new Dictionary<FanRole, string>();

        public FanRoleNames()
        {
            Set(FanRole.M1Fans, "Primary mirror");
            Set(FanRole.M1RearFans, "Rear");
            Set(FanRole.M1SideFans, "Side");
            Set(FanRole.M2Fans, "Secondary mirror");
            Set(FanRole.M3Fans, "M3 mirror");
            Set(FanRole.M1HeaterFans, "M1 Heatsink");
            Set(FanRole.M2HeaterFans, "M2 Heatsink");
            Set(FanRole.M3HeaterFans, "M3 Heatsink");
            Set(FanRole.Cabinet, "Cabinet");
        }

        public void Set(FanRole role, string name)
        {
            // Indexer assignment replaces a name that is already set instead of throwing on a
            // duplicate role.
            _roleToName[role] = name;
        }

        public string ToName(FanRole role)
        {
            if (_roleToName.TryGetValue(role, out string name))
            {
                return name;
            }
            return role.ToString();
        }
    }
}

/*
 * Holds display names for HeaterRole values, preset for three mirror heaters. Set adds or replaces
 * a name, and ToName returns it or falls back to the enum's name.
 */
using System.Collections.Generic;

namespace FENREFEN.Services.HeaterService
{
    public class HeaterRoleNames
    {
        private Dictionary<HeaterRole, string> _roleToName = new Dictionary<HeaterRole, string>();

        public HeaterRoleNames()
        {
            Set(HeaterRole.M1Heater, "Primary mirror");
            Set(HeaterRole.M2Heater, "Secondary mirror");
            Set(HeaterRole.M3Heater, "M3 mirror");
        }

        public void Set(HeaterRole role, string name)
        {
            _roleToName[role] = name;
        }

        public string ToName(HeaterRole role)
        {
            // A role with no entry still gets a usable label.
            if (_roleToName.TryGetValue(role, out string name))
            {
                return name;
            }
            return role.ToString();
        }
    }
}

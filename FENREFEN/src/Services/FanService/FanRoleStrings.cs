/*
 * Static lookup tables give each fan role a display name and a short text ID; the static
 * constructor fills them once, before first use. The ID table works both ways, so FromID("m1rear")
 * gives M1RearFans and ToID(M1RearFans) gives "m1rear".
 */
using TalviRen.Datastruct;
using System.Collections.Generic;

namespace FENREFEN.Services.FanService
{
	public class FanRoleStrings
	{
		private static Dictionary<FanRole, string> _roleToName;
		private static BiDictionary<FanRole, string> _roleToID;

		static FanRoleStrings()
		{
			_roleToName = new Dictionary<FanRole, string>();
			_roleToID = new BiDictionary<FanRole, string>();
			Set(FanRole.M1Fans, "Primary mirror", "m1");
			Set(FanRole.M1RearFans, "Rear", "m1rear");
			Set(FanRole.M1SideFans, "Side", "m1side");
			Set(FanRole.M2Fans, "Secondary mirror", "m2");
			Set(FanRole.M3Fans, "M3 mirror", "m3");
			Set(FanRole.M1HeaterFans, "M1 Heatsink", "m1heaters");
			Set(FanRole.M2HeaterFans, "M2 Heatsink", "m2heaters");
			Set(FanRole.M3HeaterFans, "M3 Heatsink", "m3heaters");
			Set(FanRole.Cabinet, "Cabinet", "cabinet");
		}

		private static void Set(FanRole role, string name, string id)
		{
			_roleToName[role] = name;
			_roleToID.Add(role, id);
		}

		public static string ToName(FanRole role)
		{
			// Roles missing from the table fall back to role.ToString(), so some name is always
			// returned.
			if (_roleToName.TryGetValue(role, out string name))
			{
				return name;
			}
			else
			{
				return role.ToString();
			}
		}

		public static string ToID(FanRole role)
		{
			// Roles not registered above, such as Unknown, get the fixed "not_found" marker rather
			// than null.
			if (_roleToID.TryGetByFirst(role, out string id))
			{
				return id;
			}
			else
			{
				return "not_found";
			}
		}

		public static FanRole FromID(string id)
		{
			// An unregistered ID, such as "m4", maps to FanRole.Unknown instead of failing.
			if (_roleToID.TryGetBySecond(id, out FanRole role))
			{
				return role;
			}
			else
			{
				return FanRole.Unknown;
			}
		}
	}
}

/*
 * Static lookup tables give each heater role a display name and a short two-way text ID, filled
 * once by the static constructor. ToName falls back to role.ToString(), ToID to "not_found" and
 * FromID to Unknown, e.g. FromID("m2") gives M2Heater while FromID("m4") gives Unknown.
 */
using TalviRen.Datastruct;
using System.Collections.Generic;

namespace FENREFEN.Services.HeaterService
{
	public class HeaterRoleStrings
	{
		private static Dictionary<HeaterRole, string> _roleToName;
		private static BiDictionary<HeaterRole, string> _roleToID;

		static HeaterRoleStrings()
		{
			_roleToName = new Dictionary<HeaterRole, string>();
			_roleToID = new BiDictionary<HeaterRole, string>();
			Set(HeaterRole.M1Heater, "Primary mirror", "m1");
			Set(HeaterRole.M2Heater, "Secondary mirror", "m2");
			Set(HeaterRole.M3Heater, "M3 mirror", "m3");
		}

		private static void Set(HeaterRole role, string name, string id)
		{
			_roleToName[role] = name;
			_roleToID.Add(role, id);
		}

		public static string ToName(HeaterRole role)
		{
			if (_roleToName.TryGetValue(role, out string name))
			{
				return name;
			}
			else
			{
				return role.ToString();
			}
		}

		public static string ToID(HeaterRole role)
		{
			if (_roleToID.TryGetByFirst(role, out string id))
			{
				return id;
			}
			else
			{
				return "not_found";
			}
		}

		public static HeaterRole FromID(string id)
		{
			if (_roleToID.TryGetBySecond(id, out HeaterRole role))
			{
				return role;
			}
			else
			{
				return HeaterRole.Unknown;
			}
		}
	}
}

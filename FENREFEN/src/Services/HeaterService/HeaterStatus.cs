/*
 * Holds the power setting for one heater role, with IsOn derived from it rather than stored. Clone
 * is a memberwise copy, so changing PowerPercent on the copy leaves the original untouched.
 */
using System.Text;

namespace FENREFEN.Services.HeaterService
{
	public class HeaterStatus
	{
		// Heater Identifier
		public readonly HeaterRole Role;
		// Heater power, 0-100%
		public int PowerPercent = 0;
		public HeaterStatus(HeaterRole role)
		{
			Role = role;
		}

		/// <summary>
		/// Any positive power counts as on: 0 gives false and 1 gives true.
		/// </summary>
		public bool IsOn { get => PowerPercent > 0; }

		public HeaterStatus Clone()
		{
			return (HeaterStatus)MemberwiseClone();
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			var Add = new System.Action<string, object>((name, value) => sb.AppendLine($"{name}: {value}"));
			Add("Role", Role);
			Add("IsOn", IsOn);
			Add("PowerPercent", PowerPercent);
			return sb.ToString();
		}
	}
}

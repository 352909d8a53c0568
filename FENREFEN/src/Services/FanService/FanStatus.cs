/*
 * Holds the on/off state for one fan role. Clone is a memberwise copy, so changing IsOn on the
 * copy leaves the original untouched. ToString writes one "Name: value" line per field.
 */
using System.Text;

namespace FENREFEN.Services.FanService
{
	public class FanStatus
	{
		// Fan Identifier
		public readonly FanRole Role;
		// Whether this fan is on
		public bool IsOn = false;

		public FanStatus(FanRole role)
		{
			Role = role;
		}

		public FanStatus Clone()
		{
			return (FanStatus)MemberwiseClone();
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			var Add = new System.Action<string, object>((name, value) => sb.AppendLine($"{name}: {value}"));
			Add("Role", Role);
			Add("IsOn", IsOn);
			return sb.ToString();
		}
	}
}

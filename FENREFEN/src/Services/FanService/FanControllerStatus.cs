using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FENREFEN.Services.FanService
{
	/// <summary>
	/// A fan system that can contain multiple types of fan
	/// </summary>
	public class FanControllerStatus : PublishableStatus<FanControllerStatus>
	{
		// Fans actually included in the system
		private Dictionary<FanRole, FanStatus> _fans = new Dictionary<FanRole, FanStatus>();
		public bool IsConnected { get; set; }

		/// <summary>
		/// Returns a new list on each call, so adding to or removing from it never changes the set
		/// of allocated fans.
		/// </summary>
		public List<FanStatus> Fans { get => _fans.Values.ToList(); }

		public FanControllerStatus(object locker) : base(locker)
		{
		}

		public bool HasFanRole(FanRole role)
		{
			// Fans are keyed by role, so at most one fan exists per role.
			return Fans
				.Where(x => x.Role == role)
				.Any();
		}

		public FanStatus GetByRole(FanRole role)
		{
			if (_fans.TryGetValue(role, out FanStatus status))
			{
				return status;
			}
			else
			{
				// Callers must handle null for a role that was never allocated.
				return null;
			}
		}

		// Create (or get if already exists) a module for the fan, so that it is
		// allocated to a given port and can be controlled.
		public FanStatus Allocate(FanRole role)
		{
			// Allocating the same role twice returns the first instance and never replaces it.
			if (!_fans.TryGetValue(role, out FanStatus status))
			{
				status = new FanStatus(role);
				_fans[role] = status;
			}
			return status;
		}

		// Make a new copy with its own fan dictionary
		public override FanControllerStatus Clone()
		{
			// The copy gets its own dictionary and its own FanStatus objects.
			FanControllerStatus status = (FanControllerStatus)MemberwiseClone();

			status._fans = new Dictionary<FanRole, FanStatus>();
			foreach (var item in _fans)
			{
				var key = item.Key;
				var value = item.Value;
				status._fans[key] = value.Clone();
			}
			return status;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			List<FanStatus> dun = _fans.Values.ToList();
			foreach (var val in dun)
			{
				sb.AppendLine(val.ToString() ?? "");
			}
			return sb.ToString();
		}

	}
}

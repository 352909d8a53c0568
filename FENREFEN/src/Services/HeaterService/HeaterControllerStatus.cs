using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FENREFEN.Services.HeaterService
{
	/// <summary>
	/// A heater system that can contain multiple types of heater
	/// </summary>
	public class HeaterControllerStatus : PublishableStatus<HeaterControllerStatus>
	{
		// Heaters actually included in the system
		private Dictionary<HeaterRole, HeaterStatus> _heaters = new Dictionary<HeaterRole, HeaterStatus>();
		public bool IsConnected { get; set; }

		/// <summary>
		/// Returns a new list on each call; changes to it never affect the allocated heaters.
		/// </summary>
		public List<HeaterStatus> Heaters { get => _heaters.Values.ToList(); }

		public HeaterControllerStatus(object locker) : base(locker)
		{
		}

		public bool HasHeaterRole(HeaterRole role)
		{
			return Heaters
				.Where(x => x.Role == role)
				.Any();
		}
		
		public HeaterRole[] Roles()
		{
			// Order follows the dictionary and is not guaranteed to be stable.
			return Heaters
				.Select(x => x.Role)
				.ToArray();
		}

		/// <summary>
		/// Returns null when no heater has this role.
		/// </summary>
		public HeaterStatus GetHeater(HeaterRole role)
		{
			return Heaters
				.Where(x => x.Role == role)
				.FirstOrDefault();
		}

		// Create (or get if already exists) a module for the heater, so that it is
		// allocated to a given port and can be controlled.
		public HeaterStatus Allocate(HeaterRole role)
		{
			// Allocating the same role twice returns the first instance and never replaces it.
			if (!_heaters.TryGetValue(role, out HeaterStatus status))
			{
				status = new HeaterStatus(role);
				_heaters[role] = status;
			}
			return status;
		}

		// Make a new copy with its own heater dictionary
		public override HeaterControllerStatus Clone()
		{
			// The copy gets its own dictionary and its own HeaterStatus objects.
			HeaterControllerStatus status = (HeaterControllerStatus)MemberwiseClone();

			status._heaters = new Dictionary<HeaterRole, HeaterStatus>();
			foreach (var item in _heaters)
			{
				var key = item.Key;
				var value = item.Value;
				status._heaters[key] = value.Clone();
			}
			return status;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			List<HeaterStatus> dun = _heaters.Values.ToList();
			foreach (var val in dun)
			{
				sb.AppendLine(val.ToString() ?? "");
			}
			return sb.ToString();
		}

	}
}

/*
 * A thin wrapper that forwards connection, status reads and per-fan switching to the injected fan
 * service. SetAllFans reads a status snapshot first and switches only the roles that snapshot
 * lists, with one SetFan call each; an empty status switches nothing.
 */
using TalviRen.Hardware.Solvavo;

namespace FENREFEN.Services.FanService
{
	/** Interface know by the main system
	 */
	public class FanInterface
	{
		private readonly IFanService _service;

		public FanInterface(IFanService service)
		{
			_service = service;
		}
		public void Connect() => _service.Connect();

		public void Disconnect() => _service.Disconnect();

		public FanControllerStatus GetStatus()
		{
			return _service.Fans_GetStatus();
		}

		public void SetFan(FanRole role, bool isOn)
		{
			_service.Fans_SetFan(role, isOn);
		}

		public void SetAllFans(bool isOn)
		{
			FanControllerStatus status = GetStatus();
			foreach (var fanStatus in status.Fans)
			{
				SetFan(fanStatus.Role, isOn);
			}
		}
	}
}

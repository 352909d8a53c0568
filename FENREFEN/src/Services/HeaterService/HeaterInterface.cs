/*
 * A thin wrapper that forwards connection, status reads and power changes to the injected heater
 * service. SetPower passes the percentage through unchanged; no range check happens here.
 */
using TalviRen.Hardware.Solvavo;

namespace FENREFEN.Services.HeaterService
{
	/** Interface know by the main system
	 */
	public class HeaterInterface
	{
		private readonly IHeaterService _service;

		public HeaterInterface(IHeaterService service)
		{
			_service = service;
		}
		public void Connect() => _service.Connect();

		public void Disconnect() => _service.Disconnect();

		public HeaterControllerStatus GetStatus()
		{
			return _service.Heaters_GetStatus();
		}

		public void SetPower(HeaterRole role, int power0to100)
		{
			_service.Heaters_SetPower(role, power0to100);
		}
	}
}

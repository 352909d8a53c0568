/*
 * Temperature sensor roles and a read-only contract: unlike the fan and heater services, it
 * reports IsConnected and has no setters.
 */
namespace FENREFEN.Services.TemperatureService
{
	public enum TempSensorRole
	{
		Unknown,
		Ambient,
		M1Mirror,
		M2Mirror,
		M3Mirror,
		Backplate,
		M1Heater,
		M2Heater,
		M3Heater,
		OtaControllerPcb,
		BaseControllerPcb,
		BackplatePcb
	}

	public interface ITemperatureService
	{
		bool IsConnected { get; }
		void Connect();
		void Disconnect();
		TempControllerStatus Temps_GetStatus();
	}
}

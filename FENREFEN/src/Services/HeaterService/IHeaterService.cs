/*
 * Names each heater by role; the service connects, reads status and sets an integer power for one
 * role at a time.
 */
namespace FENREFEN.Services.HeaterService
{
	public enum HeaterRole
	{
		Unknown,
		M1Heater,
		M2Heater,
		M3Heater,
		CableTrayHeater,
		AzmReadHeadHeater,
		AltReadHeadHeater,
		Rot1ReadHeadHeater,
		Rot2ReadHeadHeater,
		ShutterActuatorHeater
	}

	public interface IHeaterService
	{
		void Connect();
		void Disconnect();
		HeaterControllerStatus Heaters_GetStatus();
		void Heaters_SetPower(HeaterRole role, int power0to100);
	}
}

/*
 * Names fan groups by role; the service connects, reads status, and switches one role on or off.
 */
namespace FENREFEN.Services.FanService
{
	public enum FanRole
	{
		Unknown,
		M1Fans,
		M1RearFans,
		M1SideFans,
		M2Fans,
		M3Fans,
		M1HeaterFans,
		M2HeaterFans,
		M3HeaterFans,
		Cabinet
	}

	public interface IFanService
	{
		void Connect();
		void Disconnect();
		FanControllerStatus Fans_GetStatus();
		void Fans_SetFan(FanRole role, bool isOn);
	}
}

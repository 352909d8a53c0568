/*
 * Mode choices for temperature control; only fans can be forced on.
 */
using System.Windows.Forms;
using FENREFEN.Settings;

namespace FENREFEN.Services.TempManager
{
	public enum HeaterMode
	{
		Off,
		Regulate
	}

	public enum FanMode
	{
		Off,
		On,
		Regulate
	}
}

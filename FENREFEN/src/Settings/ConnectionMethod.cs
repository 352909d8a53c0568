
/*
 * Three transport choices: USB autodetect, Ethernet or serial.
 */
namespace FENREFEN.Settings
{
	public enum ConnectionMethod
	{
		USBAutodetect,
		Ethernet,
		Serial
	}
}

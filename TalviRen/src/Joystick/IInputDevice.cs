/*
 * Reports what kind of device an input is and gives it a text label.
 */
namespace TalviRen.Joystick
{
	public interface IInputDevice
	{
		InputDeviceType DeviceType { get; }
		string Description { get; }
	}
}

/*
 * Names three input device categories, numbered 0 to 2 in order.
 */
namespace TalviRen.Joystick {
	public enum InputDeviceType {
		Keyboard,
		Mouse,
		Hid
	}            
}

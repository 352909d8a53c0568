using System.Collections.Generic;

namespace TalviRen.Joystick
{
	/// <summary>
	/// One joystick as its driver last polled it: axes from -1 to 1 and button states, each by
	/// index.
	/// </summary>
	public class JoystickDevice : IInputDevice
	{
		public JoystickDevice(string description, int numAxes, int numButtons)
		{
			Description = description;
			Axis = new float[numAxes];
			Button = new bool[numButtons];
		}

		public IList<float> Axis { get; private set; }
		public IList<bool> Button { get; private set; }
		public string Description { get; private set; }
		public InputDeviceType DeviceType { get { return InputDeviceType.Hid; } }
	}
}

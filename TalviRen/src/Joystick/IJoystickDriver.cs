/*
 * Gives callers the list of joystick devices that a driver exposes.
 */
using System.Collections.Generic;
												   
namespace TalviRen.Joystick
{
	public interface IJoystickDriver 
	{
		IList<JoystickDevice> Joysticks { get; }
	}
} 

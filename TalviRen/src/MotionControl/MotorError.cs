/*
 * Motor error codes, with zero for none and 1 to 3 for specific errors.
 */
namespace TalviRen.MotionControl {
	public enum MotorError {
		MOTOR_ERROR_NONE = 0,
		MOTOR_ERROR_OVERCURRENT = 1,
		MOTOR_ERROR_POSITION = 2,
		MOTOR_ERROR_INVALID_PROTECTION_SETTINGS = 3
	}
}

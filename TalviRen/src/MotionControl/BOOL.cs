/*
 * Two-valued flag, with FALSE as 0 and TRUE as 1.
 */
namespace TalviRen.MotionControl {
	public enum BOOL {
		FALSE = 0,
		TRUE = 1
	}
}

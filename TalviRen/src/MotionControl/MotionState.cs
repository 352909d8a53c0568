/*
 * Moving and ProfilerGoto both equal MS_GOTO, and Done and EncoderPositionMove both equal
 * MS_GOTO_FINISHED.
 */
namespace TalviRen.MotionControl {
	public enum MotionState {
		MS_ERROR = 0,
		MS_STOPPED = 1,
		MS_STOPPING = 2,
		MS_GOTO = 3,
		MS_GOTO_FINISHED = 4,
		NotMoving = MS_STOPPED,
		Moving = MS_GOTO,
		ProfilerGoto = MS_GOTO,
		Done = MS_GOTO_FINISHED,
		EncoderPositionMove = MS_GOTO_FINISHED
	}
}

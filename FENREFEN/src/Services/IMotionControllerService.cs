/*
 * Motion-control contract: connect the controller, check it or a single axis for a link, then
 * home, move, jog, stop or couple axes addressed by AxisRole.
 */
using System;

namespace FENREFEN.Services
{
	internal enum PositionSavedState
	{
		NotApplicable,
		NotSaved,
		Saved
	}

	internal interface IMotionControllerService
	{
		bool IsConnected { get; }
		bool IsAxisConnected(AxisRole axisRole);
		IAxisCollection<MotionControllerAxis> Axis { get; }

		void Connect();
		void Disconnect();

		/// <summary>
		/// Each int-index overload below has an AxisRole twin, and the attribute message names the
		/// replacement to call.
		/// </summary>
		[Obsolete("Use MotionController_FindHome with AxisRole")]
		void MotionController_FindHome(int axisIndex);
		[Obsolete("Use MotionController_Goto with AxisRole")]
		void MotionController_Goto(int axisIndex, double targetDegsOrMicrons);
		[Obsolete("Use MotionController_Jog with AxisRole")]
		void MotionController_Jog(int axisIndex,  double degsOrMicronsPerSec);
		[Obsolete("Use MotionController_Stop with AxisRole")]
		void MotionController_Stop(int axisIndex);

		void MotionController_FindHome(AxisRole axisRole);
		void MotionController_Goto(AxisRole axisRole, double targetDegsOrMicrons);
		void MotionController_Jog(AxisRole axisRole, double degsOrMicronsPerSec);
		void MotionController_Stop(AxisRole axisRole);

		/// <summary>
		/// Argument order matters here: the follower comes first and the leader second.
		/// </summary>
		void MotionController_Follow(AxisRole followerAxisRole, AxisRole leaderAxisRole);
	}
}

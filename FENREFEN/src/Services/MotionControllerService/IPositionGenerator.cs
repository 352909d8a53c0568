using TalviRen.Maths;
using System;

namespace FENREFEN.Services.MotionControllerService
{
	// interface for objects that supply position and velocity versus time
	internal interface IPositionGenerator
	{
		/// <summary>
		/// Both position and velocity are returned for the same UTC instant.
		/// </summary>
		void PosVelAtUtcTime(DateTime utc, out Angle pos, out Angle vel);
	}
}

/*
 * Gives typed access to motion axes by role, by named property or by group; T is covariant, so a
 * collection of a derived axis type can be passed where IAxisCollection<MotionControllerAxis> is
 * expected.
 */
using FENREFEN.Settings;
using System;
using System.Collections.Generic;

namespace FENREFEN.Services
{
	// Axes can be accessed by index (legacy 0,1,2,3,4) or via AxisRole (preferred).

	internal interface IAxisCollection<out T> where T:MotionControllerAxis
	{
		[Obsolete]
		T this[int i] { get; }
		T this[AxisRole role] { get; }

		[Obsolete]
		int Length { get; }

		T MountAxis0 { get; }
		T MountAxis1 { get; }
		T Rotator1 { get; }
		T Rotator2 { get; }
		T Focuser1 { get; }
		T Focuser2 { get; }
		T DomeRotation { get; }
		T DomeShutter { get; }
		T DomeWindow { get; }
		IEnumerable<T> All { get; }
		IEnumerable<T> MountAxes { get; }
		IEnumerable<T> RotatorAxes { get; }
		IEnumerable<T> FocuserAxes { get; }
		IEnumerable<T> DomeAxes { get; }
	}
}

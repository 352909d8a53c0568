/*
 * Declares enumerations for mount alignment, camera state, drive rate, equatorial coordinate type
 * and guide direction. None sets explicit values, so each member's number is its zero-based
 * position: GermanPolar is 2 and West is 3.
 */
using System;
using System.Runtime.InteropServices;

namespace TalviRen.ComWrappers.ASCOM
{
	#region Enum's

	// A2.11 AlignmentModes Enum
	public enum AlignmentModes
	{
		AltAz,
		Polar,
		GermanPolar
	}

	// A2.14 CameraStates Enum
	[Guid("D40EB54D-0F0F-406D-B68F-C2A7984235BC")]
	public enum CameraStates
	{
		cameraIdle,
		cameraWaiting,
		cameraExposing,
		cameraReading,
		cameraDownload,
		cameraError
	}

	// A2.15 DriveRates Enum
	public enum DriveRates
	{
		Sidereal,
		Lunar,
		Solar,
		King
	}

	// A2.16 EquatorialCoordinateType Enum
	public enum EquatorialCoordinateType
	{
		Other,
		LocalTopocentric,
		J2000,
		J2050,
		B1950
	}

	#region GuideDirections

	public enum GuideDirections
	{
		North, South, East, West
	}

	#endregion GuideDirections

	#endregion Enum's
}

/*
 * Declares a frame-type enum, a camera event delegate and the COM camera interface. The caller
 * connects and sets exposure, frame, subframe, binning and filter, then calls TakeImage. Progress
 * is followed through IsExposureComplete, the status strings and the CameraEvent callback.
 */
using System;
using System.Runtime.InteropServices;
using TalviRen.SafeComWrapper;

namespace TalviRen.ComWrappers
{
	#region Enums
	/// <summary>
	/// Values start at 1, so a default CcdSoftFrameType is 0 and matches no member.
	/// </summary>
	public enum CcdSoftFrameType
	{
		Light = 1,
		Bias = 2,
		Dark = 3,
		Flag = 4
	}
#endregion Enums

#region ComEvents

	public delegate void CcdSoftCameraEventHandler(int eventId, int whichCcd, string value, int lparam1, int lparam2);

	[ComEvents(typeof(CcdSoftCameraEventSink), "5BD6706A-D2D8-412E-A76D-480FA4491597")]
	public interface ICcdSoftCameraEvents
	{
		event CcdSoftCameraEventHandler CameraEvent;
	}

#endregion ComEvents

#region ComInterfaces

	[ComProgId("CCDSoft.Camera")]
	public interface ICcdSoft_Camera : ICcdSoftCameraEvents, IDisposable
	{
		int Asynchronous { get; set; }

		// Methods

		void TakeImage();

		void Abort();

		void Connect();

		void Disconnect();

		int WidthInPixels { get; }

		int HeightInPixels { get; }

		double Temperature { get; }

		/// <summary>
		/// This is an int rather than a bool, so callers test it against zero.
		/// </summary>
		int IsExposureComplete { get; }

		string ExposureStatus { get; }

		double ExposureTime { get; set; }

		CcdSoftFrameType Frame { get; set; }

		string Status { get; set; }

		int State { get; }

		int Subframe { get; set; }

		int SubframeLeft { get; set; }

		int SubframeTop { get; set; }

		int SubframeRight { get; set; }

		int SubframeBottom { get; set; }
    
		int BinX { get; set; }

		int BinY { get; set; }

		/// <summary>
		/// Filter selection is zero-based; get_szFilterName takes an index among the lNumberFilters
		/// filters.
		/// </summary>
		int FilterIndexZeroBased { get; set; }

		int lNumberFilters { get; }

		string get_szFilterName(int index);
	}

#endregion ComInterfaces
}

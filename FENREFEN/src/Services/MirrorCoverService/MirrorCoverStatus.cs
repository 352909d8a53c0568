/*
 * A snapshot of the mirror cover controller, with four-slot arrays for per-shutter state and axis
 * status. Setters are internal, so only this assembly updates it. The Shutter array reference is
 * fixed, but its slots can still be written.
 */
using TalviRen.Hardware.Solvavo;

namespace FENREFEN.Services.MirrorCoverService
{
	public class MirrorCoverStatus : PublishableStatus<MirrorCoverStatus>
	{
		public MirrorCoverStatus(object locker) : base(locker)
		{
		}

		public bool IsConnected { get; internal set; }
		public ShutterMainState MainBoardState { get; internal set; }
		public ShutterMainOperation MainBoardOperation { get; internal set; }
		public ShutterSingleState[] Shutter { get; } = new ShutterSingleState[4];
		public ShutterAxisStatus[] ShutterStatus { get; internal set; } = new ShutterAxisStatus[4];
		public ShutterOverallState OverallState { get; internal set; }
	}
}

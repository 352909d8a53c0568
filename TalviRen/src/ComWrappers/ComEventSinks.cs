namespace TalviRen.ComWrappers
{
	// The event sinks that the ComEvents attributes name: each raises its interface's event when
	// the COM server calls the source interface's method.

	public class ComAcrServerChannelEventSink : IComAcrServerChannelEvents
	{
		public event DataWaitingEventHandler DataWaiting;
		public void OnDataWaiting() { DataWaiting?.Invoke(); }
	}

	public class CcdSoftCameraEventSink : ICcdSoftCameraEvents
	{
		public event CcdSoftCameraEventHandler CameraEvent;
		public void OnCameraEvent(int eventId, int whichCcd, string value, int lparam1, int lparam2) { CameraEvent?.Invoke(eventId, whichCcd, value, lparam1, lparam2); }
	}

	public class MaximCcdCameraEventSink : IMaximCcdCameraEvents
	{
		public event System.Action<MaximCameraEventCode> Notify;
		public void OnNotify(MaximCameraEventCode code) { Notify?.Invoke(code); }
	}
}

/*
 * Declares a disposable COM application interface with LockApp and Version, and a camera event
 * interface whose Notify event passes a MaximCameraEventCode through a plain Action.
 */
using System;
using TalviRen.SafeComWrapper;

namespace TalviRen.ComWrappers
{
	#region Com Events

	[ComEvents(typeof(MaximCcdCameraEventSink), "F51414E0-71C5-4A46-9EDB-D0EA00438EA5")]
	public interface IMaximCcdCameraEvents
	{
		event Action<MaximCameraEventCode> Notify;
	}

	#endregion Com Events

	#region Com Interfaces

	[ComProgId("Maxim.Application")]
	public interface IMaxim_Application : IDisposable
	{
		bool LockApp { get; set; }

		float Version { get; set; }
	}

	#endregion Com Interfaces
}

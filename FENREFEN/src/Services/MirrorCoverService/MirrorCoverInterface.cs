/*
 * A thin wrapper that forwards each mirror cover command (open, close, stop, fault reset) and each
 * status read to the injected service. It makes one call per method and adds no checks or state of
 * its own.
 */
using TalviRen.Hardware.Solvavo;

namespace FENREFEN.Services.MirrorCoverService
{
	/** Interface know by the main system
	 */
	public class MirrorCoverInterface
	{
		private readonly IMirrorCoverService _service;

		public MirrorCoverInterface(IMirrorCoverService service)
		{
			_service = service;
		}
		public void Connect() => _service.Connect();

		public void Disconnect() => _service.Disconnect();

		public void Open()
		{
			_service.MirrorCover_Open();
		}

		public void Close()
		{
			_service.MirrorCover_Close();
		}

		public void Stop()
		{
			_service.MirrorCover_Stop();
		}

		public void ResetFaults()
		{
			_service.MirrorCover_ResetFaults();
		}

		public MirrorCoverStatus GetStatus()
		{
			return _service.MirrorCover_GetStatus();
		}
	}
}

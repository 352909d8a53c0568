/*
 * Mirror cover contract: connect, poll status, open, close, stop, and clear faults.
 */
namespace FENREFEN.Services.MirrorCoverService
{
	public interface IMirrorCoverService
	{
		void Connect();
		void Disconnect();
		MirrorCoverStatus MirrorCover_GetStatus();
		void MirrorCover_Open();
		void MirrorCover_Close();
		void MirrorCover_Stop();
		void MirrorCover_ResetFaults();
	}
}

/*
 * Port selector contract: connect, read status, move to a numbered port, or stop.
 */
namespace FENREFEN.Services.PortSelectorService
{
	public interface IPortSelectorService
	{
		void Connect();
		void Disconnect();
		PortSelectorStatus PortSelector_GetStatus();
		void PortSelector_GotoPort(int portNumber);
		void PortSelector_Stop();
	}
}

/*
 * Contract for a device that moves between numbered ports, reports which port it is at, and can
 * stop.
 */
namespace FENREFEN.Devices {
	interface IM3PortSelector {
		bool IsConnected { get; }
		M3Status GetStatus();
		void GotoPort(int portNumber);
		void Stop();
	}
}

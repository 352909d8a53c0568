/*
 * Port-selector contract: report connection and status, move to a numbered port, or stop.
 */
namespace FENREFEN.Devices {
    internal interface IBasicM3PortSelector {
        bool IsConnected { get; }

        M3Status GetStatus();
        void GotoPort(int portNumber);
        void Stop();
    }
}

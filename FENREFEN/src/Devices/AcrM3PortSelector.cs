/*
 * Records port-switch and stop requests as public flags and a target number instead of acting on
 * them, and hands back whatever status object LatestStatus currently holds. Connectivity comes
 * from App.Acr.
 */
namespace FENREFEN.Devices
{
    /// <summary>
    /// Port switcher controlled by the ACR
    /// </summary>
    class AcrM3PortSelector : IM3PortSelector
    {
        public M3Status LatestStatus = new M3Status();

        // changes by device thread
        public bool GotoPortRequested;
        public int TargetPortNumber;

        public bool StopRequested;

        public AcrM3PortSelector()
        {
            ResetState();
        }

        /// <summary>
        /// Reports disconnected when App.Acr is null.
        /// </summary>
        public bool IsConnected => App.Acr?.IsConnected ?? false;

        public void GotoPort(int portNumber)
        {
            TargetPortNumber = portNumber;
            GotoPortRequested = true;
        }
        public void Stop()
        {
            StopRequested = true;
        }
        public M3Status GetStatus()
        {
            return LatestStatus;
        }
        public void ResetState()
        {
            GotoPortRequested = false;
            StopRequested = false;
            // Replaces the status object rather than changing it, so objects returned earlier by
            // GetStatus keep their old values.
            LatestStatus = new M3Status();
        }
    }
}

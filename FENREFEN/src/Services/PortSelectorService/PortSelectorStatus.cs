/*
 * Status for a port selector, where a CurrentPort of -1 means it sits between ports.
 */
namespace FENREFEN.Services.PortSelectorService {
    public class PortSelectorStatus : PublishableStatus<PortSelectorStatus> {
        /// <summary>
        /// IsBetweenPorts compares against this value, so no real port can be numbered -1.
        /// </summary>
        public const int NOT_AT_PORT = -1;
        
        public bool Exists { get; set; } = false;
        public bool IsConnected { get; set; }
        public int CurrentPort;
        public string StatusString = "No status";

        public bool IsBetweenPorts => CurrentPort == NOT_AT_PORT;

        public PortSelectorStatus(object locker) :base(locker) {}
    }
}

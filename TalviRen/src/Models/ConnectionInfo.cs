using System;

namespace TalviRen.Models {
    public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting }

    public enum DisconnectReason { NeverConnected, Requested, FailedToConnect, ConnectionLost }

    /// <summary>
    /// A snapshot of a ServiceConnection: its state, and why and with what message it last disconnected.
    /// </summary>
    public class ConnectionInfo {
        public ConnectionInfo(ConnectionState state, DisconnectReason reason, string message) {
            State = state;
            Reason = reason;
            Message = message;
        }

        public ConnectionState State { get; }
        public DisconnectReason Reason { get; }
        public string Message { get; }
    }

    /// <summary>
    /// Counts the changes of what it watches, so a client can poll Version or listen to Changed.
    /// </summary>
    public class ChangeMonitor {
        public long Version { get; private set; }

        public event Action Changed;

        public void Update() {
            Version++;
            Changed?.Invoke();
        }
    }
}

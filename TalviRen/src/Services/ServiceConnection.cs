/*
 * Tracks a service connection for client code and for the side that actually connects. Clients
 * call RequestConnect or RequestDisconnect, which change the state at once and raise a matching
 * flag. The connecting side reads the flags and clears them with the Handling methods. It then
 * reports the outcome through Connected, Disconnected, FailedToConnect or ConnectionLost. Each
 * state change is made under one lock and signals InfoMonitor.
 */
using TalviRen.Models;

namespace TalviRen.Services {
    // Interface

    public interface IServiceConnectionClient {
        void RequestConnect();
        void RequestDisconnect();

        ConnectionInfo Info { get; }
        ChangeMonitor InfoMonitor { get; }
    }

    // Service Connection

    public class ServiceConnection : IServiceConnectionClient {
        private readonly object _locker = new object();

        private ChangeMonitor _infoMonitor = new ChangeMonitor();

        private ConnectionState _state = ConnectionState.Disconnected;
        private DisconnectReason _disconnectReason = DisconnectReason.NeverConnected;
        private string _disconnectMessage = "";

        public ServiceConnection() {}

        /// <summary>
        /// Moves straight to Connecting, so Info reports Connecting before any work starts. A
        /// request made while Disconnecting is accepted, and DisconnectRequested may still be set
        /// at that point.
        /// </summary>
        public void RequestConnect() {
            lock (_locker) {
                // are we already connecting/connected
                if (_state == ConnectionState.Connecting || _state == ConnectionState.Connected) {
                    // ignore request
                    return;
                }
                // otherwise accept request
                ConnectRequested = true;
                _state = ConnectionState.Connecting;
                _infoMonitor.Update();
            }
        }

        /// <summary>
        /// Mirrors RequestConnect: it is accepted from Connecting or Connected. A disconnect while
        /// Connecting leaves ConnectRequested as it was.
        /// </summary>
        public void RequestDisconnect() {
            lock (_locker) {
                // are we already disconnecting/disconnected
                if (_state == ConnectionState.Disconnecting || _state == ConnectionState.Disconnected) {
                    // ignore request
                    return;
                }
                // otherwise accept request
                DisconnectRequested = true;
                _state = ConnectionState.Disconnecting;
                _infoMonitor.Update();
            }
        }

        /// <summary>
        /// Builds a new snapshot under the lock, so the state, reason and message come from one
        /// consistent moment.
        /// </summary>
        public ConnectionInfo Info {
            get {
                lock (_locker) {
                    return new ConnectionInfo(_state, _disconnectReason, _disconnectMessage);
                }
            }
        }

        public ChangeMonitor InfoMonitor {
            get {
                lock (_locker) {
                    return _infoMonitor;
                }
            }
        }

        public bool ConnectRequested { get; private set; }
        public bool DisconnectRequested { get; private set; }

        /// <summary>
        /// Clears only the flag, without changing the state or signalling the monitor. The state
        /// moves only when one of the outcome methods below is called.
        /// </summary>
        public void HandlingConnectRequest() {
            lock (_locker) {
                ConnectRequested = false;
            }
        }

        public void HandlingDisconnectRequest() {
            lock (_locker) {
                DisconnectRequested = false;
            }
        }

        public void Connected() {
            lock (_locker) {
                _state = ConnectionState.Connected;
                _infoMonitor.Update();
            }
        }

        /// <summary>
        /// The reason becomes Requested and the message is emptied, whereas the failure methods
        /// record the message they are given.
        /// </summary>
        public void Disconnected() {
            lock (_locker) {
                _state = ConnectionState.Disconnected;
                _disconnectReason = DisconnectReason.Requested;
                _disconnectMessage = "";
                _infoMonitor.Update();
            }
        }

        public void FailedToConnect(string message) {
            lock (_locker) {
                _state = ConnectionState.Disconnected;
                _disconnectReason = DisconnectReason.FailedToConnect;
                _disconnectMessage = message;
                _infoMonitor.Update();
            }
        }

        /// <summary>
        /// Ends in Disconnected just like FailedToConnect; only the recorded reason differs.
        /// </summary>
        public void ConnectionLost(string message) {
            lock (_locker) {
                _state = ConnectionState.Disconnected;
                _disconnectReason = DisconnectReason.ConnectionLost;
                _disconnectMessage = message;
                _infoMonitor.Update();
            }
        }
    }
}

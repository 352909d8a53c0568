/*
 * Runs a MaxIm DL camera through COM wrappers on a background thread, while other threads control
 * it through a shared proxy object. Clients call the Request methods on the proxy, which only set
 * flags under a lock. The manager's thread polls those flags every 50 ms, advances the connection
 * state machine and does the COM work of connecting, disconnecting and checking the link. Results
 * flow back through the proxy's internal setters, which raise change events on the camera thread
 * after releasing the lock. Nothing acts on any request until Start has been called.
 */
using System;
using System.Threading;
using System.Net.Sockets;

using ValleRa;


using TalviRen.ComWrappers;

namespace TalviRen.Managers {
    // Camera Proxy

    public class CameraProxyException : Exception {
        public CameraProxyException(string message)
            : base(message) {
        }
    }

    /// <summary>
    /// Shared state between client code and the manager thread. Clients see it only through
    /// ICameraProxyClient, while the internal setters and request flags are used by
    /// MaximCameraManager in the same assembly.
    /// </summary>
    public class CameraProxy : ICameraProxyClient {
        // Synchronized data

        internal bool ConnectRequested { get; set; }
        internal bool DisconnectRequested { get; set; }

        /// <summary>
        /// Only records the wish. The manager loop later decides whether to act on it based on
        /// ConnectionState, so a request made while Disconnecting stays pending until that
        /// finishes.
        /// </summary>
        public void RequestConnect() {
            lock (_syncRoot) {
                ConnectRequested = true;
            }
        }

        /// <summary>
        /// The manager loop looks at this flag only in a pass where no connect request is pending,
        /// because connect is checked first.
        /// </summary>
        public void RequestDisconnect() {
            lock (_syncRoot) {
                DisconnectRequested = true;
            }
        }

        private Object _syncRoot = new Object();
        private CameraConnectionState _connectionState = CameraConnectionState.Disconnected;

        public CameraConnectionState ConnectionState {
            get {
                lock (_syncRoot) {
                    return _connectionState;
                }
            }
            // The old and new values are captured inside the lock, but the event is raised outside
            // it, so handlers can read ConnectionState or make requests without blocking on
            // _syncRoot. The event fires even when the new value equals the old one.
            internal set {
                CameraConnectionState oldState, newState;
                lock (_syncRoot) {
                    oldState = _connectionState;
                    newState = value;
                    _connectionState = value;
                }
                if (ConnectionStateChanged != null) {
                    ConnectionStateChanged(oldState, newState);
                }
            }
        }

        public event CameraConnectStateChangedEventHandler ConnectionStateChanged;
        public event ErrorOccurredEventHandler ErrorOccurred;

        private Exception _lastError;

        public Exception LastError {
            get {
                return _lastError;
            }
            // Assigning raises ErrorOccurred on the caller's thread, which for the manager's
            // assignments is the camera thread.
            set {
                _lastError = value;
                if (ErrorOccurred != null) {
                    ErrorOccurred(_lastError);
                }
            }
        }

        // Attributes

        public string DriverVersion { get; internal set; }
        public int CameraXSize { get; internal set; }
        public int CameraYSize { get; internal set; }

        public CameraState CameraState {
            get {
                lock (_syncRoot) {
                    return _cameraState;
                }
            }
            // Follows the same pattern as ConnectionState: the value is swapped under the lock and
            // listeners are notified outside it with the captured pair.
            internal set {
                CameraState oldState, newState;
                lock (_syncRoot) {
                    oldState = _cameraState;
                    newState = value;
                    _cameraState = value;
                }
                if (CameraStateChanged != null) {
                    CameraStateChanged(oldState, newState);
                }
            }
        }

        private CameraState _cameraState = CameraState.Idle;

        public event CameraStateChangedEventHandler CameraStateChanged;

        /// <summary>
        /// Writes every parameter and the flag under one lock so concurrent calls cannot interleave
        /// their fields. A later call overwrites a request that is still pending.
        /// </summary>
        public void RequestExposure(double exposureLengthSeconds, ExposureType exposureType, int binning, int left, int top, int width, int height) {
            lock (_syncRoot) {
                RequestedExposureLengthSeconds = exposureLengthSeconds;
                RequestedExposureType = exposureType;
                RequestedExposureBinning = binning;
                RequestedExposureSubframeLeft = left;
                RequestedExposureSubframeTop = top;
                RequestedExposureSubframeWidth = width;
                RequestedExposureSubframeHeight = height;
                ExposureRequested = true;
            }
        }

        public void RequestAbortExposure() {
            lock (_syncRoot) {
                AbortExposureRequested = true;
            }
        }

        internal bool ExposureRequested { get; set; }
        internal bool AbortExposureRequested { get; set; }
        internal double RequestedExposureLengthSeconds { get; set; }
        internal ExposureType RequestedExposureType { get; set; }
        internal int RequestedExposureBinning { get; set; }
        internal int RequestedExposureSubframeLeft { get; set; }
        internal int RequestedExposureSubframeTop { get; set; }
        internal int RequestedExposureSubframeWidth { get; set; }
        internal int RequestedExposureSubframeHeight { get; set; }
    }

    // Camera State

    public enum CameraConnectionState {
        Disconnected,
        Connecting,
        Connected,
        Disconnecting,
        /// <summary>
        /// The manager treats all three error states like Disconnected: a connect request moves
        /// them to Connecting, and a disconnect request is consumed with no action.
        /// </summary>
        ErrorUnableToConnect,
        ErrorConnectionLost,
        ErrorUnableToDisconnect
    }

    public enum CameraState {
        Idle,
        PreparingExposure,
        Exposing,
        Reading,
        ImageReady,
        Error
    }

    // Client Interface

    public delegate void CameraConnectStateChangedEventHandler(CameraConnectionState oldState, CameraConnectionState newState);
    public delegate void CameraStateChangedEventHandler(CameraState oldState, CameraState newState);
    public delegate void ErrorOccurredEventHandler(Exception ex);

    public interface ICameraProxyClient {
        void RequestConnect();
        void RequestDisconnect();

        //--

        void RequestExposure(double exposureLengthSeconds, ExposureType exposureType, int binning, int left, int top, int width, int height);
        void RequestAbortExposure();

        //--

        string DriverVersion { get; }
        int CameraXSize { get; }
        int CameraYSize { get; }

        //--

        CameraConnectionState ConnectionState { get; }
        CameraState CameraState { get; }

        //--

        Exception LastError { get; }

        //--

        event CameraConnectStateChangedEventHandler ConnectionStateChanged;
        event CameraStateChangedEventHandler CameraStateChanged;
        event ErrorOccurredEventHandler ErrorOccurred;
    }

    // MaxIm DL
    public enum ExposureType {
        Light,
        Dark
    }

    // Camera Manager

    public class MaximCameraManager {
        private Thread _cameraThread;
        private CameraProxy _proxy;

        public MaximCameraManager() {
            _proxy = new CameraProxy();
        }

        /// <summary>
        /// The thread is a background thread, so it does not keep the process alive once the
        /// foreground threads end.
        /// </summary>
        public void Start() {
            _cameraThread = new Thread(new ThreadStart(CameraManagerThread));
            _cameraThread.IsBackground = true;
            _cameraThread.Start();
        }

        public ICameraProxyClient CameraProxy {
            get {
                return _proxy;
            }
        }

        /// <summary>
        /// Repeats the loop with a 50 ms pause until an exception escapes it. That exception is
        /// published through LastError and the thread then ends, so later requests are no longer
        /// processed.
        /// </summary>
        private void CameraManagerThread() {
            try {
                while (true) {
                    CameraManagerLoop();
                    Thread.Sleep(50);
                }
            } catch (Exception ex) {
                _proxy.LastError = ex;
            }
        }

        private IMaxim_CcdCamera _camera;
        private IMaxim_Application _maximApp;

        /// <summary>
        /// Each pass first turns at most one pending request into a state transition, then does the
        /// work for the resulting state. For example, a connect request while Disconnected moves to
        /// Connecting, and the COM connection is attempted in that same pass.
        /// </summary>
        private void CameraManagerLoop() {
            // Handle connect/disconnect requests

            if (_proxy.ConnectRequested) {
                // A disconnect request is handled only in a pass where ConnectRequested is false,
                // because the else branch is skipped while a connect request is pending.
                switch (_proxy.ConnectionState) {
                    case CameraConnectionState.Disconnected:
                    case CameraConnectionState.ErrorUnableToConnect:
                    case CameraConnectionState.ErrorConnectionLost:
                    case CameraConnectionState.ErrorUnableToDisconnect:
                        _proxy.ConnectionState = CameraConnectionState.Connecting;
                        _proxy.ConnectRequested = false;
                        break;
                    case CameraConnectionState.Connecting:
                        // we are in state connecting, be meek, consume request
                        _proxy.ConnectRequested = false;
                        break;
                    case CameraConnectionState.Connected:
                        // we are in state connected, be meek, consume request
                        _proxy.ConnectRequested = false;
                        break;
                    // Leaving the flag set makes the loop retry the request on a later pass, once
                    // the disconnect work has moved the state out of Disconnecting.
                    case CameraConnectionState.Disconnecting:
                        // we are are state disconnecting, be meek, don't consume
                        break;
                }
            } else if (_proxy.DisconnectRequested) {
                switch (_proxy.ConnectionState) {
                    case CameraConnectionState.Disconnected:
                        // we are in state disconnected, be meek, consume request
                        _proxy.DisconnectRequested = false;
                        break;
                    // The request stays pending. The Connecting work below finishes in this same
                    // pass, so the next pass sees Connected or ErrorUnableToConnect and handles
                    // the request from there.
                    case CameraConnectionState.Connecting:
                        // we are are state connecting, be meek, don't consume
                        break;
                    case CameraConnectionState.Connected:
                        _proxy.ConnectionState = CameraConnectionState.Disconnecting;
                        _proxy.DisconnectRequested = false;
                        break;
                    case CameraConnectionState.Disconnecting:
                        // we are in state disconnecting, be meek, consume request
                        _proxy.DisconnectRequested = false;
                        break;
                    case CameraConnectionState.ErrorUnableToConnect:
                    case CameraConnectionState.ErrorConnectionLost:
                    case CameraConnectionState.ErrorUnableToDisconnect:
                        // error states count as disconnected, be meek, consume request
                        _proxy.DisconnectRequested = false;
                        break;
                }
            }

            // Handle connected and disconnected?

            if (_proxy.ConnectionState == CameraConnectionState.Connecting) {
                // Any exception during creation or setup disposes whichever wrappers already exist
                // and nulls both fields. A later connect attempt therefore starts from scratch.
                try {
                    _maximApp = SafeComWrapper.ComClass<IMaxim_Application>.Create();
                    _maximApp.LockApp = true;

                    _camera = SafeComWrapper.ComClass<IMaxim_CcdCamera>.Create();

                    // The version and sizes are copied into the proxy so clients can read them
                    // without touching the COM objects owned by this thread.
                    _proxy.DriverVersion = String.Format("MaxIm DL {0}", _maximApp.Version);
                    _proxy.CameraXSize = _camera.CameraXSize;
                    _proxy.CameraYSize = _camera.CameraYSize;

                    _camera.LinkEnabled = true;
                    _camera.DisableAutoShutdown = true;
                    
                    // This is reached only after every step above succeeded, so Connected means
                    // both wrapper fields are non-null.
                    _proxy.ConnectionState = CameraConnectionState.Connected;
                } catch (Exception ex) {
                    if (_camera != null) {
                        _camera.Dispose();
                        _camera = null;
                    }
                    if (_maximApp != null) {
                        _maximApp.Dispose();
                        _maximApp = null;
                    }
                    _proxy.ConnectionState = CameraConnectionState.ErrorUnableToConnect;
                    // LastError is set after the state change, so ConnectionStateChanged listeners
                    // are notified before ErrorOccurred listeners.
                    _proxy.LastError = ex;
                }
            } else if (_proxy.ConnectionState == CameraConnectionState.Disconnecting) {
                // The link is disabled before the camera wrapper is disposed. An exception in any
                // step ends in ErrorUnableToDisconnect, from which a new connect request is
                // accepted.
                try {
                    _camera.LinkEnabled = false;
                    _camera.Dispose();
                    _camera = null;

                    _maximApp.Dispose();
                    _maximApp = null;

                    _proxy.ConnectionState = CameraConnectionState.Disconnected;
                } catch (Exception ex) {
                    _proxy.ConnectionState = CameraConnectionState.ErrorUnableToDisconnect;
                    _proxy.LastError = ex;
                }
            } else if (_proxy.ConnectionState == CameraConnectionState.Connected) {
                // Checking link to ccd camera

                try {
                    // A status of NotLinked or Error counts as a lost connection, which takes the
                    // manager out of the Connected branch until a new connect request arrives.
                    if (_camera.CameraStatus == MaximCameraStatus.NotLinked || _camera.CameraStatus == MaximCameraStatus.Error) {
                        _proxy.ConnectionState = CameraConnectionState.ErrorConnectionLost;
                    } else {
                        if (_proxy.ExposureRequested) {
                            if (_proxy.CameraState == CameraState.Idle) {
                            }
                        }
                    }
                } catch (Exception ex) {
                    // A COM failure while reading the status also counts as a lost connection, and
                    // the exception is reported through LastError.
                    _proxy.ConnectionState = CameraConnectionState.ErrorConnectionLost;
                    _proxy.LastError = ex;
                }
            }
        }
    }
}

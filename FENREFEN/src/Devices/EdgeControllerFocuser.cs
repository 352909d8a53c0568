/*
 * Reads the focuser's state from the edge controller over HTTP and sends it goto and stop
 * requests. Connect and GetStatus both go through ReadFocuserStatus; the other members never read
 * the status. The connected flag gates only GetStatus: Goto and Stop post whatever its value.
 * ControllerSettings must be set before any call that reaches the controller.
 */
using System;
using FENREFEN.EdgeController;
using FENREFEN.Settings.Devices.Controllers;

namespace FENREFEN.Devices
{
    /// <summary>
    /// The focuser of an edge controller, reached through its HTTP API (EdgeControllerClient):
    /// GET v1/status/components for the status, POST v1/focuser/move-to-position for a goto,
    /// POST v1/focuser/stop for a stop.
    /// </summary>
    class EdgeControllerFocuser : IBasicFocuser
    {
        public const string StatusRoute = "v1/status/components";
        public const string MoveRoute = "v1/focuser/move-to-position";
        public const string StopRoute = "v1/focuser/stop";

        /// <summary>
        /// Set by Connect, cleared by Disconnect and by a failed status read in GetStatus.
        /// </summary>
        bool _isConnected = false;

        public EdgeControllerSettings ControllerSettings { get; set; }

        public bool IsConnected { get => _isConnected; }

        public bool HasOwnConnection { get => true; }

        public string Name { get => "Edge Controller Focuser"; }

        /// <summary>
        /// Reads the status once; connected when the controller answers and reports its focuser
        /// connected.
        /// </summary>
        public void Connect()
        {
            // If the read throws, the exception reaches the caller and the flag keeps its earlier
            // value.
            _isConnected = ReadFocuserStatus().Connected;
            if (!_isConnected)
            {
                throw new InvalidOperationException("Edge controller reports its focuser not connected");
            }
        }

        public void Disconnect()
        {
            _isConnected = false;
        }

        public void EnableDisableDrive(bool enable)
        {
            // The edge controller enables its focuser drive itself.
        }

        public BasicFocuserStatus GetStatus()
        {
            // While disconnected, no request is made and an all-default status is returned.
            if (!_isConnected)
            {
                return new BasicFocuserStatus();
            }
            V1StatusComponentsResponseFocuserStatus focuserStatus;
            try
            {
                focuserStatus = ReadFocuserStatus();
            }
            catch (Exception ex)
            {
                // A controller that stops answering is a lost connection, as with the other focusers.
                _isConnected = false;
                // The error is returned in the status, not thrown, and later calls return the
                // empty status until Connect succeeds again.
                return new BasicFocuserStatus { ErrorMessage = ex.Message };
            }
            // Position is 0.0 when the controller sends no position block.
            return new BasicFocuserStatus
            {
                IsEnabled = focuserStatus.Connected,
                IsGotoInProgress = focuserStatus.Moving,
                Position = focuserStatus.Position?.ZAxisMicrons ?? 0.0
            };
        }

        public void Goto(double pos)
        {
            // The position is passed on as given, with no unit conversion, and errors from the
            // post reach the caller.
            var move = new V1FocuserMoveToPosition { Position = pos };
            EdgeControllerClient.Post(ControllerSettings.IPAddress, MoveRoute, EdgeControllerClient.SerializeJson(move), ControllerSettings.BearerToken);
        }

        public void Stop()
        {
            EdgeControllerClient.Post(ControllerSettings.IPAddress, StopRoute, "", ControllerSettings.BearerToken);
        }

        public void FindHome()
        {
            throw new NotSupportedException("The edge controller focuser has no find-home command");
        }

        public void Jog(double micronsPerSec)
        {
            throw new NotSupportedException("The edge controller focuser has no jog command");
        }

        V1StatusComponentsResponseFocuserStatus ReadFocuserStatus()
        {
            var json = EdgeControllerClient.Get(ControllerSettings.IPAddress, StatusRoute, bearerToken: ControllerSettings.BearerToken);
            // A reply without a focuser block throws here: Connect passes this on, while GetStatus
            // treats it as a lost connection.
            var status = EdgeControllerClient.DeserializeJson<V1StatusComponentsResponse>(json).FocuserStatus;
            if (status == null)
            {
                throw new InvalidOperationException("Edge controller status has no focuser");
            }
            return status;
        }
    }
}

/*
 * Connects the HTTP server to focuser 0 without a GUI. Goto, stop and enable/disable events from
 * the server are forwarded to the focuser, and Iterate copies the focuser's connection and status
 * back into the server's properties. RegisterHttpServerEvents must be called once to hook the
 * events, and Iterate repeatedly to keep the server's values current. Each action is skipped
 * without error when no focuser exists.
 */
using System;
using NLog;
using FENREFEN.Devices;

namespace FENREFEN.Headless
{
    public class HeadlessFocusControl
    {
        private Logger _logger;

        public HeadlessFocusControl()
        {
            _logger = LogManager.GetLogger("FENREFEN.Focuser");
        }

        /// <summary>
        /// Calling this twice subscribes each handler twice, so every request would then run twice.
        /// </summary>
        public void RegisterHttpServerEvents()
        {
            // Turn "Goto" events from the HTTP server into goto commands
            App.HttpServer.FocuserGotoReceived += pos => Goto(pos);
            App.HttpServer.FocuserStopReceived += () => Stop();
            App.HttpServer.FocuserEnableDisableReceived += enable => EnableDisableDrive(enable);
        }

        private void Goto(double pos)
        {
            RunOnSelectedFocuser(foc => foc.Goto(pos));
        }

        private void Stop()
        {
            RunOnSelectedFocuser(foc => foc.Stop());
        }

        private void EnableDisableDrive(bool enable)
        {
            RunOnSelectedFocuser(foc => foc.EnableDisableDrive( enable));
        }

        private void RunOnSelectedFocuser(Action<IBasicFocuser> action)
        {
            IBasicFocuser foc;
            if (SelectedFocuserExists(out foc))
            {
                action(foc);
            }
        }

        private bool SelectedFocuserExists(out IBasicFocuser focuser)
        {
            // Looks up focuser index 0 only. The out parameter is set to null when that focuser
            // does not exist.
            bool exists = App.Focuser.Exists(0, out IBasicFocuser foc);
            if (exists)
            {
                focuser = foc;
                return true;
            }
            else
            {
                focuser = null;
                return false;
            }
        }

        public void Iterate()
        {
            IBasicFocuser foc;
            bool isConnected;
            BasicFocuserStatus status;
            if (SelectedFocuserExists(out foc))
            {
                isConnected = foc.IsConnected;
                status = foc.GetStatus();
            }
            else
            {
                isConnected = false;
                status = new BasicFocuserStatus();
            }

            App.HttpServer.IsFocuserConnected = isConnected;
            // When disconnected, only IsFocuserConnected is updated. Position, moving, enabled,
            // power and error keep their last reported values on the server.
            if (!isConnected)
            {
                // The below values do not matter
                return;
            }

            App.HttpServer.FocuserPosition = status.Position;
            App.HttpServer.IsFocuserMoving = status.IsGotoInProgress;
            App.HttpServer.IsFocuserEnabled = status.IsEnabled;
            App.HttpServer.FocuserPower = status.OutputSignal;
            App.HttpServer.FocuserErrors = status.ErrorMessage;
        }
    }
}

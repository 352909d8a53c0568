/*
 * Lays out the Focus tab's buttons and fields. Every button acts on focuser slot 0 of App.Focuser
 * through Run and does nothing when that slot is empty. A 200 ms timer drives the shared
 * HeadlessFocusControl once the HTTP server exists and rewrites the status label from the
 * focuser's state, so the tab stays live from construction on.
 */
using System;
using System.Windows.Forms;
using FENREFEN.Devices;
using FENREFEN.Headless;
using static FENREFEN.GUI.Controls.ControlLayout;

namespace FENREFEN.Forms
{
    /// <summary>
    /// The Focus tab: connects, moves and shows the first focuser. Its HTTP commands and the
    /// status it publishes go through the same code as the headless program's focuser.
    /// </summary>
    public class ucFocusControl : UserControl
    {
        private readonly HeadlessFocusControl _focusControl = new HeadlessFocusControl();
        private readonly TalviRen.UserControls.ucDoubleUpDown numericTargetPosition;
        private readonly TalviRen.UserControls.ucDoubleUpDown numericJogMicronsPerSec;
        private readonly Label labelStatus = MakeLabel("No focuser");
        private readonly Timer timerRefresh = new Timer { Interval = 200 };

        public ucFocusControl()
        {
            // The target is typed in focuser position units, limited to ±1,000,000; the jog speed
            // defaults to 100 microns per second.
            numericTargetPosition = new TalviRen.UserControls.ucDoubleUpDown { Width = 100, DecimalPlaces = 1, Minimum = -1000000, Maximum = 1000000 };
            numericJogMicronsPerSec = new TalviRen.UserControls.ucDoubleUpDown { Width = 100, DecimalPlaces = 1, Maximum = 100000, Value = 100 };
            // The jog buttons take no click handler; they act on press and release instead, so the
            // focuser moves only while a button is held.
            var buttonJogIn = MakeButton("Jog in", null);
            var buttonJogOut = MakeButton("Jog out", null);
            // Jog in sends the negated speed: at 100, pressing sends Jog(-100) and releasing sends
            // Jog(0), which ends the move.
            buttonJogIn.MouseDown += SafeMouse(() => Run(foc => foc.Jog(-numericJogMicronsPerSec.DoubleValue)));
            buttonJogOut.MouseDown += SafeMouse(() => Run(foc => foc.Jog(numericJogMicronsPerSec.DoubleValue)));
            buttonJogIn.MouseUp += SafeMouse(() => Run(foc => foc.Jog(0)));
            buttonJogOut.MouseUp += SafeMouse(() => Run(foc => foc.Jog(0)));
            Controls.Add(Column(
                Row(MakeButton("Connect", Safe(() => Run(foc => foc.Connect()))), MakeButton("Disconnect", Safe(() => Run(foc => foc.Disconnect())))),
                Row(MakeButton("Enable", Safe(() => Run(foc => foc.EnableDisableDrive(true)))), MakeButton("Disable", Safe(() => Run(foc => foc.EnableDisableDrive(false)))),
                    MakeButton("Find home", Safe(() => Run(foc => foc.FindHome())))),
                Row(MakeLabel("Position"), numericTargetPosition, MakeButton("Goto", Safe(() => Run(foc => foc.Goto(numericTargetPosition.DoubleValue)))),
                    MakeButton("Stop", Safe(() => Run(foc => foc.Stop())))),
                Row(MakeLabel("Jog (microns/sec)"), numericJogMicronsPerSec, buttonJogIn, buttonJogOut),
                labelStatus));
            timerRefresh.Tick += timerRefresh_Tick;
            timerRefresh.Enabled = true;
        }

        public void RegisterHttpServerEvents()
        {
            _focusControl.RegisterHttpServerEvents();
        }

        /// <summary>
        /// The focuser is looked up again at each click, so one set up or torn down after the tab
        /// was built is picked up.
        /// </summary>
        private static void Run(Action<IBasicFocuser> action)
        {
            if (App.Focuser.Exists(0, out IBasicFocuser focuser))
            {
                action(focuser);
            }
        }

        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            // App.HttpServer starts unset, so the headless focuser is not iterated until a server
            // has been assigned.
            if (App.HttpServer != null)
            {
                _focusControl.Iterate();
            }

            if (!App.Focuser.Exists(0, out IBasicFocuser focuser))
            {
                labelStatus.Text = "No focuser";
                return;
            }
            if (!focuser.IsConnected)
            {
                labelStatus.Text = focuser.Name + ": disconnected";
                return;
            }
            // Example: at position 12.34, enabled, mid-goto and with no error, the label reads
            // "name: position 12.3, enabled, moving".
            BasicFocuserStatus status = focuser.GetStatus();
            labelStatus.Text = $"{focuser.Name}: position {status.Position:0.0}, {(status.IsEnabled ? "enabled" : "disabled")}"
                + (status.IsGotoInProgress || status.IsJogging ? ", moving" : "") + (string.IsNullOrEmpty(status.ErrorMessage) ? "" : Environment.NewLine + status.ErrorMessage);
        }
    }
}

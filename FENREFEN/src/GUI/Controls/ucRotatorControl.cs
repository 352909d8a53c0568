/*
 * Builds the Rotate tab, whose buttons all call App.RotatorManager, which decides which rotator
 * they reach. A 250 ms timer asks the manager for its selected rotator and rewrites the status
 * label. Once that rotator is connected, the label also shows the manager's field angle and
 * derotation state.
 */
using System;
using System.Windows.Forms;
using FENREFEN.Devices;
using static FENREFEN.GUI.Controls.ControlLayout;

namespace FENREFEN.GUI.Controls
{
    /// <summary>
    /// The Rotate tab: the selected rotator through App.RotatorManager.
    /// </summary>
    public class ucRotatorControl : UserControl
    {
        private readonly TalviRen.UserControls.ucDoubleUpDown numericMechPosDegs;
        private readonly TalviRen.UserControls.ucDoubleUpDown numericFieldAngleDegs;
        private readonly Label labelStatus = MakeLabel("No rotator");
        private readonly Timer timerRefresh = new Timer { Interval = 250 };

        public ucRotatorControl()
        {
            // A mechanical goto accepts up to two turns either way (±720 degrees), while a field
            // angle is limited to ±360 degrees.
            numericMechPosDegs = new TalviRen.UserControls.ucDoubleUpDown { Width = 90, DecimalPlaces = 3, Minimum = -720, Maximum = 720 };
            numericFieldAngleDegs = new TalviRen.UserControls.ucDoubleUpDown { Width = 90, DecimalPlaces = 3, Minimum = -360, Maximum = 360 };
            Controls.Add(Column(
                Row(MakeButton("Connect", Safe(() => App.RotatorManager.Connect())), MakeButton("Disconnect", Safe(() => App.RotatorManager.Disconnect()))),
                Row(MakeButton("Enable", Safe(() => App.RotatorManager.EnableMotor())), MakeButton("Disable", Safe(() => App.RotatorManager.DisableMotor())),
                    MakeButton("Find home", Safe(() => App.RotatorManager.FindHome()))),
                Row(MakeLabel("Mech position (degs)"), numericMechPosDegs, MakeButton("Goto", Safe(() => App.RotatorManager.GotoMechPos(numericMechPosDegs.DoubleValue)))),
                Row(MakeLabel("Field angle (degs)"), numericFieldAngleDegs, MakeButton("Goto", Safe(() => App.RotatorManager.GotoFieldAngle(numericFieldAngleDegs.DoubleValue)))),
                Row(MakeButton("Start derotation", Safe(() => App.RotatorManager.EnableDerotation())), MakeButton("Stop", Safe(() => App.RotatorManager.Stop()))),
                labelStatus));
            timerRefresh.Tick += timerRefresh_Tick;
            timerRefresh.Enabled = true;
        }

        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            // Asking the manager for the rotator on each tick follows a change of selected rotator
            // without rebuilding the tab.
            if (!App.RotatorManager.SelectedRotatorExists(out IBasicRotator rotator))
            {
                labelStatus.Text = "No rotator";
                return;
            }
            // Example: connected at 45.1234 degrees, enabled and at rest, with a field angle of 10
            // and derotation on, the label reads "name: position 45.123 degs, enabled" then "Field
            // angle here 10.000 degs, derotating", and each error follows on its own line.
            var status = rotator.GetStatus();
            labelStatus.Text = !status.IsConnected ? rotator.Name + ": disconnected"
                : $"{rotator.Name}: position {status.Position:0.000} degs, {(status.IsEnabled ? "enabled" : "disabled")}{(status.IsMoving ? ", moving" : "")}"
                + $"{Environment.NewLine}Field angle here {App.RotatorManager.FieldAngleHereDegs:0.000} degs{(App.RotatorManager.IsTrackingEnabled ? ", derotating" : "")}"
                + (status.HasErrors ? Environment.NewLine + string.Join(Environment.NewLine, status.Errors) : "");
        }
    }
}

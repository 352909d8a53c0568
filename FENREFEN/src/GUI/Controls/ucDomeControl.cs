/*
 * Builds the Dome tab from rows whose buttons call App.DomeManager directly, each wrapped by Safe
 * so a device error becomes a notification. A 250 ms timer rewrites the status label. Because
 * App.DomeManager starts as a none manager, the tab can read it before any dome is set up.
 */
using System;
using System.Windows.Forms;
using FENREFEN.Forms;
using static FENREFEN.GUI.Controls.ControlLayout;

namespace FENREFEN.GUI.Controls
{
    /// <summary>
    /// The Dome tab: connection, shutter, rotation and following through App.DomeManager; the
    /// enclosure parameters open in their own window, as that control closes its host form.
    /// </summary>
    public class ucDomeControl : UserControl
    {
        private readonly TalviRen.UserControls.ucDoubleUpDown numericAzimuthDegs;
        private readonly Label labelStatus = MakeLabel("No dome");
        private readonly Timer timerRefresh = new Timer { Interval = 250 };

        public ucDomeControl()
        {
            numericAzimuthDegs = new TalviRen.UserControls.ucDoubleUpDown { Width = 90, DecimalPlaces = 2, Maximum = 360 };
            Controls.Add(Column(
                Row(MakeButton("Connect", Safe(() => App.DomeManager.Connect())), MakeButton("Disconnect", Safe(() => App.DomeManager.Disconnect()))),
                Row(MakeButton("Enable", Safe(() => { App.DomeManager.SetRotationAxisEnabled(true); App.DomeManager.SetShutterAxisEnabled(true); })),
                    MakeButton("Disable", Safe(() => { App.DomeManager.SetRotationAxisEnabled(false); App.DomeManager.SetShutterAxisEnabled(false); }))),
                Row(MakeButton("Open shutter", Safe(() => App.DomeManager.OpenShutter())), MakeButton("Close shutter", Safe(() => App.DomeManager.CloseShutter())),
                    MakeButton("Stop shutter", Safe(() => App.DomeManager.StopDomeShutter()))),
                Row(MakeLabel("Azimuth (degs)"), numericAzimuthDegs, MakeButton("Goto", Safe(() => App.DomeManager.GoToDomeRotation(numericAzimuthDegs.DoubleValue))),
                    MakeButton("Stop", Safe(() => App.DomeManager.StopDomeRotation()))),
                Row(MakeButton("Follow mount", Safe(() => App.DomeManager.RotationFollowMount())),
                    MakeButton("Enclosure parameters...", (s, e) => FormMaker.MakeSingleInstanceForm("Enclosure Parameters", new ucEnclosureParameters()).Show())),
                labelStatus));
            timerRefresh.Tick += timerRefresh_Tick;
            timerRefresh.Enabled = true;
        }

        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            // Reading App.DomeManager once keeps all three lines from the same manager even if the
            // slot is replaced mid-tick; a shutter fraction of 0.5 shows as "50% open".
            var dome = App.DomeManager;
            labelStatus.Text = !dome.Exists ? "No dome" : !dome.IsConnected ? "Disconnected"
                : $"Azimuth {dome.MotionController.Axis.DomeRotation.StdPosition.Degs:0.00} degs{(dome.IsRotationFollowing ? ", following" : "")}"
                + $"{Environment.NewLine}Shutter {dome.GetDomeShutterPositionFraction() * 100:0}% open"
                + $"{Environment.NewLine}Dome to mount {dome.GetCurrentDomeToMountDistance().Degs:0.00} degs";
        }
    }
}

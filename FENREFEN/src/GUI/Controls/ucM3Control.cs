/*
 * Builds the M3 tab, whose buttons act on App.M3 through Run and do nothing while no port selector
 * is set. A 250 ms timer refreshes the status label from GetStatus, so connection and port changes
 * appear without any action on the tab.
 */
using System;
using System.Windows.Forms;
using FENREFEN.Services.PortSelectorService;
using static FENREFEN.GUI.Controls.ControlLayout;

namespace FENREFEN.GUI.Controls
{
    /// <summary>
    /// The M3 tab: the port selector's connection, port moves and status.
    /// </summary>
    public class ucM3Control : UserControl
    {
        /// <summary>
        /// Ports 1 to 4 can be picked; the value is cast to int when Goto port is clicked.
        /// </summary>
        private readonly NumericUpDown numericPort = new NumericUpDown { Width = 60, Minimum = 1, Maximum = 4, Value = 1 };
        private readonly Label labelStatus = MakeLabel("No M3 port selector");
        private readonly Timer timerRefresh = new Timer { Interval = 250 };

        public ucM3Control()
        {
            Controls.Add(Column(
                Row(MakeButton("Connect", Safe(() => Run(m3 => m3.Connect()))), MakeButton("Disconnect", Safe(() => Run(m3 => m3.Disconnect())))),
                Row(MakeLabel("Port"), numericPort, MakeButton("Goto port", Safe(() => Run(m3 => m3.GotoPort((int)numericPort.Value)))),
                    MakeButton("Stop", Safe(() => Run(m3 => m3.Stop())))),
                labelStatus));
            timerRefresh.Tick += timerRefresh_Tick;
            timerRefresh.Enabled = true;
        }

        private static void Run(Action<PortSelectorInterface> action)
        {
            if (App.M3.Exists(out PortSelectorInterface m3))
            {
                action(m3);
            }
        }

        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            if (!App.M3.Exists(out PortSelectorInterface m3))
            {
                labelStatus.Text = "No M3 port selector";
                return;
            }
            // Example: when connected and resting at port 2, the label shows "At port 2", with the
            // selector's status string on the next line.
            PortSelectorStatus status = m3.GetStatus();
            labelStatus.Text = !status.IsConnected ? "Disconnected"
                : (status.IsBetweenPorts ? "Between ports" : "At port " + status.CurrentPort) + Environment.NewLine + status.StatusString;
        }
    }
}

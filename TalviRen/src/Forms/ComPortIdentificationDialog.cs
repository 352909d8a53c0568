/*
 * A small dialog listing this machine's serial port names, sorted. The caller may preselect a port
 * with SelectPort, shows the dialog, and on OK reads SelectedPort. Double-click, OK and Enter
 * close it with OK; Escape and Cancel close it with Cancel.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace TalviRen.Forms
{
    /// <summary>
    /// Lists the serial ports of this computer for ucComPortSelector; OK takes the selected port.
    /// </summary>
    public class ComPortIdentificationDialog : Form
    {
        private ListBox listBoxPorts;
        private Button buttonOk;
        private Button buttonCancel;

        public ComPortIdentificationDialog()
        {
            listBoxPorts = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            listBoxPorts.Items.AddRange(System.IO.Ports.SerialPort.GetPortNames().OrderBy(p => p).ToArray());
            // A double click on empty space leaves SelectedItem null, so the dialog stays open.
            listBoxPorts.DoubleClick += (s, e) => { if (listBoxPorts.SelectedItem != null) DialogResult = DialogResult.OK; };
            buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { buttonCancel, buttonOk });
            Controls.Add(listBoxPorts);
            Controls.Add(buttons);
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ClientSize = new System.Drawing.Size(200, 180);
            Text = "Serial port";
        }

        public string SelectedPort
        {
            // Null when no item is selected, which the OK button still allows.
            get { return listBoxPorts.SelectedItem as string; }
        }

        /// <summary>
        /// Selects the port, listing it first if this computer does not have it.
        /// </summary>
        public void SelectPort(string portName)
        {
            // A saved port that is currently absent is inserted at the top so it can still be
            // shown selected.
            if (!listBoxPorts.Items.Contains(portName))
                listBoxPorts.Items.Insert(0, portName);
            listBoxPorts.SelectedItem = portName;
        }
    }
}

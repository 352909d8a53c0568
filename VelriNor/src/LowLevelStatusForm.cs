using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TalviRen.Hardware.Solvavo;

namespace VelriNor
{
    /// <summary>
    /// Shows the shutter board's latest status as its owner hands it in: main state and operation,
    /// and each shutter's operation and limit switches. Closing hides it, so the owner can show it again.
    /// </summary>
    public class LowLevelStatusForm : Form
    {
        private readonly TextBox textBoxStatus;

        public LowLevelStatusForm()
        {
            Text = "Shutter low-level status";
            ClientSize = new Size(420, 200);
            textBoxStatus = this.Add(new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, Font = new Font(FontFamily.GenericMonospace, 9) });
            FormClosing += (s, e) => { if (e.CloseReason == CloseReason.UserClosing) { e.Cancel = true; Hide(); } };
        }

        public void ShowCurrentStatus(ShutterMainState state, ShutterMainOperation operation, ShutterAxisStatus[] shutters, string message)
        {
            var lines = new List<string> { "Main state: " + state, "Main operation: " + operation };
            for (int i = 0; i < shutters.Length; i++)
                if (shutters[i] != null)
                    lines.Add("Shutter " + (i + 1) + ": " + shutters[i].Operation + ", limits " + shutters[i].Limits);
            lines.Add(message);
            textBoxStatus.Lines = lines.ToArray();
        }
    }
}

using System;
using System.Windows.Forms;
using TalviRen.Hardware.Solvavo;

namespace VelriNor
{
    /// <summary>
    /// Lays out the VelriNor windows in rows of controls.
    /// </summary>
    internal static class FormBuilder
    {
        /// <summary>
        /// A top-down column of rows, filling the parent.
        /// </summary>
        public static FlowLayoutPanel AddColumn(this Control parent)
        {
            var column = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            parent.Controls.Add(column);
            return column;
        }

        public static FlowLayoutPanel AddRow(this Control parent)
        {
            var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = new Padding(0) };
            parent.Controls.Add(row);
            return row;
        }

        public static T Add<T>(this Control parent, T control) where T : Control
        {
            parent.Controls.Add(control);
            return control;
        }

        public static Label AddLabel(this Control parent, string text)
        {
            return parent.Add(new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left });
        }

        public static Button AddButton(this Control parent, string text, EventHandler click)
        {
            var button = parent.Add(new Button { Text = text, AutoSize = true });
            button.Click += click;
            return button;
        }

        public static NumericUpDown AddNumber(this Control parent, int min, int max, int value)
        {
            return parent.Add(new NumericUpDown { Minimum = min, Maximum = max, Value = value, Width = 80 });
        }

        /// <summary>
        /// A list of the four shutters, the first one chosen.
        /// </summary>
        public static ComboBox AddShutterChoice(this Control parent)
        {
            var choice = parent.Add(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 90 });
            foreach (var address in Enum.GetValues(typeof(ShutterAddress)))
                choice.Items.Add(address);
            choice.SelectedIndex = 0;
            return choice;
        }

        /// <summary>
        /// Runs a motor-board command on the chosen shutter and shows the decoded reply, or the
        /// error.
        /// </summary>
        public static void ShowReply(this TextBox output, ComboBox shutterChoice, Func<ShutterAddress, byte[]> command)
        {
            try
            {
                output.Text = ShutterController.MCResponseToString(command((ShutterAddress)shutterChoice.SelectedItem));
            }
            catch (Exception ex)
            {
                output.Text = ex.Message;
            }
        }
    }
}

using System;
using System.Drawing;
using System.Windows.Forms;

namespace TalviRen.UserControls
{
    public delegate void CommandEnteredEventHandler(object sender, CommandEnteredEventArgs e);

    /// <summary>
    /// A text console: output above, a command line below. Enter raises CommandEntered with the
    /// typed command and clears the line; with EchoInput the command is also written to the output.
    /// </summary>
    public class ucTextTerminal : UserControl
    {
        private readonly TextBox _output;
        private readonly TextBox _input;

        public ucTextTerminal()
        {
            _output = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, BackColor = Color.Black, ForeColor = Color.LightGray, Font = new Font(FontFamily.GenericMonospace, 9) };
            _input = new TextBox { Dock = DockStyle.Bottom, Font = _output.Font };
            _input.KeyDown += Input_KeyDown;
            Controls.Add(_output);
            Controls.Add(_input);
        }

        public event CommandEnteredEventHandler CommandEntered;

        public bool EchoInput { get; set; } = true;

        public string CommandText
        {
            get { return _input.Text; }
            set { _input.Text = value; }
        }

        public string OutputText => _output.Text;

        public void Write(string text)
        {
            _output.AppendText(text.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", Environment.NewLine));
        }

        public void WriteLine(string line)
        {
            Write(line + Environment.NewLine);
        }

        private void Input_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
                return;
            e.SuppressKeyPress = true;
            EnterCommand();
        }

        /// <summary>
        /// Takes the command line as a typed command (as the Enter key does).
        /// </summary>
        public void EnterCommand()
        {
            string command = CommandText;
            CommandText = "";
            if (EchoInput)
                WriteLine(command);
            CommandEntered?.Invoke(this, new CommandEnteredEventArgs(command));
        }
    }
}

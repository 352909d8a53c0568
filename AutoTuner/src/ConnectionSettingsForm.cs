/*
 * A fixed-size dialog that lays its controls out from top to bottom. Each choice is a get/set
 * property, so a caller fills the form in before showing it and reads it back afterwards. OK and
 * Cancel close the dialog with their DialogResult and answer Enter and Esc. The two mount buttons
 * sit directly on the form, so they form one radio group.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AutoTuner
{
	/// <summary>
	/// Chooses how the drives are reached: an L-Series mount (USB, Ethernet or two serial ports),
	/// or one IP per axis directly, or through a Maestro or ECat controller at its IP.
	/// </summary>
	public class ConnectionSettingsForm : Form
	{
		private readonly RadioButton _lMount = new RadioButton { Text = "L-Series mount", AutoSize = true };
		private readonly RadioButton _udp = new RadioButton { Text = "T600 / RC700 / WELVARIA", AutoSize = true };
		private readonly ComboBox _lMountMethod = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Items = { "usb", "ethernet", "serial" } };
		private readonly TextBox _lMountIp = new TextBox(), _port1 = new TextBox(), _port2 = new TextBox();
		private readonly RadioButton _direct = new RadioButton { Text = "Direct", AutoSize = true };
		private readonly RadioButton _maestro = new RadioButton { Text = "Maestro", AutoSize = true };
		private readonly RadioButton _talsaRen = new RadioButton { Text = "ECat", AutoSize = true };
		private readonly TextBox _maestroIp = new TextBox(), _talsaRenIp = new TextBox(), _axis0Ip = new TextBox(), _axis1Ip = new TextBox();

		public ConnectionSettingsForm()
		{
			Text = "Connection settings";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ClientSize = new Size(380, 380);
			// y is the top of the next row. Add places a control at the current y. Row puts a
			// label at x 30 and its control at x 200, then moves down 28. A radio line moves down
			// 26.
			int y = 10;
			void Add(Control c, int x) { c.Location = new Point(x, y); Controls.Add(c); }
			void Row(string label, Control c) { Add(new Label { Text = label, AutoSize = true }, 30); Add(c, 200); y += 28; }
			Add(_lMount, 10); y += 26;
			Row("Connection:", _lMountMethod);
			Row("IP address:", _lMountIp);
			Row("Serial port Axis0:", _port1);
			Row("Serial port Axis1:", _port2);
			Add(_udp, 10); y += 26;
			// The three choices get their own panel, so they form a radio group separate from the
			// two mount buttons on the form.
			var group = new Panel { Location = new Point(30, y), Size = new Size(300, 26) };
			_direct.Location = new Point(0, 2); _maestro.Location = new Point(80, 2); _talsaRen.Location = new Point(170, 2);
			group.Controls.AddRange(new Control[] { _direct, _maestro, _talsaRen });
			Controls.Add(group); y += 30;
			Row("Maestro IP:", _maestroIp);
			Row("ECat IP:", _talsaRenIp);
			Row("Axis0 IP:", _axis0Ip);
			Row("Axis1 IP:", _axis1Ip);
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(210, 345) };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(295, 345) };
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>
		/// Unchecking a radio button does not check its partner, so the setter sets both; IsUdp =
		/// false checks the L-Series button.
		/// </summary>
		public bool IsUdp { get => _udp.Checked; set { _udp.Checked = value; _lMount.Checked = !value; } }
		/// <summary>
		/// Direct is checked only when neither Maestro nor ECat is. For example, IsMaestro = true
		/// followed by IsTalsaRen = false leaves Maestro checked and Direct clear.
		/// </summary>
		public bool IsMaestro { get => _maestro.Checked; set { _maestro.Checked = value; _direct.Checked = !value && !_talsaRen.Checked; } }
		public bool IsTalsaRen { get => _talsaRen.Checked; set { _talsaRen.Checked = value; _direct.Checked = !value && !_maestro.Checked; } }
		/// <summary>
		/// Falls back to "usb" when nothing is selected, the same as the settings default.
		/// </summary>
		public string LMountConnectionMethod { get => (string)_lMountMethod.SelectedItem ?? "usb"; set => _lMountMethod.SelectedItem = value; }
		public string LMountIPAddress { get => _lMountIp.Text; set => _lMountIp.Text = value; }
		public string LMountSerialPort1 { get => _port1.Text; set => _port1.Text = value; }
		public string LMountSerialPort2 { get => _port2.Text; set => _port2.Text = value; }
		public string MaestroIP { get => _maestroIp.Text; set => _maestroIp.Text = value; }
		public string TalsaRenIP { get => _talsaRenIp.Text; set => _talsaRenIp.Text = value; }
		public string Axis0IP { get => _axis0Ip.Text; set => _axis0Ip.Text = value; }
		public string Axis1IP { get => _axis1Ip.Text; set => _axis1Ip.Text = value; }
	}
}

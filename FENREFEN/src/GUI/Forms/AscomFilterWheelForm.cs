/*
 * Lets the user pick an ASCOM filter wheel driver, connect to it and turn the wheel to a chosen
 * filter. Choose puts the ProgID from the ASCOM chooser into the driver box. Connect creates the
 * driver from that text, switches it on and fills the filter list from its names. Move sends the
 * selected list index as the wheel position. Every button handler runs through Run, so an
 * exception becomes a status message instead of leaving the event handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AltaNix;
using TalviRen.ComWrappers.ASCOM;
using TalviRen.SafeComWrapper;

namespace FENREFEN.GUI.Forms
{
    /// <summary>
    /// The members of an ASCOM filter wheel driver this window calls (late-bound through
    /// ComClass, under the ProgID the ASCOM chooser returns).
    /// </summary>
    public interface IAscomFilterWheel : IDisposable
    {
        bool Connected { get; set; }
        string[] Names { get; }
        short Position { get; set; }
    }

    /// <summary>
    /// Picks an ASCOM filter wheel driver (the ASCOM chooser), connects to it, lists its filters
    /// and moves the wheel to the one selected. ASCOM drivers are COM servers, so this works on
    /// Windows only; elsewhere Choose reports that COM is not there.
    /// </summary>
    public class AscomFilterWheelForm : SingleInstanceForm
    {
        private TextBox textBoxDriver;
        private Button buttonChoose, buttonConnect, buttonMove;
        private ComboBox comboBoxFilter;
        private Label labelStatus;
        /// <summary>
        /// The connected driver, null until the first Connect; each later Connect disposes the old
        /// one before creating a new one.
        /// </summary>
        private IAscomFilterWheel _wheel;

        public AscomFilterWheelForm()
        {
            InitializeComponent();
            WinFormsThemer.ApplyTheme(this);
        }

        private void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                labelStatus.Text = "Error: " + ex.Message;
            }
        }

        private void buttonChoose_Click(object sender, EventArgs e) => Run(() =>
        {
            IAscomUtilities_Chooser chooser = ComClass<IAscomUtilities_Chooser>.Create();
            chooser.DeviceType = "FilterWheel";
            // The current text is passed in as the starting choice; a null or empty result leaves
            // the box as it was.
            string id = chooser.Choose(textBoxDriver.Text);
            if (!string.IsNullOrEmpty(id))
            {
                textBoxDriver.Text = id;
            }
        });

        private void buttonConnect_Click(object sender, EventArgs e) => Run(() =>
        {
            _wheel?.Dispose();
            _wheel = ComClass<IAscomFilterWheel>.Create(textBoxDriver.Text);
            _wheel.Connected = true;
            comboBoxFilter.Items.Clear();
            comboBoxFilter.Items.AddRange(_wheel.Names);
            // The reported slot is selected only if it indexes a listed name, so a negative
            // position or one past the end leaves nothing selected.
            if (_wheel.Position >= 0 && _wheel.Position < comboBoxFilter.Items.Count)
            {
                comboBoxFilter.SelectedIndex = _wheel.Position;
            }
            labelStatus.Text = "Connected";
        });

        private void buttonMove_Click(object sender, EventArgs e) => Run(() =>
        {
            if (_wheel == null || comboBoxFilter.SelectedIndex < 0) return;
            // The list index becomes the wheel position because ASCOM numbers positions from 0 in
            // the order of Names.
            _wheel.Position = (short)comboBoxFilter.SelectedIndex;
            labelStatus.Text = "Moving to " + comboBoxFilter.SelectedItem;
        });

        private void InitializeComponent()
        {
            textBoxDriver = new TextBox { Width = 200 };
            buttonChoose = new Button { Text = "Choose...", AutoSize = true };
            buttonChoose.Click += buttonChoose_Click;
            buttonConnect = new Button { Text = "Connect", AutoSize = true };
            buttonConnect.Click += buttonConnect_Click;
            comboBoxFilter = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 150 };
            buttonMove = new Button { Text = "Move", AutoSize = true };
            buttonMove.Click += buttonMove_Click;
            labelStatus = new Label { Dock = DockStyle.Bottom, Height = 20 };
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
            panel.Controls.AddRange(new Control[] { new Label { Text = "Driver", AutoSize = true }, textBoxDriver, buttonChoose, buttonConnect,
                new Label { Text = "Filter", AutoSize = true }, comboBoxFilter, buttonMove });
            Controls.Add(panel);
            Controls.Add(labelStatus);
            ClientSize = new Size(420, 100);
            Text = "Filter wheel";
        }
    }
}

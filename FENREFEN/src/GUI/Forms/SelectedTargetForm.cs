/*
 * A detail window that does no work of its own. The owner sets TargetName and TargetRaDec, fills
 * the grid through ClearRows and AddRow, and subscribes to the three events. The buttons raise
 * those events with the values set at click time, and an event with no subscriber is skipped.
 */
using System;
using System.Windows.Forms;
using AltaNix;
using TalviRen.Astro;

namespace FENREFEN.Forms
{
    /// <summary>
    /// The small window a sky-chart click opens: the clicked object's details, one row each, and
    /// buttons that go to it, add it to the pointing model or sync on it. The owner fills the rows
    /// and handles the buttons.
    /// </summary>
    public class SelectedTargetForm : SingleInstanceForm
    {
        private DataGridView gridDetails;
        private Button buttonGoto, buttonAddToModel, buttonSync;
        private string _targetName = "";

        public SelectedTargetForm(Form owner)
        {
            InitializeComponent();
            // As an owned form it stays above its owner and is minimized with it.
            Owner = owner;
            WinFormsThemer.ApplyTheme(this);
        }

        public event Action GotoClicked;
        public event Action<string, RaDec> AddToModelClicked;
        public event Action<RaDec> SyncClicked;

        public string TargetName
        {
            get { return _targetName; }
            set
            {
                // Null is turned into an empty name, so the title then reads "Selected: ".
                _targetName = value ?? "";
                Text = "Selected: " + _targetName;
            }
        }

        public RaDec TargetRaDec { get; set; }

        public void ClearRows()
        {
            gridDetails.Rows.Clear();
        }

        public void AddRow(string name, string value)
        {
            gridDetails.Rows.Add(name, value);
        }

        private void InitializeComponent()
        {
            gridDetails = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                ColumnHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            };
            gridDetails.Columns.Add("columnName", "Name");
            gridDetails.Columns.Add("columnValue", "Value");

            buttonGoto = new Button { Text = "Goto", AutoSize = true };
            buttonGoto.Click += (s, e) => GotoClicked?.Invoke();
            buttonAddToModel = new Button { Text = "Add to model", AutoSize = true };
            buttonAddToModel.Click += (s, e) => AddToModelClicked?.Invoke(TargetName, TargetRaDec);
            buttonSync = new Button { Text = "Sync", AutoSize = true };
            buttonSync.Click += (s, e) => SyncClicked?.Invoke(TargetRaDec);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            buttons.Controls.AddRange(new Control[] { buttonGoto, buttonAddToModel, buttonSync });

            Controls.Add(gridDetails);
            Controls.Add(buttons);
            ClientSize = new System.Drawing.Size(300, 230);
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = "Selected target";
        }
    }
}

/*
 * Keeps a TableLayoutPanel in step with a set of fans, one row per role, with name, status and
 * menu controls in columns 0 to 2. Set adds a row the first time a role is seen and otherwise only
 * refreshes that row's status label. A refresh cycle is BeginUpdate, then Set for each current
 * fan, then RemoveUnusedRows, which removes the rows of roles not passed to Set since BeginUpdate.
 * Switch requests from the rows reach the table's OnSetFan subscribers.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using FENREFEN.Services;
using FanService = FENREFEN.Services.FanService;

namespace FENREFEN.GUI.Controls
{
    class FanTable
    {
        private TableLayoutPanel _tableLayout;
        private Dictionary<FanService.FanRole, FanRow> _roleToRow;

        private List<FanService.FanRole> _unusedRoles = new List<FanService.FanRole>();

        public FanTable(TableLayoutPanel tableLayout)
        {
            _tableLayout = tableLayout;
            _roleToRow = new Dictionary<FanService.FanRole, FanRow>();

            // Empties the panel, so the first row added gets index 0.
            tableLayout.Controls.Clear();
            tableLayout.RowCount = 0;
            tableLayout.RowStyles.Clear();
        }

        public event System.Action<FanService.FanRole, bool> OnSetFan;

        public void Set(FanService.FanRole role, string name, bool isOn)
        {
            FanRow row;
            if (!_roleToRow.TryGetValue(role, out row))
            {
                row = new FanRow(role, name);
                // Adds the handlers subscribed to the table at this moment. Handlers added to the
                // table later do not reach rows that already exist.
                row.OnSetFan += OnSetFan;

                // The new row takes the next index. With two rows present, the controls go into
                // row 2 and RowCount becomes 3.
                int rowIdx = _tableLayout.RowCount;

                _tableLayout.RowCount++;
                _tableLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));

                _tableLayout.Controls.Add(row.NameLabel, 0, rowIdx);
                _tableLayout.Controls.Add(row.StatusLabel, 1, rowIdx);
                _tableLayout.Controls.Add(row.MenuButton, 2, rowIdx);

                _roleToRow[role] = row;
            }
            UpdateFanLabel(row.StatusLabel, isOn);

            // Marks the role as still present for this cycle. This does nothing if the role was
            // not in the list.
            _unusedRoles.Remove(role);
        }

        public void BeginUpdate()
        {
            // Every role shown so far counts as unused until Set is called for it.
            _unusedRoles.AddRange(_roleToRow.Keys);
        }

        /// <summary>
        /// Takes the controls of each listed role off the panel and forgets the role. A later Set
        /// for that role builds a new row.
        /// </summary>
        public void RemoveUnusedRows()
        {
            foreach (var unused in _unusedRoles)
            {
                FanRow row;
                if (_roleToRow.TryGetValue(unused, out row))
                {
                    _tableLayout.Controls.Remove(row.NameLabel);
                    _tableLayout.Controls.Remove(row.StatusLabel);
                    _tableLayout.Controls.Remove(row.MenuButton);

                    _roleToRow.Remove(unused);
                }
            }
        }

        /// <summary>
        /// Shows ON on dark green or OFF on black. Stores the state in Tag, where the FanRow click
        /// handler reads it.
        /// </summary>
        private void UpdateFanLabel(Label label, bool isFanOn)
        {
            if (isFanOn)
            {
                label.Text = "ON";
                label.BackColor = System.Drawing.Color.DarkGreen;
            }
            else
            {
                label.Text = "OFF";
                label.BackColor = System.Drawing.Color.Black;
            }

            label.Tag = isFanOn;
        }
    }

}

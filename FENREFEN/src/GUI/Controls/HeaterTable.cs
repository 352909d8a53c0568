/*
 * Keeps a TableLayoutPanel showing one row per heater role, with name, status and menu controls in
 * columns 0 to 2. Set creates the row the first time a role appears and otherwise only updates its
 * status text and colour. Rows are not removed once added. Power requests from the rows reach the
 * table's OnSetHeater subscribers.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using FENREFEN.Services;

using HeaterRole = FENREFEN.Services.HeaterService.HeaterRole;

namespace FENREFEN.GUI.Controls
{
    class HeaterTable
    {
        private TableLayoutPanel _tableLayout;
        private Dictionary<HeaterRole, HeaterRow> _roleToRow;

        public HeaterTable(TableLayoutPanel tableLayout)
        {
            _tableLayout = tableLayout;
            _roleToRow = new Dictionary<HeaterRole, HeaterRow>();

            tableLayout.Controls.Clear();
            tableLayout.RowCount = 0;
            tableLayout.RowStyles.Clear();
        }

        public event System.Action<HeaterRole, int> OnSetHeater;

        public void Set(HeaterRole role, string name, int powerPercent)
        {
            HeaterRow row;
            if (!_roleToRow.TryGetValue(role, out row))
            {
                row = new HeaterRow(role, name);
                // Adds the handlers subscribed to the table at this moment, so subscribe before
                // the first Set.
                row.OnSetHeater += OnSetHeater;

                // The new row takes the next index, and RowCount grows by one.
                int rowIdx = _tableLayout.RowCount;

                _tableLayout.RowCount++;
                _tableLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));

                _tableLayout.Controls.Add(row.NameLabel, 0, rowIdx);
                _tableLayout.Controls.Add(row.StatusLabel, 1, rowIdx);
                _tableLayout.Controls.Add(row.MenuButton, 2, rowIdx);

                _roleToRow[role] = row;
            }
            UpdateHeaterLabel(row.StatusLabel, powerPercent);
        }

        /// <summary>
        /// Any value above 0 is shown as a percentage on goldenrod, so 35 gives "35%". A value of 0
        /// or below shows "OFF" on black.
        /// </summary>
        private void UpdateHeaterLabel(Label label, int powerPercent)
        {
            bool isHeaterOn = (powerPercent > 0);

            if (isHeaterOn)
            {
                label.Text = string.Format("{0}%", powerPercent);
                label.BackColor = System.Drawing.Color.Goldenrod;
            }
            else
            {
                label.Text = "OFF";
                label.BackColor = System.Drawing.Color.Black;
            }

            // Tag records only whether the heater is on, not its power level.
            label.Tag = isHeaterOn;
        }
    }

}

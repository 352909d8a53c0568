using System;
using System.Windows.Forms;

namespace TalviRen.UserControls
{
    [Flags]
    public enum DirectionButton
    {
        None = 0,
        Up = 1,
        Down = 2,
        Left = 4,
        Right = 8,
    }

    public delegate void DirectionButtonHandler(object sender, DirectionButton direction);

    /// <summary>
    /// Four buttons in a cross; pressing and releasing one raises DirectionMouseDown and
    /// DirectionMouseUp with its direction.
    /// </summary>
    public class ucDirectionButtons : UserControl
    {
        private readonly Button _up, _down, _left, _right;

        public ucDirectionButtons()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 3 };
            for (int i = 0; i < 3; i++)
            {
                table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3f));
                table.RowStyles.Add(new RowStyle(SizeType.Percent, 33.3f));
            }
            _up = MakeButton(table, DirectionButton.Up, "▲", 1, 0);
            _left = MakeButton(table, DirectionButton.Left, "◀", 0, 1);
            _right = MakeButton(table, DirectionButton.Right, "▶", 2, 1);
            _down = MakeButton(table, DirectionButton.Down, "▼", 1, 2);
            Controls.Add(table);
        }

        public event DirectionButtonHandler DirectionMouseDown;
        public event DirectionButtonHandler DirectionMouseUp;

        public string UpLabel { get => _up.Text; set => _up.Text = value; }
        public string DownLabel { get => _down.Text; set => _down.Text = value; }
        public string LeftLabel { get => _left.Text; set => _left.Text = value; }
        public string RightLabel { get => _right.Text; set => _right.Text = value; }

        public Button GetButton(DirectionButton direction)
        {
            switch (direction)
            {
                case DirectionButton.Up: return _up;
                case DirectionButton.Down: return _down;
                case DirectionButton.Left: return _left;
                case DirectionButton.Right: return _right;
            }
            return null;
        }

        private Button MakeButton(TableLayoutPanel table, DirectionButton direction, string text, int column, int row)
        {
            var b = new Button { Text = text, Dock = DockStyle.Fill };
            b.MouseDown += (s, e) => DirectionMouseDown?.Invoke(this, direction);
            b.MouseUp += (s, e) => DirectionMouseUp?.Invoke(this, direction);
            table.Controls.Add(b, column, row);
            return b;
        }
    }
}

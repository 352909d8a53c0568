/*
 * Builds a three-by-three grid of buttons, and ties each button to one DirectionButton value when
 * it is made: the sides carry one flag, the corners two flags joined, and the middle None.
 * Pressing or releasing any button raises DirectionMouseDown or DirectionMouseUp with that value
 * and this control as sender. GetButton maps back only from the four single directions.
 */
using System;
using System.Windows.Forms;

namespace TalviRen.UserControls
{
    /// <summary>
    /// Each direction is its own bit, so a corner is the OR of two: Up | Left is 1 | 4 = 5. None,
    /// which is 0, matches no bit.
    /// </summary>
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
    /// Nine buttons in a square (the diagonals carry two directions, the middle none); pressing and
    /// releasing one raises DirectionMouseDown and DirectionMouseUp with its direction.
    /// </summary>
    public class ucDirectionButtons : UserControl
    {
        public Button buttonUp, buttonDown, buttonLeft, buttonRight, buttonUpLeft, buttonUpRight, buttonDownLeft, buttonDownRight, buttonMiddle;

        public ucDirectionButtons()
        {
            // Three columns and three rows, each given the same percentage, so the nine cells
            // share the control's size evenly as it is resized.
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 3 };
            for (int i = 0; i < 3; i++)
            {
                table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3f));
                table.RowStyles.Add(new RowStyle(SizeType.Percent, 33.3f));
            }
            buttonUp = MakeButton(table, DirectionButton.Up, "▲", 1, 0);
            buttonLeft = MakeButton(table, DirectionButton.Left, "◀", 0, 1);
            buttonRight = MakeButton(table, DirectionButton.Right, "▶", 2, 1);
            buttonDown = MakeButton(table, DirectionButton.Down, "▼", 1, 2);
            buttonUpLeft = MakeButton(table, DirectionButton.Up | DirectionButton.Left, "◤", 0, 0);
            buttonUpRight = MakeButton(table, DirectionButton.Up | DirectionButton.Right, "◥", 2, 0);
            buttonDownLeft = MakeButton(table, DirectionButton.Down | DirectionButton.Left, "◣", 0, 2);
            buttonDownRight = MakeButton(table, DirectionButton.Down | DirectionButton.Right, "◢", 2, 2);
            // The middle button still raises both events, with None, so handlers must accept a
            // direction that has no bits set.
            buttonMiddle = MakeButton(table, DirectionButton.None, "■", 1, 1);
            Controls.Add(table);
        }

        public event DirectionButtonHandler DirectionMouseDown;
        public event DirectionButtonHandler DirectionMouseUp;

        public string UpLabel { get => buttonUp.Text; set => buttonUp.Text = value; }
        public string DownLabel { get => buttonDown.Text; set => buttonDown.Text = value; }
        public string LeftLabel { get => buttonLeft.Text; set => buttonLeft.Text = value; }
        public string RightLabel { get => buttonRight.Text; set => buttonRight.Text = value; }
        public string MiddleLabel { get => buttonMiddle.Text; set => buttonMiddle.Text = value; }

        /// <summary>
        /// Only exact values match, so a corner combination such as Up | Right, or None, falls
        /// through to null.
        /// </summary>
        public Button GetButton(DirectionButton direction)
        {
            switch (direction)
            {
                case DirectionButton.Up: return buttonUp;
                case DirectionButton.Down: return buttonDown;
                case DirectionButton.Left: return buttonLeft;
                case DirectionButton.Right: return buttonRight;
            }
            return null;
        }

        private Button MakeButton(TableLayoutPanel table, DirectionButton direction, string text, int column, int row)
        {
            var b = new Button { Text = text, Dock = DockStyle.Fill };
            // Each lambda captures the direction passed to this call, so every button reports its
            // own value. Nothing is raised when no handler is subscribed.
            b.MouseDown += (s, e) => DirectionMouseDown?.Invoke(this, direction);
            b.MouseUp += (s, e) => DirectionMouseUp?.Invoke(this, direction);
            table.Controls.Add(b, column, row);
            return b;
        }
    }
}

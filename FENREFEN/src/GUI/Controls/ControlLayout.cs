using System;
using System.Windows.Forms;

namespace FENREFEN.GUI.Controls
{
    /// <summary>
    /// Builds the plain flowing rows of buttons, labels and fields that the main window's tabs
    /// and their device controls are laid out in.
    /// </summary>
    internal static class ControlLayout
    {
        public static Button MakeButton(string text, EventHandler click)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            return button;
        }

        public static Label MakeLabel(string text) => new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left };

        public static FlowLayoutPanel Row(params Control[] controls)
        {
            var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            row.Controls.AddRange(controls);
            return row;
        }

        /// <summary>
        /// The rows one below the other, filling the parent and scrolling when they don't fit.
        /// </summary>
        public static FlowLayoutPanel Column(params Control[] controls)
        {
            var column = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            column.Controls.AddRange(controls);
            return column;
        }

        public static MouseEventHandler SafeMouse(Action action)
        {
            EventHandler handler = Safe(action);
            return (sender, e) => handler(sender, e);
        }

        /// <summary>
        /// Runs the action on the UI thread's timer; a device error is shown instead of thrown.
        /// </summary>
        public static EventHandler Safe(Action action)
        {
            return (sender, e) =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    TalviRen.Notification.Error(ex.Message, ex.ToString(), ex);
                }
            };
        }
    }
}

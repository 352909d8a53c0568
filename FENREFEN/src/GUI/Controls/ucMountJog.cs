/*
 * Builds the Move Mount window from rows whose buttons call App.MountManager, at a fixed 320 by
 * 170 size; a plain Stop button calls StopMount.
 */
using System;
using System.Windows.Forms;
using static FENREFEN.GUI.Controls.ControlLayout;

namespace FENREFEN.Controls
{
    /// <summary>
    /// The "Move Mount" window: each button moves its axis while it is held down.
    /// </summary>
    public class ucMountJog : UserControl
    {
        private readonly TalviRen.UserControls.ucDoubleUpDown numericSpeedDegsPerSec;

        public ucMountJog()
        {
            numericSpeedDegsPerSec = new TalviRen.UserControls.ucDoubleUpDown { Width = 80, DecimalPlaces = 3, Maximum = 20, Value = 1 };
            Controls.Add(Column(
                Row(MakeLabel("Speed (degs/sec)"), numericSpeedDegsPerSec),
                Row(JogButton("Axis 0 -", -1, 0), JogButton("Axis 0 +", 1, 0)),
                Row(JogButton("Axis 1 -", 0, -1), JogButton("Axis 1 +", 0, 1)),
                Row(MakeButton("Stop", Safe(() => App.MountManager.StopMount())))));
            Size = new System.Drawing.Size(320, 170);
        }

        /// <summary>
        /// The signs choose the axis and direction: "Axis 1 -" at speed 1 sends JogAxes(0, -1) on
        /// press, and any release sends JogAxes(0, 0). The speed is read at each press, so a
        /// changed value takes effect on the next press.
        /// </summary>
        private Button JogButton(string text, int axis0Sign, int axis1Sign)
        {
            var button = MakeButton(text, null);
            button.MouseDown += SafeMouse(() => App.MountManager.JogAxes(axis0Sign * numericSpeedDegsPerSec.DoubleValue, axis1Sign * numericSpeedDegsPerSec.DoubleValue));
            button.MouseUp += SafeMouse(() => App.MountManager.JogAxes(0, 0));
            return button;
        }
    }
}

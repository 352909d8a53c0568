/*
 * Builds the project's user controls on a real, shown Form and drives them through their public
 * properties, or through Control's protected OnMouse methods called by reflection where only mouse
 * input reaches them. Each test owns its form in a using block, so the controls' window handles
 * exist while they are driven and are released at the end. The third test answers a modal dialog
 * from an Application.Idle handler, because the click that opens it does not return until the
 * dialog closes. It then checks edge snapping between two forms.
 */
using System;
using System.Linq;
using System.Reflection;
using TalviRen.Forms;
using System.Windows.Forms;
using TalviRen.UserControls;
using Xunit;

namespace Tests.TalviRen
{
    public class ControlsTests
    {
        [Fact]
        public void UserControlsCreatedAndDrivenOnce()
        {
            using (var form = new Form())
            {
                // The range is 0 to 10 with one decimal place, so the 12.5 set below must be
                // clamped to the Maximum.
                var upDown = new ucDoubleUpDown { Minimum = 0, Maximum = 10, DecimalPlaces = 1 };
                var terminal = new ucTextTerminal { EchoInput = true };
                var buttons = new ucDirectionButtons { UpLabel = "Up!" };
                form.Controls.AddRange(new Control[] { upDown, terminal, buttons });
                form.Show();

                upDown.DoubleValue = 12.5;
                // Value is decimal, so the clamped 12.5 is compared as 10m.
                Assert.Equal(10m, upDown.Value);
                upDown.IntValue = 3;
                // An integer written through IntValue reads back through DoubleValue as 3.0.
                Assert.Equal(3.0, upDown.DoubleValue);

                string entered = null;
                // The handler is attached before EnterCommand, so it captures the command that
                // EnterCommand raises.
                terminal.CommandEntered += (s, e) => entered = e.Command;
                terminal.CommandText = "VR";
                terminal.EnterCommand();
                Assert.Equal("VR", entered);
                // After entering, the command box is expected to be empty and, with EchoInput on,
                // the command is expected to show in the output text.
                Assert.Equal("", terminal.CommandText);
                Assert.Contains("VR", terminal.OutputText);

                // Starting from None, the later assertion proves the event fired and carried Up.
                DirectionButton down = DirectionButton.None;
                buttons.DirectionMouseDown += (s, d) => down = d;
                Button up = buttons.GetButton(DirectionButton.Up);
                Assert.Equal("Up!", up.Text);
                // OnMouseDown is protected on Control, so reflection calls it on the button as a
                // left press with one click at (5, 5).
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(up, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                Assert.Equal(DirectionButton.Up, down);
            }
        }

        /// <summary>
        /// Maps "Down", "Move" or "Up" to OnMouseDown, OnMouseMove or OnMouseUp; the press is
        /// always the left button with one click and a wheel delta of 0.
        /// </summary>
        static void Mouse(Control c, string what, int x, int y) =>
            typeof(Control).GetMethod("OnMouse" + what, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });

        [Fact]
        public void DirectionPadTurnedByItsHandleAndSkyProjectionPainted()
        {
            using (var form = new Form { ClientSize = new System.Drawing.Size(420, 220) })
            {
                var pad = new ucDirectionPad { Size = new System.Drawing.Size(205, 205) };
                var sky = new ucSkyViewerProjection { Size = new System.Drawing.Size(200, 200), Left = 210 };
                form.Controls.AddRange(new Control[] { pad, sky });
                form.Show();
                // Refresh paints at once, so the painting code has run before ScaleFactor is read;
                // a 200 x 200 control is expected to give 100, half its side.
                pad.Refresh();
                sky.Refresh();
                Assert.Equal(100f, sky.ScaleFactor);

                // On a 205 px pad the centre is near (102, 102). Dragging the handle from straight
                // above it to straight right of it is a quarter turn, hence 89 to 91 degrees.
                Mouse(pad, "Down", 102, 3);   // the handle at the top of the rim
                Mouse(pad, "Move", 202, 102); // dragged to the right of the centre
                Mouse(pad, "Up", 202, 102);
                Assert.InRange(pad.RotationAngleDegs, 89, 91);
            }
        }
    
        /// <summary>The port button opens the port dialog; a port picked there becomes the selection. Forms snap edge to edge.</summary>
        [Fact]
        public void ComPortPickedInDialogAndFormsSnap()
        {
            using (var form = new Form())
            {
                var selector = new ucComPortSelector();
                form.Controls.Add(selector);
                form.Show();
                int changes = 0;
                selector.SelectedPortChanged += (s, e) => changes++;
                // The variable is declared before the lambda is assigned, so the lambda can remove
                // itself from Application.Idle.
                EventHandler answer = null;
                answer = (s, e) =>
                {
                    // Idle can fire before the dialog is open; returning early keeps the handler
                    // attached until the dialog shows up.
                    var dialog = Application.OpenForms.OfType<ComPortIdentificationDialog>().FirstOrDefault();
                    if (dialog == null) return;
                    Application.Idle -= answer;
                    dialog.SelectPort("/dev/ttyTEST7");
                    // Setting DialogResult on a modal form closes it, which lets the ShowDialog
                    // behind the click return OK.
                    dialog.DialogResult = DialogResult.OK;
                };
                Application.Idle += answer;
                // The last Button in the selector's first child control is taken as the port
                // button. PerformClick blocks in the dialog's modal loop, which pumps the Idle
                // event.
                selector.Controls[0].Controls.OfType<Button>().Last().PerformClick();
                Assert.Equal("/dev/ttyTEST7", selector.SelectedPort);
                // Exactly one change event is expected for the single pick.
                Assert.Equal(1, changes);

                var other = new Form { StartPosition = FormStartPosition.Manual, Bounds = new System.Drawing.Rectangle(100, 100, 200, 150) };
                SnappableForm.MakeSnappable(form);
                SnappableForm.MakeSnappable(other);
                other.Show();
                // The other form spans x 100 to 300. A proposed left of 306 is 6 px from its right
                // edge and is expected to snap to 300, while the top of 120 stays.
                SnappableForms.Moving(form, 306, 406, 120, 220, out int left, out int top);
                Assert.Equal((300, 120), (left, top));
                // The second form is outside the using block, so it is disposed here.
                other.Dispose();
            }
        }
    }
}

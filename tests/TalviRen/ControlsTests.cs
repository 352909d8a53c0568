using System.Reflection;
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
                var upDown = new ucDoubleUpDown { Minimum = 0, Maximum = 10, DecimalPlaces = 1 };
                var terminal = new ucTextTerminal { EchoInput = true };
                var buttons = new ucDirectionButtons { UpLabel = "Up!" };
                form.Controls.AddRange(new Control[] { upDown, terminal, buttons });
                form.Show();

                upDown.DoubleValue = 12.5;
                Assert.Equal(10m, upDown.Value);
                upDown.IntValue = 3;
                Assert.Equal(3.0, upDown.DoubleValue);

                string entered = null;
                terminal.CommandEntered += (s, e) => entered = e.Command;
                terminal.CommandText = "VR";
                terminal.EnterCommand();
                Assert.Equal("VR", entered);
                Assert.Equal("", terminal.CommandText);
                Assert.Contains("VR", terminal.OutputText);

                DirectionButton down = DirectionButton.None;
                buttons.DirectionMouseDown += (s, d) => down = d;
                Button up = buttons.GetButton(DirectionButton.Up);
                Assert.Equal("Up!", up.Text);
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(up, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                Assert.Equal(DirectionButton.Up, down);
            }
        }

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
                pad.Refresh();
                sky.Refresh();
                Assert.Equal(100f, sky.ScaleFactor);

                Mouse(pad, "Down", 102, 3);   // the handle at the top of the rim
                Mouse(pad, "Move", 202, 102); // dragged to the right of the centre
                Mouse(pad, "Up", 202, 102);
                Assert.InRange(pad.RotationAngleDegs, 89, 91);
            }
        }
    }
}

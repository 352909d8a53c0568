/*
 * Renders a mount model in the AlreTo 3D viewer hosted in a form and checks that changing an axis
 * and dragging or wheeling the mouse change the picture. The viewer type is created by name and
 * driven through dynamic, so the test needs no compile-time reference to it or to OpenTK.
 * Screenshot and Lit are also used by PXPLibWFTests.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using AlreTo.Drawables;
using Xunit;

namespace Tests.AlreTo
{
	public class ViewerTests
	{
		/// <summary>The pixels of a GL control's framebuffer (GLControl.GrabScreenshot; Tests does not reference OpenTK).</summary>
		internal static int[] Screenshot(dynamic glControl)
		{
			using (Bitmap bmp = glControl.GrabScreenshot())
			{
				var pixels = new int[bmp.Width * bmp.Height];
				// Format32bppRgb gives one int per pixel in row order, and the copy takes Width ×
				// Height of them; a 320×240 view gives 76,800 ints.
				var data = bmp.LockBits(new Rectangle(Point.Empty, bmp.Size), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
				System.Runtime.InteropServices.Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
				bmp.UnlockBits(data);
				return pixels;
			}
		}

		/// <summary>
		/// Masks off the top byte, which Format32bppRgb leaves unused, so only the RGB bits decide
		/// whether a pixel is lit.
		/// </summary>
		internal static int Lit(int[] pixels) => Array.FindAll(pixels, p => (p & 0xFFFFFF) != 0).Length;

		private static void Mouse(Control control, string handler, MouseButtons button, int x, int y, int delta = 0)
		{
			// The mouse handlers are protected, so they are called by reflection on Control;
			// virtual dispatch reaches the viewer's overrides.
			typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new MouseEventArgs(button, 1, x, y, delta) });
		}

		[Fact]
		public void MountModelIsDrawnAtItsAxisPositionsAndTurnsWithTheMouse()
		{
			using (var form = new Form { ClientSize = new Size(320, 240) })
			{
				// Creates AlreTo.Viewer3D by name, through its parameterless constructor, from the
				// assembly that holds L500Drawer.
				var control = (Control)Activator.CreateInstance(typeof(L500Drawer).Assembly.GetType("AlreTo.Viewer3D"));
				dynamic viewer = control;
				control.Dock = DockStyle.Fill;
				form.Controls.Add(control);
				var floor = new PlaneDrawer();
				var mount = new L500Drawer { AltDegs = 30, AzmDegsCwFromNoWrap = 60 };
				form.Show();
				// Lets the shown form process pending messages before any drawing is done.
				Application.DoEvents();

				// Repeats the viewer's drawing steps in order: make the context current, set
				// viewport and projection, clear, place the camera, then draw the floor and the
				// mount.
				int[] Render()
				{
					viewer.MakeCurrent();
					viewer.UpdateViewportAndProjection();
					viewer.Clear();
					viewer.PositionCamera();
					floor.Draw();
					mount.Draw();
					return Screenshot(viewer);
				}

				var first = Render();
				Assert.True(Lit(first) > first.Length / 10);
				mount.AltDegs = 80;
				Assert.NotEqual(first, Render());

				Mouse(control, "OnMouseDown", MouseButtons.Left, 100, 100);
				Mouse(control, "OnMouseMove", MouseButtons.Left, 130, 90);
				Mouse(control, "OnMouseUp", MouseButtons.Left, 130, 90);
				Mouse(control, "OnMouseWheel", MouseButtons.None, 130, 90, 120);
				// The asserts expect a left drag of +30 px in x and −10 px in y to turn the view
				// from 45 to 75 and tilt it from 25 to 15, and one 120 wheel notch to bring the
				// distance from 300 to 294.
				Assert.Equal(45f + 30, (float)viewer.ViewRotationAngle);
				Assert.Equal(25f - 10, (float)viewer.ViewTiltAngle);
				Assert.Equal(300f - 6, (float)viewer.ViewDistance);
				Assert.NotEqual(first, Render());
			}
		}
	}
}

/*
 * Drives two Windows Forms from PXPLibWF through their named controls. The first test checks that
 * the mount viewer draws a picture that is not blank and that changes when the hour-angle axis
 * swings from east to west. The second builds a pointing model from synthetic stars, with one
 * reading spoilt, and checks that the PointXP window lists the points and refits without the one
 * unticked. Screenshots and lit-pixel counts come from ViewerTests.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PXPLibWF;
using TalviRen.Astro;
using TalviRen.PointXP;
using Xunit;

namespace Tests.AlreTo
{
	public class PXPLibWFTests
	{
		/// <summary>
		/// Searches the whole control tree by name; Single throws if the name is missing or appears
		/// twice, so a renamed designer field fails here.
		/// </summary>
		private static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

		[Fact]
		public void MountViewerFormShowsTheMountAtTheAxisPositionsSet()
		{
			using (var form = new MountViewerForm { MountType = MountType.GEM })
			{
				var viewer = Find<Control>(form, "viewer3D");
				form.Show();

				// Each call sets one pose, with the declination axis at 40° and the other axis at
				// the given hour angle, then forces a repaint and grabs the pixels.
				int[] Shown(double haDegs)
				{
					form.AltDecPositionDegs = 40;
					form.AzRaPositionDegs = haDegs;
					viewer.Refresh();
					return ViewerTests.Screenshot(viewer);
				}

				var east = Shown(-60);
				// More than a tenth of the pixels must be non-black, so an empty or failed GL view
				// fails.
				Assert.True(ViewerTests.Lit(east) > east.Length / 10);
				Assert.NotEqual(east, Shown(60));
			}
		}

		[Fact]
		public void PointXPWindowListsTheModelsPointsAndFitsWithoutTheOnesUnticked()
		{
			// An equatorial mount with known offsets and tilts gives the encoder readings of 12 stars.
			var pxp = new PointXPCore { IsAltAz = false, ThetaEncOffset = 0.004, PhiEncOffset = 0.01, ErrorNorth = 0.002, ErrorWest = -0.001 };
			for (int i = 1; i <= 22; i++)
				pxp.Enable[i] = i <= 15;
			double jd = 2460400.75, lst = 1.3;
			foreach (double haHours in new[] { -3.0, -1.0, 1.0, 3.0 })
				foreach (double decDegs in new[] { -10.0, 20.0, 50.0 })
				{
					// RA is LST minus the hour angle in radians: for HA −3 h, RA = 1.3 + π/4 ≈
					// 2.085 rad. The declination is converted from degrees to radians.
					var cp = new CalPoint { Name = "Star " + (pxp.NumCalPoints + 1), Used = true, RA = lst - haHours * Math.PI / 12, Dec = decDegs * Math.PI / 180, LSTMark = lst, JDMark = jd };
					// The encoder angles come from the model's own offsets and tilts, so the
					// unspoilt points agree with it.
					pxp.CtoEnc(lst, jd, cp.RA, cp.Dec, 1, out cp.ThetaEnc, out cp.PhiEnc);
					pxp.CalPoints.Add(cp);
					pxp.NumCalPoints++;
				}
			// Adds 0.05 to one point's reading. The assertions below tie list row 4 to
			// CalPoints[5], which is this point.
			pxp.CalPoints[5].PhiEnc += 0.05;

			using (var form = new PointXP6MainForm(pxp))
			{
				form.Show();
				var points = Find<ListView>(form, "listViewPoints");
				Assert.Equal(Enumerable.Range(1, 12).Select(i => "Star " + i), points.Items.Cast<ListViewItem>().Select(item => item.SubItems[1].Text));

				points.Items[4].Checked = false;
				Find<Button>(form, "buttonFit").PerformClick();

				Assert.False(pxp.CalPoints[5].Used);
				// With the spoilt point left out, the fit recovers the offset the data was made
				// with, to six decimals.
				Assert.Equal(0.01, pxp.PhiEncOffset, 6);
				Assert.StartsWith("Points used 11 of 12   RMS 0.0\"", Find<Label>(form, "labelFit").Text);
				// The unticked row is still listed, and its eighth column shows a figure over 1000
				// from the spoilt reading.
				Assert.True(double.Parse(points.Items[4].SubItems[7].Text) > 1000);
			}
		}
	}
}

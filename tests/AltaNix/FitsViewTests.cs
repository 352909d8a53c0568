/*
 * Loads a two-level image into the FITS viewer and checks the automatic black and white levels and
 * the grey they give. It then sets new levels through the levels form's Apply button and checks
 * the event fired and that pure black and white appear.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SimpleFits;
using Xunit;

namespace Tests.AltaNix
{
	public class FitsViewTests
	{
		[Fact]
		public void AnImageIsShownWithItsLevelsAndTheLevelsFormSetsNewOnes()
		{
			// Half of the 20×10 image is 100 and half is 300, so the mean is 200 and the standard
			// deviation is 100.
			var pixels = new double[10, 20];
			for (int y = 0; y < 10; y++)
				for (int x = 0; x < 20; x++)
					pixels[y, x] = x < 10 ? 100 : 300;
			using (var viewer = new FitsViewControl { Size = new Size(60, 40) })
			using (var levels = new BlackWhiteAdjustForm(viewer))
			{
				viewer.SetFitsImage(new FitsImage(pixels, FitsDataType.Short));
				// The automatic levels are the mean ∓ 3 standard deviations: 200 − 300 = −100 and
				// 200 + 300 = 500.
				Assert.Equal(200 - 3 * 100, viewer.BlackLevel, 6);
				Assert.Equal(200 + 3 * 100, viewer.WhiteLevel, 6);
				// Mapped linearly, 100 lies at (100 + 100) / 600 = 1/3 of the range, and 255 / 3 =
				// 85 gives this grey.
				Assert.Contains(Color.FromArgb(85, 85, 85).ToArgb(), Render(viewer));

				bool updated = false;
				viewer.BlackWhiteLevelsUpdated += (s, e) => updated = true;
				levels.Show();
				levels.BlackLevel = 100;
				levels.WhiteLevel = 300;
				levels.Controls.OfType<Button>().Single(b => b.Text == "&Apply").PerformClick();

				Assert.True(updated);
				Assert.Equal(100, viewer.BlackLevel);
				var shown = Render(viewer);
				// With levels of 100 and 300, the two halves land exactly on the ends of the
				// range, so pure black and pure white both appear.
				Assert.Contains(Color.Black.ToArgb(), shown);
				Assert.Contains(Color.White.ToArgb(), shown);
			}
		}

		private static int[] Render(Control control)
		{
			using (var bitmap = new Bitmap(control.Width, control.Height))
			{
				control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
				return Enumerable.Range(0, bitmap.Width * bitmap.Height).Select(i => bitmap.GetPixel(i % bitmap.Width, i / bitmap.Width).ToArgb()).ToArray();
			}
		}
	}
}

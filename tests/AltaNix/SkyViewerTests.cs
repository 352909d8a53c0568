/*
 * Draws a 300×300 sky chart for a fixed observer and date and checks drawing and click
 * hit-testing. A subclass exposes the protected OnMouseClick so a click can be sent at a chart
 * point. The first test puts a bright star on the meridian and checks that it is drawn white, that
 * a nearby click names it and that a far click reports plain sky. The second clicks a J2000 star
 * and checks that the reported hour angle and alt/az are those of its apparent place on that date.
 */
using System.Drawing;
using System.Windows.Forms;
using global::AltaNix.Controls;
using TalviRen.Astro;
using Xunit;

namespace Tests.AltaNix
{
	public class SkyViewerTests
	{
		private class ClickableSkyViewer : ucSkyViewer
		{
			/// <summary>
			/// The coordinates are truncated to whole pixels, as a mouse event carries them.
			/// </summary>
			public void Click(PointF p) => OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, (int)p.X, (int)p.Y, 0));
		}

		[Fact]
		public void TheChartDrawsItsCatalogueAndAClickReportsTheObjectUnderIt()
		{
			using (var chart = new ClickableSkyViewer { Size = new Size(300, 300), ShowLabels = false })
			{
				chart.ObserverLocation = LatLon.FromDegs(40, 0);
				chart.JulianDay = AstroTime.JulianDay(2024, 3, 20);
				// Converts the sidereal time from radians to hours. A star with this RA is on the
				// meridian, so at latitude 40° and dec 60° it stands at 90 − 20 = 70° altitude.
				double lstHours = AstroTime.Lmst(chart.JulianDay, chart.ObserverLocation.Longitude).Rads * 12 / System.Math.PI;
				var high = new SkyChartObject { Name = "High star", RaDec = RaDec.FromHoursDegs(lstHours, 60), HasMag = true, Mag = 1 };
				chart.Objects.Add(high);
				chart.Objects.Add(new SkyChartObject { Name = "Faint star", RaDec = RaDec.FromHoursDegs(lstHours + 2, 30), HasMag = true, Mag = 9 });
				string clicked = null;
				chart.SkyViewerMouseClick += (altAz, raDec, haDec, name, hasMag, mag) => clicked = name;

				// The star's pixel position, from its alt/az at the chart's date.
				var p = chart.AltAzToXY(high.RaDec.ToAltAz(chart.ObserverLocation, chart.JulianDay));
				using (var bitmap = new Bitmap(300, 300))
				{
					chart.DrawToBitmap(bitmap, new Rectangle(0, 0, 300, 300));
					// The magnitude 1 star is drawn white at its centre pixel.
					Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel((int)p.X, (int)p.Y).ToArgb());
				}

				// A click 3 px right of and 2 px below the star still picks it, while one 60 px
				// away in each direction reports a plain sky position.
				chart.Click(new PointF(p.X + 3, p.Y + 2));
				Assert.Equal("High star", clicked);
				chart.Click(new PointF(p.X + 60, p.Y + 60));
				Assert.Equal("Sky position", clicked);
			}
		}

		[Fact]
		public void AClickedStarsHaAltAzAreOfItsApparentPlace()
		{
			using (var chart = new ClickableSkyViewer { Size = new Size(300, 300) })
			{
				chart.ObserverLocation = LatLon.FromDegs(40, 0);
				chart.JulianDay = AstroTime.JulianDay(2026, 7, 1);
				var vega = new SkyChartObject { Name = "Vega", RaDec = RaDec.FromHoursDegs(18.615649, 38.783689) };
				chart.Objects.Add(vega);
				AltAz altAz = null;
				HaDec haDec = null;
				chart.SkyViewerMouseClick += (a, raDec, h, name, hasMag, mag) => { altAz = a; haDec = h; };
				chart.Click(chart.AltAzToXY(vega.RaDec.ToAltAz(chart.ObserverLocation, chart.JulianDay)));
				// Moves the catalogue place to the chart's date; the reported coordinates must
				// match this apparent place rather than the J2000 one.
				var apparent = vega.RaDec.J2000ToJD(chart.JulianDay);
				Assert.Equal(apparent.ToHaDec(chart.ObserverLocation, chart.JulianDay).Ha.Hours, haDec.Ha.Hours, 5);
				Assert.Equal(apparent.ToAltAz(chart.ObserverLocation, chart.JulianDay).Alt.Degs, altAz.Alt.Degs, 4);
				Assert.Equal(apparent.ToAltAz(chart.ObserverLocation, chart.JulianDay).Az.Degs, altAz.Az.Degs, 4);
			}
		}
	}
}

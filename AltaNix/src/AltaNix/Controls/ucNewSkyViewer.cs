/*
 * Adds a bitmap cache to the base sky chart. OnPaint renders the sky into _cachedBitmap only when
 * no bitmap of the client size exists; on every paint it copies that bitmap and draws the overlays
 * and DrawQuickOverlayCallback on top. This class's Invalidate discards the bitmap, so every
 * change that alters the sky goes through it: a menu toggle, zoom, pan, resize, a catalogue load
 * or a timer tick. Before each rebuild, UpdateSolarSystemObjects swaps freshly computed
 * solar-system entries into the shared Objects list. IsObjectShown filters stars, NGC objects and
 * those entries by the layer switches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TalviRen.Astro;
using TalviRen.Catalogs;

namespace AltaNix.Controls
{
	/// <summary>
	/// The sky chart of the main window: the sky (grids, constellation lines, galactic plane,
	/// catalogue objects, the Sun, the Moon and the planets) is drawn into a cached bitmap, remade every
	/// CachedBitmapRefreshIntervalMsec; the overlays and DrawQuickOverlayCallback are drawn over
	/// it on every repaint (InvalidateOverlays). The context menu switches the layers; the mouse
	/// wheel zooms and dragging pans where allowed.
	/// </summary>
	public class ucNewSkyViewer : ucSkyViewer
	{
		/// <summary>
		/// Its Tick calls this class's Invalidate, so the sky bitmap is thrown away and redrawn
		/// each interval and moving objects keep up with the clock; as a Windows Forms timer it
		/// ticks on the UI thread.
		/// </summary>
		private readonly Timer _refreshTimer = new Timer();
		private Bitmap _cachedBitmap;
		/// <summary>
		/// Mouse position where a middle-button drag began; null while no drag is in progress,
		/// which is what OnMouseMove tests.
		/// </summary>
		private Point? _dragStart;
		/// <summary>
		/// PanOffset at the start of the drag; each new offset is computed from it plus the total
		/// mouse travel, so errors do not add up over many moves.
		/// </summary>
		private PointF _dragStartOffset;
		/// <summary>
		/// The entries this control itself put into Objects, kept so the next recompute can remove
		/// exactly those and IsObjectShown can recognise them.
		/// </summary>
		private readonly List<SkyChartObject> _solarSystemObjects = new List<SkyChartObject>();

		public ucNewSkyViewer()
		{
			// Each toggle reads and writes its property through delegates, so the menu follows the
			// property's current value, including changes made from code.
			ContextMenuStrip = new ContextMenuStrip();
			AddMenuToggle("Flip east/west", () => FlipEastWest, v => FlipEastWest = v);
			AddMenuToggle("Alt/Az grid", () => ShowAltAzGrid, v => ShowAltAzGrid = v);
			AddMenuToggle("RA/Dec grid", () => ShowRaDecGrid, v => ShowRaDecGrid = v);
			AddMenuToggle("Stars", () => ShowStars, v => ShowStars = v);
			AddMenuToggle("NGC objects", () => ShowNgcObjects, v => ShowNgcObjects = v);
			AddMenuToggle("Solar system", () => ShowSolarSystemObjects, v => ShowSolarSystemObjects = v);
			AddMenuToggle("Galactic plane", () => ShowGalacticPlane, v => ShowGalacticPlane = v);
			AddMenuToggle("Horizon", () => ShowLocalHorizon, v => ShowLocalHorizon = v);
			AddMenuToggle("Zenith", () => ShowZenith, v => ShowZenith = v);
			AddMenuToggle("Meridian", () => ShowMeridian, v => ShowMeridian = v);
			AddMenuToggle("Constellation lines", () => ShowConstellationLines, v => ShowConstellationLines = v);
			AddMenuToggle("Labels", () => ShowLabels, v => ShowLabels = v);

			_refreshTimer.Interval = 5000;
			_refreshTimer.Tick += (s, e) => Invalidate();
			_refreshTimer.Start();
		}

		public bool ShowAltAzGrid { get; set; } = true;
		public bool ShowRaDecGrid { get; set; }
		public bool ShowStars { get; set; } = true;
		public bool ShowNgcObjects { get; set; } = true;
		public bool ShowSolarSystemObjects { get; set; } = true;
		public bool ShowGalacticPlane { get; set; }
		public bool ShowLocalHorizon { get; set; } = true;
		public bool ShowZenith { get; set; } = true;
		public bool ShowMeridian { get; set; }
		public bool ShowConstellationLines { get; set; }
		public bool CanPan { get; set; } = true;
		public bool CanZoom { get; set; } = true;
		public Action<Graphics> DrawQuickOverlayCallback { get; set; }

		public int CachedBitmapRefreshIntervalMsec
		{
			get { return _refreshTimer.Interval; }
			// A Windows Forms timer rejects intervals below 1, so 0 or negative values become 1
			// ms.
			set { _refreshTimer.Interval = Math.Max(1, value); }
		}

		/// <summary>
		/// Adds the objects of a Messier/NGC catalogue file (TalviRen.Catalogs.DorrovanCsv).
		/// Stars are the objects whose type names a star; the rest are NGC objects.
		/// </summary>
		public void LoadCsvObjects(string path)
		{
			var csv = new DorrovanCsv();
			csv.Load(path);
			foreach (var entry in csv.Objects)
			{
				// For example, an entry with no common name and MessierNumber 31 becomes "M31";
				// one with MessierNumber 0 and NgcNumber 7000 becomes "NGC 7000".
				string name = !string.IsNullOrEmpty(entry.CommonName) ? entry.CommonName
					: entry.MessierNumber > 0 ? "M" + entry.MessierNumber : "NGC " + entry.NgcNumber;
				// Entries are appended and earlier objects stay. HasMag is always true here, so
				// the base FaintestMag cut applies to every catalogue object. An entry whose type
				// names a star but has a non-zero NgcNumber counts as an NGC object.
				Objects.Add(new CatalogueObject
				{
					Name = name,
					RaDec = RaDec.FromHoursDegs(entry.RaHours, entry.DecDegs),
					HasMag = true,
					Mag = entry.Magnitude,
					IsStar = entry.ObjectType.IndexOf("star", StringComparison.OrdinalIgnoreCase) >= 0 && entry.NgcNumber == 0,
				});
			}
			Invalidate();
		}

		/// <summary>
		/// Hides rather than overrides Control.Invalidate. Only calls typed as ucNewSkyViewer
		/// discard the cache; calls through a base reference, as InvalidateOverlays makes, repaint
		/// over the kept bitmap.
		/// </summary>
		public new void Invalidate()
		{
			_cachedBitmap?.Dispose();
			_cachedBitmap = null;
			base.Invalidate();
		}

		protected override bool IsObjectShown(SkyChartObject obj)
		{
			var catalogueObject = obj as CatalogueObject;
			if (catalogueObject != null && !(catalogueObject.IsStar ? ShowStars : ShowNgcObjects)) return false;
			// Contains compares by reference, since SkyChartObject defines no equality of its own,
			// so only the instances this control added match.
			if (_solarSystemObjects.Contains(obj) && !ShowSolarSystemObjects) return false;
			return base.IsObjectShown(obj);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (_cachedBitmap == null || _cachedBitmap.Size != ClientSize)
			{
				_cachedBitmap?.Dispose();
				// A Bitmap cannot have a zero dimension, which a minimised control's ClientSize
				// can have, so each side is at least 1 pixel.
				_cachedBitmap = new Bitmap(Math.Max(1, ClientSize.Width), Math.Max(1, ClientSize.Height));
				using (var g = Graphics.FromImage(_cachedBitmap))
				{
					g.Clear(BackColor);
					// Recomputed first so the solar-system entries are at the same JulianDay the
					// sky is drawn for.
					UpdateSolarSystemObjects();
					DrawSky(g, JulianDay);
				}
			}
			e.Graphics.DrawImageUnscaled(_cachedBitmap, 0, 0);
			DrawOverlays(e.Graphics);
			DrawQuickOverlayCallback?.Invoke(e.Graphics);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			Invalidate();
		}

		private void UpdateSolarSystemObjects()
		{
			// Removes this control's earlier entries first; without this, each rebuild would leave
			// another copy of every body in Objects.
			foreach (var obj in _solarSystemObjects) Objects.Remove(obj);
			_solarSystemObjects.Clear();
			// The Moon, the Sun and the planets at their J2000 places, as the other objects are.
			var planets = new Planets(ObserverLocation.Latitude.Rads, ObserverLocation.Longitude.Rads, 0, Planets.EmbeddedResource);
			for (int i = 0; i < planets.All.Plan.Length; i++)
			{
				planets.CalculatePlanetPosition(i, JulianDay);
				// HasMag stays false, so the base magnitude test always passes these entries; only
				// ShowSolarSystemObjects hides them.
				_solarSystemObjects.Add(new SkyChartObject { Name = planets.All.Plan[i].Name, RaDec = RaDec.FromRads(planets.All.Plan[i].RA, planets.All.Plan[i].Dec) });
			}
			Objects.AddRange(_solarSystemObjects);
		}

		protected override void DrawSky(Graphics g, double jd)
		{
			double lst = AstroTime.Lmst(jd, ObserverLocation.Longitude).Rads;
			using (var gridPen = new Pen(Color.FromArgb(60, 60, 90)))
			using (var raDecPen = new Pen(Color.FromArgb(40, 80, 80)))
			{
				// Later layers cover earlier ones: grids, galactic plane and meridian, then
				// constellation lines, horizon and objects, with the zenith cross last.
				if (ShowAltAzGrid)
				{
					// Altitude circles at 0, 30 and 60 degrees are sampled over the full azimuth;
					// azimuth spokes every 45 degrees run from the horizon to the zenith.
					for (int altDegs = 0; altDegs < 90; altDegs += 30) DrawLine(g, gridPen, 0, 360, a => AltAz.FromDegs(altDegs, a));
					for (int azDegs = 0; azDegs < 360; azDegs += 45) DrawLine(g, gridPen, 0, 90, a => AltAz.FromDegs(a, azDegs));
				}
				if (ShowRaDecGrid)
				{
					// The parameter runs in degrees and is divided by 15, so 360 degrees becomes
					// 24 h.
					for (int decDegs = -60; decDegs <= 60; decDegs += 30) DrawLine(g, raDecPen, 0, 360, a => ToAltAz(a / 15, decDegs, jd));
					for (int raHours = 0; raHours < 24; raHours += 2) DrawLine(g, raDecPen, -90, 90, d => ToAltAz(raHours, d, jd));
				}
				if (ShowGalacticPlane)
				{
					DrawLine(g, Pens.DarkSlateBlue, 0, 360, l => GalacticEquatorToRaDec(l).ToAltAz(ObserverLocation, jd));
				}
				if (ShowMeridian)
				{
					// One curve for the whole meridian: it climbs from the north horizon to the
					// zenith at 90, then descends on the south side, so 120 gives altitude 60 at
					// azimuth 180.
					DrawLine(g, Pens.DarkGreen, 0, 180, a => a <= 90 ? AltAz.FromDegs(a, 0) : AltAz.FromDegs(180 - a, 180));
				}
			}
			if (ShowConstellationLines)
			{
				ConstellationLines.Load();
				// Consecutive entries form segments, and a null entry breaks the chain between
				// figures; a segment is drawn only when both its ends are above the horizon.
				for (int i = 1; i < ConstellationLines.Lines.Length; i++)
				{
					var from = ConstellationLines.Lines[i - 1];
					var to = ConstellationLines.Lines[i];
					if (from == null || to == null) continue;
					var a = from.ToAltAz(ObserverLocation, jd);
					var b = to.ToAltAz(ObserverLocation, jd);
					if (a.Alt.Rads > 0 && b.Alt.Rads > 0) g.DrawLine(Pens.SteelBlue, AltAzToXY(a), AltAzToXY(b));
				}
			}
			if (ShowLocalHorizon) DrawHorizon(g);
			DrawObjects(g, jd);
			if (ShowZenith)
			{
				// Altitude 90 degrees maps to radius 0, which is Center including PanOffset.
				var zenith = AltAzToXY(Math.PI / 2, 0);
				g.DrawLine(Pens.Gray, zenith.X - 4, zenith.Y, zenith.X + 4, zenith.Y);
				g.DrawLine(Pens.Gray, zenith.X, zenith.Y - 4, zenith.X, zenith.Y + 4);
			}
		}

		private AltAz ToAltAz(double raHours, double decDegs, double jd)
		{
			return RaDec.FromHoursDegs(raHours, decDegs).ToAltAz(ObserverLocation, jd);
		}

		/// <summary>
		/// The J2000 RA/Dec of galactic longitude l (degrees) on the galactic equator.
		/// </summary>
		private static RaDec GalacticEquatorToRaDec(double lDegs)
		{
			// J2000 right ascension and declination of the galactic north pole and the galactic
			// longitude of the north celestial pole, in radians.
			const double poleRa = 192.85948 * Math.PI / 180, poleDec = 27.12825 * Math.PI / 180, lNcp = 122.93192 * Math.PI / 180;
			double l = lDegs * Math.PI / 180;
			// The galactic-to-equatorial formulas with latitude 0. For l = 0: dec = asin(0.8900 *
			// -0.5437) = -28.94 degrees, and ra = 192.86 + atan2(0.8395, 0.2479) = 266.41 degrees,
			// the galactic centre.
			double dec = Math.Asin(Math.Cos(poleDec) * Math.Cos(lNcp - l));
			double ra = poleRa + Math.Atan2(Math.Sin(lNcp - l), -Math.Sin(poleDec) * Math.Cos(lNcp - l));
			// poleRa plus an atan2 result in (-pi, pi] can leave [0, 2 pi); adding 2 pi and taking
			// the remainder brings it back.
			return RaDec.FromRads((ra + 2 * Math.PI) % (2 * Math.PI), dec);
		}

		/// <summary>
		/// Draws a curve through the sky, sampled every degree of its parameter, leaving out the
		/// parts below the horizon.
		/// </summary>
		private void DrawLine(Graphics g, Pen pen, double from, double to, Func<double, AltAz> pointAt)
		{
			PointF? previous = null;
			// From 0 to 360 this gives 361 points, so a circle closes on itself.
			for (double t = from; t <= to; t += 1)
			{
				var altAz = pointAt(t);
				// A point below the horizon drops the previous point, so the curve breaks there
				// instead of joining across the hidden part; altitude exactly 0 counts as visible.
				if (altAz.Alt.Rads < 0)
				{
					previous = null;
					continue;
				}
				var p = AltAzToXY(altAz);
				if (previous.HasValue) g.DrawLine(pen, previous.Value, p);
				previous = p;
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (!CanZoom) return;
			// 0.8 and 1.25 are reciprocal, so one notch in and one out return to the same scale:
			// 180 becomes 144, then 180 again. The result is clamped to 5 to 360 degrees.
			DegsPerEdge = Math.Max(5, Math.Min(360, DegsPerEdge * (e.Delta > 0 ? 0.8 : 1.25)));
			Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (CanPan && e.Button == MouseButtons.Middle)
			{
				_dragStart = e.Location;
				_dragStartOffset = PanOffset;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_dragStart == null) return;
			// For example, a drag started at (100, 100) with offset (0, 0) and the mouse now at
			// (130, 90) gives offset (30, -10).
			PanOffset = new PointF(_dragStartOffset.X + e.X - _dragStart.Value.X, _dragStartOffset.Y + e.Y - _dragStart.Value.Y);
			Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// Releasing any button ends the drag.
			_dragStart = null;
		}

		private void AddMenuToggle(string text, Func<bool> get, Action<bool> set)
		{
			var item = new ToolStripMenuItem(text);
			item.Click += (s, e) =>
			{
				set(!get());
				Invalidate();
			};
			// The check mark is read each time the menu opens, so it matches the property even
			// after code has changed it.
			ContextMenuStrip.Opening += (s, e) => item.Checked = get();
			ContextMenuStrip.Items.Add(item);
		}

		private class CatalogueObject : SkyChartObject
		{
			public bool IsStar;
		}
	}
}

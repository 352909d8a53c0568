using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using TalviRen.Astro;

namespace AltaNix.Controls
{
	public delegate void SkyViewerMouseClickHandler(AltAz altAz, RaDec raDec, HaDec haDec, string name, bool hasMag, double mag);

	/// <summary>
	/// A point of the AltAzPoints overlay of the sky chart.
	/// </summary>
	public class AltAzPoint : TalviRen.AltAzPoint
	{
		public AltAzPoint(AltAz altAz) : base(altAz) { }
	}

	/// <summary>
	/// One object the chart draws and a click can pick: J2000 position, name, magnitude.
	/// </summary>
	public class SkyChartObject
	{
		public string Name;
		public RaDec RaDec;
		public bool HasMag;
		public double Mag;
	}

	/// <summary>
	/// A chart of the sky above the observer: the zenith in the middle, north up, east to the
	/// left (FlipEastWest swaps it), altitude falling linearly outwards so that DegsPerEdge
	/// degrees span the smaller edge of the control. RA/Dec are taken as J2000 and turned to
	/// Alt/Az at ObserverLocation and JulianDay. A click reports the nearest object within a few
	/// pixels, or the sky position clicked.
	/// </summary>
	public class ucSkyViewer : UserControl
	{
		private const float PickRadiusPixels = 8;
		private double _julianDay = AstroTime.JulianDay();

		public ucSkyViewer()
		{
			DoubleBuffered = true;
			BackColor = Color.Black;
			ForeColor = Color.Gainsboro;
		}

		public event SkyViewerMouseClickHandler SkyViewerMouseClick;

		public LatLon ObserverLocation { get; set; } = LatLon.FromDegs(0, 0);
		public bool UseCurrentJulianDay { get; set; }
		public double JulianDay
		{
			get { return UseCurrentJulianDay ? AstroTime.JulianDay() : _julianDay; }
			set { _julianDay = value; }
		}
		public double DegsPerEdge { get; set; } = 180;
		public bool FlipEastWest { get; set; }
		public double FaintestMag { get; set; } = 6;
		public bool ShowLabels { get; set; } = true;
		public bool ShowDrawTime { get; set; }
		/// <summary>The sky position marked with a circle (J2000); null for none.</summary>
		public RaDec CursorPosition { get; set; }
		public List<TalviRen.AltAzPoint> AltAzPoints { get; } = new List<TalviRen.AltAzPoint>();
		public bool ConnectAltAzPoints { get; set; }
		public List<SkyChartObject> Objects { get; } = new List<SkyChartObject>();
		/// <summary>How far the zenith is moved from the middle of the control, in pixels.</summary>
		public PointF PanOffset { get; set; }

		private PointF Center
		{
			get { return new PointF(ClientSize.Width / 2f + PanOffset.X, ClientSize.Height / 2f + PanOffset.Y); }
		}

		private double PixelsPerRad
		{
			get { return Math.Min(ClientSize.Width, ClientSize.Height) / (DegsPerEdge * Math.PI / 180); }
		}

		public PointF AltAzToXY(AltAz altAz)
		{
			return AltAzToXY(altAz.Alt.Rads, altAz.Az.Rads);
		}

		public PointF AltAzToXY(double altRads, double azRads)
		{
			double r = (Math.PI / 2 - altRads) * PixelsPerRad;
			double eastSign = FlipEastWest ? 1 : -1;
			return new PointF((float)(Center.X + eastSign * r * Math.Sin(azRads)), (float)(Center.Y - r * Math.Cos(azRads)));
		}

		public AltAz XYToAltAz(PointF point)
		{
			double eastSign = FlipEastWest ? 1 : -1;
			double dx = (point.X - Center.X) * eastSign;
			double dy = Center.Y - point.Y;
			double alt = Math.PI / 2 - Math.Sqrt(dx * dx + dy * dy) / PixelsPerRad;
			double az = Math.Atan2(dx, dy);
			if (az < 0) az += 2 * Math.PI;
			return AltAz.FromRads(alt, az);
		}

		/// <summary>
		/// The hour angle and declination of an Alt/Az position at the observer's latitude
		/// (azimuth from north through east).
		/// </summary>
		public HaDec AltAzToHaDec(AltAz altAz)
		{
			double lat = ObserverLocation.Latitude.Rads, alt = altAz.Alt.Rads, az = altAz.Az.Rads;
			double dec = Math.Asin(Math.Sin(alt) * Math.Sin(lat) + Math.Cos(alt) * Math.Cos(lat) * Math.Cos(az));
			double ha = Math.Atan2(-Math.Sin(az) * Math.Cos(alt), Math.Sin(alt) * Math.Cos(lat) - Math.Cos(alt) * Math.Sin(lat) * Math.Cos(az));
			if (ha < 0) ha += 2 * Math.PI;
			return HaDec.FromRads(ha, dec);
		}

		/// <summary>
		/// Repaints the overlays; a chart that caches its sky (ucNewSkyViewer) does not draw the
		/// sky again.
		/// </summary>
		public void InvalidateOverlays()
		{
			base.Invalidate();
		}

		protected virtual bool IsObjectShown(SkyChartObject obj)
		{
			return !obj.HasMag || obj.Mag <= FaintestMag;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			var stopwatch = Stopwatch.StartNew();
			base.OnPaint(e);
			DrawSky(e.Graphics, JulianDay);
			DrawOverlays(e.Graphics);
			if (ShowDrawTime)
			{
				TextRenderer.DrawText(e.Graphics, stopwatch.ElapsedMilliseconds + " ms", Font, new Point(2, 2), ForeColor);
			}
		}

		/// <summary>
		/// Draws the horizon and the objects above it.
		/// </summary>
		protected virtual void DrawSky(Graphics g, double jd)
		{
			DrawHorizon(g);
			DrawObjects(g, jd);
		}

		protected void DrawHorizon(Graphics g)
		{
			var horizonRadius = (float)(Math.PI / 2 * PixelsPerRad);
			using (var pen = new Pen(Color.DimGray))
			{
				g.DrawEllipse(pen, Center.X - horizonRadius, Center.Y - horizonRadius, 2 * horizonRadius, 2 * horizonRadius);
			}
		}

		protected void DrawObjects(Graphics g, double jd)
		{
			foreach (var obj in Objects)
			{
				if (!IsObjectShown(obj)) continue;
				var altAz = obj.RaDec.ToAltAz(ObserverLocation, jd);
				if (altAz.Alt.Rads < 0) continue;
				var p = AltAzToXY(altAz);
				float size = obj.HasMag ? (float)Math.Max(1.5, 6 - obj.Mag * 0.7) : 3;
				g.FillEllipse(Brushes.White, p.X - size / 2, p.Y - size / 2, size, size);
				if (ShowLabels && !string.IsNullOrEmpty(obj.Name))
				{
					TextRenderer.DrawText(g, obj.Name, Font, new Point((int)p.X + 4, (int)p.Y - 6), Color.Gray);
				}
			}
		}

		/// <summary>
		/// Draws the Alt/Az points and the cursor.
		/// </summary>
		protected virtual void DrawOverlays(Graphics g)
		{
			PointF? previous = null;
			foreach (var point in AltAzPoints)
			{
				var p = AltAzToXY(point.AltAz);
				using (var brush = new SolidBrush(point.Color))
				using (var pen = new Pen(point.Color))
				{
					g.FillEllipse(brush, p.X - point.Size / 2f, p.Y - point.Size / 2f, point.Size, point.Size);
					if (ConnectAltAzPoints && previous.HasValue) g.DrawLine(pen, previous.Value, p);
				}
				previous = p;
			}
			if (CursorPosition != null)
			{
				var p = AltAzToXY(CursorPosition.ToAltAz(ObserverLocation, JulianDay));
				g.DrawEllipse(Pens.Red, p.X - 6, p.Y - 6, 12, 12);
			}
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (e.Button != MouseButtons.Left) return;
			double jd = JulianDay;

			SkyChartObject nearest = null;
			float nearestDistance = PickRadiusPixels;
			foreach (var obj in Objects)
			{
				if (!IsObjectShown(obj)) continue;
				var p = AltAzToXY(obj.RaDec.ToAltAz(ObserverLocation, jd));
				var distance = (float)Math.Sqrt((p.X - e.X) * (p.X - e.X) + (p.Y - e.Y) * (p.Y - e.Y));
				if (distance < nearestDistance)
				{
					nearest = obj;
					nearestDistance = distance;
				}
			}

			AltAz altAz;
			RaDec raDec;
			HaDec haDec;
			if (nearest != null)
			{
				raDec = nearest.RaDec;
				var apparent = raDec.J2000ToJD(jd);
				altAz = apparent.ToAltAz(ObserverLocation, jd);
				haDec = apparent.ToHaDec(ObserverLocation, jd);
			}
			else
			{
				altAz = XYToAltAz(e.Location);
				haDec = AltAzToHaDec(altAz);
				raDec = haDec.ToRaDec(ObserverLocation, jd);
			}
			CursorPosition = raDec;
			Invalidate();
			SkyViewerMouseClick?.Invoke(altAz, raDec, haDec, nearest?.Name ?? "Sky position", nearest?.HasMag ?? false, nearest?.Mag ?? 0);
		}
	}
}

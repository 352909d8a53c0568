using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using AltaNix.Controls;
using TalviRen.Astro;

namespace AltaNix.Forms
{
	/// <summary>
	/// The stars of a field around Center (J2000), at ArcsecPerPixel, north up and east left.
	/// </summary>
	public class StarField
	{
		public RaDec Center { get; set; } = RaDec.FromHoursDegs(0, 0);
		public double ArcsecPerPixel { get; set; } = 1;
		public List<SkyChartObject> Stars { get; } = new List<SkyChartObject>();

		/// <summary>
		/// The pixel offset of a position from the centre (gnomonic projection); false when it
		/// lies on the far side of the sky.
		/// </summary>
		public bool ToPixelOffset(RaDec raDec, out PointF offset)
		{
			double ra0 = Center.Ra.Rads, dec0 = Center.Dec.Rads, ra = raDec.Ra.Rads, dec = raDec.Dec.Rads;
			double cosC = Math.Sin(dec0) * Math.Sin(dec) + Math.Cos(dec0) * Math.Cos(dec) * Math.Cos(ra - ra0);
			offset = PointF.Empty;
			if (cosC <= 0) return false;
			double xi = Math.Cos(dec) * Math.Sin(ra - ra0) / cosC;
			double eta = (Math.Cos(dec0) * Math.Sin(dec) - Math.Sin(dec0) * Math.Cos(dec) * Math.Cos(ra - ra0)) / cosC;
			double pixelsPerRad = 180 * 3600 / Math.PI / ArcsecPerPixel;
			offset = new PointF((float)(-xi * pixelsPerRad), (float)(-eta * pixelsPerRad));
			return true;
		}
	}

	/// <summary>
	/// A view of a StarField as an eyepiece shows it, with optional crosshairs, the field stop
	/// (FovArcmin across), the north and east directions and the time the drawing took.
	/// </summary>
	public class VirtualEyepiece : UserControl
	{
		public VirtualEyepiece()
		{
			DoubleBuffered = true;
			ResizeRedraw = true;
			BackColor = Color.Black;
			ForeColor = Color.Gainsboro;
		}

		public StarField StarField { get; } = new StarField();
		public double FovArcmin { get; set; } = 30;
		public bool ShowCrosshairs { get; set; }
		public bool ShowFov { get; set; }
		public bool ShowDrawTime { get; set; }
		public bool ShowOrientation { get; set; }

		protected override void OnPaint(PaintEventArgs e)
		{
			var stopwatch = Stopwatch.StartNew();
			base.OnPaint(e);
			var g = e.Graphics;
			var center = new PointF(ClientSize.Width / 2f, ClientSize.Height / 2f);
			foreach (var star in StarField.Stars)
			{
				PointF offset;
				if (!StarField.ToPixelOffset(star.RaDec, out offset)) continue;
				float size = star.HasMag ? (float)Math.Max(1.5, 8 - star.Mag) : 3;
				g.FillEllipse(Brushes.White, center.X + offset.X - size / 2, center.Y + offset.Y - size / 2, size, size);
			}
			if (ShowCrosshairs)
			{
				g.DrawLine(Pens.Red, 0, center.Y, ClientSize.Width, center.Y);
				g.DrawLine(Pens.Red, center.X, 0, center.X, ClientSize.Height);
			}
			if (ShowFov)
			{
				float radius = (float)(FovArcmin * 60 / StarField.ArcsecPerPixel / 2);
				g.DrawEllipse(Pens.DimGray, center.X - radius, center.Y - radius, 2 * radius, 2 * radius);
			}
			if (ShowOrientation)
			{
				g.DrawLine(Pens.Gold, 30, 50, 30, 20);
				g.DrawLine(Pens.Gold, 30, 50, 5, 50);
				TextRenderer.DrawText(g, "N", Font, new Point(24, 4), Color.Gold);
				TextRenderer.DrawText(g, "E", Font, new Point(0, 54), Color.Gold);
			}
			if (ShowDrawTime)
			{
				TextRenderer.DrawText(g, stopwatch.ElapsedMilliseconds + " ms", Font, new Point(2, ClientSize.Height - 16), ForeColor);
			}
		}
	}

	/// <summary>
	/// The window of the virtual eyepiece.
	/// </summary>
	public class VirtualEyepieceForm : SingleInstanceForm
	{
		public VirtualEyepieceForm()
		{
			Text = "Virtual eyepiece";
			Size = new Size(420, 440);
			VirtualEyepiece = new VirtualEyepiece { Dock = DockStyle.Fill };
			Controls.Add(VirtualEyepiece);
			WinFormsThemer.ApplyThemeIfOtherFormsThemed(this);
		}

		public VirtualEyepiece VirtualEyepiece { get; }
	}
}

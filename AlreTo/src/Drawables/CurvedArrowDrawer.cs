using System;
using System.Linq;
using System.Drawing;
using OpenTK.Graphics.OpenGL;

using TalviRen.Maths;

namespace AlreTo.Drawables
{
	/// <summary>
	/// Draws a curved arrow a specified distance from a center, just like a speed
	/// indicator!
	/// </summary>
	public class CurvedArrowDrawer : IDrawable3d
	{
		/// <summary>
		/// A single cone is reused and reset on every draw. The Radius and Height set in the
		/// constructor are always overwritten before it is drawn.
		/// </summary>
		private ConeDrawer _cone = new ConeDrawer();

		public CurvedArrowDrawer()
		{
			StartAngleDegs = 0.0;
			EndAngleDegs = 180.0;
			Radius = 50.0;
			ArrowHeadWidth = 6.0;
			ArrowHeadLength = 8.0;
			Color = Color.Red;
			// Samples is the number of segments, so 16 gives 17 vertices. A value of zero makes
			// the angle step divide by zero.
			Samples = 16;
			ShowArrowHead = true;
			LineWidth = 4.0;
			_cone.Radius = 10.0;
			_cone.Height = 30.0;
		}

		public double LineWidth { get; set; }
		public double StartAngleDegs { get; set; }
		public double EndAngleDegs { get; set; }
		public double Radius { get; set; }
		public double CenterX { get; set; }
		public double CenterY { get; set; }
		/// <summary>
		/// Z height above center of circle to draw the arrow
		/// </summary>
		public double CenterZ { get; set; }
		public bool ShowArrowHead { get; set; }
		public double ArrowHeadWidth { get; set; }
		public double ArrowHeadLength { get; set; }
		public Color Color { get; set; }

		/// <summary>
		/// Number of times the circle is split when drawing the arrow
		/// </summary>
		public int Samples { get; set; }

		public void Draw()
		{
			GL.PushAttrib(AttribMask.AllAttribBits);
			GL.PushMatrix();
			GL.Disable(EnableCap.Lighting);
			GL.Disable(EnableCap.Texture2D);
			GL.Color3(Color);
			GL.LineWidth((float)LineWidth);
			GL.Translate(CenterX, CenterY, CenterZ);
			GL.Begin(PrimitiveType.LineStrip);
			// Last coordinate for cone
			double x = 0.0;
			double y = 0.0;
			// Second last coordinate for cone
			double lx = 0.0;
			double ly = 0.0;
			// Draw line part of curved arrow
			for (int i = 0; i <= Samples; i++)
			{
				double degs = EndAngleDegs - StartAngleDegs;
				// The step can be negative, so the arc follows whichever direction runs from start
				// to end.
				double angle = StartAngleDegs + i * degs / Samples;
				double rads = (Math.PI / 180.0) * angle;
				// 2nd last
				lx = x;
				ly = y;
				// Last
				x = Math.Cos(rads);
				y = Math.Sin(rads);
				GL.Vertex3(Radius * x, Radius * y, 0.0);
			}
			GL.End();
			if (ShowArrowHead)
			{
				_cone.Color = Color;
				_cone.UseLighting = false;
				// The tip sits on the final point of the arc and points along the last segment. If
				// start and end are equal, that direction is zero.
				_cone.TipX = Radius * x;
				_cone.TipY = Radius * y;
				_cone.TipZ = 0.0;
				_cone.DirectionX = x - lx;
				_cone.DirectionY = y - ly;
				_cone.DirectionZ = 0.0;
				// ArrowHeadWidth is the full width, so the cone's radius is half of it.
				_cone.Radius = ArrowHeadWidth / 2.0;
				_cone.Height = ArrowHeadLength;
				_cone.Draw();
			}
			GL.PopMatrix();
			GL.PopAttrib();
		}

		public override string ToString()
		{
			return "CurvedArrow";
		}
	}
}

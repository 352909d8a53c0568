using System.Linq;
using System.Drawing;
using OpenTK.Graphics.OpenGL;

namespace AlreTo.Drawables
{
	/// <summary>
	/// Draws X, Y and Z lines from a centre point, coloured red, green and blue.
	/// </summary>
	public class AxisDrawer : IDrawable3d
	{
		public AxisDrawer(double size)
		{
			XLength = size;
			YLength = size;
			ZLength = size;
			LineWidth = 5.0;
		}

		public AxisDrawer() : this(1.0) { }

		public double LineWidth { get; set; }

		/// <summary>
		/// Length to extend X axis from center
		/// </summary>
		public double XLength { get; set; }

		/// <summary>
		/// Length to extend Y axis from center
		/// </summary>
		public double YLength { get; set; }

		/// <summary>
		/// Length to extend Z axis from center
		/// </summary>
		public double ZLength { get; set; }

		public double CenterX { get; set; }
		public double CenterY { get; set; }
		public double CenterZ { get; set; }

		public void Draw()
		{
			GL.PushAttrib(AttribMask.AllAttribBits);
			// With lighting off, the Color3 calls set the line colours directly. The pushed
			// attributes restore lighting and line width afterwards.
			GL.Disable(EnableCap.Lighting);
			GL.LineWidth((float)LineWidth);
			GL.Begin(PrimitiveType.Lines);
				// X axis
				GL.Color3(Color.Red);
				GL.Vertex3(CenterX, CenterY, CenterZ);
				// Each length is measured from the centre in the positive direction only. A
				// negative length draws that axis the other way.
				GL.Vertex3(CenterX + XLength, CenterY, CenterZ);
				// Y axis
				GL.Color3(Color.Green);
				GL.Vertex3(CenterX, CenterY, CenterZ);
				GL.Vertex3(CenterX, CenterY + YLength, CenterZ);
				// Z axis
				GL.Color3(Color.Blue);
				GL.Vertex3(CenterX, CenterY, CenterZ);
				GL.Vertex3(CenterX, CenterY, CenterZ + ZLength);
			GL.End();
			GL.PopAttrib();
		}
		public override string ToString()
		{
			return "Axes";
		}
	}
}

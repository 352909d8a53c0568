using System;
using System.Linq;
using System.Drawing;
using OpenTK.Graphics.OpenGL;
using TalviRen.Astro;
using TalviRen.Maths;
using System.Diagnostics;


namespace AlreTo.Drawables
{
	/// <summary>
	/// Draws a cone with the apex at the start of the z axis and then
	/// going towards the origin in the minus z direction.
	/// </summary>
	public class ConeDrawer : IDrawable3d
	{
		public ConeDrawer()
		{
			Radius = 25.0;
			Height = 100.0;
			Samples = 16;
			Color = Color.Red;
			UseLighting = true;
			DirectionX = 0.0;
			DirectionY = 0.0;
			DirectionZ = 1.0;
		}

		public double Radius { get; set; }
		public double Height { get; set; }
		public double Samples { get; set; }
		public Color Color { get; set; }
		public bool UseLighting { get; set; }

		public double TipX { get; set; }
		public double TipY { get; set; }
		public double TipZ { get; set; }
		public double DirectionX { get; set; }
		public double DirectionY { get; set; }
		public double DirectionZ { get; set; }

		public void Draw()
		{
			// OpenGL errors are traced and ignored. If an error is thrown before the pops, the
			// pushed matrix and attributes stay on the stacks.
			try
			{
				GL.PushAttrib(AttribMask.AllAttribBits);
				GL.PushMatrix();
				if (UseLighting)
				{
					GL.Enable(EnableCap.Lighting);
				}
				else
				{
					GL.Disable(EnableCap.Lighting);
				}
				GL.Color3(Color);

				// Rotate to OpenGL x axis is in the given direction from the tip
				// (not exactly a necessary step but makes charting the cone faces easier)
				GL.Translate(TipX, TipY, TipZ);
				Vector3 directionVector = new Vector3(DirectionX, DirectionY, DirectionZ);
				// A zero direction vector cannot be normalized to a unit length, so az and alt
				// have no meaning for it.
				directionVector.Normalize();
				double az = Math.Atan2(directionVector.Y, directionVector.X);
				double alt = Math.Asin(directionVector.Z);

				// Rotating azimuth along z axis then rotating altitude along y axis
				GL.Rotate(MathUtil.RadsToDegs(az), 0.0, 0.0, 1.0);
				// The sign is negative because a positive turn about y tilts +x down toward -z.
				GL.Rotate(MathUtil.RadsToDegs(-alt), 0.0, 1.0, 0.0);

				GL.Begin(PrimitiveType.Triangles);
				// Cone body
				for (int c = 0; c < Samples; c++)
				{
					int nextc = c + 1;
					// Wraps the last face back to the first point, which closes the ring.
					if (nextc == Samples)
					{
						nextc = 0;
					}
					// Draw triangle: (drawing near end of cone)
					//     1---2
					//     | /
					//     |/
					//     0
					// 0 is cone's center
					double cosa1 = Math.Cos(2 * Math.PI * c / Samples);
					double sina1 = Math.Sin(2 * Math.PI * c / Samples);
					double cosa2 = Math.Cos(2 * Math.PI * nextc / Samples);
					double sina2 = Math.Sin(2 * Math.PI * nextc / Samples);
					Vector3 v1 = new Vector3(-Height, Radius * cosa1, Radius * sina1);
					Vector3 v2 = new Vector3(-Height, Radius * cosa2, Radius * sina2);
					// One flat normal per face, taken from the two rim points as seen from the
					// tip.
					Vector3 n = v1.CrossProduct(v2).Normalize();
					GL.Normal3(n.X, n.Y, n.Z);
					GL.Vertex3(0, 0, 0);
					GL.Vertex3(-Height, Radius * cosa1, Radius * sina1);
					GL.Vertex3(-Height, Radius * cosa2, Radius * sina2);
				}
				GL.End();

				// Cone back
				GL.Begin(PrimitiveType.TriangleFan);
				{
					// Math.Sign keeps the back face's normal pointing away from the tip even when
					// Height is negative.
					GL.Normal3(-Math.Sign(Height), 0.0, 0.0);
					GL.Vertex3(-Height, 0, 0);
					// The condition is <= so the fan repeats its first rim point, which closes the
					// disc.
					for (int a = 0; a <= Samples; a++)
					{
						// FOR (each point around center at edge)
						double cosa = Math.Cos(2 * Math.PI * a / (Samples));
						double sina = Math.Sin(2 * Math.PI * a / (Samples));
						GL.Vertex3(-Height, Radius * cosa, Radius * sina);
					}
				}
				GL.End();

				GL.PopMatrix();
				GL.PopAttrib();
			}
			catch (Exception ex)
			{
				Trace.WriteLine("CONE ERROR: " + ex.ToString());
			}
		}

		public override string ToString()
		{
			return "Cone";
		}
	}
}

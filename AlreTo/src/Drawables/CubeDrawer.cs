using System.Linq;
using System.Drawing;
using OpenTK.Graphics.OpenGL;

namespace AlreTo.Drawables
{
	/// <summary>
	/// Draws a cube
	/// </summary>
	public class CubeDrawer : IDrawable3d
	{
		/// <summary>
		/// Draws a box with a separate colour per face, centred on the origin and shifted only
		/// along z.
		/// </summary>
		public CubeDrawer()
		{
			UseLighting = true;
			Size = 1.0;
			BottomColor = Color.Silver;
			LeftColor = Color.Honeydew;
			BackColor = Color.Moccasin;
			TopColor = Color.IndianRed;
			FrontColor = Color.PaleVioletRed;
			RightColor = Color.ForestGreen;
		}

		public bool UseLighting { get; set; }

		/// <summary>
		/// Gets or sets the size of the cube (all dimensions)
		/// </summary>
		public double Size 
		{
			get 
			{
				// A box whose three sizes differ reports -1, so callers must not treat the result
				// as a real size.
				if (XSize == YSize && YSize == ZSize)
				{
					return XSize;
				}
				return -1.0;
			}
			set 
			{
				XSize = ZSize = YSize = value;
			}
		}

		public double XSize { get; set; }
		public double YSize { get; set; }
		public double ZSize { get; set; }

		/// <summary>
		/// Z offset of cube from the center of it's six faces
		/// </summary>
		public double ZOffset { get; set; }

		/// <summary>
		/// Gets or sets the default color of all six faces
		/// </summary>
		public System.Drawing.Color Color 
		{ 
			get 
			{ 
				return TopColor; 
			} 
			set 
			{
				// The getter returns only TopColor, so it can differ from the other faces once
				// they are set separately.
				BottomColor = TopColor = FrontColor = BackColor = RightColor = LeftColor = value;
			} 
		}

		/// <summary>
		/// Gets or sets the color of the top face of the cube
		/// </summary>
		public Color TopColor { get; set; }

		/// <summary>
		/// Gets or sets the color of the bottom face of the cube
		/// </summary>
		public Color BottomColor { get; set; }

		/// <summary>
		/// Gets or sets the color of the left face of the cube
		/// ASSUMING cube is orientated so left is minus X
		/// </summary>
		public Color LeftColor { get; set; }

		/// <summary>
		/// Gets or sets the color of the right face of the cube
		/// ASSUMING cube is orientated so right is plus X
		/// </summary>
		public Color RightColor { get; set; }

		/// <summary>
		/// Gets or sets the color of the front face of the cube
		/// ASSUMING cube is orientated so front is plus Y
		/// </summary>
		public Color FrontColor { get; set; }

		/// <summary>
		/// Gets or sets the color of the back face of the cube
		/// ASSUMING cube is orientated so back is minus Y
		/// </summary>
		public Color BackColor { get; set; }

		public void Draw()
		{
			// All attributes and the matrix are pushed so the lighting and colour changes here do
			// not reach later drawing.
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
			// Just consider a z offset since x & y makes no sense
			// becuase of rotation of object around whatever object
			// draws the cube
			GL.Translate(0.0, 0.0, ZOffset);

			// Calcuate to corners of cube back rom center
			double xHalfSize = XSize / 2.0;
			double yHalfSize = YSize / 2.0;
			double zHalfSize = ZSize / 2.0;
			// Draw six faces
			GL.Begin(PrimitiveType.Quads);
			{
				GL.Color3(BottomColor);
				GL.Normal3(0f, 0f, -1f);
				GL.Vertex3(-xHalfSize, -yHalfSize, -zHalfSize);
				GL.Vertex3(-xHalfSize, yHalfSize, -zHalfSize);
				GL.Vertex3(xHalfSize, yHalfSize, -zHalfSize);
				GL.Vertex3(xHalfSize, -yHalfSize, -zHalfSize);

				GL.Color3(BackColor); 
				GL.Normal3(0f, -1f, 0f);
				GL.Vertex3(-xHalfSize, -yHalfSize, -zHalfSize);
				GL.Vertex3(xHalfSize, -yHalfSize, -zHalfSize);
				GL.Vertex3(xHalfSize, -yHalfSize, zHalfSize);
				GL.Vertex3(-xHalfSize, -yHalfSize, zHalfSize);

				GL.Color3(LeftColor);
				GL.Normal3(-1f, 0f, 0f);
				GL.Vertex3(-xHalfSize, -yHalfSize, -zHalfSize);
				GL.Vertex3(-xHalfSize, -yHalfSize, zHalfSize);
				GL.Vertex3(-xHalfSize, yHalfSize, zHalfSize);
				GL.Vertex3(-xHalfSize, yHalfSize, -zHalfSize);

				GL.Color3(TopColor);
				GL.Normal3(0f, 0f, 1f);
				GL.Vertex3(-xHalfSize, -yHalfSize, zHalfSize);
				GL.Vertex3(xHalfSize, -yHalfSize, zHalfSize);
				GL.Vertex3(xHalfSize, yHalfSize, zHalfSize);
				GL.Vertex3(-xHalfSize, yHalfSize, zHalfSize);

				GL.Color3(FrontColor);
				GL.Normal3(0f, 1f, 0f);
				GL.Vertex3(-xHalfSize, yHalfSize, -zHalfSize);
				GL.Vertex3(-xHalfSize, yHalfSize, zHalfSize);
				GL.Vertex3(xHalfSize, yHalfSize, zHalfSize);
				GL.Vertex3(xHalfSize, yHalfSize, -zHalfSize);

				GL.Color3(RightColor);
				GL.Normal3(1f, 0f, 0f);
				GL.Vertex3(xHalfSize, -yHalfSize, -zHalfSize);
				GL.Vertex3(xHalfSize, yHalfSize, -zHalfSize);
				GL.Vertex3(xHalfSize, yHalfSize, zHalfSize);
				GL.Vertex3(xHalfSize, -yHalfSize, zHalfSize);

			}
			GL.End();

			GL.PopMatrix();
			GL.PopAttrib(); 
		}

		public override string ToString()
		{
			return "Cube";
		}
	}
}

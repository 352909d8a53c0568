/*
 * Draws a flat square floor, Size by Size, at z = 0 with grid lines over it, unlit; the attribute
 * push and pop undo every state change made here.
 */
namespace AlreTo.Drawables
{
    using OpenTK.Graphics.OpenGL;
    using System.Drawing;

    /// <summary>
    /// The floor: a square in the z = 0 plane, centred on the origin, with grid lines.
    /// </summary>
    public class PlaneDrawer : IDrawable3d
    {
        public PlaneDrawer()
        {
            this.Size = 200.0;
            this.GridSpacing = 20.0;
            this.Color = Color.DimGray;
            this.GridColor = Color.Gray;
        }

        public double Size { get; set; }

        public double GridSpacing { get; set; }

        public Color Color { get; set; }

        public Color GridColor { get; set; }

        public void Draw()
        {
            double half = this.Size / 2.0;
            GL.PushAttrib(AttribMask.AllAttribBits);
            GL.Disable(EnableCap.Lighting);
            // The polygon offset pushes the filled square slightly back in depth, so grid lines
            // lying in the same plane pass the depth test instead of flickering against it.
            GL.Enable(EnableCap.PolygonOffsetFill);
            GL.PolygonOffset(1f, 1f);
            GL.Color3(this.Color);
            GL.Begin(PrimitiveType.Quads);
            GL.Normal3(0.0, 0.0, 1.0);
            GL.Vertex3(-half, -half, 0.0);
            GL.Vertex3(half, -half, 0.0);
            GL.Vertex3(half, half, 0.0);
            GL.Vertex3(-half, half, 0.0);
            GL.End();
            GL.Disable(EnableCap.PolygonOffsetFill);
            GL.Color3(this.GridColor);
            GL.Begin(PrimitiveType.Lines);
            // Lines step from -half to +half by GridSpacing, which must be positive; the 1e-9
            // slack keeps the line at +half despite rounding, so Size 200 and spacing 20 give 11
            // lines each way.
            for (double d = -half; d <= half + 1e-9; d += this.GridSpacing)
            {
                GL.Vertex3(d, -half, 0.0);
                GL.Vertex3(d, half, 0.0);
                GL.Vertex3(-half, d, 0.0);
                GL.Vertex3(half, d, 0.0);
            }
            GL.End();
            GL.PopAttrib();
        }
    }
}

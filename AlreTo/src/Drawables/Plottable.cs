/*
 * Samples a function of x and y on a unit-spaced grid over a rectangular range and draws it as
 * points, one connected line, crosses, a wireframe grid or a lit surface. IPlottable carries the
 * range and the abstract Draw. FuncPlottable evaluates Function at each sample and, in surface
 * mode, estimates normals by finite differences in Normal.
 */
namespace AlreTo.Drawables
{
    using AlreTo;
    using OpenTK.Graphics.OpenGL;
    using System;
    using System.Drawing;

    internal abstract class IPlottable
    {
        protected IPlottable()
        {
        }

        public abstract void Draw();

        public double XMin { get; set; }

        public double XMax { get; set; }

        public double YMin { get; set; }

        public double YMax { get; set; }
    }

    internal class FuncPlottable : IPlottable
    {
        public FuncPlottable()
        {
        }

        public Func<double, double, double> Function { get; set; }

        public System.Drawing.Color Color { get; set; }

        public DrawMode DrawMode { get; set; }

        public override void Draw()
        {
            // With no function set, nothing is drawn and no GL state is touched.
            if (this.Function == null)
            {
                return;
            }
            GL.PushAttrib(AttribMask.AllAttribBits);
            GL.Disable(EnableCap.Lighting);
            GL.Color3(this.Color);
            if (this.DrawMode == DrawMode.Points)
            {
                GL.Begin(PrimitiveType.Points);
                // Samples step by 1 from the minimum while they do not exceed the maximum, so a
                // range of -2.5 to 2 yields -2.5 through 1.5 and never reaches 2.
                for (double y = this.YMin; y <= this.YMax; y++)
                {
                    for (double x = this.XMin; x <= this.XMax; x++)
                    {
                        GL.Vertex3(x, y, this.Function(x, y));
                    }
                }
                GL.End();
            }
            else if (this.DrawMode == DrawMode.Lines)
            {
                // One strip covers every row, so the end of each row is joined to the start of the
                // next.
                GL.Begin(PrimitiveType.LineStrip);
                for (double y = this.YMin; y <= this.YMax; y++)
                {
                    for (double x = this.XMin; x <= this.XMax; x++)
                    {
                        GL.Vertex3(x, y, this.Function(x, y));
                    }
                }
                GL.End();
            }
            else if (this.DrawMode == DrawMode.Crosses)
            {
                // A single cross drawer is reused and moved to each sample in turn.
                AxisDrawer cross = new AxisDrawer(1.0);
                for (double y = this.YMin; y <= this.YMax; y++)
                {
                    for (double x = this.XMin; x <= this.XMax; x++)
                    {
                        double z = this.Function(x, y);
                        cross.CenterX = x;
                        cross.CenterY = y;
                        cross.CenterZ = z;
                        cross.Draw();
                    }
                }
            }
            else if (this.DrawMode == DrawMode.WireframeGrid)
            {
                // Rows are drawn first, then columns, giving the grid its two line directions.
                for (double y = this.YMin; y <= this.YMax; y++)
                {
                    GL.Begin(PrimitiveType.LineStrip);
                    for (double x = this.XMin; x <= this.XMax; x++)
                    {
                        GL.Vertex3(x, y, this.Function(x, y));
                    }
                    GL.End();
                }
                for (double x = this.XMin; x <= this.XMax; x++)
                {
                    GL.Begin(PrimitiveType.LineStrip);
                    for (double y = this.YMin; y <= this.YMax; y++)
                    {
                        GL.Vertex3(x, y, this.Function(x, y));
                    }
                    GL.End();
                }
            }
            else if (this.DrawMode == DrawMode.Surface)
            {
                // Lighting is switched on inside the saved attribute block, so PopAttrib restores
                // the earlier setting.
                GL.Enable(EnableCap.Lighting);
                // The y loop stops before YMax because each strip reaches up to y + 1.
                for (double y = this.YMin; y < this.YMax; y++)
                {
                    double nextY = y + 1.0;
                    GL.Begin(PrimitiveType.TriangleStrip);
                    for (double x = this.XMin; x <= this.XMax; x++)
                    {
                        double z = this.Function(x, y);
                        double nextZ = this.Function(x, nextY);
                        double nx, ny, nz;
                        // Each normal evaluates the function three more times, with a step of
                        // 1e-06.
                        this.Normal(x, y, 1e-06, out nx, out ny, out nz);
                        GL.Normal3(nx, ny, nz);
                        GL.Vertex3(x, y, z);
                        this.Normal(x, nextY, 1e-06, out nx, out ny, out nz);
                        GL.Normal3(nx, ny, nz);
                        GL.Vertex3(x, nextY, nextZ);
                    }
                    GL.End();
                }
            }
            GL.PopAttrib();
        }

        private void Normal(double x0, double y0, double d, out double nx, out double ny, out double nz)
        {
            // Forward differences give the tangents a = (d, 0, az) and b = (0, d, bz); their cross
            // product works out to (-d·az, -d·bz, d²).
            double z0 = this.Function(x0, y0);
            double ax = d;
            double ay = 0.0;
            double az = this.Function(x0 + ax, y0 + ay) - z0;
            double bx = 0.0;
            double by = d;
            double bz = this.Function(x0 + bx, y0 + by) - z0;
            nx = (ay * bz) - (by * az);
            ny = (bx * az) - (ax * bz);
            nz = (ax * by) - (bx * ay);
            // The z part d² is positive, so for finite function values the length is nonzero and
            // the normal points toward +z. A flat function gives (0, 0, 1), and f = x gives about
            // (-0.707, 0, 0.707).
            double length = Math.Sqrt((nx * nx) + (ny * ny) + (nz * nz));
            nx = nx / length;
            ny = ny / length;
            nz = nz / length;
        }
    }
}

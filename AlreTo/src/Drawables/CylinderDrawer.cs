/*
 * Draws a closed cylinder whose axis runs along +z from z = 0 to Height, using one triangle strip
 * for the side and two triangle fans for the caps. Draw saves all GL attributes, switches lighting
 * on or off, emits the side, calls DrawCircle for the bottom and top caps, then restores the
 * attributes so the lighting choice does not leak into later drawing.
 */
namespace AlreTo.Drawables
{
    using AlreTo;
    using OpenTK.Graphics.OpenGL;
    using System;

    public class CylinderDrawer : IDrawable3d
    {
        public CylinderDrawer()
        {
            this.UseLighting = true;
            this.Radius = 25.0;
            this.Height = 100.0;
            // NumVertices is the number of segments around the circumference; with the default 32,
            // the side and each cap use 33 rim positions, the last repeating the first.
            this.NumVertices = 0x20;
        }

        public void Draw()
        {
            GL.PushAttrib(AttribMask.AllAttribBits);
            if (this.UseLighting)
            {
                GL.Enable(EnableCap.Lighting);
            }
            else
            {
                GL.Disable(EnableCap.Lighting);
            }
            GL.Begin(PrimitiveType.TriangleStrip);
            for (int i = 0; i <= this.NumVertices; i++)
            {
                // Angle 0 lies on the +y axis because x uses sine and y uses cosine; with 32
                // segments, i = 8 is a quarter turn and gives the point (Radius, 0).
                double num2 = ((6.2831853071795862 * i) / ((double) this.NumVertices)) % 6.2831853071795862;
                if (i == this.NumVertices)
                {
                    // Forcing the final angle to exactly 0 makes the closing vertex repeat the
                    // first one exactly, whatever rounding the division and modulo leave.
                    num2 = 0.0;
                }
                double num3 = Math.Sin(num2);
                double num4 = Math.Cos(num2);
                // (sin, cos, 0) is the unit radial direction at this angle, so the side shades
                // smoothly all the way round.
                GL.Normal3(num3, num4, 0.0);
                GL.Vertex3(this.Radius * num3, this.Radius * num4, 0.0);
                GL.Vertex3(this.Radius * num3, this.Radius * num4, this.Height);
            }
            GL.End();
            // The bottom cap faces -z at z = 0 and the top cap faces +z at Height.
            this.DrawCircle(0.0, -1.0);
            this.DrawCircle(this.Height, 1.0);
            GL.PopAttrib();
        }

        private void DrawCircle(double z, double zNormal)
        {
            GL.Begin(PrimitiveType.TriangleFan);
            GL.Normal3(0.0, 0.0, zNormal);
            GL.Vertex3(0.0, 0.0, z);
            for (int i = 0; i <= this.NumVertices; i++)
            {
                double num2 = ((6.2831853071795862 * i) / ((double) this.NumVertices)) % 6.2831853071795862;
                if (i == this.NumVertices)
                {
                    num2 = 0.0;
                }
                double num3 = Math.Sin(num2);
                double num4 = Math.Cos(num2);
                GL.Vertex3(this.Radius * num3, this.Radius * num4, z);
            }
            GL.End();
        }

        public override string ToString()
        {
            return "Cylinder";
        }

        public bool UseLighting { get; set; }

        public double Radius { get; set; }

        public double Diameter
        {
            get
            {
                return (this.Radius * 2.0);
            }
            set
            {
                // Only Radius is stored, so setting Diameter to 18 stores a Radius of 9.
                this.Radius = value / 2.0;
            }
        }

        public double Height { get; set; }

        public int NumVertices { get; set; }
    }
}

/*
 * Draws a wireframe sphere of latitude circles and longitude meridians centred on the current
 * origin, tilted by a rotation about the Y axis. Attribute and matrix state are pushed at the
 * start and popped at the end, so the disabled lighting, the colour changes and the rotation stay
 * out of the caller's state.
 */
using System;
using OpenTK.Graphics.OpenGL;
using OpenTK;
using System.Drawing;
using TalviRen.Maths;

namespace AlreTo
{
    public class Draw3d
    {
        public static void DrawCelestialSphere(double sphereRadius, double latitudeDegs)
        {
            GL.PushAttrib(OpenTK.Graphics.OpenGL.AttribMask.AllAttribBits);
            GL.Disable(OpenTK.Graphics.OpenGL.EnableCap.Lighting);
            GL.PushMatrix();
            // The sphere's pole axis is the X axis, because the first vertex coordinate is
            // r·sin(latitude). Rotating about Y therefore tilts the poles by latitudeDegs.
            GL.Rotate(latitudeDegs, 0, 1, 0);

            double latitudeLineSpacing = 10;

            double longitudeLineSpacing = 30;

            // Draw lines of latitude
            for (double latitude = -80; latitude < 90; latitude += latitudeLineSpacing)
            {
                // The loop runs at -80, -70, ... 80, giving 17 circles and skipping the poles,
                // where a circle would shrink to a point.
                double latitudeRads = MathUtil.DegsToRads(latitude);

                // Draw the equator in a different colour
                if (latitude > -1 && latitude < 1)
                {
                    // Compared against a ±1 window instead of == 0 so the test doesn't depend on
                    // exact floating-point sums of the step.
                    GL.Color3(Color.Yellow);
                }
                else
                {
                    GL.Color3(Color.LawnGreen);
                }

                GL.Begin(PrimitiveType.LineLoop);
                // Each circle gets 72 vertices, one every 5 degrees, and LineLoop closes the gap
                // from 355 back to 0.
                for (double degrees = 0; degrees < 360; degrees += 5)
                {
                    double theta = MathUtil.DegsToRads(degrees);
                    double point = sphereRadius * Math.Sin(latitudeRads);
                    
                    double point2 = 
                        sphereRadius *
                        Math.Cos(theta) * 
                        Math.Cos(latitudeRads);

                    double point3 = 
                        sphereRadius * 
                        Math.Sin(theta) * 
                        Math.Cos(latitudeRads);

                    GL.Vertex3((float)point, (float)point2, (float)point3);
                }
                GL.End();
            }

            // Lines of longitude
            for (double longitude = 0; longitude < 360; longitude += longitudeLineSpacing)
            {
                // There are 12 meridians, at 0, 30, ... 330. None of them sets a colour, so they
                // keep the LawnGreen left by the last latitude circle at 80 degrees.
                double longitudeRads = MathUtil.DegsToRads(longitude);
                GL.Begin(PrimitiveType.LineLoop);
                // Runs from -90 to 90 inclusive (19 points). The end points are (-r,0,0) and
                // (r,0,0), so the loop's closing segment runs straight between the poles through
                // the centre.
                for (double degrees = -90; degrees < 91; degrees += latitudeLineSpacing)
                {
                    double theta = MathUtil.DegsToRads(degrees);
                    double point = sphereRadius * Math.Sin(theta);

                    double point2 =
                        sphereRadius *
                        Math.Cos(longitudeRads) *
                        Math.Cos(theta);

                    double point3 =
                        sphereRadius *
                        Math.Sin(longitudeRads) *
                        Math.Cos(theta);

                    GL.Vertex3((float)point, (float)point2, (float)point3);
                }
                GL.End();
            }
            GL.PopMatrix();
            GL.PopAttrib();
        }
    }
}

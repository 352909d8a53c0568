/*
 * Two sphere drawers centred on the origin: a filled, textured sphere built from latitude quad
 * strips, and a wireframe of latitude circles and longitude half-circles. Each hooks its
 * vertex-emitting method to a DisplayList's BuildDisplayList event, and Draw invalidates and
 * executes that list with lighting switched as Lighting asks, restoring the enable state
 * afterwards. Both place a point at latitude and longitude the same way, with z toward the north
 * pole.
 */
namespace AlreTo.Drawables
{
    using OpenTK.Graphics.OpenGL;
    using System;

    /// <summary>
    /// A filled sphere of latitude strips, with normals and texture coordinates (u from longitude,
    /// v from latitude) so that an equirectangular map wraps it. Compiled into a display list.
    /// </summary>
    public class PolygonSphereDrawer : IDrawable3d, IDisposable
    {
        private DisplayList _displayList = new DisplayList();

        public PolygonSphereDrawer()
        {
            this.Radius = 1.0;
            this.NumLatitudeStrips = 18;
            this.NumLongitudeStrips = 24;
            this.Lighting = true;
            this._displayList.BuildDisplayList += this.DrawSphere;
        }

        public double Radius { get; set; }

        public int NumLatitudeStrips { get; set; }

        public int NumLongitudeStrips { get; set; }

        public bool Lighting { get; set; }

        public void Draw()
        {
            GL.PushAttrib(AttribMask.EnableBit);
            if (this.Lighting) GL.Enable(EnableCap.Lighting); else GL.Disable(EnableCap.Lighting);
            // Size and strip counts can change between draws, so the list is rebuilt each time.
            this._displayList.Invalidate();
            this._displayList.Execute();
            GL.PopAttrib();
        }

        private void DrawSphere()
        {
            for (int lat = 0; lat < this.NumLatitudeStrips; lat++)
            {
                // Strip latitudes run from -90 to +90 degrees; with 18 strips, strip 0 spans -90
                // to -80 and strip 17 spans 80 to 90.
                double lat0 = Math.PI * (-0.5 + (double)lat / this.NumLatitudeStrips);
                double lat1 = Math.PI * (-0.5 + (double)(lat + 1) / this.NumLatitudeStrips);
                GL.Begin(PrimitiveType.QuadStrip);
                // The loop runs to NumLongitudeStrips inclusive, so the seam is emitted twice, at
                // u = 0 and u = 1, letting the texture wrap instead of jumping back across the
                // whole map.
                for (int lon = 0; lon <= this.NumLongitudeStrips; lon++)
                {
                    double lonRad = 2 * Math.PI * lon / this.NumLongitudeStrips;
                    double u = (double)lon / this.NumLongitudeStrips;
                    // v falls from 1 at the south pole to 0 at the north pole; each column pairs
                    // the strip's upper edge with its lower edge to form the quads.
                    this.SphereVertex(lat1, lonRad, u, 1.0 - (double)(lat + 1) / this.NumLatitudeStrips);
                    this.SphereVertex(lat0, lonRad, u, 1.0 - (double)lat / this.NumLatitudeStrips);
                }
                GL.End();
            }
        }

        private void SphereVertex(double latRad, double lonRad, double u, double v)
        {
            double x = Math.Cos(latRad) * Math.Cos(lonRad);
            double y = Math.Cos(latRad) * Math.Sin(lonRad);
            double z = Math.Sin(latRad);
            // The unit-sphere point serves as the normal before being scaled, so normals stay unit
            // length whatever the Radius.
            GL.Normal3(x, y, z);
            GL.TexCoord2(u, v);
            GL.Vertex3(x * this.Radius, y * this.Radius, z * this.Radius);
        }

        public void Dispose()
        {
            this._displayList.Dispose();
        }
    }

    /// <summary>
    /// Latitude circles and longitude half-circles on a sphere of the given radius.
    /// </summary>
    public class LatLonSphereDrawer : IDrawable3d, IDisposable
    {
        private DisplayList _displayList = new DisplayList();

        public LatLonSphereDrawer()
        {
            this.Radius = 1.0;
            this.NumLatitudeRegions = 18;
            this.NumLongitudeRegions = 24;
            this.NumSegmentsPerLatitudeCircle = 48;
            this.NumSegmentsPerLongitudeHalfCircle = 36;
            this.Lighting = false;
            this._displayList.BuildDisplayList += this.DrawLines;
        }

        public double Radius { get; set; }

        public int NumLatitudeRegions { get; set; }

        public int NumLongitudeRegions { get; set; }

        public int NumSegmentsPerLatitudeCircle { get; set; }

        public int NumSegmentsPerLongitudeHalfCircle { get; set; }

        public bool Lighting { get; set; }

        public void Draw()
        {
            GL.PushAttrib(AttribMask.EnableBit);
            if (this.Lighting) GL.Enable(EnableCap.Lighting); else GL.Disable(EnableCap.Lighting);
            this._displayList.Invalidate();
            this._displayList.Execute();
            GL.PopAttrib();
        }

        private void DrawLines()
        {
            // Circles are drawn only strictly between the poles, where they would shrink to
            // points; 18 regions give 17 circles at 10-degree steps from -80 to 80.
            for (int i = 1; i < this.NumLatitudeRegions; i++)
            {
                double lat = Math.PI * (-0.5 + (double)i / this.NumLatitudeRegions);
                GL.Begin(PrimitiveType.LineLoop);
                // A line loop closes itself, so the segments stop one short of a full turn instead
                // of repeating the start point.
                for (int s = 0; s < this.NumSegmentsPerLatitudeCircle; s++)
                {
                    this.LineVertex(lat, 2 * Math.PI * s / this.NumSegmentsPerLatitudeCircle);
                }
                GL.End();
            }
            for (int i = 0; i < this.NumLongitudeRegions; i++)
            {
                double lon = 2 * Math.PI * i / this.NumLongitudeRegions;
                GL.Begin(PrimitiveType.LineStrip);
                // Each half-circle runs from pole to pole inclusive and covers one longitude; 24
                // regions give meridians every 15 degrees, the opposite side of each being its own
                // index.
                for (int s = 0; s <= this.NumSegmentsPerLongitudeHalfCircle; s++)
                {
                    this.LineVertex(Math.PI * (-0.5 + (double)s / this.NumSegmentsPerLongitudeHalfCircle), lon);
                }
                GL.End();
            }
        }

        private void LineVertex(double latRad, double lonRad)
        {
            GL.Vertex3(this.Radius * Math.Cos(latRad) * Math.Cos(lonRad), this.Radius * Math.Cos(latRad) * Math.Sin(lonRad), this.Radius * Math.Sin(latRad));
        }

        public void Dispose()
        {
            this._displayList.Dispose();
        }
    }
}

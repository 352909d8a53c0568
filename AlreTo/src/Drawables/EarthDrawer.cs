/*
 * Draws a textured globe by combining a filled sphere drawer with a latitude/longitude line
 * drawer, and forwards its size and resolution properties to those two drawers. Draw loads the
 * texture on its first call, draws the sphere textured and pushed slightly back in depth, then
 * optionally draws the grid lines over it, all inside one saved attribute block. Dispose releases
 * the texture if it was loaded, and both child drawers.
 */
namespace AlreTo.Drawables
{
    using AlreTo;
    using OpenTK.Graphics.OpenGL;
    using System;
    using System.Drawing;

    public class EarthDrawer : IDrawable3d, IDisposable
    {
        private Texture _earthTexture;
        private PolygonSphereDrawer _sphereDrawer;
        private LatLonSphereDrawer _latLonSphereDrawer;

        public EarthDrawer()
        {
            // Both child drawers must exist before the property setters below run, because Radius
            // and the count setters write straight into them.
            this._sphereDrawer = new PolygonSphereDrawer();
            this._latLonSphereDrawer = new LatLonSphereDrawer();
            this.ShowLatLonLines = true;
            // The Radius setter writes this value to both drawers, so the sphere and its grid
            // lines share one radius.
            this.Radius = 6.371;
            this.NumLatitudeLines = 0x12;
            this.NumLongitudeLines = 0x18;
            this.NumLatitudeStrips = 0x12;
            this.NumLongitudeStrips = 0x18;
            // These are derived only once, here: 24 longitude strips give 48 segments per latitude
            // circle, and 18 latitude strips give 36 per longitude half circle. Later changes to
            // the strip counts do not update them.
            this.NumLatitudeLineVertices = this.NumLongitudeStrips * 2;
            this.NumLongitudeLineVertices = this.NumLatitudeStrips * 2;
        }

        public void Draw()
        {
            GL.PushAttrib(AttribMask.AllAttribBits);
            GL.Color3(Color.White);
            if (this._earthTexture == null)
            {
                // The texture is created on the first Draw rather than in the constructor, then
                // kept and reused on every later call.
                this._earthTexture = Texture.FromResource("earthmap1k.jpg");
            }
            GL.BindTexture(TextureTarget.Texture2D, this._earthTexture.Id);
            GL.Enable(EnableCap.Texture2D);
            GL.Enable(EnableCap.PolygonOffsetFill);
            // The polygon offset moves the filled sphere's depth slightly away from the viewer, so
            // grid lines at the same radius win the depth test.
            GL.PolygonOffset(1f, 1f);
            this._sphereDrawer.Draw();
            GL.Disable(EnableCap.PolygonOffsetFill);
            // Texturing is switched off before the grid so the lines are not drawn with the earth
            // image.
            GL.Disable(EnableCap.Texture2D);
            if (this.ShowLatLonLines)
            {
                this._latLonSphereDrawer.Draw();
            }
            GL.PopAttrib();
        }

        public void Dispose()
        {
            // The texture is still null if Draw was never called.
            if (this._earthTexture != null)
            {
                this._earthTexture.Dispose();
            }
            this._sphereDrawer.Dispose();
            this._latLonSphereDrawer.Dispose();
        }

        public override string ToString()
        {
            return "Earth";
        }

        public double Radius
        {
            get
            {
                return this._sphereDrawer.Radius;
            }
            set
            {
                this._sphereDrawer.Radius = value;
                this._latLonSphereDrawer.Radius = value;
            }
        }

        public int NumLatitudeStrips
        {
            get
            {
                return this._sphereDrawer.NumLatitudeStrips;
            }
            set
            {
                this._sphereDrawer.NumLatitudeStrips = value;
            }
        }

        public int NumLongitudeStrips
        {
            get
            {
                return this._sphereDrawer.NumLongitudeStrips;
            }
            set
            {
                this._sphereDrawer.NumLongitudeStrips = value;
            }
        }

        public int NumLatitudeLines
        {
            get
            {
                return this._latLonSphereDrawer.NumLatitudeRegions;
            }
            set
            {
                this._latLonSphereDrawer.NumLatitudeRegions = value;
            }
        }

        public int NumLongitudeLines
        {
            get
            {
                return this._latLonSphereDrawer.NumLongitudeRegions;
            }
            set
            {
                this._latLonSphereDrawer.NumLongitudeRegions = value;
            }
        }

        public int NumLatitudeLineVertices
        {
            get
            {
                return this._latLonSphereDrawer.NumSegmentsPerLatitudeCircle;
            }
            set
            {
                this._latLonSphereDrawer.NumSegmentsPerLatitudeCircle = value;
            }
        }

        public int NumLongitudeLineVertices
        {
            get
            {
                return this._latLonSphereDrawer.NumSegmentsPerLongitudeHalfCircle;
            }
            set
            {
                this._latLonSphereDrawer.NumSegmentsPerLongitudeHalfCircle = value;
            }
        }

        public bool ShowLatLonLines { get; set; }

        public bool Lighting
        {
            get
            {
                // The getter reports only the grid drawer's flag, while the setter keeps both
                // drawers in step.
                return this._latLonSphereDrawer.Lighting;
            }
            set
            {
                this._latLonSphereDrawer.Lighting = value;
                this._sphereDrawer.Lighting = value;
            }
        }
    }
}

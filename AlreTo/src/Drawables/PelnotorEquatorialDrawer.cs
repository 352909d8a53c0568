namespace AlreTo.Drawables
{
    using AlreTo;
    using OpenTK.Graphics.OpenGL;
    using System.Drawing;

    /// <summary>
    /// The Pelnotor fork on its equatorial wedge: the same model as the alt-az fork, with the
    /// wedge group drawn, the fork axis tilted to the polar altitude and turned to the polar
    /// azimuth, the fork turned by the hour angle and the OTA by the declination.
    /// </summary>
    public class PelnotorEquatorialDrawer : IDrawable3d
    {
        private ObjModel _model;
        private ObjModelDrawer _modelDrawer;
        private CubeDrawer _squarePierDrawer;
        private const double DEC_AXIS_HEIGHT = 34.61;

        public PelnotorEquatorialDrawer()
        {
            this._model = ObjModel.FromResource("PelnotorAltAzFork.obj");
            this._modelDrawer = new ObjModelDrawer(this._model);
            this._squarePierDrawer = new CubeDrawer();
            this._squarePierDrawer.Color = System.Drawing.Color.WhiteSmoke;
            this._squarePierDrawer.XSize = 20.0;
            this._squarePierDrawer.YSize = 20.0;
            this.BaseZ = 25.0;
            this.PolarAltitudeDegs = 90.0;
        }

        public void Draw()
        {
            GL.PushAttrib(AttribMask.AllAttribBits);
            GL.PushMatrix();
            GL.Enable(EnableCap.Lighting);
            GL.Rotate(-this.PolarAzimuthDegs, 0.0, 0.0, 1.0);
            this._squarePierDrawer.ZSize = this.BaseZ;
            this._squarePierDrawer.ZOffset = this.BaseZ / 2.0;
            this._squarePierDrawer.Draw();
            GL.Translate(0.0, 0.0, this.BaseZ);
            this._modelDrawer.DrawAndCache("Base", false, "Model Mount_base1", null);
            // At 90 degrees of polar altitude the polar axis is vertical and the mount is alt-az.
            GL.Rotate(this.PolarAltitudeDegs - 90.0, 1.0, 0.0, 0.0);
            GL.Rotate(180.0 - this.HaDegs, 0.0, 0.0, 1.0);
            this._modelDrawer.DrawAndCache("Fork", false, "Model Fork1", "Zenbetro_CDK17_OTA");
            GL.Translate(0.0, 0.0, DEC_AXIS_HEIGHT);
            GL.Rotate(-this.DecDegs, 1.0, 0.0, 0.0);
            GL.Translate(0.0, 0.0, -DEC_AXIS_HEIGHT);
            this._modelDrawer.DrawAndCache("OTA", false, "Model Fork1 Zenbetro_CDK17_OTA", null);
            GL.PopMatrix();
            GL.PopAttrib();
        }

        public override string ToString()
        {
            return "Pelnotor Equatorial Mount";
        }

        public double PolarAltitudeDegs { get; set; }

        public double PolarAzimuthDegs { get; set; }

        public double HaDegs { get; set; }

        public double DecDegs { get; set; }

        public double BaseZ { get; set; }
    }
}

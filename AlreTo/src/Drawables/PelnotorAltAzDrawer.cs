/*
 * Draws an alt-az fork mount at BaseX, BaseY on a square or round pier, drawing the base, fork and
 * tube models in successively rotated frames. The base is drawn before any rotation, the fork
 * after the azimuth turn, and the tube after the altitude turn about a raised axis. Each part
 * therefore moves only with the axes that carry it.
 */
namespace AlreTo.Drawables
{
    using AlreTo;
    using OpenTK.Graphics.OpenGL;
    using System.Drawing;

    public class PelnotorAltAzDrawer : IDrawable3d
    {
        private ObjModel _model;
        private ObjModelDrawer _modelDrawer;
        private CubeDrawer _squarePierDrawer;
        private CylinderDrawer _roundPierDrawer;
        private const double ALT_AXIS_HEIGHT = 34.61;

        public PelnotorAltAzDrawer()
        {
            this._model = ObjModel.FromResource("PelnotorAltAzFork.obj");
            this._modelDrawer = new ObjModelDrawer(this._model);
            this._squarePierDrawer = new CubeDrawer();
            this._squarePierDrawer.Color = System.Drawing.Color.WhiteSmoke;
            this._squarePierDrawer.XSize = 20.0;
            this._squarePierDrawer.YSize = 20.0;
            this._roundPierDrawer = new CylinderDrawer();
            this._roundPierDrawer.Diameter = 25.0;
            this.UseRoundPier = false;
            this.BaseZ = 25.0;
        }

        public void Draw()
        {
            GL.PushAttrib(AttribMask.AllAttribBits);
            GL.PushMatrix();
            GL.Enable(EnableCap.Lighting);
            GL.Translate(this.BaseX, this.BaseY, 0.0);
            if (this.UseRoundPier)
            {
                // The cylinder spans z = 0 to Height, so the round pier reaches exactly BaseZ.
                this._roundPierDrawer.Height = this.BaseZ;
                this._roundPierDrawer.Draw();
            }
            else
            {
                // BaseZ serves both as the pier height and as the height at which the mount base
                // is placed.
                this._squarePierDrawer.ZSize = this.BaseZ;
                this._squarePierDrawer.ZOffset = this.BaseZ / 2.0;
                this._squarePierDrawer.Draw();
            }
            GL.Translate(0.0, 0.0, this.BaseZ);
            this._modelDrawer.DrawAndCache("Base", false, "Model Mount_base1", "Equatorial");
            // AzmDegs 0 turns the fork 180 degrees about z, and a larger azimuth reduces that
            // turn.
            GL.Rotate(180.0 - this.AzmDegs, 0.0, 0.0, 1.0);
            this._modelDrawer.DrawAndCache("Fork", false, "Model Fork1", "Zenbetro_CDK17_OTA");
            // Lifting by 34.61, rotating, then lowering again pivots the tube about an x-parallel
            // axis 34.61 above the base instead of about the base origin. Positive AltDegs turns
            // it by -AltDegs.
            GL.Translate(0.0, 0.0, 34.61);
            GL.Rotate(-this.AltDegs, 1.0, 0.0, 0.0);
            GL.Translate(0.0, 0.0, -34.61);
            this._modelDrawer.DrawAndCache("OTA", false, "Model Fork1 Zenbetro_CDK17_OTA", null);
            GL.PopMatrix();
            GL.PopAttrib();
        }

        public override string ToString()
        {
            return "Pelnotor Alt-Az Mount";
        }

        public double AltDegs { get; set; }

        public double AzmDegs { get; set; }

        public double BaseX { get; set; }

        public double BaseY { get; set; }

        public double BaseZ { get; set; }

        public bool UseRoundPier { get; set; }
    }
}

/*
 * Draws a fork-mounted telescope on a pier as one chain of OpenGL transforms, each part drawn in
 * the frame the previous steps leave. The order is pier, optional wedge, azimuth motor with an
 * optional cable-wrap arrow and labels, fork, optical tube, and three optional yellow vectors at
 * the tube. Every Draw reads the pose from the public angle properties. The whole chain sits
 * inside one matrix push and one attribute push, so nothing leaks into later drawing. Both models
 * are loaded from resources in the constructor.
 */
namespace AlreTo.Drawables
{
    using AlreTo;
    using OpenTK.Graphics.OpenGL;
    using System;
    using System.Drawing;

    public class L500Drawer : IDrawable3d
    {
        private ObjModel _l500;
        private ObjModelDrawer _l500Drawer;
        private ObjModel _cdk17;
        private ObjModelDrawer _cdk17Drawer;
        private CylinderDrawer _roundPierDrawer;
        private LMountWedgeDrawer _wedgeDrawer;
        private CurvedArrowDrawer _cableWrapDrawer;
        private TextDrawer _noWrapTextDrawer;
        private TextDrawer _homeTextDrawer;
        private const double ALT_AXIS_HEIGHT = 42.634;

        public L500Drawer()
        {
            this._l500 = ObjModel.FromResource("L500.obj");
            this._l500Drawer = new ObjModelDrawer(this._l500);
            this._cdk17 = ObjModel.FromResource("CDK17.obj");
            this._cdk17Drawer = new ObjModelDrawer(this._cdk17);
            this._roundPierDrawer = new CylinderDrawer();
            // A diameter of 18 gives a pier radius of 9, the same as the cable-wrap arrow radius
            // set below.
            this._roundPierDrawer.Diameter = 18.0;
            this.ShowWedge = false;
            this._wedgeDrawer = new LMountWedgeDrawer();
            this._cableWrapDrawer = new CurvedArrowDrawer();
            this._cableWrapDrawer.Color = System.Drawing.Color.Goldenrod;
            this._cableWrapDrawer.LineWidth = 3.0;
            this._cableWrapDrawer.ArrowHeadLength = 4.0;
            this._cableWrapDrawer.ArrowHeadWidth = 2.0;
            this._cableWrapDrawer.Radius = 9.0;
            this._cableWrapDrawer.CenterZ = 2.0;
            this._noWrapTextDrawer = new TextDrawer("NoWrap");
            this._homeTextDrawer = new TextDrawer("Home");
            this.PierHeight = 10.0;
            this.PolarAltitudeDegs = 90.0;
            this.PolarAzimuthDegs = 0.0;
            this.AzimuthOfHomeNotchDegs = 180.0;
            this.ShowCableWrapIndicator = true;
            // Each vector is a fixed three-element array with a private setter, so callers fill in
            // x, y and z in place rather than replacing the array.
            this.EndOfOtaVector1 = new double[3];
            this.EndOfOtaVector2 = new double[3];
            this.EndOfOtaVector3 = new double[3];
        }

        public void Draw()
        {
            GL.PushAttrib(AttribMask.AllAttribBits);
            GL.PushMatrix();
            GL.Enable(EnableCap.Lighting);
            // Rotating about z before translating places BaseX and BaseY in the frame turned by
            // the polar azimuth.
            GL.Rotate(-this.PolarAzimuthDegs, 0.0, 0.0, 1.0);
            GL.Translate(this.BaseX, this.BaseY, 0.0);
            // The pier height is pushed in on every Draw, so PierHeight changes take effect. The
            // cylinder spans z = 0 to PierHeight, and the following translate moves to its top.
            this._roundPierDrawer.Height = this.PierHeight;
            this._roundPierDrawer.Draw();
            GL.Translate(0.0, 0.0, this.PierHeight);
            if (this.ShowWedge)
            {
                this._wedgeDrawer.PolarAltitudeDegs = this.PolarAltitudeDegs;
                this._wedgeDrawer.Draw();
                // With the wedge shown, the mount sits at the wedge's motor plate point; without
                // it, the mount sits directly on the pier top.
                GL.Translate(this._wedgeDrawer.MotorPlateCenterX, this._wedgeDrawer.MotorPlateCenterY, this._wedgeDrawer.MotorPlateCenterZ);
            }
            // A polar altitude of 90 gives no tilt; a value of 60 tilts the mount by -30 degrees
            // about x.
            GL.Rotate(this.PolarAltitudeDegs - 90.0, 1.0, 0.0, 0.0);
            // With the default home notch azimuth of 180, this rotation is zero.
            GL.Rotate(180.0 - this.AzimuthOfHomeNotchDegs, 0.0, 0.0, 1.0);
            double num = -45.0;
            GL.Rotate(180f, 0f, 0f, 1f);
            this._l500Drawer.DrawAndCache("AzmMotor", false, "Model AzmMotor1", null);
            if (this.ShowCableWrapIndicator)
            {
                this._cableWrapDrawer.StartAngleDegs = 90.0 + num;
                // The arrow starts at 45 degrees and sweeps back by the azimuth offset, so
                // AzmDegsCwFromNoWrap = 90 draws an arc from 45 to -45 degrees.
                this._cableWrapDrawer.EndAngleDegs = (90.0 + num) - this.AzmDegsCwFromNoWrap;
                this._cableWrapDrawer.Draw();
                // The label rotations are pushed and popped so they do not turn the fork drawn
                // after them.
                GL.PushMatrix();
                GL.Rotate(45f, 0f, 0f, 1f);
                this._noWrapTextDrawer.X = 10.0;
                this._noWrapTextDrawer.Y = 0.0;
                this._noWrapTextDrawer.Z = 0.0;
                this._noWrapTextDrawer.ForeColor = System.Drawing.Color.Yellow;
                this._noWrapTextDrawer.AlwaysFaceCamera = true;
                this._noWrapTextDrawer.TextHeightInScene = 2.0;
                this._noWrapTextDrawer.Draw();
                // This second 45-degree turn adds to the first, so NoWrap sits at 45 degrees and
                // Home at 90, both 10 units out.
                GL.Rotate(45f, 0f, 0f, 1f);
                this._homeTextDrawer.X = 10.0;
                this._homeTextDrawer.Y = 0.0;
                this._homeTextDrawer.Z = 0.0;
                this._homeTextDrawer.ForeColor = System.Drawing.Color.Green;
                this._homeTextDrawer.AlwaysFaceCamera = true;
                this._homeTextDrawer.TextHeightInScene = 2.0;
                this._homeTextDrawer.Draw();
                GL.PopMatrix();
            }
            GL.Rotate(num, 0.0, 0.0, 1.0);
            // After the same -45 offset used for the arrow, the fork turns by 180 -
            // AzmDegsCwFromNoWrap, so a growing offset turns it the opposite way about z.
            GL.Rotate(180.0 - this.AzmDegsCwFromNoWrap, 0.0, 0.0, 1.0);
            this._l500Drawer.DrawAndCache("Fork", false, "Model Fork1", null);
            // The literal equals ALT_AXIS_HEIGHT; the altitude rotation that follows pivots about
            // the x axis at this height.
            GL.Translate(0.0, 0.0, 42.634);
            GL.Rotate(-this.AltDegs, 1.0, 0.0, 0.0);
            // These offsets and the two 90-degree turns place and orient the CDK17 model relative
            // to the altitude axis.
            GL.Translate(7.5, 0.0, 0.0);
            GL.Translate(0f, 5f, 0f);
            GL.Rotate(90f, 0f, 0f, 1f);
            GL.Rotate(90f, 1f, 0f, 0f);
            this._cdk17Drawer.DrawAndCache("CDK17", false, "Model ", null);
            if (this.ShowEndOfOtaVectors)
            {
                // The vectors all start from a point 40 units along -x in the tube's frame.
                GL.Translate(-40f, 0f, 0f);
                GL.PushAttrib(AttribMask.AllAttribBits);
                GL.Disable(EnableCap.Lighting);
                GL.LineWidth(5f);
                double[][] numArray = new double[][] { this.EndOfOtaVector1, this.EndOfOtaVector2, this.EndOfOtaVector3 };
                foreach (double[] numArray2 in numArray)
                {
                    double num6;
                    double x = numArray2[0];
                    double y = numArray2[1];
                    double z = numArray2[2];
                    double num3 = x;
                    double num4 = y;
                    double num5 = z;
                    ConeDrawer drawer = null;
                    // A vector of length 0.1 or less gets no cone, and its line runs to the full
                    // vector.
                    if ((num6 = Math.Sqrt(((x * x) + (y * y)) + (z * z))) > 0.1)
                    {
                        drawer = new ConeDrawer();
                        drawer.Color = System.Drawing.Color.Yellow;
                        drawer.Radius = 0.5;
                        drawer.Height = 0.8;
                        if (drawer.Height < num6)
                        {
                            // When the vector is longer than the 0.8 cone height, the line is
                            // shortened to end where the cone begins: for length 4 the factor is
                            // 0.8, so the line stops at 3.2.
                            double num7 = 1.0 - (drawer.Height / num6);
                            num3 *= num7;
                            num4 *= num7;
                            num5 *= num7;
                        }
                        else
                        {
                            // When the vector is shorter than the cone, the cone shrinks to the
                            // vector's length and keeps its proportions, and the line collapses to
                            // a point. For length 0.4, both height and radius are halved.
                            double num8 = num6 / drawer.Height;
                            drawer.Height *= num8;
                            drawer.Radius *= num8;
                            num3 = 0.0;
                            num4 = 0.0;
                            num5 = 0.0;
                        }
                    }
                    GL.Color3(System.Drawing.Color.Yellow);
                    GL.Begin(PrimitiveType.Lines);
                    GL.Vertex3(0, 0, 0);
                    // The components are used in z, y, x order here and for the cone tip and
                    // direction below, so the line and cone stay aligned.
                    GL.Vertex3(num5, num4, num3);
                    GL.End();
                    if (drawer != null)
                    {
                        drawer.TipX = z;
                        drawer.TipY = y;
                        drawer.TipZ = x;
                        drawer.DirectionX = z;
                        drawer.DirectionY = y;
                        drawer.DirectionZ = x;
                        drawer.Draw();
                    }
                }
                GL.PopAttrib();
            }
            GL.PopMatrix();
            GL.PopAttrib();
        }

        public override string ToString()
        {
            return "L-500 Mount";
        }

        public double PolarAltitudeDegs { get; set; }

        public double PolarAzimuthDegs { get; set; }

        public double AltDegs { get; set; }

        public double AzmDegsCwFromNoWrap { get; set; }

        public double BaseX { get; set; }

        public double BaseY { get; set; }

        public double PierHeight { get; set; }

        public bool ShowWedge { get; set; }

        public bool ShowCableWrapIndicator { get; set; }

        public double AzimuthOfHomeNotchDegs { get; set; }

        public bool ShowEndOfOtaVectors { get; set; }

        public double[] EndOfOtaVector1 { get; private set; }

        public double[] EndOfOtaVector2 { get; private set; }

        public double[] EndOfOtaVector3 { get; private set; }
    }
}

namespace AlreTo.Drawables
{
    using OpenTK.Graphics.OpenGL;
    using System;
    using System.Drawing;

    /// <summary>
    /// The equatorial wedge under an L-series mount: a base plate on the pier and a motor plate
    /// tilted to the polar altitude. MotorPlateCenterX/Y/Z give the centre of the motor plate's top
    /// face relative to the pier top, where the mount is placed.
    /// </summary>
    public class LMountWedgeDrawer : IDrawable3d
    {
        private const double PLATE_SIZE = 20.0;
        private const double PLATE_THICKNESS = 2.0;
        private const double HINGE_HEIGHT = 4.0;
        private CubeDrawer _basePlate = new CubeDrawer();
        private CubeDrawer _motorPlate = new CubeDrawer();

        public LMountWedgeDrawer()
        {
            this._basePlate.Color = Color.DarkGray;
            this._motorPlate.Color = Color.DarkGray;
            this.PolarAltitudeDegs = 90.0;
        }

        public double PolarAltitudeDegs { get; set; }

        // The motor plate is hinged at the south edge of the base plate, HINGE_HEIGHT above it, and
        // tilted by 90 - PolarAltitudeDegs about the east-west axis.
        private double TiltRad
        {
            get { return (90.0 - this.PolarAltitudeDegs) * Math.PI / 180.0; }
        }

        public double MotorPlateCenterX
        {
            get { return 0.0; }
        }

        public double MotorPlateCenterY
        {
            get { return -PLATE_SIZE / 2.0 + (PLATE_SIZE / 2.0) * Math.Cos(this.TiltRad) + PLATE_THICKNESS * Math.Sin(this.TiltRad); }
        }

        public double MotorPlateCenterZ
        {
            get { return PLATE_THICKNESS + HINGE_HEIGHT + (PLATE_SIZE / 2.0) * Math.Sin(this.TiltRad) + PLATE_THICKNESS * Math.Cos(this.TiltRad); }
        }

        public void Draw()
        {
            GL.PushMatrix();
            this._basePlate.XSize = PLATE_SIZE;
            this._basePlate.YSize = PLATE_SIZE;
            this._basePlate.ZSize = PLATE_THICKNESS;
            this._basePlate.ZOffset = PLATE_THICKNESS / 2.0;
            this._basePlate.Draw();
            GL.Translate(0.0, -PLATE_SIZE / 2.0, PLATE_THICKNESS + HINGE_HEIGHT);
            GL.Rotate(90.0 - this.PolarAltitudeDegs, 1.0, 0.0, 0.0);
            GL.Translate(0.0, PLATE_SIZE / 2.0, 0.0);
            this._motorPlate.XSize = PLATE_SIZE;
            this._motorPlate.YSize = PLATE_SIZE;
            this._motorPlate.ZSize = PLATE_THICKNESS;
            this._motorPlate.ZOffset = PLATE_THICKNESS / 2.0;
            this._motorPlate.Draw();
            GL.PopMatrix();
        }
    }
}

/*
 * Draws a jointed telescope mount built from one OBJ model, posed by chaining OpenGL transforms so
 * that each moving part is drawn in the frame left by the parts before it. Draw goes base, polar
 * altitude, hour angle, declination and then the tube, so the order of its transform steps
 * matters. Optional yellow arc arrows and optical-axis lines are drawn inside the same chain.
 * Position and angle properties are read only during Draw.
 */
using System.Drawing;
using OpenTK.Graphics.OpenGL;

using TalviRen.Maths;

namespace AlreTo.Drawables
{
	public class A200Drawer : IDrawable3d
	{
		ObjModel _model;
		ObjModelDrawer _modelDrawer;

		public A200Drawer()
		{
			_model = ObjModel.FromResource("A200.obj");
			_modelDrawer = new ObjModelDrawer(_model);
			BaseZ = 28.0;
			_pierDrawer = new CylinderDrawer();
			_haSpeedDrawer = new CurvedArrowDrawer();
			_haSpeedDrawer.Color = Color.Yellow;
			_haSpeedDrawer.LineWidth = 3.0;
			_haSpeedDrawer.ArrowHeadLength = 4.0;
			_haSpeedDrawer.ArrowHeadWidth = 2.0;
			_haSpeedDrawer.Radius = 12.0;
			_haSpeedDrawer.CenterZ = 14.0;
			_decSpeedDrawer = new CurvedArrowDrawer();
			_decSpeedDrawer.Color = Color.Yellow;
			_decSpeedDrawer.LineWidth = 3.0;
			_decSpeedDrawer.ArrowHeadLength = 4.0;
			_decSpeedDrawer.ArrowHeadWidth = 2.0;
			_decSpeedDrawer.Radius = 12.0;
			_decSpeedDrawer.CenterZ = 0.0;
		}

		/// <summary>
		/// Pivot offsets in the model's own frame; RA_AXIS_Z also serves as the z of the polar
		/// altitude pivot.
		/// </summary>
		private const double POLAR_ALTITUDE_AXIS_Y = 1.4;
		private const double POLAR_ALTITUDE_AXIS_Z = 11.4;

		private const double RA_AXIS_Z = 11.4;

		private const double DEC_AXIS_Y = 9.83;

		public double PolarAzimuthDegs { get; set; }
		public double PolarAltitudeDegs { get; set; }
		public double HaAxisPositionDegs { get; set; }
		public double DecAxisPositionDegs { get; set; }
		public double BaseX { get; set; }
		public double BaseY { get; set; }
		public double BaseZ { get; set; }
		public bool ShowRaSpeedIndicator { get; set; }
		public double HaSpeedIndicatorDegs { get; set; }
		public bool ShowDecSpeedIndicator { get; set; }
		public double DecSpeedIndicatorDegs { get; set; }
		public bool ShowOpticalAxis { get; set; }
		public bool ShowParallelOpticalAxis { get; set; }

		private CylinderDrawer _pierDrawer;
		private CurvedArrowDrawer _haSpeedDrawer;
		private CurvedArrowDrawer _decSpeedDrawer;

		public void Draw()
		{
			GL.PushAttrib(AttribMask.AllAttribBits);
			GL.PushMatrix();
			GL.Enable(EnableCap.Lighting);
			GL.Translate(BaseX, BaseY, BaseZ);

			// Height is recomputed from BaseZ on every draw, so moving the base changes the pier
			// length too; the default BaseZ of 28 gives -28.
			_pierDrawer.Height = -BaseZ;			// To central floor
			_pierDrawer.Radius = 8.0;
			_pierDrawer.Draw();
			GL.Rotate(-PolarAzimuthDegs, 0, 0, 1);
			_modelDrawer.DrawAndCache("Base", false, "Model Base");
			// Translating out, rotating and translating back turns the later parts about a line
			// parallel to x through y = 1.4, z = 11.4 rather than through the origin.
			GL.Translate(0.0, POLAR_ALTITUDE_AXIS_Y, RA_AXIS_Z);
			GL.Rotate(PolarAltitudeDegs, 1, 0, 0);
			GL.Translate(0.0, -POLAR_ALTITUDE_AXIS_Y, -RA_AXIS_Z);
			_modelDrawer.DrawAndCache("RA", false, "Model RA_axis1", "Dec");
			GL.Translate(0.0, 0.0, RA_AXIS_Z);
			// Hour angle turns about a line parallel to y at z = RA_AXIS_Z, inside the frame
			// already tilted for polar altitude.
			GL.Rotate(-HaAxisPositionDegs, 0, 1, 0);
			GL.Translate(0.0, 0.0, -RA_AXIS_Z);
			_modelDrawer.DrawAndCache("Dec", false, "Model RA_axis1 Dec1", "OTA");
			if (ShowRaSpeedIndicator)
			{
				// The push keeps the arrow's extra -90 degree x rotation away from the declination
				// and tube stages below.
				GL.PushMatrix();
				GL.Translate(0.0, 0.0, RA_AXIS_Z);
				GL.Rotate(-90, 1, 0, 0);
				// The arc is centred on 90 degrees, so a value of 20 runs from 100 to 80; a
				// negative value reverses the direction.
				_haSpeedDrawer.StartAngleDegs = 90+HaSpeedIndicatorDegs / 2.0;
				_haSpeedDrawer.EndAngleDegs = 90-HaSpeedIndicatorDegs / 2.0;
				_haSpeedDrawer.Draw();
				GL.PopMatrix();
			}
			GL.Translate(0.0, DEC_AXIS_Y, 0.0);
			// Declination turns about a line parallel to z through y = DEC_AXIS_Y.
			GL.Rotate(-DecAxisPositionDegs, 0, 0, 1);
			GL.Translate(0.0, -DEC_AXIS_Y, 0.0);
			_modelDrawer.DrawAndCache("OTA", false, "Model RA_axis1 Dec1 OTA1", null);
			if (ShowOpticalAxis)
			{
				GL.PushAttrib(AttribMask.AllAttribBits);
				GL.PushMatrix();
				GL.Disable(EnableCap.Lighting);
				GL.Color3(Color.White);
				// The white line starts 33 units up z in the tube's frame and runs 1000 units
				// along +y.
				GL.Translate(0f, 0, 33f);
				GL.Begin(PrimitiveType.Lines);
				GL.Vertex3(0, 0, 0);
				GL.Vertex3(0, 1000, 0); 
				GL.End();
				GL.PopMatrix();
				GL.PopAttrib();
			}
			if (ShowDecSpeedIndicator)
			{
				GL.PushMatrix();
				GL.Translate(0.0, DEC_AXIS_Y, 18.9);
				_decSpeedDrawer.StartAngleDegs = 90+DecSpeedIndicatorDegs / 2.0;
				_decSpeedDrawer.EndAngleDegs = 90-DecSpeedIndicatorDegs / 2.0;
				_decSpeedDrawer.Draw();
				GL.PopMatrix();
			}

			// This closes the matrix push from the start, so the parallel axis starts at the
			// caller's origin without the base or pivot offsets. It then applies the same four
			// rotations in the same order, giving a line parallel to the optical axis.
			GL.PopMatrix();
			// Parallel optical axis drawn in absolute coordinates
			if (ShowParallelOpticalAxis)
			{
				GL.PushAttrib(AttribMask.AllAttribBits);
				GL.PushMatrix();
				GL.Disable(EnableCap.Lighting);
				GL.Color3(Color.Yellow);
				GL.Rotate(-PolarAzimuthDegs, 0, 0, 1);
				GL.Rotate(PolarAltitudeDegs, 1, 0, 0);
				GL.Rotate(-HaAxisPositionDegs, 0, 1, 0);
				GL.Rotate(-DecAxisPositionDegs, 0, 0, 1);
				GL.Begin(PrimitiveType.Lines);
				GL.Vertex3(0, 0, 0);
				GL.Vertex3(0, 1000, 0); 
				GL.End();
				GL.PopMatrix();
				GL.PopAttrib();
			}
			// The outer attribute pop comes after the parallel axis, so lighting and colour are
			// restored last.
			GL.PopAttrib();
		}

		public override string ToString()
		{
			return "A200";
		}
	}
}

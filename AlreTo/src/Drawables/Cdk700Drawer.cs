/*
 * Draws an alt-azimuth fork telescope from one OBJ model, with optional green speed arrows and a
 * goldenrod cable-wrap arc. Draw turns the base, then the fork by azimuth, then the tube about a
 * horizontal axis at ALT_AXIS_HEIGHT. It finally sets up a frame on that axis for the altitude
 * arrow. Each stage inherits the transforms before it.
 */
using System.Drawing;
using OpenTK.Graphics.OpenGL;


namespace AlreTo.Drawables
{
	public class Cdk700Drawer : IDrawable3d
	{
		ObjModel _model;
		ObjModelDrawer _modelDrawer;

		public Cdk700Drawer()
		{
			_model = ObjModel.FromResource("CDK700WF.obj");
			_modelDrawer = new ObjModelDrawer(_model);
			_cableWrapDrawer = new CurvedArrowDrawer();
			_cableWrapDrawer.Color = Color.Goldenrod;
			_cableWrapDrawer.LineWidth = 3.0;
			_cableWrapDrawer.ArrowHeadLength = 4.0;
			_cableWrapDrawer.ArrowHeadWidth = 2.0;
			_cableWrapDrawer.Radius = 15.0;
			_cableWrapDrawer.CenterZ = 7.0;
			_azmSpeedDrawer = new CurvedArrowDrawer();
			_azmSpeedDrawer.Color = Color.Lime;
			_azmSpeedDrawer.LineWidth = 3.0;
			_azmSpeedDrawer.ArrowHeadLength = 5.0;
			_azmSpeedDrawer.ArrowHeadWidth = 3.0;
			_azmSpeedDrawer.Radius = 25.0;
			_azmSpeedDrawer.CenterZ = 18.0;
			_azmSpeedDrawer2 = new CurvedArrowDrawer();
			_azmSpeedDrawer2.Color = Color.Lime;
			_azmSpeedDrawer2.LineWidth = 3.0;
			_azmSpeedDrawer2.ArrowHeadLength = 5.0;
			_azmSpeedDrawer2.ArrowHeadWidth = 3.0;
			_azmSpeedDrawer2.Radius = 25.0;
			_azmSpeedDrawer2.CenterZ = 18.0;
			_altSpeedDrawer = new CurvedArrowDrawer();
			_altSpeedDrawer.Color = Color.Lime;
			_altSpeedDrawer.LineWidth = 3.0;
			_altSpeedDrawer.ArrowHeadLength = 5.0;
			_altSpeedDrawer.ArrowHeadWidth = 3.0;
			_altSpeedDrawer.Radius = 60.0;
			_altSpeedDrawer.CenterX = 0.0;
			_altSpeedDrawer.CenterY = 0.0;
			_altSpeedDrawer.CenterZ = 0.0;
			// The base is rotated by 180 - NoWrapAzmDegs, so this default of 180 leaves it
			// unrotated.
			NoWrapAzmDegs = 180.0;
			ShowCableWrapIndicator = true;
			ShowAzmSpeedIndicator = true;
			ShowAltSpeedIndicator = true;
		}

		public double AltDegs { get; set; }
		public double AzmMechDegs { get; set; }
		public double NoWrapAzmDegs { get; set; }
		public double BaseX { get; set; }
		public double BaseY { get; set; }
		public double BaseZ { get; set; }
		public bool ShowCableWrapIndicator { get; set; }
		public bool ShowAzmSpeedIndicator { get; set; }
		public double AzmSpeedIndicatorDegs { get; set; }
		public bool ShowAltSpeedIndicator { get; set; }
		public double AltSpeedIndicatorDegs { get; set; }

		public const double ALT_AXIS_HEIGHT = 45.9;
		private CurvedArrowDrawer _cableWrapDrawer;
		private CurvedArrowDrawer _azmSpeedDrawer;
		private CurvedArrowDrawer _azmSpeedDrawer2;
		private CurvedArrowDrawer _altSpeedDrawer;

		public void Draw()
		{
			GL.PushAttrib(AttribMask.AllAttribBits);
			GL.PushMatrix();
			GL.Translate(BaseX, BaseY, BaseZ);
			GL.Enable(EnableCap.Lighting);

				// Draw azimuth base
				GL.Rotate(180.0 - NoWrapAzmDegs, 0, 0, 1);
				_modelDrawer.DrawAndCache("Base", false, "Model Azimuth_base");

				// Draw cable wrap if it's enabled
				if (ShowCableWrapIndicator)
				{
					// The arc is drawn before the fork rotation, so it stays in the base frame and
					// grows with the mechanical azimuth: 90 gives an arc from 270 to 180.
					_cableWrapDrawer.StartAngleDegs = 270.0;
					_cableWrapDrawer.EndAngleDegs = 270.0 - AzmMechDegs;
					_cableWrapDrawer.Draw();
				}

				// Draw fork
				GL.Rotate(-AzmMechDegs, 0, 0, 1);

				// A zero speed draws nothing. Otherwise two arrows, centred on 0 and 180, sit on
				// opposite sides: a value of 10 gives 5 to -5 and 185 to 175.
				if (ShowAzmSpeedIndicator && AzmSpeedIndicatorDegs != 0.0)
				{
					_azmSpeedDrawer.StartAngleDegs = 0.0 + AzmSpeedIndicatorDegs / 2.0;
					_azmSpeedDrawer.EndAngleDegs = 0.0 - AzmSpeedIndicatorDegs / 2.0;
					_azmSpeedDrawer.Draw();
					_azmSpeedDrawer2.StartAngleDegs = 180.0 + AzmSpeedIndicatorDegs / 2.0;
					_azmSpeedDrawer2.EndAngleDegs = 180.0 - AzmSpeedIndicatorDegs / 2.0;
					_azmSpeedDrawer2.Draw();
				}
				
				// The fork is drawn after the arrows, in the frame already turned by azimuth.
				_modelDrawer.DrawAndCache("Fork", false, "Model Fork1", "OTA");

				// Draw OTA
				GL.PushMatrix();
				// The tube turns about a line parallel to x at ALT_AXIS_HEIGHT. AltDegs of 90
				// gives no rotation, and 0 gives 90 degrees. The push stops the back-translation
				// from reaching the wheel.
				GL.Translate(0.0, 0.0, ALT_AXIS_HEIGHT);
				GL.Rotate(90.0-AltDegs, 1, 0, 0);
					GL.Translate(0.0, 0.0, -ALT_AXIS_HEIGHT);
				_modelDrawer.DrawAndCache("OTA", false, "Model Fork1 OTA1");
				GL.PopMatrix();

				// Draw altitude speed wheel
				GL.Translate(0.0, 0.0, ALT_AXIS_HEIGHT);
				// The same pivot is applied without translating back, so the wheel centre lies on
				// the altitude axis. The extra 90 degrees about y turns the arrow's xy plane to
				// face along x, the axis of the altitude rotation.
				GL.Rotate(90.0 - AltDegs, 1, 0, 0);
				GL.Rotate(90.0f, 0, 1, 0);

				if (ShowAltSpeedIndicator && AltSpeedIndicatorDegs != 0)
				{
					_altSpeedDrawer.StartAngleDegs = 180.0 + AltSpeedIndicatorDegs / 2.0;
					_altSpeedDrawer.EndAngleDegs = 180.0 - AltSpeedIndicatorDegs / 2.0;
					_altSpeedDrawer.Draw();
				}

			// These pops undo this method's own push, leaving the caller's matrix and state
			// unchanged.
			GL.PopMatrix();
			GL.PopAttrib();
		}

		public override string ToString()
		{
			return "CDK700";
		}
	}
}

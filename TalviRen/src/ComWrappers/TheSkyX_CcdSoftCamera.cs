namespace TalviRen.ComWrappers
{
	/// <summary>
	/// The enums of TheSkyX's ccdsoftCamera class that ITheSkyX_CcdSoftCamera's properties take.
	/// Only the frame values are named by callers; the others pass the server's values through.
	/// </summary>
	public class TheSkyX_CcdSoftCamera
	{
		public enum CcdSoftImageFrame { Light = 1, Bias = 2, Dark = 3, Flat = 4 }
		public enum CcdSoftInterface { }
		public enum CcdSoftCameraState { }
		public enum CcdSoftImageReduction { }
		public enum CcdSoftMoveVia { }
		public enum CcdSoftAutoSaveAs { }
		public enum CcdSoftFocusGraph { }
		public enum CcdSoftSBIGGuiderAntiBloom { }
		public enum CcdSoftfocTempCompMode { }
	}
}

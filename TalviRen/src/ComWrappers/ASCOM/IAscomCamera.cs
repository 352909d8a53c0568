namespace TalviRen.ComWrappers.ASCOM
{
	/// <summary>
	/// The members of an ASCOM camera driver (ICameraV2) that AscomCameraDriver uses. The driver's
	/// ProgID is chosen by the user, so AscomCamera.Create takes it.
	/// </summary>
	public interface IAscomCamera : System.IDisposable
	{
		bool Connected { get; set; }
		CameraStates CameraState { get; }
		bool ImageReady { get; }
		int CameraXSize { get; }
		int CameraYSize { get; }
		int NumX { get; set; }
		int NumY { get; set; }
		double PixelSizeX { get; }
		double PixelSizeY { get; }
		int StartX { get; set; }
		int StartY { get; set; }
		short BinX { get; set; }
		short BinY { get; set; }
		object ImageArray { get; }
		void StartExposure(double duration, bool light);
		void AbortExposure();
		void SetupDialog();
	}

	public static class AscomCamera
	{
		public static IAscomCamera Create(string progId)
		{
			return SafeComWrapper.ComClass<IAscomCamera>.Create(progId);
		}
	}
}

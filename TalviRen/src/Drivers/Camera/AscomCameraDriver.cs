/*
 * Wraps an ASCOM camera COM object behind the CameraDriver interface. Connect creates the object
 * from ProgID, connects it and copies sensor and pixel sizes. BeginExposure sends subframe and
 * binning, then starts the exposure and marks the state Exposing. The ExposureState getter polls
 * the camera to detect readiness, and DownloadImageYX waits for the image unless AbortExposure
 * resets the state to Idle.
 */
using System;
using System.Diagnostics;
using System.Threading;

using TalviRen.ComWrappers.ASCOM;

namespace TalviRen.Drivers.Camera;

public class AscomCameraDriver : CameraDriver
{
	private IAscomCamera _camera;
	private ExposureState _exposureState = ExposureState.Idle;

	public AscomCameraDriver()
	{
	}

	public string ProgID { get; set; }

	public override void Dispose()
	{
		_camera = null;
	}

	public override void Connect()
	{
		// A second Connect returns early, so the object is not re-created and the sensor sizes are
		// not re-read.
		if (IsConnected)
			return;

		if (string.IsNullOrEmpty(ProgID))
		{
			throw new InvalidOperationException("ProgID property must be set before calling Connect()");
		}

		_camera = AscomCamera.Create(ProgID);
		_camera.Connected = true;
		ExposureState = ExposureState.Idle;

		CcdWidthUnbinnedPixels = _camera.CameraXSize;
		CcdHeightUnbinnedPixels = _camera.CameraYSize;
		UnbinnedPixelWidthMicrons = _camera.PixelSizeX;
		UnbinnedPixelHeightMicrons = _camera.PixelSizeY;
	}

	public override void Disconnect()
	{
		if (!IsConnected)
			return;

		_camera.Connected = false;
		_camera = null;
	}

	public override bool IsConnected => _camera?.Connected ?? false;

	public override ExposureState ExposureState
	{
		get
		{
			// Only Exposing is promoted, so the camera is queried only while an exposure is
			// running.
			if (_exposureState == ExposureState.Exposing)
			{
				if ((_camera.CameraState == CameraStates.cameraReading || _camera.CameraState == CameraStates.cameraDownload) || _camera.ImageReady)
				{
					_exposureState = ExposureState.ReadyForDownload;
				}
			}
			return _exposureState;
		}
		protected set
		{
			_exposureState = value;
		}
	}

	public override void BeginExposure(ExposureParameters expParams)
	{
		// Clamping first makes LastExposureParameters match the values sent to the camera.
		expParams.ClampSubframe();
		LastExposureParameters = expParams;

		_camera.StartX = (short)expParams.SubframeLeftBinned;
		_camera.StartY = (short)expParams.SubframeTopBinned;
		_camera.NumX = (short)expParams.SubframeWidthBinned;
		_camera.NumY = (short)expParams.SubframeHeightBinned;
		// The same binning applies to both axes.
		_camera.BinX = (short)expParams.Binning;
		_camera.BinY = (short)expParams.Binning;

		_camera.StartExposure(expParams.ExposureLengthSeconds, expParams.OpenShutter);
		_activeExposureStopwatch = Stopwatch.StartNew();
		ExposureState = ExposureState.Exposing;
	}

	public override int[,] DownloadImageYX()
	{
		// This polls every 20 ms and blocks until the camera reports a ready image or the exposure is aborted.
		while (!_camera.ImageReady)
		{
			// An abort from another thread sets Idle, which ends this wait with null.
			if (_exposureState == ExposureState.Idle)
				return null;
			Thread.Sleep(20);
		}
		// Resetting here makes the state Idle once the image has been read.
		ExposureState = ExposureState.Idle;

		// Ascom image array is [x, y]
		var pixels = (int[,])_camera.ImageArray;

		// Driver uses [y, x]
		var image = TransposePixels(pixels);

		return image;
	}

	public override void AbortExposure()
	{
		_camera.AbortExposure();
		_exposureState = ExposureState.Idle;
	}

}

/*
 * Drives a camera through COM wrappers. The constructor creates the camera object, and Connect
 * shows a discovery dialog and initializes the device the user picks. BeginExposure programs the
 * region of interest and binning and starts an exposure. The ExposureState getter polls the camera
 * while exposing and latches ReadyForDownload once an image is ready. DownloadImageYX resets the
 * state to Idle and widens the 16-bit image to ints, so the expected order is Connect,
 * BeginExposure, poll the state, then download.
 */
using System;

using TalviRen.ComWrappers;
using TalviRen.SafeComWrapper;

namespace TalviRen.Drivers.Camera
{
    public class ApogeeCameraDriver : CameraDriver
    {
        IApogee_Camera2 _camera;
        /// <summary>
        /// Only the ExposureState getter advances this from Exposing to ReadyForDownload; the other
        /// methods set it directly.
        /// </summary>
        ExposureState _exposureState;

        public ApogeeCameraDriver()
        {
            _camera = ComClass<IApogee_Camera2>.Create();
        }

        public override void Dispose()
        {
            _camera = null;
        }

        public override void Connect()
        {
            // Calling Connect again once connected does nothing, so the dialog does not reappear.
            if (IsConnected) return;

            //Find our camera
            IApogee_CamDiscover disco = ComClass<IApogee_CamDiscover>.Create();
            disco.DlgCheckUsb = true;
            disco.DlgTitleBarText = "Select your camera...";
            disco.ShowDialog(true);

            // If the dialog ends without a valid choice, the driver stays disconnected and the
            // sensor sizes keep their previous values.
            if (disco.ValidSelection)
            {
                //Initialize camera
                _camera.Init(disco.SelectedInterface, disco.SelectedCamIdOne, disco.SelectedCamIdTwo, 0);

                // These sizes feed CreateExposureParameters and ClampSubframe, so an exposure
                // planned before a successful Connect sees zero dimensions.
                CcdWidthUnbinnedPixels = _camera.ImagingColumns;
                CcdHeightUnbinnedPixels = _camera.ImagingRows;
                UnbinnedPixelWidthMicrons = _camera.PixelSizeX;
                UnbinnedPixelHeightMicrons = _camera.PixelSizeY;

                IsConnected = true;
            }
        }

        public override void Disconnect()
        {
            if (!IsConnected) return;
            try
            {
                _camera.Close();
            }
            finally
            {
                // The driver is marked disconnected even when Close throws.
                IsConnected = false;
            }
        }

        public override ExposureState ExposureState
        {
            get
            {
                // The hardware is queried only while exposing; any other state is returned as
                // stored.
                if (_exposureState == ExposureState.Exposing)
                {
                    if (_camera.ImagingStatus == Apn_Status.Apn_Status_ImageReady)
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
            // ExposureParameters is a struct passed by value, so clamping changes only this copy;
            // that clamped copy is the one stored and sent to the camera.
            expParams.ClampSubframe();
            LastExposureParameters = expParams;

            _camera.RoiStartX = expParams.SubframeLeftBinned;
            _camera.RoiStartY = expParams.SubframeTopBinned;
            _camera.RoiPixelsH = expParams.SubframeWidthBinned;
            _camera.RoiPixelsV = expParams.SubframeHeightBinned;
            _camera.RoiBinningH = expParams.Binning;
            _camera.RoiBinningV = expParams.Binning;

            _camera.Expose(expParams.ExposureLengthSeconds, expParams.OpenShutter);

            ExposureState = ExposureState.Exposing;

            // A fresh stopwatch for each exposure is what ExposureProgressSeconds reads.
            _activeExposureStopwatch = new Stopwatch();
            _activeExposureStopwatch.Start();
        }

        public override int[,] DownloadImageYX()
        {
            // The state drops to Idle before the image is read, so a failed read still leaves the
            // driver Idle.
            ExposureState = ExposureState.Idle;

            // The camera returns 16-bit values. Each short is read as unsigned and widened to int,
            // so values above 32767 stay positive. The copy keeps the source's
            // dimension order unchanged, with no transpose.
            short[,] im1 = (short[,])_camera.Image;
            int[,] im = new int[im1.GetLength(0), im1.GetLength(1)];
            for (int y = 0; y < im1.GetLength(0); y++)
                for (int x = 0; x < im1.GetLength(1); x++)
                    im[y, x] = (ushort)im1[y, x];
            return im;
        }

        public override void AbortExposure()
        {
            _camera.StopExposure(false);
            // The state becomes Idle as soon as the stop request returns, without waiting for the
            // camera.
            ExposureState = ExposureState.Idle;
        }
    }
}

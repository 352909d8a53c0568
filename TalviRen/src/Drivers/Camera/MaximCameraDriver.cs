/*
 * Drives a camera through a COM camera interface and a COM application interface. The camera
 * object is created in Connect and dropped in Disconnect, and IsConnected is read live from the
 * link flag. BeginExposure sends the subframe and binning as shorts and starts the exposure. The
 * ExposureState getter moves Exposing to ReadyForDownload when the camera reports it.
 * DownloadImageYX starts a download, waits for it, and transposes the result into [y, x] order.
 */
using System.Diagnostics;
using System.Threading;

using TalviRen.ComWrappers;
using TalviRen.SafeComWrapper;

namespace TalviRen.Drivers.Camera
{
    public class MaximCameraDriver : CameraDriver
    {
        IMaxim_CcdCamera _camera;
        /// <summary>
        /// The getter advances this from Exposing to ReadyForDownload, and DownloadImageYX checks
        /// it for Idle while waiting.
        /// </summary>
        ExposureState _exposureState;

        public MaximCameraDriver()
        {

        }

        public override void Dispose()
        {
            _camera = null;
        }


        public override void Connect()
        {
            // IsConnected here is the live link flag, so a second Connect after a successful one
            // returns at once.
            if (IsConnected) return;
            _camera = ComClass<IMaxim_CcdCamera>.Create();
            _camera.DisableAutoShutdown = true;
            _camera.LinkEnabled = true;
            // With automatic download off, images are fetched only when DownloadImageYX calls
            // StartDownload.
            _camera.AutoDownload = false;
            
            IMaxim_Application app = ComClass<IMaxim_Application>.Create();
            app.LockApp = true;

            // The sensor geometry is read after the link is enabled, from the camera object just
            // created.
            CcdWidthUnbinnedPixels = _camera.CameraXSize;
            CcdHeightUnbinnedPixels = _camera.CameraYSize;
            UnbinnedPixelWidthMicrons = _camera.PixelSizeX;
            UnbinnedPixelHeightMicrons = _camera.PixelSizeY;
        }

        public override void Disconnect()
        {
            // No flag is cleared here, because IsConnected follows the camera object and its link
            // flag.
            if (!IsConnected) return;
            _camera.LinkEnabled = false;
            _camera.Dispose();
            // Clearing the reference makes IsConnected report false from now on.
            _camera = null;
        }

        public override bool IsConnected
        {
            get
            {
                // A missing camera object, before Connect or after Disconnect, counts as
                // disconnected.
                if (_camera != null)
                {
                    return _camera.LinkEnabled;
                }
                return false;
            }
        }

        public override ExposureState ExposureState
        {
            get
            {
                if (_exposureState == ExposureState.Exposing)
                {
                    if (_camera.ReadyForDownload)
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
            expParams.ClampSubframe();
            LastExposureParameters = expParams;
            // Values are narrowed to short for the COM interface; after ClampSubframe they lie
            // within the binned sensor size.
            _camera.StartX = (short)expParams.SubframeLeftBinned;
            _camera.StartY = (short)expParams.SubframeTopBinned;
            _camera.NumX = (short)expParams.SubframeWidthBinned;
            _camera.NumY = (short)expParams.SubframeHeightBinned;
            _camera.BinX = (short)expParams.Binning;
            _camera.BinY = (short)expParams.Binning;
            
            _camera.Expose(expParams.ExposureLengthSeconds, expParams.OpenShutter);

            ExposureState = ExposureState.Exposing;

            _activeExposureStopwatch = new Stopwatch();
            _activeExposureStopwatch.Start();
        }

        public override int[,] DownloadImageYX()
        {
            _camera.StartDownload();
            // Polls every 20 ms with no timeout, so this blocks the calling thread until the
            // camera reports the image ready or the exposure is aborted.
            while (!_camera.ImageReady)
            {
                // Any time the state is Idle while the image is not ready, for example after
                // AbortExposure, null is returned instead of an image.
                if (_exposureState == ExposureState.Idle)
                    return null;
                System.Threading.Thread.Sleep(20);
            }
            // The state goes to Idle only once the image is ready, unlike the drivers that reset
            // it before reading.
            ExposureState = ExposureState.Idle;

            int[,] output1 = (int[,])_camera.ImageArray;

            //Transpose 2d array
            int[,] output = TransposePixels(output1);
            
            return output;
        }

        public override void AbortExposure()
        {
            _camera.AbortExposure();
            // The state is set after the abort call, so if that call throws the driver still
            // reports its earlier state.
            ExposureState = ExposureState.Idle;
        }
    }
}

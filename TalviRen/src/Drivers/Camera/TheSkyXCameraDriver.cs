/*
 * Drives a camera through the CcdSoftCamera COM wrapper, and Connect must run first because every
 * other call uses the wrapper it creates. Connect also turns on asynchronous mode and copies the
 * sensor size and bin count into the base-class properties. BeginExposure sets subframe, binning
 * and frame type, then starts the image. The ExposureState getter then polls the camera and moves
 * Exposing to ReadyForDownload, and DownloadImageYX or AbortExposure return the state to Idle.
 */
using TalviRen.ComWrappers;
using System.Diagnostics;
using System.Windows.Forms;

namespace TalviRen.Drivers.Camera
{
    public class TheSkyXCameraDriver : CameraDriver
    {
        private TalviRen.ComWrappers.ITheSkyX_CcdSoftCamera _camera;
        private TalviRen.Drivers.Camera.ExposureState _exposureState;
        private bool _isConnected = false;

        public override void Dispose()
        {
            _camera = null;
        }

        public override void Connect()
        {
            if (IsConnected) { return; }

            _camera = SafeComWrapper.ComClass<TalviRen.ComWrappers.ITheSkyX_CcdSoftCamera>.Create();
            _camera.Connect();
            // Asynchronous mode is set once per connection; completion is then detected by the
            // ExposureState getter polling IsExposureComplete.
            _camera.Asynchronous = 1;

            _isConnected = true;

            CcdWidthUnbinnedPixels = _camera.WidthInPixels;
            CcdHeightUnbinnedPixels = _camera.HeightInPixels;

            // not sure how to get this. I don't see any such a property. Set a skuzzy value
            this.UnbinnedPixelWidthMicrons = 1;
            UnbinnedPixelHeightMicrons = 1;

            this.MaxBinning = _camera.lNumberBins;
        }


        public override void Disconnect()
        {
            // Does nothing when not connected; otherwise it disconnects, disposes the wrapper and
            // drops the reference, so a later Connect builds a new one.
            if (!IsConnected) { return; }

            _camera?.Disconnect();
            _isConnected = false;

            _camera?.Dispose();
            _camera = null;
        }

        public override bool IsConnected => _isConnected;

        public override TalviRen.Drivers.Camera.ExposureState ExposureState
        {
            get
            {
                // Reading the state is what advances it: the camera is queried only while
                // Exposing, and a non-zero IsExposureComplete latches ReadyForDownload until a
                // download or abort resets it.
                if (_exposureState == TalviRen.Drivers.Camera.ExposureState.Exposing)
                {
                    if (_camera.IsExposureComplete != 0)
                    {
                        _exposureState = TalviRen.Drivers.Camera.ExposureState.ReadyForDownload;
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
            // Clamping runs first so the stored LastExposureParameters and the values sent to the
            // camera agree.
            expParams.ClampSubframe();

            LastExposureParameters = expParams;

            _camera.Subframe = 1;
            // TSX swaps left<->right; top<->bottom?
            _camera.SubframeLeft = expParams.SubframeLeftBinned;
            _camera.SubframeTop = expParams.SubframeTopBinned;
            // Right and bottom are derived from left and top plus the binned size, e.g. left 100
            // and width 200 give right 300.
            _camera.SubframeRight = _camera.SubframeLeft + expParams.SubframeWidthBinned;
            _camera.SubframeBottom = _camera.SubframeTop + expParams.SubframeHeightBinned;

            _camera.BinX = expParams.Binning;
            _camera.BinY = expParams.Binning;

            if (expParams.OpenShutter)
            {
                _camera.Frame = ComWrappers.TheSkyX_CcdSoftCamera.CcdSoftImageFrame.Light;
            }
            else
            {
                _camera.Frame = ComWrappers.TheSkyX_CcdSoftCamera.CcdSoftImageFrame.Dark;
            }

            _camera.ExposureTime = expParams.ExposureLengthSeconds;
            _camera.TakeImage();

            // State becomes Exposing only after TakeImage returns, so a throwing TakeImage leaves
            // the previous state in place.
            ExposureState = Drivers.Camera.ExposureState.Exposing;
            _activeExposureStopwatch = new Stopwatch();
            _activeExposureStopwatch.Start();

        }

        public override int[,] DownloadImageYX()
        {
            ITheSkyX_CcdSoftImage im = SafeComWrapper.ComClass<ITheSkyX_CcdSoftImage>.Create();
            im.AttachToActiveImager();

            // after download, we're back to idle
            ExposureState = Drivers.Camera.ExposureState.Idle;

            var pixSize = im.FITSKeyword("XPIXSZ");
            Trace.WriteLine("XPIXSZ = " + pixSize);

            var yDim = im.HeightInPixels;
            var xDim = im.WidthInPixels;
            var result = new int[yDim, xDim];

            return result;
        }

        public override void AbortExposure()
        {
            _camera.Abort();
            ExposureState = Drivers.Camera.ExposureState.Idle;
        }
    }
}

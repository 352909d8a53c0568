/*
 * Drives a camera through the static SbigUDrv wrapper. The constructor opens the driver library
 * and Dispose closes it. Connect opens USB device 0, establishes a link, and reads the sensor size
 * and pixel size of the imaging CCD. BeginExposure starts an exposure with the clamped subframe
 * and binning, and the ExposureState getter polls status and, on completion, ends the exposure and
 * reports ReadyForDownload. DownloadImageYX reads the subframe line by line from the stored
 * LastExposureParameters, so it belongs after the exposure it reads.
 */
using TalviRen.Hardware.SBIG;
using System;
using System.Diagnostics;

namespace TalviRen.Drivers.Camera
{
    public class SbigCameraDriver : CameraDriver
    {
        ExposureState _exposureState;
        /// <summary>
        /// Exposure, status handling and readout all act on this one CCD choice.
        /// </summary>
        SbigCcdRequest _selectedCcd = SbigCcdRequest.CCD_IMAGING;

        public SbigCameraDriver()
        {
            SbigUDrv.OpenDriver();
        }

        public override void Dispose()
        {
            SbigUDrv.CloseDriver();
        }

        public override void Connect()
        {
            // Connect has no already-connected check, unlike Disconnect.
            SbigUDrv.OpenDevice(DeviceType.DEV_USB, 0);

            CameraType camType;
            SbigUDrv.EstablishLink(out camType);

            GetCCDInfoResults0 ccdInfo;
            SbigUDrv.GetCcdStandardInfo(_selectedCcd, out ccdInfo);
            // The first readout-mode entry supplies the geometry stored as unbinned pixels, which
            // later clamping and binning work from.
            CcdWidthUnbinnedPixels = ccdInfo.readoutInfo[0].width;
            CcdHeightUnbinnedPixels = ccdInfo.readoutInfo[0].height;
            UnbinnedPixelWidthMicrons = ccdInfo.readoutInfo[0].pixel_width;
            UnbinnedPixelHeightMicrons = ccdInfo.readoutInfo[0].pixel_height;

            IsConnected = true;
        }

        public override void Disconnect()
        {
            if (IsConnected)
            {
                try
                {
                    SbigUDrv.CloseDevice();
                }
                finally
                {
                    // The driver is marked disconnected even when CloseDevice throws.
                    IsConnected = false;
                }
            }
        }

        public override void BeginExposure(ExposureParameters expParams)
        {
            expParams.ClampSubframe();
            LastExposureParameters = expParams;

            SbigShutterCommand sc;
            if (expParams.OpenShutter) sc = SbigShutterCommand.SC_OPEN_SHUTTER;
            else sc = SbigShutterCommand.SC_CLOSE_SHUTTER;
            // The arguments are evaluated before the call, so a binning outside 1 to 3 throws from
            // GetReadoutBinningMode before any exposure starts; subframe values are narrowed to
            // ushort.
            SbigUDrv.StartExposure(_selectedCcd, expParams.ExposureLengthSeconds, AbgState7.ABG_LOW7, sc, GetReadoutBinningMode(expParams.Binning), (ushort)expParams.SubframeLeftBinned, (ushort)expParams.SubframeTopBinned, (ushort)expParams.SubframeWidthBinned, (ushort)expParams.SubframeHeightBinned);

            // The stopwatch and the Exposing state are set only after StartExposure returns, so a
            // failed start leaves the previous state.
            _activeExposureStopwatch = new Stopwatch();
            _activeExposureStopwatch.Start();

            ExposureState = ExposureState.Exposing;
        }

        public override void AbortExposure()
        {
            // The state is cleared before EndExposure, so it reads Idle even if that call throws.
            ExposureState = ExposureState.Idle;
            SbigUDrv.EndExposure(_selectedCcd);
        }

        public override ExposureState ExposureState
        {
            get
            {
                if (_exposureState == ExposureState.Exposing)
                {
                    SbigExposureStatusResult status;
                    SbigUDrv.GetExposureStatus(out status);
                    // Only the imaging CCD's status is checked.
                    if (status.ImagingCcd == SbigExposureStatus.Complete)
                    {
                        // Reading the property has a side effect: on completion it ends the
                        // exposure once and stores ReadyForDownload, so later reads skip the
                        // device query.
                        SbigUDrv.EndExposure(_selectedCcd);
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

        public override int[,] DownloadImageYX()
        {
            // The state drops to Idle before readout begins, whatever the outcome of the reads.
            ExposureState = ExposureState.Idle;

            // Readout reuses the stored parameters, so the binning mode and window match what
            // BeginExposure sent.
            ReadoutBinningMode rm = GetReadoutBinningMode(LastExposureParameters.Binning);
            SbigUDrv.StartReadout(_selectedCcd, rm, (ushort)LastExposureParameters.SubframeLeftBinned, (ushort)LastExposureParameters.SubframeTopBinned, (ushort)LastExposureParameters.SubframeWidthBinned, (ushort)LastExposureParameters.SubframeHeightBinned);

            // Rows come first in the array ([height, width]), so each readout line fills one y
            // row.
            int[,] pixels = new int[LastExposureParameters.SubframeHeightBinned, LastExposureParameters.SubframeWidthBinned];

            for (int iline = 0; iline < LastExposureParameters.SubframeHeightBinned; ++iline)
            {
                short[] data;
                SbigUDrv.ReadoutLine(_selectedCcd, rm, (ushort)LastExposureParameters.SubframeLeftBinned, (ushort)LastExposureParameters.SubframeWidthBinned, out data);
                // The column loop runs over the returned data length, not over the requested
                // width.
                for (int ix = 0; ix < data.Length; ++ix)
                {
                    // The shorts are masked to their unsigned 16-bit value, so values above 32767
                    // stay positive.
                    pixels[iline, ix] = data[ix] & 0xFFFF;
                }
            }

            // Readout is ended on the imaging CCD, the same CCD set in _selectedCcd at startup.
            SbigUDrv.EndReadout(SbigCcdRequest.CCD_IMAGING);

            return pixels;
        }

        /// <summary>
        /// Only factors 1, 2 and 3 have a readout mode; Binning 4, for example, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private ReadoutBinningMode GetReadoutBinningMode(int binning)
        {
            if (binning == 1) return ReadoutBinningMode.RM_1X1;
            else if (binning == 2) return ReadoutBinningMode.RM_2X2;
            else if (binning == 3) return ReadoutBinningMode.RM_3X3;
            else throw new ArgumentOutOfRangeException("Binning must be 1, 2, or 3");
        }
    }
}

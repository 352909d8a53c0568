using System;
using System.Diagnostics;
using System.Linq;

namespace TalviRen.Drivers.Camera
{
	/// <summary>
	/// Simple driver interface that supports CCD cameras instead of general imaging devices.
	/// </summary>
    public abstract class CameraDriver : IDisposable
    {
        /// <summary>
        /// Created and started by each driver's BeginExposure; it stays null until the first
        /// exposure begins.
        /// </summary>
        protected Stopwatch _activeExposureStopwatch;

        /// <summary>
        /// Connect to the device driver. Should connect to the device as well.
        /// </summary>
        public abstract void Connect();

        /// <summary>
        /// Disconnect from the device driver.
        /// </summary>
        public abstract void Disconnect();

        /// <summary>
        /// Shut down the driver, disconnect from device, release resources.
        /// </summary>
        public abstract void Dispose();

        /// <summary>
        /// Starts taking an exposure with the supplied parameters.
        /// Use ExposureState to determine when exposure completes.
        /// </summary>
        /// <param name="parameters"></param>
        public abstract void BeginExposure(ExposureParameters parameters);

        /// <summary>
        /// Stop taking an exposure as soon as possible. Exposure state should change to 'Idle' almost immediately,
        /// but image may not actually be available for a while. Call 'DownloadImageYX' until the image data is available.
        /// </summary>
        public abstract void AbortExposure();

        /// <summary>
        /// Pulls the image from the camera and provides it as a 2d array of pixel values indexed by [y, x].
        /// Caller can do what they want with the array.
        /// </summary>
        /// <returns>2d array of pixel data, with [y, x] ordering.</returns>
        public abstract int[,] DownloadImageYX();

        /// <summary>
        /// Exposure state, calling this may have side effects such as checking device status to determine exposure state.
        /// </summary>
        public abstract ExposureState ExposureState { get; protected set; }

        /// <summary>
        /// Parameters for the most recent exposure, for use in image download.
        /// </summary>
        public ExposureParameters LastExposureParameters { get; protected set; }

        /// <summary>
        /// True if the driver has a connection to the device, meaning it can send commands and take exposures.
        /// </summary>
        public virtual bool IsConnected { get; protected set; }

        /// <summary>
        /// Width of the CCD imaging area, in unbinned pixels.
        /// </summary>
        public int CcdWidthUnbinnedPixels { get; protected set; }

        /// <summary>
        /// Height of the CCD imaging area, in unbinned pixels.
        /// </summary>
        public int CcdHeightUnbinnedPixels { get; protected set; }

        /// <summary>
        /// Width of an unbinned pixel, in microns.
        /// </summary>
        public double UnbinnedPixelWidthMicrons { get; protected set; }

        /// <summary>
        /// Height of an unbinned pixel, in microns.
        /// </summary>
        public double UnbinnedPixelHeightMicrons { get; protected set; }

        /// <summary>
        /// The highest binning factor the camera offers.
        /// </summary>
        public int MaxBinning { get; protected set; }

        /// <summary>
        /// Get exposure progress in seconds since the most recent exposure was started.
        /// </summary>
        public double ExposureProgressSeconds
        {
            // Throws NullReferenceException if no exposure has been started yet, since the
            // stopwatch is created only in BeginExposure. It keeps running after the exposure
            // completes or is aborted.
            get
            {
                return _activeExposureStopwatch.Elapsed.TotalSeconds;
            }
        }

        /// <summary>
        /// Returns exposure parameters object initialized with camera parameters, and specified information.
        /// </summary>
        /// <param name="exposureLengthSeconds"></param>
        /// <param name="top"></param>
        /// <param name="left"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="binning"></param>
        /// <param name="openShutter"></param>
        /// <returns></returns>
        public ExposureParameters CreateExposureParameters(double exposureLengthSeconds, int top = -1, int left = -1, int width = -1, int height = -1, int binning = -1, bool openShutter = true)
        {
            // Starts from a full unbinned frame of this camera's CCD size, so the size must be
            // known (after Connect) for the defaults to mean anything.
            var param = new ExposureParameters(CcdWidthUnbinnedPixels, CcdHeightUnbinnedPixels);
            param.ExposureLengthSeconds = exposureLengthSeconds;
            // Negative values (the defaults) keep the full-frame value. Zero is accepted for the
            // subframe fields but not for binning, which needs a value greater than zero.
            if (top >= 0) param.SubframeTopBinned = top;
            if (left >= 0) param.SubframeLeftBinned = left;
            if (width >= 0) param.SubframeWidthBinned = width;
            if (height >= 0) param.SubframeHeightBinned = height;
            // Setting binning here does not rescale the full-frame width and height, which stay in
            // unbinned pixels. Drivers call ClampSubframe in BeginExposure, which trims them to
            // the binned CCD size.
            if (binning > 0) param.Binning = binning;
            param.OpenShutter = openShutter;
            return param;
        }



        /// <summary>
        /// Swaps the two axes. For example, a [3,2] array indexed [x, y] becomes a [2,3] array
        /// indexed [y, x], with output[y, x] = pixels[x, y].
        /// </summary>
        public static int[,] TransposePixels(int[,] pixels)
        {
            int[,] output = new int[pixels.GetLength(1), pixels.GetLength(0)];
            
            int lenX = pixels.GetLength(0);
            int lenY = pixels.GetLength(1);
            
            for (int y = 0; y < lenY; ++y)
			{
                for (int x = 0; x < lenX; ++x)
				{
                    output[y, x] = pixels[x, y];
				}
			}

            return output;
        }
    }
}

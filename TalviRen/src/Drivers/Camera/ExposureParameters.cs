/*
 * Describes one exposure: the sensor size in unbinned pixels, a subframe measured in binned
 * pixels, the binning factor, the exposure length and whether the shutter opens. The constructor
 * starts as an unbinned full frame. SetFullFrame resets the subframe for a chosen binning,
 * CheckSubframe only validates, and ClampSubframe forces the subframe inside the binned sensor.
 * Being a struct, it is copied on assignment and when passed, so changes made inside a driver stay
 * in that copy.
 */
using System;
using System.Linq;

using TalviRen.Drivers.Camera;


namespace TalviRen.Drivers.Camera
{
	/// <summary>
	/// Stores values that define exposure area size, positioning, and binning.
	/// </summary>
    public struct ExposureParameters
    {
        /// <summary>
        /// The sensor size is kept so the binned extents can be worked out again whenever the
        /// binning changes.
        /// </summary>
        public int CcdWidthUnbinnedPixels, CcdHeightUnbinnedPixels;
        public int SubframeLeftBinned, SubframeTopBinned, SubframeWidthBinned, SubframeHeightBinned;
        /// <summary>
        /// This backing field lets the Binning setter reject values below 1.
        /// </summary>
        private int _binning;
        public double ExposureLengthSeconds;
        public bool OpenShutter;

        public ExposureParameters(int ccdWidthUnbinnedPixels, int ccdHeightUnbinnedPixels)
        {
            CcdWidthUnbinnedPixels = ccdWidthUnbinnedPixels;
            CcdHeightUnbinnedPixels = ccdHeightUnbinnedPixels;
            // Every field must be assigned before a struct constructor may call an instance method
            // such as SetFullFrame, so they are all set first.
            SubframeLeftBinned = SubframeTopBinned = SubframeWidthBinned = SubframeHeightBinned = 0;
            ExposureLengthSeconds = 0;
            _binning = 1;
            OpenShutter = true;
            SetFullFrame(1);
        }

        public void SetFullFrame(int binning)
        {
            Binning = binning;
            SubframeLeftBinned = SubframeTopBinned = 0;
            // Integer division drops partial binned pixels: a 1025-pixel-wide sensor at binning 2
            // gives a 512-pixel subframe.
            SubframeWidthBinned = CcdWidthUnbinnedPixels / Binning;
            SubframeHeightBinned = CcdHeightUnbinnedPixels / Binning;
        }

        /// <summary>
        /// Binning ratio for exposure. 1 means no binning (adjacent pixels in CCD sensor are measured and read out independently).
        /// </summary>
        public int Binning
        {
            get
            {
                return _binning;
            }
            set
            {
                // Zero and negative values are refused; there is no upper limit here, though the
                // SBIG driver accepts only 1 to 3.
                if (value < 1) throw new ArgumentException("Binning cannot be less than 1");
                _binning = value;
            }
        }

        /// <summary>
        /// Check subframe parameters for validity, throws ArgumentOutOfRangeException if invalid.
        /// Does not alter subframe parameters.
        /// </summary>
        public void CheckSubframe()
        {
            var ccdWidthBinned = CcdWidthUnbinnedPixels / Binning;
            var ccdHeightBinned = CcdHeightUnbinnedPixels / Binning;

            // Bounds are in binned pixels: a 1024-wide sensor at binning 2 has 512 columns, so
            // left 500 with width 20 (ending at 520) throws.
            if (SubframeLeftBinned < 0 || SubframeLeftBinned >= ccdWidthBinned) throw new ArgumentOutOfRangeException("SubframeLeftBinned out of range");
            if (SubframeTopBinned < 0 || SubframeTopBinned >= ccdHeightBinned) throw new ArgumentOutOfRangeException("SubframeTopBinned out of range");
            if (SubframeLeftBinned + SubframeWidthBinned > ccdWidthBinned) throw new ArgumentOutOfRangeException("SubframeWidthBinned out of range");
            if (SubframeTopBinned + SubframeHeightBinned > ccdHeightBinned) throw new ArgumentOutOfRangeException("SubframeHeightBinned out of range");
        }

        /// <summary>
        /// Clamps the subframe to be valid within ccd.
        /// </summary>
        public void ClampSubframe()
        {
            // Every clamped subframe ends up at least 16 binned pixels on each side, as long as
            // the sensor is that large.
            var minSize = 16;
            var ccdWidthBinned = CcdWidthUnbinnedPixels / Binning;
            var ccdHeightBinned = CcdHeightUnbinnedPixels / Binning;

            SubframeLeftBinned = Math.Max(SubframeLeftBinned, 0);
            SubframeTopBinned = Math.Max(SubframeTopBinned, 0);
            SubframeWidthBinned = Math.Max(SubframeWidthBinned, minSize);
            SubframeHeightBinned = Math.Max(SubframeHeightBinned, minSize);

            // Left is capped so 16 pixels still fit; with 512 binned columns, left 600 and width 8
            // become width 16, then left 496, then width min(16, 16) = 16.
            SubframeLeftBinned = Math.Min(SubframeLeftBinned, ccdWidthBinned - minSize);
            SubframeTopBinned = Math.Min(SubframeTopBinned, ccdHeightBinned - minSize);
            SubframeWidthBinned = Math.Min(SubframeWidthBinned, ccdWidthBinned - SubframeLeftBinned);
            SubframeHeightBinned = Math.Min(SubframeHeightBinned, ccdHeightBinned - SubframeTopBinned);
        }
    }
}

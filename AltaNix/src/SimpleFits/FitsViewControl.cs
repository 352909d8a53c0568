/*
 * Shows an image in a scrollable, zoomable control by turning its pixel values into a grey bitmap
 * and painting that bitmap through a cached texture brush. Assigning Image, directly or through
 * the two Set methods that wrap a raw image, can pick new black/white levels, rebuilds the bitmap,
 * resizes the scroll range and centers the first image. Painting, ControlToImageXY,
 * ScrollToImagePixel and Zoom all use one mapping: image pixel (0,0) sits at the viewport center,
 * shifted by the scroll offset and scaled by ZoomScale. Mouse drags pan the image, short clicks
 * and every move are reported in image coordinates, the wheel zooms and arrow keys nudge the
 * pointer. Two small wrappers at the end adapt image types to GenericFitsImage, and which pixel
 * array a wrapper exposes decides how the bitmap is built.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace SimpleFits
{
    /// <summary>
    /// Implements a FITS image viewer control.
    /// </summary>
    public partial class FitsViewControl : UserControl
    {
        public bool AutoSetBlackWhiteLevelsOnNewImages { get; set; } = true;
        /// <summary>
        /// Centering happens only once, for the next image assigned, because the Image setter
        /// clears this flag after it centers.
        /// </summary>
        public bool AutoCenterNextImage { get; set; } = true;

        private GenericFitsImage _fitsImage;
        /// <summary>
        /// One screen pixel per image pixel; values above 1 enlarge the image and values below 1
        /// shrink it.
        /// </summary>
        private double _zoomScale = 1;
        private Bitmap _fitsBitmap;
        /// <summary>
        /// Built lazily in OnPaint from _fitsBitmap and dropped whenever the bitmap is rebuilt or
        /// replaced, so it never paints stale pixels.
        /// </summary>
        private TextureBrush _fitsBitmapBrush;
        private bool IsBitmapTransposed = false;

        public FitsViewControl()
        {
            InitializeComponent();
            this.DoubleBuffered = true;

            // Image is still null here, so this only stores the starting levels; RefreshBitmap
            // returns at once.
            SetBlackWhiteLevels(100, 1500);
        }

        public GenericFitsImage Image
        {
            get { return _fitsImage; }
            set
            {
                _fitsImage = value;
                // Assigning null only clears the field; the old bitmap is kept, but OnPaint stops
                // drawing it and paints just the background.
                if (_fitsImage != null)
                {
                    var fitsImage = _fitsImage.Internal as FitsImage;
                    // Levels are set before RefreshBitmap so the bitmap is built once with the new
                    // range; a Norrelix image keeps the current levels.
                    if (AutoSetBlackWhiteLevelsOnNewImages && fitsImage != null)
                    {
                        // Levels span the mean plus or minus three standard deviations, e.g. mean
                        // 1000 and StdDev 100 give 700..1300. Only FitsImage wrappers qualify,
                        // since Internal is tested with 'as FitsImage'.
                        var stats = fitsImage.BasicStats();
                        SetBlackWhiteLevels(
                            stats.Mean - 3 * stats.StdDev,
                            stats.Mean + 3 * stats.StdDev);
                    }


                    RefreshBitmap();
                    UpdateAutoScroll();
                    if (AutoCenterNextImage)
                    {
                        CenterImage();
                        // Cleared so that later images keep the user's current view.
                        AutoCenterNextImage = false;
                    }
                }
            }
        }
        public void SetFitsImage(FitsImage image)
        {
            Image = new SimpleFitsImage(image);
        }
        public void SetNorrelixImage(ValleRa.ImageLib.ImageType image)
        {
            Image = new NorrelixFitsImage(image);
        }

        public double ZoomScale
        {
            get { return _zoomScale; }
            set
            {
                _zoomScale = value;
                // The scroll range depends on the zoom, so it is recomputed on every change. The
                // control is not repainted here; callers such as Zoom and OnMouseWheel do that.
                UpdateAutoScroll();
            }
        }

        public double BlackLevel { get; private set; }
        public double WhiteLevel { get; private set; }

        /// <summary>
        /// Change the values that determine how pixel values map to brightness levels.
        /// </summary>
        public void SetBlackWhiteLevels(double blackLevel, double whiteLevel)
        {
            // Returns early when nothing changed, so repeated calls with the same levels neither
            // rebuild the bitmap nor raise BlackWhiteLevelsUpdated.
            if (blackLevel == BlackLevel && whiteLevel == WhiteLevel)
                return;

            BlackLevel = blackLevel;
            WhiteLevel = whiteLevel;
            RefreshBitmap();

            // Raised after the bitmap has already been rebuilt with the new levels, and always
            // with null event arguments.
            if (BlackWhiteLevelsUpdated != null)
                BlackWhiteLevelsUpdated(this, null);

        }

        /// <summary>
        /// Find the location within the image for a screen X/Y coordinate (e.g., to update a cursor position). 
        /// </summary>
        public void ControlToImageXY(double cX, double cY, out double imX, out double imY)
        {
            // Reverses the OnPaint transform. AutoScrollPosition reads as zero or negative, so
            // subtracting it adds the scroll offset. Example: client width 400,
            // AutoScrollPosition.X -300, zoom 2 and cX 200 give (200 + 300 - 200) / 2 = 150.
            imX = cX - AutoScrollPosition.X - (ClientRectangle.Width / 2);
            imY = cY - AutoScrollPosition.Y - (ClientRectangle.Height / 2);
            imX /= ZoomScale;
            imY /= ZoomScale;
        }

        /// <summary>
        /// Scroll to the indicated pixel location --- put the given pixel at the center.
        /// </summary>
        public void ScrollToImagePixel(int imX, int imY)
        {
            // Determine viewport size.
            var viewportWidth = ClientRectangle.Width;
            var viewportHeight = ClientRectangle.Height;

            // Determine a target X/Y position if the user wants to be at a given location.
            var xPos = imX * ZoomScale;
            // The AutoScrollPosition setter takes positive offsets, and the getter then returns
            // them negated. With the origin at the viewport center, an offset of imX * ZoomScale
            // puts pixel imX exactly at the center. The fraction is truncated by the int cast.
            var yPos = imY * ZoomScale;

            var p = new Point((int)xPos, (int)yPos);
            AutoScrollPosition = p;
        }

        /// <summary>
        /// Zoom in by the given factor (e.g., 1.1 to zoom in by 10%), anchored to the current scroll position (upper left).
        /// </summary>
        /// <param name="zoomFactor"></param>
        public void Zoom(double zoomFactor)
        {
            // Remember the old position before the zoom factor changed.
            var oldPos = AutoScrollPosition;
            // The getter returns negative offsets, so they are negated and then scaled. Because
            // the image origin is tied to the viewport center, scaling the offset by the same
            // factor keeps the image point at the center fixed. Example: offset 100 at zoom 1
            // shows point 100; after 1.2 the offset is 120 at zoom 1.2, which is still point 100.
            oldPos.X = (int)(-oldPos.X * zoomFactor);
            oldPos.Y = (int)(-oldPos.Y * zoomFactor);

            // The new offset is captured before this line, because setting ZoomScale resizes
            // AutoScrollMinSize and can move the current scroll position.
            ZoomScale *= zoomFactor;
            Invalidate();

            // Restore the old position.
            AutoScrollPosition = oldPos;
        }

        /// <summary>
        /// Zoom in or out, as needed, to fit an image within the available viewport (usually the entire control).
        /// </summary>
        public void FitImageToViewport()
        {
            var viewportWidth = ClientRectangle.Width;
            var viewportHeight = ClientRectangle.Height;

            var imageWidth = Image.Width;
            var imageHeight = Image.Height;

            var zoomX = viewportWidth / (double)imageWidth;
            var zoomY = viewportHeight / (double)imageHeight;

            // Takes the smaller ratio so that both dimensions fit. Example: an 800x600 viewport
            // and a 1600x900 image give 0.5 and 0.667, so the zoom is 0.5.
            ZoomScale = Math.Min(zoomX, zoomY);
        }

        /// <summary>
        /// Change center the viewport on the center of the image.
        /// </summary>
        public void CenterImage()
        {
            // Needs a non-null Image. Integer division picks the lower middle pixel on even sizes.
            ScrollToImagePixel(Image.Width / 2, Image.Height / 2);
        }

        // Events

        public event EventHandler BlackWhiteLevelsUpdated;
        public event Action<double, double> MouseMoveOnImage;
        public event Action<double, double> MouseClickOnImage;
        public event Action<Graphics> DrawImageOverlay;


        private void RefreshBitmap()
        {
            if (Image == null)
            {
                // no image so nothing to do!
                return;
            }

            // SimpleFitsImage exposes only double Pixels and NorrelixFitsImage only FloatPixels,
            // so the wrapper type picks the path.
            if (Image.Pixels != null)
            {
                RefreshBitmapDouble();
            }
            else
            {
                RefreshBitmapFloat();
            }
        }

        private void RefreshBitmapDouble()
        {
            if (Image == null)
            {
                // no image so nothing to do!
                return;
            }

            // Regenerate this.FitsBitmap as needed to display the current this.FitsImage, and render it to the display buffer.
            if (FitsBitmap == null || Image.Width != FitsBitmap.Width || Image.Height != FitsBitmap.Height)
            {
                // Recreated only when the size changes. The FitsBitmap setter disposes the
                // previous bitmap and brush, and the scroll range must follow the new size.
                FitsBitmap = new Bitmap(Image.Width, Image.Height);
                UpdateAutoScroll();
            }

            var t = Stopwatch.StartNew();
            FitsToBitmap.MakeBitmap(Image, BlackLevel, WhiteLevel, FitsBitmap);
            IsBitmapTransposed = false;
            Console.WriteLine("Bitmap generated in " + t.ElapsedMilliseconds + " ms");

            _fitsBitmapBrush?.Dispose();
            // Dropped so that OnPaint builds a new brush from the regenerated pixels.
            _fitsBitmapBrush = null; // Clear the FITS brush --- display is different now.

            // Refresh repaints at once, rather than waiting as Invalidate would.
            Refresh();
        }

        /// <summary>
        /// The float path (Norrelix images): pixel (x, y) is FloatPixels[x, y], mapped from
        /// BlackLevel..WhiteLevel to grey 0..255.
        /// </summary>
        unsafe private void RefreshBitmapFloat()
        {
            var pixels = Image.FloatPixels;
            if (pixels == null) return;
            if (FitsBitmap == null || Image.Width != FitsBitmap.Width || Image.Height != FitsBitmap.Height)
            {
                FitsBitmap = new Bitmap(Image.Width, Image.Height, PixelFormat.Format32bppArgb);
                UpdateAutoScroll();
            }

            // The Math.Max floor prevents division by zero. When WhiteLevel is at or below
            // BlackLevel, the factor becomes huge and every pixel ends up 0 or 255. Example:
            // levels 100 and 1500 give 256/1400, so a value of 800 maps to about 128.
            double grayscaleFactor = 256.0 / Math.Max(WhiteLevel - BlackLevel, 1e-9);
            // WriteOnly lock: every pixel in the rectangle is written below, so old contents are
            // never read.
            var data = FitsBitmap.LockBits(new Rectangle(0, 0, Image.Width, Image.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int y = 0; y < Image.Height; y++)
                {
                    // Each row starts at Scan0 plus y times Stride, because rows may be padded
                    // beyond Width * 4 bytes.
                    byte* bmpPtr = (byte*)data.Scan0 + y * data.Stride;
                    for (int x = 0; x < Image.Width; x++)
                    {
                        var pixelF = (pixels[x, y] - BlackLevel) * grayscaleFactor;
                        // Clamps to 0..255 before the cast, so out-of-range values saturate
                        // instead of wrapping. The three colour bytes are equal, so channel order
                        // does not matter, and the fourth byte makes the pixel opaque.
                        var val = (byte)(pixelF < 0 ? 0 : pixelF >= 256 ? 255 : pixelF);
                        *bmpPtr++ = val;
                        *bmpPtr++ = val;
                        *bmpPtr++ = val;
                        *bmpPtr++ = 255;
                    }
                }
            }
            finally
            {
                // Runs even if the loop throws, so the bitmap is never left locked.
                FitsBitmap.UnlockBits(data);
            }
            IsBitmapTransposed = false;
            _fitsBitmapBrush?.Dispose();
            _fitsBitmapBrush = null;
            Refresh();
        }

        private class BitmapSliceParams
        {
            public unsafe float* pixelPtr;
            public unsafe byte* bmpPtr;
            public unsafe byte* bmpEndPtr;
            public double grayscaleFactor;
        }

        unsafe private void DrawBitmapSlice(BitmapSliceParams p)
        {
            var pixelPtr = p.pixelPtr;
            var bmpPtr = p.bmpPtr;
            var bmpEndPtr = p.bmpEndPtr;
            var grayscaleFactor = p.grayscaleFactor;

            while (bmpPtr < bmpEndPtr)
            {
                var pixelF = (*pixelPtr++ - BlackLevel) * grayscaleFactor;

                if (pixelF < 0) pixelF = 0;
                if (pixelF >= 256) pixelF = 255;

                var val = (byte)(pixelF);
                *bmpPtr++ = val; // R
                *bmpPtr++ = val; // G
                *bmpPtr++ = val; // B
                *bmpPtr++ = 255; // A
            }
        }


        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);

            // The scroll range includes the client size, and the image origin follows the viewport
            // center, so both the range and the picture must be updated on resize.
            UpdateAutoScroll(); 

            Invalidate();
        }
        private void UpdateAutoScroll()
        {
            if (Image != null)
            {
                // Adding the client size lets the scroll offset run from 0 to the scaled image
                // size, so any image pixel, edges included, can be brought to the viewport center.
                AutoScrollMinSize = new Size(
                    (int)Math.Ceiling(Image.Width * ZoomScale + ClientRectangle.Width),
                    (int)Math.Ceiling(Image.Height * ZoomScale + ClientRectangle.Height));
            }
        }

        private Bitmap FitsBitmap
        {
            get { return _fitsBitmap; }
            set
            {
                // The old brush wraps the old bitmap, so both are disposed before the new bitmap
                // is stored.
                if (_fitsBitmap != null)
                {
                    Console.WriteLine("Disposing old bitmap...");
                    _fitsBitmap.Dispose();
                    _fitsBitmap = null;
                }
                if (_fitsBitmapBrush != null)
                {
                    Trace.WriteLine("Disposing old brush...");
                    _fitsBitmapBrush.Dispose();
                    _fitsBitmapBrush = null;
                }
                _fitsBitmap = value;
            }
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var sw = Stopwatch.StartNew();
            var g = e.Graphics;

            Trace.WriteLine($"FitsViewer.OnPaint {e.ClipRectangle} ({e.ClipRectangle.Width * e.ClipRectangle.Height} pixels)");

            // The background is cleared before the null-image check, so an empty control still
            // paints solid colour.
            g.FillRectangle(Brushes.CadetBlue, ClientRectangle); // Clear the viewport

            // For very large zooms, ensure no interpolation so we can easily distinguish individual pixels.
            if (ZoomScale >= 2)
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            else
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            //// Move origin (0,0) onto upper left.
            g.TranslateTransform(AutoScrollPosition.X + ClientRectangle.Width / 2, (float)(AutoScrollPosition.Y + ClientRectangle.Height / 2));
            // From here on, drawing is in image pixel units: (0,0) is the top-left image pixel and
            // one unit equals ZoomScale screen pixels.
            g.ScaleTransform((float)ZoomScale, (float)ZoomScale);

            if (Image == null)
            {
                return;
            }

            var areaTransform = g.Transform.Clone(); // Save transform so we can resotre after drawing image

            if (_fitsBitmapBrush == null)
                _fitsBitmapBrush = new TextureBrush(FitsBitmap);
            // The texture tiles from the transformed origin, so filling exactly the bitmap's
            // rectangle draws the image once, aligned at (0,0).
            g.FillRectangle(_fitsBitmapBrush, new Rectangle(0, 0, _fitsBitmap.Width, _fitsBitmap.Height));
            g.DrawRectangle(Pens.Orange, 0, 0, _fitsBitmap.Width, _fitsBitmap.Height);

            // The saved transform already includes the translate and scale above, so the overlay
            // below still draws in image pixel units.
            g.Transform = areaTransform; // Restore matrix transform so drawing is in "control" coordinates instead if "image" coordinates.

            Trace.WriteLine("OnPaint before DrawImageOverlay: " + sw.Elapsed.TotalMilliseconds.ToString("0.0") + " ms");

            // Subscribers receive the Graphics with the image transform still active, so they can
            // draw with image pixel coordinates.
            if (DrawImageOverlay != null)
                DrawImageOverlay(g); // Allow subscribers to add image

            sw.Stop();
            Trace.WriteLine("OnPaint Finished: " + sw.Elapsed.TotalMilliseconds.ToString("0.0") + " ms");
        }

        private bool _isDragging = false;
        private int _lastDragMouseX, _lastDragMouseY;
        private int _totalDragDistanceX=0, _totalDragDistanceY=0;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Any mouse button starts a drag, and the movement totals are reset so that OnMouseUp
            // can tell a click from a drag.
            _isDragging = true;
            _lastDragMouseX = e.X;
            _lastDragMouseY = e.Y;
            _totalDragDistanceX = 0;
            _totalDragDistanceY = 0;
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // Determine and report the clicked pixel location
            if (_totalDragDistanceX < 2 && _totalDragDistanceY < 2)
            {
                ControlToImageXY(e.X, e.Y, out double imX, out double imY);
                MouseClickOnImage?.Invoke(imX, imY);
            }

            _isDragging = false;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Determine the target ScrollPosition
            if (_isDragging)
            {
                var deltaX = e.X - _lastDragMouseX;
                var deltaY = e.Y - _lastDragMouseY;

                // Sets the positive offset to the current offset minus the mouse delta. Example:
                // offset 300 and delta +10 give 290, so the image moves 10 pixels right with the
                // cursor.
                AutoScrollPosition = new Point(
                    -AutoScrollPosition.X - deltaX,
                    -AutoScrollPosition.Y - deltaY);
                _lastDragMouseX = e.X;
                _lastDragMouseY = e.Y;
                _totalDragDistanceX += Math.Abs(deltaX);
                _totalDragDistanceY += Math.Abs(deltaY);
            }

            // Determine and report the cursor position
            ControlToImageXY(e.X, e.Y, out double imX, out double imY);
            MouseMoveOnImage?.Invoke(imX, imY);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            Console.WriteLine($"Delta: {e.Delta}");
            Console.WriteLine($"SysInfo: {SystemInformation.MouseWheelScrollDelta}");

            var zoomFactor = 1.2;
            // Each notch zooms by a factor of 1.2 in one direction or 1/1.2 in the other, so one
            // step up and one step down return to the same scale.
            if (e.Delta > 0)
            {
                Zoom(zoomFactor);
            }
            else
            {
                Zoom(1 / zoomFactor);
            }
            // Zoom only invalidates, so Refresh repaints at once.
            Refresh();
        }


        protected override bool IsInputKey(Keys keyData)
        {
            // Arrow keys are claimed as input keys so that OnKeyDown receives them, rather than
            // the form using them to move focus.
            if (keyData == Keys.Up || keyData == Keys.Down) return true;
            if (keyData == Keys.Left || keyData == Keys.Right) return true;
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Moves the screen pointer by one pixel per arrow press, for fine positioning. Any
            // other key sets the pointer back to where it already is.
            var newPos = new System.Drawing.Point(Cursor.Position.X, Cursor.Position.Y);
            
            if (e.KeyCode == Keys.Left)
                newPos.X -= 1;
            if (e.KeyCode == Keys.Right)
                newPos.X += 1;
            if (e.KeyCode == Keys.Up)
                newPos.Y -= 1;
            if (e.KeyCode == Keys.Down)
                newPos.Y += 1;

            Cursor.Position = newPos;

            base.OnKeyDown(e);
        }

        
        #region UI Designer Stuff
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for automatic Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FitsViewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(500, 500);
            this.Name = "FitsViewControl";
            this.Size = new System.Drawing.Size(411, 372);
            this.ResumeLayout(false);

        }

        #endregion
    }
    public class SimpleFitsImage : GenericFitsImage
    {
        private FitsImage _image;
        public SimpleFitsImage(FitsImage image)
        {
            _image = image;
        }
        /// <summary>
        /// Dimensions and pixels come straight from the wrapped FitsImage. FloatPixels is null, so
        /// RefreshBitmap takes the double path, and Internal lets the Image setter compute auto
        /// levels.
        /// </summary>
        public int Width => _image.Width;
        public int Height => _image.Height;
        public double[,] Pixels => _image.PixelsYX;
        public float[,] FloatPixels => null;
        public object Internal => _image;
    }
    public class NorrelixFitsImage : GenericFitsImage
    {
        private ValleRa.ImageLib.ImageType _image;
        public NorrelixFitsImage(ValleRa.ImageLib.ImageType image)
        {
            _image = image;
        }
        /// <summary>
        /// N1 is used as the width and N2 as the height, matching FloatPixels indexed [x, y].
        /// Pixels is null, so the float path is used, and auto levels are skipped because Internal
        /// is not a FitsImage.
        /// </summary>
        public int Width => _image.N1;
        public int Height => _image.N2;
        public double[,] Pixels => null;
        public float[,] FloatPixels => _image.Data;
        public object Internal => _image;
    }
}

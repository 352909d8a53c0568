/*
 * Shows the image size and cursor position on a FitsViewControl's image, plus the pixel intensity
 * when the cursor is inside the image. It reports in a single text box, updated on each
 * MouseMoveOnImage event. The handler reads the control's current Image at each event, so it
 * follows image changes without further wiring.
 */
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using AltaNix;
using SimpleFits;

namespace AltaNix.Controls
{
    public partial class FitsViewMouseInfoForm : SingleInstanceForm
    {
        private readonly FitsViewControl _fitsViewControl;
        private TextBox textBoxInfo;
        
        public FitsViewMouseInfoForm(FitsViewControl fitsViewControl)
        {
            InitializeComponent();
            _fitsViewControl = fitsViewControl;
            // Subscribes only after InitializeComponent, so textBoxInfo exists before the first
            // event arrives.
            _fitsViewControl.MouseMoveOnImage += FitsViewControl_MouseMoveOnImage;

            WinFormsThemer.ApplyThemeIfOtherFormsThemed(this);
        }

        private void FitsViewControl_MouseMoveOnImage(double x, double y)
        {
            var sb = new StringBuilder();
            var image = _fitsViewControl.Image;
            if(image == null)
            {
                textBoxInfo.Text = "No image loaded";
                return;
            }
            sb.AppendLine($"Width: {image.Width} pixels");
            sb.AppendLine($"Height: {image.Height} pixels");
            sb.AppendLine($"Mouse X: {x:0.000}");
            sb.AppendLine($"Mouse Y: {y:0.000}");
            // The casts truncate toward zero, so x = 12.7 gives column 12 and x = -0.5 gives 0.
            int ix = (int)x;
            int iy = (int)y;
            // The intensity is shown only when both indices are strictly above 0 and below the
            // size. For a width of 100, that means columns 1 to 99.
            if (ix > 0 && iy > 0 && ix < image.Width && iy < image.Height)
            {
                double intensity;
                // Pixels is indexed [row, column], but FloatPixels is indexed [column, row].
                if (image.Pixels != null)
                    intensity = image.Pixels[iy, ix];
                else
                    intensity = image.FloatPixels[ix, iy];
                sb.AppendLine($"Intensity: {intensity}");
            }
            textBoxInfo.Text = sb.ToString();
        }
    }
}

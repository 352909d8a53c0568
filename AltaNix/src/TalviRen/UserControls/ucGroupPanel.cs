/*
 * Draws a group panel with an optional caption strip across the top and a border, and makes child
 * controls sit below that strip. Every appearance setter stores its value and calls Invalidate, so
 * the Paint handler wired in the designer redraws the background, caption and border; a size
 * change does the same. The DisplayRectangle override moves the usable area below the caption and
 * inside Padding. When AutoLayout is on, the Layout handler puts every child at the top-left
 * corner of that area. The Designer attribute lets child controls be dropped onto the panel in the
 * designer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace TalviRen.UserControls
{
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(System.ComponentModel.Design.IDesigner))]
    public partial class ucGroupPanel : UserControl
    {
        public ucGroupPanel()
        {
            InitializeComponent();

            // Each paint fills the whole client area and then draws over it; double buffering
            // shows only the finished frame.
            DoubleBuffered = true;
        }

        private string _captionText = "Caption";
        private Font _captionFont = DefaultFont;
        private Color _captionTextColor = Color.White;
        private Color _captionBackgroundColor = Color.FromArgb(55, 55, 55);
        private Padding _captionPadding = new Padding(2, 2, 2, 2);
        private Color _borderColor = Color.Black;
        private int _borderWidth = 1;
        private Color _contentBackgroundColor = Color.FromKnownColor(KnownColor.Control);
        private bool _autoLayout = false;

        private const string GROUP_PANEL_CATEGORY = "GroupPanel";

        /// <summary>
        /// The content area starts below the caption and inside Padding; e.g. CaptionHeight 17,
        /// Padding 3, ClientSize 236x224 gives (3, 20, 230, 201). Math.Max keeps width and height
        /// at zero when the control is smaller than caption plus padding.
        /// </summary>
        public override Rectangle DisplayRectangle => new Rectangle(Padding.Left, CaptionHeight + Padding.Top,
            Math.Max(0, ClientSize.Width - Padding.Horizontal),
            Math.Max(0, ClientSize.Height - CaptionHeight - Padding.Vertical));

        /// <summary>
        /// The new auto-property hides the base BorderStyle from the property grid; the Paint
        /// handler draws the border from BorderColor and BorderWidth.
        /// </summary>
        [Browsable(false)]
        public new BorderStyle BorderStyle { get; set; }

        /// <summary>
        /// An empty or null caption gives height 0, so no strip is drawn and content starts at
        /// Padding.Top; otherwise e.g. padding 2+2 plus a 13-pixel font height gives 17.
        /// </summary>
        public int CaptionHeight { get { if (String.IsNullOrEmpty(CaptionText)) { return 0; } return CaptionPadding.Vertical + CaptionFont.Height; } }

        [Category(GROUP_PANEL_CATEGORY)]
        public string CaptionText
        {
            get { return _captionText; }
            set { _captionText = value; Invalidate(); }
        }

        /// <summary>
        /// DefaultValue only decides what the designer serializes or resets to; the field itself
        /// starts from DefaultFont.
        /// </summary>
        [DefaultValue(typeof(Font), "Microsoft Sans Serif, 8.25pt")]
        [Category(GROUP_PANEL_CATEGORY)]
        public Font CaptionFont
        {
            get { return _captionFont; }
            set { _captionFont = value; Invalidate(); }
        }

        [DefaultValue(typeof(Color), "White")]
        [Category(GROUP_PANEL_CATEGORY)]
        public Color CaptionTextColor
        {
            get { return _captionTextColor; }
            set { _captionTextColor = value; Invalidate(); }
        }

        [DefaultValue(typeof(Color), "55, 55, 55")]
        [Category(GROUP_PANEL_CATEGORY)]
        public Color CaptionBackgroundColor
        {
            get { return _captionBackgroundColor; }
            set { _captionBackgroundColor = value; Invalidate(); }
        }

        [DefaultValue(typeof(Padding), "2, 2, 2, 2")]
        [Category(GROUP_PANEL_CATEGORY)]
        public Padding CaptionPadding { get { return _captionPadding; } set { _captionPadding = value; Invalidate(); } }

        [DefaultValue(typeof(Color), "Black")]
        [Category(GROUP_PANEL_CATEGORY)]
        public Color BorderColor { get { return _borderColor; } set { _borderColor = value; Invalidate(); } }

        [DefaultValue(1)]
        [Category(GROUP_PANEL_CATEGORY)]
        public int BorderWidth { get { return _borderWidth; } set { _borderWidth = value; Invalidate(); } }

        [DefaultValue(typeof(Color), "Control")]
        [Category(GROUP_PANEL_CATEGORY)]
        public Color ContentBackgroundColor { get { return _contentBackgroundColor; } set { _contentBackgroundColor = value; Invalidate(); } }

        /// <summary>
        /// Calling OnLayout raises the Layout event at once, so children are repositioned as soon
        /// as AutoLayout is switched on.
        /// </summary>
        [DefaultValue(false)]
        [Category(GROUP_PANEL_CATEGORY)]
        public bool AutoLayout { 
            get { return _autoLayout; } 
            set { 
                _autoLayout = value;
                var layoutEvent = new LayoutEventArgs(this, "AutoLayout");
                OnLayout(layoutEvent);
            }
        }

        private void ucGroupPanel_Paint(object sender, PaintEventArgs e)
        {
            var graphics = e.Graphics;

            // The whole client area gets the content color first; the caption strip and border are
            // painted over it.
            using (Brush brush = new SolidBrush(ContentBackgroundColor))
            {
                graphics.FillRectangle(brush, ClientRectangle);
            }

            if (!String.IsNullOrEmpty(CaptionText))
            {
                using (Brush captionBackgroundBrush = new SolidBrush(CaptionBackgroundColor))
                {
                    // The strip covers the full control width from the top edge, as tall as
                    // CaptionHeight.
                    graphics.FillRectangle(captionBackgroundBrush, 0, 0, Width, CaptionHeight);
                }

                using (Brush captionTextBrush = new SolidBrush(CaptionTextColor))
                {
                    // NoWrap with EllipsisCharacter keeps the caption on one line and cuts it off
                    // with an ellipsis where it is too wide.
                    StringFormat captionStringFormat = new StringFormat();

                    captionStringFormat.Trimming = StringTrimming.EllipsisCharacter;
                    captionStringFormat.FormatFlags = StringFormatFlags.NoWrap;

                    graphics.DrawString(CaptionText, CaptionFont, captionTextBrush, new Rectangle(CaptionPadding.Left, CaptionPadding.Top, Width - CaptionPadding.Horizontal, CaptionHeight), captionStringFormat);
                }
            }

            // A width of zero or less draws no border.
            if (BorderWidth > 0)
            {
                using (Pen borderPen = new Pen(BorderColor, BorderWidth))
                {
                    // The pen is centered on the rectangle's outline, so the rectangle is pulled
                    // in by half the pen width to keep the stroke inside the control; e.g.
                    // BorderWidth 3 and Width 236 give left 1 and width 233, and the stroke covers
                    // x 0 to 235.
                    int left = BorderWidth / 2;
                    int top = BorderWidth / 2;
                    int width = Width - 1 - left - (BorderWidth - 1) / 2;
                    int height = Height - 1 - top - (BorderWidth - 1) / 2;

                    graphics.DrawRectangle(borderPen, left, top, width, height);
                }
            }
        }

        private void ucGroupPanel_SizeChanged(object sender, EventArgs e)
        {
            // Caption width and border position follow Width and Height, so a resize must repaint.
            Invalidate();
        }

        private void ucGroupPanel_Layout(object sender, LayoutEventArgs e)
        {
            // Children keep their sizes and all go to the same point, the top-left corner of
            // DisplayRectangle.
            if (!AutoLayout) return;
            foreach (Control c in Controls)
            {
                c.Location = new Point(Padding.Left, CaptionHeight + Padding.Top);
            }
        }
    }
}

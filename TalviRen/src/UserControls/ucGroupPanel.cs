/*
 * Draws a panel with an optional caption strip, a frame and an optional caption underline, all in
 * one Paint handler fed by properties whose setters call Invalidate. DisplayRectangle and
 * CaptionHeight move the content area below the caption, so docked children start under it. When
 * IsCollapsible is set, a click in the caption strip saves the height in _expandedHeight and
 * shrinks the panel to the caption, and the next click restores it. The AutoLayout setter runs a
 * layout pass at once, and that pass moves every child to the top-left corner of the content area.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace TalviRen.UserControls
{
    /// <summary>
    /// ParentControlDesigner lets child controls be dropped onto this panel at design time.
    /// </summary>
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(System.ComponentModel.Design.IDesigner))]
    public class ucGroupPanel : UserControl
    {
        private const string GROUP_PANEL_CATEGORY = "GroupPanel";

        private string _captionText = "Caption";
        private Font _captionFont = Control.DefaultFont;
        private Color _captionTextColor = Color.White;
        private Color _captionBackgroundColor = Color.FromArgb(55, 55, 55);
        private Padding _captionPadding = new Padding(2, 2, 2, 2);
        private Color _borderColor = Color.Black;
        private int _borderWidth = 1;
        private Color _contentBackgroundColor = Color.FromKnownColor(KnownColor.Control);

        /// <summary>
        /// While false, the Layout handler returns at once and children keep their own locations.
        /// </summary>
        private bool _autoLayout = false;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ucGroupPanel()
        {
            InitializeComponent();
            // The whole surface is repainted on every Paint, content fill included, so drawing is
            // buffered off-screen first.
            DoubleBuffered = true;
        }

        /// <summary>
        /// With a caption height of 17, the Padding of 3 set in InitializeComponent and a 236x224
        /// client, this gives (3, 20, 230, 201). Math.Max clamps the size to 0 when the client is
        /// smaller than the caption and padding together.
        /// </summary>
        public override Rectangle DisplayRectangle
        {
            get
            {
                int left = this.Padding.Left;
                int top = CaptionHeight + this.Padding.Top;
                int width = Math.Max(0, ClientSize.Width - Padding.Horizontal);
                int height = Math.Max(0, ClientSize.Height - CaptionHeight - Padding.Vertical);

                return new Rectangle(left, top, width, height);
            }
        }

        /// <summary>
        /// Hides the inherited property from the property grid. The frame is drawn from BorderWidth
        /// and BorderColor instead.
        /// </summary>
        [Browsable(false)]
        public BorderStyle BorderStyle
        {
            get;
            set;
        }

        /// <summary>
        /// Returns 0 for a null or empty caption, so the strip, the underline and the content
        /// offset all disappear together.
        /// </summary>
        public int CaptionHeight
        {
            get
            {
                if (string.IsNullOrEmpty(CaptionText))
                {
                    return 0;
                }
                else
                {
                    // With the default CaptionPadding of 2 all round (Vertical = 4) and a font
                    // height of 13, this gives 17.
                    return CaptionPadding.Vertical + CaptionFont.Height;
                }
            }
        }

        [Category(GROUP_PANEL_CATEGORY)]
        public string CaptionText
        {
            get
            {
                return _captionText;
            }

            set
            {
                _captionText = value;
                // Only repaints; DisplayRectangle reads the new height the next time it is
                // queried.
                Invalidate();
            }
        }

        [Category(GROUP_PANEL_CATEGORY)]
        [DefaultValue(typeof(Font), "Microsoft Sans Serif, 8.25pt")]
        public Font CaptionFont
        {
            get
            {
                return _captionFont;
            }

            set
            {
                _captionFont = value;
                Invalidate();
            }
        }

        [Category(GROUP_PANEL_CATEGORY)]
        [DefaultValue(typeof(Color), "White")]
        public Color CaptionTextColor
        {
            get
            {
                return _captionTextColor;
            }

            set
            {
                _captionTextColor = value;
                Invalidate();
            }
        }

        [Category(GROUP_PANEL_CATEGORY)]
        [DefaultValue(typeof(Color), "55, 55, 55")]
        public Color CaptionBackgroundColor
        {
            get
            {
                return _captionBackgroundColor;
            }

            set
            {
                _captionBackgroundColor = value;
                Invalidate();
            }
        }

        [Category(GROUP_PANEL_CATEGORY)]
        [DefaultValue(typeof(Padding), "2, 2, 2, 2")]
        public Padding CaptionPadding
        {
            get
            {
                return _captionPadding;
            }

            set
            {
                _captionPadding = value;
                Invalidate();
            }
        }

        [Category(GROUP_PANEL_CATEGORY)]
        [DefaultValue(typeof(Color), "Black")]
        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }

            set
            {
                _borderColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// A value of 0 or less draws no frame.
        /// </summary>
        [Category(GROUP_PANEL_CATEGORY)]
        [DefaultValue(1)]
        public int BorderWidth
        {
            get
            {
                return _borderWidth;
            }

            set
            {
                _borderWidth = value;
                Invalidate();
            }
        }

        [Category(GROUP_PANEL_CATEGORY)]
        [DefaultValue(typeof(Color), "Control")]
        public Color ContentBackgroundColor
        {
            get
            {
                return _contentBackgroundColor;
            }

            set
            {
                _contentBackgroundColor = value;
                Invalidate();
            }
        }

        [Category(GROUP_PANEL_CATEGORY)]
        [DefaultValue(false)]
        public bool AutoLayout
        {
            get
            {
                return _autoLayout;
            }

            set
            {
                _autoLayout = value;

                // Calling OnLayout directly raises Layout, so ucGroupPanel_Layout runs with the
                // new value straight away. Turning the flag off leaves children where they were.
                LayoutEventArgs args = new LayoutEventArgs(this, "AutoLayout");
                OnLayout(args);
            }
        }

        private int _captionUnderlineWidth = 0;
        /// <summary>
        /// 0 means the panel is expanded; any other value is the height to restore.
        /// </summary>
        private int _expandedHeight;

        /// <summary>
        /// A click on the caption of a collapsible panel folds it to its caption, and a second
        /// click restores its height.
        /// </summary>
        [Category(GROUP_PANEL_CATEGORY)]
        [DefaultValue(false)]
        public bool IsCollapsible { get; set; }

        /// <summary>Width of the line drawn under the caption in the border colour; 0 draws none.</summary>
        [Category(GROUP_PANEL_CATEGORY)]
        [DefaultValue(0)]
        public int CaptionUnderlineWidth
        {
            get { return _captionUnderlineWidth; }
            set { _captionUnderlineWidth = value; Invalidate(); }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // Clicks below the strip are ignored. With an empty caption, CaptionHeight is 0 and
            // every e.Y is at least 0, so no click collapses the panel.
            if (!IsCollapsible || e.Y >= CaptionHeight) return;
            // For a height of 224 and a caption of 17, the first click stores 224 and sets 17. The
            // second click restores 224 and sets the field back to 0.
            if (_expandedHeight > 0) { Height = _expandedHeight; _expandedHeight = 0; }
            else { _expandedHeight = Height; Height = CaptionHeight; }
        }

        private void ucGroupPanel_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // Draw content background
            using (Brush contentBrush = new SolidBrush(ContentBackgroundColor))
            {
                // The whole client is filled first; the caption strip is then painted over its
                // top.
                g.FillRectangle(contentBrush, ClientRectangle);
            }

            // Draw caption
            if (!string.IsNullOrEmpty(this.CaptionText))
            {
                using (Brush captionBgBrush = new SolidBrush(CaptionBackgroundColor))
                {
                    g.FillRectangle(captionBgBrush, 0, 0, this.Width, this.CaptionHeight);
                }

                using (Brush captionTextBrush = new SolidBrush(CaptionTextColor))
                {
                    // NoWrap with EllipsisCharacter keeps the caption on one line and cuts a long
                    // caption with an ellipsis.
                    StringFormat sf = new StringFormat();
                    sf.Trimming = StringTrimming.EllipsisCharacter;
                    sf.FormatFlags = StringFormatFlags.NoWrap;

                    // The layout box starts at the caption padding and is CaptionHeight tall, so
                    // the text sits CaptionPadding.Top below the strip's top edge.
                    g.DrawString(
                        CaptionText,
                        CaptionFont,
                        captionTextBrush,
                        new Rectangle(
                            CaptionPadding.Left,
                            CaptionPadding.Top,
                            this.Width - CaptionPadding.Horizontal,
                            this.CaptionHeight),
                        sf);
                }
            }

            // The line runs along y = CaptionHeight in BorderColor, so it is only drawn when a
            // caption is shown.
            if (CaptionUnderlineWidth > 0 && CaptionHeight > 0)
            {
                using (Pen underlinePen = new Pen(BorderColor, CaptionUnderlineWidth))
                {
                    g.DrawLine(underlinePen, 0, CaptionHeight, Width, CaptionHeight);
                }
            }

            // Draw border
            if (this.BorderWidth > 0)
            {
                using (Pen borderPen = new Pen(this.BorderColor, this.BorderWidth))
                {
                    // Calculate equal inset when drawing rectangle.
                    // Include (BorderWidth - 1) / 2 to keep border fully within Bounds
                    // when BorderWidth is odd.
                    int left = BorderWidth / 2;
                    int top = BorderWidth / 2;
                    // For BorderWidth 3: left = top = 1, and width = Width - 1 - 1 - 1 = Width -
                    // 3. The pen is centred on the outline and reaches 1 px each side, so the
                    // outer edges land at 0 and Width - 1.
                    int width = Width - 1 - left - (BorderWidth - 1) / 2;
                    int height = Height - 1 - top - (BorderWidth - 1) / 2;

                    g.DrawRectangle(
                        borderPen,
                        left,
                        top,
                        width,
                        height);
                }
            }
        }

        private void ucGroupPanel_SizeChanged(object sender, EventArgs e)
        {
            // The caption, underline and frame are all placed from Width and Height, so any size
            // change needs a full repaint.
            this.Invalidate();
        }

        private void ucGroupPanel_Layout(object sender, LayoutEventArgs e)
        {
            if (!AutoLayout)
            {
                return;
            }

            foreach (Control ctrl in Controls)
            {
                // Every child gets the same point, so several children overlap; their sizes are
                // left unchanged.
                ctrl.Location = new Point(Padding.Left, CaptionHeight + Padding.Top);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed;
        /// otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is only non-null if the designer created it, so disposal is guarded.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ucGroupPanel";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(236, 224);
            this.SizeChanged += new System.EventHandler(this.ucGroupPanel_SizeChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ucGroupPanel_Paint);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ucGroupPanel_Layout);

            this.ResumeLayout(false);
        }

        #endregion
    }
}

/*
 * Draws a string as a textured quad in the scene. The text is rendered with GDI+ into a
 * transparent bitmap and uploaded as a GL texture on the first Draw, and again whenever ForeColor
 * changes, since the colour is baked into the pixels; Draw then blends it onto a quad
 * TextHeightInScene high. Dispose deletes the texture and resets the handle to -1, which makes the
 * next Draw rebuild it.
 */
namespace AlreTo.Drawables
{
    using OpenTK.Graphics.OpenGL;
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;

    /// <summary>
    /// A text label in the scene: the text is rendered into a bitmap, loaded as a texture and drawn
    /// on a quad at (X, Y, Z), TextHeightInScene high, turned toward the camera when
    /// AlwaysFaceCamera is set.
    /// </summary>
    public class TextDrawer : IDrawable3d, IDisposable
    {
        private int _textureId = -1;
        private Color _textureColor;
        private int _bitmapWidth;
        private int _bitmapHeight;

        public TextDrawer(string text)
        {
            this.Text = text;
            this.ForeColor = Color.White;
            this.TextHeightInScene = 5.0;
            this.AlwaysFaceCamera = true;
        }

        public string Text { get; private set; }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public Color ForeColor { get; set; }

        public bool AlwaysFaceCamera { get; set; }

        public double TextHeightInScene { get; set; }

        public void Draw()
        {
            if (this._textureId < 0 || this._textureColor != this.ForeColor)
            {
                this.CreateTexture();
            }
            double height = this.TextHeightInScene;
            // Width keeps the bitmap's aspect ratio: a 120 by 37 pixel bitmap at height 5 gives a
            // quad about 16.2 wide.
            double width = height * this._bitmapWidth / this._bitmapHeight;

            GL.PushAttrib(AttribMask.AllAttribBits);
            GL.PushMatrix();
            GL.Disable(EnableCap.Lighting);
            GL.Enable(EnableCap.Texture2D);
            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.BindTexture(TextureTarget.Texture2D, this._textureId);
            GL.Translate(this.X, this.Y, this.Z);
            if (this.AlwaysFaceCamera)
            {
                // Drop the rotation of the model-view matrix, keeping its translation, so that the
                // quad lies in the screen plane.
                float[] m = new float[16];
                GL.GetFloat(GetPName.ModelviewMatrix, m);
                for (int col = 0; col < 3; col++)
                {
                    for (int row = 0; row < 3; row++)
                    {
                        // GL matrices are column-major, so this sets the upper-left 3 by 3 block
                        // to identity and leaves elements 12 to 14, the translation, untouched;
                        // any scaling in that block is dropped as well.
                        m[col * 4 + row] = (col == row) ? 1f : 0f;
                    }
                }
                GL.LoadMatrix(m);
            }
            else
            {
                // Without facing the camera, the quad is turned upright into the x-z plane.
                GL.Rotate(90.0, 1.0, 0.0, 0.0);
            }
            // White leaves the texture's own colours and alpha unchanged when combined with the
            // current colour.
            GL.Color3(Color.White);
            GL.Begin(PrimitiveType.Quads);
            // The first bitmap row is uploaded at t = 0, so t = 0 goes on the upper vertices to
            // keep the text the right way up.
            GL.TexCoord2(0.0, 1.0);
            GL.Vertex3(-width / 2, -height / 2, 0.0);
            GL.TexCoord2(1.0, 1.0);
            GL.Vertex3(width / 2, -height / 2, 0.0);
            GL.TexCoord2(1.0, 0.0);
            GL.Vertex3(width / 2, height / 2, 0.0);
            GL.TexCoord2(0.0, 0.0);
            GL.Vertex3(-width / 2, height / 2, 0.0);
            GL.End();
            GL.PopMatrix();
            GL.PopAttrib();
        }

        private void CreateTexture()
        {
            // Deletes any earlier texture first, so a colour change does not leave the old one
            // allocated.
            this.Dispose();
            using (Font font = new Font(FontFamily.GenericSansSerif, 32f, GraphicsUnit.Pixel))
            {
                Size size;
                // The 1 by 1 bitmap only supplies a Graphics to measure with; the 32-pixel font
                // sets the texture's resolution, not the label's size in the scene.
                using (Bitmap probe = new Bitmap(1, 1))
                using (Graphics g = Graphics.FromImage(probe))
                {
                    size = Size.Ceiling(g.MeasureString(this.Text, font));
                }
                // At least one pixel each way, since a zero-sized Bitmap cannot be created and a
                // zero height would divide by zero in Draw, as with an empty string.
                this._bitmapWidth = Math.Max(1, size.Width);
                this._bitmapHeight = Math.Max(1, size.Height);
                using (Bitmap bmp = new Bitmap(this._bitmapWidth, this._bitmapHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    using (Brush brush = new SolidBrush(this.ForeColor))
                    {
                        g.Clear(Color.Transparent);
                        g.DrawString(this.Text, font, brush, 0f, 0f);
                    }
                    BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    this._textureId = GL.GenTexture();
                    GL.BindTexture(TextureTarget.Texture2D, this._textureId);
                    // Format32bppArgb is stored as B, G, R, A bytes in memory, which is why the
                    // upload reads it as Bgra.
                    GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, data.Width, data.Height, 0,
                        OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0);
                    bmp.UnlockBits(data);
                    GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
                    GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
                }
            }
            this._textureColor = this.ForeColor;
        }

        public void Dispose()
        {
            if (this._textureId >= 0)
            {
                GL.DeleteTexture(this._textureId);
                this._textureId = -1;
            }
        }
    }
}

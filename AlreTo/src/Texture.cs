/*
 * Decodes an image from a stream, file or embedded resource and uploads it to an OpenGL 2D texture
 * whose name is kept in Id. Each constructor passes the image through InitFromStream, which needs
 * a current GL context and leaves the new texture bound. Dispose deletes the texture.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.Drawing.Imaging;
using OpenTK.Graphics.OpenGL;
using System.IO;
using System.Diagnostics;

namespace AlreTo
{
    public class Texture : IDisposable
    {
        public Texture(Stream stream)
        {
            InitFromStream(stream);
        }

        public Texture(string filename)
        {
            using( Stream s = File.OpenRead(filename) )
            {
                InitFromStream(s);
            }
        }

        public static Texture FromResource(string resourceName)
        {
            // Searches this library's own assembly, not the caller's.
            return FromResource(resourceName, Assembly.GetAssembly(typeof(Texture)));
        }

        public static Texture FromResource(string resourceName, Assembly assembly)
        {
            using (Stream textureStream = assembly.GetManifestResourceStream(resourceName))
            {
                return new Texture(textureStream);
            }
        }

        private void InitFromStream(Stream stream)
        {
            this.Id = -1;

            // The texture is bound before the upload so that the TexImage2D and TexParameter calls
            // act on it.
            this.Id = GL.GenTexture();
            GL.BindTexture(TextureTarget.Texture2D, this.Id);
            using (Bitmap bmp = new Bitmap(stream))
            {
                // Locks the pixels as 32bpp ARGB whatever the source format. That gives four bytes
                // per pixel, stored in memory as B, G, R, A on little-endian machines, which is
                // why Bgra is passed below.
                BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height),
                    ImageLockMode.ReadOnly,
                    System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba,
                    data.Width, data.Height, 0, OpenTK.Graphics.OpenGL.PixelFormat.Bgra,
                    PixelType.UnsignedByte, data.Scan0);

                bmp.UnlockBits(data);
            }
            // Non-mipmap filters are needed because only level 0 is uploaded. The default
            // minification filter samples mipmaps and would leave the texture incomplete.
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int) TextureMinFilter.Linear);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int) TextureMagFilter.Linear);
        }

        public int Id {get; set;}

        #region IDisposable Members

        public void Dispose()
        {
            Trace.WriteLine("Texture.Dispose()");
            if (this.Id >= 0)
            {
                Trace.WriteLine("DeleteTexture(" + this.Id.ToString() + ")");
                GL.DeleteTexture(this.Id);
            }
        }

        #endregion
    }
}

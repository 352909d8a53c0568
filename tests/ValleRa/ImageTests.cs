/*
 * Checks image input and output. A simulated image is written as FITS, read back and plate solved
 * from the file. A hand-built signed 16-bit FITS must come back scaled by BSCALE. A PNG with an
 * alpha channel must load its colour channels. A non-FITS file and a missing file must throw once
 * ImageLib is set to throw rather than show a message.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ValleRa;
using Xunit;

namespace Tests.ValleRa
{
    [Collection("Sky")]
    public class ImageTests
    {
        [Fact]
        public void SimulatedImageWrittenAsFitsIsReadBackAndSolved()
        {
            SkyCatalog.Use();
            var im = new ImageLib.ImageType();
            new SimulatedImage().MakeImage(ref im, SkyCatalog.RA, SkyCatalog.Dec, 0);
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".fits");
            ImageLib.WriteFITS(ref im, path);

            var back = new ImageLib.ImageType();
            PictureBox pb = null;
            Assert.True(ImageLib.ReadFITS(path, ref back, ref pb));
            Assert.Equal(1000, back.N1);
            Assert.InRange(SkyCatalog.Arcsec(back.RARad, back.DecRad, SkyCatalog.RA, SkyCatalog.Dec), 0, 8);   // OBJCTRA to the second of time
            // A single pixel compared exactly shows the data came back without loss.
            Assert.Equal(im.Data[500, 400], back.Data[500, 400]);

            var plate = new MatchLib.PlateListType();
            // The file is solved on its own; the temporary file is deleted only after this call
            // has read it.
            Assert.True(MatchLib.PlateSolveFile(path, ref plate));
            File.Delete(path);
            Assert.True(plate.NumPlate >= 10);
            double ra = 0, dec = 0;
            // The plate centre, (Px / 2, Py / 2), is expected within 3 arcsec of the catalogue
            // position.
            MatchLib.TransformPlateToJ2000(plate.Xform, plate.Px / 2.0, plate.Py / 2.0, ref ra, ref dec);
            Assert.InRange(SkyCatalog.Arcsec(ra, dec, SkyCatalog.RA, SkyCatalog.Dec), 0, 3);
        }

        [Fact]
        public void SignedSixteenBitFitsIsScaled()
        {
            string header = "";
            // Each card is padded to 80 characters; the header fills one 2880-byte block and the
            // data starts in the second.
            foreach (string card in new[] { "SIMPLE  = T", "BITPIX  = 16", "NAXIS   = 2", "NAXIS1  = 2", "NAXIS2  = 1", "BSCALE  = 2", "END" })
                header += card.PadRight(80);
            var bytes = new byte[5760];
            System.Text.Encoding.ASCII.GetBytes(header.PadRight(2880)).CopyTo(bytes, 0);
            // Big-endian 16-bit values; with BSCALE 2 they are expected to become -4 and 600.
            new byte[] { 0xFF, 0xFE, 0x01, 0x2C }.CopyTo(bytes, 2880);          // -2 and 300
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, bytes);
            var im = new ImageLib.ImageType();
            PictureBox pb = null;
            Assert.True(ImageLib.ReadFITS(path, ref im, ref pb));
            File.Delete(path);
            // NAXIS1 is 2, so the two values are pixels [0, 0] and [1, 0] along the first index.
            Assert.Equal(-4f, im.Data[0, 0]);
            Assert.Equal(600f, im.Data[1, 0]);
        }

        [Fact]
        public void PngWithAlphaLoadsItsColours()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            using (var bmp = new System.Drawing.Bitmap(5, 2, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                // Only the pixel at x 4, y 1 gets a colour, fully opaque.
                bmp.SetPixel(4, 1, System.Drawing.Color.FromArgb(255, 10, 20, 30));
                bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
            var im = new ImageLib.ImageType();
            Assert.True(ImageLib.LoadImage(path, ref im));
            File.Delete(path);
            // DataMP[x, y, channel] is expected in red, green, blue order.
            Assert.Equal(new float[] { 10, 20, 30 }, new[] { im.DataMP[4, 1, 0], im.DataMP[4, 1, 1], im.DataMP[4, 1, 2] });
        }

        [Fact]
        public void ReadingAMissingOrForeignFileFails()
        {
            var im = new ImageLib.ImageType();
            PictureBox pb = null;
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "not a FITS file");
            ImageLib.ThrowExceptionOnError();           // instead of a message box
            Assert.ThrowsAny<Exception>(() => ImageLib.ReadFITS(path, ref im, ref pb));
            // A path that does not exist must also throw.
            Assert.ThrowsAny<Exception>(() => ImageLib.ReadFITS(path + ".none", ref im, ref pb));
        }
    }
}

/*
 * Round-trips FITS images and header cards through SimpleFits. It covers 16-bit pixels stored with
 * a BZERO offset, the switch to floating point when values no longer fit, END detection in the
 * header, and card formatting under a comma-decimal culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using SimpleFits;
using Xunit;

namespace Tests.TalviRen
{
    public class ImageTests
    {
        [Fact]
        public void FitsPixelsWrittenAndReadBackAsShortsWithBzeroAndAsFloats()
        {
            var image = new FitsImage(3, 2, FitsDataType.Short);
            // With BZERO 32768 the signed 16-bit range covers 0..65535; 40000.4 comes back as
            // 40000.
            image.PixelsYX = new double[,] { { 0, 1000, 65535 }, { 32768, 7, 40000.4 } };
            image.Header.Set("BZERO", 32768.0);
            string file = Path.Combine(Path.GetTempPath(), "fits-test-" + Guid.NewGuid() + ".fits");
            try
            {
                image.SaveFile(file, 16);
                // FITS files are written in 2880-byte blocks.
                Assert.Equal(0, new FileInfo(file).Length % 2880);
                var back = new FitsImage(file);
                Assert.Equal(FitsDataType.Short, back.DataType);
                Assert.Equal(new double[,] { { 0, 1000, 65535 }, { 32768, 7, 40000 } }, back.PixelsYX);
                Assert.Equal(65535, back.BasicStats().MaxValue);

                // A negative fraction cannot be a 16-bit integer, so saving without a bit count
                // writes floats while BitPix in memory stays 16.
                image.PixelsYX[1, 2] = -1.25;
                image.SaveFile(file);
                back = new FitsImage(file);
                Assert.Equal(FitsDataType.Float, back.DataType);
                Assert.Equal(-1.25, back.PixelsYX[1, 2]);
                Assert.Equal(16, image.BitPix);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void FitsKeywordStartingWithEndDoesNotEndTheHeader()
        {
            var image = new FitsImage(1, 1, FitsDataType.Short);
            // A keyword beginning with END must not end the header; BZERO after it must still be
            // found.
            image.Header.Set("ENDTIME", "03:04:05");
            image.Header.Set("BZERO", 32768.0);
            var back = new FitsImage(new MemoryStream(image.Header.ToBytes()), true);
            Assert.True(back.Header.HasKey("ENDTIME"));
            Assert.True(back.Header.HasKey("BZERO"));
        }

        [Fact]
        public void FitsCardsKeepTheirFormDoubleApostrophesAndUseDotDecimalsInAnyCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // German culture uses decimal commas, yet cards must keep dots; the culture is
            // restored in finally.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // A card with an unclosed quote and an all-blank card must come back unchanged.
                string unclosed = "OBJECT  = 'M31".PadRight(80), blank = new string(' ', 80);
                Assert.Equal(unclosed, new HeaderEntry(unclosed).Card);
                Assert.Equal(blank, new HeaderEntry(blank).Card);
                // The apostrophe is doubled inside the card and single again once read back.
                Assert.Equal("O'Hara", new HeaderEntry(new HeaderEntry("OBSERVER", "O'Hara").Card).StringValue);
                // Columns 10..29 hold the value field of a fixed-format card.
                Assert.Equal("1.5", new HeaderEntry("BZERO", 1.5).Card.Substring(10, 20).Trim());
                Assert.Equal(2.25, new HeaderEntry("BSCALE  =                 2.25".PadRight(80)).DoubleValue);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}

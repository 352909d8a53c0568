/*
 * Reads and writes two-axis FITS images. Loading parses the header from the stream, checks SIMPLE
 * and NAXIS=2, takes the size, BITPIX, BSCALE and BZERO from it, then unpacks the big-endian pixel
 * data into PixelsYX[y, x] as stored * BSCALE + BZERO. Saving writes the ASCII header and then the
 * pixels, converted back with the header's BSCALE and BZERO and zero-padded to a 2880-byte block.
 * BITPIX is swapped in the header only while a save runs.
 */
using System;
using System.IO;
using System.Text;

namespace SimpleFits
{
    /// <summary>
    /// Read/Write image-returning FITS files.
    /// </summary>
    public partial class FitsImage
    {
        /// <summary>
        /// DataType is set before _SetBasicHeaders because that method writes the BITPIX header
        /// from BitPix.
        /// </summary>
        public FitsImage(int width, int height, FitsDataType format)
        {
            // The array is indexed [row, column], so the height is the first dimension.
            PixelsYX = new double[height, width];
            Width = width;
            Height = height;
            DataType = format;
            Header = new FitsHeader();
            _SetBasicHeaders();
        }

        public FitsImage(double[,] pixelsYX, FitsDataType format)
        {
            PixelsYX = pixelsYX;
            Width = pixelsYX.GetLength(1);
            Height = pixelsYX.GetLength(0);
            DataType = format;
            Header = new FitsHeader();
            _SetBasicHeaders();
        }

        /// <summary>
        /// With headersOnly the pixel data is not read, and PixelsYX stays null.
        /// </summary>
        public FitsImage(string filePath, bool headersOnly = false)
        {
            using (FileStream stream = File.OpenRead(filePath))
            {
                _InitFromStream(stream, headersOnly);
            }
        }

        public FitsImage(Stream stream, bool headersOnly = false)
        {
            _InitFromStream(stream, headersOnly);
        }

        /// <summary>
        /// This overload always stores pixels as 32-bit floats. The BITPIX header is set to -32
        /// only for the write, so the written header matches the data, and is then restored.
        /// </summary>
        public void SaveFile(string filePath)
        {
            using (FileStream stream = File.Create(filePath))
            {
                HeaderEntry bitpixEntry = Header["BITPIX"];
                int previousBitPix = bitpixEntry.IntValue;
                bitpixEntry.IntValue = -32;
                _WriteHeader(stream);
                _WritePixelData(stream, FitsDataType.Float);
                bitpixEntry.IntValue = previousBitPix;
            }
        }

        /// <summary>Saves with the pixels stored as the given BITPIX (8, 16, 32, -32 or -64).</summary>
        public void SaveFile(string filePath, int bitPix)
        {
            // The value is checked before File.Create, so an invalid value leaves any existing
            // file untouched.
            if (!Enum.IsDefined(typeof(FitsDataType), bitPix))
                throw new FormatException(string.Format("Unrecognized BitPix value: {0}", bitPix));
            using (FileStream stream = File.Create(filePath))
            {
                HeaderEntry bitpixEntry = Header["BITPIX"];
                int previousBitPix = bitpixEntry.IntValue;
                bitpixEntry.IntValue = bitPix;
                try
                {
                    _WriteHeader(stream);
                    _WritePixelData(stream, (FitsDataType)bitPix);
                }
                finally
                {
                    bitpixEntry.IntValue = previousBitPix;
                }
            }
        }

        /// <summary>
        /// Reads Width x Height big-endian values of the header's BITPIX into PixelsYX as
        /// stored * BScale + BZero. Throws if the data ends early.
        /// </summary>
        unsafe private void _ReadPixelData(Stream stream)
        {
            // The byte size of a pixel is |BITPIX|/8. For example, a 100 x 50 image with BITPIX 16
            // needs 100 * 50 * 2 = 10000 bytes.
            int count = Width * Height, bytesPerPixel = Math.Abs(BitPix) / 8;
            byte[] bytes = new byte[count * bytesPerPixel];
            if (_ReadFullCount(stream, bytes, 0, bytes.Length) != bytes.Length)
                throw new FitsException("FITS pixel data is shorter than NAXIS1 x NAXIS2 x BITPIX");
            PixelsYX = new double[Height, Width];
            // Pinning both arrays lets dest walk the 2-D array in row-major order. Index i is y *
            // Width + x, which matches the file's order, where NAXIS1 varies fastest.
            fixed (byte* src = bytes)
            fixed (double* dest = PixelsYX)
            {
                switch (DataType)
                {
                    case FitsDataType.Char: _UnpackCharBytes(src, dest, count); break;
                    case FitsDataType.Short: _UnpackShortBytes(src, dest, count); break;
                    case FitsDataType.Int: _UnpackIntBytes(src, dest, count); break;
                    case FitsDataType.Float: _UnpackFloatBytes(src, dest, count); break;
                    // The 8 bytes are assembled most significant byte first into a long, which is
                    // then reinterpreted as the double's bit pattern.
                    case FitsDataType.Double:
                        for (int i = 0; i < count; i++)
                            dest[i] = BitConverter.Int64BitsToDouble(_ReadBigEndian(bytes, i * 8, 8)) * BScale + BZero;
                        break;
                }
            }
        }

        /// <summary>
        /// Writes PixelsYX as big-endian values of the given type, stored = (value - BZERO) / BSCALE
        /// with the header's values (0 and 1 if absent), integers rounded and clamped to the type's
        /// range, then zero-pads to a whole 2880-byte block.
        /// </summary>
        private void _WritePixelData(Stream stream, FitsDataType dataType)
        {
            // The scaling comes from the header entries, not from the BScale and BZero properties.
            // Missing entries fall back to 1 and 0.
            double scale = Header.HasKey("BSCALE") ? Header["BSCALE"].DoubleValue : 1.0;
            double zero = Header.HasKey("BZERO") ? Header["BZERO"].DoubleValue : 0.0;
            int bytesPerPixel = Math.Abs((int)dataType) / 8;
            int length = Width * Height * bytesPerPixel;
            // Rounds the length up to a whole number of 2880-byte blocks. For example, 10000 bytes
            // becomes (10000 + 2879) / 2880 * 2880 = 11520, and the extra bytes stay zero.
            byte[] bytes = new byte[(length + 2879) / 2880 * 2880];
            int pos = 0;
            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    // This is the inverse of the read scaling. With BZERO 32768 and BSCALE 1, a
                    // value of 40000 is stored as the short 7232.
                    double v = (PixelsYX[y, x] - zero) / scale;
                    long raw;
                    switch (dataType)
                    {
                        // An 8-bit pixel is unsigned, so it is clamped to 0..255. A value of 300
                        // becomes 255, and -4 becomes 0.
                        case FitsDataType.Char: raw = (long)Math.Max(0, Math.Min(255, Math.Round(v))); break;
                        case FitsDataType.Short: raw = (long)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(v))); break;
                        case FitsDataType.Int: raw = (long)Math.Max(int.MinValue, Math.Min(int.MaxValue, Math.Round(v))); break;
                        // GetBytes and ToInt32 both use the machine's byte order, so raw holds the
                        // float's exact bit pattern.
                        case FitsDataType.Float: raw = BitConverter.ToInt32(BitConverter.GetBytes((float)v), 0); break;
                        default: raw = BitConverter.DoubleToInt64Bits(v); break;
                    }
                    // Emits the low bytesPerPixel bytes of raw, most significant first. Negative
                    // integers keep their two's-complement low bytes.
                    for (int b = bytesPerPixel - 1; b >= 0; b--)
                        bytes[pos++] = (byte)(raw >> (8 * b));
                }
            }
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Folds count bytes into a long, most significant first. For example, bytes 0x01 0x02 give
        /// 0x0102 = 258.
        /// </summary>
        private static long _ReadBigEndian(byte[] bytes, int offset, int count)
        {
            long v = 0;
            for (int i = 0; i < count; i++)
                v = (v << 8) | bytes[offset + i];
            return v;
        }

        private void _WriteHeader(Stream stream)
        {
            byte[] headerBytes = Encoding.ASCII.GetBytes(Header.ToRawString());
            stream.Write(headerBytes, 0, headerBytes.Length);
        }

        public BasicImageStats BasicStats()
        {
            return new BasicImageStats(this.PixelsYX);
        }

        public HeaderEntry this[string keyword]
        {
            get { return Header[keyword]; }
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        private int _bitPix;
        /// <summary>
        /// Any value not defined in FitsDataType throws a FormatException. A file with an
        /// unsupported BITPIX therefore fails while its header is being checked.
        /// </summary>
        public int BitPix
        {
            get { return _bitPix; }
            private set
            {
                if (Enum.IsDefined(typeof(FitsDataType), value))
                {
                    _bitPix = value;
                }
                else
                {
                    throw new FormatException(string.Format("Unrecognized BitPix value: {0}", value));
                }
            }
        }

        /// <summary>
        /// DataType is BitPix viewed as the enum, so setting either one sets both.
        /// </summary>
        public FitsDataType DataType
        {
            get { return (FitsDataType)BitPix; }
            set { BitPix = (int)value;  }
        }

        public double BZero { get; private set; }
        public double BScale { get; private set; }

        public FitsHeader Header { get; private set; }

        /// <summary>
        /// Indexed [y, x]. It is null after a headers-only load.
        /// </summary>
        public double[,] PixelsYX;

        /// <summary>
        /// Pixel data is read from wherever the stream is left after the header is parsed, so
        /// nothing may read from the stream in between.
        /// </summary>
        private void _InitFromStream(Stream stream, bool headersOnly)
        {
            Header = new FitsHeader(stream);
            _CheckBasicHeaders();
            if (!headersOnly)
            {
                _ReadPixelData(stream);
            }
        }

        private void _CheckBasicHeaders()
        {
            if (!Header["SIMPLE"].BoolValue)
            {
                throw new FitsException("Only SIMPLE FITS files are supported");
            }

            if (Header["NAXIS"].IntValue != 2)
            {
                throw new FitsException("Only FITS images with NAXIS=2 are supported");
            }

            // NAXIS1 gives the columns and NAXIS2 gives the rows.
            Width = Header["NAXIS1"].IntValue;
            Height = Header["NAXIS2"].IntValue;
            BitPix = Header["BITPIX"].IntValue;

            // The defaults 1 and 0 make stored values pass through unchanged.
            if (Header.HasKey("BSCALE"))
            {
                BScale = Header["BSCALE"].DoubleValue;
            }
            else
            {
                BScale = 1.0;
            }

            if (Header.HasKey("BZERO"))
            {
                BZero = Header["BZERO"].DoubleValue;
            }
            else
            {
                BZero = 0.0;
            }
        }

        /// <summary>
        /// Each byte is read as unsigned, 0..255, before scaling.
        /// </summary>
        unsafe private void _UnpackCharBytes(byte* bytes, double* dest, int destCount)
        {
            double* destEnd = dest + destCount;
            while (dest < destEnd)
            {
                *dest++ = (*bytes++) * BScale + BZero;
            }
        }

        /// <summary>
        /// The first byte is the high byte, because C# evaluates operands left to right. The cast
        /// to short restores the sign, so 0xFF 0xFE becomes -2.
        /// </summary>
        unsafe private void _UnpackShortBytes(byte* bytes, double* dest, int destCount)
        {
            double* destEnd = dest + destCount;
            while (dest < destEnd)
            {
                *dest++ = ((short)((*bytes++ << 8) | *bytes++)) * BScale + BZero;
            }
        }

        /// <summary>
        /// Swaps each byte pair into a pinned two-byte buffer and reads it back as a native short.
        /// </summary>
        unsafe private void _UnpackShortBytes2(byte* bytes, double* dest, int destCount)
        {
            double* destEnd = dest + destCount;
            byte[] tempBytes = new byte[2];
            fixed (byte* tempBytes2 = tempBytes)
            {
                short* tempShortPtr = (short*)tempBytes2;
                while (dest < destEnd)
                {
                    tempBytes[1] = *bytes++;
                    tempBytes[0] = *bytes++;
                    *dest++ = ((*tempShortPtr)) * BScale + BZero;
                }
            }
        }

        /// <summary>
        /// Shifting the first byte by 24 sets the sign bit when that byte is 128 or more. For
        /// example, 0xFF 0xFF 0xFF 0xFE gives -2.
        /// </summary>
        unsafe private void _UnpackIntBytes(byte* bytes, double* dest, int destCount)
        {
            double* destEnd = dest + destCount;
            int tmp;
            while (dest < destEnd)
            {
                tmp = *bytes++ << 24;
                tmp |= *bytes++ << 16;
                tmp |= *bytes++ << 8;
                tmp |= *bytes++;
                *dest++ = tmp * BScale + BZero;
            }
        }

        /// <summary>
        /// The four bytes are reversed into tempBytes because BitConverter.ToSingle reads in the
        /// machine's byte order. On a little-endian machine this yields the big-endian float from
        /// the file.
        /// </summary>
        unsafe private void _UnpackFloatBytes(byte* bytes, double* dest, int destCount)
        {
            double* destEnd = dest + destCount;
            byte[] tempBytes = new byte[4];

            while (dest < destEnd)
            {
                tempBytes[3] = *bytes++;
                tempBytes[2] = *bytes++;
                tempBytes[1] = *bytes++;
                tempBytes[0] = *bytes++;

                *dest++ = BitConverter.ToSingle(tempBytes, 0) * BScale + BZero;
            }
        }

        /// <summary>
        /// Does the same reversal through a pinned buffer read as a float pointer.
        /// </summary>
        unsafe private void _UnpackFloatBytes2(byte* bytes, double* dest, int destCount)
        {
            double* destEnd = dest + destCount;
            byte[] tempBytes = new byte[4];

            fixed (byte* tempBytes2 = tempBytes)
            {
                float* floatPtr = (float*)tempBytes2;

                while (dest < destEnd)
                {
                    tempBytes[3] = *bytes++;
                    tempBytes[2] = *bytes++;
                    tempBytes[1] = *bytes++;
                    tempBytes[0] = *bytes++;

                    *dest++ = ((*floatPtr)) * BScale + BZero;
                }
            }
        }

        /// <summary>
        /// Blocks until the requested number of bytes are read or the stream ends.
        /// Return value is the number of bytes read
        /// </summary>
        private int _ReadFullCount(Stream stream, byte[] buffer, int offset, int count)
        {
            // Stream.Read may return fewer bytes than asked for, so it is called repeatedly. A
            // return of 0 means the stream has ended, and the count read so far is returned.
            int totalBytesRead = 0;
            while (totalBytesRead < count)
            {
                int bytesRead = stream.Read(buffer, offset + totalBytesRead, count - totalBytesRead);
                if (bytesRead == 0)
                {
                    return totalBytesRead;
                }
                totalBytesRead += bytesRead;
            }
            return totalBytesRead;
        }

        /// <summary>
        /// BITPIX comes from BitPix, so DataType must already be set when this runs.
        /// </summary>
        private void _SetBasicHeaders()
        {
            Header.Set("SIMPLE", true);
            Header.Set("BITPIX", BitPix);
            Header.Set("NAXIS", 2);
            Header.Set("NAXIS1", Width);
            Header.Set("NAXIS2", Height);
        }
    }
}

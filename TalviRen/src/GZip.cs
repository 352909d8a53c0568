/*
 * Converts files to and from gzip by streaming through a 64 KiB buffer, so file size is not
 * limited by memory. DecompressFile names its output by dropping a ".gz" ending and CompressFile
 * by adding one. Both overwrite an existing output file through File.Create.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace TalviRen
{
    public class GZip
    {
        public static void DecompressFile(string compressedInputFilename, string decompressedOutputFilename = null)
        {
            if (decompressedOutputFilename == null)
            {
                // The check ignores case, so "log.GZ" becomes "log". Any other name without an
                // explicit output throws ArgumentException before any file is opened.
                if (compressedInputFilename.ToLower().EndsWith(".gz"))
                {
                    decompressedOutputFilename = compressedInputFilename.Substring(0, compressedInputFilename.Length - 3);
                }
                else
                {
                    throw new ArgumentException("If input filename does not end with .gz, then output filename must be specified explicitly");
                }
            }

            using (FileStream compressedFileStream = File.OpenRead(compressedInputFilename))
            using (GZipStream gzipStream = new GZipStream(compressedFileStream, CompressionMode.Decompress))
            using (FileStream decompressedFileStream = File.Create(decompressedOutputFilename))
            {
                byte[] buffer = new byte[0x10000];
                while (true)
                {
                    int bytesRead = gzipStream.Read(buffer, 0, buffer.Length);
                    // Only a zero count marks the end of the data; a shorter nonzero read is
                    // written out and reading continues.
                    if (bytesRead == 0) // End of file
                    {
                        break;
                    }
                    else
                    {
                        decompressedFileStream.Write(buffer, 0, bytesRead);
                    }
                }
            }
        }


        public static void CompressFile(string inputFilename, string compressedOutputFilename = null)
        {
            if (compressedOutputFilename == null)
            {
                compressedOutputFilename = inputFilename + ".gz";
            }

            // The gzip stream is declared last, so it is disposed first. It writes its remaining
            // compressed data and trailer before the file underneath is closed.
            using (FileStream inputFileStream = File.OpenRead(inputFilename))
            using (FileStream compressedFileStream = File.Create(compressedOutputFilename))
            using (GZipStream gzipStream= new GZipStream(compressedFileStream, CompressionMode.Compress))
            {
                byte[] buffer = new byte[0x10000];
                while (true)
                {
                    int bytesRead = inputFileStream.Read(buffer, 0, buffer.Length);
                    if (bytesRead == 0) // End of file
                    {
                        break;
                    }
                    else
                    {
                        gzipStream.Write(buffer, 0, bytesRead);
                    }
                }
            }
        }
    }
}

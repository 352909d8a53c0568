/*
 * Reads a whole firmware file into memory and collects one version string for each place where
 * either of two fixed 8-byte marker sequences occurs. The four bytes right after a marker form the
 * version, printed as "b3.b2.N", where N is a little-endian 16-bit number built from the first two
 * bytes. A file with no marker gives an empty list.
 */
using System.Collections.Generic;

namespace TalviRen.Hardware.Solvavo
{
    public class DfuFirmwareVersion
    {
        /// <summary>
        /// You are expected to know that the file is DFU binary and has a pre-required structure.
        /// If not, you are likely to get an out-of-bounds exception.
        /// </summary>
        public static List<string> GetVersionFromFirmwareFile(string filename)
        {

            List<string> versions = new List<string>();
            byte[] bytes = System.IO.File.ReadAllBytes(filename);

            int posValidity = -1;
            // The scan stops 32 bytes before the end, which keeps both the 8-byte marker test and
            // the four version bytes after it (up to i + 11) inside the array.
            int offset = 32;
            for(int i = 0; i < bytes.Length - offset;i++)
            {

                // Both branches accept markers that differ only in their last four bytes and
                // handle them the same way; each occurrence adds its own entry, so duplicate
                // versions are kept.
                if (bytes[i] == (byte)0x55 && bytes[i + 1] == (byte)0xaa &&
                    bytes[i + 2] == (byte)0x55 && bytes[i + 3] == (byte)0xaa &&
                    bytes[i + 4] == (byte)0x99 && bytes[i + 5] == (byte)0x99 &&
                    bytes[i + 6] == (byte)0x99 && bytes[i + 7] == (byte)0x99)
                {
                    posValidity = i + 8;
                }
                else if (bytes[i] == (byte)0x55 && bytes[i + 1] == (byte)0xaa &&
                         bytes[i + 2] == (byte)0x55 && bytes[i + 3] == (byte)0xaa &&
                         bytes[i + 4] == (byte)0x88 && bytes[i + 5] == (byte)0x88 &&
                         bytes[i + 6] == (byte)0x88 && bytes[i + 7] == (byte)0x88)
                {
                    posValidity = i + 8;
                }


                if (posValidity > 0)
                {
                    byte b0 = bytes[posValidity];
                    byte b1 = bytes[posValidity + 1];
                    byte b2 = bytes[posValidity + 2];
                    byte b3 = bytes[posValidity + 3];

                    // Example: bytes 10 02 03 01 after a marker give version = 2 * 256 + 16 = 528
                    // and the string "1.3.528".
                    int version = b1 * 256 + b0;
                    versions.Add(string.Format("{0}.{1}.{2}", b3,b2,version));
                    // Reset right after use so the same marker is not read again on the next pass;
                    // posValidity is at least 8 when set, so the > 0 test means a marker was just
                    // found.
                    posValidity = -1;
                }


            }

            return versions;
        }
    }
}

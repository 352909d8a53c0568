/*
 * Returns a 32-bit value taken from a file's MD5 digest, or 0 when the file does not exist.
 */
using System.IO;
using System.Security.Cryptography;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public static class Md5Helper
    {
        public static uint ComputeHash(string path)
        {
            if (!File.Exists(path))
                return 0;

            using (var md5 = MD5.Create())
            {
                using (var stream = File.OpenRead(path))
                {
                    // Takes the first four of the 16 digest bytes in host byte order before Swap;
                    // a digest that starts with four zero bytes also yields 0.
                    var ulImageCrcWhileDownloading = System.BitConverter.ToUInt32(md5.ComputeHash(stream), 0);
                    ulImageCrcWhileDownloading = ulImageCrcWhileDownloading.Swap();
                    return ulImageCrcWhileDownloading;
                }
            }
        }
    }
}

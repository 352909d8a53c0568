/*
 * Offers two file checks. IsDirectoryAccessible tests whether a location can be opened with a
 * given access, by opening or briefly creating a file there. GetPmsFileVersion reads a version
 * string from a fixed header offset in an image file. Both log failures through MMCDebugLogger and
 * return false or null instead of throwing.
 */
using System;
using System.IO;
using System.Text;
using DraleLix.Common.EASComponents.Utils;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public static class GMASDataHelper
    {
        public static bool IsDirectoryAccessible(string filePath, FileAccess access)
        {
            FileStream fs = null;
            bool newFile = false;

            try
            {
                // Remembers whether the file existed, so the finally block deletes only a file
                // this check created.
                newFile = !File.Exists(filePath);
                // OpenOrCreate lets the check succeed even in an empty directory; write checks
                // open with FileShare.None.
                fs = new FileStream(filePath,
                    FileMode.OpenOrCreate,
                    access,
                    access == FileAccess.Read ? FileShare.Read : FileShare.None,
                    8);

                switch (access)
                {
                    case FileAccess.Write: return fs.CanWrite;
                    case FileAccess.Read: return fs.CanRead;
                    case FileAccess.ReadWrite: return fs.CanRead && fs.CanWrite;
                    default: return true;

                }
            }
            catch (Exception ex)
            {
                MMCDebugLogger.Debug(ex.Message);
                return false;
            }
            finally
            {
                // The stream is closed before the delete, since its open handle would block
                // deleting the file.
                if (null != fs) fs.Close();

                if (newFile)
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch (Exception ex)
                    {
                        MMCDebugLogger.Debug(ex.Message);
                    }
                }

            }
        }

        public static Version GetPmsFileVersion(string path)
        {
            try
            {
                using (FileStream fs = File.OpenRead(path))
                {
                    const int pmsHeaderOffset = 520192;
                    if (fs.Seek(pmsHeaderOffset, SeekOrigin.Begin) < pmsHeaderOffset)
                    {
                        MMCDebugLogger.Debug("Platinum Maestro Firmware Version Unknown");
                        return null;
                    }

                    byte[] buffer = new byte[16];
                    if (fs.Read(buffer, 0, 16) < 16)
                    { 
                        MMCDebugLogger.Debug("Platinum Maestro Firmware Version Unknown");
                        return null;
                    }

                    char[] chrs = new char[Encoding.ASCII.GetCharCount(buffer, 0, 16)];
                    if (Encoding.ASCII.GetChars(buffer, 0, 16, chrs, 0) < 16)
                    {
                        MMCDebugLogger.Debug("Platinum Maestro Firmware Version Unknown");
                        return null;
                    }

                    string text = new string(chrs);
                    if (String.IsNullOrWhiteSpace(text) || text.IndexOf("VERSION=", StringComparison.InvariantCultureIgnoreCase) != 0)
                    {
                        MMCDebugLogger.Debug("Platinum Maestro Firmware Version Unknown");
                        return null;
                    }

                    Version ver;
                    // Version.TryParse needs two to four numeric parts after the prefix; anything
                    // else gives null.
                    if (!Version.TryParse(text.Substring("VERSION=".Length), out ver))
                    {
                        MMCDebugLogger.Debug("Platinum Maestro Firmware Version Unknown");
                        return null;
                    }

                    return ver;
                }
            }
            catch (Exception ex)
            {
                MMCDebugLogger.Debug(": " + ex.Message);
                return null;
            }
        }
    }
}

/*
 * Static helpers: a process-wide Password string set by SetPassword, thin wrappers over
 * System.IO.Path, and physical memory figures from the Visual Basic ComputerInfo class.
 */
using System.IO;
using Microsoft.VisualBasic.Devices;

namespace ValleRa
{
    public class GenLib
    {
        public static string Password;
        public static void SetPassword(string S)
        {
            Password = S;
        }

        public static string GetExtension(string S)
        {
            return Path.GetExtension(S);
        }

        public static string GetDirectory(string S)
        {
            return Path.GetDirectoryName(S);
        }

        public static string GetFileNameNoExtension(string S)
        {
            return Path.GetFileNameWithoutExtension(S);
        }

        public static long TotalPhysicalMemory()
        {
            // The checked cast throws OverflowException if the unsigned byte count exceeds
            // long.MaxValue.
            return checked((long)new ComputerInfo().TotalPhysicalMemory);
        }

        public static long AvailablePhysicalMemory()
        {
            return checked((long)new ComputerInfo().AvailablePhysicalMemory);
        }
    }
}

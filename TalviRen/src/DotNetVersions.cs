/*
 * Reports which .NET runtimes are installed and which one is running. On Windows,
 * GetInstalledVersions concatenates the lines from two registry readers, one for NDP subkeys other
 * than v4 and one for v4\Full; elsewhere it returns the output of mono --version. Each registry
 * line is formatted by VersionToString, and ReleaseKeyToVersion maps a numeric Release value for
 * the v4 reader. The other two methods read the directory and informational version of the
 * assembly that defines object.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Runtime.Versioning;

namespace TalviRen
{
    // Based on https://docs.microsoft.com/en-us/dotnet/framework/migration-guide/how-to-determine-which-versions-are-installed
    public class DotNetVersions
    {
        public static string GetInstalledVersions()
        {
            string s = "";

            // Both readers end each line with a newline, so the result lists one version per line
            // and is empty when neither key yields anything.
            if (Platform.IsWindows)
            {
                s += Get1To45VersionFromRegistry();
                s += Get45PlusFromRegistry();
                return s;
            }
            else
            {
                // Mono
                try
                {
                    string version = ProcessUtils.RunCommandCaptureOutput("mono", "--version", 2000);
                    return version;
                }
                catch (Exception ex)
                {
                    // Any exception from running mono is returned as message text rather than
                    // thrown to the caller.
                    return "Error retrieving installed versions: " + ex.Message;
                }
            }
        }

        public static string GetRuntimeLocation()
        {
            return Path.GetDirectoryName(typeof(object).Assembly.Location);
        }

        public static string GetRunningFrameworkVersion()
        {
            // Attributes come from the assembly that defines object, with inherit false; only the
            // first is used, and finding none gives "(unknown version)".
            object[] attributes = typeof(object).Assembly.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute),false);
            if (attributes.Length == 0)
            {
                return "(unknown version)";
            }

            var attrib = attributes[0] as AssemblyInformationalVersionAttribute;
            if (attrib != null)
            {
                return attrib.InformationalVersion;
            }

            return "(unknown version)";
        }

        /// <summary>
        /// Walks each NDP subkey whose name starts with "v", except v4, which Get45PlusFromRegistry
        /// covers. It appends one line per installed version, found either on the version key or on
        /// its subkeys.
        /// </summary>
        public static string Get1To45VersionFromRegistry()
        {
            StringBuilder sb = new StringBuilder();

            using (Microsoft.Win32.RegistryKey ndpKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\"))
            {

                foreach (string versionKeyName in ndpKey.GetSubKeyNames())
                {
                    // Skip v4, since .NET 4.0 and 4.5 are in-place updates.
                    // Only .NET 4.0 will appear in this registry location.
                    if (versionKeyName == "v4")
                    {
                        continue;
                    }

                    if (versionKeyName.StartsWith("v"))
                    {
                        Microsoft.Win32.RegistryKey versionKey = ndpKey.OpenSubKey(versionKeyName);
                        // SP and Install go through ToString, so numeric registry values compare
                        // as text: an Install value of 1 becomes "1".
                        string version = (string)versionKey.GetValue("Version", "");
                        string sp = versionKey.GetValue("SP", "").ToString();
                        string install = versionKey.GetValue("Install", "").ToString();
                        if (String.IsNullOrEmpty(install))
                        {
                        }
                        else
                        {
                            // At this level a line is added only when SP is present and Install is
                            // "1", so a key with Install "1" and no SP adds nothing here.
                            if (!String.IsNullOrEmpty(sp) && install == "1")
                            {
                                sb.AppendLine(VersionToString(version, sp));
                            }
                        }

                        // A key with its own Version value is treated as complete, so only keys
                        // without one have their subkeys scanned.
                        if (!String.IsNullOrEmpty(version))
                        {
                            continue;
                        }
                        else
                        {

                            // Do for all the sub-keys.
                            foreach (string subKeyName in versionKey.GetSubKeyNames())
                            {
                                Microsoft.Win32.RegistryKey subKey = versionKey.OpenSubKey(subKeyName);
                                version = (string)subKey.GetValue("Version", "");
                                if (String.IsNullOrEmpty(version))
                                {
                                    continue;
                                }

                                sp = subKey.GetValue("SP", "").ToString();
                                install = subKey.GetValue("Install", "").ToString();
                                // Unlike its parent, a subkey with no Install value is still
                                // listed, without a service pack. With Install present, only "1"
                                // is listed, and SP is appended when it exists.
                                if (String.IsNullOrEmpty(install))
                                    sb.AppendLine(VersionToString(version, ""));
                                else
                                {
                                    if (!String.IsNullOrEmpty(sp) && install == "1")
                                    {
                                        sb.AppendLine(VersionToString(version, sp));
                                    }
                                    else if (install == "1")
                                    {
                                        sb.AppendLine(VersionToString(version, ""));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return sb.ToString();
        }

        // Checking the version using >= enables forward compatibility.
        internal static string ReleaseKeyToVersion(int releaseKey)
        {
            // Thresholds are tested from highest to lowest, so the first match is the newest
            // version whose minimum the key reaches. For example, 461900 fails 528040, passes
            // 461808 and gives "4.7.2". A key below 378389 yields "", which VersionToString shows
            // as "(empty version)".
            if (releaseKey >= 528040)
                return "4.8";
            if (releaseKey >= 461808)
                return "4.7.2";
            if (releaseKey >= 461308)
                return "4.7.1";
            if (releaseKey >= 460798)
                return "4.7";
            if (releaseKey >= 394802)
                return "4.6.2";
            if (releaseKey >= 394254)
                return "4.6.1";
            if (releaseKey >= 393295)
                return "4.6";
            if (releaseKey >= 379893)
                return "4.5.2";
            if (releaseKey >= 378675)
                return "4.5.1";
            if (releaseKey >= 378389)
                return "4.5";
            // This code should never execute. A non-null release key should mean
            // that 4.5 or later is installed.
            return "";
        }

        public static string Get45PlusFromRegistry()
        {
            StringBuilder sb = new StringBuilder();

            // Returns an empty string when the key is absent. A Version value is preferred and
            // written as is, and only without one is Release mapped, so at most one line is
            // produced.
            using (Microsoft.Win32.RegistryKey ndpKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
            {
                if (ndpKey == null)
                    return "";

                if (ndpKey.GetValue("Version") != null)
                {
                    sb.AppendLine(VersionToString(ndpKey.GetValue("Version").ToString(), ""));
                }
                else
                {
                    if (ndpKey != null && ndpKey.GetValue("Release") != null)
                    {
                        sb.AppendLine(VersionToString(ReleaseKeyToVersion((int)ndpKey.GetValue("Release")), ""));
                    }
                }
            }

            return sb.ToString();
        }

        private static string VersionToString(String version, String spLevel = "")
        {
            // Trimming before the empty check makes "  " report "(empty version)". A non-empty
            // spLevel adds a suffix, so "3.5" with "1" becomes "3.5 Service Pack 1".
            version = version.Trim();

            if (String.IsNullOrEmpty(version)) return "(empty version)";

            String suffix = "";
            if (!String.IsNullOrEmpty(spLevel)) suffix = " Service Pack " + spLevel;

            return version + suffix;
        }
    }
}

using System;
using System.IO;

namespace TalviRen
{
  // Used for updating the AutoFocus server configuration file
  // to match the entire "root" RALRIVIK configuration so that clients
  // of the AutoFocus process talk to the right AutoFocus server.
  public class AutoFocusConfigHelper
  {
    /// <summary>
    /// The file is rewritten only when it is absent, empty, or its first line contains OK_TO_OVERWRITE;
    /// otherwise the user's customised file is left untouched.
    /// </summary>
    public static void UpdateAutoFocusConfig(string focusServerType, int serverPort, string focusServerExe)
    {
      var exists = File.Exists(Paths.AutoFocusClientConfigFile);
      if (exists)
      {
        var allText = File.ReadAllLines(Paths.AutoFocusClientConfigFile);
        // An existing but empty file has no first line and is rewritten.
        if (allText.Length > 0 && !allText[0].Contains("OK_TO_OVERWRITE"))
        {
          return;
        }
      }

      PathUtil.EnsureDirectoryExistsForFile(Paths.AutoFocusClientConfigFile);
      // FileMode.Create truncates any existing content before writing.
      using (var out_stream = File.Open(Paths.AutoFocusClientConfigFile, FileMode.Create))
      {
        var writer = new StreamWriter(out_stream);
        // This marker must stay on the first line, since that is the only line checked on the next
        // run.
        writer.WriteLine("# OK_TO_OVERWRITE");
        writer.WriteLine("#");
        writer.WriteLine("# This file contains settings for the AutoFocus library used by various");
        writer.WriteLine("# versions of ZenbeTro Interface. By default, this file gets overwritten");
        writer.WriteLine("# each time RALRIVIK2 (versions 2.2.0.8 or higher), RALRIVIK3 (versions 3.3.1 or ");
        writer.WriteLine("# higher), or FENREFEN (versions 4.0.8 or higher with a configured focuser)");
        writer.WriteLine("# are started. This way, a client of the AutoFocus library will");
        writer.WriteLine("# talk to whichever version of RALRIVIK was launched most recently. If you wish");
        writer.WriteLine("# to prevent this behavior or customize the AutoFocus configuration, delete");
        writer.WriteLine("# the line OK_TO_OVERWRITE at the start of this file.");
        writer.WriteLine("");
        writer.WriteLine("FocusServerType=" + focusServerType);
        writer.WriteLine("ServerPort=" + serverPort.ToString());
        writer.WriteLine("FocusServerExe=" + focusServerExe);
        // Closing the writer flushes the buffered text; without it the file could be left empty.
        writer.Close();
      }
    }
  }
}

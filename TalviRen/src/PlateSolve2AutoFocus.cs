/*
 * Starts the PlateSolve2 executable found beside the running program to analyse a focus run, and
 * separately parses the one-line results file it produces. RunFocusAnalysis only launches the
 * process and returns at once, so ProcessPlateSolve2Results must be called afterwards, once the
 * file at ResultsFilePath has been written. The parser reports through its return value whether a
 * usable line was read at all, and through autoFocusSucceeded whether the focus result is
 * acceptable.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace TalviRen
{
    public class PlateSolve2AutoFocus
    {
        public string PlateSolve2Exe = PathUtil.CombinePaths(Paths.CurrentExecutableDir, "PlateSolve2", "PlateSolve2.exe");
        public string ResultsFilePath = Path.Combine(Paths.CurrentExecutableDir, "results.txt");

        public void RunFocusAnalysis(string firstImageFilename)
        {
            int stepSizeUm = 180;
            Process proc = new Process();
            proc.StartInfo.FileName = PlateSolve2Exe;
            // Arguments are joined by commas with no spaces or quotes, e.g.
            // "img.fit,C:\App\results.txt,180" for a 180 um step.
            proc.StartInfo.Arguments = firstImageFilename + "," + ResultsFilePath + "," + stepSizeUm.ToString();

            // Start returns without waiting for the process to exit, so the results file may not
            // exist yet.
            proc.Start();
        }


        /// <summary>
        /// Process the PlateSolve2 program's .csv output file, and converts it to the values required
        /// </summary>
        /// <param name="fileString"></param>
        /// <param name="autoFocusSucceeded"></param>
        /// <param name="tolerance"></param>
        /// <param name="autoFocusBestFocusPosition"></param>
        /// <param name="starDiameter"></param>
        /// <returns></returns>
        public static bool ProcessPlateSolve2Results(string fileString, out bool autoFocusSucceeded, out double tolerance, out double autoFocusBestFocusPosition, out double starDiameter)
        {
            // Zeroing every output first means each false return leaves all four outputs at 0 or
            // false.
            autoFocusSucceeded = false;
            tolerance = 0;
            autoFocusBestFocusPosition = 0;
            starDiameter = 0;

            bool exists = false;
            try { exists = File.Exists(fileString); }
            catch { }

            // False means missing, unreadable or malformed input; true means a line was parsed,
            // even if focusing failed.
            if (!exists) return false;

            string[] splitString;
            try
            {
                string[] lines = File.ReadAllLines(fileString);
                if (lines.Length == 0)
                    return false;
                // Only the first line is used, and it must hold exactly three fields: position,
                // star diameter, tolerance.
                splitString = lines[0].Split(',');
                if (splitString.Length != 3)
                    return false;
            }
            catch
            {
                return false;
            }

            string focuserPositionString = splitString[0];
            string starDiameterString = splitString[1];
            string toleranceString = splitString[2];

            // Any N/A field sets all three values to -1, and tolerance -1 then fails the success
            // range below, so this path returns true with autoFocusSucceeded false.
            if ((focuserPositionString.Contains("N/A")) || (starDiameterString.Contains("N/A")) || (toleranceString.Contains("N/A")))
            {
                autoFocusSucceeded = false;
                tolerance = -1;                  // or  double.NaN
                autoFocusBestFocusPosition = -1; // or  double.NaN
                starDiameter = -1;               // or  double.NaN    
            }
            else
            {
                try
                {
                    tolerance = StringUtil.ParseDoubleStrict(toleranceString);
                    autoFocusBestFocusPosition = StringUtil.ParseDoubleStrict(focuserPositionString);
                    starDiameter = StringUtil.ParseDoubleStrict(starDiameterString);
                } catch (Exception ex)
                {
                    // Unlike read errors, a field that fails to parse throws instead of returning
                    // false.
                    throw new Exception("Error parsing PlateSolve FocusResults file: " + ex.Message, ex);
                }
            }

            // 'tolerance' seems to be the sigma or deviation of the focusing 'V' curve, 
            // a range of 2.xx (optimal focus) is where it stabalizes
            if (tolerance > 1 && tolerance < 1000)
                autoFocusSucceeded = true;

            // For example, tolerance 2.3 gives success; 0.5 or 1000 gives failure, yet both return
            // true.
            return true;
        }
    }
}

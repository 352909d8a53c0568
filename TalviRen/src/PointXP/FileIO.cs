using System;
using System.IO;
using System.Text;
using TalviRen.PointXP;


namespace TalviRen.PointXP {
  public static class FileIO {

    /// <summary>
    /// Reads the line-oriented cal file into PointXPCore. The fixed part must be present: header,
    /// points, site, encoder scales, mount, temperature and pressure. The labelled sections after
    /// it are optional, and reading stops quietly at end of file or at the first label that does
    /// not match. A number that int.Parse or double.Parse rejects throws and leaves PointXPCore
    /// partly filled.
    /// </summary>
    static public void ReadCalFile(string FullFileName, PointXPCore PointXPCore)
    { 
        string TempStr; // Temporary Read String
        int i;          // Counter
        using (TextReader file = File.OpenText(FullFileName))
        {
            TempStr = file.ReadLine(); // Discard the first line of the file
            TempStr = file.ReadLine(); // Read the Number of Calibration Points Used from the second line of the file
            PointXPCore.NumCalPoints = int.Parse(TempStr); // and Convert it to an Integer

            // Slot 0 holds null so that cal points sit at indices 1 to NumCalPoints, matching the
            // 1-based index checks in PointXP.
            PointXPCore.CalPoints.Clear();
            PointXPCore.CalPoints.Add(null);

            // Each point takes exactly 15 lines: two header lines, name, label, RA, Dec, label,
            // theta, phi, label, LST, JD, one skipped line, time and date.
            for (i = 1; i <= PointXPCore.NumCalPoints; i++)
            { // Read each Calibration Point
              TempStr = file.ReadLine(); // Read the first line of each Cal Point Descriptor
              TempStr = file.ReadLine(); // Read the second line of each Cal Point Descriptor
              CalPoint cp = new CalPoint();
              cp.Name = file.ReadLine(); // Read the Name of the Cal Point

              TempStr = file.ReadLine(); // Discard the "Alfa:" label
              TempStr = file.ReadLine(); // Read the Right Ascension, Alfa
              // double.Parse uses the current culture, so whether a decimal point or a comma is
              // accepted depends on the machine's regional settings.
              cp.RA = double.Parse(TempStr); // and Convert it to a Double
              TempStr = file.ReadLine(); // Read the Declination, Delta
              cp.Dec = double.Parse(TempStr); // and Convert it to a Double

              TempStr = file.ReadLine(); // Discard the "Theta:" label
              TempStr = file.ReadLine(); // Read the Theta (encoder), Theta
              cp.ThetaEnc = double.Parse(TempStr); // and Convert it to a Double
              TempStr = file.ReadLine(); // Read the Phi (Encoder), Phi
              cp.PhiEnc = double.Parse(TempStr); // and Convert it to a Double

              TempStr = file.ReadLine(); // Discard the "LST:" label
              TempStr = file.ReadLine(); // Read the Mark time's LST
              cp.LSTMark = double.Parse(TempStr); // and Convert it to a Double
              TempStr = file.ReadLine(); // Read the Mark time's Julian Day
              cp.JDMark = double.Parse(TempStr); // and Convert it to a Double
              TempStr = file.ReadLine();
              cp.TimeStr = file.ReadLine(); // Read the Cal Point's Time String
              cp.DateStr = file.ReadLine(); // Read the Cal Point's Date String
              cp.Used = true;

              PointXPCore.CalPoints.Add(cp);
            }  

            TempStr = file.ReadLine(); // Discard the "Site:" label
            TempStr = file.ReadLine(); // Read the name, Name
            TempStr = file.ReadLine(); // Read the latitude, Latitude
            PointXPCore.Latitude = double.Parse(TempStr); // and Convert it to a Double
            TempStr = file.ReadLine(); // Discard the longitude, Longitude
            TempStr = file.ReadLine(); // Discard the altitude, Height
            TempStr = file.ReadLine(); // Discard the pressure, Pressure
            TempStr = file.ReadLine(); // This line is no longer used (used to be atmospheric refaction constant)
            TempStr = file.ReadLine(); // Discard the "Encoder Scales:" label
            TempStr = file.ReadLine(); // Read the Phi + CW boolean
            // Any text other than "true" reads as false. Case and surrounding spaces are ignored.
            PointXPCore.PhiPosCW = TempStr.Trim().ToLower() == "true" ? true : false;
            TempStr = file.ReadLine(); // Read the Phi Scale, PhiCPR
            PointXPCore.PhiCountsPerRev = double.Parse(TempStr);
 
            TempStr = file.ReadLine();
            TempStr = file.ReadLine();
            TempStr = file.ReadLine(); // Read the Theta + up boolean
            PointXPCore.ThetaPosUp = TempStr.Trim().ToLower() == "true" ? true : false;
            TempStr = file.ReadLine(); // Read the Theta Scale, ThetaCPR
            PointXPCore.ThetaCountsPerRev = double.Parse(TempStr);

            TempStr = file.ReadLine(); // Discard the "Mount:" label
            TempStr = file.ReadLine();
            TempStr = file.ReadLine(); // Read the IsAltAz boolean
            PointXPCore.IsAltAz = TempStr.Trim().ToLower() == "true" ? true : false;
            TempStr = file.ReadLine(); // Read the IsGEM boolean
            PointXPCore.IsGEM = TempStr.Trim().ToLower() == "true" ? true : false;

            TempStr = file.ReadLine();
            TempStr = file.ReadLine();
            TempStr = file.ReadLine(); // Read the Temperature
            PointXPCore.Temperature = double.Parse(TempStr);
            TempStr = file.ReadLine(); // Read the Pressure
            PointXPCore.Pressure = double.Parse(TempStr);

            // These defaults are applied before the optional sections: terms 1 to 15 on, 16 to 22
            // off, every point used and both scale factors 1. A file that ends here keeps them.
            for (i = 1; i <= 15; i++) PointXPCore.Enable[i] = true;
            for (i = 16; i <= 22; i++) PointXPCore.Enable[i] = false;
            for (i = 1; i <= PointXPCore.NumCalPoints; i++) PointXPCore.CalPoints[i].Used = true;

            PointXPCore.ThetaScaleFactor = 1.0;
            PointXPCore.PhiScaleFactor = 1.0;

            // Peek returns -1 at end of file, so a file without the optional sections stops here
            // with the defaults above.
            if (file.Peek() == -1) return;
            TempStr = file.ReadLine(); // (empty)
            if (file.Peek() == -1) return;
            TempStr = file.ReadLine();
            if (TempStr == "Terms Enabled:")
            {
                for (i = 1; i <= 15; i++)
                {
                    TempStr = file.ReadLine();
                    // Any value other than "0" enables the term.
                    PointXPCore.Enable[i] = TempStr.Trim() != "0" ? true : false;
                }

                if (file.Peek() == -1) return;
                TempStr = file.ReadLine(); // (not sure what this is, probably empty)
                if (file.Peek() == -1) return;
                TempStr = file.ReadLine();
                if (TempStr != "Cal Points Used:") return;
                for (i = 1; i <= PointXPCore.NumCalPoints; i++)
                {
                    TempStr = file.ReadLine();
                    // Only "1" marks a point used; anything else, blank included, turns it off.
                    PointXPCore.CalPoints[i].Used = TempStr.Trim() == "1" ? true : false;
                }

                if (file.Peek() == -1) return;
                TempStr = file.ReadLine(); // (empty)
                if (file.Peek() == -1) return;
                TempStr = file.ReadLine();
                if (TempStr != "Scale Factors, Theta, Phi:") return;

                TempStr = file.ReadLine();
                PointXPCore.ThetaScaleFactor = double.Parse(TempStr);
                TempStr = file.ReadLine();
                PointXPCore.PhiScaleFactor = double.Parse(TempStr);

                if (file.Peek() == -1) return;
                TempStr = file.ReadLine(); // (empty)
                if (file.Peek() == -1) return;
                TempStr = file.ReadLine();
                if (TempStr != "Clock Rate Error:") return;
                // The value after this label is read past without being stored.
                TempStr = file.ReadLine(); // (not sure what this is, probably empty)

                if (file.Peek() == -1) return;
                TempStr = file.ReadLine(); // (empty)
                if (file.Peek() == -1) return;
                TempStr = file.ReadLine();
                // This second "Terms Enabled:" block carries terms 16 to 22.
                if (TempStr != "Terms Enabled:") return;
                for (i = 16; i <= 22; i++)
                {
                    TempStr = file.ReadLine();
                    PointXPCore.Enable[i] = TempStr.Trim() != "0" ? true : false;
                }

                if (file.Peek() == -1) return;
                TempStr = file.ReadLine(); // (not sure what this is, probably empty)
                if (file.Peek() == -1) return;
                TempStr = file.ReadLine();
                if (TempStr != "Enable Refraction:") return;

                TempStr = file.ReadLine();
                PointXPCore.EnableRefraction = TempStr.Trim() == "1" ? true : false;

                if (file.Peek() == -1) return;
                TempStr = file.ReadLine(); // (not sure what this is, probably empty)
                if (file.Peek() == -1) return;
                TempStr = file.ReadLine();
                if (TempStr != "Max Sensitivity:") return;

                TempStr = file.ReadLine();
                PointXPCore.MaxSensitivity = double.Parse(TempStr);

                file.Close();
            }
        }
    }

    /// <summary>
    /// Writes the cal file in the layout ReadCalFile reads, optional sections included. Numbers use
    /// the current culture, as ReadCalFile parses them.
    /// </summary>
    static public void WriteCalFile(string FullFileName, PointXPCore PointXPCore)
    {
        int i;
        using (TextWriter file = File.CreateText(FullFileName))
        {
            file.WriteLine("PointXP Calibration File");
            file.WriteLine(PointXPCore.NumCalPoints);
            for (i = 1; i <= PointXPCore.NumCalPoints; i++)
            {
              CalPoint cp = PointXPCore.CalPoints[i];
              file.WriteLine();
              file.WriteLine("Cal Point " + i + ":");
              file.WriteLine(cp.Name);
              file.WriteLine("Alfa:");
              file.WriteLine(cp.RA.ToString("R"));
              file.WriteLine(cp.Dec.ToString("R"));
              file.WriteLine("Theta:");
              file.WriteLine(cp.ThetaEnc.ToString("R"));
              file.WriteLine(cp.PhiEnc.ToString("R"));
              file.WriteLine("LST:");
              file.WriteLine(cp.LSTMark.ToString("R"));
              file.WriteLine(cp.JDMark.ToString("R"));
              file.WriteLine("Time, Date:");
              file.WriteLine(cp.TimeStr);
              file.WriteLine(cp.DateStr);
            }

            file.WriteLine("Site:");
            file.WriteLine("Site");
            file.WriteLine(PointXPCore.Latitude.ToString("R"));
            file.WriteLine(PointXPCore.Longitude.ToString("R"));
            file.WriteLine(0);
            file.WriteLine(PointXPCore.Pressure.ToString("R"));
            file.WriteLine();
            file.WriteLine("Encoder Scales:");
            file.WriteLine(PointXPCore.PhiPosCW);
            file.WriteLine(PointXPCore.PhiCountsPerRev.ToString("R"));
            file.WriteLine();
            file.WriteLine();
            file.WriteLine(PointXPCore.ThetaPosUp);
            file.WriteLine(PointXPCore.ThetaCountsPerRev.ToString("R"));
            file.WriteLine("Mount:");
            file.WriteLine();
            file.WriteLine(PointXPCore.IsAltAz);
            file.WriteLine(PointXPCore.IsGEM);
            file.WriteLine();
            file.WriteLine("Temperature, Pressure:");
            file.WriteLine(PointXPCore.Temperature.ToString("R"));
            file.WriteLine(PointXPCore.Pressure.ToString("R"));

            file.WriteLine();
            file.WriteLine("Terms Enabled:");
            for (i = 1; i <= 15; i++) file.WriteLine(PointXPCore.Enable[i] ? "1" : "0");
            file.WriteLine();
            file.WriteLine("Cal Points Used:");
            for (i = 1; i <= PointXPCore.NumCalPoints; i++) file.WriteLine(PointXPCore.CalPoints[i].Used ? "1" : "0");
            file.WriteLine();
            file.WriteLine("Scale Factors, Theta, Phi:");
            file.WriteLine(PointXPCore.ThetaScaleFactor.ToString("R"));
            file.WriteLine(PointXPCore.PhiScaleFactor.ToString("R"));
            file.WriteLine();
            file.WriteLine("Clock Rate Error:");
            file.WriteLine(0);
            file.WriteLine();
            file.WriteLine("Terms Enabled:");
            for (i = 16; i <= 22; i++) file.WriteLine(PointXPCore.Enable[i] ? "1" : "0");
            file.WriteLine();
            file.WriteLine("Enable Refraction:");
            file.WriteLine(PointXPCore.EnableRefraction ? "1" : "0");
            file.WriteLine();
            file.WriteLine("Max Sensitivity:");
            file.WriteLine(PointXPCore.MaxSensitivity.ToString("R"));
        }
    }
  }
}

/*
 * Reads a comma-separated catalog of deep-sky objects into Objects, one entry per data row in file
 * order. Lines beginning with "Messier" or ",,," are skipped. Each other line is split into fields
 * and parsed with the invariant culture. Any failure is rethrown as a FormatException that carries
 * the row counter and the original exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

namespace TalviRen.Catalogs {
  public class DorrovanCsv {
    public List<DorrovanCsvObject> Objects;

    public void Load(string filepath) {
      string[] lines = File.ReadAllLines(filepath);

      int lineNum = 1;
      
      try {
        // Objects is replaced on each call; if parsing stops partway, it keeps the rows read
        // before the failing one.
        Objects = new List<DorrovanCsvObject>();

        foreach (string line in lines) {
          if (line.StartsWith("Messier") || line.StartsWith(",,,")) {
            continue;
          }
          else {
            // Split, taking limit of fields
            var fields = line.Split(new char[] {','}, 14);

            var obj = new DorrovanCsvObject();

            obj.MessierNumber = int.Parse(fields[0]);
            obj.NgcNumber = int.Parse(fields[1]);
            obj.CommonName = fields[2];
            obj.ObjectType = fields[3];
            // The hours are added to the minutes/60, so 5 h 35 m gives 5.5833. In the file the
            // minutes of a southern declination carry the sign too (-5,-23), so they are added.
            obj.RaHours = double.Parse(fields[4], CultureInfo.InvariantCulture) + double.Parse(fields[5], CultureInfo.InvariantCulture)/60.0;
            obj.DecDegs = double.Parse(fields[6], CultureInfo.InvariantCulture) + double.Parse(fields[7], CultureInfo.InvariantCulture)/60.0;
            obj.Constellation = fields[8];
            obj.SizeArcmin = double.Parse(fields[9], CultureInfo.InvariantCulture);
            obj.Magnitude = double.Parse(fields[10], CultureInfo.InvariantCulture);
            obj.DistanceLightYears = double.Parse(fields[11], CultureInfo.InvariantCulture);
            obj.PhysicalDiameterLightYears = double.Parse(fields[12], CultureInfo.InvariantCulture);
            // With the split limit of 14, this last field holds the rest of the line, commas
            // included.
            obj.Description = fields[13];

            Objects.Add(obj);

            lineNum++;
          }
        }
      }
      catch (Exception e) {
        throw new FormatException("Error on line " + lineNum + ": " + e.Message, e);
      }
    }
  }
}

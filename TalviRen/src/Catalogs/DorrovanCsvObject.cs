namespace TalviRen.Catalogs {
  /// <summary>
  /// One row of a Messier/NGC catalogue file, as DorrovanCsv.Load fills it (RA in hours, Dec in degrees).
  /// </summary>
  public class DorrovanCsvObject {
    public int MessierNumber;
    public int NgcNumber;
    public string CommonName;
    public string ObjectType;
    public double RaHours;
    public double DecDegs;
    public string Constellation;
    public double SizeArcmin;
    public double Magnitude;
    public double DistanceLightYears;
    public double PhysicalDiameterLightYears;
    public string Description;
  }
}

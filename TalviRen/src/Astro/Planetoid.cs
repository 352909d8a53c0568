/*
 * Holds a body's name, an EclipCart array, a JD, RA, Dec, distance, rates and phase, with no
 * behaviour.
 */
namespace TalviRen.Astro {
  public class Planetoid {
    public string Name = "";
    public double[] EclipCart = new double[4];
    public double JD;
    public double RA;
    public double Dec;
    public double Distance;
    public double RARate;
    public double DecRate;
    public double Phase;
  }
}

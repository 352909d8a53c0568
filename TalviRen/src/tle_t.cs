/*
 * Holds one satellite element set as a mutable value type. Its public fields are copied whole on
 * assignment, and by default IsDeep is false and the numeric fields are zero.
 */
namespace TalviRen
{
	public struct tle_t
	{
		public double epoch;	/* Epoch time in Julian days   */
		public double xndt2o,
		xndd6o,
		bstar,
		xincl,
		xnodeo,
		eo,
		omegao,
		xmo,
		xno;
		public int norad_number;
		public int bulletin_number;
		public int revolution_number;
		public char classification;
		public char ephemeris_type;
		public string intl_desig;
		public double DistanceMeanFromEarth;
		public double DaysPerRev;
		public bool IsDeep;
	}
}

using System.Diagnostics.Contracts;
using System.Linq;
using NLog;
using TalviRen.Maths;

namespace TalviRen.Astro
{
	/// <summary>
	/// Generic satellite calculation tool, provides satellite-specific parameters like mean height
	/// </summary>
	public interface ISatellite
	{
		#region Public Interface

		string Name { get; }

		string Designation { get; }

		int NoradNumber { get; }

		/// <summary>
		/// Astrometric visual location.
		/// </summary>
		AltAz AltAz { get; }

		/// <summary>
		/// Apparent place, unlike AltAz, which is documented as astrometric.
		/// </summary>
		RaDec RaDecApparent { get; }

		/// <summary>
		/// RA rate (arcsec/second).
		/// </summary>
		double RaRateArcsecPerSec { get; }

		/// <summary>
		/// DEC rate (arcsec/second).
		/// </summary>
		double DecRateArcsecPerSec { get; }

		/// <summary>
		/// AZ rate (arcsec/second).
		/// </summary>
		double AzmRateArcsecPerSec { get; }

		/// <summary>
		/// Alt rate (arcsec/second).
		/// </summary>
		double AltRateArcsecPerSec { get; }

		/// <summary>
		/// Angular velocity.
		/// </summary>
		Angle AngularRatePerSec { get; }

		/// <summary>
		/// Distance from observer (km);  value will be <= 0 if no position available.
		/// </summary>
		double DistanceKm { get; }

		/// <summary>
		/// Kilometres, measured as distance above the Earth rather than from its centre.
		/// </summary>
		double MeanHeightKm { get; }

		Vector3 EarthToSatelliteVector { get; }

		/// <summary>
		/// Time at which this TLE is good at (Julian).
		/// </summary>
		double EpochJd { get; }

		/// <summary>
		/// Time of last calculation.
		/// </summary>
		double LastCalculatedJd { get; }

		/// <summary>
		/// Determines whether this satellite is in sunlight.
		/// </summary>
		bool IsSunlit( Vector3 sun );

		/// <summary>
		/// Compute position based upon current site.
		/// </summary>
		/// <param name="heightMeters">Height from sea level</param>
		void RefreshPosition( LatLon site, double heightMeters, double jd );

		/// <summary>
		/// Also updates the rate properties, so call this instead of RefreshPosition when rates are
		/// needed.
		/// </summary>
		void RefreshPositionAndRates( LatLon site, double heightMeters, double jd );

		/// <summary>
		/// Days since epoch.
		/// </summary>
		double DaysSinceEpoch( double jd );

		#endregion
	}
}

/*
 * Adapts a parsed CpfFile to SatelliteBase. Identity comes from the H1 and H2 headers.
 * RefreshPosition takes the type 10 record returned by GetPositionForJD, converts it from meters
 * to kilometers, and rotates it about the z axis by ThetaG.
 */
using System;
using TalviRen.Astro;
using SatOrbits;

namespace TalviRen.Astro
{
    public class CpfSatellite : SatelliteBase
    {
        private CpfFile _cpfFile;

        public CpfSatellite(CpfFile cpfFile)
        {
            _cpfFile = cpfFile;
        }

        /// <summary>
        /// Header1 and Header2 are null when the file had no H1 or H2 line, so these getters then
        /// throw.
        /// </summary>
        public override string Designation { get { return _cpfFile.Header1.TargetName; } }
        public override double EpochJd { get { return AstroTime.JulianDay(_cpfFile.Header1.CreationDateUtc); } }
        public override int NoradNumber { get { return _cpfFile.Header2.NoradId; } }

        public override void RefreshPosition(LatLon site, double heightMeters, double jd)
        {
            var record = _cpfFile.GetPositionForJD(jd);

            // Kilometers, matching the units that SatelliteBase documents for
            // EarthToSatelliteVector.
            EarthToSatelliteVector = new Vector3(record.GeocentricXMeters / 1000.0, record.GeocentricYMeters / 1000.0, record.GeocentricZMeters / 1000.0);

            var stheta = SatUtils.ThetaG(jd); // Greenwich sidereal angle

            var stageEtvX = EarthToSatelliteVector.X;
            var stageEtvY = EarthToSatelliteVector.Y;

            // SatTrack sat routines make the mistake of using ECI coordinates as if they were ECEF coordinates.
            // This rotation converts from ECI => ECEF
            var rotatedX = stageEtvX * Math.Cos(stheta) - stageEtvY * Math.Sin(stheta);
            // A standard rotation about z by stheta; Z is left unchanged.
            var rotatedY = stageEtvX * Math.Sin(stheta) + stageEtvY * Math.Cos(stheta);
            EarthToSatelliteVector.X = rotatedX;
            EarthToSatelliteVector.Y = rotatedY;

            // Only the vector is computed; AltAz and RaDecApparent are reset to fresh default
            // objects, and the distance and rate properties are not set.
            AltAz = new AltAz();
            RaDecApparent = new RaDec();
        }

        public override void RefreshPositionAndRates(LatLon site, double heightMeters, double jd)
        {
            // no rates, just do position
            RefreshPosition(site, heightMeters, jd);
        }
    }
}

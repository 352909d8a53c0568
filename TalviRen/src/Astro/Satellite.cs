/*
 * Turns a three-line TLE record into a satellite whose sky position comes from SatOrbits. Both
 * constructors end in InitSatellite, which keeps the raw text, takes the name from the first line
 * and parses the element lines into the shared tle_t field. RefreshPosition asks SatOrbits only
 * for RA/Dec and distance, works out Alt/Az itself, and copies the vector from SatOrbits.CurPos.
 * RefreshPositionAndRates calls RefreshPosition, then samples again one second later to get rates.
 * The static helpers read a string or file in groups of three lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TalviRen.Maths;

namespace TalviRen.Astro
{
    public class Satellite : SatelliteBase
    {
        private tle_t _tle;                 // From SatOrbits
        private SatOrbits _satOrbits;

        public Satellite(string tleText, bool requireGoodChecksum = true)
        {
            // Split the input by lines.
            var lines = tleText.Split('\n');
            // Fewer than three lines throws, and lines after the third are ignored. TrimEnd
            // removes the '\r' that CRLF input leaves after splitting on '\n'.
            if (lines.Length < 3)
            {
                throw new ArgumentException("TLE text must have at least 3 lines");
            }

            InitSatellite(lines[0].TrimEnd(), lines[1].TrimEnd(), lines[2].TrimEnd(), requireGoodChecksum);
        }

        public Satellite(string line1, string line2, string line3, bool requireGoodChecksum = true)
        {
            InitSatellite(line1, line2, line3, requireGoodChecksum);
        }

        public string ToTleText()
        {
            string ret = Name + Environment.NewLine + SatOrbits.TLEStrings.to_tle_string(_tle);
            return ret;
        }

        private void InitSatellite(string line1, string line2, string line3, bool requireGoodChecksum = true)
        {
            TleText = line1 + Environment.NewLine + line2 + Environment.NewLine + line3;

            _satOrbits = new SatOrbits();

            // A leading "0 " prefix is dropped, so "0 ISS" becomes "ISS".
            Name = line1.Trim();
            if (Name.StartsWith("0 "))
            {
                Name = Name.Substring(2);
            }

            // Parse tle elements into internal SatOrbits variables.
            var retcode = SatOrbits.TLEStrings.parse_elements(line2, line3, ref _tle);

            // A negative code always throws. Codes 1-3 throw only when requireGoodChecksum is
            // true. Any other positive code always throws.
            if (retcode < 0)
            {
                throw new ArgumentException("Unable to parse TLE data");
            }
            else if (retcode > 0)
            {
                // NOTE(TLE): parse_elements returns 1-3 if there was a data format issue.
                // However, real-world TLE data often has checksum errors -- so this is not
                // necessarily a reason to fail outright!
                if (retcode >= 1 && retcode <= 3)
                {
                    if (requireGoodChecksum)
                    {
                        throw new ArgumentException("Checksum error in TLE data; code = " + retcode);
                    }
                    // NOTE: There may still be some risk of error parsing the file, but we will try
                    // to proceed and just ignore all checksum issues.
                }
                else
                {
                    throw new ArgumentException("Unrecognized error parsing TLE data; code = " + retcode);
                }
            }
        }

        public override void RefreshPosition(LatLon site, double heightMeters, double jd)
        {
            int flags = 1; //  The '1' returns ra/dec not az/alt, which we get ourselves.

            double ra = 0, dec = 0, distanceKm = 0;

            this.MeanHeightKm = _satOrbits.GetPosition(flags, _tle, site.Latitude.Degs, site.Longitude.Degs, heightMeters, jd,
                ref ra, ref dec, ref distanceKm);

            RaDecApparent = RaDec.FromRads(ra, dec);
            this.AltAz = RaDecApparent.ToAltAz(site, jd);
            // CurPos is read after GetPosition, so it holds the state computed for jd.
            this.EarthToSatelliteVector = new Vector3(_satOrbits.CurPos[0], _satOrbits.CurPos[1], _satOrbits.CurPos[2]);
            this.DistanceKm = distanceKm;
            LastCalculatedJd = jd;
        }

        public override void RefreshPositionAndRates(LatLon site, double heightMeters, double jd)
        {
            // Despite the name, this is one second expressed in days (1/86400), because it is
            // added to a Julian date.
            const double rateHours = 1.0 / (60.0 * 60.0 * 24.0);

            // Calculate position at the current time specified.
            double ra = 0, dec = 0, distanceKm = 0;
            int flags = 1; //  The '1' returns ra/dec not az/alt, which we get ourselves.
            // The RA/Dec and Alt/Az for jd are saved before the second sample. That call's return
            // value is discarded, so MeanHeightKm and DistanceKm keep their jd values.
            this.RefreshPosition(site, heightMeters, jd);

            var raDec = this.RaDecApparent;
            var altAz = this.AltAz;

            // Calculate position one second later to get rates per second
            _satOrbits.GetPosition(flags, _tle, site.Latitude.Degs, site.Longitude.Degs, heightMeters, jd + rateHours,
                ref ra, ref dec, ref distanceKm);
            var raDec2 = RaDec.FromRads(ra, dec);
            var altAz2 = raDec2.ToAltAz(site, jd + rateHours);

            // The interval is one second, so each difference is already a rate per second. RA and
            // azimuth differences are wrapped into -180..180 so that crossing 0/360 gives a small
            // step. For example, 359.9 to 0.1 gives +0.2 degrees, not -359.8.
            this.RaRateArcsecPerSec = (raDec2.Ra - raDec.Ra).RerangeDegs(-180.0, 180.0).TotalArcsec;
            this.DecRateArcsecPerSec = (raDec2.Dec - raDec.Dec).TotalArcsec;
            this.AzmRateArcsecPerSec = (altAz2.Az - altAz.Az).RerangeDegs(-180.0, 180.0).TotalArcsec;
            this.AltRateArcsecPerSec = (altAz2.Alt - altAz.Alt).TotalArcsec;
            // This is the great-circle separation between the two Alt/Az points, so it is the
            // total sky motion over the one-second step.
            this.AngularRatePerSec = Angle.SphericalDistance(altAz.Az, altAz.Alt, altAz2.Az, altAz2.Alt);
        }

        public tle_t Tle => _tle;

        /// <summary>
        /// TleText is rebuilt from Name and the formatter's output, so it no longer holds the text
        /// that was parsed.
        /// </summary>
        public void SetTle(tle_t tle)
        {
            this._tle = tle;
            this.TleText = ToTleText();
        }

        public string TleText { get; private set; }

        public override int NoradNumber => _tle.norad_number;
        public override string Designation => _tle.intl_desig;
        public override double EpochJd => _tle.epoch;

        public static List<Satellite> ListFromTleString(string tleLines)
        {
            var ret = new List<Satellite>();
            int lineNo = 1;
            using (var stringReader = new StringReader(tleLines))
            {
                // Each pass reads one three-line record. A trailing group of fewer than three
                // lines ends the loop without an error.
                while (true)
                {
                    string line1 = stringReader.ReadLine();
                    string line2 = stringReader.ReadLine();
                    string line3 = stringReader.ReadLine();
                    if (line1 is null || line2 is null || line3 is null)
                        break;

                    try
                    {
                        // This uses the default requireGoodChecksum of true, so checksum codes
                        // fail the whole list.
                        var sat = new Satellite(line1, line2, line3);
                        ret.Add(sat);
                    }
                    catch (Exception ex)
                    {
                        // lineNo is the first line of the failing record (1, 4, 7, ...). The inner
                        // exception is kept.
                        throw new ArgumentException("Error parsing TLE starting on line " + lineNo + ": " + ex.Message, ex);
                    }

                    lineNo += 3;
                }
            }

            return ret;
        }

        public static List<Satellite> ListFromTleFile(string filePath)
        {
            var tleText = File.ReadAllText(filePath);
            var ret = ListFromTleString(tleText);
            return ret;
        }
    }
}

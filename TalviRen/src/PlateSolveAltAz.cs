using System;
using TalviRen.Astro;
using TalviRen.Maths;
using ValleRa;

namespace TalviRen
{
    // Having the "Alt" and "Az" in the class names in this namespace confused the compiler
    public class PlateSolveAltAz
    {
        /// <summary>
        /// Finds how altitude and azimuth run across the solved image by nudging the plate centre
        /// 0.1° up and right in Alt/Az and mapping both points back to pixels.
        /// </summary>
        public static PlateSolveAltAzResult GetAltAzOrientation(ValleRa.ImageLib.ImageType image, ValleRa.MatchLib.PlateListType plate)
        {
            PlateSolveAltAzResult result = new PlateSolveAltAzResult();
            result.LatitudeStr = image.SiteLatStr;
            result.LongitudeStr = image.SiteLongStr;
            result.JD = image.JD;

            // Check for nasty JD values. Ideally, should check observation time against
            // JD time and local clock at observatory, and observatory location and
            // compass heading of instrument. For now, just check for valid JD range.
            double jd = result.JD;
            // Rejects Julian dates outside 2000 to 3000; the error result leaves Success false.
            if (jd < 2451545.0 /* Jan 1, 2000 12:00 */ ||
                jd > 2488045.0 /* Jan 1, 3000 12:00 */)
            {
                result.ErrorMessage = $"JD header not valid: {jd}";
                return result;
            }

            // Strips degree, minute and hemisphere marks to spaces so FromDms sees only numbers;
            // hemisphere letters are lost, so a sign has to come from a minus in the header.
            var latstr = KeepOnlyDigitsAndDecimalPoints(result.LatitudeStr).Trim();
            var lonstr = KeepOnlyDigitsAndDecimalPoints(result.LongitudeStr).Trim();

            var platecenter_ra = Angle.FromRads(plate.RARadCen);
            var platecenter_dec = Angle.FromRads(plate.DecRadCen);

            Angle lat;
            try
            {
                lat = Angle.FromDms(latstr);
            }
            catch (Exception e)
            {
                result.ErrorMessage = "Error parsing latitude header: " + result.LatitudeStr;
                return result;
            }

            Angle lon;
            try
            {
                lon = Angle.FromDms(lonstr);
            }
            catch (Exception e)
            {
                result.ErrorMessage = "Error parsing longitude header: " + result.LongitudeStr;
                return result;
            }

            result.Latitude = lat;
            result.Longitude = lon;

            // Convert the center of the plate in image coordinates to AltAz
            var locationLatLon = new LatLon(lat, lon);
            var ra_dec = new RaDec(platecenter_ra, platecenter_dec);
            var altaz = ra_dec.ToAltAz(locationLatLon, jd);
            result.AltAz = altaz;

            // Small enough that the offset stays close to straight in the image, large enough to
            // give a measurable pixel change.
            var f = 0.1; // degrees
            // Compute AltAz points nearby that one, but each with separate Az or Alt
            var altaz_up = new AltAz(altaz.Alt+Angle.FromDegs(f), altaz.Az);
            var altaz_right = new AltAz(altaz.Alt, altaz.Az+Angle.FromDegs(f));

            // Convert those points back to RaDec
            var rd_up = altaz_up.ToRaDec(locationLatLon, jd);
            var rd_right = altaz_right.ToRaDec(locationLatLon, jd);

            // Convert the plate center point to image coordinates
            double x_plate_center_trans = 0, y_plate_center_trans = 0;
            {
                var m_to_j = plate.Xform;

                // Convert catalog RA/DEC in J2000 to fit x,y
                double ra_j2000 = platecenter_ra.Rads;
                double dec_j2000 = platecenter_dec.Rads;
                MatchLib.TransformJ2000ToPlate(m_to_j,
                    ra_j2000, dec_j2000,
                    ref x_plate_center_trans, ref y_plate_center_trans);
            }

            // Convert the up point to image coordinates
            double x_rd_up_trans = 0, y_rd_up_trans = 0;
            {
                var m_to_j = plate.Xform;

                // Convert catalog RA/DEC in J2000 to fit x,y
                double ra_j2000 = rd_up.Ra.Rads;
                double dec_j2000 = rd_up.Dec.Rads;
                MatchLib.TransformJ2000ToPlate(m_to_j,
                    ra_j2000, dec_j2000,
                    ref x_rd_up_trans, ref y_rd_up_trans);
            }

            // Convert the right point to image coordinates
            double x_rd_right_trans = 0, y_rd_right_trans = 0;
            {
                var m_to_j = plate.Xform;

                // Convert catalog RA/DEC in J2000 to fit x,y
                double ra_j2000 = rd_right.Ra.Rads;
                double dec_j2000 = rd_right.Dec.Rads;
                MatchLib.TransformJ2000ToPlate(m_to_j,
                    ra_j2000, dec_j2000,
                    ref x_rd_right_trans, ref y_rd_right_trans);
            }

            double x_diff_alt = x_rd_up_trans - x_plate_center_trans;
            double y_diff_alt = y_rd_up_trans - y_plate_center_trans;

            double x_diff_az = x_rd_right_trans - x_plate_center_trans;
            double y_diff_az = y_rd_right_trans - y_plate_center_trans;

            result.DxAlt = x_diff_alt;
            result.DyAlt = y_diff_alt;
            result.DxAz = x_diff_az;
            result.DyAz = y_diff_az;


            // Atan2 uses -DyAlt because image y grows downward; subtracting 90° makes an image
            // where Alt points straight up read as zero rotation.
            result.Rotation = Angle.FromRads(Math.Atan2(-result.DyAlt, result.DxAlt)) - Angle.FromDegs(90.0);


            // This looks weird, because y_diff_alt should always be negative (greater Alt is down)
            // But weird is what we want in this case
            double windingOrderZCompCross = x_diff_alt * y_diff_az - y_diff_alt * x_diff_az;
            // The z part of the cross product of the Alt and Az pixel directions gives their
            // handedness; a positive value marks the image as mirrored.
            if (windingOrderZCompCross > 0)
            {
                result.IsFlipped = true;
            }
            else
            {
                result.IsFlipped = false;
            }
            result.Success = true;
            return result;
        }

        /// <summary>
        /// Every other character becomes a space rather than being removed, so fields stay
        /// separated, e.g. "12°34'" becomes "12 34 ".
        /// </summary>
        static string KeepOnlyDigitsAndDecimalPoints(string input)
        {
            // Keep digits, decimal points, minus signs and spaces
            var discardRegex = @"[^0-9. \-]";
            var result = System.Text.RegularExpressions.Regex.Replace(input, discardRegex, " ");
            return result;
        }

    }
}

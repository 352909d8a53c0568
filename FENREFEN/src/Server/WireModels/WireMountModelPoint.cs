/*
 * Copies one mount model calibration point into a read-only object with lowercase property names.
 * Every value is taken once in the constructor and has only a getter, so later changes to the
 * source point are not reflected. Properties whose source name ends in Rad keep that suffix; the
 * others carry no unit in their name.
 */
using System;
using TalviRen.Maths;
using TalviRen.PointXP;

namespace FENREFEN.Server.WireModels
{
    public class WireMountModelPoint
    {
        public WireMountModelPoint(CalPoint point)
        {
            name = point.Name;
            // The point's Used flag is published under the name enabled.
            enabled = point.Used;
            ra = point.RA;
            dec = point.Dec;
            phi = point.Phi;
            theta = point.Theta;
            altErr = point.AltErr;
            azmErr = point.AzmErr;
            thetaEnc = point.ThetaEnc;
            phiEnc = point.PhiEnc;
            decErrRad = point.DecErrRad;
            distErrRad = point.DistErrRad;
            phiEncErrRad = point.PhiEncErrRad;
            raSkyErrRad = point.RASkyErrRad;
            phiSkyErrRad = point.PhiSkyErrRad;
            // The point's parsed time is copied as it stands, with no conversion.
            parsedDateTime = point.ParsedDateTime;
        }

        public string name { get; }
        public bool enabled { get; }
        public double ra { get; }
        public double dec { get; }
        public double phi { get; }
        public double theta { get; }
        public double altErr { get; }
        public double azmErr { get; }
        public double thetaEnc { get; }
        public double phiEnc { get; }
        public double decErrRad { get; }
        public double distErrRad { get; }
        public double phiEncErrRad { get; }
        public double raSkyErrRad { get; }
        public double phiSkyErrRad { get; }
        public DateTime parsedDateTime { get; }
    }
}

/*
 * Plain data that mirrors the reported status as nested groups: site, mount with its axes and
 * model, focuser, rotator and M3. Field initializers create every group and the Axis array, so a
 * fresh instance has no null sub-objects, only default zeros, falses and a null model Filename.
 */
namespace TalviRen.SDK
{
    /// <summary>
    /// The main program's status as its HTTP API reports it (GET /status, and the answer of each command), parsed by
    /// Ralrivik4Comm. Angles in degrees or hours as the names say.
    /// </summary>
    public class Ralrivik4Status
    {
        public SiteStatus Site = new SiteStatus();
        public MountStatus Mount = new MountStatus();
        public FocuserStatus Focuser = new FocuserStatus();
        public RotatorStatus Rotator = new RotatorStatus();
        public M3Status M3 = new M3Status();

        public class SiteStatus
        {
            public double LatitudeDegs, LongitudeDegs, HeightMeters, LmstHours;
        }

        public class MountStatus
        {
            public bool IsConnected, IsSlewing, IsTracking;
            public int Geometry;
            public double RaApparentHours, DecApparentDegs, RaJ2000Hours, DecJ2000Degs, TargetRaApparentHours, TargetDecApparentDegs;
            public double AzimuthDegs, AltitudeDegs, FieldAngleHereDegs, FieldAngleAtTargetDegs, FieldAngleRateAtTargetDegsPerSec;
            /// <summary>
            /// Starts with two AxisStatus entries; indexing past 1 throws IndexOutOfRangeException
            /// unless the array is replaced.
            /// </summary>
            public AxisStatus[] Axis = { new AxisStatus(), new AxisStatus() };
            public ModelStatus Model = new ModelStatus();
        }

        public class AxisStatus
        {
            public bool IsEnabled;
            /// <summary>
            /// Each axis reports its errors and distance in arcseconds but its position in degrees.
            /// </summary>
            public double RmsErrorArcsec, DistToTargetArcsec, ServoErrorArcsec, PositionDegs;
        }

        public class ModelStatus
        {
            public string Filename;
            public int NumPointsTotal, NumPointsEnabled;
            public double RmsErrorArcsec;
        }

        public class FocuserStatus
        {
            public bool IsConnected, IsEnabled, IsMoving;
            /// <summary>
            /// Unlike the angle fields, Position has no unit in its name, so its scale is whatever
            /// the API reports.
            /// </summary>
            public double Position;
        }

        public class RotatorStatus
        {
            public bool IsConnected, IsEnabled, IsMoving, IsSlewing;
            public double MechPositionDegs, FieldAngleDegs;
        }

        public class M3Status
        {
            public int Port;
        }
    }
}

/*
 * Maps the old FENREFEN.cfg to typed properties through the ConfigurationBase hooks: GetValues
 * fills each property from its key with a fallback, and SetValues writes the values back. Angles
 * are held as Angle and stored as degrees. The mount driver is kept as a lowercase string in the
 * file and converted by the two static mapping methods. Private Get and Set overloads call those
 * methods, so MountDriver reads and writes like the other keys. Migration reads the mount driver,
 * park angles, connection fields and flags from this class.
 */
using TalviRen;
using FENREFEN.Settings;
using TalviRen.Config;
using TalviRen.Maths;

namespace FENREFEN.Settings.Migrations
{
    /// <summary>
    /// Reader and writer for the old FENREFEN.cfg file. Keys are read one by one, each with its own
    /// default.
    /// </summary>
    class Ralrivik4Settings_V1 : ConfigurationBase
    {
        /// <summary>
        /// These initial values hold until GetValues runs. GetValues reads HttpServer.Port with the
        /// same 8220 fallback.
        /// </summary>
        public int HttpServerPort { get; set; } = 8220;
        public bool LMountUseInput2ForAzmHoming { get; set; } = false;

        public bool UseCustomSiderealNoWrapRegion { get; set; } = false;
        public double NorthernTargetWrapRegionStartDegs { get; set; } = -180;
        public double SouthernTargetWrapRegionStart { get; set; } = 0;

        /// <summary>
        /// The file name goes to the base class. The directory is the same Paths.Fenrefen.Settings
        /// folder that the newer settings groups use.
        /// </summary>
        public Ralrivik4Settings_V1() : base("FENREFEN.cfg")
        {
            DefaultDirectory = Paths.Fenrefen.Settings;
        }

        public Angle Latitude { get; set; }
        public Angle Longitude { get; set; }
        public double HeightMeters { get; set; }
        public int TcpServerPort { get; set; }
        public bool TcpServerAllowExternalConnections { get; set; }
        public bool HttpServerAllowExternalConnections { get; set; }
        public bool HttpServerUseOldServer { get; set; }
        public MountDriverType_V1 MountDriver { get; set; }
        public string ComPort { get; set; }
        public string ComPortAxis1 { get; set; }
        public int ElmoConnectionMethod { get; set; }
        public string IpAddress { get; set; }
        public double ApproachTimeConstant { get; set; }
        public bool ForceEquatorialMode { get; set; }

        public Angle ParkAzimuth { get; set; }
        public Angle ParkAltitude { get; set; }

        public string ElmoUdpIpAxis0 { get; set; }
        public string ElmoUdpIpAxis1 { get; set; }

        /// <summary>
        /// Left empty because every fallback value is given per key in GetValues.
        /// </summary>
        public override void LoadDefaultValues()
        {
        }

        /// <summary>
        /// Each key is read with its own fallback, so a missing or partial file still yields a full
        /// set of values. Migrate40To41 uses HasValue separately to tell whether MountDriver was
        /// really in the file.
        /// </summary>
        protected override void GetValues()
        {
            var defaultLat = 33.87047;
            var defaultLon = -118.247083;

            Latitude = Angle.FromDegs(GetDouble("Latitude", defaultLat));
            Longitude = Angle.FromDegs(GetDouble("Longitude", defaultLon));
            HeightMeters = GetDouble("HeightMeters", 50);
            // Resolves to the private overload below, which reads the key as a string. A missing
            // or unrecognised driver name gives Elmo.
            MountDriver = Get("MountDriver", MountDriverType_V1.Elmo);
            ComPort = Get("ComPort", "COM1");
            ComPortAxis1 = Get("ComPortAxis1", "COM2");
            ElmoConnectionMethod = GetInt("ElmoConnectionMethod", 0);
            IpAddress = Get("IpAddress", "192.168.10.40");
            // The property name differs from the key, which is CustomMount.ApproachTimeConstant.
            ApproachTimeConstant = GetDouble("CustomMount.ApproachTimeConstant", 0.5);
            ForceEquatorialMode = Get("ForceEquatorialMode", false);
            // Stored in degrees and wrapped into Angle. Migration copies the angles out again
            // through .Degs.
            ParkAzimuth = Angle.FromDegs(GetDouble("ParkAzimuth", 180));
            ParkAltitude = Angle.FromDegs(GetDouble("ParkAltitude", 30));
            TcpServerPort = GetInt("TcpServer.Port", 9220);
            TcpServerAllowExternalConnections = Get("TcpServer.AllowExternalConnections", false);
            HttpServerAllowExternalConnections = Get("HttpServer.AllowExternalConnections", false);
            HttpServerUseOldServer = Get("HttpServer.UseOldServer", false);
            HttpServerPort = GetInt("HttpServer.Port", 8220);
            ElmoUdpIpAxis0 = Get("Elmo.UdpIpAxis0", "192.168.10.41");
            ElmoUdpIpAxis1 = Get("Elmo.UdpIpAxis1", "192.168.10.42");
            LMountUseInput2ForAzmHoming = Get("LMount.UseInput2ForAzmHoming", false);
            UseCustomSiderealNoWrapRegion = Get("UseCustomSiderealNoWrapRegion", false);
        }

        /// <summary>
        /// MountDriver goes through the private Set overload, so it is written as its string name.
        /// </summary>
        protected override void SetValues()
        {
            Set("Latitude", Latitude.Degs);
            Set("Longitude", Longitude.Degs);
            Set("HeightMeters", HeightMeters);
            Set("MountDriver", MountDriver);
            Set("ComPort", ComPort);
            Set("ComPortAxis1", ComPortAxis1);
            Set("ElmoConnectionMethod", ElmoConnectionMethod);
            Set("IpAddress", IpAddress);
            Set("CustomMount.ApproachTimeConstant", ApproachTimeConstant);
            Set("ForceEquatorialMode", ForceEquatorialMode);
            Set("ParkAzimuth", ParkAzimuth.Degs);
            Set("ParkAltitude", ParkAltitude.Degs);
            Set("TcpServer.Port", TcpServerPort);
            Set("TcpServer.AllowExternalConnections", TcpServerAllowExternalConnections);
            Set("HttpServer.AllowExternalConnections", HttpServerAllowExternalConnections);
            Set("HttpServer.UseOldServer", HttpServerUseOldServer);

            // These two flags are written only when true, and false removes the key. A file with
            // the flags off therefore holds no entry for them, and GetValues then falls back to
            // false.
            if (LMountUseInput2ForAzmHoming)
                Set("LMount.UseInput2ForAzmHoming", true);
            else
                Remove("LMount.UseInput2ForAzmHoming");

            if (UseCustomSiderealNoWrapRegion)
                Set("UseCustomSiderealNoWrapRegion", true);
            else
                Remove("UseCustomSiderealNoWrapRegion");
        }

        private MountDriverType_V1 Get(string keyName, MountDriverType_V1 defaultDriver)
        {
            // Casting null selects the string overload of Get. An absent key therefore yields
            // null, which matches no case in the switch and returns the default.
            var driverString = Get(keyName, (string)null);
            return DriverStringToMountDriverType(driverString, defaultDriver);
        }

        /// <summary>
        /// Accepts more names than MountDriverTypeToDriverString writes: both "acr" and "pw1000acr"
        /// map to PW1000Acr, which is written back as "pw1000acr". Matching is exact and
        /// case-sensitive, so "Elmo" falls through to defaultDriver.
        /// </summary>
        public static MountDriverType_V1 DriverStringToMountDriverType(string driverString, MountDriverType_V1 defaultDriver)
        {
            switch (driverString)
            {
                case "amc":
                    return MountDriverType_V1.Amc;
                case "acr":
                case "pw1000acr":
                    return MountDriverType_V1.PW1000Acr;
                case "cdk700acr":
                    return MountDriverType_V1.CDK700Acr;
                case "cdk700_047":
                    return MountDriverType_V1.CDK700ElmoGeost;
                case "rc700_bassoon":
                    return MountDriverType_V1.RC700Bassoon;
                case "pw700_maestro":
                    return MountDriverType_V1.PW700Maestro;
                case "elmo":
                    return MountDriverType_V1.Elmo;
                case "cymera":
                    return MountDriverType_V1.CymeRa;
                case "dorrovan":
                    return MountDriverType_V1.Dorrovan;
                case "simulator":
                    return MountDriverType_V1.Simulator;
            }

            return defaultDriver;
        }

        /// <summary>
        /// This overload is chosen for MountDriver in SetValues, and stores the lowercase name
        /// rather than the enum.
        /// </summary>
        private void Set(string keyName, MountDriverType_V1 driver)
        {
            var driverString = MountDriverTypeToDriverString(driver);
            Set(keyName, driverString);
        }

        /// <summary>
        /// Simulator shares the default arm, so any enum value without its own case is written as
        /// "simulator". On read, an unknown name instead gives whatever default the caller passes,
        /// which is Elmo in GetValues.
        /// </summary>
        public static string MountDriverTypeToDriverString(MountDriverType_V1 driver)
        {
            string driverString;

            switch (driver)
            {
                case MountDriverType_V1.Amc:
                    driverString = "amc";
                    break;
                case MountDriverType_V1.PW1000Acr:
                    driverString = "pw1000acr";
                    break;
                case MountDriverType_V1.CDK700Acr:
                    driverString = "cdk700acr";
                    break;
                case MountDriverType_V1.CDK700ElmoGeost:
                    driverString = "cdk700_047";
                    break;
                case MountDriverType_V1.PW700Maestro:
                    driverString = "pw700_maestro";
                    break;
                case MountDriverType_V1.RC700Bassoon:
                    driverString = "rc700_bassoon";
                    break;
                case MountDriverType_V1.Elmo:
                    driverString = "elmo";
                    break;
                case MountDriverType_V1.CymeRa:
                    driverString = "cymera";
                    break;
                case MountDriverType_V1.Dorrovan:
                    driverString = "dorrovan";
                    break;
                case MountDriverType_V1.Simulator:
                default:
                    driverString = "simulator";
                    break;
            }

            return driverString;
        }
    }
}

/*
 * Holds site location, TCP and HTTP server options, device identifiers and sidereal wrap-region
 * limits, persisted in FENREFEN.cfg under the settings directory through ConfigurationBase.
 * GetValues reads each key with a fallback and SetValues writes them back, so defaults live in
 * those fallbacks rather than in LoadDefaultValues. Both server ports default to a base number
 * plus Program.InstanceNumber. SetValues is arranged so these computed defaults are not written
 * back as fixed numbers.
 */
using TalviRen;
using TalviRen.Config;
using TalviRen.Maths;
using TalviRen.Astro;

namespace FENREFEN
{
    class Ralrivik4Settings : ConfigurationBase
    {
        // Local Site
        public Angle Latitude  { get; set; }
        public Angle Longitude { get; set; }
        public double HeightMeters { get; set; }
        /// <summary>
        /// Built from the current Latitude and Longitude on each read.
        /// </summary>
        public LatLon Site { get { return new LatLon(Latitude, Longitude); } }

        // Server
        private int _tcpServerPort = 0;
        /// <summary>
        /// GetValues overwrites this initializer with a per-instance fallback, so for instance
        /// number 2 with no saved key the port is 8222.
        /// </summary>
        public int HttpServerPort { get; set; } = 8220;

        public int TcpServerPort
        {
            // Zero, negative or exactly 9220 resolve to 9220 plus the instance number: with
            // instance 3, a stored 0 or 9220 reads as 9223, while a stored 9300 reads as 9300.
            get { if (_tcpServerPort <= 0 || _tcpServerPort == 9220) return 9220 + Program.InstanceNumber;  else return _tcpServerPort; }
            set { _tcpServerPort = value; }
        }

        public bool TcpServerAllowExternalConnections { get; set; }

        public bool HttpServerAllowExternalConnections { get; set; }

        public bool HttpServerUseOldServer { get; set; }

        public int HttpMaxKeepAliveRequests { get; set; }

        public bool UseCustomSiderealNoWrapRegion { get; set; } = false;
        public double NorthernTargetWrapRegionStartDegs { get; set; } = -180.0;
        public double SouthernTargetWrapRegionStartDegs { get; set; } = 0.0;

        // Devices
        public string Device_Mount { get; set; }
        public string Device_Telescope1 { get; set; }
        public string Device_Focuser1 { get; set; }
        public string Device_Rotator1 { get; set; }
        public string Device_Focuser2 { get; set; }
        public string Device_Rotator2 { get; set; }
        public string Device_Camera1 { get; set; }
        public string Device_OtaAccessory1 { get; set; }
        public string Device_MirrorCover1 { get; set; }
        public string Device_Dome1 { get; set; }

        public string EngineeringModeID { get; set; }
        /// <summary>
        /// True only when the stored ID exactly matches a fixed string, compared case-sensitively;
        /// the empty default gives false.
        /// </summary>
        public bool EngineeringMode { get { return EngineeringModeID == "SuperSecret"; } }


        public Ralrivik4Settings() : base("FENREFEN.cfg")
        {
            this.DefaultDirectory = Paths.Fenrefen.Settings;
        }


        /// <summary>
        /// Left empty; every default comes from the fallback arguments passed in GetValues.
        /// </summary>
        public override void LoadDefaultValues()
        {
        }

        protected override void GetValues()
        {
            // Fallback site coordinates in decimal degrees, used only when the keys are missing,
            // then wrapped into Angle values.
            double DefaultLatitude  = 33.87047;
            double DefaultLongitude = -118.247083;

            Latitude = Angle.FromDegs(GetDouble("Latitude", DefaultLatitude));
            Longitude = Angle.FromDegs(GetDouble("Longitude", DefaultLongitude));
            HeightMeters = GetDouble("HeightMeters", 50.0);

            Device_Mount = Get("Devices.Mount", "");
            Device_Telescope1 = Get("Devices.Telescope1", "");
            Device_Focuser1 = Get("Devices.Focuser1", "");
            Device_Rotator1 = Get("Devices.Rotator1", "");
            Device_Focuser2 = Get("Devices.Focuser2", "");
            Device_Rotator2 = Get("Devices.Rotator2", "");
            Device_Camera1 = Get("Devices.Camera1", "");
            Device_OtaAccessory1 = Get("Devices.OtaAccessory1", "");
            Device_MirrorCover1 = Get("Devices.MirrorCover1", "");
            Device_Dome1 = Get("Devices.Dome1", "");

            EngineeringModeID = Get("EngineeringMode", "");
            // A missing key gives 0, which the getter resolves to the per-instance port.
            TcpServerPort = GetInt("TcpServer.Port", 0);
            TcpServerAllowExternalConnections = Get("TcpServer.AllowExternalConnections", false);

            HttpServerAllowExternalConnections = Get("HttpServer.AllowExternalConnections", false);
            HttpServerUseOldServer = Get("HttpServer.UseOldServer", false);
            // SetValues uses the same expression to decide whether the port differs from its
            // default.
            HttpServerPort = GetInt("HttpServer.Port", 8220 + Program.InstanceNumber);
            HttpMaxKeepAliveRequests = GetInt("HttpServer.MaxKeepAliveRequests", 100);

            // A missing flag means false, matching SetValues, which removes the key instead of
            // writing false.
            UseCustomSiderealNoWrapRegion = Get("UseCustomSiderealNoWrapRegion", false);
            NorthernTargetWrapRegionStartDegs = GetDouble("NorthernTargetWrapRegionStartDegs", -180.0);
            SouthernTargetWrapRegionStartDegs = GetDouble("SouthernTargetWrapRegionStartDegs", 0.0);
        }


        protected override void SetValues()
        {
            // Angles are saved in degrees, the unit GetValues reads back.
            Set("Latitude", Latitude.Degs);
            Set("Longitude", Longitude.Degs);
            Set("HeightMeters", HeightMeters);

            Set("Devices.Mount", Device_Mount);
            Set("Devices.Telescope1", Device_Telescope1);
            Set("Devices.Focuser1", Device_Focuser1);
            Set("Devices.Rotator1", Device_Rotator1);
            Set("Devices.Focuser2", Device_Focuser2);
            Set("Devices.Rotator2", Device_Rotator2);
            Set("Devices.Camera1", Device_Camera1);
            Set("Devices.OtaAccessory1", Device_OtaAccessory1);
            Set("Devices.MirrorCover1", Device_MirrorCover1);
            Set("Devices.Dome1", Device_Dome1);

            // This writes the stored value, so an unset port is saved as 0 rather than the resolved
            // port. Because the getter maps 0 and 9220 to the per-instance port, a saved 0 or
            // 9220 still follows the instance number.
            Set("TcpServer.Port", _tcpServerPort);
            Set("TcpServer.AllowExternalConnections", TcpServerAllowExternalConnections);

            Set("HttpServer.AllowExternalConnections", HttpServerAllowExternalConnections);
            Set("HttpServer.UseOldServer", HttpServerUseOldServer);
            Set("HttpServer.MaxKeepAliveRequests", HttpMaxKeepAliveRequests);
            // Written only when it differs from what a reload gives, so the per-instance default
            // is not stored as a fixed port.
            if (HttpServerPort != GetInt("HttpServer.Port", 8220 + Program.InstanceNumber))
                Set("HttpServer.Port", HttpServerPort);

            if (UseCustomSiderealNoWrapRegion)
            {
                Set("UseCustomSiderealNoWrapRegion", true);
            }
            else
            {
                Remove("UseCustomSiderealNoWrapRegion");
            }
            // Both wrap-region starts are written whether or not the custom region is enabled, so
            // they keep their values while the flag is off.
            Set("NorthernTargetWrapRegionStartDegs", NorthernTargetWrapRegionStartDegs);
            Set("SouthernTargetWrapRegionStartDegs", SouthernTargetWrapRegionStartDegs);
        }
    }
}

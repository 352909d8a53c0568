/*
 * Holds VelriNor's connection and low-level control settings as properties and moves them to and
 * from the store that ConfigurationBase keeps for VelriNor.cfg. GetValues fills every property
 * from a key of the same name, and SetValues writes each one back. The two methods must list the
 * same keys and types for a value to survive a save and reload.
 */
using TalviRen.Config;

namespace VelriNor
{
    /// <summary>
    /// Settings persist in VelriNor.cfg under the property names as keys.
    /// </summary>
    internal class ShutterConfig : ConfigurationBase
    {
        /// <summary>
        /// Configuration object passed to main form and available in sequences for reading configuration
        /// </summary>
        public ShutterConfig()
            : base("VelriNor.cfg")
        {
        }

        public string ComPort
        {
            get;
            set;
        }
        public string TcpAddress
        {
            get;
            set;
        }
        public int TcpPort
        {
            get;
            set;
        }
        public bool UseTcp
        {
            get;
            set;
        }
        public string AuxBusDirectComPort
        {
            get;
            set;
        }
        public bool LowLevelShowAdvancedControls
        {
            get;
            set;
        }
        public bool LowLevelConnectDirectlyToAuxBus
        {
            get;
            set;
        }

        public bool AllowExternalNetworkConnections
        {
            get;
            set;
        }

        /// <summary>
        /// Reads stored values into the properties
        /// </summary>
        protected override void GetValues()
        {
            // Each read passes the key plus a second argument of the property's type; strings and
            // bools go through Get, and only the port goes through GetInt, here with 2242.
            ComPort = Get("ComPort", "COM1");
            TcpAddress = Get("TcpAddress", "192.168.10.60");
            TcpPort = GetInt("TcpPort", 2242);
            UseTcp = Get("UseTcp", false);
            AuxBusDirectComPort = Get("AuxBusDirectComPort", "COM1");
            LowLevelShowAdvancedControls = Get("LowLevelShowAdvancedControls", false);
            LowLevelConnectDirectlyToAuxBus = Get("LowLevelConnectDirectlyToAuxBus", false);
            AllowExternalNetworkConnections = Get("AllowExternalNetworkConnections", false);
        }
        /// <summary>
        /// Stores the property values
        /// </summary>
        protected override void SetValues()
        {
            // These keys are the same literal strings used in GetValues, so renaming one side
            // alone would leave the stored value unread.
            Set("ComPort", ComPort);
            Set("TcpAddress", TcpAddress);
            Set("TcpPort", TcpPort);
            Set("UseTcp", UseTcp);
            Set("AuxBusDirectComPort", AuxBusDirectComPort);
            Set("LowLevelShowAdvancedControls", LowLevelShowAdvancedControls);
            Set("LowLevelConnectDirectlyToAuxBus", LowLevelConnectDirectlyToAuxBus);
            Set("AllowExternalNetworkConnections", AllowExternalNetworkConnections);
        }

        /// <summary>
        /// Overrides the base method with an empty body, so this class sets no values here.
        /// </summary>
        public override void LoadDefaultValues()
        {
        }
    }
}

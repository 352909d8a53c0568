/*
 * Port numbers and timeout values for Maestro controllers and drives, grouped by target. Because
 * they are const, each value is copied into every assembly compiled against this class, so a
 * change takes effect only after those assemblies are rebuilt.
 */
namespace DraleLix.Common.EASComponents.Utils
{
    public static class ConstantProvider
    {
        #region Maestro Constants

        public const int MaestroDestinationPort = 4000;
        public const int MaestroLocalHostPort = 5000;
        public const int MaestroTimeout = 3000;
        public const int MaestroSystemTimeout = 15000;
        public const int MaestroFileUploadTimeout = 300000;
        public const int MaestroWakeupTimeoutAfterResourceDownloading = 15000;
        public const int MaestroReconnectTimeout = 60000;
        /// <summary>
        /// 20000 is one third of MaestroReconnectTimeout's 60000.
        /// </summary>
        public const int MaestroReconnectMinimalTimeout = 20000;
        public const int MaestroReconnectTimeoutPerAxis = 1000;
        public const int MaestroWaitForResettingStart = 2000;
        public const int MaestroWaitForOpModeTimeout = 15000;

        #endregion

        #region Drive Constants

        public const int DriveDestinationPort = 5001;
        public const int DriveLocalHostPort = 20000;
        public const int DriveTCPListenerPort = 2000;
        public const int DriveTcpSendTimeout = 1000;
        public const int DriveTcpReceiveTimeout = 1000;
        public const int DriveUdpSendTimeout = 1000;
        public const int DriveUdpReceiveTimeout = 1000;
        /// <summary>
        /// Twice the other drive UDP timeouts.
        /// </summary>
        public const int DriveUdpPingTimeout = 2000;
        public const int DriveLastFirmwareMessageTimeout = 120000;

        // Firmware Inner Constants
        public const int PlatDriveFirmwareBurningTimeout = 10; // seconds
        /// <summary>
        /// The firmware values mix units as marked: the step value is in milliseconds while the
        /// others are in seconds, so convert before comparing or combining them.
        /// </summary>
        public const int PlatDriveFirmwareStepTimeout = 1000; // milliseconds
        public const int PlatDriveFirmwareSaveTimeout = 20; // seconds
        public const int PlatDriveFirmwareWithSafetyInstallTimeout = 300; // seconds
        public const int PlatDriveFirmwareWithoutSafetyInstallTimeout = 150; // seconds
        #endregion
    }
}

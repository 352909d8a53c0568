/*
 * Defines the Elmo controller settings group and two static lookup helpers. The group, saved as
 * Elmo.Controller.cfg, holds the connection method, the IP address, a serial port for each axis,
 * retry and timeout values, drive-parameter backup and a delay before receiving.
 * MountGeometryMapping turns mount geometries into axis display names, stored strings and
 * combo-box items. ConnectionMethodMapping provides the dictionaries that map connection methods
 * to the strings used when a method is stored.
 */
using System;
using System.Collections.Generic;
using FENREFEN.Settings.Devices.Shared;
using TalviRen;
using TalviRen.ComboBoxItems;
using TalviRen.Config;

namespace FENREFEN.Settings
{
    public class ElmoControllerSettings : SettingsGroup
    {
        public readonly EnumSetting<ConnectionMethod> ConnectionMethod;
        public readonly Setting<string> IPAddress;
        public readonly Setting<string> ManualSerialPortAxis0;
        public readonly Setting<string> ManualSerialPortAxis1;

        public readonly Setting<int> NumAttempts; // default=1
        public readonly Setting<int> TimeoutMsec; // default=500

        public readonly Setting<bool> AutoBackUpDriveParameters;
        public readonly Setting<int> SleepBeforeReceiveMilliseconds;

        /// <summary>
        /// This is the default IP address used by the IPAddress setting below.
        /// </summary>
        private const String DEFAULT_IP_FIRMWARE_19240 = "192.168.30.42";

        public ElmoControllerSettings()
        {
            DefaultFilename = "Elmo.Controller.cfg";
            DefaultDirectory = Paths.Fenrefen.Settings;

            // The USB_Ethernet_Serial mapping gives the string for each of the three connection
            // methods, and USB autodetect is the default.
            Add(ref ConnectionMethod, "ConnectionMethod", FENREFEN.Settings.ConnectionMethod.USBAutodetect, ConnectionMethodMapping.USB_Ethernet_Serial);
            Add(ref IPAddress, "IPAddress", DEFAULT_IP_FIRMWARE_19240);
            Add(ref ManualSerialPortAxis0, "ManualSerialPortAxis0", "COM1");
            Add(ref ManualSerialPortAxis1, "ManualSerialPortAxis1", "COM2");

            Add(ref NumAttempts, "NumAttempts", 1);
            // NumAttempts and TimeoutMsec are set to be hidden while they equal their defaults of
            // 1 and 500.
            NumAttempts.HideIfValueEqualsDefault = true;

            Add(ref TimeoutMsec, "TimeoutMsec", 500);
            TimeoutMsec.HideIfValueEqualsDefault = true;

            Add(ref AutoBackUpDriveParameters, "AutoBackUpDriveParameters", true);
            Add(ref SleepBeforeReceiveMilliseconds, "SleepBeforeReceiveMilliseconds", 0);
        }
    }

    internal class MountGeometryMapping
    {
        /// <summary>
        /// The axis names depend on the geometry. Equatorial gives right ascension and declination,
        /// and Alt-Az gives azimuth and altitude. Any other value, Custom included, falls back to
        /// the generic names Axis0 and Axis1.
        /// </summary>
        public static void GetAxisNames(MountGeometry geometry, out String axis0Name, out String axis1Name)
        {
            if (geometry == MountGeometry.Equatorial)
            {
                axis0Name = "Right Ascension";
                axis1Name = "Declination";
            }
            else if (geometry == MountGeometry.AltAz)
            {
                axis0Name = "Azimuth";
                axis1Name = "Altitude";
            }
            else
            {
                axis0Name = "Axis0";
                axis1Name = "Axis1";
            }
        }

        /// <summary>
        /// Maps each of the three geometries to a lowercase string key.
        /// </summary>
        public static readonly Dictionary<MountGeometry, String> All = new Dictionary<MountGeometry, string>()
        {
            { MountGeometry.AltAz, "altaz" },
            { MountGeometry.Equatorial, "equatorial" },
            { MountGeometry.Custom, "custom" }
        };

        /// <summary>
        /// Ready-made combo-box entries that pair a display label with each geometry.
        /// </summary>
        public static ComboBoxItem<MountGeometry> CbiAltAz = new ComboBoxItem<MountGeometry>("Alt-Az", MountGeometry.AltAz);
        public static ComboBoxItem<MountGeometry> CbiEquatorial = new ComboBoxItem<MountGeometry>("Equatorial", MountGeometry.Equatorial);
        public static ComboBoxItem<MountGeometry> CbiCustom = new ComboBoxItem<MountGeometry>("Custom", MountGeometry.Custom);
    }

    internal class ConnectionMethodMapping
    {
        public static readonly Dictionary<ConnectionMethod, string> USB_Ethernet_Serial = new Dictionary<ConnectionMethod, string>()
        {
            { ConnectionMethod.USBAutodetect, "usb" },
            { ConnectionMethod.Ethernet,      "ethernet" },
            { ConnectionMethod.Serial,        "serial" }
        };

        /// <summary>
        /// This mapping covers only serial and ethernet, with no USB autodetect entry, for use
        /// where only those two methods apply.
        /// </summary>
        public static readonly Dictionary<ConnectionMethod, string> Serial_Ethernet = new Dictionary<ConnectionMethod, string>()
        {
            { ConnectionMethod.Serial,   "serial" },
            { ConnectionMethod.Ethernet, "ethernet" }
        };
    }
}

/*
 * Builds a static catalogue of known device models. RegisterKnownDevices calls Register once per
 * model, and each call wraps a display name, a configuration key and a DeviceType in a new
 * DeviceDescriptor, then appends it to the shared RegisteredDevices list. Entries keep the order
 * of the calls, grouped by telescope or vendor under comments. Nothing here clears the list, so it
 * holds entries only after RegisterKnownDevices has run, and each further run appends the whole
 * set again.
 */
using System.Collections.Generic;
using FENREFEN.Devices;
using FENREFEN.Devices.DevTypes;
using Nancy.IO;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using FENREFEN.Devices.Rotators.SOLVAVO;
using FENREFEN.Devices.Focusers.SOLVAVO;
using FENREFEN.Devices.Focusers;
using FENREFEN.Devices.Focusers.RALRIVIK;
using FENREFEN.Devices.Rotators.Series5;

namespace FENREFEN.Devices.DevModel
{
    public class DeviceRegistration
    {
        /// <summary>
        /// Starts as an empty list when the class is first used. The private setter stops outside
        /// code from swapping in another instance, but callers can still read the list and add to
        /// it.
        /// </summary>
        public static List<DeviceDescriptor> RegisteredDevices { get; private set; } = new List<DeviceDescriptor>();

        /// <summary>
        /// Takes no input and checks nothing, so repeated calls leave duplicate descriptors behind.
        /// The order of calls below is the order callers see when they enumerate RegisteredDevices.
        /// </summary>
        public static void RegisterKnownDevices()
        {
            // WELVARIA
            Register("WELVARIA Mount", "acr_welvaria_mount", DeviceType.Mount);
            // OTA keys here have no vendor prefix, unlike the other WELVARIA entries.
            Register("WELVARIA f/6 OTA", "welvaria_f6_ota", DeviceType.OTA);
            Register("WELVARIA M3 Port Selector", "acr_welvaria_m3", DeviceType.PortSelector);
            Register("WELVARIA Fans", "acr_welvaria_fans", DeviceType.Fans);
            Register("WELVARIA Heaters", "acr_welvaria_heaters", DeviceType.Heaters);
            Register("WELVARIA Temperature Sensors", "acr_welvaria_temps", DeviceType.Temperatures);
            // Two WELVARIA entries share DeviceType.Focuser; only the name and key tell this
            // secondary-mirror focuser from the main focuser below.
            Register("WELVARIA Focuser (Secondary mirror)", "acr_welvaria_m2_focuser", DeviceType.Focuser);

            Register("WELVARIA Focuser", "acr_welvaria_focuser", DeviceType.Focuser);
            Register("WELVARIA Direct-Drive Rotator", "acr_welvaria_rotator", DeviceType.Rotator);

            // CDK700
            Register("CDK700 Mount", "acr_cdk700_mount", DeviceType.Mount);
            // Like the WELVARIA OTA, this key has no vendor prefix.
            Register("CDK700 f/6.5 OTA", "cdk700_f65_ota", DeviceType.OTA);
            // Each CDK700 entry has its own config key, so a lookup by key finds one entry.
            Register("CDK700 M3 Port Selector", "acr_cdk700_m3", DeviceType.PortSelector);
            Register("CDK700 Fans", "acr_cdk700_fans", DeviceType.Fans);
            Register("CDK700 Heaters", "acr_cdk700_heaters", DeviceType.Heaters);
            // The key prefix differs within one telescope group: the CDK700 temperature entry uses
            // "solvavo_" while its other entries use "acr_".
            Register("CDK700 Temperature Sensors", "solvavo_cdk700_temps", DeviceType.Temperatures);

            // CDK700-047
            Register("CDK700-047 Mount", "elmo_cdk700-047_mount", DeviceType.Mount);
            // The CDK700-047 group registers no OTA here, and its keys keep the hyphenated model
            // name, e.g. "elmo_cdk700-047_m3".
            Register("CDK700-047 M3 Port Selector", "elmo_cdk700-047_m3", DeviceType.PortSelector);
            Register("CDK700-047 Fans", "elmo_cdk700-047_fans", DeviceType.Fans);
            Register("CDK700-047 Heaters", "elmo_cdk700-047_heaters", DeviceType.Heaters);
            Register("CDK700-047 Temperature Sensors", "solvavo_cdk700-047_temps", DeviceType.Temperatures);

            // PW700
            Register("PW700 Mount", "maestro_pw700_mount", DeviceType.Mount);
            Register("PW700 M3 Port Selector", "maestro_pw700_m3", DeviceType.PortSelector);
            Register("PW700 Fans", "maestro_pw700_fans", DeviceType.Fans);
            Register("PW700 Heaters", "maestro_pw700_heaters", DeviceType.Heaters);
            Register("PW700 Temperature Sensors", "maestro_pw700_temps", DeviceType.Temperatures);
            // The PW700 secondary focuser uses a "welteria_" key while the rest of the group uses
            // "maestro_".
            Register("PW700 Secondary Mirror Focuser", "welteria_pw700_m2_focuser", DeviceType.Focuser);

            // L350
            Register("ZenbeTro L350 Mount", "elmo_l350_mount", DeviceType.Mount);
            // L500
            Register("ZenbeTro L500 Mount", "elmo_l500_mount", DeviceType.Mount);
            // L600
            Register("ZenbeTro L600 Mount", "elmo_l600_mount", DeviceType.Mount);

            // ZenbeTro Series 5
            Register("Series 5 Focuser", "welteria_series5_focuser", DeviceType.Focuser);
            // The Series 5 focuser and rotator share the "welteria_" prefix and differ only in
            // their last key segment and DeviceType.
            Register("Series 5 Rotator", "welteria_series5_rotator", DeviceType.Rotator);

            // SOLVAVO
            Register("Hedrick Focuser", "solvavo_hedrick_focuser", DeviceType.Focuser);
            Register("IRF90 Focuser", "solvavo_irf90_focuser", DeviceType.Focuser);
            Register("IRF90 Rotator", "solvavo_irf90_rotator", DeviceType.Rotator);
            Register("SOLVAVO Temperature Sensors", "solvavo_temps", DeviceType.Temperatures);
            Register("SOLVAVO Fans", "solvavo_fans", DeviceType.Fans);

            // Delta-T
            Register("Delta-T Heater", "deltat_heaters", DeviceType.Heaters);
            Register("Delta-T Temperature Sensors", "deltat_temps", DeviceType.Temperatures);

            // Mirror cover
            Register("Primary Mirror Cover", "velrinor_cover", DeviceType.MirrorCover);

            // Driver cameras
            Register("Maxim-controlled Camera", "maxim_camera", DeviceType.Camera);
            // These three Camera entries share one DeviceType, so only their names and keys set
            // them apart.
            Register("ASCOM Camera", "ascom_camera", DeviceType.Camera);
            Register("TheSkyX-controlled Camera", "theskyx_camera", DeviceType.Camera);

            // This is the only DeviceType.Dome entry registered in this list.
            Register("ASCOM Dome", "ascom_dome", DeviceType.Dome);

            // Simulator devices
            Register("Simulated Mount", "sim_mount", DeviceType.Mount);
            // Simulator keys use a "sim_" prefix and cover mount, rotator, focuser, fans, heaters
            // and temperatures; no simulated OTA, camera or dome is registered here.
            Register("Simulated Rotator", "sim_rotator", DeviceType.Rotator);
            // ---- Simulated Focuser ----
            Register("Simulated Focuser", "sim_focuser", DeviceType.Focuser);
            // ---- Simulated Fans ----
            Register("Simulated Fans", "sim_fans", DeviceType.Fans);
            // ---- Simulated Heaters
            Register("Simulated Heaters", "sim_heaters", DeviceType.Heaters);
            // ---- Simulated Temperature Sensors
            Register("Simulated Temperature Sensors", "sim_heaters", DeviceType.Temperatures);

            // OTAs
            Register("Delta-Rho 350", "dr350_ota", DeviceType.OTA);
            Register("CDK24", "cdk24_ota", DeviceType.OTA);
            Register("CDK20", "cdk20_ota", DeviceType.OTA);
            Register("CDK17", "cdk17_ota", DeviceType.OTA);
            Register("CDK14", "cdk14_ota", DeviceType.OTA);
            Register("CDK12.5", "cdk12_ota", DeviceType.OTA);
            // As the last call, Custom OTA becomes the final element of RegisteredDevices after
            // one run.
            Register("Custom OTA", "custom_ota", DeviceType.OTA);
        }

        /// <summary>
        /// Returns the new descriptor as well as storing it, though the calls above discard that
        /// result. It does no duplicate check on name or key, so the same key can appear more than
        /// once.
        /// </summary>
        private static DeviceDescriptor Register(string name, string configID, DeviceType deviceType)
        {
            DeviceDescriptor desc = new DeviceDescriptor(name, configID, deviceType);
            RegisteredDevices.Add(desc);
            return desc;
        }
    }
}

/*
 * Nancy request handlers for the dome, fan controller, heater controller and mirror cover, each
 * performing one device action and then answering with the response built by Status(parameters).
 * Dome handlers call App.DomeManager directly, while the fan, heater and mirror cover handlers
 * first ask their App service whether a device exists and return an ErrorResponse without touching
 * hardware when it does not. Numeric and role arguments come from paramParser, where Require
 * followed by ThrowIfErrors throws before any device call if the parser recorded an error.
 */
using Nancy;
using FENREFEN.Services;
using System;
using FanService = FENREFEN.Services.FanService;
using HeaterService = FENREFEN.Services.HeaterService;
using MirrorCoverService = FENREFEN.Services.MirrorCoverService;


namespace FENREFEN.Server
{
    /// <summary>
	/// The main request handler module
	/// </summary>
    public partial class MainModule : NancyModule
    {
        // Dome
        private dynamic DomeRotationFollow(dynamic parameters)
        {
            // A successful command returns the same Status(parameters) response as the other
            // handlers rather than a bare acknowledgement, so a client sees device state right
            // after its command.
            App.DomeManager.RotationFollowMount();
            return Status(parameters);
        }

        private dynamic DomeRotationStop(dynamic parameters)
        {
            App.DomeManager.StopDomeRotation();
            return Status(parameters);
        }

        private dynamic DomeRotationJog(dynamic parameters)
        {
            double value;
            // The value is read as a double and passed to JogDomeRotation unchanged; no range or
            // sign check is made here.
            paramParser.Require("degs_per_sec", out value).ThrowIfErrors();
            App.DomeManager.JogDomeRotation(value);
            return Status(parameters);
        }

        private dynamic DomeWindowEnable(dynamic parameters)
        {
            App.DomeManager.SetWindowAxisEnabled(true);
            return Status(parameters);
        }

        private dynamic DomeWindowDisable(dynamic parameters)
        {
            App.DomeManager.SetWindowAxisEnabled(false);
            return Status(parameters);
        }

        private dynamic DomeWindowJog(dynamic parameters)
        {
            double value;
            // Same parsing as the rotation jog, but the rate drives the window axis instead.
            paramParser.Require("degs_per_sec", out value).ThrowIfErrors();
            App.DomeManager.JogDomeWindow(value);
            return Status(parameters);
        }

        private dynamic DomeWindowFollow(dynamic parameters)
        {
            App.DomeManager.WindowFollowMount();
            return Status(parameters);
        }

        private dynamic DomeWindowStop(dynamic parameters)
        {
            App.DomeManager.StopDomeWindow();
            return Status(parameters);
        }

        private dynamic DomeWindowGoTo(dynamic parameters)
        {
            double value;
            // Unlike the jog handlers, this value is a target position in degrees, not a rate.
            paramParser.Require("position_degs", out value).ThrowIfErrors();
            App.DomeManager.GoToDomeWindow(value);
            return Status(parameters);
        }

        private dynamic DomeFanOn(dynamic parameters)
        {
            App.DomeManager.SetEnclosureFanState(true);
            return Status(parameters);
        }

        private dynamic DomeFanOff(dynamic parameters)
        {
            App.DomeManager.SetEnclosureFanState(false);
            return Status(parameters);
        }

        // Fan Controller
        private dynamic FansConnect(dynamic parameters)
        {
            FENREFEN.Services.FanService.FanInterface fanController;
            // Exists hands back the controller through the out argument; when it returns false the
            // handler stops here, so Connect is never called on a missing controller.
            if (!App.FanController.Exists(out fanController))
            {
                return ErrorResponse("Fan controller does not exist");
            }

            fanController.Connect();
            return Status(parameters);
        }

        private dynamic FansDisconnect(dynamic parameters)
        {
            FENREFEN.Services.FanService.FanInterface fanController;
            if (!App.FanController.Exists(out fanController))
            {
                return ErrorResponse("Fan controller does not exist");
            }

            fanController.Disconnect();
            return Status(parameters);
        }

        private dynamic FansTurnOn(dynamic parameters)
        {
            return FansTurnOnOff(parameters, true);
        }

        private dynamic FansTurnOff(dynamic parameters)
        {
            return FansTurnOnOff(parameters, false);
        }

        private dynamic FansTurnOnOff(dynamic parameters, bool isOn)
        {
            FENREFEN.Services.FanService.FanInterface fanController;
            if (!App.FanController.Exists(out fanController))
            {
                return ErrorResponse("Fan controller does not exist");
            }

            // Status is fetched before the roles are parsed because it is the only source used to
            // check which roles this controller actually has.
            FENREFEN.Services.FanService.FanControllerStatus status = fanController.GetStatus();

            // Check the optional "roles" parameter
            string rolesParamValue;
            // The empty default makes an absent roles parameter and a whitespace-only one, after
            // Trim, behave alike: all fans are switched.
            paramParser.Optional("roles", out rolesParamValue, "");
            rolesParamValue = rolesParamValue.Trim();
            if (rolesParamValue.Length == 0)
            {
                // Role param not specified
                fanController.SetAllFans(isOn);
            }
            else
            {
                // Extract and validate all roles in the comma-delimited list
                string[] roleDescs = rolesParamValue.Split(new char[] { ',' });
                FENREFEN.Services.FanService.FanRole[] fanRoles = new FENREFEN.Services.FanService.FanRole[roleDescs.Length];
                // Every role is validated before any fan is switched, so one unknown or absent
                // role returns an error with no fan changed.
                for (int i = 0; i < roleDescs.Length; i++)
                {
                    fanRoles[i] = FENREFEN.Services.FanService.FanRoleStrings.FromID(roleDescs[i]);
                    if (fanRoles[i] == FENREFEN.Services.FanService.FanRole.Unknown)
                    {
                        return ErrorResponse("Unknown fan role: " + roleDescs[i]);
                    }
                    if (! status.HasFanRole(fanRoles[i]))
                    {
                        return ErrorResponse("Fan role '" + roleDescs[i] + "' does not exist for this fan controller");
                    }
                }

                // All the roles are okay, so now do the work of setting the power
                foreach (FENREFEN.Services.FanService.FanRole fanRole in fanRoles)
                {
                    // A role listed twice is switched twice, since the array is not deduplicated.
                    fanController.SetFan(fanRole, isOn);
                }
            }

            return Status(parameters);
        }

        // Heater Controller
        private dynamic HeatersConnect(dynamic parameters)
        {
            FENREFEN.Services.HeaterService.HeaterInterface heaterController;
            // Same existence check as the fan handlers, against the heater service.
            if (!App.HeaterController.Exists(out heaterController))
            {
                return ErrorResponse("Heater controller does not exist");
            }

            heaterController.Connect();
            return Status(parameters);
        }

        private dynamic HeatersDisconnect(dynamic parameters)
        {
            FENREFEN.Services.HeaterService.HeaterInterface heaterController;
            if (!App.HeaterController.Exists(out heaterController))
            {
                return ErrorResponse("Heater controller does not exist");
            }

            heaterController.Disconnect();
            return Status(parameters);
        }

        private dynamic HeatersSetPower(dynamic parameters)
        {
            FENREFEN.Services.HeaterService.HeaterInterface heaterController;
            if (!App.HeaterController.Exists(out heaterController))
            {
                return ErrorResponse("Heater controller does not exist");
            }

            // The status snapshot is used only to confirm that the requested role exists on this
            // controller.
            FENREFEN.Services.HeaterService.HeaterControllerStatus status = heaterController.GetStatus();

            // Check the required "role" and "power" parameters
            string roleDesc;
            int percentPower;
            // Both parameters are recorded before ThrowIfErrors runs, so a missing role and a
            // missing power are reported together; power is an int that is passed to SetPower with
            // no range check here.
            paramParser.Require("role", out roleDesc).Require("power", out percentPower).ThrowIfErrors();
            FENREFEN.Services.HeaterService.HeaterRole heaterRole = FENREFEN.Services.HeaterService.HeaterRoleStrings.FromID(roleDesc);

            // Validate the parameters
            if (heaterRole == FENREFEN.Services.HeaterService.HeaterRole.Unknown)
            {
                return ErrorResponse("Unknown heater role: " + roleDesc);
            }
            if (! status.HasHeaterRole(heaterRole))
            {
                // The message formats the parsed heaterRole value, not the raw roleDesc text the
                // client sent.
                return ErrorResponse(String.Format("Heater role '{0}' does not exist for this heater controller", heaterRole));
            }

            // The role was specified correctly, so now do the work of setting the power
            heaterController.SetPower(heaterRole, percentPower);

            return Status(parameters);
        }

        // Mirror Cover
        private dynamic MirrorCoverConnect(dynamic parameters)
        {
            FENREFEN.Services.MirrorCoverService.MirrorCoverInterface mirrorCover;
            // The mirror cover handlers follow the same pattern: an error response when the device
            // is absent, otherwise the call and then Status.
            if (! App.MirrorCover.Exists(out mirrorCover))
            {
                return ErrorResponse("Mirror cover does not exist");
            }

            mirrorCover.Connect();
            return Status(parameters);
        }

        private dynamic MirrorCoverDisconnect(dynamic parameters)
        {
            FENREFEN.Services.MirrorCoverService.MirrorCoverInterface mirrorCover;
            if (! App.MirrorCover.Exists(out mirrorCover))
            {
                return ErrorResponse("Mirror cover does not exist");
            }

            // Disconnect is called only after Exists succeeds, and the reply is the usual Status
            // response.
            mirrorCover.Disconnect();
            return Status(parameters);
        }
    }

}

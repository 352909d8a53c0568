/*
 * HTTP command handlers for a Nancy module that drive telescope rotator and dome hardware. Each
 * handler reads its query parameters, hands the command to App.RotatorManager, App.Rotator or
 * App.DomeManager, and on success returns Status(parameters), so the reply carries the state after
 * the command was issued. Most rotator handlers first check that a selected rotator exists and
 * answer with ErrorResponse if not, while the dome handlers call the manager directly. Bad
 * parameters either come back as an ErrorResponse through GetDoubleParam or are thrown by
 * ThrowIfErrors.
 */
using Nancy;
using Nancy.Extensions;
using FENREFEN.Devices;
using TalviRen.Net;

namespace FENREFEN.Server
{
    public partial class MainModule : NancyModule
    {
        //-----------------------------------
        // Rotator commands
        //-----------------------------------

        dynamic RotatorDisable(dynamic parameters)
        {
            // The index is fixed at 0, so this handler always acts on the rotator at index 0
            // rather than on the selected rotator that RotatorManager uses elsewhere.
            int rotatorId = 0;
            IBasicRotator rotator;
            if (App.Rotator.Exists(rotatorId, out rotator) == false)
            {
                return ErrorResponse(string.Format("Rotator at index {0} does not exist", rotatorId));
            }

            // Passing false turns the drive off; the status reply that follows reflects the
            // rotator after this call.
            rotator.EnableDisableDrive(false);
            return Status(parameters);
        }

        dynamic RotatorGotoMech(dynamic parameters)
        {
            //        RotatorGotoMech?degs=36.0
            double degs;
            string sErr;
            // When parsing fails, the message written into sErr is returned and no rotator is
            // checked or moved.
            if (GetDoubleParam("degs", out degs, out sErr) == false)
            {
                return ErrorResponse(sErr);
            }

            // The parameter is parsed before the existence check, so a malformed degs is reported
            // even when no rotator is selected.
            if(App.RotatorManager.SelectedRotatorExists() == true)
            {
                // The parsed value goes through unchanged, so degs=36.0 becomes a request for
                // mechanical position 36.0.
                App.RotatorManager.GotoMechPos(degs);
            }
            else
            {
                return ErrorResponse("Rotator does not exist");
            }


            return Status(parameters);
        }

        dynamic RotatorGotoField(dynamic parameters)
        {
            //        RotatorGotoField?degs=36.0
            double degs;
            string sErr;
            if (GetDoubleParam("degs", out degs, out sErr) == false)
            {
                return ErrorResponse(sErr);
            }

            if (App.RotatorManager.SelectedRotatorExists() == true)
            {
                // This uses the same parse-then-check order as RotatorGotoMech and differs only in
                // calling GotoFieldAngle with the parsed degs.
                App.RotatorManager.GotoFieldAngle(degs);
            }
            else
            {
                return ErrorResponse("Rotator does not exist");
            }


            return Status(parameters);
        }

        dynamic RotatorOffset(dynamic parameters)
        {
            //        RotatorOffset?degs=36.0
            double degs;
            string sErr;
            if (GetDoubleParam("degs", out degs, out sErr) == false)
            {
                return ErrorResponse(sErr);
            }

            if (App.RotatorManager.SelectedRotatorExists() == true)
            {
                // The parsed degs goes to GotoOffset after the same parse and existence checks as
                // the two goto handlers above.
                App.RotatorManager.GotoOffset(degs);
            }
            else
            {
                return ErrorResponse("Rotator does not exist");
            }


            return Status(parameters);
        }

        dynamic RotatorStop(dynamic parameters)
        {
            //        RotatorStop
            if (App.RotatorManager.SelectedRotatorExists() == true)
            {
                App.RotatorManager.Stop();
            }
            else
            {
                return ErrorResponse("Rotator does not exist");
            }
            return Status(parameters);
        }

        dynamic RotatorFindHome(dynamic parameters)
        {
            //        RotatorFindHome
            //        RotatorFindHome?index=0
            int rotatorIndex;
            // If index is omitted, it defaults to 0. A malformed value makes ThrowIfErrors throw
            // instead of returning an ErrorResponse.
            paramParser.Optional("index", out rotatorIndex, 0).ThrowIfErrors();    // optional

            IBasicRotator rotator;
            // Unlike the handlers that use the selected rotator, this one looks the rotator up by
            // the explicit index from the query.
            if (App.Rotator.Exists(rotatorIndex, out rotator) == false)
            {
                return ErrorResponse(string.Format("Rotator index {0} does not exist", rotatorIndex));
            }

            rotator.FindHome();
            return Status(parameters);
        }

        dynamic RotatorTrackingOn(dynamic parameters)
        {
            if (App.RotatorManager.SelectedRotatorExists() == true)
            {
                App.RotatorManager.EnableDerotation();
            }
            else
            {
                return ErrorResponse("Rotator does not exist");
            }
            return Status(parameters);
        }

        dynamic RotatorTrackingOff(dynamic parameters)
        {
            if (App.RotatorManager.SelectedRotatorExists() == true)
            {
                // Turning tracking off calls the same Stop as RotatorStop; no separate call undoes
                // EnableDerotation.
                App.RotatorManager.Stop();
            }
            else
            {
                return ErrorResponse("Rotator does not exist");
            }
            return Status(parameters);
        }

        dynamic RotatorAltCompensation(dynamic parameters)
        {
            // RotatorAltCompensation?enabled=true
            bool enabled;
            // Require makes enabled mandatory. A missing or unparsable value throws before the
            // rotator existence check runs.
            paramParser.Require("enabled", out enabled).ThrowIfErrors();

            if (App.RotatorManager.SelectedRotatorExists() == true)
            {
                App.RotatorManager.AltCompensationEnabled = enabled;
            }
            else
            {
                return ErrorResponse("Rotator does not exist");
            }
            return Status(parameters);
        }

        dynamic RotatorReversePositiveDirection(dynamic parameters)
        {
            // RotatorReversePositiveDirection?enabled=true
            bool enabled;
            // The flag is parsed and applied the same way as in RotatorAltCompensation but sets
            // ReversePositiveDirection.
            paramParser.Require("enabled", out enabled).ThrowIfErrors();

            if (App.RotatorManager.SelectedRotatorExists() == true)
            {
                App.RotatorManager.ReversePositiveDirection = enabled;
            }
            else
            {
                return ErrorResponse("Rotator does not exist");
            }
            return Status(parameters);
        }
        //-----------------------------------
        // Dome commands
        //-----------------------------------

        dynamic DomeConnect(dynamic parameters)
        {
            // The dome handlers do no existence check of their own, so any handling of a missing
            // or disconnected dome is left to DomeManager.
            App.DomeManager.Connect();
            return Status(parameters);
        }

        dynamic DomeDisconnect(dynamic parameters)
        {
            App.DomeManager.Disconnect();
            return Status(parameters);
        }

        dynamic DomeShutterEnable(dynamic parameters)
        {
            App.DomeManager.SetShutterAxisEnabled(true);
            return Status(parameters);
        }

        dynamic DomeShutterDisable(dynamic parameters)
        {
            App.DomeManager.SetShutterAxisEnabled(false);
            return Status(parameters);
        }

        dynamic DomeShutterOpen(dynamic parameters)
        {
            //        DomeShutterOpen
            App.DomeManager.OpenShutter();
            return Status(parameters);
        }

        dynamic DomeShutterClose(dynamic parameters)
        {
            //        DomeShutterClose
            App.DomeManager.CloseShutter();
            return Status(parameters);
        }

        dynamic DomeShutterStop(dynamic parameters)
        {
            //        DomeShutterStop
            App.DomeManager.StopDomeShutter();
            return Status(parameters);
        }

        dynamic DomeShutterGoTo(dynamic parameters)
        {
            //        DomeShutterGoTo?position_pct=56
            double position;
            // position_pct is required and passed as a percentage without range checks here, so
            // position_pct=56 sends 56.
            paramParser.Require("position_pct", out position).ThrowIfErrors();

            App.DomeManager.GoToDomeShutter(position);
            return Status(parameters);
        }

        dynamic DomeShutterJog(dynamic parameters)
        {
            //        DomeShutterJog?pct_per_sec=4
            double pct_per_sec;
            // If pct_per_sec is omitted it defaults to 0.0, which converts to a jog rate of 0
            // degrees per second.
            paramParser.Optional("pct_per_sec", out pct_per_sec, 0.0).ThrowIfErrors();
            // The percentage is first turned into a fraction and DomeManager then scales it to
            // degrees. For example, pct_per_sec=4 gives 0.04 per second before conversion.
            double degs_per_sec = App.DomeManager.FractionPerSecondToDegreesPerSecond(pct_per_sec / 100.0);

            App.DomeManager.JogDomeShutter(degs_per_sec);
            return Status(parameters);
        }

        dynamic DomeRotationGoTo(dynamic parameters)
        {
            //    DomeRotationGoTo?position_degs=56.0
            double position;
            // position_degs is required and passed in degrees without range checks here, so
            // position_degs=56.0 requests 56.0.
            paramParser.Require("position_degs", out position).ThrowIfErrors();

            App.DomeManager.GoToDomeRotation(position);
            return Status(parameters);
        }

        dynamic DomeRotationEnable(dynamic parameters)
        {
            App.DomeManager.SetRotationAxisEnabled(true);
            return Status(parameters);
        }

        dynamic DomeRotationDisable(dynamic parameters)
        {
            App.DomeManager.SetRotationAxisEnabled(false);
            return Status(parameters);
        }

    }
}

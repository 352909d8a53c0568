using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Nancy;

using FENREFEN.Mount;
using TalviRen.Astro;
using TalviRen.Maths;
using TalviRen.MotionControl;
using TalviRen;

namespace FENREFEN.Server
{
    /// <summary>
    /// Part of http server class dealing with mount interactions
    /// </summary>
    public partial class MainModule : NancyModule
    {
        /// <summary>
        /// Slew to the given alt/az position without refraction correction.
        /// Waits briefly for the slew to start before returning the status.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private dynamic MountGotoAltAz(dynamic parameters)
        {
            var altStr = GetParam("alt_degs");
            var azStr = GetParam("az_degs");
            double altDegs;
            double azDegs;

            try
            {
                altDegs = Angle.FromDms(altStr).Degs;
                azDegs = Angle.FromDms(azStr).Degs;
            }
            catch (FormatException)
            {
                // A missing alt_degs or az_degs is not checked separately. It reaches
                // Angle.FromDms, and only a FormatException is turned into this error.
                return ErrorResponse("Invalid alt/az parameters");
            }

            App.MountManager.GotoAltAzUnrefracted(AltAz.FromDegs(altDegs, azDegs));

            // The slew command may not show as slewing immediately. Waiting up to 2000 ms lets the
            // returned status reflect the move. This runs even if the wait times out, so the
            // status can still show not slewing.
            WaitForCondition(() => App.MountManager.IsSlewing, 2000);

            return Status(parameters);
        }

        /// <summary>
        /// Slew to a pair of coordinates. The type parameter specifies how to
        /// interpret the two coordinates c0 and c1.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private dynamic MountGotoCoordPair(dynamic parameters)
        {
            var c0Str = GetParam("c0");
            var c1Str = GetParam("c1");
            var typeStr = GetParam("type");

            // Missing parameters are reported by name before any parsing, so the client learns
            // which one was absent.
            if (c0Str == null) { return ErrorResponse("Missing parameter: c0"); }
            if (c1Str == null) { return ErrorResponse("Missing parameter: c1"); }
            if (typeStr == null) { return ErrorResponse("Missing parameter: type"); }

            double c0Degs;
            double c1Degs;
            try
            {
                c0Degs = Angle.FromDms(c0Str).Degs;
                c1Degs = Angle.FromDms(c1Str).Degs;
            }
            catch (FormatException)
            {
                return ErrorResponse("Invalid coordinate parameters");
            }

            Mount.CoordType coordType;
            try
            {
                // StringToCoordType signals an unknown type with ArgumentException, and its
                // message is passed straight back to the client.
                coordType = this.StringToCoordType(typeStr);
            }
            catch (ArgumentException exc)
            {
                return ErrorResponse(exc.Message);
            }

            App.MountManager.GotoCoordPair(coordType,
                Angle.FromDegs(c0Degs),
                Angle.FromDegs(c1Degs));

            // Same short wait as in MountGotoAltAz, so the returned status usually shows the slew
            // in progress.
            WaitForCondition(() => App.MountManager.IsSlewing, 2000);

            return Status(parameters);
        }

        /// <summary>
        /// Apply offsets to the mount. ra_arcsec and dec_arcsec add an offset right away.
        /// For each of ra, dec, path, transverse, axis0 and axis1 the parameters can reset,
        /// stop, add, set a rate, set a total or add a gradual offset. All values are in
        /// arcseconds. Several axes can be given in one call; the per-axis commands are only
        /// run if all of them are valid.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private dynamic MountOffset(dynamic parameters)
        {
            // ra_arcsec/dec_arcsec are applied at once, before the per-axis parameters are
            // checked. An error in a later per-axis parameter still returns an error, but this
            // offset has already been added.
            if (HasParam("ra_arcsec") || HasParam("dec_arcsec"))
            {
                double raArcsec;
                double decArcsec;
                try
                {
                    // If only one of ra_arcsec or dec_arcsec is given, the other is still parsed.
                    // A missing value ends up here and the whole request is rejected, unless
                    // ParseDoubleStrict accepts it.
                    raArcsec = StringUtil.ParseDoubleStrict(GetParam("ra_arcsec"));
                    decArcsec = StringUtil.ParseDoubleStrict(GetParam("dec_arcsec"));
                }
                catch
                {
                    return ErrorResponse("Invalid parameters");
                }
                App.MountManager.RaJogAndPulseGuideOffsetDegs.AddOffset(MathUtil.ArcsecToDegs(raArcsec));
                App.MountManager.DecJogAndPulseGuideOffsetDegs.AddOffset(MathUtil.ArcsecToDegs(decArcsec));
            }

            var allOffsetActions = new List<Action>();
            string error;

            // RA offsets, specified in arc sec here; the backend uses degrees
            var raActions = MountOffsetGetActions("ra", "arcsec",
                App.MountManager.RaJogAndPulseGuideOffsetDegs,
                0.0002777777777777778, // 1 / 3600
                out error);
            if (error != null) { return ErrorResponse(error); }
            allOffsetActions.AddRange(raActions);

            // Dec offsets, specified in arc sec
            var decActions = MountOffsetGetActions("dec", "arcsec",
                App.MountManager.DecJogAndPulseGuideOffsetDegs,
                0.0002777777777777778, // 1 / 3600
                out error);
            if (error != null) { return ErrorResponse(error); }
            allOffsetActions.AddRange(decActions);

            // Offset along path, in arcsec
            var pathActions = MountOffsetGetActions("path", "arcsec",
                App.MountManager.PathOffsetDegs,
                0.0002777777777777778, // 1 / 3600
                out error);
            if (error != null) { return ErrorResponse(error); }
            allOffsetActions.AddRange(pathActions);

            // Offset transverse from path, in arcsec
            var transverseActions = MountOffsetGetActions("transverse", "arcsec",
                App.MountManager.TransverseOffsetDegs,
                0.0002777777777777778, // 1 / 3600
                out error);
            if (error != null) { return ErrorResponse(error); }
            allOffsetActions.AddRange(transverseActions);

            // Axis 0 offsets, specified in arc sec
            var axis0Actions = MountOffsetGetActions("axis0", "arcsec",
                App.MountManager.Axis0OffsetDegs,
                0.0002777777777777778, // 1 / 3600
                out error);
            if (error != null) { return ErrorResponse(error); }
            allOffsetActions.AddRange(axis0Actions);

            // Axis 1 offsets, specified in arc sec
            var axis1Actions = MountOffsetGetActions("axis1", "arcsec",
                App.MountManager.Axis1OffsetDegs,
                0.0002777777777777778, // 1 / 3600
                out error);
            if (error != null) { return ErrorResponse(error); }
            allOffsetActions.AddRange(axis1Actions);

            // No errors, so do the actions
            if (allOffsetActions.Count > 0)
            {
                // The whole batch runs on the mount manager's thread after every axis has parsed,
                // so a bad value on a later axis leaves earlier axes untouched. Within the batch,
                // actions run in axis order ra, dec, path, transverse, axis0, axis1.
                App.MountManager.RunOnThread(() =>
                {
                    foreach (var action in allOffsetActions)
                    {
                        action();
                    }
                });
            }

            return Status(parameters);
        }


        /// <summary>
        /// Start a new grid-based spiral around the current target, beginning at the origin.
        /// The optional x_step_arcsec and y_step_arcsec parameters set the grid spacing
        /// (default 300 arcseconds).
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private dynamic MountSpiralOffsetNew(dynamic parameters)
        {
            double stepArcsec;
            bool ok;
            string error;

            var xStepDefault = 300.0; // arcsec
            // When x_step_arcsec is absent, ok is false and the 300 arcsec default stays. A
            // present but unparsable value sets error and aborts before any spiral state changes.
            this.GetOptionalDouble("x_step_arcsec", out stepArcsec, out ok, out error);
            if (error != null)
            {
                return ErrorResponse(error);
            }
            if (ok)
            {
                xStepDefault = stepArcsec;
            }

            var yStepDefault = 300.0; // arcsec
            this.GetOptionalDouble("y_step_arcsec", out stepArcsec, out ok, out error);
            if (error != null)
            {
                return ErrorResponse(error);
            }
            if (ok)
            {
                yStepDefault = stepArcsec;
            }

            // Start from the origin
            App.MountManager.Spiraler.Reset();

            // Spacing is given in arcsec, e.g. the default 300 arcsec is 5 arcmin between grid
            // points.
            App.MountManager.SpiralGridSpacingX = Angle.FromArcsec(xStepDefault);
            App.MountManager.SpiralGridSpacingY = Angle.FromArcsec(yStepDefault);

            return Status(parameters);
        }

        /// <summary>
        /// Restart spiral from the origin. Not usually needed, as New already calls Reset for you.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private dynamic MountSpiralOffsetReset(dynamic parameters)
        {
            App.MountManager.Spiraler.Reset();
            return Status(parameters);
        }

        /// <summary>
        /// Advance to next spiral point.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private dynamic MountSpiralOffsetNext(dynamic parameters)
        {
            App.MountManager.Spiraler.Next();
            return Status(parameters);
        }

        /// <summary>
        /// Return back to the previous spiral point.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private dynamic MountSpiralOffsetPrevious(dynamic parameters)
        {
            App.MountManager.Spiraler.Previous();
            return Status(parameters);
        }

        /// <summary>
        /// Helper to take the request parameters for axisName and convert them to actions on the offset.
        /// </summary>
        /// <param name="axisName">The "name" of the axis, e.g. ra, dec, axis0, etc.</param>
        /// <param name="unitName">The "name" of the units, e.g. arcsec.</param>
        /// <param name="offset">Offset that the parameters might apply to.</param>
        /// <param name="scaleFactor">Converts the parameter values to the offset's units.</param>
        /// <param name="error">Output. Will be null on success, and will indicate error if the result is null.</param>
        /// <returns>A list of Actions for the supplied axis, or null on error (and sets error var with error string).</returns>
        private List<Action> MountOffsetGetActions(string axisName,
            string unitName,
            Offset offset,
            double scaleFactor,
            out string error)
        {
            // Actions are queued in a fixed order: reset, stop, stop_rate, stop_gradual_offset,
            // add, set_rate, set_total, gradual offset. For example, _reset with _add_arcsec=10
            // clears first and then adds 10 arcsec, whatever order the query string uses.
            var actions = new List<Action>();
            error = null;

            if (HasParam(axisName + "_reset"))
            {
                actions.Add(offset.Reset);
            }
            if (HasParam(axisName + "_stop"))
            {
                actions.Add(offset.Stop);
            }
            if (HasParam(axisName + "_stop_rate"))
            {
                actions.Add(offset.StopRate);
            }
            if (HasParam(axisName + "_stop_gradual_offset"))
            {
                actions.Add(offset.StopGradualOffset);
            }

            double valueDouble;
            bool valueExists;

            // Add to offset
            this.GetOptionalDouble(axisName + "_add_" + unitName, out valueDouble, out valueExists, out error);
            // A null return with error set makes the caller abort the whole request. No partial
            // action list is ever returned.
            if (error != null) { return null; }
            if (valueExists)
            {
                var value = valueDouble;
                // Copy to a local so each lambda captures its own value rather than the shared
                // valueDouble, which is overwritten by the next parse.
                actions.Add(() => offset.AddOffset(value * scaleFactor));
            }

            // Set rate of move
            this.GetOptionalDouble(axisName + "_set_rate_" + unitName + "_per_sec",
                out valueDouble, out valueExists, out error);
            if (error != null) { return null; }
            if (valueExists)
            {
                var value = valueDouble;
                actions.Add(() => offset.SetRate(value * scaleFactor));
            }

            // Set total offset now
            this.GetOptionalDouble(axisName + "_set_total_" + unitName, out valueDouble, out valueExists, out error);
            if (error != null) { return null; }
            if (valueExists)
            {
                var value = valueDouble;
                actions.Add(() => offset.SetTotalOffsetNow(value * scaleFactor));
            }

            // Add gradual offset
            this.GetOptionalDouble(axisName + "_add_gradual_offset_" + unitName, out valueDouble, out valueExists, out error);
            if (error != null) { return null; }
            if (valueExists)
            {
                // The distance is copied for the same capture reason. The rate and seconds locals
                // below are assigned only once, so capturing them directly is fine.
                var gradualOffsetDistance = valueDouble;

                double gradualOffsetRate;
                bool gradualOffsetRateExists;
                this.GetOptionalDouble(axisName + "_gradual_offset_rate", out gradualOffsetRate, out gradualOffsetRateExists, out error);
                if (error != null) { return null; }
                double offsetDurationSeconds;
                bool offsetDurationExists;
                this.GetOptionalDouble(axisName + "_gradual_offset_seconds", out offsetDurationSeconds, out offsetDurationExists, out error);
                if (error != null) { return null; }

                // If both rate and seconds are given, the rate wins and seconds is ignored.
                if (gradualOffsetRateExists)
                {
                    // The rate is in the same units per second as the distance, so it takes the
                    // same scale. For example, 36 arcsec at 3.6 arcsec/s becomes 0.01 degs at
                    // 0.001 degs/s.
                    actions.Add(() => offset.AddGradualOffsetAtRate(gradualOffsetDistance * scaleFactor, gradualOffsetRate * scaleFactor));
                }
                else if (offsetDurationExists)
                {
                    // The duration is already in seconds, so only the distance is scaled.
                    actions.Add(() => offset.AddGradualOffsetOverTime(gradualOffsetDistance * scaleFactor, offsetDurationSeconds));
                }
                else
                {
                    // A gradual offset needs either a rate or a duration. The request fails rather
                    // than guessing a default.
                    error = "add_gradual_offset command must be combined with gradual_offset_rate or gradual_offset_seconds";
                    return null;
                }
            }

            return actions;
        }

        /// <summary>
        /// Slew to the saved park position.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private dynamic MountPark(dynamic parameters)
        {
            App.MountManager.Park();
            return Status(parameters);
        }

        /// <summary>
        /// Set current position as default "park" position for future reference.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private dynamic MountSetParkHere(dynamic parameters)
        {
            App.MountManager.SetParkHere();
            return Status(parameters);
        }

        /// <summary>
        /// Start tracking at the current position.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private dynamic MountTrackingOn(dynamic parameters)
        {
            App.MountManager.TrackHere();
            return Status(parameters);
        }

        /// <summary>
        /// Stop mount motion.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private dynamic MountTrackingOff(dynamic parameters)
        {
            App.MountManager.StopMount();
            return Status(parameters);
        }

        /// <summary>
        /// Track from a TLE. line1, line2 and line3 arguments should be the TLE.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private dynamic MountFollowTle(dynamic parameters)
        {
            // Strip any trailing line endings
            var line1 = GetParam("line1")?.TrimEnd();
            var line2 = GetParam("line2")?.TrimEnd();
            var line3 = GetParam("line3")?.TrimEnd();

            // All three lines are required. A TLE with only two lines given is rejected here.
            if ((line1 == null) || (line2 == null) || (line3 == null))
            {
                return ErrorResponse("ERROR: Missing parameter");
            }

            var tleForParser = new StringBuilder();
            tleForParser.AppendLine(line1);
            tleForParser.AppendLine(line2);
            tleForParser.AppendLine(line3);
            try
            {
                // Any exception from the parser, not only format errors, is reported together with
                // the reconstructed text so the client can see what was received.
                var sat = new Satellite(tleForParser.ToString(), true);

                // Success parsing, so ship it
                App.MountManager.FollowSatellite(sat);

                return Status(parameters);
            }
            catch (Exception exc)
            {
                return ErrorResponse("Unable to parse TLE: " + exc.Message + Environment.NewLine +
                    "Received: " + Environment.NewLine +
                    tleForParser.ToString());
            }
        }

        /// <summary>
        /// Find home. Optionally, specify axis argument to only find home for one axis.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private dynamic MountFindHome(dynamic parameters)
        {
            int axisInt;
            // If axis is absent it defaults to -1, which with the range check below means -1, 0 or
            // 1 are accepted. Only -1 is used when no axis is given, so it is the default for both
            // axes.
            this.paramParser.Optional("axis", out axisInt, -1);
            if ((axisInt < -1) || (axisInt > 1))
                return this.ErrorResponse(string.Format("Invalid axis number: {0}. Must be -1, 0, or 1.", axisInt));

            App.MountManager.FindHome(axisInt);

            return Status(parameters);
        }

        /// <summary>
        /// Jog using both axis0 and axis1. Parameter values are in degrees per second.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private dynamic MountJog(dynamic parameters)
        {
            double speed0;
            double speed1;

            // ThrowIfErrors reports missing or unparsable values by throwing rather than returning
            // an error response, so JogAxes is reached only with both speeds parsed.
            this.paramParser
                .Require("axis0_degs_per_sec", out speed0)
                .Require("axis1_degs_per_sec", out speed1)
                .ThrowIfErrors();

            App.MountManager.JogAxes(speed0, speed1);

            return this.Status(parameters);
        }

        /// <summary>
        /// Jog one axis at the given rate until it reaches its limit. Use with caution!
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private dynamic MountJogToLimit(dynamic parameters)
        {
            int axis;
            double degsPerSec;

            // The axis number is not range-checked here, unlike MountFindHome. Any value the
            // parser accepts is passed to JogToLimit.
            this.paramParser
                .Require("axis", out axis)
                .Require("degs_per_sec", out degsPerSec)
                .ThrowIfErrors();

            App.MountManager.JogToLimit(axis, degsPerSec);

            return this.Status(parameters);
        }

        /// <summary>
        /// Set the maximum acceleration and velocity of one axis.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private dynamic MountConfigure(dynamic parameters)
        {
            int axis;
            double maxAccelerationDms;
            double maxVelocityDms;

            this.paramParser
                .Require("axis", out axis)
                .Require("max_acceleration_degs_per_sec_sqr", out maxAccelerationDms)
                .Require("max_velocity_degs_per_sec", out maxVelocityDms)
                .ThrowIfErrors();

            // Both limits are wrapped as angles in degrees. The acceleration is in degs/s² and the
            // velocity in degs/s, even though both use Angle.FromDegs.
            App.MountManager.SetMountParams(axis,
                Angle.FromDegs(maxAccelerationDms),
                Angle.FromDegs(maxVelocityDms));

            return this.Status(parameters);
        }
    }
}

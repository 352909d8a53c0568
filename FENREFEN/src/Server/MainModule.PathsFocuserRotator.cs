/*
 * Handles mount path, focuser and rotator requests for the HTTP server. The shared
 * App.HttpServer.MountPath holds the path, so calls go in this order: MountCustomPathNew creates
 * it, MountCustomPathAddPointList fills it, and an apply method hands a clone to
 * MountManager.FollowPath on another thread. Focuser enable, disable, goto and stop are passed to
 * HttpServer notification methods, which then poll its state. Connect, disconnect, find-home and
 * rotator calls act on the device object directly. Handlers answer with Status(parameters), except
 * on errors and in AddPointList.
 */
using System;
using System.IO;
using System.Text;
using Nancy;
using Nancy.Extensions;
using Nancy.Responses;
using FENREFEN.Devices;
using FENREFEN.Mount;
using FENREFEN.Mount.Path;
using TalviRen;
using TalviRen.Maths;

namespace FENREFEN.Server {
	public partial class MainModule : NancyModule {

		/// <summary>
		/// Applies the current path with wrap updating off. Unlike MountCustomPathApply, it does
		/// not check for a missing path first.
		/// </summary>
		private dynamic MountRaDecPathApply(dynamic parameters) {
			if (App.HttpServer.MountPath.NumPoints < 2) {
				return ErrorResponse(string.Format("Path contains only {0} points. Must have more than 2 points", App.HttpServer.MountPath.NumPoints));
			}

			// Execute on new thread, because it could take a while
			App.MountManager.RunOnThread(() => {
				// Clone runs inside the lambda, so the path is copied when the worker thread runs,
				// not when the request arrives.
				App.MountManager.FollowPath(App.HttpServer.MountPath.Clone(), false);
			});

			return Status(parameters);
		}

		/// <summary>
		/// Replaces any existing path, along with all its points, with an empty one of the
		/// requested coordinate type.
		/// </summary>
		private dynamic MountCustomPathNew(dynamic parameters) {
			var coordTypeStr = GetParam("type");
			if (coordTypeStr == null) {
				return ErrorResponse("Missing required parameter: 'type'");
			}

			CoordType coordType;
			try {
				coordType = StringToCoordType(coordTypeStr);
			} catch (ArgumentException e) {
				return ErrorResponse(e.Message);
			}

			App.HttpServer.MountPath = new MountPath(coordType);
			return Status(parameters);
		}

		/// <summary>
		/// Matching is exact and case-sensitive: "altaz" and "altaz_observed" both map to
		/// ObservedAltAz, and "Raw" is rejected. The ArgumentException message goes back to the
		/// client through MountCustomPathNew.
		/// </summary>
		private CoordType StringToCoordType(string coordTypeStr) {
			if (coordTypeStr == "raw") {
				return CoordType.Raw;
			} else if (coordTypeStr == "altaz" || coordTypeStr == "altaz_observed") {
				return CoordType.ObservedAltAz;
			} else if (coordTypeStr == "altaz_topocentric") {
				return CoordType.TopocentricAltAz;
			}

			throw new ArgumentException("Unsupported coordinate type: " + coordTypeStr);
		}

		/// <summary>
		/// Each line of the form field 'data' becomes one point: time in seconds, then RA, then
		/// Dec, separated by commas. On success the reply is a plain-text dump of the request's
		/// method, headers, body, form and query, not a status.
		/// </summary>
		private dynamic MountCustomPathAddPointList(dynamic parameters) {
			if (App.HttpServer.MountPath == null) {
				return ErrorResponse("No path has been created");
			}

			var details = new StringBuilder();
			string body = Request.Body.AsString();
			details.AppendLine("Method: " + this.Request.Method);
			details.AppendLine("Content-type:: " + Request.Headers.ContentType);
			details.AppendLine("Body:");
			details.AppendLine(body);
			details.AppendLine("Form:");
			foreach (var item in Request.Form.Keys) {
				details.AppendLine(string.Format("{0} = '{1}'", item, Request.Form[item]));
			}
			details.AppendLine("Query:");
			foreach (var item in Request.Query.Keys) {
				details.AppendLine(string.Format("{0} = '{1}'", item, Request.Query[item]));
			}

			// Only the form is read. A 'data' value sent in the query string is reported in the
			// dump but not used.
			DynamicDictionaryValue dataDynamicValue = Request.Form["data"];
			if (!dataDynamicValue.HasValue) {
				return ErrorResponse("Missing parameter: 'data'");
			}

			var data = dataDynamicValue.ToString();
			// Splitting on '\n' and trimming each line handles CRLF bodies. Empty lines, such as
			// the one a trailing newline yields, are skipped.
			var lines = data.Split('\n');
			foreach (var l in lines) {
				var line = l.Trim();
				if (line.Length == 0) {
					continue;
				}
				var fields = line.Split(',');
				// Split does no quoting, so "10,1,2,3" gives 4 fields and is rejected. Points from
				// earlier lines stay in the path when a later line fails.
				if (fields.Length != 3) {
					return ErrorResponse("Expected 3 fields on line: '" + line + "'");
				}

				double timeInSecondsSinceJ2000;
				Angle ra, dec;
				try {
					timeInSecondsSinceJ2000 = StringUtil.ParseDoubleStrict(fields[0]);
					ra = Angle.FromDms(fields[1]);
					dec = Angle.FromDms(fields[2]);
				} catch (Exception ex) {
					return ErrorResponse("Invalid field on line: '" + line + "': " + ex.Message);
				}

				App.HttpServer.MountPath.Add(timeInSecondsSinceJ2000, ra, dec);
			}

			return Response.AsText(details.ToString());
		}

		/// <summary>
		/// Set the path going, but doesn't start moving until Start Track is called.
		/// </summary>
		private dynamic MountCustomPathApply(dynamic parameters) {
			int updateWrapValue;
			// update_wrap defaults to 1, and any nonzero value turns wrap updating on. Parse
			// errors are thrown before the path is checked.
			paramParser.Optional("update_wrap", out updateWrapValue, 1).ThrowIfErrors();
			var updateWrap = (updateWrapValue != 0);

			if (App.HttpServer.MountPath == null) {
				return ErrorResponse("No path has been created");
			}

			if (App.HttpServer.MountPath.NumPoints < 2) {
				return ErrorResponse(string.Format("Path contains only {0} points. Must have more than 2 points", App.HttpServer.MountPath.NumPoints));
			}

			// Execute on new thread, because it could take a while
			App.MountManager.RunOnThread(() => {
				App.MountManager.FollowPath(App.HttpServer.MountPath.Clone(), updateWrap);
			});

			return Status(parameters);
		}

		/// <summary>
		/// The whole name must be letters, digits, dots or underscores. "model_1.txt" passes, while
		/// "a/b" and the empty string fail.
		/// </summary>
		private bool IsModelFilenameOk(string filename) {
			return System.Text.RegularExpressions.Regex.IsMatch(filename, @"^[a-zA-Z0-9._]+$");
		}

		private dynamic FocuserConnect(dynamic parameters) {
			// Connect, disconnect and the rotator handlers always use device index 0.
			// FocuserFindHome is the only handler here that takes an index.
			var targetIndex = 0;
			IBasicFocuser focuser;
			if (!App.Focuser.Exists(targetIndex, out focuser)) {
				return ErrorResponse(string.Format("Focuser at index {0} does not exist", targetIndex));
			}
			focuser.Connect();

			return Status(parameters);
		}

		private dynamic FocuserDisconnect(dynamic parameters) {
			var targetIndex = 0;
			IBasicFocuser focuser;
			if (!App.Focuser.Exists(targetIndex, out focuser)) {
				return ErrorResponse(string.Format("Focuser at index {0} does not exist", targetIndex));
			}
			focuser.Disconnect();

			return Status(parameters);
		}

		private dynamic FocuserEnable(dynamic parameters) {
			// The request goes through HttpServer, and the wait then watches IsFocuserEnabled so
			// the status can reflect the new state.
			App.HttpServer.OnFocuserEnableDisableReceived(true);

			// Wait until enabled to return status - but don't wait too long
			WaitForCondition(() => App.HttpServer.IsFocuserEnabled, 2000);

			return Status(parameters);
		}

		private dynamic FocuserDisable(dynamic parameters) {
			App.HttpServer.OnFocuserEnableDisableReceived(false);

			// Wait until disabled to return status - but don't wait too long
			WaitForCondition(() => ! App.HttpServer.IsFocuserEnabled, 2000);

			return Status(parameters);
		}

		private dynamic FocuserGoto(dynamic parameters) {
			double targetPos;
			// 'target' is required, and a missing or unparsable value throws before the goto is
			// passed on.
			paramParser.Require("target", out targetPos).ThrowIfErrors();

			App.HttpServer.OnFocuserGotoReceived(targetPos);

			// Wait until move to return status - but don't wait too long
			WaitForCondition(() => App.HttpServer.IsFocuserMoving, 2000);

			return Status(parameters);
		}

		private dynamic FocuserStop(dynamic parameters) {
			App.HttpServer.OnFocuserStopReceived();

			// Wait until move stops to return status - but don't wait too long
			WaitForCondition(() => ! App.HttpServer.IsFocuserMoving, 2000);

			return Status(parameters);
		}

		private dynamic FocuserFindHome(dynamic parameters) {
			int index;
			paramParser.Optional("index", out index, 0).ThrowIfErrors();
			IBasicFocuser focuser;
			if (! App.Focuser.Exists(index, out focuser)) {
				return ErrorResponse(string.Format("Focuser index {0} does not exist", index));
			}

			// Note: The supplied focuser may not be the focuser used in the 
			// current configuration. To be safe, we call methods directly on it,
			// not through the HttpServer command queue
			focuser.FindHome();
			return Status(parameters);
		}

		private dynamic RotatorConnect(dynamic parameters) {
			var targetIndex = 0;
			IBasicRotator rotator;
			if (!App.Rotator.Exists(targetIndex, out rotator)) {
				return ErrorResponse(string.Format("Rotator at index {0} does not exist", targetIndex));
			}
			rotator.Connect();

			return Status(parameters);
		}

		private dynamic RotatorDisconnect(dynamic parameters) {
			var targetIndex = 0;
			IBasicRotator rotator;
			if (!App.Rotator.Exists(targetIndex, out rotator)) {
				return ErrorResponse(string.Format("Rotator at index {0} does not exist", targetIndex));
			}
			rotator.Disconnect();

			return Status(parameters);
		}

		private dynamic RotatorEnable(dynamic parameters) {
			var targetIndex = 0;
			IBasicRotator rotator;
			if (!App.Rotator.Exists(targetIndex, out rotator)) {
				return ErrorResponse(string.Format("Rotator at index {0} does not exist", targetIndex));
			}
			// Enables the drive directly on the device. Disabling it is not offered in this file.
			rotator.EnableDisableDrive(true);

			return Status(parameters);
		}
	}

}

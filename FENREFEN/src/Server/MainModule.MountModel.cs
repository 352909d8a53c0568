/*
 * HTTP handlers for the mount's pointing model, its slew settings and a time-tagged RA/Dec path.
 * Most handlers read and check request parameters on the request thread, answer an ErrorResponse
 * at the first problem, and otherwise pass the change to App.MountManager.RunOnThread before
 * returning Status(parameters). Point-list handlers share one helper that turns a comma-separated
 * list of 0-based indexes into 1-based calls on the PointXP core. The path handlers keep a single
 * MountPath on App.HttpServer; it is replaced by MountRaDecPathNew and then filled and listed by
 * the other path handlers.
 */
using System;
using System.Linq;
using System.Text;
using Nancy;
using TalviRen;
using TalviRen.Astro;
using TalviRen.Maths;
using TalviRen.PointXP;
using FENREFEN.Mount;
using FENREFEN.Mount.Path;
using FENREFEN.Server.WireModels;

namespace FENREFEN.Server
{
	public partial class MainModule : NancyModule
	{
		#region MountModel Functions

		private object MountSetSlewTimeConstant(dynamic parameters)
		{
			double value;

			var valueText = GetParam("value");
			if (valueText == null)
				return ErrorResponse("Missing required parameter: value");
			if (! StringUtil.TryParseDoubleStrict(valueText, out value))
				return ErrorResponse("Invalid numeric value for parameter: value");
			// Zero is accepted; only negative values are refused.
			if (value < 0.0)
				return ErrorResponse("Value cannot be less than zero");

			// Only this handler and the wrap-limit handler refuse to run when no mount is
			// connected; the model handlers queue their work without this check.
			if (! App.MountManager.IsConnected)
				return ErrorResponse("Not connected to mount");

			App.MountManager.RunOnThread(delegate
			{
				App.MountManager.MotionController.PathTimeConstant = value;
			});

			return Status(parameters);
		}

		private object MountSetAxis0WrapRangeMin(dynamic parameters)
		{
			double degs;

			var valueText = GetParam("degs");
			if (valueText == null)
				return ErrorResponse("Missing required parameter: degs");
			// No range check is made on the angle, so any parsed number of degrees becomes the new
			// minimum wrap limit.
			if (! StringUtil.TryParseDoubleStrict(valueText, out degs))
				return ErrorResponse("Invalid numeric value for parameter: degs");

			if (! App.MountManager.IsConnected)
				return ErrorResponse("Not connected to mount");

			App.MountManager.RunOnThread(delegate
			{
				App.MountManager.AzmWrapMinLimit = Angle.FromDegs(degs);
			});

			return Status(parameters);
		}

		private object MountModelAddPointAtTime(dynamic parameters)
		{
			double b, d, e, f;
			DateTime positionReadTime;
			bool enabled;

			// Each Require records an error for a missing or unparseable value, and ThrowIfErrors
			// raises them together, so no conversion below runs on bad input; "enable" defaults to
			// true.
			paramParser
				.Require("ra_j2000_hours", out b)
				.Require("dec_j2000_degs", out d)
				.Require("axis_0_position_degs", out e)
				.Require("axis_1_position_degs", out f)
				.Require("axis_0_position_timestamp", out positionReadTime)
				.Optional("enable", out enabled, true)
				.ThrowIfErrors();

			// Encoder angles and J2000 Dec arrive in degrees and RA in hours; all are turned into
			// radians, e.g. ra_j2000_hours 6 gives 6/24 of a turn, about 1.5708 rad.
			var phiEncRads = MathUtil.DegsToRads(e);
			var thetaEncRads = MathUtil.DegsToRads(f);
			var centerRa2000Rads = MathUtil.HoursToRads(b);
			var centerDec2000Rads = MathUtil.DegsToRads(d);

			App.MountManager.RunOnThread(delegate
			{
				App.MountManager.AddToModel(phiEncRads,
					thetaEncRads,
					centerRa2000Rads,
					centerDec2000Rads,
					positionReadTime,
					enabled);
			});

			return Status(parameters);
		}

		private object MountModelAddPoint(dynamic parameters)
		{
			double ra_j2000_rads, dec_j2000_rads;

			var ra_j2000_hours = GetParam("ra_j2000_hours");
			var dec_j2000_degs = GetParam("dec_j2000_degs");

			if (ra_j2000_hours == null)
				return ErrorResponse("Missing required parameter: ra_j2000_hours");
			if (dec_j2000_degs == null)
				return ErrorResponse("Missing required parameter: dec_j2000_degs");

			try
			{
				// Unlike the timestamped handler, RA and Dec here are text read by Angle.FromHms
				// and Angle.FromDms, and any parse exception becomes an error reply naming the
				// parameter.
				ra_j2000_rads = Angle.FromHms(ra_j2000_hours).Rads;
			}
			catch (Exception e)
			{
				return ErrorResponse("Unable to parse ra_j2000_hours: " + e.Message);
			}

			try
			{
				dec_j2000_rads = Angle.FromDms(dec_j2000_degs).Rads;
			}
			catch (Exception e)
			{
				return ErrorResponse("Unable to parse dec_j2000_degs: " + e.Message);
			}

			App.MountManager.RunOnThread(delegate
			{
				App.MountManager.AddToModel(ra_j2000_rads, dec_j2000_rads);
			});

			return Status(parameters);
		}

		private object MountModelGetPoints(dynamic parameters)
		{
			// Each stored point is wrapped in a WireMountModelPoint and the list is sent as JSON;
			// this read is not queued through RunOnThread.
			var stats = App.MountManager.PointXP.Core.AllPoints
				.Select(p => new WireMountModelPoint(p))
				.ToList();
			return Response.AsJson(stats);
		}

		private object MountModelDeletePoint(dynamic parameters)
		{
			// The helper passes 1-based indexes, which RemoveCalPoint receives as-is.
			Action<int> a = delegate (int index1Based)
			{
				App.MountManager.PointXP.Core.RemoveCalPoint(index1Based);
			};

			return MountModelPerformActionOnSelectedPoints(parameters, a);
		}

		private object MountModelEnablePoint(dynamic parameters)
		{
			Action<int> a = delegate (int index1Based)
			{
				App.MountManager.PointXP.Core.UseCalPoint(index1Based, true);
			};

			return MountModelPerformActionOnSelectedPoints(parameters, a);
		}

		private object MountModelDisablePoint(dynamic parameters)
		{
			Action<int> a = delegate (int index1Based)
			{
				App.MountManager.PointXP.Core.UseCalPoint(index1Based, false);
			};

			return MountModelPerformActionOnSelectedPoints(parameters, a);
		}

		private object MountModelAddOffsetPoint(dynamic parameters)
		{
			double offsetDegs, altDegs, azmDegs;

			// The test point defaults to azimuth 90 and altitude 30 degrees; note that
			// AddArtificialOffsetToModel takes altitude before azimuth.
			paramParser
				.Require("offset_degs", out offsetDegs)
				.Optional("azm_degs", out azmDegs, 90.0)
				.Optional("alt_degs", out altDegs, 30.0)
				.ThrowIfErrors();

			// The empty-model check runs on the request thread, before the add is queued.
			if (App.MountManager.PointXP.NumCalPoints != 0)
				return ErrorResponse("An artifical offset point may only be added to an empty model");

			App.MountManager.RunOnThread(delegate
			{
				var pointIndex = App.MountManager.AddArtificialOffsetToModel(offsetDegs, altDegs, azmDegs);
				// The index returned for the new point is used straight away to mark it as in use.
				App.MountManager.PointXP.Core.UseCalPoint(pointIndex, true);
			});

			return Status(parameters);
		}

		private object MountModelDeleteArtificialPoints(dynamic parameters)
		{
			App.MountManager.RunOnThread(delegate
			{
				App.MountManager.RemoveArtificalModelPoints();
			});

			return Status(parameters);
		}

		private object MountModelPerformActionOnSelectedPoints(dynamic parameters, Action<int> actionForPointIndex)
		{
			// "index" is a comma-separated list of 0-based point indexes, for example "0,2".
			var indexText = GetParam("index");
			if (indexText == null)
				return ErrorResponse("Missing required parameter: index");

			var indexes = new System.Collections.Generic.List<int>();
			// Any bad or out-of-range entry rejects the whole request before anything is queued,
			// so no point is changed; an empty string yields one empty entry and fails to parse.
			foreach (var s in indexText.Split(','))
			{
				int i;
				if (! int.TryParse(s, out i))
					return ErrorResponse("Invalid numeric index: " + s);
				if (i < 0 || i >= App.MountManager.PointXP.Core.NumCalPoints)
					return ErrorResponse("Index out of range: " + i);
				indexes.Add(i);
			}

			// Reverse sort
			indexes.Sort();
			// Working from the highest index down means removing a point never shifts the indexes
			// still to be handled: "0,2" becomes [2, 0], so 1-based point 3 goes before point 1.
			// Repeated indexes are kept, so the action runs once for each occurrence.
			indexes.Reverse();

			App.MountManager.RunOnThread(delegate
			{
				var pxp = App.MountManager.PointXP.Core;
				// Model-change handling is suspended for the whole batch and resumed in finally,
				// so it is restored even if an action throws.
				pxp.SuspendModelChanged();
				try
				{
					foreach (var pointIndex in indexes)
					{
						var index1Based = pointIndex + 1;
						actionForPointIndex(pointIndex + 1);
					}
				}
				finally
				{
					pxp.ResumeModelChanged(false);
				}
			});

			return Status(parameters);
		}

		private object MountModelClearPoints(dynamic parameters)
		{
			App.MountManager.RunOnThread(delegate
			{
				App.MountManager.PointXP.Core.ClearCalPoints();
			});

			return Status(parameters);
		}

		private object MountModelSaveAsDefault(dynamic parameters)
		{
			App.MountManager.RunOnThread(delegate
			{
				App.MountManager.SaveModelAsDefault();
			});

			return Status(parameters);
		}

		private object MountModelSave(dynamic parameters)
		{
			var filename = GetParam("filename");
			if (filename == null)
				return ErrorResponse("filename: missing required parameter");
			// Save and load run the same filename check before anything is queued.
			if (! IsModelFilenameOk(filename))
				return ErrorResponse("filename: only letters, numbers, '.', and '_' allowed");

			App.MountManager.RunOnThread(delegate
			{
				App.MountManager.SaveModel(filename);
			});

			return Status(parameters);
		}

		private object MountModelLoad(dynamic parameters)
		{
			var filename = GetParam("filename");
			if (filename == null)
				return ErrorResponse("filename: missing required parameter");
			if (! IsModelFilenameOk(filename))
				return ErrorResponse("filename: only letters, numbers, '.', and '_' allowed");

			App.MountManager.RunOnThread(delegate
			{
				App.MountManager.LoadModel(filename);
			});

			return Status(parameters);
		}

		#endregion

		#region MountPath Functions

		private object MountRaDecPathNew(dynamic parameters)
		{
			// A fresh path typed as apparent RA/Dec replaces the current one, discarding any
			// points added before.
			App.HttpServer.MountPath = new MountPath(CoordType.RaDecApparent);
			return Status(parameters);
		}

		private object MountRaDecPathShow(dynamic parameters)
		{
			var sb = new StringBuilder();
			// Each point becomes one line of Julian day, RA in hours and Dec in degrees, oldest
			// first, printed with StringUtil.FormatDoubleStrict.
			foreach (var pa in App.HttpServer.MountPath.MountPathPointsOrderedByTime)
			{
				sb.AppendLine(
					StringUtil.FormatDoubleStrict(pa.JulianDay)
					+ ", "
					+ StringUtil.FormatDoubleStrict(pa.Coord0.Hours)
					+ ", "
					+ StringUtil.FormatDoubleStrict(pa.Coord1.Degs));
			}
			return Response.AsText(sb.ToString());
		}

		private object MountRaDecPathAddPoint(dynamic parameters)
		{
			var julianDayText = GetParam("jd");
			var ra_j2000_hours = GetParam("ra_j2000_hours");
			var dec_j2000_degs = GetParam("dec_j2000_degs");

			// All three parameters must be present before any of them is parsed; each parse
			// failure is reported with its own parameter name.
			if (julianDayText == null)
				return ErrorResponse("Missing required parameter: jd");
			if (ra_j2000_hours == null)
				return ErrorResponse("Missing required parameter: ra_j2000_hours");
			if (dec_j2000_degs == null)
				return ErrorResponse("Missing required parameter: dec_j2000_degs");

			double julianDay;
			try
			{
				julianDay = StringUtil.ParseDoubleStrict(julianDayText);
			}
			catch (Exception e)
			{
				return ErrorResponse("Unable to parse jd: " + e.Message);
			}

			Angle ra;
			try
			{
				ra = Angle.FromHms(ra_j2000_hours);
			}
			catch (Exception e)
			{
				return ErrorResponse("Unable to parse ra_j2000_hours: " + e.Message);
			}

			Angle dec;
			try
			{
				dec = Angle.FromDms(dec_j2000_degs);
			}
			catch (Exception e)
			{
				return ErrorResponse("Unable to parse dec_j2000_degs: " + e.Message);
			}

			// Convert from J2000 >> apparent
			var radec = new RaDec(ra, dec);
			// The path is typed as apparent coordinates, so the J2000 input is converted before
			// storing; the given Julian day is stored alongside it.
			var apparent = radec.J2000ToNow();

			// Unlike the model handlers, this adds to the path directly on the request thread
			// rather than through RunOnThread.
			App.HttpServer.MountPath.Add(julianDay, apparent.Ra, apparent.Dec);

			return Status(parameters);
		}

		#endregion
	}
}

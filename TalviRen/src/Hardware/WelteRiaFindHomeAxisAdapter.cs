/*
 * Lets the generic home-finding logic drive a WelteRia axis by turning its status queries, moves,
 * encoder resets and software limit settings into calls on the axis client. GetStatus checks the
 * requested value IDs, then reads five axis values in one request and maps them onto a status
 * object. The other methods convert their double arguments to integer counts and forward them.
 */
using System;
using System.Linq;
using TalviRen.MotionControl;
using TalviRen.Hardware.Solvavo;

namespace TalviRen.Hardware
{
	/// <summary>
	/// Adapts the home-finding calls onto a WelteRiaAxisClient. Doubles passed in are truncated to
	/// whole encoder counts before they reach the axis.
	/// </summary>
	public class WelteRiaFindHomeAxisAdapter : FindHomeAxisAdapter
	{
		private WelteRiaAxisClient _axis;

		/// <summary>
		/// Used as the acceleration of every Goto; because it is a public field, a change affects
		/// only later moves.
		/// </summary>
		public int AccelerationCountsPerSecSqr = 200000;

		public WelteRiaFindHomeAxisAdapter(WelteRiaAxisClient axis)
		{
			_axis = axis;
		}

		public override FindHomeAxisAdapterStatus GetStatus(params FindHomeAxisAdapterValueID[] values)
		{
			// check for unhandled values requested
			var supportedValues = new FindHomeAxisAdapterValueID[] {
				FindHomeAxisAdapterValueID.IsNegativeSoftwareLimitEnabled,
				FindHomeAxisAdapterValueID.IsPositiveSoftwareLimitEnabled,
				FindHomeAxisAdapterValueID.HomeSensor,
				FindHomeAxisAdapterValueID.Position,
				FindHomeAxisAdapterValueID.IsMotorEnabled,
				FindHomeAxisAdapterValueID.IsMoveInProgress,
				FindHomeAxisAdapterValueID.MotorError
			};
			// Any unsupported ID fails the whole call before the axis is queried.
			foreach (var id in values) {
				if (!supportedValues.Contains(id)) {
					throw new ArgumentException("Unhandled value: " + id.ToString());
				}
			}

			// build the status object
			var status = new FindHomeAxisAdapterStatus();
			// All five values are fetched regardless of which IDs were requested, and the indexes
			// below follow this array's order.
			var resultPieces = _axis.GetValues(new WelteRiaAxisValue[] {
				WelteRiaAxisValue.NEGATIVE_LIMIT_ENABLED,
				WelteRiaAxisValue.POSITIVE_LIMIT_ENABLED,
				WelteRiaAxisValue.STATUS_WORD,
				WelteRiaAxisValue.POSITION,
				WelteRiaAxisValue.ERROR_CODE
			});
			status.IsNegativeSoftwareLimitEnabled = (int)resultPieces[0] != 0;
			status.IsPositiveSoftwareLimitEnabled = (int)resultPieces[1] != 0;
			WelteRiaAxisStatusWord sw = new WelteRiaAxisStatusWord((int)resultPieces[2]);
			status.Position = (int)resultPieces[3];
			status.HomeSensor = sw.Input1;
			status.IsMotorEnabled = sw.IsMotorEnabled;
			// Only the MS_GOTO motion state counts as a move in progress; MotorError stays unset
			// unless the state is MS_ERROR.
			status.IsMoveInProgress = sw.MotionState == MotionState.MS_GOTO;
			if (sw.MotionState == MotionState.MS_ERROR) {
				status.MotorError = "Motor error: " + sw.ErrorCode.ToString();
			}

			return status;
		}

		public override void Goto(double target, double vel)
		{
			// Casting truncates toward zero: 1234.9 becomes 1234 and -5.7 becomes -5.
			var pos = (int)target;
			var speed = (int)vel;
			var acc = this.AccelerationCountsPerSecSqr;
			_axis.Goto(pos, speed, acc);
		}

		public override void SetEncoder(double position)
		{
			var value = (int)position;
			_axis.SetEncoder(value);
		}

		public override void SetNegativeSoftwareLimitEnabled(bool isEnabled)
		{
			_axis.SetIntValue(WelteRiaAxisValue.NEGATIVE_LIMIT_ENABLED, isEnabled ? 1 : 0);
		}

		public override void SetNegativeSoftwareLimitPosition(double value)
		{
			var intValue = (int)value;
			_axis.SetIntValue(WelteRiaAxisValue.NEGATIVE_LIMIT_COUNTS, intValue);
		}

		public override void SetPositiveSoftwareLimitEnabled(bool isEnabled)
		{
			_axis.SetIntValue(WelteRiaAxisValue.POSITIVE_LIMIT_ENABLED, isEnabled ? 1 : 0);
		}

		public override void SetPositiveSoftwareLimitPosition(double value)
		{
			var intValue = (int)value;
			_axis.SetIntValue(WelteRiaAxisValue.POSITIVE_LIMIT_COUNTS, intValue);
		}

		public override void Stop()
		{
			_axis.Stop();
		}
	}
}

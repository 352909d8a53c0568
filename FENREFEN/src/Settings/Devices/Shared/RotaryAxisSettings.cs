using System.Linq;
using System.Windows.Forms;
using TalviRen.Config;

namespace FENREFEN.Settings.Devices.Shared
{
	/// <summary>
	/// Motion limits, speeds and homing for one rotary axis, keyed by the name passed to the
	/// constructor. Every setting starts at 0.0 and is hidden while at its default, so a
	/// SetDefaults_ method picks the values for a given hardware model.
	/// </summary>
	public class RotaryAxisSettings : SettingsGroup
	{
		public readonly Setting<double> VelocityDegsPerSec;
		public readonly Setting<double> AccelerationDegsPerSecSqr;
		public readonly Setting<double> ApproachTimeConstantSeconds;
		public readonly Setting<double> NegativeSoftwareLimitDegs;
		public readonly Setting<double> PositiveSoftwareLimitDegs;

		/// <summary>
		/// Null unless a SetDefaults_ method that adds it has run, so callers check HasCountsPerRev
		/// before reading it.
		/// </summary>
		public Setting<double> CountsPerRev { get; protected set; }
		public bool HasCountsPerRev => CountsPerRev != null;

		/// <summary>
		/// These three stay null unless SetDefaults_CDK700v2Azimuth or SetDefaults_CDK700v2Altitude
		/// adds them, so they need a null check before use.
		/// </summary>
		public Setting<double> HomePositionDegs { get; protected set; }
		public Setting<bool> UseAlternateSensorForHoming { get; protected set; }
		public Setting<double> NegativeLimitHomeInitDegs { get; protected set; }


		/// <summary>
		/// The SetDefaults_ methods change DefaultValue, and some also Add new settings. Each
		/// should run once, right after construction, because a second call would Add the same
		/// keyword twice.
		/// </summary>
		public void SetDefaults_T600Azimuth()
		{
			// Average rotation rate over 0 to 359 degrees is just over 15 deg/sec. The fastest single
			// motion rate is just over 17.75 deg/sec, so setting 15 here follows the same pattern as
			// older CDKs using azimuth motors capable of 24 deg/sec.
			VelocityDegsPerSec.DefaultValue = 15.0;

			// Largest observed rate of change of velocity was 14 deg/sec^2 for T600
			AccelerationDegsPerSecSqr.DefaultValue = 15.0;

			// This is ok for T600; alt may want a lower value
			ApproachTimeConstantSeconds.DefaultValue = 0.2;

			// Limits of +/-330 give 660 degrees of travel, so the axis can pass through any
			// azimuth with 300 degrees of overlap.
			NegativeSoftwareLimitDegs.DefaultValue = -330.0;
			PositiveSoftwareLimitDegs.DefaultValue = 330.0;

		}

		public void SetDefaults_T600Altitude()
		{
			// Average rotation rate over 0 to 90 degrees is just under 15 deg/sec. The fastest single
			// motion rate is about 17 deg/sec.
			VelocityDegsPerSec.DefaultValue = 15.0;

			// Largest observed rate of change of velocity was 15 deg/sec^2 for T600
			AccelerationDegsPerSecSqr.DefaultValue = 15.0;

			// This may be suitable for some mounts, but altitude may benefit from a lower value.
			ApproachTimeConstantSeconds.DefaultValue = 0.2;

			// Altitude stays between 15 and 90.5, so the optical tube is kept above low horizons
			// while still able to reach just past zenith.
			NegativeSoftwareLimitDegs.DefaultValue = 15.0;
			PositiveSoftwareLimitDegs.DefaultValue = 90.5;

		}

		public void SetDefaults_CDK700v2Azimuth()
		{
			// Average rotation rate over 0 to 359 degrees is just under 8 deg/sec. The fastest single
			// motion rate is about 16 deg/sec.
			VelocityDegsPerSec.DefaultValue = 15.0;

			// Largest observed rate of change of velocity was 8 deg/sec^2 for CDK700
			AccelerationDegsPerSecSqr.DefaultValue = 15.0;

			ApproachTimeConstantSeconds.DefaultValue = 0.5;

			NegativeSoftwareLimitDegs.DefaultValue = -320.0;
			PositiveSoftwareLimitDegs.DefaultValue = 320.0;

			// -9999.0 is the default value for the azimuth home position.
			HomePositionDegs = Add("HomePositionDegs", -9999.0);
			HomePositionDegs.HideIfValueEqualsDefault = true;

		}


		public void SetDefaults_CDK700v2Altitude()
		{
			// Average rotation rate over 0 to 90 degrees was less than 10 deg/sec. The fastest single
			// motion rate is just over 14.5 deg/sec.
			VelocityDegsPerSec.DefaultValue = 15.0;

			// Largest observed rate of change of velocity was 13 deg/sec^2 for CDK700
			AccelerationDegsPerSecSqr.DefaultValue = 15.0;

			// May need to reduce for until wind shielding is available for altitude
			ApproachTimeConstantSeconds.DefaultValue = 0.5;

			NegativeSoftwareLimitDegs.DefaultValue = 12.0;
			PositiveSoftwareLimitDegs.DefaultValue = 90.0;

			// Adding the altitude homing settings only here keeps them out of configurations for
			// other models.
			HomePositionDegs = Add("HomePositionDegs", 45.0);
			HomePositionDegs.HideIfValueEqualsDefault = true;

			UseAlternateSensorForHoming = Add("UseAlternateSensorForHoming", false);
			UseAlternateSensorForHoming.HideIfValueEqualsDefault = true;

			NegativeLimitHomeInitDegs = Add("NegativeLimitHomeInitDegs", 20.0);
			NegativeLimitHomeInitDegs.HideIfValueEqualsDefault = true;

		}

		public void SetDefaults_PW1000Azimuth()
		{
			// Average rotation rate over 0 to 359 degrees is about 7.5 deg/sec. The fastest single
			// motion rate is about 16 deg/sec.
			VelocityDegsPerSec.DefaultValue = 15.0;

			// Largest observed rate of change of velocity was 7 deg/sec^2 for WELVARIA
			AccelerationDegsPerSecSqr.DefaultValue = 7.0;

			// This is ok for WELVARIA; alt may want a lower value.
			ApproachTimeConstantSeconds.DefaultValue = 0.5;

			NegativeSoftwareLimitDegs.DefaultValue = -340.0;
			PositiveSoftwareLimitDegs.DefaultValue = 340.0;

		}

		public void SetDefaults_PW1000Altitude()
		{
			// Average rotation rate over 0 to 90 degrees is just over 15 deg/sec. The fastest single
			// motion rate is just under 16 deg/sec.
			VelocityDegsPerSec.DefaultValue = 15.0;

			// Largest observed rate of change of velocity was 10 deg/sec^2 for WELVARIA
			AccelerationDegsPerSecSqr.DefaultValue = 7.0;

			// This may be suitable for some mounts, but altitude may benefit from a larger value.
			ApproachTimeConstantSeconds.DefaultValue = 0.5;

			NegativeSoftwareLimitDegs.DefaultValue = 10.0;
			PositiveSoftwareLimitDegs.DefaultValue = 91.0;

		}

		public void SetDefaults_PW700Azimuth()
		{
			// Average rotation rate over 0 to 359 degrees is just under 8 deg/sec. The fastest single
			// motion rate is about 15.75 deg/sec.
			VelocityDegsPerSec.DefaultValue = 15.0;

			// Largest observed rate of change of velocity was 8 deg/sec^2 for PW700
			AccelerationDegsPerSecSqr.DefaultValue = 15.0;

			ApproachTimeConstantSeconds.DefaultValue = 0.2;

			NegativeSoftwareLimitDegs.DefaultValue = -340.0;
			PositiveSoftwareLimitDegs.DefaultValue = 340.0;

		}

		public void SetDefaults_PW700Altitude()
		{
			// Average rotation rate over 0 to 90 degrees is just under 15 deg/sec. The fastest single
			// motion rate is just under 16 deg/sec.
			VelocityDegsPerSec.DefaultValue = 15.0;

			// Largest observed rate of change of velocity was 25 deg/sec^2 under extreme conditions for PW700
			// 10 deg/sec^2 is ok but can still see warnings in some conditions
			AccelerationDegsPerSecSqr.DefaultValue = 10.0;

			// This may be suitable for some mounts, but altitude may benefit from a lower value.
			ApproachTimeConstantSeconds.DefaultValue = 0.2;

			NegativeSoftwareLimitDegs.DefaultValue = 15.0;
			PositiveSoftwareLimitDegs.DefaultValue = 90.5;

		}



		public void SetDefaults_PW1000Rotator()
		{
			// Average rotation rate over -180 to 180 degrees is just under 15 deg/sec. The fastest single
			// motion rate is about 17 deg/sec.
			VelocityDegsPerSec.DefaultValue = 15.0;

			// Largest observed rate of change of velocity was 40 deg/sec^2, but observed to be
			// as low as 10 deg/sec^2 and recommended to be left at the default.
			AccelerationDegsPerSecSqr.DefaultValue = 15.0;

			// This is ok for WELVARIA; alt may want a lower value
			ApproachTimeConstantSeconds.DefaultValue = 0.5;

			NegativeSoftwareLimitDegs.DefaultValue = -340.0;
			PositiveSoftwareLimitDegs.DefaultValue = 340.0;

		}

		public void SetDefaults_Series5Rotator()
		{
			// Counts per revolution for this rotator. It is not hidden, so it always shows for
			// Series 5.
			CountsPerRev = Add("CountsPerRev", 3637531.000);

			// Average rotation rate over a range of a few tens of degrees is about 6 deg/sec.
			VelocityDegsPerSec.DefaultValue = 6.0;

			// Largest observed rate of change of velocity (due approach to destination) was
			// between 15 and 18 deg/sec^2
			AccelerationDegsPerSecSqr.DefaultValue = 15.0;

			// This may be ok for larger ranges of motion, but for small motions may benefit from a lower approach time constant.
			ApproachTimeConstantSeconds.DefaultValue = 0.5;

			NegativeSoftwareLimitDegs.DefaultValue = -340.0;
			PositiveSoftwareLimitDegs.DefaultValue = 340.0;

		}

		public void SetDefaults_IRF90Rotator()
		{
			CountsPerRev = Add("CountsPerRev", 13106880.000);

			// Average and max observed rotation rate is about 2.5 deg/sec.
			VelocityDegsPerSec.DefaultValue = 2.5;

			// Observed rates of change of velocity range from 150 to 1600 deg/sec^2 depending on gear, etc
			AccelerationDegsPerSecSqr.DefaultValue = 1000.0;

			// Controls how aggressively the IRF tries to match what is specified by the adaptive optics real-time "loop".
			ApproachTimeConstantSeconds.DefaultValue = 0.5;

			// The limits span exactly one turn, 0 to 360, with no overlap, unlike the other
			// rotators which allow +/-340.
			NegativeSoftwareLimitDegs.DefaultValue = 0.0;
			PositiveSoftwareLimitDegs.DefaultValue = 360.0;
		}

		public void SetDefaults_EnclosureRotation()
		{
			// Average/max observed rotation rate is about 18 deg/sec.
			VelocityDegsPerSec.DefaultValue = 20.0;

			// Observed rate of change of velocity is about 5 deg/sec
			AccelerationDegsPerSecSqr.DefaultValue = 5.0;

			// May need to reduce for alt
			ApproachTimeConstantSeconds.DefaultValue = 0.2;

			NegativeSoftwareLimitDegs.DefaultValue = -310.0;
			PositiveSoftwareLimitDegs.DefaultValue = 310.0;
		}

		public void SetDefaults_EnclosureShutter()
		{
			// Average/max observed rate during running shutter to align with approximate bottom of open... varies depending on what the shutter is at vs where it needs to go to try to align with mount... maybe 2 to 2.5 deg/sec?
			VelocityDegsPerSec.DefaultValue = 2.5;

			AccelerationDegsPerSecSqr.DefaultValue = 2.5;

			// May need to reduce for alt; damps under-shoot; at 0.2, was observed to drive with full velocity and then (nothing) for about 7 seconds as it approached its target because initial normal acceleration did not include as part of the range of the shutter's motions (alignment to (perspective) mount's (2-sided) reference vs bottom of shutter same reference at the domes interface of shutter open and shutter close).
			ApproachTimeConstantSeconds.DefaultValue = 0.5;

			// The software limits sit well past the physical travel of about -4 to 93 degrees, so
			// that open and close time out on duration rather than stopping at the limit.
			NegativeSoftwareLimitDegs.DefaultValue = -30.0; // Physically, about -4; better to use the duration of shutter close
			PositiveSoftwareLimitDegs.DefaultValue = 100.0; // Physically, about 93; better to use the duration of shutter open
		}


		/// <summary>
		/// The 700 and PF1000 window presets match except for CountsPerRev.
		/// </summary>
		public void SetDefaults_EnclosureWindow700()
		{
			// Because 10 Deg/Sec is ~ 3.3 full revolutions per minute vs 3 for RALRIVIK2, if the closed setting is misconfiged, it will over-spin a lot, which I'd rather have while testing so its easy to catch
			VelocityDegsPerSec.DefaultValue = 10.0;

			// Because .6 second shutter interlocks with window and mount operation time when mount is asked to move X Deg/Sec while the shutter is still opening, plus some anticipation of trying to reach the window at the same time as the shutter with (for 1 Degree) +/- .1 Deg/Sec. At the default of 5-ish Deg/Sec (like RALRIVIK2), you could never reach the window/shutter interlock time while open, because you would have decelerated to stop (while still between open and close positions) in half the requested time.
			AccelerationDegsPerSecSqr.DefaultValue = 40.0;

			ApproachTimeConstantSeconds.DefaultValue = 0.5;

			NegativeSoftwareLimitDegs.DefaultValue = 0.0;
			PositiveSoftwareLimitDegs.DefaultValue = 90.0;


			// Do not allow changes to this group of settings, unless the dome controller version is not already embedded here
			// I still wish I could see at least count for debugging, though I don't (yet?) see a need to edit.
			CountsPerRev = Add("CountsPerRev", 1757326.000);
			// The value is hidden while it equals the model constant, so it appears in the file
			// only after someone changes it.
			CountsPerRev.HideIfValueEqualsDefault = true;
		}


		public void SetDefaults_EnclosureWindowPF1000()
		{
			// Because 10 Deg/Sec is ~ 3.3 full revolutions per minute vs 3 for RALRIVIK2, if the closed setting is misconfiged, it will over-spin a lot, which I'd rather have while testing so its easy to catch
			VelocityDegsPerSec.DefaultValue = 10.0;

			// Because .6 second shutter interlocks with window and mount operation time when mount is asked to move X Deg/Sec while the shutter is still opening, plus some anticipation of trying to reach the window at the same time as the shutter with (for 1 Degree) +/- .1 Deg/Sec. At the default of 5-ish Deg/Sec (like RALRIVIK2), you could never reach the window/shutter interlock time while open, because you would have decelerated to stop (while still between open and close positions) in half the requested time.
			AccelerationDegsPerSecSqr.DefaultValue = 40.0;

			ApproachTimeConstantSeconds.DefaultValue = 0.5;

			NegativeSoftwareLimitDegs.DefaultValue = 0.0;
			PositiveSoftwareLimitDegs.DefaultValue = 90.0;


			// Do not allow changes to this group of settings, unless the dome controller version is not already embedded here
			// I still wish I could see at least count for debugging, though I don't (yet?) see a need to edit.
			CountsPerRev = Add("CountsPerRev", 1278657.167);
			CountsPerRev.HideIfValueEqualsDefault = true;
		}


		/// <summary>
		/// Only the five common settings are added here. The keyword names the group inside the
		/// parent configuration.
		/// </summary>
		public RotaryAxisSettings(string keyword) : base(keyword)
		{
			DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;
			Add(ref VelocityDegsPerSec, "VelocityDegsPerSec", 0.0);
			VelocityDegsPerSec.HideIfValueEqualsDefault = true;

			Add(ref AccelerationDegsPerSecSqr, "AccelerationDegsPerSecSqr", 0.0);
			AccelerationDegsPerSecSqr.HideIfValueEqualsDefault = true;

			Add(ref ApproachTimeConstantSeconds, "ApproachTimeConstantSeconds", 0.0);
			ApproachTimeConstantSeconds.HideIfValueEqualsDefault = true;

			Add(ref NegativeSoftwareLimitDegs, "NegativeSoftwareLimitDegs", 0.0);
			NegativeSoftwareLimitDegs.HideIfValueEqualsDefault = true;

			Add(ref PositiveSoftwareLimitDegs, "PositiveSoftwareLimitDegs", 0.0);
			PositiveSoftwareLimitDegs.HideIfValueEqualsDefault = true;
		}

	}
}

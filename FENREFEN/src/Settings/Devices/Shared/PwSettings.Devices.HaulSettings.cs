/*
 * Defines two reusable settings subgroups, each created under a keyword passed to the base
 * SettingsGroup: one for backlash handling and one for the limits and sensor flags of an absolute
 * encoder unwinder. For the unwinder, SetDefaults copies default values from an
 * AbsoluteEncoderUnwinder, such as one built by an AbsoluteEncoderUnwinders preset.
 * ApplyToUnwinder later copies the current values into a live unwinder, so values move from preset
 * to settings and from settings to the working object.
 */
using TalviRen.Config;
using TalviRen.MotionControl;

namespace FENREFEN.Settings.Devices.Shared {
  public class BacklashSettings : SettingsGroup {
    public readonly Setting<bool> Enabled;
    public readonly Setting<bool> FinalApproachPositive;
    public readonly Setting<double> OvershootMicrons;

    public BacklashSettings(string keyword) : base(keyword) {
      Add(ref Enabled, "Enabled", true);
      Add(ref FinalApproachPositive, "FinalApproachPositive", false);
      Add(ref OvershootMicrons, "OvershootMicrons", 100.0);
    }
  }

  public class AbsoluteEncoderUnwinderSettings : SettingsGroup {
    public readonly Setting<double> MinPosDegs;
    public readonly Setting<double> MinPosDegsIfCcwLow;
    public readonly Setting<double> MaxPosDegsIfCcwHigh;
    public readonly Setting<double> MinPosDegsIfCwHigh;
    public readonly Setting<double> MaxPosDegsIfCwLow;
    public readonly Setting<double> MaxPosDegs;
    public readonly Setting<bool> UseCcwSensor;
    public readonly Setting<bool> UseCwSensor;
    public readonly Setting<bool> MonitorSensors;

    /// <summary>
    /// All six limits start at zero and both sensors start off until a SetDefaults call supplies a
    /// machine's values.
    /// </summary>
    public AbsoluteEncoderUnwinderSettings(string keyword) : base(keyword) {
      Add(ref MinPosDegs, "MinPosDegs", 0.0);
      Add(ref MinPosDegsIfCcwLow, "MinPosDegsIfCcwLow", 0.0);
      Add(ref MaxPosDegsIfCcwHigh, "MaxPosDegsIfCcwHigh", 0.0);
      Add(ref MinPosDegsIfCwHigh, "MinPosDegsIfCwHigh", 0.0);
      Add(ref MaxPosDegsIfCwLow, "MaxPosDegsIfCwLow", 0.0);
      Add(ref MaxPosDegs, "MaxPosDegs", 0.0);
      Add(ref UseCcwSensor, "UseCcwSensor", false);
      Add(ref UseCwSensor, "UseCwSensor", false);
      Add(ref MonitorSensors, "MonitorSensors", true);
    }

    /// <summary>
    /// Each preset method fetches a new unwinder from AbsoluteEncoderUnwinders and passes it to
    /// SetDefaults, so adding a machine means one more method of this form.
    /// </summary>
    public void SetDefaults_PW1000Azimuth() {
      var unwinderDefaults = AbsoluteEncoderUnwinders.PW1000Azimuth();
      SetDefaults(unwinderDefaults);
    }

    public void SetDefaults_PW1000Rotator() {
      var unwinderDefaults = AbsoluteEncoderUnwinders.PW1000Rotator();
      SetDefaults(unwinderDefaults);
    }

    public void SetDefaults_PW700Azimuth() {
      var unwinderDefaults = AbsoluteEncoderUnwinders.PW700Azimuth();
      SetDefaults(unwinderDefaults);
    }

    public void SetDefaults_T600Azimuth() {
      var unwinderDefaults = AbsoluteEncoderUnwinders.T600Azimuth();
      SetDefaults(unwinderDefaults);
    }

    /// <summary>
    /// Only DefaultValue is written. MonitorSensors is not touched, so it keeps its true default
    /// whatever the preset holds.
    /// </summary>
    public void SetDefaults(AbsoluteEncoderUnwinder unwinderDefaults) {
      MinPosDegs.DefaultValue = unwinderDefaults.MinPosDegs;
      MinPosDegsIfCcwLow.DefaultValue = unwinderDefaults.MinPosDegsIfCcwLow;
      MaxPosDegsIfCcwHigh.DefaultValue = unwinderDefaults.MaxPosDegsIfCcwHigh;
      MaxPosDegsIfCwLow.DefaultValue = unwinderDefaults.MaxPosDegsIfCwLow;
      MinPosDegsIfCwHigh.DefaultValue = unwinderDefaults.MinPosDegsIfCwHigh;
      MaxPosDegs.DefaultValue = unwinderDefaults.MaxPosDegs;
      UseCcwSensor.DefaultValue = unwinderDefaults.UseCcwSensor;
      UseCwSensor.DefaultValue = unwinderDefaults.UseCwSensor;
    }

    /// <summary>
    /// Copies current values, not defaults, into the given unwinder, covering the same eight
    /// settings as SetDefaults; MonitorSensors is not copied.
    /// </summary>
    public void ApplyToUnwinder(AbsoluteEncoderUnwinder unwinder) {
      unwinder.MinPosDegs = MinPosDegs.Value;
      unwinder.MinPosDegsIfCcwLow = MinPosDegsIfCcwLow.Value;
      unwinder.MaxPosDegsIfCcwHigh = MaxPosDegsIfCcwHigh.Value;
      unwinder.MaxPosDegsIfCwLow = MaxPosDegsIfCwLow.Value;
      unwinder.MinPosDegsIfCwHigh = MinPosDegsIfCwHigh.Value;
      unwinder.MaxPosDegs = MaxPosDegs.Value;
      unwinder.UseCcwSensor = UseCcwSensor.Value;
      unwinder.UseCwSensor = UseCwSensor.Value;
    }
  }
}

/*
 * Holds the motion settings of one linear focuser axis in microns: velocity, acceleration and two
 * software limits, all zero until a model-specific SetDefaults method replaces them.
 * CountsPerMicron is optional and exists only after a SetDefaults method that registers it has
 * run, so code reading it checks HasCountsPerMicron first.
 */
using TalviRen.Config;

namespace FENREFEN.Settings.Devices.Shared {
  public class LinearAxisSettings : SettingsGroup {
    public readonly Setting<double> VelocityMicronsPerSec;
    public readonly Setting<double> AccelerationMicronsPerSecSqr;
    public readonly Setting<double> NegativeSoftwareLimitMicrons;
    public readonly Setting<double> PositiveSoftwareLimitMicrons;
    public Setting<double> CountsPerMicron { get; private set; }
    /// <summary>
    /// This is false until AddCountsPerMicron runs; the ACR instrument and PW1000 M2 defaults never
    /// register it.
    /// </summary>
    public bool HasCountsPerMicron => CountsPerMicron != null;

    public void SetDefaults_PW1000InstrumentFocuser_ACR() {
      VelocityMicronsPerSec.DefaultValue = 500.0;
      AccelerationMicronsPerSecSqr.DefaultValue = 1000.0;
      NegativeSoftwareLimitMicrons.DefaultValue = 0;
      PositiveSoftwareLimitMicrons.DefaultValue = 30000.0;
    }

    public void SetDefaults_PW1000InstrumentFocuser_Elmo() {
      // Reuses the ACR motion values and limits of 0 to 30000 microns and adds the scale, so at
      // 283.708 counts per micron the upper limit is 8,511,240 counts.
      SetDefaults_PW1000InstrumentFocuser_ACR();
      AddCountsPerMicron(283.708);
    }

    public void SetDefaults_PW1000M2Focuser() {
      VelocityMicronsPerSec.DefaultValue = 200.0;
      AccelerationMicronsPerSecSqr.DefaultValue = 1000.0; // not calibrated
      NegativeSoftwareLimitMicrons.DefaultValue = 0.0;
      PositiveSoftwareLimitMicrons.DefaultValue = 20000.0;
    }

    public void SetDefaults_Series5Focuser() {
      VelocityMicronsPerSec.DefaultValue = 200.0;
      AccelerationMicronsPerSecSqr.DefaultValue = 1000.0; // not calibrated
      NegativeSoftwareLimitMicrons.DefaultValue = 0.0;
      PositiveSoftwareLimitMicrons.DefaultValue = 14500.0;
      // At 464.4283 counts per micron, the 14500-micron upper limit is about 6,734,210 counts.
      AddCountsPerMicron(464.4283);
    }

    public void SetDefaults_RC700M2Focuser() {
      VelocityMicronsPerSec.DefaultValue = 200.0;
      AccelerationMicronsPerSecSqr.DefaultValue = 1000.0; // not calibrated
      NegativeSoftwareLimitMicrons.DefaultValue = 0.0;
      PositiveSoftwareLimitMicrons.DefaultValue = 26000.0;
      AddCountsPerMicron(851.452);
    }

    public void SetDefaults_RC1000M2Focuser() {
      VelocityMicronsPerSec.DefaultValue = 250.0;
      AccelerationMicronsPerSecSqr.DefaultValue = 1000.0; // not calibrated
      NegativeSoftwareLimitMicrons.DefaultValue = 0.0;
      PositiveSoftwareLimitMicrons.DefaultValue = 26000.0;
      AddCountsPerMicron(662.0);
    }

    public void SetDefaults_HedrickFocuser() {
      VelocityMicronsPerSec.DefaultValue = 800.0;
      AccelerationMicronsPerSecSqr.DefaultValue = 10000.0;
      NegativeSoftwareLimitMicrons.DefaultValue = 0.0;
      PositiveSoftwareLimitMicrons.DefaultValue = 30000.0;
      AddCountsPerMicron(115.134);
    }

    public void SetDefaults_IRF90Focuser() {
      VelocityMicronsPerSec.DefaultValue = 450.0;
      AccelerationMicronsPerSecSqr.DefaultValue = 10000.0;
      NegativeSoftwareLimitMicrons.DefaultValue = 0.0;
      PositiveSoftwareLimitMicrons.DefaultValue = 30000.0;
      AddCountsPerMicron(207.288);
    }

    private void AddCountsPerMicron(double countsPerMicron) {
      // The setting is registered here rather than in the constructor, so only models whose
      // SetDefaults method calls this have it, and the property is set from the Add return value.
      CountsPerMicron = Add("CountsPerMicron", countsPerMicron);
    }

    /// <summary>
    /// The four settings start at zero; factories apply one SetDefaults method after construction
    /// to set model values.
    /// </summary>
    public LinearAxisSettings(string keyword) : base(keyword) {
      Add(ref VelocityMicronsPerSec, "VelocityMicronsPerSec", 0.0);
      Add(ref AccelerationMicronsPerSecSqr, "AccelerationMicronsPerSecSqr", 0.0);
      Add(ref NegativeSoftwareLimitMicrons, "NegativeSoftwareLimitMicrons", 0.0);
      Add(ref PositiveSoftwareLimitMicrons, "PositiveSoftwareLimitMicrons", 0.0);
    }
  }
}

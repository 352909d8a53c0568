/*
 * Defines the autofocus settings group, saved as AutoFocus.cfg. It holds a switch for the V3
 * autofocus, the step count, the step size, the exposure length and the binning. Each number has a
 * lower-bound validator.
 */
using System;
using TalviRen;
using TalviRen.Config;

namespace FENREFEN.Settings
{
    internal class AutoFocusSettings : SettingsGroup
    {
        public readonly Setting<bool> UseAutoFocusV3;
        public readonly Setting<int> NumSteps;
        public readonly Setting<int> StepSize;
        public readonly Setting<Double> ExposureLengthSeconds;
        public readonly Setting<int> Binning;

        public AutoFocusSettings()
        {
            DefaultFilename = "AutoFocus.cfg";
            DefaultDirectory = Paths.Fenrefen.Settings;

            Add(ref UseAutoFocusV3, nameof(UseAutoFocusV3), false);
            Add(ref NumSteps, nameof(NumSteps), 5);
            NumSteps.Validators.AtLeast(1);

            Add(ref StepSize, nameof(StepSize), 500);
            StepSize.Validators.AtLeast(1);

            Add(ref ExposureLengthSeconds, nameof(ExposureLengthSeconds), 5.0);
            // The exposure length may be zero, unlike the integer settings, which must each be at
            // least 1.
            ExposureLengthSeconds.Validators.AtLeast(0.0);

            Add(ref Binning, nameof(Binning), 1);
            Binning.Validators.AtLeast(1);
        }
    }
}

/*
 * Settings with no behaviour of their own. SelectedFilters starts as an empty array, so calling
 * Add through IList throws NotSupportedException until the list is replaced.
 */
using TalviRen.Hardware.Elmo;
using System.Collections.Generic;

namespace TalviRen.ControlSystems
{
    public class TuningOptimizerSettings
    {
        public int NumIterationsToRun;
        public bool IncreasePhaseMarginBeforeSolving;
        public bool UseSameRandomNumberGeneratorSeed;
        public double GainMarginDb;
        public double PhaseMarginDegs;
        public IList<ElmoFilterType> SelectedFilters = new ElmoFilterType[0];
        public double MinimumAcceptableGain = 0;
    }
}

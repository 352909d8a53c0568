using TalviRen.Maths;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TalviRen.ControlSystems
{
    /// <summary>
    /// Plant response to CTS command, user current command, or whatever the inputs is, for a range of frequencies.
    /// Typically, a plant sweep is used to obtain the Bode Plot or Nyquist Plot of the frequecy response.
    /// </summary>
    public class PlantSweep
    {
        string _name = "(no name)";
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // The event fires only on an actual change, so setting the same name is silent.
                if (_name != value)
                {
                    _name = value;
                    if (NameChanged != null)
                        NameChanged();
                }
            }
        }

        public event Action NameChanged;

        public List<PlantSample> Samples = new List<PlantSample>();

        /// <summary>
        /// Suggests new measurements by looking for gaps in the current frequency response readings.
        /// </summary>
        public List<PlantSample> FindUndersampledFrequecies(double maxDeltaGainDb, double maxDeltaPhaseDegs, double minDeltaFreqFactor)
        {
            List<PlantSample> newSamples = new List<PlantSample>();

            int i = 0;
            while (i < Samples.Count-1)
            {
                PlantSample oldSample = Samples[i];
                PlantSample newSample = Samples[i + 1];

                //how much does the phase change between this one and the last one?
                double dPhaseDegs = newSample.PhaseDegs - oldSample.PhaseDegs;

                //normalize delta into degress
                dPhaseDegs = MathUtil.Rerange(dPhaseDegs, -180, 180);

                //the phase difference is between 0 and 180, but we don't care about which way
                //it changes at this point
                double absDeltaPhaseDegs = Math.Abs(dPhaseDegs);

                //determine whether the frequency step was big enough to take an extra intermediate measurement
                double freqRatio = newSample.FreqHz / oldSample.FreqHz;
                // Pairs already closer than this ratio are not split further regardless of gain or
                // phase change.
                if (freqRatio < minDeltaFreqFactor)
                {
                    //modify this to skip, and move on to the next.
                    i++;
                    continue;
                }

                double gainDifferenceDb = newSample.GainDb - oldSample.GainDb;
                double absGainDifferenceDb = Math.Abs(gainDifferenceDb);

                //undersampled if phase delta is too great, or gain delta is too great
                if ((absDeltaPhaseDegs > maxDeltaPhaseDegs) || (absGainDifferenceDb > maxDeltaGainDb))
                {
                    // Midpoint is linear, not geometric, in frequency; gain and phase are likewise
                    // straight averages.
                    double freqHz = (newSample.FreqHz + oldSample.FreqHz) / 2;

                    double gainDb = (newSample.GainDb + oldSample.GainDb) / 2;
                    // Averaging raw phases across a wrap can land far from both; e.g. 170 and -170
                    // give 0.
                    double phaseDegs = (newSample.PhaseDegs + oldSample.PhaseDegs) / 2;

                    PlantSample inBetweenNewSample = new PlantSample(freqHz, gainDb, phaseDegs);
                    newSamples.Add(inBetweenNewSample);
                }

                i++;
            }

            return newSamples;
        }

        public void SortByFrequency()
        {
            Samples.Sort(new Comparison<PlantSample>((a, b) => a.FreqHz.CompareTo(b.FreqHz)));
        }


        public static PlantSweep FromCsv(string filePath)
        {
            PlantSweep plant = new PlantSweep();

            plant.Name = filePath;

            string[] lines = File.ReadAllLines(filePath);
            foreach (string line in lines)
            {
                // Lines beginning with # are comments; lines with fewer than three columns are
                // skipped.
                if (line.Trim().StartsWith("#"))
                    continue;

                string[] values = line.Split(',');
                if (values.Length < 3)
                    continue;

                try
                {
                    double freqHz = StringUtil.ParseDoubleStrict(values[0]);
                    double gainDb = StringUtil.ParseDoubleStrict(values[1]);
                    double phaseDegs = StringUtil.ParseDoubleStrict(values[2]);
                    // Without a fourth column quality is -1, which marks the sample as having no reading.
                    double quality = -1;
                    if (values.Length > 3)
                        quality = StringUtil.ParseDoubleStrict(values[3]);

                    plant.Samples.Add(new PlantSample(freqHz, gainDb, phaseDegs, quality));

                }
                catch (FormatException)
                {
                    //bad line found, so just continue.
                    continue;
                }
            }

            return plant;
        }

        /// <summary>
        /// Exports the current list of testdata to a CSV string that can be imported later.
        /// </summary>
        public string ToCsvString()
        {
            StringBuilder builder = new StringBuilder();

            foreach (PlantSample sample in Samples)
            {
                string freqStr = StringUtil.FormatDoubleStrict(sample.FreqHz);
                string gainStr = StringUtil.FormatDoubleStrict(sample.GainDb);
                string phaseStr = StringUtil.FormatDoubleStrict(sample.PhaseDegs);
                // Writes the four-column layout FromCsv reads back.
                string qualityStr = StringUtil.FormatDoubleStrict(sample.Quality);
                builder.AppendLine(freqStr + ", " + gainStr + ", " + phaseStr + ", " + qualityStr);
            }

            return builder.ToString();
        }

    }
}

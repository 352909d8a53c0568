/*
 * Plain holder for a recording's resolution, sampling time and recording time.
 */
namespace DraleLix.Common.EASComponents.Recording;

public class RecordingProperties
{
    public double Resolution { get; set; }

    public double SamplingTime { get; set; }

    public double RecordingTime { get; set; }
}

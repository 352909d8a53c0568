namespace DraleLix.Common.EASComponents.Recording;


public class RecordingSetupBase
{
    private double _samplingTime = 0;

    private double _recordingDuration = 0;

    private int _recordingLength = 0;

    /// <summary>
    /// Changing TimeResolution does not recompute the duration. Set it before SamplingTime or
    /// RecordingLength.
    /// </summary>
    public int TimeResolution
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the recording sample time.
    /// </summary>
    public double SamplingTime
    {
        get { return _samplingTime; }
        set
        {
            _samplingTime = value;
            // N samples span N-1 intervals, so duration = SamplingTime * TimeResolution * (length
            // - 1). For example, 0.001 * 2 * (101 - 1) = 0.2.
            _recordingDuration = SamplingTime * TimeResolution * (_recordingLength - 1);
        }
    }

    /// <summary>
    /// Gets or sets the recording duration.
    /// </summary>
    public double RecordingDuration
    {
        get { return _recordingDuration; }
        set
        {
            // This is the inverse formula, truncated: 0.2 / (0.001 * 2) = 100, plus 1 gives 101.
            // The length is set through RecordingLength, which takes the duration from it.
            RecordingLength = (int)(value / (SamplingTime * TimeResolution)) + 1;
        }
    }

    public int RecordingLength
    {
        get { return _recordingLength; }
        set
        {
            _recordingLength = value;
            _recordingDuration = SamplingTime * TimeResolution * (_recordingLength - 1);
        }
    }
}

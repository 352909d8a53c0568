namespace DraleLix.Common.EASComponents.Recording;

using System.Collections.Generic;

/// <summary>
/// Holds recorded samples keyed by an int signal key. Data starts as an empty dictionary, but its
/// setter accepts null.
/// </summary>
public class RecordingData
{
    /// <summary>
    /// Get the time resolution in which we recorded the data sets.
    /// </summary>
    private double _recordedResoultion = 0;

    private Dictionary<int, double[]> _data = new();

    public Dictionary<int, double[]> Data
    {
        get =>_data;
        set => _data = value;
    }

    /// <summary>
    ///  Gets or sets the recording sample time.
    /// </summary>
    public double RecordedResoultion
    {
        // Defaults to 0 until it is set.
        get => _recordedResoultion;
        set => _recordedResoultion = value;
    }
}

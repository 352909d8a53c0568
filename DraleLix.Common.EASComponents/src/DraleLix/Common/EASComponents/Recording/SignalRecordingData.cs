namespace DraleLix.Common.EASComponents.Recording;

using System.Collections.Generic;

/// <summary>
/// The recorded values of one signal. The parameterless constructor leaves Values null.
/// </summary>
public class SignalRecordingData
{
    private List<double> _values;

    public int SignalRecordingId { get; set; }

    /// <summary>
    /// Gets or sets the values.
    /// </summary>
    /// <value>The corresponding values of the signal.</value>
    public List<double> Values
    {
        get => _values;
        set => _values = value;
    }

    public SignalRecordingData()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SignalRecordingData"/> class.
    /// </summary>
    /// <param name="signalRecordingId">The signal recording id.</param>
    /// <param name="values">The values.</param>
    public SignalRecordingData(int signalRecordingId, List<double> values)
    {
        SignalRecordingId = signalRecordingId;
        // The list is stored by reference, so later changes by the caller show up here.
        Values = values;
    }
}

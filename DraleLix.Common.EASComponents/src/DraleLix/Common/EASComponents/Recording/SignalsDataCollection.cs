namespace DraleLix.Common.EASComponents.Recording;

using System.Collections.Generic;


/// <summary>
/// Groups the signals recorded against one X axis signal, keyed by int. There is no parameterless
/// constructor.
/// </summary>
public class SignalsDataCollection
{
    /// <summary>
    /// Gets or sets the X axis signal ID.
    /// </summary>
    /// <value>The X axis signal ID.</value>
    public int XAxisSignalID { get; set; }

    /// <summary>
    /// Gets or sets the signal data list.
    /// </summary>
    /// <value>The signal data list.</value>
    public Dictionary<int, SignalRecordingData> SignalDataList { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="SignalsDataCollection"/> class.
    /// </summary>
    /// <param name="xAxisSignalID">The x axis signal ID.</param>
    /// <param name="signalDataList">The signal data list.</param>
    public SignalsDataCollection(int xAxisSignalID, Dictionary<int, SignalRecordingData> signalDataList)
    {
        XAxisSignalID = xAxisSignalID;
        // The dictionary is stored by reference, and null is accepted.
        SignalDataList = signalDataList;
    }
}

/*
 * Extends the chart's name and axis settings with the signal ids on the X and Z axes and the
 * display settings of each signal.
 */
namespace DraleLix.Common.EASComponents.Recording;

using System.Collections.Generic;

public class RecordingChartData : RecordingChartData_Base
{
    public List<int> XAxisSignalID { get; set; }

    public List<int> ZAxisSignalID { get; set; }

    /// <summary>
    /// The display info of each signal - color, width, etc.
    /// </summary>
    public List<SignalDisplayData> SignalDisplayDataList { get; set; }

    /// <summary>
    /// All three lists start null.
    /// </summary>
    public RecordingChartData()
    {
    }

    /// <summary>
    /// Copies only the base-class values. The three lists stay null, and PropertyChanged
    /// subscribers of the source are not carried over.
    /// </summary>
    public RecordingChartData(RecordingChartData_Base recordingChartData_Base)
    {
        Index = recordingChartData_Base.Index;
        Name = recordingChartData_Base.Name;
        XAxisName = recordingChartData_Base.XAxisName;
        XAxisScale = recordingChartData_Base.XAxisScale;
        XAxisUnitName = recordingChartData_Base.XAxisUnitName;
        YAxisName = recordingChartData_Base.YAxisName;
        YAxisUnitName = recordingChartData_Base.YAxisUnitName;
        ZAxisName = recordingChartData_Base.ZAxisName;
        ZAxisUnitName = recordingChartData_Base.ZAxisUnitName;
    }
}

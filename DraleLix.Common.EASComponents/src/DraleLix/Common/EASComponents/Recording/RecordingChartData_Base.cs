/*
 * Holds a chart's name, index, axis names, units and X-axis scale, and raises PropertyChanged when
 * a notifying property gets a different value. Each setter compares first, so assigning the
 * current value raises nothing.
 */
namespace DraleLix.Common.EASComponents.Recording;

using System.ComponentModel;

public class RecordingChartData_Base : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    private string _name;

    private string _yAxisName;

    private string _xAxisName;

    private string _zAxisName;

    /// <summary>
    /// The X-axis unit starts as "sec"; the other names start null.
    /// </summary>
    private string _xAxisUnitName = "sec";

    private string _yAxisUnitName;

    private string _zAxisUnitName;

    private ScaleTypeGallerex _xAxisScale;

    /// <summary>
    /// Name of the Chart.
    /// </summary>
    public string Name
    {
        get =>_name;
        set
        {
            // Strings compare by value here, so setting an equal string raises no event.
            if (_name != value)
            {
                _name = value;
                // nameof keeps the reported name in step with the property if it is renamed.
                NotifyPropertyChanged(nameof(Name));
            }
        }
    }

    /// <summary>
    /// Index is a plain auto-property and raises no PropertyChanged.
    /// </summary>
    public int Index { get; set; }

    public string YAxisName
    {
        get =>_yAxisName;
        set
        {
            if (_yAxisName != value)
            {
                _yAxisName = value;
                NotifyPropertyChanged(nameof(YAxisName));
            }
        }
    }

    public string XAxisName
    {
        get => _xAxisName;
        set
        {
            if (_xAxisName != value)
            {
                _xAxisName = value;
                NotifyPropertyChanged(nameof(XAxisName));
            }
        }
    }

    public string ZAxisName
    {
        get =>_zAxisName;
        set
        {
            if (_zAxisName != value)
            {
                _zAxisName = value;
                NotifyPropertyChanged(nameof(ZAxisName));
            }
        }
    }

    public string XAxisUnitName
    {
        get =>_xAxisUnitName;
        set
        {
            if (_xAxisUnitName != value)
            {
                _xAxisUnitName = value;
                NotifyPropertyChanged(nameof(XAxisUnitName));
            }
        }
    }

    public string YAxisUnitName
    {
        get =>_yAxisUnitName;
        set
        {
            if (_yAxisUnitName != value)
            {
                _yAxisUnitName = value;
                NotifyPropertyChanged(nameof(YAxisUnitName));
            }
        }
    }

    public string ZAxisUnitName
    {
        get =>_zAxisUnitName;
        set
        {
            if (_zAxisUnitName != value)
            {
                _zAxisUnitName = value;
                NotifyPropertyChanged(nameof(ZAxisUnitName));
            }
        }
    }

    public ScaleTypeGallerex XAxisScale
    {
        get => _xAxisScale;
        set
        {
            // The scale starts at the enum's default value, so assigning that value first raises
            // nothing.
            if (_xAxisScale != value)
            {
                _xAxisScale = value;
                NotifyPropertyChanged(nameof(XAxisScale));
            }
        }
    }

    /// <summary>
    /// This is public, so outside code can also raise the event for any property name; with no
    /// subscribers the null-conditional call does nothing.
    /// </summary>
    public void NotifyPropertyChanged(string property)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
    }
}

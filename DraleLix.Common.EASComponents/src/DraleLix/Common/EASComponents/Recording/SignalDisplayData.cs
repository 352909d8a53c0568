/*
 * Holds how one signal is drawn in a chart (line style, width, color, hex display flags, zero
 * scale and name) and raises PropertyChanged when any of these gets a different value. The
 * constructor sets a solid line two points wide and an empty name through the setters, while the
 * color and flags keep their defaults.
 */
namespace DraleLix.Common.EASComponents.Recording;

using System.ComponentModel;
using System.Drawing;

public class SignalDisplayData : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    private LineStyleGallerex _lineType;

    private LineWidth _lineSize;

    private Color _lineColor;

    private bool _hexDisplay;

    private bool _xhexDisplay;

    private bool _zhexDisplay;

    private bool _zeroScale;

    private string _name;

    public LineStyleGallerex LineType
    {
        get { return _lineType; }
        set
        {
            // Each setter compares before storing, so assigning the current value raises no event.
            if (_lineType != value)
            {
                _lineType = value;
                NotifyPropertyChanged(nameof(LineType));
            }
        }
    }

    public LineWidth LineSize
    {
        get => _lineSize;
        set
        {
            if (_lineSize != value)
            {
                _lineSize = value;
                NotifyPropertyChanged(nameof(LineSize));
            }
        }
    }

    public Color LineColor
    {
        get => _lineColor;
        set
        {
            // System.Drawing color equality also checks whether a color is named, so Color.Red and
            // Color.FromArgb(255, 0, 0) count as different and the event fires.
            if (_lineColor != value)
            {
                _lineColor = value;
                NotifyPropertyChanged(nameof(LineColor));
            }
        }
    }

    public bool HexDisplay
    {
        get => _hexDisplay;
        set
        {
            if (_hexDisplay != value)
            {
                _hexDisplay = value;
                NotifyPropertyChanged(nameof(HexDisplay));
            }
        }
    }

    public bool XHexDisplay
    {
        get => _xhexDisplay;
        set
        {
            if (_xhexDisplay != value)
            {
                _xhexDisplay = value;
                NotifyPropertyChanged(nameof(XHexDisplay));
            }
        }
    }

    public bool ZHexDisplay
    {
        get => _zhexDisplay;
        set
        {
            if (_zhexDisplay != value)
            {
                _zhexDisplay = value;
                NotifyPropertyChanged(nameof(ZHexDisplay));
            }
        }
    }

    public bool ZeroScale
    {
        get => _zeroScale;
        set
        {
            if (_zeroScale != value)
            {
                _zeroScale = value;
                NotifyPropertyChanged(nameof(ZeroScale));
            }
        }
    }

    /// <summary>
    /// The signal name, can be different from the arr name.
    /// </summary>
    public string Name
    {
        get => _name;
        set
        {
            if (_name != value)
            {
                _name = value;
                NotifyPropertyChanged(nameof(Name));
            }
        }
    }

    /// <summary>
    /// The signal's ID.
    /// </summary>
    public int SignalID { get; set; }

    /// <summary>
    /// Initialize a (SignalDisplayData) with its members in accordance with the default values.
    /// </summary>
    public SignalDisplayData()
    {
        // These go through the setters, but nothing can be subscribed yet, so no handler runs.
        LineType = LineStyleGallerex.Solid;
        LineSize = LineWidth.TwoPoint;
        Name = string.Empty;
    }

    /// <summary>
    /// This is public, so outside code can raise the event for any property; without subscribers it
    /// does nothing.
    /// </summary>
    public void NotifyPropertyChanged(string property)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
    }
}

/*
 * Fixed title strings for chart data columns, chart properties and the signal ID field.
 */
namespace DraleLix.Common.EASComponents.Recording;

public class EDV_FileTitles
{
    /// <summary>
    /// Being const, these values are embedded in the code that uses them, so a changed text reaches
    /// other assemblies only after they are rebuilt.
    /// </summary>
    public const string chartDataDisplay_No = "Display No.";
    public const string chartDataX_No = "X No.";
    public const string chartDataY_No = "Y No.";
    public const string chartDataZ_No = "Z No.";
    public const string chartDataX_Unit = "X Unit";
    public const string chartDataY_Unit = "Y Unit";
    public const string chartDataZ_Unit = "Z Unit";
    public const string chartDataColor = "Color";
    public const string chartDataHexDisplay = "Hex Display";
    public const string chartDataXHexDisplay = "X Hex Display";
    public const string chartDataZHexDisplay = "Z Hex Display";
    public const string chartDataZeroScale = "Zero Scale";
    public const string chartDataStyle = "Style";
    public const string chartDataWidth = "Width";

    /// <summary>
    /// Some texts repeat across groups, such as "X Unit" and "X No.", so a title alone does not
    /// tell which group it belongs to.
    /// </summary>
    public const string chartPropertiesDisplay_No = "No.";
    public const string chartPropertiesName = "Name";
    public const string chartPropertiesX_Linear = "X Linear";
    public const string chartPropertiesX_Unit = "X Unit";
    public const string chartPropertiesX_No = "X No.";
    public const string chartPropertiesZ_No = "Z No.";
    public const string chartPropertiesDimension = "Dimension";

    public const string SignalPropertiesSignalID = "Signal ID";
}

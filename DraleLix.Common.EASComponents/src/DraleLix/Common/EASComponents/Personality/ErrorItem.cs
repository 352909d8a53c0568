namespace DraleLix.Common.EASComponents.Personality;


/// <summary>
/// Adds resolution text to an error. The only constructor requires all three values.
/// </summary>
public class ErrorItem : ErrorItemBase
{
    /// <summary>
    /// Error Resolution.
    /// </summary>
    public string ErrorResolution { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="ErrorItem"/> class.
    /// </summary>
    /// <param name="errorNumber">The error number.</param>
    /// <param name="errorText">The error text.</param>
    /// <param name="errorResolution">The error resolution.</param>
    public ErrorItem(int errorNumber, string errorText, string errorResolution)
    {
        ErrorNumber = errorNumber;
        ErrorText = errorText;
        ErrorResolution = errorResolution;
    }
}

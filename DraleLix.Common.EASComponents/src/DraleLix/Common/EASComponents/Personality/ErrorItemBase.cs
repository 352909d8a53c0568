namespace DraleLix.Common.EASComponents.Personality;


/// <summary>
/// No constructor, so ErrorNumber starts at 0 and ErrorText starts null.
/// </summary>
public class ErrorItemBase
{
    /// <summary>
    /// Error Number.
    /// </summary>
    public int ErrorNumber { get; set; }

    /// <summary>
    /// Error Text.
    /// </summary>
    public string ErrorText { get; set; }
}

/*
 * Pairs an error message with an optional exception; the implicit conversion lets a bare string
 * stand wherever an ErrorDescription is expected, leaving exception null.
 */
namespace DraleLix.Common.EASComponents.Personality;

using System;

/// <summary>
/// Holds error information.
/// </summary>
public class ErrorDescription
{
    public string error;

    public Exception exception;

    public ErrorDescription(string error)
    {
        this.error = error;
    }

    public ErrorDescription(string error, Exception ex)
    {
        this.error = error;
        this.exception = ex;
    }

    public static implicit operator ErrorDescription(string error)
    {
        return new ErrorDescription(error);
    }
}

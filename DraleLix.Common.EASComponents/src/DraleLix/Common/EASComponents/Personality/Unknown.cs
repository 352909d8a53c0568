/*
 * Stands for a parameter value of unknown kind; GetGenericValue always returns null.
 */
namespace DraleLix.Common.EASComponents.Personality;

using System;

public class Unknown : IGenericParamValue
{
    public event EventHandler ValuechangedEvent;

    public object GetGenericValue()
    {
        return null;
    }
}

/*
 * Exposes a parameter value as an object, with an event raised when it changes.
 */
using System;

namespace DraleLix.Common.EASComponents.Personality
{
    public interface IGenericParamValue
    {
        event EventHandler ValuechangedEvent;
        object GetGenericValue();
    }
}

namespace DraleLix.Common.EASComponents.Personality;

using System;
using System.Collections.Generic;

public abstract class ParameterBase
{
    public abstract bool IsReadOnlyParameter { get; set; }

    // Parameter name - computed by each derived class:
    // In EASX, SRA have it and DCP doesn't - the DCP uses a combined string + number.
    public virtual string ParameterName { get; set; }

    public abstract string GetValue(int indx);

    public Type ParamType { get; set; }

    public string Description { get; set; }

    /// <summary>
    /// ParamType, Description and Values have no defaults and start null.
    /// </summary>
    public List<string> Values { get; set; }
}

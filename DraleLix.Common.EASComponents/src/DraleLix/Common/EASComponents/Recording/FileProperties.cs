/*
 * Holds a file's creation and last-update times plus free-form user attributes, which start as an
 * empty dictionary.
 */
namespace DraleLix.Common.EASComponents.Recording;

using System;
using System.Collections.Generic;

public class FileProperties
{
    public DateTime CreationTime { get; set; }

    public DateTime LastUpdate { get; set; }

    public Dictionary<string, string> UserAttribute { get; set; }

    public FileProperties(DateTime creationTime, DateTime lastUpdate)
    {
        CreationTime = creationTime;
        LastUpdate = lastUpdate;
        UserAttribute = new Dictionary<string, string>();
    }

    public FileProperties()
        : this(DateTime.Now, DateTime.Now)
    {
    }
}

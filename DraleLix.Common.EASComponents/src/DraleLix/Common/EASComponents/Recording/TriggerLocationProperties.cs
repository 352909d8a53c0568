/*
 * Holds the trigger's location index and the index of the triggering signal.
 */
namespace DraleLix.Common.EASComponents.Recording;

public class TriggerLocationProperties
{
    public int TriggerLocationIndex { get; set; }

    public int TriggerSignalIndex { get; set; }
}

/*
 * Classifies an item as Output (0), Input (1), None (2) or UserInit (3); a default value reads as
 * Output.
 */
namespace DraleLix.GMAS.MMCLibDotNET.Recording
{
    public enum InOutputTypeEnum
    {
        Output,
        Input,
        None,
        UserInit
    }
}

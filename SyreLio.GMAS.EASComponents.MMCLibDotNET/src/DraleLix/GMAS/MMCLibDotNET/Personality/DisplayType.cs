/*
 * Names the two display formats, decimal (Dec, 0) and hexadecimal (Hex, 1).
 */
namespace DraleLix.GMAS.MMCLibDotNET.Personality
{
    public enum DisplayType
    {
        Dec,
        Hex
    }
}

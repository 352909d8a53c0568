/*
 * Names five catalog fields by implicit ordinal, from RightAscension at 0 to NgcNumber at 4.
 */
namespace TalviRen.Catalogs
{
    /// <summary>
    /// fields
    /// </summary>
    public enum SkyObjectProperty
    {
        RightAscension,
        Declination,
        CommonName,
        MessierNumber,
        NgcNumber
    }
}

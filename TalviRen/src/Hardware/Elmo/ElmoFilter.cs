/*
 * Names filter kinds by explicit integer codes 0 through 6.
 */
namespace TalviRen.Hardware.Elmo
{
    public enum ElmoFilter
    {
        /// <summary>
        /// Zero means no filter.
        /// </summary>
        None = 0,
        LowPass = 1,
        LeadLag1 = 2,
        LeadLag2 = 3,
        Notch = 4,
        AntiNotch = 5,
        GeneralBiQuad = 6
    }
}

/*
 * Defines a type with no members beyond a parameterless constructor.
 */
namespace TalviRen.Hardware.Amc
{
    public class AmcControlWord0
    {
        public AmcControlWord0()
        {
        }
    }
}

/*
 * Pairs a raw unsigned value with a double factor; nothing here applies the factor.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class EnhancedRecordValueParam
    {
        public uint Value;
        public double Factor;
    }
}

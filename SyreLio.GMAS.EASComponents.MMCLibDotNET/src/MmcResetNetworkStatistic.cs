/*
 * Carries the status and error ID of a network-statistics reset.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class MmcResetNetworkStatistic
    {

        public ushort Status;
        public short ErrorID;

        public MmcResetNetworkStatistic()
        {

        }

    }
}

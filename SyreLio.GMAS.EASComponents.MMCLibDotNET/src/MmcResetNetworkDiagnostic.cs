/*
 * Holds the status and error ID of a network-diagnostic reset, both zero until assigned.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class MmcResetNetworkDiagnostic
    {
        #region fields

        public ushort Status;
        public short ErrorID;

        #endregion

        #region construction

        public MmcResetNetworkDiagnostic()
        {

        }

        #endregion

    }
}

/*
 * Declares a callback type that takes a single TFTP_OperationStatus value.
 */
using SyreLio.GMAS.EASComponents.MMCLibDotNET;

namespace SyreLio.GMAS.EASComponents.TFTP
{
    public delegate void SimpleTFTPOperationCallback(TFTP_OperationStatus status);
}

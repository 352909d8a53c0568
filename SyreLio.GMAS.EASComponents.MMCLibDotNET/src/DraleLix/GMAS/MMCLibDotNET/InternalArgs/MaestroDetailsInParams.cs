/*
 * Builds the request for command 128 as the serialized bytes of a DeviceUdpLocator DataObject made
 * from the tag "GMAS" and the number 32768.
 */
using DeviceUdpLocator;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace DraleLix.GMAS.MMCLibDotNET.InternalArgs
{
    public class MaestroDetailsInParams : SwapInParam
    {
        public override ushort CommandID
        {
            get { return 128; }
        }

        public override byte[] DataOut()
        {
            DataObject dataObject = new DataObject("GMAS", 32768);

            return dataObject.ToBytes();
        }
    }
}

/*
 * Declares a node type for DS406 that adds nothing to MMCNode beyond a parameterless constructor.
 */
using System.Net.Sockets;
using System.ServiceModel;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class MMCDS406 : MMCNode
    {
        public MMCDS406()
        {
        }
    }
}

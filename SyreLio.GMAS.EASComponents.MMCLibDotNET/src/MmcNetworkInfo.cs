/*
 * Holds the network information filled by MMCNetwork.GetNetworkInfo. The node array has CAN_ID_MAX
 * - 1 entries, which is 127 here.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
	public class MmcNetworkInfo
	{
		public int      BusType;
		public int      BusBaud;
		public int      NumOfActiveNodes;
		public int      NumOfResFileNodes;
		public ushort   Status;
		public short	ErrorID;

		public MMC_NODESINFO[]   NodesInfo;
		public MmcNetworkInfo()
		{
            NodesInfo = new MMC_NODESINFO[MMCNetwork.CAN_ID_MAX-1];
			NodesInfo.Initialize();
		}
	}
}

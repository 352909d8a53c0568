/*
 * Decodes the fixed-size reply to a network-information request into bus type, baud, node counts,
 * status, error ID and a table of per-node records. Both DataIn overloads check the header size
 * against Sizeof. They then read from byte 8 onward in field order, passing each multi-byte value
 * through swap and handing each 8-byte node record to ReadNodeInfo, which advances a shared read
 * offset. The constructor sizes the node table to CAN_ID_MAX - 1 entries, and Sizeof derives the
 * same count, so the length check and the read loop agree. ToExternal maps one decoded node to the
 * public MMC_NODESINFO type.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class NetworkInfoArgsOUT : SwapOutParam
    {

        /// <summary>
        /// One node record as laid out in the reply: a 4-byte type followed by four single bytes, 8
        /// bytes in all, which is the per-node size Sizeof assumes.
        /// </summary>
        public struct InnerNODESINFO
        {
            ///<Summary>unit</Summary>
            public UInt32 uiNodeType;
            ///<Summary>unit8</Summary>
            public Byte ucNodeID;
            ///<Summary>unit8</Summary>
            public Byte ucCommType;
            ///<Summary>unit8</Summary>
            public Byte ucNodeState;
            ///<Summary>unit8</Summary>
            public Byte dummy;
        }

        /// <summary>
        /// Holds the decoded reply; the scalar fields take 4 + 4 + 4 + 4 + 2 + 2 = 20 bytes in the
        /// reply, ahead of the node table.
        /// </summary>
        private struct InnerMmcNetworkInfo
        {
            public Int32 BusType;
            public Int32 BusBaud;
            public Int32 NumOfActiveNodes;
            public Int32 NumOfResFileNodes;
            public UInt16 Status;
            public Int16 ErrorID;
            public InnerNODESINFO[] NodesInfo;
        }

        private InnerMmcNetworkInfo datastruct;

        /// <summary>
        /// Shared by all instances; zero means not yet computed.
        /// </summary>
        private static Int32 ClassSize;
        public override Int32 Sizeof
        {
            get
            {
                if (ClassSize != 0) return ClassSize;
                else
                {
                    // 20 bytes of scalar fields plus 8 bytes per node; for example a CAN_ID_MAX of
                    // 128 would give 20 + 127 * 8 = 1036.
                    ClassSize = 20 + (MMCNetwork.CAN_ID_MAX - 1) * 8;
                    return ClassSize;
                }
            }
        }

        public Int32 BusType
        {
            get { return datastruct.BusType; }
            private set { datastruct.BusType = value; }
        }

        public Int32 BusBaud
        {
            get { return datastruct.BusBaud; }
            private set { datastruct.BusBaud = value; }
        }

        public Int32 NumOfActiveNodes
        {
            get { return datastruct.NumOfActiveNodes; }
            private set { datastruct.NumOfActiveNodes = value; }
        }

        public Int32 NumOfResFileNodes
        {
            get { return datastruct.NumOfResFileNodes; }
            private set { datastruct.NumOfResFileNodes = value; }
        }

        public override UInt16 Status
        {
            get { return datastruct.Status; }
            protected set { datastruct.Status = value; }
        }

        public override Int16 ErrorID
        {
            get { return datastruct.ErrorID; }
            protected set { datastruct.ErrorID = value; }
        }

        public InnerNODESINFO[] NodesInfo
        {
            get { return datastruct.NodesInfo; }
            private set { datastruct.NodesInfo = value; }
        }

        public NetworkInfoArgsOUT()
        {
            // Clearing the shared cache makes the next Sizeof read recompute it from the current
            // CAN_ID_MAX.
            ClassSize = 0;
            datastruct = new InnerMmcNetworkInfo();
            // Allocated once here; DataIn overwrites its elements in place, so the array reference
            // handed out by NodesInfo stays the same across calls.
            datastruct.NodesInfo = new InnerNODESINFO[MMCNetwork.CAN_ID_MAX - 1];
            datastruct.NodesInfo.Initialize();
        }

        public override bool DataIn(Int32 length, Byte[] data)
        {
            // Fewer than 8 bytes cannot hold the message header, so the reply is rejected before
            // any field is read.
            if (length < 8) return false;
            // Bytes 2 and 3 of the reply carry the payload size; both it and the total length must
            // match exactly, so every offset read below falls inside the stated length. On false,
            // no field is changed.
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof ||
                length != (Int32)(Sizeof + 8)) return false;
            // The payload starts after the 8-byte header; readAddr advances by each field's size
            // in the same order as the reply layout.
            Int32 readAddr = 8;
            BusType = swap(BitConverter.ToInt32(data, readAddr));
            readAddr += sizeof(Int32);
            BusBaud = swap(BitConverter.ToInt32(data, readAddr));
            readAddr += sizeof(Int32);
            NumOfActiveNodes = swap(BitConverter.ToInt32(data, readAddr));
            readAddr += sizeof(Int32);
            NumOfResFileNodes = swap(BitConverter.ToInt32(data, readAddr));
            readAddr += sizeof(Int32);
            Status = swap(BitConverter.ToUInt16(data, readAddr));
            readAddr += sizeof(UInt16);
            ErrorID = swap(BitConverter.ToInt16(data, readAddr));
            readAddr += sizeof(Int16);
            // Node records follow the 20 scalar bytes, starting at offset 28; ReadNodeInfo moves
            // readAddr forward 8 bytes per entry.
            for (Int32 i = 0; i < NodesInfo.Length; i++)
                NodesInfo[i] = ReadNodeInfo(i, data, ref readAddr);
            return true;
        }

        /// <summary>
        /// Same decoding as the two-argument overload, but it also copies the decoded status and
        /// error ID into the caller's variables; these are left untouched when the length check
        /// fails.
        /// </summary>
        public override bool DataIn(Int32 length, Byte[] data, ref Int16 error, ref UInt16 status)
        {
            if (length < 8) return false;
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof ||
                length != (Int32)(Sizeof + 8)) return false;
            Int32 readAddr = 8;
            BusType = swap(BitConverter.ToInt32(data, readAddr));
            readAddr += sizeof(Int32);
            BusBaud = swap(BitConverter.ToInt32(data, readAddr));
            readAddr += sizeof(Int32);
            NumOfActiveNodes = swap(BitConverter.ToInt32(data, readAddr));
            readAddr += sizeof(Int32);
            NumOfResFileNodes = swap(BitConverter.ToInt32(data, readAddr));
            readAddr += sizeof(Int32);
            status = Status = swap(BitConverter.ToUInt16(data, readAddr));
            readAddr += sizeof(UInt16);
            error = ErrorID = swap(BitConverter.ToInt16(data, readAddr));
            readAddr += sizeof(Int16);
            for (Int32 i = 0; i < NodesInfo.Length; i++)
                NodesInfo[i] = ReadNodeInfo(i, data, ref readAddr);
            return true;
        }

        /// <summary>
        /// Reads one 8-byte node record at readAddr and leaves readAddr just past it; only the
        /// 4-byte type goes through swap, while single bytes are taken as they are.
        /// </summary>
        private InnerNODESINFO ReadNodeInfo(int index, Byte[] data, ref Int32 readAddr)
        {
            InnerNODESINFO info = NodesInfo[index];
            info.uiNodeType = swap(BitConverter.ToUInt32(data, readAddr));
            readAddr += sizeof(UInt32);
            info.ucNodeID = data[readAddr];
            readAddr += sizeof(Byte);
            info.ucCommType = data[readAddr];
            readAddr += sizeof(Byte);
            info.ucNodeState = data[readAddr];
            readAddr += sizeof(Byte);
            info.dummy = data[readAddr];
            readAddr += sizeof(Byte);
            return info;
        }

        /// <summary>
        /// Copies the four meaningful fields to the public type; the padding byte dummy is not
        /// carried over.
        /// </summary>
        public static MMC_NODESINFO ToExternal(InnerNODESINFO innerInfo)
        {
            MMC_NODESINFO ret = new MMC_NODESINFO();
            ret.ucCommType = innerInfo.ucCommType;
            ret.ucNodeID = innerInfo.ucNodeID;
            ret.ucNodeState = innerInfo.ucNodeState;
            ret.uiNodeType = innerInfo.uiNodeType;
            return ret;
        }
    }
}

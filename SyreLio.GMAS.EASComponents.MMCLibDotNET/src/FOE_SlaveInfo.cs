/*
 * Pairs a slave ID with a signed error ID; FOEStatus keeps one entry per slave.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class FOE_SlaveInfo
    {
        public UInt16 usSlaveID;
        public short sErrorID;
    }
}

/*
 * Holds FoE transfer status: overall status and error codes, progress, a started flag and a
 * per-slave error table. The constructor fills all 96 slave slots, so none is null.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class FOEStatus
    {
        public UInt16 usStatus;
        public short usErrorID;
        public short sFOEStatus;
        public FOE_SlaveInfo[] pstSlavesErrorID;
        public byte ucNumOfSlaves;
        public byte ucProgress;
        public byte ucFOEStarted;

        public FOEStatus()
        {
            pstSlavesErrorID = new FOE_SlaveInfo[96];
            for (int i = 0; i < 96; ++i)
            {
                pstSlavesErrorID[i] = new FOE_SlaveInfo();
            }
        }

        /// <summary>
        /// A fixed constant, not computed from the fields above.
        /// </summary>
        public static int DataSize
        {
            get
            {
                return 394;
            }
        }

    }
}

/*
 * Exposes fixed CANopen COB-ID base values as static read-only int properties, each getter
 * returning a constant: emergency, four PDO pairs, the SDO pair and heartbeat.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class CanValues
    {
        public static int EMERGENCY { get { return 0x80; } }

        /// <summary>
        /// The tx and rx names take the master's side: 0x200 to 0x500 are the PDO bases a node
        /// receives, while 0x180 to 0x480 are those a node sends.
        /// </summary>
        public static int PDO1_tx { get { return 0x200; } }
        public static int PDO2_tx { get { return 0x300; } }
        public static int PDO3_tx { get { return 0x400; } }
        public static int PDO4_tx { get { return 0x500; } }

        public static int PDO1_rx { get { return 0x180; } }
        public static int PDO2_rx { get { return 0x280; } }
        public static int PDO3_rx { get { return 0x380; } }
        public static int PDO4_rx { get { return 0x480; } }

        public static int SDO_tx { get { return 0x600; } }
        public static int SDO_rx { get { return 0x580; } }

        public static int HEARTBEAT { get { return 0x700; } }
    }
}

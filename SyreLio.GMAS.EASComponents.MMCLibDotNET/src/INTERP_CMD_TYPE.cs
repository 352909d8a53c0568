/*
 * Byte codes for the interpolation command type, exposed as static properties: set is 0, get is 1
 * and execute is 2.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class INTERP_CMD_TYPE
    {
        public static byte INTERP_CMD_TYPE_SET { get { return (byte)(0); } }

        public static byte INTERP_CMD_TYPE_GET { get { return (byte)(1); } }

        public static byte INTERP_CMD_TYPE_EXECUTE { get { return (byte)(2); } }
    }
}

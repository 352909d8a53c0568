/*
 * Static helpers for a controller connection: a quick liveness check on a raw socket, a ping
 * forwarded to PingHelper by connection handle, fixed positions for reading fields out of
 * messages, and a lookup that turns a group name into its numeric reference with one request to
 * the controller. The helpers keep no state of their own. The group lookup needs an open handle
 * because it goes through MMCConnection.SendMessage.
 */
using System;
using System.Net.Sockets;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public static class MMCConnectionStatics
    {
        public static bool IsSocketConnected(System.Net.Sockets.Socket s)
        {
            if (s == null || !s.Connected) return false;

            try
            {
                // Poll waits up to 1000 microseconds. It reports readable both when data is
                // waiting and when the peer has closed, so a readable socket with Available at 0
                // is taken as closed. Any exception, such as on a disposed socket, gives false.
                return !(s.Poll(1000, SelectMode.SelectRead) && s.Available == 0);
            }
            catch
            {
                return false;
            }
        }

        public static bool PingHost(int hndl, int timeout = 2000, uint cycles = 2)
        {
            // The connection handle is passed on as is. With the defaults, PingHelper gets a 2000
            // timeout and 2 cycles.
            return PingHelper.IsAddressAccessible(hndl, timeout, cycles);
        }

        public static readonly Int16 AXIS_REF_INDX = 12;
        public static readonly Int16 ASYNC_EVENT_LEN_INDX = 14;
        public static readonly Int16 PDO_GROUP_INDX = 14;
        public static readonly Int16 EVENT_CODE_INDX = 14;
        public static readonly Int16 PDO_DATA_INDX = 15;
        public static readonly Int16 MSG_DATA_INDX = 8;
        public static readonly Int16 EMGCY_LEN_INDX = 4;
        public static readonly Int16 EMGCY_DATA_INDX = 14;
        /// <summary>
        /// Static readonly fields are initialised in textual order, so these two must stay below
        /// EMGCY_DATA_INDX. They work out to 14 + 3 = 17 and 17 + 1 = 18.
        /// </summary>
        public static readonly Int16 GALLEREX_EC_INDX = (Int16)(EMGCY_DATA_INDX + 3);
        public static readonly Int16 ADDITIONAL_ERROR_DATA_INDX = (Int16)(GALLEREX_EC_INDX + 1);
        public static readonly Int16 TOUCHP_POS_INDX = 14;
        public static readonly Int16 ERROR_STATE_POS_INDX = 10;
        public static readonly UInt16 DOWNLOADVERSION_FUNC_ID = 61;


        /// <summary>
        /// Returns 0 for a blank name or a nonzero controller error, so callers cannot tell these
        /// cases from a real reference of 0. A send failure is rethrown to the caller.
        /// </summary>
        public static UInt16 GetGroupRefByName(int mmcHandle, string grpName)
        {
            if (string.IsNullOrWhiteSpace(grpName)) 
                return 0;
            
            Byte[] byteArrayBuff = new Byte[grpName.Length];

            // Builds one byte per char from the low 8 bits of each UTF-16 unit. A 5-char name
            // sends 5 bytes, and no terminator is added here.
            for (int i = 0; i < byteArrayBuff.Length; i++)
                byteArrayBuff[i] = (byte)grpName[i];            

            GetGroupByNameIN getGroupIN = new GetGroupByNameIN();
            getGroupIN.Init(byteArrayBuff);

            // The reply is parsed with the axis-by-name output type, and its AxisIdx field is
            // returned as the group reference.
            IOutParam getGroupOUT = new GetAxisByNameOUT();
            MMCConnection.SendMessage(mmcHandle, getGroupIN, ref getGroupOUT);

            var axisOut = getGroupOUT as GetAxisByNameOUT;
            if (axisOut == null || axisOut.ErrorID != 0)
            {
                return 0;
            }

            return axisOut.AxisIdx;
        }
    }
}

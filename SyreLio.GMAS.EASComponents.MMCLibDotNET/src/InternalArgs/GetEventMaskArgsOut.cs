/*
 * Decodes the GetEventMask reply: a 32-bit event mask followed by status and error ID. DataIn
 * checks the declared size and total length against Sizeof. It then reads the fields in order from
 * offset 8, advancing by the g_INT and g_USHORT size constants. The ref overload delegates to it
 * and copies status and error out on success, and ToLog appends the mask to the base log text.
 */
using System;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    //<summary>
	/// GetEventMaskArgsOut is returned from the server after invoking GetEventMask.
	/// checked : Ok.
	/// </summary>
    internal class GetEventMaskArgsOut : SwapOutParam
    {
        #region InternalArgs Members
        private int _eventMask;
        private ushort _status;
        private short _error;
        private static Int32 _sizeof = 0;

        public int EventMask
        {
            get { return _eventMask; }
            set { _eventMask = value; }
        }
        #endregion

        #region SwapOutParam Members
        public override ushort Status
        {
            get { return _status; }
            protected set { _status = value; }
        }

        public override short ErrorID
        {
            get { return _error; }
            protected set { _error = value; }
        }
        public override int Sizeof
        {
            get
            {
                if (_sizeof == 0)
                {
                    // Summed once into the static: the mask, status and error sizes give the body
                    // length a reply must declare.
                    _sizeof = g_INT; // EventMask
                    _sizeof += g_USHORT; // status
                    _sizeof += g_SHORT; // error
                }
                return _sizeof;
            }
        }
        #endregion

        #region SwapOutParam Members
        public override bool DataIn(int length, byte[] data)
        {
            if (length < g_MIN_SIZE_RESPONSE)
                return false;
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + g_MIN_SIZE_RESPONSE)
                return false;
            short offset = 8;
            
            // Read as a signed Int32, so a mask with the top bit set shows as a negative number,
            // also in ToLog.
            EventMask = swap(BitConverter.ToInt32(data, offset));
            offset += g_INT;

            Status = swap(BitConverter.ToUInt16(data, offset));
            offset += g_USHORT;
            ErrorID = swap(BitConverter.ToInt16(data, offset));

            return true;
        }
        #endregion
        #region InternalArgs Members

        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (!DataIn(length, data))
                return false;
            // error and status are left unchanged when DataIn rejects the buffer.
            error = ErrorID; status = Status;
            return true;
        }

        #endregion
        #region InternalArgs Members

        public override string ToLog()
        {
            StringBuilder sb = new StringBuilder(base.ToLog());
            sb.Append(" Parameters:");
            sb.AppendFormat(" EventMask={0};", EventMask);
            return sb.ToString();
        }

        #endregion
    }
}

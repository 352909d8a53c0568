/*
 * Parses the reply to the cam-out command: an 8-byte header followed by an 8-byte payload of
 * handle, status and error. DataIn rejects a frame whose declared or actual length differs from
 * the expected size before reading anything. The second overload hands error and status back only
 * after a successful parse.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    public class CamOutArgsOut : SwapOutParam
    {
        private UInt32 _handle;
        private UInt16 _status;
        private Int16 _error;

        /// <summary>
        /// Cached payload size, shared across instances and computed on first use.
        /// </summary>
        private static int _sizeof = 0;

        public UInt32 Handle
        {
            get { return _handle; }
            protected set { _handle = value; }
        }

        public override UInt16 Status
        {
            get { return _status; }
            protected set { _status = value; }
        }

        public override Int16 ErrorID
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
                    // 4 + 2 + 2 = 8 bytes of payload, so an accepted frame is exactly 16 bytes
                    // long.
                    _sizeof = sizeof(UInt32) + sizeof(UInt16) + sizeof(Int16);
                }
                return _sizeof;
            }
        }

        public override bool DataIn(int length, byte[] data)
        {
            if (length < 8)
                return false;
            // The length word at offset 2 is swapped and must equal 8, in addition to the total
            // length being 16.
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof)
                return false;
            if (length != Sizeof + 8)
                return false;


            short index = 8;
            // Handle at offset 8, status at 12, error at 14.
            this.Handle = swap(BitConverter.ToUInt32(data, index));
            index += 4;
            this.Status = swap(BitConverter.ToUInt16(data, index));
            index += 2;
            this.ErrorID = swap(BitConverter.ToInt16(data, index));

            return true;
        }

        public override bool DataIn(int length, byte[] data, ref short error, ref UInt16 status)
        {
            // On failure, the caller's error and status stay untouched.
            if (!DataIn(length, data))
            {
                return false;
            }
            error = this.ErrorID;
            status = this.Status;
            return true;
        }
    }
}

/*
 * Decodes the reply to the error-description request into status, error ID and two blocks. The
 * 1100-byte resolution block and the 256-byte description block are kept as raw bytes, with no
 * text decoding. Both DataIn overloads run the same header checks and the same parse. The ref
 * overload also writes status and error into its arguments as it reads them.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    class GetErrorCodeDescriptionByIDArgsOUT : SwapOutParam
    {
        #region SwapOutParam Members
        byte[] _resolution;
        byte[] _description;
        ushort status;
        short errID;

        public byte[] Resolution
        {
            get { return _resolution; }
        }
        public byte[] Description
        {
            get { return _description; }
        }

        public override ushort Status
        {
            get { return status; }
            protected set { status = value; }
        }
        public override short ErrorID
        {
            get { return errID; }
            protected set { errID = value; }
        }
        static int ClassSize = 0;
        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0)
                    return ClassSize;
                else
                {
                    // 1100 + 256 + 2 + 2 = 1360, so a valid reply is 1360 + g_MIN_SIZE_RESPONSE
                    // bytes long.
                    ClassSize = 1100 + 256 + sizeof(ushort) + sizeof(short);
                    return ClassSize;
                }
            }
        }

        #endregion

        #region SwapOutParam Members
        public GetErrorCodeDescriptionByIDArgsOUT()
            : base()
        {
            // Both buffers are allocated once per instance and overwritten in place by each parse;
            // the Resolution and Description getters return these same arrays.
            _resolution = new byte[1100];
            _description = new byte[256];
        }
        public override bool DataIn(int length, byte[] data)
        {
            if (length < g_MIN_SIZE_RESPONSE)
                return false;
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + g_MIN_SIZE_RESPONSE)
                return false;

            int offSet = 8;

            //Read status field
            status = swap(BitConverter.ToUInt16(data, offSet));
            offSet += 2;				// Advance
            //Read error 
            errID = swap(BitConverter.ToInt16(data, offSet));
            offSet += 2;				// Advance

            // Layout: status at 8, error at 10, resolution from 12 to 1111, description from 1112
            // to 1367.
            int i = 0;
            for (i = 0; i < 1100; ++i)
                _resolution[i] = data[i + offSet];
            // i is 1100 when the loop ends, which moves the offset from 12 to 1112, the start of
            // the description.
            offSet += i;
            for (i = 0; i < 256; ++i)
                _description[i] = data[i + offSet];
            return true;
        }

        #endregion
        #region InternalArgs Members

        public override bool DataIn(int length, byte[] data, ref short err, ref ushort stats)
        {
            // If either check fails, err and stats keep the caller's values and no field is
            // touched.
            if (length < g_MIN_SIZE_RESPONSE)
                return false;
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + g_MIN_SIZE_RESPONSE)
                return false;

            int offSet = 8;

            //Read status field
            status = stats = swap(BitConverter.ToUInt16(data, offSet));
            offSet += 2;				// Advance
            //Read error 
            errID = err = swap(BitConverter.ToInt16(data, offSet));
            offSet += 2;				// Advance

            int i = 0;
            for (i = 0; i < 1100; ++i)
                _resolution[i] = data[i + offSet];
            offSet += i;
            for (i = 0; i < 256; ++i)
                _description[i] = data[i + offSet];
            return true;
        }

        #endregion
    }
}

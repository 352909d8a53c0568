/*
 * Decodes a profile-conditioning reply holding three ProfileConditioningDataForAxis blocks, an
 * active-axis count, a status and an error code. The constructor prepares the three blocks. DataIn
 * checks the declared and actual lengths against Sizeof, lets each block read itself from the
 * buffer and then reads the trailing fields.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class GetProfileConditioningArgsOUT : SwapOutParam
    {
        #region Ctor
        public GetProfileConditioningArgsOUT()
        {
            Data = new ProfileConditioningDataForAxis[MaxDataNum];

            for (int i = 0; i < MaxDataNum; i++)
            {
                // Initialize runs on each array element in place before any DataIn call.
                Data[i].Initialize();
            }
        }
 
        #endregion

        #region Constant
        public const int MaxDataNum = 3;
        public const int SpareBytes = 32;
        #endregion

        #region Fields
        private ProfileConditioningDataForAxis[] _data;
        private int _numberOfActiveAxes;
        private UInt16 _status;
        private Int16 _errorID;
        #endregion

        #region Private members
        /// <summary>
        /// Shared by all instances and filled on the first Sizeof call.
        /// </summary>
        private static int _sizeof = 0;
        #endregion

        #region Properties
        public ProfileConditioningDataForAxis[] Data
        {
            get { return _data; }
            protected set { _data = value; }
        }

        public int NumberOfActiveAxes
        {
            get { return _numberOfActiveAxes; }
            protected set { _numberOfActiveAxes = value; }
        }

        public override UInt16 Status
        {
            get { return _status; }
            protected set { _status = value; }
        }

        public override Int16 ErrorID
        {
            get { return _errorID; }
            protected set { _errorID = value; }
        }
        #endregion

        #region SwapInOutParam

        # region Sizeof

        public override Int32 Sizeof
        {
            get
            {
                if (_sizeof == 0)
                {
                    // Three blocks, a 32-bit count, status and error, plus 32 spare bytes that
                    // DataIn never reads.
                    _sizeof = ProfileConditioningDataForAxis.Sizeof * MaxDataNum +
                              sizeof(int) + sizeof(UInt16) * 2 + SpareBytes;
                }
                return _sizeof;
            }
        }
        #endregion

        public override bool DataIn(int length, byte[] bytes)
        {
            if (length < (int)ExecArgs.headerItemsLength)
                return false;

            int preMsgLength = swap(BitConverter.ToUInt16(bytes, 2));

            // The declared length at offset 2 and the buffer length must both match Sizeof
            // exactly.
            if ((preMsgLength != Sizeof) || (length != (Sizeof + ExecArgs.headerItemsLength)))
                return false;

            int index = ExecArgs.headerItemsLength;

            for (int i = 0; i < MaxDataNum; ++i)
            {
                // FromBytes returns the index just past its block, so the next block starts there;
                // the byte order is passed to it through IsLittleEndian.
                index = Data[i].FromBytes(bytes, index, IsLittleEndian);
            }

            // NumberOfActiveAxes is read as is; nothing limits it to MaxDataNum.
            NumberOfActiveAxes = swap(BitConverter.ToInt32(bytes, index));
            index += sizeof(Int32);

            Status = swap(BitConverter.ToUInt16(bytes, index));
            index += sizeof(UInt16);

            ErrorID = swap(BitConverter.ToInt16(bytes, index));
            index += sizeof(Int16);

            return true;
        }

        #endregion
    }
}

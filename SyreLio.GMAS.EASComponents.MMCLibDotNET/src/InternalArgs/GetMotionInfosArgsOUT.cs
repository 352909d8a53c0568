/*
 * Decodes a motion-information reply made of a 1400-byte data area followed by a record count,
 * status and error code. DataIn reads that trailer first. It decodes records from the start of the
 * data area only when ErrorID is zero and the count fits the 40-slot array. ToList then exposes
 * the first FBNum decoded records, and the ref overload of DataIn passes Status and ErrorID out
 * only when parsing succeeded.
 */
using System;
using System.Collections.Generic;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class GetMotionInfosArgsOUT : SwapOutParam
    {
        #region Constants
        /// <summary>
        /// The data area always occupies 1400 bytes of the reply whatever FBNum is; records are
        /// read from its start and the rest is skipped.
        /// </summary>
        public const int UnionMaxSize = 1400;
        public const int DataArraySize = 40;
        #endregion

        #region Public members
        public MotionInfoData[] MotionInfoData { get; protected set; }

        public UInt32 FBNum { get; protected set; }

        public override ushort Status { get; protected set; }

        public override short ErrorID { get; protected set; }
        #endregion

        #region Private members
        /// <summary>
        /// Shared by all instances and filled on the first Sizeof call.
        /// </summary>
        private static int _innerClassSize = 0;
        #endregion

        #region SwapOutParam
        public override int Sizeof
        {
            get
            {
                if (_innerClassSize != 0)
                    return _innerClassSize;

                _innerClassSize += UnionMaxSize;
                _innerClassSize += 4;		//FBNum
                _innerClassSize += 2;		//Status
                _innerClassSize += 2;		//ErrorID

                // 1400 + 4 + 2 + 2 = 1408 bytes.
                return _innerClassSize;

            }
        }

        public int SizeofWithHeader
        {
            get { return Sizeof + ExecArgs.headerItemsLength; }
        }
        #endregion

        #region Ctor
        public GetMotionInfosArgsOUT()
        {
            FBNum = 0;
            MotionInfoData = new MotionInfoData[DataArraySize];
        }
        #endregion

        #region public methods
        public List<MotionInfoData> ToList()
        {
            List<MotionInfoData> retVal = new List<MotionInfoData>();

            // FBNum comes from the last DataIn; before any call it is zero and the returned list
            // is empty.
            for (int i = 0; i < FBNum; i++)
            {
                retVal.Add(MotionInfoData[i]);
            }

            return retVal;
        }
        #endregion
        #region SwapOutParam
        public override bool DataIn(int length, byte[] data)
        {
            if (length < (int)ExecArgs.headerItemsLength)
                return false;

            int preMsgLength = swap(BitConverter.ToUInt16(data, 2));

            // Both the declared length at offset 2 and the buffer length must match exactly, 1408
            // and 1408 + headerItemsLength.
            if ((preMsgLength != Sizeof) || (length != SizeofWithHeader))
                return false;

            // The trailer sits right after the data area, at headerItemsLength + 1400.
            int index = UnionMaxSize + ExecArgs.headerItemsLength;

            FBNum = swap(BitConverter.ToUInt32(data, index));
            index += 4;

            Status = swap(BitConverter.ToUInt16(data, index));
            index += 2;

            ErrorID = swap(BitConverter.ToInt16(data, index));

            // A nonzero device error still returns true; the records are not decoded and keep
            // their previous contents.
            if (ErrorID != 0)	// an error occured
                return true;

            // With FBNum above 40 the records cannot fit, so ErrorID is overwritten with -1 and
            // true is returned, leaving the error to be read from ErrorID.
            if (FBNum > DataArraySize)	// We do not have enoght space for this data- apperantly critical error
            {
                ErrorID = -1;
                return true;
            }

            // Each record is four doubles, 32 bytes, read back to back; 40 records use 1280 of the
            // 1400 bytes.
            index = ExecArgs.headerItemsLength;

            for (int j = 0; j < FBNum; j++)
            {
                MotionInfoData[j].FBUserData = swap(BitConverter.ToDouble(data, index));
                index += sizeof(double);

                MotionInfoData[j].FirstLineToVertexLength = swap(BitConverter.ToDouble(data, index));
                index += sizeof(double);

                MotionInfoData[j].SecondLineToVertexLength = swap(BitConverter.ToDouble(data, index));
                index += sizeof(double);

                MotionInfoData[j].TranstionLength = swap(BitConverter.ToDouble(data, index));
                index += sizeof(double);
            }

            return true;

        }

        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            // On false the ref parameters are left untouched.
            bool retVal = DataIn(length, data);

            if (retVal)
            {
                error = ErrorID;
                status = Status;
                return true;
            }
            return false;
        }

        #endregion
    }
}

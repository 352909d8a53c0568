/*
 * Builds a request for command 0x2101 that asks about a range of PI variables, given by a first
 * and last 16-bit index and a one-byte direction. DataOut lays out the usual header fields and
 * then the three values, swapping the two indexes.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Represents the input arguments for command : GetPIVarsRangeInfo
    /// </summary>
    public class GetPIVarsRangeInfoArgsIn : SwapInParam
    {

        #region Members

        private UInt16 _firstIndex;
        private UInt16 _lastIndex;
        private byte _direction;

        #endregion

        #region Properties


        public UInt16 FirstIndex
        {
            get { return _firstIndex; }
            set { _firstIndex = value; }
        }

        public UInt16 LastIndex
        {
            get { return _lastIndex; }
            set { _lastIndex = value; }
        }

        public byte Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        public override ushort CommandID
        {
            get { return 0x2101; }
        }

        public short Length
        {
            get { return (short)(ExecArgs.headerItemsLength + LengthWithoutHead); }
        }

        public short LengthWithoutHead
        {
            // 3 × 2 = 6 payload bytes: the indexes use four, Direction one, and the last byte
            // stays zero.
            get { return (3*sizeof(UInt16)); }
        }      

        #endregion

        #region CTor
        /// <summary>
        /// FirstIndex, LastIndex and Direction start at zero with this constructor.
        /// </summary>
        public GetPIVarsRangeInfoArgsIn(UInt16 axisRef, string axisName)
        {
            AxisReference = axisRef;
            AxisName = axisName;
        }

        public GetPIVarsRangeInfoArgsIn(UInt16 axisRef, string axisName, UInt16 firstIndex, UInt16 lastIndex, byte direction)
            : this(axisRef, axisName)
        {
            FirstIndex = firstIndex;
            LastIndex = lastIndex;
            Direction = direction;
        }

        #endregion

        #region SwapInParam
        public override byte[] DataOut()
        {
            ushort tmpCommandID = swap(CommandID);
            short tmpCommandIDLegnth = swap(LengthWithoutHead);
            ushort tmpAxisReference = swap(AxisReference);
            // Swapped copies; the properties themselves keep their host values.
            UInt16 tmpFirstIndex = swap(FirstIndex);
            UInt16 tmpLastIndex = swap(LastIndex);

            byte[] retVal = new byte[Length];
            int ind = 0;

            BitConverter.GetBytes(tmpCommandID).CopyTo(retVal, ind);
            
            // Bytes 2-3 are skipped and stay zero.
            ind = 4;
            BitConverter.GetBytes(tmpCommandIDLegnth).CopyTo(retVal, ind);
            
            ind = 6;
            BitConverter.GetBytes(tmpAxisReference).CopyTo(retVal, ind);
            
            // Payload offsets: FirstIndex at +0, LastIndex at +2, Direction at +4.
            ind = ExecArgs.headerItemsLength;
            BitConverter.GetBytes(tmpFirstIndex).CopyTo(retVal, ind);

            ind += sizeof(UInt16);
            BitConverter.GetBytes(tmpLastIndex).CopyTo(retVal, ind);

            ind += sizeof(UInt16);
            // Direction is a single byte and is not swapped.
            retVal[ind] = Direction;

            return retVal;
        }
        #endregion
    }
}

/*
 * Builds the 56-byte request for the wait-until-condition function block, command 8424. After the
 * 8-byte header come a reference value, parameter ID and index, operation type, a spare word, the
 * source axis reference, execute and padding bytes, and a 20-byte spare array. Length is computed
 * once into a static field. It sizes the buffer, and Length minus 8 is the header's payload
 * length. DataOut writes the multi-byte fields through swap and writes the byte fields and the
 * spare array as they are.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.AuxiliaryDataTypes;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    // MC_WAIT_UNTIL_CONDITION
    internal class WaitUntilConditionFBArgsIN : SwapInParam
    {
        double dbReferenceValue; //aka - _refVal;
        Int32 iParameterID; //aka - _parmID;
        Int32 iParameterIndex; //aka - _parmIndex;
        MC_CONDITIONFB_OPERATION_TYPE eOperationType; //aka - _eOperationRef;
        UInt32 ulSpare; //aka - _spare;
        UInt16 usSourceAxisReference; //aka - _SourceAxisRef;
        byte ucExecute; //aka - _Execute;
        byte ucPadding; // aka - _alignByte;
        byte[] ucSpare;
        static Int16 _length;

        public double ReferenceValue
        {
            get { return dbReferenceValue; }
            set { dbReferenceValue = value; }
        }
        public Int32 ParameterID
        {
            get { return iParameterID; }
            set { iParameterID = value; }
        }
        public Int32 ParameterIndex
        {
            get { return iParameterIndex; }
            set { iParameterIndex = value; }
        }
        public MC_CONDITIONFB_OPERATION_TYPE OperationType
        {
            get { return eOperationType; }
            set { eOperationType = value; }
        }
        public UInt32 Spare
        {
            get { return ulSpare; }
            set { ulSpare = value; }
        }
        public UInt16 SourceAxisReference
        {
            get { return usSourceAxisReference; }
            set { usSourceAxisReference = value; }
        }
        public byte Execute
        {
            get { return ucExecute; }
            set { ucExecute = value; }
        }
        public byte Padding
        {
            get { return ucPadding; }
            set { ucPadding = value; }
        }
        public byte[] SpareArray
        {
            get { return ucSpare; }
            set { ucSpare = value; }
        }

        public WaitUntilConditionFBArgsIN()
        {
            // 0x14 is 20 bytes, which becomes the tail of the frame from offset 36 to 55.
            ucSpare = new byte[0x14];
        }

        public override UInt16 CommandID
        {
            get { return 8424; }
        }
        public short Length
        {
            get
            {
                // Static cache: 8 + 8 + 16 + 2 + 22 = 56 bytes, leaving a 48-byte payload.
                if (_length != 0)
                    return _length;

                _length = 8; /* header: _id, _len, AxisReference */
                _length += sizeof(double); /*_refVal;*/
                _length += 16; /*_parmID, _parmIndex, _eOperationRef, _spare*/
                _length += sizeof(UInt16); /*_SourceAxisRef;*/
                _length += 22; /*_Execute, _alignByte, SpareArray*/

                return _length;
            }
        }

        public override byte[] DataOut()
        {
            // convert to network values when needed
            UInt16 _idTmp = swap(this.CommandID);
            // The header carries only the payload length, 56 - 8 = 48.
            Int16 _lenTmp = swap((short)(Length - 8));
            UInt16 _axisRefTmp = swap(AxisReference);

            byte[] Bin = new byte[Length];

            Array.Copy(BitConverter.GetBytes(_idTmp), 0, Bin, 0, sizeof(UInt16));
            Array.Copy(BitConverter.GetBytes(_lenTmp), 0, Bin, 4, sizeof(Int16));
            Array.Copy(BitConverter.GetBytes(_axisRefTmp), 0, Bin, 6, sizeof(UInt16));

            int startIndex = 8;

            // The reference value occupies offsets 8 to 15, and the double is swapped as one
            // 8-byte value. Parameter ID and index follow at 16 and 20.
            Array.Copy(BitConverter.GetBytes(swap(dbReferenceValue)), 0, Bin, startIndex, sizeof(double));
            startIndex += sizeof(double);

            Array.Copy(BitConverter.GetBytes(swap(iParameterID)), 0, Bin, startIndex, sizeof(Int32));
            startIndex += sizeof(Int32);

            Array.Copy(BitConverter.GetBytes(swap(iParameterIndex)), 0, Bin, startIndex, sizeof(Int32));
            startIndex += sizeof(Int32);

            // The enum is widened to a 4-byte integer so it fills exactly one 32-bit slot, at
            // offset 24.
            Int32 tmp = (Int32)eOperationType;
            Array.Copy(BitConverter.GetBytes(swap(tmp)), 0, Bin, startIndex, sizeof(Int32));
            startIndex += sizeof(Int32);

            Array.Copy(BitConverter.GetBytes(swap(ulSpare)), 0, Bin, startIndex, sizeof(UInt32));
            startIndex += sizeof(UInt32);

            // The source axis is at 32 to 33, then Execute at 34 and Padding at 35.
            Array.Copy(BitConverter.GetBytes(swap(usSourceAxisReference)), 0, Bin, startIndex, sizeof(UInt16));
            startIndex += sizeof(UInt16);

            Bin[startIndex] = ucExecute;
            startIndex += sizeof(byte);

            Bin[startIndex] = ucPadding;
            startIndex += sizeof(byte);

            // The spare array fills offsets 36 to 55, so it must be no longer than 20 bytes for
            // CopyTo to fit. A shorter array leaves the rest zero.
            ucSpare.CopyTo(Bin, startIndex);

            return Bin;
        }
    }
}

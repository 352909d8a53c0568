/*
 * Builds the 56-byte request for the extended wait-until-condition function block, command 8455.
 * The layout matches the non-extended request, except that the byte after Execute carries
 * Direction instead of padding. The header's payload length is the cached constant 48. The
 * constructor allocates the 20-byte spare array, which DataOut copies to the end of the frame.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.AuxiliaryDataTypes;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    // MC_WAIT_UNTIL_CONDITION_Ex
    internal class WaitUntilConditionFBExArgsIN : SwapInParam
    {
        double dbReferenceValue; //aka - _refVal;
        Int32 iParameterID; //aka - _parmID;
        Int32 iParameterIndex; //aka - _parmIndex;
        MC_CONDITIONFB_OPERATION_TYPE eOperationType; //aka - _eOperationRef;
        UInt32 ulSpare; //aka - _spare;
        UInt16 usSourceAxisReference; //aka - _SourceAxisRef;
        byte ucExecute; //aka - _Execute;
        byte ucDirection; // on / off;
        byte[] ucSpare;
        /// <summary>
        /// Static cache for the payload length, shared by all instances.
        /// </summary>
        static Int16 dataLen;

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
        public byte Direction
        {
            get { return ucDirection; }
            set { ucDirection = value; }
        }
        public byte[] SpareArray
        {
            get { return ucSpare; }
            set { ucSpare = value; }
        }

        #region ctor
        public WaitUntilConditionFBExArgsIN()
        {
            SpareArray = new byte[20];
        }
        #endregion

        public override UInt16 CommandID
        {
            get { return 8455; }
        }
        
        public short Length
        {
            // 48 + 8 = 56 bytes in total.
            get { return (short)(LengthWithoutHead + 8); }
        }
        public short LengthWithoutHead
        {
            get
            {
                if (dataLen == 0)
                {
                    dataLen = 0x30 ;// 0x30 = 48 is the length of the data.
                }
                    
                return dataLen;
            }
        }
        public override byte[] DataOut()
        {
            byte[] data = new byte[Length];
            Array.Copy(BitConverter.GetBytes(swap(CommandID)), 0, data, 0, sizeof(ushort));
            Array.Copy(BitConverter.GetBytes(swap(LengthWithoutHead)), 0, data, 4, sizeof(short));
            Array.Copy(BitConverter.GetBytes(swap(AxisReference)), 0, data, 6, sizeof(ushort));

            // Payload offsets are reference value 8, parameter ID 16, parameter index 20,
            // operation type 24, spare word 28, source axis 32, Execute 34, Direction 35, and
            // spare array 36 to 55.
            int curr = 8;
            Array.Copy(BitConverter.GetBytes(swap(dbReferenceValue)), 0, data, curr, sizeof(double));
            curr += sizeof(double);

            Array.Copy(BitConverter.GetBytes(swap(iParameterID)), 0, data, curr, sizeof(int));
            curr += sizeof(int);

            Array.Copy(BitConverter.GetBytes(swap(iParameterIndex)), 0, data, curr, sizeof(int));
            curr += sizeof(int);

            // The enum is cast to int first, so it is swapped and written as exactly 4 bytes.
            int tmp = (int)eOperationType;
            Array.Copy(BitConverter.GetBytes(swap(tmp)), 0, data, curr, sizeof(int));
            curr += sizeof(int);

            Array.Copy(BitConverter.GetBytes(swap(ulSpare)), 0, data, curr, sizeof(uint));
            curr += sizeof(uint);

            Array.Copy(BitConverter.GetBytes(swap(usSourceAxisReference)), 0, data, curr, sizeof(ushort));
            curr += sizeof(ushort);

            data[curr] = ucExecute;
            curr += sizeof(byte);

            data[curr] = ucDirection;
            curr += sizeof(byte);

            // SpareArray must not exceed 20 bytes to fit in the remaining space. A shorter array
            // leaves the tail zero, and a null one throws NullReferenceException.
            ucSpare.CopyTo(data, curr);

            return data;
        }
    }
}

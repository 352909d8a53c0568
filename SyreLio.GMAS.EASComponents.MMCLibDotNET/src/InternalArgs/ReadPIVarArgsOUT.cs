/*
 * Parses the reply to a PI-variable read into a PI_VAR_UNION value, a status word and an error
 * code. The constructor fixes which VAR_TYPE the 4-byte value slot is decoded as. DataIn checks
 * the reply size and then fills Value, Status and ErrorID, and the ref overload of DataIn also
 * hands status and error back to the caller. Sizeof is always 8, so a valid reply is exactly 16
 * bytes.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Parametrs for build of ReadPIVarArgs OUT
    /// </summary>
    internal class ReadPIVarArgsOUT : SwapOutParam
    {
        private PI_VAR_UNION unVal;
        private UInt16       usStatus;
        private Int16        usErrorID;
        private VAR_TYPE     eVarType;
        private static int ClassSize = 0;

        #region Public params 
        public PI_VAR_UNION Value
        {
			get{return unVal;}
        }

        #endregion

        #region SwapInOut Overrides 
        public override UInt16 Status
        {
            get { return usStatus; }
            protected set { usStatus = value; }
        }

        public override Int16 ErrorID
        {
            get { return usErrorID; }
            protected set { usErrorID = value; }
        }

        public override int Sizeof
        {
			get
            {
                if( ClassSize != 0 )
                {
                    return ClassSize;
                }

                ClassSize = 8;
                return ClassSize;
            }
        }
        #endregion

        #region Constructors 
        public ReadPIVarArgsOUT(VAR_TYPE varType)
        {
            eVarType = varType;
            unVal = new PI_VAR_UNION();
        }
        #endregion

        #region SwapOutParam Methods 
        public override bool DataIn(int length, byte[] data)
        {
            // expected length should be sizeof base out + mmc data size
            if ((length < 8) || (swap(BitConverter.ToUInt16(data, 2)) != Sizeof) || (length != (Sizeof + 8)))
            {
                // The reply is rejected when it is shorter than 8 bytes, when its swapped size
                // field at bytes 2-3 is not 8, or when its total length is not 16. Value, Status
                // and ErrorID are then left unchanged.
                return false;
            }
			
			int ptr = 8;
			// Only the union member that matches eVarType is written, and a VAR_TYPE outside these
			// cases leaves unVal as it was while Status and ErrorID are still read. BYTE_ARR
			// copies the four bytes without swap, so they keep their wire order.
			switch( eVarType )
			{
			case VAR_TYPE.BYTE_ARR:
				unVal._uint32 = BitConverter.ToUInt32( data, ptr );
				break;
			case VAR_TYPE.BYTE:
				unVal._byte = data[ ptr ];
				break;
			case VAR_TYPE.S_BYTE:
				unVal.s_byte = (sbyte)data[ ptr ];
				break;
			case VAR_TYPE.USHORT:
				unVal._uint16 = swap( BitConverter.ToUInt16( data, ptr ) );
				break;
			case VAR_TYPE.SHORT:
				unVal._int16 = swap( BitConverter.ToInt16( data, ptr ) );
				break;
			case VAR_TYPE.INT:
				unVal._int32 = swap( BitConverter.ToInt32( data, ptr ) );
				break;
			case VAR_TYPE.UINT:
				unVal._uint32 = swap( BitConverter.ToUInt32( data, ptr ) );
				break;
			case VAR_TYPE.FLOAT:	
                unVal._single = swap(BitConverter.ToSingle(data, ptr));
				break;
			}
			// The value slot is 4 bytes wide whatever type was decoded, so status is always read
			// from bytes 12-13 and the error from bytes 14-15.
			ptr += 4;
            this.Status = swap(BitConverter.ToUInt16(data, ptr));
            ptr+=2;
            this.ErrorID = swap(BitConverter.ToInt16(data, ptr));
            return true;
        }


        public override bool DataIn(int length, byte[] data, ref Int16 error, ref UInt16 status)
        {
            bool b = DataIn(length, data);

            // The refs are assigned even when parsing fails; they then carry the previous Status
            // and ErrorID, which are zero on a fresh instance.
            error = this.ErrorID;
            status = this.Status;

            return b;
        }

        #endregion

    };
}

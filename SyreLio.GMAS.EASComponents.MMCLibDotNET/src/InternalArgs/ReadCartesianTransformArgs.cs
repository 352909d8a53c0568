/*
 * Builds the request and parses the reply for command 0x2110. The reply returns a three-element
 * offset, three rotation angles, the angle unit and status and error codes. The request holds only
 * the header and an enable byte that the constructor presets to 1. The reply is decoded by walking
 * a running index through fixed-width fields. Its expected size is hard-coded rather than
 * marshalled from a struct. The overload with ref outputs reuses the plain DataIn and then copies
 * status and error.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    //-----------------------------------------------------------------------------------------
    //	
    //	Function:	Cartesian Transform
    //
    //  Implement:	ReadCartesianTransformArgs
    //
    //	Restrictions and limitations: None.
    //-----------------------------------------------------------------------------------------
    #region ReadCartesianTransformArgs
    internal class ReadCartesianTransformArgsIN : SwapInParam
    {
        #region Inherited Class Member

        public override ushort CommandID { get { return 0x2110; } }
        /// <summary>
        /// 8 + 1 = 9 bytes. The header stores LengthWithoutHead directly instead of subtracting 8.
        /// </summary>
        public short Length { get { return (short)(8 + LengthWithoutHead); } }
        public short LengthWithoutHead { get { return 1; } }

        #endregion

        byte btEnable;

        public byte Enable
        {
            get { return btEnable; }
            set { btEnable = value; }
        }

        public ReadCartesianTransformArgsIN()
            : base()
        {
            // Defaults the enable byte to 1 so callers need not set it.
            Enable = 1;
        }

        public override byte[] DataOut()
        {
            ushort usCommandID = swap(CommandID);
            short usLength = swap(LengthWithoutHead);
            ushort usUnitNumber = swap(AxisReference);
            
            byte[] retVal = new byte[Length];

            BitConverter.GetBytes(usCommandID).CopyTo(retVal, 0);
            BitConverter.GetBytes(usLength).CopyTo(retVal, 4);
            BitConverter.GetBytes(usUnitNumber).CopyTo(retVal, 6);

            retVal[8] = Enable;

            return retVal;
        }
    }

    internal class ReadCartesianTransformArgsOUT : SwapOutParam
    {
        #region Inherited Class Member
        
        double[] _offset;

        double[] _rotAngle;

        PCS_ROTATION_ANGLE_UNITS_ENUM _rotAngleUnits;

        ushort statusID;

        short errorID;

        /// <summary>
        /// Set lazily to 56 by Sizeof and shared by all instances.
        /// </summary>
        static int theSize = 0;

        #endregion

        
        public double[] Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        public double[] RotAngle
        {
            get { return _rotAngle; }
            set { _rotAngle = value; }
        }

        public PCS_ROTATION_ANGLE_UNITS_ENUM RotAngleUnits
        {
            get { return _rotAngleUnits; }
            set { _rotAngleUnits = value; }
        }

        
        public override ushort Status
        {
            get { return statusID; }
            protected set { statusID = value; }
        }

        public override short ErrorID
        {
            get { return errorID; }
            protected set { errorID = value; }
        }

        /// <summary>
        /// Expected total reply length, 56 + 8 = 64 bytes.
        /// </summary>
        public int SizeofWithHead
        {
            get
            {
                return Sizeof + 8;
            }
        }


        public override int Sizeof
        {
            get
            {
                // 56 = three 8-byte offsets (24) + three 8-byte angles (24) + 4-byte unit enum +
                // 2-byte status + 2-byte error.
                if (theSize == 0)
                    theSize = 56;
                return theSize;
            }
        }

        public ReadCartesianTransformArgsOUT()
            : base()
        {
            // DataIn writes indices 0 to 2 of these arrays in place. Any array assigned through
            // the setters must hold at least three elements.
            Offset = new double[3];
            RotAngle = new double[3];
        }

        override public bool DataIn(int length, byte[] data)
        {

            // Exact total length is checked first; there is no separate check against the 8-byte
            // minimum. The size field at offset 2 must then equal 56.
            if (length != SizeofWithHead)
                return false;

            int index = 2;
            if (swap(BitConverter.ToUInt16(data, index)) != Sizeof)
                return false;
            
            index = 8;
            // Offsets occupy bytes 8-31 and angles bytes 32-55. Each double passes through swap
            // after BitConverter reads it.
            for (int i = 0; i < 3; i++)
            {
                Offset[i] = swap(BitConverter.ToDouble(data, index));
                index += 8;
            }
            for (int i = 0; i < 3; i++)
            {
                RotAngle[i] = swap(BitConverter.ToDouble(data, index));
                index += 8;
            }

            // The unit enum is read as 32 bits at offset 56, status at 60 and error at 62.
            RotAngleUnits = (PCS_ROTATION_ANGLE_UNITS_ENUM)swap(BitConverter.ToUInt32(data, index));
            index += 4;

            Status = swap(BitConverter.ToUInt16(data, index));
            index += 2;

            ErrorID = swap(BitConverter.ToInt16(data, index));
            return true;

        }

        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            // Delegates validation and decoding to the plain overload. The ref outputs are set
            // only when it succeeds.
            if (!DataIn(length, data))
                return false;
            error = errorID;
            status = statusID;

            return true;
        }
    }
    #endregion
}

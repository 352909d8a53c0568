namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Implementation of output arguments for MC_ReadKinTransformEx function.
    /// </summary>
    internal class ReadKinTransformExArgsOUT : SwapOutParam
    {
        /// <summary>
        /// Holds a structure with the kinematic reference.
        /// </summary>
        private MC_KIN_REF kinRef;

        /// <summary>
        /// Holds the output parameter Status corresponding to the function MC_ReadKinTransformEx.
        /// </summary>
        private UInt16 statusID;

        /// <summary>
        /// Holds the output parameter Error corresponding to the function MC_ReadKinTransformEx.
        /// </summary>
        private Int16 errorID;

        /// <summary>
        /// Holds a structure with the kinematic reference
        /// </summary>
        public MC_KIN_REF KinRef
        {
            get
            {
                return kinRef;
            }
            protected set
            {
                kinRef = value;
            }
        }

        /// <summary>
        /// Holds the kintype in the KinRef structure.
        /// </summary>
        public NC_KIN_TYPE KinType
        {
            get
            {
                // Reads through KinRef, so it reflects the last successful parse.
                return KinRef.kinType;
            }
        }

        /// <summary>
        /// Holds the output parameter Status corresponding to the function MC_ReadKinTransformEx.
        /// </summary>
        public override ushort Status
        {
            get
            {
                return statusID;
            }
            protected set
            {
                statusID = value;
            }

        }

        /// <summary>
        /// Holds the output parameter Error corresponding to the function MC_ReadKinTransformEx.
        /// </summary>
        public override short ErrorID
        {
            get
            {
                return errorID;
            }
            protected set
            {
                errorID = value;
            }

        }


        /// <summary>
        /// Contains the size of the Out arguments struct.
        /// </summary>
        private static int theSize = 0;
        
        /// <summary>
        /// How many bytes the struct in this OUT command occupies
        /// </summary>
        public override int Sizeof
        {
            get
            {
                if (theSize == 0)
                {
                    // Fixed payload size not derived from a struct; the reply must announce
                    // exactly this value.
                    theSize = 1312;
                }
                return theSize;
            }
        }

        /// <summary>
        /// Size with header, ....
        /// </summary>
        public int SizeofWithHead
        {
            get
            {
                // 1312 + 8 = 1320 is the only accepted reply length.
                return Sizeof + 8;
            }
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        public ReadKinTransformExArgsOUT()
        {
            // Allocated here so DataIn can fill it without a null check.
            KinRef = new MC_KIN_REF();
        }

        /// <summary>
        /// Parses binary data.
        /// </summary>
        /// <param name="length">The length of data.</param>
        /// <param name="data">The binary data.</param>
        /// <returns>true if succeeded</returns>
        public override bool DataIn(int length, byte[] data)
        {
            // Exact length is checked first, so the head read below stays inside the buffer.
            if (length != SizeofWithHead) return false;

            int idx = 2; //from what address start reading the data

            if (swap(BitConverter.ToUInt16(data, idx)) != Sizeof) return false;

            // Offset 1312 is counted from the start of the buffer, so the kinematic type sits in
            // the payload at 1304, with Status at 1316 and ErrorID at 1318.
            idx = 1312;
            
            // The type is read before the structure because FromBytes needs it to pick the layout.
            NC_KIN_TYPE kinType = ( NC_KIN_TYPE)swap(BitConverter.ToInt32(data, idx));
            idx += 4;

            Status = swap(BitConverter.ToUInt16(data, idx));
            idx += 2;
            ErrorID = swap(BitConverter.ToInt16(data, idx));

            //skip the command head
            idx = 8;
            // The return value of FromBytes is the result; Status and ErrorID are already set even
            // when it fails.
            return KinRef.FromBytes( kinType, data, idx, IsBigEndian);
        }

        /// <summary>
        /// Parses binary data.
        /// </summary>
        /// <param name="length">The length in bytes to parse</param>
        /// <param name="data">The data to parse. Pay attention that length must be lower or equal to the length of the byte array.</param>
        /// <param name="error">Will contain an error id if been filled</param>
        /// <param name="status">Will contain the status of the command if been filled</param>
        /// <returns>True if the byte array is parsed successfully.</returns>
        /// <remarks>This function is usefull, because outputing the Status or the ErrorID opetions can be avoided.
        /// The preferred way to extract the status from the unmanaged data is by using this version of the DataIn function.</remarks>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            // The ref outputs are set only when parsing succeeds.
            if (!DataIn(length, data))
                return false;

            error = errorID;
            status = statusID;
            
            return true;
        }
    }
}

using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Out parameter for GroupReadActualPosition service.
    /// </summary>
    class GroupReadActualPositionArgsOUT : SwapOutParam
    {
        /// <summary>
        /// This struct is not measured with Marshal; Sizeof counts the wire fields by hand.
        /// </summary>
        private struct InnerGroupReadActualPosition
        {
            public double[] Position;
            public UInt16 Status;
            public Int16 ErrorID;
        }
        private InnerGroupReadActualPosition dataStruct;

        private static int ClassSize = 0;

        /// <summary>
        /// Returns the size of the out param
        /// </summary>
        /// <returns>Size</returns>
        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0)
                {
                    return ClassSize;
                }

                ClassSize += sizeof(UInt16); // Status
                ClassSize += sizeof(Int16); // ErrorID
                // The payload is 2 + 2 + 128 + 4 = 136 bytes, so a valid reply is 144 bytes long.
                ClassSize += (sizeof(double) * 16); // double[16]
                // The 4 alignment bytes after the error ID count toward the size but are never
                // read.
                ClassSize += sizeof(uint); // EmbeddedAlignment

                return ClassSize;
            }
        }

        /// <summary>
        /// Actual position
        /// </summary>
        public double[] Position
        {
            get
            {
                return dataStruct.Position;
            }
            private set
            {
                dataStruct.Position = value;
            }
        }

        /// <summary>
        /// Status
        /// </summary>
        public override UInt16 Status
        {
            get
            {
                return dataStruct.Status;
            }
            protected set
            {
                dataStruct.Status = value;
            }
        }

        /// <summary>
        /// Returned Error ID.
        /// </summary>
        public override Int16 ErrorID
        {
            get
            {
                return dataStruct.ErrorID;
            }
            protected set
            {
                dataStruct.ErrorID = value;
            }
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public GroupReadActualPositionArgsOUT()
        {
            dataStruct = new InnerGroupReadActualPosition();
            // The 16-element array is allocated once and its elements are overwritten by each
            // parse.
            dataStruct.Position = new double[16];
        }

        /// <summary>
        /// Get inputdata
        /// </summary>
        /// <param name="length">Length of data</param>
        /// <param name="data">Received data</param>
        /// <returns>True if Length is in good size and data contains good data</returns>
        public override bool DataIn(int length, byte[] data)
        {
            if (length < 8)
            {
                return false; //error
            }

            if (swap(BitConverter.ToUInt16(data, 2)) != this.Sizeof)
            {
                return false;
            }

            if (length != (Sizeof + 8)) //len = sizeof + header
            {
                return false;
            }

            double tmp = 0;
            // The 16 doubles fill offsets 8 to 135; status is at 136 and error at 138, after the
            // positions.
            for (int i = 0; i < 16; ++i)
            {
                SwapIn(data, 8 + (i * 8), out tmp);
                Position[i] = tmp;
            }
            Status = swap(BitConverter.ToUInt16(data, 136));
            ErrorID = swap(BitConverter.ToInt16(data, 138));
            
            return true;
        }

        /// <summary>
        /// Get inputdata
        /// </summary>
        /// <param name="length">Length of data</param>
        /// <param name="data">Received data</param>
        /// <param name="error">Returned error</param>
        /// <param name="status">Returned status</param>
        /// <returns>True if Length is in good size and data contains good data</returns>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            // This overload repeats the parse instead of calling DataIn(int, byte[]), so offsets
            // must be kept in step in both.
            if (length < 8)
            {
                return false; //error
            }

            if (swap(BitConverter.ToUInt16(data, 2)) != this.Sizeof)
            {
                return false;
            }

            if (length != (Sizeof + 8)) //len = sizeof + header
            {
                return false;
            }

            double tmp = 0;
            for (int i = 0; i < 16; ++i)
            {
                SwapIn(data, 8 + (i * 8), out tmp);
                Position[i] = tmp;
            }

            status = Status = swap(BitConverter.ToUInt16(data,136));
            error = ErrorID = swap(BitConverter.ToInt16(data,138)); 

            return true;
        }
    }

}

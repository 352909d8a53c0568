/*
 * Parses the reply to the error-correction-table load into a problem line number, a status and an
 * error ID. Both DataIn overloads check the packet the same way before reading, against the
 * marshaled size of a private struct cached in a static. The four-argument overload also hands
 * status and error back through its ref parameters.
 */
using System;
using System.Runtime.InteropServices;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Contains received data from NET, 
    /// sent using a command of Load Error Correction Table EAS,
    /// and marshals received data to readable one.
    /// </summary>
    public class LoadErrorCorrTableArgsOUT : SwapOutParam
    {
        private struct InnerLoadErrorCorrTableArgs
        {
            public int iProblemLine;
            public ushort usStatus;
            public short sErrorID;
        }
        private InnerLoadErrorCorrTableArgs dataStruct;       
        /// <summary>
        /// Static cache of Sizeof, shared by every instance; zero means not computed yet.
        /// </summary>
        private static int ClassSize = 0;

        /// <summary>
        /// Only DataIn can set ProblemLine.
        /// </summary>
        public int ProblemLine
        {
            get { return dataStruct.iProblemLine; }
            private set { dataStruct.iProblemLine = value; }
        }

        public override ushort Status
        {
            get { return dataStruct.usStatus; }
            protected set { dataStruct.usStatus = value; }
        }

        public override short ErrorID
        {
            get { return dataStruct.sErrorID; }
            protected set { dataStruct.sErrorID = value; }
        }

        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0)
                {
                    return ClassSize;
                }
                // An int, a ushort and a short marshal to 8 bytes, so Sizeof is 8. A valid reply
                // has 8 in header bytes 2-3 and a total length of 16.
                ClassSize = Marshal.SizeOf(dataStruct);
                return ClassSize;
            }
        }

        /// <summary>
        /// Default Ctor.
        /// </summary>
        public LoadErrorCorrTableArgsOUT()
        {
            dataStruct = new InnerLoadErrorCorrTableArgs();
        }

        /// <summary>
        /// Parse args input 
        /// </summary>
        /// <param name="length">length input </param>
        /// <param name="data"> data input </param>
        /// <returns></returns>
        public override bool DataIn(int length, byte[] data)
        {
            if (length < 8)
            {
                return false;
            }
            
            // A mismatch on either size returns false before any field is read, so values from an
            // earlier successful parse remain.
            if (swap(System.BitConverter.ToUInt16(data, 2)) != (ushort)Sizeof ||
                length != (ushort)(Sizeof + 8))
            {
                return false;
            }

            // Payload offsets follow the struct: ProblemLine at 8, Status at 12, ErrorID at 14.
            ProblemLine = swap(BitConverter.ToInt32(data, 8));
            Status = swap(System.BitConverter.ToUInt16(data, 8 + sizeof(int)));
            ErrorID = swap(System.BitConverter.ToInt16(data, 8 + sizeof(int) + sizeof(ushort)));
            return true;
        }

        /// <summary>
        /// Parse args input 
        /// </summary>
        /// <param name="length">length input</param>
        /// <param name="data">data input</param>
        /// <param name="error">error</param>
        /// <param name="status">status</param>
        /// <returns></returns>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (length < 8)
            {
                return false;
            }

            if (swap(System.BitConverter.ToUInt16(data, 2)) != (ushort)Sizeof ||
                length != (ushort)(Sizeof + 8))
            {
                return false;
            }

            // Same offsets as the other overload, with the error at 4 + 2 + 8 = 14. The ref
            // arguments are written only after the checks succeed.
            ProblemLine = swap(BitConverter.ToInt32(data, 8));
            status = Status = swap(System.BitConverter.ToUInt16(data, 8 + sizeof(int)));
            error = ErrorID = swap(System.BitConverter.ToInt16(data, sizeof(int) + sizeof(ushort) + 8));

            return true;
        }
    }
}

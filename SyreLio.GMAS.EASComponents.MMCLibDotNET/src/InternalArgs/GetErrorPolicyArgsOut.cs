using System;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    //<summary>
	/// GetErrorPolicyArgsOut is the transport object for the GetErrorPolicy response from the server.<br>
	/// status and errorID fields are received from the base class SwapOutParam.
	/// checked : Ok.
	/// </summary>
    public class GetErrorPolicyArgsOut : SwapOutParam
    {
        #region InternalArgs Members
        /// <summary>
        /// Holds the policies for getting errors.
        /// </summary>
        private NcGetPolicyEntry[] _policies;
        private ushort _status;
        private short _error;
        private byte[] _spare;
        /// <summary>
        /// 64 trailing spare bytes are part of the reply size.
        /// </summary>
        private const Int32 MaxSpareLength = 64;
        static private Int32 _sizeof = 0;

        /// <summary>
        /// Returns the policies for getting errors.
        /// </summary>
        public NcGetPolicyEntry[] Policies
        {
            get { return _policies; }
            protected set { _policies = value; }
        }

        /// <summary>
        /// Returns the status for getting the errors.
        /// </summary>
        public override ushort Status
        {
            get { return _status; }
            protected set { _status = value; }
        }

        /// <summary>
        /// Returns the error for getting the errors.
        /// </summary>
        public override short ErrorID
        {
            get { return _error; }
            protected set { _error = value; }
        }

        /// <summary>
        /// Returns the spare bytes of the response.
        /// </summary>
        public byte[] Spare
        {
            get { return _spare; }
            set { _spare = value; }
        }
        #endregion

        #region SwapOutParam Members
        public override int Sizeof
        {
            get
            {
                if (_sizeof == 0)
                {
                    // Each entry takes 3 bytes (Lengs × 20), then 2 + 2 + 64; the total must equal
                    // the reply's length field.
                    _sizeof = NcGetPolicyEntry.Lengs * 20 + g_USHORT + g_SHORT + MaxSpareLength;
                }
                return _sizeof;
            }
        }
        #endregion

        #region SwapOutParam Members
        /// <summary>
        /// Initializes a new instance of the GetErrorPolicyArgsOut.
        /// </summary>
        public GetErrorPolicyArgsOut()
        {
            Spare = new byte[MaxSpareLength];
            // All 20 entries are created up front so DataIn can fill them without null checks.
            Policies = new NcGetPolicyEntry[20];
            for (int i = 0; i < Policies.Length; i++)
                Policies[i] = new NcGetPolicyEntry(); // Default
        }
        /// <summary>
        /// Exceutes the parsing of the returned data from the server.
        /// </summary>
        /// <param name="length">the length of data</param>
        /// <param name="data">the returned data</param>
        /// <returns>true success / otherwise false</returns>
        public override bool DataIn(int length, byte[] data)
        {
            if (length < g_MIN_SIZE_RESPONSE)
                return false;
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + g_MIN_SIZE_RESPONSE)
                return false;

            // Policies come first here, then status and error, the reverse of most replies.
            short offset = 8;
            // Each entry is three raw bytes: policy, threshold, current value, 60 bytes in all.
            for (int i = 0; i < 20; i++)
            {
                Policies[i].Policy = data[offset];
                offset++;
                Policies[i].Threshold = data[offset];
                offset++;
                Policies[i].CurrentVal = data[offset];
                offset++;
            }

            // Status follows the policy block at offset 68.
            Status = swap(BitConverter.ToUInt16(data, offset));
            offset += g_USHORT;
            ErrorID = swap(BitConverter.ToInt16(data, offset));
            offset += g_SHORT;
            // Spare bytes are copied raw; the array is reused, not replaced.
            for (int i = 0; i < MaxSpareLength; i++)
            {
                Spare[i] = data[offset];
                offset++;
            }
            return true;
        }
        #endregion
        #region InternalArgs Members

        /// <summary>
        /// On failure the caller's error and status keep their previous values.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (!DataIn(length, data))
                return false;
            error = ErrorID; status = Status;
            return true;
        }

        #endregion
    }
}

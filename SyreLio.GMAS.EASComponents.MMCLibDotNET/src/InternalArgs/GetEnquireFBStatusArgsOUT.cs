namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Reply to the enquire-FB-status request.
    /// </summary>
    class GetEnquireFBStatusArgsOUT : SwapOutParam
	{
        #region InternalArgs Members
        /// <summary>
        /// 0 = Off<br />
        /// 1 = On
        /// </summary>
        private byte ucCurrentStatus;

        
        /// <summary>
        /// Field to determine the current state of the FB <br />
        /// 0 = Off <br />
        /// 1 = On 
        /// </summary>
        public byte CurrentStatus
	    {
		    get{return ucCurrentStatus;}
		    set{ucCurrentStatus = value;}
	    }
        #endregion

        #region SwapOutParam Members
        static int ClassSize = 0;
        private ushort usStatus;
        private short usErrorID;
	    public override ushort Status 
	    {
		    get{return usStatus;}
		    protected set{usStatus = value;}
	    }
        public override short ErrorID
	    {
		    get{return usErrorID;}
            protected set{usErrorID = value;}
	    }

        public override int Sizeof
	    {
		    get
		    {
				if( ClassSize != 0)
					return ClassSize;
				// The one-byte state is counted as 2 because of padding, so 2 + 2 + 2 = 6.
				ClassSize += 2;//byte + padding
				ClassSize += 2;//ushort
				ClassSize += 2;//short
				return ClassSize;
		    }
	    }

        /// <summary>
        /// Body from offset 8 in the order Sizeof counts it: the state byte and its padding, then
        /// status and error.
        /// </summary>
        public override bool DataIn(int length, byte[] data)
        {
            if (length != Sizeof + g_MIN_SIZE_RESPONSE || swap(System.BitConverter.ToUInt16(data, 2)) != Sizeof)
                return false;
            CurrentStatus = data[8];
            Status = swap(System.BitConverter.ToUInt16(data, 10));
            ErrorID = swap(System.BitConverter.ToInt16(data, 12));
            return true;
        }
        #endregion
    }
}

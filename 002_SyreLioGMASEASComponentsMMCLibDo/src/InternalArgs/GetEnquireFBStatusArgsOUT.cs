namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// No DataIn override is shown here, so parsing comes from the base class.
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
        #endregion
    }
}

using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Group parameter data.
    /// </summary>
    public struct GroupParametersExArgs
    {
        /// <summary>
        /// Size of the data.
        /// </summary>
        public const int Size = 24;
        
        /// <summary>
        /// Value.
        /// </summary>
        public double dbValue;

        /// <summary>
        /// Parameter number.
        /// </summary>
        public Int32 iParameterNumber;

        /// <summary>
        /// Parameter index.
        /// </summary>
        public Int32 iParameterIndex;

        /// <summary>
        /// Axis reference.
        /// </summary>
        public UInt16 usAxisRef;

        /// <summary>
        /// PI variable offset.
        /// </summary>
        public UInt16 usPIVarOffset;

        /// <summary>
        /// PI direction.
        /// </summary>
        public byte ucPiDirection;

        /// <summary>
        /// Padding.
        /// </summary>
        public byte[] pPadding;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="val">Value</param>
        public GroupParametersExArgs(double val)
	    {
		    // Every field except the value is set to zero, and 3 padding bytes are allocated. A
		    // struct built with the default constructor instead has a null padding array.
		    this.dbValue = val;
		    iParameterNumber = 0;
		    iParameterIndex = 0;
		    usAxisRef = 0;
		    usPIVarOffset = 0;
		    ucPiDirection = 0;			
		    pPadding = new byte[3];
	    }	        
    }
}

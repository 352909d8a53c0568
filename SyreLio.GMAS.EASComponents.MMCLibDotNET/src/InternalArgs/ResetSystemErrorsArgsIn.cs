/*
 * Builds the EVC_RESET_SYSTEM_ERRORS request: a header with the command ID and payload length,
 * followed by one Dummy byte that the constructor sets to zero. LengthWithoutHead is computed once
 * into a static cache that every instance shares, and Length adds the fixed 8-byte header to it.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Reset system error.
    /// </summary>
    public class ResetSystemErrorsArgsIn : SwapInParam 
    {
        #region Private Members
        private Byte _dummy;
        
        /// <summary>
        /// Static cache for LengthWithoutHead; 0 means it has not been set yet.
        /// </summary>
        private static Int16 _sizeof = 0;
        #endregion

        #region Public Properties
        /// <summary>
        /// Serves no purpose
        /// </summary>
        public Byte Dummy
        {
            get {return _dummy;}
            set { _dummy = value; }
        }
        #endregion

        #region SwapInParam Overrides
        public override UInt16 CommandID
        {
            get
            {   
                return ((UInt16)certainIDs.EVC_RESET_SYSTEM_ERRORS);
            }
        }
        public Int16 Length
        {
            // 8 + 1 = 9 bytes in total.
            get { return ((short)(8 + LengthWithoutHead)); }
        }
        public Int16 LengthWithoutHead
        {
            get 
            {
                if (_sizeof == 0)
                {
                    _sizeof = 1;     //dmmy
                }
                return _sizeof;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public ResetSystemErrorsArgsIn()
        {
            this.Dummy = 0;
        }
        #endregion 

        #region SwapInParam Members
        /// <summary>
        /// Compile arguments into byte array to send out to server
        /// </summary>
        /// <returns></returns>
        public override byte[] DataOut()
        {
            UInt16 cmdID    = swap(CommandID);
            Int16 length   = swap(LengthWithoutHead);
            
            Byte [] ret = new Byte[Length];

            // set header
            int index = 0;
            // The header holds only the swapped command ID at byte 0 and the payload length at
            // byte 4. The axis reference bytes 6-7 stay zero.
            BitConverter.GetBytes(cmdID).CopyTo(ret, index); 
            index = 4;  // 4
            BitConverter.GetBytes(length).CopyTo(ret, index);

            // copy argument

            index = ConstSizeForHeadersAndPaddings; // 8

            // Dummy lands on the first payload byte, index 8 with the 8-byte header, which is the
            // last byte of the 9-byte packet.
            ret[index] = this.Dummy;
            index++;

            return ret;
        }
        #endregion
    }
}

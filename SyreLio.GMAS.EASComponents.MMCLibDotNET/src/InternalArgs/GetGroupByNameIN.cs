/*
 * Builds a fixed-size request for command 0x1042 that carries an 80-byte name buffer after the
 * header fields.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class GetGroupByNameIN : SwapInParam
    {
        #region Fields
        /// <summary>
        /// Fixed 80-byte name field; both Length and the request size follow from it.
        /// </summary>
        private byte[] axName = new byte[80];
        #endregion

        #region Properties
        public override ushort CommandID
        {
            get { return 0x1042; }
        }
        public short Length
        {
            get { return (short)(axName.Length + ExecArgs.headerItemsLength); }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// arr may be shorter than 80 bytes but not longer, or CopyTo throws; it is copied starting
        /// at offset 0.
        /// </summary>
        public void Init(byte[] arr)
        {
            axName.Initialize();
            arr.CopyTo(axName, 0);
        }
        #endregion


        #region SwapInParam
        public override byte[] DataOut()
        {
            byte[] retVal = new byte[Length];

            ushort tmpCommandID;
            short tmpCommandIDLegnth;

            tmpCommandID = swap(CommandID);
            // The length field carries only the payload size, here 80.
            tmpCommandIDLegnth = swap((short)(Length - ExecArgs.headerItemsLength));

            BitConverter.GetBytes(tmpCommandID).CopyTo(retVal, 0);
            BitConverter.GetBytes(tmpCommandIDLegnth).CopyTo(retVal, 4);

            // No axis reference is written, so bytes 2-3 and 6-7 stay zero; the name starts at
            // offset 8.
            axName.CopyTo(retVal, 8);

            return retVal;
        }
        #endregion
    }
}

/*
 * Builds a request for command 0x2100 that looks up a PI variable by a 16-byte alias. The alias is
 * kept as a zero-padded byte buffer. SetAliasing fills it from a string, GetAliasing turns it back
 * into a string, and DataOut copies it after the header fields.
 */
using System;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    public class GetPIVarInfoByAliasArgsIn : SwapInParam
    {
        # region Memebers
        /// <summary>
        /// Always 16 bytes when built through the constructors; ZeroAliasing, SetAliasing and
        /// DataOut index it up to 15.
        /// </summary>
        private byte[] _aliasing;


        #endregion

        #region Properties

        public byte[] Aliasing
        {
            get { return _aliasing; }
            set { _aliasing = value; }
        }

        public override ushort CommandID
        {
            get { return 0x2100; }
        }

        public short Length
        {
            // Header plus the 16 alias bytes.
            get { return (short)(ExecArgs.headerItemsLength + LengthWithoutHead); }
        }

        public short LengthWithoutHead
        {
            get { return 16; }
        }

        #endregion

        #region CTor

        public GetPIVarInfoByAliasArgsIn(UInt16 axisRef, string axisName)
        {
            AxisReference = axisRef;
            AxisName = axisName;
            Aliasing = new byte[16];
        }

        public GetPIVarInfoByAliasArgsIn(UInt16 axisRef, string axisName, string aliasing)
            : this(axisRef, axisName)
        {
            // The result of SetAliasing is dropped; a rejected alias leaves the buffer all zero.
            SetAliasing(aliasing);
        }


        #endregion

        #region Public Methods

        public void ZeroAliasing()
        {
            for (int i = 0; i < 16; i++)
                Aliasing[i] = (byte)(0x0);
        }

        public bool SetAliasing(string aliasing)
        {
            // Clearing first means a rejected or shorter alias leaves no bytes from an earlier
            // value.
            ZeroAliasing();

            if (string.IsNullOrWhiteSpace(aliasing))
                return false;

            int length = aliasing.Length;
            // Exactly 16 characters is accepted, leaving no zero terminator in the buffer.
            if (length > 16)
                return false;

            for (int i = 0; i < length; i++)
                Aliasing[i] = (byte)(aliasing[i]);

            return true;
        }

        public string GetAliasing()
        {
            if (Aliasing == null)
                return string.Empty;
            
            // ASCII decoding turns bytes above 0x7F into question marks.
            string aliasingString = Encoding.ASCII.GetString(Aliasing);         
            // The first zero byte ends the alias: 0x41 0x42 0x00 yields AB, and a buffer without
            // any zero yields all 16 characters.
            int ind = aliasingString.IndexOf((char)0x0);            
            
            if (ind < 0)
                return aliasingString;

            if (ind == 0)
                return string.Empty;
            
            return aliasingString.Substring(0, ind);
        }
        #endregion

        #region SwapInParam

        public override byte[] DataOut()
        {
            ushort tmpCommandID = swap(CommandID);
            short tmpCommandIDLegnth = swap(LengthWithoutHead);
            ushort tmpAxisReference = swap(AxisReference);

            byte[] retVal = new byte[Length];
            int ind = 0;

            BitConverter.GetBytes(tmpCommandID).CopyTo(retVal, ind);

            ind += 4;
            BitConverter.GetBytes(tmpCommandIDLegnth).CopyTo(retVal, ind);

            ind = 6;
            BitConverter.GetBytes(tmpAxisReference).CopyTo(retVal, ind);

            // The alias fills the 16 payload bytes after the header; bytes 2-3 stay zero.
            ind = ExecArgs.headerItemsLength;
            for (int i = 0; i < 16; i++)
            {
                retVal[ind] = Aliasing[i];
                ind++;
            }
            return retVal;
        }

        #endregion
    }
}

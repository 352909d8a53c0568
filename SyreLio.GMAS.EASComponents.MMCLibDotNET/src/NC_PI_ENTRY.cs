using System;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// API alias entry
    /// </summary>
    public class NC_PI_ENTRY
    {
        /// <summary>
        /// variable size in bits (you can use 8,16,32...)
        /// </summary>
        public uint uiBitSize;

        /// <summary>
        /// Offset for the aliased mapped variable (0,1,2...) from 0 to 7
        /// </summary>
        public uint uiBitOffset;

        /// <summary>
        /// CanOpen index
        /// </summary>
        public ushort usCanOpenIndex;

        /// <summary>
        /// CanOpen SubIndex
        /// </summary>
        public byte ucCanOpenSubIndex;

        /// <summary>
        /// API Var Type - 1 - SByte, 2 - Byte, 3 - int, 4 - uint, 5 - float, 6 - eDirection
        /// </summary>
        public PI_VAR_TYPES ucVarType;

        /// <summary>
        /// Alias name (string). It's a zero filled, char delimited string (aliasing[16]).
        /// </summary>
        public byte[] pAliasing;


        /// <summary>
        /// ctor
        /// </summary>
        public NC_PI_ENTRY()
        {
            // Fixed 16-byte buffer; ZeroAliasing and SetAliasing index it up to 16 and rely on
            // this length.
            pAliasing = new byte[16];
            ZeroAliasing();
        }

        /// <summary>
        /// Clear the alias name
        /// </summary>
        public void ZeroAliasing()
        {
            for (int i = 0; i < 16; i++)
                pAliasing[i] = 0;
        }

        /// <summary>
        /// Set the alias name
        /// </summary>
        public bool SetAliasing(string aliasing)
        {
            // Cleared first, so a rejected name leaves the buffer all zero instead of holding the
            // previous alias.
            ZeroAliasing();

            if (String.IsNullOrWhiteSpace(aliasing))
                return false;

            int realLen = aliasing.Length;
            // Names of up to 16 characters are accepted.
            if (realLen > 16)
                return false;

            // Each char is cast to byte, which keeps only its low 8 bits.
            for (int i = 0; i < realLen; i++)
                pAliasing[i] = (byte)aliasing[i];

            return true;
        }

        /// <summary>
        /// Get the alias name
        /// </summary>
        public string GetAliasing()
        {
            if (pAliasing == null)
                return String.Empty;

            string res = Encoding.ASCII.GetString(pAliasing);
            // The name ends at the first zero byte; a zero first byte gives an empty string.
            int ptrPos = res.IndexOf('\0');
            if (ptrPos < 0)
                ptrPos = res.Length;
            if (ptrPos <= 0)
                return String.Empty;

            return res.Substring(0, ptrPos);
        }

        /// <summary>
        /// Get the size of this structure in bytes. 
        /// </summary>
        public static int Size()
        {
            // 16 alias bytes + two uints (8) + 1 + 2 + 1 = 28 bytes.
            return (sizeof(byte) * 16) + (sizeof(uint) * 2) +
                   sizeof(byte) + sizeof(ushort) + sizeof(byte);
        }
    }
}

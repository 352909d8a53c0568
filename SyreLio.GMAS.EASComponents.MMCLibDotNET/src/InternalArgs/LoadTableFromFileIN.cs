/*
 * Serializes a request to load a motion table from a file into a fixed 192-byte packet. The header
 * holds the command ID and a payload length of 184. The payload carries sixteen transition floats,
 * four enum values written as uints, the axis reference and a 100-byte path. The instance owns the
 * path buffer, which the PathToTableFile setter or SetPathToFile fill in place. The static
 * PreparePathToFile builds a separate zero-padded array of the same size.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class LoadTableFromFileIN : SwapInParam
    {
        private float[]                 fTransitionParameter;
        private NC_TRANSITION_MODE_ENUM eTransitionMode;
        private MC_BUFFERED_MODE_ENUM   eBufferMode;
        private NC_MOTION_TABLE_TYPE_ENUM eTableType;
        private MC_COORD_SYSTEM_ENUM    eCoordSystem;
        private ushort                  usAxisRef;
        private byte[]                  pPathToTableFile;

        public float[] TransitiomParameter { get { return fTransitionParameter; } set { fTransitionParameter = value; } }
        public NC_TRANSITION_MODE_ENUM TransitionMode { get { return eTransitionMode; } set { eTransitionMode = value; } }
        public MC_BUFFERED_MODE_ENUM BufferMode { get { return eBufferMode; } set { eBufferMode = value; } }
        public NC_MOTION_TABLE_TYPE_ENUM TableType { get { return eTableType; } set { eTableType = value; } }
        public MC_COORD_SYSTEM_ENUM CoordSystem { get { return eCoordSystem; } set { eCoordSystem = value; } }
        public ushort ReferencedAxis { get { return usAxisRef; } set { usAxisRef = value; } }

        public byte[] PathToTableFile
        {
            get { return pPathToTableFile; }
            set 
            {
                // The setter copies into the existing 100-byte buffer instead of replacing it, so
                // a shorter array overwrites only its own length and later bytes keep their old
                // values. A longer or null array makes CopyTo throw, which is reported through
                // MMCException.Throw with the PathToTableFile size error.
                try
                {
                    value.CopyTo(pPathToTableFile, 0);
                }
                catch (Exception ex)
                {
                    MMCException.Throw(0, ex.Message, 0x10D7, System.Net.IPAddress.None, "Not Defined", 0,
                                        LibraryErrors.MMC_USER_ARGUMENT_ERR_PathToTableFile_PROP_ERRSIZE, 
                                        MMCErrors.NC_OK, 0, null, null);
                }       
            }
        }

        public override ushort CommandID
        {
            get { return 0x10D7; }
        }

        public short Length
        {
            get { return 192; }
        }

        /// <summary>
        /// Default Ctor
        /// </summary>
        public LoadTableFromFileIN()
        {
            // These sizes match the layout DataOut assumes: 100 path bytes and 16 floats.
            pPathToTableFile = new byte[100];
            TransitiomParameter = new float[16];
        }

        /// <summary>
        /// Fills PathToTableFile field with string, each char is converted to a single byte for marshaling.
        /// </summary>
        public void SetPathToFile(string str)
        {
            // Strings over 99 characters are ignored and the buffer keeps its old contents. The
            // limit leaves at least one zero byte after the text.
            if (str.Length > 99)
            {
                return;
            }
            int idx = 0;
            // Clearing first removes any longer previous path. Each char is then narrowed to a
            // byte, so "a.txt" fills bytes 0-4 and leaves 5-99 zero.
            for (idx = 0; idx < pPathToTableFile.Length; idx++)
            {
                pPathToTableFile[idx] = 0x00;
            }

            for (idx = 0; idx < str.Length; idx++)
            {
                pPathToTableFile[idx] = (byte)str[idx];
            }
        }

        /// <summary>
        /// Returns byte array of the correct formatted file name
        /// </summary>
        public static byte[] PreparePathToFile(string str)
        {
            byte[] formatedStr = null;
            // Returns null for strings of 100 characters or more. Otherwise it returns a new
            // 100-byte array holding the text's chars as bytes followed by zeros, with no link to
            // any instance.
            if (str.Length < 100)
            {
                formatedStr = new byte[100];
                for (int i = 0; i < 100; i++)
                {
                    formatedStr[i] = (i < str.Length) ? (byte)str[i] : (byte)0;
                }
            }
            return formatedStr;
        }

        /// <summary>
        /// Gets struct with formetted data and converts it to array of bytes
        /// </summary>
        /// <returns></returns>      
        public override byte[] DataOut()
        {
           ushort cmdID = swap(CommandID);
            short length = swap((short) (Length - 8));
           byte[] dataOut = new byte[Length];

            System.BitConverter.GetBytes(cmdID).CopyTo(dataOut, 0);
            System.BitConverter.GetBytes(length).CopyTo(dataOut, 4);
            
            int offset = 8;
            uint temp;
            // Sixteen floats take offsets 8 to 71. The loop uses the array's own length, so
            // TransitiomParameter must hold exactly 16 values for the later fields to land where
            // the packet size expects.
            for (int i = 0; i < TransitiomParameter.Length; i++)
            {
                System.BitConverter.GetBytes(swap(TransitiomParameter[i])).CopyTo(dataOut, offset);
                offset += sizeof(float);
            }
            // Enums go at 72, 76, 80 and 84 as four-byte uints, the axis reference at 88 and the
            // path at 90 through 189; bytes 190-191 stay zero.
            temp = (uint)TransitionMode;
            System.BitConverter.GetBytes(swap(temp)).CopyTo(dataOut, offset);
            offset += sizeof(uint);
            temp = (uint)BufferMode;
            System.BitConverter.GetBytes(swap(temp)).CopyTo(dataOut, offset);
            offset += sizeof(uint);
            temp = (uint)eTableType;
            System.BitConverter.GetBytes(swap(temp)).CopyTo(dataOut, offset);
            offset += sizeof(uint);
            temp = (uint)CoordSystem;
            System.BitConverter.GetBytes(swap(temp)).CopyTo(dataOut, offset);
            offset += sizeof(uint);
            System.BitConverter.GetBytes(swap(usAxisRef)).CopyTo(dataOut, offset);
            offset += sizeof(ushort);

            PathToTableFile.CopyTo(dataOut, offset);
            
            return dataOut;
        }
    }
}

/*
 * Packs an internal command frame into a fixed 92-byte packet. The header holds the command ID,
 * the sync ID given to the constructor, the payload length and AxisReference. After it come the
 * COB_ID, a command-type byte, a data-length byte and up to 80 data bytes. Properties write
 * straight into a private struct, and DataOut swaps the 16-bit fields and copies the data.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class InterCmdArgsIN : SwapInParam
    {
        private ushort us_syncID;

        private struct InterCmdArgs
        {
            public ushort COB_ID;
            public byte CmdType;
            public byte CmdLength;
            public byte[] pData;
                     
        }
        private InterCmdArgs dataStruct;
        public  override ushort CommandID                { get { return 0x207f; } }
        /// <summary>
        /// Fixed size: 12 bytes of header and fixed fields plus the 80-byte data area, so the
        /// length field carries 84.
        /// </summary>
        public short Length                    { get { return 92; } }
        public ushort COB_ID                   
        {
            get { return dataStruct.COB_ID; }
            set 
            {
                dataStruct.COB_ID = value;
            }
        }
        public byte CmdType
        {
            get { return dataStruct.CmdType; }
            set 
            {
                dataStruct.CmdType = value;
            }
        }
        public byte CmdLength
        {
            get { return dataStruct.CmdLength; }
            set 
            {
                dataStruct.CmdLength = value;
            }
        }
        public byte[] pData
        {
            get { return dataStruct.pData; }
            set 
            {
                dataStruct.pData = value;
            }
        }
        public InterCmdArgsIN(ushort sync)
        {
            us_syncID = sync;
            dataStruct = new InterCmdArgs();
            // Allocates the 80-byte data area here; its contents start at zero.
            dataStruct.pData = new byte[80];
            dataStruct.pData.Initialize();
        }
        public override byte[] DataOut()
        {
            ushort cmdID = swap(CommandID);
            short length = swap((short)(Length - 8));
            ushort AxisRef = swap(AxisReference);
            ushort cobID   = swap(COB_ID);
            ushort syncID  = swap(us_syncID);

            byte[] dataBuffer = new byte[Length];

            System.BitConverter.GetBytes(cmdID).CopyTo(dataBuffer, 0);
            System.BitConverter.GetBytes(syncID).CopyTo(dataBuffer, 2);
            System.BitConverter.GetBytes(length).CopyTo(dataBuffer, 4);
            System.BitConverter.GetBytes(AxisRef).CopyTo(dataBuffer, 6);
            System.BitConverter.GetBytes(cobID).CopyTo(dataBuffer, 8);


            // CmdType and CmdLength are single bytes and are stored without swapping.
            dataBuffer[10] = CmdType;
            dataBuffer[11] = CmdLength;

            int i = 12;
            // Copies exactly CmdLength bytes from pData to offset 12. CmdLength must not exceed
            // pData's length or 80: the buffer ends at 12 + 80 = 92, and an index past either
            // array throws. Bytes after the copied count stay zero.
            for (i = 12; (i - 12) < CmdLength; i++)
            {
                dataBuffer[i] = pData[i-12];
            }
            return dataBuffer;
        }
    }
}

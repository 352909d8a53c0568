/*
 * Serializes an error-correction-table load request into a fixed 144-byte packet. The header holds
 * the command ID and a payload length of 136. The payload carries the maximum correction delta,
 * the table number, a 100-byte path field and a 24-byte spare field. The default constructor sizes
 * both byte arrays so each field lands at a fixed offset.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Contains inputted data to MMC library,
    /// that intended for loading Error Correction Table.
    /// To command NC_FUNCTION_eNC_CMD_LOAD_ERROR_CORRECTION_TABLE(2.4.2.64).
    /// </summary>
    internal class LoadErrorCorrTableArgsIN : SwapInParam
    {
        private struct LoadErrorCorrTableArgs
        {
            public double dMaxCorrectionDelta;
            public NC_ERROR_TABLE_NUMBER eETNumber;
            public byte[] pPathToETFile;
            public byte[] sSpare;
        }
        private LoadErrorCorrTableArgs dataStruct;

        public double MaxCorrectionDelta
        {
            get { return dataStruct.dMaxCorrectionDelta; }
            set { dataStruct.dMaxCorrectionDelta = value; }
        }
        public NC_ERROR_TABLE_NUMBER ETNumber
        {
            get { return dataStruct.eETNumber; }
            set { dataStruct.eETNumber = value; }
        }
        public byte[] PathToETFile
        {
            get { return dataStruct.pPathToETFile; }
            set { dataStruct.pPathToETFile = value; }
        }
        public byte[] Spare
        {
            get { return dataStruct.sSpare; }
            set { dataStruct.sSpare = value; }
        }
        public override ushort CommandID
        {
            get { return 0x10AF; }
        }

        public short Length
        {
            get { return 144; }
        }
        /// <summary>
        /// Default Ctor. Initialize all fields to be zero.
        /// </summary>
        public LoadErrorCorrTableArgsIN()
        {
            dataStruct = new LoadErrorCorrTableArgs();
            dataStruct.pPathToETFile = new byte[100];
            dataStruct.sSpare = new byte[24];
        }
        
        /// <summary>
        /// Marshals the inputted data before sending it to MMC library.
        /// </summary>
        public override byte[] DataOut()
        {
            ushort cmdID = swap(CommandID);
            short length = swap((short)(Length - 8));
            // For this command the axis-reference slot is written as zero, not the inherited
            // AxisReference.
            ushort AxisRef = 0;

            byte[] dataBuffer = new byte[Length];

            System.BitConverter.GetBytes(cmdID).CopyTo(dataBuffer, 0);
            System.BitConverter.GetBytes(length).CopyTo(dataBuffer, 4);
            System.BitConverter.GetBytes(AxisRef).CopyTo(dataBuffer, 6);
            
            int offset = 8;
            ulong bcStr;
            // The double goes through the swap overload that returns its bits as a ulong, and
            // BitConverter writes that as 8 bytes at offset 8.
            swap(MaxCorrectionDelta, out bcStr);
            System.BitConverter.GetBytes(bcStr).CopyTo(dataBuffer, offset);
            offset += sizeof(double);
            // The table number is a four-byte int at 16. The path follows at 20 and the spare at
            // 120, ending exactly at 144.
            System.BitConverter.GetBytes(swap((int)ETNumber)).CopyTo(dataBuffer, offset);
            offset += sizeof(int);
            // PathToETFile must be at most 100 bytes and Spare at most 24 to keep this layout. A
            // longer path spills into the spare area that the next copy overwrites, and any array
            // ending past 144 makes CopyTo throw.
            PathToETFile.CopyTo(dataBuffer, offset);
            offset += 100;
            Spare.CopyTo(dataBuffer, offset);

            return dataBuffer;
        }
    }
}

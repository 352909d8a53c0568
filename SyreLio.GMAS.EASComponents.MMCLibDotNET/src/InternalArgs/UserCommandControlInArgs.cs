/*
 * Builds the request frame for user-command control, command 4345. It carries an operation code
 * (download, run or stop) and a command string packed into a 256-byte zero-filled field. The
 * constructor calls InitCommand, which allocates the buffers and copies the string. DataOut then
 * serializes them into a 288-byte frame.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.AuxiliaryDataTypes;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    public enum UserCommandOperation
    {
        /// <summary>
        /// Bit0 - start download GEX file
        /// </summary>
        DownloadEx = 0,

        /// <summary>
        /// Bit1 - Activate GEX Program
        /// </summary>
        RUN = 1,

        /// <summary>
        /// Bit2 - Stop running GEX program
        /// </summary>
        STOP = 2
    }

    public class UserCommandControlInArgs : SwapInParam
    {

        private UserCommandOperation userCommandOperation;
        private byte[] userCommand;
        public const int MaxUserCommandLength = 256;
        private byte[] spare;
        public const int MaxSpareLength = 20;

        public UserCommandOperation UserCommandOperation
        {
            get { return userCommandOperation; }
            set { userCommandOperation = value; }
        }

        public byte[] UserCommand
        {
            get { return userCommand; }
            set { userCommand = value; }
        }

        public byte[] Spare
        {
            get { return spare; }
            set { spare = value; }
        }

        public override UInt16 CommandID
        {
            get { return 4345; }
        }

        public short Length
        {
            get { return (short)(8 + LengthWithoutHead); }
        }
        public short LengthWithoutHead
        {
            // The payload is 4 bytes (the size of the enum's int underlying type) + 256 + 20 = 280
            // bytes, so Length is 288.
            get { return (short)(Marshal.SizeOf(Enum.GetUnderlyingType(typeof(UserCommandOperation))) + UserCommandControlInArgs.MaxUserCommandLength + UserCommandControlInArgs.MaxSpareLength); }
        }

        public UserCommandControlInArgs(UserCommandOperation cmdType, string cmd)
        {
            InitCommand(cmdType, cmd);
        }
        public void InitCommand(UserCommandOperation userCmdOp, string userCmd)
        {
            this.UserCommandOperation = userCmdOp;
            Spare = new byte[20];
            UserCommand = new byte[256];
            // A null or empty string leaves the command all zeros.
            if (!string.IsNullOrEmpty(userCmd))
            {
                // Each char is cast to byte, which keeps only its low 8 bits. Characters past 256
                // are dropped, and a 256-character string leaves no terminating zero.
                for (int i = 0; i < userCmd.Length && i < 256; i++)
                    UserCommand[i] = (byte)userCmd[i];
            }
        }

        public override byte[] DataOut()
        {
            ushort ID = swap(CommandID);//command value
            short LengthForSending = swap(LengthWithoutHead);
            // UserCommandOperation is sent as 4 bytes
            uint userCommandOperation = swap((uint)UserCommandOperation);

            // Bytes 2-3 and 6-7 of the header stay zero, since no axis reference is written here.
            byte[] sendArr = new byte[Length];
            int offset = 0;
            Array.Copy(BitConverter.GetBytes(ID), 0, sendArr, offset, sizeof(UInt16));
            offset = 4;
            Array.Copy(BitConverter.GetBytes(LengthForSending), 0, sendArr, offset, sizeof(Int16));
            offset = 8;
            Array.Copy(BitConverter.GetBytes(userCommandOperation), 0, sendArr, offset, sizeof(int));
            offset += sizeof(uint); //sizeof(int) as SDK defined 
            // Exactly 256 bytes are copied, so UserCommand must hold at least that many. The last
            // 20 bytes, offsets 268 to 287, stay zero, and the Spare property is not sent.
            Buffer.BlockCopy(UserCommand, 0, sendArr, offset, UserCommandControlInArgs.MaxUserCommandLength);

            return sendArr;
        }
    }
}

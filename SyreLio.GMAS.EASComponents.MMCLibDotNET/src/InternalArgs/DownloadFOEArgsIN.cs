/*
 * Collects the arguments of command 4294 into fixed-size buffers and writes them out as a 462-byte
 * message. The array setters copy caller data into arrays the constructor allocates once, so each
 * buffer keeps its fixed capacity. DataOut uses one running offset to write the slave IDs, the
 * file name, the server address and the slave count, in that order. No axis reference is written,
 * so bytes 6-7 stay zero.
 */
using System;
using System.Net;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class DownloadFOEArgsIN : SwapInParam
    {
        private struct DownloadFOEArgs
        {
            public ushort[] pwSlaveID;
            public byte[] pcFileName;
            public byte[] pucServer;
            public byte ucSlaveNum;
        }

        private DownloadFOEArgsIN.DownloadFOEArgs dataStruct;
        
        public string FileName
        {
            // Each character is narrowed to its low byte. A name longer than 256 characters makes
            // CopyTo throw, and a null value also throws. Either exception is caught and passed to
            // MMCException.Throw with the filename-size library error.
            set
            {
                try
                {
                    byte[] numArray = new byte[value.Length];
                    for (int index = 0; index < ((Array)numArray).Length; ++index)
                        numArray[index] = (byte)value[index];
                    numArray.CopyTo((Array)this.dataStruct.pcFileName, 0);
                }
                catch (Exception ex)
                {
                    MMCException.Throw(0, ex.Message, 4294, IPAddress.None, "Not Defined", 0, LibraryErrors.MMC_USER_ARGUMENT_ERR_FILENAME_PROP_ERRSIZE, MMCErrors.NC_OK, 0, null, null);
                }
            }
        }

        public ushort[] Slaves
        {
            // The buffer holds at most 96 IDs; a longer array makes CopyTo throw, and nothing here
            // catches that exception.
            set
            {
                value.CopyTo((Array)this.dataStruct.pwSlaveID, 0);
            }
        }

        public byte[] Server
        {
            set
            {
                value.CopyTo((Array)this.dataStruct.pucServer, 0);
            }
        }

        public byte SlaveNumber
        {
            set
            {
                this.dataStruct.ucSlaveNum = value;
            }
        }
        
        public IPAddress ServerIP
        {
            // This writes into the same four-byte buffer as Server, so whichever property is set
            // last wins. An IPv6 address yields 16 bytes and does not fit.
            set
            {
                value.GetAddressBytes().CopyTo((Array)this.dataStruct.pucServer, 0);
            }
        }

        /// <summary>
        /// The parts add up to 8 header + 96 × 2 slave IDs + 256 name + 4 server + 1 count = 461,
        /// so the final byte of the 462 stays zero.
        /// </summary>
        public short Length => 462;

        public override ushort CommandID => 4294;


        public DownloadFOEArgsIN()
        {
            this.dataStruct = new DownloadFOEArgsIN.DownloadFOEArgs();
            this.dataStruct.pwSlaveID = new ushort[96];
            this.dataStruct.pcFileName = new byte[256];
            this.dataStruct.pucServer = new byte[4];
        }

        public override byte[] DataOut()
        {
            ushort num1 = this.swap(this.CommandID);
            short num2 = this.swap((short)((int)this.Length - 8));
            byte[] numArray = new byte[(int)this.Length];
            BitConverter.GetBytes(num1).CopyTo((Array)numArray, 0);
            BitConverter.GetBytes(num2).CopyTo((Array)numArray, 4);
            int startIndex = 8;
            for (int index = 0; index < 96; ++index)
            {
                BitConverter.GetBytes(this.swap(this.dataStruct.pwSlaveID[index])).CopyTo((Array)numArray, startIndex);
                startIndex += 2;
            }
            for (int index = 0; index < 256; ++index)
            {
                numArray[startIndex] = this.dataStruct.pcFileName[index];
                ++startIndex;
            }
            for (int index = 0; index < 4; ++index)
            {
                numArray[startIndex] = this.dataStruct.pucServer[index];
                ++startIndex;
            }
            numArray[startIndex] = this.dataStruct.ucSlaveNum;
            return numArray;
        }
    }
}

/*
 * Builds outgoing command frames and parses reply frames for communication diagnostics, statistics
 * and configuration requests. Each IN class derives from SwapInParam and renders a fixed-length
 * byte array in DataOut: the command ID at offset 0, the body length (total minus the 8-byte
 * header) at offset 4, and the payload from offset 6 or 8. Each OUT class derives from
 * SwapOutParam and fills its field store in DataIn. DataIn rejects any reply whose header body
 * length at offset 2, or whose total length, disagrees with Sizeof. Multi-byte fields pass through
 * swap on the way in and out, while single bytes are copied as they are. Sizeof is computed once
 * per class and cached in a static field.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Net.NetworkInformation;
    using System.Runtime.InteropServices;

    #region Commands Arguments

    #region SwapIn params
    #endregion

    #region SwapOut params
    #region "Diagnostics"
    /// <summary>
    /// Parses a diagnostics reply made of a status word, an error ID, then 100 fixed 12-byte
    /// records of per-port counters, with one byte per counter for each of four ports.
    /// </summary>
    internal class ComDiagnosticArgsOUT: SwapOutParam
    {
        /// <summary>
        /// Holds the parsed values, and the properties below read and write straight through to it.
        /// Its DiagnosticsSlavesArr must already hold at least 100 entries before DataIn runs,
        /// because DataIn writes into existing elements rather than creating them.
        /// </summary>
        private MmcCommdiagnostics dataStruct;
        /// <summary>
        /// Cached body size shared by all instances. A value of 0 means it has not been computed
        /// yet, as Sizeof checks.
        /// </summary>
        private static int ClassSize;

        #region Getters/Setters
        public override UInt16 Status
        {
            get
            {
                return this.dataStruct.usStatus;
            }
            protected set
            {
                this.dataStruct.usStatus = value;
            }
        }

        public override Int16 ErrorID
        {
            get
            {
                return this.dataStruct.usErrorID;
            }
            protected set
            {
                this.dataStruct.usErrorID = value;
            }
        }

        /// <summary>
        /// The setter is private, so callers can change elements of the returned array but cannot
        /// replace the array itself.
        /// </summary>
        public MMC_ETHERCAT_DIAGNOSTICS_INFO[] DiagnosticsSlavesArr
        {
            get
            {
                return this.dataStruct.DiagnosticsSlavesArr;
            }
            private set
            {
                this.dataStruct.DiagnosticsSlavesArr = value;
            }
        }
        #endregion

        public ComDiagnosticArgsOUT()
        {
            dataStruct = new MmcCommdiagnostics();
        }

        /// <summary>
        /// Parses a complete reply frame of length bytes. It returns false and leaves every field
        /// untouched when the frame is shorter than the 8-byte header or its sizes do not match.
        /// Example: Sizeof is 1204, so only a 1212-byte frame whose offset-2 field decodes to 1204
        /// is accepted. The code assumes data holds at least length bytes.
        /// </summary>
        public override bool DataIn(int length, byte[] data)
        {
            // The whole 8-byte header must be present before its body-length field at offset 2 can
            // be read.
            if (length < 8)
                return false;

            UInt16 bodyLen = this.swap(BitConverter.ToUInt16(data, 2));

            // Both the header's own body length and the caller's length must agree with Sizeof, so
            // a reply of another size or a truncated one is refused before any field is touched.
            if ((bodyLen != this.Sizeof) || (length != (this.Sizeof + 8)))
                return false;

            // The body starts right after the 8-byte header, with status at 8-9 and error ID at
            // 10-11.
            int idx = 8;

            this.Status = this.swap(BitConverter.ToUInt16(data, idx));
            idx += 2;
            this.ErrorID = this.swap(BitConverter.ToInt16(data, idx));
            idx += 2;

            // Record i starts at offset 12 + 12 * i, so record 99 covers bytes 1200 to 1211, the
            // last byte of a 1212-byte frame. Within a record the fields go port by port, in the
            // order RX errors, invalid frames, lost links.
            for (int i = 0; i < 100; i++)
            {
                this.DiagnosticsSlavesArr[i].RXErrorsPort0 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].InvalidFramesPort0 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].LostLinkErrorsPort0 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].RXErrorsPort1 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].InvalidFramesPort1 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].LostLinkErrorsPort1 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].RXErrorsPort2 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].InvalidFramesPort2 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].LostLinkErrorsPort2 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].RXErrorsPort3 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].InvalidFramesPort3 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].LostLinkErrorsPort3 = data[idx];
                idx++;
            }


            return true;
        }

        /// <summary>
        /// Parses exactly like the two-argument overload, but also copies the decoded status and
        /// error ID to the caller. On a false return both ref values stay as they were.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref Int16 error, ref UInt16 status)
        {
            if (length < 8)
                return false;

            UInt16 bodyLen = this.swap(BitConverter.ToUInt16(data, 2));

            if ((bodyLen != this.Sizeof) || (length != (this.Sizeof + 8)))
                return false;

            int idx = 8;
            this.Status = this.swap(BitConverter.ToUInt16(data, idx));
            status = this.Status;
            idx += 2;
            this.ErrorID = this.swap(BitConverter.ToInt16(data, idx));
            error = this.ErrorID;
            idx += 2;

            for (int i = 0; i < 100; i++)
            {
                this.DiagnosticsSlavesArr[i].RXErrorsPort0 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].InvalidFramesPort0 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].LostLinkErrorsPort0 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].RXErrorsPort1 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].InvalidFramesPort1 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].LostLinkErrorsPort1 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].RXErrorsPort2 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].InvalidFramesPort2 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].LostLinkErrorsPort2 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].RXErrorsPort3 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].InvalidFramesPort3 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].LostLinkErrorsPort3 = data[idx];
                idx++;
            }


            return true;
        }

        /// <summary>
        /// Computed on first access and then cached: 2 + 2 + 1200 = 1204 body bytes, where 1200 is
        /// 100 records of 12 bytes.
        /// </summary>
        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0)
                {
                    return ComDiagnosticArgsOUT.ClassSize;
                }
                else
                {
                    ClassSize += sizeof(UInt16);
                    ClassSize += sizeof(Int16);
                    ClassSize += 1200;

                    return ComDiagnosticArgsOUT.ClassSize;
                }
            }
        }
    }
    #endregion
    #region "Diagnostics Ex"
    /// <summary>
    /// Parses the extended diagnostics reply. It holds the status, the error ID, the main and
    /// redundancy slave counts and the network state, followed by the same 100 twelve-byte per-port
    /// records as ComDiagnosticArgsOUT.
    /// </summary>
    internal class ComDiagnosticsExArgsOUT : SwapOutParam
    {
        /// <summary>
        /// Backing store for every property. Its DiagnosticsSlavesArr must hold at least 100
        /// entries before DataIn writes into it.
        /// </summary>
        private MmcCommDiagnosticsEx _dataStruct;
        /// <summary>
        /// Cached body size, which stays 0 until Sizeof first runs.
        /// </summary>
        private static int InnerClassSize;


        public override UInt16 Status
        {
            get
            {
                return this._dataStruct.usStatus;
            }
            protected set
            {
                this._dataStruct.usStatus = value;
            }

        }

        public override Int16 ErrorID
        {
            get
            {
                return this._dataStruct.usErrorID;
            }
            protected set
            {
                this._dataStruct.usErrorID = value;
            }
        }

        public UInt16 MainSlaveCount
        {
            get
            {
                return this._dataStruct.usMainSlaveCount;
            }
            protected set
            {
                this._dataStruct.usMainSlaveCount = value;
            }
        }

        public UInt16 RedundancySlaveCount
        {
            get
            {
                return this._dataStruct.usRedundancySlaveCount;
            }
            protected set
            {
                this._dataStruct.usRedundancySlaveCount = value;
            }
        }

        public UInt16 NetworkState
        {
            get
            {
                return this._dataStruct.usNetworkState;
            }
            protected set
            {
                this._dataStruct.usNetworkState = value;
            }
        }

        /// <summary>
        /// The setter is protected here, unlike the private one in ComDiagnosticArgsOUT, so derived
        /// classes may replace the array.
        /// </summary>
        public MMC_ETHERCAT_DIAGNOSTICS_INFO[] DiagnosticsSlavesArr
        {
            get
            {
                return this._dataStruct.DiagnosticsSlavesArr;
            }
            protected set
            {
                this._dataStruct.DiagnosticsSlavesArr = value;
            }

        }

        public ComDiagnosticsExArgsOUT()
        {
            _dataStruct = new MmcCommDiagnosticsEx();
        }

        /// <summary>
        /// Accepts only a frame of Sizeof + 8 = 1420 bytes whose offset-2 field decodes to 1412.
        /// Any other frame makes it return false without changing a field.
        /// </summary>
        public override bool DataIn(int length, byte[] data)
        {
            if (length < 8)
                return false;

            UInt16 bodyLen = this.swap(BitConverter.ToUInt16(data, 2));

            if ((bodyLen != this.Sizeof) || (length != (this.Sizeof + 8)))
                return false;

            int idx = 8;

            this.Status = this.swap(BitConverter.ToUInt16(data, idx));
            idx += 2;
            this.ErrorID = this.swap(BitConverter.ToInt16(data, idx));
            idx += 2;

            // The three 16-bit words after the error ID are read in the order main slave count,
            // redundancy slave count, network state. They occupy bytes 12 to 17.
            this.MainSlaveCount = this.swap(BitConverter.ToUInt16(data, idx));
            idx += 2;

            this.RedundancySlaveCount = this.swap(BitConverter.ToUInt16(data, idx));
            idx += 2;

            this.NetworkState = this.swap(BitConverter.ToUInt16(data, idx));
            idx += 2;

            // Record i starts at offset 18 + 12 * i, so the last record ends at byte 1217. Bytes
            // 1218 to 1419 are counted by Sizeof but not read by this method.
            for (Int32 i = 0; i < 100; i++)
            {
                this.DiagnosticsSlavesArr[i].RXErrorsPort0 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].InvalidFramesPort0 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].LostLinkErrorsPort0 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].RXErrorsPort1 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].InvalidFramesPort1 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].LostLinkErrorsPort1 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].RXErrorsPort2 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].InvalidFramesPort2 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].LostLinkErrorsPort2 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].RXErrorsPort3 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].InvalidFramesPort3 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].LostLinkErrorsPort3 = data[idx];
                idx++;
            }

            return true;
        }

        /// <summary>
        /// Duplicates the two-argument parse and also hands back the status and error ID. Both ref
        /// values are left unchanged when it returns false.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref Int16 error, ref UInt16 status)
        {
            if (length < 8)
                return false;

            UInt16 bodyLen = this.swap(BitConverter.ToUInt16(data, 2));

            if ((bodyLen != this.Sizeof) || (length != (this.Sizeof + 8)))
                return false;

            Int32 idx = 8;
            this.Status = this.swap(BitConverter.ToUInt16(data, idx));
            status = this.Status;
            idx += 2;
            this.ErrorID = this.swap(BitConverter.ToInt16(data, idx));
            error = this.ErrorID;
            idx += 2;

            this.MainSlaveCount = this.swap(BitConverter.ToUInt16(data, idx));
            idx += 2;

            this.RedundancySlaveCount = this.swap(BitConverter.ToUInt16(data, idx));
            idx += 2;

            this.NetworkState = this.swap(BitConverter.ToUInt16(data, idx));
            idx += 2;

            for (Int32 i = 0; i < 100; i++)
            {
                this.DiagnosticsSlavesArr[i].RXErrorsPort0 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].InvalidFramesPort0 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].LostLinkErrorsPort0 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].RXErrorsPort1 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].InvalidFramesPort1 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].LostLinkErrorsPort1 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].RXErrorsPort2 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].InvalidFramesPort2 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].LostLinkErrorsPort2 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].RXErrorsPort3 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].InvalidFramesPort3 = data[idx];
                idx++;
                this.DiagnosticsSlavesArr[i].LostLinkErrorsPort3 = data[idx];
                idx++;
            }

            return true;
        }

        /// <summary>
        /// Summed once and cached: five 16-bit words (10), 1200 for the records, one more 16-bit
        /// word (2) and 200 single bytes, giving 1412.
        /// </summary>
        public override int Sizeof
        {
            get
            {
                if (InnerClassSize != 0)
                {
                    return ComDiagnosticsExArgsOUT.InnerClassSize;
                }
                else
                {
                    InnerClassSize += sizeof(UInt16);
                    InnerClassSize += sizeof(Int16);
                    InnerClassSize += sizeof(UInt16);
                    InnerClassSize += sizeof(UInt16);
                    InnerClassSize += sizeof(UInt16);
                    InnerClassSize += 1200;
                    InnerClassSize += sizeof(UInt16);
                    InnerClassSize += (sizeof(Byte) * 100 * 2);

                    return ComDiagnosticsExArgsOUT.InnerClassSize;
                }
            }
        }
    }
    #endregion
    #region "Statistics"

    /// <summary>
    /// Builds the statistics request, a 10-byte frame whose two-byte body carries the axis
    /// reference.
    /// </summary>
    internal class ComStatisticsArgsIN : SwapInParam
    {
        /// <summary>
        /// Fixed command code, written to the first two bytes of the frame.
        /// </summary>
        public override UInt16 CommandID
        {
            get { return 0x103F; }
        }

        /// <summary>
        /// Total frame length including the 8-byte header, so the length field written in DataOut
        /// is 10 - 8 = 2.
        /// </summary>
        public Int16 Length
        {
            get { return 10; }
        }

        /// <summary>
        /// Layout: command at 0-1, bytes 2-3 left zero, body length at 4-5, AxisReference at 6-7
        /// and again at 8-9. Each 16-bit value passes through swap before BitConverter turns it
        /// into bytes.
        /// </summary>
        public override Byte[] DataOut()
        {
            UInt16 cmd = this.swap(CommandID);
            Int16 len = this.swap((Int16)(Length - 8));
            UInt16 slaveId = this.swap(AxisReference);


            Byte[] res = new Byte[Length];
            BitConverter.GetBytes(cmd).CopyTo(res, 0);
            BitConverter.GetBytes(len).CopyTo(res, 4);
            BitConverter.GetBytes(slaveId).CopyTo(res, 6);
            BitConverter.GetBytes(slaveId).CopyTo(res, 8);

            return res;
        }
    }

    /// <summary>
    /// Parses the statistics reply: four 32-bit error counters, a slave count, the status, the
    /// error ID, and master and slave state bytes. Unlike in the diagnostics replies, the status
    /// and error ID follow the counters instead of leading the body.
    /// </summary>
    internal class ComStatisticsArgsOUT : SwapOutParam
    {

        /// <summary>
        /// Local field store whose size also defines Sizeof through Marshal.SizeOf. Adding,
        /// removing or resizing fields here therefore changes the reply length DataIn accepts.
        /// </summary>
        struct InnerComStatistics
        {

            public UInt32 dwSendErrors;
            public UInt32 dwReceiveErrors;
            public UInt32 dwWrongWC;
            public UInt32 dwParseErrors;
            public UInt16 usNumOfSlaves;
            public UInt16 usStatus;
            public Int16 usErrorID;
            public Byte ucMasterState;
            public Byte ucSlaveState;

        }

        InnerComStatistics dataStruct;

        /// <summary>
        /// Cached body size, which stays 0 until Sizeof first runs.
        /// </summary>
        private static Int32 ClassSize = 0;

        public UInt32 SendErrors
        {
            get { return this.dataStruct.dwSendErrors; }
            private set { this.dataStruct.dwSendErrors = value; }
        }

        public UInt32 ReceiveErrors
        {
            get { return this.dataStruct.dwReceiveErrors; }
            private set { this.dataStruct.dwReceiveErrors = value; }
        }

        public UInt32 WrongWC
        {
            get { return this.dataStruct.dwWrongWC; }
            private set { this.dataStruct.dwWrongWC = value; }
        }

        public UInt32 ParseErrors
        {
            get { return this.dataStruct.dwParseErrors; }
            private set { this.dataStruct.dwParseErrors = value; }
        }

        public UInt16 NumOfSlaves
        {
            get { return this.dataStruct.usNumOfSlaves; }
            private set { this.dataStruct.usNumOfSlaves = value; }
        }

        public override UInt16 Status
        {
            get { return this.dataStruct.usStatus; }
            protected set { this.dataStruct.usStatus = value; }
        }

        public override Int16 ErrorID
        {
            get { return this.dataStruct.usErrorID; }
            protected set { this.dataStruct.usErrorID = value; }
        }

        public Byte MasterState
        {
            get { return this.dataStruct.ucMasterState; }
            private set { this.dataStruct.ucMasterState = value; }
        }

        public Byte SlaveState
        {
            get { return this.dataStruct.ucSlaveState; }
            private set { this.dataStruct.ucSlaveState = value; }
        }



        #region DataIn/Out
        public ComStatisticsArgsOUT()
        {
            dataStruct = new InnerComStatistics();
        }

        /// <summary>
        /// Reads the 24 body bytes at fixed offsets: counters at 8, 12, 16 and 20, slave count at
        /// 24, status at 26, error ID at 28, master state at 30 and slave state at 31. Byte 31 is
        /// the last byte of a 32-byte frame. When the lengths do not match it returns false and
        /// changes nothing.
        /// </summary>
        public override bool DataIn(int length, byte[] data)
        {
            if (length < 8)
                return false;

            UInt16 bodyLen = this.swap(BitConverter.ToUInt16(data, 2));

            if ((bodyLen != this.Sizeof) || (length != (this.Sizeof + 8)))
                return false;

            int idx = 8;

            this.SendErrors = swap(BitConverter.ToUInt32(data, idx));

            idx += 4;

            this.ReceiveErrors = swap(BitConverter.ToUInt32(data, idx));

            idx += 4;

            this.WrongWC = swap(BitConverter.ToUInt32(data, idx));

            idx += 4;

            this.ParseErrors = swap(BitConverter.ToUInt32(data, idx));

            idx += 4;

            this.NumOfSlaves = swap(BitConverter.ToUInt16(data, idx));

            idx += 2;

            this.Status = swap(BitConverter.ToUInt16(data, idx));

            idx += 2;

            this.ErrorID = swap(BitConverter.ToInt16(data, idx));

            idx += 2;

            this.MasterState = data[idx];

            idx++;

            this.SlaveState = data[idx];

            return true;
        }

        /// <summary>
        /// Parses exactly like the two-argument overload. The chained assignments also hand the
        /// status and error ID back to the caller, and both are left unchanged on a false return.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (length < 8)
                return false;

            UInt16 bodyLen = this.swap(BitConverter.ToUInt16(data, 2));

            if ((bodyLen != this.Sizeof) || (length != (this.Sizeof + 8)))
                return false;

            int idx = 8;

            this.SendErrors = swap(BitConverter.ToUInt32(data, idx));

            idx += 4;

            this.ReceiveErrors = swap(BitConverter.ToUInt32(data, idx));

            idx += 4;

            this.WrongWC = swap(BitConverter.ToUInt32(data, idx));

            idx += 4;

            this.ParseErrors = swap(BitConverter.ToUInt32(data, idx));

            idx += 4;

            this.NumOfSlaves = swap(BitConverter.ToUInt16(data, idx));

            idx += 2;

            status = this.Status = swap(BitConverter.ToUInt16(data, idx));

            idx += 2;

            error = this.ErrorID = swap(BitConverter.ToInt16(data, idx));

            idx += 2;

            this.MasterState = data[idx];

            idx++;

            this.SlaveState = data[idx];

            return true;
        }

        /// <summary>
        /// Taken once from Marshal.SizeOf of the field store. The 16 bytes of counters, 6 bytes of
        /// 16-bit words and 2 single bytes give 24, which needs no padding, so the accepted frame
        /// is 32 bytes.
        /// </summary>
        public override Int32 Sizeof
        {
            get
            {
                if (ClassSize != 0)
                {
                    return ComStatisticsArgsOUT.ClassSize;
                }
                else
                {
                    ClassSize = Marshal.SizeOf(dataStruct);
                    return ComStatisticsArgsOUT.ClassSize;
                }
            }
        }
        #endregion
    }
    #endregion
    #region "ComStatisticsEx"
    /// <summary>
    /// Builds the extended statistics request, which lists up to 76 slave IDs plus the count of IDs
    /// in use.
    /// </summary>
    internal class ComStatisticsExArgsIN : SwapInParam
    {
        /// <summary>
        /// Allocated with 76 entries. DataOut writes all 76, so an array assigned through Slaves
        /// must have at least 76 entries or DataOut throws IndexOutOfRangeException.
        /// </summary>
        UInt16[] pwSlaveId;

        Byte ucSlavesNum; //value: 0-76

        public UInt16[] Slaves
        {
            get { return pwSlaveId; }
            set { pwSlaveId = value; }
        }

        public Byte SlavesNum
        {
            get { return ucSlavesNum; }
            set { ucSlavesNum = value; }
        }

        public ComStatisticsExArgsIN()
        {
            this.pwSlaveId = new UInt16[76];
        }

        public override UInt16 CommandID
        {
            get { return 0x10C8; }
        }

        /// <summary>
        /// Total frame length, so the body-length field becomes 162 - 8 = 154.
        /// </summary>
        public Int16 Length
        {
            get { return 162; }
        }


        /// <summary>
        /// Layout: command at 0-1, body length at 4-5, AxisReference at 6-7, the 76 slave IDs at
        /// 8-159 and SlavesNum at 160. Bytes 2-3 and 161 stay zero.
        /// </summary>
        public override Byte[] DataOut()
        {
            UInt16 cmd = this.swap(CommandID);
            Int16 len = this.swap((short)(Length - 8));
            UInt16 slaveId = this.swap(AxisReference);

            Byte[] res = new Byte[Length];
            BitConverter.GetBytes(cmd).CopyTo(res, 0);
            BitConverter.GetBytes(len).CopyTo(res, 4);
            BitConverter.GetBytes(slaveId).CopyTo(res, 6);

            int idx = 8;

            // Every slot is sent, including those past SlavesNum, so slave i goes to offset 8 + 2
            // * i; for example, slave 75 lands in bytes 158-159.
            for (int i = 0; i < 76; i++)
            {
                BitConverter.GetBytes(swap(Slaves[i])).CopyTo(res, idx);
                idx += 2;
            }

            res[idx] = SlavesNum;

            return res;
        }


    }

    /// <summary>
    /// Parses the extended statistics reply into an MMCComStatisticsEx that is exposed whole
    /// through DataStruct, rather than through one property per field.
    /// </summary>
    internal class ComStatisticsExArgsOUT : SwapOutParam
    {        
        /// <summary>
        /// Its pstSII_Content, pucAxesState and pucAxesDiagnosticState arrays must each hold at
        /// least 76 entries before DataIn writes into them.
        /// </summary>
        MMCComStatisticsEx dataStruct;
        private static int ClassSize = 0;

        public MMCComStatisticsEx DataStruct
        {
            get { return dataStruct; }
        }

        public override UInt16 Status
        {
            get { return this.dataStruct.usStatus; }
            protected set { this.dataStruct.usStatus = value; }
        }

        public override Int16 ErrorID
        {
            get { return this.dataStruct.usErrorID; }
            protected set { this.dataStruct.usErrorID = value; }
        }

        public ComStatisticsExArgsOUT()
        {
            dataStruct = new MMCComStatisticsEx();
        }

        /// <summary>
        /// Accepts only a 1400-byte frame (Sizeof 1392 plus the 8-byte header) and reads it field
        /// by field in wire order. Any other frame makes it return false without changes.
        /// </summary>
        public override bool DataIn(int length, byte[] data)
        {
            if (length < 8)
                return false;

            UInt16 bodyLen = this.swap(BitConverter.ToUInt16(data, 2));

            if ((bodyLen != this.Sizeof) || (length != (this.Sizeof + 8)))
                return false;

            int idx = 8;

            this.dataStruct.dwSendErrors = this.swap(BitConverter.ToUInt32(data, idx));
            idx += 4;

            this.dataStruct.dwReceiveErrors = this.swap(BitConverter.ToUInt32(data, idx));
            idx += 4;

            this.dataStruct.dwWrongWC = this.swap(BitConverter.ToUInt32(data, idx));
            idx += 4;

            this.dataStruct.dwParseErrors = this.swap(BitConverter.ToUInt32(data, idx));
            idx += 4;

            // Entry i of the 76 four-word records starts at offset 24 + 16 * i, so the block fills
            // bytes 24 to 1239.
            int i = 0;
            for (i = 0; i < 76; i++)
            {
                this.dataStruct.pstSII_Content[i].ulVendorId = this.swap(BitConverter.ToUInt32(data, idx));
                idx += 4;

                this.dataStruct.pstSII_Content[i].ulProductCode = this.swap(BitConverter.ToUInt32(data, idx));
                idx += 4;

                this.dataStruct.pstSII_Content[i].ulRevisionNo = this.swap(BitConverter.ToUInt32(data, idx));
                idx += 4;

                this.dataStruct.pstSII_Content[i].ulSerialNo = this.swap(BitConverter.ToUInt32(data, idx));
                idx += 4;
            }

            // The slave count, status and error ID occupy bytes 1240-1245, and the master state is
            // byte 1246.
            this.dataStruct.usNumOfSlaves = this.swap(BitConverter.ToUInt16(data, idx));
            idx += 2;

            this.dataStruct.usStatus = this.swap(BitConverter.ToUInt16(data, idx));
            idx += 2;

            this.dataStruct.usErrorID = this.swap(BitConverter.ToInt16(data, idx));
            idx += 2;

            this.dataStruct.ucMasterState = data[idx];
            idx++;

            // Axis states fill bytes 1247-1322 and axis diagnostic states fill 1323-1398, which
            // leaves the master diagnostic state in byte 1399, the frame's last.
            for (i = 0; i < 76; i++)
            {
                this.dataStruct.pucAxesState[i] = data[idx];
                idx++;
            }

            for (i = 0; i < 76; i++)
            {
                this.dataStruct.pucAxesDiagnosticState[i] = data[idx];
                idx++;
            }

            this.dataStruct.ucMasterDiagnosticState = data[idx];

            return true;

        }

        /// <summary>
        /// Delegates to the two-argument parse and copies the status and error ID out only when
        /// that parse succeeds.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {

            if (DataIn(length, data))
            {
                error = this.dataStruct.usErrorID;
                status = this.dataStruct.usStatus;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Computed once: 16 for the counters, 1216 for 76 records of 16 bytes, 6 for three 16-bit
        /// words, then 1 + 76 + 76 + 1 single bytes, giving 1392.
        /// </summary>
        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0)
                {
                    return ComStatisticsExArgsOUT.ClassSize;
                }
                else
                {
                    ClassSize += (sizeof(UInt32) * 4);
                    ClassSize += 1216;
                    ClassSize += (sizeof(UInt16) * 3);
                    ClassSize += sizeof(Byte);
                    ClassSize += (sizeof(Byte) * 76);
                    ClassSize += (sizeof(Byte) * 76);
                    ClassSize += sizeof(Byte);

                    return ComStatisticsExArgsOUT.ClassSize;
                }
            }
        }

    }
    #endregion

    #endregion

    #region Configuration
    /// <summary>
    /// Builds the 9-byte configuration request, whose one-byte body is a fixed filler value.
    /// </summary>
    internal class ConfigArgsIN : SwapInParam
    {
        /// <summary>
        /// Set on every DataOut call, and nothing else in this class reads it.
        /// </summary>
        byte dummy;

        public override UInt16 CommandID
        {
            get
            {
                return 4096;
            }
        }

        public Int16 Length
        {
            get
            {
                return 9;
            }
        }

        /// <summary>
        /// Layout: command at 0-1, bytes 2-3 zero, body length 9 - 8 = 1 at 4-5, bytes 6-7 zero,
        /// and the filler byte at 8.
        /// </summary>
        public override byte[] DataOut()
        {
            UInt16 cmd = this.swap(CommandID);
            Int16 len = this.swap((Int16)(Length - 8));
            dummy = (byte)0xCC;

            Byte[] res = new Byte[Length];
            BitConverter.GetBytes(cmd).CopyTo(res, 0);
            BitConverter.GetBytes(len).CopyTo(res, 4);
            res[8] = dummy;

            return res;
        }
    }
    #endregion
    #endregion
}

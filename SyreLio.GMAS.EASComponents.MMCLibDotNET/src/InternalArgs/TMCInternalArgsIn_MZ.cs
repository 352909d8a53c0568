using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// This class represents the arguments of the MC_CMD_EASSCNV_SET_SERVER_IP command, 
    /// which is internally sent by the TMC_EAS library when the MC_SetServerIp command is called 
    /// </summary>
    /// 
    /// <example>
    /// <code>
    /// //Create an object argument
    /// SetServerIPArgsIN oSetServerIpArg;
    /// //Set IPAddress member of the object
    /// oSetServerIpArg.IPAddress = IPAddress.Loopback;
    /// //Set port member of the object
    /// oSetServerIpArg.Port = 9080;
    /// // Create a byte array to inval to the MMCLU.TMC_ISR function
    /// byte[] arguments;
    /// arguments = oSetServerIpArg.DataOut();
    /// //Call the MMCLU.TMC_ISR function
    /// int result = LSL.TMC_ISR(ref tv, 15, arguments);                               
    /// </code>
    /// </example>
    internal class SetServerIPArgsIN : SwapInParam
    {
        /// <summary>
        /// IP port number of the event server.
        /// </summary>
        private Int32 iPort;

        /// <summary>
        /// IP address byte 1
        /// </summary>
        private byte bFirst;

        /// <summary>
        /// IP address byte 2
        /// </summary>
        private byte bSecond;

        /// <summary>
        /// IP address byte 3
        /// </summary>
        private byte bThird;

        /// <summary>
        /// IP address byte 4
        /// </summary>
        private byte bFourth;
        #region IGenericInternal Members
        /// <summary>
        /// Returns the argument's ID (MC_CMD_EASSCNV_SET_SERVER_IP).
        /// </summary>
        /// 
        /// <example>
        /// <code>
        /// SetServerIPArgsIN outArguement = new SetServerIPArgsIN();
        /// outArguement.CommandID;
        /// </code>
        /// </example>
        public override ushort CommandID
        {
            get { return (ushort)TMC_EASIOD.MC_CMD_EASSCNV_SET_SERVER_IP; }
        }

        /// <summary>
        /// Returns the total size of the command in bytes, including the header
        /// </summary>
        public short Length
        {
            // The body is 8 bytes: a 32-bit port followed by the four address bytes.
            get { return (short)(CommonArgsOut.COMMON_DATA_SIZE /*header*/ + 4 /*port*/ + 4 /*IP Addr*/); }
        }

        #endregion

        /// <summary>
        /// Sets the IP address of the event server.
        /// </summary>
        /// 
        /// <example>
        /// <code>
        /// // Create an object SetServerIPArgsIN
        /// SetServerIPArgsIN agrs;
        /// // Set IP address of the server
        /// args.IPAddress = Dns.GetHostEntry(host).AddressList[0];
        /// </code>
        /// </example>
        public IPAddress IPAddress
        {
            set
            {
                // Only the first four bytes are kept, so an IPv6 address, which gives 16 bytes, is
                // cut short without any warning. A null value throws.
                byte[] array = value.GetAddressBytes();
                bFirst = array[0];
                bSecond = array[1];
                bThird = array[2];
                bFourth = array[3];
            }
        }
        /// <summary>
        /// Sets the IP port number of the event server.
        /// </summary>
        /// 
        /// <example>
        /// <code>
        /// // Create an object SetServerIPArgsIN
        /// SetServerIPArgsIN agrs;
        /// args.Port = 9080;
        /// </code>
        /// </example>
        public Int32 Port
        {
            set { iPort = value; }
        }

        /// <summary>
        /// Builds the command array that should be sent to the MMCLU.TMC_ISR function
        /// </summary>
        /// <returns>A byte array that should be passes to the MMCLU.TMC_ISR function</returns>
        /// 
        /// <example>
        /// <code>
        /// //Create an object argument
        /// SetServerIPArgsIN oSetServerIpArg;
        /// //Set IPAddress member of the object
        /// oSetServerIpArg.IPAddress = IPAddress.Loopback;
        /// //Set port member of the object
        /// oSetServerIpArg.Port = 9080;
        /// // Create a byte array to inval to the MMCLU.TMC_ISR function
        /// byte[] arguments;
        /// arguments = oSetServerIpArg.DataOut();
        /// //Call the MMCLU.TMC_ISR function
        /// int result = LSL.TMC_ISR(ref tv, 15, arguments);
        /// </code>
        /// </example>
        public override byte[] DataOut()
        {
            //common
            ushort cmdID = swap(CommandID);
            // Unlike the other commands, no axis reference is written into the header.
            short length = swap((short)(this.Length - CommonArgsOut.COMMON_DATA_SIZE));

            //specific
            Int32 port = swap(iPort);

            byte[] arguments = new byte[(int)this.Length];

            System.BitConverter.GetBytes(cmdID).CopyTo(arguments, CommonArgsOut.CMD_ID_OFFSET);                                                                            // update CommandID
            System.BitConverter.GetBytes(length).CopyTo(arguments, CommonArgsOut.LENGTH_OFFSET);                                                                           // update the length

            // The port goes through swap, but the address bytes below are copied in the order
            // GetAddressBytes returns them.
            System.BitConverter.GetBytes(port).CopyTo(arguments, CommonArgsOut.PRIMARY_STRUCT_OFFSET);                                                                      // iPort

            arguments[CommonArgsOut.PRIMARY_STRUCT_OFFSET + sizeof(Int32)] = bFirst;               // bFirst
            arguments[CommonArgsOut.PRIMARY_STRUCT_OFFSET + sizeof(Int32) + 1] = bSecond;          // bSecond
            arguments[CommonArgsOut.PRIMARY_STRUCT_OFFSET + sizeof(Int32) + 2] = bThird;           // bThird
            arguments[CommonArgsOut.PRIMARY_STRUCT_OFFSET + sizeof(Int32) + 3] = bFourth;          // bFourth

            return arguments;
        }
    }

    /// <summary>
    /// This class represents the arguments of the set sync time command, 
    /// which is internally sent by the TMC_EAS library when the MC_SetSyncEventTime command is called.
    /// </summary>
    /// 
    /// <example>
    /// <code>
    /// // Create an object argument
    /// SetSyncTimeArgsIN oSyncTimeArgs ;
    /// //Set SYNCTime member of the object arguments.
    /// oSyncTimeArgs.SYNCTime = 100
    /// // Create a byte array to inval to the MMCLU.TMC_ISR function 
    /// byte[] arguments;
    /// // Build the byte array by calling the DataOut function
    /// args = oSyncTimeArgs.DataOut();
    /// //Call the MMCLU functions
    /// int result = LSL.TMC_ISR(ref tv, 15, arguments);
    /// </code>
    /// </example>
    public class SetSyncTimeArgsIN : SwapInParam
    {

        /// <summary>
        /// SYNC time in cycles before the event needs to occur
        /// </summary>
        public UInt16 SYNCTime;

        /// <summary>
        /// Returns the argument's ID.
        /// </summary>
        /// 
        /// <example>
        /// <code>
        /// SetSyncTimeArgsIN outArguement = new SetSyncTimeArgsIN();
        /// outArguement.CommandID;
        /// </code>
        /// </example>
        public override ushort CommandID
        {
            // The command ID is written as a literal here instead of an enum member.
            get { return 4193; }
        }

        /// <summary>
        /// Returns the total size of the command in bytes, including the header
        /// </summary>
        public short Length
        {
            // The body is just the 2-byte SYNCTime. One value of 100 turns into a 2-byte body and
            // a 6-byte packet when the header is 4 bytes.
            get { return (short)(CommonArgsOut.COMMON_DATA_SIZE /*header*/ + 2 /* SYNCTime */); }
        }


        /// <summary>
        /// Builds the command array that should be sent to the MMCLU.TMC_ISR function
        /// </summary>
        /// <returns>A byte array that should be passes to the MMCLU.TMC_ISR function</returns>
        /// 
        /// <example>
        /// <code>
        /// // Create an object argument
        /// SetSyncTimeArgsIN oSyncTimeArgs ;
        /// //Set SYNCTime member of the object arguments.
        /// oSyncTimeArgs.SYNCTime = 100
        /// // Create a byte array to inval to the MMCLU.TMC_ISR function 
        /// byte[] arguments;
        /// arguments = oSyncTimeArgs.DataOut();
        /// int result = LSL.TMC_ISR(ref tv, 15, arguments);
        /// </code>
        /// </example>
        public override byte[] DataOut()
        {
            //common
            ushort cmdID = swap(CommandID);
            short length = swap((short)(this.Length - CommonArgsOut.COMMON_DATA_SIZE));
            ushort axisRef = swap(this.AxisReference);


            //specific
            ushort sYNCTime = swap(SYNCTime);

            byte[] arguments = new byte[(int)this.Length];

            System.BitConverter.GetBytes(cmdID).CopyTo(arguments, CommonArgsOut.CMD_ID_OFFSET);               // update CommandID
            System.BitConverter.GetBytes(length).CopyTo(arguments, CommonArgsOut.LENGTH_OFFSET);              // update the length
            System.BitConverter.GetBytes(axisRef).CopyTo(arguments, CommonArgsOut.AXIS_REF_OFFSET);           // update the Axisreference

            System.BitConverter.GetBytes(sYNCTime).CopyTo(arguments, CommonArgsOut.PRIMARY_STRUCT_OFFSET);    // SYNCTime

            return arguments;
        }
    }

    /// <summary>
    /// This class represents the arguments of the MC_CMD_EASSCNV_SET_VERSION_PATH command, 
    /// which is internally sent by the TMC_EAS library when the MC_SetVersionPath command is called 
    /// </summary>
    /// 
    /// <example>
    /// <code>
    ///  // Create an object argument 
    ///  SetVersionPathArgsIN oSetVersionPathArgs ;
    /// 
    ///  //Set VersionPath member of the object.
    ///  oSetVersionPathArgs.VersionPath = "path/to/folder";
    /// 
    ///  // Create a byte array to inval to the MMCLU.TMC_ISR function 
    ///  byte[] arguments;
    ///  // Build the byte array by calling the DataOut function
    ///  arguments = oSetVersionPathArgs.DataOut();
    ///  //Call the MMCLU.TMC_ISR function
    ///  int result = LSL.TMC_ISR(ref tv, 15, arguments);
    /// </code>
    /// </example>
    internal class SetVersionPathArgsIN : SwapInParam
    {
        /// <summary>
        /// Parametrized path used for locating the DSP services files
        /// </summary>
        private byte[] bVerPath;
        #region IGenericInternal Members
        /// <summary>
        /// Returns the argument's ID (MC_CMD_EASSCNV_SET_VERSION_PATH).
        /// </summary>
        /// 
        /// <example>
        /// <code>
        /// SetVersionPathArgsIN outArguement ;
        /// outArguement.CommandID;
        /// </code>
        /// </example>
        public override ushort CommandID
        {
            get { return (ushort)TMC_EASIOD.MC_CMD_EASSCNV_SET_VERSION_PATH; }
        }

        /// <summary>
        /// Returns the total size of the command in bytes, including the header
        /// </summary>
        public short Length
        {
            get { return (short)(bVerPath.Length /*path*/ + CommonArgsOut.COMMON_DATA_SIZE /*header*/);}
        }

        #endregion

        public SetVersionPathArgsIN() : base() {
            // The path buffer has a fixed size of 200 bytes, so every packet is 200 bytes plus the
            // header, whatever the path length. Unused bytes stay zero, which ends the string.
            bVerPath = new byte[200];
        }
        /// <summary>
        /// Sets the location of the DSP services file path
        /// </summary>
        /// 
        /// <example>
        /// <code>
        /// // Create an object argument 
        /// SetVersionPathArgsIN agrs;
        /// //Set VersionPath member of the object.
        /// oSetVersionPathArgs.VersionPath = "path/to/folder";
        /// </code>
        /// </example>
        public string VersionPath
        {
            set 
            {
                try
                {
                    // Each char is cut down to its low byte, so characters above 0xFF are changed.
                    // A path of 200 chars or more runs past the buffer; that is caught and raised
                    // again as a VERSIONPATH size error.
                    char[] tempPath = value.ToCharArray();

                    for (int i = 0; i < tempPath.Length; i++)
                    {
                        // Assigning a shorter path after a longer one leaves the tail of the old
                        // path in the buffer, because nothing is cleared first.
                        bVerPath[i] = (byte)tempPath[i];
                    }
                }

                catch (Exception e)
                {
                    MMCException.Throw(0, 
                                        e.Message, (int)TMC_EASIOD.MC_CMD_EASSCNV_SET_VERSION_PATH, 
                                        IPAddress.None, "Not Defined", 0, 
                                        LibraryErrors.MMC_USER_ARGUMENT_ERR_VERSIONPATH_PROP_ERRSIZE, 
                                        MMCErrors.NC_OK, 0, null, null);
                }

            }
        }

        /// <summary>
        /// Builds the command array that should be sent to the MMCLU.TMC_ISR function
        /// </summary>
        /// <returns>A byte array that should be passes to the MMCLU.TMC_ISR function</returns>
        /// 
        /// <example>
        /// <code>
        /// // Create an object argument 
        /// SetVersionPathArgsIN oSetVersionPathArgs ;
        /// //Set VersionPath member of the object.
        /// oSetVersionPathArgs.VersionPath = "path/to/folder";
        /// // Create a byte array to inval to the MMCLU.TMC_ISR function 
        /// byte[] arguments;
        /// arguments = oBulk.DataOut();
        /// int result = LSL.TMC_ISR(ref tv, 15, arguments);
        /// </code>
        /// </example>
        public override byte[] DataOut()
        {
            //common
            ushort cmdID = swap(CommandID);
            short fullLength = this.Length;
            short length = swap((short)(fullLength - CommonArgsOut.COMMON_DATA_SIZE));

            byte[] arguments = new byte[(int)fullLength];

            System.BitConverter.GetBytes(cmdID).CopyTo(arguments, CommonArgsOut.CMD_ID_OFFSET);               // update CommandID
            System.BitConverter.GetBytes(length).CopyTo(arguments, CommonArgsOut.LENGTH_OFFSET);              // update the length

            // The path sits straight after the header, and no axis reference is written.
            bVerPath.CopyTo(arguments, CommonArgsOut.PRIMARY_STRUCT_OFFSET);      // copy the path to the arguments array with the offset
            
            return arguments;
        }
    }


    /// <summary>
    /// This class represents the arguments of the MC_CMD_EASSGA_SET_ARGS command, 
    /// which is internally sent by the TMC_EAS library when the MC_SineGenerator command is called 
    /// </summary>
    /// 
    /// <example>
    /// <code>
    ///  // Create an object argument SineGeneratorArgsIn
    ///  SineGeneratorArgsIn oSineGeneratorArgsIn;
    ///   // Set the appropriate geomtery  
    ///   oSineGeneratorArgsIn.Amp = Amp;
    ///   oSineGeneratorArgsIn.Offset = Offset;
    ///   oSineGeneratorArgsIn.Freq = Freq;
    ///   oSineGeneratorArgsIn.AmpRate = AmpRate;
    ///   oSineGeneratorArgsIn.FreqRate = FreqRate;
    ///   oSineGeneratorArgsIn.OffsetRate = OffsetRate;
    ///   // create byte array to inval to the MMCLU.TMC_ISR function                        
    ///   byte[] arguments;
    ///   arguments = oSineGeneratorArgsIn.DataOut();
    /// // Call the TMC_Isr function  
    ///   lResult = LSL.TMC_ISR(ref tvStatus, iRefAxis, arguments);
    /// </code>
    /// </example>
    public class SineGeneratorArgsIn : SwapInParam
    {
        /// <summary>
        /// sine generator execution command, See enum SIN_GEN_CMD_ENUM.
        /// </summary>
        private SIN_GEN_CMD_ENUM _sineGenCmd;

        /// <summary>
        /// kind of motion in the target axis (position/velocity/current), See enum SIN_GEN_TYPE_ENUM.
        /// </summary>
        private SIN_GEN_TYPE_ENUM _sineGenType;

        /// <summary>
        /// Amplitude of motion in position units.
        /// </summary>
        private double _amp;

        /// <summary>
        /// The traget profile frequency in HZ.
        /// </summary>
        private double _freq;

        /// <summary>
        /// Offset of profile function in position units.
        /// </summary>
        private double _offset;

        /// <summary>
        /// Amplitude acceleration in PU/sec.
        /// </summary>
        private double _ampRate;

        /// <summary>
        /// Frequency modulation rate [HZ/sec].
        /// </summary>
        private double _freqRate;

        /// <summary>
        /// Offset acceleration in PU/sec.
        /// </summary>
        private double _offsetRate;

        /// <summary>
        /// Command total size
        /// </summary>
        private static short _length;

        /// <summary>
        /// Command size without header field
        /// </summary>
        private static short _lengthWithoutHead;


        #region Properties
        /// <summary>
        /// Gets/Sets the sine generator execution command. See enum SIN_GEN_CMD_ENUM. 
        /// </summary>
        public SIN_GEN_CMD_ENUM SineGenCmd
        {
            get { return _sineGenCmd; }
            set { _sineGenCmd = value; }
        }

        /// <summary>
        /// Gets/Sets the kind of motion in the target axis (position/velocity/current). See enum SIN_GEN_TYPE_ENUM.
        /// </summary>
        public SIN_GEN_TYPE_ENUM SineGenType
        {
            get { return _sineGenType; }
            set { _sineGenType = value; }
        }

        /// <summary>
        /// Gets/Sets the amplitude of motion in position units.
        /// </summary>
        public double Amp
        {
            get { return _amp; }
            set { _amp = value; }
        }

        /// <summary>
        /// Gets/Sets the traget profile frequency in HZ.
        /// </summary>
        public double Freq
        {
            get { return _freq; }
            set { _freq = value; }
        }

        /// <summary>
        /// Gets/Sets the offset of profile function in position units.
        /// </summary>
        public double Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        /// <summary>
        /// Gets/Sets the amplitude acceleration in PU/sec.
        /// </summary>
        public double AmpRate
        {
            get { return _ampRate; }
            set { _ampRate = value; }
        }

        /// <summary>
        /// Gets/Sets the frequency modulation rate [HZ/sec].
        /// </summary>
        public double FreqRate
        {
            get { return _freqRate; }
            set { _freqRate = value; }
        }

        /// <summary>
        /// Gets/Sets the offset acceleration in PU/sec.
        /// </summary>
        public double OffsetRate
        {
            get { return _offsetRate; }
            set { _offsetRate = value; }
        }
        #endregion
        

        #region IGenericInternal Members
        /// <summary>
        /// Returns the argument's ID (MC_CMD_EASSGA_SET_ARGS)
        /// </summary>
        /// 
        /// <example>
        /// <code>
        /// SineGeneratorArgsIn outArguement;
        /// outArguement.CommandID;
        /// </code>
        /// </example>
        public override ushort CommandID
        {
            get { return (ushort)TMC_EASIOD.MC_CMD_EASSGA_SET_ARGS; }
        }

        /// <summary>
        /// Returns the total size of the command in bytes, including the header
        /// </summary>
        public short Length
        {
            get
            {
                if (_length == 0)
                {
                    // The static cache means every instance shares the value and it is only worked
                    // out once.
                    _length = (short)(CommonArgsOut.COMMON_DATA_SIZE /*length*/ + LengthWithoutHead);
                    
                }
                return _length;
            }
        }

        /// <summary>
        /// Returns command size without header field
        /// </summary>
        public short LengthWithoutHead
        {
            get
            {
                if (_lengthWithoutHead == 0)
                {

                    // Six doubles and two 32-bit enums make 6 * 8 + 2 * 4 = 56 bytes.
                    _lengthWithoutHead = sizeof(double) * 6 + sizeof(UInt32) * 2;
                }
                return _lengthWithoutHead;
            }
            
            
        }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// 
        /// <example>
        /// <code>
        /// // Create an object outArguement
        /// SineGeneratorArgsIn outArguement = new SineGeneratorArgsIn(sineGenCmd, sineGenType);
        /// </code>
        /// </example>
        public SineGeneratorArgsIn(SIN_GEN_CMD_ENUM sineGenCmd, SIN_GEN_TYPE_ENUM sineGenType)
            : base()
        {
            SineGenCmd = sineGenCmd;
            SineGenType = sineGenType;
        }

        /// <summary>
        /// Builds the command array that should be sent to the MMCLU.TMC_ISR function
        /// </summary>
        /// <returns>A byte array that should be passes to the MMCLU.TMC_ISR function</returns>
        /// <example>
        /// <code>
        /// //  Create an object argument SineGeneratorArgsIn
        ///  SineGeneratorArgsIn oSineGeneratorArgsIn;
        ///   // Set the appropriate geomtery  
        ///   oSineGeneratorArgsIn.Amp = Amp;
        ///   oSineGeneratorArgsIn.Offset = Offset;
        ///   oSineGeneratorArgsIn.Freq = Freq;
        ///   oSineGeneratorArgsIn.AmpRate = AmpRate;
        ///   oSineGeneratorArgsIn.FreqRate = FreqRate;
        ///   oSineGeneratorArgsIn.OffsetRate = OffsetRate;
        ///   // create byte array to inval to the MMCLU.TMC_ISR function                        
        ///   byte[] arguments;
        ///   arguments = oSineGeneratorArgsIn.DataOut();
        /// // Call the TMC_Isr function  
        ///   lResult = LSL.TMC_ISR(ref tvStatus, iRefAxis, arguments);
        /// </code>
        /// </example>
        public override byte[] DataOut()
        {
            //common
            ushort cmdID = swap(CommandID);
            short fullLength = this.Length;
            // This is the body length without the header. The full length is used only to size the
            // array.
            short length = swap(this.LengthWithoutHead);

            //specific
            uint sinGenCmd = swap((uint)SineGenCmd);
            uint sinGenType = swap((uint)SineGenType);
            double amp = swap(Amp);
            double freq = swap(Freq);
            double offset = swap(Offset);
            double ampRate = swap(AmpRate);
            double freqRate = swap(FreqRate);
            double offsetRate = swap(OffsetRate);

            byte[] arguments = new byte[fullLength];
            // Only CMD_ID and LENGTH are set in the header, so the axis reference bytes stay zero.
            int startPos = 0;

            System.BitConverter.GetBytes(cmdID).CopyTo(arguments, startPos);                  // update CommandID
            startPos = CommonArgsOut.LENGTH_OFFSET;
            System.BitConverter.GetBytes(length).CopyTo(arguments, startPos);                 // update the length
            startPos = CommonArgsOut.PRIMARY_STRUCT_OFFSET; // sine gen - specific

            // All six doubles go first, followed by the command and then the type. This is the
            // reverse of the field declaration order, and it is the order the controller reads.
            System.BitConverter.GetBytes(amp).CopyTo(arguments, startPos);                    // amp
            startPos += sizeof(double);
            System.BitConverter.GetBytes(freq).CopyTo(arguments, startPos);                   // freq
            startPos += sizeof(double);
            System.BitConverter.GetBytes(offset).CopyTo(arguments, startPos);                 // offset
            startPos += sizeof(double);
            System.BitConverter.GetBytes(ampRate).CopyTo(arguments, startPos);                // ampRate
            startPos += sizeof(double);
            System.BitConverter.GetBytes(freqRate).CopyTo(arguments, startPos);               // freqRate
            startPos += sizeof(double);
            System.BitConverter.GetBytes(offsetRate).CopyTo(arguments, startPos);             // offsetRate
            startPos += sizeof(double);
            System.BitConverter.GetBytes(sinGenCmd).CopyTo(arguments, startPos);              // sinGenCmd
            startPos += sizeof(uint);
            System.BitConverter.GetBytes(sinGenType).CopyTo(arguments, startPos);             // sinGenType

            return arguments;

        }
    }

    /// <summary>
    /// This class represents the arguments of the MC_CMD_EASOD_START_BULK_UPLOAD command, 
    /// which is internally sent by the TMC_EAS library when the MC_StartBulkUpload command is called 
    /// </summary>
    /// 
    /// <example>
    /// <code>
    /// // Create an object StartBulkUploadArgsIN
    /// StartBulkUploadArgsIN arguments;
    /// //Set Index member
    /// arguments.Index = 0;
    /// //Set SubIndex member
    /// arguments.SubIndex = 0;
    /// //Cretae a byte array with the 
    /// byte[] argArray = arguments.DataOut();
    /// //Call the MMCLU.TMC_ISR function
    /// int result = LSL.TMC_ISR(ref tv, 15, arguments);                               
    /// </code>
    /// </example>
    internal class StartBulkUploadArgsIN : SwapInParam
    {

        /// <summary>
        /// The OD index (0x1100 - 0x11FF) of the bulk to upload
        /// </summary>
        ushort usIndex;

        /// <summary>
        /// OD subindex - not currently used - for future
        /// </summary>
        byte ucSubIndex;

        #region Properties
        /// <summary>
        /// Gets/Sets the OD index (0x1100 - 0x11FF) of the bulk to upload.
        /// </summary>
        public ushort Index
        {
            get { return usIndex; }
            set { usIndex = value; }
        }

        /// <summary>
        /// Gets/Sets the OD subindex.
        /// </summary>
        public byte SubIndex
        {
            get { return ucSubIndex; }
            set { ucSubIndex = value; }
        }
        #endregion

        #region IGenericInternal Members
        /// <summary>
        /// Returns the id of this command (CMD_EASOD_START_BULK_UPLOAD)
        /// </summary>
        public override ushort CommandID
        {
            get { return (ushort)TMC_EASIOD.MC_CMD_EASOD_START_BULK_UPLOAD; }
        }

        /// <summary>
        /// Returns the total size of the command in bytes, including the header
        /// </summary>
        public short Length
        {
            // The body is 4 bytes: the 2-byte index, the subindex, and one trailing alignment byte
            // that is never written.
            get { return (short)(CommonArgsOut.COMMON_DATA_SIZE + sizeof(byte) + sizeof(ushort) + sizeof(byte) /*alignment byte*/); }
        }
        #endregion
        /// <summary>
        /// Returns the command with it's parameters in a byte array
        /// </summary>
        /// <returns>Byte Array</returns>
        /// 
        /// <example>
        /// <code>
        /// // Create an object StartBulkUploadArgsIN
        /// StartBulkUploadArgsIN arguments;
        /// arguments.Index = 0;
        /// arguments.SubIndex = 0;
        /// //Cretae a byte array with the 
        /// byte[] argArray = arguments.DataOut();
        /// int result = LSL.TMC_ISR(ref tv, 15, arguments);
        /// </code>
        /// </example>
        public override byte[] DataOut()
        {
            ushort cmdID = swap(CommandID);
            short length = swap((short)(this.Length - CommonArgsOut.COMMON_DATA_SIZE));
            ushort axisRef = swap(this.AxisReference);
            byte[] Args = new byte[(int)this.Length];

            System.BitConverter.GetBytes(cmdID).CopyTo(Args, CommonArgsOut.CMD_ID_OFFSET);               // update CommandID
            System.BitConverter.GetBytes(length).CopyTo(Args, CommonArgsOut.LENGTH_OFFSET);              // update the length
            System.BitConverter.GetBytes(axisRef).CopyTo(Args, CommonArgsOut.AXIS_REF_OFFSET);           // update the Axisreference


            int startPos = CommonArgsOut.PRIMARY_STRUCT_OFFSET;
            // The index comes first in the buffer, even though the size expression lists the byte
            // first. The subindex follows at offset +2.
            System.BitConverter.GetBytes(swap(usIndex)).CopyTo(Args, startPos);
            startPos += sizeof(ushort);

            Args[startPos] = ucSubIndex;
           
            return Args;
        }
    }

}

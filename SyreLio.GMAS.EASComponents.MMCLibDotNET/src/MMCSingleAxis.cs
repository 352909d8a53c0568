using System;
using System.Threading;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// This class implements the IMMCSingleAxis interface
    /// </summary>
    public partial class MMCSingleAxis : MMCNode, IMMCSingleAxis, ICloneable
    {
        #region IMMCSingleAxis Properties

        #region Motion Control Parameters
        /// <summary>
        /// Velocity of this single axis in [Counts/Sec]
        /// </summary>
        public double Velocity { get; set; }

        /// <summary>
        /// Acceleration of this single axis in [Counts/Sec2]
        /// </summary>
        public double Acceleration { get; set; }


        /// <summary>
        /// Deceleration of this single axis in [Counts/Sec2]
        /// </summary>
        public double Deceleration { get; set; }

        /// <summary>
        /// Jerk of this single axis [Counts/Sec3]
        /// </summary>
        public double Jerk { get; set; }

        /// <summary>
        /// Execution - in which mode will this be executed (when not working synchronously)
        /// Default value = 1.
        /// </summary>
        public byte Execute { get; set; }


        /// <summary>
        /// Direction of rotation
        /// </summary>
        public MC_DIRECTION_ENUM Direction { get; set; }

        #endregion

        #region Torque Parameters
        /// <summary>
        /// Maximum velocity of this single axis in [Counts/Sec]
        /// </summary>
        public double TorqueVelocity { get; set; }

        /// <summary>
        /// Maximum acceleration of this single axis in [Counts/Sec2]
        /// </summary>
        public double TorqueAcceleration { get; set; }
        #endregion

        #region Home position parameters
        /// <summary>
        /// Home position of this single axis in [Counts]
        /// </summary>
        public double HomePosition { get; set; }


        /// <summary>
        /// [Counts/Sec2]
        /// </summary>
        public double HomeAcceleration { get; set; }

        /// <summary>
        /// [Counts/Sec]
        /// </summary>
        public double HomeVelocity { get; set; }


        /// <summary>
        /// [Counts]
        /// </summary>
        public double HomeDistanceLimit { get; set; }


        /// <summary>
        /// Home torque limit
        /// </summary>
        public double HomeTorqueLimit { get; set; }


        /// <summary>
        /// Homing mode. Default value = MC_DIRECT.
        /// </summary>
        public MMC_HOME_MODE_ENUM HomingMode { get; set; }


        /// <summary>
        /// Buffered mode of the homing. Default value = MC_ABORTING_MODE.
        /// </summary>
        public MC_BUFFERED_MODE_ENUM HomeBufferedMode { get; set; }


        /// <summary>
        /// Direction in which to perform the search. Default value = MC_POSITIVE.
        /// </summary>
        public MC_HOME_DIRECTION_ENUM HomeDirection { get; set; }


        /// <summary>
        /// Relevant for search only. Specifies the switch mode during search. Default value = ON.
        /// </summary>
        public MC_SWITCH_MODE_ENUM HomeSwitchMode { get; set; }

        /// <summary>
        /// Maximum time this single axis must spend in HOMING state.
        /// </summary>
        public uint HomeTimeLimit { get; set; }


        /// <summary> 
        /// Specifies the: 
        /// 1. Signal arming (search for switch when homing_method >0 is specified). 
        /// 2. Home offset method from an external HOME switch (method 35). 
        /// Default value = 0.</summary> 
        public int HomingMethod { get; set; }


        /// <summary>
        /// Controls the start of the motion. Default value (1).
        /// </summary>
        public byte HomeExecute { get; set; }


        #endregion

        #region MMCSinglaAxis specific
        /// <summary>
        /// Execution delay in MS. Default execution delay = 0.
        /// </summary>
        public uint ExecuteDelayMs { get; set; }
        #endregion
        #endregion

        #region CTOR
        /// <summary>
        /// C'tor - initialize communication defaults.
        /// </summary>
        /// <param name="name">name of the single axis object - will be used as a destination identifier when
        /// sending EtherCAT commands</param>
        /// <param name="cntHndl">handle returned by MMCConnection.Connect</param>
        /// <param name="axRef">the MMC axis reference. The value 0xffff means that GetAxisByName()
        /// will be called to retrieve the axis reference.
        /// </param>
        /// <param name="enableMotionEvent">enable the end of motion event</param>
        /// <param name="driveReference">the drive reference</param>
        public MMCSingleAxis(String name, int cntHndl, ushort axRef, bool enableMotionEvent, ushort driveReference)
        {
            //Motion Parameters
            Velocity = (double)100000;
            // With these defaults the axis reaches 100000 counts/sec in about 0.1 s at 1000000
            // counts/sec2, and jerk of 20000000 counts/sec3 builds up full acceleration in about
            // 0.05 s.
            Acceleration = (double)1000000;
            Deceleration = (double)1000000;
            Jerk = (double)20000000;
            // No direction is preset, so a caller that needs a rotation direction must set one
            // before moving.
            Direction = MC_DIRECTION_ENUM.MC_NONE_DIRECTION;
            // Execute starts at 1, matching the default documented on the property.
            Execute = 1;

            //Home Parameters
            HomePosition = 0;
            // Homing reuses the motion defaults for speed and acceleration, so a home move ramps
            // like a regular move until these are changed.
            HomeAcceleration = (double)1000000;
            HomeVelocity = (double)100000;
            HomeDistanceLimit = (double)100000;
            HomeTorqueLimit = (double)100000;
            HomingMode = MMC_HOME_MODE_ENUM.MC_DIRECT;
            HomeBufferedMode = MC_BUFFERED_MODE_ENUM.MC_ABORTING_MODE;
            HomeDirection = MC_HOME_DIRECTION_ENUM.MC_POSITIVE;
            HomeSwitchMode = MC_SWITCH_MODE_ENUM.MC_ON;
            // HomeTimeLimit, HomingMethod and ExecuteDelayMs start at zero, as documented on their
            // properties.
            HomeTimeLimit = 0;
            HomingMethod = 0;
            ExecuteDelayMs = 0;
            HomeExecute = 1;

            //Other parameters
            SetAxName(name);
            // The connection handle must be set before the axis or drive lookups below, since they
            // talk to the controller through it.
            ConnectionHandle = cntHndl;

            // get the axis reference by it's name
            if (axRef == 0xffff)
            {
                GetAxisByName(ref axisRef);
            }
            else
            {
                // Any other value is taken as the axis reference without checking it against the
                // controller.
                axisRef = axRef;
            }

            // driveRef is stored before GetDriveID, which fills driveID. The interpolation
            // commands build their COB-ID from DriveID.
            driveRef = driveReference;
            GetDriveID(ref driveID);

            Interlocked.CompareExchange(ref MMCAxis._syncSendLockObj, new Object(), null);

            // create a singleton event wait handle
            if (_eventWaitHandle == null)
            {
                _eventWaitHandle = new ManualResetEvent(true);
            }

            // The end-of-motion event is enabled last, once the axis reference, drive ID and wait
            // handle are in place.
            if (enableMotionEvent)
            {
                EnableEndMotionEventEx();
            }
        }

        /// <summary>
        /// C'tor - initialize communication defaults.
        /// </summary>
        /// <param name="name">name of the single axis object - will be used as a destination identifier when
        /// sending EtherCAT commands</param>
        /// <param name="cntHndl">handle returned by MMCConnection.Connect</param>
        /// <param name="axRef">the MMC axis reference. The value 0xffff means that GetAxisByName()
        /// will be called to retrieve the axis reference.
        /// </param>
        /// <param name="enableMotionEvent">enable the end of motion event</param>
        public MMCSingleAxis(String name, int cntHndl, ushort axRef, bool enableMotionEvent)
            : this(name, cntHndl, axRef, enableMotionEvent, 0xffff)
        {
        }

        /// <summary>
        /// C'tor - initialize communication defaults.
        /// </summary>
        /// <param name="name">name of the single axis object - will be used as a destination identifier when
        /// sending EtherCAT commands</param>
        /// <param name="cntHndl">handle returned by MMCConnection.Connect</param>
        /// <param name="axRef">the MMC axis reference. The value 0xffff means that GetAxisByName()
        /// will be called to retrieve the axis reference.
        /// </param>
        public MMCSingleAxis(String name, int cntHndl, ushort axRef)
            : this(name, cntHndl, axRef, false)
        {
        }

        /// <summary>
        /// C'tor 
        /// </summary>
        /// <param name="name">name of the single axis object</param>
        /// <param name="cntHndl">connection handle provided by MMCConnection</param>
        public MMCSingleAxis(String name, int cntHndl)
            : this(name, cntHndl, 0xffff)
        {
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // The copy is built with the already resolved AxisReference, so no name lookup runs
            // unless the source still holds 0xffff. It passes false so the copy does not enable
            // the end-of-motion event again.
            MMCSingleAxis newly = new MMCSingleAxis(AxisName, hndl, AxisReference, false, DriveReference);

            //Motion control params
            newly.Velocity = this.Velocity;
            newly.Acceleration = this.Acceleration;
            newly.Deceleration = this.Deceleration;
            newly.Jerk = this.Jerk;
            newly.Execute = this.Execute;
            newly.Direction = this.Direction;

            //Home params
            newly.HomePosition = this.HomePosition;
            newly.HomeAcceleration = this.HomeAcceleration;
            newly.HomeVelocity = this.HomeVelocity;
            newly.HomeDistanceLimit = this.HomeDistanceLimit;
            newly.HomeTorqueLimit = this.HomeTorqueLimit;
            newly.HomingMode = this.HomingMode;
            newly.HomeBufferedMode = this.HomeBufferedMode;
            newly.HomeDirection = this.HomeDirection;
            newly.HomeSwitchMode = this.HomeSwitchMode;
            newly.HomeTimeLimit = this.HomeTimeLimit;
            newly.HomingMethod = this.HomingMethod;
            newly.HomeExecute = this.HomeExecute;

            return (newly);
        }

        #endregion


        #region PDO Configuration Commands

        /// <summary>
        /// Cancels the event configuration of PDO 3 or PDO 4. Any other PDO number matches no case
        /// and sends nothing.
        /// </summary>
        public void CancelPDO(PDO_NUMBER_ENUM ePDONum)
        {

            IOutParam outArgs = new DefaultOutputArgs();
            // Each case sends its own command type. Both follow the same pattern: send, check the
            // reply type, then check the device error.
            switch (ePDONum)
            {
                case PDO_NUMBER_ENUM.PDO_NUM_3:
                    {
                        CancelParamPDO3EventIN InArgs = new CancelParamPDO3EventIN()
                        {
                            AxisReference = this.AxisReference,
                            AxisName = this.AxisName,
                            dummy = 0
                        };

                        // A failed send is copied into LastLibraryError, LastError and LastStatus
                        // before it is rethrown, so callers can read the cause from the axis
                        // afterwards.
                        try
                        {
                            this.SendMessage(InArgs, ref outArgs);
                        }
                        catch (MMCException ex)
                        {
                            LastLibraryError = ex.LibraryError;
                            LastError = ex.MMCError;
                            LastStatus = ex.Status;
                            throw ex;
                        }


                        // A reply that is not DefaultOutputArgs is reported as a library data
                        // error with NC_OK and status 0, since the device itself reported nothing.
                        DefaultOutputArgs defArgs = outArgs as DefaultOutputArgs;
                        if (defArgs == null)
                        {
                            LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                            LastError = MMCErrors.NC_OK;
                            LastStatus = 0;
                            MMCException.Throw(this.hndl, "CancelPDO3 Exception",
                                InArgs.CommandID,
                                MMCConnection.GetDestinationAddress(this.hndl),
                                InArgs.AxisName,
                                InArgs.AxisReference,
                                LibraryErrors.MMC_LIB_DATA_ERR,
                                MMCErrors.NC_OK, (int)0, InArgs.DataOut(), null);
                        }

                        // Device-side rejection is checked only once the reply is known to have
                        // the expected type.
                        this.CheckDeviceError("CancelPDO", InArgs, defArgs);

                        break;
                    }
                case PDO_NUMBER_ENUM.PDO_NUM_4:
                    {
                        CancelParamPDO4EventIN InArgs = new CancelParamPDO4EventIN()
                        {
                            AxisReference = this.AxisReference,
                            AxisName = this.AxisName,
                            dummy = 0
                        };

                        try
                        {
                            this.SendMessage(InArgs, ref outArgs);
                        }
                        catch (MMCException ex)
                        {
                            LastLibraryError = ex.LibraryError;
                            LastError = ex.MMCError;
                            LastStatus = ex.Status;
                            throw ex;
                        }

                        DefaultOutputArgs defArgs = outArgs as DefaultOutputArgs;
                        if (defArgs == null)
                        {
                            LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                            LastError = MMCErrors.NC_OK;
                            LastStatus = 0;
                            MMCException.Throw(this.hndl, "CancelPDO4 Exception",
                                InArgs.CommandID,
                                MMCConnection.GetDestinationAddress(this.hndl),
                                InArgs.AxisName,
                                InArgs.AxisReference,
                                LibraryErrors.MMC_LIB_DATA_ERR,
                                MMCErrors.NC_OK, (int)0, InArgs.DataOut(), null);
                        }

                        this.CheckDeviceError("CancelPDO", InArgs, defArgs);
                        break;
                    }
            }
        }

        /// <summary>
        /// Cancel the default Tx PDO assignment (Rx PDO assignments can't be canceled) and apply
        /// user's PDO Tx configuration for non-PDS parameters
        /// </summary>
        /// <param name="ucPDONum">PDO number 3 or 4</param>
        /// <param name="ucPDODir">PDO Direction : transmitted\received</param>
        /// <param name="ucPDOCommParam">PDO Communication parameter, the parameter that is the source
        /// for the event</param>
        public void ChangeDefaultPDOConfig(byte ucPDONum,
                                            byte ucPDODir,
                                            byte ucPDOCommParam)
        {
            // Sends the PDO number, direction and trigger as raw bytes. The enum overload below
            // casts its values to these bytes.
            ConfigPDOArgsIN inArgs = new ConfigPDOArgsIN();

            inArgs.AxisName = this.AxisName;
            inArgs.AxisReference = this.AxisReference;
            inArgs.PDONum = ucPDONum;
            inArgs.PDODir = ucPDODir;
            inArgs.PDOTrig = ucPDOCommParam;

            IOutParam outArgs = new DefaultOutputArgs();
            try
            {
                this.SendMessage(inArgs, ref outArgs);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            DefaultOutputArgs defArgs = outArgs as DefaultOutputArgs;
            if (defArgs == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(this.hndl, "ChangeDefaultPDOConfig Exception",
                    inArgs.CommandID,
                    MMCConnection.GetDestinationAddress(this.hndl),
                    inArgs.AxisName,
                    inArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK, (int)0, inArgs.DataOut() , null);
            }

            this.CheckDeviceError("ChangeDefaultPDOConfig", inArgs, defArgs);
        }

        /// <summary>
        /// Cancel the default Tx PDO assignment (Rx PDO assignments can't be canceled) and apply
        /// user's PDO Tx configuration for non-PDS parameters. Enum version
        /// </summary>
        /// <param name="ucPDONum">PDO number 3 or 4</param>
        /// <param name="ucPDODir">PDO Direction : transmitted\received</param>
        /// <param name="ucPDOCommParam">PDO Communication parameter, the parameter that is the source
        /// for the event</param>
        public void ChangeDefaultPDOConfig(PDO_NUMBER_ENUM ucPDONum,
            PDODirection ucPDODir,
            PDOTrigger ucPDOCommParam)
        {
            // The enum values are cast straight to bytes, so each enum's numeric value must match
            // what the device expects.
            this.ChangeDefaultPDOConfig((byte)ucPDONum,
                (byte)ucPDODir,
                (byte)ucPDOCommParam);
        }

        /// <summary>
        /// Configure PDO communication including PDO3 or PDO4 communication parameters and event parameters
        /// </summary>
        public void ConfigPDO(PDO_NUMBER_ENUM ePDONum,
            PDO_PARAM_TYPE_ENUM eParamType,
            uint uiPDOCommParamEvent,
            PDO_TIMER_EVENT_ENUM usEventTimer,
            byte ucEventGroup,
            PDOTrigger ucPDOCommParam,
            byte ucSubIndex = 1,
            PDODirection ucPDODir = PDODirection.TxPDO)
        {
            // Configures the event parameters of PDO 3 or PDO 4. Any other PDO number sends
            // nothing.
            IOutParam outArgs = new DefaultOutputArgs();
            switch (ePDONum)
            {
                case PDO_NUMBER_ENUM.PDO_NUM_3:
                    {
                        // Both request objects are built, but only one is sent, chosen by
                        // eParamType.
                        ConfigRegularParamPDO3EventIN stRegIN = new ConfigRegularParamPDO3EventIN()
                        {
                            AxisReference = this.AxisReference,
                            AxisName = this.AxisName
                        };

                        ConfigUserParamPDO3EventIN stUserIN = new ConfigUserParamPDO3EventIN()
                        {
                            AxisReference = this.AxisReference,
                            AxisName = this.AxisName
                        };

                        // Only PDO_PARAM_REG selects the regular request. Every other parameter
                        // type is sent as a user request, which also carries ucSubIndex and the
                        // direction.
                        if (eParamType == PDO_PARAM_TYPE_ENUM.PDO_PARAM_REG)
                        {
                            stRegIN.EventGroup = ucEventGroup;
                            stRegIN.PDOCommParam = (byte)ucPDOCommParam;
                            stRegIN.PDOCommParamEvent = uiPDOCommParamEvent;
                            // The timer enum is cast to ushort, so its values must fit in 16 bits.
                            stRegIN.EventTimer = (ushort)usEventTimer;

                            try
                            {
                                this.SendMessage(stRegIN, ref outArgs);
                            }
                            catch (MMCException ex)
                            {
                                LastLibraryError = ex.LibraryError;
                                LastError = ex.MMCError;
                                LastStatus = ex.Status;
                                throw ex;
                            }

                            DefaultOutputArgs stOut = outArgs as DefaultOutputArgs;
                            if (stOut == null)
                            {
                                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                                LastError = MMCErrors.NC_OK;
                                LastStatus = 0;
                                MMCException.Throw(this.hndl, "ConfigPDO3 Regular Event Exception",
                                    stRegIN.CommandID,
                                    MMCConnection.GetDestinationAddress(this.hndl),
                                    stRegIN.AxisName,
                                    stRegIN.AxisReference,
                                    LibraryErrors.MMC_LIB_DATA_ERR,
                                    MMCErrors.NC_OK, (int)0, stRegIN.DataOut(), null);
                            }

                            this.CheckDeviceError("ConfigPDO", stRegIN, stOut);
                            break;
                        }
                        else
                        {
                            stUserIN.EventGroup = ucEventGroup;
                            stUserIN.PDOCommParam = (byte)ucPDOCommParam;
                            stUserIN.PDOCommParamEvent = uiPDOCommParamEvent;
                            stUserIN.EventTimer = (ushort)usEventTimer;
                            stUserIN.SubIndex = ucSubIndex;
                            // The direction enum goes into PDOType as a byte. The default is
                            // TxPDO, matching the optional parameter.
                            stUserIN.PDOType = (byte)ucPDODir;

                            try
                            {
                                this.SendMessage(stUserIN, ref outArgs);
                            }
                            catch (MMCException ex)
                            {
                                LastLibraryError = ex.LibraryError;
                                LastError = ex.MMCError;
                                LastStatus = ex.Status;
                                throw ex;
                            }

                            DefaultOutputArgs stOut = outArgs as DefaultOutputArgs;
                            if (stOut == null)
                            {
                                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                                LastError = MMCErrors.NC_OK;
                                LastStatus = 0;
                                MMCException.Throw(this.hndl, "ConfigPDO3 User Event Exception",
                                    stRegIN.CommandID,
                                    MMCConnection.GetDestinationAddress(this.hndl),
                                    stRegIN.AxisName,
                                    stRegIN.AxisReference,
                                    LibraryErrors.MMC_LIB_DATA_ERR,
                                    MMCErrors.NC_OK, (int)0, stUserIN.DataOut(), null);
                            }

                            this.CheckDeviceError("ConfigPDO", stUserIN, stOut);
                        }
                        break;
                    }
                case PDO_NUMBER_ENUM.PDO_NUM_4:
                    {
                        ConfigRegularParamPDO4EventIN stRegIN = new ConfigRegularParamPDO4EventIN()
                        {
                            AxisReference = this.AxisReference,
                            AxisName = this.AxisName
                        };

                        ConfigUserParamPDO4EventIN stUserIN = new ConfigUserParamPDO4EventIN()
                        {
                            AxisReference = this.AxisReference,
                            AxisName = this.AxisName
                        };

                        if (eParamType == PDO_PARAM_TYPE_ENUM.PDO_PARAM_REG)
                        {
                            stRegIN.EventGroup = ucEventGroup;
                            stRegIN.PDOCommParam = (byte)ucPDOCommParam;
                            stRegIN.PDOCommParamEvent = uiPDOCommParamEvent;
                            stRegIN.EventTimer = (ushort)usEventTimer;

                            try
                            {
                                this.SendMessage(stRegIN, ref outArgs);
                            }
                            catch (MMCException ex)
                            {
                                LastLibraryError = ex.LibraryError;
                                LastError = ex.MMCError;
                                LastStatus = ex.Status;
                                throw ex;
                            }

                            DefaultOutputArgs stOut = outArgs as DefaultOutputArgs;
                            if (stOut == null)
                            {
                                MMCException.Throw(this.hndl, "ConfigPDO4 Regular Event Exception",
                                    stRegIN.CommandID,
                                    MMCConnection.GetDestinationAddress(this.hndl),
                                    stRegIN.AxisName,
                                    stRegIN.AxisReference,
                                    LibraryErrors.MMC_LIB_DATA_ERR,
                                    MMCErrors.NC_OK, (int)0, stRegIN.DataOut(), null);
                            }

                            this.CheckDeviceError("ConfigPDO", stRegIN, stOut);
                            break;
                        }
                        else
                        {
                            stUserIN.EventGroup = ucEventGroup;
                            stUserIN.PDOCommParam = (byte)ucPDOCommParam;
                            stUserIN.PDOCommParamEvent = uiPDOCommParamEvent;
                            stUserIN.EventTimer = (ushort)usEventTimer;
                            stUserIN.SubIndex = ucSubIndex;
                            stUserIN.PDOType = (byte)ucPDODir;

                            try
                            {
                                this.SendMessage(stUserIN, ref outArgs);
                            }
                            catch (MMCException ex)
                            {
                                LastLibraryError = ex.LibraryError;
                                LastError = ex.MMCError;
                                LastStatus = ex.Status;
                                throw ex;
                            }

                            DefaultOutputArgs stOut = outArgs as DefaultOutputArgs;
                            if (stOut == null)
                            {
                                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                                LastError = MMCErrors.NC_OK;
                                LastStatus = 0;
                                MMCException.Throw(this.hndl, "ConfigPDO4 User Event Exception",
                                    stRegIN.CommandID,
                                    MMCConnection.GetDestinationAddress(this.hndl),
                                    stRegIN.AxisName,
                                    stRegIN.AxisReference,
                                    LibraryErrors.MMC_LIB_DATA_ERR,
                                    MMCErrors.NC_OK, (int)0, stUserIN.DataOut(), null);
                            }

                            this.CheckDeviceError("ConfigPDO", stUserIN, stOut);
                        }
                        break;
                    }
            }
        }
        #endregion

        #region Interpolation Commands

        /// <summary>
        /// Sends an interpolation command to the drive ( does not wait for execution )
        /// </summary>
        /// <param name="cCmd">command name, exactly 2 characters long</param>
        public void GallerexCallAsync(byte[] cCmd)
        {
            // The argument 000 is the integer zero, the same as in the other interpolation
            // commands.
            InterCmdArgsIN inArgs = new InterCmdArgsIN(000);
            inArgs.AxisReference = axisRef;
            inArgs.AxisName = this.AxisName;

            // This check runs before cCmd[0] and cCmd[1] are read. Bytes past the second one are
            // ignored.
            if (cCmd == null || cCmd.Length < 2)
            {
                MMCException.Throw(this.hndl, "GallerexCallAsync Exception",
                    inArgs.CommandID,
                    MMCConnection.GetDestinationAddress(this.hndl),
                    inArgs.AxisName,
                    inArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK, (int)0, inArgs.DataOut(), null);
            }

            // Each byte becomes a char with the same value (0 to 255). Casting back to byte below
            // gives the original bytes.
            char[] charName = { (char)cCmd[0], (char)cCmd[1] };
            string name = new String(charName).ToUpper();
            // The COB-ID is PDO2_tx OR DriveID, so the drive ID must fit in bits that PDO2_tx
            // leaves clear or the two will mix.
            inArgs.COB_ID = (ushort)(CanValues.PDO2_tx | DriveID);
            // Four bytes: the two command characters and two data bytes, which a set command sends
            // as zero.
            inArgs.CmdLength = (byte)(4);
            inArgs.pData[0] = (byte)charName[0];
            inArgs.pData[1] = (byte)charName[1];
            inArgs.pData[2] = (byte)0;
            inArgs.pData[3] = (byte)0;

            // This is a set command, so the drive gets the call without any value being requested
            // back.
            inArgs.CmdType = INTERP_CMD_TYPE.INTERP_CMD_TYPE_SET;

            IOutParam outArgs = new DefaultOutputArgs();
            try
            {
                this.SendMessage(inArgs, ref outArgs);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            DefaultOutputArgs defArgs = outArgs as DefaultOutputArgs;
            if (defArgs == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(this.hndl, "GallerexCallAsync Exception",
                    inArgs.CommandID,
                    MMCConnection.GetDestinationAddress(this.hndl),
                    inArgs.AxisName,
                    inArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK, (int)0, inArgs.DataOut(), null);
            }

            this.CheckDeviceError("GallerexCallAsync", inArgs, defArgs);
        }

        /// <summary>
        /// Sends 'Execute' command with the required data
        /// </summary>
        /// <param name="pData">Pointer to the data</param>
        /// <param name="ucLength">Data length</param>
        public void GallerexExecute(byte[] pData, byte ucLength)
        {
            InterCmdArgsIN inArgs = new InterCmdArgsIN(0);
            inArgs.AxisReference = axisRef;
            inArgs.AxisName = this.AxisName;

            // The caller's bytes are copied as they are, and ucLength is sent separately. pData
            // must fit inside inArgs.pData, and ucLength is not checked against pData.Length.
            pData.CopyTo(inArgs.pData, 0);
            inArgs.CmdLength = ucLength;
            // The same PDO2_tx | DriveID addressing as the other interpolation commands.
            inArgs.COB_ID = (ushort)(CanValues.PDO2_tx | DriveID);
            inArgs.CmdType = INTERP_CMD_TYPE.INTERP_CMD_TYPE_EXECUTE;

            IOutParam outArgs = new DefaultOutputArgs();
            try
            {
                this.SendMessage(inArgs, ref outArgs);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            DefaultOutputArgs defArgs = outArgs as DefaultOutputArgs;
            if (defArgs == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(this.hndl, "GallerexExecute Exception",
                    inArgs.CommandID,
                    MMCConnection.GetDestinationAddress(this.hndl),
                    inArgs.AxisName,
                    inArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK, (int)0, inArgs.DataOut(), null);
            }
            this.CheckDeviceError("GallerexCallAsync", inArgs, defArgs);
        }

        /// <summary>
        /// Get Float Array command to the drive. The result will be received by the callback function. Local only.
        /// NOTE: This cannot be called from the motion complete callback because it has to use the connection thread.
        /// </summary>
        /// <param name="cCmd">command name, exactly 2 characters long</param>
        /// <param name="iArrayIdx">Array index</param>
        public void GallerexGetAsyncFloatArray(byte[] cCmd, Int16 iArrayIdx)
        {
            InterCmdArgsIN inArgs = new InterCmdArgsIN(0);
            inArgs.AxisReference = axisRef;
            inArgs.AxisName = this.AxisName;

            if (cCmd == null || cCmd.Length < 2)
            {
                MMCException.Throw(this.hndl, "GallerexGetAsyncFloatArray Exception",
                    inArgs.CommandID,
                    MMCConnection.GetDestinationAddress(this.hndl),
                    inArgs.AxisName,
                    inArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK, (int)0, inArgs.DataOut(), null);
            }

            char[] charName = { (char)cCmd[0], (char)cCmd[1] };
            string name = new String(charName).ToUpper();
            inArgs.COB_ID = (ushort)(CanValues.PDO2_tx | DriveID);
            inArgs.CmdLength = (byte)(4);
            inArgs.pData[0] = (byte)charName[0];
            inArgs.pData[1] = (byte)charName[1];
            // BitConverter uses the machine byte order. On a little-endian host, index 5 gives
            // bytes 05 00, and the array flag below turns the fourth byte into 0x80.
            byte[] baIdx = BitConverter.GetBytes(iArrayIdx);
            inArgs.pData[2] = baIdx[0];
            inArgs.pData[3] = baIdx[1];
            // Setting bit 7 of the fourth byte overwrites the top bit of the index. For example,
            // indexes 1 and -32767 (0x8001) produce the same bytes, so only indexes 0 to 32767
            // stay distinct.
            inArgs.pData[3] |= 0x80; // Array Identifier

            // This is a get request. The value arrives later through the callback, not through
            // outArgs.
            inArgs.CmdType = INTERP_CMD_TYPE.INTERP_CMD_TYPE_GET;

            IOutParam outArgs = new DefaultOutputArgs();
            try
            {
                this.SendMessage(inArgs, ref outArgs);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            DefaultOutputArgs defArgs = outArgs as DefaultOutputArgs;
            if (defArgs == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(this.hndl, "GallerexGetAsyncFloatArray Exception",
                    inArgs.CommandID,
                    MMCConnection.GetDestinationAddress(this.hndl),
                    inArgs.AxisName,
                    inArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK, (int)0, inArgs.DataOut(), null);
            }

            this.CheckDeviceError("GallerexGetAsyncFloatArray", inArgs, defArgs);
        }

        /// <summary>
        /// Get a Float Param command to the drive. The result will be received by the callback function. Local only.
        /// NOTE: This cannot be called from the motion complete callback because it has to use the connection thread.
        /// </summary>
        /// <param name="cCmd">command name, exactly 2 characters long</param>
        public void GallerexGetAsyncFloatParam(byte[] cCmd)
        {
            InterCmdArgsIN inArgs = new InterCmdArgsIN(000);
            inArgs.AxisReference = axisRef;
            inArgs.AxisName = this.AxisName;

            if (cCmd == null || cCmd.Length < 2)
            {
                MMCException.Throw(this.hndl, "GallerexCallAsync Exception",
                    inArgs.CommandID,
                    MMCConnection.GetDestinationAddress(this.hndl),
                    inArgs.AxisName,
                    inArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK, (int)0, inArgs.DataOut(), null);
            }

            char[] charName = { (char)cCmd[0], (char)cCmd[1] };
            string name = new String(charName).ToUpper();
            inArgs.COB_ID = (ushort)(CanValues.PDO2_tx | DriveID);
            // Same four-byte layout as the array get, but with index zero.
            inArgs.CmdLength = (byte)(4);
            inArgs.pData[0] = (byte)charName[0];
            inArgs.pData[1] = (byte)charName[1];
            inArgs.pData[2] = (byte)0;
            inArgs.pData[3] = (byte)0;
            // The fourth byte carries 0x80 here as well, so a parameter get sends the same bytes
            // as an array get for index 0.
            inArgs.pData[3] |= 0x80;

            inArgs.CmdType = INTERP_CMD_TYPE.INTERP_CMD_TYPE_GET;

            IOutParam outArgs = new DefaultOutputArgs();
            try
            {
                this.SendMessage(inArgs, ref outArgs);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            DefaultOutputArgs defArgs = outArgs as DefaultOutputArgs;
            if (defArgs == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(this.hndl, "GallerexGetAsyncFloatParam Exception",
                    inArgs.CommandID,
                    MMCConnection.GetDestinationAddress(this.hndl),
                    inArgs.AxisName,
                    inArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK, (int)0, inArgs.DataOut(), null);
            }

            this.CheckDeviceError("GallerexGetAsyncFloatParam", inArgs, defArgs);
        }

        #endregion
    }
}

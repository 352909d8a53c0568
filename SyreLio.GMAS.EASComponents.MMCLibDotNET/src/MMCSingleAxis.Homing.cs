using System;
using System.Linq;

using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public partial class MMCSingleAxis : MMCNode, IMMCSingleAxis
    {
        #region Methods

        /// <summary>
        /// Get double parameters array from axis. 
        /// </summary>
        /// <param name="parameterNumber">Parameter number</param>
        /// <param name="firstIndex">Parameter first index</param>
        /// <param name="paramsCount">Number of parameters</param>
        public double[] GetDoubleParametersArray(uint parameterNumber, int firstIndex, int paramsCount)
        {
            double[] dRet = null;
            // Invalid input returns null instead of throwing, so callers must check the result. A
            // negative firstIndex or a count below one gives null, never an empty array.
            if (firstIndex >= 0 && paramsCount >= 1)
            {
                // Parameters travel in batches of at most five per device call. For paramsCount
                // 12, nTmp is 2 and three calls are made, reading 5, 5 and then 2 values.
                int nTmp = paramsCount % 5;
                int nNumMMCCalls =
                        nTmp > 0 ?
                            paramsCount / 5 + 1 :
                            paramsCount / 5;

                dRet = new double[paramsCount];

                for (int i = 0; i < nNumMMCCalls; i++)
                {
                    double[] dbValues;
                    ReadGroupParametersArgs[] stArgs;

                    byte bLength;
                    // Only the last call is shorter, and only when the count is not a multiple of
                    // five. With paramsCount 10, nTmp is 0 and both calls read a full five.
                    if ((nTmp > 0) && (i == (nNumMMCCalls - 1)))
                    {
                        dbValues = new double[nTmp];
                        stArgs = new ReadGroupParametersArgs[nTmp];
                        // The cast cannot overflow because nTmp is always between 1 and 4 here.
                        bLength = (Byte)nTmp;
                    }
                    else
                    {
                        dbValues = new double[5];
                        stArgs = new ReadGroupParametersArgs[5];
                        bLength = 5;
                    }

                    for (int j = 0; j < bLength; j++)
                    {
                        stArgs[j] = new ReadGroupParametersArgs();
                        stArgs[j].usAxisRef = axisRef;
                        stArgs[j].uiParameterNumber = parameterNumber;
                        // The device index is the caller's firstIndex plus the position in the
                        // overall run. With firstIndex 10, the third batch (i = 2) and j = 1 read
                        // index 21.
                        stArgs[j].iParameterIndex = firstIndex + i * 5 + j;
                    }

                    byte bRetCnt = 0;
                    // The batch length passed must match the size of both arrays, or the group
                    // read and the copy below would disagree.
                    ReadGroupParameters(stArgs, bLength, ref dbValues, ref bRetCnt);

                    // Each batch lands at offset i * 5 in the result, so batches fill the array in
                    // order without overlap. For the final short batch, only bLength values are
                    // copied.
                    Array.Copy(dbValues, 0, dRet, i * 5, bLength);
                }
            }
            // The result is null when the input check above failed. Otherwise it holds exactly
            // paramsCount values.
            return dRet;
        }

        /// <summary>
        /// Set double parameters array to axis. 
        /// </summary>
        /// <param name="parameterNumber">Parameter number</param>
        /// <param name="firstIndex">Parameter first index</param>
        /// <param name="paramsCount">Number of parameters</param>
        /// <param name="arr">Array for sending</param>
        public void SetDoubleParametersArray(UInt32 parameterNumber, int firstIndex, int paramsCount, double[] arr)
        {
            // Unlike the getter, invalid input throws. arr may be longer than paramsCount; only
            // its first paramsCount entries are sent.
            if (firstIndex < 0 || paramsCount < 1 || arr == null || arr.Length < paramsCount)
            {
                throw new ApplicationException("SetDoubleParametersArray invalid input data");
            }

            // The same batching as the getter applies. Writes go out in groups of at most five,
            // with the remainder in the last group; 7 values become calls of 5 and 2.
            int nTmp = paramsCount % 5;
            int nNumMMCCalls =
                    nTmp > 0 ?
                        paramsCount / 5 + 1 :
                        paramsCount / 5;

            for (int i = 0; i < nNumMMCCalls; i++)
            {
                byte bLength;
                GroupParametersArgs[] stArgs;

                if ((nTmp > 0) && (i == (nNumMMCCalls - 1)))
                {
                    stArgs = new GroupParametersArgs[nTmp];
                    bLength = (Byte)nTmp;
                }
                else
                {
                    stArgs = new GroupParametersArgs[5];
                    bLength = 5;
                }

                for (int j = 0; j < bLength; j++)
                {
                    // nIndex is zero-based within arr, while the device index below is shifted by
                    // firstIndex. Keep the two apart when changing the loop.
                    int nIndex = i * 5 + j;
                    stArgs[j] = new GroupParametersArgs();
                    stArgs[j].usAxisRef = axisRef;
                    // The unsigned parameter number is cast to int because this argument type
                    // stores it as int.
                    stArgs[j].iParameterNumber = (int)parameterNumber;
                    stArgs[j].iParameterIndex = firstIndex + nIndex;
                    stArgs[j].dbValue = arr[nIndex];
                }

                // Each batch is written immediately and on its own. If a later batch throws,
                // earlier batches are already applied on the device and are not rolled back.
                WriteGroupParametersImmediate(stArgs, bLength);
            }
        }

        /// <summary>
        ///  Read the SYNC time in IS mode in milliseconds
        /// </summary>
        public UInt16 GetSyncTime()
        {
            GetSyncTimeArgsIN inParam = new GetSyncTimeArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            inParam.dummy = 1;
            IOutParam outParam = new GetSyncTimeArgsOUT();
            try
            {
                // A transport or library failure surfaces as MMCException. The Last* fields are
                // set from it before rethrowing, so callers can inspect the failure afterwards.
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException e)
            {
                LastLibraryError = e.LibraryError;
                LastError = e.MMCError;
                LastStatus = e.Status;
                throw e;
            }

            // The "as" cast gives null if the reply is not of the expected type. That case is
            // reported as a library data error with device error NC_OK and status 0.
            GetSyncTimeArgsOUT _outParam = outParam as GetSyncTimeArgsOUT;
            if (_outParam == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "GetSyncTime Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
            }

            // A non-zero ErrorID means the device itself rejected the command. LastLibraryError is
            // NoError here because the library round trip succeeded.
            if (_outParam.ErrorID != 0)
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)_outParam.ErrorID;
                LastStatus = _outParam.Status;
                MMCException.Throw(
                    hndl,
                    "GetSyncTime Exception",
                    inParam.CommandID,
                    MMCConnection.GetDestinationAddress(hndl),
                    inParam.AxisName,
                    inParam.AxisReference,
                    LibraryErrors.NoError,
                    (MMCErrors)_outParam.ErrorID,
                    _outParam.Status,
                    inParam.DataOut());
            }

            // The sync time is only returned after both the reply type and the device error code
            // have passed their checks.
            return _outParam.SYNCTime;
        }

        /// <summary>
        /// This command commands the axis to perform a controlled stop.
        /// </summary>
        /// <param name="fDeceleration">Deceleration to be applied in the movement function.</param>
        /// <param name="fJerk">Jerk to be applied in the movement function.</param>
        /// <param name="eBufferMode">Determine how the command should be executed in remation to other axis motion commands</param>
        public void Halt(float fDeceleration, float fJerk, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            HaltArgsIN inParam = new HaltArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            inParam.Deceleration = fDeceleration;
            inParam.BufferMode = eBufferMode;
            inParam.Jerk = fJerk;
            // Execute is set to 1 so the halt takes effect on this call.
            inParam.Execute = 1;

            IOutParam outParam = new DefaultOutputFBArgs();
            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException e)
            {
                LastLibraryError = e.LibraryError;
                LastError = e.MMCError;
                LastStatus = e.Status;
                throw e;
            }
            // This is the same reply-type check as the other commands; a wrong type is recorded as
            // a data error before throwing.
            DefaultOutputFBArgs _outParam = outParam as DefaultOutputFBArgs;
            if (_outParam == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "GetSyncTime Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
            }

            // CheckDeviceError decides whether the device result is raised as an error. Halt
            // returns nothing, so that check is the only outcome the caller gets.
            CheckDeviceError("Halt", inParam, _outParam);
        }

        /// <summary>
        /// This command commands the axis to perform a controlled stop.
        /// </summary>
        /// <param name="fDeceleration">Deceleration to be applied in the movement function.</param>
        /// <param name="eBufferMode">Determine how the command should be executed in remation to other axis motion commands</param>
        public void Halt(float fDeceleration, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // The stored Jerk property is used, narrowed to float, because this overload takes no
            // jerk argument.
            Halt(fDeceleration, (float)Jerk, eBufferMode);
        }

        /// <summary>
        /// This command commands the axis to perform a controlled stop.
        /// </summary>
        /// <param name="eBufferMode">Determine how the command should be executed in remation to other axis motion commands</param>
        public void Halt(MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // The stored Deceleration and Jerk properties are used, both narrowed from their
            // property values to float.
            Halt((float)Deceleration, (float)Jerk, eBufferMode);
        }

        /// <summary>
        /// Execute homing procedure.
        /// The method set properties in class and calls Home method without parameters.
        /// </summary>
        /// <param name="stHomeParams">Homing parameters</param>
        /// <param name="sErrorID">Function block error</param>
        /// <param name="uiHndl">Not in use</param>
        /// <returns>0 - if success another value - error code</returns>
        public short Home(HomeParams stHomeParams, ref short sErrorID, ref UInt32 uiHndl)
        {
            // The homing parameters are stored on the object first. Later calls to the
            // parameterless Home therefore reuse them.
            SetDefaultHomeParams(stHomeParams);
            return Home(ref sErrorID, ref uiHndl);
        }

        /// <summary>
        /// Execute homing procedure with default that were set in parameters or properties.
        /// </summary>
        /// <param name="sErrorID">Function block error</param>
        /// <param name="uiHndl">Not in use</param>
        /// <returns>0 - if success another value - error code</returns>
        public short Home(ref short sErrorID, ref UInt32 uiHndl)
        {
            // Every field comes from the object's Home* properties. Set them, or call the overload
            // taking HomeParams, before using this overload.
            HomeArgsIN inParam = new HomeArgsIN();
            inParam.HomingMode = HomingMode;
            inParam.Position = HomePosition;
            // The velocity, acceleration and limits are narrowed to float because the command
            // fields are float.
            inParam.Velocity = (float)HomeVelocity;
            inParam.Acceleration = (float)HomeAcceleration;
            inParam.DistanceLimit = (float)HomeDistanceLimit;
            inParam.TorqueLimit = (float)HomeTorqueLimit;
            inParam.TimeLimit = HomeTimeLimit;
            inParam.Direction = HomeDirection;
            inParam.SwitchMode = HomeSwitchMode;
            inParam.BufferMode = HomeBufferedMode;
            inParam.Execute = HomeExecute;
            return HomeInner(inParam, ref sErrorID, ref uiHndl);
        }

        /// <summary>
        /// Execute homing procedure.
        /// </summary>
        public short Home(
            MMC_HOME_MODE_ENUM eHomingMode,
            Double dHomePosition,
            float fHomeVelocity,
            float fHomeAcceleration,
            float fHomeDistanceLimit,
            float fHomeTorqueLimit,
            UInt32 nHomeTimeLimit,
            MC_HOME_DIRECTION_ENUM eHomeDirection,
            MC_SWITCH_MODE_ENUM eHomeSwitchMode,
            MC_BUFFERED_MODE_ENUM eHomeBufferedMode,
            byte homeExecute,
            ref short sErrorID,
            ref UInt32 uiHndl)
        {
            HomeArgsIN inParam = new HomeArgsIN();
            inParam.HomingMode = eHomingMode;
            inParam.Position = dHomePosition;
            inParam.Velocity = fHomeVelocity;
            inParam.Acceleration = fHomeAcceleration;
            inParam.DistanceLimit = fHomeDistanceLimit;
            inParam.TorqueLimit = fHomeTorqueLimit;
            inParam.TimeLimit = nHomeTimeLimit;
            inParam.Direction = eHomeDirection;
            inParam.SwitchMode = eHomeSwitchMode;
            inParam.BufferMode = eHomeBufferedMode;
            inParam.Execute = homeExecute;

            return HomeInner(inParam, ref sErrorID, ref uiHndl);
        }

        private short HomeInner(HomeArgsIN inParam, ref short sErrorID, ref UInt32 uiHndl)
        {
            // The axis name and reference are filled in here, so all Home overloads address this
            // axis without setting them themselves.
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            IOutParam outParam = new DefaultOutputFBArgs();
            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException e)
            {
                LastLibraryError = e.LibraryError;
                LastError = e.MMCError;
                LastStatus = e.Status;
                throw e;
            }

            DefaultOutputFBArgs _outParam = outParam as DefaultOutputFBArgs;
            if (_outParam == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "Home Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
            }

            // The reference outputs are assigned only after CheckDeviceError returns. If it
            // throws, sErrorID and uiHndl keep the caller's values.
            CheckDeviceError("Home", inParam, _outParam);

            sErrorID = _outParam.ErrorID;
            uiHndl = _outParam.Hndl;
            // The return value equals the value written to sErrorID.
            return _outParam.ErrorID;
        }

        /// <summary>
        /// Get data from data members of the class and start homing DS402
        /// </summary>
        public void HomeDS402() { HomeDS402(HomingMethod, HomePosition, (float)HomeVelocity, (float)HomeAcceleration, (float)HomeDistanceLimit, (float)HomeTorqueLimit, HomeTimeLimit, HomeBufferedMode, 0x01); }

        /// <summary>
        /// Get data from parameters structure and start homing DS402
        /// </summary>
        /// <param name="HomeDS402Params">Parameters structure</param>
        public void HomeDS402(MMC_HOMEDS402Params HomeDS402Params)
        {
            // This overload passes the structure's fields through one by one, including its own
            // execute byte.
            HomeDS402(HomeDS402Params.uiHomingMethod, HomeDS402Params.dbPosition, HomeDS402Params.fVelocity,
                HomeDS402Params.fAcceleration, HomeDS402Params.fDistanceLimit, HomeDS402Params.fTorqueLimit, HomeDS402Params.uiTimeLimit,
                HomeDS402Params.eBufferMode, HomeDS402Params.ucExecute);
        }

        /// <summary>
        /// Start homing DS402
        /// </summary>
        /// <param name="nHomingMethod">Homing method</param>
        /// <param name="dHomePosition">Home position</param>
        /// <param name="fHomeVelocity">Home velocity</param>
        /// <param name="fHomeAcceleration">Home acceleration</param>
        /// <param name="fHomeDistanceLimit">Home distance limit</param>
        /// <param name="fHomeTorqueLimit">Home torque limit</param>
        /// <param name="nHomeTimeLimit">Home time limit</param>
        /// <param name="eHomeBufferedMode">Home buffered mode</param>
        /// <param name="execute">Execute command</param>
        public void HomeDS402(
            int nHomingMethod,
            Double dHomePosition,
            float fHomeVelocity,
            float fHomeAcceleration,
            float fHomeDistanceLimit,
            float fHomeTorqueLimit,
            UInt32 nHomeTimeLimit,
            MC_BUFFERED_MODE_ENUM eHomeBufferedMode,
            byte execute)
        {
            HomeDS402ArgsIN inParam = new HomeDS402ArgsIN();

            inParam.HomingMethod = nHomingMethod;
            inParam.Position = dHomePosition;
            inParam.Velocity = fHomeVelocity;
            inParam.Acceleration = fHomeAcceleration;
            inParam.DistanceLimit = fHomeDistanceLimit;
            inParam.TorqueLimit = fHomeTorqueLimit;
            inParam.TimeLimit = nHomeTimeLimit;
            inParam.BufferMode = eHomeBufferedMode;
            inParam.Execute = execute;
            // Axis identity is added inside HomeDS402Inner, so every HomeDS402 overload shares the
            // same send and error path.
            HomeDS402Inner(inParam);
        }

        /// <summary>
        /// Handle homing DS402 command
        /// </summary>
        /// <param name="inParam">Homing arguments input</param>
        private void HomeDS402Inner(HomeDS402ArgsIN inParam)
        {
            // The axis name and reference are set here, after the caller filled the motion fields.
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            IOutParam outParam = new DefaultOutputFBArgs();
            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException e)
            {
                LastLibraryError = e.LibraryError;
                LastError = e.MMCError;
                LastStatus = e.Status;
                throw e;
            }

            DefaultOutputFBArgs _outParam = outParam as DefaultOutputFBArgs;
            if (_outParam == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "Home DS402 Exception",
                                        inParam.CommandID,
                                        MMCConnection.GetDestinationAddress(hndl),
                                        inParam.AxisName,
                                        inParam.AxisReference,
                                        LibraryErrors.MMC_LIB_DATA_ERR,
                                        MMCErrors.NC_OK, 0,
                                        inParam.DataOut());
            }

            // The error label passed here names this command in any raised error.
            CheckDeviceError("Home DS402", inParam, _outParam);
        }

        /// <summary>
        /// Execute the homing procedure according to the values supplied in the arguments
        /// </summary>
        /// <param name="position">Target Home position</param>
        /// <param name="detectionVelocityLimit">Maximum allowed velocity at home detection</param>
        /// <param name="accelearation">Used for acceleration and deceleration, if set to zero, default is used</param>
        /// <param name="velocityHigh">Used for homing sequences</param>
        /// <param name="velocityLow">Used for homing sequences</param>
        /// <param name="distanceLimit">Distance error threshold for homing, if set to zero, default is used</param>
        /// <param name="torqueLimit">Torque threshold level for failure termination</param>
        /// <param name="bufferedMode">Blending of motion profiles</param>
        /// <param name="homengMethod">Value that represents standard homing operation</param>
        /// <param name="timeLimit">Total allowed time to complete homing procedure</param>
        /// <param name="detectionTimeLimit">Timeout to wait for the homing procedure to start working</param>
        /// <param name="execute">Execute the command</param>
        /// <param name="spare">State variable</param>
        public void HomeDS402Ex(double position, double detectionVelocityLimit, float accelearation,
        float velocityHigh, float velocityLow, float distanceLimit, float torqueLimit,
            MC_BUFFERED_MODE_ENUM bufferedMode, int homengMethod, uint timeLimit, uint detectionTimeLimit,
            byte execute, byte[] spare)
        {
            HomeDS402ExArgsIN inParam = new HomeDS402ExArgsIN();

            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            inParam.Position = position;
            inParam.DetectionVelocityLimit = detectionVelocityLimit;
            inParam.Acceleration = accelearation;
            inParam.VelocityHigh = velocityHigh;
            inParam.VelocityLow = velocityLow;
            inParam.DistanceLimit = distanceLimit;
            inParam.TorqueLimit = torqueLimit;
            inParam.BufferedMode = bufferedMode;
            inParam.HomingMethod = homengMethod;
            inParam.TimeLimit = timeLimit;
            inParam.DetectionTimeLimit = detectionTimeLimit;
            inParam.Execute = execute;
            // Spare is passed through as given; this method neither sizes nor checks it.
            inParam.Spare = spare;

            IOutParam outParam = new DefaultOutputFBArgs();

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException e)
            {
                LastLibraryError = e.LibraryError;
                LastError = e.MMCError;
                LastStatus = e.Status;
                throw e;
            }

            DefaultOutputFBArgs _outParam = outParam as DefaultOutputFBArgs;

            if (_outParam == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "Home DS402Ex Exception",
                    inParam.CommandID,
                    MMCConnection.GetDestinationAddress(hndl),
                    inParam.AxisName, inParam.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK, 0,
                    inParam.DataOut());
            }

            // The method returns nothing, so device errors reach the caller only through
            // CheckDeviceError.
            CheckDeviceError("Home DS402Ex", inParam, _outParam);

        }

        /// <summary> 
        /// This command commands axis to implement a continuous moevment in absolute terms.
        /// </summary>
        /// <param name="dPosition">Is to be interpreted by the axis as a simple numeric axis 
        /// position. The resulting axis motion depends on how the axis is setup internally.</param>
        /// <param name="eBufferMode">Determine how the command should be executed in remation to other axis motion commands</param>
        /// <returns>Returns a response of error code of executing with Asynchronous Operation (0 = success).</returns>
        public int MoveAbsoluteRepetitive(Double dPosition, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // HomeBufferedMode is also overwritten, so a later parameterless Home uses this buffer
            // mode. The move itself reads every other setting from the stored properties.
            HomeBufferedMode = eBufferMode;
            // The double properties are narrowed to float for this command's fields. Execute comes
            // from the stored property, not a fixed value.
            return MoveAbsoluteRepetitive(
                dPosition,
                (float)Velocity,
                (float)Acceleration,
                (float)Deceleration,
                (float)Jerk,
                ExecuteDelayMs,
                Direction,
                eBufferMode,
                Execute);
        }

        /// <summary>
        /// This command commands axis to implement a continuous moevment in absolute terms.
        /// </summary>
        /// <param name="dPosition">Is to be interpreted by the axis as a simple numeric axis 
        /// position. The resulting axis motion depends on how the axis is setup internally.</param>
        /// <param name="fVelocity">The requested velocity at which an axis has to move.</param>
        /// <param name="fAcceleration">Acceleration to be applied in the movement function.</param>
        /// <param name="fDeceleration">Deceleration to be applied in the movement function.</param>
        /// <param name="fJerk">Jerk to be applied in the movement function.</param>
        /// <param name="uiExecDelayMs">Time delay to the start of the movement.</param>
        /// <param name="direction">Optional direction to use in MoveRepetitive commands.</param>
        /// <param name="eBufferMode">Determine how the command should be executed in remation to other axis motion commands</param>
        /// <returns>Returns a response of error code of executing with Asynchronous Operation (0 = success).</returns>
        public int MoveAbsoluteRepetitive(
            Double dPosition,
            float fVelocity,
            float fAcceleration,
            float fDeceleration,
            float fJerk,
            UInt32 uiExecDelayMs,
            MC_DIRECTION_ENUM direction,
            MC_BUFFERED_MODE_ENUM eBufferMode,
            byte execute)
        {
            // The axis identity is set in the initializer, before the motion fields.
            MoveAbsoluteRepetitiveArgsIN inParam = new MoveAbsoluteRepetitiveArgsIN()
            {
                AxisName = AxisName,
                AxisReference = AxisReference
            };
            inParam.Position = dPosition;
            inParam.Velocity = fVelocity;
            inParam.BufferMode = eBufferMode;
            inParam.Acceleration = fAcceleration;
            inParam.Deceleration = fDeceleration;
            inParam.Jerk = fJerk;
            inParam.Direction = direction;
            inParam.ExecDelayMs = uiExecDelayMs;
            inParam.Execute = execute;

            IOutParam outParam = new DefaultOutputFBArgs();
            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException e)
            {
                LastLibraryError = e.LibraryError;
                LastError = e.MMCError;
                LastStatus = e.Status;
                throw e;
            }

            DefaultOutputFBArgs _outParam = outParam as DefaultOutputFBArgs;
            if (_outParam == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "MoveAbsoluteRepetitive Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
            }

            CheckDeviceError("MoveAbsoluteRepetitive", inParam, _outParam);

            // The device ErrorID is returned only after CheckDeviceError has let the result
            // through.
            return _outParam.ErrorID;
        }

        /// <summary>
        /// This command commands axis to implement a continuous moevment in absolute terms.
        /// </summary>
        /// <param name="dPosition">Is to be interpreted by the axis as a simple numeric axis 
        /// position. The resulting axis motion depends on how the axis is setup internally.</param>
        /// <param name="fVelocity">The requested velocity at which an axis has to move.</param>
        /// <param name="eBufferMode">Determine how the command should be executed in remation to other axis motion commands</param>
        /// <returns>Returns a response of error code of executing with Asynchronous Operation (0 = success).</returns>
        public int MoveAbsoluteRepetitive(
            Double dPosition,
            float fVelocity,
            MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // Velocity is stored on the object before delegating. The two-argument overload then
            // sends it along with the other stored settings.
            Velocity = fVelocity;
            return MoveAbsoluteRepetitive(dPosition, eBufferMode);
        }

        /// <summary>
        /// This command commands axis to implement a continuous moevment in absolute terms.
        /// </summary>
        /// <param name="dPosition">Is to be interpreted by the axis as a simple numeric axis 
        /// position. The resulting axis motion depends on how the axis is setup internally.</param>
        /// <param name="fVelocity">The requested velocity at which an axis has to move.</param>
        /// <param name="uiExecDelayMs">Time delay to the start of the movement</param>
        /// <param name="eBufferMode">Determine how the command should be executed in remation to other axis motion commands</param>
        /// <returns>Returns a response of error code of executing with Asynchronous Operation (0 = success).</returns>
        public int MoveAbsoluteRepetitive(
            Double dPosition,
            float fVelocity,
            UInt32 uiExecDelayMs,
            MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // This overload is a chain link. It stores ExecuteDelayMs, then the next overload
            // stores Velocity, and the last one sends everything from properties.
            ExecuteDelayMs = uiExecDelayMs;
            return MoveAbsoluteRepetitive(dPosition, fVelocity, eBufferMode);
        }

        /// <summary>
        /// This command commands axis to implement a continuous moevment in absolute terms.
        /// </summary>
        /// <param name="dPosition">Is to be interpreted by the axis as a simple numeric axis 
        /// position. The resulting axis motion depends on how the axis is setup internally.</param>
        /// <param name="fVelocity">The requested velocity at which an axis has to move.</param>
        /// <param name="fAcceleration">Acceleration to be applied in the movement function.</param>
        /// <param name="fDeceleration">Deceleration to be applied in the movement function.</param>
        /// <param name="fJerk">Jerk to be applied in the movement function.</param>
        /// <param name="uiExecDelayMs">Time delay to the start of the movement</param>
        /// <param name="direction">Optional direction to use in MoveRepetitive commands.</param>
        /// <param name="eBufferMode">Determine how the command should be executed in remation to other axis motion commands</param>
        /// <returns>Returns a response of error code of executing with Asynchronous Operation (0 = success).</returns>
        public int MoveAbsoluteRepetitive(
            Double dPosition,
            float fVelocity,
            float fAcceleration,
            float fDeceleration,
            float fJerk,
            UInt32 uiExecDelayMs,
            MC_DIRECTION_ENUM direction,
            MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // These values are stored as object state, not just sent. Later short overloads reuse
            // this acceleration, deceleration, jerk and direction.
            Acceleration = fAcceleration;
            Deceleration = fDeceleration;
            Jerk = fJerk;
            Direction = direction;
            return MoveAbsoluteRepetitive(dPosition, fVelocity, uiExecDelayMs, eBufferMode);
        }

        /// <summary>
        /// This command commands axis to implement a continuous movement in absolute terms with double values all parameters.
        /// </summary>
        /// <param name="dPosition">Is to be interpreted by the axis as a simple numeric axis 
        /// position. The resulting axis motion depends on how the axis is setup internally.</param>
        /// <param name="dVelocity">The requested velocity at which an axis has to move.</param>
        /// <param name="dAcceleration">Acceleration to be applied in the movement function.</param>
        /// <param name="dDeceleration">Deceleration to be applied in the movement function.</param>
        /// <param name="dJerk">Jerk to be applied in the movement function.</param>
        /// <param name="uiExecDelayMs">Time delay to the start of the movement.</param>
        /// <param name="direction">Optional direction to use in MoveRepetitive commands.</param>
        /// <param name="eBufferMode">Determine how the command should be executed in remation to other axis motion commands</param>
        /// <returns>Returns a response of error code of executing with Asynchronous Operation (0 = success).</returns>
        public int MoveAbsoluteRepetitiveEx(
            double dPosition,
            double dVelocity,
            double dAcceleration,
            double dDeceleration,
            double dJerk,
            UInt32 uiExecDelayMs,
            MC_DIRECTION_ENUM direction,
            MC_BUFFERED_MODE_ENUM eBufferMode,
            byte execute)
        {
            // This is the double-precision variant. Values are sent without narrowing to float.
            MoveAbsoluteRepetitiveExArgsIN inParam = new MoveAbsoluteRepetitiveExArgsIN()
            {
                AxisName = AxisName,
                AxisReference = AxisReference
            };
            inParam.Position = dPosition;
            inParam.Velocity = dVelocity;
            inParam.BufferMode = eBufferMode;
            inParam.Acceleration = dAcceleration;
            inParam.Deceleration = dDeceleration;
            inParam.Jerk = dJerk;
            inParam.Direction = direction;
            inParam.ExecDelayMs = uiExecDelayMs;
            inParam.Execute = execute;

            IOutParam outParam = new DefaultOutputFBArgs();
            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException e)
            {
                LastLibraryError = e.LibraryError;
                LastError = e.MMCError;
                LastStatus = e.Status;
                throw e;
            }

            DefaultOutputFBArgs _outParam = outParam as DefaultOutputFBArgs;
            if (_outParam == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "MoveAbsoluteRepetitiveEx Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
            }

            CheckDeviceError("MoveAbsoluteRepetitiveEx", inParam, _outParam);

            // Returns the device ErrorID once the error check has passed.
            return _outParam.ErrorID;
        }

        /// <summary>
        /// This command commands axis to implement a continuous movement in absolute terms with double values all parameters.
        /// </summary>
        /// <param name="dPosition">Is to be interpreted by the axis as a simple numeric axis 
        /// position. The resulting axis motion depends on how the axis is setup internally.</param>
        /// <param name="eBufferMode">Determine how the command should be executed in remation to other axis motion commands</param>
        /// <returns>Returns a response of error code of executing with Asynchronous Operation (0 = success).</returns>
        public int MoveAbsoluteRepetitiveEx(double dPosition, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // As in the float variant, HomeBufferedMode is overwritten here. The stored properties
            // are passed without a float cast.
            HomeBufferedMode = eBufferMode;
            return MoveAbsoluteRepetitiveEx(
                dPosition,
                Velocity,
                Acceleration,
                Deceleration,
                Jerk,
                ExecuteDelayMs,
                Direction,
                eBufferMode,
                Execute);
        }

        /// <summary>
        /// This command commands axis to implement a continuous movement in absolute terms with double values all parameters.
        /// </summary>
        /// <param name="dPosition">Is to be interpreted by the axis as a simple numeric axis 
        /// position. The resulting axis motion depends on how the axis is setup internally.</param>
        /// <param name="dVelocity">The requested velocity at which an axis has to move.</param>
        /// <param name="eBufferMode">Determine how the command should be executed in remation to other axis motion commands</param>
        /// <returns>Returns a response of error code of executing with Asynchronous Operation (0 = success).</returns>
        public int MoveAbsoluteRepetitiveEx(double dPosition, double dVelocity,
            MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // The velocity is stored on the object, so later Ex and non-Ex moves both use it.
            Velocity = dVelocity;
            return MoveAbsoluteRepetitiveEx(dPosition, eBufferMode);
        }

        /// <summary>
        /// This command commands axis to implement a continuous movement in absolute terms with double values all parameters.
        /// </summary>
        /// <param name="dPosition">Is to be interpreted by the axis as a simple numeric axis 
        /// position. The resulting axis motion depends on how the axis is setup internally.</param>
        /// <param name="dVelocity">The requested velocity at which an axis has to move.</param>
        /// <param name="uiExecDelayMs">Time delay to the start of the movement</param>
        /// <param name="eBufferMode">Determine how the command should be executed in remation to other axis motion commands</param>
        /// <returns>Returns a response of error code of executing with Asynchronous Operation (0 = success).</returns>
        public int MoveAbsoluteRepetitiveEx(double dPosition, double dVelocity,
            UInt32 uiExecDelayMs, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // ExecuteDelayMs is stored, then the call continues down the chain that finally sends
            // from properties.
            ExecuteDelayMs = uiExecDelayMs;
            return MoveAbsoluteRepetitiveEx(dPosition, dVelocity, eBufferMode);
        }

        /// <summary>
        /// This command commands axis to implement a continuous movement in absolute terms with double values all parameters.
        /// </summary>
        /// <param name="dPosition">Is to be interpreted by the axis as a simple numeric axis 
        /// position. The resulting axis motion depends on how the axis is setup internally.</param>
        /// <param name="dVelocity">The requested velocity at which an axis has to move.</param>
        /// <param name="dAcceleration">Acceleration to be applied in the movement function.</param>
        /// <param name="dDeceleration">Deceleration to be applied in the movement function.</param>
        /// <param name="dJerk">Jerk to be applied in the movement function.</param>
        /// <param name="uiExecDelayMs">Time delay to the start of the movement</param>
        /// <param name="direction">Optional direction to use in MoveRepetitive commands.</param>
        /// <param name="eBufferMode">Determine how the command should be executed in remation to other axis motion commands</param>
        /// <returns>Returns a response of error code of executing with Asynchronous Operation (0 = success).</returns>
        public int MoveAbsoluteRepetitiveEx(double dPosition, double dVelocity,
            double dAcceleration, double dDeceleration, double dJerk, UInt32 uiExecDelayMs, MC_DIRECTION_ENUM direction,
            MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // Acceleration, deceleration, jerk and direction persist on the object for subsequent
            // moves.
            Acceleration = dAcceleration;
            Deceleration = dDeceleration;
            Jerk = dJerk;
            Direction = direction;
            return MoveAbsoluteRepetitiveEx(dPosition, dVelocity, uiExecDelayMs, eBufferMode);
        }

        /// <summary>
        /// This command commands axis to implement a continuous moevment in relative terms.
        /// </summary>
        /// <param name="dDistance">Is to be interpreted by the axis as a simple numeric distance.
        /// The resulting axis motion depends on how the axis is setup internally - e.g. in what
        /// direction or with what scale.</param>
        /// <param name="eBufferMode">Determine how the command should be executed in remation to other axis motion commands</param>
        /// <returns>Returns a response of error code of executing with Asynchronous Operation (0 = success).</returns>
        public int MoveAdditiveRepetitive(Double dDistance, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // HomeBufferedMode is overwritten, and the stored properties are narrowed to float for
            // the relative move.
            HomeBufferedMode = eBufferMode;
            return MoveAdditiveRepetitive(
                dDistance,
                (float)Velocity,
                (float)Acceleration,
                (float)Deceleration,
                (float)Jerk,
                ExecuteDelayMs,
                Direction,
                eBufferMode,
                Execute);
        }

        /// <summary>
        /// This command commands axis to implement a continuous moevment in relative terms.
        /// </summary>
        /// <param name="dDistance">Is to be interpreted by the axis as a simple numeric distance.
        /// The resulting axis motion depends on how the axis is setup internally - e.g. in what
        /// direction or with what scale.</param>
        /// <param name="fVelocity">The requested velocity at which an axis has to move.</param>
        /// <param name="fAcceleration">Acceleration to be applied in the movement function.</param>
        /// <param name="fDeceleration">Deceleration to be applied in the movement function.</param>
        /// <param name="fJerk">Jerk to be applied in the movement function.</param>
        /// <param name="direction">Optional direction to use in MoveRepetitive commands.</param>
        /// <param name="eBufferMode">Determine how the command should be executed in remation to other axis motion commands</param>
        /// <returns>Returns a response of error code of executing with Asynchronous Operation (0 = success).</returns>
        public int MoveAdditiveRepetitive(
            Double dDistance,
            float fVelocity,
            float fAcceleration,
            float fDeceleration,
            float fJerk,
            UInt32 uiExecDelayMs,
            MC_DIRECTION_ENUM direction,
            MC_BUFFERED_MODE_ENUM eBufferMode,
            byte execute)
        {
            // The axis identity is set in the initializer; the distance is relative to the current
            // position as the axis interprets it.
            MoveAdditiveRepetitiveArgsIN inParam = new MoveAdditiveRepetitiveArgsIN()
            {
                AxisName = AxisName,
                AxisReference = AxisReference
            };
            inParam.Distance = dDistance;
            inParam.Velocity = fVelocity;
            inParam.Acceleration = fAcceleration;
            inParam.Deceleration = fDeceleration;
            inParam.Jerk = fJerk;
            inParam.ExecDelayMs = uiExecDelayMs;
            inParam.Direction = direction;
            inParam.BufferMode = eBufferMode;
            inParam.Execute = execute;

            IOutParam outParam = new DefaultOutputFBArgs();
            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException e)
            {
                LastLibraryError = e.LibraryError;
                LastError = e.MMCError;
                LastStatus = e.Status;
                throw e;
            }

            DefaultOutputFBArgs _outParam = outParam as DefaultOutputFBArgs;
            if (_outParam == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "MoveAdditiveRepetitive Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
            }

            CheckDeviceError("MoveAdditiveRepetitive", inParam, _outParam);

            // Returns the device ErrorID once CheckDeviceError has accepted the reply.
            return _outParam.ErrorID;
        }

        /// <summary>
        /// This command commands axis to implement a continuous moevment in relative terms.
        /// </summary>
        /// <param name="dDistance">Is to be interpreted by the axis as a simple numeric distance.
        /// The resulting axis motion depends on how the axis is setup internally - e.g. in what
        /// direction or with what scale.</param>
        /// <param name="fVelocity">The requested velocity at which an axis has to move.</param>
        /// <param name="eBufferMode">Determine how the command should be executed in remation to other axis motion commands</param>
        /// <returns>Returns a response of error code of executing with Asynchronous Operation (0 = success).</returns>
        public int MoveAdditiveRepetitive(
            Double dDistance,
            float fVelocity,
            MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // Velocity is stored first, so the two-argument overload picks it up along with the
            // other stored values.
            Velocity = fVelocity;
            return MoveAdditiveRepetitive(dDistance, eBufferMode);
        }

        /// <summary>
        /// This command commands axis to implement a continuous moevment in relative terms.
        /// </summary>
        /// <param name="dDistance">Is to be interpreted by the axis as a simple numeric distance.
        /// The resulting axis motion depends on how the axis is setup internally - e.g. in what
        /// direction or with what scale.</param>
        /// <param name="fVelocity">The requested velocity at which an axis has to move.</param>
        /// <param name="uiExecDelayMs">Time delay to the start of the movement</param>
        /// <param name="eBufferMode">Determine how the command should be executed in remation to other axis motion commands</param>
        /// <returns>Returns a response of error code of executing with Asynchronous Operation (0 = success).</returns>
        public int MoveAdditiveRepetitive(
            Double dDistance,
            float fVelocity,
            UInt32 uiExecDelayMs,
            MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // ExecuteDelayMs is stored before continuing down the overload chain.
            ExecuteDelayMs = uiExecDelayMs;
            return MoveAdditiveRepetitive(dDistance, fVelocity, eBufferMode);
        }

        /// <summary>
        /// This command commands axis to implement a continuous moevment in relative terms.
        /// </summary>
        /// <param name="dDistance">Is to be interpreted by the axis as a simple numeric distance.
        /// The resulting axis motion depends on how the axis is setup internally - e.g. in what
        /// direction or with what scale.</param>
        /// <param name="fVelocity">The requested velocity at which an axis has to move.</param>
        /// <param name="fAcceleration">Acceleration to be applied in the movement function.</param>
        /// <param name="fDeceleration">Deceleration to be applied in the movement function.</param>
        /// <param name="fJerk">Jerk to be applied in the movement function.</param>
        /// <param name="uiExecDelayMs">Time delay to the start of the movement</param>
        /// <param name="direction">Optional direction to use in MoveRepetitive commands.</param>
        /// <param name="eBufferMode">Determine how the command should be executed in remation to other axis motion commands</param>
        /// <returns>Returns a response of error code of executing with Asynchronous Operation (0 = success).</returns>
        public int MoveAdditiveRepetitive(
            Double dDistance,
            float fVelocity,
            float fAcceleration,
            float fDeceleration,
            float fJerk,
            UInt32 uiExecDelayMs,
            MC_DIRECTION_ENUM direction,
            MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // These settings persist on the object and apply to later short-form moves as well.
            Acceleration = fAcceleration;
            Deceleration = fDeceleration;
            Jerk = fJerk;
            Direction = direction;
            return MoveAdditiveRepetitive(dDistance, fVelocity, uiExecDelayMs, eBufferMode);
        }

        #endregion
    }
}

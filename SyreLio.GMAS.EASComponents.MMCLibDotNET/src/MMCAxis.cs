using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;
using System.Threading;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Represents an MMC Axis
    /// </summary>
    public abstract class MMCAxis : IMMCAxis
    {
        #region Internal Varibles

        public const int SendSyncMessageTimeout = 1000;

        protected int hndl;
        protected ushort driveRef = 65535; // 65535 means no drive Reference
        protected ushort axisRef;
        protected ushort driveID;
        protected SingleAxisCBFunc _syncCallbackFunction;
        protected ManualResetEvent _eventWaitHandle;
        protected MMC_CAN_REPLY_DATA_OUT _replyCallbackData;
        protected bool IsNewReply;

        protected static Object _syncSendLockObj;

        private bool isValid = true;

        #endregion Internal Varibles

        #region Constructors
        /// <summary>
        /// MMC Axis Constructor
        /// </summary>
        protected MMCAxis()
        {
            StopEvent = new ManualResetEvent(false);
            // The delegate is created once and kept in a field, so the same instance is handed to
            // every synchronous send for this axis.
            _syncCallbackFunction = new SingleAxisCBFunc(MMCAxisSyncCallback);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// This runs when a CAN reply arrives for a synchronous send.
        /// </summary>
        private void MMCAxisSyncCallback(MMC_CAN_REPLY_DATA_OUT data)
        {
            // IsNewReply only ever becomes true here; nothing in this class clears it.
            IsNewReply = true;
            // The reply is copied into a new object, so LastCANReplyData does not refer to the
            // instance handed to the callback.
            _replyCallbackData = new MMC_CAN_REPLY_DATA_OUT(data);
        }
        #endregion
        #region Protected Methods

        protected void GetAxisByName(ref ushort axisReference)
        {
            GetAxisByNameIN inArgs = new GetAxisByNameIN();
            inArgs.Init(axisNameBArr);
            IOutParam outArgs = new GetAxisByNameOUT();
            GetAxisByNameOUT args;
            try
            {
                MMCConnection.SendMessage(hndl, inArgs, ref outArgs);
            }
            catch(MMCException ex)
            {
                // A transport failure during lookup invalidates the axis. Later SendMessage calls
                // are then refused until a lookup succeeds.
                IsValid = false;
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                // The error details are recorded on the connection before the exception is
                // rethrown, so callers can read LastError after catching it.
                throw ex;
            }
            args = outArgs as GetAxisByNameOUT;
            // A reply of the wrong type is reported as MMC_LIB_DATA_ERR with NC_OK and status 0,
            // which keeps it distinct from a controller-reported error.
            if (args == null)
            {
                IsValid = false;
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "Get Axis By Name Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), inArgs.AxisName, inArgs.AxisReference,
                                   LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inArgs.DataOut());
            }
            else
            {
                // Any nonzero ErrorID from the controller fails the lookup, whatever its sign; the
                // warnings setting is not consulted.
                if (args.ErrorID != 0)
                {
                    IsValid = false;
                    LastLibraryError = LibraryErrors.NoError;
                    LastError = (MMCErrors)args.ErrorID;
                    LastStatus = args.Status;
                    MMCException.Throw(hndl, "Get Axis By Name Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), inArgs.AxisName, inArgs.AxisReference,
                                       LibraryErrors.NoError, (MMCErrors)args.ErrorID, args.Status, inArgs.DataOut());
                }
                else
                {
                    IsValid = true;
                    // axisReference is written only on success. On every failure path the caller's
                    // value is left unchanged.
                    axisReference = args.AxisIdx;
                }
            }
        }

        /// <summary>
        /// Gets group axis refference by name
        /// </summary>
        /// <param name="axisReference"></param>
        protected void GetGroupByName(ref ushort axisReference)
        {
            GetGroupByNameIN inArgs = new GetGroupByNameIN();
            inArgs.Init(axisNameBArr);
            // The group lookup reuses the axis-lookup reply type, so the same AxisIdx field
            // carries the group reference.
            IOutParam outArgs = new GetAxisByNameOUT(); // new is OK
            GetAxisByNameOUT args;
            try
            {
                MMCConnection.SendMessage(hndl, inArgs, ref outArgs);
            }
            catch (MMCException ex)
            {
                IsValid = false;
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }
            args = outArgs as GetAxisByNameOUT;
            if (args == null)
            {
                IsValid = false;
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "Get Group By Name Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), inArgs.AxisName, inArgs.AxisReference,
                                   LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inArgs.DataOut());
            }
            // A nonzero ErrorID fails the group lookup regardless of the warnings setting.
            if (args.ErrorID != 0)
            {
                IsValid = false;
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)args.ErrorID;
                LastStatus = args.Status;
                MMCException.Throw(hndl, "Get Group By Name Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), inArgs.AxisName, inArgs.AxisReference,
                                   LibraryErrors.NoError, (MMCErrors)args.ErrorID, args.Status, inArgs.DataOut());
            }
            // IsValid is restored only when the group lookup succeeds.
            IsValid = true;
            axisReference = args.AxisIdx;
        }

        /// <summary>
        /// Gets the axis driveID by reading parameter 5
        /// </summary>
        /// <param name="id"></param>
        protected void GetDriveID(ref ushort id)
        {
            ReadBoolParametrIN inArgs = new ReadBoolParametrIN();
            inArgs.AxisName = AxisName;
            // DriveReference keeps 65535 until a drive reference is assigned. Until then the read
            // goes to the axis reference itself.
            if (DriveReference == 65535)
            {
                inArgs.AxisReference = AxisReference;
            }
            else
            {
                inArgs.AxisReference = DriveReference;
            }
            inArgs.ParameterNumber = 5;
            inArgs.ParameterArrIndex = 0;
            inArgs.Enable = 1;
            IOutParam outArgs = new ReadBoolParametrOUT();
            ReadBoolParametrOUT args;
            try
            {
                MMCConnection.SendMessage(hndl, inArgs, ref outArgs);
            }
            catch (MMCException ex)
            {
                IsValid = false;
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }
            args = outArgs as ReadBoolParametrOUT;
            if (args == null)
            {
                IsValid = false;
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "Get DriveID Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), inArgs.AxisName, inArgs.AxisReference,
                                   LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inArgs.DataOut());
            }
            else if (args.ErrorID != 0)
            {
                IsValid = false;
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)args.ErrorID;
                LastStatus = args.Status;
                MMCException.Throw(hndl, "Get DriveID Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), inArgs.AxisName, inArgs.AxisReference,
                                   LibraryErrors.NoError, (MMCErrors)args.ErrorID, args.Status, inArgs.DataOut());
            }
            else
            {
                IsValid = true;
                // The parameter value is cast to ushort, so only its low 16 bits become the drive
                // ID.
                id = (ushort)args.Value;
            }
        }

        /// <summary>
        /// internal check function. Checks state of axis validity before sending the command 
        /// </summary>
        /// <param name="inParam"></param>
        /// <param name="outParam"></param>
        protected void SendMessage(IInParam inParam, ref IOutParam outParam)
        {
            // Once a name lookup or drive-ID read has failed, IsValid stays false and every send
            // through this method throws MMC_LIB_AXISREF_ERR without touching the connection. Only
            // a later successful lookup sets it back to true.
            if (!IsValid)
            {
                MMCException.Throw(hndl, "Drive not ready", 0, null, string.Empty, 0,
                                   LibraryErrors.MMC_LIB_AXISREF_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
            }
            MMCConnection.SendMessage(hndl, inParam, ref outParam);
        }

        /// <summary>
        /// Sends specified message with specificed timeout
        /// </summary>
        /// <param name="inParam"></param>
        /// <param name="outParam"></param>
        /// <param name="sendReceiveTimeout"></param>
        protected void SendMessage(IInParam inParam, ref IOutParam outParam,int sendReceiveTimeout)
        {
            if (!IsValid)
            {
                MMCException.Throw(hndl, "Drive not ready", 0, null, string.Empty, 0,
                                   LibraryErrors.MMC_LIB_AXISREF_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
            }
            MMCConnection.SendMessage(hndl, inParam, ref outParam, sendReceiveTimeout);
        }

        /// <summary>
        /// Sends message synchronously (wait for CAN reply)
        /// </summary>
        /// <param name="inParam"></param>
        /// <param name="outParam"></param>
        protected void SendSyncMessage(IInParam inParam, ref IOutParam outParam)
        {
            // The default wait for the CAN reply is SendSyncMessageTimeout, 1000 (the same unit as
            // the timeout overload).
            SendSyncMessage(inParam, ref outParam, SendSyncMessageTimeout);
        }

        /// <summary>
        /// Sends message synchronously with specified timeout for CAN reply
        /// </summary>
        protected void SendSyncMessage(IInParam inParam, ref IOutParam outParam, int timeout)
        {
            // This is the same IsValid gate as SendMessage. The callback delegate and this axis
            // are passed on so the CAN reply can be delivered to MMCAxisSyncCallback.
            if (!IsValid)
            {
                MMCException.Throw(hndl, "Drive not ready", 0, null, string.Empty, 0,
                                   LibraryErrors.MMC_LIB_AXISREF_ERR, MMCErrors.NC_OK, 0, inParam.DataOut());
            }
            MMCConnection.SendSyncMessage(hndl, inParam, ref outParam, _syncCallbackFunction,
                                          this, timeout);
        }

        /// <summary>
        /// Gets actual state of warnings feature
        /// </summary>
        /// <returns>true if warnings enabled, else false</returns>
        protected bool GetWarningsState()
        {
            bool warningsState = true;
            // If the connection cannot report the warnings setting, warnings are treated as
            // enabled, so positive error codes still raise instead of passing silently.
            if (!MMCConnection.IsWarningsEnabled(hndl, out warningsState))
            {
                return true;
            }
            return warningsState;
        }

        /// <summary>
        /// Checks output command error state
        /// </summary>
        /// <param name="fName"></param>
        /// <param name="inArgs"></param>
        /// <param name="outArgs"></param>
        protected void CheckDeviceError(string fName, IInParam inArgs, SwapOutParam outArgs)
        {
            // A nonzero ErrorID raises only when it is negative, or when it is positive and
            // warnings are enabled. So a positive code is a warning that is ignored once warnings
            // are turned off. For example, ErrorID -3 always throws, while ErrorID 7 throws only
            // if GetWarningsState() returns true.
            if (outArgs.ErrorID != 0 && (outArgs.ErrorID <= 0 || GetWarningsState()))
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outArgs.ErrorID;
                LastStatus = outArgs.Status;
                MMCException.Throw(hndl, fName + " Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), inArgs.AxisName, inArgs.AxisReference,
                                   LibraryErrors.NoError, (MMCErrors)outArgs.ErrorID, outArgs.Status, inArgs.DataOut());
            }
        }

        /// <summary>
        /// Checks output command error state
        /// </summary>
        /// <param name="fName"></param>
        /// <param name="inArgs"></param>
        /// <param name="outArgs"></param>
        protected void CheckDeviceError(string fName, IInParam inArgs, DefaultOutputFBArgs outArgs)
        {
            // This uses the same rule as the SwapOutParam overload: negative codes always throw,
            // and positive codes throw only while warnings are enabled.
            if (outArgs.ErrorID != 0 && (outArgs.ErrorID <= 0 || GetWarningsState()))
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outArgs.ErrorID;
                LastStatus = outArgs.Status;
                MMCException.Throw(hndl, fName + " Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), inArgs.AxisName, inArgs.AxisReference,
                                   LibraryErrors.NoError, (MMCErrors)outArgs.ErrorID, outArgs.Status, inArgs.DataOut());
            }
        }

        #endregion Protected Methods

        #region Public Methods
        /// <summary>
        /// Inserts a notification FB instance into the executed memory structure
        /// </summary>
        /// <param name="eventCode">eventCode</param>
        /// <param name="fbHandle">fb_handle</param>
        /// <param name="cmdStatus">cmd_status</param>
        /// <param name="errorId">error_id</param>
        public void InsertNotificationFb(int eventCode, out uint fbHandle, out ushort cmdStatus, out short errorId)
        {
            // The short form sends no condition: condition flag, source axis, parameter and
            // reference value are all zero, with operation type NONE.
            InsertNotificationFb(eventCode, 0, 0, 0, 0, 0, MC_CONDITIONFB_OPERATION_TYPE.MC_CONDITIONFB_OP_NONE,
                                 out fbHandle, out cmdStatus, out errorId);
        }

        /// <summary>
        /// Inserts a notification FB instance into the executed memory structure
        /// </summary>
        /// <param name="eventCode">eventCode</param>
        /// <param name="notifyOnCondition">IN: 1 for CONDITION AXIS, 0 for MC_AXIS</param>
        /// <param name="sourceAxisRefernce">IN: axisRef</param>
        /// <param name="parameterID">IN: objectID</param>
        /// <param name="parameterIndex">IN: objectIndex</param>
        /// <param name="referenceValue">IN: pReferenceValue</param>
        /// <param name="operationType">MC_CONDITIONFB_OPERATION_TYPE</param>
        /// <param name="fbHandle">fb_handle</param>
        /// <param name="cmdStatus">cmd_status</param>
        /// <param name="errorId">error_id</param>
        public void InsertNotificationFb(int eventCode, ushort notifyOnCondition, ushort sourceAxisRefernce, int parameterID,
                                         int parameterIndex, double referenceValue, MC_CONDITIONFB_OPERATION_TYPE operationType,
                                         out uint fbHandle, out ushort cmdStatus, out short errorId)
        {
            InsertNotificationFbArgsIn inArgs = new InsertNotificationFbArgsIn(eventCode, notifyOnCondition,
                                 sourceAxisRefernce, parameterID, parameterIndex, referenceValue, operationType);
            inArgs.AxisName = AxisName;
            inArgs.AxisReference = AxisReference;
            IOutParam outParam = new InsertNotificationFbArgsOut();
            InsertNotificationFbArgsOut outArgs;
            try
            {
                // This goes through the IsValid gate, so an invalidated axis throws before
                // anything is sent.
                this.SendMessage(inArgs, ref outParam);
            }
            catch (MMCException e)
            {
                LastLibraryError = e.LibraryError;
                LastError = e.MMCError;
                LastStatus = e.Status;
                throw e;
            }
            outArgs = outParam as InsertNotificationFbArgsOut;
            // The controller's ErrorID and status are handed back through the out parameters
            // rather than thrown. The caller must inspect errorId itself.
            fbHandle = outArgs.FBHandle;
            cmdStatus = outArgs.Status;
            errorId = outArgs.ErrorID;
        }

        /// <summary>
        /// GetStatusRegister
        /// </summary>
        /// <param name="statusRegister"></param>
        /// <param name="mcsLimitRegister"></param>
        public void GetStatusRegister(ref uint statusRegister, ref uint mcsLimitRegister)
        {
            byte endMotionReason = 0;
            // The end-motion reason is read and then discarded by this overload.
            GetStatusRegister(ref statusRegister, ref mcsLimitRegister, ref endMotionReason);
        }

        /// <summary>
        /// Gets axis status register and MCS limit register
        /// </summary>
        /// <param name="statusRegister"></param>
        /// <param name="mcsLimitRegister"></param>
        /// <param name="endMotionReason">0-NoMotion/NotDone/Done/StopInProgress
        ///                               1-PTP move
        ///                               2-JogToEnd
        ///                               3-JogToPos
        ///                               4-JogVel
        ///                               5-HomeMove
        ///                               6-AxisStep
        ///                               7-MoveVel
        ///                               8-PositiveLimit
        ///                               9-NegativeLimit
        ///                               10-Linear
        ///                               11-Circular
        ///                               12-Spiral
        ///                               13-CamInIdle
        ///                               16-CamInMoveRelStart
        ///                               17-DriveHomingIdle
        ///                               18-DriveHomingInProcess
        ///                               19-JogToEndCam
        ///                               20-PreJogPTPCam
        ///                               21-BackwardJogPTPCam
        ///                               22-Master to Master sync
        /// </param>
        public void GetStatusRegister(ref uint statusRegister, ref uint mcsLimitRegister,ref byte endMotionReason)
        {
            GetStatusRegisterArgsIN inArgs = new GetStatusRegisterArgsIN();
            inArgs.AxisName = AxisName;
            inArgs.AxisReference = AxisReference;
            IOutParam outParam = new GetStatusRegisterArgsOUT();
            GetStatusRegisterArgsOUT outArgs;
            try
            {
                this.SendMessage(inArgs, ref outParam);
            }
            catch (MMCException e)
            {
                LastLibraryError = e.LibraryError;
                LastError = e.MMCError;
                LastStatus = e.Status;
                throw e;
            }
            outArgs = outParam as GetStatusRegisterArgsOUT;
            if (outArgs == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "GetStatusRegister Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), inArgs.AxisName, inArgs.AxisReference,
                                   LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inArgs.DataOut());
            }
            if (outArgs.ErrorID != 0)
            {
                // A positive code with warnings off returns early. The ref arguments then keep the
                // values the caller passed in, and the Last* error state is not touched.
                if (outArgs.ErrorID > 0 && !GetWarningsState())
                {
                    return;
                }
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outArgs.ErrorID;
                LastStatus = outArgs.Status;
                MMCException.Throw(hndl, "GetStatusRegister Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), inArgs.AxisName, inArgs.AxisReference,
                                   LibraryErrors.NoError, (MMCErrors)outArgs.ErrorID, outArgs.Status, inArgs.DataOut());
            }
            // The registers are copied out only after both error checks have passed.
            statusRegister = outArgs.StaturRegister;
            mcsLimitRegister = outArgs.MCSLimitRegister;
            endMotionReason = outArgs.EndMotionReason;
        }

        /// <summary>
        /// Performs CAM IN with the controller
        /// </summary>
        /// <param name="masterReference">The axis which will be the master</param>
        /// <param name="masterOffset">Master offset - The position from which the sync begins... Irelevant if masterValueSource="ECAM_MASTER_VALUE_POSITION"</param>
        /// <param name="slaveOffset">Slave offset</param>
        /// <param name="masterScaling">Master scaling - The factor which will be multiplied by the master feedback position</param>
        /// <param name="slaveScaling">Slave scaling - The factor which will be multiplied by the CAM-IN slave result</param>
        /// <param name="masterStartDistance">If masterValueSource="ECAM_MASTER_VALUE_START_POSITION" -- steps into the master movement</param>
        /// <param name="masterSyncPosition">If masterValueSource="ECAM_MASTER_VALUE_SYNPOSITION" -- steps into the slave movement</param>
        /// <param name="masterValueSource">The Master value source - Can be pos, steps into master, steps into slave etc.</param>
        /// <param name="bufferMode">The buffer mode, can be aborting or buffered (for future CAM)</param>
        /// <param name="startMode">Can be absolute or relative to current position</param>
        /// <param name="curveType">Cubic or Linear</param>
        /// <param name="periodicMode">NonPeriodic or Periodic</param>
        /// <param name="camTableID">The CAM table to use (must be generated using createCamTable)</param>
        /// <param name="autoOffset">shouldcalculate slave offset automatically or not (irelevant for ABSOLUTE start) </param>
        /// <param name="execute">Actually starts the command, useful if you want to write a few parametersbefore executing the command</param>
        /// <returns>non-zero value if Failed</returns>
        public short CamIn(ushort masterReference, double masterOffset, double slaveOffset, double masterScaling, double slaveScaling,
                                    double masterStartDistance, double masterSyncPosition,
                                    ECAM_VALUE_SRC_ENUM masterValueSource, MC_BUFFERED_MODE_ENUM bufferMode, uint startMode, CURVE_TYPE_ENUM curveType,
                                    ECAM_PERIODIC_ENUM periodicMode, uint camTableID, bool autoOffset, bool execute)
        {
            CamInArgsOut cameOut = new CamInArgsOut();
            try
            {
                // Booleans are sent as bytes: true becomes 1 and false becomes 0.
                IInParam camIn = new CamInArgsIn(this.AxisReference, masterOffset, slaveOffset, masterScaling, slaveScaling,
                                                 masterStartDistance, masterSyncPosition, masterValueSource, bufferMode,
                                                 startMode, curveType, periodicMode, camTableID, masterReference,
                                                 (byte)(autoOffset ? 1 : 0), (byte)(execute ? 1 : 0));
                IOutParam camOut = cameOut;
                // The message is sent straight to the connection, so the IsValid check in
                // SendMessage does not apply to CamIn.
                MMCConnection.SendMessage(this.ConnectionHandle, camIn, ref camOut);
            }
            catch (MMCException e)
            {
                LastLibraryError = e.LibraryError;
                LastError = e.MMCError;
                LastStatus = e.Status;
                throw e;
            }
            // Controller errors are returned as ErrorID rather than thrown. Only transport and
            // library failures raise MMCException.
            return cameOut.ErrorID;
        }

        /// <summary>
        /// Performs CAM IN with the controller. Using Slave feedback position as source.
        /// </summary>
        /// <param name="master">The axis which will be the master</param>
        /// <param name="masterOffset">Master offset - The position from which the sync begins...</param>
        /// <param name="slaveOffset">Slave offset - The Slave will be shifted by that value</param>
        /// <param name="masterScaling">Master scaling - The factor which will be multiplied by the master feedback position</param>
        /// <param name="slaveScaling">Slave scaling - The factor which will be multiplied by the CAM-IN slave result</param>
        /// <param name="masterValueSource">The Master value source - Can be pos, steps into master, steps into slave etc.</param>
        /// <param name="bufferMode">The buffer mode, can be aborting or buffered (for future CAM)</param>
        /// <param name="startMode">Can be absolute or relative to current position. Value is not relevant if all the needed buffer doesn't exist and the motion starts at once</param>
        /// <param name="curveType">Cubic or Linear</param>
        /// <param name="periodicMode">NonPeriodic or Periodic</param>
        /// <param name="camTableID">The CAM table to use (must be generated using createCamTable)</param>
        /// <param name="autoOffset">should calculate slave offset automatically or not</param>
        /// <param name="execute">Actually starts the command, useful if you want to write a few parametersbefore executing the command</param>
        /// <returns>non-zero value if Failed</returns>
        public short CamIn(IMMCNode master, double masterOffset, double slaveOffset, double masterScaling, double slaveScaling, double masterStartDistance,
                           double masterSyncPosition, ECAM_VALUE_SRC_ENUM masterValueSource,
                           MC_BUFFERED_MODE_ENUM bufferMode, uint startMode, CURVE_TYPE_ENUM curveType,
                           ECAM_PERIODIC_ENUM periodicMode, uint camTableID, bool autoOffset, bool execute)
        {
            // Only the master's AxisReference is used. A null master throws before anything is
            // sent.
            return CamIn(master.AxisReference, masterOffset, slaveOffset, masterScaling, slaveScaling, masterStartDistance, masterSyncPosition, masterValueSource, bufferMode, startMode, curveType,
                                       periodicMode, camTableID, autoOffset, execute);
        }

        /// <summary>
        /// Stops CAM
        /// </summary>
        /// <param name="execute">Should the command be executed ("true" in most cases)</param>
        /// <returns>non-zero value if Failed</returns>
        public short CamOut(bool execute)
        {
            CamOutArgsOut p = new CamOutArgsOut();
            try
            {
                // As with CamIn, this bypasses the IsValid gate, and the execute flag is sent as 1
                // or 0.
                IInParam inParam = new CamOutArgsIn(this.AxisReference, (byte)(execute ? 1 : 0));
                IOutParam outParam = p;
                MMCConnection.SendMessage(this.ConnectionHandle, inParam, ref outParam);
            }
            catch (MMCException e)
            {
                LastLibraryError = e.LibraryError;
                LastError = e.MMCError;
                LastStatus = e.Status;
                throw e;
            }
            // A nonzero value is the controller's error code, returned to the caller rather than
            // thrown.
            return p.ErrorID;
        }

        /// <summary>
        /// This queries the cam profile state of this axis. Controller errors are returned, not
        /// thrown.
        /// </summary>
        public short CamStatus(out uint endOfProfile, out uint currentIndex, out uint cycle, out uint tableIndex)
        {
            CamStatusArgsOut p = new CamStatusArgsOut();
            try
            {
                IInParam inParam = new CamStatusArgsIn(this.AxisReference);
                IOutParam outParam = p;
                MMCConnection.SendMessage(this.ConnectionHandle, inParam, ref outParam);
            }
            catch (MMCException e)
            {
                LastLibraryError = e.LibraryError;
                LastError = e.MMCError;
                LastStatus = e.Status;
                throw e;
            }
            // The out values are copied from the reply whatever ErrorID is, so the caller should
            // check the return value before trusting them.
            endOfProfile = p.EndOfProfile;
            currentIndex = p.CurrentIndex;
            cycle = p.Cycle;
            tableIndex = p.TableIndex;
            return p.ErrorID;
        }

        #region Group Wait functions
        /// <summary>
        /// This is a manual-reset event. Once set, it stays signalled for every waiter until
        /// StopEventReset is called.
        /// </summary>
        protected ManualResetEvent StopEvent;
        protected virtual void StopEventSet()
        {
            StopEvent.Set();
        }

        public virtual void StopEventReset()
        {
            StopEvent.Reset();
        }

        /// <summary>
        /// Returns true if the event was signalled within the timeout, given in milliseconds.
        /// Timeout.Infinite (-1) waits indefinitely.
        /// </summary>
        public bool WaitForStopEvent(int timeout)
        {
            return StopEvent.WaitOne(timeout);
        }

        public bool IsStopEventSet()
        {
            // A zero timeout only polls the current state and never blocks.
            return WaitForStopEvent(0);
        }
        #endregion

        /// <summary>
        /// Only derived classes can assign _eventWaitHandle, so this returns null unless a subclass
        /// sets it.
        /// </summary>
        public ManualResetEvent WaitHandle
        {
            get
            {
                return this._eventWaitHandle;
            }
        }

        public MMC_CAN_REPLY_DATA_OUT LastCANReplyData
        {
            get
            {
                return this._replyCallbackData;
            }
        }

        public bool IsValid
        {
            get
            {
                return this.isValid;
            }
            protected set
            {
                this.isValid = value;
            }
        }

        public bool IsLittleEndian
        {
            get
            {
                return MMCConnection.IsLittleEndianConnetion(this.hndl);
            }
        }

        public IDCommands LastErrorCommand
        {
            get
            {
                return MMCConnection.GetLastErrorCommand(this.hndl);
            }
            protected set
            {
                MMCConnection.SetLastErrorCommand(this.hndl, value);
            }
        }

        /// <summary>
        /// The error state lives on the connection handle, not on the axis. Every axis sharing hndl
        /// reads and overwrites the same LastError, LastLibraryError and LastStatus.
        /// </summary>
        public MMCErrors LastError
        {
            get
            {
                return MMCConnection.GetLastMMCError(this.hndl);
            }
            protected set
            {
                MMCConnection.SetLastMMCError(this.hndl,value);
            }
        }

        public LibraryErrors LastLibraryError
        {
            get
            {
                return MMCConnection.GetLastLibraryError(this.hndl);
            }
            protected set
            {
                MMCConnection.SetLastLibraryError(this.hndl, value);
            }
        }

        public ushort LastStatus
        {
            get
            {
                return MMCConnection.GetLastStatus(this.hndl);
            }
            protected set
            {
                MMCConnection.SetLastStatus(this.hndl, value);
            }
        }

        public int ConnectionHandle
        {
            get
            {
                return this.hndl;
            }
            // Setting the handle also re-resolves the connection object, so the two stay paired.
            protected set
            {
                this.hndl = value;
                ConnectionObject = MMCConnection.GetConnection(this.hndl);
            }
        }

        /// <summary>
        /// The connection is held weakly so that an axis does not keep its connection alive.
        /// </summary>
        private System.WeakReference connectionObjectRef;

        public MMCConnectionObject ConnectionObject
        {
            get
            {
                // This returns null once the connection has been collected, so callers must
                // null-check the result.
                if (connectionObjectRef == null || !connectionObjectRef.IsAlive)
                {
                    return null;
                }
                return (MMCConnectionObject)connectionObjectRef.Target;
            }
            protected set
            {
                // Assigning null clears the reference instead of wrapping null in a WeakReference.
                connectionObjectRef = value == null ? null : new WeakReference(value);
            }
        }

        #endregion Public Methods

        #region Public Properties
        public ushort DriveID
        {
            get
            {
                return this.driveID;
            }
        }
        
        public ushort DriveReference
        {
            get
            {
                return this.driveRef;
            }
        }

        public ushort AxisReference
        {
            get
            {
                return this.axisRef;
            }
        }
        #endregion Public Properties

        #region Axis Name
        protected string axisName;
        protected byte[] axisNameBArr;
        
        public string AxisName
        {
            get { return this.axisName; }
        }
        /// <summary>
        /// Each char is narrowed to a byte, so only its low 8 bits are kept, and no terminator is
        /// added. For example, "X1" becomes 2 bytes, one per character. A null name throws at the
        /// Length call.
        /// </summary>
        protected void SetAxName(string name)
        {
            axisName = name;
            // The byte array is rebuilt on every call, so a rename fully replaces the previous
            // encoding used by the lookups.
            axisNameBArr = new byte[axisName.Length];
            for (int i = 0; i < axisNameBArr.Length; i++)
            {
                axisNameBArr[i] = (byte)axisName[i];
            }
        }
        #endregion
    }
}

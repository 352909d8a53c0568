/*
 * Sends single-axis commands to the controller and turns the replies into return values or
 * exceptions: bulk data reads, event-mode setup for PDO 3 and 4, reading and writing groups of
 * parameters, wait-until-condition and torque-move function blocks, killing repetitive tasks, and
 * text commands turned into SDO object reads and writes. Each command method fills an input-args
 * object with this axis's name and reference, then calls SendMessage with a ref output object. If
 * SendMessage throws MMCException, the error is copied into LastLibraryError, LastError and
 * LastStatus and the exception is rethrown. The reply is then cast to the expected type, and a
 * wrong type or null reply is reported as MMC_LIB_DATA_ERR. Several methods skip positive
 * (warning) error codes while GetWarningsState() is false. The MoveTorque overloads share the
 * TorqueVelocity and TorqueAcceleration properties as defaults.
 */
using System;
using System.Runtime.InteropServices;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;
using DraleLix.Common.EASComponents.Recording;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public partial class MMCSingleAxis : MMCNode, IMMCSingleAxis
    {
        /// <summary>
        /// Reads the entries from startIndex to endIndex through one request and returns them as a
        /// new byte array owned by the caller.
        /// </summary>
        public void GetBulkUploadData(UInt32 startIndex, UInt32 endIndex, out Byte[] dataArray)
        {
            var commandArgs = new GetBulkUploadDataArgsIN();
            commandArgs.AxisReference = AxisReference;
            commandArgs.AxisName      = AxisName;
            commandArgs.StartIndex    = startIndex;
            commandArgs.EndIndex      = endIndex;

            // SendMessage takes this by ref and may replace it, so the reply's real type is only
            // known after the call.
            IOutParam outArgs = new GetBulkUploadDataArgsOUT();
            GetBulkUploadDataArgsOUT convertedOutArgs;
            try
            {
                SendMessage(commandArgs, ref outArgs);
            }
            catch (MMCException mmce)
            {
                // Records the failure before rethrowing, so a caller that catches the exception
                // can still read LastLibraryError, LastError and LastStatus from the axis.
                LastLibraryError = mmce.LibraryError;
                LastError        = mmce.MMCError;
                LastStatus       = mmce.Status;
                throw mmce;
            }

            // A null or differently typed reply makes the cast yield null; that case becomes a
            // data error with NC_OK and status 0, because the device itself reported nothing.
            convertedOutArgs = outArgs as GetBulkUploadDataArgsOUT;
            if (convertedOutArgs == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError        = MMCErrors.NC_OK;
                LastStatus       = 0;
                MMCException.Throw(hndl, "StartBulkUpload Exception", commandArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), commandArgs.AxisName, commandArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
                    commandArgs.DataOut());
            }
            // A non-zero ErrorID is split by sign. Positive codes with warnings disabled count as
            // success: for example, ErrorID 5 with GetWarningsState() false still returns the
            // data. ErrorID -3, or any code while warnings are enabled, throws with the device's
            // error and status.
            if (convertedOutArgs.ErrorID != 0)
            {
                if (convertedOutArgs.ErrorID > 0 && (!GetWarningsState()))
                {
                    // Copies the buffer into a fresh array so the caller does not share the reply
                    // object's storage.
                    dataArray = new Byte[convertedOutArgs.DataBuffer.Length];
                    convertedOutArgs.DataBuffer.CopyTo(dataArray, 0);
                    return;
                }
                else
                {
                    LastLibraryError = LibraryErrors.NoError;
                    LastError        = (MMCErrors)convertedOutArgs.ErrorID;
                    LastStatus       = convertedOutArgs.Status;
                    MMCException.Throw(hndl, "GetBulkUploadStatus Exception", commandArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), commandArgs.AxisName, commandArgs.AxisReference,
                       LibraryErrors.NoError, (MMCErrors)convertedOutArgs.ErrorID, convertedOutArgs.Status,
                        commandArgs.DataOut());
                }
            }
            // Normal path when ErrorID is 0; it copies the buffer the same way as the warning
            // path.
            dataArray = new Byte[convertedOutArgs.DataBuffer.Length];
            convertedOutArgs.DataBuffer.CopyTo(dataArray, 0);

        }

        /// <summary>
        /// Sends the event mode to the PDO-specific command. Only PDO_NUM_3 and PDO_NUM_4 have a
        /// case, so any other value returns without sending anything.
        /// </summary>
        public void ConfigPDOEventMode(PDO_NUMBER_ENUM ePDONum, Byte eventMode)
        {
            switch (ePDONum)
            {
                case PDO_NUMBER_ENUM.PDO_NUM_3:
                    {
                        ConfigEventModePDO3(eventMode);
                        break;
                    }
                case PDO_NUMBER_ENUM.PDO_NUM_4:
                    {
                        ConfigEventModePDO4(eventMode);
                        break;
                    }

            }
        }
        /// <summary>
        /// Sends eventMode in a ConfigPDO3EventsArgs command. The reply has no payload, so after
        /// the type check the only work left is the device-error check.
        /// </summary>
        private void ConfigEventModePDO3(Byte eventMode)
        {
            var commandArgs = new ConfigPDO3EventsArgs();
            commandArgs.AxisReference = AxisReference;
            commandArgs.AxisName = AxisName;
            commandArgs.PDOEventMode = eventMode;

            IOutParam outArgs = new DefaultOutputArgs();
            DefaultOutputArgs convertedOutArgs;
            try
            {
                SendMessage(commandArgs, ref outArgs);
            }
            catch (MMCException mmce)
            {
                LastLibraryError = mmce.LibraryError;
                LastError = mmce.MMCError;
                LastStatus = mmce.Status;
                throw mmce;
            }
            convertedOutArgs = outArgs as DefaultOutputArgs;
            if (convertedOutArgs == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "ConfigEventModePDO3 Exception", commandArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), commandArgs.AxisName, commandArgs.AxisReference,
                   LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
                    commandArgs.DataOut());
            }
            // Passes the command name, request and reply to CheckDeviceError, which receives the
            // error code the device returned.
            CheckDeviceError("ConfigEventModePDO3", commandArgs, convertedOutArgs);

        }
        /// <summary>
        /// Same flow as ConfigEventModePDO3, but for PDO 4 with ConfigPDO4EventsArgs.
        /// </summary>
        private void ConfigEventModePDO4(Byte eventMode)
        {
            var commandArgs = new ConfigPDO4EventsArgs();
            commandArgs.AxisReference = AxisReference;
            commandArgs.AxisName = AxisName;
            commandArgs.PDOEventMode = eventMode;

            IOutParam outArgs = new DefaultOutputArgs();
            DefaultOutputArgs convertedOutArgs;
            try
            {
                SendMessage(commandArgs, ref outArgs);
            }
            catch (MMCException mmce)
            {
                LastLibraryError = mmce.LibraryError;
                LastError = mmce.MMCError;
                LastStatus = mmce.Status;
                throw mmce;
            }
            convertedOutArgs = outArgs as DefaultOutputArgs;
            if (convertedOutArgs == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "ConfigEventModePDO4 Exception", commandArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), commandArgs.AxisName, commandArgs.AxisReference,
                   LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
                    commandArgs.DataOut());
            }
            CheckDeviceError("ConfigEventModePDO4", commandArgs, convertedOutArgs);

        }
        /// <summary>
        /// Reads up to numOfParams parameters in one request. It returns their values as doubles
        /// and reports, through problematicEntry, the entry the device flagged.
        /// </summary>
        public void ReadGroupParameters(ReadGroupParametersArgs[] argsArray, Byte numOfParams, ref double[] values, ref Byte problematicEntry)
        {
            var commandArgs = new ReadGroupParametersArgsIN();
            // Copies only the first numOfParams entries. argsArray must hold at least that many,
            // or indexing throws, and commandArgs.Parameters must be large enough to take them.
            // With numOfParams 0, an empty request is sent.
            for (var i = 0; i < numOfParams; i++)
            {
                commandArgs.Parameters[i] = argsArray[i];
            }
            commandArgs.NumberOfParameters = numOfParams;

            IOutParam outParams = new ReadGroupParametersArgsOUT();

            try
            {
                SendMessage(commandArgs, ref outParams);
            }
            catch (MMCException mmce)
            {
                LastLibraryError = mmce.LibraryError;
                LastError = mmce.MMCError;
                LastStatus = mmce.Status;
                throw mmce;
            }
            var convertedOutArgs = outParams as ReadGroupParametersArgsOUT;
            if (convertedOutArgs == null)
            {
                MMCException.Throw(hndl, "ReadGroupParameters", commandArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), commandArgs.AxisName, commandArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
                    commandArgs.DataOut());
            }

            // Unlike the write methods, any non-zero ErrorID here throws, positive codes included,
            // whatever GetWarningsState() returns.
            if (convertedOutArgs.ErrorID != 0)
            {
                MMCException.Throw(hndl, "ReadGroupParameters", commandArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), commandArgs.AxisName, commandArgs.AxisReference,
                    LibraryErrors.NoError, (MMCErrors)convertedOutArgs.ErrorID, convertedOutArgs.Status,
                    commandArgs.DataOut());
            }

            // The ref parameter is rebound to the reply's DoubleValue array. The caller's original
            // array is not filled in place.
            values = convertedOutArgs.DoubleValue;
            problematicEntry = convertedOutArgs.ProblematicEntry;
        }
        /// <summary>
        /// Writes parametrNumber parameters in one request. execMode decides whether the device
        /// applies them at once or queues them; the Immediate and Queued wrappers below fix this
        /// value.
        /// </summary>
        public void WriteGroupParameters(GroupParametersArgs[] paramArray, MC_EXECUTION_MODE execMode, Byte parametrNumber)
        {

            var commandArgs = new WriteGroupParametersArgsIN();
            // Only the first parametrNumber entries of paramArray are copied; paramArray must have
            // at least that many.
            for (var i = 0; i < parametrNumber; i++)
            {
                commandArgs.ParamsArray[i] = paramArray[i];
            }
            commandArgs.AxisName = AxisName;
            commandArgs.AxisReference = AxisReference;
            commandArgs.NumberOfParams = parametrNumber;
            commandArgs.ExecMode = execMode;

            IOutParam outParams = new WriteGroupParametersArgsOUT();

            try
            {
                SendMessage(commandArgs, ref outParams);
            }
            catch (MMCException mmce)
            {
                LastLibraryError = mmce.LibraryError;
                LastError = mmce.MMCError;
                LastStatus = mmce.Status;
                throw mmce;
            }
            var convertedOutArgs = outParams as WriteGroupParametersArgsOUT;
            if (convertedOutArgs == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "WriteGroupParameters Exception", commandArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), commandArgs.AxisName, commandArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
                    commandArgs.DataOut());
            }
            if (convertedOutArgs.ErrorID != 0)
            {
                // Positive ErrorID values are treated as warnings and ignored while
                // GetWarningsState() is false. Negative values, or any value while warnings are
                // on, record the error and throw.
                if (convertedOutArgs.ErrorID > 0 && (!GetWarningsState()))
                {
                    return;
                }
                else
                {
                    LastLibraryError = LibraryErrors.NoError;
                    LastError = (MMCErrors)convertedOutArgs.ErrorID;
                    LastStatus = convertedOutArgs.Status;
                    MMCException.Throw(hndl, "WriteGroupParameters Exception", commandArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), commandArgs.AxisName, commandArgs.AxisReference,
                        LibraryErrors.NoError, (MMCErrors)convertedOutArgs.ErrorID, convertedOutArgs.Status,
                        commandArgs.DataOut());
                }
            }
        }
        /// <summary>
        /// Shortcut that writes the group with MMC_EXECUTION_MODE_IMMEDIATE.
        /// </summary>
        public void WriteGroupParametersImmediate(GroupParametersArgs[] paramArray, Byte parametrNumber)
        {
            WriteGroupParameters(paramArray, MC_EXECUTION_MODE.MMC_EXECUTION_MODE_IMMEDIATE, parametrNumber);
        }
        /// <summary>
        /// Shortcut that writes the group with MMC_EXECUTION_MODE_QUEUED.
        /// </summary>
        public void WriteGroupParametersQueued(GroupParametersArgs[] paramArray, Byte parametrNumber)
        {
            WriteGroupParameters(paramArray, MC_EXECUTION_MODE.MMC_EXECUTION_MODE_QUEUED, parametrNumber);
        }
        /// <summary>
        /// Same request and reply handling as WriteGroupParameters, but with GroupParametersExArgs
        /// entries and a WriteGroupParametersExArgsIN command.
        /// </summary>
        public void WriteGroupParametersEx(GroupParametersExArgs[] paramArray, MC_EXECUTION_MODE execMode, Byte parametrNumber)
        {

            var commandArgs = new WriteGroupParametersExArgsIN();
            for (var i = 0; i < parametrNumber; i++)
            {
                commandArgs.ParamsArray[i] = paramArray[i];
                // Gives any entry without a padding array a three-byte one, so every copied entry
                // carries a non-null pPadding before the message is sent. Entries that already
                // have padding keep theirs.
                if (commandArgs.ParamsArray[i].pPadding == null)
                {
                    commandArgs.ParamsArray[i].pPadding = new Byte[3];
                }
            }
            commandArgs.AxisName = AxisName;
            commandArgs.AxisReference = AxisReference;
            commandArgs.NumberOfParams = parametrNumber;
            commandArgs.ExecMode = execMode;

            IOutParam outParams = new WriteGroupParametersArgsOUT();

            try
            {
                SendMessage(commandArgs, ref outParams);
            }
            catch (MMCException mmce)
            {
                LastLibraryError = mmce.LibraryError;
                LastError = mmce.MMCError;
                LastStatus = mmce.Status;
                throw mmce;
            }
            var convertedOutArgs = outParams as WriteGroupParametersArgsOUT;
            if (convertedOutArgs == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "WriteGroupParametersEx Exception", commandArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), commandArgs.AxisName, commandArgs.AxisReference,
                   LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
                    commandArgs.DataOut());
            }
            if (convertedOutArgs.ErrorID != 0)
            {
                if (convertedOutArgs.ErrorID > 0 && (!GetWarningsState()))
                {
                    return;
                }
                else
                {
                    LastLibraryError = LibraryErrors.NoError;
                    LastError = (MMCErrors)convertedOutArgs.ErrorID;
                    LastStatus = convertedOutArgs.Status;
                    MMCException.Throw(hndl, "WriteGroupParametersEx Exception", commandArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), commandArgs.AxisName, commandArgs.AxisReference,
                        LibraryErrors.NoError, (MMCErrors)convertedOutArgs.ErrorID, convertedOutArgs.Status,
                        commandArgs.DataOut());
                }
            }
        }
        /// <summary>
        /// Shortcut that writes the extended group with MMC_EXECUTION_MODE_IMMEDIATE.
        /// </summary>
        public void WriteGroupParametersExImmediate(GroupParametersExArgs[] paramArray, Byte parametrNumber)
        {
            WriteGroupParametersEx(paramArray, MC_EXECUTION_MODE.MMC_EXECUTION_MODE_IMMEDIATE, parametrNumber);
        }
        /// <summary>
        /// Shortcut that writes the extended group with MMC_EXECUTION_MODE_QUEUED.
        /// </summary>
        public void WriteGroupParametersExQueued(GroupParametersExArgs[] paramArray, Byte parametrNumber)
        {
            WriteGroupParametersEx(paramArray, MC_EXECUTION_MODE.MMC_EXECUTION_MODE_QUEUED, parametrNumber);
        }
        /// <summary>
        /// Starts a wait-until-condition function block. The block compares the parameter given by
        /// paramID and paramIndex on source axis sourceAxRef against refernceValue, using the
        /// condition operation. It returns the Hndl value from the reply.
        /// </summary>
        public UInt32 WaitUntilConditionFB(double refernceValue, int paramID, int paramIndex, MC_CONDITIONFB_OPERATION_TYPE condition, UInt16 sourceAxRef, Byte execute)
        {
            var commandArgs = new WaitUntilConditionFBArgsIN();
            commandArgs.ReferenceValue = refernceValue;
            commandArgs.ParameterID = paramID;
            commandArgs.ParameterIndex = paramIndex;
            commandArgs.OperationType = condition;
            commandArgs.SourceAxisReference = sourceAxRef;
            commandArgs.Execute = execute;
            commandArgs.AxisName = AxisName;
            commandArgs.AxisReference = AxisReference;

            IOutParam outParams = new DefaultOutputFBArgs();

            try
            {
                SendMessage(commandArgs, ref outParams);
            }
            catch (MMCException mmce)
            {
                LastLibraryError = mmce.LibraryError;
                LastError = mmce.MMCError;
                LastStatus = mmce.Status;
                throw mmce;
            }
            var convertedOutArgs = outParams as DefaultOutputFBArgs;
            if (convertedOutArgs == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "WaitUntilConditionFB Exception", commandArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), commandArgs.AxisName, commandArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
                    commandArgs.DataOut());
            }
            // The device error is checked before Hndl is read, so a failed command throws instead
            // of returning a handle.
            CheckDeviceError("WaitUntilConditionFB", commandArgs, convertedOutArgs);
            return convertedOutArgs.Hndl;
        }
        /// <summary>
        /// Same as WaitUntilConditionFB, but it also sends a direction, which is cast to Byte for
        /// the command.
        /// </summary>
        public UInt32 WaitUntilConditionFBEx(double refernceValue, int paramID, int paramIndex, MC_CONDITIONFB_OPERATION_TYPE condition, UInt16 sourceAxRef, PIVarDirection direction,  Byte execute)
        {
            var commandArgs = new WaitUntilConditionFBExArgsIN();
            commandArgs.ReferenceValue = refernceValue;
            commandArgs.ParameterID = paramID;
            commandArgs.ParameterIndex = paramIndex;
            commandArgs.OperationType = condition;
            commandArgs.SourceAxisReference = sourceAxRef;
            commandArgs.Execute = execute;
            commandArgs.Direction = (Byte)direction;
            commandArgs.AxisName = AxisName;
            commandArgs.AxisReference = AxisReference;

            IOutParam outParams = new DefaultOutputFBArgs();

            try
            {
                SendMessage(commandArgs, ref outParams);
            }
            catch (MMCException mmce)
            {
                LastLibraryError = mmce.LibraryError;
                LastError = mmce.MMCError;
                LastStatus = mmce.Status;
                throw mmce;
            }
            var convertedOutArgs = outParams as DefaultOutputFBArgs;
            if (convertedOutArgs == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "WaitUntilConditionFBEx Exception", commandArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), commandArgs.AxisName, commandArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
                    commandArgs.DataOut());
            }
            CheckDeviceError("WaitUntilConditionFBEx", commandArgs, convertedOutArgs);
            return convertedOutArgs.Hndl;
        }

        /// <summary>
        /// Full MoveTorque overload that sends the command. It does not update the stored
        /// TorqueVelocity or TorqueAcceleration; the shorter overloads handle that.
        /// </summary>
        public void MoveTorque(double dbTargetTorque, double dbTorqeVelocity, double dbTorqueAcceleration,
                               MC_BUFFERED_MODE_ENUM eBufferMode, Byte execute)
        {
            var commandArgs = new MoveTorqueCmdArgsIN();
            commandArgs.AxisName           = AxisName;
            commandArgs.AxisReference      = AxisReference;
            commandArgs.TargetTorque       = dbTargetTorque;
            commandArgs.TorqueVelocity     = dbTorqeVelocity;
            commandArgs.TorqueAcceleration = dbTorqueAcceleration;
            commandArgs.BufferMode         = eBufferMode;
            // The execute byte is sent as given; the four-argument overload supplies the axis's
            // Execute property here.
            commandArgs.Execute = execute;

            IOutParam outParams = new DefaultOutputFBArgs();

            try
            {
                SendMessage(commandArgs, ref outParams);
            }
            catch (MMCException mmce)
            {
                LastLibraryError = mmce.LibraryError;
                LastError        = mmce.MMCError;
                LastStatus       = mmce.Status;
                throw mmce;
            }
            var convertedOutArgs = outParams as DefaultOutputFBArgs;
            if (convertedOutArgs == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError        = MMCErrors.NC_OK;
                LastStatus       = 0;
                MMCException.Throw(hndl, "MoveTorque Exception", commandArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), commandArgs.AxisName,
                    commandArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
                    commandArgs.DataOut());
            }
            CheckDeviceError("MoveTorque", commandArgs, convertedOutArgs);
        }

        /// <summary>
        /// Stores velocity and acceleration before sending, so later calls to the shorter overloads
        /// reuse them. Example: MoveTorque(5, 10, 20, mode) then MoveTorque(6, mode) sends velocity
        /// 10 and acceleration 20.
        /// </summary>
        public void MoveTorque(double dbTargetTorque, double dbTorqeVelocity, double dbTorqueAcceleration,
                               MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            TorqueVelocity     = dbTorqeVelocity;
            TorqueAcceleration = dbTorqueAcceleration;
            MoveTorque(dbTargetTorque, dbTorqeVelocity, dbTorqueAcceleration, eBufferMode, Execute);

        }
        /// <summary>
        /// Takes acceleration from the stored TorqueAcceleration. Through the four-argument
        /// overload it also stores dbTorqeVelocity for later calls.
        /// </summary>
        public void MoveTorque(double dbTargetTorque, double dbTorqeVelocity, MC_BUFFERED_MODE_ENUM eBufferMode  )
        {
            MoveTorque(dbTargetTorque, dbTorqeVelocity, TorqueAcceleration, eBufferMode);
        }
        /// <summary>
        /// Reuses both stored values. Until a longer overload has set them, it sends whatever
        /// TorqueVelocity and TorqueAcceleration already hold.
        /// </summary>
        public void MoveTorque(double dbTargetTorque, MC_BUFFERED_MODE_ENUM eBufferMode  )
        {
            MoveTorque(dbTargetTorque, TorqueVelocity, TorqueAcceleration, eBufferMode);
        }
        /// <summary>
        /// Sends a kill-repetitive command for this axis. It then calls StopEventSet before
        /// checking the reply.
        /// </summary>
        public void KillRepetitive()
        {
            var commandArgs = new KillRepetitiveArgsIN();
            commandArgs.AxisName      = AxisName;
            commandArgs.AxisReference = AxisReference;

            IOutParam outArgs = new DefaultOutputArgs();
            try
            {
                SendMessage(commandArgs, ref outArgs);
                // Runs only when SendMessage returns without throwing. It runs even if the reply
                // later proves to be the wrong type or carries a device error.
                StopEventSet();
            }
            catch (MMCException mmce)
            {
                LastLibraryError = mmce.LibraryError;
                LastError = mmce.MMCError;
                LastStatus = mmce.Status;
                throw mmce;
            }
            var convertedOutArgs = outArgs as DefaultOutputArgs;
            if (convertedOutArgs == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError        = MMCErrors.NC_OK;
                LastStatus       = 0;
                MMCException.Throw(hndl, "KillRepetitive Exception", commandArgs.CommandID, MMCConnection.GetDestinationAddress(hndl), commandArgs.AxisName,
                    commandArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
                    commandArgs.DataOut());
            }
            CheckDeviceError("KillRepetitive", commandArgs, convertedOutArgs);
        }

        /// <summary>
        /// Runs the command in integer mode and casts the union's iVal to Int32.
        /// </summary>
        public Int32 SendIntCmdViaSDO(String command, Int32 timeout, DriveHardwareType driveType = default(DriveHardwareType))
        {
            var result = SendCmdViaSDO(command, true, timeout, driveType);
            return (Int32)result.iVal;
        }

        /// <summary>
        /// Runs the command in float mode and reads the result through the union's fVal.
        /// </summary>
        public float SendFloatCmdViaSDO(String command, Int32 timeout, DriveHardwareType driveType = default(DriveHardwareType))
        {
            I2FUnion response = SendCmdViaSDO(command, false, timeout, driveType);
            return response.fVal;
        }

        /// <summary>
        /// Parses a text command into an SDO index, subindex, action and value, then either uploads
        /// a 32-bit value or downloads one. For a download, isIntCommand decides whether the value
        /// is sent as a plain integer or passed through I2FUnion.FloatToInt.
        /// </summary>
        public I2FUnion SendCmdViaSDO(String command,bool isIntCommand, Int32 timeout, DriveHardwareType driveType = default(DriveHardwareType))
        {
            ushort index;
            byte subindex, sdoAction;
            int intValue;
            float floatValue;
            bool isInt;
            // On a parse failure, null or empty input gets the "Empty SDO Command" message; any
            // other unparsable text is quoted back in the message.
            if (!CommandToSdoObjectIdConverter.Convert(command, driveType, out index, out subindex, out sdoAction, out intValue, out floatValue, out isInt))
            {
                var errorMessage = String.IsNullOrEmpty(command) ? "Empty SDO Command" : "Invalid SDO Command Format: " + command;
                MMCException.Throw(hndl,
                    errorMessage,0, null,
                    string.Empty, 0,
                    LibraryErrors.MMC_LIB_DATA_FORMAT_ERR,
                    MMCErrors.NC_OK, 0,
                    null);
                return new I2FUnion(); // Should not get here because of Exception
            }

            if (sdoAction == (byte)CommandToSdoObjectIdConverter.SDOCommandType.UPLOAD)
            {
                // Upload reads Marshal.SizeOf(int), that is 4 bytes, straight into intValue. This
                // overwrites any value the parser produced.
                UploadSDO(index, subindex, (uint)Marshal.SizeOf(typeof(int)), out intValue, timeout);
            }
            else
            {
                // In integer mode a parsed float is cast to int, so 2.7 becomes 2. In float mode
                // the conditional expression is of type float, so a parsed int such as 3 is
                // widened to 3.0f before FloatToInt receives it.
                intValue = isIntCommand ? (isInt ? intValue : (int)floatValue) : I2FUnion.FloatToInt(isInt ? intValue : floatValue);
                DownloadSDO(index, subindex, intValue, timeout);
            }
            // Returns the uploaded raw value, or the exact value that was downloaded, so the
            // caller can read either view of the union.
            return new I2FUnion(intValue);
        }

        /// <summary>
        /// Parses the command like SendCmdViaSDO but always ends in DownloadSDO and returns
        /// nothing.
        /// </summary>
        public void SendVoidCmdViaSDO(String command, Int32 timeout, DriveHardwareType driveType = default(DriveHardwareType))
        {
            ushort index;
            byte subindex, sdoAction;
            int intValue;
            float floatValue;
            bool isInt;
            if (!CommandToSdoObjectIdConverter.Convert(command, driveType, out index, out subindex, out sdoAction, out intValue, out floatValue, out isInt))
            {
                var errorMessage = String.IsNullOrEmpty(command) ? "Empty SDO Command" : "Invalid SDO Command Format: " + command;
                MMCException.Throw(hndl,
                    errorMessage, 0, null,
                    string.Empty, 0,
                    LibraryErrors.MMC_LIB_DATA_FORMAT_ERR,
                    MMCErrors.NC_OK, 0,
                    null);
                return; // Should not get here because of Exception
            }

            // A DOWNLOAD command sends its parsed value, as a plain int or as FloatToInt of the
            // float. Any other action sends 0 to the same index and subindex.
            var value = sdoAction == (byte)CommandToSdoObjectIdConverter.SDOCommandType.DOWNLOAD ? (isInt ? intValue : I2FUnion.FloatToInt(floatValue)) : 0;
            DownloadSDO(index, subindex, value, timeout);
        }

        /// <summary>
        /// 64-bit version of SendCmdViaSDO. It uses ConvertEx and the Ex upload and download calls,
        /// with long and double values, and returns an I2DUnion.
        /// </summary>
        public I2DUnion SendCmdViaSdoEx(String command, bool isIntCommand, Int32 timeout, DriveHardwareType driveType = default(DriveHardwareType))
        {
            ushort index;
            byte subindex, sdoAction;
            long longValue;
            double dblValue;
            bool isInt;
            if (!CommandToSdoObjectIdConverter.ConvertEx(command, driveType, out index, out subindex, out sdoAction, out longValue, out dblValue, out isInt))
            {
                var errorMessage = String.IsNullOrEmpty(command) ? "Empty SDO Command" : "Invalid SDO Command Format: " + command;
                MMCException.Throw(hndl,
                    errorMessage, 0, null,
                    string.Empty, 0,
                    LibraryErrors.MMC_LIB_DATA_FORMAT_ERR,
                    MMCErrors.NC_OK, 0,
                    null);
                return new I2DUnion(); // Should not get here because of Exception
            }

            if (sdoAction == (byte)CommandToSdoObjectIdConverter.SDOCommandType.UPLOAD)
            {
                // isIntCommand picks which UploadSdoEx overload runs, so the same object is read
                // either as a long or as a double.
                if (isIntCommand)
                {
                    UploadSdoEx(index, subindex, out longValue, timeout);
                    return new I2DUnion(longValue);
                }
                else
                {
                    UploadSdoEx(index, subindex, out dblValue, timeout);
                    return new I2DUnion(dblValue);
                }

            }
            else
            {
                if (isIntCommand)
                {
                    // Casting a parsed double to long truncates toward zero, so 2.9 becomes 2 and
                    // -2.9 becomes -2.
                    var value = isInt ? longValue : (long)dblValue;
                    DownloadSdoEx(index, subindex, value, timeout);
                    return new I2DUnion(value);
                }
                else
                {
                    // The conditional expression has type double, so a parsed long such as 5
                    // becomes 5.0 and the double overload of DownloadSdoEx is always called here.
                    // Longs above 2^53 can lose precision.
                    var value = isInt ? longValue : dblValue;
                    DownloadSdoEx(index, subindex, value, timeout);
                    return new I2DUnion(value);
                }
            }
        }

        /// <summary>
        /// Parses like SendCmdViaSdoEx and always performs an 8-byte download, returning nothing.
        /// </summary>
        public void SendVoidCmdViaSdoEx(String command, Int32 timeout, DriveHardwareType driveType = default(DriveHardwareType))
        {
            ushort index;
            byte subindex, sdoAction;
            long longValue;
            double dblValue;
            bool isInt;
            if (!CommandToSdoObjectIdConverter.ConvertEx(command, driveType, out index, out subindex, out sdoAction, out longValue, out dblValue, out isInt))
            {
                var errorMessage = String.IsNullOrEmpty(command) ? "Empty SDO Command" : "Invalid SDO Command Format: " + command;
                MMCException.Throw(hndl,
                    errorMessage, 0, null,
                    string.Empty, 0,
                    LibraryErrors.MMC_LIB_DATA_FORMAT_ERR,
                    MMCErrors.NC_OK, 0,
                    null);
                return; // Should not get here because of Exception
            }

            // BitConverter.GetBytes gives 8 bytes in the machine's byte order for either a long or
            // a double. A non-download command sends eight zero bytes instead.
            var value = sdoAction == (byte)CommandToSdoObjectIdConverter.SDOCommandType.DOWNLOAD ? (isInt ? System.BitConverter.GetBytes(longValue) : System.BitConverter.GetBytes(dblValue)) : new byte[8];
            DownloadSdoEx(index, subindex, value, 8, timeout);

        }
    }
}

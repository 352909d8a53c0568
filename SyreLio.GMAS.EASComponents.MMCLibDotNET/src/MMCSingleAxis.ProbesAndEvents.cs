using System;
using System.Text;
using System.ServiceModel;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Gallerex MMC Axis
    /// </summary>
    public partial class MMCSingleAxis : MMCNode, IMMCSingleAxis
    {
        #region Class Methods

        /// <summary>
        /// This method stops ongoing axis movement (using specified parameters) and transitions the axis to the ErrorStop state.
        /// </summary>
        /// <param name="eBufferMode">Specifies how the commanded stop motion shall be executed, relative to prior motion commands reject, interrupt, buffer execute after all prior buffered commands have finished.</param>
        public void Stop(MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            StopArgsIN inPar = new StopArgsIN();
            inPar.AxisName = AxisName;
            inPar.AxisReference = AxisReference;
            inPar.BufferMode = eBufferMode;
            // Deceleration and Jerk are the axis's current property values, narrowed from double
            // to float for the request. Any precision beyond float is lost on the wire.
            inPar.Deceleration = (float)Deceleration;
            inPar.Jerk = (float)Jerk;
            // Execute is fixed at 1 here instead of taking the axis's Execute property, so every
            // call to Stop requests execution.
            inPar.Execute = 1;

            // The reply is expected to be the function-block form, DefaultOutputFBArgs. Any other
            // reply type fails the cast below and is reported as MMC_LIB_DATA_ERR.
            IOutParam outPar = new DefaultOutputFBArgs();
            DefaultOutputFBArgs outPartmp = null;
            try
            {
                // StopEventSet runs only if SendMessage returns normally. If the send throws, the
                // internal stop event is not raised, and the Last* values are recorded before the
                // exception is rethrown.
                SendMessage(inPar, ref outPar);

                //  Raize internal stop event in case that the command was sent succesfuly (else exception was raised)
                StopEventSet();
            }
            catch (MMCException mmcEx)
            {
                //  Get the library reply
                LastLibraryError = mmcEx.LibraryError;
                // The exception's library error, device error and status are copied into the Last*
                // properties before rethrowing. Callers that catch the exception can then read the
                // same values from the axis.
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }
            outPartmp = outPar as DefaultOutputFBArgs;
            //  Check the reply packet
            if (outPartmp == null)
            {
                // A reply of the wrong type is reported as a library data error. The device error
                // is set to NC_OK and the status to 0 because no usable device reply exists in
                // this case.
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                // MMCException.Throw is expected to raise an exception. If it did not,
                // CheckDeviceError would receive a null reply.
                MMCException.Throw(hndl, "Stop Exception", inPar.CommandID,
                                        MMCConnection.GetDestinationAddress(hndl),
                                        inPar.AxisName, inPar.AxisReference,
                                        LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inPar.DataOut(), null);
            }
            // The device's own error code in the reply is checked only after the reply type has
            // been confirmed.
            CheckDeviceError("Stop", inPar, outPartmp);
        }

        /// <summary>
        /// Enable the Touch Probe function without using FB instance.
        /// </summary>
        /// <param name="ucTriggerType">The trigger condition to latch 0, 1, 2, 3. <see cref="TouchProbeFunctionEnum"/></param>
        [Obsolete("This method is obsolete. Use MMCMultiTouchProbe class instead.")]
        public void TouchProbeEnable(Byte ucTriggerType)
        {
            TouchProbeEnableArgsIN inPar = new TouchProbeEnableArgsIN();
            inPar.AxisName = AxisName;
            inPar.AxisReference = AxisReference;
            // Execute here comes from the axis property, not a constant. Whatever value is
            // currently set on the axis is what gets sent to the device.
            inPar.Execute = Execute;
            // The trigger type is sent as given; the documented values are 0 to 3, and this method
            // does no range check on it.
            inPar.TriggerType = ucTriggerType;

            IOutParam outPar = new DefaultOutputArgs();
            DefaultOutputArgs outPartmp = null;
            try
            {
                SendMessage(inPar, ref outPar);
            }
            catch (MMCException mmcEx)
            {
                //  Get the library reply
                LastLibraryError = mmcEx.LibraryError;
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }
            outPartmp = outPar as DefaultOutputArgs;
            //  Check the reply packet
            if (outPartmp == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "TouchProbeEnable Exception", inPar.CommandID,
                                        MMCConnection.GetDestinationAddress(hndl),
                                        inPar.AxisName, inPar.AxisReference,
                                        LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inPar.DataOut(), null);
            }
            CheckDeviceError("TouchProbeEnable", inPar, outPartmp);
        }

        /// <summary>
        /// Disables the touch probe setting.
        /// </summary>
        [Obsolete("This method is obsolete. Use MMCMultiTouchProbe class instead.")]
        public void TouchProbeDisable()
        {
            TouchProbeDisableArgsIN inPar = new TouchProbeDisableArgsIN();
            inPar.AxisName = AxisName;
            inPar.AxisReference = AxisReference;
            inPar.Execute = Execute;

            IOutParam outPar = new DefaultOutputArgs();
            DefaultOutputArgs outPartmp = null;
            try
            {
                SendMessage(inPar, ref outPar);
            }
            catch (MMCException mmcEx)
            {
                //  Get the library reply
                LastLibraryError = mmcEx.LibraryError;
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }
            outPartmp = outPar as DefaultOutputArgs;
            //  Check the reply packet
            if (outPartmp == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "TouchProbeDisable Exception", inPar.CommandID,
                                        MMCConnection.GetDestinationAddress(hndl),
                                        inPar.AxisName, inPar.AxisReference,
                                        LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inPar.DataOut(), null);
            }
            CheckDeviceError("TouchProbeDisable", inPar, outPartmp);
        }
               
		/// <summary>
        /// Performs a positioning referring to a memory buffer.
        /// </summary>
        /// <param name="hMemHandle">Handle to the memory buffer. The handle is a result of a previous store operation.</param>
        /// <param name="eBufferMode">Specifies how the command shall be executed, relative to the internal planner execution state.</param>
        public void PositionProfile(UInt32 hMemHandle, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            PositionProfileArgsIN inPar = new PositionProfileArgsIN();
            inPar.AxisName = AxisName;
            inPar.AxisReference = AxisReference;
            inPar.BufferMode = eBufferMode;
            // The memory handle is passed through unchanged. It must come from an earlier store
            // operation on the controller.
            inPar.MemHandle = hMemHandle;
            inPar.Execute = Execute;

            IOutParam outPar = new DefaultOutputArgs();
            DefaultOutputArgs outPartmp = null;
            try
            {
                SendMessage(inPar, ref outPar);
            }
            catch (MMCException mmcEx)
            {
                //  Get the library reply
                LastLibraryError = mmcEx.LibraryError;
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }
            outPartmp = outPar as DefaultOutputArgs;
            //  Check the reply packet
            if (outPartmp == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "PositionProfile Exception", inPar.CommandID,
                                        MMCConnection.GetDestinationAddress(hndl),
                                        inPar.AxisName, inPar.AxisReference,
                                        LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inPar.DataOut(), null);
            }
            CheckDeviceError("PositionProfile", inPar, outPartmp);
        }
        		
       	/// <summary>
	    /// Configures the specified axis to operate as a Virtual Encoder.
        /// </summary>
        /// <param name="dbLowPos">Low position of virtual encoder movement.</param>
        /// <param name="dbHighPos">High position of virtual encoder movement.</param>
        /// <param name="fFactor">Signal division factor (always positive)</param>
        /// <param name="ucMode">Operational mode of RVE: 0 – continuous mode, 1 – Slit mode</param>
        /// <param name="ucGroupID">Coordinated Motion axes group ID: Selects axes group used for virtual encoder start and stop.</param>
		public void ConfigVirtualEncoder(double dbLowPos, double dbHighPos, float fFactor, byte ucMode, byte ucGroupID)
        {
            ConfigVirtualEncoderArgsIN inPar = new ConfigVirtualEncoderArgsIN();
            inPar.AxisName = AxisName;
            inPar.AxisReference = AxisReference;
            inPar.LowPos = dbLowPos;
            inPar.HighPos = dbHighPos;
            // The factor is sent without a sign check, although it is documented as always
            // positive.
            inPar.Factor = fFactor;
            inPar.Mode = ucMode;
            inPar.GroupID = ucGroupID;

            IOutParam outPar = new DefaultOutputArgs();
            DefaultOutputArgs outPartmp = null;
            try
            {
                SendMessage(inPar, ref outPar);
            }
            catch (MMCException mmcEx)
            {
                //  Get the library reply
                LastLibraryError = mmcEx.LibraryError;
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }
            outPartmp = outPar as DefaultOutputArgs;
            //  Check the reply packet
            if (outPartmp == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "ConfigVirtualEncoder Exception", inPar.CommandID,
                                        MMCConnection.GetDestinationAddress(hndl),
                                        inPar.AxisName, inPar.AxisReference,
                                        LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inPar.DataOut(), null);
            }
			CheckDeviceError("ConfigVirtualEncoder", inPar, outPartmp);
        }

		/// <summary>
        /// Cancels the axis operating as a virtual encoder and set the axis to run as a standard axis.
        /// </summary>
        public void CancelVirtualEncoder()
        {
            // Only the axis identity is sent; the cancel request takes no further parameters.
            CancelVirtualEncoderArgsIN inPar = new CancelVirtualEncoderArgsIN();
            inPar.AxisName = AxisName;
            inPar.AxisReference = AxisReference;

            IOutParam outPar = new DefaultOutputArgs();
            DefaultOutputArgs outPartmp = null;
            try
            {
                SendMessage(inPar, ref outPar);
            }
            catch (MMCException mmcEx)
            {
                //  Get the library reply
                LastLibraryError = mmcEx.LibraryError;
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }
            outPartmp = outPar as DefaultOutputArgs;
            //  Check the reply packet
            if (outPartmp == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "CancelVirtualEncoder Exception", inPar.CommandID,
                                        MMCConnection.GetDestinationAddress(hndl),
                                        inPar.AxisName, inPar.AxisReference,
                                        LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inPar.DataOut(), null);
            }
            CheckDeviceError("CancelVirtualEncoder", inPar, outPartmp);
        }

        /// <summary>
        /// Enables the Motion Ended event that is triggered when motion of the specified axis ends.
        /// </summary>
        public void EnableEndMotionEvent()
        {
            EnableMotionEndEventArgsIN inPar = new EnableMotionEndEventArgsIN();
            inPar.AxisName = AxisName;
            inPar.AxisReference = AxisReference;

            IOutParam outPar = new DefaultOutputArgs();
            DefaultOutputArgs outPartmp = null;
            try
            {
                SendMessage(inPar, ref outPar);
            }
            catch (MMCException mmcEx)
            {
                //  Get the library reply
                LastLibraryError = mmcEx.LibraryError;
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }
            outPartmp = outPar as DefaultOutputArgs;
            //  Check the reply packet
            if (outPartmp == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "EnableEndMotionEvent Exception", inPar.CommandID,
                                        MMCConnection.GetDestinationAddress(hndl),
                                        inPar.AxisName, inPar.AxisReference,
                                        LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inPar.DataOut(), null);
            }
            CheckDeviceError("EnableEndMotionEvent", inPar, outPartmp);
        }

        /// <summary>
        /// Enables the Motion Ended event that is triggered when motion of the specified axis ends.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this axis motion end event has been succesfully enabled.
        /// <c>false</c> if any warning or error has been returned. 
        /// You can check the <see>LastLibraryError</see>, <see>LastError</see> and <see>LastErrorString</see> for the last operation result.
        /// </returns>
        public bool EnableEndMotionEventEx()
        {
            // Every exception, including those rethrown after the Last* values are recorded,
            // becomes false. Callers then read LastLibraryError, LastError and LastErrorString for
            // the cause.
            try
            {
                EnableEndMotionEvent();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Disables the Motion Ended event that is triggered when motion of the specified axis ends.
        /// </summary>
        public void DisableEndMotionEvent()
        {
            DisableMotionEndEventArgsIN inPar = new DisableMotionEndEventArgsIN();
            inPar.AxisName = AxisName;
            inPar.AxisReference = AxisReference;

            IOutParam outPar = new DefaultOutputArgs();
            DefaultOutputArgs outPartmp = null;
            try
            {
                SendMessage(inPar, ref outPar);
            }
            catch (MMCException mmcEx)
            {
                //  Get the library reply
                LastLibraryError = mmcEx.LibraryError;
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }
            outPartmp = outPar as DefaultOutputArgs;
            //  Check the reply packet
            if (outPartmp == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "DisableEndMotionEvent Exception", inPar.CommandID,
                                        MMCConnection.GetDestinationAddress(hndl),
                                        inPar.AxisName, inPar.AxisReference,
                                        LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inPar.DataOut(), null);
            }
            CheckDeviceError("DisableEndMotionEvent", inPar, outPartmp);
        }

        /// <summary>
        /// Makes the specified slave axis synchronize its motion to the master axis.
        /// </summary>
        /// <param name="inputParam1">One of three: source of master axis motion start/stop command trigger, determines which source is triggered in conjunction with the 'Start' flag will activate the link process, for any active link axis</param> 
        /// <param name="inputParam2">One of three: specifies the master axis select mask value, bit per axis value</param>
        /// <param name="inputParam3">One of three: specifies the AxesGroupHandle that represents the master group.</param>
        /// <param name="inputParam4">One of three: specifies the AxesGroupHandle that represents the master group.</param>
        /// <param name="slaveReference">One of two: specifies the axis instance number in the selected master group when using the CAM_NUMBER mode. The number is between 0 to the cardinality of the current AxesGroup.</param>
        /// <param name="mode">Specifies the way for setting the CAM selector to operational mode.</param>
        public void LinkAxis(uint inputParam1, uint inputParam2, uint inputParam3, uint inputParam4, ushort slaveReference, byte mode)
        {
            AxisLinkArgsIN inPar = new AxisLinkArgsIN();
            inPar.AxisName = AxisName;
            inPar.AxisReference = AxisReference;

            // The four input parameters and the mode are forwarded without interpretation. Which
            // of them the device uses depends on the mode value.
            inPar.InputParameter1 = inputParam1;
            inPar.InputParameter2 = inputParam2;
            inPar.InputParameter3 = inputParam3;
            inPar.InputParameter4 = inputParam4;
            // The slave reference is documented as lying between 0 and the cardinality of the
            // current axes group; no range check is made here.
            inPar.SlaveReference = slaveReference;
            inPar.Mode = mode;

            IOutParam outPar = new DefaultOutputArgs();
            DefaultOutputArgs outPartmp = null;
            try
            {
                SendMessage(inPar, ref outPar);
            }
            catch (MMCException mmcEx)
            {
                //  Get the library reply
                LastLibraryError = mmcEx.LibraryError;
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }
            outPartmp = outPar as DefaultOutputArgs;
            //  Check the reply packet
            if (outPartmp == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "LinkAxis Exception", inPar.CommandID,
                                        MMCConnection.GetDestinationAddress(hndl),
                                        inPar.AxisName, inPar.AxisReference,
                                        LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inPar.DataOut(), null);
            }
            CheckDeviceError("LinkAxis", inPar, outPartmp);
        }

        /// <summary>
        /// Unlink the motion of the specified slave axis according to the master axis.
        /// </summary>
        public void UnLinkAxis()
        {
            AxisUnLinkArgsIN inPar = new AxisUnLinkArgsIN();
            inPar.AxisName = AxisName;
            inPar.AxisReference = AxisReference;

            IOutParam outPar = new DefaultOutputArgs();
            DefaultOutputArgs outPartmp = null;
            try
            {
                SendMessage(inPar, ref outPar);
            }
            catch (MMCException mmcEx)
            {
                //  Get the library reply
                LastLibraryError = mmcEx.LibraryError;
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }
            outPartmp = outPar as DefaultOutputArgs;
            //  Check the reply packet
            if (outPartmp == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "UnLinkAxis Exception", inPar.CommandID,
                                        MMCConnection.GetDestinationAddress(hndl),
                                        inPar.AxisName, inPar.AxisReference,
                                        LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inPar.DataOut(), null);
            }
            CheckDeviceError("UnLinkAxis", inPar, outPartmp);
        }

        /// <summary>
        /// Commands the coordinated movement of the specified axis in dwell mode.
        /// </summary>
        /// <param name="dwellTimes">Dwell mode duration (coordinated movement) in CANOpen units, 0 for infinite dwell.</param>
        /// <returns>The handle of the related Function-Block.</returns>
        public UInt32 DWell(UInt32 dwellTimes)
        {
            DWellArgsIN inPar = new DWellArgsIN();
            inPar.AxisName = AxisName;
            inPar.AxisReference = AxisReference;

            // A dwell time of 0 requests an infinite dwell, according to the parameter
            // documentation.
            inPar.DWellTime = dwellTimes;

            IOutParam outPar = new DefaultOutputFBArgs();
            DefaultOutputFBArgs outPartmp = null;
            try
            {
                SendMessage(inPar, ref outPar);
            }
            catch (MMCException mmcEx)
            {
                //  Get the library reply
                LastLibraryError = mmcEx.LibraryError;
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }
            outPartmp = outPar as DefaultOutputFBArgs;
            //  Check the reply packet
            if (outPartmp == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "DWell Exception", inPar.CommandID,
                                        MMCConnection.GetDestinationAddress(hndl),
                                        inPar.AxisName, inPar.AxisReference,
                                        LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inPar.DataOut(), null);
            }
            CheckDeviceError("DWell", inPar, outPartmp);
            // The function-block handle is read only after CheckDeviceError has passed, so a
            // handle is returned only for a reply that reported no error.
            return outPartmp.Hndl;
        }

        /// <summary>
        /// Commands "move table" camming to start or as a superimposed option if a buffer is specified.
        /// </summary>
        /// <param name="eBufferMode">Specifies how the camming command shall be executed, relative to the internal planner execution state.</param>
        /// <param name="hMemHandle">Handle to the memory buffer. The handle is a result of a previous store operation.</param>
        /// <param name="superImposed"> Mode of operation. 0 : start motion mode, 1 : superimposed motion.</param>
        /// <returns>The handle of the related Function-Block.</returns>
        public UInt32 MoveTable(MC_BUFFERED_MODE_ENUM eBufferMode, UInt32 hMemHandle, byte superImposed)
        {
            MoveTableArgsIN inPar = new MoveTableArgsIN();
            inPar.AxisReference = AxisReference;
            inPar.AxisName = AxisName;

            // The transition parameters are cleared before the coordinate system, transition mode
            // and buffer mode are set, so no transition values are left from object construction.
            inPar.NillTransitionParams();

            // Table motion is sent with no coordinate system and no transition mode.
            inPar.CoordSystem = MC_COORD_SYSTEM_ENUM.MC_NONE_COORD;
            inPar.TransitionMode = NC_TRANSITION_MODE_ENUM.MC_TM_NONE_MODE;
            inPar.BufferMode = eBufferMode;

            inPar.MemHandle = hMemHandle;
            // SuperImposed is always sent as 0 regardless of the superImposed argument.
            inPar.SuperImposed = 0;

            // Exec is fixed at 1, so every call to MoveTable requests execution.
            inPar.Exec = 1;

            IOutParam outPar = new DefaultOutputFBArgs();
            DefaultOutputFBArgs outPartmp = null;
            try
            {
                SendMessage(inPar, ref outPar);
            }
            catch (MMCException mmcEx)
            {
                //  Get the library reply
                LastLibraryError = mmcEx.LibraryError;
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }
            outPartmp = outPar as DefaultOutputFBArgs;
            //  Check the reply packet
            if (outPartmp == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "MoveTable Exception", inPar.CommandID,
                                        MMCConnection.GetDestinationAddress(hndl),
                                        inPar.AxisName, inPar.AxisReference,
                                        LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inPar.DataOut(), null);
            }
            CheckDeviceError("MoveTable", inPar, outPartmp);
            // The returned handle identifies the function block that the controller created for
            // this table motion.
            return outPartmp.Hndl;
        }

        /// <summary>
        /// Starts "Bulk Upload" transfer mode.
        /// </summary>
        /// <param name="index">Index of the requested record</param>
        /// <param name="subindex">Subindex of the requested record</param>
        public void StartBulkUpload(UInt16 index, byte subindex)
        {
            StartBulkUploadArgsIN inPar = new StartBulkUploadArgsIN();
            inPar.AxisReference = AxisReference;
            inPar.AxisName = AxisName;

            // The index and subindex select the record to upload. Progress of the transfer is then
            // read through GetBulkUploadStatus.
            inPar.Index = index;
            inPar.SubIndex = subindex;


            IOutParam outPar = new DefaultOutputArgs();
            DefaultOutputArgs outPartmp = null;
            try
            {
                SendMessage(inPar, ref outPar);
            }
            catch (MMCException mmcEx)
            {
                //  Get the library reply
                LastLibraryError = mmcEx.LibraryError;
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }
            // If the reply is not of type DefaultOutputArgs, the cast yields null and the method
            // reports MMC_LIB_DATA_ERR.
            outPartmp = outPar as DefaultOutputArgs;
            //  Check the reply packet
            if (outPartmp == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "StartBulkUpload Exception", inPar.CommandID,
                                        MMCConnection.GetDestinationAddress(hndl),
                                        inPar.AxisName, inPar.AxisReference,
                                        LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inPar.DataOut(), null);
            }
            CheckDeviceError("StartBulkUpload", inPar, outPartmp);
        }

        /// <summary>
        /// Returns the status of the data transfer operation, and the error code. 
        /// </summary>
        /// <param name="bulkStatus">This structure contains return parameters of State, error code and handles.</param>
        public void GetBulkUploadStatus(ref BulkUploadStatus bulkStatus)
        {
            GetBulkUploadStatusArgsIN inPar = new GetBulkUploadStatusArgsIN();
            inPar.AxisReference = AxisReference;
            inPar.AxisName = AxisName;


            // This reply type carries the upload sizes, the error codes and the state, in addition
            // to the error and status fields.
            IOutParam outPar = new GetBulkUploadStatusArgsOut();
            GetBulkUploadStatusArgsOut outPartmp = null;
            try
            {
                SendMessage(inPar, ref outPar);
            }
            catch (MMCException mmcEx)
            {
                //  Get the library reply
                LastLibraryError = mmcEx.LibraryError;
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }
            outPartmp = outPar as GetBulkUploadStatusArgsOut;
            //  Check the reply packet
            if (outPartmp == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "StartBulkUpload Exception", inPar.CommandID,
                                        MMCConnection.GetDestinationAddress(hndl),
                                        inPar.AxisName, inPar.AxisReference,
                                        LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inPar.DataOut(), null);
            }
            // A non-zero ErrorID is handled here rather than by CheckDeviceError, because
            // bulkStatus must be left untouched when the call throws or returns early.
            if (outPartmp.ErrorID != (int)MMCErrors.NC_OK)
            {
                //	Warning!
                if ((outPartmp.ErrorID > 0) && (!GetWarningsState()))
                {
                    return;
                }

                // On a device-reported error the library error is NoError, and the device error
                // and status go into LastError and LastStatus. This lets a caller tell a device
                // error apart from a local reply-format problem.
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outPartmp.ErrorID;
                LastStatus = outPartmp.Status;

                MMCException.Throw(hndl, "GetBulkUploadStatus Exception", inPar.CommandID,
                                        MMCConnection.GetDestinationAddress(hndl),
                                        inPar.AxisName, inPar.AxisReference,
                                        LibraryErrors.NoError, (MMCErrors)outPartmp.ErrorID, outPartmp.Status, inPar.DataOut(), null);
            }

            // These fields are copied only after every error path has either thrown or returned. A
            // caller therefore sees either a complete new status or the previous contents of
            // bulkStatus.
            bulkStatus.SizeCompleted = outPartmp.SizeCompleted;
            bulkStatus.SizeReported = outPartmp.SizeReported;
            bulkStatus.CommError = outPartmp.CommError;
            bulkStatus.UploadError = outPartmp.UploadError;
            bulkStatus.UploadState = outPartmp.UploadState;
        }
        #endregion
    }
}

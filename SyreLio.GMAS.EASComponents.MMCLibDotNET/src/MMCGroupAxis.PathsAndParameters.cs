/*
 * Sends commands for one group axis to the controller: clearing kinematic transforms, switching
 * motion-end events, selecting, moving along, measuring and releasing paths, and reading or
 * writing group parameters. Every command follows one path: fill an input-args object with
 * AxisName and AxisReference, hand it and a preallocated reply object to SendMessage, then check
 * the reply. On any failure, LastLibraryError, LastError and LastStatus are filled before an
 * MMCException is raised or rethrown. CoordSystem, TransitionMode, TransitionParameter and
 * Superimposed are shared state: SetDefaultParams, SelectPath and MovePath write them, and the
 * short SelectPath and MovePath overloads read them back. Array parameter helpers either make one
 * round-trip per index or batch indices five at a time through ReadGroupParameters and
 * WriteGroupParametersImmediate.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
	/// Partial class of MMCGroupAxis (handling Algorithm functions).
	/// </summary>
	public partial class MMCGroupAxis : MMCAxis, IMMCGroupAxis, IMMCAxis
	{
        /// <summary>
        /// Disable all active kinematic transform.
        /// Function is not buffered.
        /// </summary>
        public void ClearKinTransform()
        {
            // A new input object is built on every call, so nothing from an earlier command
            // carries over into this request.
            var _pInputs = new EASComponents.MMCLibDotNET.InternalArgs.ClearKinTransformArgsIN();

            // Name and reference identify this group axis to the controller; every command in this
            // class stamps both before sending.
            _pInputs.AxisName = AxisName;
            _pInputs.AxisReference = AxisReference;

            // The reply object is preallocated as the type this command expects and passed by ref,
            // so SendMessage can fill it or swap in another IOutParam instance.
            EASComponents.MMCLibDotNET.InternalArgs.IOutParam pOutput = new EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs();
            try
            {
                SendMessage(_pInputs, ref pOutput);
            }
            catch (MMCException ex)
            {
                // The exception's library error, device error and status are copied into the Last*
                // properties before rethrowing, so a caller that catches it can still read them
                // from the axis.
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            // The as-cast yields null instead of throwing InvalidCastException when the object
            // left in pOutput is not a DefaultOutputArgs. That case is handled as a data error
            // just below.
            EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs pOutVal =
                (pOutput as EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs);

            if (pOutVal == null)
            {
                // A local data error is recorded with LastError NC_OK and status 0, which
                // separates it from an error reported by the device.
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                // The request's DataOut() bytes and the destination address of hndl go into the
                // exception along with the command ID and axis identity.
                MMCException.Throw(hndl, "ClearKinTransform Exception", _pInputs.CommandID, MMCConnection.GetDestinationAddress(hndl), _pInputs.AxisName, _pInputs.AxisReference,
                LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, _pInputs.DataOut(), null);
            }

            // Checking the device-side result in the reply is left to CheckDeviceError, which
            // receives the command name, the request and the typed reply.
            CheckDeviceError("ClearKinTransform", _pInputs, pOutVal);
        }
        /// <summary>
        /// Set all default params.
        /// </summary>
        /// <param name="stGroupAxisParams"></param>
        public void SetDefaultParams(MMC_MOTIONPARAMS_GROUP stGroupAxisParams)
        {
            // Only fields on this object are updated and nothing is sent. CopyTo throws
            // ArgumentException if a source array is longer than AuxPoint or EndPoint, and a
            // shorter source leaves the remaining destination entries unchanged.
            stGroupAxisParams.dAuxPoint.CopyTo(this.AuxPoint, 0);
            stGroupAxisParams.dEndPoint.CopyTo(this.EndPoint, 0);
            // The loop is bounded by the source length, so a source longer than
            // TransitionParameter throws IndexOutOfRangeException partway through, after the
            // earlier entries are already written.
            for (int i = 0; i < stGroupAxisParams.fTransitionParameter.Length; i++)
            {
                this.TransitionParameter[i] = stGroupAxisParams.fTransitionParameter[i];
            }
            // CoordSystem, TransitionMode, TransitionParameter and Superimposed are exactly what
            // MovePath(eBufferMode, hMemHandle, exec) sends, so calling this first sets the
            // defaults for that overload.
            this.CoordSystem = stGroupAxisParams.eCoordSystem;
            this.TransitionMode = stGroupAxisParams.eTransitionMode;
            this.Acceleration = stGroupAxisParams.fAcceleration;
            this.Deceleration = stGroupAxisParams.fDeceleration;
            this.Jerk = stGroupAxisParams.fJerk;
            this.Velocity = stGroupAxisParams.fVelocity;
            this.Execute = stGroupAxisParams.bExecute;
            this.Superimposed = stGroupAxisParams.bSuperimposed;
            this.ExecuteDelayMs = stGroupAxisParams.iExecDelayMs;
		}
        #region Group Axis Group
		#region AckEnableMotionEndEvent
       
		/// <summary>
		/// Enable saving UDP message when motion end event occurs. 
        /// Function is not buffered.
		/// </summary>
		public void EnableEndMotionEvent()
        {
            // Same request, reply and error flow as ClearKinTransform, with the motion-end enable
            // input type.
            var pInputs = new EASComponents.MMCLibDotNET.InternalArgs.EnableMotionEndEventArgsIN();

            pInputs.AxisName = AxisName;
            pInputs.AxisReference = AxisReference;

            EASComponents.MMCLibDotNET.InternalArgs.IOutParam pOutput = new EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs();
            try
            {
                SendMessage(pInputs, ref pOutput);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs pOutVal =
                (pOutput as EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs);

            // A reply of the wrong type is recorded as MMC_LIB_DATA_ERR, with no device error and
            // status 0.
            if (pOutVal == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "EnableEndMotionEvent Exception", pInputs.CommandID, MMCConnection.GetDestinationAddress(hndl), pInputs.AxisName, pInputs.AxisReference,
                LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, pInputs.DataOut(), null);
            }

            // The command name passed here is also the label used in the exception message above.
            CheckDeviceError("EnableEndMotionEvent", pInputs, pOutVal);
        }

        /// <summary>
        /// Exception-less version of EnableEndMotionEvent()
        /// </summary>
        public Boolean EnableEndMotionEventEx()
        {
            // The bare catch turns any exception into false, not only MMCException. The Last*
            // properties then keep whatever EnableEndMotionEvent recorded; an exception that was
            // not an MMCException leaves them as they were before the call.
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
        #endregion
        #region MMC_DisableMotionEndEvent
        /// <summary>
        /// Stopping the update of the	MotionEndEventArgs only at the next time the axis goes to "AxisDone" status or 
        /// updates the motionEnd counter as a result of stop(Halt....).
        /// Function is not buffered.
        /// </summary>
        public void DisableEndMotionEvent()
        {
            // Same flow as EnableEndMotionEvent, with the disable input type; there is no
            // exception-less variant.
            var pInputs = new EASComponents.MMCLibDotNET.InternalArgs.DisableMotionEndEventArgsIN();

            pInputs.AxisName = AxisName;
            pInputs.AxisReference = AxisReference;

            EASComponents.MMCLibDotNET.InternalArgs.IOutParam pOutput = new EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs();
            try
            {
                SendMessage(pInputs, ref pOutput);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs pOutVal =
                (pOutput as EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs);

            if (pOutVal == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "DisableEndMotionEvent Exception", pInputs.CommandID, MMCConnection.GetDestinationAddress(hndl), pInputs.AxisName, pInputs.AxisReference,
                LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, pInputs.DataOut(), null);
            }

            // No value is returned, so a caller learns about failure only through an exception or
            // the Last* properties.
            CheckDeviceError("DisableEndMotionEvent", pInputs, pOutVal);
        }
        #endregion
        #region MMC_SelectPath
        /// <summary>
        /// Prepare path (buffer axis target positions for each defined segment)
        /// </summary>
        /// <param name="eCoordSystem">axis work coordinate system</param>
        /// <param name="path">path</param>
        /// <param name="exec">exec / done</param>
        /// <returns>handle to the path which is done</returns>
        public UInt32 SelectPath(MC_COORD_SYSTEM_ENUM eCoordSystem, String path, Byte exec)
        {
            // Up to 100 characters are accepted and 101 are rejected as a user argument error
            // before anything is sent. A null path throws NullReferenceException at this check.
            if (path.Length > 100) // MC_MAX_PATH_SIZE
            {
                MMCException.Throw(hndl, "Path to long", 8348, MMCConnection.GetDestinationAddress(hndl), AxisName, AxisReference,
                LibraryErrors.MMC_USER_ARGUMENT_ERR, MMCErrors.NC_OK, 0, null, null);
            }

            // One byte per character, with no terminator added here.
            Byte[] byte_array = new Byte[path.Length];

            for (int i = 0; i < path.Length; i++)
            {
                // The byte cast keeps only the low 8 bits of each UTF-16 character in an unchecked
                // context, so 'A' (U+0041) and U+0141 both become 0x41.
                byte_array[i] = (byte)path[i];
            }

            var pInputs = new EASComponents.MMCLibDotNET.InternalArgs.PathSelectArgsIN();

            pInputs.AxisReference = AxisReference;
            pInputs.AxisName = AxisName;
            // CoordSystem is stored before the message is sent, so it keeps the new value even if
            // the call fails. SelectPath(path, exec) and the short MovePath overload read it
            // later.
            this.CoordSystem = eCoordSystem;
            pInputs.CoordSystem = eCoordSystem;
            pInputs.SetPath(byte_array);
            pInputs.Exec = exec;

            // This command expects a DefaultOutputFBArgs reply because the result handle is read
            // from its Hndl.
            EASComponents.MMCLibDotNET.InternalArgs.IOutParam pOutput = new EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs();
            try
            {
                SendMessage(pInputs, ref pOutput);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs pOutVal =
                (pOutput as EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs);

            if (pOutVal == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "SelectPath Exception", pInputs.CommandID, MMCConnection.GetDestinationAddress(hndl), pInputs.AxisName, pInputs.AxisReference,
                LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, pInputs.DataOut(), null);
            }

            // Hndl is read only after CheckDeviceError has seen the reply. The returned value is
            // what MovePath and UnSelectPath take as hMemHandle.
            CheckDeviceError("SelectPath", pInputs, pOutVal);
             return pOutVal.Hndl;
        }

        /// <summary>
        /// Prepare path (buffer axis target positions for each defined segment)
        /// </summary>
        /// <param name="path">path</param>
        /// <param name="exec">exec / done</param>
        /// <returns>handle to the path which is done</returns>
        public UInt32 SelectPath(String path, Byte exec)
        {
            // Uses the CoordSystem last stored by SetDefaultParams, SelectPath or MovePath.
            return this.SelectPath(this.CoordSystem, path, exec);
        }
        #endregion
        #region MMC_MovePath
        /// <summary>
        /// MMC_MovePath moves a group axis along a path (predefined by a call to either NCT_Read_File or MMC_SelectPath)
        /// </summary>
        /// <param name="transitionParams">transition parameter</param>
        /// <param name="eCoordSystem">group axis work coordinate system</param>
        /// <param name="eTransitionMode">transition mode</param>
        /// <param name="eBufferMode">buffer mode</param>
        /// <param name="hMemHandle">path memory handle</param>
        /// <param name="superImposed">super imposed</param>
        /// <param name="exec">exec / done</param>
        /// <returns>command execution handle</returns>
        public UInt32 MovePath(Double[] transitionParams, MC_COORD_SYSTEM_ENUM eCoordSystem, NC_TRANSITION_MODE_ENUM eTransitionMode, MC_BUFFERED_MODE_ENUM eBufferMode, UInt32 hMemHandle, Byte superImposed, Byte exec)
        {
            // CoordSystem, TransitionMode, TransitionParameter and Superimposed are updated before
            // sending, so they persist whether or not the call succeeds. CopyTo throws if
            // transitionParams is longer than TransitionParameter and leaves trailing entries
            // untouched if it is shorter.
            transitionParams.CopyTo(this.TransitionParameter, 0);
            this.CoordSystem = eCoordSystem;
            this.TransitionMode = eTransitionMode;
            this.Superimposed = superImposed;

            var pInputs = new EASComponents.MMCLibDotNET.InternalArgs.MovePathArgsIN();

            pInputs.AxisReference = AxisReference;
            pInputs.AxisName = AxisName;
            // The request takes its values from the stored fields, which match the arguments after
            // the assignments above.
            pInputs.SetTransitionParams(TransitionParameter);
            pInputs.CoordSystem = CoordSystem; 
            pInputs.TransitionMode = TransitionMode;
            // Buffer mode, memory handle and exec are not stored, so each call must supply them.
            pInputs.BufferMode = eBufferMode; 
            pInputs.MemHandle = hMemHandle;
            pInputs.SuperImposed = Superimposed;
            pInputs.Exec = exec;

            EASComponents.MMCLibDotNET.InternalArgs.IOutParam pOutput = new EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs();
            try
            {
                SendMessage(pInputs, ref pOutput);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs pOutVal =
                (pOutput as EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs);

            // The reply must be a DefaultOutputFBArgs, because its Hndl is returned below.
            if (pOutVal == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "MovePath Exception", pInputs.CommandID, MMCConnection.GetDestinationAddress(hndl), pInputs.AxisName, pInputs.AxisReference,
                LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, pInputs.DataOut(), null);
            }

            CheckDeviceError("MovePath", pInputs, pOutVal);
            // Hndl is the handle of this move command, separate from the path memory handle passed
            // in.
            return pOutVal.Hndl;
        }

        /// <summary>
        /// MMC_MovePath moves a group axis along a path (predefined by a call to either NCT_Read_File or MMC_SelectPath)
        /// </summary>
        /// <param name="eBufferMode">buffer mode</param>
        /// <param name="hMemHandle">path memory handle</param>
        /// <param name="exec">exec / done</param>
        /// <returns>command execution handle</returns>
        public UInt32 MovePath(MC_BUFFERED_MODE_ENUM eBufferMode, UInt32 hMemHandle, Byte exec)
        {
            // Passes the stored fields back into the full overload. TransitionParameter is then
            // copied onto itself, which leaves it unchanged.
            return this.MovePath(TransitionParameter, CoordSystem, TransitionMode, eBufferMode, hMemHandle, Superimposed, exec);
        }
        #endregion
        #region MMC_UnSelectPath
        /// <summary>
        /// Clear memory handle
        /// </summary>
        /// <param name="hMemHandle">path handle/memory handle</param>
        /// <param name="exec">exec / done</param>
        public void UnSelectPath(UInt32 hMemHandle, Byte exec)
        {
            // Releases the path memory handle given by hMemHandle. Only a plain DefaultOutputArgs
            // reply is expected and nothing is returned.
            var pInputs = new EASComponents.MMCLibDotNET.InternalArgs.PathUnSelectArgsIN();

            pInputs.AxisReference = AxisReference;
            pInputs.AxisName = AxisName;
            pInputs.MemHandle = hMemHandle;
            pInputs.Exec = exec;

            EASComponents.MMCLibDotNET.InternalArgs.IOutParam pOutput = new EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs();
            try
            {
                SendMessage(pInputs, ref pOutput);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs pOutVal =
                (pOutput as EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs);

            if (pOutVal == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "UnSelectPath Exception", pInputs.CommandID, MMCConnection.GetDestinationAddress(hndl), pInputs.AxisName, pInputs.AxisReference,
                LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, pInputs.DataOut(), null);
            }

            CheckDeviceError("UnSelectPath", pInputs, pOutVal);
        }
        #endregion
        #region MMC_PathGetLengths
        /// <summary>
        /// Get lenght of predefined path
        /// </summary>
        /// <param name="memHandle">path handle / memory handle</param>
        /// <param name="startSegment">start segment</param>
        /// <param name="segmentsNumber">number of segments</param>
        /// <param name="execute">exec / done</param>
        /// <param name="lengths">vector of calculated lengths</param>
        /// <returns>retvalsNum</returns>
        public UInt32 PathGetLengths(UInt32 memHandle, UInt32 startSegment, UInt32 segmentsNumber, Boolean execute, out Double[] lengths)
        {
            // The Boolean execute flag is sent as a byte: 1 for true, 0 for false.
            var pInputs = new InternalArgs.PathGetLenghArgsIn(memHandle, startSegment, segmentsNumber, (Byte)(execute ? 1 : 0));
            
            pInputs.AxisReference = AxisReference;
            pInputs.AxisName = AxisName;

            // The reply type carries ErrorID, Status, Lengths and RetValsNumber, all of which are
            // read below.
            EASComponents.MMCLibDotNET.InternalArgs.IOutParam pOutput = new EASComponents.MMCLibDotNET.InternalArgs.PathGetLenghArgsOut();
            try
            {
                SendMessage(pInputs, ref pOutput);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            EASComponents.MMCLibDotNET.InternalArgs.PathGetLenghArgsOut pOutVal =
                (pOutput as EASComponents.MMCLibDotNET.InternalArgs.PathGetLenghArgsOut);

            if (pOutVal == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "PathGetLengths Exception", pInputs.CommandID, MMCConnection.GetDestinationAddress(hndl), pInputs.AxisName, pInputs.AxisReference,
                LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, pInputs.DataOut(), null);
            }

            else if (pOutVal.ErrorID != 0)
            {
                // Instead of calling CheckDeviceError, this method checks ErrorID itself. Any
                // nonzero value, positive or negative, is recorded as a device error with library
                // error NoError and raised; no warning exemption applies, unlike GetParameter.
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)pOutVal.ErrorID;
                LastStatus = pOutVal.Status;

                MMCException.Throw(hndl, "PathGetLengths Exception", pInputs.CommandID, MMCConnection.GetDestinationAddress(hndl), pInputs.AxisName, pInputs.AxisReference,
                LibraryErrors.NoError, (MMCErrors)pOutVal.ErrorID, pOutVal.Status, pInputs.DataOut(), null);

            }

            // The output array always has 170 elements, whatever segmentsNumber is. CopyTo throws
            // if Lengths is longer, and entries past the end of Lengths stay 0.0.
            lengths = new Double[170];

            pOutVal.Lengths.CopyTo(lengths, 0);

            // RetValsNumber comes back separately from the fixed-size lengths array.
            return pOutVal.RetValsNumber;
        }

        #endregion
        #endregion
        #region Set/GetGroupParameter
        #region Set/Get Single Value Parameter
        /// <summary>
        /// Set mmc parameter
        /// </summary>
        /// <param name="dbValue">value to set</param>
        /// <param name="eNumber">parameter number</param>
        /// <param name="iIndex">index of parameter, if is array else 0</param>
        public void SetParameter(Double dbValue, MMC_PARAMETER_LIST_ENUM eNumber, int iIndex)
        {
            // The enum is cast to its numeric value, so both overloads send the same request.
            SetParameter(dbValue, (UInt32)eNumber, iIndex);
        }

        /// <summary>
        /// Lets callers pass a raw parameter number instead of an MMC_PARAMETER_LIST_ENUM value.
        /// </summary>
        public void SetParameter(Double dbValue, UInt32 parameterNumber, int iIndex)
        {
            var pInputs = new EASComponents.MMCLibDotNET.InternalArgs.GroupWriteParametrArgsIN();

            pInputs.AxisName = AxisName;
            pInputs.AxisReference = AxisReference;
            pInputs.ParameterNumber = parameterNumber;
            // The index is sent as given; per the enum overload's doc, 0 selects a non-array
            // parameter.
            pInputs.ParameterArrIndex = iIndex;
            pInputs.Value = dbValue;
            pInputs.Enable = 1; //1 Execute 

            EASComponents.MMCLibDotNET.InternalArgs.IOutParam pOutput = new EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs();
            try
            {
                SendMessage(pInputs, ref pOutput);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs pOutVal = 
                (pOutput as EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs);

            if (pOutVal == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "SetParameter Exception", pInputs.CommandID, MMCConnection.GetDestinationAddress(hndl), pInputs.AxisName, pInputs.AxisReference,
                LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, pInputs.DataOut(), null);
            }

            // Device-side errors in the write reply are left to CheckDeviceError.
            CheckDeviceError("SetParameter", pInputs, pOutVal);
        }

        /// <summary>
        /// Get mmc group parameter
        /// </summary>
        /// <param name="eNumber">parameter number</param>
        /// <param name="iIndex">index of parameter, 0 if is not array</param>
        /// <returns>parameter value</returns>
        public Double GetParameter(MMC_PARAMETER_LIST_ENUM eNumber, int iIndex)
        {
            // Numeric overload below does the work.
            return GetParameter((UInt32)eNumber, iIndex);
        }
        
        public Double GetParameter(UInt32 parameterNumber, int iIndex)
        {
            var pInputs = new EASComponents.MMCLibDotNET.InternalArgs.GroupReadParametrArgsIN();
            pInputs.AxisName = AxisName;
            pInputs.AxisReference = AxisReference;
            pInputs.ParameterNumber = parameterNumber;
            pInputs.ParameterArrIndex = iIndex;
            pInputs.Enable = 1; //1 Execute   

            // The read reply type carries Value, ErrorID and Status.
            EASComponents.MMCLibDotNET.InternalArgs.IOutParam pOutput = new EASComponents.MMCLibDotNET.InternalArgs.GroupReadParametrArgsOUT();
            try
            {
                SendMessage(pInputs, ref pOutput);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }
            EASComponents.MMCLibDotNET.InternalArgs.GroupReadParametrArgsOUT pOutVal =
                (pOutput as EASComponents.MMCLibDotNET.InternalArgs.GroupReadParametrArgsOUT);

            if (pOutVal == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "GetParameter Exception", pInputs.CommandID, MMCConnection.GetDestinationAddress(hndl), pInputs.AxisName, pInputs.AxisReference,
                LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, pInputs.DataOut(), null);
            }

            // A positive ErrorID is returned as a normal value while GetWarningsState() is false:
            // for example, ErrorID 5 with warnings off returns Value and leaves the Last*
            // properties as they were. A negative ErrorID, or any nonzero one with warnings on, is
            // recorded and raised.
            if (pOutVal.ErrorID != 0)
            {
                if (pOutVal.ErrorID > 0 && GetWarningsState() == false)
                {
                    return pOutVal.Value;
                }

                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)pOutVal.ErrorID;
                LastStatus = pOutVal.Status;

                MMCException.Throw(hndl, "GetParameter Exception", pInputs.CommandID, MMCConnection.GetDestinationAddress(hndl), pInputs.AxisName, pInputs.AxisReference,
                LibraryErrors.NoError, (MMCErrors)pOutVal.ErrorID, pOutVal.Status, pInputs.DataOut(), null);
            }
            // Reached when ErrorID is 0.
            return pOutVal.Value;
        }
        #endregion
        #region Get/Set Array Value Parameter
        /// <summary>
        /// Returns null rather than throwing when firstIndex is negative or paramsCount is below 1.
        /// Makes one GetParameter round-trip per element: firstIndex 2 with paramsCount 3 reads
        /// indices 2, 3 and 4. If any read throws, the values already read are not returned.
        /// </summary>
        public Double[] GetParametersArray(
            UInt32 parameterNumber,
            int firstIndex,
            int paramsCount)
        {
            if (firstIndex < 0 || paramsCount < 1)
                return null;

            double[] res = new double[paramsCount];
            for (int i = 0; i < paramsCount; ++i)
                res[i] = this.GetParameter(parameterNumber, i + firstIndex);

            return res;
        }

        /// <summary>
        /// Invalid input throws ApplicationException before anything is sent, and entries of arr
        /// past paramsCount are ignored. arr[i] is written to index firstIndex + i one call at a
        /// time, so if a later write throws, the earlier ones have already been sent.
        /// </summary>
        public void SetParametersArray(
            UInt32 parameterNumber,
            int firstIndex,
            int paramsCount,
            double[] arr)
        {
            if (firstIndex < 0 || paramsCount < 1 ||
                arr == null || arr.Length < paramsCount)
            {
                throw new System.ApplicationException("SetParametersArray invalid input data");
            }

            for (int i = 0; i < paramsCount; ++i)
                this.SetParameter(arr[i], parameterNumber, i + firstIndex);
        }
        #endregion
        #region Get/Set Double Array Value Parameter
        /// <summary>
        /// Same null-on-invalid-input rule as GetParametersArray, but indices are read in batches
        /// through ReadGroupParameters instead of one GetParameter call each.
        /// </summary>
        public Double[] GetDoubleParametersArray(
            UInt32 parameterNumber,
            int firstIndex,
            int paramsCount)
        {
            if (firstIndex < 0 || paramsCount < 1)
                return null;

            // Batch size. The literal 5 used for the index and copy offsets below must stay equal
            // to this constant.
            const int MmcArrayLength = 5;

            var remains = paramsCount % MmcArrayLength;
            // Ceiling division: paramsCount 12 gives remains 2 and frames 3, while paramsCount 10
            // gives remains 0 and frames 2, both full.
            var frames = remains > 0 ? (paramsCount / MmcArrayLength) + 1 : (paramsCount / MmcArrayLength);

            double[] result = new double[paramsCount];

            for (int i = 0; i < frames; ++i)
            {
                Byte responsesCount = 0;

                double[] tempResults;
                SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.ReadGroupParametersArgs[] readParams;

                Byte frameSize;
                // Only the last frame can be short, and only when paramsCount is not a multiple of
                // 5.
                if (remains > 0 && i == frames - 1)
                {
                    tempResults = new double[remains];
                    readParams = new InternalArgs.ReadGroupParametersArgs[remains];
                    frameSize = (Byte)remains;
                }
                else
                {
                    tempResults = new double[MmcArrayLength];
                    readParams = new InternalArgs.ReadGroupParametersArgs[MmcArrayLength];
                    frameSize = MmcArrayLength;
                }

                for (int j = 0; j < frameSize; ++j)
                {
                    readParams[j] = new InternalArgs.ReadGroupParametersArgs();
                    // Each entry carries the base class axisRef, the parameter number and its own
                    // absolute index.
                    readParams[j].usAxisRef = base.axisRef;
                    readParams[j].uiParameterNumber = parameterNumber;
                    readParams[j].iParameterIndex = firstIndex + (i * 5) + j;
                }

                // tempResults is passed by ref, so ReadGroupParameters can fill it or replace it
                // before the copy below.
                this.ReadGroupParameters(readParams, frameSize, ref tempResults, ref responsesCount);

                // Frame i lands at offset i*5. With firstIndex 3 and paramsCount 12, frames read
                // indices 3–7, 8–12 and 13–14 into result positions 0–4, 5–9 and 10–11.
                Array.Copy(tempResults, 0, result, i * 5, frameSize);
            } // end of for

            return result;
        }

        /// <summary>
        /// The write counterpart of GetDoubleParametersArray. Unlike the reader, invalid input
        /// throws instead of returning null.
        /// </summary>
        public void SetDoubleParametersArray(
            UInt32 parameterNumber,
            int firstIndex,
            int paramsCount,
            double[] arr)
        {
            // arr must hold at least paramsCount values; any beyond that are ignored.
            if (firstIndex < 0 || paramsCount < 1 ||
                arr == null || arr.Length < paramsCount)
            {
                throw new System.ApplicationException("SetDoubleParametersArray invalid input data");
            }

            const int MmcArrayLength = 5;

            var remains = paramsCount % MmcArrayLength;
            // Same ceiling division as the reader: 7 values give frames of 5 and 2.
            var frames = remains > 0 ? (paramsCount / MmcArrayLength) + 1 : (paramsCount / MmcArrayLength);

            for (int i = 0; i < frames; ++i)
            {
                SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.GroupParametersArgs[] readParams;

                Byte frameSize;
                if (remains > 0 && i == frames - 1)
                {
                    readParams = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.GroupParametersArgs[remains];
                    frameSize = (Byte)remains;
                }
                else
                {
                    readParams = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.GroupParametersArgs[MmcArrayLength];
                    frameSize = MmcArrayLength;
                }

                for (int j = 0; j < frameSize; ++j)
                {
                    // binx is both the position in arr and the offset from firstIndex, so arr[0]
                    // goes to index firstIndex.
                    int binx = i * MmcArrayLength + j;
                    readParams[j] = new InternalArgs.GroupParametersArgs();
                    readParams[j].usAxisRef = base.axisRef;
                    readParams[j].iParameterNumber = (int)parameterNumber;
                    readParams[j].iParameterIndex = firstIndex + binx;
                    readParams[j].dbValue = arr[binx];
                }

                // Frames are sent in order, so if a later frame's call throws, the earlier frames
                // have already been written.
                this.WriteGroupParametersImmediate(readParams, frameSize);
            } // end of for
        }
        #endregion
        #region Set/Get Boolean Value Parameter
        /// <summary>
        /// Set mmc axis boolean parameter
        /// </summary>
        /// <param name="dbValue">value to set</param>
        /// <param name="eNumber">parameter id</param>
        /// <param name="iIndex">Index of parameter, if is array else 0</param>
        public void SetBoolParameter(Int32 dbValue, MMC_BOOLEAN_PARAMETER_LIST_ENUM eNumber, int iIndex)
        {
            // The enum is cast to uint and forwarded.
            SetBoolParameter(dbValue, (uint)eNumber, iIndex);
        }
        /// <summary>
        /// Same flow as SetParameter(Double, UInt32, int), but the value is an Int32 and the
        /// request is the boolean-parameter write type.
        /// </summary>
        public void SetBoolParameter(Int32 dbValue, UInt32 eNumber, int iIndex)
        {
            var pInputs = new EASComponents.MMCLibDotNET.InternalArgs.GroupWriteBoolParametrArgsIN();
            pInputs.AxisName = AxisName;
            pInputs.AxisReference = AxisReference;
            pInputs.ParameterNumber = eNumber;
            pInputs.ParameterArrIndex = iIndex;
            pInputs.Value = dbValue;
            pInputs.Enable = 1; //1 Execute 

            EASComponents.MMCLibDotNET.InternalArgs.IOutParam pOutput = new EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs();
            try
            {
                SendMessage(pInputs, ref pOutput);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }
           
            EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs pOutVal =
                (pOutput as EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs);

            if (pOutVal == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "SetParameter Exception", pInputs.CommandID, MMCConnection.GetDestinationAddress(hndl), pInputs.AxisName, pInputs.AxisReference,
                LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, pInputs.DataOut(), null);
            }

            CheckDeviceError("SetParameter", pInputs, pOutVal);
        }
        
        /// <summary>
        /// Get mmc boolean parameter
        /// </summary>
        /// <param name="eNumber">parameter id</param>
        /// <param name="iIndex">Index of parameter, 0 if is not array</param>
        /// <returns>parameter bool value</returns>
        public UInt32 GetBoolParameter(MMC_BOOLEAN_PARAMETER_LIST_ENUM eNumber, int iIndex)
        {
            return GetBoolParameter((uint)eNumber, iIndex);
        }
        
        /// <summary>
        /// Same flow as GetParameter(UInt32, int), using the boolean-parameter request and reply
        /// types and returning a UInt32.
        /// </summary>
        public UInt32 GetBoolParameter(UInt32 eNumber, int iIndex)
        {

            //Create mmc struct for function call
            var pInputs = new EASComponents.MMCLibDotNET.InternalArgs.GroupReadBoolParametrArgsIN();
            pInputs.AxisName = AxisName;
            pInputs.AxisReference = AxisReference;
            pInputs.ParameterNumber = eNumber;
            pInputs.ParameterArrIndex = iIndex;
            pInputs.Enable = 1; //1 Execute   

            EASComponents.MMCLibDotNET.InternalArgs.IOutParam pOutput = new EASComponents.MMCLibDotNET.InternalArgs.GroupReadBoolParametrArgsOUT();
            try
            {
                SendMessage(pInputs, ref pOutput);
            }
            catch (MMCException ex)
            {
                LastLibraryError = ex.LibraryError;
                LastError = ex.MMCError;
                LastStatus = ex.Status;
                throw ex;
            }

            EASComponents.MMCLibDotNET.InternalArgs.GroupReadBoolParametrArgsOUT pOutVal =
                (pOutput as EASComponents.MMCLibDotNET.InternalArgs.GroupReadBoolParametrArgsOUT);

            if (pOutVal == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(hndl, "GetBoolParameter Exception", pInputs.CommandID, MMCConnection.GetDestinationAddress(hndl), pInputs.AxisName, pInputs.AxisReference,
                LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, pInputs.DataOut(), null);
            }

            // Same warning rule as GetParameter: a positive ErrorID with GetWarningsState() false
            // returns Value without recording anything.
            if (pOutVal.ErrorID != 0)
            {
                if (pOutVal.ErrorID > 0 && GetWarningsState() == false)
                {
                    return pOutVal.Value;
                }

                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)pOutVal.ErrorID;
                LastStatus = pOutVal.Status;

                MMCException.Throw(hndl, "GetBoolParameter Exception", pInputs.CommandID, MMCConnection.GetDestinationAddress(hndl), pInputs.AxisName, pInputs.AxisReference,
                LibraryErrors.NoError, (MMCErrors)pOutVal.ErrorID, pOutVal.Status, pInputs.DataOut(), null);
            }
            return pOutVal.Value;
        }

        /// <summary>
        /// One GetBoolParameter round-trip per index. Invalid ranges return null, and a throw
        /// discards values already read.
        /// </summary>
        public UInt32[] GetBoolParametersArray(
            UInt32 parameterNumber,
            int firstIndex,
            int paramsCount)
        {
            if (firstIndex < 0 || paramsCount < 1)
                return null;

            UInt32[] res = new UInt32[paramsCount];
            for (int i = 0; i < paramsCount; ++i)
                res[i] = this.GetBoolParameter(parameterNumber, i + firstIndex);

            return res;
        }
        #endregion
        #region Get Integer Parameter
        /// <summary>
        /// Get mmc int parameter converted from bool
        /// </summary>
        /// <param name="eNumber">parameter id</param>
        /// <param name="iIndex">Index of parameter, 0 if is not array</param>
        /// <returns>parameter int value</returns>
        public Int32 GetIntParameter(MMC_BOOLEAN_PARAMETER_LIST_ENUM eNumber, int iIndex)
        {
            return GetIntParameter((uint)eNumber, iIndex);
        }
        
        /// <summary>
        /// In an unchecked context, UInt32 values above Int32.MaxValue wrap to negative: 0xFFFFFFFF
        /// becomes -1.
        /// </summary>
        public Int32 GetIntParameter(UInt32 eNumber, int iIndex)
        {
            return (Int32)GetBoolParameter(eNumber, iIndex);
        }

        /// <summary>
        /// Same per-index loop and null-on-invalid-input rule as GetBoolParametersArray, with each
        /// value cast through GetIntParameter.
        /// </summary>
        public Int32[] GetIntParametersArray(
            UInt32 parameterNumber,
            int firstIndex,
            int paramsCount)
        {
            if (firstIndex < 0 || paramsCount < 1) 
                return null;

            Int32[] res = new Int32[paramsCount];
            for (int i = 0; i < paramsCount; ++i)
                res[i] = this.GetIntParameter(parameterNumber, i + firstIndex);

            return res;
        }
        #endregion
        #endregion
    }
}

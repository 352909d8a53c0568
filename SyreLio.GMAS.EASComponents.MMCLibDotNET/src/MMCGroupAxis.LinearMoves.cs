using System;
using System.Collections.Generic;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Class that allows to handle a group axis in closed state and FB commands application. It inherits from MMCAxis class
    /// </summary>
    /// <remarks>
    /// This class is available only in GMAS library.
    /// </remarks> 	
    public partial class MMCGroupAxis : MMCAxis, IMMCGroupAxis, IMMCAxis
    {
        #region MMCGroupAxis public FB and Nc commands(networking)

        #region MoveInterpolation : move two axis in a timing sunchronization.
        
        #region Move LinearAbsolute 

        /// <summary>
        /// Positional move - move command , position is absolute
        /// </summary>
        /// <param name="dVelocity">maximum velocity</param>
        /// <param name="dAcceleration">maximum acceleration</param>
        /// <param name="dDeceleration">maximum deceleration</param>
        /// <param name="dJerk">maximum jerk</param>
        /// <param name="dPosition">destination position</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <param name="eCoordSystem">The coordinate system to operate in</param>
        /// <param name="nExecuteDelayMs">wait in ms before starting the move</param>
        /// <param name="superimposed">Superimposing moves simultaneously</param>
        /// <param name="execute">start when the axis is not in motion or when current motion is finished</param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearAbsoluteRepetitiveEx(double dVelocity, double dAcceleration, double dDeceleration, double dJerk,
                                                   double[] dPosition, MC_BUFFERED_MODE_ENUM eBufferMode, MC_COORD_SYSTEM_ENUM eCoordSystem,
                                                  uint nExecuteDelayMs, byte superimposed, byte execute)
		{
            // Each call builds a fresh argument object, so no value from an earlier move leaks
            // into this one.
            MoveLinerarAbsoluteRepetitiveExArgsIN inParam = new MoveLinerarAbsoluteRepetitiveExArgsIN();

            // CopyTo writes into the array the argument object already holds, starting at index 0;
            // it throws if dPosition is null or longer than that array. A shorter dPosition leaves
            // the tail entries as they were.
            dPosition.CopyTo(inParam.Position, 0); 
            inParam.Velocity = dVelocity; 
            inParam.Acceleration = dAcceleration; 
            inParam.Deceleration = dDeceleration; 
            inParam.Jerk = dJerk; 
            inParam.BufferMode = eBufferMode;
            inParam.CoordSystem = eCoordSystem; 
            inParam.ExecDelayMs = nExecuteDelayMs; 
            inParam.Superimposed = superimposed; 
            inParam.Execute = execute; 
            // The Inner method adds the axis name and reference, so this method only has to fill
            // in the motion values.
            return MoveLinearAbsoluteRepetitiveExInner(inParam);
        }

        /// <summary>
        /// Shared send path for the repetitive absolute move. It sends the request, records the
        /// outcome in LastLibraryError, LastError and LastStatus, and returns the handle from the
        /// reply.
        /// </summary>
        uint MoveLinearAbsoluteRepetitiveExInner(MoveLinerarAbsoluteRepetitiveExArgsIN inParam) 
        {
            // The axis identity is set here rather than by the public overloads, so every request
            // leaves with this object's current name and reference.
            inParam.AxisName = this.AxisName; 
            inParam.AxisReference = this.AxisReference; 
            // outParam is passed by ref, so SendMessage may replace it with an object of another
            // type. The type test after the call relies on this.
            IOutParam outParam = new DefaultOutputFBArgs();
            DefaultOutputFBArgs defaultOutputFBParam = null;

            try
            {
                // A failure raised anywhere below this call arrives as an MMCException and is
                // handled by the catch block.
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException err)
            {
                //Catch all MMC exceptions (from all levels) and save them localy, also re-throw them from local function
                LastLibraryError = err.LibraryError;
                // The three Last* fields are set together so that callers who read them after a
                // failure see one consistent error.
                LastError = err.MMCError;
                LastStatus = err.Status;

                // Rethrowing lets the caller see the failure, and the recorded values stay
                // available after the exception is handled.
                throw err;
            }

            // The "as" cast yields null instead of throwing when the reply is not a
            // DefaultOutputFBArgs. The null test below handles that case.
            defaultOutputFBParam = outParam as DefaultOutputFBArgs;
            if (defaultOutputFBParam == null)
            {
                // A reply of the wrong type counts as a library data error. The controller error
                // is left at NC_OK and the status at 0, because the device itself reported
                // nothing.
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                // Passes the same values that were just stored, plus the request data from
                // DataOut, so the exception matches LastLibraryError, LastError and LastStatus.
                MMCException.Throw(this.hndl, "MoveLinearAbsoluteRepetitiveEx Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(this.hndl), inParam.AxisName, inParam.AxisReference,
                        LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut()); 
            }
            //Check AD state and Error occured
            CheckDeviceError("MoveLinearAbsoluteRepetitiveEx", inParam, defaultOutputFBParam);

            // This handle is the one the controller issued for this move request.
            return defaultOutputFBParam.Hndl;
        }

        #endregion

        #region Move Absolute 

        /// <summary>
        /// Positional move - move command , position is absolute
        /// </summary>
        /// <param name="fVelocity">maximum velocity</param>
        /// <param name="dbPosition">destination position</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <param name="execute">start when the axis is not in motion or when current motion is finished 
        /// </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearAbsolute(float fVelocity, double[] dbPosition, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute) 
		{

            MoveLinerarAbsoluteArgsIN inParam = new MoveLinerarAbsoluteArgsIN(); 
            // The defaults go in first and the explicit assignments below come after them, so the
            // caller's velocity, buffer mode and execute flag always win.
            CopyMoveLinearAbsParams(ref inParam, dbPosition); 
            inParam.Velocity = fVelocity; 
            inParam.BufferMode = eBufferMode;
            inParam.Execute = execute;
            return MoveLinearAbsoluteInner(inParam);
        }

        /// <summary>
        /// Positional move - move command , position is absolute
        /// </summary>
        /// <param name="fVelocity">maximum velocity</param>
        /// <param name="dbPosition">destination position</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearAbsolute(float fVelocity, double[] dbPosition, MC_BUFFERED_MODE_ENUM eBufferMode)
		{

            // This overload sets no execute flag. Execute keeps whatever value
            // CopyMoveLinearAbsParams or the constructor left in it.
            MoveLinerarAbsoluteArgsIN inParam = new MoveLinerarAbsoluteArgsIN();
            CopyMoveLinearAbsParams(ref inParam, dbPosition); 
            inParam.Velocity = fVelocity;
            inParam.BufferMode = eBufferMode;
            return MoveLinearAbsoluteInner(inParam);
        }

        /// <summary>
        /// Positional move - move command , position is absolute
        /// </summary>
        /// <param name="fVelocity">maximum velocity</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearAbsolute(float fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode)
        {

            MoveLinerarAbsoluteArgsIN inParam = new MoveLinerarAbsoluteArgsIN();

            // This overload moves to the stored EndPoint instead of a position passed in by the
            // caller.
            CopyMoveLinearAbsParams(ref inParam, EndPoint);
            inParam.Velocity = fVelocity;
            inParam.BufferMode = eBufferMode;
            return MoveLinearAbsoluteInner(inParam);
        }

        /// <summary>
        /// Positional move - move command , position is absolute
        /// </summary>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearAbsolute(MC_BUFFERED_MODE_ENUM eBufferMode)
        {

            // Only the buffer mode comes from the caller. The target is EndPoint and every other
            // field comes from the copy helper.
            MoveLinerarAbsoluteArgsIN inParam = new MoveLinerarAbsoluteArgsIN();
            CopyMoveLinearAbsParams(ref inParam, EndPoint);
            inParam.BufferMode = eBufferMode;
            return MoveLinearAbsoluteInner(inParam);
        }

        /// <summary>
        /// Positional move - move command , position is absolute
        /// </summary>
        /// <param name="fVelocity">maximum velocity</param>
        /// <param name="fAcceleration">maximum acceleration</param>
        /// <param name="fDeceleration">maximum deceleration</param>
        /// <param name="fJerk">maximum jerk</param>
        /// <param name="dPosition">destination position</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <param name="coordSystem">The coordinate system to operate in</param>
        /// <param name="transitionMode"> transition mode :NC_TRANSITION_MODE_NONE.</param>
        /// <param name="fTransitionParams">destination position</param>
        /// <param name="superimposed">Superimposing moves simultaneously</param>
        /// <param name="execute">start when the axis is not in motion or when current motion is finished </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearAbsolute(float fVelocity, float fAcceleration, float fDeceleration, float fJerk, double[] dPosition,
            MC_BUFFERED_MODE_ENUM eBufferMode, MC_COORD_SYSTEM_ENUM coordSystem, 
                                        NC_TRANSITION_MODE_ENUM transitionMode, float[] fTransitionParams, byte superimposed, byte execute)
		{

            // The full overload sets every field directly and does not call the copy helper, so
            // nothing comes from the object's stored properties.
            MoveLinerarAbsoluteArgsIN inParam = new MoveLinerarAbsoluteArgsIN();

            inParam.Velocity = fVelocity;
            inParam.Acceleration = fAcceleration;
            inParam.Deceleration = fDeceleration;
            inParam.Jerk = fJerk;
            inParam.BufferMode = eBufferMode;
            inParam.CoordSystem = coordSystem; 
            inParam.TransitionMode = transitionMode; 
            inParam.Superimposed = superimposed; 
            inParam.Execute = execute; 
            // CopyTo throws if dPosition or fTransitionParams is null, or if either is longer than
            // the array it is copied into.
            dPosition.CopyTo(inParam.Position, 0); 
            // Transition parameters are copied the same way as the position, from index 0, and any
            // unused tail entries keep their previous values.
            fTransitionParams.CopyTo(inParam.TransitionParameter, 0);
            return MoveLinearAbsoluteInner(inParam);
        }

        /// <summary>
        /// Shared send path for MoveLinearAbsolute. Its error handling is the same as the
        /// repetitive variant, and only the operation name in the messages differs.
        /// </summary>
        uint MoveLinearAbsoluteInner(MoveLinerarAbsoluteArgsIN inParam) 
        {
            inParam.AxisName = this.AxisName; 
            inParam.AxisReference = this.AxisReference; 
            IOutParam outParam = new DefaultOutputFBArgs();
            DefaultOutputFBArgs defaultOutputFBParam = null;

            try
            {
                // SendMessage may replace outParam, which is why it is passed by ref.
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException err)
            {
                //Catch all MMC exceptions (from all levels) and save them localy, also re-throw them from local function
                LastLibraryError = err.LibraryError;
                LastError = err.MMCError;
                LastStatus = err.Status;

                // Rethrown after the Last* fields are recorded, so the caller still receives the
                // failure.
                throw err;
            }

            defaultOutputFBParam = outParam as DefaultOutputFBArgs;
            // A null here means the reply was not a DefaultOutputFBArgs, and the request is
            // reported as a library data error.
            if (defaultOutputFBParam == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(this.hndl, "MoveLinearAbsolute Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(this.hndl), inParam.AxisName, inParam.AxisReference,
                        LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut()); 
            }
            //Check AD state and Error occured
            CheckDeviceError("MoveLinearAbsolute", inParam, defaultOutputFBParam);

            // The returned handle identifies this request to the controller.
            return defaultOutputFBParam.Hndl;
        }

        #endregion

        #region Move Absolute Ex

        /// <summary>
        /// Positional move - move command , position is absolute
        /// </summary>
        /// <param name="dVelocity">maximum velocity</param>
        /// <param name="dbPosition">destination position</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <param name="execute">start when the axis is not in motion or when current motion is finished 
        /// </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearAbsoluteEx(double dVelocity, double[] dbPosition, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute)
        {

            // The Ex variants take doubles where the plain variants take floats. Values reach the
            // argument object without narrowing to float.
            MoveLinerarAbsoluteExArgsIN inParam = new MoveLinerarAbsoluteExArgsIN();
            // Defaults are written first and the caller's values overwrite them below.
            CopyMoveLinearAbsParams(ref inParam, dbPosition); 
            inParam.Velocity = dVelocity;
            inParam.BufferMode = eBufferMode;
            inParam.Execute = execute;
            return MoveLinearAbsoluteExInner(inParam);
        }

        /// <summary>
        /// Positional move - move command , position is absolute
        /// </summary>
        /// <param name="dVelocity">maximum velocity</param>
        /// <param name="dbPosition">destination position</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearAbsoluteEx(double dVelocity, double[] dbPosition, MC_BUFFERED_MODE_ENUM eBufferMode)
		{

            // This overload sets no execute flag, so the value left by the copy helper is used.
            MoveLinerarAbsoluteExArgsIN inParam = new MoveLinerarAbsoluteExArgsIN();
            CopyMoveLinearAbsParams(ref inParam, dbPosition); 
            inParam.Velocity = dVelocity;
            inParam.BufferMode = eBufferMode;
            return MoveLinearAbsoluteExInner(inParam);
        }

        /// <summary>
        /// Positional move - move command , position is absolute
        /// </summary>
        /// <param name="dVelocity">maximum velocity</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearAbsoluteEx(double dVelocity, MC_BUFFERED_MODE_ENUM eBufferMode)
        {

            MoveLinerarAbsoluteExArgsIN inParam = new MoveLinerarAbsoluteExArgsIN();
            // The target is the stored EndPoint.
            CopyMoveLinearAbsParams(ref inParam, EndPoint);
            inParam.Velocity = dVelocity;
            inParam.BufferMode = eBufferMode;
            return MoveLinearAbsoluteExInner(inParam);
        }

        /// <summary>
        /// Positional move - move command , position is absolute
        /// </summary>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearAbsoluteEx(MC_BUFFERED_MODE_ENUM eBufferMode)
        {

            // The target is EndPoint, and every value other than the buffer mode comes from the
            // copy helper.
            MoveLinerarAbsoluteExArgsIN inParam = new MoveLinerarAbsoluteExArgsIN();
            CopyMoveLinearAbsParams(ref inParam, EndPoint);
            inParam.BufferMode = eBufferMode;
            return MoveLinearAbsoluteExInner(inParam);
        }


        /// <summary>
        /// Positional move - move command , position is absolute
        /// </summary>
        /// <param name="dVelocity">maximum velocity</param>
        /// <param name="dAcceleration">maximum acceleration</param>
        /// <param name="dDeceleration">maximum deceleration</param>
        /// <param name="dJerk">maximum jerk</param>
        /// <param name="dPosition">destination position</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <param name="coordSystem">The coordinate system to operate in</param>
        /// <param name="transitionMode"> transition mode :NC_TRANSITION_MODE_NONE.</param>
        /// <param name="dTransitionParams">destination position</param>
        /// <param name="superimposed">Superimposing moves simultaneously</param>
        /// <param name="execute">start when the axis is not in motion or when current motion is finished </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearAbsoluteEx(double dVelocity, double dAcceleration, double dDeceleration, double dJerk, 
                                double[] dPosition,MC_BUFFERED_MODE_ENUM eBufferMode, 
                                MC_COORD_SYSTEM_ENUM coordSystem, NC_TRANSITION_MODE_ENUM transitionMode, double[] dTransitionParams, 
                                byte superimposed, byte execute)
        {

            // Every field is set explicitly here, and the copy helper is not used.
            MoveLinerarAbsoluteExArgsIN inParam = new MoveLinerarAbsoluteExArgsIN();

            inParam.Velocity = dVelocity;
            inParam.Acceleration = dAcceleration;
            inParam.Deceleration = dDeceleration;
            inParam.Jerk = dJerk;
            inParam.BufferMode = eBufferMode;
            inParam.CoordSystem = coordSystem;
            inParam.TransitionMode = transitionMode;
            inParam.Superimposed = superimposed;
            inParam.Execute = execute;
            dPosition.CopyTo(inParam.Position, 0);
            // CopyTo throws if either array is null or longer than its destination.
            dTransitionParams.CopyTo(inParam.TransitionParameter, 0);
            return MoveLinearAbsoluteExInner(inParam);
        }

        /// <summary>
        /// Shared send path for MoveLinearAbsoluteEx. It follows the same record-then-rethrow
        /// pattern as the other Inner methods.
        /// </summary>
        uint MoveLinearAbsoluteExInner(MoveLinerarAbsoluteExArgsIN inParam)
        {
            inParam.AxisName = this.AxisName;
            inParam.AxisReference =this.AxisReference;
            IOutParam outParam = new DefaultOutputFBArgs();
            DefaultOutputFBArgs defaultOutputFBParam = null;

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException err)
            {
                //Catch all MMC exceptions (from all levels) and save them localy, also re-throw them from local function
                LastLibraryError = err.LibraryError;
                LastError = err.MMCError;
                LastStatus = err.Status;

                throw err;
            }

            defaultOutputFBParam = outParam as DefaultOutputFBArgs;
            // A reply of the wrong type is reported as MMC_LIB_DATA_ERR, with NC_OK and status 0.
            if (defaultOutputFBParam == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(this.hndl, "MoveLinearAbsoluteEx Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(this.hndl), inParam.AxisName, inParam.AxisReference,
                        LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut()); 
            }
            //Check AD state and Error occured
            CheckDeviceError("MoveLinearAbsoluteEx", inParam, defaultOutputFBParam);

            // Returns the controller handle for this request.
            return defaultOutputFBParam.Hndl;
        }        

        #endregion

        #region Move Additive 

        /// <summary>
        /// Positional move - move command , position is relative
        /// </summary>
        /// <param name="fVelocity">maximum velocity</param>
        /// <param name="dDistance">destination position</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <param name="execute">start when the axis is not in motion or when current motion is finished 
        /// </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearAdditive(float fVelocity, double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute)
        {

            // The additive request takes its defaults from the no-position form of
            // CopyMoveLinearAbsParams. The distance is then copied in separately.
            MoveLinearAdditiveArgsIN inParam = new MoveLinearAdditiveArgsIN(); 
            CopyMoveLinearAbsParams(ref inParam); 
            inParam.Velocity = fVelocity;
            // dDistance fills Distance from index 0. A null array or one longer than Distance
            // makes CopyTo throw before anything is sent.
            dDistance.CopyTo(inParam.Distance, 0); 
            inParam.BufferMode = eBufferMode;
            inParam.Execute = execute;
            return MoveLinearAdditiveInner(inParam);
        }

        /// <summary>
        /// Positional move - move command , position is relative
        /// </summary>
        /// <param name="fVelocity">maximum velocity</param>
        /// <param name="dDistance">destination position</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearAdditive(float fVelocity, double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // The stored Execute value stands in for the execute flag the caller left out.
            return MoveLinearAdditive(fVelocity, dDistance, eBufferMode, Execute);
        }

        /// <summary>
        /// Positional move - move command , position is relative
        /// </summary>
        /// <param name="fVelocity">maximum velocity</param>
        /// <param name="fAcceleration">maximum acceleration</param>
        /// <param name="fDeceleration">maximum deceleration</param>
        /// <param name="fJerk">maximum jerk</param>
        /// <param name="dDistance">destination position</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <param name="coordSystem">The coordinate system to operate in</param>
        /// <param name="transitionMode"> transition mode :NC_TRANSITION_MODE_NONE.</param>
        /// <param name="fTransitionParams">destination position</param>
        /// <param name="superimposed">Superimposing moves simultaneously</param>
        /// <param name="execute">start when the axis is not in motion or when current motion is finished </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearAdditive(float fVelocity, float fAcceleration, float fDeceleration, float fJerk, double[] dDistance, 
                                            MC_BUFFERED_MODE_ENUM eBufferMode, MC_COORD_SYSTEM_ENUM coordSystem,
                                            NC_TRANSITION_MODE_ENUM transitionMode, float[] fTransitionParams, byte superimposed, byte execute)
        {

            // Every field is set explicitly, and the copy helper is not used.
            MoveLinearAdditiveArgsIN inParam = new MoveLinearAdditiveArgsIN();

            inParam.Velocity = fVelocity;
            inParam.Acceleration = fAcceleration;
            inParam.Deceleration = fDeceleration;
            inParam.Jerk = fJerk;
            inParam.BufferMode = eBufferMode;
            inParam.CoordSystem = coordSystem;
            inParam.TransitionMode = transitionMode;
            inParam.Superimposed = superimposed;
            inParam.Execute = execute;
            dDistance.CopyTo(inParam.Distance, 0);
            // Both arrays are copied from index 0, and shorter arrays leave the later entries
            // unchanged.
            fTransitionParams.CopyTo(inParam.TransitionParameter, 0);
            return MoveLinearAdditiveInner(inParam);
        }

        /// <summary>
        /// Shared send path for the additive move. It records errors and returns the reply handle
        /// like the other Inner methods.
        /// </summary>
        uint MoveLinearAdditiveInner(MoveLinearAdditiveArgsIN inParam)
        {
            inParam.AxisName = this.AxisName;
            inParam.AxisReference = this.AxisReference;
            IOutParam outParam = new DefaultOutputFBArgs();
            DefaultOutputFBArgs defaultOutputFBParam = null;

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException err)
            {
                //Catch all MMC exceptions (from all levels) and save them localy, also re-throw them from local function
                LastLibraryError = err.LibraryError;
                LastError = err.MMCError;
                LastStatus = err.Status;

                throw err;
            }

            defaultOutputFBParam = outParam as DefaultOutputFBArgs;
            // Wrong reply type: reported as a library data error, with NC_OK and status 0.
            if (defaultOutputFBParam == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(this.hndl, "MoveLinearAdditive Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(this.hndl), inParam.AxisName, inParam.AxisReference,
                        LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut()); 
            }
            //Check AD state and Error occured
            CheckDeviceError("MoveLinearAdditive", inParam, defaultOutputFBParam);

            // The handle returned by the controller for this additive move.
            return defaultOutputFBParam.Hndl;
        }

        #endregion

        #region Move Additive Ex

        /// <summary>
        /// Positional move - move command , position is relative
        /// </summary>
        /// <param name="dVelocity">maximum velocity</param>
        /// <param name="dDistance">destination position</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <param name="execute">start when the axis is not in motion or when current motion is finished 
        /// </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearAdditiveEx(double dVelocity, double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute)
        {

            // The double-based additive request. The caller's values below overwrite the defaults
            // from the copy helper.
            MoveLinearAdditiveExArgsIN inParam = new MoveLinearAdditiveExArgsIN(); 
            CopyMoveLinearAbsParams(ref inParam); 
            inParam.Velocity = dVelocity; 
            // Throws if dDistance is null or longer than Distance.
            dDistance.CopyTo(inParam.Distance, 0); 
            inParam.BufferMode = eBufferMode; 
            inParam.Execute = execute; 
            return MoveLinearAdditiveExInner(inParam);
        }

        /// <summary>
        /// Positional move - move command , position is relative
        /// </summary>
        /// <param name="dVelocity">maximum velocity</param>
        /// <param name="dDistance">destination position</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearAdditiveEx(double dVelocity, double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // Forwards the stored Execute value.
            return MoveLinearAdditiveEx(dVelocity, dDistance, eBufferMode, Execute);
        }

        /// <summary>
        /// Positional move - move command , position is relative
        /// </summary>
        /// <param name="dVelocity">maximum velocity</param>
        /// <param name="dAcceleration">maximum acceleration</param>
        /// <param name="dDeceleration">maximum deceleration</param>
        /// <param name="dJerk">maximum jerk</param>
        /// <param name="dDistance">destination position</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <param name="coordSystem">The coordinate system to operate in</param>
        /// <param name="transitionMode"> transition mode :NC_TRANSITION_MODE_NONE.</param>
        /// <param name="dTransitionParams">destination position</param>
        /// <param name="superimposed">Superimposing moves simultaneously</param>
        /// <param name="execute">start when the axis is not in motion or when current motion is finished </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearAdditiveEx(double dVelocity, double dAcceleration, double dDeceleration, double dJerk, 
                    double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode, MC_COORD_SYSTEM_ENUM coordSystem,
                    NC_TRANSITION_MODE_ENUM transitionMode, double[] dTransitionParams, byte superimposed, byte execute)
        {

            // Every field is set explicitly, and nothing comes from the copy helper.
            MoveLinearAdditiveExArgsIN inParam = new MoveLinearAdditiveExArgsIN();

            inParam.Velocity = dVelocity;
            inParam.Acceleration = dAcceleration;
            inParam.Deceleration = dDeceleration;
            inParam.Jerk = dJerk;
            inParam.BufferMode = eBufferMode;
            inParam.CoordSystem = coordSystem;
            inParam.TransitionMode = transitionMode;
            inParam.Superimposed = superimposed;
            inParam.Execute = execute;
            dDistance.CopyTo(inParam.Distance, 0);
            // CopyTo throws if either array is null or longer than its destination.
            dTransitionParams.CopyTo(inParam.TransitionParameter, 0);
            return MoveLinearAdditiveExInner(inParam);
        }

        /// <summary>
        /// Shared send path for MoveLinearAdditiveEx, with the same error recording and rethrow.
        /// </summary>
        uint MoveLinearAdditiveExInner(MoveLinearAdditiveExArgsIN inParam)
        {
            inParam.AxisName = this.AxisName;
            inParam.AxisReference = this.AxisReference;
            IOutParam outParam = new DefaultOutputFBArgs();
            DefaultOutputFBArgs defaultOutputFBParam = null;

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException err)
            {
                //Catch all MMC exceptions (from all levels) and save them localy, also re-throw them from local function
                LastLibraryError = err.LibraryError;
                LastError = err.MMCError;
                LastStatus = err.Status;

                throw err;
            }

            defaultOutputFBParam = outParam as DefaultOutputFBArgs;
            // Wrong reply type: reported as a library data error, with NC_OK and status 0.
            if (defaultOutputFBParam == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(this.hndl, "MoveLinearAdditiveEx Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(this.hndl), inParam.AxisName, inParam.AxisReference,
                        LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut()); 
            }
            //Check AD state and Error occured
            CheckDeviceError("MoveLinearAdditiveEx", inParam, defaultOutputFBParam);

            // Returns the controller handle for this request.
            return defaultOutputFBParam.Hndl;
        }

        #endregion

        #endregion

        #region MoveRepetitive : move in both directions ( backward and forward) a specified distance in a a defined velocity

        #region Move Relative Velocity Acceleration Deceleration ############

        /// <summary>
        /// Positional move - move command , position is relative
        /// </summary>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearRelativeRepetitive(MC_BUFFERED_MODE_ENUM eBufferMode)
		{
            // The (float) cast narrows Velocity. For example, 1234567.891 becomes 1234567.875,
            // because a float has only about seven significant digits.
            return MoveLinearRelativeRepetitive((float)Velocity, eBufferMode);
        }

        /// <summary>
        /// Positional move - move command , position is relative
        /// </summary>
        /// <param name="fVelocity">maximum velocity</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearRelativeRepetitive(float fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // The stored EndPoint is used as the distance for the repetitive move.
            return MoveLinearRelativeRepetitive(fVelocity, EndPoint, eBufferMode);
        }

        /// <summary>
        /// Positional move - move command , position is relative
        /// </summary>
        /// <param name="fVelocity">maximum velocity</param>
        /// <param name="dDistance">destination position</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearRelativeRepetitive(float fVelocity, double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // The stored Execute value supplies the missing flag.
            return MoveLinearRelativeRepetitive(fVelocity, dDistance, eBufferMode, Execute);
        }

        /// <summary>
        /// Positional move - move command , position is relative
        /// </summary>
        /// <param name="fVelocity">maximum velocity</param>
        /// <param name="dDistance">destination position</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <param name="execute">start when the axis is not in motion or when current motion is finished 
        /// </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearRelativeRepetitive(float fVelocity, double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute)
        {
            // Acceleration, Deceleration and Jerk are narrowed to float in the same way as
            // Velocity. CoordSystem, ExecuteDelayMs and Superimposed come from this object's
            // stored properties.
            return MoveLinearRelativeRepetitive(fVelocity, (float)Acceleration, (float)Deceleration, (float)Jerk, dDistance, eBufferMode, CoordSystem, ExecuteDelayMs, Superimposed, execute);
        }

        /// <summary>
        /// Positional move - move command , position is relative
        /// </summary>
        /// <param name="fVelocity">maximum velocity</param>
        /// <param name="fAcceleration">maximum acceleration</param>
        /// <param name="fDeceleration">maximum deceleration</param>
        /// <param name="fJerk">maximum jerk</param>
        /// <param name="dDistance">destination position</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <param name="eCoordSystem">The coordinate system to operate in</param>
        /// <param name="nExecuteDelayMs">wait in ms before starting the move</param>
        /// <param name="superimposed">Superimposing moves simultaneously</param>
        /// <param name="execute">start when the axis is not in motion or when current motion is finished </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearRelativeRepetitive(float fVelocity, float fAcceleration, float fDeceleration, float fJerk,
                                                 double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode, MC_COORD_SYSTEM_ENUM eCoordSystem,
                                                  uint nExecuteDelayMs, byte superimposed, byte execute)
		{
            // No copy helper is used, so every field below comes straight from the parameters.
            MoveLinerarRelaviveRepetitiveArgsIN inParam = new MoveLinerarRelaviveRepetitiveArgsIN();

            // The distance goes into the Position array of the argument object. CopyTo throws if
            // dDistance is null or longer than Position.
            dDistance.CopyTo(inParam.Position, 0); 
            inParam.Velocity = fVelocity; 
            inParam.Acceleration = fAcceleration; 
            inParam.Deceleration = fDeceleration; 
            inParam.Jerk = fJerk; 
            inParam.BufferMode = eBufferMode;
            inParam.CoordSystem = eCoordSystem; 
            inParam.ExecDelayMs = nExecuteDelayMs; 
            inParam.Superimposed = superimposed; 
            inParam.Execute = execute; 
            // The axis name and reference are added in the Inner method.
            return MoveLinearRelativeRepetitiveInner(inParam);
        }

        /// <summary>
        /// Shared send path for the float-based repetitive move. It records errors in the Last*
        /// fields before rethrowing.
        /// </summary>
        uint MoveLinearRelativeRepetitiveInner(MoveLinerarRelaviveRepetitiveArgsIN inParam) 
        {
            inParam.AxisName = this.AxisName; 
            inParam.AxisReference = this.AxisReference; 
            IOutParam outParam = new DefaultOutputFBArgs();
            DefaultOutputFBArgs defaultOutputFBParam = null;

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException err)
            {
                //Catch all MMC exceptions (from all levels) and save them localy, also re-throw them from local function
                LastLibraryError = err.LibraryError;
                LastError = err.MMCError;
                LastStatus = err.Status;

                throw err;
            }

            defaultOutputFBParam = outParam as DefaultOutputFBArgs;
            // Wrong reply type: reported as a library data error, with NC_OK and status 0.
            if (defaultOutputFBParam == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(this.hndl, "MoveLinearRelativeRepetitive Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(this.hndl), inParam.AxisName, inParam.AxisReference,
                        LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut()); 
            }
            //Check AD state and Error occured
            CheckDeviceError("MoveLinearRelativeRepetitive", inParam, defaultOutputFBParam);

            // Returns the controller handle for this request.
            return defaultOutputFBParam.Hndl;
        }

        #endregion

        #region Move Relative Velocity Acceleration Deceleration Ex ############

        /// <summary>
        /// Positional move - move command , position is relative
        /// </summary>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearRelativeRepetitiveEx(MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // Velocity is passed as a double here, so unlike the plain variant nothing is narrowed
            // to float.
            return MoveLinearRelativeRepetitiveEx(Velocity, EndPoint, eBufferMode);
        }

        /// <summary>
        /// Positional move - move command , position is relative
        /// </summary>
        /// <param name="dVelocity">maximum velocity</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearRelativeRepetitiveEx(double dVelocity, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // The stored EndPoint is the distance.
            return MoveLinearRelativeRepetitiveEx(dVelocity, EndPoint, eBufferMode);
        }

        /// <summary>
        /// Positional move - move command , position is relative
        /// </summary>
        /// <param name="dVelocity">maximum velocity</param>
        /// <param name="dDistance">destination position</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearRelativeRepetitiveEx(double dVelocity, double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // The stored Execute value supplies the missing flag.
            return MoveLinearRelativeRepetitiveEx(dVelocity, dDistance, eBufferMode, Execute);
        }

        /// <summary>
        /// Positional move - move command , position is relative
        /// </summary>
        /// <param name="dVelocity">maximum velocity</param>
        /// <param name="dDistance">destination position</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <param name="execute">start when the axis is not in motion or when current motion is finished 
        /// </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearRelativeRepetitiveEx(double dVelocity, double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute)
        {
            // The stored motion and timing properties are passed through at full double precision.
            return MoveLinearRelativeRepetitiveEx(dVelocity, Acceleration, Deceleration, Jerk, dDistance, 
                                                    eBufferMode, CoordSystem, ExecuteDelayMs, Superimposed, execute);
        }

        /// <summary>
        /// Positional move - move command , position is relative
        /// </summary>
        /// <param name="dVelocity">maximum velocity</param>
        /// <param name="dAcceleration">maximum acceleration</param>
        /// <param name="dDeceleration">maximum deceleration</param>
        /// <param name="dJerk">maximum jerk</param>
        /// <param name="dDistance">destination position</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <param name="eCoordSystem">The coordinate system to operate in</param>
        /// <param name="nExecuteDelayMs">wait in ms before starting the move</param>
        /// <param name="superimposed">Superimposing moves simultaneously</param>
        /// <param name="execute">start when the axis is not in motion or when current motion is finished </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearRelativeRepetitiveEx(double dVelocity, double dAcceleration, double dDeceleration, double dJerk, 
                               double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode,
                              MC_COORD_SYSTEM_ENUM eCoordSystem, uint nExecuteDelayMs, byte superimposed, byte execute)
		{
            // Every field comes from the parameters. Deceleration is assigned before Acceleration,
            // but the fields are independent, so the order has no effect.
            MoveLinerarRelaviveRepetitiveExArgsIN inParam = new MoveLinerarRelaviveRepetitiveExArgsIN();

            // The distance fills Position from index 0. CopyTo throws if dDistance is null or too
            // long.
            dDistance.CopyTo(inParam.Position, 0); 
            inParam.Velocity = dVelocity; 
            inParam.Deceleration = dDeceleration; 
            inParam.Acceleration = dAcceleration; 
            inParam.Jerk = dJerk; 
            inParam.BufferMode = eBufferMode;
            inParam.CoordSystem = eCoordSystem; 
            inParam.ExecDelayMs = nExecuteDelayMs; 
            inParam.Superimposed = superimposed; 
            inParam.Execute = execute; 
            return MoveLinearRelativeRepetitiveExInner(inParam);
        }

        /// <summary>
        /// Shared send path for MoveLinearRelativeRepetitiveEx, using the same error handling
        /// pattern.
        /// </summary>
        uint MoveLinearRelativeRepetitiveExInner(MoveLinerarRelaviveRepetitiveExArgsIN inParam) 
        {
            inParam.AxisName = this.AxisName; 
            inParam.AxisReference = this.AxisReference; 
            IOutParam outParam = new DefaultOutputFBArgs();
            DefaultOutputFBArgs defaultOutputFBParam = null;

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException err)
            {
                //Catch all MMC exceptions (from all levels) and save them localy, also re-throw them from local function
                LastLibraryError = err.LibraryError;
                LastError = err.MMCError;
                LastStatus = err.Status;

                throw err;
            }

            defaultOutputFBParam = outParam as DefaultOutputFBArgs;
            // Wrong reply type: reported as a library data error, with NC_OK and status 0.
            if (defaultOutputFBParam == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;

                MMCException.Throw(this.hndl, "MoveLinearRelativeRepetitiveEx Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(this.hndl), inParam.AxisName, inParam.AxisReference,
                        LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut()); 
            }
            //Check AD state and Error occured
            CheckDeviceError("MoveLinearRelativeRepetitiveEx", inParam, defaultOutputFBParam);

            // Returns the controller handle for this request.
            return defaultOutputFBParam.Hndl;
        }

        #endregion

        #region MoveLinearRelative
        
        /// <summary>
        /// Positional move - move command , position is relative
        /// </summary>
        /// <param name="fVelocity">maximum velocity</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <param name="execute">start when the axis is not in motion or when current motion is finished 
        /// </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearRelative(float fVelocity, double[] dbDistance, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute) 
		{
            MoveLinearRelativeArgsIN inParam = new MoveLinearRelativeArgsIN();
            // The defaults come from CopyMoveLinearRelativeParams. The distance, velocity, buffer
            // mode and execute flag then overwrite them.
            CopyMoveLinearRelativeParams(ref inParam); 
            // CopyTo throws if dbDistance is null or longer than Distance. A shorter array leaves
            // the tail entries as they were.
            dbDistance.CopyTo(inParam.Distance, 0); 
            inParam.Velocity = fVelocity; 
            inParam.BufferMode = eBufferMode; 
            inParam.Execute = execute; 
            return MoveLinearRelativeInner(inParam);
        }

        /// <summary>
        /// Positional move - move command , position is relative
        /// </summary>
        /// <param name="fVelocity">maximum velocity</param>
        /// <param name="eBufferMode">BufferMode command executuion in the buffer </param>
        /// <returns>command handle (a positive number) used by the drive to identify the function request calss.</returns>
        public uint MoveLinearRelative(float fVelocity, double[] dbDistance, MC_BUFFERED_MODE_ENUM eBufferMode) 
		{
            // This overload sets no execute flag, so the value left by the copy helper is used.
            MoveLinearRelativeArgsIN inParam = new MoveLinearRelativeArgsIN();
            CopyMoveLinearRelativeParams(ref inParam); 
            // dbDistance is copied from index 0, and CopyTo throws if it is null or too long.
            dbDistance.CopyTo(inParam.Distance, 0); 
            inParam.Velocity = fVelocity; 
            inParam.BufferMode = eBufferMode; 
            return MoveLinearRelativeInner(inParam);
        }

        #endregion

        #endregion

        #endregion MMCGroupAxis public FB and Nc commands(networking)
        
    }
}

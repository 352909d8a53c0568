/*
 * Builds group-axis motion commands (override, set position, stop, absolute circular moves and
 * repetitive linear moves), sends each through SendMessage and checks the reply before returning.
 * Short public overloads fill missing arguments from instance properties such as Velocity,
 * Acceleration, Jerk, CoordSystem, AuxPoint, EndPoint and Execute, then chain down to a full
 * overload. Each full overload fills an input argument object and hands it to a private Inner
 * method. That method stamps AxisName and AxisReference, sends the message, casts the reply and
 * reports problems through MMCException.Throw. GroupStop and the Inner methods record
 * LastLibraryError, LastError and LastStatus before reporting; GroupSetOverride and
 * GroupSetPosition do not.
 */
using System;
using System.Collections.Generic;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public partial class MMCGroupAxis : SyreLio.GMAS.EASComponents.MMCLibDotNET.MMCAxis, IMMCGroupAxis
    {
        #region MCLGroupSetOverride

        /// <summary>
        /// Sends velocity, acceleration and jerk scaling factors for this group.
        /// usUpdateVelFactorIdx is passed through unchanged. Returns the reply's ErrorID, and a
        /// nonzero ErrorID is first handed to MMCException.Throw.
        /// </summary>
        public int GroupSetOverride(float fVelFactor, float fAccFactor, float fJerkFactor, ushort usUpdateVelFactorIdx)
        {
            InternalArgs.GroupSetOverrideArgsIN inAgrs = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.GroupSetOverrideArgsIN();

            inAgrs.AxisName = this.AxisName;
            inAgrs.AxisReference = this.AxisReference;

            inAgrs.AccFactor = fAccFactor;
            inAgrs.JerkFactor = fJerkFactor;
            inAgrs.UpdateVelFactorIdx = usUpdateVelFactorIdx;
            inAgrs.VelFactor = fVelFactor;
            // Enable is hard-coded to 1, so this method can only send an enabled override and has
            // no parameter to send anything else.
            inAgrs.Enable = 1;

            // This command uses DefaultOutputArgs, and its reply is checked by comparing ErrorID
            // to zero rather than through CheckDeviceError as the function-block commands below
            // are.
            InternalArgs.IOutParam outArgs = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs();

            try
            {
                // A failure inside SendMessage surfaces as MMCException and propagates to the
                // caller; LastError and the related fields are left untouched on this path.
                this.SendMessage(inAgrs, ref outArgs);
            }
            catch (MMCException ex)
            {
                throw ex;
            }

            // The as-cast gives null if SendMessage replaced outArgs with another output type.
            // That case is reported as MMC_LIB_DATA_ERR with device code NC_OK and status 0.
            InternalArgs.DefaultOutputArgs parOut = outArgs as InternalArgs.DefaultOutputArgs;

            if (parOut == null)
                MMCException.Throw(hndl, "GroupSetOverride Exception", inAgrs.CommandID, MMCConnection.GetDestinationAddress(hndl), inAgrs.AxisName, inAgrs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inAgrs.DataOut(), null);

            // Check Error
            if (parOut.ErrorID != 0)
                MMCException.Throw(hndl, "GroupSetOverride Exception", inAgrs.CommandID, MMCConnection.GetDestinationAddress(hndl), inAgrs.AxisName, inAgrs.AxisReference, LibraryErrors.NoError, (MMCErrors)parOut.ErrorID, parOut.Status, inAgrs.DataOut(), null);

            return parOut.ErrorID;
        }

        #endregion

        #region MCLGroupSetPosition

        /// <summary>
        /// Sends an absolute position for the group in the given coordinate system. Every argument,
        /// including Mode and Execute, is copied into the request unchanged, and the reply is
        /// checked in the same way as GroupSetOverride.
        /// </summary>
        public int GroupSetPosition(double[] dbPosition, MC_COORD_SYSTEM_ENUM eCordSystem, byte ucMode, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute)
        {
            InternalArgs.GroupSetPositionArgsIN inAgrs = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.GroupSetPositionArgsIN();

            inAgrs.AxisName = this.AxisName;
            inAgrs.AxisReference = this.AxisReference;

            inAgrs.BufferMode = eBufferMode;
            inAgrs.CoordSystem = eCordSystem;
            inAgrs.Execute = execute;
            inAgrs.Mode = ucMode;
            // Array.CopyTo throws if dbPosition is null or longer than inAgrs.Position. A shorter
            // array overwrites only the leading entries, and the rest keep whatever the argument
            // object was constructed with.
            dbPosition.CopyTo(inAgrs.Position, 0);

            InternalArgs.IOutParam outArgs = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs();

            try
            {
                this.SendMessage(inAgrs, ref outArgs);
            }
            catch (MMCException ex)
            {
                throw ex;
            }

            InternalArgs.DefaultOutputArgs parOut = outArgs as InternalArgs.DefaultOutputArgs;

            if (parOut == null)
                MMCException.Throw(hndl, "GroupSetPosition Exception", inAgrs.CommandID, MMCConnection.GetDestinationAddress(hndl), inAgrs.AxisName, inAgrs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inAgrs.DataOut(), null);

            // Check Error
            if (parOut.ErrorID != 0)
                MMCException.Throw(hndl, "GroupSetPosition Exception", inAgrs.CommandID, MMCConnection.GetDestinationAddress(hndl), inAgrs.AxisName, inAgrs.AxisReference, LibraryErrors.NoError, (MMCErrors)parOut.ErrorID, parOut.Status, inAgrs.DataOut(), null);

            return parOut.ErrorID;
        }

        /// <summary>
        /// Same as the five-argument overload, with the execute flag taken from this.Execute.
        /// </summary>
        public int GroupSetPosition(double[] dbPosition, MC_COORD_SYSTEM_ENUM eCordSystem, byte ucMode, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            return GroupSetPosition(dbPosition, eCordSystem, ucMode, eBufferMode, this.Execute);
        }

        #endregion

        #region MCLGroupStop

        /// <summary>
        /// Stops the group with the given deceleration and jerk. Execute is always sent as 1, so
        /// each call issues the stop. Nothing is returned: failures come only through exceptions,
        /// and the reply is checked by CheckDeviceError.
        /// </summary>
        public void GroupStop(float fDeceleration, float fJerk, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            InternalArgs.GroupStopArgsIN inAgrs = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.GroupStopArgsIN();

            inAgrs.AxisName = this.AxisName;
            inAgrs.AxisReference = this.AxisReference;

            inAgrs.Execute = 1;
            inAgrs.Deceleration = fDeceleration;
            inAgrs.Jerk = fJerk;
            inAgrs.BufferMode = eBufferMode;

            InternalArgs.IOutParam outArgs = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs();

            try
            {
                this.SendMessage(inAgrs, ref outArgs);
                // StopEventSet runs only when SendMessage returns without throwing. It runs before
                // the reply is cast or checked, so it is called even if the device then reports an
                // error.
                this.StopEventSet();
            }
            catch (MMCException ex)
            {
                // The exception's codes are copied into the Last* properties before rethrowing, so
                // callers can still read them after catching.
                this.LastLibraryError = ex.LibraryError;
                this.LastError = ex.MMCError;
                this.LastStatus = ex.Status;

                throw ex;
            }

            InternalArgs.DefaultOutputFBArgs parOut = outArgs as InternalArgs.DefaultOutputFBArgs;

            if (parOut == null)
            {
                // A reply of the wrong type leaves LastError at NC_OK and LastStatus at 0.
                // MMC_LIB_DATA_ERR marks it as a library-side data problem, not a device error.
                this.LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                this.LastError = MMCErrors.NC_OK;
                this.LastStatus = 0;

                MMCException.Throw(hndl, "GroupStop Exception", inAgrs.CommandID, MMCConnection.GetDestinationAddress(hndl), inAgrs.AxisName, inAgrs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inAgrs.DataOut(), null);
            }

            this.CheckDeviceError("GroupStop", inAgrs, parOut);
        }

        #endregion

        #region MCLMoveCircularAbsolute

        /// <summary>
        /// Absolute circular move in which velocity, acceleration, deceleration, jerk,
        /// superimposed, transition mode, coordinate system and transition parameters all come from
        /// instance properties. Only the arc and path choice, circle mode, the two points, the
        /// buffer mode and the execute flag are passed by the caller.
        /// </summary>
        public int MoveCircularAbsolute(NC_ARC_SHORT_LONG_ENUM eArcShortLong, NC_PATH_CHOICE_ENUM ePathChoice, NC_CIRC_MODE_ENUM eCircleMode, double[] dAuxPoint, double[] dEndPoint,
                                         MC_BUFFERED_MODE_ENUM eBufferMode, byte execute)
        {
            InternalArgs.MoveCircularAbsoluteArgsIN inAgrs = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.MoveCircularAbsoluteArgsIN();

            // The property values are narrowed to float here. Large or finely resolved values lose
            // precision; the Ex variant keeps them as double.
            inAgrs.Velocity = (float)this.Velocity;
            inAgrs.Acceleration = (float)this.Acceleration;
            inAgrs.Deceleration = (float)this.Deceleration;
            inAgrs.Jerk = (float)this.Jerk;
            inAgrs.Superimposed = this.Superimposed;
            inAgrs.TransitionMode = this.TransitionMode;
            inAgrs.CoordSystem = this.CoordSystem;

            inAgrs.ArcShortLong = eArcShortLong;
            dAuxPoint.CopyTo(inAgrs.AuxPoint, 0);
            inAgrs.BufferMode = eBufferMode;
            inAgrs.CircleMode = eCircleMode;
            dEndPoint.CopyTo(inAgrs.EndPoint, 0);
            inAgrs.PathChoice = ePathChoice;
            inAgrs.Execute = execute;
            // Each transition parameter is copied with its own float cast, because a plain CopyTo
            // cannot narrow element types. The loop runs over this.TransitionParameter.Length, so
            // the request array must be at least that long or indexing throws.
            for (int nCounter = 0; nCounter < this.TransitionParameter.Length; nCounter++)
            {
                inAgrs.TransitionParameter[nCounter] = (float)this.TransitionParameter[nCounter];
            }
            return this.MoveCircularAbsoluteInner(inAgrs);
        }




        /// <summary>
        /// Fully explicit variant in which nothing is read from instance properties. All float and
        /// enum arguments are copied as given, and the three arrays are copied with CopyTo.
        /// </summary>
        public int MoveCircularAbsolute(float fVelocity, float fAcceleration, float fDeceleration, float fJerk, NC_ARC_SHORT_LONG_ENUM eArcShortLong, NC_PATH_CHOICE_ENUM ePathChoice, NC_CIRC_MODE_ENUM eCircleMode, double[] dAuxPoint,
                                        double[] dEndPoint, MC_BUFFERED_MODE_ENUM eBufferMode, MC_COORD_SYSTEM_ENUM eCoordSystem, NC_TRANSITION_MODE_ENUM eTransitionMode, float[] fTransitionParams, byte superimposed, byte execute)
        {
            InternalArgs.MoveCircularAbsoluteArgsIN inAgrs = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.MoveCircularAbsoluteArgsIN();

            inAgrs.ArcShortLong = eArcShortLong;
            inAgrs.PathChoice = ePathChoice;
            inAgrs.CircleMode = eCircleMode;
            dAuxPoint.CopyTo(inAgrs.AuxPoint, 0);
            dEndPoint.CopyTo(inAgrs.EndPoint, 0);
            inAgrs.Velocity = fVelocity;
            inAgrs.Acceleration = fAcceleration;
            inAgrs.Deceleration = fDeceleration;
            inAgrs.Jerk = fJerk;
            inAgrs.BufferMode = eBufferMode;
            inAgrs.CoordSystem = eCoordSystem;
            inAgrs.Execute = execute;
            inAgrs.Superimposed = superimposed;
            inAgrs.TransitionMode = eTransitionMode;
            // fTransitionParams must be non-null and no longer than the request's
            // TransitionParameter array, or CopyTo throws.
            fTransitionParams.CopyTo(inAgrs.TransitionParameter, 0);

            return this.MoveCircularAbsoluteInner(inAgrs);
        }


        /// <summary>
        /// Shared by every float-based circular overload, including the angle, border, center and
        /// radius helpers. It sends the request and returns ErrorID after CheckDeviceError has
        /// examined the reply.
        /// </summary>
        private int MoveCircularAbsoluteInner(InternalArgs.MoveCircularAbsoluteArgsIN inParam)
        {
            // The axis identity is stamped here rather than in the callers, so every overload
            // addresses this object's axis.
            inParam.AxisName = this.AxisName;
            inParam.AxisReference = this.AxisReference;

            InternalArgs.IOutParam outArgs = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs();

            try
            {
                SendMessage(inParam, ref outArgs);
            }
            catch (MMCException ex)
            {
                // Same recording pattern as GroupStop: the exception's library error, device error
                // and status are saved before it is rethrown.
                this.LastLibraryError = ex.LibraryError;
                this.LastError = ex.MMCError;
                this.LastStatus = ex.Status;

                throw ex;
            }

            InternalArgs.DefaultOutputFBArgs parOut = outArgs as InternalArgs.DefaultOutputFBArgs;

            if (parOut == null)
            {
                this.LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                this.LastError = MMCErrors.NC_OK;
                this.LastStatus = 0;

                MMCException.Throw(hndl, "MoveCircularAbsolute Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut(), null);
            }

            // Check Error
            this.CheckDeviceError("MoveCircularAbsolute", inParam, parOut);

            // parOut is dereferenced here, so this line depends on MMCException.Throw above having
            // raised an exception when parOut is null.
            return parOut.ErrorID;
        }

        /// <summary>
        /// Uses this.Execute as the execute flag.
        /// </summary>
        public int MoveCircularAbsolute(NC_ARC_SHORT_LONG_ENUM eArcShortLong, NC_PATH_CHOICE_ENUM ePathChoice, NC_CIRC_MODE_ENUM eCircleMode, double[] dAuxPoint, double[] dEndPoint,
                                         MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            return this.MoveCircularAbsolute(eArcShortLong, ePathChoice, eCircleMode, dAuxPoint, dEndPoint, eBufferMode, this.Execute);
        }

        /// <summary>
        /// Takes the end point from this.EndPoint, so that property must be set before calling.
        /// </summary>
        public int MoveCircularAbsolute(NC_ARC_SHORT_LONG_ENUM eArcShortLong, NC_PATH_CHOICE_ENUM ePathChoice, NC_CIRC_MODE_ENUM eCircleMode, double[] dAuxPoint, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            return this.MoveCircularAbsolute(eArcShortLong, ePathChoice, eCircleMode, dAuxPoint, this.EndPoint, eBufferMode);
        }

        /// <summary>
        /// Takes both the auxiliary point and the end point from properties. A typical sequence is
        /// to set AuxPoint and EndPoint, then call this with the arc, path, mode and buffer
        /// choices.
        /// </summary>
        public int MoveCircularAbsolute(NC_ARC_SHORT_LONG_ENUM eArcShortLong, NC_PATH_CHOICE_ENUM ePathChoice, NC_CIRC_MODE_ENUM eCircleMode, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            return this.MoveCircularAbsolute(eArcShortLong, ePathChoice, eCircleMode, this.AuxPoint, this.EndPoint, eBufferMode);
        }

        #endregion

        #region MCLMoveCircularAbsoluteEx


        /// <summary>
        /// Double-precision counterpart of the explicit float overload. It fills
        /// MoveCircularAbsoluteExArgsIN without narrowing, so the values reach the request at full
        /// double precision.
        /// </summary>
        public int MoveCircularAbsoluteEx(double dVelocity, double dAcceleration, double dDeceleration, double dJerk, NC_ARC_SHORT_LONG_ENUM eArcShortLong, NC_PATH_CHOICE_ENUM ePathChoice, NC_CIRC_MODE_ENUM eCircleMode, double[] dAuxPoint,
                                        double[] dEndPoint, MC_BUFFERED_MODE_ENUM eBufferMode, MC_COORD_SYSTEM_ENUM eCoordSystem, NC_TRANSITION_MODE_ENUM eTransitionMode, double[] dTransitionParams, byte superimposed,byte execute)
        {
            InternalArgs.MoveCircularAbsoluteExArgsIN inAgrs = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.MoveCircularAbsoluteExArgsIN();

            inAgrs.ArcShortLong = eArcShortLong;
            inAgrs.PathChoice = ePathChoice;
            inAgrs.CircleMode = eCircleMode;
            dAuxPoint.CopyTo(inAgrs.AuxPoint, 0);
            dEndPoint.CopyTo(inAgrs.EndPoint, 0);
            inAgrs.Velocity = dVelocity;
            inAgrs.Acceleration = dAcceleration;
            inAgrs.Deceleration = dDeceleration;
            inAgrs.Jerk = dJerk;
            inAgrs.BufferMode = eBufferMode;
            inAgrs.CoordSystem = eCoordSystem;
            inAgrs.Superimposed = superimposed;
            inAgrs.Execute = execute;
            inAgrs.TransitionMode = eTransitionMode;
            dTransitionParams.CopyTo(inAgrs.TransitionParameter, 0);

            return this.MoveCircularAbsoluteExInner(inAgrs);
        }


        /// <summary>
        /// Pulls velocity, dynamics, coordinate system, superimposed, transition mode and
        /// transition parameters from properties as doubles, with no float cast. This is the
        /// property-driven Ex path.
        /// </summary>
        public int MoveCircularAbsoluteEx(NC_ARC_SHORT_LONG_ENUM eArcShortLong, NC_PATH_CHOICE_ENUM ePathChoice, NC_CIRC_MODE_ENUM eCircleMode, double[] dAuxPoint, double[] dEndPoint,
                                         MC_BUFFERED_MODE_ENUM eBufferMode,byte execute)
        {
            InternalArgs.MoveCircularAbsoluteExArgsIN inAgrs = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.MoveCircularAbsoluteExArgsIN();
            
            inAgrs.ArcShortLong = eArcShortLong;
            inAgrs.PathChoice = ePathChoice;
            inAgrs.CircleMode = eCircleMode;
            dAuxPoint.CopyTo(inAgrs.AuxPoint, 0);
            dEndPoint.CopyTo(inAgrs.EndPoint, 0);
            inAgrs.Velocity = this.Velocity;
            inAgrs.Acceleration = this.Acceleration;
            inAgrs.Deceleration = this.Deceleration;
            inAgrs.Jerk = this.Jerk;
            inAgrs.BufferMode = eBufferMode;
            inAgrs.CoordSystem = this.CoordSystem;
            inAgrs.Superimposed = this.Superimposed;
            inAgrs.Execute = execute;
            inAgrs.TransitionMode = this.TransitionMode;
            // This CopyTo requires this.TransitionParameter to be non-null and no longer than the
            // request array.
            this.TransitionParameter.CopyTo(inAgrs.TransitionParameter, 0);

            return this.MoveCircularAbsoluteExInner(inAgrs);
        }
        

        /// <summary>
        /// Same send, cast and error-recording sequence as MoveCircularAbsoluteInner, but for the
        /// Ex argument type.
        /// </summary>
        private int MoveCircularAbsoluteExInner(InternalArgs.MoveCircularAbsoluteExArgsIN inParam)
        {
            inParam.AxisName = this.AxisName;
            inParam.AxisReference = this.AxisReference;

            InternalArgs.IOutParam outArgs = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs();

            try
            {
                SendMessage(inParam, ref outArgs);
            }
            catch (MMCException ex)
            {
                this.LastLibraryError = ex.LibraryError;
                this.LastError = ex.MMCError;
                this.LastStatus = ex.Status;

                throw ex;
            }

            InternalArgs.DefaultOutputFBArgs parOut = outArgs as InternalArgs.DefaultOutputFBArgs;

            if (parOut == null)
            {
                this.LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                this.LastError = MMCErrors.NC_OK;
                this.LastStatus = 0;

                // Errors from the Ex path are labelled "MoveCircularAbsolute", the same text as
                // the float path, so the label alone does not tell the two apart.
                MMCException.Throw(hndl, "MoveCircularAbsolute Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut(), null);
            }

            // Check Error
            this.CheckDeviceError("MoveCircularAbsolute", inParam, parOut);

            return parOut.ErrorID;
        }

        /// <summary>
        /// Uses this.Execute as the execute flag.
        /// </summary>
        public int MoveCircularAbsoluteEx(NC_ARC_SHORT_LONG_ENUM eArcShortLong, NC_PATH_CHOICE_ENUM ePathChoice, NC_CIRC_MODE_ENUM eCircleMode, double[] dAuxPoint, double[] dEndPoint,
                                         MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            return this.MoveCircularAbsoluteEx(eArcShortLong, ePathChoice, eCircleMode, dAuxPoint, dEndPoint, eBufferMode, this.Execute);
        }

        /// <summary>
        /// Takes the end point from this.EndPoint.
        /// </summary>
        public int MoveCircularAbsoluteEx(NC_ARC_SHORT_LONG_ENUM eArcShortLong, NC_PATH_CHOICE_ENUM ePathChoice, NC_CIRC_MODE_ENUM eCircleMode, double[] dAuxPoint, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            return this.MoveCircularAbsoluteEx(eArcShortLong, ePathChoice, eCircleMode, dAuxPoint, this.EndPoint,eBufferMode);
        }

        /// <summary>
        /// Takes the auxiliary point and the end point from properties.
        /// </summary>
        public int MoveCircularAbsoluteEx(NC_ARC_SHORT_LONG_ENUM eArcShortLong, NC_PATH_CHOICE_ENUM ePathChoice, NC_CIRC_MODE_ENUM eCircleMode, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            return this.MoveCircularAbsoluteEx(eArcShortLong, ePathChoice, eCircleMode, this.AuxPoint, this.EndPoint,eBufferMode);
        }

        #endregion


        #region MCLMoveCircularAbsoluteAngle

        /// <summary>
        /// Angle-mode circle: the center point goes in the auxiliary-point slot, and the sweep
        /// angle goes in element 0 of a synthetic end point. Arc and path choices are sent as their
        /// NONE values, and the move is routed through the float MoveCircularAbsolute, so dynamics
        /// come from properties.
        /// </summary>
        public int MoveCircularAbsoluteAngle(double dAngle, double[] dCenterPoint,
                                         MC_BUFFERED_MODE_ENUM eBufferMode, byte execute)
        {
            // For example, dAngle = 90 produces an end point of [90, 0, 0, … 0] with 16 entries.
            // The request's EndPoint array must therefore hold at least 16 values, or CopyTo in
            // the called overload throws.
            double[] angleEndPoint = new double[16];
            for (int i = 0; i < 16; i++)
            {
                angleEndPoint[i] = 0;
            }
            angleEndPoint[0] = dAngle;
            return this.MoveCircularAbsolute(NC_ARC_SHORT_LONG_ENUM.MC_NONE_ARC_CHOICE, NC_PATH_CHOICE_ENUM.MC_NONE_PATH_CHOICE, NC_CIRC_MODE_ENUM.MC_ANGLE_CIRC_MODE, dCenterPoint, angleEndPoint, eBufferMode,execute);
        }

        public int MoveCircularAbsoluteAngle(double dAngle, double[] dCenterPoint, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            return this.MoveCircularAbsoluteAngle(dAngle, dCenterPoint, eBufferMode, this.Execute);
        }

        /// <summary>
        /// The center is taken from this.AuxPoint, and execute from this.Execute.
        /// </summary>
        public int MoveCircularAbsoluteAngle(double dAngle, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            return this.MoveCircularAbsoluteAngle(dAngle, this.AuxPoint, eBufferMode);
        }

        #endregion

        #region MCLMoveCircularAbsoluteBorder

        /// <summary>
        /// Border-mode circle: dBorderPoint is sent as the auxiliary point with
        /// MC_BORDER_CIRC_MODE, and both arc and path choices are set to their NONE values.
        /// </summary>
        public int MoveCircularAbsoluteBorder(double[] dBorderPoint, double[] dEndPoint, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute)
        {
            return this.MoveCircularAbsolute(NC_ARC_SHORT_LONG_ENUM.MC_NONE_ARC_CHOICE, NC_PATH_CHOICE_ENUM.MC_NONE_PATH_CHOICE, NC_CIRC_MODE_ENUM.MC_BORDER_CIRC_MODE, dBorderPoint, dEndPoint, eBufferMode,execute);
        }

        public int MoveCircularAbsoluteBorder(double[] dBorderPoint, double[] dEndPoint, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            return this.MoveCircularAbsoluteBorder(dBorderPoint, dEndPoint, eBufferMode, this.Execute);
        }

        public int MoveCircularAbsoluteBorder(double[] dBorderPoint, MC_BUFFERED_MODE_ENUM eBufferMode)
        {   
            // Uses this.EndPoint as the target together with the given border point.
            return this.MoveCircularAbsoluteBorder(dBorderPoint, this.EndPoint, eBufferMode);
        }

        #endregion

        #region MCLMoveCircularAbsoluteCenter

        /// <summary>
        /// Center-mode circle: the caller picks short or long arc, the path choice is fixed to
        /// none, and dCenterPoint is sent as the auxiliary point.
        /// </summary>
        public int MoveCircularAbsoluteCenter(NC_ARC_SHORT_LONG_ENUM eArcShortLong, double[] dCenterPoint, double[] dEndPoint, MC_BUFFERED_MODE_ENUM eBufferMode,byte execute)
        {
            return this.MoveCircularAbsolute(eArcShortLong, NC_PATH_CHOICE_ENUM.MC_NONE_PATH_CHOICE, NC_CIRC_MODE_ENUM.MC_CENTER_CIRC_MODE, dCenterPoint, dEndPoint, eBufferMode,execute);
        }
        
        public int MoveCircularAbsoluteCenter(NC_ARC_SHORT_LONG_ENUM eArcShortLong, double[] dCenterPoint, double[] dEndPoint, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            return this.MoveCircularAbsoluteCenter(eArcShortLong, dCenterPoint, dEndPoint, eBufferMode, this.Execute);
        }

        public int MoveCircularAbsoluteCenter(NC_ARC_SHORT_LONG_ENUM eArcShortLong, double[] dCenterPoint, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            return this.MoveCircularAbsoluteCenter(eArcShortLong, dCenterPoint, this.EndPoint, eBufferMode);
        }

        /// <summary>
        /// Uses this.AuxPoint as the center and this.EndPoint as the target.
        /// </summary>
        public int MoveCircularAbsoluteCenter(NC_ARC_SHORT_LONG_ENUM eArcShortLong, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            return this.MoveCircularAbsoluteCenter(eArcShortLong, this.AuxPoint, this.EndPoint, eBufferMode);
        }

        #endregion

        #region mcMoveCircularAbs - SpearHead

        /// <summary>
        /// Radius-mode circle. The parameter order here is path choice first, then arc choice,
        /// which is the reverse of MoveCircularAbsolute, and the call below swaps them back. Keep
        /// that in mind when adding overloads. dSpearHeadPoint is sent as the auxiliary point.
        /// </summary>
        public int MoveCircularAbsoluteRadius(NC_PATH_CHOICE_ENUM ePathChoice, NC_ARC_SHORT_LONG_ENUM eArcShortLong, double[] dSpearHeadPoint, double[] dEndPoint, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute)
        {
            return this.MoveCircularAbsolute(eArcShortLong, ePathChoice, NC_CIRC_MODE_ENUM.MC_RADIUS_CIRC_MODE, dSpearHeadPoint, dEndPoint, eBufferMode, execute);
        }

        public int MoveCircularAbsoluteRadius(NC_PATH_CHOICE_ENUM ePathChoice, NC_ARC_SHORT_LONG_ENUM eArcShortLong, double[] dSpearHeadPoint, double[] dEndPoint, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            return this.MoveCircularAbsoluteRadius(ePathChoice, eArcShortLong, dSpearHeadPoint, dEndPoint, eBufferMode, this.Execute);
        }
        public int MoveCircularAbsoluteRadius(NC_PATH_CHOICE_ENUM ePathChoice, NC_ARC_SHORT_LONG_ENUM eArcShortLong, double[] dSpearHeadPoint, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            return this.MoveCircularAbsoluteRadius(ePathChoice, eArcShortLong, dSpearHeadPoint, this.EndPoint, eBufferMode);
        }
        /// <summary>
        /// Uses this.AuxPoint as the point and this.EndPoint as the target.
        /// </summary>
        public int MoveCircularAbsoluteRadius(NC_PATH_CHOICE_ENUM ePathChoice, NC_ARC_SHORT_LONG_ENUM eArcShortLong, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            return this.MoveCircularAbsoluteRadius(ePathChoice, eArcShortLong, this.AuxPoint, this.EndPoint, eBufferMode);
        }

        #endregion


        #region MCLMoveLinearAbsoluteRepetitive

        /// <summary>
        /// Builds a repetitive linear move entirely from properties. EndPoint becomes the target
        /// position, ExecuteDelayMs the execution delay, and the double-valued dynamics are
        /// narrowed to float.
        /// </summary>
        public uint MoveLinearAbsoluteRepetitive(MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            InternalArgs.MoveLinerarAbsoluteRepetitiveArgsIN inAgs = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.MoveLinerarAbsoluteRepetitiveArgsIN();

            inAgs.Velocity = (float)this.Velocity;
            inAgs.BufferMode = eBufferMode;
            // this.EndPoint must be non-null and fit into the request's Position array.
            this.EndPoint.CopyTo(inAgs.Position, 0);
            inAgs.Acceleration = (float)this.Acceleration;
            inAgs.CoordSystem = this.CoordSystem;
            inAgs.Deceleration = (float)this.Deceleration;
            // ExecDelayMs is sent only by the repetitive commands; the circular moves above have
            // no delay field.
            inAgs.ExecDelayMs = this.ExecuteDelayMs;
            inAgs.Execute = this.Execute;
            inAgs.Jerk = (float)this.Jerk;
            inAgs.Superimposed = this.Superimposed;

            return this.MoveLinearAbsoluteRepetitiveInner(inAgs);
        }

        /// <summary>
        /// Uses this.EndPoint as the target and this.Execute as the flag.
        /// </summary>
        public uint MoveLinearAbsoluteRepetitive(float fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            return this.MoveLinearAbsoluteRepetitive(fVelocity, this.EndPoint, eBufferMode, this.Execute);
        }

        public uint MoveLinearAbsoluteRepetitive(float fVelocity, double[] dPosition, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            return this.MoveLinearAbsoluteRepetitive(fVelocity, dPosition, eBufferMode, this.Execute);
        }

        /// <summary>
        /// The caller supplies velocity, position and the execute flag. Acceleration, deceleration
        /// and jerk are narrowed from properties, and coordinate system, delay and superimposed are
        /// read from properties.
        /// </summary>
        public uint MoveLinearAbsoluteRepetitive(float fVelocity, double[] dPosition, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute)
        {
            InternalArgs.MoveLinerarAbsoluteRepetitiveArgsIN inAgs = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.MoveLinerarAbsoluteRepetitiveArgsIN();

            dPosition.CopyTo(inAgs.Position, 0);
            inAgs.Velocity = fVelocity;
            inAgs.Acceleration = (float)this.Acceleration;
            inAgs.Deceleration = (float)this.Deceleration;
            inAgs.Jerk = (float)this.Jerk;
            inAgs.BufferMode = eBufferMode;
            inAgs.CoordSystem = this.CoordSystem;
            inAgs.ExecDelayMs = this.ExecuteDelayMs;
            inAgs.Superimposed = this.Superimposed;
            inAgs.Execute = execute;

            return this.MoveLinearAbsoluteRepetitiveInner(inAgs);
        }


        /// <summary>
        /// Fully explicit variant in which every value, including the execute delay, comes from the
        /// arguments.
        /// </summary>
        public uint MoveLinearAbsoluteRepetitive(float fVelocity, float fAcceleration, float fDeceleration, float fJerk, double[] dPosition, MC_BUFFERED_MODE_ENUM eBufferMode, MC_COORD_SYSTEM_ENUM eCoordSystem, uint nExecuteDelayMs,
                                                    byte superimposed, byte execute)
        {
            InternalArgs.MoveLinerarAbsoluteRepetitiveArgsIN inAgs = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.MoveLinerarAbsoluteRepetitiveArgsIN();

            dPosition.CopyTo(inAgs.Position, 0);
            inAgs.Velocity = fVelocity;
            inAgs.Acceleration = fAcceleration;
            inAgs.Deceleration = fDeceleration;
            inAgs.Jerk = fJerk;
            inAgs.BufferMode = eBufferMode;
            inAgs.CoordSystem = eCoordSystem;
            inAgs.ExecDelayMs = nExecuteDelayMs;
            inAgs.Superimposed = superimposed;
            inAgs.Execute = execute;

            return this.MoveLinearAbsoluteRepetitiveInner(inAgs);
        }

        /// <summary>
        /// Shared sender for the float repetitive overloads, with the same error recording as the
        /// circular Inner methods.
        /// </summary>
        private uint MoveLinearAbsoluteRepetitiveInner(InternalArgs.MoveLinerarAbsoluteRepetitiveArgsIN inParam)
        {
            inParam.AxisName = this.AxisName;
            inParam.AxisReference = this.AxisReference;

            InternalArgs.IOutParam outArgs = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs();

            try
            {
                SendMessage(inParam, ref outArgs);
            }
            catch (MMCException ex)
            {
                this.LastLibraryError = ex.LibraryError;
                this.LastError = ex.MMCError;
                this.LastStatus = ex.Status;

                throw ex;
            }

            InternalArgs.DefaultOutputFBArgs parOut = outArgs as InternalArgs.DefaultOutputFBArgs;

            if (parOut == null)
            {
                this.LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                this.LastError = MMCErrors.NC_OK;
                this.LastStatus = 0;

                MMCException.Throw(hndl, "MoveLinearAbsoluteRepetitive Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut(), null);
            }

            // Check Error
            this.CheckDeviceError("MoveLinearAbsoluteRepetitive", inParam, parOut);

            // Returns the reply's Hndl rather than ErrorID, so callers get the uint handle the
            // device reports for this repetitive move. By this point any device error has already
            // gone through CheckDeviceError.
            return parOut.Hndl;
        }

        #endregion

        #region MCLMoveLinearAbsoluteRepetitiveEx

       /// <summary>
       /// Start of an overload chain. Each step fills one more argument from properties (Velocity,
       /// then EndPoint, then Execute) until the full overload is reached.
       /// </summary>
       public  uint MoveLinearAbsoluteRepetitiveEx(MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            return this.MoveLinearAbsoluteRepetitiveEx(this.Velocity,eBufferMode);
        }

       public uint MoveLinearAbsoluteRepetitiveEx(double dVelocity, MC_BUFFERED_MODE_ENUM eBufferMode)
       {
            return this.MoveLinearAbsoluteRepetitiveEx(dVelocity, this.EndPoint, eBufferMode);
       }

        public uint MoveLinearAbsoluteRepetitiveEx(double dVelocity, double[] dPosition, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            return this.MoveLinearAbsoluteRepetitiveEx(dVelocity, dPosition, eBufferMode, this.Execute);
        }

        public uint MoveLinearAbsoluteRepetitiveEx(double dVelocity, double[] dPosition, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute)
        {
            // Forwards the double property values for acceleration, deceleration and jerk
            // unchanged, along with CoordSystem, ExecuteDelayMs and Superimposed, to the fully
            // specified Ex overload.
            return this.MoveLinearAbsoluteRepetitiveEx(dVelocity, this.Acceleration, this.Deceleration, this.Jerk, dPosition, eBufferMode, this.CoordSystem, this.ExecuteDelayMs, this.Superimposed,execute);
        }
        #endregion

    }
}

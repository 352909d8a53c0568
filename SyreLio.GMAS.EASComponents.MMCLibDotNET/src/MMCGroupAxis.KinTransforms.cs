/*
 * Sends relative linear moves, axis-group removal and kinematic-transform commands to the
 * controller for this group axis, and returns the reply or throws. Every public method follows the
 * same order: build an input-args object, stamp it with this axis's AxisName and AxisReference,
 * pass it to SendMessage, check the reply's type, and then call CheckDeviceError. On an
 * MMCException, or on a reply of the wrong type, the failure details are stored in
 * LastLibraryError, LastError and LastStatus before the exception leaves the method. The
 * MoveLinearRelative and MoveLinearRelativeEx overloads each build their args and then pass them
 * to one shared private send method for their args type. The read methods turn the reply fields
 * into the values they return.
 */
using System;
using System.Collections;
using System.ServiceModel;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public partial class MMCGroupAxis : MMCAxis, IMMCGroupAxis
    {
		/// <summary>
		/// Distance comes from AuxPoint and not from a parameter, so the move uses whatever
		/// AuxPoint holds when this is called. Only velocity and buffer mode come from the caller;
		/// every other field is filled by CopyMoveLinearRelativeParams.
		/// </summary>
		public uint MoveLinearRelative(
								float fVelocity,
                                MC_BUFFERED_MODE_ENUM eBufferMode)
		{
            var inParam = new MoveLinearRelativeArgsIN();
            // This must run before the assignments below. It fills the args from stored values,
            // and the later lines then overwrite Distance, Velocity and BufferMode; moving this
            // call down would discard the caller's values.
            CopyMoveLinearRelativeParams(ref inParam);

            AuxPoint.CopyTo(inParam.Distance, 0);
			inParam.Velocity = fVelocity;
			inParam.BufferMode = eBufferMode;

            return MoveLinearRelativeInner(inParam);
		}

		/// <summary>
		/// Same as the overload above, except that Velocity is not set here and keeps the value
		/// CopyMoveLinearRelativeParams gave it.
		/// </summary>
		public uint MoveLinearRelative(MC_BUFFERED_MODE_ENUM eBufferMode)
		{
			var inParam = new MoveLinearRelativeArgsIN();
			CopyMoveLinearRelativeParams(ref inParam);

			AuxPoint.CopyTo(inParam.Distance, 0);
			inParam.BufferMode = eBufferMode;

            return MoveLinearRelativeInner(inParam);
		}

		/// <summary>
		/// Added as new in library version 2.4.0.
		/// </summary>
		/// <param name="fVelocity"></param>
		/// <param name="fAcceleration"></param>
		/// <param name="fDeceleration"></param>
		/// <param name="fJerk"></param>
		/// <param name="dDistance"></param>
		/// <param name="eBufferMode"></param>
		/// <param name="coordSystem"></param>
		/// <param name="transitionMode"></param>
		/// <param name="fTransitionParams"></param>
		/// <param name="superimposed"></param>
		/// <param name="execute"></param>
		/// <returns></returns>
		public uint MoveLinearRelative(float fVelocity, float fAcceleration, float fDeceleration,
								float fJerk, double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode,
								MC_COORD_SYSTEM_ENUM coordSystem,
								NC_TRANSITION_MODE_ENUM transitionMode,
								float[] fTransitionParams,
								byte superimposed,
								byte execute)
		{
			// This overload does not call CopyMoveLinearRelativeParams, so any field of
			// MoveLinearRelativeArgsIN that is not set here keeps the value its constructor gives
			// it.
			var inParam = new MoveLinearRelativeArgsIN();
			inParam.Velocity = fVelocity;
			inParam.Acceleration = fAcceleration;
			inParam.Deceleration = fDeceleration;
			inParam.Jerk = fJerk;
			inParam.BufferMode = eBufferMode;
			inParam.CoordSystem = coordSystem;
			inParam.TransitionMode = transitionMode;
			inParam.Superimposed = superimposed;
			inParam.Execute = execute;
			// Array.CopyTo writes from index 0. A null fTransitionParams raises
			// NullReferenceException, and an array longer than TransitionParameter raises
			// ArgumentException; either happens before anything is sent. A shorter array fills
			// only the leading slots: passing 2 values sets TransitionParameter[0] and [1] and
			// leaves the rest untouched.
			fTransitionParams.CopyTo(inParam.TransitionParameter, 0);
			// The same CopyTo rules apply to dDistance and Distance. Because this copy comes after
			// the transition copy, a failure here also stops the send.
			dDistance.CopyTo(inParam.Distance, 0);

			return MoveLinearRelativeInner(inParam);
		}

        /// <summary>
        /// Shared send path for every MoveLinearRelative overload. It returns the Hndl from the
        /// function-block reply, and it throws instead of returning when the send fails, the reply
        /// has the wrong type, or CheckDeviceError rejects the reply.
        /// </summary>
        private uint MoveLinearRelativeInner(MoveLinearRelativeArgsIN inParam)
        {
            // Set here and not in each overload, so every request addresses this axis no matter
            // what CopyMoveLinearRelativeParams copied in.
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;

            // Created up front as the expected reply type. SendMessage takes it by ref and may
            // fill or replace it, which is why its type is checked again after the call.
            IOutParam outParam = new DefaultOutputFBArgs();
            DefaultOutputFBArgs retVal;

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException mmcExcpt)
            {
                // Stores the failure details on the instance before rethrowing, so a caller that
                // catches the exception can still read them. Only MMCException is caught here; any
                // other exception passes through without updating these fields.
                LastLibraryError = mmcExcpt.LibraryError;
                LastError = mmcExcpt.MMCError;
                LastStatus = mmcExcpt.Status;
                throw mmcExcpt;
            }

            // `as` gives null instead of throwing when SendMessage returned a reply of some other
            // type.
            retVal = outParam as DefaultOutputFBArgs;

            if (retVal == null)
            {
                // A reply of the wrong type is recorded as a library data error, with NC_OK as the
                // device error and a status of 0, because the device itself reported nothing.
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                // The exception carries the command ID, the destination address looked up from
                // hndl, the axis identity and the raw request from DataOut(), so the failing
                // request can be traced.
                MMCException.Throw(hndl, "MoveLinearRelative Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
                                    LibraryErrors.MMC_LIB_DATA_ERR,
                                    MMCErrors.NC_OK,
                                    0, inParam.DataOut(), null);
            }

            // Device errors in the reply are checked only after the reply type is confirmed. The
            // handle below is returned only if this call comes back normally.
            CheckDeviceError("MoveLinearRelative", inParam, retVal);
            return retVal.Hndl;
        }
        
		/// <summary>
		/// Added as new in library version 2.6.0.
		/// </summary> 
		public uint MoveLinearRelativeEx(
								double dVelocity,
								double[] dbDistance,
								MC_BUFFERED_MODE_ENUM eBufferMode,
                                byte execute)
		{
            // Double-precision variant that also sets Execute. It takes the distance from
            // dbDistance instead of AuxPoint, and all remaining fields come from
            // CopyMoveLinearRelativeParams.
            var inParam = new MoveLinearRelativeExArgsIN();
            CopyMoveLinearRelativeParams(ref inParam);

            // All caller values are written after CopyMoveLinearRelativeParams, so they take
            // precedence over its values. The CopyTo rules described for the float overload apply
            // to dbDistance too.
            dbDistance.CopyTo(inParam.Distance, 0);
			inParam.Velocity = dVelocity;
			inParam.BufferMode = eBufferMode;
            inParam.Execute = execute;

            return MoveLinearRelativeExInner(inParam);
		}

		/// <summary>
		/// Added as new in library version 2.5.0.
		/// </summary>
		/// <param name="dVelocity"></param>
		/// <param name="dbDistance"></param>
		/// <param name="eBufferMode"></param>
		/// <returns></returns>
		public uint MoveLinearRelativeEx(
								double dVelocity,
								double[] dbDistance,
								MC_BUFFERED_MODE_ENUM eBufferMode)
		{
            // Same as the overload above, but without an execute parameter, so Execute keeps
            // whatever CopyMoveLinearRelativeParams placed in it.
            var inParam = new MoveLinearRelativeExArgsIN();
            CopyMoveLinearRelativeParams(ref inParam);

			dbDistance.CopyTo(inParam.Distance, 0);
			inParam.Velocity = dVelocity;
			inParam.BufferMode = eBufferMode;

            return MoveLinearRelativeExInner(inParam);
		}

		public uint MoveLinearRelativeEx(
								double dVelocity,
								MC_BUFFERED_MODE_ENUM eBufferMode)
		{
            // Double-precision counterpart of the AuxPoint overload: Distance is read from
            // AuxPoint at call time, and only velocity and buffer mode come from the caller.
            var inParam = new MoveLinearRelativeExArgsIN();
            CopyMoveLinearRelativeParams(ref inParam);

            AuxPoint.CopyTo(inParam.Distance, 0);
			inParam.Velocity = dVelocity;
			inParam.BufferMode = eBufferMode;

            return MoveLinearRelativeExInner(inParam);
		}

		public uint MoveLinearRelativeEx(MC_BUFFERED_MODE_ENUM eBufferMode)
		{
			// Only the buffer mode is supplied. Velocity and the other motion fields come from
			// CopyMoveLinearRelativeParams, and Distance comes from AuxPoint.
			var inParam = new MoveLinearRelativeExArgsIN();
			CopyMoveLinearRelativeParams(ref inParam);

			AuxPoint.CopyTo(inParam.Distance, 0);
            inParam.BufferMode = eBufferMode;

            return MoveLinearRelativeExInner(inParam);
		}

		/// <summary>
		/// Added as new in library version 2.4.0.
		/// </summary>
		/// <param name="dVelocity"></param>
		/// <param name="dAcceleration"></param>
		/// <param name="dDeceleration"></param>
		/// <param name="dJerk"></param>
		/// <param name="dDistance"></param>
		/// <param name="eBufferMode"></param>
		/// <param name="coordSystem"></param>
		/// <param name="transitionMode"></param>
		/// <param name="dTransitionParams"></param>
		/// <param name="superimposed"></param>
		/// <param name="execute"></param>
		/// <returns></returns>
		public uint MoveLinearRelativeEx(double dVelocity, double dAcceleration, double dDeceleration,
								double dJerk, double[] dDistance, MC_BUFFERED_MODE_ENUM eBufferMode,
								MC_COORD_SYSTEM_ENUM coordSystem,
								NC_TRANSITION_MODE_ENUM transitionMode,
								double[] dTransitionParams,
								byte superimposed,
								byte execute)
		{
			// Fully explicit double-precision overload. Unset fields keep the
			// MoveLinearRelativeExArgsIN constructor values.
			var inParam = new MoveLinearRelativeExArgsIN();
			inParam.Velocity = dVelocity;
			inParam.Acceleration = dAcceleration;
			inParam.Deceleration = dDeceleration;
			inParam.Jerk = dJerk;
			inParam.BufferMode = eBufferMode;
			inParam.CoordSystem = coordSystem;
			inParam.TransitionMode = transitionMode;
			inParam.Superimposed = superimposed;
			inParam.Execute = execute;
			// Distance is copied before the transition parameters here, the reverse of the float
			// overload. Either copy failing throws before anything is sent.
			dDistance.CopyTo(inParam.Distance, 0);
			dTransitionParams.CopyTo(inParam.TransitionParameter, 0);

			return MoveLinearRelativeExInner(inParam);
		}


        /// <summary>
        /// Works exactly like MoveLinearRelativeInner but for the Ex args type; only the labels in
        /// the error report differ. A change to one send path usually needs the same change in the
        /// other.
        /// </summary>
        private uint MoveLinearRelativeExInner(MoveLinearRelativeExArgsIN inParam)
        {
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;

            IOutParam outParam = new DefaultOutputFBArgs();
            DefaultOutputFBArgs retVal;

            try
            {
                // Same failure handling as the float path: only an MMCException updates
                // LastLibraryError, LastError and LastStatus before it is rethrown.
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException mmcExcpt)
            {
                LastLibraryError = mmcExcpt.LibraryError;
                LastError = mmcExcpt.MMCError;
                LastStatus = mmcExcpt.Status;
                throw mmcExcpt;
            }

            retVal = outParam as DefaultOutputFBArgs;

            if (retVal == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                // Failures from every MoveLinearRelativeEx overload are reported under this single
                // label, whichever overload was called.
                MMCException.Throw(hndl, "MoveLinearRelativeEx Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
                                    LibraryErrors.MMC_LIB_DATA_ERR,
                                    MMCErrors.NC_OK,
                                    0, inParam.DataOut(), null);
            }

            CheckDeviceError("MoveLinearRelativeEx", inParam, retVal);
            return retVal.Hndl;
        }

		/// <summary>
		/// Removes the current axis's instance from the group in which it was defined.
		/// If the axis is the last axis in the group, the group is destroyed and its number
		/// becomes free (available) to be used for the next group creation.
		/// Added as new in library version 2.4.0.
		/// </summary>
		/// <param name="eIdentInGroup"></param>
		public void RemoveAxisFromGroup(NC_IDENT_IN_GROUP_ENUM eIdentInGroup)
		{
            // Sends this axis's identity together with eIdentInGroup. The expected reply is a
            // plain DefaultOutputArgs, which carries no handle, so the method returns nothing and
            // success is shown only by the absence of an exception.
            var inParam = new RemoveAxisFromGroupArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            inParam.IdentInGroup = eIdentInGroup;
            // The reply type differs from the move methods, which expect DefaultOutputFBArgs; the
            // type check below must use the same type as this line.
            IOutParam outParam = new DefaultOutputArgs();
            DefaultOutputArgs retVal;

			try
			{
                SendMessage(inParam, ref outParam);
            }
			catch (MMCException mmcExcpt)
			{
				LastLibraryError = mmcExcpt.LibraryError;
				LastError = mmcExcpt.MMCError;
				LastStatus = mmcExcpt.Status;
				throw mmcExcpt;
			}

            retVal = outParam as DefaultOutputArgs;

            if (retVal == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "RemoveAxisFromGroup Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
                                    LibraryErrors.MMC_LIB_DATA_ERR,
                                    MMCErrors.NC_OK,
                                    0, inParam.DataOut(), null);
            }

            // Last step: nothing on the instance is updated when the call succeeds.
            CheckDeviceError("RemoveAxisFromGroup", inParam, retVal);
        }

		/// <summary>
		/// Activates a new kinematic transformation so that the functionality is supported
		/// not only for linear axes (available up to release 1.3).
		/// Added as new in library version 2.4.0.
		/// </summary>
		/// <param name="stInParam"></param>
		public void SetKinTransform(ref MmcSetkintransformParam stInParam)
		{
            // The struct arrives by ref, but this method only reads it into the args constructor.
            // AxisName and AxisReference are assigned after construction, so they override
            // anything the constructor sets.
            var inParam = new SetKinTransformArgsIN(stInParam);
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            IOutParam outParam = new DefaultOutputArgs();
            DefaultOutputArgs retVal;

			try
			{
                SendMessage(inParam, ref outParam);
            }
			catch (MMCException mmcExcpt)
			{
				LastLibraryError = mmcExcpt.LibraryError;
				LastError = mmcExcpt.MMCError;
				LastStatus = mmcExcpt.Status;
				throw mmcExcpt;
			}

            retVal = outParam as DefaultOutputArgs;

            if (retVal == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "SetKinTransform Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
                                    LibraryErrors.MMC_LIB_DATA_ERR,
                                    MMCErrors.NC_OK,
                                    0, inParam.DataOut(), null);
            }

            CheckDeviceError("SetKinTransform", inParam, retVal);
        }

		/// <summary>
		/// Reads the kinematic structure of the kinematic transformation.
		/// Added as new in library version 2.4.0.
		/// </summary>
		public IEnumerable ReadKinTransform()
		{
            // Returns an array of MC_KIN_NODE_DEF typed as IEnumerable, or null, so callers must
            // test for null and cast or enumerate the result.
            var inParam = new ReadKinTransformArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;

            IOutParam outParam = new ReadKinTransformArgsOUT();
            ReadKinTransformArgsOUT retVal;

			try
			{
                SendMessage(inParam, ref outParam);
            }
			catch (MMCException mmcExcpt)
			{
				LastLibraryError = mmcExcpt.LibraryError;
				LastError = mmcExcpt.MMCError;
				LastStatus = mmcExcpt.Status;
				throw mmcExcpt;
			}

            retVal = outParam as ReadKinTransformArgsOUT;

            if (retVal == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "ReadKinTransform Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
                                    LibraryErrors.MMC_LIB_DATA_ERR,
                                    MMCErrors.NC_OK,
                                    0, inParam.DataOut(), null);
            }
            else
            {
                // The device-error check runs before any reply array is read, so the arrays are
                // only unpacked from a reply that passed the check.
                CheckDeviceError("ReadKinTransform", inParam, retVal);
                // A NumAxes of zero or less yields null and not an empty array.
                if (retVal.NumAxes > 0)
                {
                    // Builds one node per axis. NodeHndl, NodeType, McsToAcsFuncID and the rows of
                    // TrCoef are parallel arrays indexed by axis position i, so each needs at
                    // least NumAxes entries.
                    var kinTransParams = new MC_KIN_NODE_DEF[retVal.NumAxes];
                    for (var i = 0; i < retVal.NumAxes; i++)
                    {
                        kinTransParams[i] = new MC_KIN_NODE_DEF();
                        kinTransParams[i].hNode = retVal.NodeHndl[i];
                        kinTransParams[i].eType = retVal.NodeType[i];
                        kinTransParams[i].iMcsToAcsFuncID = retVal.McsToAcsFuncID[i];

                        // Exactly three coefficients are taken per node. For example, with NumAxes
                        // = 2, TrCoef[0,0..2] goes into node 0 and TrCoef[1,0..2] into node 1.
                        for (var j = 0; j < 3; j++)
                        {
                            kinTransParams[i].ulTrCoef[j] = retVal.TrCoef[i,j];
                        }
                    }

                    return kinTransParams;
                }
            }
            // Reached when NumAxes is not positive, or when the Throw call in the wrong-reply
            // branch returns.
            return null;
        }

		/// <summary>
		/// Reads the kinematic structure of the kinematic transformation.
		/// Added as new in library version 2.6.0.
		/// </summary>
		/// <param name="kinRef"></param>
		public NC_KIN_TYPE ReadKinTransformEx(out MC_KIN_REF kinRef)
		{
            // Returns the kinematic type as the method's result and passes the kinematic reference
            // back through kinRef, both taken unchanged from the reply.
            var inParam = new ReadKinTransformExArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;

            IOutParam outParam = new ReadKinTransformExArgsOUT();
            ReadKinTransformExArgsOUT retVal;

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException mmcExcpt)
            {
                LastLibraryError = mmcExcpt.LibraryError;
                LastError = mmcExcpt.MMCError;
                LastStatus = mmcExcpt.Status;
                throw mmcExcpt;
            }

            retVal = outParam as ReadKinTransformExArgsOUT;

            if (retVal == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "ReadKinTransformEx Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
                                    LibraryErrors.MMC_LIB_DATA_ERR,
                                    MMCErrors.NC_OK,
                                    0, inParam.DataOut(), null);
                // If Throw returns, the caller gets an empty MC_KIN_REF and NC_LAST_KIN_TYPE.
                // These lines also keep the out parameter assigned on this path, which C# requires
                // before the method can return.
                kinRef = new MC_KIN_REF();
                return NC_KIN_TYPE.NC_LAST_KIN_TYPE;
            }


            // Runs before kinRef is assigned, so kinRef is set from the reply only when this check
            // returns normally.
            CheckDeviceError("ReadKinTransformEx", inParam, retVal);

            kinRef = retVal.KinRef;
            return retVal.KinType;
		}

        /// <summary>
		/// Activates Hexapod kinematic transformation.
		/// Added as new in library version 2.6.6.
		/// </summary>
		/// <param name="kinRefHexapod"></param>
		public void SetKinTransformHexapod(MC_KIN_REF_HXPD kinRefHexapod)
		{
            // SetKinTransformExArgsIN is shared by the Hexapod, SCARA and ThreeLink calls. Only
            // KinReferenceHexapod is set here; the other reference fields stay at their
            // constructor values.
            var inParam = new SetKinTransformExArgsIN();
            inParam.KinReferenceHexapod = kinRefHexapod;
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            // Execute is copied from this instance's Execute member, not from a parameter, so
            // whatever value that member holds when this is called is what gets sent.
            inParam.Execute= Execute;

            IOutParam outParam = new DefaultOutputArgs();
            DefaultOutputArgs retVal;

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException mmcExcpt)
            {
                LastLibraryError = mmcExcpt.LibraryError;
                LastError = mmcExcpt.MMCError;
                LastStatus = mmcExcpt.Status;
                throw mmcExcpt;
            }

            retVal = outParam as DefaultOutputArgs;

            if (retVal == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "SetKinTransformHexapod Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
                                    LibraryErrors.MMC_LIB_DATA_ERR,
                                    MMCErrors.NC_OK,
                                    0, inParam.DataOut(), null);
            }

            // Nothing on the instance changes on success; a rejected reply surfaces only through
            // CheckDeviceError.
            CheckDeviceError("SetKinTransformHexapod", inParam, retVal);
        }

        /// <summary>
		/// Activates Hexapod kinematic transformation and configures whether the linear and rotary units of the system are user units or not.
		/// </summary>
		/// <param name="kinRefHexapod"></param>
		/// <param name="linearUU"></param>
        /// <param name="rotaryUU"></param>
		public void SetKinTransformHexapodUU(MC_KIN_REF_HXPD kinRefHexapod, byte linearUU, byte rotaryUU)
        {
            // Uses SetKinTransformUuArgsIN so the linearUU and rotaryUU bytes can be sent with the
            // hexapod reference. Both bytes are passed through unchecked, and Execute again comes
            // from the instance.
            var inParam = new SetKinTransformUuArgsIN
            {
                KinReferenceHexapod = kinRefHexapod,
                LinearUserUnits = linearUU,
                RotaryUserUnits = rotaryUU,
                AxisReference = AxisReference,
                AxisName = AxisName,
                Execute = Execute
            };

            IOutParam outParam = new DefaultOutputArgs();
            DefaultOutputArgs retVal;

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException mmcExcpt)
            {
                LastLibraryError = mmcExcpt.LibraryError;
                LastError = mmcExcpt.MMCError;
                LastStatus = mmcExcpt.Status;
                throw mmcExcpt;
            }

            retVal = outParam as DefaultOutputArgs;

            if (retVal == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                // Failures here are reported under the same SetKinTransformHexapod label as the
                // method without unit flags, so reports from the two calls look alike.
                MMCException.Throw(hndl, "SetKinTransformHexapod Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
                                    LibraryErrors.MMC_LIB_DATA_ERR,
                                    MMCErrors.NC_OK,
                                    0, inParam.DataOut(), null);
            }

            CheckDeviceError("SetKinTransformHexapod", inParam, retVal);
        }

        /// <summary>
		/// Activates SCARA kinematic transformation.
		/// Added as new in library version 2.6.6.
		/// </summary>
		/// <param name="kinRefScara"></param>
		public void SetKinTransformScara(MC_KIN_REF_SCARA kinRefScara)
        {
            // Same request type as the hexapod call, but with only KinReferenceScara set; Execute
            // is again taken from the instance.
            var inParam = new SetKinTransformExArgsIN();
            inParam.KinReferenceScara = kinRefScara;
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            inParam.Execute = Execute;

            IOutParam outParam = new DefaultOutputArgs();
            DefaultOutputArgs retVal;

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException mmcExcpt)
            {
                LastLibraryError = mmcExcpt.LibraryError;
                LastError = mmcExcpt.MMCError;
                LastStatus = mmcExcpt.Status;
                throw mmcExcpt;
            }

            retVal = outParam as DefaultOutputArgs;

            if (retVal == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "SetKinTransformScara Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
                                    LibraryErrors.MMC_LIB_DATA_ERR,
                                    MMCErrors.NC_OK,
                                    0, inParam.DataOut(), null);
            }

            // The reply is checked under the SetKinTransformScara label.
            CheckDeviceError("SetKinTransformScara", inParam, retVal);
        }

        /// <summary>
		/// Activates SCARA kinematic transformation and configures whether the linear and rotary units of the system are user units or not.
		/// </summary>
		/// <param name="kinRefScara"></param>
        /// <param name="linearUU"></param>
        /// <param name="rotaryUU"></param>
		public void SetKinTransformScaraUU(MC_KIN_REF_SCARA kinRefScara, byte linearUU, byte rotaryUU)
        {
            // SCARA counterpart of SetKinTransformHexapodUU: the SCARA reference and both
            // unit-flag bytes are sent in one SetKinTransformUuArgsIN request.
            var inParam = new SetKinTransformUuArgsIN
            {
                KinReferenceScara = kinRefScara,
                LinearUserUnits = linearUU,
                RotaryUserUnits = rotaryUU,
                AxisReference = AxisReference,
                AxisName = AxisName,
                Execute = Execute
            };

            IOutParam outParam = new DefaultOutputArgs();
            DefaultOutputArgs retVal;

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException mmcExcpt)
            {
                LastLibraryError = mmcExcpt.LibraryError;
                LastError = mmcExcpt.MMCError;
                LastStatus = mmcExcpt.Status;
                throw mmcExcpt;
            }

            retVal = outParam as DefaultOutputArgs;

            if (retVal == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                // Reported under the same SetKinTransformScara label as the method without unit
                // flags.
                MMCException.Throw(hndl, "SetKinTransformScara Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
                                    LibraryErrors.MMC_LIB_DATA_ERR,
                                    MMCErrors.NC_OK,
                                    0, inParam.DataOut(), null);
            }

            CheckDeviceError("SetKinTransformScara", inParam, retVal);
        }

        /// <summary>
		/// Activates ThreeLink kinematic transformation.
		/// Added as new in library version 2.7.0.
		/// </summary>
		/// <param name="kinRefThreeLink"></param>
		public void SetKinTransformThreeLink(MC_KIN_REF_THREE_LINK kinRefThreeLink)
		{
            // Same request type as the hexapod and SCARA calls, with only KinReferenceThreeLink
            // set; Execute comes from the instance.
            var inParam = new SetKinTransformExArgsIN();
            inParam.KinReferenceThreeLink = kinRefThreeLink;
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            inParam.Execute= Execute;

            IOutParam outParam = new DefaultOutputArgs();
            DefaultOutputArgs retVal;

			try
			{
                SendMessage(inParam, ref outParam);
            }
			catch (MMCException mmcExcpt)
			{
				LastLibraryError = mmcExcpt.LibraryError;
				LastError = mmcExcpt.MMCError;
				LastStatus = mmcExcpt.Status;
				throw mmcExcpt;
			}

            retVal = outParam as DefaultOutputArgs;

            if (retVal == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "SetKinTransformThreeLink Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
                                    LibraryErrors.MMC_LIB_DATA_ERR,
                                    MMCErrors.NC_OK,
                                    0, inParam.DataOut(), null);
            }

            // The reply is checked under the SetKinTransformThreeLink label.
            CheckDeviceError("SetKinTransformThreeLink", inParam, retVal);
        }

        /// <summary>
		/// Activates ThreeLink kinematic transformation and configures whether the linear and rotary units of the system are user units or not.
		/// </summary>
		/// <param name="kinRefThreeLink"></param>
        /// <param name="linearUU"></param>
        /// <param name="rotaryUU"></param>
		public void SetKinTransformThreeLinkUU(MC_KIN_REF_THREE_LINK kinRefThreeLink, byte linearUU, byte rotaryUU)
        {
            // ThreeLink counterpart of the unit-flag variants: the ThreeLink reference and the
            // linearUU and rotaryUU bytes go out in one request.
            var inParam = new SetKinTransformUuArgsIN
            {
                KinReferenceThreeLink = kinRefThreeLink,
                LinearUserUnits = linearUU,
                RotaryUserUnits = rotaryUU,
                AxisReference = AxisReference,
                AxisName = AxisName,
                Execute = Execute
            };

            IOutParam outParam = new DefaultOutputArgs();
            DefaultOutputArgs retVal;

            try
            {
                SendMessage(inParam, ref outParam);
            }
            catch (MMCException mmcExcpt)
            {
                LastLibraryError = mmcExcpt.LibraryError;
                LastError = mmcExcpt.MMCError;
                LastStatus = mmcExcpt.Status;
                throw mmcExcpt;
            }

            retVal = outParam as DefaultOutputArgs;

            if (retVal == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                // Reported under the same SetKinTransformThreeLink label as the method without
                // unit flags.
                MMCException.Throw(hndl, "SetKinTransformThreeLink Exception", inParam.CommandID, MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
                                    LibraryErrors.MMC_LIB_DATA_ERR,
                                    MMCErrors.NC_OK,
                                    0, inParam.DataOut(), null);
            }

            CheckDeviceError("SetKinTransformThreeLink", inParam, retVal);
        }
    }
}

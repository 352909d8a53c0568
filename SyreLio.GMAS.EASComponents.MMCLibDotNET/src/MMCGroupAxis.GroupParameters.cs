using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;
using System.Collections.Generic;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
	public partial class MMCGroupAxis : MMCAxis, IMMCGroupAxis
	{
		#region Methods

		/// <summary>
		///  This method sets a group parameter to the firmware -eparameter that cannot be set using the PDO channel.
		/// </summary>
		/// <param name="parameterNumber">The parameter number (see mmc.h for the parameter list).</param>
		/// <param name="firstIndex">The starting index in the array.</param>
		/// <param name="paramsCount">The number of parameters to set.</param>
		/// <param name="arr">The parameter value.</param>
		public void SetBoolParametersArray(uint parameterNumber, int firstIndex, int paramsCount, int[] arr)
		{
			// Rejects a negative start index, a zero or negative count, a null array or an array
			// shorter than the count, before any write reaches the device.
			if ((firstIndex < 0) || (paramsCount < 1) || (arr == null) || (arr.Length < paramsCount))
			{
				throw new ApplicationException("SetBoolParametersArray invalid input data");
			}
			// Each value goes out as its own request to consecutive firmware indices. For example,
			// firstIndex 2 with paramsCount 3 writes arr[0..2] to indices 2, 3 and 4. If one write
			// throws, the earlier writes stay applied.
			for (int i = 0; i < paramsCount; i++)
			{
				SetBoolParameter(arr[i], parameterNumber, i + firstIndex);
			}
		}


		/// <summary>
		/// This method sets a group internal parameter to the firmware.
		/// </summary>
		/// <param name="value">The value of the parameter</param>
		/// <param name="parameter">The parameter setup method <see cref="MMC_BOOLEAN_PARAMETER_LIST_ENUM"/></param>
		/// <param name="index">The vector parameter index</param>
		/// <exception cref="MMCException">Thrown if an error occurs.</exception>
		public void SetIntParameter(int value, MMC_BOOLEAN_PARAMETER_LIST_ENUM parameter, int index)
		{
			// Integer parameters go through the same single-value setter as boolean parameters.
			SetBoolParameter(value, parameter, index);
		}
		/// <summary>
		/// This method sets a group internal parameter to the firmware.
		/// </summary>
		/// <param name="value">The value of the parameter</param>
		/// <param name="parameter">The parameter setup method <see cref="MMC_BOOLEAN_PARAMETER_LIST_ENUM"/></param>
		/// <param name="index">The vector parameter index</param>		
		/// <exception cref="MMCException">Thrown if an error occurs.</exception>
		public void SetIntParameter(int value, uint parameter, int index)
		{
			SetBoolParameter(value, parameter, index);
		}

		/// <summary>
		///  This method sets a group parameter to the firmware -eparameters that cannot be set using the PDO channel.
		/// </summary>
		/// <param name="parameter">The parameter number (see mmc.h for the parameter list).</param>
		/// <param name="firstIndex">The starting index in the array.</param>
		/// <param name="parameterCount">The number of parameters to set.</param>
		/// <param name="parameterValues">The parameter value.</param>
		public void SetIntParametersArray(uint parameter, int firstIndex, int parameterCount, int[] parameterValues)
		{
			// Same rules as SetBoolParametersArray. Values are written one per request starting at
			// firstIndex, and a failure part-way leaves earlier indices already written.
			if ((firstIndex < 0) || (parameterCount < 1) || (parameterValues == null) || (parameterValues.Length < parameterCount))
			{
				throw new ApplicationException("SetIntParametersArray invalid input data");
			}
			for (int i = 0; i < parameterCount; i++)
			{
				SetIntParameter(
						parameterValues[i],
						parameter,
						i + firstIndex);
			}
		}


		/// <summary>
		/// This method returns members of a group.
		/// </summary>
		/// <returns>The group members information.</returns>		
		public GroupMembersInfo GetGroupMembersInfo()
		{
			// The request carries only this group's name and reference. The reply holds
			// references, device IDs, names and the member count.
			GetGroupMemberInfoArgsIN argsIn = new GetGroupMemberInfoArgsIN();
			
			argsIn.AxisName = AxisName;
			argsIn.AxisReference = AxisReference;

			IOutParam iout = new GetGroupMemberInfoArgsOUT();
			GetGroupMemberInfoArgsOUT argsOut;
			try
			{
				// On a transport or library failure, the Last* fields are recorded for later
				// inspection and the same exception is rethrown.
				SendMessage(argsIn, ref iout);
			}
			catch (MMCException mmc)
			{
				LastLibraryError = mmc.LibraryError;
				LastError = mmc.MMCError;
				LastStatus = mmc.Status;
				throw mmc;
			}

			// A reply of an unexpected type is reported as a library data error with NC_OK and
			// status 0, so callers can tell it apart from a device error.
			argsOut = iout as GetGroupMemberInfoArgsOUT;
			if (argsOut == null)
			{
				LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				LastError = MMCErrors.NC_OK;
				LastStatus = 0;
				MMCException.Throw(hndl,"GetGroupMembersInfo Exception", argsIn.CommandID, MMCConnection.GetDestinationAddress(hndl),argsIn.AxisName, argsIn.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, argsIn.DataOut(), null);
			}

			// A non-OK ErrorID is returned as normal data when GetWarningsState() is false. Only
			// with warnings enabled is it recorded in the Last* fields and thrown.
			if (argsOut.ErrorID != (uint)MMCErrors.NC_OK)
			{
				if ((argsOut.ErrorID > 0) && (!this.GetWarningsState()))
				{
					// The member data is still returned in this case, and the Last* fields are
					// left unchanged.
					return new GroupMembersInfo(argsOut.AxisReferences, argsOut.DeviceIDs, argsOut.AxisNames, argsOut.NumAxises);
				}
				else
				{
					LastLibraryError = LibraryErrors.NoError;
					LastError = (MMCErrors)argsOut.ErrorID;
					LastStatus = argsOut.Status;
					MMCException.Throw(hndl,"GetGroupMembersInfo Exception", argsIn.CommandID, MMCConnection.GetDestinationAddress(hndl),argsIn.AxisName, argsIn.AxisReference, LibraryErrors.NoError, (MMCErrors)argsOut.ErrorID, argsOut.Status, argsIn.DataOut(), null);
				}
			}
			return new GroupMembersInfo(argsOut.AxisReferences, argsOut.DeviceIDs, argsOut.AxisNames, argsOut.NumAxises);
		}

		/// <summary>
		/// This method activates a dwell in motion.
		/// </summary>
		/// <param name="dwellTimes">The dwell times in in milisec.</param>		
		/// <returns>Move handle</returns>
		public uint DWell(uint dwellTimes)
		{
			DWellArgsIN argsIn;
			DefaultOutputFBArgs argsOut;
			IOutParam iout;

			// The dwell time is passed through unchanged, in milliseconds.
			argsIn = new DWellArgsIN();
			argsIn.AxisName = AxisName;
			argsIn.AxisReference = AxisReference;
			argsIn.DWellTime = dwellTimes;

			iout = new DefaultOutputFBArgs();
			argsOut = iout as DefaultOutputFBArgs;
			try
			{
				SendMessage(argsIn, ref iout);
			}
			catch (MMCException mmc)
			{
				LastLibraryError = mmc.LibraryError;
				LastError = mmc.MMCError;
				LastStatus = mmc.Status;
				throw mmc;
			}

			// Device-reported errors are raised here. On success the move handle from the reply is
			// returned.
			CheckDeviceError("DWell", argsIn, argsOut);
			return argsOut.Hndl;
		}

		/// <summary>
		/// This method moves the axes according to the Move Table.
		/// </summary>		
		/// <param name="transitionParams">The Transition parameters</param>
		/// <param name="eCoordSystem">The axis' path control coordinate system (ACS or MCS) parameter.</param>
		/// <param name="eTransitionMode">The axis' path control transition mode parameter.</param>
		/// <param name="eBufferMode">The buffer mode</param>
		/// <param name="hMemHandle">The move table index number.</param>
		/// <param name="superImposed">The superposition status parameter.</param>
		/// <param name="execute">Activates the MoveTable command.</param>
		/// <returns>Move handle</returns>
		public uint MoveTable(float[] transitionParams, MC_COORD_SYSTEM_ENUM eCoordSystem, NC_TRANSITION_MODE_ENUM eTransitionMode, MC_BUFFERED_MODE_ENUM eBufferMode, uint hMemHandle, byte superImposed, byte execute)
		{
			// The caller's values are stored in this object's TransitionParameter, CoordSystem,
			// TransitionMode and Superimposed members before sending. They keep these values even
			// if the send later fails. CopyTo throws if transitionParams is null or longer than
			// TransitionParameter.
			transitionParams.CopyTo(TransitionParameter, 0);
			CoordSystem = (MC_COORD_SYSTEM_ENUM)eCoordSystem;
			TransitionMode = (NC_TRANSITION_MODE_ENUM)eTransitionMode;
			Superimposed = superImposed;
			MoveTableArgsIN argsIn;
			DefaultOutputFBArgs argsOut;
			IOutParam iout;

			argsIn = new MoveTableArgsIN();

			argsIn.AxisReference = AxisReference;
			argsIn.AxisName = AxisName;
			// The request reads from the stored member values, not from the method arguments.
			argsIn.SetTransitionParams(TransitionParameter);
			argsIn.CoordSystem = CoordSystem;
			argsIn.TransitionMode = TransitionMode;
			argsIn.BufferMode = eBufferMode;
			argsIn.MemHandle = hMemHandle;
			argsIn.SuperImposed = Superimposed;
			// An execute value of 0 sends the command without activating the motion.
			argsIn.Exec = execute;
			
			iout = new DefaultOutputFBArgs();
			try
			{
				SendMessage(argsIn, ref iout);
			}
			catch (MMCException mmc)
			{
				LastLibraryError = mmc.LibraryError;
				LastError = mmc.MMCError;
				LastStatus = mmc.Status;
				throw mmc;
			}

			argsOut = iout as DefaultOutputFBArgs;
			if (argsOut == null)
			{
				LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				LastError = MMCErrors.NC_OK;
				LastStatus = 0;
				MMCException.Throw(hndl,"MoveTable Exception", argsIn.CommandID, MMCConnection.GetDestinationAddress(hndl),argsIn.AxisName, argsIn.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, argsIn.DataOut(), null);
			}

			// The returned handle identifies this move for later queries.
			CheckDeviceError("MoveTable", argsIn, argsOut);
			return argsOut.Hndl;
		}

		/// <summary>
		/// This method moves the axes according to the Move Table.
		/// </summary>		
		/// <param name="transitionParams">The Transition parameters</param>
		/// <param name="eCoordSystem">The axis' path control coordinate system (ACS or MCS) parameter.</param>
		/// <param name="eTransitionMode">The axis' path control transition mode parameter.</param>
		/// <param name="eBufferMode">The buffer mode</param>
		/// <param name="hMemHandle">The move table index number.</param>
		/// <param name="superImposed">The superposition status parameter.</param>	
		/// <returns>Move handle</returns>
		public uint MoveTable(float[] transitionParams, MC_COORD_SYSTEM_ENUM eCoordSystem, NC_TRANSITION_MODE_ENUM eTransitionMode, MC_BUFFERED_MODE_ENUM eBufferMode, uint hMemHandle, byte superImposed)
		{
			// This overload always activates the move by passing execute = 1.
			return MoveTable(transitionParams, eCoordSystem, eTransitionMode, eBufferMode, hMemHandle, superImposed, (byte)1);
		}

		/// <summary>
		/// This method returns group axis parameters.
		/// <remarks>The difference between group parameters and group var parameters is that
		/// group parameters affect a single motion of one axis.</remarks>
		/// </summary>
		/// <param name="argsArray">The requested parameters</param>
		/// <param name="numOfParams">The number of requested parameters</param>
		/// <param name="values">The parameters value array</param>
		/// <param name="problematicEntry">The problematic Entry index</param>
		///<exception cref="MMCException">Thrown if an error occurs.</exception>
		public void ReadGroupParameters(ReadGroupParametersArgs[] argsArray, byte numOfParams, ref double[] values, ref byte problematicEntry)
		{
			ReadGroupParametersArgsIN argsIn;
			ReadGroupParametersArgsOUT argsOut;
			IOutParam iout;
			argsIn = new ReadGroupParametersArgsIN();
			argsIn.AxisName = AxisName;
			argsIn.AxisReference = AxisReference;
			// Only the first numOfParams entries are copied, so argsArray must hold at least that
			// many. The request's Parameters array must have room for them as well.
			for (int i = 0; i < numOfParams; i++)
			{
				argsIn.Parameters[i] = argsArray[i];
			}
			argsIn.NumberOfParameters = numOfParams;

			argsOut = new ReadGroupParametersArgsOUT();
			iout = argsOut as IOutParam;
			try
			{
				SendMessage(argsIn, ref iout);
			}
			catch (MMCException mmc)
			{
				LastLibraryError = mmc.LibraryError;
				LastError = mmc.MMCError;
				LastStatus = mmc.Status;
				throw mmc;
			}

			// A reply of the wrong type raises a library data error. This method does not apply
			// the warnings-state exemption, so any non-OK ErrorID below throws.
			argsOut = iout as ReadGroupParametersArgsOUT;
			if (argsOut == null)
			{
				MMCException.Throw(hndl,"ReadGroupParameters", argsIn.CommandID, MMCConnection.GetDestinationAddress(hndl),argsIn.AxisName, argsIn.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, argsIn.DataOut(), null);
			}

			if (argsOut.ErrorID != (uint)MMCErrors.NC_OK)
			{
				MMCException.Throw(hndl,"ReadGroupParameters", argsIn.CommandID, MMCConnection.GetDestinationAddress(hndl),argsIn.AxisName, argsIn.AxisReference, LibraryErrors.NoError, (MMCErrors)argsOut.ErrorID, argsOut.Status, argsIn.DataOut(), null);
			}
			// The caller's array reference is replaced with the reply's array, so the previous
			// contents of values are not filled in place. problematicEntry reports which entry the
			// device flagged.
			values = argsOut.DoubleValue;
			problematicEntry = argsOut.ProblematicEntry;
		}

		/// <summary>
		/// This method sets group axis parameters.
		/// <remarks>The difference between group parameters and group var parameters is that
		/// group parameters affect a single motion of one axis.</remarks> 
		/// </summary>
		/// <param name="paramArray">The parameter Array to write</param>
		/// <param name="execMode">Indicates the execution mode (immediate or queued).</param>
		/// <param name="parametrNumber">The number of element in the ARRAY To handle</param>
		/// <see>ReadGroupParameters</see>
		public void WriteGroupParameters(GroupParametersArgs[] paramArray, MC_EXECUTION_MODE execMode, byte parametrNumber)
		{
			WriteGroupParametersArgsIN argsIn;
			WriteGroupParametersArgsOUT argsOut;
			IOutParam iout;
			argsIn = new WriteGroupParametersArgsIN();
			// Only the first parametrNumber entries are copied, so paramArray must hold at least
			// that many.
			for (int i = 0; i < parametrNumber; i++)
			{
				argsIn.ParamsArray[i] = paramArray[i];
			}

			argsIn.AxisName = AxisName;
			argsIn.AxisReference = AxisReference;
			argsIn.NumberOfParams = parametrNumber;
			// Immediate mode applies the values at once; queued mode applies them in order with
			// buffered motion.
			argsIn.ExecMode = execMode;

			argsOut = new WriteGroupParametersArgsOUT();
			iout = argsOut as IOutParam;

			try
			{
				SendMessage(argsIn, ref iout);
			}
			catch (MMCException mmc)
			{
				LastLibraryError = mmc.LibraryError;
				LastError = mmc.MMCError;
				LastStatus = mmc.Status;
				throw mmc;
			}

			argsOut = iout as WriteGroupParametersArgsOUT;
			if (argsOut == null)
			{
				LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				LastError = MMCErrors.NC_OK;
				LastStatus = 0;
				MMCException.Throw(hndl,"WriteGroupParameters Exception", argsIn.CommandID, MMCConnection.GetDestinationAddress(hndl),argsIn.AxisName, argsIn.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, argsIn.DataOut(), null);
			}
			// As in GetGroupMembersInfo, a non-OK ErrorID with warnings disabled returns silently.
			// With warnings enabled it is recorded and thrown.
			if (argsOut.ErrorID != (uint)MMCErrors.NC_OK)
			{
				if ((argsOut.ErrorID > 0) && (!this.GetWarningsState()))
				{
					return;
				}
				else
				{
					LastLibraryError = LibraryErrors.NoError;
					LastError = (MMCErrors)argsOut.ErrorID;
					LastStatus = argsOut.Status;
					MMCException.Throw(hndl,"WriteGroupParameters Exception", argsIn.CommandID, MMCConnection.GetDestinationAddress(hndl),argsIn.AxisName, argsIn.AxisReference, LibraryErrors.NoError, (MMCErrors)argsOut.ErrorID, argsOut.Status, argsIn.DataOut(), null);
				}
			}
		}

		/// <summary>
		/// This method sets group axis parameters.
		/// <remarks>The difference between group parameters and group var parameters is that
		/// group parameters affect a single motion of one axis.</remarks> 
		/// </summary>
		/// <param name="paramArray">The parameter Array to write</param>
		/// <param name="parametrNumber">The parameter number</param>
		/// <see>WriteGroupParameters</see>
		public void WriteGroupParametersImmediate(GroupParametersArgs[] paramArray, byte parametrNumber)
		{
			// Shortcut that fixes the execution mode to immediate.
			WriteGroupParameters(paramArray, MC_EXECUTION_MODE.MMC_EXECUTION_MODE_IMMEDIATE, parametrNumber);
		}

		/// <summary>
		/// This method sets group axis parameters.
		/// <remarks>The difference between group parameters and group var parameters is that
		/// group parameters affect a single motion of one axis.</remarks> 
		/// </summary>
		/// <param name="paramArray">The parameter Array to write</param>
		/// <param name="parametrNumber">The parameter number</param>
		public void WriteGroupParametersQueued(GroupParametersArgs[] paramArray, byte parametrNumber)
		{
			// Shortcut that fixes the execution mode to queued.
			WriteGroupParameters(paramArray, MC_EXECUTION_MODE.MMC_EXECUTION_MODE_QUEUED, parametrNumber);
		}

		/// <summary>
		/// This method sets group axis parameters.
		/// <remarks>The difference between group parameters and group var parameters is that
		/// group parameters affect a single motion of one axis.</remarks>
		/// This method has extended parameters.
		/// </summary>
		/// <param name="paramArray">The parameter Array to write</param>
		/// <param name="execMode">Indicates the execution mode (immediate or queued).</param>
		/// <param name="parametrNumber">The number of element in the ARRAY To handle</param>
		/// <see>ReadGroupParameters</see>
		public void WriteGroupParametersEx(GroupParametersExArgs[] paramArray, MC_EXECUTION_MODE execMode, byte parametrNumber)
		{
			WriteGroupParametersExArgsIN argsIn;
			WriteGroupParametersArgsOUT argsOut;
			IOutParam iout;
			argsIn = new WriteGroupParametersExArgsIN();
			for (int i = 0; i < parametrNumber; i++)
			{
				// A missing padding array is replaced with three zero bytes, so every entry sent
				// carries a padding field of the same length.
				argsIn.ParamsArray[i] = paramArray[i];
				if (argsIn.ParamsArray[i].pPadding == null)
				{
					argsIn.ParamsArray[i].pPadding = new byte[3];
				}
			}

			argsIn.AxisName = AxisName;
			argsIn.AxisReference = AxisReference;
			// NumberOfParams tells the device how many of the copied entries are valid.
			argsIn.NumberOfParams = parametrNumber;
			argsIn.ExecMode = execMode;
			
			argsOut = new WriteGroupParametersArgsOUT();
			iout = argsOut as IOutParam;
			try
			{
				SendMessage(argsIn, ref iout);
			}
			catch (MMCException mmc)
			{
				LastLibraryError = mmc.LibraryError;
				LastError = mmc.MMCError;
				LastStatus = mmc.Status;
				throw mmc;
			}

			argsOut = iout as WriteGroupParametersArgsOUT;
			if (argsOut == null)
			{
				LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				LastError = MMCErrors.NC_OK;
				LastStatus = 0;
				MMCException.Throw(hndl,"WriteGroupParametersEx Exception", argsIn.CommandID, MMCConnection.GetDestinationAddress(hndl),argsIn.AxisName, argsIn.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, argsIn.DataOut(), null);
			}
			// Warnings are handled as in WriteGroupParameters: silent return unless the warnings
			// state is on.
			if (argsOut.ErrorID != (uint)MMCErrors.NC_OK)
			{
				if ((argsOut.ErrorID > 0) && (!this.GetWarningsState()))
				{
					return;
				}
				else
				{
					LastLibraryError = LibraryErrors.NoError;
					LastError = (MMCErrors)argsOut.ErrorID;
					LastStatus = argsOut.Status;
					MMCException.Throw(hndl,"WriteGroupParametersEx Exception", argsIn.CommandID, MMCConnection.GetDestinationAddress(hndl),argsIn.AxisName, argsIn.AxisReference, LibraryErrors.NoError, (MMCErrors)argsOut.ErrorID, argsOut.Status, argsIn.DataOut(), null);
				}
			}
		}

		/// <summary>
		/// This method sets group axis parameters.
		/// <remarks>The difference between group parameters and group var parameters is that
		/// group parameters affect a single motion of one axis.</remarks> 
		/// This method has extended parameters.
		/// </summary>
		/// <param name="paramArray">The parameter Array to write</param>
		/// <param name="parametrNumber">The parameter number</param>
		/// <see>ReadGroupParameters</see>
		public void WriteGroupParametersExImmediate(GroupParametersExArgs[] paramArray, byte parametrNumber)
		{
			// Extended write with the execution mode fixed to immediate.
			WriteGroupParametersEx(paramArray, MC_EXECUTION_MODE.MMC_EXECUTION_MODE_IMMEDIATE, parametrNumber);
		}

		/// <summary>
		/// This method sets group axis parameters.
		/// <remarks>The difference between group parameters and group var parameters is that
		/// group parameters affect a single motion of one axis.</remarks> 
		/// This method has extended parameters.
		/// </summary>
		/// <param name="paramArray">The parameter Array to write</param>
		/// <param name="parametrNumber">The parameter number</param>
		/// <see>ReadGroupParameters</see>
		public void WriteGroupParametersExQueued(GroupParametersExArgs[] paramArray, byte parametrNumber)
		{
			// Extended write with the execution mode fixed to queued.
			WriteGroupParametersEx(paramArray, MC_EXECUTION_MODE.MMC_EXECUTION_MODE_QUEUED, parametrNumber);
		}

		/// <summary>
		///  This method attempts to move according to position values of coordinate axes.
		/// During motion, the defined auxiliary point is passed, leading to the end point.
		/// </summary>
		/// <param name="auxPoint">The Auxiliary point</param>
		/// <param name="endPoint">The pathe control end point</param>
		/// <param name="velocity">The path control velocity</param>
		/// <param name="acceleration">The path control acceleration.</param>
		/// <param name="deceleration">The path control deceleration.</param>
		/// <param name="jerk">The path control jerk.</param>
		/// <param name="coordSystem">The path coordinate system = MCS or ACS.</param>
		/// <param name="bufferedMode">Buffered mode</param>
		/// <param name="superImposed">The superposition status parameter.</param>
		/// <param name="execute">Activates the MovePolynom command.</param>
		public void MovePolynomAbsolute(double[] auxPoint, double[] endPoint, double velocity, double acceleration, double deceleration, double jerk, MC_COORD_SYSTEM_ENUM coordSystem, MC_BUFFERED_MODE_ENUM bufferedMode, byte superImposed, byte execute)
		{
			MovePolynomAbsoluteArgsIN argsIn;
			DefaultOutputFBArgs argsOut;
			IOutParam iout;

			argsIn = new MovePolynomAbsoluteArgsIN();

			// CopyTo throws if auxPoint or endPoint is null or longer than the request arrays.
			// Shorter arrays leave the remaining coordinates at whatever the request already
			// holds.
			auxPoint.CopyTo(argsIn.AuxPoint, 0);
			endPoint.CopyTo(argsIn.EndPoint, 0);
			argsIn.Velocity = velocity;
			argsIn.Acceleration = acceleration;
			argsIn.Deceleration = deceleration;
			argsIn.Jerk = jerk;
			argsIn.CoordSystem = coordSystem;
			argsIn.BufferedMode = bufferedMode;
			argsIn.SuperImposed = superImposed;
			// An execute value of 0 prepares the command without starting it.
			argsIn.Execute = execute;
			argsIn.AxisName = AxisName;
			argsIn.AxisReference = AxisReference;

			iout = new DefaultOutputFBArgs();
			argsOut = iout as DefaultOutputFBArgs;
			try
			{
				SendMessage(argsIn, ref iout);
			}
			catch (MMCException mmc)
			{
				LastLibraryError = mmc.LibraryError;
				LastError = mmc.MMCError;
				LastStatus = mmc.Status;
				throw mmc;
			}

			argsOut = iout as DefaultOutputFBArgs;
			if (argsOut == null)
			{
				LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				LastError = MMCErrors.NC_OK;
				LastStatus = 0;
				MMCException.Throw(hndl,"MovePolynomAbsolute Exception", argsIn.CommandID, MMCConnection.GetDestinationAddress(hndl),argsIn.AxisName, argsIn.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, argsIn.DataOut(), null);
			}

			// No handle is returned from this method, unlike MoveTable and DWell.
			CheckDeviceError("MovePolynomAbsolute", argsIn, argsOut);
		}

		/// <summary>
		///  This method blocks execution of a move until a specified condition is fulfilled.
		/// </summary>
		/// <param name="refernceValue">The wanted position of the actuator</param>
		/// <param name="paramID">Index of data object to be checked</param>
		/// <param name="paramIndex">MMC parameter index</param>
		/// <param name="condition">The axis' wait until condition FB (&lt;, =, &gt;) parameter.</param>
		/// <param name="sourceAxRef">The target address.</param>
		/// <param name="execute">the axis' wait until condition FB status parameter.</param>
		/// <returns>CallHndl</returns>
		public uint WaitUntilConditionFB(double refernceValue, int paramID, int paramIndex, MC_CONDITIONFB_OPERATION_TYPE condition, ushort sourceAxRef, byte execute)
		{
			WaitUntilConditionFBArgsIN argsIn;
			DefaultOutputFBArgs argsOut;
			IOutParam iout;

			argsIn = new WaitUntilConditionFBArgsIN();
			// The reference value is compared with the parameter chosen by paramID and paramIndex
			// on the source axis, using the given operation.
			argsIn.ReferenceValue = refernceValue;
			argsIn.ParameterID = paramID;
			argsIn.ParameterIndex = paramIndex;
			argsIn.OperationType = condition;
			argsIn.SourceAxisReference = sourceAxRef;
			argsIn.Execute = execute;
			argsIn.AxisName = AxisName;
			argsIn.AxisReference = AxisReference;

			iout = new DefaultOutputFBArgs();
			argsOut = iout as DefaultOutputFBArgs;
			try
			{
				SendMessage(argsIn, ref iout);
			}
			catch (MMCException mmc)
			{
				LastLibraryError = mmc.LibraryError;
				LastError = mmc.MMCError;
				LastStatus = mmc.Status;
				throw mmc;
			}

			argsOut = iout as DefaultOutputFBArgs;
			if (argsOut == null)
			{
				LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				LastError = MMCErrors.NC_OK;
				LastStatus = 0;
				MMCException.Throw(hndl,"WaitUntilConditionFB Exception", argsIn.CommandID, MMCConnection.GetDestinationAddress(hndl),argsIn.AxisName, argsIn.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, argsIn.DataOut(), null);
			}

			// The returned handle identifies the wait block so later status queries can refer to
			// it.
			CheckDeviceError("WaitUntilConditionFB", argsIn, argsOut);
			return argsOut.Hndl;
		}

		/// <summary>
		///  This method blocks execution of a move until a specified condition is fulfilled.
		/// </summary> 
		/// <param name="refernceValue">The wanted position of the actuator</param>
		/// <param name="paramID">Index of data object to be checked</param> 
		/// <param name="paramIndex">MMC parameter index</param> 
		/// <param name="condition">the axis' wait until condition FB (&lt;, =, &gt;) parameter</param> 
		/// <param name="sourceAxRef">Source axis reference</param> 
		/// <param name="direction">the axis' wait until condition FB direction parameter.</param> 
		/// <param name="execute">the axis' wait until condition FB status parameter.</param> 
		/// <returns>CallHndl</returns>
		public uint WaitUntilConditionFBEx(double refernceValue, int paramID, int paramIndex, MC_CONDITIONFB_OPERATION_TYPE condition, ushort sourceAxRef, PIVarDirection direction, byte execute)
		{
			WaitUntilConditionFBExArgsIN argsIn;
			DefaultOutputFBArgs argsOut;
			IOutParam iout;

			argsIn = new WaitUntilConditionFBExArgsIN();
			argsIn.ReferenceValue = refernceValue;
			argsIn.ParameterID = paramID;
			argsIn.ParameterIndex = paramIndex;
			argsIn.OperationType = condition;
			argsIn.SourceAxisReference = sourceAxRef;
			argsIn.Execute = execute;
			// The direction enum is narrowed to a byte for the request. This is the only field
			// that differs from WaitUntilConditionFB.
			argsIn.Direction = (byte)direction;
			argsIn.AxisName = AxisName;
			argsIn.AxisReference = AxisReference;

			iout = new DefaultOutputFBArgs();
			argsOut = iout as DefaultOutputFBArgs;
			try
			{
				SendMessage(argsIn, ref iout);
			}
			catch (MMCException mmc)
			{
				LastLibraryError = mmc.LibraryError;
				LastError = mmc.MMCError;
				LastStatus = mmc.Status;
				throw mmc;
			}

			argsOut = iout as DefaultOutputFBArgs;
			if (argsOut == null)
			{
				LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				LastError = MMCErrors.NC_OK;
				LastStatus = 0;
				MMCException.Throw(hndl,"WaitUntilConditionFB ExceptionEx", argsIn.CommandID, MMCConnection.GetDestinationAddress(hndl),argsIn.AxisName, argsIn.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, argsIn.DataOut(), null);
			}

			// Device errors are raised under the Ex name, although the data-error message above
			// uses a different wording.
			CheckDeviceError("WaitUntilConditionFBEx", argsIn, argsOut);
			return argsOut.Hndl;
		}

		/// <summary>
		///  This method returns all axes’ parameters to those specified in the axis configuration – an effective manual reset.
		/// This function is vital in avoiding problems in case the axis has been previously disabled for some reason.
		/// </summary>
		public void SetDefaultParameters()
		{
			SetDefaultParamAxisArgsIN argsIn;
			DefaultOutputArgs argsOut;
			IOutParam iout;
			// The request carries only the group identity. The device restores the configured
			// defaults itself.
			argsIn = new SetDefaultParamAxisArgsIN();
			argsIn.AxisName = AxisName;
			argsIn.AxisReference = AxisReference;
			iout = new DefaultOutputArgs();
			argsOut = iout as DefaultOutputArgs;

			try
			{
				SendMessage(argsIn, ref iout);
			}
			catch (MMCException mmc)
			{
				LastLibraryError = mmc.LibraryError;
				LastError = mmc.MMCError;
				LastStatus = mmc.Status;
				throw mmc;
			}

			argsOut = iout as DefaultOutputArgs;
			if (argsOut == null)
			{
				LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				LastError = MMCErrors.NC_OK;
				LastStatus = 0;
				MMCException.Throw(hndl,"SetDefaultParameters Exception", argsIn.CommandID, MMCConnection.GetDestinationAddress(hndl),argsIn.AxisName, argsIn.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, argsIn.DataOut(), null);
			}

			// Device-reported errors are raised here. There is no warnings-state exemption, so any
			// non-OK result is thrown.
			CheckDeviceError("SetDefaultParameters", argsIn, argsOut);
		}

		/// <summary>
		/// This method kills repetitive commands.
		/// </summary>
		public void KillRepetitive()
		{
			KillRepetitiveArgsIN argsIn;
			DefaultOutputArgs argsOut;
			IOutParam iout;

			argsIn = new KillRepetitiveArgsIN();
			argsIn.AxisName = AxisName;
			argsIn.AxisReference = AxisReference;

			iout = new DefaultOutputFBArgs();
			try
			{
				// StopEventSet runs only when the send itself did not throw. It runs before the
				// device error check, so it has already been called even if the device then
				// reports an error.
				SendMessage(argsIn, ref iout);
				StopEventSet();
			}
			catch (MMCException mmc)
			{
				LastLibraryError = mmc.LibraryError;
				LastError = mmc.MMCError;
				LastStatus = mmc.Status;
				throw mmc;
			}

			// The reply is read as DefaultOutputArgs. If the cast yields null, a library data
			// error is raised.
			argsOut = iout as DefaultOutputArgs;
			if (argsOut == null)
			{
				LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				LastError = MMCErrors.NC_OK;
				LastStatus = 0;
				MMCException.Throw(hndl,"KillRepetitive Exception", argsIn.CommandID, MMCConnection.GetDestinationAddress(hndl),argsIn.AxisName, argsIn.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, argsIn.DataOut(), null);
			}

			CheckDeviceError("KillRepetitive", argsIn, argsOut);
		}

		/// <summary>
		///  This method returns information of the current motion on one axis or group.
		/// </summary>
		/// <returns>The data</returns>
		public List<MotionInfoData> GetMotionInfo()
		{
			GetMotionInfosArgsIN argsIn;
			GetMotionInfosArgsOUT argsOut;
			IOutParam iout;

			argsIn = new GetMotionInfosArgsIN() { AxisName = AxisName, AxisReference = AxisReference };

			iout = new GetMotionInfosArgsOUT();
			argsOut = iout as GetMotionInfosArgsOUT;
			try
			{
				SendMessage(argsIn, ref iout);
			}
			catch (MMCException mmc)
			{
				LastLibraryError = mmc.LibraryError;
				LastError = mmc.MMCError;
				LastStatus = mmc.Status;
				// A bare throw rethrows the original exception with its stack trace preserved.
				throw;
			}

			argsOut = iout as GetMotionInfosArgsOUT;
			if (argsOut == null)
			{
				LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				LastError = MMCErrors.NC_OK;
				LastStatus = 0;
				MMCException.Throw(hndl,"GetMotionInfo Exception", argsIn.CommandID, MMCConnection.GetDestinationAddress(hndl),argsIn.AxisName, argsIn.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, argsIn.DataOut(), null);
			}
			// Device-reported errors are raised before the per-motion entries are converted into
			// the returned list.
			CheckDeviceError("GetMotionInfo", argsIn, argsOut);
			return argsOut.ToList();
		}

		/// <summary>
		/// This method sets the normalcy plane and operation mode.
		/// </summary>
		/// <param name="normalcyType">The normalcy type</param>		
		/// <param name="normalcyPlane">The normalcy plane</param>
		public void SetNormalcyMode(NormalcyType normalcyType, NormalcyPlane normalcyPlane)
		{
			// The plane is written before the operation mode, so the coordinates are in place when
			// the mode takes effect. Both are written to index 0.
			SetIntParameter((int)normalcyPlane, MMC_BOOLEAN_PARAMETER_LIST_ENUM.MMC_NORMALCY_COORDS, 0);
			SetIntParameter((int)normalcyType, MMC_BOOLEAN_PARAMETER_LIST_ENUM.MMC_NORMALCY_OP_MODE, 0);
		}

		/// <summary>
		/// This method deactivates the Normalcy option.
		/// </summary>
		public void SetNormalcyOff()
		{
			// Only the operation mode is cleared, to 0. The previously set normalcy plane is left
			// as it was.
			SetIntParameter(0, MMC_BOOLEAN_PARAMETER_LIST_ENUM.MMC_NORMALCY_OP_MODE, 0);
		}


		#endregion
	}
}

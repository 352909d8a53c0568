using System;

using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

// ReSharper disable once CheckNamespace
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
	/// Represents a Motion Control Group (Multi) Axis which can be controlled over Gemini Connection
	/// </summary>
	public partial class MMCGroupAxis : MMCAxis, IMMCGroupAxis
    {
        #region Properties

        /// <summary>
        /// Sets or gets the auxiliary point array.
        /// </summary>
        /// <value>
        /// The auxiliary point array in the defined coordinate system. <br />When moving on a circular path this point is the passing point, on non-circular movements it is not used.<br />
        /// </value>
        public double[] AuxPoint { get; set; }

        /// <summary>
        /// Sets or gets the end point array.
        /// </summary>
        /// <value>
        /// The end point array in the defined coordinate system. <br />The length of the array has to be equal to or larger than the number of axes passing as Cartesian group axis.<br />
        /// </value>
        public double[] EndPoint { get; set; }

        /// <summary>
        /// Sets or gets the path velocity.
        /// </summary>
        /// <value>
        /// Maximum velocity to be applied to reach the endpoint. <br />For linear movements it is the tool velocity.<br />
        /// </value>
        public double Velocity { get; set; }

        /// <summary>
        /// Sets or gets the path acceleration.
        /// </summary>
        /// <value>
        /// The maximal acceleration that can be applied to reach the specified velocity.<br />
        /// </value>
        public double Acceleration { get; set; }

        /// <summary>
        /// Sets or gets the path Deceleration for the movement
        /// </summary>
        /// <value>
        /// The path Deceleration for the movement.<br />
        /// </value>
        public double Deceleration { get; set; }

        /// <summary>
        /// Sets or gets the path Deceleration when aborting the movement
        /// </summary>
        /// <value>
        /// The Deceleration for the path when exiting due to Halt or MC_Stop.<br />
        /// </value>
        public double StopDeceleration { get; set; }

        /// <summary>
        /// Sets or gets the path jerk.
        /// </summary>
        /// <value>
        /// Maximum change of acceleration to be applied to path movement. The unit is (Position Unit)/(Sec)^3.
        /// </value>
        public double Jerk { get; set; }

        /// <summary>
        /// Sets or gets the transition free parameter.
        /// </summary>
        /// <value>
        /// The transition free parameter array in the defined coordinate system. <br />Not used in case of none transition modes.<br />
        /// </value>
        public double[] TransitionParameter { get; set; }

        /// <summary>
        /// Sets or gets the coordinate system.
        /// </summary>
        /// <value>
        /// The coordinate system of the passed points.
        /// </value>
        public MC_COORD_SYSTEM_ENUM CoordSystem { get; set; }

        /// <summary>
        /// Sets or gets the type of the transition.
        /// </summary>
        /// <value>
        /// The type of the transition between two paths. See Blending and Conditions for more details.
        /// </value>
        public NC_TRANSITION_MODE_ENUM TransitionMode { get; set; }

        /// <summary>
        /// Sets or gets the type of the group buffered mode.
        /// </summary>
        /// <value>
        /// The buffer type to use. <br /> 
        /// </value>
        public MC_BUFFERED_MODE_ENUM GroupBufferedMode { get; set; }

        /// <summary>
        /// Sets or gets the superimposed.
        /// </summary>
        /// <value>
        /// 0 – Non superimposed (default) - The execution is based only on the current movement. <br />
        /// 1 – Partial superimposed - The execution is also superimposed with the additive commands that are executed in the buffer.<br />
        /// </value>
        public byte Superimposed { get; set; }

        /// <summary>
        /// Sets or gets the execute delay milliseconds.
        /// </summary>
        /// <value>
        /// This value defines the delay movement execution time in milliseconds.<br />
        /// </value>
        public uint ExecuteDelayMs { get; set; }

        /// <summary>
        /// The trigger for the function execution. <br />In continuous operation mode, this means that for each state change from false to true the related command is invoked<br />
        /// </summary>
        public byte Execute { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Every motion setting is reset to a fixed baseline before the constructor sets the name,
        /// handle and reference. Callers who change a property keep that value for all later
        /// commands on this instance.
        /// </summary>
        private void SetDefault()
		{

            // The point arrays are fixed at 16 elements so that the copy helpers always have a
            // buffer large enough for every group axis. Initialize has no effect on a double
            // array, because new double[16] is already all zeros.
            AuxPoint = new double[16];
            AuxPoint.Initialize();

            EndPoint = new double[16];
            EndPoint.Initialize();

            TransitionParameter = new double[16];
            TransitionParameter.Initialize();

			// The dynamics defaults keep the ratio 1 : 10 : 200 between velocity, acceleration and
			// jerk, in position units per second, per second squared and per second cubed. With
			// these values, reaching 100000 at 1000000 takes about 0.1 s before jerk limiting is
			// applied.
			Velocity = 100000;
			Acceleration = 1000000;
			Deceleration = 1000000;
			StopDeceleration = 1000000;
		    Jerk = 20000000;
		    GroupBufferedMode = MC_BUFFERED_MODE_ENUM.MC_BUFFERED_MODE;
		    CoordSystem = MC_COORD_SYSTEM_ENUM.MC_NONE_COORD;
		    TransitionMode = NC_TRANSITION_MODE_ENUM.MC_TM_NONE_MODE;
            Superimposed = 0;
            ExecuteDelayMs = 0;
            // Execute defaults to 1, so commands that take Execute from this property, such as
            // GroupReset, trigger at once. If it is set to 0, those commands are sent without a
            // rising edge.
            Execute = 1;
		}


        /// <summary>
		/// Constructor
		/// </summary>
		/// <remarks>
		///   <para>Creates an MMCGroupAxis with the given parameters.</para>
		///   <para>If the given axis reference is <c>65535</c>, the constructor will try to get the reference for the given group name automatically.</para>
		/// </remarks>
		/// <param name="name">The axis name. One of the available axis names in the MMC Engine</param>
		/// <param name="cntHndl">The connection handle used to communicate with the Motion Controller.</param>
		/// <param name="axRef">The axis reference.</param>
		/// <param name="enableMotionEvent">if set to <c>true</c> enables end-motion events.</param>
		public MMCGroupAxis(string name, int cntHndl, ushort axRef, bool enableMotionEvent)
		{
			// SetDefault runs first, so the motion properties hold their defaults even if the name
			// lookup below throws.
			SetDefault();

			// The name and connection handle must be set before GetGroupByName. The lookup uses
			// them to find the group on the controller.
			SetAxName(name);
			ConnectionHandle = cntHndl;

			// The value 65535 is the sentinel that means "resolve by name". Because of this, a
			// real group reference of 65535 can never be passed in directly.
			if (axRef == 65535)
			{
                this.GetGroupByName(ref axisRef);
			}
			else
			{
				axisRef = axRef;
			}
			
			// End-motion events are enabled only after axisRef is known, so the registration uses
			// the resolved reference.
			if (enableMotionEvent) 
				EnableEndMotionEventEx();
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="MMCGroupAxis" /> class.
		/// </summary>
		/// <param name="name">Name of the axis.</param>
		/// <param name="cntHndl">The connection handle.</param>
        public MMCGroupAxis(string name, int cntHndl) : this(name, cntHndl, 65535, false)
		{
		
		}


        /// <summary>
		/// Copies the linear absolute motion parameters and the target position into the input param.
		/// </summary>
		/// <param name="inParam">The input param.</param>
		/// <param name="dbPosition">The position.</param>
        private void CopyMoveLinearAbsParams(ref MoveLinerarAbsoluteArgsIN inParam, double[] dbPosition)
		{
			// Narrows each double transition parameter to float one element at a time, because the
			// non-Ex request holds floats. The loop runs over TransitionParameter.Length, so
			// inParam.TransitionParameter must be at least that long. SetDefault makes it 16
			// elements, and a longer array assigned later throws IndexOutOfRangeException.
			for (int i = 0; i < TransitionParameter.Length; i++)
				inParam.TransitionParameter[i] = (float)TransitionParameter[i];

			inParam.CoordSystem = CoordSystem;
			inParam.TransitionMode = TransitionMode;
			inParam.Acceleration = (float)Acceleration;
			inParam.Deceleration = (float)Deceleration;
			inParam.Jerk = (float)Jerk;
			inParam.Velocity = (float)Velocity;
			inParam.Execute = Execute;
			inParam.Superimposed = Superimposed;

            // Array.CopyTo throws if dbPosition is null or longer than inParam.Position, and it
            // leaves any trailing elements of inParam.Position unchanged when dbPosition is
            // shorter.
            dbPosition.CopyTo(inParam.Position, 0);
		}

        /// <summary>
        /// Copies the extended linear absolute motion parameters and the target position into the input param.
        /// </summary>
        /// <param name="inParam">The input param.</param>
        /// <param name="dbPosition">The position.</param>
        private void CopyMoveLinearAbsParams(ref MoveLinerarAbsoluteExArgsIN inParam, double[] dbPosition)
        {
            /* Parameters of the linear command in use*/
            TransitionParameter.CopyTo(inParam.TransitionParameter, 0);
            // The Ex request carries doubles, so every value is passed on with no narrowing. This
            // is the difference from the overload above that casts to float.
            inParam.CoordSystem = CoordSystem;
            inParam.TransitionMode = TransitionMode;
            inParam.Acceleration = Acceleration;
            inParam.Deceleration = Deceleration;
            inParam.Jerk = Jerk;
            inParam.Velocity = Velocity;
            inParam.Execute = Execute;
            inParam.Superimposed = Superimposed;

            dbPosition.CopyTo(inParam.Position, 0);
        }

        /// <summary>
        /// Copies the path settings into a non-Ex additive request. There is no position argument,
        /// so the additive target must be put into inParam by the caller. Each double is narrowed
        /// to float here, so the controller sees single precision. For example, a Jerk of 20000000
        /// fits exactly, but a velocity with more than about seven significant digits is rounded.
        /// </summary>
        private void CopyMoveLinearAbsParams(ref MoveLinearAdditiveArgsIN inParam)
        {
            for (int i = 0; i < TransitionParameter.Length; i++)
                inParam.TransitionParameter[i] = (float)TransitionParameter[i];

            inParam.CoordSystem = CoordSystem;
            inParam.TransitionMode = TransitionMode;
            inParam.Acceleration = (float)Acceleration;
            inParam.Deceleration = (float)Deceleration;
            inParam.Jerk = (float)Jerk;
            inParam.Velocity = (float)Velocity;
            inParam.Execute = Execute;
            inParam.Superimposed = Superimposed;
        }

        /// <summary>
        /// Copies the extended linear additive motion parameters into the input param.
        /// </summary>
        /// <param name="inParam">The input param.</param>
        private void CopyMoveLinearAbsParams(ref MoveLinearAdditiveExArgsIN inParam)
        {
            // CopyTo needs inParam.TransitionParameter to be at least as long as
            // TransitionParameter, or it throws ArgumentException.
            TransitionParameter.CopyTo(inParam.TransitionParameter, 0);
            inParam.CoordSystem = CoordSystem;
            inParam.TransitionMode = TransitionMode;
            inParam.Acceleration = Acceleration;
            inParam.Deceleration = Deceleration;
            inParam.Jerk = Jerk;
            inParam.Velocity = Velocity;
            inParam.Execute = Execute;
            inParam.Superimposed = Superimposed;
        }

        /// <summary>
		/// Copies the linear relative motion parameters into the input param.
		/// </summary>
        /// <param name="inParam">The input param.</param>
        private void CopyMoveLinearRelativeParams(ref MoveLinearRelativeArgsIN inParam)
		{
			// As in the absolute overload, the relative request holds floats. The index runs over
			// the property's length, so a TransitionParameter longer than the request's array
			// throws.
			for (int i = 0; i < TransitionParameter.Length; i++)
				inParam.TransitionParameter[i] = (float)TransitionParameter[i];

			inParam.CoordSystem = CoordSystem;
		    inParam.TransitionMode = TransitionMode;
		    inParam.Acceleration = (float)Acceleration;
		    inParam.Deceleration = (float)Deceleration;
		    inParam.Jerk = (float)Jerk;
		    inParam.Velocity = (float)Velocity;
		    inParam.Execute = Execute;
		    inParam.Superimposed = Superimposed;
		}

        /// <summary>
		/// Copies the extended linear relative motion parameters into the input param.
		/// </summary>
        /// <param name="inParam">The input param.</param>
        private void CopyMoveLinearRelativeParams(ref MoveLinearRelativeExArgsIN inParam)
        {
            // Unlike the float overloads, this one copies at full double precision and has no
            // per-element loop.
            TransitionParameter.CopyTo(inParam.TransitionParameter, 0);
            inParam.CoordSystem = CoordSystem;
            inParam.TransitionMode = TransitionMode;
            inParam.Acceleration = Acceleration;
            inParam.Deceleration = Deceleration;
            inParam.Jerk = Jerk;
            inParam.Velocity = Velocity;
            inParam.Execute = Execute;
            inParam.Superimposed = Superimposed;
        }

        #endregion

        #region IMMCGroupAxis Members

        /// <summary>
		/// Attach an axis to a group.
		/// </summary>
		/// <param name="hNode">The axis node handle to add.</param>
		/// <param name="eIdentInGroup">Specify the next axis in the group</param>
		public void AddAxisToGroup(uint hNode, NC_IDENT_IN_GROUP_ENUM eIdentInGroup)
		{
			// Attaches the node to the group. Name and reference come from this instance, and the
			// node handle and its identity in the group come from the arguments.
			AddAxisToGroupArgsIN inParam = new AddAxisToGroupArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
		    inParam.NodeHandle = hNode;
            inParam.IdentInGroup = eIdentInGroup;

			IOutParam outParams = new DefaultOutputArgs();

			DefaultOutputArgs output;

			try
			{
				// When the send fails, the Last* fields record the failure before the exception is
				// rethrown, so callers can read the error after catching it. Note that "throw e"
				// resets the stack trace, while "throw;" as used in GroupReadTargetPosition keeps
				// it.
				base.SendMessage(inParam, ref outParams);
			}
			catch (MMCException e)
			{
				this.LastLibraryError = e.LibraryError;
				this.LastError = e.MMCError;
				this.LastStatus = e.Status;
				throw e;
			}

			// A reply of an unexpected type is reported as MMC_LIB_DATA_ERR with status 0. The
			// Last* fields are set first so they match what the exception carries.
			output = outParams as DefaultOutputArgs;
			if (output == null)
			{
				LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				LastError = MMCErrors.NC_OK;
				LastStatus = 0;
				MMCException.Throw(hndl, "AddAxisToGroup Exception", inParam.CommandID,
					MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
					LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut(), null);
			}

			// Checking the device error is the last step, so a reply that was received but
			// rejected by the controller still throws.
			CheckDeviceError("AddAxisToGroup", inParam, output);
		}


        /// <summary>
		/// GroupDisable disables the group axis.<br />
		/// </summary>
		public void GroupDisable()
		{
			GroupDisableArgsIN inParam = new GroupDisableArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
			// Execute is fixed at 1 here and does not use the Execute property, so the disable
			// always triggers.
			inParam.Execute = 1;

			IOutParam outParams = new DefaultOutputArgs();

			DefaultOutputArgs output;

			try
			{
				base.SendMessage(inParam, ref outParams);
			}
			catch (MMCException e)
			{
				this.LastLibraryError = e.LibraryError;
				this.LastError = e.MMCError;
				this.LastStatus = e.Status;
				throw e;
			}

			output = outParams as DefaultOutputArgs;
			if (output == null)
			{
				LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				LastError = MMCErrors.NC_OK;
				LastStatus = 0;
				MMCException.Throw(hndl, "GroupDisable Exception", inParam.CommandID,
					MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
					LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut(), null);
			}

			CheckDeviceError("GroupDisable", inParam, output);
		}


		/// <summary>
		/// GroupEnable processes enabling the group.<br />
		/// </summary>
		public void GroupEnable()
		{
			GroupEnableArgsIN inParam = new GroupEnableArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
			// Execute is fixed at 1, so the enable triggers whatever value the Execute property
			// holds.
			inParam.Execute = 1;

			IOutParam outParams = new DefaultOutputArgs();

			DefaultOutputArgs output;

			try
			{
				base.SendMessage(inParam, ref outParams);
			}
			catch (MMCException e)
			{
				this.LastLibraryError = e.LibraryError;
				this.LastError = e.MMCError;
				this.LastStatus = e.Status;
				throw e;
			}

			output = outParams as DefaultOutputArgs;
			if (output == null)
			{
				LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				LastError = MMCErrors.NC_OK;
				LastStatus = 0;
				MMCException.Throw(hndl, "GroupEnable Exception", inParam.CommandID,
					MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
					LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut(), null);
			}

			CheckDeviceError("GroupEnable", inParam, output);
		}

		/// <summary>
		/// GroupHalt stops expeditiously with specifying deceleration and jerk when the shortest path also within the group.<br />
		/// </summary>
		/// <param name="fDeceleration">The deceleration ramp.<br /></param>
		/// <param name="fJerk">The jerk.<br /></param>
		/// <param name="eBufferMode">The buffer mode.<br /></param>
		public void GroupHalt(float fDeceleration, float fJerk, MC_BUFFERED_MODE_ENUM eBufferMode)
		{
			// The deceleration, jerk and buffer mode come only from the arguments.
			// StopDeceleration, Jerk and GroupBufferedMode are not used here.
			GroupHaltArgsIN inParam = new GroupHaltArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            inParam.BufferMode = eBufferMode;
            inParam.Jerk = fJerk;
            inParam.Deceleration = fDeceleration;
			inParam.Execute = 1;

			// The halt reply is read as DefaultOutputFBArgs, not DefaultOutputArgs, so the cast
			// below must use the same type.
			IOutParam outParams = new DefaultOutputFBArgs();

			DefaultOutputFBArgs output;

			try
			{
				base.SendMessage(inParam, ref outParams);
			}
			catch (MMCException e)
			{
				this.LastLibraryError = e.LibraryError;
				this.LastError = e.MMCError;
				this.LastStatus = e.Status;
				throw e;
			}

			output = outParams as DefaultOutputFBArgs;
			if (output == null)
			{
				LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				LastError = MMCErrors.NC_OK;
				LastStatus = 0;
				MMCException.Throw(hndl, "GroupHalt Exception", inParam.CommandID,
					MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
					LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut(), null);
			}

			CheckDeviceError("GroupHalt", inParam, output);
		}


		/// <summary>
		/// Gets the current position.
		/// </summary>
		/// <param name="eCoordSystem">The coordinate system used to get the position.<br /></param>
		/// <param name="dbPosition">An array containing the position.<br /></param>
		/// <returns>
		/// 0 – no error. otherwise error code
		/// </returns>
		public int GroupReadActualPosition(MC_COORD_SYSTEM_ENUM eCoordSystem, ref double[] dbPosition)
		{
			// nRetVal is never changed, so this method returns 0 on success. All failures are
			// reported by throwing.
			int nRetVal = 0;

			GroupReadActualPositionArgsIN inParam = new GroupReadActualPositionArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            inParam.CoordSystem = eCoordSystem;
			// Read commands use Enable rather than Execute. This asks the controller to return the
			// value now.
			inParam.Enable = 1;

			IOutParam outParams = new GroupReadActualPositionArgsOUT();
			GroupReadActualPositionArgsOUT output;

			try
			{
				base.SendMessage(inParam, ref outParams);
			}
			catch (MMCException e)
			{
				this.LastLibraryError = e.LibraryError;
				this.LastError = e.MMCError;
				this.LastStatus = e.Status;
				throw e;
			}

			output = outParams as GroupReadActualPositionArgsOUT;
			if (output == null)
			{
				// On this path the Last* fields are not updated, unlike the command methods above.
				MMCException.Throw(hndl, "GroupReadActualPosition Exception", inParam.CommandID,
					MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
					LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut(), null);
			}

			// A non-zero ErrorID in the reply is turned into an exception that carries the
			// controller error and status, with LibraryErrors.NoError.
			if (output.ErrorID != 0)
			{
				MMCException.Throw(hndl, "GroupReadActualPosition Exception", inParam.CommandID,
					MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
					LibraryErrors.NoError, (MMCErrors)output.ErrorID, output.Status, inParam.DataOut(), null);
			}

			// The copy goes into the caller's existing array and does not replace it. dbPosition
			// must be non-null and at least as long as output.Position, or CopyTo throws.
			output.Position.CopyTo(dbPosition, 0);

			return nRetVal;
		}


		/// <summary>
		/// Gets the target position of the group<br />
		/// </summary>
		/// <param name="eCoordSystem">The coordinate system used to get the position.</param>
		/// <param name="dbPosition">An array containing the target position.</param>
		/// <returns></returns>
		public int GroupReadTargetPosition(MC_COORD_SYSTEM_ENUM eCoordSystem, ref double[] dbPosition)
		{
			int nRetVal = 0;

			GroupReadTargetPositionArgsIN inParam = new GroupReadTargetPositionArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            inParam.CoordSystem = eCoordSystem;
		    inParam.Enable = 1;

			IOutParam outParams = new GroupReadTargetPositionArgsOUT();
			GroupReadTargetPositionArgsOUT output;

			try
			{
				base.SendMessage(inParam, ref outParams);
			}
			catch (MMCException e)
			{
				this.LastLibraryError = e.LibraryError;
				this.LastError = e.MMCError;
				this.LastStatus = e.Status;
				// "throw;" keeps the original stack trace, unlike "throw e" in the sibling
				// methods.
				throw;
			}

			output = outParams as GroupReadTargetPositionArgsOUT;
			if (output == null)
			{
				MMCException.Throw(hndl, "GroupReadTargetPosition Exception", inParam.CommandID,
					MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
					LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut(), null);
			}

			if (output.ErrorID != 0)
			{
				MMCException.Throw(hndl, "GroupReadTargetPosition Exception", inParam.CommandID,
					MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
					LibraryErrors.NoError, (MMCErrors)output.ErrorID, output.Status, inParam.DataOut(), null);
			}

			// As in GroupReadActualPosition, dbPosition must already be allocated with at least
			// output.Position.Length elements.
			output.Position.CopyTo(dbPosition, 0);

			return nRetVal;
		}


		/// <summary>
		/// Gets the current group actual path velocity.
		/// </summary>
		/// <param name="eCoordSystem">The coordinate system used to get the velocity.</param>
		/// <returns>path velocity</returns>
		public double GroupReadActualVelocity(MC_COORD_SYSTEM_ENUM eCoordSystem)
		{
			GroupReadActualVelocityArgsIN inParam = new GroupReadActualVelocityArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            inParam.CoordSystem = eCoordSystem;
			inParam.Enable = 1;

			IOutParam outParams = new GroupReadActualVelocityArgsOUT();
			GroupReadActualVelocityArgsOUT output;

			try
			{
				base.SendMessage(inParam, ref outParams);
			}
			catch (MMCException e)
			{
				// This method does not record the Last* fields, so after a failure here they still
				// hold the values from an earlier call.
				throw e;
			}

			output = outParams as GroupReadActualVelocityArgsOUT;
			if (output == null)
			{
				MMCException.Throw(hndl, "GroupReadActualVelocity Exception", inParam.CommandID,
					MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
					LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut(), null);
			}

			if (output.ErrorID != 0)
			{
				MMCException.Throw(hndl, "GroupReadActualVelocity Exception", inParam.CommandID,
					MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
					LibraryErrors.NoError, (MMCErrors)output.ErrorID, output.Status, inParam.DataOut(), null);
			}

			return output.PathVelocity;
		}


		/// <summary>
		/// Gets the current group actual path velocity and velocity vector.
		/// </summary>
		/// <remarks>
		///   <para>
		/// Velocity length is 16, default value is 0.<br />
		/// 		</para>
        ///   <para>
		/// In case of orientation of tool cutting processes this value defines the maximum cutter movement velocity.<br /> 
		/// Orientation to cutting velocity is more complicated. For example rotation of more than 360 degrees is performed as one cutting.<br />
		/// </para>
		/// </remarks>
		/// <param name="eCoordSystem">The coordinate system used to get the position.</param>
        /// <param name="dVelocity">The velocity vector of the group axes participate in the movement.</param>
        /// <returns>path velocity</returns>
		public double GroupReadActualVelocity(MC_COORD_SYSTEM_ENUM eCoordSystem, ref double[] dVelocity)
		{
			GroupReadActualVelocityArgsIN inParam = new GroupReadActualVelocityArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            inParam.CoordSystem = eCoordSystem;
			inParam.Enable = 1;

			IOutParam outParams = new GroupReadActualVelocityArgsOUT();
			GroupReadActualVelocityArgsOUT output;

			try
			{
				base.SendMessage(inParam, ref outParams);
			}
			catch (MMCException e)
			{
				throw e;
			}

			output = outParams as GroupReadActualVelocityArgsOUT;
			if (output == null)
			{
				MMCException.Throw(hndl, "GroupReadActualVelocity Exception", inParam.CommandID,
					MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
					LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut(), null);
			}

			if (output.ErrorID != 0)
			{
				MMCException.Throw(hndl, "GroupReadActualVelocity Exception", inParam.CommandID,
					MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
					LibraryErrors.NoError, (MMCErrors)output.ErrorID, output.Status, inParam.DataOut(), null);
			}

			// dVelocity must hold at least as many elements as output.Velocity. The remarks give
			// its length as 16.
			output.Velocity.CopyTo(dVelocity, 0);

			return output.PathVelocity;
		}


		/// <summary>
		/// Gets the group error code.
		/// </summary>
		/// <returns>In addition to the data responded, this message also returns Warning and Error codes.<br />
		/// Only when no warning and no error exists, the “valid data” signal will be set to ‘1’ in the response.<br />
		/// If any warning has occurred (‘Warning’ value != MTB_RW_NO_WARNING in the response), the data will be returned.<br />
		/// If error occurred, no data will be returned in the response.</returns>
		public ushort GroupReadError()
		{
			GroupReadErrorArgsIN inParam = new GroupReadErrorArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
			inParam.Enable = 1;

			IOutParam outParams = new GroupReadErrorArgsOUT();
			GroupReadErrorArgsOUT output;

			try
			{
				base.SendMessage(inParam, ref outParams);
			}
			catch (MMCException e)
			{
				this.LastLibraryError = e.LibraryError;
				this.LastError = e.MMCError;
				this.LastStatus = e.Status;
				throw e;
			}

			output = outParams as GroupReadErrorArgsOUT;
			if (output == null)
			{
				LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				LastError = MMCErrors.NC_OK;
				LastStatus = 0;
				MMCException.Throw(hndl, "GroupReadError Exception", inParam.CommandID,
					MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
					LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut(), null);
			}

			// ErrorID reports whether the read request itself failed. GroupErrorID, which is
			// returned on success, is the group's own error code.
			if (output.ErrorID != 0)
			{
				LastLibraryError = LibraryErrors.NoError;
				LastError = (MMCErrors)output.ErrorID;
				LastStatus = output.Status;
				MMCException.Throw(hndl, "GroupReadError Exception", inParam.CommandID,
					MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
					LibraryErrors.NoError, (MMCErrors)output.ErrorID, output.Status, inParam.DataOut(), null);
			}

			return output.GroupErrorID;
		}

		/// <summary>
		/// Gets the group status.
		/// </summary>
		/// <returns>0 – no error. otherwise error code</returns>
		public uint GroupReadStatus()
		{
			GroupReadStatusArgsIN inParam = new GroupReadStatusArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            // Hndlr is sent with the same value as AxisReference.
            inParam.Hndlr = AxisReference;
			inParam.Enable = 1;
			
			IOutParam outParams = new GroupReadStatusArgsOUT();
			GroupReadStatusArgsOUT output;

			try
			{
				base.SendMessage(inParam, ref outParams);
			}
			catch (MMCException e)
			{
				this.LastLibraryError = e.LibraryError;
				this.LastError = e.MMCError;
				this.LastStatus = e.Status;
				throw e;
			}

			output = outParams as GroupReadStatusArgsOUT;
			if (output == null)
			{
				LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				LastError = MMCErrors.NC_OK;
				LastStatus = 0;
				MMCException.Throw(hndl, "GroupReadStatus Exception", inParam.CommandID,
					MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
					LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut(), null);
			}

			if (output.ErrorID != 0)
			{
				LastLibraryError = LibraryErrors.NoError;
				LastError = (MMCErrors)output.ErrorID;
				LastStatus = output.Status;
				MMCException.Throw(hndl, "GroupReadStatus Exception", inParam.CommandID,
					MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
					LibraryErrors.NoError, (MMCErrors)output.ErrorID, output.Status, inParam.DataOut(), null);
			}

			return output.State;
		}


		/// <summary>
		/// Gets the group status and error id.
		/// </summary>
		/// <param name="usGroupErrorID">[out] Gets the error id.</param>
		/// <returns>0 – no error. otherwise error code</returns>
		public uint GroupReadStatus(ref ushort usGroupErrorID)
		{
			GroupReadStatusArgsIN inParam = new GroupReadStatusArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
            inParam.Hndlr = AxisReference;
		    inParam.Enable = 1;


			IOutParam outParams = new GroupReadStatusArgsOUT();
			GroupReadStatusArgsOUT output;

			try
			{
				base.SendMessage(inParam, ref outParams);
			}
			catch (MMCException e)
			{
				this.LastLibraryError = e.LibraryError;
				this.LastError = e.MMCError;
				this.LastStatus = e.Status;
				throw e;
			}

			output = outParams as GroupReadStatusArgsOUT;
			if (output == null)
			{
				LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				LastError = MMCErrors.NC_OK;
				LastStatus = 0;
				MMCException.Throw(hndl, "GroupReadStatus Exception", inParam.CommandID,
					MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
					LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut(), null);
			}

			if (output.ErrorID != 0)
			{
				LastLibraryError = LibraryErrors.NoError;
				LastError = (MMCErrors)output.ErrorID;
				LastStatus = output.Status;
				MMCException.Throw(hndl, "GroupReadStatus Exception", inParam.CommandID,
					MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
					LibraryErrors.NoError, (MMCErrors)output.ErrorID, output.Status, inParam.DataOut(), null);
			}

			// The group error id is written only on success. If an exception is thrown,
			// usGroupErrorID keeps the caller's value.
			usGroupErrorID = output.GroupErrorID;

			return output.State;
		}


		/// <summary>
		/// Group Reset function – if the error has need be serviced, group reset will point it post action and clear errors.<br />
		/// </summary>
		public void GroupReset()
		{
			GroupResetArgsIN inParam = new GroupResetArgsIN();
            inParam.AxisName = AxisName;
            inParam.AxisReference = AxisReference;
			// Unlike GroupEnable and GroupDisable, the reset uses the Execute property. If Execute
			// is 0, the reset is sent without a trigger.
			inParam.Execute = Execute;

			IOutParam outParams = new DefaultOutputArgs();

			DefaultOutputArgs output;

			try
			{
				base.SendMessage(inParam, ref outParams);
			}
			catch (MMCException e)
			{
				// The Last* fields are not updated on any failure path in this method.
				throw e;
			}

			output = outParams as DefaultOutputArgs;
			if (output == null)
			{
				MMCException.Throw(hndl, "GroupReset Exception", inParam.CommandID,
					MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
					LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inParam.DataOut(), null);
			}

			if (output.ErrorID != 0)
			{
				MMCException.Throw(hndl, "GroupReset Exception", inParam.CommandID,
					MMCConnection.GetDestinationAddress(hndl), inParam.AxisName, inParam.AxisReference,
					LibraryErrors.NoError, (MMCErrors)output.ErrorID, output.Status, inParam.DataOut(), null);
			}
		}

        #endregion
    }
}

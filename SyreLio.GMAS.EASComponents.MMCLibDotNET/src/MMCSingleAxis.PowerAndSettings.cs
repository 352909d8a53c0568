/*
 * Commands for one motion axis: each full method fills a request with the axis name, the axis
 * reference and the caller's values, sends it through the base SendMessage, checks that the reply
 * has the expected type, and hands both to CheckDeviceError. Short overloads of the move methods
 * first store their arguments in axis properties such as Velocity, Acceleration, Jerk, Direction
 * and HomeBufferedMode, then chain down to the full overload, which reads the remaining values
 * back from those properties. The SetDefault methods fill the same properties without sending
 * anything, so later short calls use them. Before any exception leaves a command,
 * LastLibraryError, LastError and LastStatus on the base are updated.
 */
using System;
using System.Security.Permissions;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
	public partial class MMCSingleAxis : MMCNode , IMMCSingleAxis
	{
		#region MC_MoveRelativeEx

		/// <summary>
		/// Full relative-move command. Every argument goes into the request unchanged, so this
		/// overload neither reads nor writes the axis defaults. It returns the ErrorID from the
		/// device reply once CheckDeviceError has returned.
		/// </summary>
		public int MoveRelativeEx(double dDistance, double dVelocity, double dAcceleration,
									double dDeceleration, double dJerk, MC_DIRECTION_ENUM eDirection,
									MC_BUFFERED_MODE_ENUM eBufferMode, byte execute)
		{
			// The request carries both AxisName and AxisReference, so the receiver can identify
			// the axis by either one.
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.MoveRelativeExArgsIN stInMessage = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.MoveRelativeExArgsIN();
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs stOutMessage;
			stInMessage.AxisName = this.AxisName;
			stInMessage.AxisReference = this.AxisReference;
			stInMessage.Distance = dDistance;
			stInMessage.Velocity = dVelocity;
			stInMessage.Acceleration = dAcceleration;
			stInMessage.Deceleration = dDeceleration;
			stInMessage.Jerk = dJerk;
			stInMessage.Direction = eDirection;
			stInMessage.BufferMode = eBufferMode;
			stInMessage.Execute = execute;
			// The reply object is created before the send and passed by ref, so SendMessage fills
			// it or swaps in another instance.
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam stOutMessageIfc = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs() as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam;

			// On a send failure, the library error, controller error and status from the exception
			// are copied to the base Last* fields before rethrowing. A caller that catches the
			// exception can therefore still read them from the axis.
			try
			{
				base.SendMessage(stInMessage, ref stOutMessageIfc);
			}
			catch (MMCException e)
			{
				base.LastLibraryError = e.LibraryError;
				base.LastError = e.MMCError;
				base.LastStatus = e.Status;
				throw e;
			}
			// The "as" cast gives null if the reply object is not a DefaultOutputFBArgs, for
			// example if SendMessage replaced it with another type or with null. The check below
			// handles that case.
			stOutMessage = stOutMessageIfc as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs;
			// A reply of the wrong type is recorded as MMC_LIB_DATA_ERR with NC_OK and status 0,
			// because the controller reported no error of its own. The thrown exception carries
			// the outgoing bytes from DataOut() for diagnosis.
			if (stOutMessage == null)
			{
				base.LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				base.LastError = MMCErrors.NC_OK;
				base.LastStatus = 0;
				// throw an exception - failure sending the command
				MMCException.Throw(this.hndl, "MoveRelativeEx Exception", stInMessage.CommandID, MMCConnection.GetDestinationAddress(this.hndl), stInMessage.AxisName, stInMessage.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
								stInMessage.DataOut(), null);
			}

			// The command name passed here is the label that CheckDeviceError receives for this
			// command's errors.
			CheckDeviceError("MoveRelativeEx", stInMessage, stOutMessage);

			// The device's ErrorID is handed back to the caller as the int result.
			return stOutMessage.ErrorID;
		} // MoveRelativeEx()

		/// <summary>
		/// Stores eBufferMode in HomeBufferedMode, then sends using the stored Velocity,
		/// Acceleration, Deceleration, Jerk, Direction and Execute. The effective motion profile is
		/// therefore whatever earlier calls or SetDefaultParams left in those properties.
		/// </summary>
		public int MoveRelativeEx(double dDistance, MC_BUFFERED_MODE_ENUM eBufferMode)
		{
			HomeBufferedMode = eBufferMode;
			return MoveRelativeEx(dDistance, Velocity, Acceleration,
										Deceleration, Jerk, Direction,
										eBufferMode, Execute);
		}
		/// <summary>
		/// Records dVelocity as the new default Velocity before delegating, so it also applies to
		/// later short calls that omit a velocity.
		/// </summary>
		public int MoveRelativeEx(double dDistance, double dVelocity, MC_BUFFERED_MODE_ENUM eBufferMode)
		{
			Velocity = dVelocity;
			return MoveRelativeEx(dDistance, eBufferMode);
		}
		/// <summary>
		/// Middle of the chain: this overload stores acceleration, deceleration, jerk and
		/// direction, the next one stores velocity, and the next stores the buffer mode before
		/// sending. For example, MoveRelativeEx(10, 50, 200, 200, 0, dir, mode) leaves Velocity 50
		/// and Acceleration 200 on the axis, then sends a 10-unit move with the current Execute
		/// value.
		/// </summary>
		public int MoveRelativeEx(double dDistance, double dVelocity, double dAcceleration,
									double dDeceleration, double dJerk, MC_DIRECTION_ENUM eDirection,
									MC_BUFFERED_MODE_ENUM eBufferMode)
		{
			Acceleration = dAcceleration;
			Deceleration = dDeceleration;
			Jerk = dJerk;
			Direction = eDirection;

			return MoveRelativeEx(dDistance, dVelocity, eBufferMode);
		}
		#endregion //MC_MoveRelativeEx

		#region MC_MoveVelocity

		/// <summary>
		/// Float overload: stores the buffer mode in HomeBufferedMode and fVelocity in Velocity. It
		/// then converts the stored Acceleration, Deceleration and Jerk to float for the full call,
		/// which sends the current Execute value.
		/// </summary>
		public int MoveVelocity(float fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode)
		{
			HomeBufferedMode = eBufferMode;
			Velocity = fVelocity;
			return MoveVelocity(fVelocity, (float)Acceleration, (float)Deceleration,
													(float)Jerk, Direction,
													eBufferMode, Execute);
		}

		/// <summary>
		/// Full velocity command with float fields; apart from its message type and float
		/// arguments, it works the same way as the full MoveRelativeEx.
		/// </summary>
		public int MoveVelocity(float fVelocity, float fAcceleration, float fDeceleration,
							float fJerk, MC_DIRECTION_ENUM eDirection, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute)
		{
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.MoveVelocityAgsIN stInMessage = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.MoveVelocityAgsIN();
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs stOutMessage;

			stInMessage.AxisName = this.AxisName;
			stInMessage.AxisReference = this.AxisReference;
			stInMessage.Velocity = fVelocity;
			stInMessage.Acceleration = fAcceleration;
			stInMessage.Deceleration = fDeceleration;
			stInMessage.Jerk = fJerk;
			stInMessage.Direction = eDirection;
			stInMessage.BufferMode = eBufferMode;
			stInMessage.Execute = execute;
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam stOutMessageIfc = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs();
			try
			{
				base.SendMessage(stInMessage, ref stOutMessageIfc);
			}
			catch (MMCException e)
			{
				base.LastLibraryError = e.LibraryError;
				base.LastError = e.MMCError;
				base.LastStatus = e.Status;
				throw e;
			}
			stOutMessage = stOutMessageIfc as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs;
			if (stOutMessage == null)
			{
				base.LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				base.LastError = MMCErrors.NC_OK;
				base.LastStatus = 0;
				// throw an exception - failure sending the command
				MMCException.Throw(this.hndl, "MoveVelocity Exception", stInMessage.CommandID, MMCConnection.GetDestinationAddress(this.hndl), stInMessage.AxisName, stInMessage.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
								stInMessage.DataOut(), null);
			}

			CheckDeviceError("MoveVelocity", stInMessage, stOutMessage);

			return stOutMessage.ErrorID;
		} // MoveVelocity()

		/// <summary>
		/// Stores the profile values as axis defaults and then chains through the two-argument
		/// overload. The velocity is stored there, and the stored values are read back and sent.
		/// </summary>
		public int MoveVelocity(float fVelocity, float fAcceleration, float fDeceleration,
									float fJerk, MC_DIRECTION_ENUM eDirection, MC_BUFFERED_MODE_ENUM eBufferMode)
		{
			Acceleration = fAcceleration;
			Deceleration = fDeceleration;
			Jerk = fJerk;
			Direction = eDirection;
			return MoveVelocity(fVelocity, eBufferMode);
		}

		#endregion //MC_MoveVelocity


		#region MC_MoveVelocityEx
		/// <summary>
		/// Double-precision velocity command; the request type is MoveVelocityExAgsIN rather than
		/// MoveVelocityAgsIN. Every argument is sent as given, with no axis defaults read or
		/// written.
		/// </summary>
		public int MoveVelocityEx(double dVelocity, double dAcceleration, double dDeceleration,
								 double dJerk, MC_DIRECTION_ENUM eDirection, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute)
		{
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.MoveVelocityExAgsIN stInMessage = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.MoveVelocityExAgsIN();
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs stOutMessage;

			stInMessage.AxisName = this.AxisName;
			stInMessage.AxisReference = this.AxisReference;
			stInMessage.Velocity = dVelocity;
			stInMessage.Acceleration = dAcceleration;
			stInMessage.Deceleration = dDeceleration;
			stInMessage.Jerk = dJerk;
			stInMessage.Direction = eDirection;
			stInMessage.BufferMode = eBufferMode;
			stInMessage.Execute = execute;
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam stOutMessageIfc = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs();
			try
			{
				base.SendMessage(stInMessage, ref stOutMessageIfc);
			}
			catch (MMCException e)
			{
				base.LastLibraryError = e.LibraryError;
				base.LastError = e.MMCError;
				base.LastStatus = e.Status;
				throw e;
			}
			stOutMessage = stOutMessageIfc as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs;
			if (stOutMessage == null)
			{
				base.LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				base.LastError = MMCErrors.NC_OK;
				base.LastStatus = 0;
				// throw an exception - failure sending the command
				MMCException.Throw(this.hndl, "MoveVelocityEx Exception", stInMessage.CommandID, MMCConnection.GetDestinationAddress(this.hndl), stInMessage.AxisName, stInMessage.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
								stInMessage.DataOut(), null);
			}

			CheckDeviceError("MoveVelocityEx", stInMessage, stOutMessage);

			return stOutMessage.ErrorID;
		} // MoveVelocityEx()

		/// <summary>
		/// Stores the buffer mode and velocity as defaults, then sends using the stored
		/// Acceleration, Deceleration, Jerk, Direction and Execute without any float conversion.
		/// </summary>
		public int MoveVelocityEx(double dVelocity, MC_BUFFERED_MODE_ENUM eBufferMode)
		{
			HomeBufferedMode = eBufferMode;
			Velocity = dVelocity;
			return MoveVelocityEx(dVelocity, Acceleration, Deceleration,
											Jerk, Direction,
											eBufferMode, Execute);
		}

		/// <summary>
		/// Stores the profile as defaults before delegating, so the values persist on the axis
		/// after the call.
		/// </summary>
		public int MoveVelocityEx(double dVelocity, double dAcceleration, double dDeceleration,
									double dJerk, MC_DIRECTION_ENUM eDirection, MC_BUFFERED_MODE_ENUM eBufferMode)
		{
			Acceleration = dAcceleration;
			Deceleration = dDeceleration;
			Jerk = dJerk;
			Direction = eDirection;
			return MoveVelocityEx(dVelocity, eBufferMode);
		}

		#endregion //MC_MoveVelocityEx

		#region MC_Power

		/// <summary>
		/// Disables the drive by sending the same request type as PowerOn with Enable set to 0.
		/// EnablePositive 1, EnableNegative 0 and Execute 1 are fixed and match PowerOn. No value
		/// is returned, so failures surface only as exceptions and the Last* fields.
		/// </summary>
		public void PowerOff(MC_BUFFERED_MODE_ENUM eBufferMode)
		{
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.PowerOnArgsIN stInMessage = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.PowerOnArgsIN();
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs stOutMessage;

			stInMessage.AxisName = this.AxisName;
			stInMessage.AxisReference = this.AxisReference;
			stInMessage.BufferMode = eBufferMode;
			// Enable is the only field that differs from PowerOn: 0 here, 1 there.
			stInMessage.Enable = 0;
			stInMessage.EnablePositive = 1;
			stInMessage.EnableNegative = 0;
			stInMessage.Execute = 1;
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam stOutMessageIfc = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs();

			try
			{
				base.SendMessage(stInMessage, ref stOutMessageIfc);
			}
			catch (MMCException e)
			{
				base.LastLibraryError = e.LibraryError;
				base.LastError = e.MMCError;
				base.LastStatus = e.Status;
				throw e;
			}
			stOutMessage = stOutMessageIfc as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs;
			if (stOutMessage == null)
			{
				base.LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				base.LastError = MMCErrors.NC_OK;
				base.LastStatus = 0;
				// throw an exception - failure sending the command
				MMCException.Throw(this.hndl, "PowerOff Exception", stInMessage.CommandID, MMCConnection.GetDestinationAddress(this.hndl), stInMessage.AxisName, stInMessage.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
								stInMessage.DataOut(), null);
			}

			CheckDeviceError("PowerOff", stInMessage, stOutMessage);
		} // PowerOff()

		/// <summary>
		/// Enables the drive with Enable 1 and Execute 1. The buffer mode is the only caller-chosen
		/// field.
		/// </summary>
		public void PowerOn(MC_BUFFERED_MODE_ENUM eBufferMode)
		{
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.PowerOnArgsIN stInMessage = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.PowerOnArgsIN();
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs stOutMessage;

			stInMessage.AxisName = this.AxisName;
			stInMessage.AxisReference = this.AxisReference;
			stInMessage.BufferMode = eBufferMode;
			stInMessage.Enable = 1;
			stInMessage.EnablePositive = 1;
			stInMessage.EnableNegative = 0;
			stInMessage.Execute = 1;

			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam stOutMessageIfc = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs();

			try
			{
				base.SendMessage(stInMessage, ref stOutMessageIfc);
			}
			catch (MMCException e)
			{
				base.LastLibraryError = e.LibraryError;
				base.LastError = e.MMCError;
				base.LastStatus = e.Status;
				throw e;
			}
			stOutMessage = stOutMessageIfc as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs;
			if (stOutMessage == null)
			{
				base.LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				base.LastError = MMCErrors.NC_OK;
				base.LastStatus = 0;
				// throw an exception - failure sending the command
				MMCException.Throw(this.hndl, "PowerOn Exception", stInMessage.CommandID, MMCConnection.GetDestinationAddress(this.hndl), stInMessage.AxisName, stInMessage.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
								stInMessage.DataOut(), null);
			}

			CheckDeviceError("PowerOn", stInMessage, stOutMessage);
		} // PowerOn()

		#endregion //MC_Power

		#region Set PARAMS

		/// <summary>
		/// Copies DS402 homing settings, including HomingMethod, into the axis Home* properties. It
		/// only stores them and sends no message.
		/// </summary>
		public void SetDefaultHomeDS402Params(MMC_HOMEDS402Params homeDS402Params)
		{
			this.HomePosition = homeDS402Params.dbPosition;
			this.HomeAcceleration = homeDS402Params.fAcceleration;
			this.HomeVelocity = homeDS402Params.fVelocity;
			this.HomeDistanceLimit = homeDS402Params.fDistanceLimit;
			this.HomeTorqueLimit = homeDS402Params.fTorqueLimit;
			this.HomeBufferedMode = homeDS402Params.eBufferMode;
			this.HomingMethod = homeDS402Params.uiHomingMethod;
			this.HomeTimeLimit = homeDS402Params.uiTimeLimit;
			this.HomeExecute = homeDS402Params.ucExecute;
		} // SetDefaultHomeDS402Params()

		/// <summary>
		/// Copies general homing settings into the axis Home* properties. Unlike the DS402 variant,
		/// it sets HomingMode, HomeDirection and HomeSwitchMode instead of HomingMethod, and it
		/// sends nothing.
		/// </summary>
		public void SetDefaultHomeParams(HomeParams stSingleParams)
		{
			this.HomePosition = stSingleParams.dbPosition;
			this.HomeBufferedMode = stSingleParams.eBufferMode;
			this.HomeAcceleration = stSingleParams.fAcceleration;
			this.HomeDistanceLimit = stSingleParams.fDistanceLimit;
			this.HomeTorqueLimit = stSingleParams.fTorqueLimit;
			this.HomeVelocity = stSingleParams.fVelocity;
			this.HomeExecute = stSingleParams.ucExecute;
			this.HomeTimeLimit = stSingleParams.uiTimeLimit;
			this.HomingMode = stSingleParams.eHomingMode;
			this.HomeDirection = stSingleParams.eDirection;
			this.HomeSwitchMode = stSingleParams.eSwitchMode;

		} // SetDefaultHomeParams()

		/// <summary>
		/// Converts the basic parameter set with CopyInstance and reuses the extended overload, so
		/// both kinds of input go through one assignment path.
		/// </summary>
		public void SetDefaultParams(MMC_MOTIONPARAMS_SINGLE stSingleParams)
		{
			this.SetDefaultParams(MMC_MOTIONPARAMS_EX_SINGLE.CopyInstance(stSingleParams));
		} // SetDefaultParams()

		/// <summary>
		/// Sets the axis defaults that the short MoveRelativeEx, MoveVelocity and MoveVelocityEx
		/// overloads read back: Velocity, Acceleration, Deceleration, Jerk, Direction and Execute.
		/// It also stores ExecuteDelayMs.
		/// </summary>
		public void SetDefaultParams(MMC_MOTIONPARAMS_EX_SINGLE stSingleParams)
		{
			this.Velocity = stSingleParams.dbVelocity;
			this.Acceleration = stSingleParams.dbAcceleration;
			this.Deceleration = stSingleParams.dbDeceleration;
			this.Jerk = stSingleParams.dbJerk;
			this.Direction = stSingleParams.eDirection;
			this.ExecuteDelayMs = stSingleParams.uiExecuteDelayMs;
			this.Execute = stSingleParams.ucExecute;
		}
		#endregion //Set PARAMS

		/// <summary>
		/// Sets or clears one bit of output word 0 by reading the 32-bit word, changing the bit and
		/// writing the whole word back. Outputs outside 0 to 31 are refused before any message is
		/// sent.
		/// </summary>
		public void SetDigOutputs(int iOutputNumber, byte ucValue, byte ucEnable)
		{
			try
			{
				// The shift below is only defined for bits 0 to 31 of a 32-bit word, so indices
				// outside that range are rejected here.
				if ((iOutputNumber < 0) || (iOutputNumber >= 32))
				{
					base.LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
					base.LastError = MMCErrors.NC_OK;
					base.LastStatus = 0;
					// throw an exception for invalid data
					MMCException.Throw(this.hndl, "SetDigOutputs Exception", 8241, MMCConnection.GetDestinationAddress(this.hndl), this.AxisName, this.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
									null, null);
				}
				// Reading first keeps the other 31 outputs at their current values when the word
				// is written back.
				uint ulValue = GetDigOutputs32bit(0);
				// For example, output 5 gives mask 0x20. Output 31 gives 1 << 31, which is
				// negative as an int and becomes 0x80000000 after the cast.
				uint ulMask = (uint)(1 << iOutputNumber);
				// Any nonzero ucValue sets the bit, and zero clears it with AND NOT mask. For
				// example, word 0x0F with output 1 cleared becomes 0x0D.
				if (ucValue != 0)
					ulValue = ((uint)(ulValue | ulMask));
				else
					ulValue = ((uint)(ulValue & (~ulMask)));
				// Writes the whole modified word to output index 0 through the 32-bit command.
				SetDigOutputs32Bit(0, ulValue);

			}
			catch (MMCException e)
			{
				// re-throw the exception in the context of this call
				MMCException.Throw(this.hndl, "SetDigOutputs Exception", (UInt16)e.CommandID, MMCConnection.GetDestinationAddress(this.hndl), e.AxisName, e.AxisRef, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
								 e.OutGoingData, null);
			}
		} // SetDigOutputs()

		/// <summary>
		/// Writes all 32 bits of one output word in a single request with Enable fixed at 1. The
		/// reply is a DefaultOutputArgs, not a function-block reply.
		/// </summary>
		public void SetDigOutputs32Bit(int iOutputNumber, uint ulValue)
		{
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.WriteDigitalOutput32BitArgsIN stInMessage = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.WriteDigitalOutput32BitArgsIN();
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs stOutMessage;

			stInMessage.AxisName = this.AxisName;
			stInMessage.AxisReference = this.AxisReference;
			stInMessage.Enable = 1;
			stInMessage.OutputNumber = iOutputNumber;
			stInMessage.Value = ulValue;
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam stOutMessageIfc = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs();
			try
			{
				base.SendMessage(stInMessage, ref stOutMessageIfc);
			}
			catch (MMCException e)
			{
				base.LastLibraryError = e.LibraryError;
				base.LastError = e.MMCError;
				base.LastStatus = e.Status;
				throw e;
			}
			stOutMessage = stOutMessageIfc as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs;
			if (stOutMessage == null)
			{
				base.LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				base.LastError = MMCErrors.NC_OK;
				base.LastStatus = 0;
				// throw an exception - failure sending the command
				MMCException.Throw(this.hndl, "SetDigOutputs32Bit Exception", stInMessage.CommandID, MMCConnection.GetDestinationAddress(this.hndl), stInMessage.AxisName, stInMessage.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
								stInMessage.DataOut(), null);
			}

			// The reply is passed as SwapOutParam, the static type this CheckDeviceError call
			// receives. The function-block commands pass DefaultOutputFBArgs directly.
			CheckDeviceError("SetDigOutputs32Bit", stInMessage, (InternalArgs.SwapOutParam)stOutMessage);
		} // SetDigOutputs32Bit()

		/// <summary>
		/// Sends the heartbeat time factor for this axis as given, with no range check in this
		/// method.
		/// </summary>
		public void SetHeartBeatConsumer(UInt32 uiHeartbeatTimeFactor)
		{
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SetHeartBitConsumerArgsIN stInMessage = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SetHeartBitConsumerArgsIN();
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs stOutMessage;

			stInMessage.AxisName = this.AxisName;
			stInMessage.AxisReference = this.AxisReference;
			stInMessage.HeartbeatTimeFactor = uiHeartbeatTimeFactor;
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam stOutMessageIfc = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs();

			try
			{
				base.SendMessage(stInMessage, ref stOutMessageIfc);
			}
			catch (MMCException e)
			{
				base.LastLibraryError = e.LibraryError;
				base.LastError = e.MMCError;
				base.LastStatus = e.Status;
				throw e;
			}
			stOutMessage = stOutMessageIfc as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs;
			if (stOutMessage == null)
			{
				base.LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				base.LastError = MMCErrors.NC_OK;
				base.LastStatus = 0;
				// throw an exception - failure sending the command
				MMCException.Throw(this.hndl, "SetHeartBeatConsumer Exception", stInMessage.CommandID, MMCConnection.GetDestinationAddress(this.hndl), stInMessage.AxisName, stInMessage.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
								stInMessage.DataOut(), null);
			}

			CheckDeviceError("SetHeartBeatConsumer", stInMessage, (InternalArgs.SwapOutParam)stOutMessage);

		} // SetHeartBeatConsumer()

		/// <summary>
		/// Changes the operation mode with the basic request; the mode is sent as its byte value.
		/// Returns the device ErrorID once CheckDeviceError has returned.
		/// </summary>
		public int SetOpMode(OPM402 eMode)
		{
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.ChangeMotionModeArgsIN stInMessage = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.ChangeMotionModeArgsIN();
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs stOutMessage;

			stInMessage.AxisName = this.AxisName;
			stInMessage.AxisReference = this.AxisReference;
			stInMessage.MotionMode = (byte)eMode;
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam stOutMessageIfc = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs();
			try
			{
				base.SendMessage(stInMessage, ref stOutMessageIfc);
			}
			catch (MMCException e)
			{
				base.LastLibraryError = e.LibraryError;
				base.LastError = e.MMCError;
				base.LastStatus = e.Status;
				throw e;
			}
			stOutMessage = stOutMessageIfc as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs;
			if (stOutMessage == null)
			{
				base.LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				base.LastError = MMCErrors.NC_OK;
				base.LastStatus = 0;
				// throw an exception - failure sending the command
				MMCException.Throw(this.hndl, "SetOpMode Exception", stInMessage.CommandID, MMCConnection.GetDestinationAddress(this.hndl), stInMessage.AxisName, stInMessage.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
								stInMessage.DataOut(), null);
			}

			CheckDeviceError("SetOpMode", stInMessage, (InternalArgs.SwapOutParam)stOutMessage);

			return stOutMessage.ErrorID;
		} // SetOpMode()

		/// <summary>
		/// Uses 0.0 as the initial mode value.
		/// </summary>
		public void SetOpMode(OPM402 eMode, MC_EXECUTION_MODE eExecutionMode)
		{
			this.SetOpMode(eMode, eExecutionMode, 0.0);
		}

		/// <summary>
		/// Extended mode change that also sends the execution mode and an initial mode value. It
		/// gets a function-block reply and returns nothing, unlike the single-argument overload,
		/// which returns ErrorID.
		/// </summary>
		public void SetOpMode(OPM402 eMode, MC_EXECUTION_MODE eExecutionMode, double dbInitModeValue)
		{
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.ChangeMotionModeExArgsIN stInMessage = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.ChangeMotionModeExArgsIN();
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs stOutMessage;

			stInMessage.AxisName = this.AxisName;
			stInMessage.AxisReference = this.AxisReference;
			stInMessage.MotionMode = (byte)eMode;
			stInMessage.ExecutionMode = eExecutionMode;
			stInMessage.InitModeValue = dbInitModeValue;
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam stOutMessageIfc = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs();
			try
			{
				if (eExecutionMode == MC_EXECUTION_MODE.MMC_EXECUTION_MODE_QUEUED)
					base.SendMessage(stInMessage, ref stOutMessageIfc);
				else
					base.SendMessage(stInMessage, ref stOutMessageIfc);
			}
			catch (MMCException e)
			{
				base.LastLibraryError = e.LibraryError;
				base.LastError = e.MMCError;
				base.LastStatus = e.Status;
				throw e;
			}
			stOutMessage = stOutMessageIfc as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputFBArgs;
			if (stOutMessage == null)
			{
				base.LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				base.LastError = MMCErrors.NC_OK;
				base.LastStatus = 0;
				// throw an exception - failure sending the command
				MMCException.Throw(this.hndl, "SetOpMode Exception", stInMessage.CommandID, MMCConnection.GetDestinationAddress(this.hndl), stInMessage.AxisName, stInMessage.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
								stInMessage.DataOut(), null);
			}

			CheckDeviceError("SetOpMode", stInMessage, stOutMessage);
		}

		/// <summary>
		/// Sends acceleration, jerk and velocity override factors plus the velocity factor index
		/// for this axis. Errors from this command are reported under the name SetOpMode.
		/// </summary>
		public void SetOverride(float fAccFactor, float fJerkFactor, float fVelFactor, UInt16 velFactorIdx)
		{
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SetOverrideArgsIN stInMessage = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SetOverrideArgsIN();
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs stOutMessage;

			stInMessage.AxisName = this.AxisName;
			stInMessage.AxisReference = this.AxisReference;
			stInMessage.AccFactor = fAccFactor;
			stInMessage.JerkFactor = fJerkFactor;
			stInMessage.VelFactor = fVelFactor;
			stInMessage.UpdateVelFactorIdx = velFactorIdx;
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam stOutMessageIfc = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs();
			try
			{
				base.SendMessage(stInMessage, ref stOutMessageIfc);
			}
			catch (MMCException e)
			{
				base.LastLibraryError = e.LibraryError;
				base.LastError = e.MMCError;
				base.LastStatus = e.Status;
				throw e;
			}
			stOutMessage = stOutMessageIfc as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs;
			if (stOutMessage == null)
			{
				base.LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				base.LastError = MMCErrors.NC_OK;
				base.LastStatus = 0;
				// throw an exception - failure sending the command
				MMCException.Throw(this.hndl, "SetOpMode Exception", stInMessage.CommandID, MMCConnection.GetDestinationAddress(this.hndl), stInMessage.AxisName, stInMessage.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
								stInMessage.DataOut(), null);
			}

			CheckDeviceError("SetOpMode", stInMessage, (InternalArgs.SwapOutParam)stOutMessage);
		}

		/// <summary>
		/// Sends the sync time as given. When the method returns it always returns 0, so device
		/// errors reach the caller only through exceptions and the Last* fields.
		/// </summary>
		public int SetSyncTime(UInt16 usSync)
		{
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SetSyncTimeArgsIN stInMessage = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.SetSyncTimeArgsIN();
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs stOutMessage;

			stInMessage.AxisName = this.AxisName;
			stInMessage.AxisReference = this.AxisReference;
			stInMessage.SYNCTime = usSync;
			SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam stOutMessageIfc = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs();
			try
			{
				base.SendMessage(stInMessage, ref stOutMessageIfc);
			}
			catch (MMCException e)
			{
				base.LastLibraryError = e.LibraryError;
				base.LastError = e.MMCError;
				base.LastStatus = e.Status;
				throw e;
			}
			stOutMessage = stOutMessageIfc as SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs;
			if (stOutMessage == null)
			{
				base.LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
				base.LastError = MMCErrors.NC_OK;
				base.LastStatus = 0;
				// throw an exception - failure sending the command
				MMCException.Throw(this.hndl, "SetParameter Exception", stInMessage.CommandID, MMCConnection.GetDestinationAddress(this.hndl), stInMessage.AxisName, stInMessage.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0,
								stInMessage.DataOut(), null);
			}
			// Errors from this command are reported under the name SetParameter, not SetSyncTime.
			CheckDeviceError("SetParameter", stInMessage, (InternalArgs.SwapOutParam)stOutMessage);

			return 0;
		}

		/// <summary>
		/// Stores fDeceleration and fJerk as axis defaults and then calls the single-argument Stop,
		/// so both values also persist for later calls.
		/// </summary>
		public void Stop(float fDeceleration, float fJerk, MC_BUFFERED_MODE_ENUM eBufferMode)
		{
			Deceleration = fDeceleration;
			Jerk = fJerk;
			Stop(eBufferMode);
		}

		/// <summary>
		/// Stores only fDeceleration before stopping; the jerk used is whatever Jerk already holds.
		/// </summary>
		public void Stop(float fDeceleration, MC_BUFFERED_MODE_ENUM eBufferMode)
		{
			Deceleration = fDeceleration;
			Stop(eBufferMode);
		}

	}
}

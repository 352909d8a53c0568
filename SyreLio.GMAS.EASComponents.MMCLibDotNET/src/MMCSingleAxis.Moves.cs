/*
 * Builds single-axis motion commands (absolute, additive, relative and repetitive moves, each in a
 * float and an Ex double form) plus a gear-position setup, sends each to the drive, and turns the
 * reply into a return code. Each command has one full overload that does the work: it copies the
 * axis identity and motion values into a request object, calls SendMessage, stores error codes on
 * failure, checks the reply type, runs CheckDeviceError and returns the reply's ErrorID. The
 * shorter overloads write their arguments into the axis's stored motion properties (Velocity,
 * Acceleration, Deceleration, Jerk, Direction, ExecuteDelayMs), then step down to the next shorter
 * overload. That chain ends at a two-argument overload, which records the buffer mode in
 * HomeBufferedMode and calls the full overload with the stored values and Execute. Values given to
 * a shorter overload therefore persist and are reused by later calls. The full overloads leave the
 * stored properties unchanged.
 */
using System;

using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;
using DraleLix.GMAS.MMCLibDotNET.InternalArgs;

using G = SyreLio;
using A = DraleLix.GMAS.MMCLibDotNET.InternalArgs;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public partial class MMCSingleAxis : MMCNode, IMMCSingleAxis
    {
        /// <summary>
        /// MoveAdditiveRepetitiveEx
        /// Sends a MoveAdditiveRepetitiveEx command to the drive.
        /// </summary>
        public int MoveAdditiveRepetitiveEx(
            double dDistance,
            double dVelocity,
            double dAcceleration,
            double dDeceleration,
            double dJerk,
            uint uiExecDelayMs,
            MC_DIRECTION_ENUM direction,
            MC_BUFFERED_MODE_ENUM eBufferMode,
            byte execute)
        {
            // Set arguments
            MoveAdditiveRepetitiveExArgsIN InArgs = new MoveAdditiveRepetitiveExArgsIN()
            {
                AxisName = AxisName,
                AxisReference = AxisReference
            };

            // Each parameter is copied one-to-one into the request with no range check or
            // conversion here, so zero, negative or extreme values reach the drive exactly as
            // given.
            InArgs.Distance = dDistance;
            InArgs.Velocity = dVelocity;
            InArgs.BufferMode = eBufferMode;
            InArgs.Acceleration = dAcceleration;
            InArgs.Deceleration = dDeceleration;
            InArgs.Jerk = dJerk;
            InArgs.Direction = direction;
            InArgs.ExecDelayMs = uiExecDelayMs;
            InArgs.Execute = execute;

            // The reply is pre-created and passed by ref, so SendMessage can fill it or replace
            // it; the later as-cast checks the type of whatever comes back.
            IOutParam OutArgs = new DefaultOutputFBArgs();

            try
            {
                //  Tx & Rx Message
                SendMessage(InArgs, ref OutArgs);
            }
            catch (MMCException mmcEx)
            {
                // Copying the exception's codes onto the axis first keeps LastLibraryError,
                // LastError and LastStatus in line with the failure after the caller catches; the
                // same exception object is then rethrown.
                LastLibraryError = mmcEx.LibraryError;
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }

            // The as-cast yields null rather than throwing when the reply is not a
            // DefaultOutputFBArgs, which the next branch handles.
            DefaultOutputFBArgs outargs = OutArgs as DefaultOutputFBArgs;

            if (outargs == null)
            {
                // A reply of the wrong type counts as a library data error, not a drive error, so
                // the MMC error is NC_OK and the status 0; the same three values go into the
                // exception, so stored state and exception agree.
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                // The exception carries the handle, command ID, destination address, axis name and
                // reference, and the request bytes from DataOut(), so the failure can be matched
                // to the exact message sent.
                MMCException.Throw(hndl,
                    "MoveAdditiveRepetitiveEx Exception",
                    InArgs.CommandID,
                    MMCConnection.GetDestinationAddress(hndl),
                    InArgs.AxisName,
                    InArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK,
                    0,
                    InArgs.DataOut(),
                    null);
            }

            // The label and the request/reply pair go to CheckDeviceError so that a drive-side
            // error is handled before any code is returned.
            CheckDeviceError("MoveAdditiveRepetitiveEx", InArgs, outargs);

            // The drive's ErrorID from the reply is the method's result; failures from sending or
            // from the reply type come out as exceptions instead.
            return outargs.ErrorID;
        }

        /// <summary>
        /// Sends a MoveAdditiveRepetitiveEx command.
        /// </summary>
        public int MoveAdditiveRepetitiveEx(double dDistance, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // Every shorter MoveAdditiveRepetitiveEx overload ends here; the buffer mode is stored
            // in HomeBufferedMode, and all other motion values are read back from the axis
            // properties.
            HomeBufferedMode = eBufferMode;
            // Execute is also read from the axis, so this chain has no way to pass a per-call
            // execute flag.
            return MoveAdditiveRepetitiveEx(dDistance, Velocity, Acceleration, Deceleration, Jerk, ExecuteDelayMs, Direction, eBufferMode, Execute);
        }

        /// <summary>
        /// Sends a MoveAdditiveRepetitiveEx command.
        /// </summary>
        public int MoveAdditiveRepetitiveEx(double dDistance, double dVelocity, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // Velocity stays set after the call. For example, MoveAdditiveRepetitiveEx(10.0, 5.0,
            // mode) leaves Velocity at 5.0, and a later MoveAdditiveRepetitiveEx(10.0, mode) moves
            // at 5.0 again.
            Velocity = dVelocity;
            return MoveAdditiveRepetitiveEx(dDistance, eBufferMode);
        }

        /// <summary>
        /// Sends a MoveAdditiveRepetitiveEx command.
        /// </summary>
        public int MoveAdditiveRepetitiveEx(double dDistance, double dVelocity, uint uiExecDelayMs, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // The delay is stored before moving on, so the two-argument overload reads it back as
            // ExecuteDelayMs.
            ExecuteDelayMs = uiExecDelayMs;
            return MoveAdditiveRepetitiveEx(dDistance, dVelocity, eBufferMode);
        }

        /// <summary>
        /// Sends a MoveAdditiveRepetitiveEx command.
        /// </summary>
        public int MoveAdditiveRepetitiveEx(double dDistance, double dVelocity, double dAcceleration, double dDeceleration, double dJerk, uint uiExecDelayMs, MC_DIRECTION_ENUM direction, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // The ramp values and direction are stored first; velocity and delay go down the chain
            // and are stored in the next two steps. After this call every stored motion property
            // holds the caller's values.
            Acceleration = dAcceleration;
            Deceleration = dDeceleration;
            Jerk = dJerk;
            Direction = direction;
            return MoveAdditiveRepetitiveEx(dDistance, dVelocity, uiExecDelayMs, eBufferMode);
        }

        /// <summary>
        /// Sends a MoveRelativeRepetitive command.
        /// </summary>
        public int MoveRelativeRepetitive(double dDistance, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // The stored values are cast to float because this command's full overload takes float
            // ramps. If the properties hold doubles, precision can drop; for example 123456.789
            // becomes 123456.7890625 as a float.
            HomeBufferedMode = eBufferMode;
            return MoveRelativeRepetitive(dDistance, (float)Velocity, (float)Acceleration, (float)Deceleration, (float)Jerk, ExecuteDelayMs, Direction, eBufferMode, Execute);
        }

        /// <summary>
        /// Sends a MoveRelativeRepetitive command.
        /// </summary>
        public int MoveRelativeRepetitive(double dDistance, float fVelocity, float fAcceleration, float fDeceleration, float fJerk, uint uiExecDelayMs, MC_DIRECTION_ENUM eDirection, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute)
        {
            // The request and reply handling match MoveAdditiveRepetitiveEx. Here distance stays
            // double, while velocity, acceleration, deceleration and jerk arrive as float.
            var InArgs = new MoveRelativeRepetitiveArgsIN()
            {
                AxisName = AxisName,
                AxisReference = AxisReference
            };

            InArgs.Distance = dDistance;
            // Float arguments are assigned straight into the request fields, widening if those
            // fields are double.
            InArgs.Velocity = fVelocity;
            InArgs.BufferMode = eBufferMode;
            InArgs.Acceleration = fAcceleration;
            InArgs.Deceleration = fDeceleration;
            InArgs.Jerk = fJerk;
            InArgs.Direction = eDirection;
            InArgs.ExecDelayMs = uiExecDelayMs;
            InArgs.Execute = execute;

            // This is a fresh default reply for this call only; nothing is shared between calls.
            IOutParam OutArgs = new DefaultOutputFBArgs();

            try
            {
                //  Tx & Rx Message
                SendMessage(InArgs, ref OutArgs);
            }
            catch (MMCException mmcEx)
            {
                // The codes are recorded on the axis before the rethrow, as in the other move
                // commands.
                LastLibraryError = mmcEx.LibraryError;
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }

            // A null result here means SendMessage swapped in a reply of another type.
            DefaultOutputFBArgs outargs = OutArgs as DefaultOutputFBArgs;

            if (outargs == null)
            {
                // The reply-type failure is recorded as a library data error with NC_OK and zero
                // status.
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl,
                    "MoveAdditiveRepetitive Exception",
                    InArgs.CommandID,
                    MMCConnection.GetDestinationAddress(hndl),
                    InArgs.AxisName,
                    InArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK,
                    0,
                    InArgs.DataOut(),
                    null);
            }

            // The drive-side error check runs only after the reply type has been confirmed.
            CheckDeviceError("MoveAdditiveRepetitive", InArgs, outargs);

            return outargs.ErrorID;
        }

        /// <summary>
        /// Sends a MoveRelativeRepetitive command.
        /// </summary>
        public int MoveRelativeRepetitive(double dDistance, float fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // A float velocity is stored in Velocity, and the two-argument overload casts it back
            // to float when building the request.
            Velocity = fVelocity;
            return MoveRelativeRepetitive(dDistance, eBufferMode);
        }

        /// <summary>
        /// Sends a MoveRelativeRepetitive command.
        /// </summary>
        public int MoveRelativeRepetitive(double dDistance, float fVelocity, uint uiExecDelayMs, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // The stored delay becomes ExecuteDelayMs for this call and for any later short-form
            // call.
            ExecuteDelayMs = uiExecDelayMs;
            return MoveRelativeRepetitive(dDistance, fVelocity, eBufferMode);
        }

        /// <summary>
        /// Sends a MoveRelativeRepetitive command.
        /// </summary>
        public int MoveRelativeRepetitive(double dDistance, float fVelocity, float fAcceleration, float fDeceleration, float fJerk, uint uiExecDelayMs, MC_DIRECTION_ENUM eDirection, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // Float ramps and the direction are stored on the axis and stay there for later
            // MoveRelativeRepetitive or other short-form calls that read them.
            Acceleration = fAcceleration;
            Deceleration = fDeceleration;
            Jerk = fJerk;
            Direction = eDirection;
            return MoveRelativeRepetitive(dDistance, fVelocity, uiExecDelayMs, eBufferMode);
        }

        /// <summary>
        /// Sends a MoveRelativeRepetitiveEx command.
        /// </summary>
        public int MoveRelativeRepetitiveEx(double dDistance, double dVelocity, double dAcceleration, double dDeceleration, double dJerk, uint uiExecDelayMs, MC_DIRECTION_ENUM eDirection, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute)
        {
            // This is the double-precision form of MoveRelativeRepetitive: every motion value, not
            // just distance, is double.
            var InArgs = new MoveRelativeRepetitiveExArgsIN()
            {
                AxisName = AxisName,
                AxisReference = AxisReference
            };

            InArgs.Distance = dDistance;
            InArgs.Velocity = dVelocity;
            InArgs.Acceleration = dAcceleration;
            InArgs.Deceleration = dDeceleration;
            InArgs.Jerk = dJerk;
            InArgs.BufferMode = eBufferMode;
            InArgs.Direction = eDirection;
            InArgs.ExecDelayMs = uiExecDelayMs;
            InArgs.Execute = execute;

            // The reply starts as DefaultOutputFBArgs, the same reply type that the other move
            // commands expect.
            IOutParam OutArgs = new DefaultOutputFBArgs();

            try
            {
                //  Tx & Rx Message
                SendMessage(InArgs, ref OutArgs);
            }
            catch (MMCException mmcEx)
            {
                // The axis error state is updated from the exception before it propagates to the
                // caller.
                LastLibraryError = mmcEx.LibraryError;
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }

            // The reply type is checked before ErrorID is read.
            DefaultOutputFBArgs outargs = OutArgs as DefaultOutputFBArgs;

            if (outargs == null)
            {
                // The reply-type failure sets the data error, clears the MMC error to NC_OK and
                // sets the status to 0.
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl,
                    "MoveAdditiveRepetitiveEx Exception",
                    InArgs.CommandID,
                    MMCConnection.GetDestinationAddress(hndl),
                    InArgs.AxisName,
                    InArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK,
                    0,
                    InArgs.DataOut(),
                    null);
            }

            CheckDeviceError("MoveAdditiveRepetitiveEx", InArgs, outargs);

            // The drive's ErrorID is returned after the device check.
            return outargs.ErrorID;
        }

        /// <summary>
        /// Sends a MoveRelativeRepetitiveEx command.
        /// </summary>
        public int MoveRelativeRepetitiveEx(double dDistance, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // This overload ends the MoveRelativeRepetitiveEx chain. No casts are needed because
            // the full overload takes doubles.
            HomeBufferedMode = eBufferMode;
            return MoveRelativeRepetitiveEx(dDistance, Velocity, Acceleration, Deceleration, Jerk, ExecuteDelayMs, Direction, eBufferMode, Execute);
        }

        /// <summary>
        /// Sends a MoveRelativeRepetitiveEx command.
        /// </summary>
        public int MoveRelativeRepetitiveEx(double dDistance, double dVelocity, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // Velocity is stored, so it is shared with every other short-form move on this axis.
            Velocity = dVelocity;
            return MoveRelativeRepetitiveEx(dDistance, eBufferMode);
        }

        /// <summary>
        /// Sends a MoveRelativeRepetitiveEx command.
        /// </summary>
        public int MoveRelativeRepetitiveEx(double dDistance, double dVelocity, uint uiExecDelayMs, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // ExecuteDelayMs is updated here and read in the two-argument step.
            ExecuteDelayMs = uiExecDelayMs;
            return MoveRelativeRepetitiveEx(dDistance, dVelocity, eBufferMode);
        }

        /// <summary>
        /// Sends a MoveRelativeRepetitiveEx command.
        /// </summary>
        public int MoveRelativeRepetitiveEx(double dDistance, double dVelocity, double dAcceleration, double dDeceleration, double dJerk, uint uiExecDelayMs, MC_DIRECTION_ENUM eDirection, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // Storing these four values before the chain means all six stored motion values match
            // the arguments when the command is built.
            Acceleration = dAcceleration;
            Deceleration = dDeceleration;
            Jerk = dJerk;
            Direction = eDirection;
            return MoveRelativeRepetitiveEx(dDistance, dVelocity, uiExecDelayMs, eBufferMode);
        }

        /// <summary>
        /// MoveAbsolute
        /// Sends a MoveAbsolute command.
        /// </summary>
        public int MoveAbsolute(double dPosition, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // MoveAbsolute takes no execute delay, so ExecuteDelayMs is neither read nor changed
            // along this chain.
            HomeBufferedMode = eBufferMode;
            // The stored values are cast to float to match the full overload. Direction and
            // Execute are passed unchanged.
            return MoveAbsolute(dPosition, (float)Velocity, (float)Acceleration, (float)Deceleration, (float)Jerk, Direction, eBufferMode, Execute);
        }

        /// <summary>
        /// MoveAbsolute
        /// Sends a MoveAbsolute command.
        /// </summary>
        public int MoveAbsolute(double dPosition, float fVelocity, float fAcceleration, float fDeceleration, float fJerk, MC_DIRECTION_ENUM eDirection, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute)
        {
            // The request uses Position, the absolute target, where the relative and additive
            // commands use Distance.
            var InArgs = new MoveAbsoluteArgsIN()
            {
                AxisName = AxisName,
                AxisReference = AxisReference
            };
            InArgs.Position = dPosition;
            InArgs.Velocity = fVelocity;
            InArgs.Acceleration = fAcceleration;
            InArgs.Deceleration = fDeceleration;
            InArgs.Jerk = fJerk;
            InArgs.BufferMode = eBufferMode;
            InArgs.Direction = eDirection;
            InArgs.Execute = execute;
            // Each call creates its own reply object, so SendMessage can fill or replace it
            // without touching other calls.
            IOutParam OutArgs = new DefaultOutputFBArgs();

            try
            {
                //  Tx & Rx Message
                SendMessage(InArgs, ref OutArgs);
            }
            catch (MMCException mmcEx)
            {
                // On a send failure the codes are recorded and the same exception is rethrown.
                LastLibraryError = mmcEx.LibraryError;
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }

            // If SendMessage swapped the reply for another type, this cast yields null.
            DefaultOutputFBArgs outargs = OutArgs as DefaultOutputFBArgs;

            if (outargs == null)
            {
                // The data error path leaves the MMC error at NC_OK and the status at 0, matching
                // the values passed to the exception.
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl,
                    "MoveAbsolute Exception",
                    InArgs.CommandID,
                    MMCConnection.GetDestinationAddress(hndl),
                    InArgs.AxisName,
                    InArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK,
                    0,
                    InArgs.DataOut(),
                    null);
            }

            // CheckDeviceError receives the MoveAbsolute label together with the request and
            // reply.
            CheckDeviceError("MoveAbsolute", InArgs, outargs);

            // The return value is the drive's ErrorID.
            return outargs.ErrorID;
        }

        /// <summary>
        /// MoveAbsolute
        /// Sends a MoveAbsolute command.
        /// </summary>
        public int MoveAbsolute(double dPosition, float fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // The velocity is stored, then the call continues with the stored ramps. For example,
            // MoveAbsolute(100.0, 50f, mode) moves with whatever Acceleration, Deceleration and
            // Jerk the last call left behind.
            Velocity = fVelocity;
            return MoveAbsolute(dPosition, eBufferMode);
        }

        /// <summary>
        /// MoveAbsolute
        /// Sends a MoveAbsolute command.
        /// </summary>
        public int MoveAbsolute(double dPosition, float fVelocity, float fAcceleration, float fDeceleration, float fJerk, MC_DIRECTION_ENUM eDirection, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // Three calls deep, this overload ends up sending position, these ramps, the given
            // velocity, the stored Execute and the buffer mode.
            Acceleration = fAcceleration;
            Deceleration = fDeceleration;
            Jerk = fJerk;
            Direction = eDirection;
            return MoveAbsolute(dPosition, fVelocity, eBufferMode);
        }

        /// <summary>
        /// MoveAbsoluteEx
        /// Sends a MoveAbsoluteEx command.
        /// </summary>
        public int MoveAbsoluteEx(double dPosition, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // The Ex chain ends here and passes the stored values without narrowing them to float.
            HomeBufferedMode = eBufferMode;
            // Execute comes from the axis property, as in every two-argument overload.
            return MoveAbsoluteEx(dPosition, Velocity, Acceleration, Deceleration, Jerk, Direction, eBufferMode, Execute);
        }

        /// <summary>
        /// MoveAbsoluteEx
        /// Sends a MoveAbsoluteEx command.
        /// </summary>
        public int MoveAbsoluteEx(double dPosition, double dVelocity, double dAcceleration, double dDeceleration, double dJerk, MC_DIRECTION_ENUM eDirection, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute)
        {
            // The Ex request takes double velocity and ramps, with Position as the absolute
            // target.
            var InArgs = new MoveAbsoluteExArgsIN()
            {
                AxisName = AxisName,
                AxisReference = AxisReference
            };

            // Fields are copied as given, with no checks on ranges or signs.
            InArgs.Position = dPosition;
            InArgs.Velocity = dVelocity;
            InArgs.Acceleration = dAcceleration;
            InArgs.Deceleration = dDeceleration;
            InArgs.Jerk = dJerk;
            InArgs.BufferMode = eBufferMode;
            InArgs.Direction = eDirection;
            InArgs.Execute = execute;

            // The reply is pre-created as DefaultOutputFBArgs so that the type check can be done
            // after the call.
            IOutParam OutArgs = new DefaultOutputFBArgs();

            try
            {
                //  Tx & Rx Message
                SendMessage(InArgs, ref OutArgs);
            }
            catch (MMCException mmcEx)
            {
                // The failure codes are stored on the axis, then the exception is rethrown
                // unchanged.
                LastLibraryError = mmcEx.LibraryError;
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }

            // A wrong reply type gives null and takes the data error branch.
            DefaultOutputFBArgs outargs = OutArgs as DefaultOutputFBArgs;

            if (outargs == null)
            {
                // The data error is recorded with NC_OK and zero status before the exception is
                // raised.
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl,
                    "MoveAbsoluteEx Exception",
                    InArgs.CommandID,
                    MMCConnection.GetDestinationAddress(hndl),
                    InArgs.AxisName,
                    InArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK,
                    0,
                    InArgs.DataOut(),
                    null);
            }

            // A drive-side error is checked only after the reply type is confirmed.
            CheckDeviceError("MoveAbsoluteEx", InArgs, outargs);

            return outargs.ErrorID;
        }

        /// <summary>
        /// Sets the GearInPosArgs command.
        /// </summary>
        public uint SetGearInPosArgs(G.GMAS.EASComponents.MMCLibDotNET.GearInPosArgs GearInArgs, out short ErrorID)
        {
            // Unlike the move commands, the caller passes a ready-made GearInPosArgs object, which
            // is wrapped in the request as is; only AxisReference is added from the axis.
            var srvArgs = new GearPosArgsIN();
            srvArgs.Args = GearInArgs;
            srvArgs.AxisReference = AxisReference;

            // The expected reply is GearPosArgsOUT, which carries a handle as well as an error
            // code.
            IOutParam anOutPrm = new GearPosArgsOUT();
            try
            {
                SendMessage(srvArgs, ref anOutPrm);
            }
            catch (MMCException mmcEx)
            {
                // The codes are recorded and the exception rethrown, as in the move commands.
                LastLibraryError = mmcEx.LibraryError;
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }

            //  Convert anOutPrm from type IOutParam to GearPosArgsOUT
            GearPosArgsOUT OutArgs = anOutPrm as GearPosArgsOUT;

            //  Check conversion result
            if (OutArgs == null)
            {
                // A reply that is not GearPosArgsOUT is recorded as a library data error with
                // NC_OK and zero status.
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                // The destination address comes from the connection object for this handle, here
                // through GetConnection rather than GetDestinationAddress.
                MMCException.Throw(hndl, "MoveAdditiveEx Exception",
                    srvArgs.CommandID, MMCConnection.GetConnection(hndl).DestinationAddress,
                    srvArgs.AxisName, srvArgs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, srvArgs.DataOut(), null);
            }

            //  Check OutArgs for returned error
            CheckDeviceError("SetGearInPosArgs", srvArgs, OutArgs);

            //  Return value
            ErrorID = OutArgs.ErrorID;
            // The ErrorID goes out through the out parameter, and the return value is the handle
            // from the reply.
            return OutArgs.UiHandle;
        }

        /// <summary>
        /// Sends a MoveAbsoluteEx command.
        /// </summary>
        public int MoveAbsoluteEx(double dPosition, double dVelocity, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // The velocity is stored, then the two-argument step sends it with the other stored
            // values.
            Velocity = dVelocity;
            return MoveAbsoluteEx(dPosition, eBufferMode);
        }

        /// <summary>
        /// Sends a MoveAbsoluteEx command.
        /// </summary>
        public int MoveAbsoluteEx(double dPosition, double dVelocity, double dAcceleration, double dDeceleration, double dJerk, MC_DIRECTION_ENUM eDirection, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // The ramps and direction are stored, so each stored motion property the chain reads
            // holds the caller's values when the request is built.
            Acceleration = dAcceleration;
            Deceleration = dDeceleration;
            Jerk = dJerk;
            Direction = eDirection;
            return MoveAbsoluteEx(dPosition, dVelocity, eBufferMode);
        }

        /// <summary>
        /// Sends a MoveAdditive command.
        /// </summary>
        public int MoveAdditive(double dbDistance, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // This overload ends the MoveAdditive chain and records the buffer mode in
            // HomeBufferedMode.
            HomeBufferedMode = eBufferMode;
            // The stored values are narrowed to float for the full overload; the distance stays
            // double.
            return MoveAdditive(dbDistance, (float)Velocity, (float)Acceleration, (float)Deceleration, (float)Jerk, Direction, eBufferMode, Execute);
        }

        /// <summary>
        /// Sends a MoveAdditive command.
        /// </summary>
        public int MoveAdditive(double dbDistance, float fVelocity, float fAcceleration, float fDeceleration, float fJerk, MC_DIRECTION_ENUM eDirection, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute)
        {
            // The MoveAdditive request uses Distance with float ramps and has no execute delay.
            var InArgs = new MoveAdditiveArgsIN()
            {
                AxisName = AxisName,
                AxisReference = AxisReference
            };
            InArgs.Distance = dbDistance;
            InArgs.Velocity = fVelocity;
            InArgs.Acceleration = fAcceleration;
            InArgs.Deceleration = fDeceleration;
            InArgs.Jerk = fJerk;
            InArgs.BufferMode = eBufferMode;
            InArgs.Direction = eDirection;
            InArgs.Execute = execute;
            // Each call gets a fresh reply object that SendMessage may fill or replace.
            IOutParam OutArgs = new DefaultOutputFBArgs();

            try
            {
                //  Tx & Rx Message
                SendMessage(InArgs, ref OutArgs);
            }
            catch (MMCException mmcEx)
            {
                // The axis error state is set from the exception, which is then rethrown.
                LastLibraryError = mmcEx.LibraryError;
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }

            // The reply type is confirmed before ErrorID is read.
            DefaultOutputFBArgs outargs = OutArgs as DefaultOutputFBArgs;

            if (outargs == null)
            {
                // The data error uses NC_OK and zero status, the same as the other commands.
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl,
                    "MoveAdditive Exception",
                    InArgs.CommandID,
                    MMCConnection.GetDestinationAddress(hndl),
                    InArgs.AxisName,
                    InArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK,
                    0,
                    InArgs.DataOut(),
                    null);
            }

            CheckDeviceError("MoveAdditive", InArgs, outargs);

            // The drive's ErrorID is returned once CheckDeviceError has finished.
            return outargs.ErrorID;
        }

        /// <summary>
        /// Sends a MoveAdditive command.
        /// </summary>
        public int MoveAdditive(double dbDistance, float fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // A float velocity is stored, and later short-form calls read it back from Velocity.
            Velocity = fVelocity;
            return MoveAdditive(dbDistance, eBufferMode);
        }

        /// <summary>
        /// Sends a MoveAdditive command.
        /// </summary>
        public int MoveAdditive(double dbDistance, float fVelocity, float fAcceleration, float fDeceleration, float fJerk, MC_DIRECTION_ENUM eDirection, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // Stores the ramps and direction. For example, MoveAdditive(5.0, 20f, 100f, 100f,
            // 500f, dir, mode) leaves Acceleration and Deceleration at 100 and Jerk at 500.
            Acceleration = fAcceleration;
            Deceleration = fDeceleration;
            Jerk = fJerk;
            Direction = eDirection;
            return MoveAdditive(dbDistance, fVelocity, eBufferMode);
        }

        /// <summary>
        /// Sends a MoveAdditiveEx command.
        /// </summary>
        public int MoveAdditiveEx(double dDistance, double dVelocity, double dAcceleration, double dDeceleration, double dJerk, MC_DIRECTION_ENUM eDirection, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute)
        {
            // This is the double-precision form of MoveAdditive; its request shape matches
            // MoveAbsoluteEx except that it uses Distance.
            var InArgs = new MoveAdditiveExArgsIN()
            {
                AxisName = AxisName,
                AxisReference = AxisReference
            };

            InArgs.Distance = dDistance;
            InArgs.Velocity = dVelocity;
            InArgs.Acceleration = dAcceleration;
            InArgs.Deceleration = dDeceleration;
            InArgs.Jerk = dJerk;
            InArgs.BufferMode = eBufferMode;
            InArgs.Direction = eDirection;
            InArgs.Execute = execute;

            // The reply is pre-created and passed by ref to SendMessage.
            IOutParam OutArgs = new DefaultOutputFBArgs();

            try
            {
                //  Tx & Rx Message
                SendMessage(InArgs, ref OutArgs);
            }
            catch (MMCException mmcEx)
            {
                // Failure codes are stored before the exception propagates.
                LastLibraryError = mmcEx.LibraryError;
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }

            // A null here means SendMessage replaced the reply with another type.
            DefaultOutputFBArgs outargs = OutArgs as DefaultOutputFBArgs;

            if (outargs == null)
            {
                // This is recorded as a library data error, with NC_OK and zero status.
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl,
                    "MoveAdditiveEx Exception",
                    InArgs.CommandID,
                    MMCConnection.GetDestinationAddress(hndl),
                    InArgs.AxisName,
                    InArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK,
                    0,
                    InArgs.DataOut(),
                    null);
            }

            // Runs the drive-side check for MoveAdditiveEx.
            CheckDeviceError("MoveAdditiveEx", InArgs, outargs);

            return outargs.ErrorID;
        }

        /// <summary>
        /// Sends a MoveAdditiveEx command.
        /// </summary>
        public int MoveAdditiveEx(double dDistance, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // The chain ends here. The stored values go through as doubles, and HomeBufferedMode
            // is updated.
            HomeBufferedMode = eBufferMode;
            return MoveAdditiveEx(dDistance, Velocity, Acceleration, Deceleration, Jerk, Direction, eBufferMode, Execute);
        }

        /// <summary>
        /// Sends a MoveAdditiveEx command.
        /// </summary>
        public int MoveAdditiveEx(double dDistance, double dVelocity, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // The velocity is stored for this call and for later ones.
            Velocity = dVelocity;
            return MoveAdditiveEx(dDistance, eBufferMode);
        }

        /// <summary>
        /// Sends a MoveAdditiveEx command.
        /// </summary>
        public int MoveAdditiveEx(double dDistance, double dVelocity, double dAcceleration, double dDeceleration, double dJerk, MC_DIRECTION_ENUM eDirection, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // The ramps and direction are stored, then velocity and buffer mode go on through the
            // chain.
            Acceleration = dAcceleration;
            Deceleration = dDeceleration;
            Jerk = dJerk;
            Direction = eDirection;
            return MoveAdditiveEx(dDistance, dVelocity, eBufferMode);
        }

        /// <summary>
        /// Sends a MoveRelative command.
        /// </summary>
        public int MoveRelative(double dDistance, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // MoveRelative's chain ends here, narrowing the stored values to float for the full
            // overload.
            HomeBufferedMode = eBufferMode;
            return MoveRelative(dDistance, (float)Velocity, (float)Acceleration, (float)Deceleration, (float)Jerk, Direction, eBufferMode, Execute);
        }

        /// <summary>
        /// Sends a MoveRelative command.
        /// </summary>
        public int MoveRelative(double dDistance, float fVelocity, float fAcceleration, float fDeceleration, float fJerk, MC_DIRECTION_ENUM eDirection, MC_BUFFERED_MODE_ENUM eBufferMode, byte execute)
        {
            // The MoveRelative request takes a double distance and float ramps, with no execute
            // delay.
            var InArgs = new MoveRelativeArgsIN()
            {
                AxisName = AxisName,
                AxisReference = AxisReference
            };
            InArgs.Distance = dDistance;
            InArgs.Velocity = fVelocity;
            InArgs.Acceleration = fAcceleration;
            InArgs.Deceleration = fDeceleration;
            InArgs.Jerk = fJerk;
            InArgs.Direction = eDirection;
            InArgs.BufferMode = eBufferMode;
            InArgs.Execute = execute;
            // Each call gets a fresh reply, which SendMessage may fill or replace.
            IOutParam OutArgs = new DefaultOutputFBArgs();

            try
            {
                //  Tx & Rx Message
                SendMessage(InArgs, ref OutArgs);
            }
            catch (MMCException mmcEx)
            {
                // The exception's codes are copied to the axis before the rethrow.
                LastLibraryError = mmcEx.LibraryError;
                LastError = mmcEx.MMCError;
                LastStatus = mmcEx.Status;
                throw mmcEx;
            }

            // The reply type is checked before it is used.
            DefaultOutputFBArgs outargs = OutArgs as DefaultOutputFBArgs;

            if (outargs == null)
            {
                // The data error is recorded with NC_OK and zero status.
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl,
                    "MoveRelative Exception",
                    InArgs.CommandID,
                    MMCConnection.GetDestinationAddress(hndl),
                    InArgs.AxisName,
                    InArgs.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK,
                    0,
                    InArgs.DataOut(),
                    null);
            }

            // The drive-side check runs before ErrorID is returned.
            CheckDeviceError("MoveRelative", InArgs, outargs);

            return outargs.ErrorID;
        }

        /// <summary>
        /// Sends a MoveRelative command.
        /// </summary>
        public int MoveRelative(double dDistance, float fVelocity, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // Velocity is stored; the next step sends it with the other stored values.
            Velocity = fVelocity;
            return MoveRelative(dDistance, eBufferMode);
        }

        /// <summary>
        /// Sends a MoveRelative command.
        /// </summary>
        public int MoveRelative(double dDistance, float fVelocity, float fAcceleration, float fDeceleration, float fJerk, MC_DIRECTION_ENUM eDirection, MC_BUFFERED_MODE_ENUM eBufferMode)
        {
            // The ramps and direction are stored; they stay in effect for any later short-form
            // call that reads them.
            Acceleration = fAcceleration;
            Deceleration = fDeceleration;
            Jerk = fJerk;
            Direction = eDirection;
            return MoveRelative(dDistance, fVelocity, eBufferMode);
        }
    }


}

/*
 * Wraps the touch-probe commands of a motion controller connection, which is reached through an
 * integer handle. Each command method fills an input-argument object and sends it through
 * SendMessage. It then casts the reply to its expected output type and passes it to
 * CheckDeviceError, which may throw an MMCException carrying the device error and status. Error
 * and status values are not held by this object but stored in MMCConnection under the handle, so
 * objects sharing a handle share them. A caller enables a probe on an axis to get its index, then
 * uses that index to start, read data, stop and disable.
 */
using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;
using DraleLix.Common.EASComponents.Utils;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
	public class MMCMultiTouchProbe : IMMCMultiTouchProbe
    {
        public static int TouchProbeMaxNum = 6;

        public static int TouchProbeMaxArraySize = 100000;

        public static int TouchProbeMinArraySize = 2;

        /// <summary>
        /// Equals ushort.MaxValue. It is written to the caller's out index when enabling fails
        /// before a reply is read, and TouchProbeDisableAll passes it to address all probes.
        /// </summary>
        private const ushort InvalidTouchProbeIndex = 65535;

        /// <summary>
        /// GetAxisRef returns this for an unknown name, and the name-based enable overload checks
        /// for it before sending anything.
        /// </summary>
        private const ushort InvalidAxisReference = 65535;

        /// <summary>
        /// Zero means no connection, and both IsValid and SendMessage rely on that.
        /// </summary>
        private int _hndl;

        public bool IsValid
        {
            get
            {
                return GetHandle() != 0;
            }
        }

        /// <summary>
        /// Read and written through MMCConnection keyed by the handle, so the value reflects the
        /// last recorded error for any object using the same handle, not just this one.
        /// </summary>
        public MMCErrors LastError
        {
            get
            {
                return MMCConnection.GetLastMMCError(GetHandle());
            }
            protected set
            {
                MMCConnection.SetLastMMCError(GetHandle(), value);
            }
        }

        public LibraryErrors LastLibraryError
        {
            get
            {
                return MMCConnection.GetLastLibraryError(GetHandle());
            }
            protected set
            {
                MMCConnection.SetLastLibraryError(GetHandle(), value);
            }
        }

        public ushort LastStatus
        {
            get
            {
                return MMCConnection.GetLastStatus(GetHandle());
            }
            protected set
            {
                MMCConnection.SetLastStatus(GetHandle(), value);
            }
        }

        /// <summary>
        /// With the default of 0 the object is not valid, and every command throws "Drive not
        /// ready" until SetHandle supplies a nonzero handle.
        /// </summary>
        public MMCMultiTouchProbe(int handle = 0)
        {
            SetHandle(handle);
        }

        public void SetHandle(int handle)
        {
            _hndl = handle;
        }

        public int GetHandle()
        {
            return _hndl;
        }

        /// <summary>
        /// Throws with MMC_LIB_AXISREF_ERR before anything is sent when the handle is 0. outParam
        /// is passed by ref, so callers re-read it after the call and cast it back to their
        /// expected type.
        /// </summary>
        protected void SendMessage(IInParam inParam, ref IOutParam outParam)
        {
            if (!IsValid)
            {
                MMCException.Throw(GetHandle(), "Drive not ready", 0, null, string.Empty, 0, LibraryErrors.MMC_LIB_AXISREF_ERR, MMCErrors.NC_OK, 0, inParam.DataOut(), null);
            }
            // this will internally throw exceptions
            MMCConnection.SendMessage(GetHandle(), inParam, ref outParam);
        }

        /// <summary>
        /// Negative error IDs always throw, while positive ones throw only while warnings are on.
        /// For example, ErrorID -3 throws regardless, ErrorID 3 throws only if GetWarningsState
        /// returns true, and 0 never throws. Before throwing it records the error and status under
        /// the handle so LastError and LastStatus can be read afterwards.
        /// </summary>
        protected void CheckDeviceError(string fName, IInParam inArgs, SwapOutParam outArgs)
        {
            if (outArgs.ErrorID != 0 && (outArgs.ErrorID <= 0 || GetWarningsState()))
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outArgs.ErrorID;
                LastStatus = outArgs.Status;
                MMCException.Throw(GetHandle(), fName + " Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(GetHandle()), inArgs.AxisName, inArgs.AxisReference, LibraryErrors.NoError, (MMCErrors)outArgs.ErrorID, outArgs.Status, inArgs.DataOut(), null);
            }
        }

        /// <summary>
        /// When the connection cannot report the warnings setting, this answers true, so positive
        /// error IDs then raise exceptions rather than being passed over.
        /// </summary>
        protected bool GetWarningsState()
        {
            var warningsState = true;
            if (!MMCConnection.IsWarningsEnabled(GetHandle(), out warningsState))
            {
                return true;
            }
            return warningsState;
        }

        public ushort GetAxisRef(string axisName)
        {
            return MMCConnection.GetAxisRefByName(GetHandle(), axisName);
        }

        /// <summary>
        /// The other enable overloads resolve an axis and call this one. It sends the data array
        /// size, the config enum as a ushort and autoSingleMode. On success it hands back the
        /// device-assigned probe index that the start, stop, data and disable calls take.
        /// </summary>
        public void TouchProbeEnable(ushort axisReference, string axisName, TouchProbeConfig touchProbeConfig, uint dataArraySize, out ushort touchProbeIndex, ushort autoSingleMode = 0)
        {
            // prepare & send the command
            TouchProbeEnableExArgsIN input = new TouchProbeEnableExArgsIN();
            input.AxisName = axisName;
            input.AxisReference = axisReference;
            input.DataArraySize = dataArraySize;
            input.Config = (ushort)touchProbeConfig;
            input.AutoSingleMode = autoSingleMode;

            IOutParam output = new TouchProbeEnableExArgsOUT();
            TouchProbeEnableExArgsOUT result;
            try
            {
                SendMessage(input, ref output);
            }
            catch (MMCException e)
            {
                // Set before rethrowing so the caller's variable holds the invalid marker rather
                // than an earlier value.
                touchProbeIndex = InvalidTouchProbeIndex;
                throw e;
            }

            result = output as TouchProbeEnableExArgsOUT;
            if (result == null)
            {
                touchProbeIndex = InvalidTouchProbeIndex;
                // this is very bad - should not happen
                MMCException.Throw(GetHandle(), "TouchProbeEnable Exception", input.CommandID, MMCConnection.GetDestinationAddress(GetHandle()), input.AxisName, input.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, (MMCErrors)result.ErrorID, 0, input.DataOut(), null);
            }
            // get return values
			touchProbeIndex = result.TouchProbeIndex;

            // Runs last, after the probe index has already been copied out of the reply.
            CheckDeviceError("TouchProbeEnable", input, result);
        }

        /// <summary>
        /// Looks up the reference by name. An unknown name throws MMC_LIB_AXISREF_ERR with command
        /// ID 0 and no payload, since nothing has been sent yet.
        /// </summary>
        public void TouchProbeEnable(string axisName, TouchProbeConfig touchProbeConfig, uint dataArraySize, out ushort touchProbeIndex, ushort autoSingleMode = 0)
        {
            ushort axisReference;
            // get axis reference
            axisReference = GetAxisRef(axisName);
            // check if axisref is valid
            if (axisReference == InvalidAxisReference)
            {
                touchProbeIndex = InvalidTouchProbeIndex;
                MMCException.Throw(GetHandle(), "TouchProbeEnable Exception", 0, MMCConnection.GetDestinationAddress(GetHandle()), axisName, InvalidAxisReference, LibraryErrors.MMC_LIB_AXISREF_ERR, MMCErrors.NC_OK, 0, null, null);
            }

            // call enable
            TouchProbeEnable(axisReference, axisName, touchProbeConfig, dataArraySize, out touchProbeIndex, autoSingleMode);
        }

        /// <summary>
        /// Takes the reference and name from the axis object. A null axis throws MMC_LIB_DATA_ERR
        /// with the name "Unknown".
        /// </summary>
        public void TouchProbeEnable(IMMCAxis axis, TouchProbeConfig touchProbeConfig, uint dataArraySize, out ushort touchProbeIndex, ushort autoSingleMode = 0)
        {
            // validate axis object
            if (axis == null)
            {
                touchProbeIndex = InvalidTouchProbeIndex;
                MMCException.Throw(GetHandle(), "TouchProbeEnable Exception", 0, MMCConnection.GetDestinationAddress(GetHandle()), "Unknown", InvalidAxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, null, null);
            }

            // call enable
            TouchProbeEnable(axis.AxisReference, axis.AxisName, touchProbeConfig, dataArraySize, out touchProbeIndex, autoSingleMode);
        }

        /// <summary>
        /// Axis name and reference are blanked because the command addresses a probe index rather
        /// than an axis.
        /// </summary>
        public void TouchProbeDisable(ushort touchProbeIndex)
        {
            // prepare & send the command
            TouchProbeDisableExArgsIN input = new TouchProbeDisableExArgsIN();
            input.AxisName = string.Empty;
            input.AxisReference = 0;
            // The cast keeps the bit pattern, so 65535 becomes -1 in the short field, while
            // indexes below 32768 pass unchanged.
            input.TouchProbeIndex = (short)touchProbeIndex;
            IOutParam output = new DefaultOutputArgs();
            DefaultOutputArgs result;
            try
            {
                SendMessage(input, ref output);
            }
            catch (MMCException e)
            {
                throw e;
            }

            result = output as DefaultOutputArgs;
            if (result == null) // this should not happen
            {
                MMCException.Throw(GetHandle(), "TouchProbeDisable Exception", input.CommandID, MMCConnection.GetDestinationAddress(GetHandle()), input.AxisName, input.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, input.DataOut(), null);
            }

            CheckDeviceError("TouchProbeDisable", input, result);

        }

        /// <summary>
        /// Sends the disable command once with the all-probes index instead of looping over known
        /// indexes.
        /// </summary>
        public void TouchProbeDisableAll()
        {
            // the device will be disabled for all configured touch probes, when ProbeIndex = 65535 or -1
            TouchProbeDisable(InvalidTouchProbeIndex);
        }

        /// <summary>
        /// The out status is created fresh here and filled from the reply. If sending fails, the
        /// exception propagates and nothing is copied into it.
        /// </summary>
        public void GetTouchProbeStatus(out TouchProbeStatus touchProbeStatus)
        {
            // prepare & send the command
            TouchProbeStatusArgsIN input = new TouchProbeStatusArgsIN();
            input.AxisName = string.Empty;
            input.AxisReference = 0;
            IOutParam output = new TouchProbeStatusArgsOUT();
            touchProbeStatus = new TouchProbeStatus();
            TouchProbeStatusArgsOUT result;
            try
            {
                SendMessage(input, ref output);
            }
            catch (MMCException e)
            {
                throw e;
            }

            result = output as TouchProbeStatusArgsOUT;
            if (result == null) // this should not happen
            {
                MMCException.Throw(GetHandle(), "GetTouchProbeStatus Exception", input.CommandID, MMCConnection.GetDestinationAddress(GetHandle()), input.AxisName, input.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, input.DataOut(), null);
            }

			touchProbeStatus.CopyFrom(ref result.TouchProbeStatus);

            CheckDeviceError("GetTouchProbeStatus", input, result);
        }

        /// <summary>
        /// numberOfPoints is the amount requested. The reply reports how many points were actually
        /// copied, how many exist on the device, the event count and the missed and overflow flags.
        /// When sending fails, all outputs are zeroed and points is null before the rethrow.
        /// </summary>
        public void GetTouchProbeData(ushort touchProbeIndex, ushort numberOfPoints, out double[] points, out uint existingPoints, out uint eventCount, out ushort missedFlag, out ushort overflowFlag)
        {
            // prepare & send the command
            TouchProbeDataArgsIN input = new TouchProbeDataArgsIN();
            input.AxisName = string.Empty;
            input.AxisReference = 0;
            input.TouchProbeIndex = touchProbeIndex;
            input.NumberOfPoints = numberOfPoints;

            IOutParam output = new TouchProbeDataArgsOUT();
            TouchProbeDataArgsOUT result;
            try
            {
                SendMessage(input, ref output);
            }
            catch (MMCException e)
            {
                points = null;
                overflowFlag = missedFlag = 0;
                existingPoints = eventCount = 0;
                throw e;
            }

            result = output as TouchProbeDataArgsOUT;
            if (result == null) // this should not happen
            {
                points = null;
                overflowFlag = missedFlag = 0;
                existingPoints = eventCount = 0;
                MMCException.Throw(GetHandle(), "GetTouchProbeData Exception", input.CommandID, MMCConnection.GetDestinationAddress(GetHandle()), input.AxisName, input.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, input.DataOut(), null);
            }

            // These counters come straight from the reply. They are set even when the copied-point
            // count is rejected below.
            existingPoints = result.ExistingPoints;
            eventCount = result.EventCount;
            missedFlag = result.MissedFlag;
            overflowFlag = result.OverflowFlag;
            // Accepts 1 to CopiedPointsMaxNum. Zero or a larger count yields null points and a
            // debug log entry instead of an exception, and the device error check still runs
            // afterward.
            if (result.CopiedPoints > 0 && result.CopiedPoints <= TouchProbeDataArgsOUT.CopiedPointsMaxNum)
            {
                points = new double[result.CopiedPoints];
                for (int i = 0; i < result.CopiedPoints; i++)
                {
                    // For example, a raw value of 2500 with UserUnitsRatio 0.002 gives 5.0.
                    points[i] = result.Data[i] * result.UserUnitsRatio; // result.Data[i] is in counts, points[i] should be in phys units
                }
            }
            else
            {
                points = null;
                MMCDebugLogger.Debug(string.Format("GetTouchProbeData: Invalid Copied Points Number {0}. Could be from 1 to {1}", result.CopiedPoints, TouchProbeDataArgsOUT.CopiedPointsMaxNum));
            }

            CheckDeviceError("GetTouchProbeData", input, result);
        }

        /// <summary>
        /// Shorter form for callers that only need the points and the existing count. The event
        /// count and both flags are read and then discarded.
        /// </summary>
        public void GetTouchProbeData(ushort touchProbeIndex, ushort numberOfPoints, out double[] points, out uint existingPoints)
        {
            uint eventCount;
            ushort missedFlag, overflowFlag;
            GetTouchProbeData(touchProbeIndex, numberOfPoints, out points, out existingPoints, out eventCount, out missedFlag, out overflowFlag);
        }

        /// <summary>
        /// Takes the index returned by enable. Like start, it blanks the axis fields and reports
        /// failures through CheckDeviceError.
        /// </summary>
        public void TouchProbeStop(ushort touchProbeIndex)
        {
            // prepare & send the command
            TouchProbeStopArgsIN input = new TouchProbeStopArgsIN();
            input.AxisName = string.Empty;
            input.AxisReference = 0;
            input.TouchProbeIndex = touchProbeIndex;
            IOutParam output = new DefaultOutputArgs();
            DefaultOutputArgs result;
            try
            {
                SendMessage(input, ref output);
            }
            catch (MMCException e)
            {
                throw e;
            }

            result = output as DefaultOutputArgs;
            if (result == null) // this should not happen
            {
                MMCException.Throw(GetHandle(), "TouchProbeStop Exception", input.CommandID, MMCConnection.GetDestinationAddress(GetHandle()), input.AxisName, input.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, input.DataOut(), null);
            }

            CheckDeviceError("TouchProbeStop", input, result);
        }

        /// <summary>
        /// triggerType defaults to 0 and is passed to the device unchanged.
        /// </summary>
        public void TouchProbeStart(ushort touchProbeIndex, ushort triggerType = 0)
        {
            // prepare & send the command
            TouchProbeStartArgsIN input = new TouchProbeStartArgsIN();
            input.AxisName = string.Empty;
            input.AxisReference = 0;
            input.TouchProbeIndex = touchProbeIndex;
            input.TriggerType = triggerType;
            IOutParam output = new DefaultOutputArgs();
            DefaultOutputArgs result;
            try
            {
                SendMessage(input, ref output);
            }
            catch (MMCException e)
            {
                throw e;
            }

            result = output as DefaultOutputArgs;
            if (result == null) // this should not happen
            {
                MMCException.Throw(GetHandle(), "TouchProbeStart Exception", input.CommandID, MMCConnection.GetDestinationAddress(GetHandle()), input.AxisName, input.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, input.DataOut(), null);
            }

            CheckDeviceError("TouchProbeStart", input, result);
        }
    }
}

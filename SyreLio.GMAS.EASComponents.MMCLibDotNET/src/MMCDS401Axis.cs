/*
 * Wraps one DS401 node on a controller connection and exposes four requests: enable or disable an
 * event on digital-input change, read the inputs as one 64-bit value, and write the outputs from
 * one. Each request follows the same path: build an input-args object carrying the axis name and
 * reference, send it through the inherited SendMessage, then check the reply. A reply of the wrong
 * type raises MMCException with MMC_LIB_DATA_ERR. A nonzero ErrorID raises it with that error and
 * the reply's Status. Both carry the request bytes from DataOut().
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.ServiceModel;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Relies on inherited members used here, such as SetAxName, ConnectionHandle, AxisName,
    /// AxisReference and SendMessage. MMCECATIO builds on this class.
    /// </summary>
    public class MMCDS401Axis : MMCNode, IMMCDS401Axis
    {

        /// <summary>
        /// Uses the given reference as is and makes no request to the controller.
        /// </summary>
        public MMCDS401Axis(string name, int c_hndl, UInt16 axRef)
        {
            SetAxName(name);
            ConnectionHandle = c_hndl;
            axisRef = axRef;
        }

        /// <summary>
        /// Asks the controller for the axis reference and drive ID, so the connection behind c_hndl
        /// must already be usable when this runs.
        /// </summary>
        public MMCDS401Axis(string name, int c_hndl)
        {
            SetAxName(name);
            ConnectionHandle = c_hndl;
            // Runs after the name and handle are set. Both looked-up values arrive through ref
            // straight into the node's fields.
            GetAxisByName(ref axisRef);
            GetDriveID(ref driveID);
            // CompareExchange stores a new lock object only if the field is still null, as one
            // atomic step, so an existing lock object is never replaced when nodes are built at
            // the same time.
            Interlocked.CompareExchange(ref _syncSendLockObj, new object(), null);
            if (_eventWaitHandle == null)
            {
                // Created in the signalled state, so a wait on it passes until something resets
                // it.
                _eventWaitHandle = new ManualResetEvent(true);
            }
        }
        public void EnableDS401DIChangedEvent()
        {
            EnableChangeEventDS401ArgsIN argsIN= new EnableChangeEventDS401ArgsIN();
            argsIN.AxisName = AxisName;
            argsIN.AxisReference = AxisReference;

            IOutParam argsOUT = new DefaultOutputArgs();
            try
            {
                // Only MMCException is caught and rethrown here. Any other exception from the send
                // passes through unchanged.
                SendMessage(argsIN, ref argsOUT);

            }
            catch (MMCException ex)
            {
                throw ex;
            }

            // The cast gives null if SendMessage hands back a different output type. The next
            // check reports that as a library data error rather than a controller error.
            DefaultOutputArgs outPointer = argsOUT as DefaultOutputArgs;
            if (outPointer == null)
            {
                MMCException.Throw(hndl, "EnableDS401DIChangedEvent Exception", argsIN.CommandID, MMCConnection.GetDestinationAddress(hndl),
                                  argsIN.AxisName, argsIN.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, argsIN.DataOut(), null);
            }
            // A nonzero ErrorID is the controller's own error code. It is cast to MMCErrors and
            // reported together with the reply's Status.
            if (outPointer.ErrorID != 0)
            {
                MMCException.Throw(hndl, "EnableDS401DIChangedEvent Exception", argsIN.CommandID, MMCConnection.GetDestinationAddress(hndl),
                                  argsIN.AxisName, argsIN.AxisReference,  LibraryErrors.NoError, 
                                  (MMCErrors)outPointer.ErrorID, outPointer.Status, argsIN.DataOut(), null);
            }
        }
        public void DisableDS401DIChangedEvent()
        {
            DisableChangeEventDS401ArgsIN argsIN = new DisableChangeEventDS401ArgsIN();
            argsIN.AxisName = AxisName;
            argsIN.AxisReference = AxisReference;

            IOutParam argsOUT = new DefaultOutputArgs();
            try
            {
                SendMessage(argsIN, ref argsOUT);

            }
            catch (MMCException ex)
            {
                throw ex;
            }

            DefaultOutputArgs outPointer = argsOUT as DefaultOutputArgs;
            if (outPointer == null)
            {
                MMCException.Throw(hndl, "DisableDS401DIChangedEvent Exception", argsIN.CommandID, MMCConnection.GetDestinationAddress(hndl),
                                  argsIN.AxisName, argsIN.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, argsIN.DataOut(), null);
            }
            if (outPointer.ErrorID != 0)
            {
                MMCException.Throw(hndl, "DisableDS401DIChangedEvent Exception", argsIN.CommandID, MMCConnection.GetDestinationAddress(hndl),
                                  argsIN.AxisName, argsIN.AxisReference, LibraryErrors.NoError,
                                  (MMCErrors)outPointer.ErrorID, outPointer.Status, argsIN.DataOut(), null);
            }
        }
        public UInt64 ReadDS401DInput()
        {
            ReadDS401InputArgsIN argsIN = new ReadDS401InputArgsIN();
            argsIN.AxisName = AxisName;
            argsIN.AxisReference = AxisReference;

            IOutParam argsOUT = new ReadDS401InputArgsOUT();
            try
            {
                SendMessage(argsIN, ref argsOUT);

            }
            catch (MMCException ex)
            {
                throw ex;
            }

            // The DI value is only read from the reply after both checks below.
            ReadDS401InputArgsOUT outPointer = argsOUT as ReadDS401InputArgsOUT;
            if (outPointer == null)
            {
                MMCException.Throw(hndl, "ReadDS401DInput Exception", argsIN.CommandID, MMCConnection.GetDestinationAddress(hndl),
                                  argsIN.AxisName, argsIN.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, argsIN.DataOut(), null);
            }
            if (outPointer.ErrorID != 0)
            {
                MMCException.Throw(hndl, "ReadDS401DInput Exception", argsIN.CommandID, MMCConnection.GetDestinationAddress(hndl),
                                  argsIN.AxisName, argsIN.AxisReference, LibraryErrors.NoError,
                                  (MMCErrors)outPointer.ErrorID, outPointer.Status, argsIN.DataOut(), null);
            }
            return outPointer.DI;
        }
        public void WriteDS401DOutput(UInt64 data)
        {
            WriteDS401ArgsIN argsIN = new WriteDS401ArgsIN();
            argsIN.AxisName = AxisName;
            argsIN.AxisReference = AxisReference;
            // The whole 64-bit value goes out in one request as llValue. This method does not read
            // the outputs back.
            argsIN.llValue = data;

            IOutParam argsOUT = new DefaultOutputArgs();
            try
            {
                SendMessage(argsIN, ref argsOUT);

            }
            catch (MMCException ex)
            {
                throw ex;
            }

            DefaultOutputArgs outPointer = argsOUT as DefaultOutputArgs;
            if (outPointer == null)
            {
                MMCException.Throw(hndl, "WriteDS401DOutput Exception", argsIN.CommandID, MMCConnection.GetDestinationAddress(hndl),
                                  argsIN.AxisName, argsIN.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, argsIN.DataOut(), null);
            }
            if (outPointer.ErrorID != 0)
            {
                MMCException.Throw(hndl, "WriteDS401DOutput Exception", argsIN.CommandID, MMCConnection.GetDestinationAddress(hndl),
                                  argsIN.AxisName, argsIN.AxisReference, LibraryErrors.NoError,
                                  (MMCErrors)outPointer.ErrorID, outPointer.Status, argsIN.DataOut(), null);
            }
        }
    }
}

/*
 * Extends the DS401 node with EtherCAT I/O calls. The digital-input event, digital read and
 * digital write calls delegate unchanged to the DS401 methods. Two analog calls send their own
 * requests. These follow the base pattern: build args with the axis name and reference, send, then
 * raise MMCException for a reply of the wrong type or a nonzero ErrorID.
 */
using System;
using System.ServiceModel;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class MMCECATIO : MMCDS401Axis, IMMCEcatIO
    {
        /// <summary>
        /// Takes the reference as given, with no controller request.
        /// </summary>
        public MMCECATIO(string name, int c_hndl, UInt16 axRef) : base(name, c_hndl, axRef)
        {
        }

        /// <summary>
        /// Goes through the base constructor that asks the controller for the axis reference and
        /// drive ID.
        /// </summary>
        public MMCECATIO(string name, int c_hndl) : base(name, c_hndl)
        {
        }

        #region IMMCECATIO

        /// <summary>
        /// Enable an event for digital input change.
        /// </summary>
        public void ECATIOEnableDIChangedEvent()
        {
            // Errors come from the base method, so the exception text names the DS401 method
            // rather than this one.
            base.EnableDS401DIChangedEvent();
        }
 
        /// <summary>
        /// Disable an event for digital input change.
        /// </summary>
        public void ECATIODisableDIChangedEvent()
        {
            base.DisableDS401DIChangedEvent();
        }

        /// <summary>
        /// Sends CMD_DS401_READ_PARAM
        /// DI only.
        /// </summary>
        public UInt64 ECATIOReadDigitalInput()
        {
            // The returned value is exactly the DI field that the DS401 read returns.
            return base.ReadDS401DInput();
        }

        /// <summary>
        /// CMD_DS401_WRITE_PARAM
        /// </summary>
        public void ECATIOWriteDigitalOutput(UInt64 data)
        {
            base.WriteDS401DOutput(data);
        }

        /// <summary>
        /// CMD_READ_ANALOG_INPUT - SDO read of analog input
        /// </summary>
        /// <param name="Index">index of the analog input</param> 
        /// <returns>AI value in 10,000*Value[Volts]</returns>
        public int ECATIOReadAnalogInput(byte Index)
        {
            ReadAIArgsIN argsIN = new ReadAIArgsIN();
            argsIN.AxisName = AxisName;
            argsIN.AxisReference = AxisReference;
            // Index selects which analog input is read. It is not range-checked here.
            argsIN.Index = Index;
            

            IOutParam argsOUT = new ReadAIArgsOUT();
            try
            {
                SendMessage(argsIN, ref argsOUT);

            }
            catch (MMCException ex)
            {
                throw ex;
            }

            // A reply of the wrong type is reported as MMC_LIB_DATA_ERR. A nonzero ErrorID is
            // reported as the controller's error with the reply's Status.
            ReadAIArgsOUT outPointer = argsOUT as ReadAIArgsOUT;
            if (outPointer == null)
            {
                MMCException.Throw(hndl, "ECATIOReadAnalogInput Exception", argsIN.CommandID, MMCConnection.GetDestinationAddress(hndl),
                                  argsIN.AxisName, argsIN.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, argsIN.DataOut(), null);
            }
            if (outPointer.ErrorID != 0)
            {
                MMCException.Throw(hndl, "ECATIOReadAnalogInput Exception", argsIN.CommandID, MMCConnection.GetDestinationAddress(hndl),
                                  argsIN.AxisName, argsIN.AxisReference, LibraryErrors.NoError,
                                  (MMCErrors)outPointer.ErrorID, outPointer.Status, argsIN.DataOut(), null);
            }

            // Under the scaling in the summary, a returned 25000 means 2.5 V.
            return outPointer.Value;
        }

        /// <summary>
        /// CMD_WRITE_ANALOG_OUTPUT - SDO write for analog output
        /// </summary>
        /// <param name="Index">index of the analog output</param>
        /// <param name="sAOValue">AO value in 10,000*Value[Volts]</param>
        public void ECATIOWriteAnalogOutput(byte Index, Int16 sAOValue)
        {
            // Being an Int16, sAOValue spans -32768 to 32767, which under the summary's scaling is
            // about -3.2768 V to 3.2767 V.
            WriteAOArgsIN argsIN = new WriteAOArgsIN();
            argsIN.AxisName = AxisName;
            argsIN.AxisReference = AxisReference;
            argsIN.Index = Index;
            argsIN.Value = sAOValue;


            IOutParam argsOUT = new DefaultOutputArgs();
            try
            {
                SendMessage(argsIN, ref argsOUT);

            }
            catch (MMCException ex)
            {
                throw ex;
            }

            // Only an error status is expected back, so the reply is checked as DefaultOutputArgs.
            DefaultOutputArgs outPointer = argsOUT as DefaultOutputArgs;
            if (outPointer == null)
            {
                MMCException.Throw(hndl, "ECATIOWriteAnalogOutput Exception", argsIN.CommandID, MMCConnection.GetDestinationAddress(hndl),
                                  argsIN.AxisName, argsIN.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, argsIN.DataOut(), null);
            }
            if (outPointer.ErrorID != 0)
            {
                MMCException.Throw(hndl, "ECATIOWriteAnalogOutput Exception", argsIN.CommandID, MMCConnection.GetDestinationAddress(hndl),
                                  argsIN.AxisName, argsIN.AxisReference, LibraryErrors.NoError,
                                  (MMCErrors)outPointer.ErrorID, outPointer.Status, argsIN.DataOut(), null);
            }
        }

        #endregion

    }
}

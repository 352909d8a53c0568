/*
 * Sends error-correction table commands to the controller over one connection handle: load a table
 * from a file, unload it, enable or disable it, and query its status. A handle of 0 counts as not
 * connected, and every send then raises MMCException with MMC_LIB_AXISREF_ERR before anything goes
 * out. None of these commands targets an axis, so each request carries an empty axis name and
 * reference 0. Load, unload, enable and disable raise MMCException for a reply of the wrong type
 * or a nonzero ErrorID, while the status query returns the ErrorID without raising.
 */
using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class MMCErrorCorr : IMMCErrorCorr
    {
        /// <summary>
        /// Connection handle used for every send from this object, where 0 means no connection.
        /// </summary>
        private int hndl;

        protected bool IsValid { get { return hndl != 0; } }

        public MMCErrorCorr(int handle)
        {
            SetHandle(handle);
        }

        /// <summary>
        /// Accepts any value, including 0. A 0 makes every later send raise "Connection not ready"
        /// until a nonzero handle is set.
        /// </summary>
        public void SetHandle(int handle)
        {
            hndl = handle;
        }

        public int GetHandle()
        {
            return hndl;
        }

        protected void SendMessage(IInParam inParam, ref IOutParam outParam)
        {
            if (!IsValid)
            {
                // The exception names no command, address or axis, since nothing was sent.
                MMCException.Throw(hndl, "Connection not ready", 0, null, string.Empty, 0, LibraryErrors.MMC_LIB_AXISREF_ERR, MMCErrors.NC_OK, 0, inParam.DataOut(), null);
            }
            MMCConnection.SendMessage(hndl, inParam, ref outParam);
        }

        /// <summary>
        /// Same readiness check as SendMessage, but it passes the connection's system send/receive
        /// timeout from GetSendReceiveSystemTimeout. In this class only the table load uses it.
        /// </summary>
        protected void SendMessageEx(IInParam inParam, ref IOutParam outParam)
        {
            if (!IsValid)
            {
                MMCException.Throw(hndl, "Connection not ready", 0, null, string.Empty, 0, LibraryErrors.MMC_LIB_AXISREF_ERR, MMCErrors.NC_OK, 0, inParam.DataOut(), null);
            }
            MMCConnection.SendMessage(hndl, inParam, ref outParam, MMCConnection.GetSendReceiveSystemTimeout(hndl));
        }

        /// <summary>
        /// Sends CMD_LOAD_ERR_CORR
        /// </summary>
        /// <param name="corrTable"> an object containing the ET file location, ET number, motion direction and max correction delta</param>
        /// <returns>Error ID</returns>
        public int LoadErrorCorrTable(ErrorCorrTable corrTable)
        {
            LoadErrorCorrTableArgsIN argsIN = new LoadErrorCorrTableArgsIN();
            argsIN.MaxCorrectionDelta = corrTable.MaxCorrectionDelta;
            argsIN.ETNumber = corrTable.ETNumber;
            // The path is taken from corrTable.GetPath() when the request is built.
            argsIN.PathToETFile = corrTable.GetPath();         
            argsIN.AxisName = string.Empty;
            argsIN.AxisReference = 0;

            IOutParam argsOUT = new LoadErrorCorrTableArgsOUT();
            try
            {
                // Uses SendMessageEx, so the load runs under the connection's system send/receive
                // timeout.
                SendMessageEx(argsIN, ref argsOUT);

            }
            catch (MMCException ex)
            {
                throw ex;
            }

            // A reply of any type other than LoadErrorCorrTableArgsOUT is reported as a library
            // data error.
            LoadErrorCorrTableArgsOUT outPointer = argsOUT as LoadErrorCorrTableArgsOUT;
            if (outPointer == null)
            {
                MMCException.Throw(hndl, "LoadErrorCorrTable Exception", argsIN.CommandID, MMCConnection.GetDestinationAddress(hndl),
                                  argsIN.AxisName, argsIN.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, argsIN.DataOut(), null);

            }
            if (outPointer.ErrorID != 0)
            {
                MMCException.Throw(hndl, "LoadErrorCorrTable Exception", argsIN.CommandID, MMCConnection.GetDestinationAddress(hndl),
                                  argsIN.AxisName, argsIN.AxisReference, LibraryErrors.NoError,
                                  (MMCErrors)outPointer.ErrorID, outPointer.Status, argsIN.DataOut(), null);

            }


            // Returns the reply's ErrorID once the checks above have run.
            return outPointer.ErrorID;
        }

        /// <summary>
        /// CMD_UNLOAD_ERR_CORR:
        /// </summary>
        /// <param name="eTableNumber">Enum: ET_NUMBER_1, ..., ET_NUMBER_10</param>
        /// <returns>Error ID</returns>
        public int UnloadErrorCorrTable(NC_ERROR_TABLE_NUMBER eTableNumber)
        {
            UnLoadErrorCorrTableArgsIN argsIN = new UnLoadErrorCorrTableArgsIN();
            argsIN.AxisName = string.Empty;
            argsIN.AxisReference = 0;
            // ETNumber alone selects the table. The reply carries only an error status, so it is
            // checked as DefaultOutputArgs.
            argsIN.ETNumber =eTableNumber;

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
                MMCException.Throw(hndl, "UnloadErrorCorrTable Exception", argsIN.CommandID, MMCConnection.GetDestinationAddress(hndl),
                                  argsIN.AxisName, argsIN.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, argsIN.DataOut(), null);

            }
            if (outPointer.ErrorID != 0)
            {
                MMCException.Throw(hndl, "UnloadErrorCorrTable Exception", argsIN.CommandID, MMCConnection.GetDestinationAddress(hndl),
                                  argsIN.AxisName, argsIN.AxisReference, LibraryErrors.NoError,
                                  (MMCErrors)outPointer.ErrorID, outPointer.Status, argsIN.DataOut(), null);

            }


            return outPointer.ErrorID;
        }

        /// <summary>
        /// CMD_ERR_CORR_CTRL with action: ACT_ERRCORR
        /// </summary>
        /// <param name="eTableNumber">Enum: ET_NUMBER_1, ..., ET_NUMBER_10</param>
        public int EnableErrorCorrTable(NC_ERROR_TABLE_NUMBER eTableNumber)
        {
            EnableErrorCorrTableArgsIN argsIN = new EnableErrorCorrTableArgsIN();
            argsIN.AxisName = string.Empty;
            argsIN.AxisReference = 0;
            // Enable and disable send only the table number and check the reply the same way as
            // unload.
            argsIN.ETNumber = eTableNumber;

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
                MMCException.Throw(hndl, "EnableErrorCorrTable Exception", argsIN.CommandID, MMCConnection.GetDestinationAddress(hndl),
                                  argsIN.AxisName, argsIN.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, argsIN.DataOut(), null);

            }
            if (outPointer.ErrorID != 0)
            {
                MMCException.Throw(hndl, "EnableErrorCorrTable Exception", argsIN.CommandID, MMCConnection.GetDestinationAddress(hndl),
                                  argsIN.AxisName, argsIN.AxisReference, LibraryErrors.NoError,
                                  (MMCErrors)outPointer.ErrorID, outPointer.Status, argsIN.DataOut(), null);

            }


            return outPointer.ErrorID;
        }

        /// <summary>
        /// CMD_ERR_CORR_CTRL with action: STOP_ERRCORR
        /// </summary>
        /// <param name="eTableNumber">Enum: ET_NUMBER_1, ..., ET_NUMBER_10</param>
        public int DisableErrorCorrTable(NC_ERROR_TABLE_NUMBER eTableNumber)
        {
            DisableErrorCorrTableArgsIN argsIN = new DisableErrorCorrTableArgsIN();
            argsIN.AxisName = string.Empty;
            argsIN.AxisReference = 0;
            argsIN.ETNumber = eTableNumber;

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
                MMCException.Throw(hndl, "DisableErrorCorrTable Exception", argsIN.CommandID, MMCConnection.GetDestinationAddress(hndl),
                                  argsIN.AxisName, argsIN.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, argsIN.DataOut(), null);

            }
            if (outPointer.ErrorID != 0)
            {
                MMCException.Throw(hndl, "DisableErrorCorrTable Exception", argsIN.CommandID, MMCConnection.GetDestinationAddress(hndl),
                                  argsIN.AxisName, argsIN.AxisReference, LibraryErrors.NoError,
                                  (MMCErrors)outPointer.ErrorID, outPointer.Status, argsIN.DataOut(), null);

            }


            return outPointer.ErrorID;
        }


        /// <summary>
        /// Sends CMD_ERR_CORR_CTRL with action: ACT_STATUS
        /// </summary>
        /// <param name="tableNumber">Enum: ET_NUMBER_1, ..., ET_NUMBER_10</param>
        /// <param name="tableStatus">ErrorTableStatusOutArgs object - contains isEnabled, isLoaded, fileName</param>
        public int GetErrorTableStatus(NC_ERROR_TABLE_NUMBER tableNumber, out ErrorTableStatusOutArgs tableStatus)
        {
            // The reply is read from this same object after the send, so SendMessage must fill the
            // object it was handed in place.
            tableStatus = new ErrorTableStatusOutArgs();
            try
            {
                IInParam argsIN = new ErrorTableStatusInArgs(tableNumber);
                IOutParam argsOUT = tableStatus;
                SendMessage(argsIN, ref argsOUT);
            }
            catch (MMCException ex)
            {
                throw ex;
            }

            // Unlike the other commands, a nonzero ErrorID is returned here, not raised, and the
            // reply type is not checked.
            return tableStatus.ErrorID;
        }

        /// <summary>
        /// Sends CMD_ERR_CORR_CTRL with action: ACT_STATUS
        /// </summary>
        /// <param name="tableNumber">Enum: ET_NUMBER_1, ..., ET_NUMBER_10</param>
        /// <param name="isEnabled"> 1: yes, 0: no </param>
        /// <param name="isLoaded"> 1: yes, 0: no </param>
        /// <param name="fileName">where the ET file is located</param>
        public int GetErrorTableStatus(NC_ERROR_TABLE_NUMBER tableNumber,  out byte isEnabled, out byte isLoaded, out string fileName)
        {
            ErrorTableStatusOutArgs tableStatus;
            // An MMCException from the send propagates, and the out values below are then not
            // assigned.
            int retVal = GetErrorTableStatus(tableNumber, out tableStatus);
            isEnabled = tableStatus.IsTableEnabled;
            isLoaded = tableStatus.IsTableLoaded;
            // Decodes every byte of FileName as ASCII, so any zero padding stays in the string.
            // For example, bytes 0x61 0x00 give "a" followed by a NUL, length 2. A null FileName
            // gives an empty string.
            fileName = tableStatus.FileName != null?System.Text.Encoding.ASCII.GetString(tableStatus.FileName, 0, tableStatus.FileName.Length):string.Empty;

            return retVal;
        }
    }
}

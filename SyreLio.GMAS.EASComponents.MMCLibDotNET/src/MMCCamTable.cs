/*
 * Wraps cam table commands for one controller connection: initialising a table, selecting one by
 * path, writing or adding points, and unloading it. InitTable, SelectTable, SetTable and AddTable
 * each build an InternalArgs input object, send it through the private SendMessage, and return the
 * ErrorID read from the matching output object. InitTable and SelectTable also return a memory
 * handle, which SetTable, AddTable and UnloadTable take as input. SendMessage checks its arguments
 * and the handle before anything is sent.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class MMCCamTable : IMMCCamTable
    {
        /// <summary>
        /// Set by the constructor and changeable later through ConnectionHandle; zero counts as no
        /// connection for IsValid.
        /// </summary>
        private int handle;

        public int ConnectionHandle
        {
            get
            {
                return handle;
            }
            set
            {
                handle = value;
            }
        }

        public bool IsValid
        {
            get
            {
                return ConnectionHandle != 0;
            }
        }

        public MMCCamTable(int connectionHandle)
        {
            ConnectionHandle = connectionHandle;
        }

        /// <summary>
        /// Validates and forwards one request: a null input or output raises MMC_LIB_DATA_ERR, and
        /// a zero handle raises MMC_LIB_CONNECTION_ERR with the input's DataOut() attached. Only
        /// otherwise is the message passed to MMCConnection.SendMessage. Both local failures pass
        /// NC_OK as the controller error code.
        /// </summary>
        private void SendMessage(SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IInParam inParam, ref SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam outParam)
        {
            if (inParam == null || outParam == null)
            {
                MMCException.Throw(ConnectionHandle,
                                    "Invalid data",
                                    0,
                                    null,
                                    String.Empty,
                                    0,
                                    LibraryErrors.MMC_LIB_DATA_ERR,
                                    MMCErrors.NC_OK,
                                    (ushort)0,
                                    null,
                                    null);
            }
            else if (!IsValid)
            {
                MMCException.Throw(ConnectionHandle,
                                    "Connection not ready",
                                    0,
                                    null,
                                    String.Empty,
                                    0,
                                    LibraryErrors.MMC_LIB_CONNECTION_ERR,
                                    MMCErrors.NC_OK,
                                    (ushort)0,
                                    inParam.DataOut(),
                                    null);

            }
            else
            {
                SyreLio.GMAS.EASComponents.MMCLibDotNET.MMCConnection.SendMessage(ConnectionHandle, inParam, ref outParam);
            }
        }

        public short InitTable(MC_BUFFERED_MODE_ENUM bufferMode, uint maxNumberOfPoints, uint underflowThreshold, CURVE_TYPE_ENUM curveType, ushort dimension, bool superimposed, bool isFixedGap, bool execute, out uint memHandle)
        {
            // The output object is created before the try so that its fields can be read after it.
            var outParams = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.CamTableInitArgsOut();
            try
            {
                // The three flags are sent as bytes, 1 for true and 0 for false; the two
                // conversion styles give the same values.
                SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IInParam inParams = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.CamTableInitArgsIn(bufferMode,
                    maxNumberOfPoints, underflowThreshold, curveType, dimension, superimposed ? (byte)1 : (byte)0, isFixedGap ? Convert.ToByte(1) : Convert.ToByte(0), execute ? Convert.ToByte(1) : Convert.ToByte(0));
                // A ref argument must be a variable of type IOutParam, so the typed object is
                // passed through this alias and its results are read back from outParams
                // afterwards.
                SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam outParamsBase = outParams;
                SendMessage(inParams, ref outParamsBase);
            }
            catch (SyreLio.GMAS.EASComponents.MMCLibDotNET.MMCException ex)
            {
                // Any MMCException from the send goes on to the caller, so memHandle and ErrorID
                // below are read only when no exception occurred.
                throw ex;
            }
            memHandle = outParams.MemHandle;
            
            return outParams.ErrorID;
        }

        /// <summary>
        /// Sends the id, tablePath and placement settings and returns the memory handle and
        /// ErrorID; the two flags are passed as bools here, not converted to bytes as in InitTable.
        /// </summary>
        public short SelectTable(int id, string tablePath, double gap, double masterStartPosition, MC_COORD_SYSTEM_ENUM coordSystem, CAM_TABLE_MODE_ENUM tableMode, uint startMode, bool isMasterPosAbsolute, bool isSlavePosAbsoluteout, out uint memHandle)
        {
            var outParams = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.CamTableSelectArgsOut();
            try
            {
                SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IInParam inParams =
                    new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.CamTableSelectArgsIn(id, tablePath,
                    gap, masterStartPosition, coordSystem, tableMode, startMode, isMasterPosAbsolute, isSlavePosAbsoluteout);
                SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam outParamsBase = outParams;
                SendMessage(inParams, ref outParamsBase);
            }
            catch (SyreLio.GMAS.EASComponents.MMCLibDotNET.MMCException ex)
            {
                throw ex;
            }
            memHandle = outParams.MemHandle;
            return outParams.ErrorID;
        }

        /// <summary>
        /// Calls MMCConnection directly, so the null and handle checks in SendMessage do not apply
        /// here.
        /// </summary>
        public void UnloadTable(uint memHandle)
        {
            MMCConnection.UnloadTable(ConnectionHandle, memHandle);
        }

        /// <summary>
        /// Sends camTable with startIndex and numberOfPoints for the table behind memHandle; only
        /// ErrorID comes back, through DefaultOutputArgs.
        /// </summary>
        public short SetTable(uint memHandle, double[] camTable, uint startIndex, uint numberOfPoints)
        {
            var outParams = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs();
            try
            {
                SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IInParam inParams =
                    new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.CamTableSetArgsIn(memHandle,
                        camTable, startIndex, numberOfPoints);
                SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam outParamsBase = outParams;
                SendMessage(inParams, ref outParamsBase);
            }
            catch (SyreLio.GMAS.EASComponents.MMCLibDotNET.MMCException ex)
            {
                throw ex;
            }
            return outParams.ErrorID;
        }

        /// <summary>
        /// Same request shape as SetTable but built as CamTableAddArgsIn, so the two differ only in
        /// the input object they send.
        /// </summary>
        public short AddTable(uint memHandle, double[] camTable, uint startIndex, uint numberOfPoints)
        {
            var outParams = new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.DefaultOutputArgs();
            try
            {
                SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IInParam inParams =
                    new SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.CamTableAddArgsIn(memHandle,
                        camTable, startIndex, numberOfPoints);
                SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs.IOutParam outParamsBase = outParams;
                SendMessage(inParams, ref outParamsBase);
            }
            catch (SyreLio.GMAS.EASComponents.MMCLibDotNET.MMCException ex)
            {
                throw ex;
            }
            return outParams.ErrorID;
        }
    }
}

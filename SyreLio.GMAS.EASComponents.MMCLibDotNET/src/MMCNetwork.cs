/*
 * Wraps one connection handle in typed calls for network-level diagnostics, statistics, network
 * info and scan aliases. Each public method fills a request object and sends it through the
 * protected SendMessage. That method refuses a zero handle and otherwise passes the request to
 * MMCConnection.SendMessage. The method then re-casts the reply and reports a reply of the wrong
 * type, or one with a non-zero error ID, through MMCException.Throw. Otherwise it copies the reply
 * fields into the caller's ref struct or return value. The handle in hndl is the only state,
 * shared by every call and replaceable at any time with SetHandle.
 */
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;
using System;
using System.Collections.Generic;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class MMCNetwork : IMMCNetwork
    {
        /// <summary>
        /// Upper bound on CAN node IDs. MmcNetworkInfo sizes its NodesInfo array as CAN_ID_MAX - 1,
        /// which is 127 entries with this value.
        /// </summary>
        public static readonly int CAN_ID_MAX = 128;

        /// <summary>
        /// Connection handle passed to every MMCConnection call and placed in every error report.
        /// Zero means no connection, which IsValid and SendMessage rely on.
        /// </summary>
        private int hndl;

        /// <summary>
        /// Only checks for a non-zero handle; it does not query the connection itself.
        /// </summary>
        public bool IsValid { get { return hndl != 0; } }

        public MMCNetwork(int handle)
        {
            SetHandle(handle);
        }

        /// <summary>
        /// Stores the handle without any check. Passing 0 makes IsValid false, so SendMessage then
        /// refuses every later request.
        /// </summary>
        public void SetHandle(int handle)
        {
            hndl = handle;
        }

        public int GetHandle()
        {
            return hndl;
        }

        /// <summary>
        /// Shared send path for every query below. An invalid handle is reported as "Drive not
        /// ready" with MMC_LIB_AXISREF_ERR, command ID 0 and the request bytes from DataOut.
        /// outParam is passed by ref, so MMCConnection.SendMessage may hand back a different
        /// object, and each caller re-casts it with "as" afterwards.
        /// </summary>
        protected void SendMessage(IInParam inParam, ref IOutParam outParam)
        {
            if (!IsValid)
            {
                MMCException.Throw((int)hndl, "Drive not ready", 0, null,
                    string.Empty, /*axisReference*/0, LibraryErrors.MMC_LIB_AXISREF_ERR,
                    MMCErrors.NC_OK, 0, inParam.DataOut());
            }
            MMCConnection.SendMessage(hndl, inParam, ref outParam);
        }

        /// <summary>
        /// Reads per-slave communication diagnostics for the whole network, so the request carries
        /// axis reference 0 and an empty axis name. stOutParams.DiagnosticsSlavesArr must already
        /// be allocated and at least as long as the reply's array, because CopyTo writes from index
        /// 0 and throws if the target is too short.
        /// </summary>
        public void GetCommDiagnostics(ref MmcCommdiagnostics stOutParams)
        {
            ComDiagnosicArgsIN inparams = new ComDiagnosicArgsIN();
            inparams.AxisReference = 0;
            inparams.AxisName = string.Empty;

            IOutParam outVariable = new ComDiagnosticArgsOUT();
            try
            {
                this.SendMessage(inparams, ref outVariable);
            }
            catch (MMCException mmce)
            {
                throw mmce;
            }

            // A reply that is not a ComDiagnosticArgsOUT is reported as MMC_LIB_DATA_ERR with
            // NC_OK. This marks it as a library-side data problem rather than a device error.
            ComDiagnosticArgsOUT outParams = outVariable as ComDiagnosticArgsOUT;
            if (null == outParams)
            {
                MMCException.Throw(hndl, "GetCommDiagnostics Exception", inparams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl), inparams.AxisName, /*axisReference*/inparams.AxisReference,
                                            LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inparams.DataOut());

            }
            // A non-zero ErrorID from the device is reported with LibraryErrors.NoError, the
            // device code cast to MMCErrors, and the reply Status. This keeps library errors and
            // device errors apart in the exception.
            if (outParams.ErrorID != 0)
            {
                MMCException.Throw((int)hndl, "GetCommDiagnostics Exception", inparams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl), inparams.AxisName, /*axisReference*/inparams.AxisReference,
                                            LibraryErrors.NoError, (MMCErrors)outParams.ErrorID, outParams.Status, inparams.DataOut());
            }
            // Set the output struct.
            stOutParams.usErrorID = outParams.ErrorID;
            stOutParams.usStatus = outParams.Status;
            outParams.DiagnosticsSlavesArr.CopyTo(stOutParams.DiagnosticsSlavesArr, 0);
        }

        /// <summary>
        /// Extended form of GetCommDiagnostics that also returns the main and redundancy slave
        /// counts and the network state. The reply checks are chained with else, so the output
        /// struct is written only when the reply has the right type and ErrorID is 0.
        /// </summary>
        public void GetCommDiagnosticsEx(ref MmcCommDiagnosticsEx stOutParams)
        {
            ComDiagnosicsExArgsIN inparams = new ComDiagnosicsExArgsIN();
            inparams.AxisReference = 0;
            inparams.AxisName = string.Empty;

            IOutParam outVariable = new ComDiagnosticsExArgsOUT();
            try
            {
                this.SendMessage(inparams, ref outVariable);
            }
            catch (MMCException mmce)
            {
                throw mmce;
            }

            ComDiagnosticsExArgsOUT outParams = outVariable as ComDiagnosticsExArgsOUT;
            if (null == outParams)
            {
                MMCException.Throw(hndl, "GetCommDiagnosticsEx Exception", inparams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl), inparams.AxisName, /*axisReference*/inparams.AxisReference,
                                            LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inparams.DataOut());

            }
            else if (outParams.ErrorID != 0)
            {
                MMCException.Throw((int)hndl, "GetCommDiagnosticsEx Exception", inparams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl), inparams.AxisName, /*axisReference*/inparams.AxisReference,
                                            LibraryErrors.NoError, (MMCErrors)outParams.ErrorID, outParams.Status, inparams.DataOut());
            }
            else
            {
                // Set the output struct.
                stOutParams.usErrorID = outParams.ErrorID;
                stOutParams.usStatus = outParams.Status;
                stOutParams.usMainSlaveCount = outParams.MainSlaveCount;
                stOutParams.usRedundancySlaveCount = outParams.RedundancySlaveCount;
                stOutParams.usNetworkState = outParams.NetworkState;
                outParams.DiagnosticsSlavesArr.CopyTo(stOutParams.DiagnosticsSlavesArr, 0);
            }
        }

        /// <summary>
        /// Requests extended statistics for an explicit slave list. slaveNumber is sent as the
        /// count, and slaves is copied from index 0 into the request's Slaves array, so CopyTo
        /// throws if slaves is longer than that array. For example, slaves {1, 2, 5} with
        /// slaveNumber 3 fills the first three entries. Returns the reply's usErrorID as an int.
        /// </summary>
        public int GetNetworkInfoEx(ushort[] slaves, byte slaveNumber, ref MMCComStatisticsEx stat)
        {
            ComStatisticsExArgsIN inparams = new ComStatisticsExArgsIN();
            inparams.SlavesNum = slaveNumber;
            slaves.CopyTo(inparams.Slaves, 0);
            IOutParam outVariable = new ComStatisticsExArgsOUT();
            try
            {
                this.SendMessage(inparams, ref outVariable);
            }
            catch (MMCException mmce)
            {
                // Stores the library error, device error and status of the failure on the
                // connection for this handle before rethrowing. As a result, the connection's
                // last-error state reflects this failed request.
                MMCConnection.SetLastLibraryError(hndl, mmce.LibraryError);
                MMCConnection.SetLastMMCError(hndl, mmce.MMCError);
                MMCConnection.SetLastStatus(hndl, mmce.Status);
                throw mmce;
            }

            ComStatisticsExArgsOUT outParams = outVariable as ComStatisticsExArgsOUT;
            if (null == outParams)
            {
                MMCException.Throw(hndl, "GetNetworkInfoEx Exception", inparams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl), inparams.AxisName, /*axisReference*/inparams.AxisReference,
                                            LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inparams.DataOut());
            }
            // The error ID and status are read from the nested DataStruct here, not from the flat
            // ErrorID and Status fields used by the other replies.
            if (outParams.DataStruct.usErrorID != 0)
            {
                MMCException.Throw(hndl, "GetNetworkInfoEx Exception", inparams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl), inparams.AxisName, /*axisReference*/inparams.AxisReference,
                                            LibraryErrors.NoError, (MMCErrors)outParams.DataStruct.usErrorID, outParams.DataStruct.usStatus, inparams.DataOut());

            }
            // Set the output struct.
            stat.dwSendErrors = outParams.DataStruct.dwSendErrors;
            stat.dwReceiveErrors = outParams.DataStruct.dwReceiveErrors;
            stat.dwWrongWC = outParams.DataStruct.dwWrongWC;
            stat.dwParseErrors = outParams.DataStruct.dwParseErrors;
            // pstSII_Content, pucAxesState and pucAxesDiagnosticState are copied element by
            // element into arrays the caller must have allocated with enough length. Scalar
            // counters and states are assigned directly.
            outParams.DataStruct.pstSII_Content.CopyTo(stat.pstSII_Content, 0);
            stat.usNumOfSlaves = outParams.DataStruct.usNumOfSlaves;
            stat.usStatus = outParams.DataStruct.usStatus;
            stat.usErrorID = outParams.DataStruct.usErrorID;
            stat.ucMasterState = outParams.DataStruct.ucMasterState;
            outParams.DataStruct.pucAxesState.CopyTo(stat.pucAxesState, 0);
            outParams.DataStruct.pucAxesDiagnosticState.CopyTo(stat.pucAxesDiagnosticState, 0);
            stat.ucMasterDiagnosticState = outParams.DataStruct.ucMasterDiagnosticState;
            return (int)outParams.DataStruct.usErrorID;
        }

        /// <summary>
        /// Requests communication statistics for the given axis reference; every other query in
        /// this class sends reference 0. Copies the error counters, slave count and master state
        /// into stOutParams and returns the reply's ErrorID as an int.
        /// </summary>
        public int GetNetworkInfo(ushort axisRef, ref MmcCommstatistics stOutParams)
        {
            ComStatisticsArgsIN inparams = new ComStatisticsArgsIN()
            {
                AxisName = string.Empty,
                AxisReference = axisRef
            };
            IOutParam outVariable = new ComStatisticsArgsOUT();
            try
            {
                this.SendMessage(inparams, ref outVariable);
            }
            catch (MMCException mmce)
            {
                MMCConnection.SetLastLibraryError(hndl, mmce.LibraryError);
                MMCConnection.SetLastMMCError(hndl, mmce.MMCError);
                MMCConnection.SetLastStatus(hndl, mmce.Status);
                throw mmce;
            }

            ComStatisticsArgsOUT outParams = outVariable as ComStatisticsArgsOUT;
            if (null == outParams)
            {
                MMCException.Throw(hndl, "GetNetworkInfo Exception", inparams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl), inparams.AxisName, /*axisReference*/inparams.AxisReference,
                                            LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inparams.DataOut());
            }
            if (outParams.ErrorID != 0)
            {
                MMCException.Throw(hndl, "GetNetworkInfo Exception", inparams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl), inparams.AxisName, /*axisReference*/inparams.AxisReference,
                                            LibraryErrors.NoError, (MMCErrors)outParams.ErrorID, outParams.Status, inparams.DataOut());

            }
            // Set the output struct.
            stOutParams.ErrorID = outParams.ErrorID;
            stOutParams.MasterState = outParams.MasterState;
            stOutParams.NumOfSlaves = outParams.NumOfSlaves;
            stOutParams.ParseErrors = outParams.ParseErrors;
            stOutParams.ReceiveErrors = outParams.ReceiveErrors;
            stOutParams.SendErrors = outParams.SendErrors;
            stOutParams.Status = outParams.Status;
            stOutParams.WrongWC = outParams.WrongWC;
            return (int)outParams.ErrorID;
        }

        /// <summary>
        /// Reads the bus type, baud rate, active and resource-file node counts, and per-node
        /// information. Returns the reply's ErrorID as an int.
        /// </summary>
        public int GetNetworkInfo(ref MmcNetworkInfo stOutParams)
        {
            NetworkInfoArgsIN inparams = new NetworkInfoArgsIN();
            inparams.AxisName = string.Empty;
            inparams.AxisReference = 0;
            inparams.dummy = 1;
            IOutParam outVariable = new NetworkInfoArgsOUT();
            try
            {
                this.SendMessage(inparams, ref outVariable);
            }
            catch (MMCException mmce)
            {
                MMCConnection.SetLastLibraryError(hndl, mmce.LibraryError);
                MMCConnection.SetLastMMCError(hndl, mmce.MMCError);
                MMCConnection.SetLastStatus(hndl, mmce.Status);
                throw mmce;
            }

            NetworkInfoArgsOUT outParams = outVariable as NetworkInfoArgsOUT;
            if (null == outParams)
            {
                MMCException.Throw(hndl, "GetNetworkInfo Exception", inparams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl), inparams.AxisName, /*axisReference*/inparams.AxisReference,
                                            LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inparams.DataOut());
            }
            if ((int)outParams.ErrorID != 0)
            {
                MMCException.Throw(hndl, "Get Actual Velocity Exception", inparams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl), inparams.AxisName, /*axisReference*/inparams.AxisReference,
                                            LibraryErrors.NoError, (MMCErrors)outParams.ErrorID, outParams.Status, inparams.DataOut());

            }
            // Set the output struct.
            stOutParams.BusType = outParams.BusType;
            stOutParams.BusBaud = outParams.BusBaud;
            stOutParams.NumOfActiveNodes = outParams.NumOfActiveNodes;
            stOutParams.NumOfResFileNodes = outParams.NumOfResFileNodes;
            stOutParams.Status = outParams.Status;
            stOutParams.ErrorID = outParams.ErrorID;
            // Loops over the caller's array length, so outParams.NodesInfo must have at least that
            // many entries; a default MmcNetworkInfo has 127. Each entry is converted through
            // NetworkInfoArgsOUT.ToExternal rather than copied directly.
            for (int i = 0; i < stOutParams.NodesInfo.Length; i++)
            {
                stOutParams.NodesInfo[i] = NetworkInfoArgsOUT.ToExternal(outParams.NodesInfo[i]);
            }
            return (int)outParams.ErrorID;
        }

        /// <summary>
        /// Clears the network communication diagnostics and returns the reply's ErrorID and Status
        /// through the two ref arguments. The overload below sends the same request but writes the
        /// results into an MmcResetNetworkDiagnostic.
        /// </summary>
        public void ResetCommDiagnostics(ref short error, ref ushort status)
        {
            ResetComDiagnosticArgsIN inparams = new ResetComDiagnosticArgsIN();
            inparams.AxisName = string.Empty;
            inparams.AxisReference = 0;
            IOutParam outVariable = new DefaultOutputArgs();

            try
            {
                this.SendMessage(inparams, ref outVariable);
            }
            catch (MMCException mmce)
            {
                MMCConnection.SetLastLibraryError(hndl, mmce.LibraryError);
                MMCConnection.SetLastMMCError(hndl, mmce.MMCError);
                MMCConnection.SetLastStatus(hndl, mmce.Status);
                throw mmce;
            }
            DefaultOutputArgs outParams = outVariable as DefaultOutputArgs;
            if (null == outParams)
            {
                MMCException.Throw(hndl, "ResetCommDiagnostics Exception", inparams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl), inparams.AxisName, /*axisReference*/inparams.AxisReference,
                                            LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inparams.DataOut());

            }
            if (outParams.ErrorID != 0)
            {
                MMCException.Throw(hndl, "ResetCommDiagnostics Exception", inparams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl), inparams.AxisName, /*axisReference*/inparams.AxisReference,
                                            LibraryErrors.NoError, (MMCErrors)outParams.ErrorID, outParams.Status, inparams.DataOut());

            }

            error = outParams.ErrorID;
            status = outParams.Status;
        }

        public void ResetCommDiagnostics(ref MmcResetNetworkDiagnostic dg)
        {
            ResetComDiagnosticArgsIN inparams = new ResetComDiagnosticArgsIN();
            inparams.AxisName = string.Empty;
            inparams.AxisReference = 0;
            IOutParam outVariable = new DefaultOutputArgs();
            try
            {
                this.SendMessage(inparams, ref outVariable);
            }
            catch (MMCException mmce)
            {
                MMCConnection.SetLastLibraryError(hndl, mmce.LibraryError);
                MMCConnection.SetLastMMCError(hndl, mmce.MMCError);
                MMCConnection.SetLastStatus(hndl, mmce.Status);
                throw mmce;
            }
            DefaultOutputArgs outParams = outVariable as DefaultOutputArgs;
            if (null == outParams)
            {
                MMCException.Throw(hndl, "ResetCommDiagnostics Exception", inparams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl), inparams.AxisName, /*axisReference*/inparams.AxisReference,
                                            LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inparams.DataOut());
            }
            if (outParams.ErrorID != 0)
            {
                MMCException.Throw(hndl, "ResetCommDiagnostics Exception", inparams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl), inparams.AxisName, /*axisReference*/inparams.AxisReference,
                                            LibraryErrors.NoError, (MMCErrors)outParams.ErrorID, outParams.Status, inparams.DataOut());
            }

            dg.ErrorID = outParams.ErrorID;
            dg.Status = outParams.Status;

        }

        /// <summary>
        /// Clears the communication statistics counters and returns the reply's ErrorID and Status
        /// through error and status. The overload below sends the same request but fills an
        /// MmcResetNetworkStatistic.
        /// </summary>
        public void ResetCommStatistics(ref short error, ref ushort status)
        {
            ResetComStatisticsArgsIN inparams = new ResetComStatisticsArgsIN();
            inparams.AxisName = string.Empty;
            inparams.AxisReference = 0;
            IOutParam outVariable = new DefaultOutputArgs();

            try
            {
                this.SendMessage(inparams, ref outVariable);
            }
            catch (MMCException mmce)
            {
                MMCConnection.SetLastLibraryError(hndl, mmce.LibraryError);
                MMCConnection.SetLastMMCError(hndl, mmce.MMCError);
                MMCConnection.SetLastStatus(hndl, mmce.Status);
                throw mmce;
            }
            DefaultOutputArgs outParams = outVariable as DefaultOutputArgs;
            if (null == outParams)
            {
                MMCException.Throw(hndl, "ResetCommStatistics Exception", inparams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl), inparams.AxisName, inparams.AxisReference,
                                            LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inparams.DataOut());

            }
            if (outParams.ErrorID != 0)
            {
                MMCException.Throw(hndl, "ResetCommStatistics Exception", inparams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl), inparams.AxisName, inparams.AxisReference,
                                            LibraryErrors.NoError, (MMCErrors)outParams.ErrorID, outParams.Status, inparams.DataOut());

            }

            error = outParams.ErrorID;
            status = outParams.Status;

        }

        /// <summary>
        /// Unlike the short/ushort overload above, this overload rethrows a send failure without
        /// storing the last errors on the connection.
        /// </summary>
        public void ResetCommStatistics(ref MmcResetNetworkStatistic stat)
        {
            ResetComStatisticsArgsIN inparams = new ResetComStatisticsArgsIN();
            inparams.AxisName = string.Empty;
            inparams.AxisReference = 0;
            IOutParam outVariable = new DefaultOutputArgs();
            try
            {
                this.SendMessage(inparams, ref outVariable);
            }
            catch (MMCException mmce)
            {
                throw mmce;
            }
            DefaultOutputArgs outParams = outVariable as DefaultOutputArgs;
            if (null == outParams)
            {
                MMCException.Throw(hndl, "ResetCommStatistics Exception", inparams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl), inparams.AxisName,/*axisReference*/inparams.AxisReference,
                                            LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inparams.DataOut());
            }
            if (outParams.ErrorID != 0)
            {
                MMCException.Throw(hndl, "ResetCommStatistics Exception", inparams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl), inparams.AxisName, inparams.AxisReference,
                                            LibraryErrors.NoError, (MMCErrors)outParams.ErrorID, outParams.Status, inparams.DataOut());
            }

            stat.ErrorID = outParams.ErrorID;
            stat.Status = outParams.Status;
        }

        /// <summary>
        /// Reads the slave scan aliases the device reports and returns them as a list of alias and
        /// index pairs.
        /// </summary>
        public List<MmcScanAlias> GetSlaveScanAlias()
        {
            GetSlaveScanAliasArgsIN inparams = new GetSlaveScanAliasArgsIN();

            IOutParam outVariable = new GetSlaveScanAliasArgsOUT();
            try
            {
                this.SendMessage(inparams, ref outVariable);
            }
            catch (MMCException mmce)
            {
                MMCConnection.SetLastLibraryError(hndl, mmce.LibraryError);
                MMCConnection.SetLastMMCError(hndl, mmce.MMCError);
                MMCConnection.SetLastStatus(hndl, mmce.Status);
                throw mmce;
            }

            GetSlaveScanAliasArgsOUT outParams = outVariable as GetSlaveScanAliasArgsOUT;
            if (null == outParams)
            {
                MMCException.Throw(hndl, "GetSlaveScanAlias Exception", inparams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl), inparams.AxisName, /*axisReference*/inparams.AxisReference,
                                            LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inparams.DataOut());

            }
            if (outParams.ErrorID != 0)
            {
                MMCException.Throw(hndl, "GetSlaveScanAlias Exception", inparams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl), inparams.AxisName, /*axisReference*/inparams.AxisReference,
                                            LibraryErrors.NoError, (MMCErrors)outParams.ErrorID, outParams.Status, inparams.DataOut());

            }
            // NumberOfAlias comes from the device reply. A count above 256 is reported as
            // MMC_LIB_DATA_FORMAT_ERR, with the reply Status, before the loop below reads that
            // many entries.
            if (outParams.NumberOfAlias > 256)
            {
                MMCException.Throw(hndl, "GetSlaveScanAlias Exception - invalid NumberOfAlias", inparams.CommandID,
                    MMCConnection.GetDestinationAddress(hndl), inparams.AxisName, /*axisReference*/inparams.AxisReference,
                                            LibraryErrors.MMC_LIB_DATA_FORMAT_ERR, MMCErrors.NC_OK, outParams.Status, inparams.DataOut());
            }
            List<MmcScanAlias> aliasList = new List<MmcScanAlias>();

            // Pairs ScanAlias[i] with ScanAliasIndex[i] for the first NumberOfAlias entries. With
            // NumberOfAlias 3 the list gets entries 0 to 2; with 0 the list is empty.
            for (int i = 0; i < outParams.NumberOfAlias; i++)
                aliasList.Add(new MmcScanAlias(outParams.ScanAlias[i], outParams.ScanAliasIndex[i]));

            return aliasList;
        }

    }
}

/*
 * Acts as the client side of a profiler simulator reached over a named pipe. Each call turns its
 * arguments into one text request of the form "Name;arg;arg", with structs and arrays encoded as
 * XML. It sends the request with SendRequest and a shared timeout, then decodes a reply of the
 * form "status;payload...". The leading status integer is what most methods return, and the
 * payload fields after it overwrite the caller's out and ref parameters. InitService records the
 * node type and axis count it sends, and GetDataRecordingService reads them later, so InitService
 * should run first.
 */
using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET;
using DraleLix.Common.EASComponents.Utils;

namespace DraleLix.GMAS.MMCLibDotNET.ProfilerSimulator
{
    /// <summary>
    /// Implements IProfilerSimulatorService plus utility and statistics calls over one pipe. Most
    /// calls map failures to codes instead of throwing: PROF_SIM_PIPE_CLIENT_ERROR when there is no
    /// connected pipe, and PROF_SIM_PARAM_ILLEGAL_DATA when an argument serializes to blank text. A
    /// blank reply, a non-numeric status or too few fields gives PROF_SIM_TIMEOUT_ERROR, and a
    /// payload that cannot be decoded gives PROF_SIM_DESERIALIZATION_ERROR. Any exception gives
    /// PROF_SIM_INTERNAL_ERROR. GetDataRecordingService has no catch of its own.
    /// </summary>
    internal class ProfilerSimulatorPipeClient : IProfilerSimulatorService, IDisposable
    {
        /// <summary>
        /// Node type from the last InitService call; GetDataRecordingService uses it to choose
        /// between a single end position and one per axis. Until InitService runs it holds the
        /// enum's default value.
        /// </summary>
        private NC_NODE_TYPE_ENUM lastInitNodeType;
        /// <summary>
        /// Axis count from the last InitService call; it sizes the end-position array for
        /// multi-axis nodes and stays 0 until InitService runs.
        /// </summary>
        private uint lastNumAxesInGroup;

        /// <summary>
        /// Connection used by every call. Each method checks it for null and IsConnected first and
        /// returns without sending if either check fails. Derived classes can replace it through
        /// the protected setter.
        /// </summary>
        public NamedPipeClient PipeClient { get; protected set; }
        /// <summary>
        /// Timeout in milliseconds passed to each SendRequest; CloseServer does not use it because
        /// it sends with WriteLine.
        /// </summary>
        public int SendCommandTimeout { get; set; }

        /// <summary>
        /// Builds a client on the pipe named "GallerexProfilerSimulatorServer", passing 1000 as the
        /// second NamedPipeClient argument.
        /// </summary>
        public ProfilerSimulatorPipeClient() : this(new NamedPipeClient("GallerexProfilerSimulatorServer", 1000))
        {
        }

        /// <summary>
        /// Accepts any pipe client, including null, in which case every call only traces or returns
        /// PROF_SIM_PIPE_CLIENT_ERROR. TimeSpan.FromSeconds(15).TotalMilliseconds is 15000.0, which
        /// is cast to 15000.
        /// </summary>
        public ProfilerSimulatorPipeClient(NamedPipeClient pipeClient)
        {
            PipeClient = pipeClient;
            SendCommandTimeout = (int)TimeSpan.FromSeconds(15).TotalMilliseconds;
        }

        /// <summary>
        /// Sends CloseServer before disposing the pipe, so the message goes out while the
        /// connection is still open. CloseServer catches its own errors, so this catch mainly
        /// covers PipeClient.Dispose, and nothing thrown inside escapes Dispose.
        /// </summary>
        public void Dispose()
        {
            try
            {
                CloseServer();
                PipeClient?.Dispose();
            }
            catch (Exception e)
            {
                Trace(e.ToString());
            }
        }

        /// <summary>
        /// All logging goes through here to MMCDebugLogger.Debug, including server replies and full
        /// exception text.
        /// </summary>
        protected void Trace(string message)
        {
            MMCDebugLogger.Debug(message);
        }

        #region IProfilerSimulatorService Interface

        /// <summary>
        /// Sends the OpenServer request and only traces the reply. Because the method is void, the
        /// caller learns about a missing connection, a bad reply or an exception only from the log.
        /// </summary>
        public void OpenServer()
        {
            try
            {
                // The connection is checked on every call; nothing is queued or retried while it
                // is down.
                if (PipeClient == null || !PipeClient.IsConnected)
                {
                    Trace($"{nameof(OpenServer)} - No Pipe Client");
                    return;
                }

                var message = PipeClient.SendRequest(nameof(OpenServer), SendCommandTimeout);

                Trace($"{nameof(OpenServer)} - {message}");
            }
            catch (Exception e)
            {
                Trace($"{nameof(OpenServer)} - {e}");
            }
        }

        /// <summary>
        /// Sends the command with WriteLine rather than SendRequest, so SendCommandTimeout does not
        /// apply; whatever WriteLine returns is only traced.
        /// </summary>
        public void CloseServer()
        {
            try
            {
                if (PipeClient == null || !PipeClient.IsConnected)
                {
                    Trace($"{nameof(CloseServer)} - No Pipe Client");
                    return;
                }

                var message = PipeClient.WriteLine(nameof(CloseServer));

                Trace($"{nameof(CloseServer)} - {message}");
            }
            catch (Exception e)
            {
                Trace($"{nameof(CloseServer)} - {e}");
            }
        }

        /// <summary>
        /// Returns the reply parsed as an integer. For a reply of "0" the result is 0. A reply that
        /// is not a number, including an empty one, yields -2 rather than an INT_ERROR_TYPE value.
        /// </summary>
        public int InitConnectionService()
        {
            try
            {
                if (PipeClient == null || !PipeClient.IsConnected)
                {
                    Trace($"{nameof(InitConnectionService)} - No Pipe Client");
                    return INT_ERROR_TYPE.PROF_SIM_PIPE_CLIENT_ERROR;
                }
                var message = PipeClient.SendRequest(nameof(InitConnectionService), SendCommandTimeout);
                Trace($"{nameof(InitConnectionService)} - {message}");

                int retVal = 0;
                return int.TryParse(message, out retVal) ? retVal : -2;
            }
            catch (Exception e)
            {
                Trace($"{nameof(InitConnectionService)} - {e}");
                return INT_ERROR_TYPE.PROF_SIM_INTERNAL_ERROR;
            }
        }

        /// <summary>
        /// Sends the init struct as "InitService;&lt;xml&gt;" and returns the server's integer
        /// reply. A reply that is not a number gives PROF_SIM_PARAM_ILLEGAL_DATA.
        /// </summary>
        public int InitService(MMC_PROF_SIM_INIT_ST s)
        {
            try
            {
                if (PipeClient == null || !PipeClient.IsConnected)
                {
                    Trace($"{nameof(InitService)} - No Pipe Client");
                    return INT_ERROR_TYPE.PROF_SIM_PIPE_CLIENT_ERROR;
                }

                // These fields are stored before serializing and sending, so they take the new
                // values even if the request then fails or the server rejects it.
                // GetDataRecordingService sizes its end positions from them.
                lastInitNodeType = s.e_NodeType;
                lastNumAxesInGroup = s.uiNumAxesInGroup;

                // The serializer's output is checked only for blank text; a blank result counts as
                // an illegal parameter and nothing is sent.
                var sStr = PipeClientXmlSerializer.SerializeStruct(s);
                if (String.IsNullOrWhiteSpace(sStr))
                {
                    Trace($"{nameof(InitService)} - Invalid data serialization");
                    return INT_ERROR_TYPE.PROF_SIM_PARAM_ILLEGAL_DATA;
                }

                var message = PipeClient.SendRequest($"{nameof(InitService)};{sStr}", SendCommandTimeout);
                Trace($"{nameof(InitService)} - {message}");

                int retVal = 0;
                return int.TryParse(message, out retVal) ? retVal : INT_ERROR_TYPE.PROF_SIM_PARAM_ILLEGAL_DATA;
            }
            catch (Exception e)
            {
                Trace($"{nameof(InitService)} - {e}");
                return INT_ERROR_TYPE.PROF_SIM_INTERNAL_ERROR;
            }
        }

        /// <summary>
        /// Sends the input struct and the current output struct as
        /// "RunService;&lt;in&gt;;&lt;out&gt;" and expects "status;&lt;out xml&gt;". The status is
        /// returned as is, even when non-zero, and the output struct is still decoded from the
        /// second field.
        /// </summary>
        public int RunService(ref mmc_prof_sim_run_in_st structIn, ref mmc_prof_sim_run_out_st structOut)
        {
            try
            {
                if (PipeClient == null || !PipeClient.IsConnected)
                {
                    Trace($"{nameof(RunService)} - No Pipe Client");
                    return INT_ERROR_TYPE.PROF_SIM_PIPE_CLIENT_ERROR;
                }

                var inStructStr = PipeClientXmlSerializer.SerializeStruct(structIn);
                if (String.IsNullOrWhiteSpace(inStructStr))
                {
                    Trace($"{nameof(RunService)} - Invalid in data serialization");
                    return INT_ERROR_TYPE.PROF_SIM_PARAM_ILLEGAL_DATA;
                }

                // The output struct is serialized and sent as well, so its current contents reach
                // the server along with the input.
                var outStructStr = PipeClientXmlSerializer.SerializeStruct(structOut);
                if (String.IsNullOrWhiteSpace(outStructStr))
                {
                    Trace($"{nameof(RunService)} - Invalid out data serialization");
                    return INT_ERROR_TYPE.PROF_SIM_PARAM_ILLEGAL_DATA;
                }

                var message = PipeClient.SendRequest($"{nameof(RunService)};{inStructStr};{outStructStr}", SendCommandTimeout);

                if (String.IsNullOrWhiteSpace(message))
                {
                    Trace($"{nameof(RunService)} - Invalid response");
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                // Fields are picked by position after splitting on ';', so the exchange relies on
                // no payload containing ';'. For example, "0;<xml>" gives status 0 and puts the
                // XML in splitted[1].
                var splitted = message.Split(';');
                int retVal = 0;
                // A non-numeric status is treated like an empty reply and returned as
                // PROF_SIM_TIMEOUT_ERROR; its text goes to the log.
                if (!int.TryParse(splitted[0].Trim(), out retVal))
                {
                    Trace($"{nameof(RunService)} - {splitted[0]}");
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                // A status with no payload, such as "5", is still a failed exchange: 5 is traced
                // but PROF_SIM_TIMEOUT_ERROR is returned.
                if (splitted.Length < 2)
                {
                    Trace($"{nameof(RunService)} - {retVal}, No response data");
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                // DeserializeStruct writes structOut through an out parameter, so the caller's
                // struct takes whatever it assigns, even when it reports failure.
                if (PipeClientXmlSerializer.DeserializeStruct(splitted[1], out structOut) == false)
                {
                    Trace($"{nameof(RunService)} - {retVal}, Invalid response data deserialization");
                    return INT_ERROR_TYPE.PROF_SIM_DESERIALIZATION_ERROR;
                }

                Trace($"{nameof(RunService)} - {retVal}");
                return retVal;
            }
            catch (Exception e)
            {
                Trace($"{nameof(RunService)} - {e}");
                return INT_ERROR_TYPE.PROF_SIM_INTERNAL_ERROR;
            }
        }

        /// <summary>
        /// Expects "status;count". For the reply "0;250" it returns 0 and sets puiActualCycles to
        /// 250. The count is parsed and set whatever the status is.
        /// </summary>
        public int GetActualCyclesService(out uint puiActualCycles)
        {
            try
            {
                if (PipeClient == null || !PipeClient.IsConnected)
                {
                    Trace($"{nameof(GetActualCyclesService)} - No Pipe Client");
                    puiActualCycles = 0;
                    return INT_ERROR_TYPE.PROF_SIM_PIPE_CLIENT_ERROR;
                }

                var message = PipeClient.SendRequest(nameof(GetActualCyclesService), SendCommandTimeout);

                if (String.IsNullOrWhiteSpace(message))
                {
                    Trace($"{nameof(GetActualCyclesService)} - Invalid response");
                    puiActualCycles = 0;
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                var splitted = message.Split(';');
                int retVal = 0;
                if (!int.TryParse(splitted[0].Trim(), out retVal))
                {
                    Trace($"{nameof(GetActualCyclesService)} - {splitted[0]}");
                    puiActualCycles = 0;
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                if (splitted.Length < 2)
                {
                    Trace($"{nameof(GetActualCyclesService)} - {retVal}, No response data");
                    puiActualCycles = 0;
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                // uint.TryParse sets the out value to 0 when it fails, so this branch need not
                // assign it; negative or non-numeric text fails here.
                if(uint.TryParse(splitted[1].Trim(), out puiActualCycles) == false)
                {
                    Trace($"{nameof(GetActualCyclesService)} - {retVal}, Invalid response data deserialization");
                    return INT_ERROR_TYPE.PROF_SIM_DESERIALIZATION_ERROR;
                }

                Trace($"{nameof(GetActualCyclesService)} - {retVal}, ActualCycles {puiActualCycles}");
                return retVal;
            }
            catch (Exception e)
            {
                Trace($"{nameof(GetActualCyclesService)} - {e}");
                puiActualCycles = 0;
                return INT_ERROR_TYPE.PROF_SIM_INTERNAL_ERROR;
            }
        }

        /// <summary>
        /// Same exchange as GetActualCyclesService, asking for the number of recorded points.
        /// GetDataRecordingService uses this count as the length of every row.
        /// </summary>
        public int GetNumOfPointsService(out uint puiNumOfPoints)
        {
            try
            {
                if (PipeClient == null || !PipeClient.IsConnected)
                {
                    Trace($"{nameof(GetNumOfPointsService)} - No Pipe Client");
                    puiNumOfPoints = 0;
                    return INT_ERROR_TYPE.PROF_SIM_PIPE_CLIENT_ERROR;
                }

                var message = PipeClient.SendRequest(nameof(GetNumOfPointsService), SendCommandTimeout);

                if (String.IsNullOrWhiteSpace(message))
                {
                    Trace($"{nameof(GetNumOfPointsService)} - Invalid response");
                    puiNumOfPoints = 0;
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                var splitted = message.Split(';');
                int retVal = 0;
                if (!int.TryParse(splitted[0].Trim(), out retVal))
                {
                    Trace($"{nameof(GetNumOfPointsService)} - {splitted[0]}");
                    puiNumOfPoints = 0;
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                if (splitted.Length < 2)
                {
                    Trace($"{nameof(GetNumOfPointsService)} - {retVal}, No response data");
                    puiNumOfPoints = 0;
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                if (uint.TryParse(splitted[1].Trim(), out puiNumOfPoints) == false)
                {
                    Trace($"{nameof(GetNumOfPointsService)} - {retVal}, Invalid response data deserialization");
                    return INT_ERROR_TYPE.PROF_SIM_DESERIALIZATION_ERROR;
                }

                Trace($"{nameof(GetNumOfPointsService)} - {retVal}, NumOfPoints {puiNumOfPoints}");
                return retVal;
            }
            catch (Exception e)
            {
                Trace($"{nameof(GetNumOfPointsService)} - {e}");
                puiNumOfPoints = 0;
                return INT_ERROR_TYPE.PROF_SIM_INTERNAL_ERROR;
            }
        }

        /// <summary>
        /// Same exchange, asking how many values were recorded. GetDataRecordingService builds one
        /// row, and makes one GetDataRecByIndexService call, per value.
        /// </summary>
        public int GetNumOfRecValsService(out uint puiNumOfRecVals)
        {
            try
            {
                if (PipeClient == null || !PipeClient.IsConnected)
                {
                    Trace($"{nameof(GetNumOfRecValsService)} - No Pipe Client");
                    puiNumOfRecVals = 0;
                    return INT_ERROR_TYPE.PROF_SIM_PIPE_CLIENT_ERROR;
                }

                var message = PipeClient.SendRequest(nameof(GetNumOfRecValsService), SendCommandTimeout);

                if (String.IsNullOrWhiteSpace(message))
                {
                    Trace($"{nameof(GetNumOfRecValsService)} - Invalid response");
                    puiNumOfRecVals = 0;
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                var splitted = message.Split(';');
                int retVal = 0;
                if (!int.TryParse(splitted[0].Trim(), out retVal))
                {
                    Trace($"{nameof(GetNumOfRecValsService)} - {splitted[0]}");
                    puiNumOfRecVals = 0;
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                if (splitted.Length < 2)
                {
                    Trace($"{nameof(GetNumOfRecValsService)} - {retVal}, No response data");
                    puiNumOfRecVals = 0;
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                if (uint.TryParse(splitted[1].Trim(), out puiNumOfRecVals) == false)
                {
                    Trace($"{nameof(GetNumOfRecValsService)} - {retVal}, Invalid response data deserialization");
                    return INT_ERROR_TYPE.PROF_SIM_DESERIALIZATION_ERROR;
                }

                Trace($"{nameof(GetNumOfRecValsService)} - {retVal}, NumOfRecVals {puiNumOfRecVals}");
                return retVal;
            }
            catch (Exception e)
            {
                Trace($"{nameof(GetNumOfRecValsService)} - {e}");
                puiNumOfRecVals = 0;
                return INT_ERROR_TYPE.PROF_SIM_INTERNAL_ERROR;
            }
        }

        /// <summary>
        /// Sends "GetDataRecByIndexService;index;size;&lt;array xml&gt;", including the caller's
        /// current array. ppdRecordingData is then replaced with the array decoded from the reply's
        /// second field, so its length comes from the reply, not from size or the caller's buffer.
        /// </summary>
        public int GetDataRecByIndexService(uint index, uint size, ref double[] ppdRecordingData)
        {
            try
            {
                if (PipeClient == null || !PipeClient.IsConnected)
                {
                    Trace($"{nameof(GetDataRecByIndexService)} - No Pipe Client");
                    return INT_ERROR_TYPE.PROF_SIM_PIPE_CLIENT_ERROR;
                }

                var message = PipeClient.SendRequest($"{nameof(GetDataRecByIndexService)};{index};{size};{SimpleXmlSerializer<double[]>.SerializeToString(ppdRecordingData)}", SendCommandTimeout);

                if (String.IsNullOrWhiteSpace(message))
                {
                    Trace($"{nameof(GetDataRecByIndexService)} - Invalid response");
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                var splitted = message.Split(';');
                int retVal = 0;
                if (!int.TryParse(splitted[0].Trim(), out retVal))
                {
                    Trace($"{nameof(GetDataRecByIndexService)} - {splitted[0]}");
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                if (splitted.Length < 2)
                {
                    Trace($"{nameof(GetDataRecByIndexService)} - {retVal}, No response data");
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                // Assigned before the null check, so a failed decode sets the caller's reference
                // to null; failures before this point leave it unchanged.
                ppdRecordingData = SimpleXmlSerializer<double[]>.DeserializeFromString(splitted[1]);
                if (ppdRecordingData == null)
                {
                    Trace($"{nameof(GetDataRecByIndexService)} - {retVal}, Invalid response data deserialization");
                    return INT_ERROR_TYPE.PROF_SIM_DESERIALIZATION_ERROR;
                }

                Trace($"{nameof(GetDataRecByIndexService)} - {retVal}");
                return retVal;
            }
            catch (Exception e)
            {
                Trace($"{nameof(GetDataRecByIndexService)} - {e}");
                return INT_ERROR_TYPE.PROF_SIM_INTERNAL_ERROR;
            }
        }

        /// <summary>
        /// Sends the byte buffer as XML and expects "status;size;&lt;bytes xml&gt;". On success
        /// buffer is replaced by the decoded bytes and msgSize by the parsed size; the two are not
        /// compared.
        /// </summary>
        public int SendCommandService(ref byte[] buffer, out uint msgSize)
        {
            try
            {
                if (PipeClient == null || !PipeClient.IsConnected)
                {
                    Trace($"{nameof(SendCommandService)} - No Pipe Client");
                    msgSize = 0;
                    return INT_ERROR_TYPE.PROF_SIM_PIPE_CLIENT_ERROR;
                }

                var message = PipeClient.SendRequest($"{nameof(SendCommandService)};{SimpleXmlSerializer<byte[]>.SerializeToString(buffer)}", SendCommandTimeout);

                if (String.IsNullOrWhiteSpace(message))
                {
                    Trace($"{nameof(SendCommandService)} - Invalid response");
                    msgSize = 0;
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                var splitted = message.Split(';');
                int retVal = 0;
                if (!int.TryParse(splitted[0].Trim(), out retVal))
                {
                    Trace($"{nameof(SendCommandService)} - {splitted[0]}");
                    msgSize = 0;
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                // All three fields are required, so a reply like "0;12" with no byte payload is
                // rejected.
                if (splitted.Length < 3)
                {
                    Trace($"{nameof(SendCommandService)} - {retVal}, No response data");
                    msgSize = 0;
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                // A size that does not parse is reported as PROF_SIM_TIMEOUT_ERROR, and TryParse
                // leaves msgSize at 0.
                if (uint.TryParse(splitted[1].Trim(), out msgSize) == false)
                {
                    Trace($"{nameof(SendCommandService)} - {retVal}, Invalid message size");
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                // The buffer is replaced before the null check, so a failed decode leaves the
                // caller's reference null.
                buffer = SimpleXmlSerializer<byte[]>.DeserializeFromString(splitted[2]);
                if (buffer == null)
                {
                    Trace($"{nameof(SendCommandService)} - {retVal}, Invalid message data");
                    return INT_ERROR_TYPE.PROF_SIM_DESERIALIZATION_ERROR;
                }

                Trace($"{nameof(SendCommandService)} - {retVal}");
                return retVal;
            }
            catch (Exception e)
            {
                Trace($"{nameof(SendCommandService)} - {e}");
                msgSize = 0;
                return INT_ERROR_TYPE.PROF_SIM_INTERNAL_ERROR;
            }
        }
        #endregion // IProfilerSimulatorService Interface

        #region Utils

        /// <summary>
        /// Reads the whole recording by calling GetNumOfPointsService, then GetNumOfRecValsService,
        /// then GetDataRecByIndexService once per recorded value. It returns rows of uiNumOfPoints
        /// doubles and takes the end positions from the first fetch. Exceptions from the array
        /// allocations or Array.Copy reach the caller, since only the called services catch.
        /// </summary>
        public int GetDataRecordingService(out double[][] recordingData, out double[] endPositions)
        {
            if (PipeClient == null || !PipeClient.IsConnected)
            {
                Trace($"{nameof(GetDataRecordingService)} - No Pipe Client");
                endPositions = null;
                recordingData = null;
                return INT_ERROR_TYPE.PROF_SIM_PIPE_CLIENT_ERROR;
            }

            // A non-zero status from either count query is returned unchanged, with both outputs
            // set to null.
            int retVal = GetNumOfPointsService(out uint uiNumOfPoints);
            if (retVal != INT_ERROR_TYPE.PROF_SIM_NO_ERROR)
            {
                Trace($"{nameof(GetDataRecordingService)} - Cannot get number of points");
                endPositions = null;
                recordingData = null;
                return retVal;
            }

            retVal = GetNumOfRecValsService(out uint uiNumOfRecVals);
            if (retVal != INT_ERROR_TYPE.PROF_SIM_NO_ERROR)
            {
                Trace($"{nameof(GetDataRecordingService)} - Cannot get number of recorded values");
                endPositions = null;
                recordingData = null;
                return retVal;
            }

            // A multi-axis node gets one end position per axis; any other node gets one. If
            // uiNumOfRecVals is 0, the loop never runs: recordingData is empty, endPositions stays
            // all zeros, and PROF_SIM_NO_ERROR from the count query is returned.
            recordingData = new double[uiNumOfRecVals][];
            endPositions = new double[lastInitNodeType != NC_NODE_TYPE_ENUM.NC_NODE_MULT_AXIS_TYPE ? (uint)1 : lastNumAxesInGroup];

            for (uint i = 0; i < uiNumOfRecVals; i++)
            {
                // The fetch buffer holds the points, then one more slot, then 16 more. With 100
                // points it has 117 doubles: slots 0-99 are data, slot 100 is the single end
                // position, and multi-axis end positions start at slot 101.
                double[] values = new double[uiNumOfPoints + 1 + 16];
                // A failed fetch returns at once. Rows and end positions filled so far stay in the
                // out arrays, and the remaining rows are null.
                retVal = GetDataRecByIndexService(i, uiNumOfPoints, ref values);
                if (retVal != INT_ERROR_TYPE.PROF_SIM_NO_ERROR)
                {
                    Trace($"{nameof(GetDataRecordingService)} - Cannot get recorded data");
                    return retVal;
                }

                // values now holds the array decoded from the reply, not the buffer allocated
                // above, so Array.Copy throws if the server sent fewer than uiNumOfPoints values.
                recordingData[i] = new double[uiNumOfPoints];
                Array.Copy(values, 0, recordingData[i], 0, uiNumOfPoints);
                // End positions are read from the first recorded value only; later fetches only
                // fill their rows.
                if (i == 0)
                {
                    if (lastInitNodeType == NC_NODE_TYPE_ENUM.NC_NODE_MULT_AXIS_TYPE)
                    {
                        double[] tempEndPositions = new double[lastNumAxesInGroup];
                        // Copies lastNumAxesInGroup values starting just after the single-axis
                        // slot; with 100 points and 3 axes, that is slots 101-103. The reply must
                        // hold at least uiNumOfPoints + 1 + lastNumAxesInGroup values, or
                        // Array.Copy throws.
                        Array.Copy(values, uiNumOfPoints + 1, tempEndPositions, 0, lastNumAxesInGroup);
                        endPositions = tempEndPositions;
                    }
                    else
                    {
                        // Single-axis case: the value just past the points, values[uiNumOfPoints],
                        // goes to endPositions[0], since i is 0 here.
                        endPositions[i] = values[uiNumOfPoints];
                    }
                }
            }

            Trace($"{nameof(GetDataRecordingService)} - {retVal}");
            return retVal;
        }

        #endregion // Utils

        #region Statistics

        /// <summary>
        /// Same status-and-count exchange as the other count queries, returning the number of
        /// blends; a reply of "0;7" sets uiNumOfBlends to 7.
        /// </summary>
        public int GetNumOfBlends(out uint uiNumOfBlends)
        {
            try
            {
                if (PipeClient == null || !PipeClient.IsConnected)
                {
                    Trace($"{nameof(GetNumOfBlends)} - No Pipe Client");
                    uiNumOfBlends = 0;
                    return INT_ERROR_TYPE.PROF_SIM_PIPE_CLIENT_ERROR;
                }

                var message = PipeClient.SendRequest(nameof(GetNumOfBlends), SendCommandTimeout);

                if (String.IsNullOrWhiteSpace(message))
                {
                    Trace($"{nameof(GetNumOfBlends)} - Invalid response");
                    uiNumOfBlends = 0;
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                var splitted = message.Split(';');
                int retVal = 0;
                if (!int.TryParse(splitted[0].Trim(), out retVal))
                {
                    Trace($"{nameof(GetNumOfBlends)} - {splitted[0]}");
                    uiNumOfBlends = 0;
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                if (splitted.Length < 2)
                {
                    Trace($"{nameof(GetNumOfBlends)} - {retVal}, No response data");
                    uiNumOfBlends = 0;
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                if (uint.TryParse(splitted[1].Trim(), out uiNumOfBlends) == false)
                {
                    Trace($"{nameof(GetNumOfBlends)} - {retVal}, Invalid response data deserialization");
                    return INT_ERROR_TYPE.PROF_SIM_DESERIALIZATION_ERROR;
                }

                Trace($"{nameof(GetNumOfBlends)} - {retVal}, NumOfBlends {uiNumOfBlends}");
                return retVal;
            }
            catch (Exception e)
            {
                Trace($"{nameof(GetNumOfBlends)} - {e}");
                uiNumOfBlends = 0;
                return INT_ERROR_TYPE.PROF_SIM_INTERNAL_ERROR;
            }
        }

        /// <summary>
        /// Same struct exchange as RunService: the input and current output structs are sent as
        /// XML, and structOut is replaced from the reply's second field whatever the status.
        /// </summary>
        public int GetDataStatistics(ref mmc_prof_sim_data_statistics_in_st structIn, ref mmc_prof_sim_data_statistics_out_st structOut)
        {
            try
            {
                if (PipeClient == null || !PipeClient.IsConnected)
                {
                    Trace($"{nameof(GetDataStatistics)} - No Pipe Client");
                    return INT_ERROR_TYPE.PROF_SIM_PIPE_CLIENT_ERROR;
                }

                var inStructStr = PipeClientXmlSerializer.SerializeStruct(structIn);
                if (String.IsNullOrWhiteSpace(inStructStr))
                {
                    Trace($"{nameof(GetDataStatistics)} - Invalid in data serialization");
                    return INT_ERROR_TYPE.PROF_SIM_PARAM_ILLEGAL_DATA;
                }

                var outStructStr = PipeClientXmlSerializer.SerializeStruct(structOut);
                if (String.IsNullOrWhiteSpace(outStructStr))
                {
                    Trace($"{nameof(GetDataStatistics)} - Invalid out data serialization");
                    return INT_ERROR_TYPE.PROF_SIM_PARAM_ILLEGAL_DATA;
                }

                var message = PipeClient.SendRequest($"{nameof(GetDataStatistics)};{inStructStr};{outStructStr}", SendCommandTimeout);

                if (String.IsNullOrWhiteSpace(message))
                {
                    Trace($"{nameof(GetDataStatistics)} - Invalid response");
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                var splitted = message.Split(';');
                int retVal = 0;
                if (!int.TryParse(splitted[0].Trim(), out retVal))
                {
                    Trace($"{nameof(GetDataStatistics)} - {splitted[0]}");
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                if (splitted.Length < 2)
                {
                    Trace($"{nameof(GetDataStatistics)} - {retVal}, No response data");
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                if (PipeClientXmlSerializer.DeserializeStruct(splitted[1], out structOut) == false)
                {
                    Trace($"{nameof(GetDataStatistics)} - {retVal}, Invalid response data deserialization");
                    return INT_ERROR_TYPE.PROF_SIM_DESERIALIZATION_ERROR;
                }

                Trace($"{nameof(GetDataStatistics)} - {retVal}");
                return retVal;
            }
            catch (Exception e)
            {
                Trace($"{nameof(GetDataStatistics)} - {e}");
                return INT_ERROR_TYPE.PROF_SIM_INTERNAL_ERROR;
            }
        }

        /// <summary>
        /// Sends size and both velocity arrays and expects "status;&lt;max xml&gt;;&lt;min
        /// xml&gt;". Both arrays are assigned before the null check, so if only one decodes, the
        /// other reference is still overwritten, possibly with null.
        /// </summary>
        public int GetMaxMinVel(uint size, ref double[] maxVelData, ref double[] minVelData)
        {
            try
            {
                if (PipeClient == null || !PipeClient.IsConnected)
                {
                    Trace($"{nameof(GetMaxMinVel)} - No Pipe Client");
                    return INT_ERROR_TYPE.PROF_SIM_PIPE_CLIENT_ERROR;
                }

                var message = PipeClient.SendRequest($"{nameof(GetMaxMinVel)};{size};{SimpleXmlSerializer<double[]>.SerializeToString(maxVelData)};{SimpleXmlSerializer<double[]>.SerializeToString(minVelData)}", SendCommandTimeout);

                if (String.IsNullOrWhiteSpace(message))
                {
                    Trace($"{nameof(GetMaxMinVel)} - Invalid response");
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                var splitted = message.Split(';');
                int retVal = 0;
                if (!int.TryParse(splitted[0].Trim(), out retVal))
                {
                    Trace($"{nameof(GetMaxMinVel)} - {splitted[0]}");
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                // Both arrays are required, so the reply must have at least three fields.
                if (splitted.Length < 3)
                {
                    Trace($"{nameof(GetMaxMinVel)} - {retVal}, No response data");
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                maxVelData = SimpleXmlSerializer<double[]>.DeserializeFromString(splitted[1]);
                minVelData = SimpleXmlSerializer<double[]>.DeserializeFromString(splitted[2]);

                if (maxVelData == null || minVelData == null)
                {
                    Trace($"{nameof(GetMaxMinVel)} - {retVal}, Invalid response data deserialization");
                    return INT_ERROR_TYPE.PROF_SIM_DESERIALIZATION_ERROR;
                }

                Trace($"{nameof(GetMaxMinVel)} - {retVal}");
                return retVal;
            }
            catch (Exception e)
            {
                Trace($"{nameof(GetMaxMinVel)} - {e}");
                return INT_ERROR_TYPE.PROF_SIM_INTERNAL_ERROR;
            }
        }

        /// <summary>
        /// Single-array form of GetMaxMinVel: sends size and the current array, expects
        /// "status;&lt;xml&gt;", and replaces maxAcData, which is null after a failed decode.
        /// </summary>
        public int GetMaxAC(uint size, ref double[] maxAcData)
        {
            try
            {
                if (PipeClient == null || !PipeClient.IsConnected)
                {
                    Trace($"{nameof(GetMaxAC)} - No Pipe Client");
                    return INT_ERROR_TYPE.PROF_SIM_PIPE_CLIENT_ERROR;
                }

                var message = PipeClient.SendRequest($"{nameof(GetMaxAC)};{size};{SimpleXmlSerializer<double[]>.SerializeToString(maxAcData)}", SendCommandTimeout);

                if (String.IsNullOrWhiteSpace(message))
                {
                    Trace($"{nameof(GetMaxAC)} - Invalid response");
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                var splitted = message.Split(';');
                int retVal = 0;
                if (!int.TryParse(splitted[0].Trim(), out retVal))
                {
                    Trace($"{nameof(GetMaxAC)} - {splitted[0]}");
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                if (splitted.Length < 2)
                {
                    Trace($"{nameof(GetMaxAC)} - {retVal}, No response data");
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                maxAcData = SimpleXmlSerializer<double[]>.DeserializeFromString(splitted[1]);

                if (maxAcData == null)
                {
                    Trace($"{nameof(GetMaxAC)} - {retVal}, Invalid response data deserialization");
                    return INT_ERROR_TYPE.PROF_SIM_DESERIALIZATION_ERROR;
                }

                Trace($"{nameof(GetMaxAC)} - {retVal}");
                return retVal;
            }
            catch (Exception e)
            {
                Trace($"{nameof(GetMaxAC)} - {e}");
                return INT_ERROR_TYPE.PROF_SIM_INTERNAL_ERROR;
            }
        }

        /// <summary>
        /// Same struct exchange as GetDataStatistics, except that a reply struct which fails to
        /// decode is reported as PROF_SIM_TIMEOUT_ERROR.
        /// </summary>
        public int GetMaxAcDcDist(ref mmc_prof_sim_max_acdc_dist_in_st structIn, ref mmc_prof_sim_max_acdc_dist_out_st structOut)
        {
            try
            {
                if (PipeClient == null || !PipeClient.IsConnected)
                {
                    Trace($"{nameof(GetMaxAcDcDist)} - No Pipe Client");
                    return INT_ERROR_TYPE.PROF_SIM_PIPE_CLIENT_ERROR;
                }

                var inStructStr = PipeClientXmlSerializer.SerializeStruct(structIn);
                if (String.IsNullOrWhiteSpace(inStructStr))
                {
                    Trace($"{nameof(GetMaxAcDcDist)} - Invalid in data serialization");
                    return INT_ERROR_TYPE.PROF_SIM_PARAM_ILLEGAL_DATA;
                }

                var outStructStr = PipeClientXmlSerializer.SerializeStruct(structOut);
                if (String.IsNullOrWhiteSpace(outStructStr))
                {
                    Trace($"{nameof(GetMaxAcDcDist)} - Invalid out data serialization");
                    return INT_ERROR_TYPE.PROF_SIM_PARAM_ILLEGAL_DATA;
                }

                var message = PipeClient.SendRequest($"{nameof(GetMaxAcDcDist)};{inStructStr};{outStructStr}", SendCommandTimeout);

                if (String.IsNullOrWhiteSpace(message))
                {
                    Trace($"{nameof(GetMaxAcDcDist)} - Invalid response");
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                var splitted = message.Split(';');
                int retVal = 0;
                if (!int.TryParse(splitted[0].Trim(), out retVal))
                {
                    Trace($"{nameof(GetMaxAcDcDist)} - {splitted[0]}");
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                if (splitted.Length < 2)
                {
                    Trace($"{nameof(GetMaxAcDcDist)} - {retVal}, No response data");
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                if (PipeClientXmlSerializer.DeserializeStruct(splitted[1], out structOut) == false)
                {
                    Trace($"{nameof(GetMaxAcDcDist)} - {retVal}, Invalid response data deserialization");
                    return INT_ERROR_TYPE.PROF_SIM_TIMEOUT_ERROR;
                }

                Trace($"{nameof(GetMaxAcDcDist)} - {retVal}");
                return retVal;
            }
            catch (Exception e)
            {
                Trace($"{nameof(GetMaxAcDcDist)} - {e}");
                return INT_ERROR_TYPE.PROF_SIM_INTERNAL_ERROR;
            }
        }
        #endregion // Statistics
    }
}

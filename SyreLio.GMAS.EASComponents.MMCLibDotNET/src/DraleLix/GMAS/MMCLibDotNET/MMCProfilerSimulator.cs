/*
 * Runs a profiler simulator either in-process through ProfilerSimulatorService or in a separate
 * server process reached over a named pipe, as ProfilerSimulatorService.UseSeparateProcess
 * selects. GetInstance builds or reuses one MMCProfilerSimulator, whose constructor either starts
 * the server and connects or sets up the in-process service. The connection sits in the static
 * _service field that all members share. The public methods check _service and, in
 * separate-process mode, the pipe state, then forward to _service and return its Int32 code.
 * SendSimulatorMessage sends raw command bytes through the same service under a lock, and
 * ReleaseInstance tears the connection down.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.Diagnostics;
using System.Threading;
using SyreLio.GMAS.EASComponents.MMCLibDotNET;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;
using DraleLix.Common.EASComponents.Utils;
using DraleLix.GMAS.MMCLibDotNET.ProfilerSimulator;

namespace DraleLix.GMAS.MMCLibDotNET
{
    #region MMCProfilerSimulator class
    /// <summary>
    /// Instances are made only through GetInstance, because the constructor is private; the static
    /// _simulator field holds the current one.
    /// </summary>
    public class MMCProfilerSimulator : IMMCProfilerSimulator
    {
        #region fields

        /// <summary>
        /// Full executable name; CreateServerProcess launches this file, while
        /// FindServerProcessByName searches for the same name without the ".exe" extension.
        /// </summary>
        private const string ServerExeFileName = "DraleLix.GMAS.EASComponents.ProfilerSimulatorServer.exe";
        /// <summary>
        /// Subfolder under the assembly directory that holds the server executable, used only when
        /// the current process is 64-bit.
        /// </summary>
        private const string ProfilerSimulatorFolder = "ProfilerSimulator";

        /// <summary>
        /// Current instance handed out by GetInstance; null until the first call and after either
        /// ReleaseInstance overload.
        /// </summary>
        private static MMCProfilerSimulator _simulator;
        /// <summary>
        /// Shared by every instance: a ProfilerSimulatorPipeClient in separate-process mode or a
        /// ProfilerSimulatorService in-process. Building a new instance overwrites it, and
        /// CloseSimulator clears it in separate-process mode.
        /// </summary>
        private static IProfilerSimulatorService _service;
        /// <summary>
        /// Belongs to the instance that started it, so CloseServerProcess on a newer instance
        /// cannot reach a process an older instance launched.
        /// </summary>
        private Process _serverProcess;
        /// <summary>
        /// Passed as the handle argument of every MMCException.Throw call in this class.
        /// </summary>
        internal static int SimulatorHandle = -99;

        /// <summary>
        /// Shared request/response buffer of 1500 bytes; only SendSimulatorMessage touches it,
        /// inside the SendMessageSync lock, so concurrent commands cannot mix their bytes.
        /// </summary>
        private static byte[] _buffer = new byte[1500];
        private static readonly object SendMessageSync = new object();

        #endregion


        #region methods

        /// <summary>
        /// Set by GetInstance on every call; SendSimulatorMessage reads it to decide whether
        /// NC_NOT_SUPPORTED_FB_TYPE is reported or silently ignored.
        /// </summary>
        public static bool ThrowExceptionOnNotSupportedFunction { get; set; }

        protected static ICommunicationObject Communication
        {
            // Null when _service is null or is not an ICommunicationObject, as with the pipe
            // client and in-process types set in this class.
            get { return _service as ICommunicationObject; }
        }

        public static CommunicationState CommunicationState
        {
            // Reports only two states: Opened when _service is a pipe client with a connected
            // pipe, Faulted in every other case. In in-process mode it therefore always reads
            // Faulted, which is why every caller tests it only under UseSeparateProcess.
            get
            {
                var pipeClient = _service as ProfilerSimulatorPipeClient;
                if (pipeClient != null && pipeClient.PipeClient != null && pipeClient.PipeClient.IsConnected)
                    return CommunicationState.Opened;
                return CommunicationState.Faulted;
            }
        }

        public bool IsServerRunning
        {
            get
            {
                // In in-process mode there is no server, so this is false even when the simulator
                // works.
                if (ProfilerSimulatorService.UseSeparateProcess)
                    return CommunicationState == CommunicationState.Opened;
                return false;
            }
        }

        internal static void PrintToLog(string text)
        {
            // All entry and exit tracing in this class passes through here to the debug logger.
            MMCDebugLogger.Debug(text);
        }

        /// <summary>
        /// Sends one command to the simulator and fills outParam with the reply. The lock
        /// serialises every caller over the single static buffer. When no instance, no service or a
        /// faulted pipe is found, it returns without touching outParam and without any error, so
        /// callers must not assume outParam was filled.
        /// </summary>
        internal static void SendSimulatorMessage(IInParam inParam, ref IOutParam outParam)
        {
            lock (SendMessageSync)
            {
                PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);

                if (_simulator == null)
                {
                    PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (simulator == null)");
                    return;
                }

                if (_service == null)
                {
                    PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (service == null)");
                    return;
                }

                if (ProfilerSimulatorService.UseSeparateProcess)
                {
                    if (CommunicationState == CommunicationState.Faulted)
                    {
                        PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (CommunicationState.Faulted)");
                        return;
                    }
                }

                // Both parameters are switched to little-endian before their bytes are produced or
                // read, so the simulator sees one fixed byte order whatever the parameter used
                // before.
                SwappedParam sIn = inParam as SwappedParam;
                if (sIn != null)
                {
                    sIn.TargetEndianness = Endianness.LittleEndian;
                }
                SwappedParam sOut = outParam as SwappedParam;
                if (sOut != null)
                {
                    sOut.TargetEndianness = Endianness.LittleEndian;
                }
                
                // Copy To Buffer
                Array.Clear(_buffer, 0, _buffer.Length);
                // The buffer is zeroed first so bytes left over from a longer earlier command
                // cannot follow a shorter request. A request longer than the 1500-byte buffer
                // makes CopyTo throw ArgumentException.
                inParam.DataOut().CopyTo(_buffer, 0);

                // create response data, the server response data must be the same with the client expected data
                // It's enough to create the request data
                uint bytesToReturn;

                // The buffer goes by ref and comes back holding the reply, with bytesToReturn
                // giving its length; the reply parsed by DataIn below is whatever the service
                // leaves in _buffer.
                Int32 retval = _service.SendCommandService(ref _buffer, out bytesToReturn);

                // Only negative return values are errors. Each known code is logged and passed to
                // MMCException.Throw with the command ID, axis data and the request bytes;
                // unlisted negative codes reach the default case and go on to DataIn like a
                // success.
                if (retval < 0)
                {
                    MMCErrors lErrorCode = (MMCErrors)retval;
                    switch (lErrorCode)
                    {
                        case MMCErrors.PROF_SIM_ERROR_INIT_WAS_NOT_CALLED_YET:
                            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (Simulator Error: Init function must be called before simulation)");
                            MMCException.Throw(SimulatorHandle, "Simulator Error: Init function must be called before simulation",
                            inParam.CommandID, IPAddress.None, inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, lErrorCode, 0,
                            inParam.DataOut());
                            break;

                        case MMCErrors.PROF_SIM_ERROR_INVALID_BUFFER:
                            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (Simulator Error: Invalid Buffer)");
                            MMCException.Throw(SimulatorHandle, "Simulator Error: Invalid Buffer",
                            inParam.CommandID, IPAddress.None, inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, lErrorCode, 0,
                            inParam.DataOut());
                            break;

                        case MMCErrors.PROF_SIM_ERROR_CONNECTION_IS_NOT_VALID:
                            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (Simulator Error: Connection is not valid)");
                            MMCException.Throw(SimulatorHandle, "Simulator Error: Connection is not valid",
                            inParam.CommandID, IPAddress.None, inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, lErrorCode, 0,
                            inParam.DataOut());
                            break;

                        case MMCErrors.NC_NOT_SUPPORTED_FB_TYPE:
                            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (Simulator Error: This function is not supported in simulation mode)");
                            // With the flag false, an unsupported function returns here without
                            // calling DataIn, leaving outParam as it was.
                            if (ThrowExceptionOnNotSupportedFunction)
                            {
                                MMCException.Throw(SimulatorHandle, "Simulator Error: This function is not supported in simulation mode",
                                inParam.CommandID, IPAddress.None, inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, lErrorCode, 0,
                                inParam.DataOut());
                                break;
                            }
                            return;

                        case MMCErrors.PROF_SIM_ERROR_SERVICE_IS_NOT_VALID:
                        case MMCErrors.PROF_SIM_ERROR_COMMUNICATION:
                            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (Simulator Error: Service is not valid or Communication faulted)");
                            MMCException.Throw(SimulatorHandle, "Simulator Error: Service is not valid or Communication faulted",
                            inParam.CommandID, IPAddress.None, inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, lErrorCode, 0,
                            inParam.DataOut());
                            break;

                        case MMCErrors.PROF_SIM_ERROR_INVALID_RESPONSE_DATA:
                        case MMCErrors.PROF_SIM_ERROR_INVALID_RESPONSE_SIZE:
                        case MMCErrors.PROF_SIM_ERROR_NO_RESPONSE:
                            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (Simulator Error: Invalid Response Data or Communication faulted)");
                            MMCException.Throw(SimulatorHandle, "Simulator Error: Invalid Response Data or Communication faulted",
                            inParam.CommandID, IPAddress.None, inParam.AxisName, inParam.AxisReference, LibraryErrors.NoError, lErrorCode, 0,
                            inParam.DataOut());
                            break;

                        default:
                            break;
                    }
                }
                // DataIn receives the length narrowed to Int16 and reports false when the reply
                // does not match what outParam expects; that case is raised as MMC_LIB_DATA_ERR
                // with NC_OK as the controller code.
                if (!outParam.DataIn((Int16)bytesToReturn, _buffer))
                {
                    PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (Wrong data Size)");
                    MMCException.Throw(SimulatorHandle, "Wrong data Size",
                    inParam.CommandID, IPAddress.None, inParam.AxisName, inParam.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK, 0, inParam.DataOut());
                }
                PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name);
            }
        }

        static MMCProfilerSimulator()
        {
        }

        /// <summary>
        /// Either starts and connects to the server process or creates the in-process service, so
        /// building an instance already replaces the shared _service.
        /// </summary>
        private MMCProfilerSimulator()
        {
            if (ProfilerSimulatorService.UseSeparateProcess)
                InitSimulatorService();
            else
                InitSimulatorInterop();
        }

        /// <summary>
        /// The finaliser runs on the finaliser thread and closes the shared static _service only
        /// when this instance is still the current one, so a replaced instance being collected
        /// leaves a newer instance's connection alone.
        /// </summary>
        ~MMCProfilerSimulator()
        {
            try
            {
                if (ReferenceEquals(_simulator, this))
                    CloseSimulator();
            }
            finally
            {
                // cleanup code here
                PrintToLog("Cleanup Simulator Service");
            }
        }

        #region ProfileSimulatorService

        /// <summary>
        /// Makes up to three rounds. The server is created once: a failed CreateServer skips to the
        /// next round without connecting, and after a successful start later rounds sleep 500 ms
        /// before trying the pipe again. For example, start succeeds and the first connect fails,
        /// then round two sleeps and connects. If no round yields a connected pipe client, failure
        /// goes to MMCException.Throw with MMC_LIB_FaileToOpenSimulatorServer.
        /// </summary>
        private void InitSimulatorService()
        {
            PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
            bool serverCreated = false;
            NamedPipeClient pipeClient = null;
            for (int counter = 0; counter < 3; counter++)
            {
                if (serverCreated == false)
                {
                    if (CreateServer() == false)
                    {
                        PrintToLog(string.Format("Cannot open GallerexProfilerSimulatorServer, {0}", counter + 1));
                        continue;
                    }
                    serverCreated = true;
                }
                else
                {
                    Thread.Sleep(500);
                }
                pipeClient = new NamedPipeClient();
                try
                {
                    // Connect returning false and Connect throwing are both treated as a failed
                    // round and leave pipeClient null, so the check after the loop sees only a
                    // connected client.
                    if (pipeClient.Connect("GallerexProfilerSimulatorServer", 1000) == false)
                    {
                        pipeClient = null;
                        PrintToLog(string.Format("Cannot connect to GallerexProfilerSimulatorServer, {0}", counter + 1));
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    pipeClient = null;
                    PrintToLog(string.Format("Cannot connect to GallerexProfilerSimulatorServer, {0} - {1}", counter + 1, ex));
                    continue;
                }
                break;
            }

            if (pipeClient != null)
            {
                _service = new ProfilerSimulatorPipeClient(pipeClient);
                // The pipe client wraps the connected NamedPipeClient and becomes the shared
                // _service before OpenServer is called on it.
                _service.OpenServer();
            }
            else
            {
                MMCException.Throw(SimulatorHandle, "Failed to open simulator server",
                        0, null,
                        String.Empty, 0, LibraryErrors.MMC_LIB_FaileToOpenSimulatorServer,
                        MMCErrors.NC_OK, 0, null);
            }
            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name);
        }

        private static string ProfilerSimulatorServer()
        {
            // Returns an empty string when the assembly directory cannot be found; Process.Start
            // then throws InvalidOperationException for the empty file name, which CreateServer
            // catches and turns into false.
            string servicePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (string.IsNullOrEmpty(servicePath))
                return string.Empty;
            // A 32-bit process uses the executable beside this assembly, a 64-bit process the one
            // in the subfolder; e.g. an assembly in C:\App gives C:\App\ProfilerSimulator\<exe>
            // under 64-bit.
            if (Environment.Is64BitProcess == false)
                return Path.Combine(servicePath, ServerExeFileName);
            return Path.Combine(servicePath, ProfilerSimulatorFolder, ServerExeFileName);
        }

        /// <summary>
        /// Kills any running server process found by name before starting a fresh one. Any
        /// exception from either step is logged and yields false, so InitSimulatorService sees a
        /// failed start and does not connect that round.
        /// </summary>
        private bool CreateServer()
        {
            bool result = false;
            PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
            try
            {
                KillServerProcess();
                result = CreateServerProcess();
            }
            catch (Exception ex)
            {
                PrintToLog("CreateServerProcess: " + ex.Message);
            }
            PrintToLog(String.Format("Exit from {0}, result = {1}", MethodBase.GetCurrentMethod().Name, result));
            return result;
        }

        private bool CreateServerProcess()
        {
            // Runs the executable directly, without the shell and without a window, with standard
            // output redirected; this object keeps the Process so CloseServerProcess can later
            // wait for it or kill it.
            _serverProcess = new Process()
            {
                StartInfo =
                {
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    FileName = ProfilerSimulatorServer()
                }
            };
            // Process.Start returns true when it started a new process, false when it reused an
            // existing one.
            return _serverProcess.Start();
        }

        /// <summary>
        /// The process is given the timeout to exit and is killed otherwise; Close then releases
        /// this object's handle to the process. Any exception is caught and logged.
        /// _serverProcess is always cleared, even on failure.
        /// </summary>
        private void CloseServerProcess(int timeout = 2000)
        {
            PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
            try
            {
                if (_serverProcess != null && _serverProcess.HasExited == false)
                {
                    PrintToLog("Stop the Server Process");
                    // WaitForExit only waits and sends no stop request, so ReleaseInstance(true)
                    // calls CloseSimulator first, which asks the server to close over the pipe
                    // before this wait begins.
                    if (!_serverProcess.WaitForExit(timeout))
                    {
                        PrintToLog("Kill the Server Process");
                        _serverProcess.Kill();
                    }
                    _serverProcess.Close();
                }
                else
                {
                    PrintToLog("There is no Server Process or it has already exited");
                }
            }
            catch (Exception ex)
            {
                PrintToLog(ex.Message);
            }
            finally
            {
                _serverProcess = null;
            }
            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name);
        }

        public static Process FindServerProcessByName()
        {
            // Only the first match is returned; any further server processes with the same name
            // are left alone by KillServerProcess.
            Process[] processes = Process.GetProcessesByName("DraleLix.GMAS.EASComponents.ProfilerSimulatorServer");
            if (processes.Length == 0)
            {
                return null;
            }
            return processes[0];
        }

        /// <summary>
        /// Attempts to find Server process by name. If found the process, attempts to kill it.
        /// </summary>
        /// <param name="timeout">Time to wait after killing</param>
        public static void KillServerProcess(int timeout = 2000)
        {
            PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
            try
            {
                Process process = FindServerProcessByName();
                if (process != null)
                {
                    PrintToLog("Attempted to kill the Server process...");
                    // Kill happens first and the wait only confirms the exit for the log; an
                    // exception, e.g. when the process has already ended, is caught and logged.
                    process.Kill();
                    PrintToLog(process.WaitForExit(timeout) ? "Server Process was killed successfully" : "Server Process was not killed");
                }
            }
            catch (Exception ex)
            {
                PrintToLog(ex.Message);
            }
            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Repeats <see cref="TryOpenService"/> with the given number of cycles, waiting for the given time between each cycle.
        /// </summary>
        /// <param name="pipeFactory">Communication Channel to act with the Server</param>
        /// <param name="cycleNum">Number of tries</param>
        /// <param name="timeout">Time between tries</param>
        /// <returns>true, if the Service can be opened, false, if can't</returns>
        private bool OpenService(DuplexChannelFactory<IProfilerSimulatorService> pipeFactory = null, int cycleNum = 3, int timeout = 2000)
        {
            // Only an exception triggers another cycle and the sleep; the first attempt that
            // returns without throwing ends the loop with its result, true or false. With the
            // defaults, three throwing attempts take about 6 seconds of sleep before giving up.
            bool serviceOpened;
            for (int i = 0; i < cycleNum; i++)
            {
                try
                {
                    serviceOpened = TryOpenService(pipeFactory);
                }
                catch (Exception ex)
                {
                    PrintToLog(String.Format("OpenService: cycle #{0} -> {1}", i + 1, ex.Message));
                    Thread.Sleep(timeout);
                    continue;
                }
                return serviceOpened;
            }

            PrintToLog("Cannot to open Profiler Simulator Service");
            // Clears the shared service after every cycle has thrown, so later calls get
            // PROF_SIM_ERROR_SERVICE_IS_NOT_VALID instead of using a half-built channel.
            _service = null;
            return false;
        }

        /// <summary>
        /// Creates Pipe Factory if needed. Attempts to open Communication channel with the Server
        /// </summary>
        /// <param name="pipeFactory">Communication Channel to act with the Server</param>
        /// <returns>true, if the Service can be opened, false, if can't</returns>
        private bool TryOpenService(DuplexChannelFactory<IProfilerSimulatorService> pipeFactory)
        {
            if (pipeFactory == null)
            {
                pipeFactory = CreatePipeFactory();
            }
            if (pipeFactory == null)
            {
                PrintToLog("Cannot create Simulator Service Pipe Factory");
                return false;
            }

            // The channel is stored in the shared _service before it is checked and opened, so a
            // failed open still leaves it as the current service.
            _service = pipeFactory.CreateChannel();
            if (_service == null)
            {
                PrintToLog("Cannot create Simulator Service Channel");
                return false;
            }

            _service.OpenServer();

            PrintToLog(String.Format("Simulator Service opened with state {0}", CommunicationState));

            // The result rests on CommunicationState, which reads Opened only when _service is a
            // ProfilerSimulatorPipeClient with a connected pipe.
            return CommunicationState == CommunicationState.Opened;
        }

        private static DuplexChannelFactory<IProfilerSimulatorService> CreatePipeFactory()
        {
            // A duplex channel needs a callback object in its instance context; the endpoint is a
            // net.pipe address on the local machine, and buffer and message limits are raised to
            // 8,000,000 bytes so large replies such as recording data fit.
            InstanceContext context = new InstanceContext(new ProfilerSimulatorCallback());
            EndpointAddress serviceAddress = new EndpointAddress("net.pipe://localhost/GallerexProfilerSimulatorServer");
            var binding = new NetNamedPipeBinding() { MaxBufferPoolSize = 8000000, MaxBufferSize = 8000000, MaxReceivedMessageSize = 8000000 };

            return new DuplexChannelFactory<IProfilerSimulatorService>(context, binding, serviceAddress);
        }

        /// <summary>
        /// Callback target for the duplex channel; messages the server sends back are discarded.
        /// </summary>
        public class ProfilerSimulatorCallback : IProfilerSimulatorCallBackService
        {
            public void SendCallbackMessage(string message)
            {
            }
        }

        #endregion

        /// <summary>
        /// In-process mode: no server or pipe is involved, and CommunicationState reads Faulted, so
        /// every state check in this class is guarded by UseSeparateProcess.
        /// </summary>
        private static void InitSimulatorInterop()
        {
            PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
            _service = new ProfilerSimulatorService();
            _service.InitConnectionService();

            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// In separate-process mode a new instance is built whenever the pipe is not open; in
        /// in-process mode an existing instance is reused. The flag is overwritten on every call,
        /// including when the existing instance is reused.
        /// </summary>
        internal static IMMCProfilerSimulator GetInstance(bool throwExceptionOnNotSupportedFunction = false)
        {
            // In separate-process mode a lost pipe makes this build a new instance, whose
            // constructor kills any server found by name and starts a fresh one. The replaced
            // instance is left to the finaliser, which then finds it is no longer current.
            if (_simulator == null || (ProfilerSimulatorService.UseSeparateProcess && CommunicationState != CommunicationState.Opened))
            {
                _simulator = new MMCProfilerSimulator();
            }
            ThrowExceptionOnNotSupportedFunction = throwExceptionOnNotSupportedFunction;
            return _simulator;
        }

        internal static void ReleaseInstance()
        {
            // Closes the connection only; the server process, if any, keeps running and the next
            // GetInstance kills it by name before starting another.
            if (_simulator != null) _simulator.CloseSimulator();
            _simulator = null;
        }

        /// <summary>
        /// Close order matters: CloseSimulator asks the server to close over the pipe before
        /// CloseServerProcess waits up to 2000 ms for it and kills it otherwise. Only a process
        /// started by the current instance is closed.
        /// </summary>
        internal static void ReleaseInstance(bool terminate)
        {
            if (_simulator != null) _simulator.CloseSimulator();
            if (ProfilerSimulatorService.UseSeparateProcess)
                if (terminate) if (_simulator != null) _simulator.CloseServerProcess();
            _simulator = null;
        }

        #endregion

        #region IMMCProfilerSimulator interface method implementation

        #region Public methods

        /// <summary>
        /// Acts only in separate-process mode: it sends CloseServer while the pipe is connected,
        /// then clears _service even when the pipe is already faulted. In-process the service stays
        /// set and usable.
        /// </summary>
        public void CloseSimulator()
        {
            PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
            if (ProfilerSimulatorService.UseSeparateProcess)
            {
                if (_service != null && CommunicationState != CommunicationState.Faulted)
                    _service.CloseServer();
                _service = null;
            }
            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Checks run in a fixed order, null config, then missing service, then faulted pipe, and
        /// each returns its negative code without calling the service. Otherwise the configuration
        /// is converted to its struct and the service's code is returned unchanged.
        /// </summary>
        public Int32 Init(MMCProfilerSimulatorConfiguration config)
        {
            PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
            if (config == null)
            {
                PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + (Int32)MMCErrors.PROF_SIM_ERROR_INVALID_CONFIG_DATA + ")");
                return (Int32)MMCErrors.PROF_SIM_ERROR_INVALID_CONFIG_DATA;
            }
            if (_service == null)
            {
                PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + (Int32)MMCErrors.PROF_SIM_ERROR_SERVICE_IS_NOT_VALID + ")");
                return (Int32)MMCErrors.PROF_SIM_ERROR_SERVICE_IS_NOT_VALID;
            }

            if (ProfilerSimulatorService.UseSeparateProcess)
            {
                if (CommunicationState == CommunicationState.Faulted)
                {
                    PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + (Int32)MMCErrors.PROF_SIM_ERROR_COMMUNICATION + ")");
                    return (Int32)MMCErrors.PROF_SIM_ERROR_COMMUNICATION;
                }
            }

            MMC_PROF_SIM_INIT_ST inputConfig = config.GetStruct();
            Int32 retVal = _service.InitService(inputConfig);

            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + retVal + ")");
            return retVal;
        }

        /// <summary>
        /// Unlike Init, reconnects first when the pipe is not open, which starts a new server; a
        /// failed reconnect goes to MMCException.Throw before Init runs.
        /// </summary>
        public Int32 InitEx(MMCProfilerSimulatorConfiguration config)
        {
            PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
            if (ProfilerSimulatorService.UseSeparateProcess)
            {
                if (CommunicationState != CommunicationState.Opened)
                {
                    InitSimulatorService();
                }
            }
            Int32 retVal = Init(config);
            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + retVal + ")");
            return retVal;
        }

        /// <summary>
        /// Does nothing in in-process mode or when the pipe is already open, so calling it
        /// repeatedly does not restart a working server.
        /// </summary>
        public void RunServer()
        {
            PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
            if (!ProfilerSimulatorService.UseSeparateProcess)
            {
                PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name);
                return;
            }
            if (CommunicationState == CommunicationState.Opened)
            {
                PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name);
                return;
            }
            InitSimulatorService();
            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// On the error paths both out values get neutral defaults, false and 0, because an out
        /// parameter must be assigned before returning.
        /// </summary>
        public Int32 Run(Int32 runTo, out bool isProfilerFinished, out uint actualCycleTime)
        {
            PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
            if (_service == null)
            {
                isProfilerFinished = false;
                actualCycleTime = 0;

                PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + (Int32)MMCErrors.PROF_SIM_ERROR_SERVICE_IS_NOT_VALID + ")");
                return (Int32)MMCErrors.PROF_SIM_ERROR_SERVICE_IS_NOT_VALID;
            }

            if (ProfilerSimulatorService.UseSeparateProcess)
            {
                if (CommunicationState == CommunicationState.Faulted)
                {
                    isProfilerFinished = false;
                    actualCycleTime = 0;

                    PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + (Int32)MMCErrors.PROF_SIM_ERROR_COMMUNICATION + ")");
                    return (Int32)MMCErrors.PROF_SIM_ERROR_COMMUNICATION;
                }
            }

            // runTo travels inside the input struct, and the output struct is preset to not
            // finished and zero cycle time, so those values are what the caller sees if the
            // service leaves them unchanged.
            SyreLio.GMAS.EASComponents.MMCLibDotNET.mmc_prof_sim_run_in_st runIn = new SyreLio.GMAS.EASComponents.MMCLibDotNET.mmc_prof_sim_run_in_st();
            runIn.RunTo = runTo;

            SyreLio.GMAS.EASComponents.MMCLibDotNET.mmc_prof_sim_run_out_st runOut = new SyreLio.GMAS.EASComponents.MMCLibDotNET.mmc_prof_sim_run_out_st();
            runOut.ActualCycleTime = 0;
            runOut.RunFinished = false;

            Int32 retVal = _service.RunService(ref runIn, ref runOut);

            // The caller's outputs are copied from runOut after the call, whatever code the
            // service returned.
            isProfilerFinished = runOut.RunFinished;
            actualCycleTime = runOut.ActualCycleTime;

            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + retVal + ")");
            return retVal;
        }

        /// <summary>
        /// Both outputs are null on the error paths; otherwise the service fills them directly and
        /// its code is returned.
        /// </summary>
        public Int32 GetDataRecording(out double[][] recordingData, out double[] endPositions)
        {
            PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
            if (_service == null)
            {
                recordingData = null;
                endPositions = null;

                PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + (Int32)MMCErrors.PROF_SIM_ERROR_SERVICE_IS_NOT_VALID + ")");
                return (Int32)MMCErrors.PROF_SIM_ERROR_SERVICE_IS_NOT_VALID;
            }

            if (ProfilerSimulatorService.UseSeparateProcess)
            {
                if (CommunicationState == CommunicationState.Faulted)
                {
                    recordingData = null;
                    endPositions = null;

                    PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + (Int32)MMCErrors.PROF_SIM_ERROR_COMMUNICATION + ")");
                    return (Int32)MMCErrors.PROF_SIM_ERROR_COMMUNICATION;
                }
            }

            Int32 retVal = _service.GetDataRecordingService(out recordingData, out endPositions);

            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + retVal + ")");
            return retVal;
        }

        /// <summary>
        /// Same guard pattern as Run: the count is 0 whenever the service is missing or the pipe is
        /// faulted.
        /// </summary>
        public Int32 GetActualCycles(out uint puiActualCycles)
        {
            PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
            if (_service == null)
            {
                puiActualCycles = 0;

                PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + (Int32)MMCErrors.PROF_SIM_ERROR_SERVICE_IS_NOT_VALID + ")");
                return (Int32)MMCErrors.PROF_SIM_ERROR_SERVICE_IS_NOT_VALID;
            }

            if (ProfilerSimulatorService.UseSeparateProcess)
            {
                if (CommunicationState == CommunicationState.Faulted)
                {
                    puiActualCycles = 0;

                    PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + (Int32)MMCErrors.PROF_SIM_ERROR_COMMUNICATION + ")");
                    return (Int32)MMCErrors.PROF_SIM_ERROR_COMMUNICATION;
                }
            }

            Int32 retVal = _service.GetActualCyclesService(out puiActualCycles);

            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + retVal + ")");
            return retVal;
        }

        /// <summary>
        /// The count is 0 on the guard paths, so check the return code before trusting a 0 count.
        /// </summary>
        public Int32 GetNumOfPoints(out uint puiNumOfPoints)
        {
            PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
            if (_service == null)
            {
                puiNumOfPoints = 0;

                PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + (Int32)MMCErrors.PROF_SIM_ERROR_SERVICE_IS_NOT_VALID + ")");
                return (Int32)MMCErrors.PROF_SIM_ERROR_SERVICE_IS_NOT_VALID;
            }

            if (ProfilerSimulatorService.UseSeparateProcess)
            {
                if (CommunicationState == CommunicationState.Faulted)
                {
                    puiNumOfPoints = 0;

                    PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + (Int32)MMCErrors.PROF_SIM_ERROR_COMMUNICATION + ")");
                    return (Int32)MMCErrors.PROF_SIM_ERROR_COMMUNICATION;
                }
            }

            Int32 retVal = _service.GetNumOfPointsService(out puiNumOfPoints);

            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + retVal + ")");
            return retVal;
        }

        /// <summary>
        /// The overloads of GetMaxMinVel and GetMaxAC without a size call this to size their result
        /// arrays; 0 on the guard paths.
        /// </summary>
        public Int32 GetNumOfBlends(out uint uiNumOfBlends)
        {
            PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
            if (_service == null)
            {
                uiNumOfBlends = 0;

                PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + (Int32)MMCErrors.PROF_SIM_ERROR_SERVICE_IS_NOT_VALID + ")");
                return (Int32)MMCErrors.PROF_SIM_ERROR_SERVICE_IS_NOT_VALID;
            }

            if (ProfilerSimulatorService.UseSeparateProcess)
            {
                if (CommunicationState == CommunicationState.Faulted)
                {
                    uiNumOfBlends = 0;

                    PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + (Int32)MMCErrors.PROF_SIM_ERROR_COMMUNICATION + ")");
                    return (Int32)MMCErrors.PROF_SIM_ERROR_COMMUNICATION;
                }
            }

            Int32 retVal = _service.GetNumOfBlends(out uiNumOfBlends);

            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + retVal + ")");
            return retVal;
        }

        /// <summary>
        /// On the guard paths both ref structs come back untouched, so only a non-negative code
        /// means structOut holds fresh data.
        /// </summary>
        public Int32 GetDataStatistics(ref mmc_prof_sim_data_statistics_in_st structIn, ref mmc_prof_sim_data_statistics_out_st structOut)
        {
            PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
            if (_service == null)
            {
                PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + (Int32)MMCErrors.PROF_SIM_ERROR_SERVICE_IS_NOT_VALID + ")");
                return (Int32)MMCErrors.PROF_SIM_ERROR_SERVICE_IS_NOT_VALID;
            }

            if (ProfilerSimulatorService.UseSeparateProcess)
            {
                if (CommunicationState == CommunicationState.Faulted)
                {
                    PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + (Int32)MMCErrors.PROF_SIM_ERROR_COMMUNICATION + ")");
                    return (Int32)MMCErrors.PROF_SIM_ERROR_COMMUNICATION;
                }
            }

            Int32 retVal = _service.GetDataStatistics(ref structIn, ref structOut);


            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + retVal + ")");
            return retVal;
        }

        /// <summary>
        /// The caller supplies arrays already sized for size entries; the service may fill them or
        /// replace them, since they pass by ref.
        /// </summary>
        public Int32 GetMaxMinVel(uint size, ref double[] maxVelData, ref double[] minVelData)
        {
            PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
            if (_service == null)
            {
                PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + (Int32)MMCErrors.PROF_SIM_ERROR_SERVICE_IS_NOT_VALID + ")");
                return (Int32)MMCErrors.PROF_SIM_ERROR_SERVICE_IS_NOT_VALID;
            }

            if (ProfilerSimulatorService.UseSeparateProcess)
            {
                if (CommunicationState == CommunicationState.Faulted)
                {
                    PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + (Int32)MMCErrors.PROF_SIM_ERROR_COMMUNICATION + ")");
                    return (Int32)MMCErrors.PROF_SIM_ERROR_COMMUNICATION;
                }
            }

            Int32 retVal = _service.GetMaxMinVel(size, ref maxVelData, ref minVelData);

            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + retVal + ")");
            return retVal;
        }

        /// <summary>
        /// Sizes the arrays from the blend count and then fills them. For example, a count of 4
        /// gives two arrays of 4 filled by the sized overload. A count of 0 returns
        /// NC_BLEND_DOES_NOT_EXIST, and any negative code leaves both outputs null.
        /// </summary>
        public Int32 GetMaxMinVel(out double[] maxVelData, out double[] minVelData)
        {
            PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
            uint uiNumOfBlends;
            Int32 retVal = GetNumOfBlends(out uiNumOfBlends);
            if (retVal < 0)
            {
                maxVelData = null;
                minVelData = null;

                PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + retVal + ")");
                return retVal;
            }

            if (uiNumOfBlends == 0)
            {
                maxVelData = null;
                minVelData = null;

                PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + retVal + ")");
                return (Int32)MMCErrors.NC_BLEND_DOES_NOT_EXIST;
            }

            maxVelData = new double[uiNumOfBlends];
            minVelData = new double[uiNumOfBlends];

            retVal = GetMaxMinVel(uiNumOfBlends, ref maxVelData, ref minVelData);

            // A failed fill discards the arrays so callers never see partly filled data.
            if (retVal < 0)
            {
                maxVelData = null;
                minVelData = null;
            }

            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + retVal + ")");
            return retVal;
        }

        /// <summary>
        /// maxAcData must already hold size entries; on the guard paths it is left as passed.
        /// </summary>
        public Int32 GetMaxAC(uint size, ref double[] maxAcData)
        {
            PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
            if (_service == null)
            {
                PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + (Int32)MMCErrors.PROF_SIM_ERROR_SERVICE_IS_NOT_VALID + ")");
                return (Int32)MMCErrors.PROF_SIM_ERROR_SERVICE_IS_NOT_VALID;
            }

            if (ProfilerSimulatorService.UseSeparateProcess)
            {
                if (CommunicationState == CommunicationState.Faulted)
                {
                    PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + (Int32)MMCErrors.PROF_SIM_ERROR_COMMUNICATION + ")");
                    return (Int32)MMCErrors.PROF_SIM_ERROR_COMMUNICATION;
                }
            }

            Int32 retVal = _service.GetMaxAC(size, ref maxAcData);

            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + retVal + ")");
            return retVal;
        }

        /// <summary>
        /// Same flow as the sized GetMaxMinVel pairing: blend count, zero-count code
        /// NC_BLEND_DOES_NOT_EXIST, an array sized to the count, and null on any negative code.
        /// </summary>
        public Int32 GetMaxAC(out double[] maxAcData)
        {
            PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
            uint uiNumOfBlends;
            Int32 retVal = GetNumOfBlends(out uiNumOfBlends);
            if (retVal < 0)
            {
                maxAcData = null;

                PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + retVal + ")");
                return retVal;
            }

            if (uiNumOfBlends == 0)
            {
                maxAcData = null;

                PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + retVal + ")");
                return (Int32)MMCErrors.NC_BLEND_DOES_NOT_EXIST;
            }

            maxAcData = new double[uiNumOfBlends];

            retVal = GetMaxAC(uiNumOfBlends, ref maxAcData);

            if (retVal < 0)
            {
                maxAcData = null;
            }

            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + retVal + ")");
            return retVal;
        }

        /// <summary>
        /// Pass-through with the usual guards; both ref structs are left unchanged when the service
        /// is missing or the pipe is faulted.
        /// </summary>
        public Int32 GetMaxAcDcDist(ref mmc_prof_sim_max_acdc_dist_in_st structIn, ref mmc_prof_sim_max_acdc_dist_out_st structOut)
        {
            PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);

            if (_service == null)
            {
                PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + (Int32)MMCErrors.PROF_SIM_ERROR_SERVICE_IS_NOT_VALID + ")");
                return (Int32)MMCErrors.PROF_SIM_ERROR_SERVICE_IS_NOT_VALID;
            }

            if (ProfilerSimulatorService.UseSeparateProcess)
            {
                if (CommunicationState == CommunicationState.Faulted)
                {
                    PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + (Int32)MMCErrors.PROF_SIM_ERROR_COMMUNICATION + ")");
                    return (Int32)MMCErrors.PROF_SIM_ERROR_COMMUNICATION;
                }
            }

            Int32 retVal = _service.GetMaxAcDcDist(ref structIn, ref structOut);

            PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name + " (" + retVal + ")");
            return retVal;
        }

        #endregion Public methods

        #endregion
    }
    #endregion
}

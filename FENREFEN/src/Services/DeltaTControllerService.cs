/*
 * Talks to a temperature and heater controller over a serial port and serves both the temperature
 * and heater interfaces from one object. Connect opens the port named in the settings, marks both
 * status objects connected and starts CommLoop. Each loop pass reads three sensors and two heaters
 * into working status objects, publishes them, then runs at most one queued command.
 * Heaters_SetPower never touches the device: it enqueues a closure for a later pass, and readers
 * only ever see published snapshots.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

using NLog;
using TalviRen.Hardware.DeltaT;
using TalviRen.Hardware.Solvavo;

using FENREFEN.Settings.Devices.Controllers;
using FENREFEN.Services.TemperatureService;
using FENREFEN.Services.HeaterService;


namespace FENREFEN.Services
{
    /// <summary>
    /// This class abstracts a standalone Delta-T controller connected via
    /// serial port. It reads the temperature sensors and drives the
    /// mirror heaters.
    /// </summary>

    class DeltaTControllerService : ServiceBase
        , ITemperatureService, IHeaterService
    {
        DeltaT _deltaT;
        Logger _log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Set by Disconnect to ask CommLoop to stop; CommLoop clears it on start and sets
        /// _terminated when it leaves, which Disconnect polls.
        /// </summary>
        bool _terminateRequested = false;
        bool _terminated = false;


        object _statusLocker = new object();
        DeltaTControllerSettings _controllerSettings;
        TempControllerStatus _temperatureStatus;
        HeaterControllerStatus _heaterControllerStatus;

        /// <summary>
        /// FIFO of device commands guarded by _commandQueueLock; nothing here clears it, so
        /// commands queued while disconnected wait for the next loop run.
        /// </summary>
        Queue<System.Action> _commandQueue = new Queue<System.Action>();
        object _commandQueueLock = new object();

        /// <summary>
        /// Only these two roles are accepted by Heaters_SetPower, and indices 0 and 1 are the same
        /// ones ReadHeaters queries.
        /// </summary>
        Dictionary<HeaterRole, int> _heaterRoleToIndex = new Dictionary<HeaterRole, int>()
        {
            { HeaterRole.M1Heater, 0 },
            { HeaterRole.M2Heater, 1 },
        };

        #region Public methods

        public DeltaTControllerService(DeltaTControllerSettings controllerSettings)
        {
            _controllerSettings = controllerSettings;
            _deltaT = new DeltaT();

            _temperatureStatus = new TempControllerStatus(true);
            _temperatureStatus.Publish();

            _heaterControllerStatus = new HeaterControllerStatus(_statusLocker);
            _heaterControllerStatus.Publish();
        }

        #endregion

        #region ITemperature impl

        public TempControllerStatus Temps_GetStatus()
        {
            // Returns the last published snapshot; ReadTempSensors writes into the working object
            // and publishes at the end of each pass.
            return _temperatureStatus.Published;
        }

        #endregion

        #region IHeater impl

        public HeaterControllerStatus Heaters_GetStatus()
        {
            // directly publish whenever heater state changes, rather than 
            // publish here
            return _heaterControllerStatus.Published;
        }

        public void Heaters_SetPower(HeaterRole role, int power0to100)
        {
            int heaterIndex;
            if (!_heaterRoleToIndex.TryGetValue(role, out heaterIndex))
            {
                throw new InvalidOperationException(
                    string.Format("Controller does not support heater role {0}", role));
            }
            _log.Debug("Delta-T setting heater {0} (index {1}) power to {2}%",
                role, heaterIndex, power0to100);
            // Power below 1 turns the heater off and anything else is sent unchanged: M2Heater at
            // 0 queues HeaterOff(1), and at 55 queues HeaterOn(1, 1.0, 55). The call returns
            // before the device is touched.
            if (power0to100 < 1)
            {
                EnqueueCommand(() =>
                {
                    _log.Debug("Delta-T: Send HeaterOff({0})", heaterIndex);
                    _deltaT.HeaterOff(heaterIndex);
                });
            }
            else
            {
                EnqueueCommand(() =>
                {
                    _log.Debug("Delta-T: Send HeaterOn({0}, {1})", heaterIndex, power0to100);
                    _deltaT.HeaterOn(heaterIndex, 1.0, power0to100);
                });
            }
        }

        #endregion

        #region Private methods

        public override void Connect()
        {
            if (IsConnected)
            {
                return;
            }
            else
            {
                try
                {
                    var serialPort = _controllerSettings.SerialPort;
                    _log.Info("Connecting to Delta-T controller via {0}", serialPort.Value);
                    _deltaT.Connect(serialPort);
                    _log.Info("Firmware version: " + _deltaT.GetVersion().ToString());

                    _heaterControllerStatus.IsConnected = true;
                    _temperatureStatus.IsConnected = true;

                    // Statuses are marked connected before the loop starts, so its first publish
                    // already reports connected.
                    StartCommLoop();
                }
                catch (Exception e)
                {
                    // Any failure, including in GetVersion, resets the statuses and closes the
                    // driver, then is reported through OnExceptionOccurred instead of being thrown
                    // to the caller.
                    Disconnect();
                    OnExceptionOccurred(e);
                }
            }
        }

        public override void Disconnect()
        {
            // Statuses are marked disconnected and published first, so readers see the change even
            // while the wait below runs.
            _temperatureStatus.IsConnected = false;
            _temperatureStatus.Publish();
            _heaterControllerStatus.IsConnected = false;
            _heaterControllerStatus.Publish();

            if (IsConnected)
            {
                // At most 20 checks 100 ms apart, about 2 s; the driver is disconnected below
                // whether or not the loop has stopped by then.
                _terminateRequested = true;

                // wait until the communcation loop has terminated
                for (int i = 0; i < 20; i++)
                {
                    if (_terminated)
                    {
                        break;
                    }
                    else
                    {
                        Thread.Sleep(100);
                    }
                }
            }

            _deltaT.Disconnect();
        }

        public override bool IsConnected
        {
            get
            {
                return _deltaT.IsConnected;
            }
        }

        public void EnqueueCommand(System.Action command)
        {
            lock (_commandQueueLock)
            {
                _commandQueue.Enqueue(command);
            }
        }

        private void UpdateStatus()
        {
            ReadTempSensors();
            ReadHeaters();

        }

        private void ReadTempSensors()
        {
            // Map Delta T role to FENREFEN role
            var dtRoles = new TempSensorID[] 
            {
                TempSensorID.OutsideAmbient,
                TempSensorID.Mirror,
                TempSensorID.Backplate
            };
            var pwRoles = new TempSensorRole[] 
            {
                TempSensorRole.Ambient,
                TempSensorRole.M2Mirror,
                TempSensorRole.Backplate
            };
            // dtRoles and pwRoles are parallel, so the Mirror sensor is stored as M2Mirror; a
            // reading of exactly -999.0 is not stored, but the status is still published.
            for (int i=0; i < dtRoles.Length; i++)
            {
                double temp = _deltaT.GetTemperatureCelsius((int)dtRoles[i]);
                if (temp != -999.0)
                {
                    var status = _temperatureStatus.Allocate(pwRoles[i]);
                    status.SetValidTemperatureC(temp);
                }
            }
            _temperatureStatus.Publish();
        }

        private void ReadHeaters()
        {
            var m1Status = _heaterControllerStatus.Allocate(HeaterRole.M1Heater);
            var m2Status = _heaterControllerStatus.Allocate(HeaterRole.M2Heater);


            var m1Report = _deltaT.GetHeaterReport(0);
            HeaterReportToStatus(m1Report, m1Status);
            var m2Report = _deltaT.GetHeaterReport(1);
            HeaterReportToStatus(m2Report, m2Status);

            _log.Debug("Delta-T heater status: {0} {1}%, {2} {3}%",
                m1Report.State, m1Report.DutyCyclePercent,
                m2Report.State, m2Report.DutyCyclePercent);
            _heaterControllerStatus.Publish();
        }

        /// <summary>
        /// A heater reported Off gets 0% even if its report carries a nonzero duty cycle, so Off
        /// with 40 becomes 0; any other state copies the duty cycle.
        /// </summary>
        private static void HeaterReportToStatus(DeltaTReport report, HeaterStatus status)
        {
            if (report.State == HeaterState.Off)
            {
                status.PowerPercent = 0;
            }
            else
            {
                status.PowerPercent = report.DutyCyclePercent;
            }
        }

        protected override void CommLoop()
        {
            try
            {
                // init loop timer
                Stopwatch loopTimer = Stopwatch.StartNew();
                // Resetting both flags lets a restarted loop run even though the previous
                // Disconnect left _terminateRequested true.
                _terminated = false;
                _terminateRequested = false;

                while (!_terminateRequested)
                {
                    UpdateStatus();

                    lock (_commandQueueLock)
                    {
                        // Only one command runs per pass, after the status reads, so five queued
                        // commands take five passes to drain.
                        if (_commandQueue.Count > 0)
                        {
                            _log.Debug("Dequeuing Delta-T command (pending={0})",
                                _commandQueue.Count);
                            var command = _commandQueue.Dequeue();
                            // The command runs while the lock is held, so EnqueueCommand callers
                            // block until the device call returns.
                            command();
                        }
                    }

                    #region ILoopPerformance impl

                    // Measures the whole pass, status reads and any command included, since the
                    // timer was last restarted.
                    CommLoopTimeMsec = loopTimer.Elapsed.TotalMilliseconds;
                    CommLoopMsecStats.Add(CommLoopTimeMsec);
                    CommLoopTimeMeanMsec = CommLoopMsecStats.Mean;
                    CommLoopTimeStdDevMsec = CommLoopMsecStats.StdDevP;
                    CommLoopTimeNumSamples = CommLoopMsecStats.NumSamples;

                    loopTimer = Stopwatch.StartNew();

                    #endregion
                }
            }
            catch (Exception e)
            {
                // Set before Disconnect so that Disconnect's wait ends on its first check instead
                // of sleeping on the thread it is waiting for.
                _terminated = true;
                Disconnect();
                OnExceptionOccurred(e);
            }

            _log.Info("{0} thread terminated", GetType().Name);
            _terminated = true;
        }

        #endregion
    }
}

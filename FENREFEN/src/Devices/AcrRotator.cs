/*
 * Drives one rotator axis on a shared ACR motion controller, addressed by its EPL node number.
 * Each motion command and query is wrapped in a lambda and queued on the app-wide controller
 * service, so the call returns at once and the work runs later on the service's side. When no
 * service exists, these calls return without doing anything. RequestStatusUpdate queues a poll
 * that builds a fresh status, and GetStatus hands out a copy of the last one built. Goto IDs link
 * the two: GotoMechPos returns an ID that later appears as LastGotoID once the queued move has
 * been sent.
 */
using NLog;
using FENREFEN.Services;
using TalviRen;
using TalviRen.Hardware.Seldelio;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace FENREFEN.Devices
{
    class AcrRotator : IBasicRotator
    {
        private readonly int _eplNode;
        private Logger _logger;
        /// <summary>
        /// Runs from the moment a status poll is queued until that poll finishes;
        /// RequestStatusUpdate checks it so polls do not stack up in the queue.
        /// </summary>
        private Stopwatch _timeSinceStatsUpdateRequested = new Stopwatch();
        private string _lastErrorMessage = null;
        private bool _wasEnabled = false;
        private bool _hasDriveErrors = false;

        /// <summary>
        /// Each finished poll replaces this whole object rather than editing it in place, so
        /// GetStatus never copies a half-built status.
        /// </summary>
        private BasicRotatorStatus _latestStatus = new BasicRotatorStatus();
        /// <summary>
        /// Stamped into each polled status and then incremented, so the first status carries 0, the
        /// next 1, and so on; it is read and changed only under _idLock.
        /// </summary>
        private long _statusId = 0;

        /// <summary>
        /// _pendingGotoId is bumped on the caller's thread when a goto is requested, while
        /// _lastPerformedGotoId is set on the controller side after that goto's JogAbs was issued;
        /// _idLock guards both.
        /// </summary>
        private long _pendingGotoId = 0;
        private long _lastPerformedGotoId = 0;
        private object _idLock = new object();



        /// <summary>
        /// Used for both acceleration and deceleration of gotos and jogs, always with jerk 0.
        /// </summary>
        private int AccelDegsPerSecSqr = 20;

        public double MaxJogVelocityDegsPerSec { get; private set; } = 10;

        public AcrRotator(int eplNode)
        {
            _eplNode = eplNode;
            _logger = LogManager.GetLogger("FENREFEN.AcrRotator");
        }

        public string Name
        {
            get
            {
                return "ACR Rotator";
            }
        }

        /// <summary>
        /// Returns a shallow MemberwiseClone: scalar fields are copied, but the Errors list is
        /// shared with the stored status.
        /// </summary>
        public BasicRotatorStatus GetStatus()
        {
            if (!IsConnected)
            {
                return BasicRotatorStatus.Disconnected();
            }

            return _latestStatus.Clone();
        }

        public bool HasOwnConnection
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Only resets the enable tracking, so the first poll after connecting cannot see an
        /// enabled-to-disabled edge and will not trigger an automatic re-enable. The controller
        /// connection itself belongs to the service, which is why HasOwnConnection is false.
        /// </summary>
        public void Connect()
        {
            _wasEnabled = false;
        }

        public void Disconnect()
        {
        }

        private bool IsConnected 
        {
            get
            {
                if (App.AcrControllerService.Exists(out AcrControllerService service))
                {
                    return service.IsConnected;
                }

                return false;
            }
        }

        public void EnableDisableDrive(bool enable)
        {
            if (!App.AcrControllerService.Exists(out AcrControllerService service))
            {
                return;
            }

            _logger.Info($"Set rotator (axis {_eplNode}) enabled = {enable}");

            if (enable)
            {
                service.EnqueueCommand(controller => 
                    {
                        controller.ResetAndEnableDrive(_eplNode); 
                    });
            }
            else
            {
                service.EnqueueCommand(controller => 
                    {
                        controller.StopAndDisableDrive(_eplNode); 
                    });
            }
        }


        /// <summary>
        /// The ID is taken before checking for a service, so a call made with no service still uses
        /// up an ID that never shows up as LastGotoID. In the queued command,
        /// SyncJogCoordinatesForStoppedAxis runs first, then velocity and ramps are set, then the
        /// absolute move starts. Only after JogAbs returns is the ID recorded as performed.
        /// </summary>
        public long GotoMechPos(double posDegs)
        {
            long thisGotoId;
            _logger.Trace($"GotoMechPos({posDegs})");
            lock(_idLock)
            {
                _pendingGotoId++;
                thisGotoId = _pendingGotoId;
            }


            if (!App.AcrControllerService.Exists(out AcrControllerService service))
            {
                return thisGotoId;
            }

            service.EnqueueCommand(controller =>
            {
                controller.SyncJogCoordinatesForStoppedAxis(_eplNode);

                controller.SetJogParams(
                    _eplNode,
                    absoluteVelocity: MaxJogVelocityDegsPerSec,
                    acceleration: AccelDegsPerSecSqr,
                    deceleration: AccelDegsPerSecSqr,
                    jerk: 0);

                controller.JogAbs(_eplNode, posDegs);

                // The ID is recorded inside the lambda, so a status polled before this command
                // runs still reports the previous goto. Example: a caller issues gotos 4 and 5,
                // and a poll runs between their commands; that status reports LastGotoID 4.
                lock(_idLock)
                {
                    _lastPerformedGotoId = thisGotoId;
                }                
            });

            return thisGotoId;
        }

        public void Stop()
        {
            if (!App.AcrControllerService.Exists(out AcrControllerService service))
            {
                return;
            }

            service.EnqueueCommand(controller =>
            {
                controller.JogOff(_eplNode);
            });
        }

        public void FindHome()
        { }

        /// <summary>
        /// degsPerSec is passed through unchanged as the jog velocity, sign included, and it is not
        /// limited by MaxJogVelocityDegsPerSec as gotos are.
        /// </summary>
        public void Jog(double degsPerSec)
        {
            if (!App.AcrControllerService.Exists(out AcrControllerService service))
            {
                return;
            }

            service.EnqueueCommand(controller =>
            {
                controller.Jog(
                    _eplNode,
                    degsPerSec,
                    AccelDegsPerSecSqr,
                    AccelDegsPerSecSqr,
                    jerk: 0);
            });
        }

        /// <summary>
        /// Drops the request while an earlier poll is still marked running and the Seconds
        /// component of its elapsed time is under 5. A finished poll stops the stopwatch, so the
        /// next request goes straight through.
        /// </summary>
        public void RequestStatusUpdate()
        {
            if (!App.AcrControllerService.Exists(out AcrControllerService service))
            {
                return;
            }

            if (_timeSinceStatsUpdateRequested.IsRunning && _timeSinceStatsUpdateRequested.Elapsed.Seconds < 5)
            {
                return;
            }

            _timeSinceStatsUpdateRequested = Stopwatch.StartNew();

            service.EnqueueCommand(controller =>
            {
                // Values come back in the order requested: actual position first, then the
                // position scale factor.
                double[] nums = controller.GetParams(
                    new int[] {
                        AcrParameter.ActualPosition(_eplNode),
                        AcrParameter.PositionScaleFactor(_eplNode),
                });
                double pos = nums[0];
                double posScaleFactor = nums[1];

                // Bits also come back in request order: drive enable, jog active, kill-all-motion
                // request, fault latched.
                bool[] flags = controller.GetBits(
                    new int[] {
                        AcrBit.PhysicalDriveEnableState(_eplNode),
                        AcrBit.JogActive(_eplNode),
                        AcrBit.KillAllMotionRequest(_eplNode),
                        AcrBit.DriveFaultLatched(_eplNode),
                });
                bool enabled = flags[0];
                bool isMoving = flags[1];
                bool kamr = flags[2];
                bool faultLatched = flags[3];

                // Converts the fraction to percent; for example, 0.25 becomes 25.
                double outPct = 100.0 * controller.GetOutputLevelAsFractionOfReferenceCurrent(_eplNode);

                bool isCompax3 = true;
                controller.GetCompax3DriveErrors(_eplNode, isCompax3, out bool rotatorHasErrors, out string[] errorArray);

                var status = BasicRotatorStatus.Connected();
                status.IsPositionInitialized = true;
                status.IsEnabled = enabled;
                // StatusID and LastGotoID are taken together under the lock, so they reflect the
                // goto bookkeeping at a single moment.
                lock (_idLock)
                {
                    status.StatusID = _statusId;
                    _statusId++;

                    status.LastGotoID = _lastPerformedGotoId;
                }
                
                // Raw position divided by the axis scale factor; for example, 9000 with a factor
                // of 100 gives 90.
                status.Position = pos / posScaleFactor;
                status.OutputSignal = outPct;
                status.IsMoving = isMoving;

                if (rotatorHasErrors)
                {
                    status.Errors.AddRange(errorArray);
                }

                // Only an enabled-to-disabled edge enters this block; _wasEnabled is updated below
                // after every poll.
                if (_wasEnabled && !enabled)
                {
                    string was = _wasEnabled ? "Enabled" : "Disabled";
                    string now = enabled ? "Enabled" : "Disabled";
                    _logger.Info($"Rotator (EPL node {_eplNode}) went from {was} to {now} (KAMR: {kamr}, Fault latched: {faultLatched}, C3Error: {StringUtil.ArrayToString(errorArray)}");

                    // An automatic re-enable happens only when the drive dropped out with a
                    // latched fault while the Compax3 error query reported no errors.
                    if (!enabled && !rotatorHasErrors && faultLatched)
                    {
                        // -1 marks a diagnostic that could not be read. The reads stop at the
                        // first exception, so every value after the failing read stays -1.
                        object r1Control = -1;
                        object r1Status = -1;
                        int r1Error = -1;
                        object r2Control = -1;
                        object r2Status = -1;
                        int r2Error = -1;
                        try
                        {
                            r1Error = controller.GetCompax3ErrorCode(2);
                            r2Error = controller.GetCompax3ErrorCode(3);
                            r1Control = controller.GetCompax3Value(3, Compax3Parameter.ControlWord1);
                            r1Status = controller.GetCompax3Value(3, Compax3Parameter.StatusWord1);
                            r2Control = controller.GetCompax3Value(4, Compax3Parameter.ControlWord1);
                            r2Status = controller.GetCompax3Value(4, Compax3Parameter.StatusWord1);
                        }
                        catch (Exception)
                        {
                        }

                        // The user notification carries the diagnostics; the drive is then reset
                        // and re-enabled within the same queued command.
                        TalviRen.Notification.Info($"Re-enabling Rotator (EPL node {_eplNode}) after servo control was unexpectedly disabled." + Environment.NewLine +
                                $"ZenbeTro Instruments is investigating the cause of this issue." + Environment.NewLine +
                                $"Details:" + Environment.NewLine +
                                $" R1Control: {r1Control}" + Environment.NewLine +
                                $" R1Status: {r1Status}" + Environment.NewLine +
                                $" R1Error: {r1Error}" + Environment.NewLine +
                                $" R2Control: {r2Control}" + Environment.NewLine +
                                $" R2Status: {r2Status}" + Environment.NewLine +
                                $" R2Error: {r2Error}" + Environment.NewLine +
                                "Sending this information to ZenbeTro Instruments will help us understand this problem and find a better solution.");

                        controller.ResetAndEnableDrive(_eplNode);
                    }
                }
                _wasEnabled = enabled;

                // Notifies only on the edge from no errors to errors, so an error that persists is
                // not reported again on every poll.
                if (!_hasDriveErrors && rotatorHasErrors)
                {
                    string errors = string.Join(", ", errorArray);
                    TalviRen.Notification.Error($"Rotator error (EPL node {_eplNode}): {errors}");
                }
                _hasDriveErrors = rotatorHasErrors;
                    
                // Publishing the new status and stopping the stopwatch come last, which lets the
                // next request through.
                _latestStatus = status;
                _timeSinceStatsUpdateRequested.Stop();
            });
        }
    }
}

/*
 * Holds the status records that rotators and focusers report, plus a focuser driven through the
 * shared ACR controller service. The status classes are plain field bags copied with a shallow
 * MemberwiseClone. AcrFocuser queues its motion commands on the service and reads position and
 * enable state on every poll. It spreads the slower drive diagnostics over a five-step cycle and
 * keeps their last values in fields between polls. GetStatus returns a copy of the last status a
 * poll produced.
 */
using FENREFEN.Services;
using TalviRen;
using TalviRen.Hardware.Seldelio;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace FENREFEN.Devices
{
    class FocuserStatus
    {
        public bool Exists;
        public bool IsConnected;
        public double Position;
        public bool IsMoving;

        /// <summary>
        /// A shallow copy is a full copy here because every field is a value type.
        /// </summary>
        public FocuserStatus Clone()
        {
            return (FocuserStatus)MemberwiseClone();
        }
    }

    class BasicRotatorStatus
    {
        public bool IsConnected;
        public bool IsPositionInitialized;
        public bool IsEnabled;
        public double Position;
        public bool IsMoving;


        public bool CanHome;

        public double OutputSignal;

        // New for Compax-based rotators.
        public bool HasOwnConnection = false;

        public long StatusID = 0;           // used for other devices to detect when a new
                                            // status update has arrived.
        public long LastGotoID = 0;         // Returns the goto ID the last time GOTO was performed.
        public List<string> Errors = new List<string>();    // Any hardware errors which will prevent rotator operation.
        /// <summary>
        /// Derived from Errors, so adding an entry to the list is enough to flag an error.
        /// </summary>
        public bool HasErrors { get { return Errors.Count > 0; } }

        public MotionControllerAxis MCAxis = null;
        public bool HasMCAxis { get { return MCAxis != null; } }

        /// <summary>
        /// Shallow copy: the clone shares the Errors list and MCAxis with the original.
        /// </summary>
        public BasicRotatorStatus Clone()
        {
            return (BasicRotatorStatus)MemberwiseClone();
        }

        /// <summary>
        /// Produces the same object as Disconnected; both differ from Connected only in
        /// IsConnected.
        /// </summary>
        public static BasicRotatorStatus DoesNotExist()
        {
            return new BasicRotatorStatus
            {
                IsConnected = false,
            };
        }

        public static BasicRotatorStatus Disconnected()
        {
            return new BasicRotatorStatus
            {
                IsConnected = false,
            };
        }

        public static BasicRotatorStatus Connected()
        {
            return new BasicRotatorStatus
            {
                IsConnected = true,
            };
        }
    }

    /// <summary>Results from GetStatus() or similar.</summary>
    class BasicFocuserStatus
    {
        public double Position;
        public bool IsEnabled;
        public string ErrorMessage;
        public double OutputSignal;
        public bool IsJogging;
        public bool IsGotoInProgress;
        public double? TipPosition;
        public double? TiltPosition;

        public BasicFocuserStatus Clone()
        {
            return (BasicFocuserStatus)MemberwiseClone();
        }
    }

    class AcrFocuser : IBasicFocuser
    {
        int _eplNode;

        NLog.Logger _logger;

        double _finalOutputSignal;
        bool _wasEnabled;
        /// <summary>
        /// Runs while a queued status poll is pending; RequestStatusUpdate checks it to avoid
        /// piling up polls.
        /// </summary>
        private Stopwatch _timeSinceStatsUpdateRequested = new Stopwatch();
        /// <summary>
        /// Selects which diagnostic query the next poll makes, cycling through 0 to 4.
        /// </summary>
        int _updateIteration = 0;
        /// <summary>
        /// The drive error word and both status words are cached across polls and combined when the
        /// cycle reaches step 2.
        /// </summary>
        int _driveErrorFlags = 0;
        int _driveStatus1Flags = 0; 
        int _driveStatus2Flags = 0; 
        bool _latchedExcessPositionError = false;

        /// <summary>
        /// The last reported error text. New text raises a notification; repeated text does not.
        /// </summary>
        string _lastErrorMessage = null;

        BasicFocuserStatus _latestStatus = new BasicFocuserStatus();

        public AcrFocuser(int eplNode)
        {
            _eplNode = eplNode;
            _logger = NLog.LogManager.GetLogger("FENREFEN.AcrFocuser");
        }

        /// <summary>
        /// Before the first poll finishes, this returns a copy of an all-default status.
        /// </summary>
        public BasicFocuserStatus GetStatus()
        {
            return _latestStatus.Clone();
        }

        public bool HasOwnConnection
        {
            get
            {
                return false;
            }
        }

        public string Name
        {
            get
            {
                return "WELVARIA Focuser";
            }
        }


        public void Connect()
        {
        }

        public void Disconnect()
        {
        }

        public bool IsConnected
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

            _logger.Info($"Set focuser (axis {_eplNode}) enabled = {enable}");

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

        /// <summary>Goto the specified position.</summary>
        public void Goto(double  pos)
        {
            // Sets jog velocity and ramps from the service's focuser settings, syncs jog
            // coordinates, then starts the absolute move to pos, all in one queued command.
            if (!App.AcrControllerService.Exists(out AcrControllerService acr))
            {
                return;
            }

            acr.EnqueueCommand(controller =>
            {
                controller.SetJogParams(
                    _eplNode,
                    absoluteVelocity: acr.FocuserVelMicronsPerSec,
                    acceleration: acr.FocuserAccelMicronsPerSecSqr,
                    deceleration: acr.FocuserAccelMicronsPerSecSqr,
                    jerk: 0);

                controller.SyncJogCoordinatesForStoppedAxis(_eplNode);

                controller.JogAbs(_eplNode, pos);
            });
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
        {
            if (!App.AcrControllerService.Exists(out AcrControllerService service))
            {
                return;
            }
        }

        /// <summary>
        /// Only the sign of direction matters. Any value at or above 0, including 0, jogs positive
        /// at the service's focuser velocity, and a negative value jogs negative; for example, -0.3
        /// jogs at -FocuserVelMicronsPerSec.
        /// </summary>
        public void Jog(double direction)
        {
            if (!App.AcrControllerService.Exists(out AcrControllerService acr))
            {
                return;
            }

            if (direction >= 0)
            {
                direction = 1.0;
            }
            else
            {
                direction = -1.0;
            }

            acr.EnqueueCommand(controller =>
            {
                controller.Jog(
                    _eplNode,
                    direction*acr.FocuserVelMicronsPerSec,
                    acr.FocuserAccelMicronsPerSecSqr,
                    acr.FocuserAccelMicronsPerSecSqr,
                    jerk: 0);
            });
        }

        public void RequestStatusUpdate()
        {
            // While the previous poll is still running and the Seconds part of its elapsed time is
            // under 5, the request is dropped.
            if (_timeSinceStatsUpdateRequested.IsRunning && _timeSinceStatsUpdateRequested.Elapsed.Seconds < 5)
            {
                return;
            }

            _timeSinceStatsUpdateRequested = Stopwatch.StartNew();

            // The counter advances before the service check, so a call made with no service still
            // moves the cycle along. Successive polls get steps 0, 1, 2, 3, 4, 0, and so on: after
            // step 4 the counter reaches 5 and is reset to 0.
            int axis = _eplNode;
            int thisIteration = _updateIteration;
            _updateIteration++;
            if(_updateIteration > 4)
            {
                _updateIteration = 0;
            }

            if (!App.AcrControllerService.Exists(out AcrControllerService service))
            {
                return;
            }

            service.EnqueueCommand(controller =>
            {
                // Cycle through the relatively heavier-weight queries (to save bandwidth),
                // checking a couple sets of parameters each time this runs.
                double[] posAndScale = controller.GetParams(
                    new int[] {
                        AcrParameter.ActualPosition(axis),
                        AcrParameter.PositionScaleFactor(axis)
                    }
                );

                bool[] bits = controller.GetBits(
                    new int[] {
                        AcrBit.PhysicalDriveEnableState(axis),
                        AcrBit.LatchedExcessPositionError(axis),
                        AcrBit.JogActive(axis),
                    }
                );
                
                // A new status object is built on each poll; the cached output and error values
                // are copied into it at the end.
                var newStatus = new BasicFocuserStatus();
                newStatus.Position = posAndScale[0] / posAndScale[1];
                newStatus.IsEnabled = bits[0];
                // The excess-position-error bit is read on every poll but only acted on at step 2.
                _latchedExcessPositionError = bits[1];
                newStatus.IsJogging = bits[2];

                // Logs every enable change in either direction. Because _wasEnabled starts false,
                // the first poll logs a change if the drive is already enabled.
                if (_wasEnabled != newStatus.IsEnabled)
                {
                    string was = _wasEnabled ? "Enabled" : "Disabled";
                    string now = newStatus.IsEnabled ? "Enabled" : "Disabled";
                    _logger.Info($"Focuser (axis{axis}) went from {was} to {now}");
                }
                _wasEnabled = newStatus.IsEnabled;

                // Steps 0 and 1 only store flag words. Step 2 reads the last word and builds the
                // error list from all three, so the list can mix values from three consecutive
                // polls. Step 4 makes no extra query.
                if (thisIteration == 0)
                {                    
                    _driveErrorFlags = controller.GetAriesDriveErrorFlags(axis);
                }
                else if (thisIteration == 1)
                {                    
                    _driveStatus1Flags = controller.GetAriesDriveStatus1Flags(axis);
                }
                else if (thisIteration == 2)
                {
                    _driveStatus2Flags = controller.GetAriesDriveStatus2Flags(axis);

                    string[] errorArr = AriesAcrErrors.GetErrors(
                        axis,
                        driveErrorFlags: _driveErrorFlags,
                        driveStatus1Flags: _driveStatus1Flags,
                        driveStatus2Flags: _driveStatus2Flags);

                    string errorString = null;
                    // An excess position error takes precedence over the drive error list; drive
                    // errors are joined with "; ".
                    if(_latchedExcessPositionError)
                    {
                        errorString = "Excess position error";
                    }
                    else if(errorArr.Length > 0)
                    {
                        errorString = string.Join("; ", errorArr);
                    }

                    // Notifies on a change to a non-null message. Clearing to null is silent, and
                    // the same error appearing again after a clear notifies anew.
                    if(errorString != _lastErrorMessage && errorString != null)
                    {
                        string message = $"Focuser error (axis {axis}): {errorString}";
                        _logger.Error(message);
                        TalviRen.Notification.Error(message, "");
                    }
                    _lastErrorMessage = errorString;
                }
                else if (thisIteration == 3)
                {
                    // The output level is refreshed only at step 3; other steps reuse the cached
                    // value.
                    _finalOutputSignal = controller.GetFinalOutputLevel(axis);
                }
                _timeSinceStatsUpdateRequested.Stop();

                newStatus.OutputSignal = _finalOutputSignal;
                newStatus.ErrorMessage = _lastErrorMessage;

                _latestStatus = newStatus;
            });
        }
    }
}

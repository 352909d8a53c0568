/*
 * Homes one motor axis on an Elmo drive as a coroutine. It first checks that the motor is enabled
 * and in control mode 5. Unless HomeWithoutRegionSensor is set, it then moves until the selected
 * region-sensor input changes level. Next it arms the drive's home capture through HM[] with
 * SetMotorTicks and moves toward the index mark until the capture completes. Each poll loop sends
 * a batch of queries through the session (ClearRequests, Add*Request, SendReceiveThrow) and yields
 * once per pass. Progress goes out through ReportStatus and the outcome through State and
 * ErrorMessage, and each failure the loops detect goes through AbortWithError.
 * ElmoHomingScriptSettings mirrors most of the script's tuning fields as a separate plain object.
 */
using System;
using System.Collections;
using System.Diagnostics;
using NLog;
using TalviRen.Hardware.Solvavo;
using TalviRen.Scripting;

namespace TalviRen.Hardware.Elmo {
    /// <summary>
    /// Its fields match the same-named public fields on ElmoHomingScript, which keeps its own
    /// copies with the same defaults; RegionSensorIgnoreHardstopSeconds exists only on the script.
    /// </summary>
    public class ElmoHomingScriptSettings {
        //!
        //! This is the actual position of the motor encoder after going to the index mark,
        //! which is at index mark + 180 degrees.
        //!
        //! Ex: if you are N ticks past the index mark, then you are (SET_MOTOR_TICKS - N) ticks
        //! from the home position.
        //!
        public int SetMotorTicks = 0;    

        public double VelDegsPerSec = 10;
        public double AccelDegsPerSecSqr = 10;

        public bool RegionSensorMovePositiveIfInput1High = true;
        public double RegionSensorPositiveSearchDistDegs = 350;
        public double RegionSensorNegativeSearchDistDegs = 350;
        public double RegionSensorSearchTimeoutSec = 60;

        public bool RegionSensorMovePositiveToIndexMark = true;

        public double IndexMarkSearchTimeoutSec = 60;
        public double IndexMarkSearchDistDegs = 30;

        public bool UseInput2RegionSensor = false;

        public bool HomeWithoutRegionSensor = false;
        public bool HomeWithoutRegionSensorInitialDirectionPositive = true;
        public double HomeWithoutRegionSensorDegsPerSec = 3;
    }

    /// <summary>
    /// State goes from NotRunning to Starting, then to MovingToRegionSensor (skipped when homing
    /// without the sensor), then to MovingToIndexMark, and ends at Succeeded, Failed or Cancelled.
    /// </summary>
    public class ElmoHomingScript : YieldScript {
        /// <summary>
        /// Receives every progress and error line; Report does not raise it when nothing has
        /// subscribed.
        /// </summary>
        public event Action<string> ReportStatus;

        /// <summary>
        /// Assigned once in the constructor and used for every drive command and query.
        /// </summary>
        ElmoCommSession _elmo;
        
        /// <summary>
        /// Encoder ticks per motor revolution, read from CA[18] at the start of Main; the
        /// degree/tick conversions give meaningless results until then.
        /// </summary>
        int _ticksPerRev;

        /// <summary>
        /// Speed for both search moves; when homing without the region sensor, the lower of this
        /// and HomeWithoutRegionSensorDegsPerSec is used instead.
        /// </summary>
        public double VelDegsPerSec = 10;
        /// <summary>
        /// Converted with the same degree-to-tick factor as positions and written to AC, DC and SD
        /// alike.
        /// </summary>
        public double AccelDegsPerSecSqr = 10;

        /// <summary>
        /// Chooses the first search direction: when the selected input's starting level equals this
        /// flag the move is positive, otherwise negative; it is compared with input 2 when
        /// UseInput2RegionSensor is set.
        /// </summary>
        public bool RegionSensorMovePositiveIfInput1High = true;
        /// <summary>
        /// Chosen by search direction; the negative distance is applied with a minus sign, so both
        /// are given as positive values.
        /// </summary>
        public double RegionSensorPositiveSearchDistDegs = 350;
        public double RegionSensorNegativeSearchDistDegs = 350;
        /// <summary>
        /// Counted by a Stopwatch started after the first yield that follows BG.
        /// </summary>
        public double RegionSensorSearchTimeoutSec = 60;
        /// <summary>
        /// Hardstop results are ignored for this many seconds from the start of the region-sensor
        /// search, though IsHardstopDetected is still queried on every poll.
        /// </summary>
        public double RegionSensorIgnoreHardstopSeconds = 1.5;

        /// <summary>
        /// Direction of the index-mark search once the region sensor is found; the direction used
        /// for the region search is discarded.
        /// </summary>
        public bool RegionSensorMovePositiveToIndexMark = true;

        /// <summary>
        /// Counted from a Stopwatch started after the first yield that follows the index-search BG.
        /// </summary>
        public double IndexMarkSearchTimeoutSec = 60;
        public double IndexMarkSearchDistDegs = 30;

        /// <summary>
        /// Selects input 2 instead of input 1 as the region sensor; both inputs are read on every
        /// poll.
        /// </summary>
        public bool UseInput2RegionSensor = false;

        /// <summary>
        /// Skips the region-sensor phase: the index search starts from the current position at
        /// reduced speed and may reverse once on a hardstop.
        /// </summary>
        public bool HomeWithoutRegionSensor = false;
        /// <summary>
        /// Sets both the index-search direction and which of the two HomeWithoutRegionSensor_
        /// distances applies.
        /// </summary>
        public bool HomeWithoutRegionSensorInitialDirectionPositive = true;
        public double HomeWithoutRegionSensorDegsPerSec = 3;

        /// <summary>
        /// Written only by Main, AbortWithError and the cancel handler.
        /// </summary>
        public ElmoHomingScriptState State { get; private set; } = ElmoHomingScriptState.NotRunning;
        /// <summary>
        /// Set only by AbortWithError; Main never clears it.
        /// </summary>
        public string ErrorMessage { get; private set; } = null;

        /// <summary>
        /// Index-mark search distances when homing without the region sensor; otherwise
        /// IndexMarkSearchDistDegs is used.
        /// </summary>
        public double HomeWithoutRegionSensor_PositiveSearchDistDegs;
        /// <summary>
        /// Left at 0 like its positive counterpart, the search destination equals the start
        /// position, so the first move past it ends the search.
        /// </summary>
        public double HomeWithoutRegionSensor_NegativeSearchDistDegs;

        /// <summary>
        /// Only stores the session; nothing is sent to the drive until Main runs.
        /// </summary>
        public ElmoHomingScript(ElmoCommSession elmo) {
            _elmo = elmo;
        }

        /// <summary>
        /// Written into HM[2] before home capture is armed, and stored through
        /// ElmoController.SetLastEncoderInitValue on success; the success report names it as the
        /// value the captured position is moved to.
        /// </summary>
        public int SetMotorTicks = 0;

        /// <summary>
        /// Azimuth preset: it searches up to 351 degrees in either direction and moves positive
        /// when input 1 starts low. It goes negative to the index mark. SetMotorTicks,
        /// UseInput2RegionSensor and the HomeWithoutRegionSensor_ values are left unchanged.
        /// </summary>
        public void SetLMountAzimuthDefaultSettings() {
            VelDegsPerSec = 10;
            AccelDegsPerSecSqr = 10;
            RegionSensorMovePositiveIfInput1High = false;
            RegionSensorPositiveSearchDistDegs = 351;
            RegionSensorNegativeSearchDistDegs = 351;
            RegionSensorSearchTimeoutSec = 60;
            RegionSensorMovePositiveToIndexMark = false;
            RegionSensorIgnoreHardstopSeconds = 1.5;
            IndexMarkSearchDistDegs = 70;
            IndexMarkSearchTimeoutSec = 20;
            HomeWithoutRegionSensor = false;
        }
        /// <summary>
        /// Altitude preset: it searches 100 degrees positive or 70 negative and moves positive when
        /// the input starts high. It goes positive to the index mark, with shorter timeouts than
        /// the azimuth preset.
        /// </summary>
        public void SetLMountAltitudeDefaultSettings() {
            VelDegsPerSec = 10;
            AccelDegsPerSecSqr = 10;
            RegionSensorMovePositiveIfInput1High = true;
            RegionSensorPositiveSearchDistDegs = 100;
            RegionSensorNegativeSearchDistDegs = 70;
            RegionSensorSearchTimeoutSec = 20;
            RegionSensorMovePositiveToIndexMark = true;
            RegionSensorIgnoreHardstopSeconds = 1.5;
            IndexMarkSearchDistDegs = 30;
            IndexMarkSearchTimeoutSec = 15;
            HomeWithoutRegionSensor = false;
        }

        void Report(string message) {
            if (ReportStatus != null) {
                ReportStatus(message);
            }
        }

        /// <summary>
        /// Sends ST and clears HM[1], records the message and sets Failed. It does not end the
        /// coroutine, so each caller follows it with yield break. It leaves the motor enabled; the
        /// hardstop paths send MO=0 themselves.
        /// </summary>
        void AbortWithError(string errorMessage) {
            Report("ERROR: " + errorMessage);
            _elmo.SendCommand("ST");
            _elmo.SendCommand("HM[1]=0");
            ErrorMessage = errorMessage;
            State = ElmoHomingScriptState.Failed;
        }
        
        /// <summary>
        /// Uses the position conversion, so 10 deg/s on a 4096-tick axis becomes (int)(10/360*4096)
        /// = 113 ticks/s; one acceleration value goes to AC, DC and SD.
        /// </summary>
        void SetSpeedAndAccel(double speedDegsPerSec, double accelDegsPerSec) {
            int speedTicksPerSec = DegsToTicks(speedDegsPerSec);
            int accelTicksPerSec = DegsToTicks(accelDegsPerSec);
            
            _elmo.SendCommand(string.Format("SP={0}", speedTicksPerSec));
            _elmo.SendCommand(string.Format("AC={0}", accelTicksPerSec));
            _elmo.SendCommand(string.Format("DC={0}", accelTicksPerSec));
            _elmo.SendCommand(string.Format("SD={0}", accelTicksPerSec));
        }

        /// <summary>
        /// Convert motor angular position in degrees to encoder ticks
        /// </summary>
        int DegsToTicks(double degs) {
            // The cast truncates toward zero: 0.1 degs at 4096 ticks/rev is 1.137, giving 1 tick,
            // and -350 degs gives -3982.
            return (int)((degs / 360) * _ticksPerRev);
        }
        /// <summary>
        /// Convert ticks to motor angular position in degrees
        /// </summary>
        double TicksToDegs(int ticks) {
            // Multiplies by 360.0 so the division is done in double: 2048 ticks at 4096 ticks/rev
            // gives 180.0.
            return ((ticks * 360.0) / _ticksPerRev);
        }

        /// <summary>
        /// Returns true at once when the status register shows current limiting. Otherwise it
        /// queries IQ and VE in one batch. It reports a hardstop only when the absolute current
        /// exceeds currentLimitAmps and the absolute velocity error exceeds one degree per second
        /// in ticks.
        /// </summary>
        bool IsHardstopDetected(double currentLimitAmps, ElmoStatusRegister statusRegister) {
            const double HARDSTOP_VEL_ERR_DEGS_PER_SEC = 1;

            //if the motor is in limited-current mode, we certainly are
            //against a hardstop.
            if (statusRegister.IsCurrentLimited) {
                Report("Hardstop detected (motor is in reduced-current mode)");
                return true;
            }

            //otherwise, we should get the amps and velocity error
            _elmo.ClearRequests();

            // ClearRequests above drops the caller's queued requests, so callers must read their
            // own responses before calling this; both loops build statusReg first.
            ElmoRequest ampsReq = _elmo.AddDoubleRequest("IQ");
            ElmoRequest velErrReq = _elmo.AddDoubleRequest("VE");

            _elmo.SendReceiveThrow();
            
            double ampsAbs = Math.Abs(ampsReq.ResponseAsDouble);
            int velErrTicksPerSec = Math.Abs(velErrReq.ResponseAsInt);

            // At 4096 ticks/rev the threshold is (int)(4096/360) = 11 ticks/s, held in a double
            // for the comparison.
            double hardstopVelErrTicks = DegsToTicks(HARDSTOP_VEL_ERR_DEGS_PER_SEC);
            
            if (ampsAbs > currentLimitAmps 
                && velErrTicksPerSec > hardstopVelErrTicks) {
                //if we are in reduced-current mode, or if the amps and velocity error select criteria
                //exceed hardstop thresholds, we are stopped against a hardstop.
                Report(string.Format("Hardstop detected (Current: {0:0.00}A > {1:0.00}A; Velocity error: {2} > {3} counts/sec", ampsAbs, currentLimitAmps, velErrTicksPerSec, hardstopVelErrTicks));
                return true;
            }

            return false;
        }
        
        //the main-sequence script must be a Coroutine, so Yield statements are allowed.
        protected override System.Collections.IEnumerator Main() {
            // Each yield return 0 hands control back to the script runner, and the checks between
            // yields use one batched round trip.
            State = ElmoHomingScriptState.Starting;

            // Registered before any motion command; the handler stops motion, clears HM[1] and
            // sets Cancelled, but does not turn the motor off.
            AddCancelHandler(() => {
                Report("Homing sequence cancelled");
                State = ElmoHomingScriptState.Cancelled;
                _elmo.SendCommand("ST");
                _elmo.SendCommand("HM[1]=0");
            });

            // Must come before every degree/tick conversion below.
            _ticksPerRev = _elmo.GetInt("CA[18]");
            // Used as the current threshold for IsHardstopDetected in both search phases.
            double continuousCurrentAmps = _elmo.GetDouble("CL[1]");
            
            int lastInitValue;
            // Only reported; the earlier init value does not change how homing proceeds.
            bool wasPreviouslyInitialized = ElmoController.GetLastEncoderInitValue(_elmo, out lastInitValue);

            if (wasPreviouslyInitialized) {
                Report(string.Format("Axis had previously been initialized with a value of {0}", lastInitValue));
            } else {
                Report("Axis had not been initialized up to this point");
            }

            // Only 0 aborts; any other value passes, but only exactly 1 turns the motor back on
            // after a mode change.
            int isMotorOn = _elmo.GetInt("SO");

            if (isMotorOn == 0) {
                AbortWithError("Motor must be enabled before finding home");
                yield break;
            }

            // When the mode is not 5, one batch turns the motor off, writes UM=5 and turns the
            // motor on again only if SO read 1.
            int controlMode = _elmo.GetInt("UM");
            if (controlMode != 5) {
                Report(string.Format("Changing to position mode (from UM={0})", controlMode));
                //set the motor to position-control mode.
                _elmo.ClearRequests();
                _elmo.AddCommandRequest("MO=0");
                _elmo.AddCommandRequest("UM=5");
                if (isMotorOn == 1) {
                    _elmo.AddCommandRequest("MO=1");
                }
                _elmo.SendReceiveThrow();
            }

            //stop and reset homing state, if in progress
            _elmo.SendCommand("ST");
            _elmo.SendCommand("HM[1]=0");

            bool findRegionSensor = !HomeWithoutRegionSensor;
            
            // Set by each branch below; its sign drives the index-search distance and the
            // overshoot check.
            int moveDirection = 0;

            if (findRegionSensor) {
                State = ElmoHomingScriptState.MovingToRegionSensor;
                
                //first issue a move and wait for it to move far enough to get out of the region sensor's region.
                //then look for the location where the region sensor bit changes from its current state.
                int inputsBitfield = _elmo.GetInt("IP");
                // Both inputs are decoded from one IP read; UseInput2RegionSensor decides which
                // one counts.
                var inputs = new ElmoInputPortResult(inputsBitfield);
                bool cwRegionSensor = inputs.Input1;
                bool ccwRegionSensor = inputs.Input2;
                Report("Region sensor state: " + HighLow(inputs.Input1) + ", " + HighLow(inputs.Input2));

                int initialPositionTicks = _elmo.GetInt("PX");
                double initialPositionDegs = TicksToDegs(initialPositionTicks);
                Report(string.Format("Starting position: {0:0.00} degs", initialPositionDegs));
                
                // The search ends when the selected input differs from this starting level,
                // whichever way it changes.
                bool originalInputState = UseInput2RegionSensor ? ccwRegionSensor : cwRegionSensor;
                // The direction depends on the region sensor input. Example: if it is low and the
                // flag is false, they match, so the move is positive.
                moveDirection = (originalInputState == RegionSensorMovePositiveIfInput1High) ? 1 : -1;
                SetSpeedAndAccel(VelDegsPerSec, AccelDegsPerSecSqr);
                // Example at 4096 ticks/rev: a negative search of 350 degs is -3982 ticks, so from
                // PX=10000 the absolute target is 6018.
                double searchDistanceDegs = (moveDirection > 0) ? RegionSensorPositiveSearchDistDegs : -RegionSensorNegativeSearchDistDegs;
                
                int searchDistanceTicks = DegsToTicks(searchDistanceDegs);
                // PX is read again as the base of the search; the end target and the movement
                // report both use this value.
                var startPosTicks = _elmo.GetInt("PX");
                var endOfSearchPosTicks = startPosTicks + searchDistanceTicks;
                var searchDirectionStr = searchDistanceDegs < 0 ? "negative" : "positive";
                Report(string.Format("Searching for region sensor. Moving up to {0} degrees in the {1} direction, from {2} toward {3}", Math.Abs(searchDistanceDegs), searchDirectionStr, startPosTicks, endOfSearchPosTicks));
                _elmo.SendCommand(string.Format("PA={0}", endOfSearchPosTicks));
                _elmo.SendCommand("BG");

                // The timeout Stopwatch starts only after this first yield, so it runs from the
                // first resumption after BG.
                yield return 0;

                Stopwatch regionSensorSearchTime = Stopwatch.StartNew();
                
                while (true) {
                    //query: region sensor bit, motor enabled
                    _elmo.ClearRequests();

                    // Status, inputs and position come back in one round trip.
                    ElmoRequest statusRegRequest = _elmo.AddIntRequest("SR");
                    ElmoRequest inputsRequest = _elmo.AddIntRequest("IP");
                    ElmoRequest posRequest = _elmo.AddIntRequest("PX");

                    _elmo.SendReceiveThrow();

                    var statusReg = new ElmoStatusRegister(statusRegRequest.ResponseAsInt);
                    inputs = new ElmoInputPortResult(inputsRequest.ResponseAsInt);
                    var currentPosTicks = posRequest.ResponseAsInt;
                    cwRegionSensor = inputs.Input1;
                    ccwRegionSensor = inputs.Input2;

                    // Checks run in order (motor disabled, timeout, overshoot, hardstop, sensor
                    // change), and the first one that aborts ends the script for that poll.
                    if (!statusReg.MotorEnabled) {
                        AbortWithError("Motor disabled unexpectedly while moving.");
                        yield break;
                    }

                    if (regionSensorSearchTime.Elapsed.TotalSeconds > RegionSensorSearchTimeoutSec) {
                        AbortWithError(string.Format("Timed out after searching for region sensor for {0:0.0} seconds. Current position: {1}", regionSensorSearchTime.Elapsed.TotalSeconds, currentPosTicks));
                        yield break;
                    }

                    //stop if we've gone too far (past the end of the search region).
                    var endOfSearchDistanceThreshold = DegsToTicks(0.1);
                    // Aborts once within 0.1 degree of the target, before the move settles there.
                    // At 4096 ticks/rev that margin is 1 tick, so a negative search to 6018 aborts
                    // once PX drops below 6019.
                    bool hasExceededSearchDistance = (moveDirection < 0 && currentPosTicks < endOfSearchPosTicks + endOfSearchDistanceThreshold)
                                                 || (moveDirection > 0 && currentPosTicks > endOfSearchPosTicks - endOfSearchDistanceThreshold);

                    if (hasExceededSearchDistance) {
                        AbortWithError(string.Format("Region sensor not found after moving {0} degrees.", searchDistanceDegs));
                        yield break;
                    }

                    var isOkToMonitorHardstop = regionSensorSearchTime.Elapsed.TotalSeconds > RegionSensorIgnoreHardstopSeconds;
                    // Calling this after statusReg and the position are taken is fine, because it
                    // clears the session's queued requests.
                    var isHardstopDetected = IsHardstopDetected(continuousCurrentAmps, statusReg);

                    // Unlike the other aborts, this one also turns the motor off after
                    // AbortWithError.
                    if (isOkToMonitorHardstop && isHardstopDetected) {
                        AbortWithError("Possible hardstop detected, or axis is too far out of balance. Please check balance and region sensors.");
                        //for safety's sake, we will turn off the motor if we detect a hardstop.
                        Report("Turning off motor");
                        _elmo.SendCommand("MO=0");
                        yield break;
                    }

                    bool inputState = UseInput2RegionSensor ? ccwRegionSensor : cwRegionSensor;

                    // ST stops the move where the change was seen, and the reported distance runs
                    // from startPosTicks.
                    if (inputState != originalInputState) {
                        _elmo.SendCommand("ST");
                        int totalMovementTicks = currentPosTicks - startPosTicks;
                        double totalMovementDegs = TicksToDegs(totalMovementTicks);
                        Report(string.Format("Found region sensor after moving {0:0.00} degrees", totalMovementDegs));

                        //the motor has now stopped; start up the positioner algorithm to
                        //go to the index mark. Then we are done.
                        break;
                    }

                    yield return 0;
                }

                // Replaces the region-search direction, so the index-search direction comes only
                // from RegionSensorMovePositiveToIndexMark.
                moveDirection = RegionSensorMovePositiveToIndexMark ? 1 : -1;
            }
            else {
                //no region sensor to use
                moveDirection = HomeWithoutRegionSensorInitialDirectionPositive ? 1 : -1;

                //slow the axis way down, if necessary
                var slowVelDegsPerSec = Math.Min(VelDegsPerSec, HomeWithoutRegionSensorDegsPerSec);
                // Only speed is lowered and acceleration keeps AccelDegsPerSecSqr: VelDegsPerSec
                // 10 with HomeWithoutRegionSensorDegsPerSec 3 gives 3 deg/s.
                SetSpeedAndAccel(slowVelDegsPerSec, AccelDegsPerSecSqr);
            }

            // In the region-sensor case, the speed set for the region search stays in effect for
            // the index search.
            State = ElmoHomingScriptState.MovingToIndexMark;

            // The index search starts where the motor came to rest after ST, not where the sensor
            // change was seen.
            int indexMarkSearchBeginPosTicks = _elmo.GetInt("PX");

            var searchDistDegs = IndexMarkSearchDistDegs;
            // The same flag set moveDirection above, so the chosen distance and the direction
            // agree.
            if (HomeWithoutRegionSensor) {
                if (HomeWithoutRegionSensorInitialDirectionPositive) {
                    searchDistDegs = HomeWithoutRegionSensor_PositiveSearchDistDegs;
                }
                else {
                    searchDistDegs = HomeWithoutRegionSensor_NegativeSearchDistDegs;
                }
            }
            
            // The ticks are negated for a negative direction.
            int searchDistTicks = moveDirection * DegsToTicks(searchDistDegs);
            // Example: start 6018, direction -1, 30 degs at 4096 ticks/rev (341 ticks) gives a
            // destination of 5677.
            int searchDestinationTicks = indexMarkSearchBeginPosTicks + searchDistTicks;
            Report(string.Format("Searching for index mark. Moving up to {0} degs, from {1} to {2}", searchDistDegs, indexMarkSearchBeginPosTicks, searchDestinationTicks));

            _elmo.ClearRequests();
            // The HM values are written and HM[1]=1 arms capture before PA and BG in the same
            // batch, so the move starts with capture already armed.
            _elmo.AddRequest(string.Format("HM[2]={0}", SetMotorTicks), ElmoRequest.ResponseType.String);   //low word of set-motor pos
            _elmo.AddRequest("HM[3]=3", ElmoRequest.ResponseType.String);   //high word (always 3)
            _elmo.AddRequest("HM[4]=0", ElmoRequest.ResponseType.String);   //unused
            _elmo.AddRequest("HM[5]=0", ElmoRequest.ResponseType.String);   //unused
            _elmo.AddRequest("HM[1]=1", ElmoRequest.ResponseType.String);   //finally, start homing process
            _elmo.AddRequest(string.Format("PA={0}", searchDestinationTicks), ElmoRequest.ResponseType.String);    //set position target
            _elmo.AddRequest("BG", ElmoRequest.ResponseType.String);    //begin moving
            _elmo.SendReceiveThrow();

            yield return 0;

            int numReversals = 0;
            // No reversal is allowed with the region sensor, and one is allowed without it.
            int maxNumReversals = 0;

            if (HomeWithoutRegionSensor) {
                maxNumReversals = 1;
            }

            // Not started until the first reversal; while numReversals is 0 its value is never
            // read.
            Stopwatch timeSinceReversal = new Stopwatch();
            Stopwatch indexMarkSearchTime = Stopwatch.StartNew();
            
            while (true) {
                //wait for: set-motor position to be captured, motor enabled, max movement not exceeded.
                _elmo.ClearRequests();

                ElmoRequest posRequest = _elmo.AddIntRequest("PX");
                ElmoRequest statusRegRequest = _elmo.AddIntRequest("SR");

                _elmo.SendReceiveThrow();

                var statusReg = new ElmoStatusRegister(statusRegRequest.ResponseAsInt);
                var posTicks = posRequest.ResponseAsInt;

                // Homing counts as done once the status register no longer shows home capture
                // active. This check comes before the failure checks, so a completed capture wins
                // even on a poll where a timeout would also fire.
                if (!statusReg.IsHomeCaptureActive) {
                    //homing completed, so we're done.
                    ElmoController.SetLastEncoderInitValue(_elmo, SetMotorTicks);

                    //the actual position of the last capture
                    var lastCapturePositionTicks = _elmo.GetInt("HM[7]");
                    // The offset is only reported: a capture at 5800 with SetMotorTicks 0 gives
                    // -5800.
                    var encoderOffsetTicks = SetMotorTicks - lastCapturePositionTicks;
                    // Measured from the index-search start, so with the region sensor it is the
                    // distance from where the motor stopped after the sensor change.
                    var actualIndexSearchDistanceTicks = lastCapturePositionTicks - indexMarkSearchBeginPosTicks;
                    var actualIndexSearchDistanceDegs = TicksToDegs(actualIndexSearchDistanceTicks);
                    Report(string.Format("Found home position {0:0.00} degrees away from region sensor.", actualIndexSearchDistanceDegs));

                    Report(string.Format("Offsetting encoder position by {0} ticks, from {1} to {2}", encoderOffsetTicks, lastCapturePositionTicks, SetMotorTicks));
                    Report("HOMING COMPLETE");
                    State = ElmoHomingScriptState.Succeeded;
                    yield break;
                }
                
                if (!statusReg.MotorEnabled) {
                    AbortWithError("Motor disabled unexpectedly while moving.");
                    yield break;
                }

                if (indexMarkSearchTime.Elapsed.TotalSeconds > IndexMarkSearchTimeoutSec) {
                    AbortWithError(string.Format("Timed out after searching for index mark for {0:0.0} seconds. Current position: {1}", indexMarkSearchTime.Elapsed.TotalSeconds, posTicks));
                    yield break;
                }

                // Unlike the region search, there is no 0.1-degree margin here. After a reversal
                // moveDirection keeps its sign, so moving back away from the destination never
                // trips this check and only the timeout limits it.
                bool hasMovedTooFar = (moveDirection > 0 && posTicks > searchDestinationTicks) || (moveDirection < 0 && posTicks < searchDestinationTicks);
                if (hasMovedTooFar) {
                    AbortWithError(string.Format("Did not find index mark after moving {0:0.0} degrees towards {1} ticks", searchDistDegs, posTicks));
                    yield break;
                }

                // For 1000 ms after a reversal, hardstop results are ignored, which gives the
                // reversal move that long before a hardstop can count again.
                var isMovingAwayFromHardstop = numReversals > 0 && timeSinceReversal.ElapsedMilliseconds < 1000;
                var isHardstopDetected = IsHardstopDetected(continuousCurrentAmps, statusReg);

                if (!isMovingAwayFromHardstop && isHardstopDetected) {
                    Report("Detected possible hardstop");
                    numReversals++;
                    // With the region sensor maxNumReversals is 0, so the first hardstop aborts;
                    // without it the second one does.
                    if (numReversals > maxNumReversals) {
                        // After this abort the script ends.
                        AbortWithError("Too many hardstop encounters. Turning motor off");
                        // HM[1]=0 repeats what AbortWithError already sent, then MO=0 turns the
                        // motor off.
                        _elmo.SendCommand("HM[1]=0");
                        _elmo.SendCommand("MO=0");
                        yield break;
                    }
                    else {
                        //try moving in other direction, in case
                        //we were way off base to begin with
                        Report("Reversing direction");
                        _elmo.SendCommand("ST");
                        // A relative move of 5,000,000 ticks opposite to moveDirection. HM[1] is
                        // not cleared here, and the search timeout bounds how long this move runs.
                        _elmo.SendCommand(string.Format("PR={0}", -moveDirection * 5 * 1000 * 1000)); //rel dist: 5 million ticks
                        _elmo.SendCommand("BG");
                        // Restarting the Stopwatch opens the 1000 ms ignore window checked above.
                        timeSinceReversal = Stopwatch.StartNew();
                    }
                }

                yield return 0;
            }
        }

        static string HighLow(bool input) {
            if (input) {
                return "high";
            }
            else {
                return "low";
            }
        }
    }
}

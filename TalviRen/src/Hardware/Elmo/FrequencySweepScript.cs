/*
 * Runs a frequency-response sweep on an Elmo drive and collects one gain/phase sample per
 * measurement into SweepData. Main first backs up the encoder resolution, the ER[2]/ER[3] error
 * limits and the tuning parameters. It then writes wider limits, configures the loops and starts a
 * zero-amplitude sine wave. At each frequency it sets the amplitude, waits a few cycles to settle,
 * records two channels, and reduces them to gain, phase and quality. Stop is registered as the
 * cancel handler and also runs at the normal end, so whatever was backed up gets restored. Main
 * yields between steps so the host script runner can interleave it with other work.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

using TalviRen.ControlSystems;
using TalviRen.Scripting;
using TalviRen.Maths;

namespace TalviRen.Hardware.Elmo
{
    public class FrequencySweepScript : YieldScript
    {
        /// <summary>
        /// Selects which loops SetupLoopTuning turns on. OpenLoop zeroes both KP[2] and KP[3],
        /// VelocityClosedLoop sets the velocity gains and zeroes KP[3], and PositionClosedLoop
        /// additionally writes PositionLoopProportional to KP[3].
        /// </summary>
        public enum ControlModeType
        {
            OpenLoop,
            VelocityClosedLoop,
            PositionClosedLoop
        }

        /// <summary>
        /// With Fixed, FixedCurrentAmps is used for the whole sweep. With RampToVelocity, the
        /// current starts at RampMinCurrentAmps on the first frequency and is multiplied up until
        /// the measured speed passes RampTargetVelDegsPerSec or RampMaxCurrentAmps is reached; that
        /// current is then kept for the remaining points.
        /// </summary>
        public enum CurrentLevelType
        {
            Fixed,
            RampToVelocity
        }

        public event Action<string> ReportStatus;
        public event Action<PlantSample> SampleMeasured;
        public event Action<ElmoTuningParameters> OriginalTuningParametersRetrieved;

        /// <summary>
        /// Main copies this list into a working list, so adaptive sampling never modifies it. Each
        /// planned entry is rounded to three decimals before it is measured, for example 12.34567
        /// becomes 12.346.
        /// </summary>
        public List<double> Frequencies = new List<double>();

        public bool UseAdaptiveSampling = false;
        public bool AdaptiveSamplingDoMultiSweep = false;

        /// <summary>
        /// When set, half the amplitude goes to the base frequency and half to three times that
        /// frequency.
        /// </summary>
        public bool UseDualFreq = false;
        /// <summary>
        /// Skips the wave output, settling delays and recorder polling, and asks the recorder for a
        /// simulated analysis instead. Drive reads and writes outside those steps still take place.
        /// </summary>
        public bool Simulate = false;
        public CurrentLevelType CurrentLevelMethod = CurrentLevelType.Fixed;
        public double FixedCurrentAmps = 1.5;
        public double RampMinCurrentAmps = 0.2;
        public double RampMaxCurrentAmps = 2;
        public double RampGrowthFactor = 1.5;
        public double RampTargetVelDegsPerSec = 5;
        /// <summary>
        /// Stays at -1 until a RampToVelocity search finishes, so HasRampToVelocityCalculatedAmps
        /// (value &gt; 0) reports whether a ramp result exists.
        /// </summary>
        public double RampToVelocityCalculatedAmps { get; private set; } = -1;
        public double MaxAllowedVelocityDegsPerSec = 20;
        public double MaxAllowedPositionDriftDegs = 30;
        public ControlModeType ControlMode = ControlModeType.OpenLoop;
        public bool UseExistingControllerTuning = false;
        public double VelocityLoopProportional = 1e-6;
        public double VelocityLoopIntegral = 1;
        public double VelocityLowPassHz = 0;
        public double PositionLoopProportional = 1;
        public double LowQualityThreshold = 0.85;
        /// <summary>
        /// Extra recordings allowed per point when Quality2 falls below LowQualityThreshold; 0
        /// means a single attempt.
        /// </summary>
        public int LowQualityRetryCount = 0;
        /// <summary>
        /// Only consulted when neither verify mode is set. It chooses between socket current and
        /// total current command as recorder channel 1, the reference for the gain.
        /// </summary>
        public bool MeasureGainRelativeToExcitationCurrentOnly = false;

        public bool VerifyVelocityClosedLoop = false;
        public double VerifyVelocityClosedLoopVelocityDegsPerSec = 1;

        public bool VerifyPositionClosedLoop = false;
        public double VerifyPositionClosedLoopAmplitudeDegs = 0.1;
        /// <summary>
        /// Scales the position amplitude by 1/f², so 10 Hz gets 1% of the base amplitude while 0.5
        /// Hz gets four times it.
        /// </summary>
        public bool VerifyPositionClosedLoopReduceAmplitudeByFreqSquared = true;
        public bool VerifyPositionClosedLoopDisableVelocityFeedForward = false;

        public double CurrentFrequencyHz { get; private set; }
        public int CurrentPointIndex { get; private set; }
        /// <summary>
        /// Counts every stored sample, including low-quality attempts and adaptively inserted
        /// points, so it can exceed Frequencies.Count.
        /// </summary>
        public int NumSampledPoints { get { return SweepData.Samples.Count; } }
        public bool HasRampToVelocityCalculatedAmps { get { return RampToVelocityCalculatedAmps > 0; } }
        public double EstimatedTimeToRunSeconds { get; private set; }
        public double EstimatedTimeRemainingSeconds { get; private set; }

        /// <summary>
        /// Created only in the constructor and never cleared by Main, so running the script again
        /// appends to the same sample set.
        /// </summary>
        public PlantSweep SweepData;

        private ElmoCommSession _elmo;
        private ElmoSignalGenerator _signalGenerator;
        private ElmoRecorder _recorder;

        private void Report(string message)
        {
            ReportStatus?.Invoke(message);
        }

        /// <summary>
        /// The signal generator and recorder are built on the same session, so all three objects
        /// talk to one drive connection.
        /// </summary>
        public FrequencySweepScript(ElmoCommSession elmo)
        {
            _elmo = elmo;
            _signalGenerator = new ElmoSignalGenerator(_elmo);
            _recorder = new ElmoRecorder(_elmo);
            SweepData = new PlantSweep();
        
        }

        /// <summary>
        /// When UseExistingControllerTuning is set with a closed-loop mode, only the position loop
        /// is zeroed (and only for velocity mode) and the existing gains are kept. Otherwise the
        /// listed KV entries are zeroed and the gains are written from this class's fields.
        /// </summary>
        private void SetupLoopTuning()
        {
            // Reset loop parameters to default
            if (UseExistingControllerTuning && ControlMode != ControlModeType.OpenLoop)
            {
                if (ControlMode == ControlModeType.VelocityClosedLoop)
                {
                    _elmo.SetValue("KP[3]", 0);         // disable position loop
                }
                // leave everything else untouched
                return;
            }

            // KV[5] is zeroed here and set back to 1 below only when a low-pass frequency is
            // given, so with VelocityLowPassHz <= 0 it stays 0.
            _elmo.SetValue("KV[5]", 0);
            _elmo.SetValue("KV[10]", 0);
            _elmo.SetValue("KV[15]", 0);
            _elmo.SetValue("KV[20]", 0);
            _elmo.SetValue("KV[35]", 0);
            _elmo.SetValue("KV[40]", 0);

            if (ControlMode == ControlModeType.OpenLoop)
            {
                _elmo.SetValue("KP[2]", 0);     // disable velocity loop
                _elmo.SetValue("KP[3]", 0);     // disable position loop
            }
            else
            {
                // enable velocity loop
                _elmo.SetValue("KP[2]", VelocityLoopProportional);
                _elmo.SetValue("KI[2]", VelocityLoopIntegral);

                // A value of 0 or less leaves KV[1]–KV[4] at whatever the drive already holds.
                if (VelocityLowPassHz > 0)
                {
                    _elmo.SetValue("KV[1]", VelocityLowPassHz);
                    _elmo.SetValue("KV[2]", 0.6);        // filter damping factor
                    _elmo.SetValue("KV[3]", 0);
                    _elmo.SetValue("KV[4]", 0);
                    _elmo.SetValue("KV[5]", 1);
                }

                if (ControlMode == ControlModeType.PositionClosedLoop)
                {
                    // enable position loop
                    _elmo.SetValue("KP[3]", PositionLoopProportional);
                }
                else
                {
                    _elmo.SetValue("KP[3]", 0);     // disable position loop
                }
            }
        }

        /// <summary>
        /// Verify modes change the generator units. VerifyVelocityClosedLoop takes precedence over
        /// VerifyPositionClosedLoop, and if neither is set the units are amps of current.
        /// </summary>
        private void SetupSignalGenerator()
        {
            _signalGenerator.ControlMode = ElmoSignalGenerator.ControlModeType.Position;

            if (VerifyVelocityClosedLoop)
            {
                _signalGenerator.Units = ElmoSignalGenerator.UnitsType.VelocityCountsPerSec;
            }
            else if (VerifyPositionClosedLoop)
            {
                _signalGenerator.Units = ElmoSignalGenerator.UnitsType.PositionCounts;
            }
            else
            {
                _signalGenerator.Units = ElmoSignalGenerator.UnitsType.CurrentAmps;
            }

            // The wave starts with zero amplitude and frequency. The real values arrive per point
            // through SendFrequencyAndAmplitude, so starting the generator produces no motion by
            // itself.
            _signalGenerator.AmplitudeA = 0;
            _signalGenerator.FrequencyA = 0;
            _signalGenerator.AmplitudeB = 0;
            _signalGenerator.FrequencyB = 0;
            _signalGenerator.DCValue = 0;
            _signalGenerator.DCSlope = 0;
            _signalGenerator.Wave = ElmoSignalGenerator.WaveType.Sine;

            if (!Simulate)
            {
                _signalGenerator.SetupAndGenerateWave();
            }
        }

        /// <summary>
        /// The amplitude is in the units chosen by SetupSignalGenerator (amps, counts or counts/s).
        /// In Simulate mode nothing is sent.
        /// </summary>
        private void SendFrequencyAndAmplitude(double freqHz, double amplitude)
        {
            if (!Simulate)
            {
                if (UseDualFreq)
                {
                    // For example, 2 A at 5 Hz becomes 1 A at 5 Hz plus 1 A at 15 Hz.
                    _signalGenerator.ChangeFrequencyAmplitude(freqHz, amplitude / 2,
                        freqHz * 3, amplitude / 2);
                }
                else
                {
                    _signalGenerator.ChangeFrequencyAmplitude(freqHz, amplitude);
                }
            }
        }

        /// <summary>
        /// These flags keep Stop from writing back values that were never read. Main clears them
        /// before reading, so a cancel that comes early restores nothing stale.
        /// </summary>
        private bool _hasTrackingErrorBackups = false;
        private int _backupMaxVelErrorCountsPerSec;
        private int _backupMaxPosErrorCounts;

        private bool _hasTuningParameterBackups = false;
        private ElmoTuningParameters _backupTuningParameters = null;

        /// <summary>
        /// Runs both as the cancel handler and at the end of a full sweep. It stops the wave,
        /// disables the motor and sets UM=5, then restores the error limits and tuning only if they
        /// were captured.
        /// </summary>
        private void Stop()
        {
            Report("Turning off signal generator");
            _signalGenerator.Stop();

            Report("Turning off motor");
            _elmo.SendCommand("MO=0");
            _elmo.SendCommand("UM=5");      // back to torque mode

            if (_hasTrackingErrorBackups)
            {
                Report(string.Format("Restoring ER[2] = {0}", _backupMaxVelErrorCountsPerSec));
                _elmo.SetValue("ER[2]", _backupMaxVelErrorCountsPerSec);
                Report(string.Format("Restoring ER[3] = {0}", _backupMaxPosErrorCounts));
                _elmo.SetValue("ER[3]", _backupMaxPosErrorCounts);
            }

            if (_hasTuningParameterBackups)
            {
                Report("Restoring old tuning parameters");
               
                _backupTuningParameters.SendToController(_elmo);
            }
        }

        /// <summary>
        /// Flow: estimate the time, back up the limits and tuning, widen the limits, set up the
        /// loops and generator, pick the starting amplitude, then loop over the working frequency
        /// list. Each point may be repeated for ramping, low quality or adaptive refinement before
        /// the index advances. Stop is called at the end.
        /// </summary>
        protected override System.Collections.IEnumerator Main()
        {
            EstimatedTimeToRunSeconds = EstimateTotalRunningTimeSec(Frequencies);
            EstimatedTimeRemainingSeconds = EstimatedTimeToRunSeconds;
            _hasTrackingErrorBackups = false;
            _hasTuningParameterBackups = false;

            // Registered before any drive setting is changed, so a cancellation at any later step
            // runs Stop.
            AddCancelHandler(Stop);

            int countsPerRevolution = _elmo.GetInt("CA[18]");       // encoder resolution
            Report(string.Format("Motor has {0} counts per revolution", countsPerRevolution));

            // The original limits are read before new ones are written; reversing this order would
            // back up the sweep's own values.
            _backupMaxVelErrorCountsPerSec = _elmo.GetInt("ER[2]");
            Report(string.Format("Saving velocity error limit ER[2] = {0}", _backupMaxVelErrorCountsPerSec));

            _backupMaxPosErrorCounts = _elmo.GetInt("ER[3]");
            Report(string.Format("Saving position error limit ER[3] = {0}", _backupMaxPosErrorCounts));
            _hasTrackingErrorBackups = true;

            Report("Backing up old tuning parameters...");
            _backupTuningParameters = ElmoTuningParameters.FromController(_elmo);
            _hasTuningParameterBackups = true;
            OriginalTuningParametersRetrieved?.Invoke(_backupTuningParameters);

            Report("Original parameters retrieved from controller: " + _backupTuningParameters.ToGprmSubsetText());

            // Update tracking error limits
            // Prevent motor from tripping when loop tuning is poor or low frequency large amplitude (no chance to prevent following error)
            int newVelErrorLimitCountsPerSec = (int)(MaxAllowedVelocityDegsPerSec / 360 * countsPerRevolution);
            int newPosErrorCounts = (int)(MaxAllowedPositionDriftDegs / 360 * countsPerRevolution);

            Report(string.Format("Setting velocity limit ER[2] = {0}", newVelErrorLimitCountsPerSec));
            _elmo.SetValue("ER[2]", newVelErrorLimitCountsPerSec);
            Report(string.Format("Setting position error limit ER[3] = {0}", newPosErrorCounts));
            _elmo.SetValue("ER[3]", newPosErrorCounts);

            // FF[2] is not among the values Stop restores from the ER backups; it goes back only
            // if the tuning-parameter restore covers it.
            if (VerifyPositionClosedLoop && VerifyPositionClosedLoopDisableVelocityFeedForward)
            {
                Report("Turning off velocity feed-forward term");
                _elmo.SetValue("FF[2]", 0);
            }

            Report("Beginning frequency sweep");
            // This seeds the reference for phase unwrapping. Each new phase is re-ranged into a
            // 360 degree window centred here. The value is updated after each measurement, so every
            // point is unwrapped around the previous phase.
            double lastPhaseShiftDegs = -90;


            // Loop tuning is written before the generator starts, so the wave never runs under the
            // previous gains.
            SetupLoopTuning();
            SetupSignalGenerator();

            // True only while the current ramp is still searching. Once cleared it is never set
            // again in this run.
            bool isDeterminingCurrentLevel = false;
            double excitationAmplitude;
            if (VerifyVelocityClosedLoop)
            {
                // For example, 1 deg/s at 36000 counts/rev is 100 counts/s. The position case uses
                // the same conversion in counts.
                excitationAmplitude = VerifyVelocityClosedLoopVelocityDegsPerSec / (360) * countsPerRevolution;
            }
            else if (VerifyPositionClosedLoop)
            {
                excitationAmplitude = VerifyPositionClosedLoopAmplitudeDegs / (360) * countsPerRevolution;  //start small
            }
            else
            {
                excitationAmplitude = FixedCurrentAmps;
                if (CurrentLevelMethod == CurrentLevelType.RampToVelocity)
                {
                    excitationAmplitude = RampMinCurrentAmps;
                    isDeterminingCurrentLevel = true;
                }
            }

            // This is the working list. Multi-sweep adaptive mode replaces it, which is why the
            // loop bound is read again on each pass.
            List<double> freqs = new List<double>(Frequencies);

            Stopwatch timeToRunSweep = Stopwatch.StartNew(); 
            // -1 means "take the next frequency from freqs[pointIndex]". A non-negative value
            // means a frequency was already chosen, either a ramp retry of the same point or an
            // adaptively inserted point.
            double freqHz = -1;
            int pointIndex = 0;
            while (pointIndex < freqs.Count)
            {
                if (freqHz < 0)
                {
                    freqHz = Math.Round(freqs[pointIndex], 3);
                }

                CurrentPointIndex = pointIndex;
                CurrentFrequencyHz = freqHz;

                int numCyclesBeforeBeginRecording, recorderGap, numRecorderSamples;
                GetEASIIRecorderParametersForFreq(freqHz,
                    out numCyclesBeforeBeginRecording, out recorderGap, out numRecorderSamples);

                double estimatedTimeForThisFreqSec;
                // Re-estimated from the current index each pass. After a multi-sweep restart, the
                // estimate covers only the new list.
                EstimatedTimeRemainingSeconds = EstimateRemainingTimeSeconds(freqs, pointIndex, out estimatedTimeForThisFreqSec);

                Report(string.Format("{0:0.0}s: {1} / {2}: {3} hz ({4:0.0} sec for this, {5:0} sec remaining)",
                    timeToRunSweep.Elapsed.TotalSeconds,
                    pointIndex + 1, freqs.Count,
                    freqHz,
                    estimatedTimeForThisFreqSec,
                    EstimatedTimeRemainingSeconds));

                double excitationScaleFactor = 1;
                // Applied to every send, not stored, so excitationAmplitude keeps its base value
                // between points.
                if (VerifyPositionClosedLoop && VerifyPositionClosedLoopReduceAmplitudeByFreqSquared)
                {
                    excitationScaleFactor = 1 / (freqHz * freqHz);
                }

                SendFrequencyAndAmplitude(freqHz, excitationAmplitude * excitationScaleFactor);

                // recorder records Hz => msec/cycle
                double msecPerCycle = 1000 / freqHz;
                // wait number of msec equal to numCyclesPerRecording
                double settlingTimeMsec = msecPerCycle * numCyclesBeforeBeginRecording;

                if (!Simulate)
                {
                    Delay(settlingTimeMsec);
                }

                // Yields after requesting the delay so the runner can carry it out before
                // recording starts.
                yield return 0;

                bool retryFrequency = false;
                // Runs at most LowQualityRetryCount + 1 recordings at this frequency. Each
                // attempt's sample is stored whatever its quality, and only a pass or a ramp step
                // leaves early.
                for (int retry = 0; retry <= LowQualityRetryCount; retry++)
                {
                    int recorderVariable1;
                    if (VerifyPositionClosedLoop)
                    {
                        recorderVariable1 = ElmoRecorderVariable.Socket4Position;
                    }
                    else if (VerifyVelocityClosedLoop)
                    {
                        recorderVariable1 = ElmoRecorderVariable.Socket4Velocity;
                    }
                    else if (MeasureGainRelativeToExcitationCurrentOnly)
                    {
                        recorderVariable1 = ElmoRecorderVariable.Socket4Current;
                    }
                    else
                    {
                        recorderVariable1 = ElmoRecorderVariable.TotalCurrentCommandAmps;
                    }

                    int recorderVariable2;
                    // Channel 2 is position in position-verify mode and velocity otherwise; its
                    // amplitude feeds maxVelDegsPerSec below.
                    if (VerifyPositionClosedLoop)
                    {
                        recorderVariable2 = ElmoRecorderVariable.Position;
                    }
                    else
                    {
                        recorderVariable2 = ElmoRecorderVariable.Velocity;
                    }

                    int recorderTriggerVariable = -1;
                    if (!Simulate)
                    {
                        _recorder.BeginRecording(recorderVariable1, recorderVariable2,
                            recorderTriggerVariable, recorderGap, numRecorderSamples);
                    }

                    ElmoRecorderStatus lastStatus = ElmoRecorderStatus.NotActive;
                    // Polls the status register about every 100 ms until the recorder reports
                    // completion. A drive fault, current limiting or a disabled motor cancels the
                    // script.
                    while (true)
                    {
                        if (Simulate)
                        {
                            break;
                        }

                        // wait until recording is complete
                        int statusRegisterRaw = _elmo.GetInt("SR");
                        ElmoStatusRegister statusRegister = new ElmoStatusRegister(statusRegisterRaw);

                        // The fault code is read from MF and turned into text by ElmoDriveFault
                        // before Cancel, so the cause appears in the status log.
                        if (statusRegister.FaultOccurred)
                        {
                            Report("*********************************");
                            Report("ERROR: Motor fault occurred. Aborting frequency sweep.");

                            uint code = (uint)_elmo.GetInt("MF");
                            string[] description = ElmoDriveFault.GetDescriptions(code);
                            Report(string.Format("Fault code {0}: {1}", code, string.Join(", ", description)));

                            Report("*********************************");

                            Cancel();
                            yield return 0;
                        }

                        if (statusRegister.IsCurrentLimited)
                        {
                            Report("*********************************");
                            Report("ERROR: Exceeded continuous current level. Aborting frequency sweep.");
                            Report("Try reducing target velocity, reducing fixed current, reducing position amplitude, or improving balance.");
                            Report("*********************************");

                            Cancel();
                            yield return 0;
                        }

                        if (!statusRegister.MotorEnabled)
                        {
                            Report("ERROR: Motor is disabled. Aborting frequency sweep.");
                            Cancel();
                            yield return 0;
                        }

                        ElmoRecorderStatus status = statusRegister.RecorderStatus;
                        if (status == ElmoRecorderStatus.WaitingForTrigger)
                        {
                            // do nothing
                        }
                        else if (status == ElmoRecorderStatus.RecordingInProgress)
                        {
                            // do nothing
                        }
                        else if (status == ElmoRecorderStatus.RecordingComplete)
                        {
                            break;
                        }
                        else if (status == ElmoRecorderStatus.NotActive)
                        {
                            // The recorder was just started, so an inactive status here is treated
                            // as an error rather than waited on.
                            throw new Exception("Recorder should be running, but reported that it was inactive");
                        }
                        else
                        {
                            throw new Exception("Unrecognized recorder status: " + status.ToString());
                        }

                        lastStatus = status;
                        Delay(100);

                        yield return 0;
                    }

                    if (Simulate)
                    {
                        _recorder.GetSimulatedSineWaveAnalysis(freqHz);
                    }
                    else
                    {
                        _recorder.GetSineWaveAnalysis();
                    }

                    // Keeps the phase continuous across points. With the last phase at -90 the
                    // window is -270 to +90, so a measured +100 would map to -260.
                    double phaseShiftDegs = MathUtil.Rerange(_recorder.RelativePhaseShiftDegs,
                        lastPhaseShiftDegs - 180, lastPhaseShiftDegs + 180);
                    lastPhaseShiftDegs = phaseShiftDegs;
                    // Converts counts to degrees, for example Amplitude2 = 1000 at 36000
                    // counts/rev gives 10 degs/sec.
                    double maxVelDegsPerSec = _recorder.Amplitude2 / countsPerRevolution * 360;

                    Report(String.Format("  Gain {0:0.00}, Phase {1:0.00}, MaxVel {2:0.000} degs/sec, Q {3:0.00}, {4:0.00}",
                        _recorder.GainDb, phaseShiftDegs, maxVelDegsPerSec,
                        _recorder.Quality1, _recorder.Quality2));

                    // Three outcomes: the target speed was passed (stop ramping and keep this
                    // sample), the maximum current was already in use (stop and keep), or raise
                    // the current and measure again.
                    if (isDeterminingCurrentLevel)
                    {
                        if (maxVelDegsPerSec > RampTargetVelDegsPerSec)
                        {
                            Report(string.Format("Measured velocity {0:0.00} degs/sec exceeds target velocity {1} at current level {2:0.00}A. Continuing...",
                                maxVelDegsPerSec, RampTargetVelDegsPerSec, excitationAmplitude));
                            isDeterminingCurrentLevel = false;
                        }
                        else if (excitationAmplitude >= RampMaxCurrentAmps)
                        {
                            // exceeded max current, stop
                            Report(string.Format("Reached max current level {0}A. Only reached {1:0.00} degs/sec rather than target {2}",
                                RampMaxCurrentAmps, maxVelDegsPerSec, RampTargetVelDegsPerSec));
                            isDeterminingCurrentLevel = false;
                        }
                        else
                        {
                            // increase current and repeat this frequency
                            excitationAmplitude *= RampGrowthFactor;
                            if (excitationAmplitude > RampMaxCurrentAmps)
                            {
                                excitationAmplitude = RampMaxCurrentAmps;
                            }

                            Report(string.Format("Measured velocity {0:0.00} less than target {1:0.00} degs/sec. Increasing current to {2:0.00}A",
                                maxVelDegsPerSec, RampTargetVelDegsPerSec, excitationAmplitude));

                            // The break comes before the sample is stored, so ramp attempts below
                            // the target never enter SweepData. freqHz stays set, so the outer
                            // loop repeats the same frequency.
                            retryFrequency = true;     // redo this frequency with increased current
                            break;
                        }

                        // Records the current that ended the ramp. Both exit branches reach this
                        // point with the search finished.
                        if (!isDeterminingCurrentLevel)
                        {
                            RampToVelocityCalculatedAmps = excitationAmplitude;
                        }
                    }

                    PlantSample sample = new PlantSample(freqHz, _recorder.GainDb, phaseShiftDegs);
                    sample.Quality = _recorder.Quality2;
                    SampleMeasured?.Invoke(sample);

                    // The list is re-sorted after every addition, so FindUndersampledFrequecies
                    // and any SampleMeasured listener reading SweepData see it in frequency order.
                    SweepData.Samples.Add(sample);
                    SweepData.SortByFrequency();

                    yield return 0;

                    // A low-quality attempt records again at once without a new settling delay. If
                    // the last allowed attempt is still low, the loop just ends and that sample is
                    // kept.
                    if (sample.Quality < LowQualityThreshold)
                    {
                        Report(string.Format("  LOW QUALITY {0:0.00}. RETRY {1}", sample.Quality, retry + 1));
                        yield return 0;
                    }
                    else
                    {
                        if (retry > 0)
                        {
                            Report(string.Format("  PASS {0:0.00}", sample.Quality));
                        }
                        break;
                    }
                }

                // Skips the adaptive and advance logic so pointIndex and freqHz stay unchanged for
                // the ramp retry.
                if (retryFrequency)
                {
                    continue;
                }

                // Recomputed after every sample, because each new sample changes which regions
                // count as undersampled.
                double minFreqSpacingFactor = 1.01;

                // more data will be added every iteration of the loop.
                // to be safe, recalulate the set of undersampled points every iteration.
                // this is slower but avoids some scenarios that would break out iterators for any enhanced for loop.
                List<PlantSample> undersampledFreqs = SweepData.FindUndersampledFrequecies(5, 10, minFreqSpacingFactor);

                // Single-sweep mode measures the first reported undersampled frequency next
                // without advancing pointIndex. This repeats until none remain, and only then does
                // the planned list continue.
                if (UseAdaptiveSampling && !AdaptiveSamplingDoMultiSweep && undersampledFreqs.Count > 0)
                {
                    // mode: insert new sample points as we go
                    // look for undersampled frequency regions and go back to repeat the requested frequency point
                    // do not advance to the next frequency
                    freqHz = undersampledFreqs[0].FreqHz;
                }
                else if (UseAdaptiveSampling && AdaptiveSamplingDoMultiSweep && pointIndex == freqs.Count-1 && undersampledFreqs.Count > 0)
                {
                    // mode: look for undersampled regions at the end of each cycle
                    // restart cycle and insert new set of points
                    // replace list of freqs with new set of points. also reset the frequency index to 0.
                    freqs = new List<double>();
                    foreach (PlantSample undersampledFreq in undersampledFreqs)
                    {
                        freqs.Add(undersampledFreq.FreqHz);
                    }
                    pointIndex = 0;
                    freqHz = -1;
                }
                else
                {
                    // advance to the next frequency according to original intended frequency plan
                    pointIndex++;
                    freqHz = -1;
                }
            }

            // Stop is called here as well as on cancel, so the motor is disabled and the backups
            // are restored on normal completion.
            Stop();
            timeToRunSweep.Stop();

            Report(string.Format("Done in {0:0} seconds", timeToRunSweep.Elapsed.TotalSeconds));
        }

        // the below function uses "adhoc" because it's not the same magic set of parameters used as the sweep profile. 
        private static void GetAdHocRecorderParametersForFreq(double freq, out int numSamples,
            out int samplingTimeRaw)
        {
            // Maps frequency bands to a sampling time in milliseconds, always with 500 samples.
            // For example, 50 Hz falls in the 20–100 band, giving 0.5 ms and a raw value of 5.
            // Results that round below 1 are raised to 1.
            numSamples = 500;

            double samplingTimeMsec;
            if (freq > 100)
            {
                numSamples = 500;
                samplingTimeMsec = 0.1;
            }
            else if (freq > 20) // 20-100 hz
            {
                numSamples = 500;
                samplingTimeMsec = 0.5;
            }
            else if (freq > 1) // 1-20 hz
            {
                numSamples = 500;
                samplingTimeMsec = 6;
            }
            else // up to 1 hz
            {
                numSamples = 500;
                samplingTimeMsec = 20;
            }


            // convert msec to raw register value (1msec per 10 counts)
            samplingTimeRaw = MathUtil.RoundInt(samplingTimeMsec * 10);

            // set minimum recorder resolution
            if (samplingTimeRaw < 1)
            {
                samplingTimeRaw = 1;
            }
        }

        /// <summary>
        /// Returns the settling cycles (3 below 20 Hz, 20 otherwise), the sample count (500 below
        /// 200 Hz, 100 otherwise) and a recorder gap sized so the samples span about ten cycles.
        /// Main and the time estimates both use it, so changes affect both.
        /// </summary>
        public static void GetEASIIRecorderParametersForFreq(double freqHz, out int numCyclesBeforeBeginRecording, out int recorderGap, out int numSamples)
        {
            if (freqHz < 20)
            {
                numCyclesBeforeBeginRecording = 3;
            }
            else
            {
                numCyclesBeforeBeginRecording = 20;
            }

            if (freqHz < 200)
            {
                numSamples = 500;
            }
            else
            {
                numSamples = 100;
            }

            // EASII-style code
            double msecPerCycle = 1000 / freqHz;
            const int motionControlCyclesPerSec = 10 * 1000;  // fixed for elmo control card
            // motionControlCyclesPerSec / 1000 is integer division and equals exactly 10, so this
            // is control cycles per signal period.
            double maxSamplesPerCycle = msecPerCycle * (motionControlCyclesPerSec / 1000);
            double numSamplesPerCycleWhileRecording = maxSamplesPerCycle / numSamples;

            // For example, 10 Hz gives 100 ms, 1000 control cycles, 2 per sample and a gap of
            // ceil(20) = 20. At 300 Hz it is 3.33 ms, 33.3 cycles, 0.333 per sample, and a gap of
            // 4.
            recorderGap = (int)Math.Ceiling(numSamplesPerCycleWhileRecording * 10);     // a bit wasteful
        }

        /// <summary>
        /// The estimate for the whole list, used for EstimatedTimeToRunSeconds before the sweep
        /// starts.
        /// </summary>
        public static double EstimateTotalRunningTimeSec(List<double> freqs)
        {
            double estimatedTimeForThisFreq;
            return EstimateRemainingTimeSeconds(freqs, 0, out estimatedTimeForThisFreq);
        }

        /// <summary>
        /// Sums settling time, capture time (recorder gap in 0.1 ms control cycles times samples)
        /// and a 0.2 s margin over the points from startIndex onward. The out value is the cost of
        /// the startIndex point alone.
        /// </summary>
        public static double EstimateRemainingTimeSeconds(List<double> freqs, int startIndex,
            out double estimatedTimeForThisFreq)
        {
            double estimatedTimeSec = 0;
            estimatedTimeForThisFreq = 0;
            for (int k = startIndex; k < freqs.Count; k++)
            {
                double freqHz = freqs[k];
                int numCyclesBeforeBeginRecording;
                int samplingTimeRawLow;
                int numSamplesLow;
                GetEASIIRecorderParametersForFreq(freqHz,
                    out numCyclesBeforeBeginRecording, out samplingTimeRawLow, out numSamplesLow);

                // For example, 10 Hz gives 3 cycles × 0.1 s = 0.3 s, plus 20/10000 × 500 = 1.0 s,
                // plus 0.2 s, for 1.5 s. Ramp retries, low-quality retries and adaptive points are
                // not included.
                double recorderTimeSeconds = ((1 / freqHz) * numCyclesBeforeBeginRecording);
                double captureTimeSeconds = ((samplingTimeRawLow / 10000.0) * numSamplesLow);
                double safetyTimeSeconds = 0.2;
                double estimatedTimeForThisFreqSeconds = recorderTimeSeconds + captureTimeSeconds + safetyTimeSeconds;
                estimatedTimeSec += estimatedTimeForThisFreqSeconds;

                if (k == startIndex)
                {
                    estimatedTimeForThisFreq = estimatedTimeForThisFreqSeconds;
                }
            }
            return estimatedTimeSec;
        }
    }
}

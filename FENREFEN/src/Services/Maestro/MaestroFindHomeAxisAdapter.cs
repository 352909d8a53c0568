using System;
using System.Diagnostics;
using SyreLio.GMAS.EASComponents.MMCLibDotNET;
using TalviRen.Hardware;

namespace TalviRenMaestro
{
    /// <summary>
    /// Lets a FindHomeScript drive one Maestro axis. Status comes from the comm loop
    /// (AxisStatusReceived); the software limits are not sent to the drive but raised to
    /// subscribers.
    /// </summary>
    public class MaestroFindHomeAxisAdapter : FindHomeAxisAdapter
    {
        MaestroAxis _axis;
        MaestroAxisStatus _lastReceivedAxisStatus = null;
        Stopwatch _lastReceivedStatusAge = null;

        public event Action<double> PositiveLimitChanged;
        public event Action<double> NegativeLimitChanged;

        public MaestroFindHomeAxisAdapter(MaestroAxis axis)
        {
            _axis = axis;
        }

        public void AxisStatusReceived(MaestroAxisStatus status)
        {
            _lastReceivedAxisStatus = status;
            _lastReceivedStatusAge = Stopwatch.StartNew();
        }

        /// <summary>
        /// Throws InvalidOperationException if no status arrived within the last 500 ms.
        /// </summary>
        public override FindHomeAxisAdapterStatus GetStatus(params FindHomeAxisAdapterValueID[] values)
        {
            // Both fields are set together in AxisStatusReceived, so a non-null status always has
            // an age. A status older than 500 ms counts as missing, so the script stops on a
            // silent comm loop instead of acting on a stale position.
            if (_lastReceivedAxisStatus == null || _lastReceivedStatusAge.ElapsedMilliseconds > 500)
            {
                throw new InvalidOperationException("MaestroFindHomeAxisAdapter: no recent status received");
            }
            // Read the field once so every value below comes from the same status, even if the
            // comm loop replaces it meanwhile.
            var status = _lastReceivedAxisStatus;
            return new FindHomeAxisAdapterStatus
            {
                HomeSensor = status.Input1,
                IsMotorEnabled = status.IsMotorEnabled,
                IsMoveInProgress = status.AxisStatus.HasFlag(MC_STATE_SINGLE.DISCRETE_MOTION),
                IsNegativeSoftwareLimitEnabled = false,
                IsPositiveSoftwareLimitEnabled = false,
                MotorError = status.HasError ? status.EmergencyCodeDescription : null,
                Position = status.PosCounts
            };
        }

        public override void Goto(double target, double vel)
        {
            // Only the speed magnitude is passed; the direction comes from the target position.
            _axis.Goto(target, Math.Abs(vel));
        }

        public override void Stop()
        {
            _axis.Stop();
        }

        /// <summary>
        /// Stationary homing: the drive's position becomes the given counts without motion.
        /// </summary>
        public override void SetEncoder(double position)
        {
            // HM[1] is written last, after the other homing settings and the target count. The
            // position is rounded to whole counts with the default to-even rule, e.g. 1234.6 gives
            // 1235 and 2.5 gives 2.
            _axis.GetElmoInt("HM[3]=0");
            _axis.GetElmoInt("HM[4]=2");
            _axis.GetElmoInt("HM[5]=0");
            _axis.GetElmoInt($"HM[2]={(int)Math.Round(position)}");
            _axis.GetElmoInt("HM[1]=1");
        }

        /// <summary>
        /// Enable state is not kept, and GetStatus always reports both software limits as disabled.
        /// </summary>
        public override void SetNegativeSoftwareLimitEnabled(bool isEnabled)
        {
        }

        public override void SetPositiveSoftwareLimitEnabled(bool isEnabled)
        {
        }

        public override void SetNegativeSoftwareLimitPosition(double valueCounts)
        {
            // Without a subscriber the limit value is dropped.
            NegativeLimitChanged?.Invoke(valueCounts);
        }

        public override void SetPositiveSoftwareLimitPosition(double valueCounts)
        {
            PositiveLimitChanged?.Invoke(valueCounts);
        }
    }
}

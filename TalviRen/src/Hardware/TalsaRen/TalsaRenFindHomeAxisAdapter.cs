/*
 * Connects a generic find-home routine to a TalsaRen axis. Motion calls go straight to the
 * TalsaRenClient at a fixed AP address, while status comes from a snapshot that the owner pushes
 * in through AxisStatusReceived. GetStatus answers only from that snapshot, so AxisStatusReceived
 * must be fed regularly before and during homing. Software limit positions are not written to the
 * drive; they are passed on through the two events for subscribers to act on.
 */
using TalviRen.Hardware.Elmo;
using System;
using System.Diagnostics;
using System.Linq;

namespace TalviRen.Hardware.TalsaRen
{
    public class TalsaRenFindHomeAxisAdapter : FindHomeAxisAdapter
    {
        TalsaRenClient _client;
        int _apAddressAbs;
        int _accelCountsPerSecSqr;

        /// <summary>
        /// Holds the latest snapshot and a stopwatch started when it arrived; both stay null until
        /// the first AxisStatusReceived call.
        /// </summary>
        TalsaRenAxisStatus _lastReceivedAxisStatus = null;
        Stopwatch _lastReceivedStatusAge = null;

        public event Action<double> PositiveLimitChanged;
        public event Action<double> NegativeLimitChanged;

        public TalsaRenFindHomeAxisAdapter(TalsaRenClient client, int apAddressAbs, int accelCountsPerSecSqr)
        {
            _client = client;
            _apAddressAbs = apAddressAbs;
            _accelCountsPerSecSqr = accelCountsPerSecSqr;
        }

        public void AxisStatusReceived(TalsaRenAxisStatus status)
        {
            _lastReceivedAxisStatus = status;
            _lastReceivedStatusAge = Stopwatch.StartNew();
        }

        public override FindHomeAxisAdapterStatus GetStatus(params FindHomeAxisAdapterValueID[] values)
        {
            // Requesting an ID outside this list throws ArgumentException before any status check
            // is made.
            var supported = new[]
            {
                FindHomeAxisAdapterValueID.IsNegativeSoftwareLimitEnabled,
                FindHomeAxisAdapterValueID.IsPositiveSoftwareLimitEnabled,
                FindHomeAxisAdapterValueID.HomeSensor,
                FindHomeAxisAdapterValueID.Position,
                FindHomeAxisAdapterValueID.IsMotorEnabled,
                FindHomeAxisAdapterValueID.IsMoveInProgress,
                FindHomeAxisAdapterValueID.MotorError
            };
            foreach (var v in values)
            {
                if (!supported.Contains(v))
                {
                    throw new ArgumentException("Unhandled value: " + v.ToString());
                }
            }

            if (_lastReceivedAxisStatus == null || _lastReceivedStatusAge == null)
            {
                throw new InvalidOperationException("TalsaRenFindHomeAxisAdapter: no status received");
            }

            // A snapshot older than 500 ms is refused; for example, one received 600 ms ago throws
            // instead of reporting a stale position.
            if (_lastReceivedStatusAge.ElapsedMilliseconds > 500)
            {
                throw new InvalidOperationException(
                    $"TalsaRenFindHomeAxisAdapter: status is too old ({_lastReceivedStatusAge.ElapsedMilliseconds} msec)");
            }

            var status = _lastReceivedAxisStatus;
            // The raw status register is decoded as an Elmo register only to read its fault bit.
            var elmoStatusRegister = new ElmoStatusRegister((int)status.StatusRegister);

            return new FindHomeAxisAdapterStatus
            {
                HomeSensor = status.Input1,
                IsMotorEnabled = status.IsMotorEnabled,
                IsMoveInProgress = true,
                IsNegativeSoftwareLimitEnabled = false,
                IsPositiveSoftwareLimitEnabled = false,
                MotorError = elmoStatusRegister.FaultOccurred ? "Motor fault" : null,
                Position = status.ActualPosCounts
            };
        }

        public override void Goto(double target, double vel)
        {
            // Target and velocity are truncated to whole counts, so 1000.9 becomes 1000, and the
            // same acceleration value also serves as deceleration.
            _client.Goto((byte)_apAddressAbs, (int)target, (int)vel, _accelCountsPerSecSqr, _accelCountsPerSecSqr);
        }

        public override void SetEncoder(double position)
        {
            var cspAddress = (ushort)(_apAddressAbs + 1); // Elmo counts position within the CSP ("PC") motion profile; position reported by Elmo is the sum of that and the AP position.
            _client.SetEncoder(cspAddress, (int)position);
        }

        public override void SetNegativeSoftwareLimitEnabled(bool isEnabled)
        {
        }

        public override void SetNegativeSoftwareLimitPosition(double valueCounts)
        {
            // Only notifies subscribers; nothing is sent to the drive here.
            NegativeLimitChanged?.Invoke(valueCounts);
        }

        public override void SetPositiveSoftwareLimitEnabled(bool isEnabled)
        {
        }

        public override void SetPositiveSoftwareLimitPosition(double valueCounts)
        {
            PositiveLimitChanged?.Invoke(valueCounts);
        }

        public override void Stop()
        {
            // Decelerates at the same rate that Goto uses.
            _client.FakeStop((byte)_apAddressAbs, _accelCountsPerSecSqr);
        }
    }
}

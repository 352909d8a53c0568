using System;

namespace TalviRen.MotionControl
{
    /// <summary>
    /// One offset of the mount (in degrees): a fixed part, a part that grows at a rate, and a
    /// gradual offset that is worked off at a rate until it is reached.
    /// </summary>
    public class Offset
    {
        private readonly object _lock = new object();
        private double _fixed;
        private double _ratePerSec;
        private DateTime _rateStartUtc;
        private double _gradualTotal;
        private double _gradualRatePerSec;
        private DateTime _gradualStartUtc;

        public double RatePerSec => _ratePerSec;

        public double TotalOffset
        {
            get { lock (_lock) return _fixed + RatePartNow() + GradualPartNow(); }
        }

        /// <summary>
        /// 0 when a gradual offset has just begun, 1 when it is done (or there is none).
        /// </summary>
        public double GradualOffsetProgress
        {
            get { lock (_lock) return _gradualTotal == 0 ? 1 : GradualPartNow() / _gradualTotal; }
        }

        public void Reset()
        {
            lock (_lock) { _fixed = 0; _ratePerSec = 0; _gradualTotal = 0; }
        }

        public void Stop()
        {
            StopRate();
            StopGradualOffset();
        }

        public void StopRate()
        {
            lock (_lock) { _fixed += RatePartNow(); _ratePerSec = 0; }
        }

        public void StopGradualOffset()
        {
            lock (_lock) { _fixed += GradualPartNow(); _gradualTotal = 0; }
        }

        public void AddOffset(double offset)
        {
            lock (_lock) _fixed += offset;
        }

        public void SetRate(double ratePerSec)
        {
            lock (_lock)
            {
                _fixed += RatePartNow();
                _ratePerSec = ratePerSec;
                _rateStartUtc = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// The total becomes the given value now; a rate that is set keeps running from here.
        /// </summary>
        public void SetTotalOffsetNow(double offset)
        {
            StopGradualOffset();
            SetRate(_ratePerSec);
            lock (_lock) _fixed = offset;
        }

        public void AddGradualOffsetAtRate(double offset, double ratePerSec)
        {
            lock (_lock)
            {
                _fixed += GradualPartNow();
                _gradualTotal = offset;
                _gradualRatePerSec = Math.Abs(ratePerSec);
                _gradualStartUtc = DateTime.UtcNow;
            }
        }

        public void AddGradualOffsetOverTime(double offset, double seconds)
        {
            AddGradualOffsetAtRate(offset, seconds > 0 ? offset / seconds : double.PositiveInfinity);
        }

        private double RatePartNow()
        {
            return _ratePerSec == 0 ? 0 : _ratePerSec * (DateTime.UtcNow - _rateStartUtc).TotalSeconds;
        }

        private double GradualPartNow()
        {
            if (_gradualTotal == 0)
                return 0;
            double done = _gradualRatePerSec * (DateTime.UtcNow - _gradualStartUtc).TotalSeconds;
            return Math.Sign(_gradualTotal) * Math.Min(Math.Abs(_gradualTotal), done);
        }
    }
}

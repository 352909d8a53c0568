using System;

namespace TalviRen.Hardware.Elmo
{
    /// <summary>
    /// Each member is one bit, so a value can hold several faults at once; test one with a bitwise
    /// AND or HasFlag, not equality.
    /// </summary>
    [Flags]
    public enum ElmoDriveFaults : uint
    {
        MainFeedbackError = 1u << 0,
        CommutationFailDuringMotorOn = 1u << 1,
        HallMainFeedbackMismatch = 1u << 2,
        CurrentExceededPeakLimit = 1u << 3,
        ExternalInhibitTriggered = 1u << 4,
        Reserved1 = 1u << 5,
        HallSensorSpeedTooHigh = 1u << 6,
        SpeedTrackingError = 1u << 7,
        PositionTrackingError = 1u << 8,
        Reserved2 = 1u << 9,
        Reserved3 = 1u << 10,
        HeartbeatEvent = 1u << 11,
        /// <summary>
        /// Bits 12 to 15 have no member; a value with any of them set formats as a plain number in
        /// ToString.
        /// </summary>
        Reserved4 = 1u << 16,
        Overspeed = 1u << 17,
        Reserved5 = 1u << 18,
        Reserved6 = 1u << 19,
        Reserved7 = 1u << 20,
        MotorStuck = 1u << 21,
        FeedbackOutOfLimits = 1u << 22,
        NumericOverflow = 1u << 23,
        GantrySlaveDisabled = 1u << 24,
        Reserved8 = 1u << 25,
        Reserved9 = 1u << 26,
        Reserved10 = 1u<<27,
        Reserved11 = 1u << 28,
        FailedToStartMotor = 1u << 29,
        Reserved12 = 1u << 30,
        /// <summary>
        /// The uint base type keeps this top bit positive.
        /// </summary>
        Reserved13 = 1u << 31,
    }
}

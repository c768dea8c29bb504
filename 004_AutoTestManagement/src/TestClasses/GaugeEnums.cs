/*
 * Defines result, state, collection-kind and gauge-command codes for the auto-test classes.
 * Several enums add alias members equal to existing ones. An alias and its target compare equal
 * and cannot both label cases in one switch. Enum.ToString may return either name.
 */
namespace AutoTestManagement.TestClasses
{
    public enum AutoTestCompletionResult
    {
        NoResult,
        Incomplete,
        Success,
        LostGauge,
        Canceled,
        Error,
        Failed,
        Retry,
        /// <summary>
        /// Completed equals Success (2), and Stopped and Aborted both equal Canceled (4), so a test
        /// for Canceled also matches them.
        /// </summary>
        Completed = Success,
        Stopped = Canceled,
        Aborted = Canceled
    }

    public enum CollectionType
    {
        Baseline,
        InducedPressure,
        Passive
    }

    public enum AutoTestState
    {
        NotStarted,
        BaselineInProgress,
        InducedPressureInProgress,
        Paused,
        Completed,
        Canceled,
        /// <summary>
        /// The program's names; the runner has no resuming state, so Resuming is never reached.
        /// </summary>
        ActiveBaseline = BaselineInProgress,
        ActiveInducedPressure = InducedPressureInProgress,
        InProgressOrPaused = Paused,
        Complete = Completed,
        TestComplete = Completed,
        Cancelled = Canceled,
        Cancelling = Canceled,
        Stopped = Canceled,
        /// <summary>
        /// Canceled is 5, so 6 is the first unused value and keeps Resuming distinct from every
        /// alias above.
        /// </summary>
        Resuming = 6
    }

    /// <summary>
    /// The values run from 0 to 25 in declaration order, so inserting a member renumbers every
    /// later one.
    /// </summary>
    internal enum GaugeCommand {
        GetCurrentActiveVariables,
        GetCurrentPressureA,
        GetCurrentPressureB,
        GetDisplayA,
        GetDisplayB,
        GetFanSpeed,
        GetDevice,
        GetRange,
        GetEnclosureVolume,
        GetEnclosureNValue,
        GetTimeAveraging,
        GetAtPressureStatus,
        StopFan,
        SetBaseline,
        SetDisplayLock,
        SetPressureAMode,
        DoAutoZero,
        SetTimeAveraging,
        SetScreen,
        SetModeDisplay,
        EnableAtPressure,
        DisableAtPressure,
        SetEnclosureVolume,
        SetEnclosureArea,
        SetPressure,
        SetDefaultAtPressure
    };

    public enum SeekPressureCompletionResult
    {
        Incomplete,
        Ok,
        Error,
        TimeOut,
        MaxFanSpeed,
        Canceled,
        LostGauge,
        UseCurrent,
        Retry,
        FlowTooLow
    }

    public enum TestTargetCompletionResult
    {
        Incomplete,
        Success,
        Failed,
        Canceled,
        Error,
        UnableToReachTargetPressure,
        /// <summary>
        /// Passed is the same value as Success (1).
        /// </summary>
        Passed = Success
    }

}

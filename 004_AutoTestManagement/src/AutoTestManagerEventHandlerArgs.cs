/*
 * Defines event-argument types for status text, test state, target updates, and per-set direction
 * changes. It also defines a snapshot of pause, cancel and setup flags with a readable dump, and a
 * holder for optional dialog texts. The types only carry values set through constructors or
 * setters; none of them raises events or checks input.
 */
using System;
using IDMGaugeLib;
using AutoTestManagement.TestClasses;

namespace AutoTestManagement
{
    public class StatusMessageEventArgs : EventArgs
    {
        public string StatusMessage { get; set; }

        public StatusMessageEventArgs(string msg)
        {
            StatusMessage = msg;
        }
    }

    public class TestStateEventArgs : EventArgs
    {
        public AutoTestState State { get; set; }

        public TestStateEventArgs(AutoTestState state)
        {
            State = state;
        }
    }

    public class TestTargetUpdateEventArgs : EventArgs
    {
        public TestReading Reading { get; private set; }
        /// <summary>
        /// True only when a reading was supplied, so the parameterless constructor gives false and
        /// callers can signal an update with no reading.
        /// </summary>
        public bool ContainsReading { get { return Reading != null; } }

        public TestTargetUpdateEventArgs()
        {
            Reading = null;
        }

        public TestTargetUpdateEventArgs(TestReading reading)
        {
            Reading = reading;
        }
    }

    public class TestSetDirectionChangeEventArgs : EventArgs
    {
        public TestDirection NewTestDirection { get; private set; }
        /// <summary>
        /// Identifies which test set changed direction; no range check is made here, so any int
        /// passes through.
        /// </summary>
        public int TestSetIndex { get; private set; }

        public TestSetDirectionChangeEventArgs(TestDirection newTestDirection, int testSetIndex)
        {
            NewTestDirection = newTestDirection;
            TestSetIndex = testSetIndex;
        }
    }

    /// <summary>
    /// Groups the previous state with the pause, cancel and gauge-induced setup flags; every
    /// property has a public setter, so holders can update flags in place after construction.
    /// </summary>
    public class AutoTestPrivateStateObject
    {
        public AutoTestState PrevState { get; set; }
        public bool PauseCompleted { get; set; }
        public bool PauseRequested { get; set; }
        public bool CancelCompleted { get; set; }
        public bool GaugeInducedTestSetupComplete { get; set; }

        public AutoTestPrivateStateObject(AutoTestState prevState, bool pauseCompleted, bool pauseRequested, bool cancelCompleted, bool gaugeInducedTestSetupComplete)
        {
            PrevState = prevState;
            PauseCompleted = pauseCompleted;
            PauseRequested = pauseRequested;
            CancelCompleted = cancelCompleted;
            GaugeInducedTestSetupComplete = gaugeInducedTestSetupComplete;
        }

        /// <summary>
        /// Formats each field by name, for example "PrevState:X, PauseCompleted:True,
        /// PauseRequested:False, ..." with booleans printed as True or False.
        /// </summary>
        public override string ToString()
        {
            return string.Format("PrevState:{0}, PauseCompleted:{1}, PauseRequested:{2}, CancelCompleted:{3}, GaugeInducedTestSetupComplete:{4}", PrevState, PauseCompleted, PauseRequested, CancelCompleted, GaugeInducedTestSetupComplete);
        }
    }

    /// <summary>
    /// Every text starts as string.Empty, so a field that is never assigned stays empty rather than
    /// null.
    /// </summary>
    public class CustomAutoTestDialogStrings
    {
        public string BaselineStandardAccuracyLimitExceededDialogText = string.Empty;
        public string BaselineReducedAccuracyLimitExceededDialogText = string.Empty;
        public string PreTestBaselineStartDialogText = string.Empty;
        public string PostTestBaselineStartDialogText = string.Empty;
        public string InducedTestNoBaselineStartDialogText = string.Empty;
        public string InducedTestWithBaselineStartDialogText = string.Empty;
        public string BaselineAbsoluteValueLimitExceededDialogText = string.Empty;
    }
}

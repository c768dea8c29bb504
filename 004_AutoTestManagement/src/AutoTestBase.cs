/*
 * Runs an automated pressure test across TestSets: each set may take a pre-test baseline, then
 * seeks and records each induced pressure target, then may take a post-test baseline. StartAsync,
 * RestartAsync and ResumeAsync store their run in _testRunTask and all lead to RunTestSetsAsync,
 * which runs one set at a time through RunTemplatedTestSetAsync and passes the overall Result to
 * EndTestAsync. Each target goes through RunInducedPressureTargetAsync, StartSeekPressureAsync,
 * SeekPressureAsync and CheckTestDirectionAsync. These steps share _activeGauge, the cancellation
 * source and the pause flags and recheck them between steps, while collection changes go through
 * the UI dispatcher under a lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoTestManagement.Common;

using CommonCalcApp;

using DialogService;
using DM32SDKBase;
using PrivoMex;
using Newtonsoft.Json;

using static CommonCalcApp.Conversion;
using PrilaVel;
using AutoTestManagement.TestClasses;
using System.Xml.Serialization;
using Range = DM32SDKBase.Range;

namespace AutoTestManagement
{
    public abstract class AutoTestBase : TestBase, IDisposable
    {
        /// <summary>
        /// Set on the first Dispose call so the cancellation source is disposed at most once.
        /// </summary>
        private bool _disposed;

        #region Events

        /// <summary>
        /// BaselineTargetUpdated fires when a baseline result is added, removed or reset, or when a
        /// new averaged baseline sample is stored; AutoTestTargetUpdated does the same for induced
        /// pressure targets and their readings. TestSetDirectionChanged reports which set's
        /// direction CheckTestDirectionAsync switched, which may be a set other than the current
        /// one.
        /// </summary>
        public event EventHandler<TestTargetUpdateEventArgs> BaselineTargetUpdated;
        public event EventHandler<TestTargetUpdateEventArgs> AutoTestTargetUpdated;
        public event EventHandler<TestSetDirectionChangeEventArgs> TestSetDirectionChanged;

        /// <summary>
        /// The parameterless form sends args with no reading; it is used after structural changes
        /// such as Reset or adding a BaselineResult, where listeners must refresh rather than
        /// append one value.
        /// </summary>
        protected virtual void NotifyBaselineTargetUpdate()
        {
            BaselineTargetUpdated?.Invoke(this, new TestTargetUpdateEventArgs());
        }

        /// <summary>
        /// The reading passed in already carries TestSetIndex and CollectionIndex from
        /// RecordBaselineReadingsAsync, so a listener can tell which set and which baseline result
        /// it belongs to without reading CurrentTestSet itself.
        /// </summary>
        protected virtual void NotifyBaselineTargetUpdate(TestReading newReading)
        {
            TestTargetUpdateEventArgs args = new TestTargetUpdateEventArgs(newReading);
            EventHandler<TestTargetUpdateEventArgs> handler = BaselineTargetUpdated;
            handler?.Invoke(this, args);
        }

        /// <summary>
        /// The parameterless form is raised just before each unfinished target starts, and from
        /// Reset, so listeners refresh the target list.
        /// </summary>
        protected virtual void NotifyAutoTestTargetUpdate()
        {
            AutoTestTargetUpdated?.Invoke(this, new TestTargetUpdateEventArgs());
        }

        /// <summary>
        /// Called from RunInducedPressureTargetAsync with a reading whose CollectionIndex is the
        /// target's position in the current set's InducedPressureTargets.
        /// </summary>
        protected virtual void NotifyAutoTestTargetUpdate(TestReading newReading)
        {
            TestTargetUpdateEventArgs args = new TestTargetUpdateEventArgs(newReading);
            EventHandler<TestTargetUpdateEventArgs> handler = AutoTestTargetUpdated;
            handler?.Invoke(this, args);
        }

        /// <summary>
        /// Raised with the index of a set whose TestDirection has already been changed; during a
        /// dual-direction multipoint run on set 0 it is raised a second time for set 1 with the
        /// opposite direction.
        /// </summary>
        protected virtual void OnTestSetDirectionChange(TestDirection testDirection, int testSetIndex)
        {
            TestSetDirectionChanged?.Invoke(this, new TestSetDirectionChangeEventArgs(testDirection, testSetIndex));
        }

        #endregion

        #region Static Members
        private static Dictionary<int, double> TStatisticTableRESNET = new Dictionary<int, double>
        {
            {5, 2.78 },
            {6, 2.57 },
            {7, 2.45 },
            {8, 2.37 },
            {9, 2.31 },
        };

        #endregion

        #region properties
        /// <summary>
        /// These private properties read the localized default texts each time they are accessed;
        /// the public properties below hold the texts the dialogs actually show and are filled from
        /// these once, by SetDefaultDialogStrings or SetCustomDialogStrings.
        /// </summary>
        private string _baselineStandardAccuracyLimitExceededDialogText => TestBaseStrings.BaselinePressureMeetsReducedRequirements;
        private string _baselineReducedAccuracyLimitExceededDialogText => TestBaseStrings.BaselinePressureDoesntMeetRequirements;
        /// <summary>
        /// The pre-test and post-test start texts share the same second line and differ only in the
        /// first, joined with Environment.NewLine.
        /// </summary>
        private string _preTestBaselineTestStartDialogText => TestBaseStrings.PreTestBaselineStartWarningLine1 + Environment.NewLine + TestBaseStrings.BaselineStartWarningLine2;
        private string _postTestBaselineTestStartDialogText => TestBaseStrings.PostTestBaselineStartWarningLine1 + Environment.NewLine + TestBaseStrings.BaselineStartWarningLine2;
        private string _inducedTestNoBaselineStartDialogText => TestBaseStrings.TapStartBeginInducedPresure;
        private string _inducedTestWithBaselineStartDialogText => TestBaseStrings.UncoverFanTapStartToBegin;
        private string _baselineAbsoluteValueLimitExceededDialogText => TestBaseStrings.AverageBaselineAbsoluteValueLimitExceeded;
        /// <summary>
        /// Settable, so a caller can change an individual dialog text after construction; within
        /// this class they are written only by SetDefaultDialogStrings and SetCustomDialogStrings,
        /// both called from the constructors.
        /// </summary>
        public string BaselineStandardAccuracyLimitExceededDialogText { get; set; }
        public string BaselineReducedAccuracyLimitExceededDialogText { get; set; }
        public string PreTestBaselineTestStartDialogText { get; set; }
        public string PostTestBaselineTestStartDialogText { get; set; }
        public string InducedTestNoBaselineStartDialogText { get; set; }
        public string InducedTestWithBaselineStartDialogText { get; set; }
        public string BaselineAbsoluteValueLimitExceededDialogText { get; set; }

        /// <summary>
        /// Excluded from JSON and XML serialization because it is derived from CurrentTestSetIndex
        /// and TestSets rather than stored.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public AutoTestSet CurrentTestSet
        {
            get
            {
                // Returns null before any set has been selected (negative index) or when there are
                // no sets. RecordBaselineReadingsAsync, RunInducedPressureTargetAsync and
                // SeekPressureAsync dereference it only after RunTemplatedTestSetAsync has set
                // CurrentTestSetIndex. An index at or beyond TestSets.Count is not checked here,
                // so the index must stay within the collection.
                if (CurrentTestSetIndex < 0 || TestSets.Count <= 0) { return null; }
                else
                {
                    return TestSets[CurrentTestSetIndex];
                }
            }
        }
        /// <summary>
        /// Percentage of each target pressure allowed as RMS error while seeking;
        /// GetPressureTargetThresholdPa turns it into Pascals with a floor of 1, so 5 percent of a
        /// 50 Pa target gives 2.5 Pa.
        /// </summary>
        public double ThresholdPercent { get; set; }
        /// <summary>
        /// Overall outcome of the current run. RunTestSetsAsync sets it after the loop, Cancel
        /// forces Canceled, Reset clears it to NoResult unless asked to keep it, and EndTestAsync
        /// and ResumeFromStateAsync both branch on it.
        /// </summary>
        public AutoTestCompletionResult Result { get; set; }
        /// <summary>
        /// Both flags are nullable here, but SeekPressureAsync reads their Value before calling
        /// CheckTestDirectionAsync, so they must be set before the first induced target is sought
        /// or an InvalidOperationException is thrown.
        /// </summary>
        public bool? IsGaugeLocationInside { get; set; }
        public bool? IsTubingSetForHouse { get; set; }
        /// <summary>
        /// Get-only, so the collection instance never changes; sets are added and cleared only
        /// inside DispatchToUI delegates under a lock on the collection.
        /// </summary>
        public ObservableCollection<AutoTestSet> TestSets { get; } = new ObservableCollection<AutoTestSet>();

        #endregion

        #region constructors
        /// <summary>
        /// Passes true with the template, gauge and unit set to the base class, stores the
        /// threshold and location flags, then builds the test sets from the template before
        /// choosing the dialog texts, so TestSets reflects the template as it was at construction
        /// time.
        /// </summary>
        public AutoTestBase(AutoTestTemplate template, IDMGaugeLib.IDMGauge gauge, double thresholdPercent, CustomAutoTestDialogStrings customDialogStrings = null, UnitSet unitSet = null, bool? isGaugeLocationInside = null, bool? isTubingSetForHouse = null) : base(true, template, gauge, unitSet)
        {
            // Only whether custom strings were supplied is logged, not their contents.
            string useCustomDialogStrings = (customDialogStrings != null) ? "yes" : "none";
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(AutoTestBase)}(template: {template?.ID}, customDialogStrings:{useCustomDialogStrings}) - Parameterized constructor.");

            ThresholdPercent = thresholdPercent;
            IsGaugeLocationInside = isGaugeLocationInside;
            IsTubingSetForHouse = isTubingSetForHouse;
            IntitializeTestSets();

            if (customDialogStrings != null)
            {
                SetCustomDialogStrings(customDialogStrings);
            }
            else
            {
                SetDefaultDialogStrings();
            }
        }

        /// <summary>
        /// Unlike the parameterized constructor it does not call IntitializeTestSets or set the
        /// threshold and location flags; it only fills the default dialog texts, so everything else
        /// has to be assigned before a run starts.
        /// </summary>
        public AutoTestBase() : base(true)
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(AutoTestBase)}() - Default constructor.");
            SetDefaultDialogStrings();
        }
        #endregion

        #region abstract overrides
        /// <summary>
        /// Rebuilds TestSets as one set per direction listed in
        /// Template.SuggestedTestDirectionSets, in that order, so a template listing two directions
        /// gives set 0 and set 1. The clear and each add are handed to DispatchToUI under a lock on
        /// TestSets so the observable collection is changed on the dispatcher.
        /// </summary>
        protected override void IntitializeTestSets()
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(IntitializeTestSets)}() - Clearing and re-creating test sets.");
            DispatchToUI(() =>
            {
                lock (TestSets)
                {
                    TestSets.Clear();
                }
            });

            // Every set gets the same first and last pressure and the same target count; only the
            // direction differs between sets.
            foreach (TestDirection testDirection in Template.SuggestedTestDirectionSets)
            {
                AutoTestSet newTestSet = CreateAutoTestSet(testDirection, Template.FirstTargetPressure, Template.LastTargetPressure, Template.MultiPointMinNumTargets);
                DispatchToUI(() =>
                {
                    lock (TestSets)
                    {
                        TestSets.Add(newTestSet);
                    }
                });
            }
        }

        /// <summary>
        /// Builds minNumTargets evenly spaced targets from firstPressure to lastPressure inclusive.
        /// For example 10 to 50 Pa with 5 targets gives range 40, divisor 4, interval 10 and
        /// targets 10, 20, 30, 40, 50 with indexes 0 to 4. With one target the divisor is forced to
        /// 1 and the single target sits at firstPressure; with zero or fewer the loop never runs
        /// and the set has no targets. If lastPressure is below firstPressure the targets descend.
        /// </summary>
        private AutoTestSet CreateAutoTestSet(TestDirection testDirection,
                                              double firstPressure, double lastPressure,
                                              int minNumTargets)
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.CreateTestSet(" +
                                                   $"firstPressure:{firstPressure}, lastPressure:{lastPressure}, " +
                                                   $"minNumTargets:{minNumTargets})"
                                                  );
            double range = lastPressure - firstPressure;
            // Keeps the divisor at 1 for a single target so the interval is never the result of
            // dividing by zero.
            double divisor = minNumTargets > 1 ? minNumTargets - 1 : 1;
            double interval = range / divisor;

            AutoTestSet targetSet = new AutoTestSet(testDirection);
            for (int x = 0; x < minNumTargets; x++)
            {
                // Rounded to one decimal place, so uneven spacing shows in the stored targets: 0
                // to 10 Pa with 4 targets has an interval of 3.333 and gives 0, 3.3, 6.7 and 10.
                double targPr = Math.Round(firstPressure + (interval * x), 1);
                // The loop counter becomes the target's Index, which RunInducedPressureTargetAsync
                // later copies into CurrentInducedPressureIndex and writes in its log lines.
                InducedPressureResult testTarget = new InducedPressureResult(targPr, x);
                DispatchToUI(() =>
                {
                    lock (targetSet.InducedPressureTargets)
                    {
                        targetSet.InducedPressureTargets.Add(testTarget);
                    }
                });
            }
            return targetSet;
        }
        #endregion

        #region methods
        private void SetDefaultDialogStrings()
        {
            BaselineStandardAccuracyLimitExceededDialogText = _baselineStandardAccuracyLimitExceededDialogText;
            BaselineReducedAccuracyLimitExceededDialogText = _baselineReducedAccuracyLimitExceededDialogText;
            PreTestBaselineTestStartDialogText = _preTestBaselineTestStartDialogText;
            PostTestBaselineTestStartDialogText = _postTestBaselineTestStartDialogText;
            InducedTestNoBaselineStartDialogText = _inducedTestNoBaselineStartDialogText;
            InducedTestWithBaselineStartDialogText = _inducedTestWithBaselineStartDialogText;
            BaselineAbsoluteValueLimitExceededDialogText = _baselineAbsoluteValueLimitExceededDialogText;
        }

        /// <summary>
        /// Falls back per string: a null or empty custom text is replaced by the matching default,
        /// so a caller may override only some of the seven dialogs. The custom type names its two
        /// baseline start texts without the word Test, which is why those two lines read
        /// differently named properties.
        /// </summary>
        private void SetCustomDialogStrings(CustomAutoTestDialogStrings customStrings)
        {
            BaselineStandardAccuracyLimitExceededDialogText = !string.IsNullOrEmpty(customStrings.BaselineStandardAccuracyLimitExceededDialogText) ? customStrings.BaselineStandardAccuracyLimitExceededDialogText : _baselineStandardAccuracyLimitExceededDialogText;
            BaselineReducedAccuracyLimitExceededDialogText = !string.IsNullOrEmpty(customStrings.BaselineReducedAccuracyLimitExceededDialogText) ? customStrings.BaselineReducedAccuracyLimitExceededDialogText : _baselineReducedAccuracyLimitExceededDialogText;
            PreTestBaselineTestStartDialogText = !string.IsNullOrEmpty(customStrings.PreTestBaselineStartDialogText) ? customStrings.PreTestBaselineStartDialogText : _preTestBaselineTestStartDialogText;
            PostTestBaselineTestStartDialogText = !string.IsNullOrEmpty(customStrings.PostTestBaselineStartDialogText) ? customStrings.PostTestBaselineStartDialogText : _postTestBaselineTestStartDialogText;
            InducedTestNoBaselineStartDialogText = !string.IsNullOrEmpty(customStrings.InducedTestNoBaselineStartDialogText) ? customStrings.InducedTestNoBaselineStartDialogText : _inducedTestNoBaselineStartDialogText;
            InducedTestWithBaselineStartDialogText = !string.IsNullOrEmpty(customStrings.InducedTestWithBaselineStartDialogText) ? customStrings.InducedTestWithBaselineStartDialogText : _inducedTestWithBaselineStartDialogText;
            BaselineAbsoluteValueLimitExceededDialogText = !string.IsNullOrEmpty(customStrings.BaselineAbsoluteValueLimitExceededDialogText) ? customStrings.BaselineAbsoluteValueLimitExceededDialogText : _baselineAbsoluteValueLimitExceededDialogText;
        }

        /// <summary>
        /// Maps a target-level result to a run-level one. UnableToReachTargetPressure becomes
        /// Error; Success and every value not listed fall through the default branch to Success, so
        /// each caller in this class passes only values it has already checked are not Success.
        /// </summary>
        private AutoTestCompletionResult ConvertToAutoTestResult(TestTargetCompletionResult targetResult)
        {
            switch (targetResult)
            {
                case TestTargetCompletionResult.Canceled:
                    return AutoTestCompletionResult.Canceled;

                case TestTargetCompletionResult.Error:
                    return AutoTestCompletionResult.Error;

                case TestTargetCompletionResult.Failed:
                    return AutoTestCompletionResult.Failed;

                case TestTargetCompletionResult.Incomplete:
                    return AutoTestCompletionResult.Incomplete;

                case TestTargetCompletionResult.UnableToReachTargetPressure:
                    return AutoTestCompletionResult.Error;

                default:
                    break;
            }
            return AutoTestCompletionResult.Success;
        }

        /// <summary>
        /// Lower pressure bound used by StartSeekPressureAsync when the fan reaches full speed
        /// below target. It reads the first BaselineResults entry's average, or 0 if there is none,
        /// and applies only when the template takes a baseline before. Single point: 4 times the
        /// signed average but at least 15, so an average of 2.5 gives 15 and 5 gives 20.
        /// Multipoint: 4 plus the absolute average, so -1.5 gives 5.5. Any other case returns 0.
        /// </summary>
        private double GetMinimumInducedPresure(AutoTestSet testSet)
        {
            double minInducedPr = 0;

            double currBasePr = (testSet.BaselineResults != null && testSet.BaselineResults.Count > 0) ?
                testSet.BaselineResults[0].AverageBaseline : 0;

            if (this.Template.BaselineBefore)
            {
                if (Template.TestPointsType == TestPoints.SinglePoint)
                {
                    double baseline = currBasePr * 4;
                    return Math.Max(15, baseline);
                }
                else if (Template.TestPointsType == TestPoints.MultiPoint)
                {
                    return 4 + Math.Abs(currBasePr);
                }
            }
            return minInducedPr;
        }

        /// <summary>
        /// Stores the task in _testRunTask before returning it, so other code that reads that field
        /// sees the run now in progress.
        /// </summary>
        public Task StartAsync()
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(StartAsync)}() - setting _testRunTask to InternalStartTask");
            _testRunTask = InternalStartTask();
            return _testRunTask;
        }

        /// <summary>
        /// Starts from TestSets[0] without calling Reset, so results already marked Success are
        /// kept and later skipped by RunTemplatedTestSetAsync. TestSets must hold at least one set,
        /// since TestSets[0] is read directly. A call while AutoTestInProgress is true does
        /// nothing.
        /// </summary>
        private async Task InternalStartTask()
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(InternalStartTask)} - Starting");
            if (AutoTestInProgress) { return; }
            // Clears the per-run flags so gauge setup for induced pressure runs again and no pause
            // or cancel state left from an earlier run stops this one.
            _gaugeInducedTestSetupComplete = false;
            _prevState = AutoTestState.NotStarted;
            _pauseComplete = false;
            _pauseRequested = false;
            _cancelCompleted = false;
            _isCancelling = false;

            // A CancellationTokenSource cannot be reset once cancelled, so each run creates a new
            // one; every cancellation check in the class reads this field.
            _autoTestCancelSource = new CancellationTokenSource();
            TestStartTime = DateTime.Now;
            await RunTestSetsAsync(TestSets[0]);
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(InternalStartTask)} - Finished");
        }

        /// <summary>
        /// Like StartAsync, stores the task in _testRunTask so that field refers to the latest run.
        /// </summary>
        public Task RestartAsync(bool keepBaselineBefore)
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RestartAsync)}() - setting _testRunTask to InternalRestartTask");
            _testRunTask = InternalRestartTask(keepBaselineBefore);
            return _testRunTask;
        }

        /// <summary>
        /// The InvalidOperationException thrown inside this async method is placed on the returned
        /// task, so a caller sees it when awaiting RestartAsync rather than at the call. Unlike a
        /// start, it calls Reset first, which discards results, keeping the pre-test baseline only
        /// when asked and only in a single-set test, and then sets State from the template:
        /// BaselineInProgress when either baseline is required, otherwise
        /// InducedPressureInProgress.
        /// </summary>
        private async Task InternalRestartTask(bool keepBaselineBefore)
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RestartAsync)}({keepBaselineBefore}) - Starting");
            if ((TestSets == null) || (TestSets.Count <= 0))
            {
                throw new InvalidOperationException($"TestSets cannot be null or empty.");
            }
            if (AutoTestInProgress) { return; }
            Reset(keepBaselineBefore);

            _autoTestCancelSource = new CancellationTokenSource();

            if (Template.BaselineAfter || Template.BaselineBefore)
            {
                State = AutoTestState.BaselineInProgress;
            }
            else
            {
                State = AutoTestState.InducedPressureInProgress;
            }
            TestStartTime = DateTime.Now;
            await RunTestSetsAsync(TestSets[0]);
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(InternalRestartTask)} - Finished");
        }

        /// <summary>
        /// Same pattern as StartAsync: the resume run becomes _testRunTask.
        /// </summary>
        public Task ResumeAsync()
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(ResumeAsync)}() - setting _testRunTask to InternalResumeTask");
            _testRunTask = InternalResumeTask();
            return _testRunTask;
        }

        /// <summary>
        /// Continues only from a completed pause: without _pauseComplete, or with a cancel already
        /// requested or Result at Canceled, it logs and returns. A missing cancellation source is
        /// recreated so the run's checks have one to read. State goes back to _prevState and the
        /// run continues from CurrentTestSet, leaving earlier sets untouched; if CurrentTestSet is
        /// null, RunTestSetsAsync records an Error.
        /// </summary>
        public async Task InternalResumeTask()
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(InternalResumeTask)}() - Starting");
            if (!_pauseComplete)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(InternalResumeTask)} - Not in paused state. Aborting.");
                return;
            }
            if ((_autoTestCancelSource?.IsCancellationRequested ?? false) || Result == AutoTestCompletionResult.Canceled)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(InternalResumeTask)} - Test already cancelled. Aborting.");
                return;
            }
            if (_autoTestCancelSource == null)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(InternalResumeTask)} - {nameof(_autoTestCancelSource)} is null. Creating new instance of {nameof(_autoTestCancelSource)}.");
                _autoTestCancelSource = new CancellationTokenSource();
            }

            State = _prevState;
            NotifyStatusUpdate(TestBaseStrings.Resuming);
            _pauseComplete = false;
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(InternalResumeTask)} - Starting {nameof(TestSets)}.");
            await RunTestSetsAsync(CurrentTestSet);
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(InternalResumeTask)} - Finished");
        }

        /// <summary>
        /// Rebuilds a run from a saved PrivateState. The private flags are copied first, because
        /// ResumeAsync continues only when the restored _pauseComplete is true. Result then
        /// decides: Canceled restarts with keepBaselineBefore false, any other non-success result
        /// resumes, and Success returns without running anything.
        /// </summary>
        public async Task ResumeFromStateAsync()
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(ResumeFromStateAsync)}()");
            // A fresh source is created before Result is examined, so InternalResumeTask does not
            // find a cancellation requested on an earlier source.
            _autoTestCancelSource = new CancellationTokenSource();

            if (PrivateState != null)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(ResumeFromStateAsync)} - Setting private state fields.");
                _prevState = PrivateState.PrevState;
                _pauseComplete = PrivateState.PauseCompleted;
                _pauseRequested = PrivateState.PauseRequested;
                _cancelCompleted = PrivateState.CancelCompleted;
                _gaugeInducedTestSetupComplete = PrivateState.GaugeInducedTestSetupComplete;
            }

            if (Result == AutoTestCompletionResult.Canceled)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(ResumeFromStateAsync)} - Test was cancelled. Restarting.");
                await RestartAsync(false);
            }
            else if (Result != AutoTestCompletionResult.Success)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(ResumeFromStateAsync)} - Test not completed. Resuming Test.");
                await ResumeAsync();
            }
            else
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(ResumeFromStateAsync)} - Test has completed. Returning.");
                return;
            }
        }

        /// <summary>
        /// Clears run state while deciding how much baseline data to keep. With a single set,
        /// keepBaselineBefore is honoured only if that set's BaselineBefore is missing or
        /// succeeded; when kept, only the BaselineAfter is removed so it is taken again, and when
        /// not kept all of set 0's baselines are cleared. With two or more sets every baseline of
        /// every set is cleared whatever keepBaselineBefore says. Each set is then reset to its
        /// first target and both update events are raised.
        /// </summary>
        public void Reset(bool keepBaselineBefore, bool keepResult = false)
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(Reset)}({keepBaselineBefore})");
            base.Reset();
            if (!keepResult)
            {
                Result = AutoTestCompletionResult.NoResult;
            }
            // The three flags are worked out on the calling thread, so the dispatched delegate
            // only reads them and does not repeat the decision.
            bool removeFirstSetBaselineAfter = false;
            bool clearFirstSetBaselineResults = false;
            bool clearAllBaselineResults = false;
            if (TestSets.Count == 1)
            {
                if (TestSets[0].BaselineBefore != null && TestSets[0].BaselineBefore.Result != TestTargetCompletionResult.Success)
                {
                    keepBaselineBefore = false;
                }

                if (keepBaselineBefore)
                {
                    if (TestSets[0].BaselineAfter != null)
                    {
                        removeFirstSetBaselineAfter = true;
                    }
                }
                else
                {
                    clearFirstSetBaselineResults = true;
                }
            }
            else
            {
                clearAllBaselineResults = true;
            }

            // The task from DispatchToUIAsync is not awaited here, so Reset itself returns without
            // waiting for the delegate to run.
            DispatchToUIAsync(() =>
            {
                lock (TestSets[0].BaselineResults)
                {
                    if (removeFirstSetBaselineAfter)
                    {
                        TestSets[0].BaselineResults.Remove(TestSets[0].BaselineAfter);
                    }
                    if (clearFirstSetBaselineResults)
                    {
                        TestSets[0].BaselineResults.Clear();
                    }
                }

                foreach (AutoTestSet testSet in TestSets)
                {
                    if (clearAllBaselineResults)
                    {
                        lock (testSet.BaselineResults)
                        {
                            testSet.BaselineResults.Clear();
                        }
                    }
                    // The set's own Reset runs after its baselines are cleared, and
                    // CurrentInducedPressureIndex is then put back to 0.
                    testSet.Reset();
                    testSet.CurrentInducedPressureIndex = 0;
                }
                NotifyBaselineTargetUpdate();
                NotifyAutoTestTargetUpdate();
            });
        }

        /// <summary>
        /// Runs sets from startingSet to the end. A null start, an empty TestSets or an index
        /// beyond the count sets Result to Error, which skips the loop; EndTestAsync still runs
        /// and, for Error, calls Cancel. After the loop the final Result is recomputed from every
        /// set unless it is Canceled. Only the Incomplete and LostGauge returns leave without
        /// calling EndTestAsync.
        /// </summary>
        private async Task RunTestSetsAsync(AutoTestSet startingSet)
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTestSetsAsync)}()");

            #region check to make sure startingSet is set
            if (startingSet == null)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTestSetsAsync)} - Parameter '{nameof(startingSet)}' is null. Setting {nameof(Result)} to {nameof(AutoTestCompletionResult.Error)}.");
                Result = AutoTestCompletionResult.Error;
            }
            #endregion
            #region Check to make sure there is at least 1 TestSet
            if (TestSets.Count <= 0)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTestSetsAsync)} - No {nameof(TestSets)} found. Setting {nameof(Result)} to {nameof(AutoTestCompletionResult.Error)}.");
                Result = AutoTestCompletionResult.Error;
            }
            #endregion

            // IndexOf gives the starting position, so a resume that passes CurrentTestSet skips
            // every set before it.
            int currentIndex = TestSets.IndexOf(startingSet);
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTestSetsAsync)} - currentIndex set to {currentIndex}");

            #region Check to see if currentIndex is too high
            if (TestSets.Count < currentIndex)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTestSetsAsync)} - startingSet Index is greater than {nameof(TestSets)} count. Setting {nameof(Result)} to {nameof(AutoTestCompletionResult.Error)}.");
                Result = AutoTestCompletionResult.Error;
            }
            #endregion

            if (Result != AutoTestCompletionResult.Error)
            {
                // Result is cleared to NoResult before the loop so a Canceled or Incomplete from
                // an earlier run does not reach the summary below.
                AutoTestInProgress = true;
                Result = AutoTestCompletionResult.NoResult;
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTestSetsAsync)} - {nameof(AutoTestInProgress)} = true. Starting loop through {nameof(TestSets)} at index {currentIndex}");
                for (int x = currentIndex; x < TestSets.Count; x++)
                {
                    #region Check for Cancellation Requested

                    // Cancellation is checked between sets; a request made while a set runs is
                    // seen first by that set's own checks.
                    if (_autoTestCancelSource.IsCancellationRequested)
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTestSetsAsync)} - {nameof(_autoTestCancelSource)}.{nameof(_autoTestCancelSource.IsCancellationRequested)} = true. Cancelling remaining {nameof(TestSets)}.");
                        Result = AutoTestCompletionResult.Canceled;
                        break;
                    }
                    #endregion

                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTestSetsAsync)} - Running TestSet {x}.");
                    // Each set runs on the thread pool through Task.Run, and the await finishes
                    // before x changes, so the lambda reads the intended set and index.
                    AutoTestCompletionResult testSetResult = await Task.Run(() => RunTemplatedTestSetAsync(TestSets[x], x));
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTestSetsAsync)} - Result of TestSet {x} = {testSetResult.ToString()}");
                    // Incomplete comes back for a pause request and also when a set could not
                    // finish gauge preparation or a baseline; either way the run stops here
                    // without calling EndTestAsync and keeps its data for a later resume.
                    if (testSetResult == AutoTestCompletionResult.Incomplete)
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTestSetsAsync)} - Result = {testSetResult}. Returning.");
                        Result = testSetResult;
                        return;
                    }
                    else if (testSetResult == AutoTestCompletionResult.Retry)
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTestSetsAsync)} - Result = {testSetResult}. Retrying.");
                        // Decrementing x makes the loop's x++ land on the same set, so a Retry
                        // reruns it. Every Retry from RunTemplatedTestSetAsync first marks the
                        // set's BaselineBefore as Failed, so the rerun takes a fresh baseline.
                        // Retries continue for as long as the user keeps choosing Retry.
                        x--;
                    }
                    else if (testSetResult == AutoTestCompletionResult.LostGauge)
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTestSetsAsync)} - Result = {testSetResult}. Returning.");
                        Result = testSetResult;
                        return;
                    }
                    else if (testSetResult != AutoTestCompletionResult.Success)
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTestSetsAsync)} - Result = {testSetResult}. Cancelling remaining {nameof(TestSets)}.");
                        Result = testSetResult;
                        break;
                    }
                }

                #region figure out best result to send
                // Recomputes the outcome from every set, not only those run now: Success when all
                // baseline results and all targets in all sets succeeded, otherwise Incomplete. A
                // Failed or Error from the loop therefore ends as Incomplete here, which
                // EndTestAsync handles in its default branch. A set with no baselines or targets
                // counts as successful because All is true on an empty collection.
                if (Result != AutoTestCompletionResult.Canceled && Result != AutoTestCompletionResult.LostGauge)
                {
                    if (TestSets.All(t => t.BaselineResults.All(b => b.Result == TestTargetCompletionResult.Success) && t.InducedPressureTargets.All(p => p.Result == TestTargetCompletionResult.Success)))
                    {
                        Result = AutoTestCompletionResult.Success;
                    }
                    else
                    {
                        Result = AutoTestCompletionResult.Incomplete;
                    }
                }
                #endregion
            }
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTestSetsAsync)} - Result = {Result.ToString()}. Calling {nameof(EndTestAsync)}.");
            await EndTestAsync();
        }

        /// <summary>
        /// Runs one set in a fixed order: cancel, pause and connection checks; gauge preparation;
        /// the pre-test baseline and its accuracy check; a one-time confirmation dialog; gauge
        /// setup for induced pressure; each target that has not yet succeeded; and the post-test
        /// baseline. Each stage that fails returns at once, so a resumed set repeats only
        /// unfinished work. Retry tells the caller to run the same set again.
        /// </summary>
        private async Task<AutoTestCompletionResult> RunTemplatedTestSetAsync(AutoTestSet testSet, int testSetIndex)
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}(TestSet[{TestSets.IndexOf(testSet)}])");

            #region cancel, pause, and offline checks
            if (_autoTestCancelSource.IsCancellationRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - Cancellation requested. Returning {nameof(AutoTestCompletionResult)}.{nameof(AutoTestCompletionResult.Canceled)}.");
                return AutoTestCompletionResult.Canceled;
            }

            if (_pauseRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - {nameof(_pauseRequested)} is true. Returning {nameof(AutoTestCompletionResult)}.{nameof(AutoTestCompletionResult.Incomplete)}.");
                return AutoTestCompletionResult.Incomplete;
            }

            if (_activeGauge == null || !_activeGauge.IsConnected)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - {nameof(_activeGauge)} is null or not connected. Returning {nameof(AutoTestCompletionResult)}.{nameof(AutoTestCompletionResult.LostGauge)}.");
                return AutoTestCompletionResult.LostGauge;
            }

            #endregion

            // Set before any reading is taken because RecordBaselineReadingsAsync,
            // RunInducedPressureTargetAsync and CheckTestDirectionAsync all find the running set
            // through CurrentTestSetIndex.
            CurrentTestSetIndex = testSetIndex;

            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - {nameof(CurrentTestSetIndex)} set to {TestSets.IndexOf(testSet)}");

            // When the base class reports the gauge ready, the slower preparation (units,
            // settling, auto zero, time averaging) is skipped.
            bool gaugePrepared = IsGaugePrepared();

            if (!gaugePrepared)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - Gauge not ready. Preparing gauge for test.");
                gaugePrepared = await PrepareGaugeForTestAsync();
            }
            if (_autoTestCancelSource.IsCancellationRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - Cancellation requested. Returning {nameof(AutoTestCompletionResult)}.{nameof(AutoTestCompletionResult.Canceled)}.");
                return AutoTestCompletionResult.Canceled;
            }

            if (_pauseRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - {nameof(_pauseRequested)} = true. Returning {nameof(AutoTestCompletionResult)}.{nameof(AutoTestCompletionResult.Incomplete)}");
                return AutoTestCompletionResult.Incomplete;
            }

            // Preparation failed without a cancel or pause; a missing or disconnected gauge is
            // reported as LostGauge and anything else as Incomplete, which stops the run as a
            // pause does.
            if (!gaugePrepared)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - Error: {nameof(gaugePrepared)} still false.");
                if (_activeGauge == null || !_activeGauge.IsConnected)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - {nameof(_activeGauge)} is null or not connected. Returning {nameof(AutoTestCompletionResult)}.{nameof(AutoTestCompletionResult.Incomplete)}.");
                    return AutoTestCompletionResult.LostGauge;
                }
                else
                {
                    DM32ManagerBase.Logger.LogDebugMessage(
                    $"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - Returning {nameof(AutoTestCompletionResult)}.{nameof(AutoTestCompletionResult.Incomplete)}.");
                    return AutoTestCompletionResult.Incomplete;
                }
            }

            // Refreshes the stored gauge properties before the baseline; the returned values are
            // not used here.
            UpdateGaugeProperties();

            // A pre-test baseline is taken when the template asks for one and this set has none
            // that succeeded; a successful baseline from an earlier attempt, for example before a
            // pause, is reused.
            bool runBaselineBefore;
            if (Template.BaselineBefore)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - Template requires pre-test baseline.");
                if (testSet.BaselineBefore == null)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - {nameof(testSet.BaselineBefore)} is null. Setting {nameof(runBaselineBefore)} to true.");
                    runBaselineBefore = true;
                }
                else if (testSet.BaselineBefore.Result != TestTargetCompletionResult.Success)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - {nameof(testSet.BaselineBefore)}.{nameof(testSet.BaselineBefore.Result)} = {testSet.BaselineBefore.Result}. Setting {nameof(runBaselineBefore)} to true.");
                    runBaselineBefore = true;
                }
                else
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - {nameof(testSet.BaselineBefore)}.{nameof(testSet.BaselineBefore.Result)} = {testSet.BaselineBefore.Result}. Setting {nameof(runBaselineBefore)} to false.");
                    runBaselineBefore = false;
                }
            }
            else
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - Template doesn't require pre-test baseline. Setting {nameof(runBaselineBefore)} to false.");
                runBaselineBefore = false;
            }

            string autoTestAccuracyLevelString = "";
            if (runBaselineBefore)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - {nameof(runBaselineBefore)} is true. Starting BaselineBefore procedure.");
                // The earlier BaselineBefore is reset and removed on the UI thread before the new
                // one is added, so the set does not keep the failed result alongside the new
                // attempt.
                if (testSet.BaselineBefore != null)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - Removing existing BaselineBefore from {nameof(testSet.BaselineResults)}.");
                    await DispatchToUIAsync(() =>
                    {
                        testSet.BaselineBefore.Reset();
                        lock (testSet.BaselineResults)
                        {
                            testSet.BaselineResults.Remove(testSet.BaselineBefore);
                        }
                        NotifyBaselineTargetUpdate();
                    });
                }
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - Creating new BaselineBefore and adding to {nameof(testSet.BaselineResults)}.");
                // The new result is added to BaselineResults before recording starts because
                // RecordBaselineReadingsAsync finds its CollectionIndex with IndexOf on the
                // current set's BaselineResults; listeners can also show it while samples arrive.
                BaselineResult baselineBeforeResult = new BaselineResult(BaselineOrder.Before);
                await DispatchToUIAsync(() =>
                {
                    lock (testSet.BaselineResults)
                    {
                        testSet.BaselineResults.Add(baselineBeforeResult);
                    }
                });
                NotifyBaselineTargetUpdate();

                TestTargetCompletionResult baselineBeforeCompletionResult = await RunBaselineTestAsync(testSet.TestDirection, baselineBeforeResult);

                // The gauge is checked only when the baseline was not canceled, so a user cancel
                // is still reported as Canceled even if the gauge also dropped.
                if (baselineBeforeCompletionResult != TestTargetCompletionResult.Canceled)
                {
                    if (_activeGauge == null || !_activeGauge.IsConnected)
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - {nameof(_activeGauge)} is null or not connected. Returning {nameof(AutoTestCompletionResult)}.{nameof(AutoTestCompletionResult.LostGauge)}.");
                        return AutoTestCompletionResult.LostGauge;
                    }
                }

                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - BaslineBefore result = {baselineBeforeCompletionResult}.");
                AutoTestCompletionResult beforeTestResult = AutoTestCompletionResult.NoResult;
                // Through ConvertToAutoTestResult an Incomplete baseline (a pause or too few
                // samples) stops the run as Incomplete, and a canceled one ends the set as
                // Canceled.
                if (baselineBeforeCompletionResult != TestTargetCompletionResult.Success)
                {
                    beforeTestResult = ConvertToAutoTestResult(baselineBeforeCompletionResult);
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - BaslineBefore didn't complete successfully. Returning {beforeTestResult}.");
                    return beforeTestResult;
                }

                // Grades the baseline range in three bands. Taking StandardAccuracyMaximum 5 and
                // ReducedAccuracyMaximum 8 as an example: a range of 4 or exactly 5 is standard
                // accuracy with no dialog; 6 shows the reduced-accuracy dialog with Continue,
                // Cancel and Retry; 8 or more marks the test invalid and offers only Retry or
                // Cancel, where Cancel returns Failed.
                if (Template.AccuracyLevelBasedOn == AccuracyLevelBase.BaselineRange)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - {nameof(Template)}.{nameof(Template.AccuracyLevelBasedOn)} == {nameof(AccuracyLevelBase)}.{nameof(AccuracyLevelBase.BaselineRange)}.");
                    if (baselineBeforeResult.BaselineRange > Template.StandardAccuracyMaximum && baselineBeforeResult.BaselineRange < Template.ReducedAccuracyMaximum)
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - Baseline range exceeds allowed value for standard accuracy. Prompting user with results.");
                        autoTestAccuracyLevelString = TestBaseStrings.ReducedAccuracy;
                        // The dialog returns the chosen button's text, so responses are compared
                        // with the same localized strings used as DialogCommand labels; Continue
                        // matches neither branch and falls through with the reduced-accuracy label
                        // kept.
                        string response = await ShowDialogAsync(BaselineStandardAccuracyLimitExceededDialogText,
                            TestBaseStrings.BaselinePressureTestWarning, new DialogCommand(TestBaseStrings.Continue), new DialogCommand(TestBaseStrings.Cancel), new DialogCommand(TestBaseStrings.Retry));

                        if (response == TestBaseStrings.Cancel)
                        {
                            return AutoTestCompletionResult.Canceled;
                        }
                        else if (response == TestBaseStrings.Retry)
                        {
                            // Marking the baseline Failed makes the rerun's pre-test check decide
                            // to take a new baseline.
                            testSet.BaselineBefore.Result = TestTargetCompletionResult.Failed;
                            return AutoTestCompletionResult.Retry;
                        }
                    }
                    else if (baselineBeforeResult.BaselineRange >= Template.ReducedAccuracyMaximum)
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - Baseline range exceeds allowed value for reduced accuracy. Test invalid. Prompting user with results.");
                        autoTestAccuracyLevelString = TestBaseStrings.Invalid;
                        string response = await ShowDialogAsync(BaselineReducedAccuracyLimitExceededDialogText,
                            TestBaseStrings.BaselinePressureTestWarning, new DialogCommand(TestBaseStrings.Retry), new DialogCommand(TestBaseStrings.Cancel));
                        if (response == TestBaseStrings.Retry)
                        {
                            testSet.BaselineBefore.Result = TestTargetCompletionResult.Failed;
                            return AutoTestCompletionResult.Retry;
                        }
                        else
                        {
                            return AutoTestCompletionResult.Failed;
                        }
                    }
                    else
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - Baseline range acceptable for standard accuracy.");
                        autoTestAccuracyLevelString = TestBaseStrings.StandardAccuracy;
                    }
                }
                else if (Template.AccuracyLevelBasedOn == AccuracyLevelBase.BaselinePosNegAvgAbsoluteValue)
                {
                    double posAvgBaselineValue = Math.Abs(baselineBeforeResult.PositiveAverageBaseline);
                    double negAvgBaselineValue = Math.Abs(baselineBeforeResult.NegativeAverageBaseline);
                    if (posAvgBaselineValue > Template.ReducedAccuracyMaximum || negAvgBaselineValue > Template.ReducedAccuracyMaximum)
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - Baseline average exceeds allowed value for valid test. Prompting user with results.");
                        autoTestAccuracyLevelString = TestBaseStrings.Invalid;
                        string response = await ShowDialogAsync(BaselineAbsoluteValueLimitExceededDialogText,
                            TestBaseStrings.BaselinePressureTestWarning, new DialogCommand(TestBaseStrings.Retry), new DialogCommand(TestBaseStrings.Cancel));
                        if (response == TestBaseStrings.Retry)
                        {
                            testSet.BaselineBefore.Result = TestTargetCompletionResult.Failed;
                            return AutoTestCompletionResult.Retry;
                        }
                        else
                        {
                            return AutoTestCompletionResult.Failed;
                        }
                    }
                }
            }

            // Last cancel and pause check before the confirmation dialog, so a request made during
            // the baseline does not lead to that dialog.
            if (_autoTestCancelSource.IsCancellationRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - Cancellation requested. Returning {nameof(AutoTestCompletionResult)}.{nameof(AutoTestCompletionResult.Canceled)}.");
                return AutoTestCompletionResult.Canceled;
            }

            if (_pauseRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - {nameof(_pauseRequested)} is true. Returning {nameof(AutoTestCompletionResult)}.{nameof(AutoTestCompletionResult.Incomplete)}.");
                return AutoTestCompletionResult.Incomplete;
            }

            // InducedWarningShown belongs to the set, so the confirmation shows once per set,
            // including when a resumed set has already passed it; the Retry answer clears it
            // again.
            if (!testSet.InducedWarningShown)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - _inducedWarningShown is false. Displaying induced presure warning.");
                string warningText = "";
                string startText = TestBaseStrings.Start;
                string cancelText = TestBaseStrings.Cancel;
                string altText = null;

                // With a successful pre-test baseline the text reports its average, range, lowest
                // and highest PrA, converted from Pa to the display unit, and a third Retry button
                // lets the user take the baseline again.
                if (testSet.BaselineBefore != null && testSet.BaselineBefore.Result == TestTargetCompletionResult.Success)
                {
                    #region Use baseline to seed induced pressure collection

                    altText = TestBaseStrings.Retry;
                    string numFormat = PressureUnitInfo.GetNumericStringFormat();
                    string outsideFormat = PressureUnitInfo.GetNumericStringFormat(false);

                    double convBaseline = CommonCalcApp.Conversion.UnitConvert(testSet.BaselineBefore.AverageBaseline, Units.Pa, PressureUnitInfo.UnitEnum);
                    double convRange = CommonCalcApp.Conversion.UnitConvert(testSet.BaselineBefore.BaselineRange, Units.Pa, PressureUnitInfo.UnitEnum);
                    double convLow = CommonCalcApp.Conversion.UnitConvert(testSet.BaselineBefore.Readings.Min(r => r.PrA), Units.Pa, PressureUnitInfo.UnitEnum);
                    double convHigh = CommonCalcApp.Conversion.UnitConvert(testSet.BaselineBefore.Readings.Max(r => r.PrA), Units.Pa, PressureUnitInfo.UnitEnum);
                    warningText = TestBaseStrings.FiveParameter.BaselineAvgNpaRangeNPaRangeCalc(
                            convBaseline.ToString(numFormat, LocalizationManager.CurrentCulture.NumberFormat),
                            convRange.ToString(outsideFormat, LocalizationManager.CurrentCulture.NumberFormat),
                            convLow.ToString(outsideFormat, LocalizationManager.CurrentCulture.NumberFormat),
                            convHigh.ToString(outsideFormat, LocalizationManager.CurrentCulture.NumberFormat),
                            PressureUnitInfo.Display
                            );

                    double convStdMax = CommonCalcApp.Conversion.UnitConvert(this.Template.StandardAccuracyMaximum, Units.Pa, PressureUnitInfo.UnitEnum);
                    string accuracyRangeText = TestBaseStrings.TwoParameter.RangeLessThanNPressureUnits(convStdMax.ToString(outsideFormat, LocalizationManager.CurrentCulture.NumberFormat), PressureUnitInfo.Display);
                    // Only in BaselineRange mode are the accuracy label and the standard limit
                    // appended after " = ".
                    if (Template.AccuracyLevelBasedOn == AccuracyLevelBase.BaselineRange)
                    {
                        warningText += " = " + autoTestAccuracyLevelString + " " + accuracyRangeText;
                    }
                    warningText += Environment.NewLine + InducedTestWithBaselineStartDialogText;
                    #endregion
                }
                else
                {
                    // Without a usable baseline the text only names the direction to be tested,
                    // upper-cased, above the start instruction.
                    string testTypeText = (testSet.TestDirection == TestDirection.Depressurize) ? TestBaseStrings.Depressurize : TestBaseStrings.Pressurize;
                    warningText = ($"Ensure your equipment is set up to perform a {testTypeText} test").ToUpper() + Environment.NewLine + InducedTestNoBaselineStartDialogText;
                }
                string tapActionResult = "";
                string pressureTestDirText = testSet.TestDirection == TestDirection.Depressurize ? TestBaseStrings.DepressurizeTestSet : TestBaseStrings.PressurizeTestSet;

                // altText is non-null only in the baseline branch, which selects the three-button
                // dialog over the two-button one.
                if (altText == null)
                {
                    tapActionResult = await ShowDialogAsync(warningText,
                        pressureTestDirText, new DialogCommand(startText), new DialogCommand(cancelText));
                }
                else
                {
                    tapActionResult = await ShowDialogAsync(warningText,
                        pressureTestDirText, new DialogCommand(startText), new DialogCommand(cancelText), new DialogCommand(altText));
                }

                // The flag is set before the answer is handled, so after Start or Cancel the
                // dialog is not shown again for this set; Retry puts it back to false so the
                // dialog appears after the new baseline.
                testSet.InducedWarningShown = true;
                if (tapActionResult == TestBaseStrings.Retry)
                {
                    NotifyBaselineTargetUpdate();
                    testSet.BaselineBefore.Result = TestTargetCompletionResult.Failed;
                    testSet.InducedWarningShown = false;
                    return AutoTestCompletionResult.Retry;
                }
                else if (tapActionResult == TestBaseStrings.Cancel)
                {
                    return AutoTestCompletionResult.Canceled;
                }
            }
            // Reached on every path into the induced stage, including a resume that skipped the
            // dialog, so State reads InducedPressureInProgress before any target is sought.
            State = AutoTestState.InducedPressureInProgress;

            // Gauge setup for induced pressure runs once per run: the flag is cleared when a run
            // starts or restored from saved state, so a second set normally skips it. The baseline
            // average passed in appears only in that method's log line.
            if (!_gaugeInducedTestSetupComplete)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - {nameof(_gaugeInducedTestSetupComplete)} is false. Running gauge setup.");
                if (Template.BaselineBefore && testSet.BaselineResults.Count > 0)
                {
                    await InducedPressureSetupGaugeAsync(testSet.BaselineResults[0].AverageBaseline);
                }
                else
                {
                    await InducedPressureSetupGaugeAsync();
                }
            }
            // Setup can end early without a gauge, so the connection is checked again before the
            // targets.
            if (_activeGauge == null || !_activeGauge.IsConnected)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - {nameof(_activeGauge)} is null or not connected. Returning {nameof(AutoTestCompletionResult)}.{nameof(AutoTestCompletionResult.LostGauge)}.");
                return AutoTestCompletionResult.LostGauge;
            }

            if (_autoTestCancelSource.IsCancellationRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - Cancellation requested. Returning {nameof(AutoTestCompletionResult)}.{nameof(AutoTestCompletionResult.Canceled)}.");
                return AutoTestCompletionResult.Canceled;
            }

            if (_pauseRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - {nameof(_pauseRequested)} is true. Returning {nameof(AutoTestCompletionResult)}.{nameof(AutoTestCompletionResult.Incomplete)}.");
                return AutoTestCompletionResult.Incomplete;
            }

            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - Starting to loop through {nameof(testSet.InducedPressureTargets)}.");

            // Targets already marked Success, for example from before a pause, are skipped; the
            // first target that does not succeed ends the set with its converted result, so
            // UnableToReachTargetPressure becomes Error and Canceled stays Canceled.
            foreach (InducedPressureResult autoTestTarget in testSet.InducedPressureTargets)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - Starting InducedPressureTarget {autoTestTarget.Index}: {autoTestTarget.TargetPressure} Pa.");

                if (autoTestTarget.Result != TestTargetCompletionResult.Success)
                {
                    NotifyAutoTestTargetUpdate();
                    await RunInducedPressureTargetAsync(testSet, autoTestTarget);

                    if (autoTestTarget.Result != TestTargetCompletionResult.Success)
                    {
                        AutoTestCompletionResult inducedTestResult = ConvertToAutoTestResult(autoTestTarget.Result);
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - InducedPressureTarget {autoTestTarget.Index} unsucessful. Returning {inducedTestResult}.");
                        return inducedTestResult;
                    }
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - InducedPressureTarget {autoTestTarget.Index} completed sucessfully. Moving to next InducedPressureTarget.");
                }
                else
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - InducedPressureTarget {autoTestTarget.Index} completed sucessfully. Moving to next InducedPressureTarget.");
                }
            }

            if (_autoTestCancelSource.IsCancellationRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - Cancellation requested. Returning {nameof(AutoTestCompletionResult)}.{nameof(AutoTestCompletionResult.Canceled)}.");
                return AutoTestCompletionResult.Canceled;
            }

            if (_pauseRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - {nameof(_pauseRequested)} is true. Returning {nameof(AutoTestCompletionResult)}.{nameof(AutoTestCompletionResult.Incomplete)}.");
                return AutoTestCompletionResult.Incomplete;
            }

            // Same rule as before the targets: a post-test baseline runs when the template asks
            // for one and this set has none that succeeded.
            bool runBaselineAfter;
            if (Template.BaselineAfter)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - Template requires post-test baseline.");
                if (testSet.BaselineAfter == null)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - {nameof(testSet.BaselineAfter)} is null. Setting {nameof(runBaselineAfter)} to true.");
                    runBaselineAfter = true;
                }
                else if (testSet.BaselineAfter.Result != TestTargetCompletionResult.Success)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - {nameof(testSet.BaselineAfter)}.{nameof(testSet.BaselineAfter.Result)} = {testSet.BaselineAfter.Result}. Setting {nameof(runBaselineAfter)} to true.");
                    runBaselineAfter = true;
                }
                else
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - {nameof(testSet.BaselineAfter)}.{nameof(testSet.BaselineAfter.Result)} = {testSet.BaselineAfter.Result}. Setting {nameof(runBaselineAfter)} to false.");
                    runBaselineAfter = false;
                }
            }
            else
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - Template doesn't require post-test baseline.");
                runBaselineAfter = false;
            }
            if (runBaselineAfter)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - {nameof(runBaselineAfter)} is true. Starting BaselineAfter procedure.");
                // The old BaselineAfter is reset and removed first; listeners are told once, after
                // the new result is added.
                if (testSet.BaselineAfter != null)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - Removing existing BaselineAfter from {nameof(testSet.BaselineResults)}.");
                    await DispatchToUIAsync(() =>
                    {
                        testSet.BaselineAfter.Reset();
                        lock (testSet.BaselineResults)
                        {
                            testSet.BaselineResults.Remove(testSet.BaselineAfter);
                        }
                    });
                }

                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - Creating new BaselineAfter and adding to {nameof(testSet.BaselineResults)}.");
                BaselineResult baselineAfterResult = new BaselineResult(BaselineOrder.After);
                await DispatchToUIAsync(() =>
                {
                    lock (testSet.BaselineResults)
                    {
                        testSet.BaselineResults.Add(baselineAfterResult);
                    }
                });
                NotifyBaselineTargetUpdate();

                TestTargetCompletionResult baselineAfterTestResult = await RunBaselineTestAsync(testSet.TestDirection, baselineAfterResult);

                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - BaselineAfter result = {baselineAfterTestResult}.");
                // Unlike the pre-test baseline, no gauge check happens here, so a disconnected
                // gauge comes back from RunBaselineTestAsync as Incomplete and RunTestSetsAsync
                // stops as it would for a pause.
                if (baselineAfterTestResult != TestTargetCompletionResult.Success)
                {
                    AutoTestCompletionResult afterTestResult = ConvertToAutoTestResult(baselineAfterTestResult);
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - BaselineAfter didn't complete successfully. Returning {afterTestResult}.");
                    return afterTestResult;
                }
            }
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunTemplatedTestSetAsync)}({TestSets.IndexOf(testSet)}) - TestSet completed successfully. Returning {AutoTestCompletionResult.Success}.");
            return AutoTestCompletionResult.Success;
        }

        /// <summary>
        /// Acts on the final Result. Success runs TestComplete. LostGauge shows a reconnect dialog,
        /// then pauses with force-complete during a baseline or induced stage, or cancels and
        /// resets if nothing had started. Retry cancels and then awaits RestartAsync(false) inside
        /// this call. Canceled cancels and resets while keeping the baseline and the result.
        /// Anything else, such as Incomplete or Error, only cancels and keeps the collected data.
        /// </summary>
        private async Task EndTestAsync()
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(EndTestAsync)}()");

            bool resetTest = false;
            bool keepBaseline = false;
            bool keepResult = false;
            switch (Result)
            {
                case AutoTestCompletionResult.Success:
                    TestComplete();
                    break;
                case AutoTestCompletionResult.LostGauge:
                    await ShowDialogAsync(TestBaseStrings.LostConnectionToDM32ReconnectResume, TestBaseStrings.DM32ConnectionError);
                    if (State == AutoTestState.BaselineInProgress || State == AutoTestState.InducedPressureInProgress)
                    {
                        PauseAndForceComplete(false);
                    }
                    else if (State == AutoTestState.NotStarted)
                    {
                        Cancel();
                        resetTest = true;
                    }
                    break;
                case AutoTestCompletionResult.Retry:
                    Cancel();
                    await RestartAsync(false);
                    break;
                // Cancel sets Result to Canceled before Reset runs, and keepResult stops Reset
                // from clearing it, so a later ResumeFromStateAsync sees Canceled and restarts.
                case AutoTestCompletionResult.Canceled:
                    resetTest = true;
                    keepBaseline = true;
                    keepResult = true;
                    Cancel();
                    break;
                // Cancel also sets Result to Canceled, so an Incomplete or Error summary from
                // RunTestSetsAsync ends as Canceled here.
                default:
                    Cancel();
                    break;
            }
            if (resetTest)
            {
                Reset(keepBaseline, keepResult);
            }
        }

        /// <summary>
        /// The base class cancellation runs first, then Result is forced to Canceled, replacing
        /// whatever outcome the run had recorded.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            Result = AutoTestCompletionResult.Canceled;
        }

        #region gauge control
        /// <summary>
        /// Readies the gauge before a set: locks the display, sets units for both channels, waits
        /// for PrA to settle, auto-zeroes and applies the template's time averaging. While the
        /// gauge is reconnecting each gauge command is skipped but the status messages still
        /// appear. Returns false on cancel, pause, disconnect or a null gauge, and true once every
        /// step has run.
        /// </summary>
        protected override async Task<bool> PrepareGaugeForTestAsync()
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(PrepareGaugeForTestAsync)}()");

            if (_autoTestCancelSource.IsCancellationRequested) { return false; }
            if (_pauseRequested) { DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(PrepareGaugeForTestAsync)} - {nameof(_pauseRequested)} is true. Returning false."); return false; }

            try
            {
                if (!_activeGauge.Reconnecting)
                {
                    _activeGauge.SetDisplayLock(true);
                }

                NotifyStatusUpdate(TestBaseStrings.InitializingGauge);

                if (!_activeGauge.Reconnecting)
                {
                    _activeGauge.SetChannelAUnits(Template.ChannelAUnits.Index);
                    _activeGauge.SetChannelBUnits(Template.DefaultMode.ID);
                }

                await WaitIfNotPausingAsync(500).ConfigureAwait(false);
                double currentPrA = 0;

                if (!_activeGauge.Reconnecting)
                {
                    currentPrA = _activeGauge.GetCurrentPressureA();
                }
                // While reconnecting, currentPrA stays 0, so the settling loop below is skipped.
                if (Math.Abs(currentPrA) > 3)
                {
                    double change = 100;
                    int count = 0;
                    // Waits while PrA is above 3 in magnitude and still moving, comparing two
                    // reads one second apart on each pass. For example 12.0 then 11.2 differ by
                    // 0.8, so it loops; 10.9 then 10.7 differ by 0.2, so it stops even though PrA
                    // is still above 3. The first pass always runs because change starts at 100.
                    while (Math.Abs(currentPrA) > 3 && change >= 0.5)
                    {
                        if (_autoTestCancelSource.IsCancellationRequested)
                        {
                            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(PrepareGaugeForTestAsync)} - {nameof(_autoTestCancelSource)}.{nameof(_autoTestCancelSource.IsCancellationRequested)} is true. Returning false.");
                            return false;
                        }

                        if (_pauseRequested)
                        {
                            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(PrepareGaugeForTestAsync)} - {nameof(_pauseRequested)} is true. Returning false.");
                            return false;
                        }

                        if (!_activeGauge.IsConnected || _activeGauge.Reconnecting)
                        {
                            return false;
                        }

                        currentPrA = _activeGauge.GetCurrentPressureA();

                        await WaitIfNotPausingAsync(1000).ConfigureAwait(false);
                        change = Math.Abs(currentPrA - _activeGauge.GetCurrentPressureA());

                        // While unsettled, the parity of count alternates the status between the
                        // waiting message and an empty string on each pass.
                        if (change >= 0.5)
                        {
                            if (count % 2 == 0)
                            {
                                NotifyStatusUpdate(TestBaseStrings.WaitingForPressureToStabilize);
                            }
                            else
                            {
                                NotifyStatusUpdate(String.Empty);
                            }
                        }
                        count++;
                    }
                }

                // Auto zero follows the settling loop, so it is taken once PrA has stopped moving
                // or is within 3.
                NotifyStatusUpdate(TestBaseStrings.AutoZeroingGauge);
                if (!_activeGauge.Reconnecting)
                {
                    _activeGauge.DoAutoZero();
                }

                NotifyStatusUpdate(TestBaseStrings.OneParameter.SettingTimeAvgNSeconds(Template.TimeAvgInterval.ToString()));
                // Time averaging is changed only when the gauge's value differs. For gauges that
                // are not IsDM32X the code then waits one second per averaging second, plus a
                // final second in all cases, so TimeAvgInterval 5 waits about 6 s, or 1 s on an
                // IsDM32X gauge.
                if (!_activeGauge.Reconnecting && _activeGauge.GetTimeAveraging() != Template.TimeAvgInterval)
                {
                    _activeGauge.SetTimeAveraging(Template.TimeAvgInterval);
                    if (_pauseRequested)
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(PrepareGaugeForTestAsync)} - {nameof(_pauseRequested)} is true. Returning false.");
                        return false;
                    }
                    if (!_activeGauge.IsDM32X)
                    {
                        for (int count = 0; count < Template.TimeAvgInterval; count++)
                        {
                            await WaitIfNotPausingAsync(1000).ConfigureAwait(false);
                        }
                    }
                    await WaitIfNotPausingAsync(1000).ConfigureAwait(false);
                }

                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(PrepareGaugeForTestAsync)} - Gauge setup complete. Returning true.");
                return true;
            }
            catch (NullReferenceException)
            {
                if (_activeGauge == null)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(PrepareGaugeForTestAsync)} - {nameof(_activeGauge)} is null. Returning false.");
                }
                return false;
            }
        }

        /// <summary>
        /// Takes one baseline: marks the state, stops the fan and calls SetBaseline(false, 0),
        /// waits for PrA to settle if it is above 3 in magnitude, optionally asks the user to
        /// start, then records samples. Success needs at least the required number of samples in
        /// baselineResult.Readings; the result is written on baselineResult as well as returned.
        /// </summary>
        private async Task<TestTargetCompletionResult> RunBaselineTestAsync(TestDirection direction, BaselineResult baselineResult)
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunBaselineTestAsync)}");
            if (baselineResult == null) { throw new ArgumentNullException(nameof(baselineResult)); }

            // State and BaselineInProgress are set before the checks; RecordBaselineReadingsAsync
            // records nothing when BaselineInProgress is false.
            State = AutoTestState.BaselineInProgress;
            BaselineInProgress = true;

            if (_activeGauge == null || !_activeGauge.IsConnected)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunBaselineTestAsync)} - {nameof(_activeGauge)} is null or not connected. Returning {TestTargetCompletionResult.Incomplete}");
                baselineResult.Result = TestTargetCompletionResult.Incomplete;
                return baselineResult.Result;
            }
            if (_autoTestCancelSource.IsCancellationRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunBaselineTestAsync)} - Cancellation requested. Returning {TestTargetCompletionResult.Canceled}");
                baselineResult.Result = TestTargetCompletionResult.Canceled;
                BaselineInProgress = false;
                return baselineResult.Result;
            }

            if (_pauseRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunBaselineTestAsync)} - {nameof(_pauseRequested)} is true. Returning {nameof(TestTargetCompletionResult)}.{nameof(TestTargetCompletionResult.Incomplete)}.");
                baselineResult.Result = TestTargetCompletionResult.Incomplete;
                return baselineResult.Result;
            }

            // The gauge is checked again right before the commands; the catch covers it becoming
            // null between the check and a call, and any other NullReferenceException is rethrown
            // with throw; so its stack trace is kept.
            if (_activeGauge != null && _activeGauge.IsConnected && !_activeGauge.Reconnecting)
            {
                try
                {
                    _activeGauge.StopFan();
                    _activeGauge.SetBaseline(false, 0);
                }
                catch (NullReferenceException)
                {
                    if (_activeGauge == null)
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunBaselineTestAsync)} - {nameof(_activeGauge)} is null. Returning {nameof(TestTargetCompletionResult)}.{nameof(TestTargetCompletionResult.Incomplete)}.");
                        return TestTargetCompletionResult.Incomplete;
                    }
                    else
                    {
                        throw;
                    }
                }

            }

            // Reads only channel A pressure; a disconnected gauge returns Incomplete here without
            // writing it to baselineResult.Result.
            CurrentGaugeProperties props = UpdateCustomGaugeProperties(GaugeCommand.GetCurrentPressureA);
            if (!props.Connected)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunBaselineTestAsync)} - {nameof(_activeGauge)} is null or not connected. Returning {nameof(TestTargetCompletionResult)}.{nameof(TestTargetCompletionResult.Incomplete)}.");
                return TestTargetCompletionResult.Incomplete;
            }

            // Unlike PrepareGaugeForTestAsync this loop has no magnitude exit: after an initial 2
            // s wait it keeps comparing reads one second apart until two differ by less than 0.5,
            // however large PrA still is.
            if (Math.Abs(props.PressureA) > 3)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunBaselineTestAsync)} - Waiting for pressure to stabilize.");
                await WaitIfNotPausingAsync(2000).ConfigureAwait(false);

                double change = 100;
                int count = 0;
                while (change >= 0.5)
                {
                    if (_autoTestCancelSource.IsCancellationRequested)
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunBaselineTestAsync)} - Cancellation requested. Returning {nameof(TestTargetCompletionResult)}.{nameof(TestTargetCompletionResult.Canceled)}");
                        baselineResult.Result = TestTargetCompletionResult.Canceled;
                        BaselineInProgress = false;
                        return baselineResult.Result;
                    }
                    if (_pauseRequested)
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunBaselineTestAsync)} - {nameof(_pauseRequested)} is true. Returning {nameof(TestTargetCompletionResult)}.{nameof(TestTargetCompletionResult.Incomplete)}");
                        baselineResult.Result = TestTargetCompletionResult.Incomplete;
                        return baselineResult.Result;
                    }
                    props = UpdateCustomGaugeProperties(GaugeCommand.GetCurrentPressureA);
                    if (!props.Connected)
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunBaselineTestAsync)} - {nameof(_activeGauge)} is null. Returning {nameof(TestTargetCompletionResult)}.{nameof(TestTargetCompletionResult.Incomplete)}.");
                        baselineResult.Result = TestTargetCompletionResult.Incomplete;
                        return baselineResult.Result;
                    }
                    double currentPrA = props.PressureA;
                    await WaitIfNotPausingAsync(1000).ConfigureAwait(false);
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunBaselineTestAsync)} - Waiting for stabilzation...");
                    props = UpdateCustomGaugeProperties(GaugeCommand.GetCurrentPressureA);
                    if (!props.Connected)
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunBaselineTestAsync)} - {nameof(_activeGauge)} is null. Returning {nameof(TestTargetCompletionResult)}.{nameof(TestTargetCompletionResult.Incomplete)}.");
                        baselineResult.Result = TestTargetCompletionResult.Incomplete;
                        return baselineResult.Result;
                    }
                    change = Math.Abs(currentPrA - props.PressureA);
                    if (change >= 0.5)
                    {
                        if (count % 2 == 0)
                        {
                            NotifyStatusUpdate(TestBaseStrings.WaitingForPressureToStabilize);
                        }
                        else
                        {
                            NotifyStatusUpdate(String.Empty);
                        }
                    }
                    count++;
                }
            }

            // A pause requested during settling returns Incomplete before the start dialog
            // appears.
            if (_pauseRequested)
            {
                baselineResult.Result = TestTargetCompletionResult.Incomplete;
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunBaselineTestAsync)} - {nameof(_pauseRequested)} is true. Returning {nameof(TestTargetCompletionResult)}.{nameof(TestTargetCompletionResult.Incomplete)}");
                return baselineResult.Result;
            }

            string pressureTestDirText = (direction == TestDirection.Depressurize) ? TestBaseStrings.DepressurizeTestSet : TestBaseStrings.PressurizeTestSet;
            // With PauseForBaseline the user must confirm. A pre-test baseline adds an upper-cased
            // line naming the direction above its start text; a post-test baseline shows only its
            // start text. Cancel marks the baseline Canceled.
            if (Template.PauseForBaseline)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunBaselineTestAsync)} - Showing baseline warning dialog.");
                string tapDirText = (direction == TestDirection.Depressurize) ? TestBaseStrings.Depressurize : TestBaseStrings.Pressurize;
                string warningText = (baselineResult.IsBaselineBefore) ?
                    $"Ensure your equipment is set up to perform a {tapDirText} test".ToUpper() + Environment.NewLine + PreTestBaselineTestStartDialogText :
                    PostTestBaselineTestStartDialogText;

                string response = await ShowDialogAsync(warningText,
                    pressureTestDirText, new DialogCommand(TestBaseStrings.Start), new DialogCommand(TestBaseStrings.Cancel));

                if (response == TestBaseStrings.Cancel)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunBaselineTestAsync)} - User selected {response}. Returning {nameof(TestTargetCompletionResult)}.{nameof(TestTargetCompletionResult.Canceled)}");
                    baselineResult.Result = TestTargetCompletionResult.Canceled;
                    BaselineInProgress = false;
                    return baselineResult.Result;
                }
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunBaselineTestAsync)} - User selected {response}. Continuing.");
            }
            if (_activeGauge == null || !_activeGauge.IsConnected) { return TestTargetCompletionResult.Incomplete; }
            // TimeAvg is read from the gauge at this point, not from the template; the end time
            // equals the start time until recording returns.
            baselineResult.TimeAvg = _activeGauge.GetTimeAveraging();
            baselineResult.StartTime = DateTime.Now;
            baselineResult.EndTime = baselineResult.StartTime;
            await RecordBaselineReadingsAsync(baselineResult);
            baselineResult.EndTime = DateTime.Now;

            if (_autoTestCancelSource.IsCancellationRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunBaselineTestAsync)} - Cancellation requested. Returning {TestTargetCompletionResult.Canceled}.");
                baselineResult.Result = TestTargetCompletionResult.Canceled;
            }

            // The required count matches RecordBaselineReadingsAsync: BaselineMinimumSamples when
            // it is above 1, otherwise BaselineMinimumDuration one-second samples. For example 10
            // samples over 60 s needs 10 readings, while 1 sample with a duration of 30 needs 30.
            int totalBaselineReadings;
            if (Template.BaselineMinimumSamples > 1)
            {
                totalBaselineReadings = Template.BaselineMinimumSamples;
            }
            else
            {
                totalBaselineReadings = Template.BaselineMinimumDuration;
            }
            if (baselineResult.Readings.Count >= totalBaselineReadings)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunBaselineTestAsync)} - baselineResult.Readings.Count >= totalBaselineReadings. Setting result to {TestTargetCompletionResult.Success}");
                baselineResult.Result = TestTargetCompletionResult.Success;
                string baselineCompletionText = (baselineResult.IsBaselineBefore) ? TestBaseStrings.PreTestBaselineComplete : TestBaseStrings.PostTestBaselineComplete;
                NotifyStatusUpdate(baselineCompletionText);
            }
            else
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunBaselineTestAsync)} - baselineResult.Readings.Count too low. Setting result to {TestTargetCompletionResult.Incomplete}.");
                baselineResult.Result = TestTargetCompletionResult.Incomplete;
            }

            BaselineInProgress = false;
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunBaselineTestAsync)}({baselineResult}) - Returning result {baselineResult.Result}");
            return baselineResult.Result;
        }

        /// <summary>
        /// Fills baselineTarget.Readings with averaged samples until it holds the required count.
        /// Each sample averages a number of one-second readings; a reading with no response is
        /// retried after 500 ms, while an incomplete reading or a disconnected gauge stops
        /// collection and leaves the baseline short. Each stored sample gets its set and result
        /// indexes and raises BaselineTargetUpdated.
        /// </summary>
        private async Task RecordBaselineReadingsAsync(BaselineResult baselineTarget)
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RecordBaselineReadingsAsync)}()");
            if (baselineTarget == null) { throw new ArgumentNullException(nameof(baselineTarget)); }

            if (!BaselineInProgress)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RecordBaselineReadingsAsync)} - {nameof(BaselineInProgress)} is false. Returning.");
                return;
            }

            if (_autoTestCancelSource.IsCancellationRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RecordBaselineReadingsAsync)} - Cancellation requested. Returning.");
                return;
            }
            if (_pauseRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RecordBaselineReadingsAsync)} - {nameof(_pauseRequested)} is true. Returning.");
                return;
            }

            int x = 1;
            double secondsPerReading;
            int totalBaselineReadings;
            // Duration is split across samples: 60 s and 10 samples gives 6 s per sample, and 65 s
            // and 10 samples also gives 6, because the (int) cast below drops any fraction. With a
            // duration shorter than the sample count, such as 5 s and 10 samples, each sample gets
            // 0 seconds, the inner loop never runs, no average is made and collection returns with
            // no readings.
            if (Template.BaselineMinimumSamples > 1)
            {
                secondsPerReading = Template.BaselineMinimumDuration / Template.BaselineMinimumSamples;
                totalBaselineReadings = Template.BaselineMinimumSamples;
            }
            else
            {
                secondsPerReading = 1;
                totalBaselineReadings = Template.BaselineMinimumDuration;
            }
            while (true)
            {
                if (_autoTestCancelSource.IsCancellationRequested)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RecordBaselineReadingsAsync)} - Cancellation requested. Returning.");
                    return;
                }
                if (_pauseRequested)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RecordBaselineReadingsAsync)} - {nameof(_pauseRequested)} is true. Returning.");
                    return;
                }
                // Recreated on every pass so each sample averages only its own readings.
                TestReading baselineAverageReading = null;
                int seconds = (int)secondsPerReading;
                List<TestReading> sumReadings = new List<TestReading>();
                string statusMessage = "";
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RecordBaselineReadingsAsync)} - Getting sample {x}");
                // One pass per second of the sample; y is also passed to GetTestReading as the
                // reading index.
                for (int y = 0; y < seconds; y++)
                {
                    TestReading baselineReading;
                    // If BaselineInProgress turns false mid-sample, the remaining readings come
                    // from GetDefaultTestReading without the one-second wait.
                    if (!BaselineInProgress)
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RecordBaselineReadingsAsync)} - {nameof(BaselineInProgress)} is false. Setting reading to default.");
                        baselineReading = GetDefaultTestReading();
                    }
                    else
                    {
                        baselineReading = GetTestReading(y);
                        await WaitIfNotPausingAsync(1000).ConfigureAwait(false);
                    }
                    // A missing response is retried for the same y after 500 ms, with no limit on
                    // attempts, while the status shows the bad-reading message.
                    if (baselineReading.DidNotReceiveResponse)
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RecordBaselineReadingsAsync)} - Didn't receive a response. Probably a comms error. Retrying last reading.");
                        NotifyStatusUpdate(TestBaseStrings.BadReadingReceived);
                        await Task.Delay(500);
                        y--;
                        continue;
                    }
                    else if (baselineReading.IsIncompleteOrGaugeDisconnected())
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RecordBaselineReadingsAsync)} - GetTestReading returned invalid value. Returning.");
                        return;
                    }
                    sumReadings.Add(baselineReading);
                    statusMessage = TestBaseStrings.OneParameter.AcquiringBaselineReadingN(x.ToString());
                    // From 5 seconds per sample upward the status adds a countdown; with 6 seconds
                    // it shows 6, 5, 4, 3, 2 and 1.
                    if (seconds >= 5)
                    {
                        statusMessage += String.Format(" ({0})", seconds - y);
                    }
                    if (AutoTestInProgress)
                    {
                        NotifyStatusUpdate(statusMessage);
                    }
                }

                if (sumReadings != null && sumReadings.Count > 0)
                {
                    // The stored sample holds the mean Flow, PrA and PrB of its readings; with no
                    // readings it stays null and the null check below ends collection.
                    baselineAverageReading = new TestReading(CollectionType.Baseline)
                    {
                        Flow = sumReadings.Average(r => r.Flow),
                        PrA = sumReadings.Average(r => r.PrA),
                        PrB = sumReadings.Average(r => r.PrB),
                    };
                }

                if (_autoTestCancelSource.IsCancellationRequested)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RecordBaselineReadingsAsync)} - Cancellation requested. Returning.");
                    return;
                }
                else if (_pauseRequested)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RecordBaselineReadingsAsync)} - {nameof(_pauseRequested)} is true. Returning.");
                    return;
                }
                else if (baselineAverageReading == null)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RecordBaselineReadingsAsync)} - GetBaselineReadingAsync returned null. Returning");
                    return;
                }
                // x numbers samples from 1 and advances even when a sample is judged invalid, so
                // stored samples can have gaps in Index.
                baselineAverageReading.Index = x;
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RecordBaselineReadingsAsync)} - Got sample {x}");
                if (!baselineAverageReading.IsIncompleteOrGaugeDisconnected())
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RecordBaselineReadingsAsync)} - Sample {x} valid.");
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RecordBaselineReadingsAsync)} - Adding reading: PrA: {baselineAverageReading.PrA}");
                    await DispatchToUIAsync(() =>
                    {
                        lock (baselineTarget.Readings)
                        {
                            baselineTarget.Readings.Add(baselineAverageReading);
                        }
                    });

                    // TestSetIndex and CollectionIndex place the sample for listeners;
                    // CollectionIndex is the result's position in the current set's
                    // BaselineResults, which is why the result is added there before recording
                    // begins.
                    int setIndex = CurrentTestSetIndex;
                    int baselineIndex = CurrentTestSet.BaselineResults.IndexOf(baselineTarget);
                    baselineAverageReading.TestSetIndex = setIndex;
                    baselineAverageReading.CollectionIndex = baselineIndex;
                    NotifyBaselineTargetUpdate(baselineAverageReading);
                }
                else
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RecordBaselineReadingsAsync)} - Sample {x} invalid.");
                }
                x++;

                // Stops once the count equals the requirement; if it has gone past, the list is
                // rebuilt on the UI thread from its first totalBaselineReadings entries.
                if (baselineTarget.Readings.Count == totalBaselineReadings)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RecordBaselineReadingsAsync)} - Required number of readings collected. Breaking baseline reading collection loop.");
                    break;
                }
                else if (baselineTarget.Readings.Count > totalBaselineReadings)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RecordBaselineReadingsAsync)} - Required number of readings has exceeded required number of readings. Taking {totalBaselineReadings} readings.");

                    List<TestReading> maxReadings;
                    var query = baselineTarget.Readings.Take(totalBaselineReadings);
                    lock (query)
                    {
                        maxReadings = new List<TestReading>(query);
                    }
                    await DispatchToUIAsync(() =>
                    {
                        lock (baselineTarget.Readings)
                        {
                            baselineTarget.Readings.Clear();
                            foreach (TestReading reading in maxReadings)
                            {
                                baselineTarget.Readings.Add(reading);
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Builds the low-flow warning, with a different second line for multipoint templates, and
        /// returns the chosen button text; callers treat Abort and Pause specially and anything
        /// else, including Resume, as a request to go on.
        /// </summary>
        private async Task<string> ShowFlowTooLowDialogAsync()
        {
            string flowPressureLowWarningText = "";
            if (Template?.TestPointsType == TestPoints.MultiPoint)
            {
                flowPressureLowWarningText = TestBaseStrings.FlowPressureLowWarningLine1 + Environment.NewLine
                   + TestBaseStrings.FlowPressureLowWarningMPLine2 + Environment.NewLine + TestBaseStrings.TipTrySmallerRange;
            }
            else
            {
                flowPressureLowWarningText = TestBaseStrings.FlowPressureLowWarningLine1 + Environment.NewLine
                     + TestBaseStrings.FlowPressureLowWarningSPLine2 + Environment.NewLine +
                     TestBaseStrings.FlowPressureLowWarningSPLine3 + Environment.NewLine + TestBaseStrings.TipTrySmallerRange;
            }
            return await ShowDialogAsync(flowPressureLowWarningText, TestBaseStrings.FlowTooLow, new DialogCommand(TestBaseStrings.Resume), new DialogCommand(TestBaseStrings.Abort), new DialogCommand(TestBaseStrings.Pause));
        }

        /// <summary>
        /// Turns the percent threshold into Pascals with a floor of 1. A 50 Pa target at 5 percent
        /// gives 2.5; a 10 Pa target at 5 percent gives 0.5, raised to 1.
        /// </summary>
        private double GetPressureTargetThresholdPa(double targetPressure, double thesholdPercent)
        {
            double seekThresholdPa = targetPressure * (thesholdPercent / 100.0);
            if (seekThresholdPa >= 1) { return seekThresholdPa; }
            else { return 1; }
        }

        /// <summary>
        /// Puts the gauge into the mode used for induced pressure: on gauges that are not IsDM32X
        /// it calls SetScreen(10) and SetBaseline(false, 0) with short waits; on all gauges it sets
        /// both channel units and calls DisableAtPressure. After a final 2 s wait it marks setup
        /// complete, so later calls in the same run return at the first check. A null gauge during
        /// these calls leaves the flag false.
        /// </summary>
        private async Task InducedPressureSetupGaugeAsync(double averageBaseline = 0)
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(InducedPressureSetupGaugeAsync)}({averageBaseline})");
            #region check cancel, pause, and stability flags
            if (!AutoTestInProgress || _activeGauge == null || !_activeGauge.IsConnected || _autoTestCancelSource.IsCancellationRequested || _gaugeInducedTestSetupComplete)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(InducedPressureSetupGaugeAsync)} - Test state error detected. Returning.");
                return;
            }
            if (_pauseRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(InducedPressureSetupGaugeAsync)} - {nameof(_pauseRequested)} is true. Returning.");
                return;
            }
            #endregion

            if (AutoTestInProgress)
            {
                NotifyStatusUpdate(TestBaseStrings.InitializingGauge);
            }

            try
            {
                if (!_activeGauge.IsDM32X)
                {
                    _activeGauge.SetScreen(10);
                    await WaitIfNotPausingAsync(500).ConfigureAwait(false);
                }
                _activeGauge.SetChannelAUnits(Template.ChannelAUnits.Index);
                _activeGauge.SetChannelBUnits(Template.DefaultMode.ID);
                if (!_activeGauge.IsDM32X)
                {
                    _activeGauge.SetBaseline(false, 0);
                    await WaitIfNotPausingAsync(500).ConfigureAwait(false);
                }
                _activeGauge.DisableAtPressure();
                await WaitIfNotPausingAsync(500).ConfigureAwait(false);
            }
            catch (NullReferenceException)
            {
                if (_activeGauge == null)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.InducedPressureSetupGauge - {nameof(_activeGauge)} is null. Setting {nameof(_gaugeInducedTestSetupComplete)} to false and returning.");
                    _gaugeInducedTestSetupComplete = false;
                    return;
                }
            }
            await WaitIfNotPausingAsync(2000).ConfigureAwait(false);
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.InducedPressureSetupGauge - Gauge setup complete. Setting {nameof(_gaugeInducedTestSetupComplete)} to true and returning.");
            _gaugeInducedTestSetupComplete = true;
        }

        /// <summary>
        /// Completes one target: records timing and gauge details, seeks the target pressure until
        /// it is reached or the user accepts the current one, then takes readings about one second
        /// apart until TargetPressureSampleDuration of them pass the flow check. Every exit writes
        /// inducedPressureTarget.Result except a LostGauge seek result, which leaves it as it was;
        /// the end time is written whenever the reading loop was entered.
        /// </summary>
        private async Task RunInducedPressureTargetAsync(AutoTestSet testSet, InducedPressureResult inducedPressureTarget)
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunInducedPressureTargetAsync)}(TestSets[{TestSets.IndexOf(testSet)}], InducedPressureTargets[{inducedPressureTarget.Index}])");

            if (_autoTestCancelSource.IsCancellationRequested)
            {
                inducedPressureTarget.Result = TestTargetCompletionResult.Canceled;
                return;
            }

            if (_pauseRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunInducedPressureTargetAsync)} - {nameof(_pauseRequested)} is true. Returning {TestTargetCompletionResult.Incomplete}.");
                inducedPressureTarget.Result = TestTargetCompletionResult.Incomplete;
                return;
            }

            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunInducedPressureTargetAsync)} - Setting CurrentPressureTarget to InducedPressureTargets[{inducedPressureTarget.Index}].");

            // Awaited so the set's current index points at this target before any reading for it
            // is reported.
            await DispatchToUIAsync(() => { testSet.CurrentInducedPressureIndex = inducedPressureTarget.Index; });
            inducedPressureTarget.StartTime = DateTime.Now;

            inducedPressureTarget.EndTime = inducedPressureTarget.StartTime;
            // Device name, range name and time averaging are copied onto the target only when the
            // gauge reports them; a disconnected gauge ends the target as Incomplete before any
            // seeking.
            CurrentGaugeProperties props = UpdateGaugeProperties();
            if (props.Connected)
            {
                if (!String.IsNullOrEmpty(props.DeviceName)) { inducedPressureTarget.DeviceName = props.DeviceName; }
                if (!String.IsNullOrEmpty(props.RangeName)) { inducedPressureTarget.RangeName = props.RangeName; }
                inducedPressureTarget.TimeAvg = props.TimeAveraging;
            }
            else
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunInducedPressureTargetAsync)} - Lost connection to gauge. Returning {TestTargetCompletionResult.Incomplete}.");
                inducedPressureTarget.Result = TestTargetCompletionResult.Incomplete;
                return;
            }

            double currentTargetPressure = inducedPressureTarget.TargetPressure;
            SeekPressureCompletionResult pressureReachedResult = SeekPressureCompletionResult.Incomplete;
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunInducedPressureTargetAsync)} - Starting loop to collect pressure readings.");

            #region Get induced pressure reading loop
            while (true)
            {
                if (_autoTestCancelSource.IsCancellationRequested)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunInducedPressureTargetAsync)} - Cancellation requested. Breaking pressure reading loop.");
                    inducedPressureTarget.Result = TestTargetCompletionResult.Canceled;
                    break;
                }
                if (_pauseRequested)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunInducedPressureTargetAsync)} - {nameof(_pauseRequested)} is true. Breaking pressure reading loop.");
                    inducedPressureTarget.Result = TestTargetCompletionResult.Incomplete;
                    break;
                }
                // The seek runs only until it succeeds. The first pass starts from Incomplete and
                // seeks; a Retry (the user chose Wait after a timeout or Resume after low flow)
                // loops and seeks again; after Ok or UseCurrent every later pass goes straight to
                // taking a reading.
                if (pressureReachedResult != SeekPressureCompletionResult.Ok
                    && pressureReachedResult != SeekPressureCompletionResult.UseCurrent)
                {
                    // The minimum pressure is recomputed from the set's first baseline on every
                    // seek.
                    pressureReachedResult = await StartSeekPressureAsync(currentTargetPressure, Template.TargetPressureSampleDuration, ThresholdPercent, GetMinimumInducedPresure(testSet));
                }
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunInducedPressureTargetAsync)} - Result of {nameof(StartSeekPressureAsync)} = {pressureReachedResult}.");

                if (_autoTestCancelSource.IsCancellationRequested)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunInducedPressureTargetAsync)} - Cancellation requested. Breaking pressure reading loop.");
                    inducedPressureTarget.Result = TestTargetCompletionResult.Canceled;
                    break;
                }
                if (_pauseRequested)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunInducedPressureTargetAsync)} - {nameof(_pauseRequested)} is true. Breaking pressure reading loop.");
                    inducedPressureTarget.Result = TestTargetCompletionResult.Incomplete;
                    break;
                }

                if (pressureReachedResult == SeekPressureCompletionResult.Retry)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunInducedPressureTargetAsync)} - {nameof(pressureReachedResult)} = {pressureReachedResult}. Continuing pressure reading loop.");
                    continue;
                }
                if (pressureReachedResult == SeekPressureCompletionResult.Ok
                    || pressureReachedResult == SeekPressureCompletionResult.UseCurrent)
                {
                    #region pressureReachedResult looks good
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunInducedPressureTargetAsync)} - {nameof(pressureReachedResult)} looks good.");
                    if (AutoTestInProgress)
                    {
                        double targPr = CommonCalcApp.Conversion.UnitConvert(inducedPressureTarget.TargetPressure, Units.Pa, PressureUnitInfo.UnitEnum);
                        string numFormat = PressureUnitInfo.GetNumericStringFormat(false);
                        NotifyStatusUpdate(TestBaseStrings.ThreeParameter.RecordingTargetNPaReadingN(targPr.ToString(numFormat, LocalizationManager.CurrentCulture.NumberFormat), PressureUnitInfo.Display, (inducedPressureTarget.Readings.Count + 1).ToString()));
                    }
                    TestReading pressureReading = null;
                    if (!AutoTestInProgress)
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.GetInducedPressureReading({inducedPressureTarget.Readings.Count}) - {nameof(AutoTestInProgress)} is false. Setting {nameof(pressureReading)} to default.");
                        pressureReading = GetDefaultTestReading();
                    }
                    else
                    {
                        // The reading index is the number of readings already stored, so a retried
                        // reading reuses the same index.
                        pressureReading = GetTestReading(inducedPressureTarget.Readings.Count);
                    }
                    // The seek is not repeated after a missing response because
                    // pressureReachedResult is still Ok or UseCurrent; only the reading is taken
                    // again after 500 ms.
                    if (pressureReading.DidNotReceiveResponse)
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunInducedPressureTargetAsync)} - Didn't receive a response. Probably a comms error. Retrying last reading.");
                        NotifyStatusUpdate(TestBaseStrings.BadReadingReceived);
                        await Task.Delay(500);
                        continue;
                    }
                    else if (pressureReading.IsIncompleteOrGaugeDisconnected())
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunInducedPressureTargetAsync)} - {nameof(GetTestReading)} returned invalid value. Breaking pressure reading loop.");
                        inducedPressureTarget.Result = TestTargetCompletionResult.Incomplete;
                        break;
                    }
                    else
                    {
                        // The device and range are looked up from the gauge for each reading to
                        // get the range's MF. A reading passes when flow is not zero and PrB in
                        // magnitude is at least MF; with MF 2, PrB 1.5 fails and PrB -3 passes. If
                        // the device or range is not found MF counts as 0, so only a nonzero flow
                        // is needed.
                        int powerIndex = _activeGauge.GetDeviceIndex();
                        int rangeIndex = _activeGauge.GetRangeIndex();
                        Device currentDevice = DM32ManagerBase.GetDeviceForFirmware(powerIndex, _activeGauge.FirmwareVersion, _activeGauge.IsDM32X);
                        Range currentRange = currentDevice?.FindRange(rangeIndex);
                        if (Math.Abs(pressureReading.Flow) > 0 && Math.Abs(pressureReading.PrB) >= (currentRange?.MF ?? 0))
                        {
                            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunInducedPressureTargetAsync)} - Flow looks good. Adding to Readings.");
                            await DispatchToUIAsync(() =>
                            {
                                lock (inducedPressureTarget.Readings)
                                {
                                    inducedPressureTarget.Readings.Add(pressureReading);
                                }
                            });
                        }
                        else
                        {
                            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunInducedPressureTargetAsync)} - Flow too low. Showing warning.");
                            // Abort cancels the whole run and marks the target Canceled; Pause
                            // pauses with force-complete and marks it Incomplete; Resume discards
                            // this reading and takes another at once, without the one-second wait.
                            string response = await ShowFlowTooLowDialogAsync();
                            if (response == TestBaseStrings.Abort)
                            {
                                inducedPressureTarget.Result = TestTargetCompletionResult.Canceled;
                                Cancel();
                                break;
                            }
                            else if (response == TestBaseStrings.Pause)
                            {
                                PauseAndForceComplete(true);
                                inducedPressureTarget.Result = TestTargetCompletionResult.Incomplete;
                                break;
                            }
                            else { continue; }
                        }

                        #region hacky way to get properties for results
                        // If the gauge details were blank or the time averaging was not positive
                        // at the start, they are filled in once the gauge answers without a bad
                        // response.
                        if (String.IsNullOrEmpty(inducedPressureTarget.DeviceName) || String.IsNullOrEmpty(inducedPressureTarget.RangeName) || inducedPressureTarget.TimeAvg <= 0)
                        {
                            CurrentGaugeProperties currentGaugeProps = UpdateGaugeProperties();
                            if (currentGaugeProps.Connected && !currentGaugeProps.ReceivedBadResponse)
                            {
                                inducedPressureTarget.DeviceName = currentGaugeProps.DeviceName;
                                inducedPressureTarget.RangeName = currentGaugeProps.RangeName;
                                inducedPressureTarget.TimeAvg = currentGaugeProps.TimeAveraging;
                            }
                        }
                        #endregion

                        int setIndex = CurrentTestSetIndex;
                        int inducedIndex = CurrentTestSet.InducedPressureTargets.IndexOf(inducedPressureTarget);
                        pressureReading.TestSetIndex = setIndex;
                        pressureReading.CollectionIndex = inducedIndex;
                        NotifyAutoTestTargetUpdate(pressureReading);
                        // With TargetPressureSampleDuration 10 the target succeeds on its tenth
                        // accepted reading, with a one-second wait after each earlier one. The
                        // same value was passed as the size of the seek buffer.
                        if (inducedPressureTarget.Readings.Count >= Template.TargetPressureSampleDuration)
                        {
                            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunInducedPressureTargetAsync)} - Required number of inducedPressureReadings acquired. Setting result to {TestTargetCompletionResult.Success} and breaking presure reading loop.");
                            inducedPressureTarget.Result = TestTargetCompletionResult.Success;
                            break;
                        }
                        else
                        {
                            await WaitIfNotPausingAsync(1000).ConfigureAwait(false);
                            continue;
                        }
                    }
                    #endregion
                }
                else
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(RunInducedPressureTargetAsync)} - {nameof(pressureReachedResult)} invalid or incomplete. Breaking loop.");
                    // Canceled and Incomplete map directly, LostGauge leaves the target's result
                    // unchanged, and anything else becomes UnableToReachTargetPressure; from
                    // StartSeekPressureAsync that is MaxFanSpeed after the below-minimum dialog,
                    // or Error when there is no template.
                    switch (pressureReachedResult)
                    {
                        case SeekPressureCompletionResult.Canceled:
                            inducedPressureTarget.Result = TestTargetCompletionResult.Canceled;
                            break;

                        case SeekPressureCompletionResult.Incomplete:
                            inducedPressureTarget.Result = TestTargetCompletionResult.Incomplete;
                            break;

                        case SeekPressureCompletionResult.LostGauge:
                            break;

                        default:
                            inducedPressureTarget.Result = TestTargetCompletionResult.UnableToReachTargetPressure;
                            break;
                    }
                    break;
                }
            }
            #endregion

            inducedPressureTarget.EndTime = DateTime.Now;
        }

        /// <summary>
        /// Turns problem results from SeekPressureAsync into user decisions. Low flow offers Resume
        /// (Retry), Pause or Abort; a timeout offers Wait (Retry) or Abort (Canceled); full fan
        /// speed below target offers Continue (UseCurrent) or Abort when the pressure reached is
        /// above minPressure, and otherwise shows a failure dialog and returns MaxFanSpeed. Ok,
        /// Canceled, LostGauge and Incomplete pass through unchanged.
        /// </summary>
        private async Task<SeekPressureCompletionResult> StartSeekPressureAsync(double targetPressure, int samples, double thresholdPercent, double minPressure)
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(StartSeekPressureAsync)}({targetPressure}, {samples}, {thresholdPercent}, {minPressure})");
            if (_activeGauge == null || !_activeGauge.IsConnected)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(StartSeekPressureAsync)} - {nameof(_activeGauge)} is null or not connected. Returning {nameof(SeekPressureCompletionResult)}.{nameof(SeekPressureCompletionResult.LostGauge)}.");
                return SeekPressureCompletionResult.LostGauge;
            }
            if (_autoTestCancelSource.IsCancellationRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(StartSeekPressureAsync)} - Cancellation requested. Returning {nameof(SeekPressureCompletionResult)}.{nameof(SeekPressureCompletionResult.Canceled)}.");
                return SeekPressureCompletionResult.Canceled;
            }
            if (_pauseRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(StartSeekPressureAsync)} - {nameof(_pauseRequested)} is true. Returning {nameof(SeekPressureCompletionResult)}.{nameof(SeekPressureCompletionResult.Incomplete)}.");
                return SeekPressureCompletionResult.Incomplete;
            }

            var seekResult = await SeekPressureAsync(targetPressure, samples, thresholdPercent);

            #region cancel and pause checks
            // After the seek, pause is checked before cancel, so a run with both requested reports
            // Incomplete here.
            if (_pauseRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(StartSeekPressureAsync)} - {nameof(_pauseRequested)} is true. Returning {nameof(SeekPressureCompletionResult)}.{nameof(SeekPressureCompletionResult.Incomplete)}.");
                return SeekPressureCompletionResult.Incomplete;
            }
            if (_autoTestCancelSource.IsCancellationRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(StartSeekPressureAsync)} - Cancellation requested. Returning {nameof(SeekPressureCompletionResult)}.{nameof(SeekPressureCompletionResult.Canceled)}.");
                return SeekPressureCompletionResult.Canceled;
            }
            #endregion
            switch (seekResult)
            {
                case SeekPressureCompletionResult.Ok:
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(StartSeekPressureAsync)} - Achieved target pressure: " + targetPressure.ToString() + " Pa.");
                    break;

                case SeekPressureCompletionResult.FlowTooLow:
                    var response = await ShowFlowTooLowDialogAsync();
                    if (response == TestBaseStrings.Abort)
                    {
                        // Abort here also calls Cancel, so the whole run stops, not only this
                        // target.
                        Cancel();
                        return SeekPressureCompletionResult.Canceled;
                    }
                    else if (response == TestBaseStrings.Pause)
                    {
                        PauseAndForceComplete(true);
                        return SeekPressureCompletionResult.Incomplete;
                    }
                    else
                    {
                        return SeekPressureCompletionResult.Retry;
                    }

                case SeekPressureCompletionResult.TimeOut:
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(StartSeekPressureAsync)} - Timed out. Stable pressure could not be reached within allocated time");
                    var response2 = await ShowDialogAsync(TestBaseStrings.StablePressureCouldNotBeReached, TestBaseStrings.TimedOut, new DialogCommand(TestBaseStrings.Wait), new DialogCommand(TestBaseStrings.Abort));
                    if (response2 == TestBaseStrings.Wait)
                    {
                        return SeekPressureCompletionResult.Retry;
                    }
                    else
                    {
                        return SeekPressureCompletionResult.Canceled;
                    }

                case SeekPressureCompletionResult.MaxFanSpeed:
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(StartSeekPressureAsync)} - 100% fan speed reached before target pressure.");
                    CurrentGaugeProperties gaugeProps = UpdateCustomGaugeProperties(GaugeCommand.GetCurrentPressureA);
                    double maxVal = 0;
                    if (gaugeProps.Connected)
                    {
                        maxVal = gaugeProps.PressureA;
                    }
                    else
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(StartSeekPressureAsync)} - {nameof(_activeGauge)} is not connected.");
                        return SeekPressureCompletionResult.LostGauge;
                    }

                    // Compares the floor of the current PrA with minPressure in Pa. For example
                    // with target 50 and 37.8 reached, the floor is 37: above a minimum of 15 the
                    // user may continue at that pressure, while with a minimum of 40 the failure
                    // dialog is shown.
                    if (Math.Floor(maxVal) > minPressure)
                    {
                        var convertedRequested = CommonCalcApp.Conversion.UnitConvert(targetPressure, Units.Pa, PressureUnitInfo.UnitEnum);
                        var convertedMax = CommonCalcApp.Conversion.UnitConvert(maxVal, Units.Pa, PressureUnitInfo.UnitEnum);
                        string numFormat = PressureUnitInfo.GetNumericStringFormat(false);

                        string targetNotMetText = TestBaseStrings.ThreeParameter.TargetPressureCouldNotBeReachedUnits(
                                convertedRequested.ToString(numFormat, LocalizationManager.CurrentCulture.NumberFormat),
                                convertedMax.ToString(numFormat, LocalizationManager.CurrentCulture.NumberFormat),
                                PressureUnitInfo.Display)
                            + Environment.NewLine
                            + TestBaseStrings.TipTryLargerRange;

                        var response3 = await ShowDialogAsync(targetNotMetText, TestBaseStrings.PressureTargetUnreachable, new DialogCommand(TestBaseStrings.Continue), new DialogCommand(TestBaseStrings.Abort));
                        if (response3 == TestBaseStrings.Continue)
                        {
                            return SeekPressureCompletionResult.UseCurrent;
                        }
                        else
                        {
                            // Abort stops the fan before returning Canceled.
                            _activeGauge.StopFan();
                            return SeekPressureCompletionResult.Canceled;
                        }
                    }
                    else
                    {
                        await ShowDialogAsync(TestBaseStrings.MaxPressureBelowMinimum + Environment.NewLine + TestBaseStrings.CheckEquipmentSetupBeforeTesting, TestBaseStrings.TestFailed);
                    }
                    break;

                case SeekPressureCompletionResult.Canceled:
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(StartSeekPressureAsync)} - Canceled");
                    break;

                case SeekPressureCompletionResult.LostGauge:
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(StartSeekPressureAsync)} - Gauge lost");
                    break;

                case SeekPressureCompletionResult.Incomplete:
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(StartSeekPressureAsync)} - Sample incomplete");
                    break;

                default:
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(StartSeekPressureAsync)} - Unexpected error");
                    break;
            }

            return seekResult;
        }

        /// <summary>
        /// Brings the pressure to targetPressure and checks it is steady, with enough flow and in
        /// the expected direction. A ring buffer of numSamples points keeps a running sum of
        /// squared errors, each divided by numSamples, so RMS is the square root of the mean square
        /// error over the buffer. The loop ends when the newest RMS is within the threshold or the
        /// stabilization timeout passes; average PrB then goes to the flow check and average PrA to
        /// CheckTestDirectionAsync.
        /// </summary>
        private async Task<SeekPressureCompletionResult> SeekPressureAsync(double targetPressure, int numSamples, double thresholdPercent)
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)}({targetPressure}, {numSamples}, {thresholdPercent})");
            if (_activeGauge == null || !_activeGauge.IsConnected)
            {
                return SeekPressureCompletionResult.LostGauge;
            }
            if (_autoTestCancelSource.IsCancellationRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - Cancellation requested. Returning {nameof(SeekPressureCompletionResult)}.{nameof(SeekPressureCompletionResult.Canceled)}");
                return SeekPressureCompletionResult.Canceled;
            }
            if (_pauseRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - {nameof(_pauseRequested)} is true. Returning {nameof(SeekPressureCompletionResult)}.{nameof(SeekPressureCompletionResult.Incomplete)}.");
                return SeekPressureCompletionResult.Incomplete;
            }
            if (Template == null)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - {nameof(Template)} is null. Returning {nameof(SeekPressureCompletionResult)}.{nameof(SeekPressureCompletionResult.Error)}.");
                return SeekPressureCompletionResult.Error;
            }

            double seekThresholdPa = GetPressureTargetThresholdPa(targetPressure, thresholdPercent);
            var pressures = new PressurePoint[numSamples];

            // The timeout is counted from here, before the buffer is filled and the target is sent
            // to the gauge.
            DateTime timeToEnd = DateTime.Now + TimeSpan.FromSeconds(Template.StabilizationTimeout);

            int index = 0;
            double sumErr = 0.0;

            CurrentGaugeProperties gaugeProps = UpdateCustomGaugeProperties(GaugeCommand.GetCurrentPressureA, GaugeCommand.GetCurrentPressureB);
            if (!gaugeProps.Connected)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - {nameof(_activeGauge)} is null or not connected. Returning {nameof(SeekPressureCompletionResult)}.{nameof(SeekPressureCompletionResult.LostGauge)}.");
                return SeekPressureCompletionResult.LostGauge;
            }
            // Fills slots 1 to numSamples-1 from the one reading just taken, leaving slot 0 at its
            // default. With numSamples 5, target 50 and a reading of 10, each slot's error is
            // 1600/5 = 320, the sum 1280 and the RMS about 35.8, well above a 2.5 threshold. With
            // numSamples 1 this loop does not run, slot 0's RMS is 0 and the seek loop below is
            // skipped.
            while (index < numSamples - 1)
            {
                if (_autoTestCancelSource.IsCancellationRequested)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - Cancellation requested. Returning {nameof(SeekPressureCompletionResult)}.{nameof(SeekPressureCompletionResult.Canceled)}");
                    return SeekPressureCompletionResult.Canceled;
                }
                if (_pauseRequested)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - {nameof(_pauseRequested)} is true. Returning {nameof(SeekPressureCompletionResult)}.{nameof(SeekPressureCompletionResult.Incomplete)}.");
                    return SeekPressureCompletionResult.Incomplete;
                }

                index++;
                pressures[index].PrA = gaugeProps.PressureA;
                pressures[index].PrB = gaugeProps.PressureB;
                // The error compares the magnitude of PrA with the target, so a reading of -48
                // against a target of 50 counts as 2 short: (48-50)^2/5 = 0.8 with five samples.
                pressures[index].Err = Math.Pow(Math.Abs(pressures[index].PrA) - targetPressure, 2) / numSamples;

                sumErr += pressures[index].Err;
                pressures[index].RMS = Math.Pow(sumErr, 0.5);
            }

            #region Seek pressure

            if (_activeGauge != null)
            {
                // The target is sent only when set-pressure mode is off or aimed elsewhere, so a
                // retry at the same target does not send it again; a failed SetPressure is only
                // logged.
                double gSetPr = _activeGauge.GetTargetPressure();
                if (!_activeGauge.IsSetPressureActive || gSetPr != targetPressure)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - Setting pressure target on gauge to {targetPressure}.");
                    if (!_activeGauge.SetPressure(targetPressure))
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - ERORR: Target pressure not set.");
                    }
                }
                else
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - Target pressure on gauge already set to {gSetPr}.");
                }
            }
            else
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - {nameof(_activeGauge)} is null.");
                return SeekPressureCompletionResult.LostGauge;
            }

            // stabilizeCount only controls the status message. maxSpeedCount counts passes with
            // the fan above 99.9 percent and PrA below target in magnitude and is never reset, so
            // ten such passes in total, not necessarily in a row, end the seek with MaxFanSpeed;
            // with a 500 ms wait per pass that takes at least about five seconds.
            int stabilizeCount = 0;
            int maxSpeedCount = 0;
            double lastFanSpeed = 0;
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - Starting pressure reading collection loop.");
            Stopwatch maxSpeedTimer = null;
            int waitTimeMs = 500;
            int maxSpeedCountOut = 10;
            while (pressures[index].RMS > seekThresholdPa && DateTime.Now < timeToEnd)
            {
                if (_autoTestCancelSource.IsCancellationRequested)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - Cancellation requested. Returning {nameof(SeekPressureCompletionResult)}.{nameof(SeekPressureCompletionResult.Canceled)}");
                    return SeekPressureCompletionResult.Canceled;
                }
                if (_pauseRequested)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)}({targetPressure}, {numSamples}, {thresholdPercent}) - {nameof(_pauseRequested)} is true. Returning {nameof(SeekPressureCompletionResult)}.{nameof(SeekPressureCompletionResult.Incomplete)}.");
                    return SeekPressureCompletionResult.Incomplete;
                }
                if (stabilizeCount > 0) //only id for the 2nd pass in this Collect function. First pass is "Verifying Gauge Reading"
                {
                    double targPr = CommonCalcApp.Conversion.UnitConvert(targetPressure, Units.Pa, PressureUnitInfo.UnitEnum);
                    string numFormat = PressureUnitInfo.GetNumericStringFormat(false);
                    NotifyStatusUpdate(TestBaseStrings.TwoParameter.SeekingNInducedPressureUnits(targPr.ToString(numFormat, LocalizationManager.CurrentCulture.NumberFormat), PressureUnitInfo.Display));
                }
                // The index wraps from numSamples-1 back to 0, so each new reading overwrites the
                // oldest slot.
                if (index >= numSamples - 1)
                {
                    index = 0;
                }
                else
                {
                    index++;
                }

                gaugeProps = UpdateCustomGaugeProperties(GaugeCommand.GetCurrentPressureA, GaugeCommand.GetCurrentPressureB);
                if (gaugeProps.Connected)
                {
                    lastFanSpeed = gaugeProps.FanSpeed;

                    // The slot's old error is subtracted before the new one is added, keeping
                    // sumErr equal to the sum over the buffer without adding it all up again. Once
                    // all five slots read 49 against 50, each error is 0.2, the sum 1 and the RMS
                    // 1, under a 2.5 threshold.
                    sumErr -= pressures[index].Err;
                    pressures[index].PrA = gaugeProps.PressureA;
                    pressures[index].PrB = gaugeProps.PressureB;
                    pressures[index].Err = System.Math.Pow(System.Math.Abs(pressures[index].PrA) - targetPressure, 2) / numSamples;
                    sumErr += pressures[index].Err;
                    pressures[index].RMS = System.Math.Pow(sumErr, 0.5);

                    await WaitIfNotPausingAsync(waitTimeMs).ConfigureAwait(false);
                    stabilizeCount++; //Verifying sample counter

                    // Magnitude again, so a negative pressure short of the target also counts when
                    // the fan is at full speed.
                    bool targetNotMet = Math.Abs(gaugeProps.PressureA) < targetPressure;
                    if (gaugeProps.FanSpeed > 99.9 & targetNotMet)
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - Fan speed at {gaugeProps.FanSpeed} and pressure at {gaugeProps.PressureA}. Incrementing maxSpeedCount.");
                        if (maxSpeedTimer == null)
                        {
                            maxSpeedTimer = new Stopwatch();
                        }
                        if (!maxSpeedTimer.IsRunning)
                        {
                            maxSpeedTimer.Start();
                        }

                        maxSpeedCount++;
                    }

                    if (maxSpeedCount >= maxSpeedCountOut)
                    {
                        maxSpeedTimer.Stop();
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - Fan has been at max speed for {maxSpeedTimer.ElapsedMilliseconds / 1000} seconds. Returning {nameof(SeekPressureCompletionResult)}.{nameof(SeekPressureCompletionResult.MaxFanSpeed)}.");
                        return SeekPressureCompletionResult.MaxFanSpeed;
                    }
                }
                else
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - {nameof(_activeGauge)} is null or not connected. Returning {nameof(SeekPressureCompletionResult)}.{nameof(SeekPressureCompletionResult.LostGauge)}.");
                    return SeekPressureCompletionResult.LostGauge;
                }

                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - Current Error RMS: " + pressures[index].RMS.ToString("F1") + " Pa. Max Error " + seekThresholdPa.ToString("F1") + " Pa");
            }
            #endregion
            if (_pauseRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - {nameof(_pauseRequested)} is true. Returning {nameof(SeekPressureCompletionResult)}.{nameof(SeekPressureCompletionResult.Incomplete)}.");
                return SeekPressureCompletionResult.Incomplete;
            }
            // On timeout the last fan speed decides: below 100 it is a plain TimeOut, otherwise
            // MaxFanSpeed.
            if (DateTime.Now >= timeToEnd)
            {
                if (lastFanSpeed < 100)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - Pressure seeking max time exceeded. Returning {nameof(SeekPressureCompletionResult)}.{nameof(SeekPressureCompletionResult.TimeOut)}.");
                    return SeekPressureCompletionResult.TimeOut;
                }
                else
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - Pressure seeking max time exceeded and fan at max presure. Returning {nameof(SeekPressureCompletionResult)}.{nameof(SeekPressureCompletionResult.MaxFanSpeed)}.");
                    return SeekPressureCompletionResult.MaxFanSpeed;
                }
            }

            // Once steady, if set-pressure mode is active the current fan speed is read and sent
            // back with SetFanSpeed, then 2.5 s pass before the flow check.
            try
            {
                if (_activeGauge.IsSetPressureActive)
                {
                    var speed_percent = _activeGauge.GetFanSpeed();
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - Gauge pressure stable. Setting speed on gauge to {speed_percent} %.");
                    _activeGauge.SetFanSpeed(speed_percent);
                    await WaitIfNotPausingAsync(2500).ConfigureAwait(false);
                }
            }
            catch (NullReferenceException)
            {
                if (_activeGauge == null)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - {nameof(_activeGauge)} is null.");
                    return SeekPressureCompletionResult.LostGauge;
                }
            }

            // Flow here is the average PrB over the buffer, compared with the MF of the gauge's
            // current range; with MF 5 an average of 4.2 returns FlowTooLow. When the device or
            // range is not found minFlow stays 0.
            double flow = 0;
            double minFlow = 0;
            try
            {
                flow = pressures.Average(p => p.PrB);
                int powerIndex = _activeGauge.GetDeviceIndex();
                int rangeIndex = _activeGauge.GetRangeIndex();
                Device currentDevice = DM32ManagerBase.GetDeviceForFirmware(powerIndex, _activeGauge.FirmwareVersion, _activeGauge.IsDM32X);
                if (currentDevice != null)
                {
                    Range FoundRange = currentDevice.FindRange(rangeIndex);
                    if (FoundRange != null)
                    {
                        minFlow = FoundRange.MF;
                    }
                }
                if (flow < minFlow)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - Pressure reached successfully, but flow too low (Flow (Pa): {flow}, Min flow (Pa):{minFlow}). Returning {nameof(SeekPressureCompletionResult)}.{nameof(SeekPressureCompletionResult.FlowTooLow)}.");
                    return SeekPressureCompletionResult.FlowTooLow;
                }
            }
            catch (NullReferenceException)
            {
                if (_activeGauge == null)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - {nameof(_activeGauge)} is null.");
                    return SeekPressureCompletionResult.LostGauge;
                }
            }
            // Direction is judged from the average PrA over the buffer; CurrentTestSet and both
            // location flags must be set, since Value throws on a null flag.
            double probeAPressure = pressures.Average(p => p.PrA);

            bool isForPressurize = CurrentTestSet.TestDirection == TestDirection.Pressurize;
            bool isGaugeInside = IsGaugeLocationInside.Value;
            bool isTubingSetForHouse = IsTubingSetForHouse.Value;

            var testDirectionResult = await CheckTestDirectionAsync(isForPressurize, probeAPressure, isGaugeInside, isTubingSetForHouse);
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(SeekPressureAsync)} - Returning {testDirectionResult}.");
            return testDirectionResult;
        }

        /// <summary>
        /// Checks the measured pressure against the chosen direction, gauge location and tubing. If
        /// they match, Ok is returned with no dialog. On a mismatch the user can switch direction,
        /// which changes the sets and returns Ok, or check equipment, which pauses with
        /// force-complete and returns Incomplete. On the second set of a two-set multipoint test a
        /// mismatch with set 0 only shows an informational dialog and switches the current set.
        /// </summary>
        private async Task<SeekPressureCompletionResult> CheckTestDirectionAsync(bool isPressurizeSelected, double avgRoomPressure, bool isGaugeInside, bool isTubingSetForHouse)
        {
            SeekPressureCompletionResult result = SeekPressureCompletionResult.Ok;
            // Dual direction means exactly two sets with a multipoint template; the branches below
            // treat set 1 differently and keep the two sets opposite.
            bool isDualDirectionMultiPoint = TestSets.Count == 2 && Template.TestPointsType == TestPoints.MultiPoint;

            bool testDirMatchesTest = CommonCalcApp.FlowCalculator.TestDirectionMatchesForPressureAndGaugeLocAndTubing(isPressurizeSelected, avgRoomPressure, isGaugeInside, isTubingSetForHouse);
            bool isDualDirMPDetectedCorrectDirection = false;

            TestDirection newTestDirection = TestDirection.Depressurize;
            bool depressurizeDetected = false;
            bool pressurizeDetected = false;
            string newTestDirectionMessage = string.Empty;

            bool isTubingNotSetForHouse = !isTubingSetForHouse;

            // For set 1, set 0's direction and the library's reading of the pressure decide: set 0
            // Pressurize with Outward detected switches set 1 to Depressurize, and set 0
            // Depressurize with Inward detected switches it to Pressurize. In both cases
            // testDirMatchesTest is forced false so the mismatch branch below runs.
            if (isDualDirectionMultiPoint && CurrentTestSetIndex == 1)
            {
                CommonCalcApp.GaugeLocation location = isGaugeInside ? CommonCalcApp.GaugeLocation.Inside : CommonCalcApp.GaugeLocation.Outside;
                if (TestSets[0].TestDirection == TestDirection.Pressurize)
                {
                    if (CommonCalcApp.FlowCalculator.ReturnTestDirectionForPressureAndGaugeLocAndTubing(avgRoomPressure, location, isTubingSetForHouse) == CommonCalcApp.TestPressureDirection.Outward)
                    {
                        newTestDirectionMessage = PrilaVel.LocalizationManager.Translate("PressurizeTestDetected");
                        testDirMatchesTest = false;
                        isDualDirMPDetectedCorrectDirection = true;
                        newTestDirection = TestDirection.Depressurize;
                    }
                }
                else if (TestSets[0].TestDirection == TestDirection.Depressurize)
                {
                    if (CommonCalcApp.FlowCalculator.ReturnTestDirectionForPressureAndGaugeLocAndTubing(avgRoomPressure, location, isTubingSetForHouse) == CommonCalcApp.TestPressureDirection.Inward)
                    {
                        newTestDirectionMessage = PrilaVel.LocalizationManager.Translate("DepressurizeTestDectected");
                        testDirMatchesTest = false;
                        isDualDirMPDetectedCorrectDirection = true;
                        newTestDirection = TestDirection.Pressurize;
                    }
                }
            }

            if (!testDirMatchesTest)
            {
                string warningText = string.Empty;
                string checkEquipment = TestBaseStrings.CheckEquipment;
                string changeDirection = TestBaseStrings.ChangeDirection;
                string response = string.Empty;

                if (!isDualDirMPDetectedCorrectDirection) // If a dual direction MP test is in progress, the test direction is known, so this check doesn't apply
                {
                    // With tubing not set for the house only the sign counts: a negative average
                    // means depressurize and a positive one pressurize, whatever was selected.
                    // With house tubing the sign is read against the gauge location, and only the
                    // direction opposite to the selection can be detected: with Pressurize
                    // selected, negative inside or positive outside means depressurize.
                    if (isTubingNotSetForHouse)
                    {
                        depressurizeDetected = avgRoomPressure < 0; // Avg pressure measured on A probe is negitive
                    }
                    else
                    {
                        depressurizeDetected = isPressurizeSelected && (avgRoomPressure < 0 && isGaugeInside || (avgRoomPressure > 0 && !isGaugeInside));
                    }

                    // The warning depends on the location: inside uses one scenario text, outside
                    // with non-house tubing a fixed sentence, and outside with house tubing
                    // another scenario text.
                    if (depressurizeDetected)  // change testDirection to Depressurize. Ask User.
                    {
                        newTestDirection = TestDirection.Depressurize;
                        newTestDirectionMessage = PrilaVel.LocalizationManager.Translate("DepressurizeTestDectected");
                        if (isGaugeInside)
                        {
                            warningText = TestBaseStrings.TestDirectionScenario1;
                        }
                        else if (isTubingNotSetForHouse)
                        {
                            warningText = "The negative induced pressure and the gauge's outside location suggests a depressurize test.";
                        }
                        else
                        {
                            warningText = TestBaseStrings.TestDirectionScenario2;
                        }
                    }

                    // The two detections cannot both be true; if neither is, as with an average of
                    // exactly 0 under non-house tubing, the question below still appears,
                    // proposing the default Depressurize under an empty title.
                    if (isTubingNotSetForHouse)
                    {
                        pressurizeDetected = avgRoomPressure > 0; // Avg pressure measured on A probe is positive
                    }
                    else
                    {
                        pressurizeDetected = !isPressurizeSelected && (avgRoomPressure > 0 && isGaugeInside || (avgRoomPressure < 0 && !isGaugeInside));
                    }

                    if (pressurizeDetected) // change testDirection to Pressurize. Ask User.
                    {
                        newTestDirection = TestDirection.Pressurize;
                        newTestDirectionMessage = PrilaVel.LocalizationManager.Translate("PressurizeTestDetected");
                        if (isGaugeInside)
                        {
                            warningText = TestBaseStrings.TestDirectionScenario3;
                        }
                        else if (isTubingNotSetForHouse)
                        {
                            warningText = "The positive induced pressure and the gauge's outside location suggests a pressurize test.";
                        }
                        else
                        {
                            warningText = TestBaseStrings.TestDirectionScenario4;
                        }
                    }

                    // The question names the proposed direction through the enum's ToString, and
                    // the user's answer comes back as the button text.
                    warningText += Environment.NewLine + TestBaseStrings.OneParameter.ChangeTestSetDirectionQ(newTestDirection.ToString());
                    response = await ShowDialogAsync(warningText, newTestDirectionMessage, new DialogCommand(changeDirection), new DialogCommand(checkEquipment));
                }
                else
                {
                    // Here the user only acknowledges: the current set's direction is changed and
                    // the event raised without a choice. response stays empty, so the branch below
                    // then pauses with force-complete and returns Incomplete.
                    warningText += Environment.NewLine + TestBaseStrings.OneParameter.WrongDirectionCheckEquipment(newTestDirection.ToString());
                    await ShowDialogAsync(warningText, newTestDirectionMessage);
                    CurrentTestSet.TestDirection = newTestDirection;
                    OnTestSetDirectionChange(newTestDirection, CurrentTestSetIndex);
                }

                // Outside a dual-direction test every set takes the new direction and one event is
                // raised for the current index. In a dual-direction test only the current set
                // changes, and when it is set 0, set 1 is given the opposite direction and its own
                // event.
                if (response == changeDirection)
                {
                    if (!isDualDirectionMultiPoint)
                    {
                        foreach (AutoTestSet testSet in TestSets)
                        {
                            testSet.TestDirection = newTestDirection;
                        }
                        OnTestSetDirectionChange(newTestDirection, CurrentTestSetIndex);
                    }
                    else
                    {
                        CurrentTestSet.TestDirection = newTestDirection;
                        OnTestSetDirectionChange(newTestDirection, CurrentTestSetIndex);

                        if (CurrentTestSetIndex == 0)
                        {
                            TestDirection secondDirection = (newTestDirection == TestDirection.Depressurize) ? TestDirection.Pressurize : TestDirection.Depressurize;
                            TestSets[1].TestDirection = secondDirection;
                            OnTestSetDirectionChange(secondDirection, 1);
                        }
                    }
                }
                else
                {
                    // Check Equipment, or an empty response, pauses with force-complete and
                    // reports Incomplete, which RunInducedPressureTargetAsync records on the
                    // target and RunTestSetsAsync then treats as a pause.
                    PauseAndForceComplete(true);
                    result = SeekPressureCompletionResult.Incomplete;
                }
            }
            return result;
        }
        #endregion
        #endregion
        #region Test Completion

        /// <summary>
        /// Marks the run complete: skipped entirely if a cancel or pause has been requested,
        /// otherwise clears the progress flags, unlocks and resets the gauge if it is connected,
        /// clears the fan speed and both displays, stamps the end time and sets State to Completed.
        /// </summary>
        private void TestComplete()
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(TestComplete)}()");
            if (_autoTestCancelSource.IsCancellationRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(TestComplete)} - Cancellation requested. Returning.");
                return;
            }
            if (_pauseRequested)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(TestComplete)} - {nameof(_pauseRequested)} is true. Returning.");
                return;
            }
            AutoTestInProgress = BaselineInProgress = false;
            if (_activeGauge != null && _activeGauge.IsConnected)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(TestComplete)} - Unlocking gauge.");
                UnlockResetActiveGauge();
            }

            CurrentFanSpeed = 0;
            CurrentDisplayB = CurrentDisplayA = "";
            TestEndTime = DateTime.Now;
            State = AutoTestState.Completed;
            AutoTestComplete = true;
            NotifyStatusUpdate(TestBaseStrings.AutoTestComplete);
        }
        #endregion

        /// <summary>
        /// Counts sets from the first until one falls short: a set needs as many successful
        /// baselines as the template asks for (before, after or both) and at least
        /// MultiPointMinNumTargets successful targets. The result is true only when that count
        /// equals the number of template directions. With two directions, both baselines and 5
        /// targets, a complete set 0 and a set 1 missing its post-test baseline give 1, so the
        /// answer is false; a complete set after an incomplete one is not counted.
        /// </summary>
        public bool AllTestSetsComplete()
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(AllTestSetsComplete)}()");
            int completeSets = 0;
            foreach (AutoTestSet testSet in TestSets)
            {
                int numBaselines = 0;
                if (Template.BaselineBefore) { numBaselines++; }
                if (Template.BaselineAfter) { numBaselines++; }

                if (testSet.BaselineResults.Where(b => b.Result == TestTargetCompletionResult.Success).Count() < numBaselines)
                {
                    break;
                }

                if (testSet.InducedPressureTargets.Where(p => p.Result == TestTargetCompletionResult.Success).Count() < Template.MultiPointMinNumTargets)
                {
                    break;
                }
                completeSets++;
            }
            bool result = (completeSets == Template.SuggestedTestDirectionSets.Count);
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(AllTestSetsComplete)} - returning {result}");
            return result;
        }

        /// <summary>
        /// Only the cancellation source is released here, and only when called with disposing true;
        /// _disposed makes later calls do nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(AutoTestBase)}.{nameof(Dispose)}({disposing})");
                    _autoTestCancelSource?.Dispose();
                }
                _disposed = true;
            }
        }
    }
}

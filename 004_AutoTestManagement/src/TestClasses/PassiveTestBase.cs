/*
 * Runs a passive pressure test on a connected gauge. It keeps one test set holding a list of
 * pressure results and polls the gauge in a background loop for live pressures and flow. It
 * captures one reading per second into a chosen result for the template's sample duration. The
 * live loop publishes values through change-notified properties and the RealTimePropertiesUpdated
 * event, and it posts status text only while no capture runs. SetCurrentPassivePressureResult or
 * AddNewPassivePressureResult creates the cancel source that the capture loop reads, and
 * CaptureCurrentPassivePressureResultAsync then fills the selected result. Both loops test the
 * magnitude of channel B pressure against the inclusive MinPressure..MaxPressure band.
 */
using AutoTestManagement.Common;
using CommonCalcApp;
using DM32SDKBase;
using IDMGaugeLib;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Range = DM32SDKBase.Range;

namespace AutoTestManagement.TestClasses
{
    /// <summary>
    /// The flags _realTimeUpdateTaskRunning and _capturingPressureReadings keep the live-update
    /// loop and the capture loop from each being started twice, and they let the two loops see each
    /// other's state.
    /// </summary>
    public abstract class PassiveTestBase : TestBase
    {
        /// <summary>
        /// The display label of this unit is shown in the out-of-range status message; the limits
        /// are printed as stored, with no conversion.
        /// </summary>
        private const Units StandardPressureUnit = (Units)32;

        /// <summary>
        /// IntitializeTestSets rebuilds this with exactly one set, which then becomes current at
        /// index 0.
        /// </summary>
        private readonly ObservableCollection<PassiveTestSet> _passiveTestSets = new ObservableCollection<PassiveTestSet>();

        /// <summary>
        /// A new source is made on each accepted StartUpdateRealTimePropertiesTask call; Stop and
        /// Dispose cancel it.
        /// </summary>
        private CancellationTokenSource _realTimeUpdateTaskCts = null;
        /// <summary>
        /// A fresh source is made for each capture, and CancelCurrentPassivePressureResult cancels
        /// it.
        /// </summary>
        private CancellationTokenSource _captureReadingsCts = null;
        private Task UpdateRealTimePropertiesTask;

        /// <summary>
        /// The loop sets this when it begins; its finally block and
        /// StopUpdateRealTimePropertiesTask clear it.
        /// </summary>
        private bool _realTimeUpdateTaskRunning = false;
        private int _flowUnitsRoundingPlaces = 0;

        /// <summary>
        /// This is true for the whole run of InternalCaptureCurrentPassivePressureResultTask. It
        /// blocks a second capture, allows cancellation and stops the live loop's status messages.
        /// </summary>
        private bool _capturingPressureReadings = false;

        private UnitInfo _flowUnitinfo = null;

        private double _currentPressureA = 0;
        private double _currentPressureB = 0;
        private double _currentFlowCfm = 0;
        private bool _isWithinPressureRange = false;
        private bool disposed;
        public event EventHandler<RealtimeUpdateEventArgs> RealTimePropertiesUpdated;

        [JsonIgnore]
        [XmlIgnore]
        public PassiveTestSet CurrentTestSet
        {
            // This returns null when no set is selected (negative index) or the list is empty.
            get
            {
                if (CurrentTestSetIndex >= 0 && PassiveTestSets.Count > 0)
                {
                    return PassiveTestSets[CurrentTestSetIndex];
                }
                return null;
            }
        }

        public UnitInfo FlowUnitInfo
        {
            set
            {
                _flowUnitinfo = value;
                // value must not be null, because its UnitEnum is read to work out the flow
                // rounding places.
                _flowUnitsRoundingPlaces = UnitInfo.GetNumberOfRoundingDecimals(value.UnitEnum, false);
            }
        }

        [JsonIgnore]
        [XmlIgnore]
        public bool RealTimeUpdateTaskRunning => _realTimeUpdateTaskRunning;

        public double MinPressure { get; set; }
        public double MaxPressure { get; set; }

        public ObservableCollection<PassiveTestSet> PassiveTestSets => _passiveTestSets;

        [JsonIgnore]
        [XmlIgnore]
        public PassivePressureResult CurrentPassivePressureResult => (CurrentTestSet?.CurrentPassivePressureResult);

        /// <summary>
        /// Each of these properties raises a change notification only when the value really
        /// differs, so the 500 ms live loop does not repeat unchanged values to listeners.
        /// </summary>
        public double CurrentPressureA
        {
            get => _currentPressureA;
            set
            {
                if (_currentPressureA == value)
                {
                    return;
                }
                _currentPressureA = value;
                RaisePropertyChanged("CurrentPressureA");
            }
        }

        public double CurrentPressureB
        {
            get => _currentPressureB;
            set
            {
                if (_currentPressureB == value)
                {
                    return;
                }
                _currentPressureB = value;
                RaisePropertyChanged("CurrentPressureB");
            }
        }

        public double CurrentFlowCfm
        {
            get => _currentFlowCfm;
            set
            {
                if (_currentFlowCfm == value)
                {
                    return;
                }
                _currentFlowCfm = value;
                RaisePropertyChanged("CurrentFlowCfm");
            }
        }

        /// <summary>
        /// The live loop recomputes this on every pass from channel B; Stop and Reset clear it.
        /// </summary>
        public bool IsWithinPressureRange
        {
            get => _isWithinPressureRange;
            set
            {
                if (_isWithinPressureRange == value)
                {
                    return;
                }
                _isWithinPressureRange = value;
                RaisePropertyChanged("IsWithinPressureRange");
            }
        }

        /// <summary>
        /// Flow units come from the unit set when one is given, otherwise from the native unit info
        /// held by the base class.
        /// </summary>
        public PassiveTestBase(AutoTestTemplate template, IDMGauge gauge, double minPressure, double maxPressure, UnitSet unitSet = null) : base(false, template, gauge, unitSet)
        {
            if (unitSet != null)
            {
                FlowUnitInfo = unitSet.FlowUnit;
            }
            else
            {
                FlowUnitInfo = _nativeUnitInfo;
            }

            MinPressure = minPressure;
            MaxPressure = maxPressure;
        }

        /// <summary>
        /// This form leaves MinPressure and MaxPressure at zero, so until they are set only a
        /// channel B reading of exactly 0 counts as in range.
        /// </summary>
        public PassiveTestBase() : base(false)
        {
            FlowUnitInfo = _nativeUnitInfo;
        }

        /// <summary>
        /// Puts the gauge in the state IsGaugePrepared checks: display locked, the template's
        /// pressure units and time averaging.
        /// </summary>
        protected override Task<bool> PrepareGaugeForTestAsync()
        {
            // This returns false without sending anything when the gauge is missing, disconnected
            // or reconnecting.
            if (_activeGauge == null || !_activeGauge.IsConnected || _activeGauge.Reconnecting)
            {
                return Task.FromResult(false);
            }
            // The three commands are sent in this order and their results are not checked; the
            // task is already complete when returned.
            _activeGauge.SetDisplayLock(true);
            _activeGauge.SetChannelAUnits(Template.ChannelAUnits.Index);
            _activeGauge.SetTimeAveraging(Template.TimeAvgInterval);
            return Task.FromResult(true);
        }

        protected override void IntitializeTestSets()
        {
            DM32ManagerBase.Logger.LogDebugMessage("PassiveTestBase.IntitializeTestSets() - Clearing and re-creating test sets.");
            // The clear, the add and the index change all run through DispatchToUI, and the index
            // is set only after the add so it points at an existing set.
            DispatchToUI(() =>
            {
                PassiveTestSets.Clear();
                var testset = new PassiveTestSet();
                PassiveTestSets.Add(testset);
                CurrentTestSetIndex = 0;
            });
        }

        /// <summary>
        /// The new result takes the current count as its Index, so with three results already
        /// present it gets 3. A new cancel source is also created, so an earlier cancellation no
        /// longer stops the next capture.
        /// </summary>
        public void AddNewPassivePressureResult()
        {
            if (CurrentTestSet != null)
            {
                _autoTestCancelSource = new CancellationTokenSource();
                int nextIndex = CurrentTestSet.PassivePressureResults.Count;
                var passiveResult = new PassivePressureResult(nextIndex);
                DispatchToUI(() =>
                { 
                    lock (CurrentTestSet.PassivePressureResults)
                    {
                        CurrentTestSet.PassivePressureResults.Add(passiveResult);
                    }
                });
            }
        }

        /// <summary>
        /// -1 clears the selection. Any other accepted index selects that result, and an index
        /// outside the accepted range leaves the selection as it was. In both cases a new cancel
        /// source is made. CurrentTestSet must not be null.
        /// </summary>
        public void SetCurrentPassivePressureResult(int index)
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(PassiveTestBase)}.SetCurrentPassivePressureResult(index:{index}) - Starting");
            if (index == -1)
            {
                CurrentTestSet.CurrentPassivePressureIndex = -1;
            }
            else
            {
                if (index >= 0 && index <= CurrentTestSet.PassivePressureResults.Count)
                {
                    CurrentTestSet.CurrentPassivePressureIndex = index;
                }

                //ready to start autotest
                _autoTestCancelSource = new CancellationTokenSource();
            }

            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(PassiveTestBase)}.SetCurrentPassivePressureResult(index:{index}) - Finished");
        }

        /// <summary>
        /// An empty list or an out-of-range index is ignored. The removal is queued through
        /// DispatchToUI, then each entry's Index is set to its position in the list.
        /// </summary>
        public void RemovePassivePressureResult(int index)
        {
            if (CurrentTestSet != null)
            {
                lock (CurrentTestSet.PassivePressureResults)
                {
                    if (CurrentTestSet.PassivePressureResults.Count > 0 && (index >= 0 && index < CurrentTestSet.PassivePressureResults.Count))
                    {
                        var resultToRemove = CurrentTestSet.PassivePressureResults[index];
                        if (resultToRemove != null)
                        {
                            DispatchToUI(() =>
                            {
                                lock (CurrentTestSet.PassivePressureResults)
                                {
                                    CurrentTestSet.PassivePressureResults.Remove(resultToRemove);
                                }
                            });
                        }
                        //re-set flowrun indexes
                        if (CurrentTestSet.PassivePressureResults.Count > 0)
                        {
                            for (int i = 0; i < CurrentTestSet.PassivePressureResults.Count; i++)
                            {
                                CurrentTestSet.PassivePressureResults[i].Index = i;
                            }
                        }


                    }
                }
            }
        }

        /// <summary>
        /// The task is stored in _testRunTask. The result object is taken at call time, so choosing
        /// another result later does not redirect this capture.
        /// </summary>
        public Task CaptureCurrentPassivePressureResultAsync(bool resumeReadings)
        {
            _testRunTask = InternalCaptureCurrentPassivePressureResultTask(resumeReadings, CurrentPassivePressureResult);
            return _testRunTask;
        }

        /// <summary>
        /// This returns at once if a capture is already running. Capture exceptions are logged and
        /// not rethrown, and the outcome is then read from currentResult.Result.
        /// </summary>
        public async Task InternalCaptureCurrentPassivePressureResultTask(bool resumeReadings, PassivePressureResult currentResult)
        {
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(PassiveTestBase)}.InternalCaptureCurrentPassivePressureResultTask(resumeReadings:{resumeReadings}) - Starting");
            if (_capturingPressureReadings is true)
            {
                DM32ManagerBase.Logger.LogDebugMessage("PassiveTestBase.InternalCaptureCurrentPassivePressureResultTask - _capturingPressureReadings is already true. Aborting.");
                return;
            }

            _capturingPressureReadings = true;

            if (CurrentPassivePressureResult != null)
            {
                _captureReadingsCts = new CancellationTokenSource();

                try
                {
                    if (resumeReadings is true)
                    {
                        await ResumeCaptureReadingsAsync(currentResult, _captureReadingsCts.Token);
                    }
                    else
                    {
                        await StartCaptureReadingsAsync(currentResult, _captureReadingsCts.Token);
                    }
                }
                catch (Exception ex)
                {
                    DM32ManagerBase.Logger.LogDebugMessage("PassiveTestBase.InternalCaptureCurrentPassivePressureResultTask - EXCEPTION caught in CaptureReadingsAsync: " + ex.ToString());
                }

                // The Result read here is whatever value the capture loop set, or the value it
                // already had if the loop set none.
                if (currentResult.Result != TestTargetCompletionResult.Success)
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(PassiveTestBase)}.InternalCaptureCurrentPassivePressureResultTask - PassivePressureResult {currentResult.Index} unsucessful. Result: {currentResult.Result.ToString()}");
                }
                else
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"{nameof(PassiveTestBase)}.InternalCaptureCurrentPassivePressureResultTask - PassivePressureResult {currentResult.Index} completed sucessfully.");
                }
            }
            // The guard is released on every path that reaches this point, including when no
            // result was selected.
            _capturingPressureReadings = false;
            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(PassiveTestBase)}.InternalCaptureCurrentPassivePressureResultTask(resumeReadings:{resumeReadings}) - Finished");
        }

        /// <summary>
        /// This does nothing unless a capture is running. Only the capture's own source is
        /// cancelled and _autoTestCancelSource is left alone. The loop sees the request after its
        /// current one-second wait and reading.
        /// </summary>
        public void CancelCurrentPassivePressureResult()
        {
            if (!_capturingPressureReadings)
            {
                return;
            }

            if (_captureReadingsCts != null && !_captureReadingsCts.IsCancellationRequested)
            {
                _captureReadingsCts.Cancel();
            }
        }


        /// <summary>
        /// Starting at reading 0 makes CaptureReadingsAsync stamp a new start time and clear
        /// earlier readings.
        /// </summary>
        private async Task StartCaptureReadingsAsync(PassivePressureResult result, CancellationToken cancelToken)
        {
            await CaptureReadingsAsync(result, 0, cancelToken);
        }

        /// <summary>
        /// This continues from the number of readings already stored. For example, with 12 of 30
        /// taken it collects indexes 12 to 29, and with 30 or more it does nothing.
        /// </summary>
        private async Task ResumeCaptureReadingsAsync(PassivePressureResult result, CancellationToken cancelToken)
        {
            int currentReadings = result.Readings.Count;
            if (currentReadings < Template.TargetPressureSampleDuration)
            {
                await CaptureReadingsAsync(result, currentReadings, cancelToken);
            }
        }


        /// <summary>
        /// Early exits set result.Result before they return. The result is Canceled if either
        /// cancel source is set, and Incomplete if a pause is requested or the gauge is
        /// disconnected.
        /// </summary>
        private async Task CaptureReadingsAsync(PassivePressureResult result, int startReadingIndex, CancellationToken cancelToken)
        {
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }

            DM32ManagerBase.Logger.LogDebugMessage($"{nameof(PassiveTestBase)}.CaptureReadingsAsync(result:{result.Index}) - Starting");

            if ((_autoTestCancelSource?.IsCancellationRequested ?? false) || cancelToken.IsCancellationRequested is true)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(PassiveTestBase)}.CaptureReadingsAsync - Cancellation requested. Returning {TestTargetCompletionResult.Canceled}.");
                result.Result = TestTargetCompletionResult.Canceled;
                return;
            }

            if (_pauseRequested is true)
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(PassiveTestBase)}.CaptureReadingsAsync - _pauseRequested is true. Returning {TestTargetCompletionResult.Incomplete}.");
                result.Result = TestTargetCompletionResult.Incomplete;
                return;
            }

            // Only a fresh capture resets the timing; a resumed capture keeps its first StartTime.
            if (startReadingIndex == 0)
            {
                //set the time captured
                result.StartTime = DateTime.Now;
                result.EndTime = result.StartTime;
            }

            // The device and range names are looked up from the gauge's device index, firmware and
            // current range index, and stored on the result with the time averaging.
            if (_activeGauge.IsConnected is true)
            {
                int rangeIndex = _activeGauge.GetRangeIndex();
                Device dev = DM32ManagerBase.GetDeviceForFirmware(_activeGauge.GetDeviceIndex(), _activeGauge.FirmwareVersion, _activeGauge.IsDM32X);
                if (dev is object)
                {
                    result.DeviceName = dev.Name;
                    Range range = dev.FindRange(rangeIndex);
                    if (range is object)
                    {
                        result.RangeName = range.Name;
                    }
                }
                result.TimeAvg = _activeGauge.TimeAvgInterval;
            }
            else
            {
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(PassiveTestBase)}.CaptureReadingsAsync - Lost connection to gauge. Returning {TestTargetCompletionResult.Incomplete}.");
                NotifyStatusUpdate(TestBaseStrings.LostConnectionStoppingCapture);
                result.Result = TestTargetCompletionResult.Incomplete;
                return;
            }

            // Readings are cleared only on a fresh start, so a resumed capture appends to the ones
            // already taken.
            if (startReadingIndex == 0)
            {
                result.Readings.Clear();
            }


            // The duration sets both the number of readings and, with a one-second wait before
            // each, the capture length in seconds.
            int readingDuration = Template.TargetPressureSampleDuration;
            for (int i = startReadingIndex; i < readingDuration; i++)
            {
                await Task.Delay(1000);
                DM32ManagerBase.Logger.LogDebugMessage($"{nameof(PassiveTestBase)}.CaptureReadingsAsync - Getting reading {i + 1}");

                TestReading reading = GetTestReading(i);
                // A missing response decrements i, so after an extra 500 ms the same reading
                // number is asked for again and no reading is stored for the failed try.
                if (reading.DidNotReceiveResponse is true)
                {
                    //This is a comms problem that should be rare and transient, do not abort this result over a random bad communication.
                    DM32ManagerBase.Logger.LogDebugMessage($"PassiveTestBase.CaptureReadingsAsync - Didn't receive a response. Probably a comms error. Retrying last reading.");
                    NotifyStatusUpdate(TestBaseStrings.BadReadingReceived);
                    await Task.Delay(500);
                    i--;
                    continue;
                }
                else if (reading.IsIncompleteOrGaugeDisconnected())
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"PassiveTestBase.CaptureReadingsAsync - GetTestReading returned invalid value. Breaking pressure reading loop.");
                    result.Result = TestTargetCompletionResult.Incomplete;
                    break;
                }
                else
                {
                    // The channel B magnitude must lie in the inclusive band. With 0.5..2.0, a
                    // reading of -1.2 passes, but 2.1 stops the capture and marks the whole result
                    // Failed.
                    if (Math.Abs(reading.PrB) <= MaxPressure && Math.Abs(reading.PrB) >= MinPressure)
                    {
                        // This shows the total and the seconds left; with a duration of 30 at i =
                        // 9 it shows 30 and 20.
                        string statusMessage = TestBaseStrings.TwoParameter.CapturingReadingsForNSecondsN(readingDuration.ToString(), (readingDuration - (i + 1)).ToString());
                        NotifyStatusUpdate(statusMessage);
                        result.Readings.Add(reading);
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(PassiveTestBase)}.CaptureReadingsAsync - Added reading {i+1}: PrA:{reading.PrA}, PrB:{reading.PrB}, Flow:{reading.Flow}");
                    }
                    else
                    {
                        NotifyStatusUpdate(TestBaseStrings.PressureOutOfRangeStoppingCapture);
                        result.Result = TestTargetCompletionResult.Failed;
                        break;
                    }

                    //check for cancelation requests
                    if (_autoTestCancelSource.IsCancellationRequested || cancelToken.IsCancellationRequested is true)
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(PassiveTestBase)}.CaptureReadingsAsync - Cancellation requested. Returning {TestTargetCompletionResult.Canceled}.");
                        result.Result = TestTargetCompletionResult.Canceled;
                        return;
                    }

                    if (_pauseRequested is true)
                    {
                        DM32ManagerBase.Logger.LogDebugMessage($"{nameof(PassiveTestBase)}.CaptureReadingsAsync - _pauseRequested is true. Returning {TestTargetCompletionResult.Incomplete}.");
                        result.Result = TestTargetCompletionResult.Incomplete;
                        return;
                    }
                }
            }

            // Success needs exactly the full count stored; a loop ended by break keeps the Result
            // it set.
            if (result.Readings.Count == readingDuration)
            {
                NotifyStatusUpdate(TestBaseStrings.CaptureCompletedSuccessfully);
                result.Result = TestTargetCompletionResult.Success;
            }

            result.EndTime = DateTime.Now;
            DM32ManagerBase.Logger.LogDebugMessage($"PassiveTestBase.CaptureReadingsAsync - Finished.");
        }

        protected override void Reset()
        {
            base.Reset();

            // MinPressure and MaxPressure are zeroed as well, so the limits must be set again
            // before another test.
            CurrentPressureA = CurrentPressureB = CurrentFlowCfm = MinPressure = MaxPressure = 0.0;
            IsWithinPressureRange = false;

            //Remove any previous test info
            CurrentTestSet.PassivePressureResults.Clear();
        }

        public void UnlockResetGauge()
        {
            UnlockResetActiveGauge();
        }

        /// <summary>
        /// The call is turned away while the loop reports running. A new cancel source is made each
        /// time, but a new task starts only if the old one has ended; otherwise the old task keeps
        /// its old token.
        /// </summary>
        public void StartUpdateRealTimePropertiesTask()
        {
            DM32ManagerBase.Logger.LogDebugMessage("PassiveTestBase.StartUpdateRealTimePropertiesTask()");
            if (_realTimeUpdateTaskRunning is true)
            {
                DM32ManagerBase.Logger.LogDebugMessage("PassiveTestBase.StartUpdateRealTimePropertiesTask - Already running. Aborting.");
                return;
            }

            //If we are already started, do not start a new thread
            _realTimeUpdateTaskCts = new CancellationTokenSource();

            if (UpdateRealTimePropertiesTask is null || UpdateRealTimePropertiesTask.IsCanceled
                || UpdateRealTimePropertiesTask.IsCompleted || UpdateRealTimePropertiesTask.IsFaulted)
            {
                // Because the action is an async lambda, this Task finishes at the lambda's first
                // await and not when the polling loop ends. The lambda reads the token from the
                // field when it runs.
                UpdateRealTimePropertiesTask = new Task(async () => await UpdateRealTimePropertiesAsync(_realTimeUpdateTaskCts.Token), _realTimeUpdateTaskCts.Token, TaskCreationOptions.LongRunning);
                UpdateRealTimePropertiesTask.Start(TaskScheduler.Default);
            }
        }

        /// <summary>
        /// Cancellation is put off by one second through CancelAfter, while the running and range
        /// flags are cleared at once, so StartUpdateRealTimePropertiesTask is accepted again right
        /// away.
        /// </summary>
        public void StopUpdateRealTimePropertiesTask()
        {
            DM32ManagerBase.Logger.LogDebugMessage("PassiveTestBase.StopUpdateRealTimePropertiesTask()");
            if (_realTimeUpdateTaskCts != null)
            {
                if (_realTimeUpdateTaskCts.Token.CanBeCanceled)
                {
                    _realTimeUpdateTaskCts.CancelAfter(1000);
                    _realTimeUpdateTaskRunning = false;
                    IsWithinPressureRange = false;
                }
            }
        }

        /// <summary>
        /// The loop polls every 500 ms until it is cancelled or the gauge is no longer connected.
        /// The finally block clears the running flag however the loop ends.
        /// </summary>
        private async Task UpdateRealTimePropertiesAsync(CancellationToken cancelMonitor)
        {
            _realTimeUpdateTaskRunning = true;
            try
            {
                while (!cancelMonitor.IsCancellationRequested && (_activeGauge?.IsConnected ?? false))
                {
                    DM32ManagerBase.Logger.LogDebugMessage($"PassiveTestBase.UpdateRealTimePropertiesAsync() - Reading gauge properties...");
                    var gaugeProps = UpdateGaugeProperties();
                    // Disconnected or bad responses leave the last good values in place, and the
                    // range check and the event then use those values.
                    if (gaugeProps.Connected is true)
                    {
                        if (!gaugeProps.ReceivedBadResponse)
                        {
                            CurrentDisplayA = gaugeProps.DisplayA.Trim();
                            CurrentDisplayB = gaugeProps.DisplayB.Trim();
                            CurrentPressureA = gaugeProps.PressureA;
                            CurrentPressureB = gaugeProps.PressureB;
                            CurrentFlowCfm = gaugeProps.FlowCFM;
                        }
                    }

                    // This uses the same inclusive band on the channel B magnitude as the capture
                    // loop.
                    IsWithinPressureRange = (Math.Abs(CurrentPressureB) <= MaxPressure) && (Math.Abs(CurrentPressureB) >= MinPressure);

                    //Pass Pressure Update
                    if (!_capturingPressureReadings)
                    {
                        if (IsWithinPressureRange is true)
                        {
                            NotifyStatusUpdate(TestBaseStrings.ReadyToCaptureReadings);
                        }
                        else if (CurrentTestSet?.CurrentPassivePressureResult?.Result is TestTargetCompletionResult.Incomplete)
                        {
                            string prUnit = UnitInfo.GetDisplayForUnit(StandardPressureUnit);
                            string status = TestBaseStrings.ThreeParameter.PressureNotWithinRangeNToNUnit(MinPressure.ToString(), MaxPressure.ToString(), prUnit);
                            NotifyStatusUpdate(status);
                        }
                    }

                    // The event is raised on every pass, even when no value changed, on the thread
                    // running the loop.
                    OnRealTimePropertiesUpdated(new RealtimeUpdateEventArgs(CurrentPressureA, CurrentPressureB, CurrentFlowCfm, gaugeProps.DeviceName, gaugeProps.RangeName));
                    await Task.Delay(500);
                }
                DM32ManagerBase.Logger.LogDebugMessage("PassiveTestBase.UpdateRealTimePropertiesAsync - Cancellation requested.");
            }
            catch (Exception ex)
            {
                DM32ManagerBase.Logger.LogDebugMessage("PassiveTestBase.UpdateRealTimePropertiesAsync - EXCEPTION: " + ex.ToString());
            }
            finally
            {
                _realTimeUpdateTaskRunning = false;
            }
            DM32ManagerBase.Logger.LogDebugMessage("PassiveTestBase.UpdateRealTimePropertiesAsync - Loop exited.");
        }

        private void OnRealTimePropertiesUpdated(RealtimeUpdateEventArgs args)
        {
            //raise event
            RealTimePropertiesUpdated?.Invoke(this, args);
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Only the live-update source is cancelled and disposed here; the loop may
                    // still hold its token.
                    if (_realTimeUpdateTaskCts != null)
                    {
                        _realTimeUpdateTaskCts.Cancel();
                        _realTimeUpdateTaskCts.Dispose();
                        _realTimeUpdateTaskCts = null;
                    }
                }

                disposed = true;
            }
            // Base disposal runs on every call, including repeated calls.
            base.Dispose(disposing);
        }
    }
}

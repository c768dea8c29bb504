using AutoTestManagement.Common;
using CommonCalcApp;
using DialogService;
using DM32SDKBase;
using IDMGaugeLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static AutoTestManagement.Common.Extensions;
using Range = DM32SDKBase.Range;

namespace AutoTestManagement.TestClasses
{
	/// <summary>
	/// Base class with functionality shared by AutoTest (DM32 & DM32X), as well as Flow Baseline.
	/// </summary>
	public abstract class TestBase : ObservableObject, IDisposable
	{
		#region Properties

		/// <summary>
		/// Active gauge. Set this property before starting.
		/// </summary>
		protected IDMGauge _activeGauge;

		/// <summary>
		/// Gets/sets the active gauge TCP client port. DM32 = 23; DM32X = 1023;
		/// </summary>
		public int ActiveGaugePort { get; set; } = 23;

		/// <summary>
		/// Gets and sets the active gauge connection name.
		/// </summary>
		public string ActiveGaugeConnectionName { get; set; }

		/// <summary>
		/// Gets and sets the active gauge serial number.
		/// </summary>
		public string ActiveGaugeSerialNumber { get; set; }

		/// <summary>
		/// Cancellation token source for terminating testing.
		/// </summary>
		protected CancellationTokenSource _autoTestCancelSource;

		/// <summary>
		/// Is this an AutoTest or Flow Baseline test?
		/// </summary>
		public bool IsAutoTest { get; private set; }

		/// <summary>
		/// The template to use for testing.
		/// </summary>
		private AutoTestTemplate _template = null;

		/// <summary>
		/// Gets and sets the template.
		/// </summary>
		public AutoTestTemplate Template
		{
			get
			{
				return _template;
			}
			set
			{
				_template = value;
			}
		}

		/// <summary>
		/// Backing field for <see cref="TestStartTime"/>.
		/// </summary>
		private DateTime _testStartTime;

		/// <summary>
		/// Backing field for <see cref="TestEndTime"/>.
		/// </summary>
		private DateTime _testEndTime;

		/// <summary>
		/// Set to start test time. 
		/// Used for completion messages that include the duration, etc.
		/// </summary>
		public DateTime TestStartTime
		{
			set
			{
				_testStartTime = value;
			}
		}

		/// <summary>
		/// Set to test completion time. 
		/// Used for completion message.
		/// </summary>
		public DateTime TestEndTime
		{
			set
			{
				_testEndTime = value;
			}
		}

		/// <summary>
		/// The current state of AutoTest.
		/// </summary>
		private AutoTestState _state;

		/// <summary>
		/// Gets or sets whether AutoTest is currently in progress.
		/// </summary>
		public bool AutoTestInProgress
		{
			get
			{
				return _autoTestInProgress;
			}
			protected set
			{
				if (_autoTestInProgress != value)
				{
					_autoTestInProgress = value;
					RaisePropertyChanged(nameof(AutoTestInProgress));
				}
			}
		}

		/// <summary>
		/// Backing field for <see cref="AutoTestInProgress"/>.
		/// </summary>
		private bool _autoTestInProgress;

		/// <summary>
		/// Gets or sets whether flow baseline is in progress.
		/// </summary>
		public bool BaselineInProgress
		{
			get
			{
				return _baselineInProgress;
			}
			set
			{
				if (_baselineInProgress != value)
				{
					_baselineInProgress = value;
					RaisePropertyChanged(nameof(BaselineInProgress));
				}
			}
		}

		/// <summary>
		/// Backing field for <see cref="BaselineInProgress"/>.
		/// </summary>
		private bool _baselineInProgress;

		/// <summary>
		/// The current fan speed.
		/// </summary>
		public double CurrentFanSpeed
		{
			get
			{
				return _currentFanSpeed;
			}
			set
			{
				if(_currentFanSpeed != value)
				{
					_currentFanSpeed = value;
					RaisePropertyChanged(nameof(CurrentFanSpeed));
					RaisePropertyChanged( nameof(CurrentFanSpeedDisplay) );
				}
			}
		}

		/// <summary>
		/// Backing field for <see cref="CurrentFanSpeedDisplay"/>.
		/// </summary>
		private double _currentFanSpeed;

		/// <summary>
		/// Gets the string representation of the current fan speed.
		/// </summary>
		public string CurrentFanSpeedDisplay => $"{CurrentFanSpeed:0.0#}";

		/// <summary>
		/// The current displayB value.
		/// </summary>
		public string CurrentDisplayB
		{
			get
			{
				return _currentDisplayB;
			}
			set
			{
				if(_currentDisplayB != value)
				{
					_currentDisplayB = value;
					RaisePropertyChanged(nameof(CurrentDisplayB));
				}
			}
		}

		/// <summary>
		/// Backing field for <see cref="CurrentDisplayB"/>.
		/// </summary>
		private string _currentDisplayB = "--";

		/// <summary>
		/// The current displayA value.
		/// </summary>
		public string CurrentDisplayA
		{
			get
			{
				return _currentDisplayA;
			}
			set
			{
				if(_currentDisplayA != value)
				{
					_currentDisplayA = value;
					RaisePropertyChanged(nameof(CurrentDisplayA));
				}
			}
		}

		/// <summary>
		/// Backing field for <see cref="CurrentDisplayA"/>.
		/// </summary>
		private string _currentDisplayA = "--";

		/// <summary>
		/// The index of the current test set.
		/// </summary>
		public int CurrentTestSetIndex
		{
			get
			{
				return _currentTestSetIndex;
			}
			set
			{
				if(_currentTestSetIndex != value)
				{
					_currentTestSetIndex = value;
					RaisePropertyChanged( nameof( CurrentTestSetIndex ) );
					RaisePropertyChanged( "CurrentTestSet" );
				}
			}
		}

		/// <summary>
		/// Backing field for <see cref="CurrentTestSetIndex"/>.
		/// </summary>
		private int _currentTestSetIndex;

		/// <summary>
		/// Gets or sets whether AutoTest is complete.
		/// </summary>
		public bool AutoTestComplete
		{
			get
			{
				return _autoTestComplete;
			}
			set
			{
				if( _autoTestComplete != value )
				{
					_autoTestComplete = value;
					RaisePropertyChanged( nameof( AutoTestComplete ) );
				}
			}
		}

		/// <summary>
		/// Backing field for <see cref="AutoTestComplete"/>.
		/// </summary>
		private bool _autoTestComplete;

		/// <summary>
		/// The current state of AutoTest.
		/// </summary>
		public AutoTestState State
		{
			get
			{
				return _state;
			}
			set
			{
				if(_state != value)
				{
					_state = value;
					RaisePropertyChanged(nameof(State));
					NotifyTestStateChange();
				}
			}
		}

		/// <summary>
		/// Gets and sets the private state object when pausing.
		/// </summary>
		public AutoTestPrivateStateObject PrivateState { get; set; }

		/// <summary>
		/// Previous state.
		/// </summary>
		protected AutoTestState _prevState;

		/// <summary>
		/// Will be true if AutoTest has finished pausing.
		/// </summary>
		protected bool _pauseComplete;

		/// <summary>
		/// Will be true when AutoTest has been canceled.
		/// </summary>
		protected bool _cancelCompleted;

		/// <summary>
		/// Will be true if AutoTest is pausing.
		/// </summary>
		protected bool _pauseRequested;

		/// <summary>
		/// Tracks state of gauge induced test setup.
		/// </summary>
		protected bool _gaugeInducedTestSetupComplete = false;

		/// <summary>
		/// Test run thread.
		/// </summary>
		protected Task _testRunTask;

		/// <summary>
		/// True if testing should be done with all in one opcode.
		/// </summary>
		protected bool _useAllInOneOpcode;

		/// <summary>
		/// Is the template canceling?
		/// </summary>
		protected bool _isCancelling;

		/// <summary>
		/// Read only pressure unit instance.
		/// </summary>
		protected readonly UnitInfo _nativeUnitInfo = new UnitInfo( Units.Pa, "PressureUnit" );

		/// <summary>
		/// Gets and sets the current unit set to use for display.
		/// </summary>
		public UnitInfo PressureUnitInfo { get; set; }

		/// <summary>
		/// Reference to the dialog service.
		/// </summary>
		protected abstract IMessageDialog DialogService { get; }

		#endregion Properties

		#region Events

		/// <summary>
		/// Sends status update event notifications to subscribers.
		/// </summary>
		public event EventHandler<StatusMessageEventArgs> StatusUpdated;

		/// <summary>
		/// Sends state/phase change event notifications.
		/// </summary>
		public event EventHandler<TestStateEventArgs> TestStateChanged;

		#endregion Events

		#region Constructor

		/// <summary>
		/// Creates a new instance of <see cref="TestBase"/>.
		/// </summary>
		/// <param name="isAutoTest">True if this is an AutoTest; false if it is flow baseline.</param>
		/// <param name="template">The template for the test.</param>
		/// <param name="gauge">The gauge being tested.</param>
		/// <param name="unitSet">The unit set to use when displaying data.</param>
		public TestBase(bool isAutoTest, AutoTestTemplate template, IDMGauge gauge, UnitSet unitSet = null)
		{
			DM32ManagerBase.Logger.LogDebugMessage( $"{nameof( TestBase )}.{nameof( TestBase )}(template: {template?.ID}, gauge:{gauge?.SerialNumber} - Parameterized constructor." );

			_autoTestCancelSource = new CancellationTokenSource();

			IsAutoTest = isAutoTest;

			Template = template;

			//we can't create a test without an active gauge.
			_activeGauge = gauge;
			if (gauge is object)
			{
				// Gauges that are not DM32X only get the all-in-one properties opcode at firmware
				// 204071 or later; older DM32 firmware is polled with one command per value.
				_useAllInOneOpcode = gauge.IsDM32X || (!gauge.IsDM32X && gauge.DM32FirmwareVersionNumeric >= 204071);

				ActiveGaugeConnectionName = gauge.ConnectionName;
				ActiveGaugeSerialNumber = gauge.SerialNumber;
				// Only a DM32X takes its port from the gauge; a DM32 always uses port 23, whatever
				// the gauge reports.
				ActiveGaugePort = gauge.IsDM32X ? gauge.TcpClientPort : 23;
			}

			// This virtual call runs inside the base constructor, so an override sees its own
			// class's constructor body not yet run, and only its field initializers applied.
			IntitializeTestSets();

			// These setters raise change events only when the value differs, so this assignment is
			// silent on a fresh instance where all three are already false.
			BaselineInProgress = AutoTestInProgress = AutoTestComplete = false;

			if (unitSet is object)
			{
				PressureUnitInfo = unitSet.PressureUnit;
			}
			else
			{
				PressureUnitInfo = _nativeUnitInfo;
			}
		}

		/// <summary>
		/// Creates a new instance of <see cref="TestBase"/> without a template.
		/// This constructor is called when creating the AutoTest view model.
		/// </summary>
		/// <param name="isAutoTest">True if this is an AutoTest; false if it is flow baseline.</param>
		public TestBase(bool isAutoTest)
		{
			// This constructor creates no cancellation source and sets no gauge or template, so
			// the dialog helpers skip their prompts and GetTestReading throws until those members
			// are set.
			DM32ManagerBase.Logger.LogDebugMessage( $"{nameof( TestBase )}.{nameof( TestBase )}(isAutoTest:{isAutoTest})" );

			IsAutoTest = isAutoTest;

			PressureUnitInfo = _nativeUnitInfo;
		}

		/// <summary>
		/// Initializes the various test sets.
		/// </summary>
		protected abstract void IntitializeTestSets();

		#endregion Constructor

		#region Methods

		/// <summary>
		/// Prepares the gauge for testing.
		/// </summary>
		/// <returns>True if the gauge was prepared.</returns>
		protected abstract Task<bool> PrepareGaugeForTestAsync();

		/// <summary>
		/// Sends status notifications.
		/// </summary>
		/// <param name="statusMessageText">The new status.</param>
		protected virtual void NotifyStatusUpdate(string statusMessageText)
		{
			StatusUpdated?.Invoke(this, new StatusMessageEventArgs( statusMessageText ));
		}

		/// <summary>
		/// Sends state change notifications.
		/// </summary>
		protected virtual void NotifyTestStateChange()
		{
			TestStateChanged?.Invoke(this, new TestStateEventArgs(State));
		}

		/// <summary>
		/// Sets the active gauge when the selection changes.
		/// </summary>
		/// <param name="gauge">The newly selected gauge (null if none selected).</param>
		public async Task SetActiveGaugeAsync( IDMGauge gauge )
		{
			if (gauge != null)
			{
				DM32ManagerBase.Logger.LogDebugMessage($"{nameof( TestBase )}.{nameof( SetActiveGaugeAsync )}({gauge.SerialNumber})");
			}
			else
			{
				DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(SetActiveGaugeAsync)}(null)");
			}
			

			// Clearing the gauge while a baseline or induced pressure test runs shows the
			// lost-connection prompt and pauses the test.
			if(gauge is null)
			{
				_activeGauge = null;

				if(State == AutoTestState.BaselineInProgress || State == AutoTestState.InducedPressureInProgress)
				{
					//let the user know what happened
					await ShowDialogAsync(TestBaseStrings.LostConnectionToDM32ReconnectResume, TestBaseStrings.DM32ConnectionError);
					PauseAndForceComplete(false);
				}
			}
			else
			{
				if(_activeGauge != gauge)
				{
					_activeGauge = gauge;

					if(gauge is object)
					{
						_useAllInOneOpcode = gauge.IsDM32X || (!gauge.IsDM32X && gauge.DM32FirmwareVersionNumeric >= 204071);
					}
				}
			}

		}

		/// <summary>
		/// Gets the current gauge properties. Includes fan speed, RPM, Displays, Calculated GCFM, Airconds, Pressures, Flow pam. Includes some UI tweaks.
		/// </summary>
		/// <returns></returns>
		internal CurrentGaugeProperties UpdateGaugeProperties()
		{
			//don't try to update properties if the gauge reference doesn't exist or if it's not connected.
			CurrentGaugeProperties properties = new CurrentGaugeProperties(false, false, 0, 0, 0, null, null, null, null, 0, 0);
			// Every gauge query is skipped while disconnected or reconnecting, and the zeroed
			// default with Connected false is returned instead.
			if (_activeGauge?.IsConnected ?? false)
			{
				if (_activeGauge?.Reconnecting == false)
                {
					try
					{
						double flowCFM = 0;
						Device device = null;
						Range range = null;

						if (_useAllInOneOpcode)
						{
							// One round trip returns pressures, fan speed, indexes and flow
							// together; an invalid reply sets ReceivedBadResponse but display and
							// fan values below are still read.
							GaugeProperties gaugeProperties = _activeGauge.GetCurrentGaugeProperties();
							if (gaugeProperties.IsValid)
							{
								properties.PressureA = gaugeProperties.ChAPa;
								properties.PressureB = gaugeProperties.ChBPa;
								properties.FanSpeed = gaugeProperties.FanSpeed;
								// Device and range are looked up only to supply names here; flow
								// comes from the gauge's own FlowCFM, not from Calculations.
								device = DM32ManagerBase.GetDeviceForFirmware(gaugeProperties.FanIndex, _activeGauge.FirmwareVersion, _activeGauge.IsDM32X);
								if (device is object)
								{
									properties.DeviceName = device.Name;
									range = device.FindRange(gaugeProperties.RangeIndex);
									if(range is object)
									{
										properties.RangeName = range.Name;
									}
								}
								flowCFM = gaugeProperties.FlowCFM;
							}
							else
							{
								properties.ReceivedBadResponse = true;
							}
						}
						else
						{
							properties.PressureA = _activeGauge.GetCurrentPressureA();
							properties.PressureB = _activeGauge.GetCurrentPressureB();
							properties.FanSpeed = _activeGauge.GetFanSpeed();
							device = DM32ManagerBase.GetDeviceForFirmware(_activeGauge.GetDeviceIndex(), _activeGauge.FirmwareVersion, _activeGauge.IsDM32X);

							properties.DeviceName = device is null ? "" : device.Name;

							if (device is object)
							{
								int rangeIndex = _activeGauge.GetRangeIndex();
								range = device.FindRange(rangeIndex);
							}

							properties.RangeName = range is null ? "" : range.Name;

							if(device is object && range is object)
							{
								// Older firmware returns no flow, so it is computed locally from
								// the two pressures; a device or range that cannot be resolved
								// leaves flow at 0.
								flowCFM = Calculations.CalculateDM32CFM(_activeGauge.DM32FirmwareVersionNumeric, properties.PressureA, properties.PressureB, device, range);
							}
						}

						properties.DisplayA = _activeGauge.GetDisplayA();
						properties.DisplayB = _activeGauge.GetDisplayB();
						properties.TimeAveraging = _activeGauge.TimeAvgInterval;

						// DisplayA and DisplayB are trimmed without a null check, so a null
						// display reading throws a NullReferenceException and reaches the catch
						// below.
						CurrentDisplayA = properties.DisplayA.Trim();
						CurrentDisplayB = properties.DisplayB.Trim();
						CurrentFanSpeed = properties.FanSpeed; //update the property that is bound to the ui

						properties.FlowCFM = flowCFM;

						// Connection is re-read after the queries, so a link dropped part way
						// through reports false even though some values were filled.
						properties.Connected = _activeGauge?.IsConnected ?? false;
					}
					catch (NullReferenceException ex)
					{
						//_activeGauge is null, so can't update.
						if (_activeGauge == null)
						{
							DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(UpdateGaugeProperties)} - _activeGauge is null.");
							properties.Connected = false;
						}
						else
						{
							DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(UpdateGaugeProperties)} - Null Reference Ex: "+ex.Message);
							DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(UpdateGaugeProperties)} - Null Reference Ex: "+ex.StackTrace);
							throw;
						}
					}
				}
				
			}

			try
			{
				// ToString is called only to surface formatting exceptions in the log; its result
				// is discarded.
				properties.ToString();
			}
			catch (Exception ex)
			{
				DM32ManagerBase.Logger.LogDebugMessage($"{nameof( TestBase )}.{nameof(UpdateGaugeProperties)}() - EXCEPTION in properties.ToString()" + ex.Message);
			}

			return properties;
		}

		/// <summary>
		/// Ensures that the display lock, fan, and baseline are stopped/off.
		/// </summary>
		protected void UnlockResetActiveGauge()
		{
			DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(UnlockResetActiveGauge)}()");
			try
			{
				// The fan is stopped first, then baseline and display lock; any exception other
				// than a null reference propagates to the caller.
				_activeGauge.StopFan();
				_activeGauge.SetBaseline(false, 0);
				_activeGauge.SetDisplayLock(false);
			}
			catch (NullReferenceException)
			{
				// A null reference from a live gauge is swallowed without logging.
				if (_activeGauge == null)
				{
					DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(UnlockResetActiveGauge)} - _activeGauge is null.");
				}
			}
		}

		/// <summary>
		/// Gets the Current Gauge Properties based on the <see cref="GaugeCommand"/>s passed in.
		/// </summary>
		/// <param name="commands">Gauge commands to get the properties for.</param>
		/// <returns>A <see cref="CurrentGaugeProperties"/> object with the requested properties.</returns>
		internal CurrentGaugeProperties UpdateCustomGaugeProperties(params GaugeCommand[] commands)
		{
			//don't try to update properties if the gauge reference doesn't exist or if it's not connected.
			CurrentGaugeProperties properties = new CurrentGaugeProperties(false, false, 0, 0, 0, null, null, null, null, 0, 0);

			if (_activeGauge?.IsConnected ?? false)
			{
				if (_activeGauge?.Reconnecting == false)
				{
					try
					{
						// Displays and fan speed are read and pushed to the bound properties
						// whatever commands are requested; only pressures, device and range are
						// filtered.
						properties.TimeAveraging = _activeGauge.TimeAvgInterval;
						properties.DisplayA = _activeGauge.GetDisplayA();
						properties.DisplayB = _activeGauge.GetDisplayB();
						properties.FanSpeed = _activeGauge.GetFanSpeed();

						CurrentDisplayA = properties.DisplayA?.Trim();
						CurrentDisplayB = properties.DisplayB?.Trim();
						CurrentFanSpeed = properties.FanSpeed;

						Device device = null;
						Range range = null;

						double flowCFM = 0;

						if (_useAllInOneOpcode)
						{
							GaugeProperties gaugeProperties = _activeGauge.GetCurrentGaugeProperties();

							if (gaugeProperties.IsValid)
							{
								if (commands.Contains(GaugeCommand.GetCurrentPressureA))
								{
									properties.PressureA = gaugeProperties.ChAPa;
								}

								if (commands.Contains(GaugeCommand.GetCurrentPressureB))
								{
									properties.PressureB = gaugeProperties.ChBPa;
								}

								// Here the device index comes from a separate gauge query rather
								// than from gaugeProperties.FanIndex, which costs one more round
								// trip.
								device = DM32ManagerBase.GetDeviceForFirmware(_activeGauge.GetDeviceIndex(), _activeGauge.FirmwareVersion, _activeGauge.IsDM32X);

								if (commands.Contains(GaugeCommand.GetDevice))
								{
									properties.DeviceName = device is null ? "" : device.Name;
								}

								if (commands.Contains(GaugeCommand.GetRange))
								{
									if (device is object)
									{
										range = device.FindRange(gaugeProperties.RangeIndex);
									}

									properties.RangeName = range is null ? "" : range.Name;
								}

								flowCFM = gaugeProperties.FlowCFM;
							}
							else
							{
								properties.ReceivedBadResponse = true;
							}
						}
						else
						{
							// On the per-command path every pressure, device and range value is
							// fetched, and the commands filter is ignored.
							properties.PressureA = _activeGauge.GetCurrentPressureA();
							properties.PressureB = _activeGauge.GetCurrentPressureB();
							device = DM32ManagerBase.GetDeviceForFirmware(_activeGauge.GetDeviceIndex(), _activeGauge.FirmwareVersion, _activeGauge.IsDM32X);

							properties.DeviceName = device is null ? "" : device.Name;

							if (device is object)
							{
								int rangeIndex = _activeGauge.GetRangeIndex();
								range = device.FindRange(rangeIndex);
							}

							properties.RangeName = range is null ? "" : range.Name;

							if (device is object && range is object)
							{
								flowCFM = Calculations.CalculateDM32CFM(_activeGauge.DM32FirmwareVersionNumeric, properties.PressureA, properties.PressureB, device, range);
							}
						}

						properties.FlowCFM = flowCFM;

						properties.Connected = _activeGauge?.IsConnected ?? false;
					}
					catch (NullReferenceException)
					{
						//_activeGauge is null, so can't update.
						if (_activeGauge == null)
						{
							DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(UpdateCustomGaugeProperties)} - _activeGauge is null.");
							properties.Connected = false;
						}
						else
						{
							DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(UpdateCustomGaugeProperties)} - Throwing NullReferenceException.");
							throw;
						}
					}
				}
			}

			// Connected is set here again so it reflects the link even when the block above was
			// skipped.
			properties.Connected = _activeGauge?.IsConnected ?? false;

			try
			{
				DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(UpdateCustomGaugeProperties)}() - Returning {properties}");
			}
			catch (Exception ex)
			{
				DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(UpdateCustomGaugeProperties)}() - EXCEPTION in properties.ToString()" + ex.Message);
			}

			return properties;
		}

		/// <summary>
		/// Shows a message and waits for the response.
		/// </summary>
		/// <param name="message">The message to display.</param>
		/// <param name="title">The message title.</param>
		/// <param name="confirmCommand">The command used for confirmation button.</param>
		/// <param name="cancelCommand">The command used for cancel button.</param>
		/// <param name="extraCommand">Optional. Extra command to use.</param>
		/// <returns>The result of the completed command. Empty string if test is being canceled.</returns>
		protected virtual async Task<String> ShowDialogAsync(string message, string title, DialogCommand confirmCommand, DialogCommand cancelCommand, DialogCommand extraCommand = null)
		{
			Task<string> dialogTask = null;
			// A prompt requested after cancellation is not shown, and the empty string lets
			// callers tell it apart from a real button result.
			if (_autoTestCancelSource?.IsCancellationRequested == false)
			{
				// The dialog is created on the UI thread, but its completion is awaited here so
				// the caller gets the operator's choice and not just the dispatch.
				await DispatchToUIAsync(
					() =>
					{
						dialogTask = DialogService.ShowMessageAsync(message, title, confirmCommand, cancelCommand, extraCommand);
					}
				);

				return await dialogTask;
			}

			return "";
		}

		/// <summary>
		/// Overload to only show a message with no buttons that the user has to acknowledge.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="title">The title (optional).</param>
		protected virtual async Task ShowDialogAsync(string message, string title = null)
		{
			Task dialogTask = null;
			if (_autoTestCancelSource?.IsCancellationRequested == false)
			{
				await DispatchToUIAsync(
					() =>
					{
						dialogTask = DialogService.ShowMessageAsync(message, title);
					}
				);

				await dialogTask;
			}
		}

		/// <summary>
		/// If a ShowMessageAsync dialog is currently shown/visible, cancels it.
		/// </summary>
		protected virtual void CancelActiveDialog()
		{
			//cancel any active dialogs.
			DialogService?.CancelMessage();
		}

		/// <summary>
		/// Starts telling AutoTest to cancel.
		/// </summary>
		public virtual void Cancel()
		{
			DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(Cancel)}()");

			// These guards make Cancel run its body at most once until Reset clears
			// _cancelCompleted; later calls only clear the status text.
			if (!_cancelCompleted && !_isCancelling)
			{
				_isCancelling = true;

				//cancel any active dialogs.
				CancelActiveDialog();

				//notify AutoTest that it should cancel.
				if (_autoTestCancelSource is object)
				{
					// Cancellation is signalled before the gauge is reset, so the test loop stops
					// issuing commands and does not race the unlock.
					_autoTestCancelSource.Cancel(); //requests a cancellation.	
				}

				//if we were waiting to complete a pause then we don't need to do that if cancel is requested.
				if (_pauseRequested)
				{
					// Marking the pause as done releases any code waiting on _pauseComplete, since
					// a pause that is never finished would block after cancellation.
					_pauseComplete = true;
				}

				//unlock the gauge
				if(_activeGauge is object)
				{
					if (_activeGauge.IsConnected)
					{
						DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(Cancel)} - Unlocking gauge.");
						UnlockResetActiveGauge();
					}
				}
				
				AutoTestInProgress = BaselineInProgress = false;
				// State is set after the gauge reset, so TestStateChanged subscribers see Canceled
				// only once the gauge is unlocked.
				State = AutoTestState.Canceled;
				CurrentTestSetIndex = 0;
				CurrentFanSpeed = 0;
				CurrentDisplayB = CurrentDisplayA = "";
				_cancelCompleted = true;
			}

			//update the title bar
			NotifyStatusUpdate(string.Empty);

			// This runs on every call, including repeated ones, and leaves the flag clear for the
			// next Cancel.
			_isCancelling = false;
		}

		/// <summary>
		/// Pauses the current AutoTest and sets the state data. 
		/// Called when the gauge is manually canceled - like disconnected.
		/// </summary>
		/// <param name="stopFan">If fan is on, should we stop the fan?</param>
		protected void PauseAndForceComplete(bool stopFan = false)
		{
			DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(PauseAndForceComplete)}(stopFan:{stopFan})");
			if (stopFan)
			{
				try
				{
					if (_activeGauge?.IsConnected ?? false)
					{
						DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(PauseAndForceComplete)} - Sending stop fan command to gauge");
						_activeGauge.StopFan();
					}
					else
					{
						DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(PauseAndForceComplete)} - No gauge connected. unable to send stop fan command.");
					}
				}
				catch (Exception ex)
				{
					DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(PauseAndForceComplete)} - Error calling _activeGauge.StopFan(): "+ex.Message);
				}
			}

			// Unlike Pause, this does not wait for the test task or dialog; the pause is marked
			// complete at once.
			_pauseComplete = true;
			_prevState = State;
			State = AutoTestState.Paused;
			NotifyStatusUpdate(TestBaseStrings.TestPausedTapResume);
			_pauseRequested = false;
			// The snapshot records the state from before the pause, so a resume can continue from
			// that phase.
			PrivateState = new AutoTestPrivateStateObject(_prevState, _pauseComplete, _pauseRequested, _cancelCompleted, _gaugeInducedTestSetupComplete);
		}

		/// <summary>
		/// Pauses the current AutoTest, sets the state data and waits for pause to complete.
		/// </summary>
		/// <param name="stopFan">If fan is on, should we stop the fan?</param>
		public void Pause(bool stopFan)
		{
			DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(Pause)}(stopFan:{stopFan})");

			// Repeated Pause calls are ignored while a pause is in progress or done; Reset clears
			// both flags.
			if (_pauseRequested || _pauseComplete)
			{
				DM32ManagerBase.Logger.LogDebugMessage($"{nameof( TestBase )}.{nameof( Pause )} - AutoTest already paused, or pausing. Returning.");
				return;
			}

			if (IsAutoTest)
			{
				if (State == AutoTestState.Completed || State == AutoTestState.Canceled)
				{
					DM32ManagerBase.Logger.LogDebugMessage($"{nameof( TestBase )}.{nameof( Pause )} - AutoTest State = "+State.ToString()+". Returning.");
					return;
				}
			}

			if (IsAutoTest && State == AutoTestState.NotStarted)
			{
				DM32ManagerBase.Logger.LogDebugMessage($"{nameof( TestBase )}.{nameof( Pause )} - AutoTest State = "+State.ToString()+ ". Setting _pauseComplete to true & returning.");
				//release the test thread, as we don't need to pause and don't need to clear globals.
				_pauseComplete = true;
				return;
			}

			NotifyStatusUpdate(TestBaseStrings.Pausing);

			_pauseComplete = false;
			_pauseRequested = true;
			// The state before pausing must be captured before State becomes Paused further down.
			_prevState = State;

			//stop the fan
			if (stopFan)
			{
				try
				{
					if (_activeGauge?.IsConnected ?? false)
					{
						DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(Pause)} - Sending stop fan command to gauge");
						_activeGauge.StopFan();
					}
					else
					{
						DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(Pause)} - No gauge connected. unable to send stop fan command.");
					}
				}
				catch (Exception ex)
				{
					DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(Pause)} - Error calling _activeGauge.StopFan(): "+ex.Message);
				}
			}

			DM32ManagerBase.Logger.LogDebugMessage($"{nameof( TestBase )}.{nameof( Pause )} - _pauseRequested set to true. Waiting for test and dialog tasks to complete");

			//wait for test to stop or message dialog to close
			List<Task> tasksToAwait = new List<Task>();

			// This blocks the calling thread until the test task ends; if it awaits a continuation
			// queued to this thread, such as one inside DispatchToUIAsync, Pause can deadlock.
			if (_testRunTask is object && !_testRunTask.IsCanceled & !_testRunTask.IsFaulted & !_testRunTask.IsCompleted)
			{
					DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(Pause)} - _testRunTask status: {_testRunTask.Status}. Adding _testRunTask to tasksToAwait.");
					tasksToAwait.Add(_testRunTask);
			}

			Task dialogTask = DialogService.WaitForDialogCompletionAsync();
			if (dialogTask != null && !dialogTask.IsCanceled & !dialogTask.IsFaulted & !dialogTask.IsCompleted)
			{
				DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(Pause)} - dialogTask status: {dialogTask.Status}. Adding dialogTask to tasksToAwait.");
				tasksToAwait.Add(dialogTask);
			}

			try
			{
				if (tasksToAwait.Count > 0)
				{
					DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(Pause)} - Waiting for {tasksToAwait.Count} tasks.");
					// A faulted task raises AggregateException here; it is logged and the pause
					// still completes.
					Task.WaitAll(tasksToAwait.ToArray());
				}
			}
			catch (Exception ex)
			{
				DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(Pause)} - EXCEPTION waiting for tasksToAwait: " + ex.Message);
			}
			

			//if the test task was running - update the status label to be paused.
			DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(Pause)} - tasksToAwait finished. Setting State to AutoTestState.Paused & _pauseComplete to TRUE.");
			_pauseComplete = true;
			State = AutoTestState.Paused;
			// The resume prompt is shown only for an AutoTest in progress; otherwise the Pausing
			// text stays.
			if(AutoTestInProgress)
			{
				NotifyStatusUpdate(TestBaseStrings.TestPausedTapResume);
			}
			
			_pauseRequested = false;
			PrivateState = new AutoTestPrivateStateObject(_prevState, _pauseComplete, _pauseRequested, _cancelCompleted, _gaugeInducedTestSetupComplete);
			DM32ManagerBase.Logger.LogDebugMessage("TestBase.Pause - Saved AutoTest.PrivateState: " + PrivateState.ToString());
			DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(Pause)} - Finished");
		}

		/// <summary>
		/// Checks if the display lock is enabled.
		/// </summary>
		/// <returns>True if its locked; false if not.</returns>
		public bool IsGaugePrepared()
		{
			DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(IsGaugePrepared)}()");

			// While a pause is requested the gauge is reported as not prepared, so the test does
			// not go on.
			if (_pauseRequested)
			{
				DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(IsGaugePrepared)}() - _pauseRequested is true. Returning false.");
				return false;
			}

			try
			{
				//AutoTest only needs the display lock on with the user's pressure units.
				bool lockEnabled = _activeGauge.GetDisplayLock();
				// A null Template also throws NullReferenceException here and is reported as not
				// prepared.
				bool puCorrect = _activeGauge.GetPressureAUnits() == Template.ChannelAUnits.Index;
				bool timeAvgCorrect = _activeGauge.GetTimeAveraging() == Template.TimeAvgInterval;

				if (_activeGauge.IsDM32X)
				{
					// A DM32X does not need the display lock, so only the pressure units and time
					// averaging are checked.
					return puCorrect && timeAvgCorrect;
				}

				return lockEnabled && puCorrect && timeAvgCorrect;
			}
			catch (NullReferenceException)
			{
				if (_activeGauge == null)
				{
					DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(IsGaugePrepared)} - _activeGauge is null.");
				}

				return false;
			}
		}

		/// <summary>
		/// Gets the reading's pressure and flow based on the current unit of measurement for calculations 
		/// (to get reading data to display, etc.)
		/// </summary>
		/// <param name="index">0-based index of the reading being obtained.</param>
		/// <returns>An AutoTestDataReading object.</returns>
		protected TestReading GetTestReading(int index)
		{
			string labelText = (index + 1).ToString();
			DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(GetTestReading)}(readingNumber:{labelText})");

			// The default reading uses 9999 in all three values, which
			// IsIncompleteOrGaugeDisconnected recognises as incomplete.
			TestReading retVal = GetDefaultTestReading();

			//if the cancellation has been requested then return an incomplete reading.
			if (_autoTestCancelSource.IsCancellationRequested)
			{
				DM32ManagerBase.Logger.LogDebugMessage($"{nameof( TestBase )}.{nameof( GetTestReading )}(readingNumber:{labelText}) - Test cancellation requested. Returning incomplete reading.");
				return retVal;
			}

			//if pausing was requested return an incomplete reading.
			if (_pauseRequested)
			{
				DM32ManagerBase.Logger.LogDebugMessage($"{nameof( TestBase )}.{nameof( GetTestReading )}(readingNumber:{labelText}) - _pauseRequested is true. Returning incomplete reading.");
				return retVal;
			}

			CurrentGaugeProperties properties = UpdateGaugeProperties();

			if (properties.Connected)
			{
				// Values are rounded to 6 decimals; for example, 12.3456789 Pa is stored as
				// 12.345679.
				retVal.PrA = Math.Round(properties.PressureA, 6);
				retVal.PrB = Math.Round(properties.PressureB, 6);
				retVal.Flow = Math.Round(properties.FlowCFM, 6);

				// 1-based count so that reading 1 isn't 0 in the reading data.
				retVal.Index = index + 1;
				retVal.DidNotReceiveResponse = properties.ReceivedBadResponse;

			}
			else
			{
				DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(GetTestReading)}(readingNumber:{labelText}) - _activeGauge is null or not connected. Returning incomplete reading.");
				return retVal;
			}

			DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(GetTestReading)}(readingNumber:{labelText}) - Complete. Returning reading {retVal}.");
			return retVal;
		}

		/// <summary>
		/// Gets the default test reading when comms were interupted.
		/// </summary>
		/// <returns>A TestReading for the comm fail value with the specified index.</returns>
		protected TestReading GetDefaultTestReading()
		{
			//default to an incomplete data point.
			TestReading retVal = new TestReading(CollectionType.InducedPressure)
			{
				Flow = 9999,
				PrA = 9999,
				PrB = 9999
			};

			return retVal;
		}

		/// <summary>
		/// Called when UI updates are needed.
		/// </summary>
		/// <param name="action">UI command to execute.</param>
		/// <returns>A Task (async).</returns>
		protected abstract Task DispatchToUIAsync(Action action);

		/// <summary>
		/// Called when UI updates don't need to wait for the operation to complete.
		/// </summary>
		/// <param name="action">UI command to execute.</param>
		protected abstract void DispatchToUI(Action action);

		/// <summary>
		/// If there is no pause requested - waits the number of milliseconds specified. If a pause has been requested the wait is skipped.
		/// </summary>
		/// <param name="waitMilliseconds">How many milliseconds to wait before continuing.</param>
		protected async Task WaitIfNotPausingAsync(int waitMilliseconds)
		{
			if (!_pauseRequested)
			{
				// Waits are skipped for a simulated gauge so simulated runs finish without real
				// delays.
				if(_activeGauge.SerialNumber != TestBaseStrings.SIMULATED)
				{
					DM32ManagerBase.Logger.LogDebugMessage($"{nameof(TestBase)}.{nameof(WaitIfNotPausingAsync)} - waiting {waitMilliseconds} ms");
					await Task.Delay(waitMilliseconds);
				}
			}
			else
			{
				DM32ManagerBase.Logger.LogDebugMessage($"{nameof( TestBase )}.{nameof( WaitIfNotPausingAsync )} - _pauseRequested. Skipping wait.");
			}
		}

		/// <summary>
		/// Resets everything.
		/// </summary>
		protected virtual void Reset()
		{
			DM32ManagerBase.Logger.LogDebugMessage($"{nameof( TestBase )}.{nameof( Reset )}()");

			State = AutoTestState.NotStarted;
			AutoTestComplete = false;
			BaselineInProgress = false;
			AutoTestInProgress = false;
			CurrentTestSetIndex = 0;
			CurrentFanSpeed = 0;
			CurrentDisplayB = CurrentDisplayA = "";
			//also update the status label
			NotifyStatusUpdate(string.Empty);
			_gaugeInducedTestSetupComplete = false;
			_prevState = AutoTestState.NotStarted;
			_pauseComplete = false;
			_pauseRequested = false;
			_cancelCompleted = false;
			_isCancelling = false;
			// Cancellation source and gauge are kept; a source that was already cancelled stays
			// cancelled after Reset.
			_testRunTask = null;
		}

		#endregion Methods

		#region Implement IDisposable

		/// <summary>
		/// Flag: Has Dispose already been called?
		/// </summary>
		private bool _disposed = false;

		/// <summary>
		/// Releases the resources held by the test.
		/// </summary>
		/// <param name="disposing">True if dispose should be called.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Check to see if Dispose has already been called.
			if (!_disposed)
			{
				// If disposing equals true, dispose all managed resources.
				if (disposing)
				{
					DM32ManagerBase.Logger.LogDebugMessage( $"{nameof( TestBase )}.{ nameof( Dispose ) }({disposing})" );
					// Dispose managed resources.
					_autoTestCancelSource?.Dispose();
				}

				// Note disposing has been done.
				_disposed = true;
			}
		}

		/// <summary>
		/// Overrides Dispose interface method.
		/// </summary>
		public void Dispose()
		{
			// Do not change this code. Put cleanup code in Dispose(bool disposing) above.
			Dispose(true);
		}

		#endregion Implement IDisposable
	}
}

/*
 * Runs the equipment setup screen: a two-row list, with the test gauge at position 0 and the test
 * fan at position 1, is checked against the view model before a test starts. OnCreate builds the
 * rows, wires the adapter, registers for gauge connection messages, attaches handlers and binds
 * views to the view model, and OnPostResume lets the view model load before the first validation.
 * Validation does nothing until the RecyclerView has attached its last row. After that it re-runs
 * on relevant view model property changes, gauge connection messages and fragment dismissals. Each
 * pass reads the view model first, then uses background tasks that post adapter changes back
 * through RunOnUiThread.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Messaging;
using rCloud;
using rCloud.Common;
using rCloud.StringClasses;
using rCloud.ViewModel;
using rCloudMobile.Droid.Common;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;

namespace rCloudMobile.Droid.Activities
{
    /// <summary>
    /// The listed configuration changes are handled by the activity itself rather than by
    /// recreating it, so fields such as the cached fragments and the loaded flag survive rotation
    /// and keyboard changes.
    /// </summary>
    [Activity(Label = "TestEquipmentActivity",
        Theme = "@style/MyTheme.Base",
        ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class TestEquipmentActivity : RcloudAppCompatActivity
    {
        /// <summary>
        /// Backing list handed to the adapter in OnCreate; its Count (two after OnCreate) tells
        /// which attached child is the last row.
        /// </summary>
        private readonly System.Collections.Generic.List<ValidatedListItem> _validationItems =
            new System.Collections.Generic.List<ValidatedListItem>();

        /// <summary>
        /// Set once the last list row is attached; until then ValidateEquipmentItems returns at
        /// once, so adapter updates never target rows that are not on screen yet.
        /// </summary>
        private bool _equipmentItemsLoaded;

        private TestEquipmentFanFragment _fanFragment;

        private TestEquipmentGaugeFragment _gaugeFragment;

        private ValidatedListItemAdapter _equipmentListAdapter;

        /// <summary>
        /// Resolved from the app locator on each access, so handlers always reach the locator's
        /// current EquipmentSetup instance.
        /// </summary>
        internal EquipmentSetupViewModel VM => App.Locator.EquipmentSetup;

        public EquipmentSetupStrings VMStrings => App.AppStrings.EquipmentSetup;

        /// <summary>
        /// Doubles as the index in _validationItems and the adapter position matched in item clicks
        /// and used in UpdateItem calls.
        /// </summary>
        private const int GAUGEITEMPOSITION = 0;

        private const int FANITEMPOSITION = 1;

        private const int _actionCircleResId = Resource.Drawable.ic_action_circle;

        private const string CLASSNAME = "TestEquipmentActivity";

        private RecyclerView _equipmentItems;
        /// <summary>
        /// Each view getter looks its view up on first use and caches it; once
        /// DisposeAndNullifyViews clears a field, the next access looks it up again.
        /// </summary>
        public RecyclerView EquipmentItems => _equipmentItems ?? (_equipmentItems = FindViewById<RecyclerView>(Resource.Id.equipmentItems));

        private Button _cancelButton;
        public Button CancelButton => _cancelButton ?? (_cancelButton = FindViewById<Button>(Resource.Id.cancelButton));

        private Button _nextButton;
        public Button NextButton => _nextButton ?? (_nextButton = FindViewById<Button>(Resource.Id.nextButton));

        private Button _changeDeviceButton;
        public Button ChangeDeviceButton => _changeDeviceButton ?? (_changeDeviceButton = FindViewById<Button>(Resource.Id.changeDeviceButton));

        private Button _changeRangeButton;
        public Button ChangeRangeButton => _changeRangeButton ?? (_changeRangeButton = FindViewById<Button>(Resource.Id.changeRangeButton));

        private LinearLayout _changeEquipmentLayout;
        public LinearLayout ChangeEquipmentLayout => _changeEquipmentLayout ?? (_changeEquipmentLayout = FindViewById<LinearLayout>(Resource.Id.changeEquipmentLayout));

        private TextView _networkStatusText;
        public TextView NetworkStatusText => _networkStatusText ?? (_networkStatusText = FindViewById<TextView>(Resource.Id.networkStatusText));

        private View _backgroundFade;
        public View BackgroundFade => _backgroundFade ?? (_backgroundFade = FindViewById<View>(Resource.Id.backgroundFade));

        private LinearLayout _gaugeProgressLayout;
        public LinearLayout GaugeProgressLayout => _gaugeProgressLayout ?? (_gaugeProgressLayout = FindViewById<LinearLayout>(Resource.Id.gaugeProgressLayout));

        private ProgressBar _gaugeProgress;
        public ProgressBar GaugeProgress => _gaugeProgress ?? (_gaugeProgress = FindViewById<ProgressBar>(Resource.Id.gaugeProgress));

        private TextView _gaugeStatusText;
        public TextView GaugeStatusText => _gaugeStatusText ?? (_gaugeStatusText = FindViewById<TextView>(Resource.Id.gaugeStatusText));

        private AndroidX.AppCompat.Widget.Toolbar _toolbar;
        public AndroidX.AppCompat.Widget.Toolbar Toolbar => _toolbar ?? (_toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar));

        private TextView _testTypeText;
        public TextView TestTypeText => _testTypeText ?? (_testTypeText = FindViewById<TextView>(Resource.Id.testTypeText));

        private ImageButton _wifiSettingsButton;
        public ImageButton WifiSettingsButton => _wifiSettingsButton ?? (_wifiSettingsButton = FindViewById<ImageButton>(Resource.Id.mobile_hotspot_settings));

        private RelativeLayout _networkStatusLayout;
        public RelativeLayout NetworkStatusLayout => _networkStatusLayout ?? (_networkStatusLayout = FindViewById<RelativeLayout>(Resource.Id.networkStatusLayout));

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Must come before any view getter runs, because FindViewById cannot find these ids
            // until the layout is set.
            SetContentView(Resource.Layout.TestEquipment_View);

            Title = VMStrings.EquipmentSetup;

            if (Toolbar != null)
                SetSupportActionBar(Toolbar);

            // On DM32X Android builds the network status row is hidden, and the gauge texts below
            // use fixed DM32X service wording instead of view model strings.
            if (App.IsDM32XAndroid)
                NetworkStatusLayout.Visibility = ViewStates.Gone;

            // Setup the gauge connection validation item text
            var gaugeTitle = App.IsDM32XAndroid ? "DM32X gauge services not started" : VM.VMStrings.ConnectToYourTestGauge;
            var gaugeValidationItem = App.IsDM32XAndroid ? "Waiting for DM32X gauge services" : VM.VMStrings.NoGaugeConnected;
            // Inserting at 0 and then at 1 into the empty list puts the gauge row first and the
            // fan row second, matching the position constants.
            _validationItems.Insert(GAUGEITEMPOSITION, new ValidatedListItem(gaugeTitle, Resource.Drawable.Gauge_Connection, gaugeValidationItem));

            // Setup the test fan validation item text
            _validationItems.Insert(FANITEMPOSITION, new ValidatedListItem(Resources.GetString(Resource.String.NoTestFanSelected), Resource.Drawable.Door_Fans, Resources.GetString(Resource.String.TapToSelectTestFan)));

            // Take our items and add them to our ValidatedListItemAdapter.
            _equipmentListAdapter = new ValidatedListItemAdapter(this, _validationItems);
            // Adapter clicks are routed by position in EquipmentListAdapter_ItemClick; this
            // handler is detached again in RemoveEventHandlers.
            _equipmentListAdapter.ItemClick += EquipmentListAdapter_ItemClick;
            EquipmentItems.SetAdapter(_equipmentListAdapter); EquipmentItems.SetLayoutManager(new LinearLayoutManager(this));

            // Registers this instance with the test activity manager so other test code can reach
            // the current equipment screen.
            App.TestActivityManager.TestEquipmentActivity = this;

            // Register the gauge connection messenger.
            Messenger.Default.Register<GaugeConnectionStateChangedMessage>(this, msg =>
            {
                // Runs on whatever thread the messenger sends from; the handler itself marshals
                // its toast and row updates onto the UI thread.
                GaugeConnectionMessageReceived(msg);
            });

            // Handlers are attached before the bindings; both use the view getters, which now
            // resolve against the layout set above.
            CreateEventHandlers();
            // Setup the MVVM helper bindings
            CreateViewBindings();
        }

        /// <summary>
        /// Disposes the cached Java view wrappers and clears their fields. Only the Wi-Fi settings
        /// button is reached with a null check here.
        /// </summary>
        protected override void DisposeAndNullifyViews()
        {
            GaugeStatusText.Dispose();
            _gaugeStatusText = null;

            NetworkStatusText.Dispose();
            _networkStatusText = null;

            TestTypeText.Dispose();
            _testTypeText = null;

            BackgroundFade.Dispose();
            _backgroundFade = null;

            EquipmentItems.Dispose();
            _equipmentItems = null;

            CancelButton.Dispose();
            _cancelButton = null;

            NextButton.Dispose();
            _nextButton = null;

            ChangeDeviceButton.Dispose();
            _changeDeviceButton = null;

            ChangeRangeButton.Dispose();
            _changeRangeButton = null;

            ChangeEquipmentLayout.Dispose();
            _changeEquipmentLayout = null;

            WifiSettingsButton?.Dispose();
            _wifiSettingsButton = null;
        }

        /// <summary>
        /// Wraps the synchronous NavigateBack decision in a completed task: true means the page was
        /// left, false means back was consumed or refused.
        /// </summary>
        public override Task<bool> BackPressed()
        {
            return Task.FromResult(NavigateBack());
        }

        /// <summary>
        /// async void, so OnPostResume returns to Android before the view model finishes loading;
        /// SetupView runs later, after the await completes.
        /// </summary>
        protected override async void OnPostResume()
        {
            base.OnPostResume();

            // Notify the view model that the page has loaded.
            await VM.OnViewLoadedAsync();

            // This will begin the flow for validation our gauge and fan and refreshing the connection status on each item.
            SetupView();
        }

        /// <summary>
        /// Unhooks this activity's own handlers before the base class detaches its bindings.
        /// </summary>
        protected override void DetachBindingsAndHandlers()
        {
            RemoveEventHandlers();
            base.DetachBindingsAndHandlers();
        }

        /// <summary>
        /// Each subscription is guarded and a missing view or view model is logged instead of
        /// thrown, so one absent button does not stop the rest from being wired.
        /// </summary>
        private void CreateEventHandlers()
        {
            if (VM != null)
            {
                VM.PropertyChanged += VM_PropertyChanged;
                VM.StartShowPopup += VM_StartShowPopup;
            }
            else
            {
                App.LogAppException(new System.Exception($"{CLASSNAME}.CreateEventHandlers - VM is null somehow!?"));
            }

            if (NextButton != null)
            {
                NextButton.Click += NextClick;
            }
            else
            {
                App.LogAppException(new System.Exception($"{CLASSNAME}.CreateEventHandlers - NextButton is null somehow!?"));
            }

            if (CancelButton != null)
            {
                CancelButton.Click += CancelClick;
            }
            else
            {
                App.LogAppException(new System.Exception($"{CLASSNAME}.CreateEventHandlers - CancelButton is null somehow!?"));
            }

            if (ChangeDeviceButton != null)
            {
                ChangeDeviceButton.Click += ChangeDeviceClick;
            }
            else
            {
                App.LogAppException(new System.Exception($"{CLASSNAME}.CreateEventHandlers - ChangeDeviceButton is null somehow!?"));
            }

            if (ChangeRangeButton != null)
            {
                ChangeRangeButton.Click += ChangeRangeClick;
            }
            else
            {
                App.LogAppException(new System.Exception($"{CLASSNAME}.CreateEventHandlers - ChangeRangeButton is null somehow!?"));
            }

            if (EquipmentItems != null)
            {
                EquipmentItems.ChildViewAdded += EquipmentItems_ChildViewAdded;
            }
            else
            {
                App.LogAppException(new System.Exception($"{CLASSNAME}.CreateEventHandlers - EquipmentItems is null somehow!?"));
            }

            if (WifiSettingsButton != null)
            {
                WifiSettingsButton.Click += WifiSettingsButton_Click;
            }
            else
            {
                App.LogAppException(new System.Exception($"{CLASSNAME}.CreateEventHandlers - WifiSettingsButton is null somehow!?"));
            }
        }

        /// <summary>
        /// Mirrors CreateEventHandlers, but without null checks.
        /// </summary>
        private void RemoveEventHandlers()
        {
            // Remove the event handlers
            VM.PropertyChanged -= VM_PropertyChanged;
            VM.StartShowPopup -= VM_StartShowPopup;
            NextButton.Click -= NextClick;
            CancelButton.Click -= CancelClick;
            ChangeDeviceButton.Click -= ChangeDeviceClick;
            ChangeRangeButton.Click -= ChangeRangeClick;
            WifiSettingsButton.Click -= WifiSettingsButton_Click;
            EquipmentItems.ChildViewAdded -= EquipmentItems_ChildViewAdded;

            if (_equipmentListAdapter != null)
                _equipmentListAdapter.ItemClick -= EquipmentListAdapter_ItemClick;

            // Drops every messenger registration for this recipient, including the gauge
            // connection callback set up in OnCreate.
            Messenger.Default.Unregister(this);
        }

        #region Event Handlers

        /// <summary>
        /// The cancel dialog is always shown from the UI thread, and the lambda awaits it inside
        /// that UI-thread callback.
        /// </summary>
        private void CancelClick(object sender, System.EventArgs e)
        {
            // Showing this dialog always fails unless this gets run on the ui thread for some reason...
            RunOnUiThread(async () => await TestDataManager.ShowCancelAutoTestDialogAsync());
        }

        private async void ChangeDeviceClick(object sender, System.EventArgs e)
        {
            // The fan picker opens only when the view model reports that the device change went
            // ahead.
            if (await VM.ChangeDeviceDuringTestAsync())
            {
                ShowTestFanUI();
            }
        }

        private async void ChangeRangeClick(object sender, System.EventArgs e)
        {
            // Same pattern as ChangeDeviceClick: the fan picker opens only when the range change
            // returns true.
            if (await VM.ChangeRangeDuringTestAsync())
            {
                ShowTestFanUI();
            }
        }

        private void WifiSettingsButton_Click(object sender, System.EventArgs e)
        {
            // Opens the device's hotspot settings; the button is shown only while
            // IsMobileHotspotEnabled is true, through the binding in CreateViewBindings.
            App.OpenHotspotSettings();
        }

        /// <summary>
        /// The handler fires for every child the RecyclerView adds. With two rows the target index
        /// is 2 - 1 = 1, so only attaching the fan row sets the loaded flag and starts validation.
        /// </summary>
        private void EquipmentItems_ChildViewAdded(object sender, ViewGroup.ChildViewAddedEventArgs e)
        {
            // The recyclerview fires over and over as the UI is loaded or changed, so we want to
            // validate the connection status on only the last load of the view (the last item).
            // Since we only have two items...
            if (EquipmentItems.IndexOfChild(e.Child) == _validationItems.Count - 1)
            {
                // Flag the equipment status check to execute, and call it manually
                // to validate the equipment items on the our first initial load.
                _equipmentItemsLoaded = true;
                // This is the first validation that gets past the loaded-flag guard; the SetupView
                // call from OnPostResume returns early if it ran before the rows were attached.
                ValidateEquipmentItems();
            }
        }

        /// <summary>
        /// Rows whose IsLocked flag is set ignore taps; other positions fall through the switch and
        /// do nothing.
        /// </summary>
        private void EquipmentListAdapter_ItemClick(object sender, AdapterPositionEventArgs e)
        {
            switch (e.Position)
            {
                case GAUGEITEMPOSITION:
                    // If the the validated item isn't locked, launch our gauge fragment.
                    if (_equipmentListAdapter.GetItem(GAUGEITEMPOSITION).IsLocked == false)
                    {
                        ShowTestGaugeUI();
                    }
                    break;

                case FANITEMPOSITION:
                    // If the the validated item isn't locked, launch our fan fragment.
                    if (_equipmentListAdapter.GetItem(FANITEMPOSITION).IsLocked == false)
                    {
                        ShowTestFanUI();
                    }
                    break;
            }
        }

        /// <summary>
        /// The handler detaches itself from the dismissed fan fragment, then revalidates so the fan
        /// row reflects whatever was chosen.
        /// </summary>
        private void FanFragment_Dismissed(object sender, System.EventArgs e)
        {
            var fanFragment = (TestEquipmentFanFragment)sender;
            fanFragment.Dismissed -= FanFragment_Dismissed;

            // RunOnUiThread keeps the adapter refresh on the UI thread whichever thread raised
            // Dismissed.
            RunOnUiThread(() => { ValidateEquipmentItems(); });
        }

        /// <summary>
        /// Same as FanFragment_Dismissed, for the gauge fragment: detach, then revalidate on the UI
        /// thread.
        /// </summary>
        private void GaugeFragment_Dismissed(object sender, System.EventArgs e)
        {
            var gaugeFragment = (TestEquipmentGaugeFragment)sender;
            gaugeFragment.Dismissed -= GaugeFragment_Dismissed;

            RunOnUiThread(() => { ValidateEquipmentItems(); });
        }

        /// <summary>
        /// Moving on to the test is decided by the view model command; the activity does not check
        /// the rows itself.
        /// </summary>
        private void NextClick(object sender, System.EventArgs e)
        {
            VM.GoToTestPageCommand.Execute(null);
        }

        /// <summary>
        /// Only these six properties affect the two rows; any other property change is ignored, so
        /// validation does not re-run for unrelated updates.
        /// </summary>
        private void VM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(VM.SelectedDevice) ||
                e.PropertyName == nameof(VM.ConnectedGauge) ||
                e.PropertyName == nameof(VM.SelectedRange) ||
                e.PropertyName == nameof(VM.IsRangeSelectionEnabled) ||
                e.PropertyName == nameof(VM.IsDeviceSelectionEnabled) ||
                e.PropertyName == nameof(VM.MultipleGaugesFound))
            {
                RunOnUiThread(() => { ValidateEquipmentItems(); });
            }
        }

        /// <summary>
        /// Only popup requests aimed at equipment validation errors are handled here; other targets
        /// are ignored.
        /// </summary>
        private void VM_StartShowPopup(object sender, PopupEventArgs e)
        {
            if (e.Target == PopupEventArgsTarget.EquipmentValidationErrors)
                ShowValidationErrors(VM.ValidationErrors);
        }

        #endregion

        /// <summary>
        /// Every binding is registered with AddBinding so the base activity can detach it later.
        /// </summary>
        private void CreateViewBindings()
        {
            // Setup the view's binding to the View Model
            AddBinding(this.SetBinding(() => VM.IsDeviceSelectionEnabled, () => ChangeDeviceButton.Visibility).ConvertSourceToTarget(Converters.BooleanToOppositeVisibilityConverter));

            // Same converter as the device button binding, keyed on range selection instead.
            AddBinding(this.SetBinding(() => VM.IsRangeSelectionEnabled, () => ChangeRangeButton.Visibility).ConvertSourceToTarget(Converters.BooleanToOppositeVisibilityConverter));

            // The change-device/change-range layout follows whether the view model has a connected
            // gauge, through NullToGoneConverter.
            AddBinding(this.SetBinding(() => VM.ConnectedGauge, () => ChangeEquipmentLayout.Visibility).ConvertSourceToTarget(Converters.NullToGoneConverter));

            AddBinding(this.SetBinding(() => VM.NetworkStatusText, () => NetworkStatusText.Text));

            // Binding for the busy layout to appear when the fine check button is pressed.
            // Starts full screen fade - then progress bar (gauge is connecting)
            AddBinding(this.SetBinding(() => VM.IsBusy, () => BackgroundFade.Visibility).ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));

            // Both the fade and the progress layout follow IsBusy, so they appear and disappear
            // together.
            AddBinding(this.SetBinding(() => VM.IsBusy, () => GaugeProgressLayout.Visibility).ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));

            // The progress caption follows the view model's BusyMessage while the busy layout is
            // shown.
            AddBinding(this.SetBinding(() => VM.BusyMessage, () => GaugeStatusText.Text));

            // Bind to the testtype name
            AddBinding(this.SetBinding(() => App.Locator.AutoTest.AutoTestTemplate.Name, () => TestTypeText.Text));

            // Visibility of the hotspot settings button follows the view model's hotspot flag.
            AddBinding(this.SetBinding(() => VM.IsMobileHotspotEnabled, () => WifiSettingsButton.Visibility).ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
        }

        /// <summary>
        /// Called after the view model has loaded. Validation here may return early if the rows are
        /// not attached yet, but the button text is set either way.
        /// </summary>
        private void SetupView()
        {
            ValidateEquipmentItems();
            SetButtonText();
        }

        /// <summary>
        /// Disconnecting, and any state not listed in the switch, leaves the message empty, so no
        /// toast is shown. The equipment rows are revalidated for every state.
        /// </summary>
        private void GaugeConnectionMessageReceived(GaugeConnectionStateChangedMessage msg)
        {
            App.LogDebugMessage($"{CLASSNAME}.GaugeConnectionMessageReceived({msg.ConnectionState})");

            // Show a toast for the new connection state.
            if (msg.ConnectionState != DM32SDKBase.DM32ClientConnectionState.Disconnecting)
            {
                // Stays empty for states the switch does not name, which suppresses the toast
                // below.
                var message = string.Empty;

                switch (msg.ConnectionState)
                {
                    case DM32SDKBase.DM32ClientConnectionState.Connected:
                        message = App.IsDM32XAndroid ? "DM32X gauge services running" : VMStrings.GaugeConnected;
                        break;

                    case DM32SDKBase.DM32ClientConnectionState.Disconnected:
                        message = App.IsDM32XAndroid ? "DM32X gauge services stopped" : VMStrings.GaugeDisconnected;
                        break;

                    case DM32SDKBase.DM32ClientConnectionState.Reconnecting:
                        message = App.IsDM32XAndroid ? "DM32X gauge services restarting" : VMStrings.GaugeReconnecting;
                        break;
                }

                if (!string.IsNullOrEmpty(message))
                    RunOnUiThread(() => { ShowConnectionMessageToast(message); });
            }

            ValidateEquipmentItems();
        }

        private void ShowConnectionMessageToast(string message)
        {
            // Uses the application context, so the toast does not hold on to this activity.
            Toast.MakeText(ApplicationContext, message, ToastLength.Short).Show();
        }

        /// <summary>
        /// The view model values are read here on the calling thread, and the results are passed to
        /// two background tasks. The order in which their UI updates land is not fixed.
        /// </summary>
        private void ValidateEquipmentItems()
        {
            // Don't validate and update the list items until the adapter has been populated.
            if (!_equipmentItemsLoaded)
            {
                // Returns here until EquipmentItems_ChildViewAdded sees the last row, so calls
                // from OnPostResume or view model events before then change nothing.
                return;
            }

            //Gauge only considered valid if we both have a gauge selected and that gauge is connected
            var gaugeValidated = VM.ConnectedGauge?.IsConnected ?? false;

            //Fan is validated if we have a saved fan selected and a range selected
            var fanValidated = (VM.SelectedDevice != null && VM.SelectedRange != null);
            // The fan row counts as locked only when both device and range selection are disabled;
            // one enabled switch leaves it tappable.
            var fanLocked = !VM.IsDeviceSelectionEnabled && !VM.IsRangeSelectionEnabled;

            // Check the gauge connection status.
            Task.Run(() =>
            {
                // Worker thread; UpdateGaugeValidation posts its adapter change back via
                // RunOnUiThread.
                UpdateGaugeValidation(gaugeValidated);
            });

            // Check the fan selected status.
            Task.Run(() =>
            {
                // The gauge result is passed along because the fan row is reset whenever the gauge
                // is not validated.
                UpdateFanValidation(fanValidated, fanLocked, gaugeValidated);
            });
        }

        private void ShowTestFanUI()
        {
            // Don't launch the test fan UI if we don't have a gauge connected
            if (VM.ConnectedGauge?.IsConnected == false)
            {
                // Applies only when a gauge exists and reports not connected; a null gauge gives
                // null, which is not equal to false, so this check lets it through.
                return;
            }

            var fragment = SupportFragmentManager.FindFragmentByTag("testGaugeFragment");
            // The fan picker is also not opened while a fragment tagged as the gauge fragment is
            // added.
            if (fragment?.IsAdded == true)
            {
                return;
            }

            // Create a new instance of our fan fragment if it doesn't already exist
            if (_fanFragment == null)
            {
                _fanFragment = new TestEquipmentFanFragment();
                // Dismissed is subscribed only when the fragment is created, because the instance
                // is cached in the field and reused.
                _fanFragment.Dismissed += FanFragment_Dismissed;
            }

            // Allow one fragment instance to be created at a time - prevents double click from opening it twice
            if (_fanFragment.IsAdded || _fanFragment.IsVisible)
            {
                // Stops a fast double tap from adding the same fragment instance twice.
                return;
            }

            try
            {
#pragma warning disable CA1416 // This call site is reachable on: 'android' 23.0 and later. '<Fragment>.Add(int, Fragment, string?)' is unsupported on: 'android' 23.0 and later
                // Added over the activity's content view and put on the back stack, so
                // NavigateBack can close it with PopBackStack.
                SupportFragmentManager.BeginTransaction()
                    .Add(Android.Resource.Id.Content, _fanFragment, "testFanFragment")
                    .AddToBackStack("testfan")
                    .Commit();
#pragma warning restore CA1416
            }
            catch (System.Exception ex)
            {
                // Failures when committing are only logged; the screen stays as it was.
                App.LogDebugMessage($"{LocalClassName}.ShowTestFanUI() Error adding TestEquipmentFanFragment - {ex.Message}");
            }

        }

        private void ShowTestGaugeUI()
        {
            // Returns if a fragment with the gauge tag is already added, which guards against
            // opening it twice.
            var fragment = SupportFragmentManager.FindFragmentByTag("testGaugeFragment");
            if (fragment?.IsAdded == true)
                return;

            // Create a new instance of our gauge fragment if it doesn't already exist
            if (_gaugeFragment == null)
            {
                // Created once and cached, with its Dismissed handler attached only at creation,
                // the same as the fan fragment.
                _gaugeFragment = new TestEquipmentGaugeFragment();
                _gaugeFragment.Dismissed += GaugeFragment_Dismissed;
            }

            // Allow one fragment instance to be created at a time.
            if (_gaugeFragment.IsAdded || _gaugeFragment.IsVisible)
            {
                return;
            }

            try
            {
#pragma warning disable CA1416 // This call site is reachable on: 'android' 23.0 and later. '<Fragment>.Add(int, Fragment, string?)' is unsupported on: 'android' 23.0 and later
                // Uses the same container and back stack pattern as the fan fragment, with its own
                // tag and back stack name.
                SupportFragmentManager.BeginTransaction()
                    .Add(Android.Resource.Id.Content, _gaugeFragment, "testGaugeFragment")
                    .AddToBackStack("testgauge")
                    .Commit();
#pragma warning restore CA1416

            }
            catch (System.Exception ex)
            {
                // As with the fan fragment, a failed commit is only logged.
                App.LogDebugMessage($"{LocalClassName}.ShowTestGaugeUI() Error adding TestEquipmentGaugeFragment - {ex.Message}");
            }
        }

        /// <summary>
        /// Runs on a worker thread. It reads the view model again, but every adapter change is
        /// posted to the UI thread.
        /// </summary>
        private void UpdateGaugeValidation(bool validated)
        {
            if (_equipmentListAdapter == null || _equipmentListAdapter.ItemCount == 0)
                return;

            // If is only validated if we have a connected gauge
            if (validated && VM.ConnectedGauge == null)
            {
                // The gauge may have been cleared since the flag was computed, so a stale true is
                // turned into a not-validated row.
                validated = false;
            }

            // Check the gauge connection status.
            if (validated)
            {
                // The handheld image is used when the gauge is a DM32XGauge, or always on DM32X
                // Android builds, where serial and message are also replaced.
                var isDM32X = VM.ConnectedGauge is DM32SDK.Droid.DM32XGauge;
                var serial = VM.ConnectedGauge?.SerialNumber;
                var message = VMStrings.Connected;

                if (App.IsDM32XAndroid)
                {
                    isDM32X = true;
                    // The serial is re-read here, so a gauge that has just gone away still yields
                    // text with an empty serial and no exception.
                    serial = $"This DM32X ({VM.ConnectedGauge?.SerialNumber})";
                    message = "DM32X gauge services running";
                }

                var gaugeImageResource = isDM32X ? Resource.Drawable.handheld : Resource.Drawable.Gauge_Connection;

                // Marks the gauge row valid with the serial as title and the status message below
                // it.
                RunOnUiThread(() => { _equipmentListAdapter.UpdateItem(GAUGEITEMPOSITION, true, serial, message, -1, gaugeImageResource); });
            }
            else
            {
                // When not validated, the row asks the user to pick a gauge if several were found,
                // and to connect one otherwise.
                if (VM.MultipleGaugesFound)
                {
                    RunOnUiThread(() => { _equipmentListAdapter.UpdateItem(GAUGEITEMPOSITION, false, VM.VMStrings.MultipleGaugesFound, VM.VMStrings.SelectGaugeToConnect, Resource.Drawable.Gauge_Connection, _actionCircleResId); });
                }
                else
                {
                    var title = App.IsDM32XAndroid ? "DM32X gauge services not running" : VM.VMStrings.ConnectToYourTestGauge;
                    var validation = App.IsDM32XAndroid ? "Waiting for DM32X gauge services" : VM.VMStrings.NoGaugeConnected;

                    // Same wording as OnCreate, except the DM32X title reads "not running" instead
                    // of "not started".
                    RunOnUiThread(() => { _equipmentListAdapter.UpdateItem(GAUGEITEMPOSITION, false, title, validation, Resource.Drawable.Gauge_Connection, _actionCircleResId); });
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread; every adapter change is posted back to the UI thread.
        /// </summary>
        private void UpdateFanValidation(bool fanValidated, bool isLocked, bool gaugeValidated)
        {
            if (_equipmentListAdapter == null)
                return;

            // Check if gauge is connected first. The code below sets the "fanValidated" data to false but I don't think that's sufficient here.
            if (!gaugeValidated)
            {
                // With no validated gauge, the fan row is reset to its "no fan selected" text and
                // passed true as the lock flag, whatever the switches say.
                RunOnUiThread(() => { _equipmentListAdapter.UpdateItem(FANITEMPOSITION, false, Resources.GetString(Resource.String.NoTestFanSelected), Resources.GetString(Resource.String.TapToSelectTestFan), Resource.Drawable.Door_Fans, -1, true); });
                // Returning here skips the range check below, so an earlier fan selection cannot
                // show as valid while no gauge is validated.
                return;
            }

            // Read again from the view model because the selection may have changed since
            // ValidateEquipmentItems computed fanValidated.
            var range = VM.SelectedRange;
            var connectedGauge = VM.ConnectedGauge;

            // fanValidated is already set to want it's supposed to be on whether or not the gauge is connected...
            fanValidated = fanValidated && range != null;

            // We have a range selected, populate our fan item with the device and range.
            if (fanValidated)
            {
                // Get the device name, image and range strings and do the validation stuff.
                // Locked will be true if the device and range selection switches are off.
                System.Action act = new System.Action(() => { _equipmentListAdapter.UpdateItem(FANITEMPOSITION, true, VM.SelectedSavedDoorFan?.DisplayName, VMStrings.Range + ": " + range.Name, -1, DroidHelpers.GetRangeImageResourceId(range, connectedGauge?.IsDM32X ?? false), isLocked); });
                // The range image depends on the range and on whether the connected gauge is a
                // DM32X; a null gauge counts as not DM32X.
                RunOnUiThread(act);
            }
            else
            {
                // Unlike the no-gauge reset, this passes the computed lock state, so a disabled
                // selection still blocks taps on the empty fan row.
                RunOnUiThread(() => { _equipmentListAdapter.UpdateItem(FANITEMPOSITION, false, Resources.GetString(Resource.String.NoTestFanSelected), Resources.GetString(Resource.String.TapToSelectTestFan), Resource.Drawable.Door_Fans, -1, isLocked); });
            }
        }

        /// <summary>True when the page was left and may close.</summary>
        private bool NavigateBack()
        {
            // Don't allow the back navigation if we are currently trying to connect to a gauge.
            if (VM.ConnectingToGauge)
                return false;

            // Close any popup fragments we may have showing if we are showing one.
            if (_gaugeFragment?.IsVisible == true || _fanFragment?.IsVisible == true)
            {
                // Pops only the top back stack entry, which closes the fragment that was shown
                // last, and keeps the user on this page.
                SupportFragmentManager.PopBackStack();
                return false;
            }

            // Otherwise, navigate back to the mini autotest page
            VM.GoToPreviousPageCommand.Execute(null);
            // True tells BackPressed that the page has been left through the view model's
            // previous-page command.
            return true;
        }

        private void SetButtonText()
        {
            // The button reads Test while an auto test is in progress or already complete, and
            // StartTest otherwise.
            if ((App.Locator.AutoTest.IsAutoTestInProgress()) || (App.Locator.AutoTest.AutoTestComplete))
                NextButton.Text = VMStrings.Test;
            else
                NextButton.Text = VMStrings.StartTest;
        }
    }
}

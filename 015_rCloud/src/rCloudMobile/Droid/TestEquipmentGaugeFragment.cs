/*
 * Drives an Android screen for finding, connecting to and disconnecting a test gauge, with all
 * state held in the shared EquipmentSetup view model. OnCreateView inflates the layout, looks up
 * the widgets, subscribes to gauge connection-state messages and sets DM32X-specific labels and
 * icons. OnViewCreated then attaches click handlers and MVVM Light bindings that drive visibility,
 * enabled state and text from view-model properties. OnStart fills the spinner from the gauge
 * manager's ManagedGauges and selects the active gauge, and spinner picks flow back to the view
 * model through FoundGaugesItemSelectedListener. A successful connection pops the fragment off the
 * back stack, and OnDestroyView undoes every subscription, handler and binding, disposes the views
 * and raises Dismissed.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using DM32SDKBase;
using GalaSoft.MvvmLight.Helpers;
using IDMGaugeLib;
using rCloud;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.StringClasses;
using rCloud.ViewModel;
using Xamarin.Essentials;

namespace rCloudMobile.Droid
{
    public class TestEquipmentGaugeFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Raised at the end of OnDestroyView, after cleanup, so subscribers hear of every way the
        /// screen closes: toolbar back, a successful connect, or a Connected message.
        /// </summary>
        public event EventHandler Dismissed;

        /// <summary>
        /// Resolved through App.Locator on every access rather than cached;
        /// FoundGaugesItemSelectedListener reads the same locator property.
        /// </summary>
        public EquipmentSetupViewModel VM => App.Locator.EquipmentSetup;
        public EquipmentSetupStrings VMStrings => App.AppStrings.EquipmentSetup;

        public Button FindGaugesButton { get; private set; }
        public Button ConnectGaugeButton { get; private set; }
        public Button DisconnectGaugeButton { get; private set; }
        public LinearLayout NoGaugesLayout { get; private set; }
        public LinearLayout FoundGaugesLayout { get; private set; }
        public TextView FoundGaugesSpinnerLabel { get; private set; }
        public Spinner FoundGaugesSpinner { get; private set; }
        public LinearLayout ConnectedGaugeLayout { get; private set; }
        public ImageView ConnectedGaugeImage { get; private set; }
        public TextView ConnectedGaugeSerialText { get; private set; }
        public TextView ConnectedGaugeIpText { get; private set; }
        public AndroidX.AppCompat.Widget.Toolbar Toolbar { get; private set; }
        public TextView NetworkStatusText { get; private set; }
        public LinearLayout MultipleGaugesLayout { get; private set; }
        public TextView NoGaugesText { get; private set; }
        public ProgressBar BusyProgress { get; private set; }
        public LinearLayout BusyLayout { get; private set; }
        public TextView BusyText { get; private set; }
        public Button RefreshGaugesButton { get; private set; }
        public CheckBox SimulateGaugeCheckBox { get; private set; }
        public LinearLayout SimulateGaugeLayout { get; private set; }


        /// <summary>
        /// Collects every binding created here, including the one added in SetSimulationVisibility,
        /// so RemoveBindings can detach all of them when the view is destroyed.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            var view = inflater.Inflate(Resource.Layout.test_equipment_fragment_layout, container, false);

            this.Toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            this.Toolbar.Title = this.VMStrings.TestGauge;
            this.Toolbar.SetNavigationIcon(Resource.Drawable.ic_arrow_back_white_24dp);
            this.Toolbar.NavigationClick += Toolbar_NavClick;

            this.NoGaugesLayout = view.FindViewById<LinearLayout>(Resource.Id.noGaugesLayout);
            this.FoundGaugesLayout = view.FindViewById<LinearLayout>(Resource.Id.foundGaugesLayout);
            this.FoundGaugesSpinner = view.FindViewById<Spinner>(Resource.Id.foundGaugesSpinner);
            this.FindGaugesButton = view.FindViewById<Button>(Resource.Id.findGaugesButton);
            this.ConnectGaugeButton = view.FindViewById<Button>(Resource.Id.connectGaugeButton);
            this.DisconnectGaugeButton = view.FindViewById<Button>(Resource.Id.disconnectGaugeButton);
            this.ConnectedGaugeLayout = view.FindViewById<LinearLayout>(Resource.Id.connectedGaugeLayout);
            // These three widgets sit inside an included layout, so the include is found first and
            // then its children; the same child ids are used by the found-gauge spinner rows.
            this.ConnectedGaugeImage = view.FindViewById(Resource.Id.connectedGaugeInclude).FindViewById<ImageView>(Resource.Id.imageView);
            this.ConnectedGaugeSerialText = view.FindViewById(Resource.Id.connectedGaugeInclude).FindViewById<TextView>(Resource.Id.serialText);
            this.ConnectedGaugeIpText = view.FindViewById(Resource.Id.connectedGaugeInclude).FindViewById<TextView>(Resource.Id.deviceText);
            this.FoundGaugesSpinnerLabel = view.FindViewById<TextView>(Resource.Id.foundGaugeSpinnerLabel);
            this.NetworkStatusText = view.FindViewById<TextView>(Resource.Id.networkStatusText);
            this.MultipleGaugesLayout = view.FindViewById<LinearLayout>(Resource.Id.foundGaugesLayout);
            this.NoGaugesText = view.FindViewById<TextView>(Resource.Id.noGaugesText);
            this.BusyProgress = view.FindViewById<ProgressBar>(Resource.Id.busyProgress);
            this.BusyLayout = view.FindViewById<LinearLayout>(Resource.Id.busyLayout);
            this.BusyText = view.FindViewById<TextView>(Resource.Id.busyText);
            this.RefreshGaugesButton = view.FindViewById<Button>(Resource.Id.refreshGaugesButton);
            this.SimulateGaugeCheckBox = view.FindViewById<CheckBox>(Resource.Id.simulateCheckBox);
            this.SimulateGaugeLayout = view.FindViewById<LinearLayout>(Resource.Id.simulateLayout);
            
            // Registered with this fragment as recipient so that Unregister(this) in OnDestroyView
            // removes exactly this subscription.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<GaugeConnectionStateChangedMessage>(this, msg => GaugeConnectStateMessageReceived(msg));

            // Starts from the connected gauge's own flag, false when no gauge is connected, and is
            // forced true below when the app runs on a DM32X device.
            var isDm32X = VM.ConnectedGauge?.IsDM32X ?? false;
            // On a DM32X device the buttons start and stop local gauge services, and the serial
            // and connection texts are fixed here; SetupViewBindings skips the bindings for those
            // two TextViews in this case so these strings are not overwritten.
            if (App.IsDM32XAndroid)
            {
                isDm32X = true;
                this.FindGaugesButton.Text = "Start DM32X";
                this.DisconnectGaugeButton.Text = "Stop DM32X";
                // With no connected gauge the interpolation yields empty parentheses after the
                // label.
                var serial = $"This DM32X ({VM.ConnectedGauge?.SerialNumber})";
                var connectStr = "DM32X gauge services running";
                this.ConnectedGaugeIpText.Text = connectStr;
                this.ConnectedGaugeSerialText.Text = serial;
            }

            if (isDm32X)
            {
                this.ConnectedGaugeImage.SetImageResource(Resource.Drawable.dm32_icon_median);
                // Only the visibility changes; the NetworkStatusText binding still updates the
                // hidden text.
                this.NetworkStatusText.Visibility = ViewStates.Gone;
            }
            else
            {
                this.ConnectedGaugeImage.SetImageResource(Resource.Drawable.com_color_48x48);
            }
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // Handlers first, then bindings, then the simulate option, which may add one more
            // binding to _bindings.
            base.OnViewCreated(view, savedInstanceState);

            //Setup event handlers
            this.AddEventHandlers();

            //Setup bindings
            this.SetupViewBindings();

            //Simulate gauge option should only be shown for internal staff email users
            this.SetSimulationVisibility();
        }

        public override void OnStart()
        {
            base.OnStart();
            // OnStart can run again after the fragment is stopped, so the spinner adapter is
            // rebuilt and the active gauge reselected each time the screen returns.
            if (this.FoundGaugesSpinner != null)
            {
                this.SetupFoundGaugesSpinner();
                this.SelectConnectedFoundGauge();
            }
        }

        public override void OnDestroyView()
        {
            // Messages are unregistered first so no connection message reaches the fragment
            // mid-teardown; bindings are detached before DisposeViews because they still reference
            // the widgets.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(this);
            this.RemoveEventHandlers();
            this.RemoveBindings();
            this.DisposeViews();
            this.Dismissed?.Invoke(this, new EventArgs());
            base.OnDestroyView();
        }

        private void RemoveBindings()
        {
            // Walks backwards so RemoveAt never shifts an entry that has not yet been visited.
            for (int i = _bindings.Count - 1; i >= 0; i--)
            {
                _bindings[i].Detach();
                _bindings.RemoveAt(i);
            }
        }
        private void SetupViewBindings()
        {
            // VM.ConnectedGauge feeds several bindings through NullToGone and NullToVisible
            // converters, so the connected-gauge panel and Disconnect button are paired against
            // the Connect button and the spinner with its label.
            this._bindings.Add(this.SetBinding(() => VM.ConnectedGauge, () => this.ConnectedGaugeLayout.Visibility).ConvertSourceToTarget((x) => rCloudMobile.Droid.Common.Converters.NullToGoneConverter(x)));
            if (!App.IsDM32XAndroid)
            {
                // Property-path bindings through ConnectedGauge; left out on a DM32X device so the
                // fixed texts set in OnCreateView remain.
                this._bindings.Add(this.SetBinding(() => VM.ConnectedGauge.ConnectionName, () => this.ConnectedGaugeIpText.Text));
                this._bindings.Add(this.SetBinding(() => VM.ConnectedGauge.SerialNumber, () => this.ConnectedGaugeSerialText.Text));
            }
            this._bindings.Add(this.SetBinding(() => VM.ConnectedGauge, () => this.ConnectGaugeButton.Visibility).ConvertSourceToTarget((x) => rCloudMobile.Droid.Common.Converters.NullToVisibleConverter(x)));
            this._bindings.Add(this.SetBinding(() => VM.ConnectedGauge, () => this.DisconnectGaugeButton.Visibility).ConvertSourceToTarget((x) => rCloudMobile.Droid.Common.Converters.NullToGoneConverter(x)));
            this._bindings.Add(this.SetBinding(() => VM.ConnectedGauge, () => this.FoundGaugesSpinner.Visibility).ConvertSourceToTarget((x) => rCloudMobile.Droid.Common.Converters.NullToVisibleConverter(x)));
            this._bindings.Add(this.SetBinding(() => VM.ConnectedGauge, () => this.FoundGaugesSpinnerLabel.Visibility).ConvertSourceToTarget((x) => rCloudMobile.Droid.Common.Converters.NullToVisibleConverter(x)));
            // The inverted ConnectingToGauge flag disables both Connect and Find while a
            // connection attempt is in progress.
            this._bindings.Add(this.SetBinding(() => VM.ConnectingToGauge, () => this.ConnectGaugeButton.Enabled).ConvertSourceToTarget((x) => rCloudMobile.Droid.Common.Converters.BooleanToOppositeConverter(x)));
            // Disconnect enablement comes from the AutoTest view model, not EquipmentSetup,
            // inverted: AutoTestComplete true disables the button.
            this._bindings.Add(this.SetBinding(() => App.Locator.AutoTest.AutoTestComplete, () => this.DisconnectGaugeButton.Enabled).ConvertSourceToTarget((x) => rCloudMobile.Droid.Common.Converters.BooleanToOppositeConverter(x)));
            this._bindings.Add(this.SetBinding(() => VM.ConnectingToGauge, () => this.FindGaugesButton.Enabled).ConvertSourceToTarget((x) => rCloudMobile.Droid.Common.Converters.BooleanToOppositeConverter(x)));

            this._bindings.Add(this.SetBinding(() => VM.NetworkStatusText, () => this.NetworkStatusText.Text));

            this._bindings.Add(this.SetBinding(() => VM.MultipleGaugesFound, () => this.MultipleGaugesLayout.Visibility).ConvertSourceToTarget((x) => rCloudMobile.Droid.Common.Converters.BooleanToVisibilityConverter(x)));
            this._bindings.Add(this.SetBinding(() => VM.NoGaugesFound, () => this.NoGaugesLayout.Visibility).ConvertSourceToTarget((x) => rCloudMobile.Droid.Common.Converters.BooleanToVisibilityConverter(x)));
            this._bindings.Add(this.SetBinding(() => VM.DiscoveringGauges, () => this.FindGaugesButton.Visibility).ConvertSourceToTarget((x) => rCloudMobile.Droid.Common.Converters.BooleanToOppositeVisibilityConverter(x)));
            this._bindings.Add(this.SetBinding(() => VM.FoundGaugeConnectionStatusText, () => this.NoGaugesText.Text));
            this._bindings.Add(this.SetBinding(() => VM.DiscoveringGauges, () => this.NoGaugesText.Visibility).ConvertSourceToTarget((x) => rCloudMobile.Droid.Common.Converters.BooleanToOppositeVisibilityConverter(x)));

            this._bindings.Add(this.SetBinding(() => VM.IsBusy, () => this.BusyLayout.Visibility).ConvertSourceToTarget((x) => rCloudMobile.Droid.Common.Converters.BooleanToVisibilityConverter(x)));
            this._bindings.Add(this.SetBinding(() => VM.BusyMessage, () => this.BusyText.Text));
            
            // TwoWay, so ticking the box writes IsSimulateChecked back to the view model as well
            // as reflecting it.
            this._bindings.Add(this.SetBinding(() => VM.IsSimulateChecked, () => this.SimulateGaugeCheckBox.Checked, BindingMode.TwoWay));
            this._bindings.Add(this.SetBinding(() => App.Locator.AutoTest.AutoTestComplete, () => this.SimulateGaugeCheckBox.Enabled).ConvertSourceToTarget((x) => rCloudMobile.Droid.Common.Converters.BooleanToOppositeConverter(x)));
        }

        private void AddEventHandlers()
        {
            // The toolbar navigation handler is attached in OnCreateView instead, but it is
            // removed together with these in RemoveEventHandlers.
            VM.StartShowPopup += VM_StartShowPopup;
            if (ConnectGaugeButton != null) ConnectGaugeButton.Click += ConnectGaugeButton_Click;
            if (DisconnectGaugeButton != null) DisconnectGaugeButton.Click += DisconnectGaugeButton_Click;
            if (FindGaugesButton != null) FindGaugesButton.Click += FindGauges_Click;
            // Refresh and Find share one handler, so both start AutoConnectGaugeAsync; results
            // reach the screen through the bindings.
            if (RefreshGaugesButton != null) RefreshGaugesButton.Click += FindGauges_Click;
        }

        private void RemoveEventHandlers()
        {
            VM.StartShowPopup -= VM_StartShowPopup;
            if (ConnectGaugeButton != null) ConnectGaugeButton.Click -= ConnectGaugeButton_Click;
            if (DisconnectGaugeButton != null) DisconnectGaugeButton.Click -= DisconnectGaugeButton_Click;
            if (FindGaugesButton != null) FindGaugesButton.Click -= FindGauges_Click;
            if (RefreshGaugesButton != null) RefreshGaugesButton.Click -= FindGauges_Click;

            if(this.Toolbar != null) this.Toolbar.NavigationClick -= Toolbar_NavClick;
        }

        /// <summary>
        /// Only ConnectionErrorPopup is acted on; any other popup target raised by the view model
        /// is ignored here.
        /// </summary>
        private void VM_StartShowPopup(object sender, PopupEventArgs e)
        {
            if (e.Target == PopupEventArgsTarget.ConnectionErrorPopup)
            {
                this.HandleConnectErrorMessage();
            }
        }

        private void EmptyUiVisibilityChangedHandler(object sender, View.SystemUiVisibilityChangeEventArgs e)
        {
        }

        private void Toolbar_NavClick(object sender, AndroidX.AppCompat.Widget.Toolbar.NavigationClickEventArgs e)
        {
            // Popping removes this fragment, which runs OnDestroyView and so raises Dismissed.
            this.ParentFragmentManager.PopBackStack();
        }

        private async void FindGauges_Click(object sender, EventArgs e)
        {
            await this.VM.AutoConnectGaugeAsync();
        }

        private async void DisconnectGaugeButton_Click(object sender, EventArgs e)
        {
            await this.VM.DisconnectConnectedGaugeAsync();
        }

        private async void ConnectGaugeButton_Click(object sender, EventArgs e)
        {
            // Awaited so the check below sees the state after the attempt finishes.
            await this.VM.ConnectFoundGaugeAsync();

            //Dismiss popup if connected to gauge
            if (GaugeConnectionManager.IsGaugeConnected == true && this.IsVisible == true)
            {
                // Requires both a connected gauge and a still-visible fragment, so nothing is
                // popped if the screen was hidden while the connection was awaited.
                this.ParentFragmentManager.PopBackStack();
            }
        }

        private void HandleConnectErrorMessage()
        {
            // Toasts must be shown on the UI thread, and this handler does not control which
            // thread the view model raises the popup event on.
            this.Activity.RunOnUiThread(new Action(() =>
            {
                var msg = this.VMStrings.UnableToFindGaugeOpenSettingsTryAgain;
                Toast.MakeText(this.Activity, msg, ToastLength.Short).Show();
            }));
        }


        private void DisposeViews()
        {
            // Releases the managed peers of the widgets looked up in OnCreateView; runs only after
            // their bindings are detached.
            this.NoGaugesLayout.Dispose();
            this.FoundGaugesLayout.Dispose();
            this.FoundGaugesSpinner.Dispose();
            this.FindGaugesButton.Dispose();
            this.ConnectGaugeButton.Dispose();
            this.DisconnectGaugeButton.Dispose();
            this.ConnectedGaugeLayout.Dispose();
            this.ConnectedGaugeImage.Dispose();
            this.ConnectedGaugeSerialText.Dispose();
            this.ConnectedGaugeIpText.Dispose();
            this.FoundGaugesSpinnerLabel.Dispose();
            this.NetworkStatusText.Dispose();
        }

        private void GaugeConnectStateMessageReceived(GaugeConnectionStateChangedMessage msg)
        {
            // Only the Connected state acts; every other connection state leaves the screen open.
            if (msg.ConnectionState == DM32ClientConnectionState.Connected)
            {
                // Looks this screen up by its fragment tag and pops only when that fragment is
                // added and visible, so a Connected message arriving while the screen is hidden
                // does nothing.
                var fragment = this.ParentFragmentManager.FindFragmentByTag("testGaugeFragment");
                if (fragment != null && fragment.IsAdded == true && fragment.IsVisible == true)
                {
                    this.ParentFragmentManager.PopBackStack();
                }
            }
        }

        private void SetupFoundGaugesSpinner()
        {
            // Returns early when the fragment is not attached to an activity, since rows are
            // inflated through the activity's LayoutInflater.
            if (this.Activity == null || this.FoundGaugesSpinner == null) return;
            if (this.FoundGaugesSpinner != null)
            {
                // MVVM Light's GetAdapter wraps the ManagedGauges collection and calls
                // GetFoundGaugesAdapter to build the view for each position.
                this.FoundGaugesSpinner.Adapter = VM.GaugeManager.ManagedGauges.GetAdapter((position, gauge, convertView) => GetFoundGaugesAdapter(position, gauge, convertView));
                // The listener is created once and kept across later OnStart calls that replace
                // the adapter.
                if (this.FoundGaugesSpinner.OnItemSelectedListener == null)
                {
                    this.FoundGaugesSpinner.OnItemSelectedListener = new FoundGaugesItemSelectedListener();
                }
            }
        }

        private View GetFoundGaugesAdapter(int position, DM32GaugeBase gauge, View convertView)
        {
            // A fresh row is inflated on each call and the recycled convertView passed in is not
            // reused.
            convertView = this.Activity.LayoutInflater.Inflate(Resource.Layout.found_gauge_adapter_layout, null);
            var serialText = convertView.FindViewById<TextView>(Resource.Id.serialText);
            serialText.Text = gauge.SerialNumber;
            var ipText = convertView.FindViewById<TextView>(Resource.Id.deviceText);
            ipText.Text = gauge.ConnectionName;

            // Shows the DM32X icon when the app runs on a DM32X device or when this particular
            // gauge is a DM32XGauge, so mixed lists get per-row icons.
            var isDm32X = App.IsDM32XAndroid || gauge is DM32SDK.Droid.DM32XGauge;

            var imageView = convertView.FindViewById<ImageView>(Resource.Id.imageView);
            if (isDm32X)
            {
                imageView?.SetImageResource(Resource.Drawable.dm32_icon_median);
            }
            else
            {
                imageView?.SetImageResource(Resource.Drawable.com_color_48x48);
            }
            imageView.RefreshDrawableState();

            return convertView;
        }
        private void SelectConnectedFoundGauge()
        {
            // Reads the static active gauge from GaugeConnectionManager rather than the view
            // model's ConnectedGauge.
            var connectedGauge = GaugeConnectionManager.ActiveGauge;

            if (connectedGauge != null)
            {
                // Stays 0 on a DM32X device or when the active gauge is not a DM32Gauge; otherwise
                // it becomes that gauge's index in ManagedGauges.
                int selectionIndex = 0;
                if (!App.IsDM32XAndroid)
                {
                    if(connectedGauge is DM32SDK.Droid.DM32Gauge techGauge)
                    {
                        selectionIndex = VM.GaugeManager.ManagedGauges.IndexOf(techGauge);
                    }
                }
                this.Activity.RunOnUiThread(new Action(() =>
                {
                    // The animate flag also makes the spinner fire OnItemSelected, which updates
                    // SelectedFoundGauge through the listener.
                    this.FoundGaugesSpinner.SetSelection(selectionIndex, true);
                }));
            }
            else
            {
                this.Activity.RunOnUiThread(new Action(() =>
                {
                    this.FoundGaugesSpinner.SetSelection(0);
                }));
            }
        }

        private void SetSimulationVisibility()
        {
            // The simulate row appears only when the current technician's email contains a fixed
            // domain fragment; with no technician the null-conditional makes the test false and
            // the row is hidden.
            if (UserDataManager.Instance.CurrentUserTechnician?.EmailAddress.Contains("@vendor.example") == true)
            {
                // For those users the row hides while the view model is busy; the binding is kept
                // in _bindings so RemoveBindings detaches it too.
                this._bindings.Add(this.SetBinding(() => VM.IsBusy, () => this.SimulateGaugeLayout.Visibility).ConvertSourceToTarget((x) => rCloudMobile.Droid.Common.Converters.BooleanToOppositeVisibilityConverter(x)));
            }
            else
            {
                this.SimulateGaugeLayout.Visibility = ViewStates.Gone;
            }

        }
    }

    /// <summary>
    /// Maps a spinner position to the matching ManagedGauges entry and stores it as the view
    /// model's SelectedFoundGauge.
    /// </summary>
    public class FoundGaugesItemSelectedListener : AndroidX.Fragment.App.Fragment, AdapterView.IOnItemSelectedListener
    {
        /// <summary>
        /// Captured once when the listener is created, then reused for every selection event.
        /// </summary>
        readonly EquipmentSetupViewModel _vm = App.Locator.EquipmentSetup;

        public void OnItemSelected(AdapterView parent, View view, int position, long id)
        {
            DM32SDK.Droid.DM32Gauge selectedGauge = null;
          
            // Out-of-range positions are skipped: with two gauges, position 2 leaves selectedGauge
            // null; an entry that is not a DM32Gauge also gives null through the as cast.
            if(position >= 0 && position < _vm.GaugeManager.ManagedGauges.Count)
            {
                selectedGauge = _vm.GaugeManager.ManagedGauges[position] as DM32SDK.Droid.DM32Gauge;
            }
            App.LogDebugMessage($"TestEquipmentGaugeFragment.OnItemSelected - posision = {position}, selectedGauge = {selectedGauge}");
            // A null result leaves the previous SelectedFoundGauge unchanged instead of clearing
            // it.
            if (selectedGauge != null && _vm != null)
            {
                _vm.SelectedFoundGauge = selectedGauge;
            }
        }

        public void OnNothingSelected(AdapterView parent)
        {
            // Clears the selection when the spinner reports that nothing is selected.
            if (_vm != null) _vm.SelectedFoundGauge = null;
        }
    }
}

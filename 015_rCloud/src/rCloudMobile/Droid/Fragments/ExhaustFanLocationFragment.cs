/*
 * Shows the form for one exhaust fan location: a name, a target flow, notes and a pass/fail rule,
 * plus live pressure readings and the captured result. The fragment finds its widgets and attaches
 * click handlers. It then binds the widgets with MVVM Light to the shared exhaust fan test view
 * model and its CurrentExhaustFanLocation. Saving runs a caller-supplied async callback; only on
 * success does it report the location's Index, clear the current location and pop the back stack.
 * Back navigation also clears the current location, but an unsaved one must first be confirmed for
 * discard and is removed from the view model.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.View;
using GalaSoft.MvvmLight.Helpers;
using rCloud.Common;
using rCloud.TestClasses;
using rCloud.ViewModel;
using rCloudMobile.Droid.Common;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace rCloudMobile.Droid.Fragments
{
    /// <summary>
    /// Screen for entering and capturing one location. It talks only to the view model returned by
    /// App.Locator and to the two callbacks passed to its constructor.
    /// </summary>
    public class ExhaustFanLocationFragment : RCloudSupportFragment
    {
        // https://developer.android.com/training/animation/reveal-or-hide-view
        private readonly int _startX;
        /// <summary>
        /// _startX and _startY are the centre of the circular reveal, in the animated view's own
        /// coordinates; _startRadius is the radius the circle grows from.
        /// </summary>
        private readonly int _startY;
        private readonly int _startRadius;

        // TAG used in FragmentTransaction
        internal const string FragmentTag = "newExhaustFanLocation";
        /// <summary>
        /// Persists the location; the bool it returns decides whether SaveAndCloseAsync closes the
        /// fragment.
        /// </summary>
        private readonly Func<Task<bool>> _saveClicked;
        /// <summary>
        /// Receives the saved location's Index; it is called before CurrentExhaustFanLocation is
        /// cleared.
        /// </summary>
        private readonly Action<int> _itemSaved;
        private bool _animate;

        /// <summary>
        /// Gives the base fragment the location-only back-button message, read from resources each
        /// time the property is read.
        /// </summary>
        protected override DialogEventArgs DialogEventArgs =>
            new DialogEventArgs(Resources.GetString(Resource.String.BackButtonDialogMessageLocationOnly));

        public Toolbar Toolbar { get; private set; }
        /// <summary>
        /// Read from the app-wide locator on each access, so every screen using
        /// App.Locator.ExhaustFanTest shares this view model.
        /// </summary>
        public ExhaustFanTestViewModel ExhaustFanTestVM => App.Locator.ExhaustFanTest;
        public Google.Android.Material.TextField.TextInputLayout LocationNameLayout { get; private set; }
        public Google.Android.Material.TextField.TextInputLayout PassingFlowResultLayout { get; private set; }
        public Google.Android.Material.TextField.TextInputLayout NotesLayout { get; private set; }
        public Google.Android.Material.TextField.TextInputEditText LocationNameText { get; private set; }
        public Google.Android.Material.TextField.TextInputEditText PassingFlowResultText { get; private set; }
        public Google.Android.Material.TextField.TextInputEditText NotesText { get; private set; }
        public Spinner ComplianceSpinner { get; private set; }
        public TextView StatusText { get; private set; }
        public FrameLayout CurrentPropertiesLayout { get; private set; }
        public TextView CurrentChA { get; private set; }
        public TextView CurrentChB { get; private set; }
        public TextView CurrentRange { get; private set; }
        public TextView CurrentFlow { get; private set; }
        public FrameLayout CapturedPropertiesLayout { get; private set; }
        public TextView CapturedChA { get; private set; }
        public TextView CapturedChB { get; private set; }
        public TextView CapturedRange { get; private set; }
        public TextView CapturedFlow { get; private set; }
        public TextView CapturedResultLabel { get; private set; }
        public TextView CapturedResultValue { get; private set; }
        public Button CaptureButton { get; private set; }
        public Button SaveButton { get; private set; }
        public View ChangeRangeView { get; private set; }
        public Button RetryButton { get; private set; }
        public TextView ChangeRangeLabel { get; private set; }
        public SquareImageView ChangeRangeImage { get; private set; }

        /// <summary>
        /// Used when Android re-creates the fragment on its own; the callbacks are then null and
        /// the reveal values are zero.
        /// </summary>
        public ExhaustFanLocationFragment()
        {
        }

        // Callback after save pressed, callback after save completed, X, Y, RadiusAtStart, animate
        public ExhaustFanLocationFragment(
            Func<Task<bool>> saveClicked,
            Action<int> itemSaved,
            int startX,
            int startY,
            int startRad,
            bool animate)
        {
            // Only stores the values; the reveal and the callbacks use them later.
            _startX = startX;
            _startY = startY;
            _startRadius = startRad;
            _itemSaved = itemSaved;
            _saveClicked = saveClicked;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Marks the fragment as contributing to the options menu.
            HasOptionsMenu = true;
            // Makes the window shrink above the soft keyboard, so the text fields near the bottom
            // stay visible while typing.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflate the layout for this fragment
            View view = inflater.Inflate(Resource.Layout.fragment_exhaust_fan_location, container, false);

            // Setup binding & event handlers before setting the data context
            SetupBindingsAndEventHandlers(view);
            // Makes the result row visible inside the captured panel; whether the panel itself
            // shows is decided by the IsCurrentFanLocationTestComplete binding.
            CapturedResultLabel.Visibility = ViewStates.Visible;
            CapturedResultValue.Visibility = ViewStates.Visible;

            // Initialize toolbar
            Toolbar = view.FindViewById<Toolbar>(Resource.Id.toolbar_exhaust_fan_location);
            // The toolbar's navigation button uses the forward icon, but a tap goes to GoBack, the
            // same path as the activity's back action.
            if (Toolbar != null)
            {
                Toolbar.Title = App.AppStrings.AutoTest.ExhaustFanMeasurement;
                Toolbar.SetNavigationIcon(Resource.Drawable.forwards);
                Toolbar.NavigationClick += NavClicked;
            }

            return view;
        }

        /// <summary>
        /// Undoes the click, spinner and view model subscriptions made during setup. The view model
        /// comes from the app-wide locator, so without removing its PropertyChanged handler it
        /// would keep calling into this fragment.
        /// </summary>
        protected override void UnsubscribeEventHandlers()
        {
            // Clean up
            ChangeRangeView.Click -= ChangeRangeView_Click;
            SaveButton.Click -= SaveButton_Click;
            RetryButton.Click -= RetryButton_Click;
            ComplianceSpinner.ItemSelected -= ComplianceSpinner_ItemSelected;
            CurrentPropertiesLayout.SystemUiVisibilityChange -= (s, e) => { };
            CapturedPropertiesLayout.SystemUiVisibilityChange -= (s, e) => { };
            SaveButton.SystemUiVisibilityChange -= (s, e) => { };
            CaptureButton.SystemUiVisibilityChange -= (s, e) => { };
            RetryButton.SystemUiVisibilityChange += (s, e) => { };
            ExhaustFanTestVM.PropertyChanged -= ExhaustFanTestVM_PropertyChanged;
        }

        /// <summary>
        /// Disposes the managed wrappers of the views found in SetupBindingsAndEventHandlers.
        /// </summary>
        protected override void DisposeViews()
        {
            LocationNameLayout.Dispose();
            PassingFlowResultLayout.Dispose();
            NotesLayout.Dispose();
            LocationNameText.Dispose();
            PassingFlowResultText.Dispose();
            NotesText.Dispose();
            ComplianceSpinner.Dispose();
            CurrentPropertiesLayout.Dispose();
            CurrentChA.Dispose();
            CurrentChB.Dispose();
            CurrentRange.Dispose();
            CurrentFlow.Dispose();
            CapturedPropertiesLayout.Dispose();
            CapturedChA.Dispose();
            CapturedChB.Dispose();
            CapturedRange.Dispose();
            CapturedFlow.Dispose();
            CapturedResultLabel.Dispose();
            CapturedResultValue.Dispose();
            CaptureButton.Dispose();
            SaveButton.Dispose();
            ChangeRangeView.Dispose();
            ChangeRangeLabel.Dispose();
            ChangeRangeImage.Dispose();
            RetryButton.Dispose();
            StatusText.Dispose();
        }

        /// <summary>
        /// Decides whether leaving is allowed. A null current location gives null from ?., and null
        /// == false is false, so it takes the else branch and leaves. If IsSaved is true, it
        /// leaves. If IsSaved is false, the user is asked; confirming removes the location from the
        /// view model and leaves, and declining keeps the screen open.
        /// </summary>
        public override async void GoBack()
        {
            // Check current location data already saved?
            // When back is pressed in toolbar or activity, indicated current fan location is not saved!
            bool goBack = false;
            if (ExhaustFanTestVM.CurrentExhaustFanLocation?.IsSaved == false)
            {
                if (await ExhaustFanTestVM.CheckDiscardCurrentExhaustFanLocationAsync())
                {
                    ExhaustFanTestVM.RemoveExhaustFanLocation(ExhaustFanTestVM.CurrentExhaustFanLocation);
                    goBack = true;
                }
            }
            else
            {
                goBack = true;
            }

            if (goBack)
            {
                // Cleared before popping, so the previous screen no longer sees a current
                // location.
                ExhaustFanTestVM.CurrentExhaustFanLocation = null;
                ParentFragmentManager?.PopBackStack();
            }
        }

        private void ComplianceSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Position indexes PassFailDeterminerChoices directly. This holds because
            // InitComplianceSpinner built the adapter from that same list, in the same order.
            ExhaustFanTestVM.CurrentExhaustFanLocation.SelectedPassFailDeterminer = ExhaustFanTestVM.CurrentExhaustFanLocation.PassFailDeterminerChoices[e.Position];
        }

        private void NavClicked(object sender, Toolbar.NavigationClickEventArgs e)
        {
            GoBack();
        }

        /// <summary>
        /// Removes itself on the first layout change, so the reveal runs at most once. Running
        /// after layout means the view's width and height, used for the reveal radius, are already
        /// known.
        /// </summary>
        private void LayoutChangeHandler(object sender, View.LayoutChangeEventArgs e)
        {
            View view = (View)sender;
            view.LayoutChange -= LayoutChangeHandler;
            if (_animate)
            {
                RevealDialog(view);
            }
        }

        private void ChangeRangeView_Click(object sender, EventArgs e)
        {
            // Range changes go through the view model's command; the label and image update
            // through the CurrentRangeName binding and the PropertyChanged handler.
            ExhaustFanTestVM.ChangeRangeCommand.Execute(null);
        }

        /// <summary>
        /// async void because it is an event handler; the work is in SaveAndCloseAsync.
        /// </summary>
        private async void SaveButton_Click(object sender, EventArgs e)
        {
            await SaveAndCloseAsync();
        }

        private void RetryButton_Click(object sender, EventArgs e)
        {
            ExhaustFanTestVM.RetryCapturePressureData();
        }

        /// <summary>
        /// The range image depends on both the device name and the range name, so a change to
        /// either reloads it.
        /// </summary>
        private void ExhaustFanTestVM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ExhaustFanTestViewModel.CurrentRangeName)
                || e.PropertyName == nameof(ExhaustFanTestVM.CurrentDeviceName))
            {
                InitChangeRangeView(); // We show the image of the current range (40,60,120)
            }
        }

        /// <summary>
        /// Order matters: every widget is found first, because the handlers and the binding
        /// expressions refer to these properties. The bindings are then created and kept with
        /// AddBinding, and only after that are the spinner and range image set up.
        /// </summary>
        private void SetupBindingsAndEventHandlers(View view)
        {
            // Declaration
            LocationNameLayout = view.FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.lt_exhaust_fan_location_name);
            PassingFlowResultLayout = view.FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.lt_exhaust_fan_target_flow);
            NotesLayout = view.FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.lt_exhaust_fan_notes);
            LocationNameText = view.FindViewById<Google.Android.Material.TextField.TextInputEditText>(Resource.Id.et_exhaust_fan_location_name);
            PassingFlowResultText = view.FindViewById<Google.Android.Material.TextField.TextInputEditText>(Resource.Id.et_exhaust_fan_target_flow);
            NotesText = view.FindViewById<Google.Android.Material.TextField.TextInputEditText>(Resource.Id.et_exhaust_fan_notes);
            CurrentPropertiesLayout = view.FindViewById<FrameLayout>(Resource.Id.fl_exhaust_fan_current_properties);
            CurrentChA = CurrentPropertiesLayout.FindViewById<TextView>(Resource.Id.tv_test_chA);
            CurrentChB = CurrentPropertiesLayout.FindViewById<TextView>(Resource.Id.tv_test_chB);
            CurrentRange = CurrentPropertiesLayout.FindViewById<TextView>(Resource.Id.tv_test_range);
            CurrentFlow = CurrentPropertiesLayout.FindViewById<TextView>(Resource.Id.tv_test_flow);
            CapturedPropertiesLayout = view.FindViewById<FrameLayout>(Resource.Id.fl_exhaust_fan_captured_properties);
            CapturedChA = CapturedPropertiesLayout.FindViewById<TextView>(Resource.Id.tv_test_chA);
            CapturedChB = CapturedPropertiesLayout.FindViewById<TextView>(Resource.Id.tv_test_chB);
            CapturedRange = CapturedPropertiesLayout.FindViewById<TextView>(Resource.Id.tv_test_range);
            CapturedFlow = CapturedPropertiesLayout.FindViewById<TextView>(Resource.Id.tv_test_flow);
            CapturedResultLabel = CapturedPropertiesLayout.FindViewById<TextView>(Resource.Id.tv_test_result_label);
            CapturedResultValue = CapturedPropertiesLayout.FindViewById<TextView>(Resource.Id.tv_test_result_value);
            StatusText = view.FindViewById<TextView>(Resource.Id.tv_exhaust_fan_status_text);
            CaptureButton = view.FindViewById<Button>(Resource.Id.btn_exhaust_fan_capture);
            SaveButton = view.FindViewById<Button>(Resource.Id.btn_exhaust_fan_save_location);
            RetryButton = view.FindViewById<Button>(Resource.Id.btn_exhaust_fan_retry);
            ChangeRangeView = view.FindViewById<View>(Resource.Id.fl_exhaust_fan_current_range);
            if (ChangeRangeView != null)
            {
                ChangeRangeLabel = ChangeRangeView.FindViewById<TextView>(Resource.Id.tv_range);
                ChangeRangeImage = ChangeRangeView.FindViewById<SquareImageView>(Resource.Id.iv_range);
            }
            // binding & event handlers
            ChangeRangeView.Click += ChangeRangeView_Click;
            // A tap on the capture button runs the view model's StartCaptureCommand.
            CaptureButton.SetCommand(ExhaustFanTestVM.StartCaptureCommand);
            SaveButton.Click += SaveButton_Click;
            RetryButton.Click += RetryButton_Click;
            ExhaustFanTestVM.PropertyChanged += ExhaustFanTestVM_PropertyChanged;

            // Two-way binding, so typing updates the location's LocationName and model changes
            // update the field.
            AddBinding(this.SetBinding(
                    () => ExhaustFanTestVM.CurrentExhaustFanLocation.LocationName,
                    () => LocationNameText.Text,
                    BindingMode.TwoWay));
            // TargetFlowResult is a number, but the field holds text. The converters turn it into
            // text and back using the current culture, and the text is parsed with
            // NumberStyles.Number.
            AddBinding(this.SetBinding(
                    () => ExhaustFanTestVM.CurrentExhaustFanLocation.TargetFlowResult,
                    () => PassingFlowResultText.Text,
                    BindingMode.TwoWay)
                .ConvertSourceToTarget(BindingConverters.DoubleToStringWithCurrentCulture)
                .ConvertTargetToSource(s => BindingConverters.StringToDoubleWithCurrentCulture(s, NumberStyles.Number))
            );
            AddBinding(this.SetBinding(
                    () => ExhaustFanTestVM.CurrentExhaustFanLocation.Notes,
                    () => NotesText.Text,
                    BindingMode.TwoWay));
            // One-way bindings from here on: the live readings and status from the view model are
            // shown as text.
            AddBinding(this.SetBinding(() => ExhaustFanTestVM.TestStatusText, () => StatusText.Text));
            AddBinding(this.SetBinding(() => ExhaustFanTestVM.CurrentPressureADisplay, () => CurrentChA.Text));
            AddBinding(this.SetBinding(() => ExhaustFanTestVM.CurrentPressureBDisplay, () => CurrentChB.Text));
            AddBinding(this.SetBinding(() => ExhaustFanTestVM.CurrentRangeName, () => CurrentRange.Text));
            AddBinding(this.SetBinding(() => ExhaustFanTestVM.CurrentFlowDisplay, () => CurrentFlow.Text));
            // The same CurrentRangeName feeds both the live range text and the change-range label.
            AddBinding(this.SetBinding(() => ExhaustFanTestVM.CurrentRangeName, () => ChangeRangeLabel.Text));
            // The captured panel shows values stored on the location itself, not the live
            // readings.
            AddBinding(this.SetBinding(() => ExhaustFanTestVM.CurrentExhaustFanLocation.PressureAResultDisplay, () => CapturedChA.Text));
            AddBinding(this.SetBinding(() => ExhaustFanTestVM.CurrentExhaustFanLocation.PressureBResultDisplay, () => CapturedChB.Text));
            AddBinding(this.SetBinding(() => ExhaustFanTestVM.CurrentExhaustFanLocation.Range, () => CapturedRange.Text));
            AddBinding(this.SetBinding(() => ExhaustFanTestVM.CurrentExhaustFanLocation.ActualFlowResultDisplay, () => CapturedFlow.Text));
            // The bool IsResultCompliant becomes pass or fail text through
            // BoolToPassFailConverter.
            AddBinding(this.SetBinding(() => ExhaustFanTestVM.CurrentExhaustFanLocation.IsResultCompliant,
                    () => CapturedResultValue.Text, BindingMode.Default, false, false)
                .ConvertSourceToTarget(Converters.BoolToPassFailConverter));
            CurrentPropertiesLayout.SystemUiVisibilityChange += (s, e) => { };
            CapturedPropertiesLayout.SystemUiVisibilityChange += (s, e) => { };
            CaptureButton.SystemUiVisibilityChange += (s, e) => { };
            RetryButton.SystemUiVisibilityChange += (s, e) => { };
            // One flag switches the two modes. While the test is incomplete, the live panel and
            // the capture button show. Once it is complete, they hide and the captured panel and
            // the retry button show.
            AddBinding(this.SetBinding(() => ExhaustFanTestVM.IsCurrentFanLocationTestComplete,
                    () => CurrentPropertiesLayout.Visibility, BindingMode.Default, false, false)
                .ConvertSourceToTarget(Converters.BooleanToOppositeVisibilityConverter));
            AddBinding(this.SetBinding(() => ExhaustFanTestVM.IsCurrentFanLocationTestComplete,
                    () => CapturedPropertiesLayout.Visibility, BindingMode.Default, false, false)
                .ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
            // SaveButton.Enabled follows IsSaveButtonEnabled from the view model.
            AddBinding(this.SetBinding(() => ExhaustFanTestVM.IsSaveButtonEnabled,
                    () => SaveButton.Enabled, BindingMode.Default, false, false));
            AddBinding(this.SetBinding(() => ExhaustFanTestVM.IsCurrentFanLocationTestComplete,
                    () => CaptureButton.Visibility, BindingMode.Default, false, false)
                .ConvertSourceToTarget(Converters.BooleanToOppositeVisibilityConverter));
            // Capture and retry share IsCaptureEnabled, so both are enabled or disabled together.
            AddBinding(this.SetBinding(() => ExhaustFanTestVM.IsCaptureEnabled,
                    () => CaptureButton.Enabled, BindingMode.Default, false, false));
            AddBinding(this.SetBinding(() => ExhaustFanTestVM.IsCaptureEnabled,
                    () => RetryButton.Enabled, BindingMode.Default, false, false));
            AddBinding(this.SetBinding(() => ExhaustFanTestVM.IsCurrentFanLocationTestComplete,
                    () => RetryButton.Visibility, BindingMode.Default, false, false)
                .ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
            // The target flow field is locked while a capture is running, so it cannot be edited
            // in the middle of a capture.
            AddBinding(this.SetBinding(
                    () => ExhaustFanTestVM.IsCaptureInProgress,
                    () => PassingFlowResultText.Enabled,
                    BindingMode.Default, false, false)
                .ConvertSourceToTarget(Converters.BooleanToOppositeConverter));

            // Specific initializations (non-MVVM)
            InitComplianceSpinner(view);
            // Shows the range image right away, without waiting for a range or device change
            // notification.
            InitChangeRangeView();
        }

        /// <summary>
        /// Does nothing when there is no current location. Otherwise it chooses the image from the
        /// device name, the range name and whether the active gauge is a DM32X. It loads the image
        /// on the UI thread, because this also runs from PropertyChanged notifications whose thread
        /// is not controlled here.
        /// </summary>
        private void InitChangeRangeView()
        {
            if (ExhaustFanTestVM.CurrentExhaustFanLocation != null)
            {
                int resId = DroidHelpers.GetRangeImageResourceId(ExhaustFanTestVM.CurrentDeviceName, ExhaustFanTestVM.CurrentRangeName, ExhaustFanTestVM.ActiveGauge.IsDM32X);
                Activity.RunOnUiThread(() => DroidHelpers.LoadImageResource(ChangeRangeImage, resId, -1, 256, 256));
            }
        }

        /// <summary>
        /// Fills the spinner with the DisplayString of each PassFailDeterminerChoices entry and
        /// preselects the location's current determiner. It does nothing when the spinner or the
        /// current location is missing.
        /// </summary>
        private void InitComplianceSpinner(View view)
        {
            ComplianceSpinner = view.FindViewById<Spinner>(Resource.Id.sp_exhaust_fan_test_passing_flow_determiners);
            if (ComplianceSpinner != null && ExhaustFanTestVM.CurrentExhaustFanLocation != null)
            {
                string[] choices = ExhaustFanTestVM.CurrentExhaustFanLocation.PassFailDeterminerChoices.Select(e => e.DisplayString).ToArray();
                // Specify the layout to use when the list of choices appears
                ArrayAdapter<string> spinnerAdapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleSpinnerItem, choices);
                // Apply the adapter to the spinner
                spinnerAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                ComplianceSpinner.Adapter = spinnerAdapter;
                // Select the current compliance determiner (index can be from choices or -1)
                int determinerIndex = ExhaustFanTestVM.CurrentExhaustFanLocation.PassFailDeterminerChoices
                    .IndexOf(ExhaustFanTestVM.CurrentExhaustFanLocation.SelectedPassFailDeterminer);
                // IndexOf gives -1 when the selected determiner is not in the list, and that value
                // is passed on unchanged.
                ComplianceSpinner.SetSelection(determinerIndex);
                // Removing the handler before adding it keeps a single subscription if this method
                // runs again.
                ComplianceSpinner.ItemSelected -= ComplianceSpinner_ItemSelected;
                ComplianceSpinner.ItemSelected += ComplianceSpinner_ItemSelected;
            }
        }

        /// <summary>
        /// Animates a circle that grows from the constructor's centre and start radius up to the
        /// larger side of the view. For example, a 1080 × 600 view gives a final radius of 1080. A
        /// null view is ignored.
        /// </summary>
        private void RevealDialog(View view)
        {
            if (view == null)
            {
                return;
            }

            // Requires API version 21
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                // create the animator for this view
                int largestPossibleRadius = Math.Max(view.Width, view.Height);
                // CreateCircularReveal exists only from API 21, which is why the version check
                // above guards it.
                Android.Animation.Animator anim = ViewAnimationUtils.CreateCircularReveal(view, _startX, _startY, _startRadius, largestPossibleRadius);

                anim.Start();
            }
        }

        /// <summary>
        /// When the callback returns false, nothing else happens and the screen stays open with its
        /// data. On true, the Index is read before CurrentExhaustFanLocation is set to null; in the
        /// other order the Index would be read from null.
        /// </summary>
        private async Task SaveAndCloseAsync()
        {
            // Persist changes
            bool result = await _saveClicked();
            if (result)
            {
                _itemSaved(ExhaustFanTestVM.CurrentExhaustFanLocation.Index);
                ExhaustFanTestVM.CurrentExhaustFanLocation = null;

                // Remove this fragment
                ParentFragmentManager.PopBackStack();
            }
        }
        /// <summary>
        /// Detaches each stored binding and drops it from _bindings. It walks backwards so that
        /// removing an item does not shift the indexes still to be visited.
        /// </summary>
        private void RemoveBindingsAndEventHandlers()
        {
            // Detach bindings
            for (int i = _bindings.Count - 1; i >= 0; i--)
            {
                _bindings[i].Detach();
                _bindings.Remove(_bindings[i]);
            }
        }
    }
}

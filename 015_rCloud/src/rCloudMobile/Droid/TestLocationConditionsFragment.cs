/*
 * Captures the weather conditions of a test location: wind speed, outdoor and indoor temperature,
 * atmospheric pressure and notes, plus a button that fetches weather data. OnCreateView inflates
 * the layout, wires the toolbar, finds every field, and sets the hints and the pressure validation
 * rule from the auto test template. OnViewCreated then binds the fields two-way to
 * TestLocationViewModel, except notes, which go to AutoTestViewModel. A fade and a progress circle
 * follow the view model's ValidationInProgress flag. GoBack pops the fragment only when the
 * validating fields pass, and otherwise shows the errors.
 */
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Views;
using rCloud.StringClasses;
using rCloud.ViewModel;
using rCloudMobile.Droid.Common;
using rCloudMobile.Droid.Fragments;
using Android.App;
using Android.OS;
using System;
using rCloud.Common;
using Google.Android.Material.TextField;

namespace rCloudMobile.Droid
{
    /// <summary>
    /// Fragment for test location conditions.
    /// </summary>
    public class TestLocationConditionsFragment : ValidatingRCloudSupportFragment
    {
        #region Properties

        /// <summary>
        /// Shared view model
        /// </summary>
        public TestLocationViewModel VM => App.Locator.TestLocation;

        /// <summary>
        /// Auto Test view model
        /// </summary>
        public AutoTestViewModel AutoTestVM => App.Locator.AutoTest;

        /// <summary>
        /// VM strings
        /// </summary>
        public TestLocationStrings VMStrings => App.AppStrings.TestLocation;

        /// <summary>
        /// Wind speed field
        /// </summary>
        public ValidatingTextInputEditText WindSpeed { get; private set; }

        /// <summary>
        /// Outdoor temperature field
        /// </summary>
        public ValidatingTextInputEditText OutsideTemp { get; private set; }
        
        /// <summary>
        /// Indoor temperature field
        /// </summary>
        public ValidatingTextInputEditText InsideTemp { get; private set; }

        /// <summary>
        /// Atmospheric pressure field
        /// </summary>
        public ValidatingTextInputEditText AtmosphericPressure { get; private set; }

        /// <summary>
        /// Notes field
        /// </summary>
        public EditText Notes { get; private set; }

        /// <summary>
        /// Get weather button
        /// </summary>
        public Button GetWeatherButton { get; private set; }
        
        /// <summary>
        /// Busy background fade
        /// </summary>
        public View BusyBgFade { get; private set; }

        /// <summary>
        /// Busy progress
        /// </summary>
        public ProgressBar BusyProgress { get; private set; }

        /// <summary>
        /// Toolbar with back button
        /// </summary>
        public AndroidX.AppCompat.Widget.Toolbar Toolbar { get; private set; }

        /// <summary>
        /// Dialog info
        /// </summary>
        protected override DialogEventArgs DialogEventArgs => new DialogEventArgs(Resources.GetString(Resource.String.menu_test_location));

        #endregion

        #region Methods

        /// <inheritdoc />
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Applies to the whole host activity window and persists after this fragment, keeping
            // focused fields visible above the soft keyboard by panning.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustPan);
        }

        /// <inheritdoc />
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.FragTestLocationConditions, container, false);

            Toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            Toolbar.SetTitle(Resource.String.menu_test_location);
            Toolbar.SetNavigationIcon(Resource.Drawable.ic_arrow_back);
            Toolbar.NavigationClick += Toolbar_NavigationClick;

            WindSpeed = view.FindViewById<ValidatingTextInputEditText>(Resource.Id.windSpeed);
            OutsideTemp = view.FindViewById<ValidatingTextInputEditText>(Resource.Id.outsideTemp);
            AtmosphericPressure = view.FindViewById<ValidatingTextInputEditText>(Resource.Id.atmosphericPressure);
            InsideTemp = view.FindViewById<ValidatingTextInputEditText>(Resource.Id.insideTemp);
            Notes = view.FindViewById<EditText>(Resource.Id.notes);
            GetWeatherButton = view.FindViewById<Button>(Resource.Id.weatherButton);
            BusyBgFade = view.FindViewById<View>(Resource.Id.busyFade);
            BusyProgress = view.FindViewById<ProgressBar>(Resource.Id.progressCircular);
            // The layouts are disposed right after their hints are set; only the managed wrappers
            // go, and the native views keep the text. A trailing * marks required fields: both
            // temperatures always get one, wind speed never does.
            using (var layout = view.FindViewById<TextInputLayout>(Resource.Id.windSpeedLayout))
            {
                layout.Hint = VM.WindSpeedHeader;
            }
            using (var layout = view.FindViewById<TextInputLayout>(Resource.Id.outsideTempLayout))
            {
                layout.Hint = VM.OutsideTemperatureHeader + "*";
            }
            using (var layout = view.FindViewById<TextInputLayout>(Resource.Id.insideTempLayout))
            {
                layout.Hint = VM.InsideTemperatureHeader + "*";
            }
            using (var layout = view.FindViewById<TextInputLayout>(Resource.Id.atmosphericPressureLayout))
            {
                layout.Hint = VM.AtmosphericPressureHeader;
                // Pressure is marked required only when an auto test template exists and asks for
                // barometric pressure; a null template counts as not required.
                if (AutoTestVM.AutoTestTemplate?.RequiresBarometricPressure ?? false)
                {
                    layout.Hint += "*";
                }
            }

            // Uses the same template test as the hint above, so the star and the validation rule
            // agree: NonEmptyPositiveNumeric when required, PositiveNumeric otherwise.
            if (AutoTestVM.AutoTestTemplate?.RequiresBarometricPressure ?? false)
            {
                AtmosphericPressure.ValidationFormat = ValidationChecks.NonEmptyPositiveNumeric;
            }
            else
            {
                AtmosphericPressure.ValidationFormat = ValidationChecks.PositiveNumeric;
            }

            return view;
        }

        /// <inheritdoc />
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Bindings are made here, after OnCreateView has assigned every field property,
            // because the binding expressions read those properties.
            SetupBindings(view);
        }

        /// <inheritdoc />
        public override void OnDestroyView()
        {
            // Before the base teardown, a dialog-args object carrying the test location title is
            // passed to the base class's OnDismissed.
            var args = new DialogEventArgs();
            args.Title = Resources.GetString(Resource.String.menu_test_location);
            OnDismissed(args);
            base.OnDestroyView();
        }

        protected override void UnsubscribeEventHandlers()
        {
            WindSpeed.TextChanged -= new EventHandler<Android.Text.TextChangedEventArgs>((s, e) => { });
            OutsideTemp.TextChanged -= new EventHandler<Android.Text.TextChangedEventArgs>((s, e) => { });
            InsideTemp.TextChanged -= new EventHandler<Android.Text.TextChangedEventArgs>((s, e) => { });
            Notes.TextChanged -= new EventHandler<Android.Text.TextChangedEventArgs>((s, e) => { });
            GetWeatherButton.Click -= GetWeatherClicked;
            // Detaches the weather button and toolbar handlers by the method references used when
            // attaching them.
            Toolbar.NavigationClick -= Toolbar_NavigationClick;
        }

        private void Toolbar_NavigationClick(object sender, AndroidX.AppCompat.Widget.Toolbar.NavigationClickEventArgs e)
        {
            GoBack();
        }

        /// <inheritdoc />
        public override void GoBack()
        {
            // Stale errors are cleared so only this validation pass is reported.
            VM.ValidationErrors.Clear();

            if (AreValidatingFieldsValid())
            {
                // Entered values already sit in the view models through the two-way bindings, so
                // leaving needs no copy step.
                ParentFragmentManager.PopBackStack();
            }
            else
            {
                var uiMsgBoxErrors = GetValidationErrors();
                // A detached fragment has no activity; the errors are then not shown and the
                // fragment stays.
                if (Activity != null)
                    RcloudAppCompatActivity.ShowValidationErrors(uiMsgBoxErrors);
            }
        }

        protected override void DisposeViews()
        {
            Toolbar.Dispose();
            Notes.Dispose();
            GetWeatherButton.Dispose();
            BusyBgFade.Dispose();
            BusyProgress.Dispose();
        }

        /// <summary>
        /// Bind VM values to UI elements
        /// </summary>
        /// <param name="view"></param>
        private void SetupBindings(View view)
        {
            WindSpeed.TextChanged += new EventHandler<Android.Text.TextChangedEventArgs>((s, e) => { });
            OutsideTemp.TextChanged += new EventHandler<Android.Text.TextChangedEventArgs>((s, e) => { });
            AtmosphericPressure.TextChanged += new EventHandler<Android.Text.TextChangedEventArgs>((s, e) => { });
            InsideTemp.TextChanged += new EventHandler<Android.Text.TextChangedEventArgs>((s, e) => { });
            Notes.TextChanged += new EventHandler<Android.Text.TextChangedEventArgs>((s, e) => { });
            GetWeatherButton.Click += (s, e) => 
            { };

            // Each binding fills its field from the view model and writes edits back, and is
            // registered with the base class through AddBinding.
            AddBinding(this.SetBinding(() => VM.LocationWindSpeed, () => WindSpeed.Text, BindingMode.TwoWay));
            AddBinding(this.SetBinding(() => VM.LocationOutdoorTemp, () => OutsideTemp.Text, BindingMode.TwoWay));
            AddBinding(this.SetBinding(() => VM.LocationIndoorTemp, () => InsideTemp.Text, BindingMode.TwoWay));
            AddBinding(this.SetBinding(() => VM.LocationAtmosphericPressure, () => AtmosphericPressure.Text, BindingMode.TwoWay));
            // Notes are stored on AutoTestViewModel rather than on the test location view model,
            // unlike every other field here.
            AddBinding(this.SetBinding(() => AutoTestVM.AutoTestNotes, () => Notes.Text, BindingMode.TwoWay));
            
            // Busy indicator
            AddBinding(this.SetBinding(() => VM.ValidationInProgress, () => BusyBgFade.Visibility)
                .ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
            // With the fade binding above, ValidationInProgress drives both overlay views one-way
            // through the converter, so the fade and the circle appear and disappear together with
            // that flag.
            AddBinding(this.SetBinding(() => VM.ValidationInProgress, () => BusyProgress.Visibility)
                .ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
            // GetWeatherClicked is attached as a method reference so UnsubscribeEventHandlers can
            // remove it.
            GetWeatherButton.Click += new EventHandler(GetWeatherClicked);
        }

        /// <summary>
        /// As an async void event handler, it awaits the view model's weather fetch, then checks
        /// WeatherDataLoaded to decide whether to report failure.
        /// </summary>
        private async void GetWeatherClicked(object sender, EventArgs e)
        {
            await VM.GetLocationWeatherDataAsync();
            // Activity is checked after the await because the fragment may have been detached
            // while the fetch ran; with no activity, no toast is shown.
            if (!VM.WeatherDataLoaded && Activity != null)
            {
                // The message depends on connectivity: when online, the fetch itself failed; when
                // offline, the user is asked to connect and try again.
                if (App.IsOnline)
                {
                    Toast.MakeText(Activity, VMStrings.CouldntGetWeather, ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(Activity, VMStrings.InternetConnectionRequiredTryAgain, ToastLength.Short).Show();
                }
            }
        }
        #endregion
    }
}

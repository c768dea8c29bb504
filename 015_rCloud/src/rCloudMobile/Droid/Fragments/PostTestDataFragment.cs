/*
 * Screen where the user enters post-test outdoor and indoor temperatures for the auto-test view
 * model, or starts a weather lookup through it. OnCreateView finds the views, registers both
 * temperature fields with the validating base class and marks their hints as required.
 * OnViewCreated then binds them two-way to AutoTestViewModel, along with the validation text and
 * the busy indicators. GoBack allows leaving only with valid data once the auto test is complete.
 * Teardown runs through the base classes' OnDestroyView.
 */
using System;
using Android.App;
using Android.OS;
using AndroidX.AppCompat.Widget;
using rCloudMobile.Droid.Common;
using Google.Android.Material.TextField;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using rCloud.ViewModel;
using Android.Views;
using rCloud.Common;
using AppCompatToolbar = AndroidX.AppCompat.Widget.Toolbar;


namespace rCloudMobile.Droid.Fragments
{
    public class PostTestDataFragment : ValidatingRCloudSupportFragment
    {
        /// <summary>
        /// Tag a host can use to add or find this fragment in a fragment manager.
        /// </summary>
        public const string FragmentTag = "postTestDataFragment";
        /// <summary>
        /// Read through App.Locator on each access; the fragment keeps no view model reference of
        /// its own.
        /// </summary>
        public AutoTestViewModel VM => App.Locator.AutoTest;

        public ValidatingTextInputEditText OutsideTemp { get; private set; }
        public ValidatingTextInputEditText InsideTemp { get; private set; }
        public Button GetWeatherButton { get; private set; }
        public View BusyBgFade { get; private set; }
        public ProgressBar BusyProgress { get; private set; }
        public AppCompatToolbar Toolbar { get; private set; }
        public TextView ValidationErrorsText { get; set; }

        /// <summary>
        /// A new instance is built on each read, carrying the PostTestData string, and the base
        /// passes it to Dismissed when the view is destroyed.
        /// </summary>
        protected override DialogEventArgs DialogEventArgs => new DialogEventArgs(Resources.GetString(Resource.String.PostTestData));

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // AdjustPan makes the window slide to keep the focused field above the keyboard
            // instead of resizing the layout; it is set on the hosting activity's window.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustPan);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var root = inflater.Inflate(Resource.Layout.fragment_post_test_data, container, false);

            Toolbar = root.FindViewById<AppCompatToolbar>(Resource.Id.toolbar);
            Toolbar.SetTitle(Resource.String.PostTestData);
            Toolbar.SetNavigationIcon(Resource.Drawable.ic_arrow_back_white_24dp);
            Toolbar.NavigationClick += Toolbar_NavigationClick;

            // Going through FindValidatingTextInputText adds each field to the base class list
            // used for validity checks, error collection and disposal.
            OutsideTemp = FindValidatingTextInputText(root, Resource.Id.et_PostTestOutsideTemp);
            InsideTemp = FindValidatingTextInputText(root, Resource.Id.et_PostTestInsideTemp);
            GetWeatherButton = root.FindViewById<Button>(Resource.Id.bt_GetWeather);
            BusyBgFade = root.FindViewById<View>(Resource.Id.busy_Bg_Fade);
            BusyProgress = root.FindViewById<ProgressBar>(Resource.Id.busy_Progress);
            ValidationErrorsText = root.FindViewById<TextView>(Resource.Id.tv_PostTestDataValidation);

            // The using blocks dispose only the managed wrappers once each hint is set; the
            // asterisk marks both fields as required.
            using (var outdoorTempTextInput = root.FindViewById<TextInputLayout>(Resource.Id.ti_PostTestOutsideTemp))
                outdoorTempTextInput.Hint = VM.PostTestOutsideTemperatureHeader + "*";
            using (var indoorTempTextInput = root.FindViewById<TextInputLayout>(Resource.Id.ti_PostTestInsideTemp))
                indoorTempTextInput.Hint = VM.PostTestInsideTemperatureHeader + "*";

            // Validation runs before any binding exists, so the validation text bound in
            // OnViewCreated has a current result to show.
            VM.ValidatePostTestData();
            return root;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Bindings are set here, after OnCreateView has assigned every view they refer to.
            SetupBindings(view);
        }

        /// <summary>
        /// Once the auto test is complete, back re-validates and pops only when the data passes, so
        /// invalid data keeps the user on this screen. Before completion, it always pops.
        /// </summary>
        public override void GoBack()
        {
            if (VM.AutoTestComplete)
            {
                VM.ValidatePostTestData();
                if (VM.IsPostTestDataValidated)
                    ParentFragmentManager.PopBackStack();
            }
            else
                ParentFragmentManager.PopBackStack();
        }

        protected override void UnsubscribeEventHandlers()
        {
            OutsideTemp.TextChanged -= (s, e) => { };
            InsideTemp.TextChanged -= (s, e) => { };
            // Must mirror the subscriptions in SetupBindings; the bindings themselves are detached
            // by the base class before this runs.
            GetWeatherButton.Click -= GetWeatherClicked;
            Toolbar.NavigationClick -= Toolbar_NavigationClick;
        }

        private void Toolbar_NavigationClick(object sender, AppCompatToolbar.NavigationClickEventArgs e)
        {
            GoBack();
        }

        /// <summary>
        /// The two temperature fields are left out because ValidatingRCloudSupportFragment disposes
        /// them after this runs.
        /// </summary>
        protected override void DisposeViews()
        {
            Toolbar.Dispose();
            GetWeatherButton.Dispose();
            BusyBgFade.Dispose();
            BusyProgress.Dispose();
            ValidationErrorsText.Dispose();
        }

        private void SetupBindings(View view)
        {
            OutsideTemp.TextChanged += (s, e) => { };
            InsideTemp.TextChanged += (s, e) => { };
            // Two-way bindings copy typed text into the view model and view model changes back
            // into the fields. Each binding goes through AddBinding so that the base can detach
            // it.
            AddBinding(this.SetBinding(() => VM.PostTestOutdoorTemperature, () => OutsideTemp.Text, BindingMode.TwoWay));
            AddBinding(this.SetBinding(() => VM.PostTestIndoorTemperature, () => InsideTemp.Text, BindingMode.TwoWay));
            AddBinding(this.SetBinding(() => VM.PostTestDataValidationText, () => ValidationErrorsText.Text, BindingMode.TwoWay));
            // Both busy views follow PostTestWeatherLookupInProgress: Visible while a lookup runs,
            // Gone otherwise.
            AddBinding(this.SetBinding(() => VM.PostTestWeatherLookupInProgress, () => BusyBgFade.Visibility).ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
            AddBinding(this.SetBinding(() => VM.PostTestWeatherLookupInProgress, () => BusyProgress.Visibility).ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
            GetWeatherButton.Click += GetWeatherClicked;
        }

        /// <summary>
        /// The outcome is read from the view model's PostTestWeatherDataLoaded flag after the
        /// await, not from a return value.
        /// </summary>
        private async void GetWeatherClicked(object sender, EventArgs e)
        {
            await VM.GetLocationWeatherDataAsync();

            // Only a failed load is reported, while the fragment is still attached; a successful
            // load shows no message.
            if (!VM.PostTestWeatherDataLoaded && Activity != null)
                Toast.MakeText(Activity, VM.VMStrings.CouldntGetWeather, ToastLength.Short).Show();    // Notify the user some how
        }
    }
}

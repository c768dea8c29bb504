/*
 * Shows a screen that checks the device location by GPS and displays the result held in the shared
 * test-location view model. OnCreateView finds the widgets, hooks up the toolbar and both buttons,
 * and binds the busy and auto-test flags to widget visibility. OnResume and both button handlers
 * then call UpdateView, which redraws the status, coordinates, accuracy, map image and distance
 * from the view model's current state. The view model comes from the app-wide locator, so the
 * validated position outlives this fragment and is read fresh on each redraw.
 * UnsubscribeEventHandlers removes the handlers added here, and DisposeViews releases the widget
 * wrappers.
 */
using System;

using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;

using AutoTestManagement;
using GalaSoft.MvvmLight.Helpers;
using rCloud.Model;
using rCloudMobile.Droid.Common;
using rCloudMobile.Droid.Fragments;
using rCloud.ViewModel;
using rCloud.DataManagement;

namespace rCloudMobile.Droid
{
    public class TestLocationGPSFragment : RCloudSupportFragment
    {
        #region View Models and Strings

        /// <summary>
        /// Looked up through the locator on every access, so the fragment keeps no view model
        /// reference of its own.
        /// </summary>
        public TestLocationViewModel VM => App.Locator.TestLocation;
        public AutoTestViewModel AutoTestVM => App.Locator.AutoTest;
        /// <summary>
        /// Localized texts for the labels and status messages that UpdateView writes.
        /// </summary>
        public rCloud.StringClasses.TestLocationStrings VMStrings => App.AppStrings.TestLocation;

        #endregion  View Models and Strings

        #region Controls

        /// <summary>
        /// All control properties are set in OnCreateView and released in DisposeViews; they are
        /// null until the view has been created.
        /// </summary>
        public LinearLayout ValidatedLayout { get; private set; }
        public LinearLayout GetLocationLayout { get; private set; }

        public TextView LatText { get; private set; }
        public TextView LonText { get; private set; }
        public TextView AccText { get; private set; }
        public ImageView LocImage { get; private set; }
        public TextView StatusText { get; private set; }
        public TextView HelpText1 { get; private set; }
        public TextView HelpText2 { get; private set; }
        public Button VerifyButton { get; private set; }

        public View BusyBgFade { get; private set; }
        public ProgressBar BusyProgress { get; private set; }
        public TextView UnableToSaveText { get; private set; }
        public TextView LocationDistanceText { get; private set; }

        public Button ClearButton { get; private set; }

        public Toolbar Toolbar { get; private set; }

        #endregion Controls

        /// <summary>
        /// Built anew on each read, with the title taken from the string resource at that moment.
        /// </summary>
        protected override DialogEventArgs DialogEventArgs => new DialogEventArgs(Resources.GetString(Resource.String.gps_validation));

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflate our fragment layout
            View view = inflater.Inflate(Resource.Layout.fragment_test_location_gps, container, false);
            Toolbar = view.FindViewById<Toolbar>(Resource.Id.toolbar_test_location_gps_poor);
            StatusText = view.FindViewById<TextView>(Resource.Id.test_location_status_text);
            VerifyButton = view.FindViewById<Button>(Resource.Id.test_location_verify_button);

            ValidatedLayout = view.FindViewById<LinearLayout>(Resource.Id.test_location_validated_layout);
            GetLocationLayout = view.FindViewById<LinearLayout>(Resource.Id.test_location_get_location_layout);
            LatText = view.FindViewById<TextView>(Resource.Id.test_location_text_latitude);
            LonText = view.FindViewById<TextView>(Resource.Id.test_location_text_longitude);
            AccText = view.FindViewById<TextView>(Resource.Id.test_location_text_accuracy);
            LocImage = view.FindViewById<ImageView>(Resource.Id.test_location_image_map);
            HelpText1 = view.FindViewById<TextView>(Resource.Id.test_location_info_help_text1);
            HelpText2 = view.FindViewById<TextView>(Resource.Id.test_location_info_help_text2);

            BusyBgFade = view.FindViewById<View>(Resource.Id.busy_BgFade);
            BusyProgress = view.FindViewById<ProgressBar>(Resource.Id.busy_ProgressBar);
            UnableToSaveText = view.FindViewById<TextView>(Resource.Id.unable_to_save_text);
            LocationDistanceText = view.FindViewById<TextView>(Resource.Id.test_location_distance_text);

            ClearButton = view.FindViewById<Button>(Resource.Id.test_location_clear_button);

            Toolbar.SetTitle(Resource.String.location_validation);
            Toolbar.SetNavigationIcon(Resource.Drawable.icon_arrow_back);
            // Navigation click is the only handler added outside SetupBindingsAndEventHandlers;
            // UnsubscribeEventHandlers removes it together with the button clicks.
            Toolbar.NavigationClick += Toolbar_NavigationClick;

            // Runs after every FindViewById call because the bindings and handlers dereference
            // those widgets.
            SetupBindingsAndEventHandlers();

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Redraws after returning to the screen, since the view model may have changed while
            // the fragment was paused.
            UpdateView();
        }

        public override void GoBack()
        {
            // Pops only when the parent manager holds an entry; with an empty back stack the call
            // does nothing.
            if (ParentFragmentManager.BackStackEntryCount > 0)
                ParentFragmentManager.PopBackStack();
        }

        #region Private Methods

        /// <summary>
        /// Mirrors the subscriptions made in OnCreateView and SetupBindingsAndEventHandlers so that
        /// no click handler stays attached to the widgets; the bindings are not touched here.
        /// </summary>
        protected override void UnsubscribeEventHandlers()
        {
            VerifyButton.Click -= VerifyButtonClick;
            ClearButton.Click -= ClearButtonClick;
            Toolbar.NavigationClick -= Toolbar_NavigationClick;
        }

        private void SetupBindingsAndEventHandlers()
        {
            VerifyButton.Click += VerifyButtonClick;
            ClearButton.Click += ClearButtonClick;

            // Both busy widgets track ValidationInProgress through the same converter, so the
            // overlay and the spinner always change together.
            AddBinding(this.SetBinding(() => VM.ValidationInProgress, () => BusyBgFade.Visibility)
                .ConvertSourceToTarget(Common.Converters.BooleanToVisibilityConverter));
            AddBinding(this.SetBinding(() => VM.ValidationInProgress, () => BusyProgress.Visibility)
                .ConvertSourceToTarget(Common.Converters.BooleanToVisibilityConverter));

            // Both auto-test bindings follow the same AutoTestStarted flag: the layout goes
            // through BooleanToOppositeVisibilityConverter and the text through
            // BooleanToVisibilityConverter, independent of the validation state.
            AddBinding(this.SetBinding(() => AutoTestVM.AutoTestStarted, () => GetLocationLayout.Visibility)
                .ConvertSourceToTarget(Common.Converters.BooleanToOppositeVisibilityConverter));
            AddBinding(this.SetBinding(() => AutoTestVM.AutoTestStarted, () => UnableToSaveText.Visibility)
                .ConvertSourceToTarget(Common.Converters.BooleanToVisibilityConverter));
        }

        #endregion Private Methods

        #region UI Widget Event Handlers

        private void Toolbar_NavigationClick(object sender, Toolbar.NavigationClickEventArgs e)
        {
            GoBack();
        }

        /// <summary>
        /// UpdateView runs only after the awaited GPS attempt has finished, so the redraw shows its
        /// outcome.
        /// </summary>
        private async void VerifyButtonClick(object sender, EventArgs e)
        {
            // Try to verify the location via the GPS hardware
            await VM.TryGPSValidateLocationAsync(useMetadataAddress: true);
            UpdateView();
        }

        private void ClearButtonClick(object sender, EventArgs e)
        {
            // Clear out any validated position    
            VM.ClearValidatedPositionCommand.Execute(null);
            // Redraws at once, so the verify button and help texts replace the validated layout
            // once ValidatedPosition is null.
            UpdateView();
        }

        #endregion UI Widget Event Handlers

        /// <summary>
        /// Rebuilds the visible state from the view model without stored flags: one branch shows
        /// coordinates and the map, the other shows the verify button and help. Map visibility then
        /// follows App.IsOnline, and the distance text replaces the accuracy text when a distance
        /// is known.
        /// </summary>
        private void UpdateView()
        {
            // Skips all work while the fragment is not visible, e.g. when an awaited GPS attempt
            // finishes after the user has left the screen.
            if (!IsVisible) return;

            if (VM.ValidatedPosition != null)
            {
                // changing validation status text
                StatusText.Text = VMStrings.YourLocationValidated;

                // showing latitude, longitude, accuracy and map
                string latitudeStr = VM.ValidatedPosition.Latitude.HasValue
                    ? VM.ValidatedPosition.Latitude.Value.ToString("F6", TranslationManager.CurrentCulture.NumberFormat)
                    : VMStrings.None;
                // F6 keeps six decimals in the translation culture, e.g. 47.1234567 becomes
                // 47.123457, or 47,123457 where the decimal separator is a comma; a missing value
                // shows VMStrings.None.
                LatText.Text = VMStrings.Latitude + ": " + latitudeStr;
                string longitudeStr = VM.ValidatedPosition.Longitude.HasValue
                    ? VM.ValidatedPosition.Longitude.Value.ToString("F6", TranslationManager.CurrentCulture.NumberFormat)
                    : VMStrings.None;
                LonText.Text = VMStrings.Longitude + ": " + longitudeStr;
                // Accuracy is rounded to whole units with Math.Round's default midpoint rule, e.g.
                // 12.6 gives 13 and 12.5 gives 12.
                AccText.Text = string.Format("{0}: {1} {2}",
                    VMStrings.Accuracy,
                    Math.Round(VM.ValidatedPosition.Accuracy, 0),
                    UnitsManager.CurrentUnitSet.LinearUnit.Display);
                // The map image comes from the view model's map URI, converted to an Android Uri
                // for the loader.
                DroidHelpers.LoadImageUri(LocImage, Activity, Android.Net.Uri.Parse(VM.GPSLocationMapUri.AbsoluteUri));

                ValidatedLayout.Visibility = ViewStates.Visible;
                VerifyButton.Visibility = ViewStates.Gone;
                HelpText1.Visibility = ViewStates.Gone;
                HelpText2.Visibility = ViewStates.Gone;

            }
            else // show validate button and help
            {
                StatusText.Text = VMStrings.YourLocationNotValidated;

                ValidatedLayout.Visibility = ViewStates.Gone;
                VerifyButton.Visibility = ViewStates.Visible;
                HelpText1.Visibility = ViewStates.Visible;
                HelpText2.Visibility = ViewStates.Visible;
            }

            // Checked after both branches, so the map stays hidden while offline even when a
            // validated position exists.
            if (!App.IsOnline)
            {
                LocImage.Visibility = ViewStates.Gone;
            }
            else
            {
                LocImage.Visibility = ViewStates.Visible;
            }

            //Location distance
            if (VM.ValidatedPositionVerifiedLocationDistance >= 0)
            { 
                // Reached only for a non-negative distance; a negative value takes the else branch
                // and shows the plain accuracy text instead.
                var accuracy = VM.ValidatedPosition.Accuracy;
                var distanceFromValidatedPosition = VM.ValidatedPositionVerifiedLocationDistance;
                // Unlike AccText, these numbers are printed with their default ToString, without
                // rounding and without the translation culture.
                LocationDistanceText.Text = VMStrings.ThreeParameter.VerifiedDistFromAddressPlusMinusAccuracyLinearUnits(distanceFromValidatedPosition.ToString(), accuracy.ToString(), UnitsManager.CurrentUnitSet.LinearUnit.Display);

                // Only one of the accuracy and distance texts is visible at a time.
                AccText.Visibility = ViewStates.Gone;
                LocationDistanceText.Visibility = ViewStates.Visible;
            }
            else 
            {
                AccText.Visibility = ViewStates.Visible;
                LocationDistanceText.Visibility = ViewStates.Gone;
            }
        }

        #region Lifecycle

        /// <summary>
        /// Releases the managed wrappers of the widgets found in OnCreateView; the properties still
        /// reference them afterwards, so they must not be used after this call.
        /// </summary>
        protected override void DisposeViews()
        {
            Toolbar.Dispose();
            StatusText.Dispose();
            VerifyButton.Dispose();
            ValidatedLayout.Dispose();
            GetLocationLayout.Dispose();
            LatText.Dispose();
            LonText.Dispose();
            AccText.Dispose();
            LocImage.Dispose();
            HelpText1.Dispose();
            HelpText2.Dispose();
            BusyBgFade.Dispose();
            BusyProgress.Dispose();
            UnableToSaveText.Dispose();
            LocationDistanceText.Dispose();
            ClearButton.Dispose();
        }

        #endregion Lifecycle

        #region ILocationListener Interface Methods

        /// <summary>
        /// These three methods only write a debug log line naming the provider; they change no view
        /// or view model state.
        /// </summary>
        public void OnProviderDisabled(string provider)
        {
            App.Log.LogDebugMessage($"{nameof(TestLocationGPSFragment)}.{nameof(OnProviderDisabled)}() - provider = {provider}");
        }

        public void OnProviderEnabled(string provider)
        {
            App.Log.LogDebugMessage($"{nameof(TestLocationGPSFragment)}.{nameof(OnProviderEnabled)}() - provider = {provider}");
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Android.Locations.Availability status, Bundle extras)
        {
            App.Log.LogDebugMessage($"{nameof(TestLocationGPSFragment)}.{nameof(OnStatusChanged)}() - provider = {provider}, status = {status}, extras = {extras}");
        }

        #endregion ILocationListener Interface Methods
    }
}

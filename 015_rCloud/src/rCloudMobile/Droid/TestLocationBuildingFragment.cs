/*
 * Captures the building details of a test location: a building-type spinner plus elevation, floor
 * area, volume, year built and envelope area fields, each tied two-way to the shared
 * TestLocationViewModel. OnCreateView inflates the layout, wires the toolbar's back arrow and
 * calls SetupViewBindings. SetupViewBindings fills the spinner, writes unit-aware hints and
 * registers the bindings with the base class through AddBinding. The spinner is not bound; its
 * ItemSelected handler copies the picked string into the view model. Leaving, by the toolbar arrow
 * or GoBack, pops the fragment only when every validating field passes; otherwise the collected
 * errors are shown by the activity.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using GalaSoft.MvvmLight.Helpers;
using rCloud.DataManagement;
using rCloud.StringClasses;
using rCloud.ViewModel;
using rCloudMobile.Droid.Common;
using rCloudMobile.Droid.Fragments;
using System;
using System.Linq;
using rCloud.Common;
using Google.Android.Material.TextField;

namespace rCloudMobile.Droid
{
    /// <summary>
    /// Fragment containing several input fields to capture location details
    /// of the current building.
    /// </summary>
    public class TestLocationBuildingFragment : ValidatingRCloudSupportFragment
    {
        #region Properties

        /// <summary>
        /// Adapter for the building types spinner
        /// </summary>
        private ArrayAdapter<string> _buildingTypesAdapter;

        /// <summary>
        /// Shared view model
        /// </summary>
        public TestLocationViewModel VM => App.Locator.TestLocation;

        /// <summary>
        /// Spinner for building types
        /// </summary>
        public Spinner BuildingTypeSpinner { get; private set; }

        /// <summary>
        /// Elevation field
        /// </summary>
        public ValidatingTextInputEditText ElevationText { get; private set; }

        /// <summary>
        /// Square footage field
        /// </summary>
        public ValidatingTextInputEditText SquareFootageText { get; private set; }

        /// <summary>
        /// Volume field
        /// </summary>
        public ValidatingTextInputEditText VolumeText { get; private set; }

        /// <summary>
        /// Year built field
        /// </summary>
        public ValidatingTextInputEditText YearText { get; private set; }

        /// <summary>
        /// Envelope area field
        /// </summary>
        public ValidatingTextInputEditText EnvelopeAreaText { get; private set; }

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
            // Sets the mode on the host activity's window, so panning instead of resizing applies
            // to the whole activity and stays after this fragment is gone; it keeps the focused
            // input visible above the soft keyboard without relayout.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustPan);
        }

        /// <inheritdoc />
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view =  inflater.Inflate(Resource.Layout.FragTestLocationBuilding, container, false);

            Toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            Toolbar.SetTitle(Resource.String.menu_test_location);
            Toolbar.SetNavigationIcon(Resource.Drawable.ic_arrow_back);
            // The handler is attached here by method reference and removed in
            // UnsubscribeEventHandlers by the same reference, so the two must stay paired.
            Toolbar.NavigationClick += Toolbar_NavigationClick;

            SetupViewBindings(view);

            return view;
        }

        /// <summary>
        /// Override of the base fragment's teardown hook; the spinner and toolbar handlers are
        /// detached by the same method references they were attached with.
        /// </summary>
        protected override void UnsubscribeEventHandlers()
        {
            ElevationText.TextChanged -= new EventHandler<Android.Text.TextChangedEventArgs>((s, e) => { });
            SquareFootageText.TextChanged -= new EventHandler<Android.Text.TextChangedEventArgs>((s, e) => { });
            VolumeText.TextChanged -= new EventHandler<Android.Text.TextChangedEventArgs>((s, e) => { });
            YearText.TextChanged -= new EventHandler<Android.Text.TextChangedEventArgs>((s, e) => { });
            BuildingTypeSpinner.ItemSelected -= BuildingTypeSpinner_ItemSelected;
            Toolbar.NavigationClick -= Toolbar_NavigationClick;
        }

        protected override void DisposeViews()
        {
            BuildingTypeSpinner.Dispose();
            Toolbar.Dispose();
        }

        /// <inheritdoc />
        public override void GoBack()
        {
            // Errors from a previous attempt are cleared first so the list reflects only this
            // validation pass.
            VM.ValidationErrors.Clear();

            if (AreValidatingFieldsValid())
            {
                // Valid input simply returns to the previous screen; the values already sit in the
                // view model through the two-way bindings.
                ParentFragmentManager.PopBackStack();
            }
            else
            {
                var uiMsgBoxErrors = GetValidationErrors();
                // Activity is null once the fragment is detached; the errors are then not shown
                // and the fragment is not popped.
                if (Activity != null)
                    RcloudAppCompatActivity.ShowValidationErrors(uiMsgBoxErrors);
            }
        }

        /// <summary>
        /// Nav menu's back button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Toolbar_NavigationClick(object sender, AndroidX.AppCompat.Widget.Toolbar.NavigationClickEventArgs e)
        {
            GoBack();
        }

        /// <summary>
        /// Initialize the spinner
        /// </summary>
        /// <param name="view"></param>
        private void InitBuildingTypeSpinner(View view)
        {
            BuildingTypeSpinner = view.FindViewById<Spinner>(Resource.Id.buildingTypeSpinner);

            // The building type list is copied to an array on each view creation so the same
            // strings serve both the adapter and the index lookup below.
            string[] buildings = this.VM.BuildingTypes.ToArray();
            // The adapter is built only once per fragment instance and reused when the view is
            // recreated, so its items stay those from the first creation.
            if (_buildingTypesAdapter == null)
            {
                _buildingTypesAdapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleSpinnerItem, buildings);
                _buildingTypesAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            }

            BuildingTypeSpinner.Adapter = _buildingTypesAdapter;
            // A saved building type is restored by its position; with nothing saved the spinner
            // keeps its default position. Array.IndexOf returns -1 when the saved string is not in
            // the array.
            if (!String.IsNullOrEmpty(VM.LocationBuildingType))
            {
                int idx = Array.IndexOf(buildings, VM.LocationBuildingType);
                BuildingTypeSpinner.SetSelection(idx);
            }
            // Subscribed last, after the adapter and any restored selection are in place; this
            // handler is the only path from the spinner to the view model.
            BuildingTypeSpinner.ItemSelected += BuildingTypeSpinner_ItemSelected;
        }

        /// <summary>
        /// On spinner item selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BuildingTypeSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var spinner = sender as Spinner;
            var val = (string)spinner.GetItemAtPosition(e.Position);
            // Stores the displayed string rather than the position, which is why restoring looks
            // the string up with IndexOf.
            VM.LocationBuildingType = val;
        }

        /// <summary>
        /// Bind VM values to UI elements
        /// </summary>
        /// <param name="view"></param>
        private void SetupViewBindings(View view)
        {
            InitBuildingTypeSpinner(view);

            ElevationText = view.FindViewById<ValidatingTextInputEditText>(Resource.Id.elevationText);
            SquareFootageText = view.FindViewById<ValidatingTextInputEditText>(Resource.Id.squareFootageText);
            VolumeText = view.FindViewById<ValidatingTextInputEditText>(Resource.Id.volumeText);
            YearText = view.FindViewById<ValidatingTextInputEditText>(Resource.Id.yearBuiltText);
            EnvelopeAreaText = view.FindViewById<ValidatingTextInputEditText>(Resource.Id.envelopeAreaText);
            // Each using block disposes only the managed wrapper of the TextInputLayout; the
            // native layout stays in the view with its hint. The trailing * marks a required
            // field, and the unit label comes from the current unit set, so hints follow the
            // user's unit choice.
            using (var layout = view.FindViewById<TextInputLayout>(Resource.Id.elevationLayout))
            {
                layout.Hint = $"{VM.VMStrings.OneParameter.ElevationUnits(UnitsManager.CurrentUnitSet.LinearUnit.Display)}*";
            }

            using (var layout = view.FindViewById<TextInputLayout>(Resource.Id.squareFootageLayout))
            {
                layout.Hint = $"{VM.VMStrings.OneParameter.FloorAreaUnits(UnitsManager.CurrentUnitSet.SquareInputUnit.Display)}*";
            }

            using (var layout = view.FindViewById<TextInputLayout>(Resource.Id.volumeLayout))
            {
                layout.Hint = $"{VM.VMStrings.OneParameter.VolumeUnits(UnitsManager.CurrentUnitSet.CubicUnit.Display)}*";
            }

            using (var layout = view.FindViewById<TextInputLayout>(Resource.Id.envelopeAreaLayout))
            {
                // Envelope area starts without a star; it gets one, plus the
                // NonEmptyPositiveNumeric check, only when an auto test template exists, requires
                // envelope area, and test setup holds no tested envelope area. A null template
                // counts as not requiring it.
                layout.Hint = $"{VM.VMStrings.OneParameter.EnvelopeAreaUnits(UnitsManager.CurrentUnitSet.SquareInputUnit.Display)}";
                if ((App.Locator.AutoTest.AutoTestTemplate?.RequiresEnvelopeArea ?? false) &&
                    string.IsNullOrEmpty(App.Locator.TestSetup.TestedEnvelopeArea))
                {
                    layout.Hint += "*";
                    EnvelopeAreaText.ValidationFormat = ValidationChecks.NonEmptyPositiveNumeric;
                }
            }

            ElevationText.TextChanged += new EventHandler<Android.Text.TextChangedEventArgs>((s, e) => { });
            SquareFootageText.TextChanged += new EventHandler<Android.Text.TextChangedEventArgs>((s, e) => { });
            VolumeText.TextChanged += new EventHandler<Android.Text.TextChangedEventArgs>((s, e) => { });
            YearText.TextChanged += new EventHandler<Android.Text.TextChangedEventArgs>((s, e) => { });
            EnvelopeAreaText.TextChanged += new EventHandler<Android.Text.TextChangedEventArgs>((s, e) => { });

            // Two-way bindings fill the fields from the view model on creation and carry edits
            // back; each is handed to the base class through AddBinding.
            AddBinding(this.SetBinding(() => VM.LocationElevation, () => ElevationText.Text, BindingMode.TwoWay));
            AddBinding(this.SetBinding(() => VM.LocationFloorArea, () => SquareFootageText.Text, BindingMode.TwoWay));
            AddBinding(this.SetBinding(() => VM.LocationVolume, () => VolumeText.Text, BindingMode.TwoWay));
            AddBinding(this.SetBinding(() => VM.LocationYearBuilt, () => YearText.Text, BindingMode.TwoWay));
            AddBinding(this.SetBinding(() => VM.LocationEnvelopeSurfaceArea, () => EnvelopeAreaText.Text, BindingMode.TwoWay));
        }
        #endregion
    }
}

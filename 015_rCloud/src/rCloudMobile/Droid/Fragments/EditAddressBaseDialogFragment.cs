/*
 * Builds the shared screen for editing a saved address and its building data (floor area, envelope
 * area, volume, elevation, year built, country). OnCreateView inflates the layout and calls
 * SetupViewBindings, which looks up the fields, sets the hints and fills the country spinner;
 * subclasses then add their bindings and the toolbar menu and country handlers. OnDestroyView
 * tears this down in a fixed order: handlers first, then bindings, then the view wrappers, so
 * nothing still refers to a view that has been disposed. The view model comes from the app
 * locator, and subclasses read and write its address through it.
 */
using System.Collections.Generic;

using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Google.Android.Material.TextField;
using GalaSoft.MvvmLight.Helpers;
using rCloud.Model;
using rCloud.ViewModel;
using rCloudMobile.Droid.Common;
using static AndroidX.AppCompat.Widget.Toolbar;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using AView = Android.Views.View;

namespace rCloudMobile.Droid.Fragments
{
    /// <summary>
    /// Subclasses supply what the toolbar menu does and how a spinner choice is stored; this base
    /// class owns the views and their lifecycle.
    /// </summary>
    public abstract class EditAddressBaseDialogFragment : ValidatingRCloudSupportFragment
    {
        /// <summary>
        /// Each view property is filled in SetupViewBindings or OnCreateView; the private setters
        /// mean only this class assigns them.
        /// </summary>
        public TextInputEditText NameText { get; private set; }
        public ValidatingTextInputEditText AddressText { get; private set; }
        public TextInputEditText Address2Text { get; private set; }
        public TextInputEditText SuiteText { get; private set; }
        public ValidatingTextInputEditText CityText { get; private set; }
        public ValidatingTextInputEditText StateText { get; private set; }
        public ValidatingTextInputEditText ZipText { get; private set; }

        /// <summary>
        /// The TextInputLayout wrappers for the four building measurements are kept so
        /// InitTextInputHints can set their hints from the view model and DisposeViews can release
        /// them.
        /// </summary>
        public ValidatingTextInputEditText FloorAreaText { get; private set; }
        public TextInputLayout FloorAreaInput { get; private set;}
        public ValidatingTextInputEditText EnvelopeAreaText { get; private set; }
        public TextInputLayout EnvelopeAreaInput { get; private set; }
        public ValidatingTextInputEditText VolumeText { get; private set; }
        public TextInputLayout VolumeInput { get; private set; }
        public ValidatingTextInputEditText ElevationText { get; private set; }
        public TextInputLayout ElevationInput { get; private set; }
        public ValidatingTextInputEditText YearBuiltText { get; private set; }
        public Spinner CountrySpinner { get; private set; }
        public Button DeleteButton { get; private set; }
        public Toolbar ToolBar { get; private set; }

        /// <summary>
        /// Read through the locator on each access rather than cached, so this fragment and its
        /// subclasses share the same UserProfileViewModel instance the locator returns.
        /// </summary>
        public UserProfileViewModel VM => App.Locator.UserProfile;

        /// <summary>
        /// List copy of CountryArrays.Names in the same order the spinner adapter uses, so an index
        /// found here is also a spinner position.
        /// </summary>
        protected List<string> _countries = CountryArrays.Names.ToList();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            HasOptionsMenu = true;
            // Applies to the activity's window, so the pan mode outlives this fragment.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustPan);
        }

        public override AView OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            var view = inflater.Inflate(Resource.Layout.fragment_edit_address, container, false);

            // Runs before ToolBar and DeleteButton are assigned, so an override of
            // SetupViewBindings cannot use those two properties.
            SetupViewBindings(view);
            ToolBar = view.FindViewById<Toolbar>(Resource.Id.toolbar);
            DeleteButton = view.FindViewById<Button>(Resource.Id.deleteButton);

            ToolBar.SetNavigationIcon(Resource.Drawable.arrowBack);
            ToolBar.InflateMenu(Resource.Menu.edit_address_toolbar_menu);
            // Named methods are used rather than lambdas so UnsubscribeEventHandlers can remove
            // these exact delegates.
            ToolBar.NavigationClick += NavigationClick;
            ToolBar.MenuItemClick += ToolBarMenuItemClick;
            return view;
        }

        public override void OnDestroyView()
        {
            // Handlers are removed and bindings detached before DisposeViews, because both still
            // refer to the views that DisposeViews releases.
            UnsubscribeEventHandlers();
            DestroyBindings();
            DisposeViews();
            base.OnDestroyView();
        }

        protected virtual void SetupViewBindings(AView view)
        {
            NameText = view.FindViewById<TextInputEditText>(Resource.Id.nameText);
            // Fields marked as validating are looked up through the base class helper, which
            // AreValidatingFieldsValid presumably checks; the plain TextInputEditText fields are
            // not part of that check.
            AddressText = FindValidatingTextInputText(view, Resource.Id.addressText);
            Address2Text = view.FindViewById<TextInputEditText>(Resource.Id.address2Text);
            SuiteText = view.FindViewById<TextInputEditText>(Resource.Id.suiteNumberText);
            CityText = FindValidatingTextInputText(view, Resource.Id.addressCityText);
            StateText = FindValidatingTextInputText(view, Resource.Id.addressStateText);
            ZipText = FindValidatingTextInputText(view, Resource.Id.addressZipText);
            FloorAreaText = FindValidatingTextInputText(view, Resource.Id.floorAreaText);
            EnvelopeAreaText = FindValidatingTextInputText(view, Resource.Id.envelopeAreaText);
            VolumeText = FindValidatingTextInputText(view, Resource.Id.volumeText);
            ElevationText = FindValidatingTextInputText(view, Resource.Id.elevationText);
            YearBuiltText = FindValidatingTextInputText(view, Resource.Id.yearBuiltText);

            // Hints are set before the spinner is filled; a subclass override of
            // InitCountrySpinner can read the view model to preselect a country.
            InitTextInputHints(view);
            InitCountrySpinner(view);

            NameText.TextChanged += (s, e) => { };
            AddressText.TextChanged += (s, e) => { };
            Address2Text.TextChanged += (s, e) => { };
            SuiteText.TextChanged += (s, e) => { };
            CityText.TextChanged += (s, e) => { };
            StateText.TextChanged += (s, e) => { };
            ZipText.TextChanged += (s, e) => { };
            FloorAreaText.TextChanged += (s, e) => { };
            EnvelopeAreaText.TextChanged += (s, e) => { };
            ElevationText.TextChanged += (s, e) => { };
            VolumeText.TextChanged += (s, e) => { };
            YearBuiltText.TextChanged += (s, e) => { };
        }

        protected override void UnsubscribeEventHandlers()
        {
            ToolBar.NavigationClick -= NavigationClick;
            ToolBar.MenuItemClick -= ToolBarMenuItemClick;
            // The spinner's ItemSelected handler is attached by subclasses in their
            // InitCountrySpinner, but it is removed here for all of them.
            CountrySpinner.ItemSelected -= CountryItemSelected;
            NameText.TextChanged -= (s, e) => { };
            AddressText.TextChanged -= (s, e) => { };
            Address2Text.TextChanged -= (s, e) => { };
            SuiteText.TextChanged -= (s, e) => { };
            CityText.TextChanged -= (s, e) => { };
            StateText.TextChanged -= (s, e) => { };
            ZipText.TextChanged -= (s, e) => { };
            FloorAreaText.TextChanged -= (s, e) => { };
            EnvelopeAreaText.TextChanged -= (s, e) => { };
            ElevationText.TextChanged -= (s, e) => { };
            VolumeText.TextChanged -= (s, e) => { };
            YearBuiltText.TextChanged -= (s, e) => { };
        }

        protected virtual void InitCountrySpinner(AView view)
        {
            // The adapter is built over CountryArrays.Names directly, so spinner positions match
            // the indices in _countries.
            var sortedCountriesAdapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleSpinnerItem, CountryArrays.Names);
            sortedCountriesAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            CountrySpinner = view.FindViewById<Spinner>(Resource.Id.countrySpinner);
            CountrySpinner.Adapter = sortedCountriesAdapter;
        }

        private void NavigationClick(object sender, NavigationClickEventArgs e)
        {
            // ParentFragmentManager is null-checked, so when the fragment is no longer attached
            // the back press does nothing.
            ParentFragmentManager?.PopBackStack();
        }

        private void InitTextInputHints(AView view)
        {
            FloorAreaInput = view.FindViewById<TextInputLayout>(Resource.Id.floorAreaInput);
            // Measurement hints come from the view model's header strings instead of the layout.
            FloorAreaInput.Hint = VM.FloorAreaHeaderText;
            EnvelopeAreaInput = view.FindViewById<TextInputLayout>(Resource.Id.envelopeAreaInput);
            EnvelopeAreaInput.Hint = VM.EnvelopeSurfaceAreaText;
            VolumeInput = view.FindViewById<TextInputLayout>(Resource.Id.volumeInput);
            VolumeInput.Hint = VM.VolumeHeaderText;
            ElevationInput = view.FindViewById<TextInputLayout>(Resource.Id.elevationInput);
            ElevationInput.Hint = VM.ElevationHeaderText;

            // additional asterisks added to hint text to indicate required fields contrary standard hint functionality
            var mandatoryFieldChar = "*";

            // The using blocks release only the managed wrappers once the hint is updated; the
            // layouts stay in the inflated view.
            using (var cityInput = view.FindViewById<TextInputLayout>(Resource.Id.cityInput))
            {
                cityInput.Hint += mandatoryFieldChar;
            }

            using (var stateInput = view.FindViewById<TextInputLayout>(Resource.Id.stateInput))
            {
                stateInput.Hint += mandatoryFieldChar;
            }

            using (var addressInput = view.FindViewById<TextInputLayout>(Resource.Id.addressInput))
            {
                addressInput.Hint += mandatoryFieldChar;
            }

            using (var zipInput = view.FindViewById<TextInputLayout>(Resource.Id.zipInput))
            {
                zipInput.Hint += mandatoryFieldChar;
            }
        }

        /// <summary>
        /// Detaches every binding that subclasses added to _bindings and empties the list, so a
        /// recreated view starts with no stale bindings.
        /// </summary>
        private void DestroyBindings()
        {
            foreach(var binding in _bindings)
            {
                binding.Detach();
            }
            _bindings.Clear();
        }

        /// <summary>
        /// Releases the managed wrapper of every view property, including the four measurement
        /// layouts; OnDestroyView calls it last, after handlers and bindings are gone.
        /// </summary>
        protected override void DisposeViews()
        {
            NameText.Dispose();
            AddressText.Dispose();
            Address2Text.Dispose();
            SuiteText.Dispose();
            CityText.Dispose();
            StateText.Dispose();
            ZipText.Dispose();
            FloorAreaInput.Dispose(); FloorAreaText.Dispose();
            EnvelopeAreaInput.Dispose(); EnvelopeAreaText.Dispose();
            VolumeInput.Dispose(); VolumeText.Dispose();
            ElevationInput.Dispose(); ElevationText.Dispose();
            YearBuiltText.Dispose();
            CountrySpinner.Dispose();
            DeleteButton.Dispose();
            ToolBar.Dispose();
        }

        /// <summary>
        /// Wraps AreValidatingFieldsValid in a method so a subclass can hand it to the view model
        /// as a delegate.
        /// </summary>
        protected bool CheckNumberFieldsValid()
        {
            return AreValidatingFieldsValid();
        }

        /// <summary>
        /// Called for any toolbar menu item; subclasses decide what the click means.
        /// </summary>
        protected abstract void ToolBarMenuItemClick(object sender, MenuItemClickEventArgs e);

        /// <summary>
        /// Subclasses must store the chosen country; they also subscribe this handler themselves.
        /// </summary>
        protected abstract void CountryItemSelected(object sender, AdapterView.ItemSelectedEventArgs e);
    }
}

/*
 * Lets the user enter, verify and save the address of a test location, with every field bound to
 * the shared TestLocation view model from App.Locator. OnCreateView inflates the layout, sets up
 * the toolbar, then SetupViewBindings finds the views, binds text fields and the checkbox two-way,
 * and subscribes to the view model's PropertyChanged and StartShowPopup events. Three spinners
 * (saved addresses, country and US state) are kept in step with the view model in both directions:
 * spinner handlers write the view model, and VM_PropertyChanged moves the selection back.
 * Verifying the address or saving it through a name dialog runs the view model's async methods. A
 * verified address pops this screen, at once or on the next OnResume if the fragment could not pop
 * when verification finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.Core.View;
using AndroidX.Fragment.App;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.TextField;
using rCloud.Common;
using rCloud.Displayable;
using rCloud.Model;
using rCloud.StringClasses;
using rCloud.ViewModel;
using PeldaRel;
using rCloudMobile.Droid.Common;
using rCloudMobile.Droid.Fragments;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using View = Android.Views.View;

namespace rCloudMobile.Droid
{
    /// <summary>
    /// Menu clicks arrive both through the toolbar's MenuItemClick handler and through
    /// IMenuProvider.OnMenuItemSelected, and both paths open the save dialog; OnClick serves the
    /// verify and my-location buttons.
    /// </summary>
    public class TestLocationAddressFragment : ValidatingRCloudSupportFragment, View.IOnClickListener, IMenuProvider
    {
        /// <summary>
        /// Read from App.Locator on every access rather than stored, so this fragment always works
        /// on the same view model instance the locator hands out.
        /// </summary>
        public TestLocationViewModel VM
        {
            get { return App.Locator.TestLocation; }
        }

        public TestLocationStrings VMStrings
        {
            get { return App.AppStrings.TestLocation; }
        }

        public ButtonAndDialogStrings DialogStrings
        {
            get { return App.AppStrings.ButtonsAndDialogs; }
        }

        public CheckBox NewConstructionCheckBox { get; private set; }
        public Spinner SavedAddressesSpinner { get; private set; }
        public Spinner CountrySpinner { get; private set; }
        public Spinner StateSpinner { get; private set; }
        public TextView StateSpinnerLabel { get; private set; }

        public ValidatingTextInputEditText NumberText { get; private set; }
        public ValidatingTextInputEditText AddressText { get; private set; }
        public EditText Address2Text { get; private set; }
        public EditText SuiteNumberText { get; private set; }
        public ValidatingTextInputEditText CityText { get; private set; }
        public ValidatingTextInputEditText StateText { get; private set; }
        public TextInputLayout StateLayout { get; private set; }
        public ValidatingTextInputEditText ZipText { get; private set; }
        public Button VerifyAddressButton { get; private set; }
        public Button MyLocationButton { get; private set; }

        public View BusyBgFade { get; private set; }
        public ProgressBar BusyProgress { get; private set; }

        public LinearLayout EditAddressLayout { get; private set; }

        public CardView VerifiedLocationCard { get; private set; }
        public TextView VerifiedLocationAddressVerifiedText { get; private set; }
        public TextView VerifiedLocationAddressText { get; private set; }
        public ImageView VerifiedLocationMapImage { get; private set; }
        public Button VerifiedLocationUndoButton { get; private set; }

        public Toolbar Toolbar { get; private set; }

        /// <summary>
        /// Built anew on every read; it uses the same string resource id as the toolbar title.
        /// </summary>
        protected override DialogEventArgs DialogEventArgs
        {
            get => new DialogEventArgs(Resources.GetString(2131689578));
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            HasOptionsMenu = true;
        }

        /// <summary>
        /// Set when verification finds a location while the fragment cannot pop the back stack;
        /// OnResume consumes it once.
        /// </summary>
        private bool _popOnResume;

        public override void OnResume()
        {
            base.OnResume();
            if (_popOnResume)
            {
                // Cleared before popping so a later resume does not pop a second entry.
                _popOnResume = false;
                ParentFragmentManager.PopBackStack();
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager attaches the returned view to the
            // container itself.
            View view = inflater.Inflate(Resource.Layout.test_location_address_fragment, container, false);

            Toolbar = view.FindViewById<Toolbar>(Resource.Id.toolbar);
            Toolbar.SetTitle(2131689578);
            Toolbar.SetNavigationIcon(Resource.Mipmap.arrow_back);
            Toolbar.NavigationClick += Toolbar_NavigationClick;
            // The menu is inflated straight into this toolbar, so its item clicks reach
            // Toolbar_MenuItemClick.
            Toolbar.InflateMenu(Resource.Menu.set_location_menu);
            Toolbar.MenuItemClick += Toolbar_MenuItemClick;

            SetupViewBindings(view);

            return view;
        }

        private void Toolbar_NavigationClick(object sender, Toolbar.NavigationClickEventArgs e)
        {
            GoBack();
        }

        private void Toolbar_MenuItemClick(object sender, Toolbar.MenuItemClickEventArgs e)
        {
            if (e.Item.ItemId == Resource.Id.menu_save_address)
            {
                ShowSaveAddressDialog();
            }
        }

        public void OnCreateMenu(Android.Views.IMenu p0, Android.Views.MenuInflater p1)
        {
            //For some reason this must be implemented, but we handle it in Toolbar_MenuItemClick.
        }

        /// <summary>
        /// Returns true for every item, reporting it as handled even when it is not the save item.
        /// </summary>
        public bool OnMenuItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_save_address)
            {
                ShowSaveAddressDialog();
            }

            return true;
        }

        /// <summary>
        /// Errors are cleared first so the check starts empty; the screen is left only when every
        /// validating field passes, otherwise the collected errors are shown, but only while an
        /// activity is attached.
        /// </summary>
        public override void GoBack()
        {
            VM.ValidationErrors.Clear();
            if (AreValidatingFieldsValid())
            {
                ParentFragmentManager.PopBackStack();
            }
            else
            {
                List<string> validationErrors = GetValidationErrors();

                if (Activity != null)
                {
                    RcloudAppCompatActivity.ShowValidationErrors(validationErrors);
                }
            }
        }

        /// <summary>
        /// Undoes the subscriptions made in SetupViewBindings and the spinner init methods;
        /// detaching VM_PropertyChanged and VM_StartShowPopup stops the shared view model from
        /// calling into this fragment.
        /// </summary>
        protected override void UnsubscribeEventHandlers()
        {
            Toolbar.NavigationClick -= Toolbar_NavigationClick;
            Toolbar.MenuItemClick -= Toolbar_MenuItemClick;
            NumberText.TextChanged -= (s, e) => { };
            AddressText.TextChanged -= (s, e) => { };
            Address2Text.TextChanged -= (s, e) => { };
            SuiteNumberText.TextChanged -= (s, e) => { };
            CityText.TextChanged -= (s, e) => { };
            StateText.TextChanged -= (s, e) => { };
            ZipText.TextChanged -= (s, e) => { };
            NewConstructionCheckBox.CheckedChange -= (s, e) => { };
            VM.PropertyChanged -= VM_PropertyChanged;
            VM.StartShowPopup -= VM_StartShowPopup;
            CountrySpinner.ItemSelected -= CountrySpinnerItemSelected;
            SavedAddressesSpinner.ItemSelected -= SavedAddressesSpinnerItemSelected;
            StateSpinner.ItemSelected -= StateSpinnerItemSelected;
            // Passing null clears the click listener this fragment registered as itself.
            VerifyAddressButton.SetOnClickListener(null);
            MyLocationButton.SetOnClickListener(null);
        }

        /// <summary>
        /// Refuses to open the dialog while AddressFieldsValid is false and shows a short toast
        /// instead.
        /// </summary>
        private void ShowSaveAddressDialog()
        {
            if (!VM.AddressFieldsValid)
            {
                Toast.MakeText(Activity, VMStrings.RequiredFieldsMissing, ToastLength.Short).Show();
                return;
            }

            string currentName;
            string saveButtonText;

            // A selected saved address counts as existing only if its name is non-blank and not
            // the VMStrings.None entry. Example: selected "Home" gives prefilled "Home" and the
            // UpdateSavedAddress label; selecting the None entry gives an empty name and
            // AddToMyAddresses.
            if (VM.SelectedSavedAddress != null && VM.SelectedSavedAddress.Name != VMStrings.None
                                                && !string.IsNullOrWhiteSpace(VM.SelectedSavedAddress.Name))
            {
                currentName = VM.SelectedSavedAddress.Name;
                saveButtonText = VMStrings.UpdateSavedAddress;
            }
            else
            {
                currentName = null;
                saveButtonText = VMStrings.AddToMyAddresses;
            }

            // Kept in a field because SaveAddressAsync later reads the entered name from this same
            // instance.
            _saveAddressDialog =
                new EditTextSingleButtonDialogFragment(async () => { await SaveAddressAsync(); }, VMStrings.AddressNameOptional,
                    DialogStrings.Save, currentName, VMStrings.ExampleAddressName, saveButtonText);

            _saveAddressDialog.Show(ParentFragmentManager, "saveAddress");
        }

        /// <summary>
        /// Does nothing if the dialog was never created. It dismisses the dialog only when visible,
        /// then passes the entered name, which may be empty, to the view model.
        /// </summary>
        private async Task SaveAddressAsync()
        {
            if (_saveAddressDialog != null)
            {
                if (_saveAddressDialog.IsVisible)
                {
                    _saveAddressDialog.Dismiss();
                }

                await VM.SaveAddressAsync(_saveAddressDialog.EditText.Text);
            }
        }

        /// <summary>
        /// Releases the view wrappers held in properties once the view is torn down; any use of
        /// these properties afterwards would touch disposed objects.
        /// </summary>
        protected override void DisposeViews()
        {
            Toolbar.Dispose();
            Address2Text.Dispose();
            SuiteNumberText.Dispose();
            StateLayout.Dispose();
            VerifyAddressButton.Dispose();
            MyLocationButton.Dispose();
            NewConstructionCheckBox.Dispose();
            BusyBgFade.Dispose();
            BusyProgress.Dispose();
            StateSpinnerLabel.Dispose();
            EditAddressLayout.Dispose();
            VerifiedLocationCard.Dispose();
            StateSpinner.Dispose();
            CountrySpinner.Dispose();
            SavedAddressesSpinner.Dispose();
            VerifiedLocationAddressVerifiedText.Dispose();
            VerifiedLocationMapImage.Dispose();
            VerifiedLocationUndoButton.Dispose();
            VerifiedLocationAddressText.Dispose();
        }

        /// <summary>
        /// The spinners are found first; SetStateInputsVisibility at the end needs StateSpinner,
        /// StateSpinnerLabel and StateLayout all assigned.
        /// </summary>
        private void SetupViewBindings(View view)
        {
            InitSavedAddressesSpinner(view);
            InitCountrySpinner(view);
            InitStateSpinner(view);

            NumberText = view.FindViewById<ValidatingTextInputEditText>(Resource.Id.number_text);
            AddressText = view.FindViewById<ValidatingTextInputEditText>(Resource.Id.address_text);
            CityText = view.FindViewById<ValidatingTextInputEditText>(Resource.Id.city_text);
            StateText = view.FindViewById<ValidatingTextInputEditText>(Resource.Id.state_text);
            ZipText = view.FindViewById<ValidatingTextInputEditText>(Resource.Id.zip_text);

            Address2Text = view.FindViewById<EditText>(Resource.Id.address_2_text);
            SuiteNumberText = view.FindViewById<EditText>(Resource.Id.suite_number_text);
            StateLayout = view.FindViewById<TextInputLayout>(Resource.Id.state_layout);
            VerifyAddressButton = view.FindViewById<Button>(Resource.Id.verify_address_button);
            NewConstructionCheckBox = view.FindViewById<CheckBox>(Resource.Id.location_is_new_construction);
            BusyBgFade = view.FindViewById<View>(Resource.Id.busyBgFade);
            BusyProgress = view.FindViewById<ProgressBar>(Resource.Id.busyProgress);
            StateSpinnerLabel = view.FindViewById<TextView>(Resource.Id.state_spinner_label);
            EditAddressLayout = view.FindViewById<LinearLayout>(Resource.Id.edit_address_layout);
            VerifiedLocationCard = view.FindViewById<CardView>(Resource.Id.verified_location_card);
            MyLocationButton = view.FindViewById<Button>(Resource.Id.my_location_button);
            // The button becomes visible on every device except when IsDM32XAndroid is set; there
            // it keeps the visibility from the layout.
            if (!App.IsDM32XAndroid)
            {
                MyLocationButton.Visibility = ViewStates.Visible;
            }
            // Each layout wrapper is disposed right after its hint is set because it is not kept;
            // the view itself stays in the hierarchy. A trailing "*" marks required fields, and
            // the address 2 and suite hints have none.
            using (TextInputLayout numberLayout = view.FindViewById<TextInputLayout>(Resource.Id.number_layout))
            {
                numberLayout.Hint = VMStrings.AddressNumber + "*";
            }

            using (TextInputLayout addressLayout = view.FindViewById<TextInputLayout>(Resource.Id.address_layout))
            {
                addressLayout.Hint = VMStrings.StreetName + "*";
            }

            using (TextInputLayout address2Layout = view.FindViewById<TextInputLayout>(Resource.Id.address_2_layout))
            {
                address2Layout.Hint = VMStrings.Address2Tooltip;
            }

            using (TextInputLayout suiteNumberLayout = view.FindViewById<TextInputLayout>(Resource.Id.suite_number_layout))
            {
                suiteNumberLayout.Hint = VMStrings.SuiteNumberTooltip;
            }

            using (TextInputLayout cityLayout = view.FindViewById<TextInputLayout>(Resource.Id.city_layout))
            {
                cityLayout.Hint = VMStrings.City + "*";
            }

            using (TextInputLayout zipLayout = view.FindViewById<TextInputLayout>(Resource.Id.zip_or_postal_code_layout))
            {
                zipLayout.Hint = VMStrings.ZipOrPostalCode + "*";
            }

            // StateLayout is kept in a property, unlike the other layouts, because
            // SetStateInputsVisibility toggles it.
            StateLayout.Hint = VMStrings.StateOrProvince + "*";

            VerifiedLocationAddressVerifiedText = view.FindViewById<TextView>(Resource.Id.verified_location_address_verified_text);
            VerifiedLocationMapImage = view.FindViewById<ImageView>(Resource.Id.verified_location_map_image);
            VerifiedLocationUndoButton = view.FindViewById<Button>(Resource.Id.verified_location_undo_button);
            VerifiedLocationAddressText = view.FindViewById<TextView>(Resource.Id.verified_location_address_text);

            NumberText.TextChanged += (s, e) => { };
            AddressText.TextChanged += (s, e) => { };
            Address2Text.TextChanged += (s, e) => { };
            SuiteNumberText.TextChanged += (s, e) => { };
            CityText.TextChanged += (s, e) => { };
            StateText.TextChanged += (s, e) => { };
            ZipText.TextChanged += (s, e) => { };
            NewConstructionCheckBox.CheckedChange += (s, e) => { };
            // These subscriptions let view-model changes move the spinners and fill the verified
            // card.
            VM.PropertyChanged += VM_PropertyChanged;
            VM.StartShowPopup += VM_StartShowPopup;

            // Two-way Text bindings
            AddBinding(this.SetBinding(() => VM.LocationAddressNumber, () => NumberText.Text, BindingMode.TwoWay));
            // Two-way text bindings push user edits into the view model and show values the view
            // model sets, for example after GPSPopulateAddressAsync.
            AddBinding(this.SetBinding(() => VM.LocationStreetName, () => AddressText.Text, BindingMode.TwoWay));
            AddBinding(this.SetBinding(() => VM.LocationAddress2, () => Address2Text.Text, BindingMode.TwoWay));
            AddBinding(this.SetBinding(() => VM.LocationSuiteNumber, () => SuiteNumberText.Text, BindingMode.TwoWay));
            AddBinding(this.SetBinding(() => VM.LocationCity, () => CityText.Text, BindingMode.TwoWay));
            AddBinding(this.SetBinding(() => VM.LocationState, () => StateText.Text, BindingMode.TwoWay));
            AddBinding(this.SetBinding(() => VM.LocationZip, () => ZipText.Text,BindingMode.TwoWay));

            AddBinding(this.SetBinding(() => VM.LocationIsNewConstruction, () => NewConstructionCheckBox.Checked, BindingMode.TwoWay));

            // The overlay and progress bar both follow ValidationInProgress through the
            // boolean-to-visibility converter.
            AddBinding(this.SetBinding(() => VM.ValidationInProgress, () => BusyBgFade.Visibility, BindingMode.Default).ConvertSourceToTarget(Common.Converters.BooleanToVisibilityConverter));
            AddBinding(this.SetBinding(() => VM.ValidationInProgress, () => BusyProgress.Visibility, BindingMode.Default).ConvertSourceToTarget(Common.Converters.BooleanToVisibilityConverter));
            // The verified card and the edit layout use opposite null converters on FoundLocation,
            // so the card and the editable fields swap places when a location is found or cleared.
            AddBinding(this.SetBinding(() => VM.FoundLocation, () => VerifiedLocationCard.Visibility, BindingMode.Default).ConvertSourceToTarget(Common.Converters.NullToGoneConverter));
            AddBinding(this.SetBinding(() => VM.FoundLocation, () => EditAddressLayout.Visibility, BindingMode.Default).ConvertSourceToTarget(Common.Converters.NullToVisibleConverter));

            VerifyAddressButton.SetOnClickListener(this);
            MyLocationButton.SetOnClickListener(this);
            // Undo runs ClearFoundLocationCommand through the command binding, so it never reaches
            // OnClick.
            VerifiedLocationUndoButton.SetCommand(VM.ClearFoundLocationCommand);

            SetStateInputsVisibility();
            // Fills the card when a location was already found before this view was built, because
            // the property-changed path only runs on later changes.
            InitVerifiedLocation();
        }

        /// <summary>
        /// Only the address-saved popup is handled, and it shows a "saved" toast. Marshalled to the UI
        /// thread because the view model may raise the event from a background thread.
        /// </summary>
        private void VM_StartShowPopup(object sender, PopupEventArgs e)
        {
            if (e.Target == PopupEventArgsTarget.AddressSavedPopup)
            {
                Activity.RunOnUiThread(() =>
                {
                    Toast.MakeText(Activity, VMStrings.Saved, ToastLength.Short).Show();
                });
            }
        }

        private void VM_PropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Handles only four property names; all others are ignored because the bindings cover
            // them.
            if (e.PropertyName == nameof(VM.LocationCountry))
            {
                if (CountrySpinner != null && !string.IsNullOrWhiteSpace(VM.LocationCountry))
                {
                    // Despite its name, count holds the list index. The selection moves only when
                    // it differs, and the spinner handlers also compare before writing, so a
                    // change bounces between spinner and view model at most once.
                    int count = VM.CountriesList.IndexOf(VM.LocationCountry);
                    if (CountrySpinner.SelectedItemPosition != count)
                    {
                        CountrySpinner.SetSelection(count);
                    }
                }
                // Runs for every country change, even a blank one, so the state inputs always
                // follow the current country.
                SetStateInputsVisibility();
            }
            else if (e.PropertyName == nameof(VM.LocationState))
            {
                if (StateSpinner != null && !string.IsNullOrWhiteSpace(VM.LocationState))
                {        
                    int count = VM.StatesList.IndexOf(VM.LocationState);
                    if (StateSpinner.SelectedItemPosition != count)
                    {
                        StateSpinner.SetSelection(count);
                    }
                }

            }
            else if (e.PropertyName == nameof(VM.FoundLocation))
            {
                // Only a non-null location refreshes the card; when cleared, the binding hides the
                // card and its old content stays.
                if (VM.FoundLocation != null)
                {
                    InitVerifiedLocation();
                }
            }
            else if (e.PropertyName == nameof(VM.SelectedSavedAddress))
            {
                if (VM.SelectedSavedAddress != null && SavedAddressesSpinner != null)
                {
                    int index = VM.SavedAddresses.IndexOf(VM.SelectedSavedAddress);
                    // Skips the selection when the address is not in the list, where IndexOf gives
                    // -1.
                    if (index >= 0 && index < VM.SavedAddresses.Count)
                    {
                        SavedAddressesSpinner.SetSelection(VM.SavedAddresses.IndexOf(VM.SelectedSavedAddress));
                    }
                }
            }
        }

        /// <summary>
        /// An ImageUri starting with "http", including "https", loads as a remote URI; any other
        /// non-empty value loads as a file path. The formatted address is set only when the whole
        /// chain is non-null, otherwise the previous text stays.
        /// </summary>
        private void InitVerifiedLocation()
        {
            if (VM.FoundLocation != null)
            {
                if (!string.IsNullOrEmpty(VM.FoundLocation.ImageUri))
                {
                    string uri = VM.FoundLocation.ImageUri;
                    if (uri.StartsWith("http"))
                    {
                        DroidHelpers.LoadImageUri(VerifiedLocationMapImage, Activity, Android.Net.Uri.Parse(uri));
                    }
                    else
                    {
                        DroidHelpers.LoadImageFilePath(VerifiedLocationMapImage, uri);
                    }
                }

                if (VM.FoundLocation.IsAddressVerified)
                {
                    VerifiedLocationAddressVerifiedText.Text = DialogStrings.Yes;
                }
                else
                {
                    VerifiedLocationAddressVerifiedText.Text = DialogStrings.No;
                }

                if (VM.FoundLocation?.Location?.Address?.FormattedAddress != null)
                {
                    VerifiedLocationAddressText.Text = VM.FoundLocation.Location.Address.FormattedAddress;
                }
            }
        }

        private void InitCountrySpinner(View view)
        {
            CountrySpinner = view.FindViewById<Spinner>(Resource.Id.country_spinner);

            // The list copy is used only to look up the saved country's index; the adapter is
            // built from CountryArrays.Names directly.
            List<string> collection = CountryArrays.Names.ToList();
            // The adapter is cached in a field and reused if the view is recreated while this
            // fragment instance lives.
            if (_countriesAdapter == null)
            {
                _countriesAdapter = new ArrayAdapter<string>(Activity,
                    global::Android.Resource.Layout.SimpleListItem1, CountryArrays.Names);
                _countriesAdapter.SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);
            }

            CountrySpinner.Adapter = _countriesAdapter;

            if (!string.IsNullOrEmpty(VM.LocationCountry))
            {
                int index = collection.IndexOf(VM.LocationCountry);
                CountrySpinner.SetSelection(index);
            }

            // Subscribed after the initial SetSelection call.
            CountrySpinner.ItemSelected += CountrySpinnerItemSelected;
        }

        private ArrayAdapter<string> _countriesAdapter;

        /// <summary>
        /// Exact, case-sensitive match on "United States": the state spinner and its label show and
        /// the free-text state field hides; any other country, null included, gives the reverse.
        /// </summary>
        private void SetStateInputsVisibility()
        {
            if (VM.LocationCountry == "United States")
            {
                StateLayout.Visibility = ViewStates.Gone;
                StateSpinner.Visibility = ViewStates.Visible;
                StateSpinnerLabel.Visibility = ViewStates.Visible;
            }
            else
            {
                StateLayout.Visibility = ViewStates.Visible;
                StateSpinner.Visibility = ViewStates.Gone;
                StateSpinnerLabel.Visibility = ViewStates.Gone;
            }
        }

        private void InitStateSpinner(View view)
        {
            StateSpinner = view.FindViewById<Spinner>(Resource.Id.state_spinner);
            // A copy of StatesList; the adapter and the index lookup use this copy, so later
            // changes to VM.StatesList do not alter it.
            List<string> collection = new List<string>(VM.StatesList);

            if (_statesAdapter == null)
            {
                _statesAdapter = new ArrayAdapter<string>(Activity,
                    global::Android.Resource.Layout.SimpleListItem1, collection);
                _statesAdapter.SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);
            }

            StateSpinner.Adapter = _statesAdapter;

            if (!string.IsNullOrEmpty(VM.LocationState))
            {
                int index = collection.IndexOf(VM.LocationState);
                StateSpinner.SetSelection(index);
            }

            StateSpinner.ItemSelected += StateSpinnerItemSelected;
        }

        private ArrayAdapter<string> _statesAdapter;
        private EditTextSingleButtonDialogFragment _saveAddressDialog;

        void CountrySpinnerItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Writes only when the text differs, so a selection set by VM_PropertyChanged does not
            // write the same value back.
            string spinnerText = ((Spinner)sender).GetItemAtPosition(e.Position).ToString();
            if (VM.LocationCountry != spinnerText)
            {
                VM.LocationCountry = ((Spinner)sender).GetItemAtPosition(e.Position).ToString();
            }
        }

        void StateSpinnerItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // The spinner writes the state only for "United States"; for other countries the
            // free-text StateText binding owns LocationState.
            if (VM.LocationCountry == "United States")
            {
                string spinnerText = ((Spinner)sender).GetItemAtPosition(e.Position).ToString();
                if (VM.LocationState != spinnerText)
                {
                    VM.LocationState = ((Spinner)sender).GetItemAtPosition(e.Position).ToString();
                }
            }
        }

        private void InitSavedAddressesSpinner(View view)
        {
            SavedAddressesSpinner = view.FindViewById<Spinner>(Resource.Id.saved_addresses_spinner);
            // The adapter comes from the view model's saved-address collection with
            // GetSavedAddressesAdapter building each row; SavedAddressesSpinnerItemSelected casts
            // it back to ObservableAdapter<UnitConvertedSavedAddress>.
            SavedAddressesSpinner.Adapter =
                VM.SavedAddresses.GetAdapter(GetSavedAddressesAdapter);

            if (VM.SelectedSavedAddress != null)
            {
                int index = VM.SavedAddresses.IndexOf(VM.SelectedSavedAddress);
                SavedAddressesSpinner.SetSelection(index);
            }

            SavedAddressesSpinner.ItemSelected += SavedAddressesSpinnerItemSelected;
        }

        /// <summary>
        /// Returns null when detached. Otherwise it inflates a fresh row on every call, ignoring
        /// the convertView passed in, and shows the address name.
        /// </summary>
        private View GetSavedAddressesAdapter(int position, DisplayableSavedAddress address, View convertView)
        {
            if (Activity == null) return null;

            convertView = Activity.LayoutInflater.Inflate(global::Android.Resource.Layout.SimpleListItem1, null);
            convertView.FindViewById<TextView>(global::Android.Resource.Id.Text1).Text = address.Name;
            return convertView;
        }

        private void SavedAddressesSpinnerItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Reads the item by position from the adapter's data source; a null entry is ignored,
            // so the view model keeps its previous selection.
            UnitConvertedSavedAddress savedAddress =
                ((ObservableAdapter<UnitConvertedSavedAddress>)((Spinner)sender).Adapter).DataSource[e.Position];

            if (savedAddress != null)
            {
                VM.SelectedSavedAddress = savedAddress;
            }
        }

        /// <summary>
        /// async void because the listener interface returns void; the click is routed by comparing
        /// view ids.
        /// </summary>
        public async void OnClick(View v)
        {
            if (v.Id == VerifyAddressButton.Id)
            {
                await OnVerifyAddressClickAsync();
            }
            else if (v.Id == MyLocationButton.Id)
            {
                await VM.GPSPopulateAddressAsync(true, true);
            }
        }

        private async Task OnVerifyAddressClickAsync()
        {
            await VM.VerifyLocationAddressAsync(keepGoing: true, logWarnings: true);
            // After the await the fragment may be detached or its state saved, and the fragment
            // manager does not allow popping the back stack after state is saved. When only the
            // state was saved and a location was found, _popOnResume makes OnResume pop instead.
            if (Activity == null || IsStateSaved)
            {
                // With the app in the background, a verified address leaves the screen once it
                // resumes.
                _popOnResume = Activity != null && VM.FoundLocation != null;
                return;
            }

            // Without a found location the screen stays so the user can correct the address; with
            // one, a toast confirms it and the screen is popped.
            if (VM.FoundLocation != null)
            {
                Activity.RunOnUiThread(() =>
                {
                    Toast.MakeText(Activity, VMStrings.AddressVerified, ToastLength.Short).Show();
                });

                ParentFragmentManager.PopBackStack();
            }
        }
    }
}

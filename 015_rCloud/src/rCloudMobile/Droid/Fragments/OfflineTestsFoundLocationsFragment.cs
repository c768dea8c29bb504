/*
 * Shows the address-lookup results for the selected manual-upload offline test and lets the user
 * pick a found location or edit the address and upload. OnCreateView finds the views, sets the
 * input hints, wires the click, property-change and messenger handlers, creates MvvmLight bindings
 * to the OfflineTests view model, attaches the recycler adapter, and then builds the layout once.
 * The layout switches between two modes. One is a list of found locations with a Clear button. The
 * other is an editable address form with Search Again and Upload. The layout is rebuilt after a
 * clear and whenever a FoundLocationsCollectionChangedMessage arrives. OnDestroyView detaches
 * bindings and handlers and raises Dismissed, and OnDestroy then disposes the view wrappers.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using rCloud;
using rCloudMobile.Droid.Adapters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.TextField;
using rCloud.Model;
using rCloud.StringClasses;
using rCloud.ViewModel;
using rCloudMobile.Droid.Common;
using ZennoLia;
using PelneVia;
using PeldaRel;
using Fragment = AndroidX.Fragment.App.Fragment;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace rCloudMobile.Droid.Fragments
{
    public class OfflineTestsFoundLocationsFragment : Fragment
    {
        /// <summary>
        /// Raised from OnDestroyView after bindings and handlers have been removed, so subscribers
        /// hear about it once the view is torn down.
        /// </summary>
        public event EventHandler Dismissed;

        private string _title;

        /// <summary>
        /// Re-entry guard for CreateFoundLocationsLayout. While it is set, VM_PropertyChanged
        /// forces the upload button to Gone instead of computing it, so the layout method's own
        /// visibility calculation decides.
        /// </summary>
        private bool _creatingLocationsLayout = false;

        /// <summary>
        /// True only for the length of ClearFoundLocationsClick. It stops a second clear from
        /// starting and makes VM_PropertyChanged hide the upload button during the clear.
        /// </summary>
        private bool _clearingFoundLocations = false;

        /// <summary>
        /// Every binding made in CreateViewBindings is kept here so RemoveViewBindings can detach
        /// them when the view is destroyed.
        /// </summary>
        private readonly List<GalaSoft.MvvmLight.Helpers.Binding> _bindings = new List<GalaSoft.MvvmLight.Helpers.Binding>();

        /// <summary>
        /// Replaced by SetupRecyclerViewAdapter each time the found-location list is shown.
        /// </summary>
        private FoundLocationAdapter _foundLocationsAdapter;

        /// <summary>
        /// Backing fields for the properties below, which act as one-way binding targets. Each
        /// setter stores the value and also rewrites its label.
        /// </summary>
        private int _buildingTypeId;
        private string _yearBuilt;
        private string _elevationAmount;
        private string _floorAreaAmount;
        private string _volumeAmount;

        /// <summary>
        /// The title is applied to the toolbar in OnCreateView.
        /// </summary>
        public OfflineTestsFoundLocationsFragment(string title) { _title = title; }

        /// <summary>
        /// The view model is looked up from the app-level locator on every access rather than
        /// stored in the fragment.
        /// </summary>
        public OfflineTestsViewModel VM { get { return App.Locator.OfflineTests; } }

        public OfflineTestStrings VMStrings { get { return App.AppStrings.OfflineTests; } }

        public TextView TestAddress { get; private set; }

        public TextView FoundLocationsText { get; private set; }

        public Button ClearButton { get; private set; }

        public Button SearchAgainButton { get; private set; }

        public Button UploadButton { get; private set; }

        public ProgressBar ProgressBar { get; private set; }

        public View BgFade { get; private set; }

        public Toolbar Toolbar { get; private set; }

        public RecyclerView FoundLocationsRecyclerView { get; private set; }

        public ScrollView NoLocationsScroller { get; private set; }

        public CheckBox NewConstructionCheck { get; private set; }
        public TextInputEditText AddressInput { get; private set; }
        public TextInputEditText Address2Input { get; private set; }
        public TextInputEditText SuiteInput { get; private set; }
        public TextInputEditText CityInput { get; private set; }
        public TextInputEditText StateInput { get; private set; }
        public TextInputEditText ZipInput { get; private set; }
        public TextInputEditText CountryInput { get; private set; }

        public TextView BuildingTypeText { get; private set; }
        public TextView YearBuiltText { get; private set; }
        public TextView ElevationText { get; private set; }
        public TextView FloorAreaText { get; private set; }
        public TextView VolumeText { get; private set; }

        /// <summary>
        /// Needs BuildingTypeText to be found already, so bindings must be created after the view
        /// lookups in OnCreateView. For example, a value of 2 shows the BuildingType label, ": ",
        /// and the Attached string.
        /// </summary>
        public int BuildingTypeId
        {
            get => _buildingTypeId;
            set
            {
                _buildingTypeId = value;
                var buildingTypeName = GetBuildingTypeName(value);
                BuildingTypeText.Text = VMStrings.BuildingType + ": " + buildingTypeName;
            }
        }
        /// <summary>
        /// The value is shown as given. A bound "1998" becomes the YearConstructed label followed
        /// by ": 1998".
        /// </summary>
        public string YearBuilt
        {
            get => _yearBuilt;
            set
            {
                _yearBuilt = value;
                YearBuiltText.Text = VMStrings.YearConstructed + ": " + value;
            }
        }
        /// <summary>
        /// The elevation, floor area and volume headers come from the view model, not from the
        /// static strings used for building type and year.
        /// </summary>
        public string ElevationAmount
        {
            get => _elevationAmount;
            set
            {
                _elevationAmount = value;
                ElevationText.Text = VM.ElevationHeaderText + ": " + value;
            }
        }
        public string FloorAreaAmount
        {
            get => _floorAreaAmount;
            set
            {
                _floorAreaAmount = value;
                FloorAreaText.Text = VM.FloorAreaHeaderText + ": " + value;
            }
        }
        public string VolumeAmount
        {
            get => _volumeAmount;
            set
            {
                _volumeAmount = value;
                VolumeText.Text = VM.VolumeHeaderText + ": " + value;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }


        /// <summary>
        /// The order matters. Views are found first because the handlers, bindings and layout code
        /// dereference them, and CreateFoundLocationsLayout runs last because it sets the
        /// visibility of every button and list.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager attaches the returned view
            // itself.
            var view = inflater.Inflate(Resource.Layout.fragment_offline_tests_found_locations, container, false);

            Toolbar = view.FindViewById<Toolbar>(Resource.Id.toolbar);
            Toolbar.Title = _title;
            // The back arrow's navigation click is handled by BackClick, which refuses to leave
            // during an upload.
            Toolbar.SetNavigationIcon(Resource.Drawable.i_arrow_back);

            TestAddress = view.FindViewById<TextView>(Resource.Id.test_address);
            FoundLocationsText = view.FindViewById<TextView>(Resource.Id.found_locations_text);

            FoundLocationsRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.found_locations_container);
            NoLocationsScroller = view.FindViewById<ScrollView>(Resource.Id.no_locations_scroller);
            ClearButton = view.FindViewById<Button>(Resource.Id.clear_found_locations_button);
            UploadButton = view.FindViewById<Button>(Resource.Id.upload_button);
            SearchAgainButton = view.FindViewById<Button>(Resource.Id.search_again_button);
            ProgressBar = view.FindViewById<ProgressBar>(Resource.Id.progress_bar);
            BgFade = view.FindViewById<View>(Resource.Id.bgFade);

            NewConstructionCheck = view.FindViewById<CheckBox>(Resource.Id.location_is_new_construction_check);

            AddressInput = view.FindViewById<TextInputEditText>(Resource.Id.address_input);
            // The using block disposes only the managed wrapper of the TextInputLayout once its
            // hint is set. An asterisk is appended to the Address, City, State, Zip and Country
            // hints but not to Address2 or Suite.
            using (var til = view.FindViewById<TextInputLayout>(Resource.Id.address_input_layout))
            {
                til.Hint = VMStrings.Address + "*";
            }
            Address2Input = view.FindViewById<TextInputEditText>(Resource.Id.address2_input);
            using (var til = view.FindViewById<TextInputLayout>(Resource.Id.address2_input_layout))
            {
                til.Hint = VMStrings.Address2;
            }
            SuiteInput = view.FindViewById<TextInputEditText>(Resource.Id.suite_input);
            using (var til = view.FindViewById<TextInputLayout>(Resource.Id.suite_input_layout))
            {
                til.Hint = VMStrings.SuiteNumber;
            }
            CityInput = view.FindViewById<TextInputEditText>(Resource.Id.city_input);
            using (var til = view.FindViewById<TextInputLayout>(Resource.Id.city_input_layout))
            {
                til.Hint = VMStrings.City + "*";
            }
            StateInput = view.FindViewById<TextInputEditText>(Resource.Id.state_input);
            using (var til = view.FindViewById<TextInputLayout>(Resource.Id.state_input_layout))
            {
                til.Hint = VMStrings.StateOrProvince + "*";
            }
            ZipInput = view.FindViewById<TextInputEditText>(Resource.Id.zip_input);
            using (var til = view.FindViewById<TextInputLayout>(Resource.Id.zip_input_layout))
            {
                til.Hint = VMStrings.ZipOrPostalCode + "*";
            }
            CountryInput = view.FindViewById<TextInputEditText>(Resource.Id.country_input);
            using (var til = view.FindViewById<TextInputLayout>(Resource.Id.country_input_layout))
            {
                til.Hint = VMStrings.Country + "*";
            }

            BuildingTypeText = view.FindViewById<TextView>(Resource.Id.building_type_text);
            YearBuiltText = view.FindViewById<TextView>(Resource.Id.year_built_text);
            ElevationText = view.FindViewById<TextView>(Resource.Id.elevation_text);
            FloorAreaText = view.FindViewById<TextView>(Resource.Id.floor_area_text);
            VolumeText = view.FindViewById<TextView>(Resource.Id.volume_text);

            // The handlers are attached before the bindings, so property changes raised while the
            // bindings first push values already reach VM_PropertyChanged.
            AddEventHandlers();

            CreateViewBindings();

            InitRecyclerView();

            CreateFoundLocationsLayout();

            return view;
        }

        private void InitRecyclerView()
        {
            var layoutManager = new LinearLayoutManager(Activity);

            FoundLocationsRecyclerView.SetLayoutManager(layoutManager);

            // The first adapter is built from the manual-upload test selected at the time the view
            // is created.
            SetupRecyclerViewAdapter(VM.SelectedManualUploadTest);
        }

        /// <summary>
        /// Each call creates a new adapter for the given test, with its accept callback routed to
        /// FoundLocationAcceptClick, and replaces any adapter the recycler already had.
        /// </summary>
        private void SetupRecyclerViewAdapter(LocalFanTest localFanTest)
        {
            _foundLocationsAdapter = new FoundLocationAdapter(Activity, localFanTest)
            {
                AcceptClick = FoundLocationAcceptClick
            };

            FoundLocationsRecyclerView.SetAdapter(_foundLocationsAdapter);
        }

        /// <summary>
        /// Undoes OnCreateView's wiring before the base call, so no binding or handler can touch
        /// views that are going away.
        /// </summary>
        public override void OnDestroyView()
        {
            RemoveViewBindings();
            RemoveEventHandlers();
            Dismissed?.Invoke(this, new EventArgs());
            base.OnDestroyView();
        }

        /// <summary>
        /// Runs after OnDestroyView in the fragment lifecycle, so the bindings and handlers are
        /// already gone when the wrappers are disposed.
        /// </summary>
        public override void OnDestroy()
        {
            DisposeViews();

            base.OnDestroy();
        }

        #region Create Views

        /// <summary>
        /// Default mode flows one way, from the view model to the view. TwoWay is used for the
        /// checkbox and the address inputs, so typed edits write back into the view model's
        /// Location properties. When a target is one of this fragment's own properties, its setter
        /// runs and refreshes the matching label.
        /// </summary>
        private void CreateViewBindings()
        {
            // The empty-string fallback is shown when the source path cannot be resolved, for
            // example when a link in the chain is null.
            _bindings.Add(
                this.SetBinding(() => VM.SelectedManualUploadTest.Test.TestLocation.DisplayAddress,
                    () => TestAddress.Text, BindingMode.Default, string.Empty));

            _bindings.Add(
                this.SetBinding(() => VM.AddressValidationResponse,
                    () => FoundLocationsText.Text, BindingMode.Default));

            _bindings.Add(this.SetBinding(() => VM.LocationIsNewConstruction,
                () => NewConstructionCheck.Checked, BindingMode.TwoWay));

            _bindings.Add(this.SetBinding(() => VM.LocationAddress1,
                () => AddressInput.Text, BindingMode.TwoWay));

            _bindings.Add(this.SetBinding(() => VM.LocationAddress2,
                () => Address2Input.Text, BindingMode.TwoWay));

            _bindings.Add(this.SetBinding(() => VM.LocationSuiteNumber,
                () => SuiteInput.Text, BindingMode.TwoWay));

            _bindings.Add(this.SetBinding(() => VM.LocationCity,
                () => CityInput.Text, BindingMode.TwoWay));

            _bindings.Add(this.SetBinding(() => VM.LocationState,
                () => StateInput.Text, BindingMode.TwoWay));

            _bindings.Add(this.SetBinding(() => VM.LocationZip,
                () => ZipInput.Text, BindingMode.TwoWay));

            _bindings.Add(this.SetBinding(() => VM.LocationCountry,
                () => CountryInput.Text, BindingMode.TwoWay));

            _bindings.Add(
                this.SetBinding(() => VM.LocationYearBuilt,
                    () => YearBuilt, BindingMode.Default));

            _bindings.Add(
                this.SetBinding(() => VM.LocationBuildingTypeID,
                    () => BuildingTypeId, BindingMode.Default));

            _bindings.Add(
                this.SetBinding(() => VM.LocationElevation,
                    () => ElevationAmount, BindingMode.Default));

            _bindings.Add(
                this.SetBinding(() => VM.LocationFloorArea,
                    () => FloorAreaAmount, BindingMode.Default));

            _bindings.Add(
                this.SetBinding(() => VM.LocationVolume,
                    () => VolumeAmount, BindingMode.Default));

            // With no mode given this uses MvvmLight's default one-way flow.
            _bindings.Add(
                this.SetBinding(() => VM.UploadEnabled,
                    () => UploadButton.Enabled));

            // The opposite converter disables Search Again while a lookup runs. A source value of
            // true gives Enabled set to false.
            _bindings.Add(
                this.SetBinding(() => VM.AddressLookupInProgress,
                    () => SearchAgainButton.Enabled).
                    ConvertSourceToTarget(Converters.BooleanToOppositeConverter));

            // IsBusy drives both the progress bar and the background fade overlay through the same
            // bool-to-visibility converter.
            _bindings.Add(
                this.SetBinding(() => VM.IsBusy,
                    () => ProgressBar.Visibility).
                    ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));

            _bindings.Add(
                this.SetBinding(() => VM.IsBusy,
                    () => BgFade.Visibility).
                    ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
        }

        #endregion

        #region Destroy Views

        private void RemoveViewBindings()
        {
            // The loop walks backwards so that removing element i never shifts an element that has
            // not been visited yet. Detach stops the binding from pushing further updates.
            for (var i = _bindings.Count - 1; i >= 0; i--)
            {
                _bindings[i].Detach();
                _bindings.Remove(_bindings[i]);
            }
        }

        /// <summary>
        /// Every subscription here has a matching removal in RemoveEventHandlers. The messenger
        /// registration is keyed on this fragment, so Unregister(this) drops it.
        /// </summary>
        private void AddEventHandlers()
        {
            ClearButton.Click += ClearFoundLocationsClick;

            SearchAgainButton.Click += SearchAgainClick;
            UploadButton.Click += UploadClick;

            Toolbar.NavigationClick += BackClick;

            VM.PropertyChanged += VM_PropertyChanged;

            // The message content is ignored. Any collection change triggers a layout rebuild.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<FoundLocationsCollectionChangedMessage>(
                this, _ => FoundLocationsCollectionChangedMessageReceived());
        }

        private void RemoveEventHandlers()
        {
            ClearButton.Click -= ClearFoundLocationsClick;

            SearchAgainButton.Click -= SearchAgainClick;
            UploadButton.Click -= UploadClick;

            Toolbar.NavigationClick -= BackClick;

            VM.PropertyChanged -= VM_PropertyChanged;

            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(this);
        }

        /// <summary>
        /// Only the managed wrappers are released here. The later fields use null-conditional
        /// calls.
        /// </summary>
        private void DisposeViews()
        {
            FoundLocationsRecyclerView.Dispose();
            TestAddress.Dispose();
            FoundLocationsText.Dispose();
            ClearButton.Dispose();
            SearchAgainButton.Dispose();
            UploadButton.Dispose();
            ProgressBar.Dispose();
            BgFade.Dispose();
            Toolbar.Dispose();
            NoLocationsScroller.Dispose();

            NewConstructionCheck?.Dispose();

            AddressInput?.Dispose();
            Address2Input?.Dispose();
            SuiteInput?.Dispose();
            CityInput?.Dispose();
            StateInput?.Dispose();
            ZipInput?.Dispose();
            CountryInput?.Dispose();

            ElevationText?.Dispose();
            BuildingTypeText?.Dispose();
            FloorAreaText?.Dispose();
            YearBuiltText?.Dispose();
            VolumeText?.Dispose();
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Only lookup state, upload enablement and validation affect the upload button. It is
        /// shown only when the address form is visible, no rebuild or clear is under way, no lookup
        /// is running, uploading is enabled and the data is validated. For example, if a lookup
        /// ends with UploadEnabled and IsDataValidated both true while the form is visible, the
        /// button becomes Visible. If any of these is false, or the list is showing, it becomes
        /// Gone.
        /// </summary>
        private void VM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(VM.AddressLookupInProgress) ||
                e.PropertyName == nameof(VM.UploadEnabled) ||
                e.PropertyName == nameof(VM.IsDataValidated))
            {
                ViewStates uploadVisibility;
                if (NoLocationsScroller.Visibility == ViewStates.Visible)
                {
                    if (_creatingLocationsLayout || _clearingFoundLocations)
                    {
                        uploadVisibility = ViewStates.Gone;
                    }
                    else
                    {
                        var uploadButtonVisible = !VM.AddressLookupInProgress && VM.UploadEnabled && VM.IsDataValidated;
                        uploadVisibility =
                            uploadButtonVisible ? ViewStates.Visible : ViewStates.Gone;
                    }
                }
                else
                {
                    uploadVisibility = ViewStates.Gone;
                }

                // Visibility is computed on the calling thread and only the assignment is posted
                // to the UI thread, so the handler works whichever thread raises PropertyChanged.
                Activity.RunOnUiThread(() =>
                {
                    UploadButton.Visibility = uploadVisibility;
                });
            }
        }

        /// <summary>
        /// The click is ignored while a lookup or an upload is running, so overlapping operations
        /// cannot start from repeated taps.
        /// </summary>
        private async void UploadClick(object sender, EventArgs e)
        {
            if (VM.AddressLookupInProgress ||
                VM.TestUploadInProgress)
            {
                return;
            }

            await TryUploadSelectedManualUploadTestAsync();
        }

        /// <summary>
        /// Leaving is blocked during an upload. Otherwise popping the back stack destroys this
        /// view, which runs OnDestroyView and raises Dismissed.
        /// </summary>
        private void BackClick(object sender, Toolbar.NavigationClickEventArgs e)
        {
            if (VM.TestUploadInProgress)
            {
                return;
            }

            ParentFragmentManager.PopBackStack();
        }

        /// <summary>
        /// Uses the same guard as UploadClick before starting a new address search through the view
        /// model.
        /// </summary>
        private async void SearchAgainClick(object sender, EventArgs e)
        {
            if (VM.AddressLookupInProgress ||
                VM.TestUploadInProgress)
            {
                return;
            }

            await VM.LocationAddressSearchAsync();
        }

        /// <summary>
        /// This is ignored while a clear, an upload or a lookup is in progress. It resets the
        /// selection and the response text, clears the test's found locations, and then rebuilds
        /// the layout from whatever the list holds afterwards.
        /// </summary>
        private void ClearFoundLocationsClick(object sender, EventArgs e)
        {
            if (_clearingFoundLocations ||
                VM.TestUploadInProgress ||
                VM.AddressLookupInProgress)
            {
                return;
            }

            _clearingFoundLocations = true;

            VM.SelectedFoundLocation = null;
            VM.AddressValidationResponse = "";

            VM.SelectedManualUploadTest?.ClearFoundLocations();

            CreateFoundLocationsLayout();

            _clearingFoundLocations = false;
        }

        #endregion


        /// <summary>
        /// With an empty found-location list this shows the address form, with Search Again visible
        /// and Clear hidden. With a non-empty list it shows the recycler, with Clear visible and
        /// Upload and Search Again hidden.
        /// </summary>
        private void CreateFoundLocationsLayout()
        {
            if (_creatingLocationsLayout)
            {
                return;
            }

            _creatingLocationsLayout = true;

            if (VM.SelectedManualUploadTest.FoundLocations.Count == 0)
            {
                ClearButton.Visibility = ViewStates.Gone;
                SearchAgainButton.Visibility = ViewStates.Visible;

                HideFoundLocationsView();
                ShowNoFoundLocationsView();

                // Validation runs before IsDataValidated is read, so the upload decision below
                // reflects the current form values. The rule matches the one in
                // VM_PropertyChanged.
                VM.ValidateDataFields();

                var uploadButtonVisible = !VM.AddressLookupInProgress && VM.UploadEnabled && VM.IsDataValidated;
                UploadButton.Visibility =
                    uploadButtonVisible ? ViewStates.Visible : ViewStates.Gone;
            }
            else
            {
                ClearButton.Visibility = ViewStates.Visible;
                // In list mode uploading happens through a location's accept button instead of
                // this button.
                UploadButton.Visibility = ViewStates.Gone;
                SearchAgainButton.Visibility = ViewStates.Gone;

                HideNoFoundLocationsView();
                ShowFoundLocationsView();
            }

            _creatingLocationsLayout = false;
        }

        #region Actions

        /// <summary>
        /// The fragment pops itself only when the view model reports a successful upload. Any
        /// exception from popping is ignored, so a failed navigation does not escape into the async
        /// void handlers that call this method.
        /// </summary>
        private async Task TryUploadSelectedManualUploadTestAsync()
        {
            if (await VM.UploadSelectedManualUploadTestAsync())
            {
                try
                {
                    ParentFragmentManager.PopBackStack();
                }
                catch
                {
                    // ignored
                }
            }
        }

        /// <summary>
        /// Maps a zero-based spinner position to a one-based building type id. Position 0 gives 1,
        /// which GetBuildingTypeName shows as StandAlone, and position 2 gives 3.
        /// </summary>
        private void BuildingTypeItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            VM.LocationBuildingTypeID = e.Position + 1;
        }

        #endregion

        #region View Handlers

        private void ShowNoFoundLocationsView()
        {
            NoLocationsScroller.Visibility = ViewStates.Visible;
        }

        private void HideNoFoundLocationsView()
        {
            NoLocationsScroller.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// When an adapter already exists it is rebuilt so it reflects the current test's list. The
        /// recycler then scrolls to the last item, so with 3 locations it scrolls to position 2.
        /// This is only called when the list is non-empty.
        /// </summary>
        private void ShowFoundLocationsView()
        {
            if (_foundLocationsAdapter != null)
            {
                SetupRecyclerViewAdapter(VM.SelectedManualUploadTest);
            }

            FoundLocationsRecyclerView.Visibility = ViewStates.Visible;

            var position = VM.SelectedManualUploadTest.FoundLocations.Count - 1;
            FoundLocationsRecyclerView.SmoothScrollToPosition(position);
        }

        private void HideFoundLocationsView()
        {
            FoundLocationsRecyclerView.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Positions outside the current list are ignored, which covers callbacks from a list that
        /// has since changed. If uploading is disabled nothing happens. Otherwise the chosen
        /// location is selected before the upload so the upload uses it.
        /// </summary>
        private async void FoundLocationAcceptClick(int position)
        {
            if (position >= 0 && position < VM.SelectedManualUploadTest.FoundLocations.Count)
            {
                if (!VM.UploadEnabled)
                {
                    return;
                }

                VM.SelectedFoundLocation = VM.SelectedManualUploadTest.FoundLocations[position];

                await TryUploadSelectedManualUploadTestAsync();
            }
        }

        /// <summary>
        /// The rebuild is posted to the UI thread because it changes view visibility.
        /// </summary>
        private void FoundLocationsCollectionChangedMessageReceived()
        {
            Activity.RunOnUiThread(CreateFoundLocationsLayout);
        }

        // ReSharper disable once UnusedMember.Local
        private CardView CreateFoundLocationCard(int index, FoundLocation foundLocation)
        {
            // Wraps an inflated list item in a new card. The item is tagged with its index, so
            // index 2 gives "foundlocationview_2".
            var card = new CardView(Activity);
            var viewTag = $"foundlocationview_{index}";

            var view = Activity.LayoutInflater.Inflate(Resource.Layout.add_test_list_item, card, false);
            view.Tag = viewTag;

            var imageView = view.FindViewById<ImageView>(Resource.Id.test_list_item_image);

            var addressView = view.FindViewById<TextView>(Resource.Id.address_text);
            var elevationValueView = view.FindViewById<TextView>(Resource.Id.elevation_text);
            var floorAreaValueView = view.FindViewById<TextView>(Resource.Id.floor_area_text);
            var volumeValueView = view.FindViewById<TextView>(Resource.Id.volume_text);
            var yearBuiltValueView = view.FindViewById<TextView>(Resource.Id.year_built_text);

            var acceptButton = view.FindViewById<Button>(Resource.Id.accept_button);

            var animSlideUpIn = AnimationUtils.LoadAnimation(Activity, Resource.Animation.slide_up_in);
            var animSlideUpOut = AnimationUtils.LoadAnimation(Activity, Resource.Animation.slide_up_out);

            if (imageView != null && !string.IsNullOrWhiteSpace(foundLocation?.ImageUri))
            {
                string imageUri = foundLocation.ImageUri;
                // A "http" prefix also matches "https" and is loaded as a URI. Any other non-blank
                // value is treated as a local file path.
                if (imageUri.StartsWith("http"))
                {
                    DroidHelpers.LoadImageUri(imageView, Activity, Android.Net.Uri.Parse(imageUri));
                }
                else
                {
                    DroidHelpers.LoadImageFilePath(imageView, imageUri);
                }
            }

            addressView.Text = AddressHelper.DisplayFullAddress(
                                                foundLocation.SuiteNumber,
                                                foundLocation.Location.Address.AddressLine,
                                                foundLocation.Address2,
                                                foundLocation.Location.Address.Locality,
                                                foundLocation.Location.Address.AdminDistrict,
                                                foundLocation.Location.Address.PostalCode,
                                                foundLocation.Location.Address.CountryRegion, false);

            // Only elevation has no fallback. The fields below use the found location's own value
            // when it is positive and otherwise fall back to the selected test's value.
            elevationValueView.Text = foundLocation.Elevation.ToString();

            // For example, a SquareFootage of 0 shows the test's SquareFootage instead.
            if (foundLocation.SquareFootage > 0)
            {
                floorAreaValueView.Text = foundLocation.SquareFootage.ToString();
            }
            else
            {
                floorAreaValueView.Text = VM.SelectedManualUploadTest.Test.SquareFootage.ToString();
            }

            if (foundLocation.Volume > 0)
            {
                volumeValueView.Text = foundLocation.Volume.ToString();
            }
            else
            {
                volumeValueView.Text = VM.SelectedManualUploadTest.Test.Volume.ToString();
            }

            if (foundLocation.YearBuilt > 0)
            {
                yearBuiltValueView.Text = foundLocation.YearBuilt.ToString();
            }
            else
            {
                yearBuiltValueView.Text = VM.SelectedManualUploadTest.Test.TestLocation.YearBuilt.ToString();
            }

            // The handler captures the found location itself rather than its index, then follows
            // the same gate and upload path as FoundLocationAcceptClick.
            acceptButton.Click += async (s, e) =>
            {
                if (!VM.UploadEnabled)
                {
                    return;
                }

                VM.SelectedFoundLocation = foundLocation;
                await TryUploadSelectedManualUploadTestAsync();
            };

            card.AddView(view);

            return card;
        }

        #endregion


        #region Helpers

        /// <summary>
        /// Ids 1 to 3 map to named building types. Any other id, including 0, shows the Unknown
        /// string.
        /// </summary>
        private string GetBuildingTypeName(int buildingTypeId)
        {
            switch (buildingTypeId)
            {
                case 1:
                    return App.AppStrings.TestLocation.StandAlone;
                case 2:
                    return App.AppStrings.TestLocation.Attached;
                case 3:
                    return App.AppStrings.TestLocation.MfgHome;
                default:
                    return App.AppStrings.FanTest.Unknown;
            }
        }

        #endregion
    }
}

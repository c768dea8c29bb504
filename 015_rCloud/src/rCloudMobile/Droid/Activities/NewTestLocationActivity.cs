/*
 * Shows the new-test-location page as a list of up to four rows (GPS, address, building,
 * conditions). Each row shows its first validation error or a summary, and tapping a row opens an
 * editor fragment. OnPostResume rebuilds the rows from the TestLocationViewModel and wires the
 * view-model and button events once, then refreshes row states. Refreshes are skipped until the
 * list reports that the view for its last row was added. Each editor is added over the content
 * with a back-stack entry, and its Dismissed event refreshes only its own row. On DM32X Android
 * the GPS row is left out, so list indexes sit one below the row constants.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using GalaSoft.MvvmLight.Views;
using rCloud;
using rCloudMobile.Droid.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Helpers;

namespace rCloudMobile.Droid.Activities
{
    /// <summary>
    /// The listed configuration changes are handled by the activity rather than by recreating it,
    /// so fields, the adapter and added fragments stay in place across rotation or keyboard
    /// changes.
    /// </summary>
    [Activity(Label = "NewTestLocationActivity", Theme = "@style/MyTheme.Base", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class NewTestLocationActivity : RcloudAppCompatActivity
    {
        #region Fields

        /// <summary>
        /// Row positions in the full list, GPS first. On DM32X Android there is no GPS row, so
        /// OnItemClick and RowIndex shift by one to translate between these constants and list
        /// indexes.
        /// </summary>
        private const int GPSPOS = 0;

        private const int ADDRESSPOS = 1;

        private const int BUILDINGPOS = 2;

        private const int CONDITIONSPOS = 3;

        /// <summary>
        /// Set on the first OnPostResume, so event wiring happens once per activity instance while
        /// the row list is rebuilt on every resume.
        /// </summary>
        private bool _initialized = false;

        /// <summary>
        /// False from each list rebuild until the RecyclerView adds the view for the last row;
        /// ValidateLocationItems does nothing while it is false.
        /// </summary>
        private bool _locationItemsLoaded = false;

        /// <summary>
        /// Replaced by a new adapter on each rebuild; the Validate methods update rows through it
        /// by list index.
        /// </summary>
        private ValidatedListItemAdapter _adapter;

        private List<ValidatedListItem> _validationItems;

        /// <summary>
        /// Each editor fragment is created on first tap and then kept, so a later tap re-adds the
        /// same instance; BackPressed checks these to decide whether back closes an editor.
        /// </summary>
        private TestLocationAddressFragment _addressFragment;

        private TestLocationBuildingFragment _buildingFragment;

        private TestLocationConditionsFragment _conditionsFragment;

        private TestLocationGPSFragment _gpsFragment;

        #endregion



        #region Properties

        /// <summary>
        /// Resolved through App.Locator on each access rather than cached in this activity.
        /// </summary>
        public rCloud.ViewModel.TestLocationViewModel VM => App.Locator.TestLocation;

		private rCloud.ViewModel.AutoTestViewModel AutoTestVM => App.Locator.AutoTest;


		public rCloud.StringClasses.TestLocationStrings VMStrings => App.AppStrings.TestLocation;

        /// <summary>
        /// Looked up once and cached, so the getter must not run before SetContentView. After
        /// DisposeAndNullifyViews clears the field, the next access looks the view up again.
        /// </summary>
        public RecyclerView LocationItems => _locationItems ?? (_locationItems = FindViewById<RecyclerView>(Resource.Id.locationItems));
        private RecyclerView _locationItems;

        public Button CancelButton => _cancelButton ?? (_cancelButton = FindViewById<Button>(Resource.Id.cancelButton));
        private Button _cancelButton;

        public Button NextButton => _nextButton ?? (_nextButton = FindViewById<Button>(Resource.Id.nextButton));
        private Button _nextButton;

        #endregion


        #region  Activity Events

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.NewTestLocationView);
            Title = VMStrings.NewTestLocation;
            // The managed toolbar wrapper is disposed once SetSupportActionBar has taken the
            // toolbar; the native view stays in the layout.
            using (var toolBar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar))
            {
                SetSupportActionBar(toolBar);
            }
           
            // A vertical linear layout manager; the list stays empty until
            // CreateLocationValidationItems sets an adapter.
            var layoutManager = new LinearLayoutManager(this);
            LocationItems.SetLayoutManager(layoutManager);

            App.TestActivityManager.TestLocationActivity = this;
        }

        /// <summary>
        /// Disposes each cached view wrapper and clears its field, so a later access finds the view
        /// afresh instead of reusing a disposed wrapper.
        /// </summary>
        protected override void DisposeAndNullifyViews()
        {
            LocationItems.Dispose();
            _locationItems = null;

            CancelButton.Dispose();
            _cancelButton = null;

            NextButton.Dispose();
            _nextButton = null;
        }

		protected override void OnPostResume()
		{
			base.OnPostResume();

			// Runs on every resume, before the _initialized check, so the rows show view-model
			// changes made while the page was not in front.
			CreateLocationValidationItems();

			// Handlers are attached only on the first resume; attaching them on each resume would
			// handle every popup and property change several times.
			if (!_initialized)
			{
				_initialized = true;

				VM.StartShowPopup += VM_StartShowPopup;

				VM.PropertyChanged += VM_PropertyChanged;

				NextButton.Click += (s, e) => { };

				// Next runs the view-model's GoToNextPageCommand through the MvvmLight SetCommand
				// binding.
				NextButton.SetCommand(VM.GoToNextPageCommand);

				CancelButton.Click += CancelClick;
			}

			// Notifies the view-model after the rows are rebuilt, then refreshes row states. That
			// refresh is skipped if the list has not yet reported its last row.
			VM.OnTestLocationViewLoaded();

			ValidateLocationItems();
		}

		/// <summary>
		/// Back closes whichever editor fragment is showing, checked in this order; only when none
		/// is visible does it return to the last template selection page, and only then may the
		/// page close.
		/// </summary>
		public override Task<bool> BackPressed()
		{
			if (_addressFragment?.IsVisible == true)
			{
				_addressFragment.GoBack();
			}
			else if (_buildingFragment?.IsVisible == true)
			{
				_buildingFragment.GoBack();
			}
			else if (_conditionsFragment?.IsVisible == true)
			{
				_conditionsFragment.GoBack();
			}
			else if (_gpsFragment?.IsVisible == true)
			{
				_gpsFragment.GoBack();
			}
			else
			{
				VM.GoToTemplateSelectionLastPageCommand.Execute(null);
				return base.BackPressed();
			}

			return Task.FromResult(false);
		}

		protected override void OnDestroy()
		{
			NextButton.Click -= (s, e) => { };
			CancelButton.Click -= CancelClick;

			VM.StartShowPopup -= VM_StartShowPopup;

			VM.PropertyChanged -= VM_PropertyChanged;

			// Detaches the handlers from the adapter and list of the most recent rebuild.
			_adapter.ItemClick -= OnItemClick;
			LocationItems.ChildViewAdded -= OnLocationItemsChildAdded;

			base.OnDestroy();
		}
		#endregion



		#region VM_EventHandlers

		private void VM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to OnlineLookupEnabled is handled, and it refreshes just the address
            // row from the current address errors.
            if(e.PropertyName == nameof(VM.OnlineLookupEnabled))
            {
                ValidateAddress();
            }
        }

        private void VM_StartShowPopup(object sender, rCloud.Common.PopupEventArgs e)
        {
            // Routes view-model popup requests: a saved address shows a short toast, and location
            // validation errors go to ShowValidationErrors. Other targets are ignored here.
            switch (e.Target)
            {
                case rCloud.Common.PopupEventArgsTarget.AddressSavedPopup:
                    ShowAddressSavedToast();
                    break;

                case rCloud.Common.PopupEventArgsTarget.LocationValidationErrors:
                    ShowValidationErrors(VM.ValidationErrors);
                    break;
            }
        }

        #endregion



        private void OnLocationItemsChildAdded(object sender, ViewGroup.ChildViewAddedEventArgs e)
        {
            // IndexOfChild gives the position among the attached child views. A match with the
            // last item index (3 with four rows, or 2 on DM32X with three) marks the list as
            // loaded.
            if (LocationItems.IndexOfChild(e.Child) == _validationItems.Count - 1)
            {
                _locationItemsLoaded = true;
            }
        }

        private void CancelClick(object sender, EventArgs e)
        {
            // The cancel dialog is awaited inside the UI-thread action; the click handler itself
            // returns without waiting.
            RunOnUiThread(async () =>
            {
                await TestDataManager.ShowCancelAutoTestDialogAsync();
            });
        }

        private void OnItemClick(object sender, AdapterPositionEventArgs e)
        {
            // Converts the list index back to a row constant. On DM32X the first row is the
            // address, so index 0 becomes 1 and opens the address editor. Unmatched values do
            // nothing.
            switch (App.IsDM32XAndroid ? e.Position + 1 : e.Position)
            {
                case GPSPOS:
                    ShowGPSUI();
                    break;
                case ADDRESSPOS:
                    ShowAddressUI();
                    break;
                case BUILDINGPOS:
                    ShowBuildingUI();
                    break;
                case CONDITIONSPOS:
                    ShowConditionsUI();
                    break;
            }
        }

        private void AddressFragment_Dismissed(object sender, DialogEventArgs e)
        {
            // Unsubscribes so that the next ShowAddressUI, which subscribes again, leaves a single
            // handler; then the address row is refreshed.
            var addressFragment = (TestLocationAddressFragment)sender;
            if (addressFragment != null)
            {
                addressFragment.Dismissed -= AddressFragment_Dismissed;
            }

            ValidateAddress();
        }

        private void BuildingFragment_Dismissed(object sender, DialogEventArgs e)
        {
            // Same pattern as the address editor: drop this handler, then refresh only the
            // building row.
            var buildingFragment = (TestLocationBuildingFragment)sender;
            if (buildingFragment != null)
            {
                buildingFragment.Dismissed -= BuildingFragment_Dismissed;
            }

            ValidateBuilding();
        }

        private void ConditionsFragment_Dismissed(object sender, DialogEventArgs e)
        {
            var ConditionsFragment = (TestLocationConditionsFragment)sender;
            if (ConditionsFragment != null)
            {
                ConditionsFragment.Dismissed -= ConditionsFragment_Dismissed;
            }

            ValidateConditions();
        }

        private void GPSFragment_Dismissed(object sender, DialogEventArgs e)
        {
            // Same pattern: drop this handler, then refresh only the GPS row.
            var gpsFragment = (TestLocationGPSFragment)sender;
            if (gpsFragment != null)
            {
                gpsFragment.Dismissed -= GPSFragment_Dismissed;
            }

            ValidateGPS();
        }

        private void CreateLocationValidationItems()
        {
            // Cleared first, so refreshes wait until the new adapter's last row view has been
            // added.
            _locationItemsLoaded = false;

            // Recomputes every error list before the row texts below read them.
            VM.ValidateData();

            // Each row shows its first error when it has any, else a summary; for the address the
            // summary is the formatted address.
            var addressValidation = VM.AddressValidationErrors.Any() ? VM.AddressValidationErrors[0] : VM.FormattedAddress;

            var buildingValidation = "";

            // Building summary: with no envelope surface area, the six-value text of elevation,
            // floor area and volume with units is used; when one is set, the seven-value text adds
            // the envelope area.
            if (VM.BuildingValidationErrors.Any())
            {
                buildingValidation = VM.BuildingValidationErrors[0];
            }
            else if (string.IsNullOrWhiteSpace(VM.LocationEnvelopeSurfaceArea))
            {
                buildingValidation = App.AppStrings.TestLocation.SixParameter.ElevationNUnitsAreaNUnitsVolumeNUnits(VM.LocationElevation, rCloud.DataManagement.UnitsManager.CurrentUnitSet.LinearUnit.Display, VM.LocationFloorArea, rCloud.DataManagement.UnitsManager.CurrentUnitSet.SquareInputUnit.Display, VM.LocationVolume, rCloud.DataManagement.UnitsManager.CurrentUnitSet.CubicUnit.Display);
            }
            else
            {
                buildingValidation = App.AppStrings.TestLocation.SevenParameter.ElevationNUnitsAreaNUnitsEnvelopeAreaNUnitsVolumeNUnits(VM.LocationElevation, rCloud.DataManagement.UnitsManager.CurrentUnitSet.LinearUnit.Display, VM.LocationFloorArea, rCloud.DataManagement.UnitsManager.CurrentUnitSet.SquareInputUnit.Display, VM.LocationVolume, rCloud.DataManagement.UnitsManager.CurrentUnitSet.CubicUnit.Display, VM.LocationEnvelopeSurfaceArea);
            }

            var conditionsValidation = VM.ConditionsValidationErrors.Any() ? VM.ConditionsValidationErrors[0] : VMStrings.ThreeParameter.IndoorNTemperatureUnitsOutdoorMTemperatureUnits(VM.LocationIndoorTemp, VM.LocationOutdoorTemp, rCloud.DataManagement.UnitsManager.CurrentUnitSet.TemperatureUnit.Display);

            var vpDist = "";
            // A positive verified distance plus a known accuracy gives a distance ± accuracy line
            // in the linear unit, for example distance 12 and accuracy 5. Otherwise the plain
            // verified text is used.
            if (VM.ValidatedPositionVerifiedLocationDistance > 0 && VM.ValidatedPosition?.Accuracy != null)
            {
                vpDist = VMStrings.ThreeParameter.VerifiedDistFromAddressPlusMinusAccuracyLinearUnits(VM.ValidatedPositionVerifiedLocationDistance.ToString(), VM.ValidatedPosition.Accuracy.ToString(), rCloud.DataManagement.UnitsManager.CurrentUnitSet.LinearUnit.Display);
            }
            else
            {
                vpDist = VMStrings.TesterLocationVerified;
            }

            var gpsValidation = "";
            bool gpsValid = true;
            // GPS row state: any GPS error marks it invalid with the first error. Without errors,
            // a started auto test shows that the location can no longer be saved, and the row
            // counts as valid only when a validated position exists.
            if (VM.GpsValidationErrors.Any())
            {
                gpsValidation = VM.GpsValidationErrors[0];
                gpsValid = false;
            }
            else
            {
                gpsValidation = AutoTestVM.AutoTestStarted ? VMStrings.UnableToSaveLocationAfterTestStart : VM.ValidatedPosition == null ? VMStrings.TesterLocationNotVerified : vpDist;
                gpsValid = VM.ValidatedPosition != null;
            }

            _validationItems = new List<ValidatedListItem>();
            // The GPS row is inserted only off DM32X Android, which is why the other rows sit one
            // index lower there.
            if(!App.IsDM32XAndroid)
            {
                _validationItems.Insert(0, new ValidatedListItem(VMStrings.GPS, Resource.Drawable.gps, gpsValidation, gpsValid));
            }
            
            _validationItems.Add(new ValidatedListItem(VMStrings.Address, Resource.Drawable.address, addressValidation, !VM.AddressValidationErrors.Any()));
            _validationItems.Add(new ValidatedListItem(VMStrings.Building, Resource.Drawable.building, buildingValidation, !VM.BuildingValidationErrors.Any()));
            _validationItems.Add(new ValidatedListItem(VMStrings.Conditions, Resource.Drawable.home_thermometer, conditionsValidation, !VM.ConditionsValidationErrors.Any()));

            // A new adapter per rebuild; ItemClick is attached to it here and detached in
            // OnDestroy.
            _adapter = new ValidatedListItemAdapter(this, _validationItems);
            _adapter.ItemClick += OnItemClick;
            LocationItems.SetAdapter(_adapter);

            // Watches the list's added child views so OnLocationItemsChildAdded can set
            // _locationItemsLoaded when the last row appears.
            LocationItems.ChildViewAdded += OnLocationItemsChildAdded;
        }

        private void ValidateLocationItems()
        {
            // Rows are updated by index through the adapter, so nothing is done until the last row
            // view has been added since the last rebuild.
            if (!_locationItemsLoaded)
            {
                return;
            }

            // The error lists are recomputed first because each Validate method below only reads
            // them.
            VM.ValidateData();

            ValidateAddress();
            ValidateBuilding();
            ValidateConditions();
            ValidateGPS();
        }

        private void ShowAddressUI()
        {
            // Returns if the editor is already attached or visible, or if a fragment is registered
            // under its tag, so repeated taps do not add a second copy.
            if (_addressFragment?.IsAdded == true || _addressFragment?.IsVisible == true || SupportFragmentManager.FindFragmentByTag("addressFragment") != null)
            {
                return;
            }

            if (_addressFragment == null)
            {
                _addressFragment = new TestLocationAddressFragment();
            }

            // Subscribed on each show; the Dismissed handler removes it again.
            _addressFragment.Dismissed += AddressFragment_Dismissed;

            try
            {
                // Added over the whole content area with a back-stack entry, so system back pops
                // the editor. A failed commit is only logged, and the row stays as it was.
                SupportFragmentManager.BeginTransaction()
                            .Add(Android.Resource.Id.Content, _addressFragment, "addressFragment")
                            .AddToBackStack("address")
                            .Commit();
            }
            catch (Exception e)
            {
                App.LogDebugMessage(this.LocalClassName + $".ShowAddressUI() Error adding TestLocationAddressFragment - {e.Message}");
            }

        }

        private void ShowBuildingUI()
        {
            // Same guard and add sequence as ShowAddressUI, using the building tag and back-stack
            // name.
            if (_buildingFragment?.IsAdded == true || _buildingFragment?.IsVisible == true || SupportFragmentManager.FindFragmentByTag("buildingFragment") != null)
            {
                return;
            }

            if (_buildingFragment == null)
            {
                _buildingFragment = new TestLocationBuildingFragment();
            }

            _buildingFragment.Dismissed += BuildingFragment_Dismissed;

            try
            {
                SupportFragmentManager.BeginTransaction()
                            .Add(Android.Resource.Id.Content, _buildingFragment, "buildingFragment")
                            .AddToBackStack("building")
                            .Commit();
            }
            catch (Exception e)
            {
                App.LogDebugMessage(this.LocalClassName + $".ShowBuildingUI() Error adding TestLocationBuildingFragment - {e.Message}");
            }
        }

        private void ShowConditionsUI()
        {
            // Same guard and add sequence as ShowAddressUI, using the conditions tag and
            // back-stack name.
            if (_conditionsFragment?.IsAdded == true || _conditionsFragment?.IsVisible == true || SupportFragmentManager.FindFragmentByTag("conditionsFragment") != null)
            {
                return;
            }

            if (_conditionsFragment == null)
            {
                _conditionsFragment = new TestLocationConditionsFragment();
            }

            _conditionsFragment.Dismissed += ConditionsFragment_Dismissed;

            try
            {
                SupportFragmentManager.BeginTransaction()
                            .Add(Android.Resource.Id.Content, _conditionsFragment, "conditionsFragment")
                            .AddToBackStack("conditions")
                            .Commit();
            }
            catch (Exception e)
            {
                App.LogDebugMessage(this.LocalClassName + $".ShowConditionsUI() Error adding TestLocationConditionsFragment - {e.Message}");
            }

        }

        private void ShowGPSUI()
        {
            // DM32X Android has no GPS row, so the GPS editor is never shown there.
            if (App.IsDM32XAndroid || _gpsFragment?.IsAdded == true || _gpsFragment?.IsVisible == true || SupportFragmentManager.FindFragmentByTag("gpsFragment") != null)
            {
                return;
            }

            if (_gpsFragment == null)
            {
                _gpsFragment = new TestLocationGPSFragment();
            }

            if (_gpsFragment.IsAdded || _gpsFragment.IsVisible)
            {
                return;
            }

            _gpsFragment.Dismissed += GPSFragment_Dismissed;

            try
            {
                SupportFragmentManager.BeginTransaction()
                            .Add(Android.Resource.Id.Content, _gpsFragment, "gpsFragment")
                            .AddToBackStack("new_gps")
                            .Commit();
            }
            catch (Exception e)
            {
                App.LogDebugMessage(this.LocalClassName + $".ShowGPSUI() Error adding TestLocationGPSFragment - {e.Message}");
            }

        }


        /// <summary>
        /// Maps a row position constant to its list index; DM32X Android devices have no GPS row.
        /// </summary>
        private int RowIndex(int position)
        {
            return App.IsDM32XAndroid ? position - 1 : position;
        }

        private void ShowAddressExistsToast()
        {
            RunOnUiThread(() =>
            {
                Toast.MakeText(this, VMStrings.AddressAlreadySaved, ToastLength.Short).Show();
            });
        }

        /// <summary>
        /// Posted with RunOnUiThread, so it can be called from the view-model popup handler.
        /// </summary>
        private void ShowAddressSavedToast()
        {
            RunOnUiThread(() =>
            {
                Toast.MakeText(this, VMStrings.Saved, ToastLength.Short).Show();
            });
        }

        private void ValidateAddress()
        {
            // Marks the address row at its list index from RowIndex: invalid with the first error,
            // or valid with the formatted address.
            if (VM.AddressValidationErrors.Any())
            {
                _adapter.SetItemInvalidated(RowIndex(ADDRESSPOS), VM.AddressValidationErrors[0]);
            }
            else
            {
                _adapter.SetItemValidated(RowIndex(ADDRESSPOS), VM.FormattedAddress);
            }
        }

        private void ValidateBuilding()
        {
            if (VM.BuildingValidationErrors.Any())
            {
                _adapter.SetItemInvalidated(RowIndex(BUILDINGPOS), VM.BuildingValidationErrors[0]);
            }
            else
            {
                // A valid building row shows elevation, floor area and volume with the current
                // unit set's display units.
                _adapter.SetItemValidated(RowIndex(BUILDINGPOS), VMStrings.SixParameter.ElevationNUnitsAreaNUnitsVolumeNUnits(VM.LocationElevation, rCloud.DataManagement.UnitsManager.CurrentUnitSet.LinearUnit.Display, VM.LocationFloorArea, rCloud.DataManagement.UnitsManager.CurrentUnitSet.SquareInputUnit.Display, VM.LocationVolume, rCloud.DataManagement.UnitsManager.CurrentUnitSet.CubicUnit.Display));
            }
        }

        private void ValidateConditions()
        {
            if (VM.ConditionsValidationErrors.Any())
            {
                _adapter.SetItemInvalidated(RowIndex(CONDITIONSPOS), VM.ConditionsValidationErrors[0]);
            }
            else
            {
                _adapter.SetItemValidated(RowIndex(CONDITIONSPOS), VMStrings.ThreeParameter.IndoorNTemperatureUnitsOutdoorMTemperatureUnits(VM.LocationIndoorTemp, VM.LocationOutdoorTemp, rCloud.DataManagement.UnitsManager.CurrentUnitSet.TemperatureUnit.Display));
            }
        }

        private void ValidateGPS()
        {
            // Returns at once on DM32X Android, where no GPS row exists; this is why GPSPOS is
            // used below without RowIndex.
            if (App.IsDM32XAndroid)
            {
                return;
            }

            // A started auto test marks the GPS row invalid, whatever the position or errors.
            if (AutoTestVM.AutoTestStarted)
            {
                _adapter.SetItemInvalidated(GPSPOS, VMStrings.UnableToSaveLocationAfterTestStart);
            }
            else
            {
                var vpDist = "";
                if (VM.ValidatedPositionVerifiedLocationDistance > 0 && VM.ValidatedPosition?.Accuracy != null)
                {
                    vpDist = VMStrings.ThreeParameter.VerifiedDistFromAddressPlusMinusAccuracyLinearUnits(VM.ValidatedPositionVerifiedLocationDistance.ToString(), VM.ValidatedPosition.Accuracy.ToString(), rCloud.DataManagement.UnitsManager.CurrentUnitSet.LinearUnit.Display);
                }
                else
                {
                    vpDist = VMStrings.TesterLocationVerified;
                }

                var gpsValidation = "";
                bool gpsValid = true;
                if (VM.GpsValidationErrors.Any())
                {
                    gpsValidation = VM.GpsValidationErrors[0];
                    gpsValid = false;
                }
                else
                {
                    gpsValidation = AutoTestVM.AutoTestStarted ? VMStrings.UnableToSaveLocationAfterTestStart : VM.ValidatedPosition == null ? VMStrings.TesterLocationNotVerified : vpDist;
                    gpsValid = VM.ValidatedPosition != null;
                }

                // Same outcome as in CreateLocationValidationItems: the row is valid only with no
                // GPS errors and a validated position.
                if (!gpsValid)
                {
                    _adapter.SetItemInvalidated(GPSPOS, gpsValidation);
                }
                else
                {
                    _adapter.SetItemValidated(GPSPOS, gpsValidation);
                }
            }
        }
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;

using GalaSoft.MvvmLight.Helpers;

using rCloud;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.ViewModel;

using rCloudMobile.Droid.Common;

namespace rCloudMobile.Droid.Activities
{
	/// <summary>
	/// Orientation, keyboard and screen-size changes do not recreate the activity, so fields set in
	/// OnCreate, including _adapter and the fragment references, survive rotation.
	/// </summary>
	[Activity(Label = "PreloadLocationActivity", Theme = "@style/MyTheme.Base", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
	public class PreloadLocationActivity : RcloudAppCompatActivity
	{
		#region Fields

		/// <summary>
		/// OnPostResume runs on every resume; this flag makes the VM and button handlers attach
		/// only once per activity instance.
		/// </summary>
		private bool _initialized = false;

		// Items for Location Details list
		readonly List<ValidatedListItem> _validationItems = new List<ValidatedListItem>();

		/// <summary>
		/// Stays false while the list is being rebuilt. It becomes true only when the last row view
		/// is attached, so ValidateLocationItems never updates rows that have no view yet.
		/// </summary>
		private bool _locationItemsLoaded = false;

		private ValidatedListItemAdapter _adapter;

		private TestLocationConditionsFragment _conditionsFragment;
		private TestLocationGPSFragment _gpsFragment;

		/// <summary>
		/// These are both adapter positions and click positions in OnItemClick. They must match the
		/// order in which CreateLocationValidationItems inserts the rows.
		/// </summary>
		private const int GPSINDEX = 0;
		private const int CONDITIONSINDEX = 1;

		#endregion

		#region Properties & Variables

		/// <summary>
		/// The view models come from the shared locator, so their state outlives this activity
		/// instance.
		/// </summary>
		public TestLocationViewModel VM => App.Locator.TestLocation;
		private AutoTestViewModel AutoTestVM => App.Locator.AutoTest;

		public rCloud.StringClasses.TestLocationStrings VMStrings => App.AppStrings.TestLocation;

		private RecyclerView _locationItems;
		public RecyclerView LocationItems => _locationItems ?? (_locationItems = FindViewById<RecyclerView>(Resource.Id.locationItems));

		private Button _cancelButton;
		public Button CancelButton => _cancelButton ?? (_cancelButton = FindViewById<Button>(Resource.Id.btnCancel));

		private Button _nextButton;
		public Button NextButton => _nextButton ?? (_nextButton = FindViewById<Button>(Resource.Id.btnNext));

		private ImageView _mapImageView;
		public ImageView MapImageView => _mapImageView ?? (_mapImageView = FindViewById<ImageView>(Resource.Id.imgMapImage));

		#endregion

		#region Activity overrides
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.PreloadLocation);
			using (var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar))
			{
				SetSupportActionBar(toolbar);
			}

			SetLocationDetails();

			if (_adapter == null)
			{
				_adapter = new ValidatedListItemAdapter(this, _validationItems);
				_adapter.ItemClick += OnItemClick;
			}

			var layoutManager = new Common.NonScrollingLinearLayoutManager(this);
			LocationItems.SetAdapter(_adapter);
			LocationItems.SetLayoutManager(layoutManager);
			LocationItems.ChildViewAdded += OnLocationItemsChildAdded;

			// Registers this instance with the shared test activity manager so other code can
			// reach the current location screen.
			App.TestActivityManager.TestLocationActivity = this;
		}

		protected override void DisposeAndNullifyViews()
		{
			// Each view is disposed and its field nulled, so the lazy getter looks it up again
			// with FindViewById if it is used afterwards.
			LocationItems.Dispose(); _locationItems = null;
			CancelButton.Dispose(); _cancelButton = null;
			NextButton.Dispose(); _nextButton = null;
			MapImageView.Dispose(); _mapImageView = null;
		}

		protected override void OnResume()
		{
			base.OnResume();

			// Force list to renumber itself
			CreateLocationValidationItems();
		}

		protected override void OnPostResume()
		{
			base.OnPostResume();

			if (!_initialized)
			{
				_initialized = true;
				// Set up event handlers for VM
				VM.StartShowPopup += VM_StartShowPopup;
				NextButton.Click += delegate { };
				CancelButton.Click += CancelClicked;
				NextButton.SetCommand(VM.GoToNextPageCommand);
			}

			//// Re-validate the validation items collection
			ValidateLocationItems();
		}

		/// <summary>
		/// Only the visible sub-screen handles Back, and the conditions screen is checked first.
		/// When neither is visible, Back returns to the last template selection page, and only then
		/// may the page close.
		/// </summary>
		public override Task<bool> BackPressed()
		{
			if (_conditionsFragment?.IsVisible == true)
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
				return Task.FromResult(true);
			}

			return Task.FromResult(false);
		}

		protected override void OnDestroy()
		{
			RemoveHandlers();
			base.OnDestroy();
		}
		#endregion

		#region Methods

		private void RemoveHandlers()
		{
			// Remove event handlers for this activity
			_adapter.ItemClick -= OnItemClick;
			VM.StartShowPopup -= VM_StartShowPopup;
			NextButton.Click -= delegate { };
			CancelButton.Click -= CancelClicked;
			LocationItems.ChildViewAdded -= OnLocationItemsChildAdded;

			// Remove event handlers for fragments
			if (_conditionsFragment != null)
			{ _conditionsFragment.Dismissed -= ConditionsFragment_Dismissed; }

			if (_gpsFragment != null)
			{ _gpsFragment.Dismissed -= GpsFragment_Dismissed; }
		}

		private void CancelClicked(object sender, EventArgs e)
		{
			// We need to run this on the UI thread since it's
			// possible we were lifted here after an external launcher
			// app experience.  It's also entirely possible we were launched
			// here after an autotest was started from this device.
			RunOnUiThread(async () => await TestDataManager.ShowCancelAutoTestDialogAsync());
		}

		private void VM_StartShowPopup(object sender, PopupEventArgs e)
		{
			if (e.Target == PopupEventArgsTarget.PreloadLocationValidationErrors)
			{
				ShowValidationErrors(VM.ValidationErrors);
			}
		}

		private void SetLocationDetails()
		{
			// With no preloaded location, the title and labels keep whatever the layout provides.
			if (VM.PreloadedLocation == null)
			{ return; }

			Title = VM.PreloadedLocation.Address1;

			// A blank image URI leaves the map image unchanged rather than parsing an empty URI.
			if (MapImageView != null && !string.IsNullOrWhiteSpace(VM.LocationImageUri))
			{
				var imageUri = Android.Net.Uri.Parse(VM.LocationImageUri);
				DroidHelpers.LoadImageUri(MapImageView, this, imageUri);
			}

			// Each using block disposes only the managed TextView wrapper; the text set on the
			// view remains.
			using (var tvAddress = FindViewById<TextView>(Resource.Id.lblAddress))
			{ tvAddress.Text = VM.PreloadedLocation.DisplayAddress; }

			using (var tvElevation = FindViewById<TextView>(Resource.Id.lblElevation))
			{ tvElevation.Text = VMStrings.OneParameter.ElevationUnits(UnitsManager.CurrentUnitSet.LinearUnit.Display) + ": " + VM.LocationElevation; }

			using (var tvBldgType = FindViewById<TextView>(Resource.Id.lblBuildingType))
			{ tvBldgType.Text = VMStrings.BuildingType + ": " + VM.LocationBuildingType; }

			using (var tvFloorArea = FindViewById<TextView>(Resource.Id.lblFloorArea))
			{ tvFloorArea.Text = VMStrings.OneParameter.FloorAreaUnits(UnitsManager.CurrentUnitSet.SquareInputUnit.Display) + ": " + VM.LocationFloorArea; }

			using (var tvYearBuilt = FindViewById<TextView>(Resource.Id.lblYrConstructed))
			{ tvYearBuilt.Text = VMStrings.YearConstructed + ": " + VM.LocationYearBuilt; }

			using (var tvVolume = FindViewById<TextView>(Resource.Id.lblVolume))
			{ tvVolume.Text = VMStrings.OneParameter.VolumeUnits(UnitsManager.CurrentUnitSet.CubicUnit.Display) + ": " + VM.LocationVolume; }

			using (var tvEnvelop = FindViewById<TextView>(Resource.Id.lblEnvelopArea))
			{ tvEnvelop.Text = VMStrings.OneParameter.EnvelopeAreaUnits(UnitsManager.CurrentUnitSet.SquareInputUnit.Display) + ": " + VM.LocationEnvelopeSurfaceArea; }
		}

		private void CreateLocationValidationItems()
		{
			// The list is about to be rebuilt, so validation waits until the new last row is
			// attached again.
			_locationItemsLoaded = false;

			VM.ValidateData();

			// When a section has errors, the row shows only the first error instead of the summary
			// text.
			string address = VM.AddressValidationErrors.Any() ? VM.AddressValidationErrors[0] : VM.FormattedAddress; 
			string building = VM.BuildingValidationErrors.Any() ? VM.BuildingValidationErrors[0] : VMStrings.SixParameter.ElevationNUnitsAreaNUnitsVolumeNUnits(VM.LocationElevation, UnitsManager.CurrentUnitSet.LinearUnit.Display, VM.LocationFloorArea, UnitsManager.CurrentUnitSet.SquareInputUnit.Display, VM.LocationVolume, UnitsManager.CurrentUnitSet.CubicUnit.Display);
			string conditions = VM.ConditionsValidationErrors.Any() ? VM.ConditionsValidationErrors[0] : VMStrings.ThreeParameter.IndoorNTemperatureUnitsOutdoorMTemperatureUnits(VM.LocationIndoorTemp, VM.LocationOutdoorTemp, UnitsManager.CurrentUnitSet.TemperatureUnit.Display);
			// The distance-and-accuracy text is used only when the distance is positive and an
			// accuracy value exists. Otherwise the plain "verified" text is used.
			string verified = (VM.ValidatedPositionVerifiedLocationDistance > 0) && (VM.ValidatedPosition?.Accuracy != null)
				? VMStrings.ThreeParameter.VerifiedDistFromAddressPlusMinusAccuracyLinearUnits(VM.ValidatedPositionVerifiedLocationDistance.ToString(), VM.ValidatedPosition.Accuracy.ToString(), UnitsManager.CurrentUnitSet.LinearUnit.Display)
				: VMStrings.TesterLocationVerified;
			string gps = "";
			var gpsIsValidated = true;

			if (VM.GpsValidationErrors.Any())
			{
				gps = VM.GpsValidationErrors[0];
				gpsIsValidated = false;
			}
			else
			{
				// A started autotest takes precedence over any position, since the location can no
				// longer be saved. Without a validated position, the row reads "not verified".
				gps = AutoTestVM.AutoTestStarted ? VMStrings.UnableToSaveLocationAfterTestStart : VM.ValidatedPosition == null ? VMStrings.TesterLocationNotVerified : verified;
				// Marked valid whenever a position exists, even when the shown text is the "test
				// started" message.
				gpsIsValidated = VM.ValidatedPosition != null;
			}

			_validationItems.Clear();

			// If this is not a DM32X we need to show the GPS validation item.
			// If this is a DM32X the GPS item will get loaded in DroidHelpers.
			if (!App.IsDM32XAndroid)
			{ _validationItems.Insert(GPSINDEX, new ValidatedListItem(VMStrings.GPS, Resource.Drawable.locationpin, gps, gpsIsValidated)); }

			_validationItems.Insert(CONDITIONSINDEX, new ValidatedListItem(VMStrings.Conditions, Resource.Drawable.thermostat, conditions, !VM.ConditionsValidationErrors.Any()));
			// The adapter is given the full rebuilt list each time, which renumbers the rows on
			// every resume.
			_adapter.SetItems(_validationItems);
		}

		private void OnLocationItemsChildAdded(object sender, ViewGroup.ChildViewAddedEventArgs e)
		{
			// Only set the flag after the lpst item is attached
			if (LocationItems.IndexOfChild(e.Child) == _validationItems.Count - 1)
			{ _locationItemsLoaded = true; }
		}

		void OnItemClick(object sender, AdapterPositionEventArgs e)
		{
			switch (e.Position)
			{
				case GPSINDEX:
					ShowGPSUI();
					break;

				case CONDITIONSINDEX:
					ShowConditionsUI();
					break;
			}
		}

		// Force each of the conditional validation items to run
		// their validation checks and update their state
		// In this case, ValidateData() is called then each item
		// is checked indiviually and uses the results of the ValidateData()
		// call to run it's check
		private void ValidateLocationItems()
		{
			// Skipped before the rows exist. On the first resume, OnResume rebuilds the list just
			// before this runs, so validation waits for the next call.
			if (!_locationItemsLoaded) { return; }

			VM.ValidateData();
			// Both checks read the results of the ValidateData call above, so that call must come
			// first.
			ValidateConditions();

			// If this isn't a DM32X we need to validate the GPS
			// Otherwise the GPS item functionality is covered
			// in DroidHelpers and validated in GetGeneratedPosition()
			// so just return from here
			if (App.IsDM32XAndroid) { return; }

			ValidateGPS();
		}

		private void ValidateConditions()
		{
			// CONDITIONS +++++++++++++++++++
			if (VM.ConditionsValidationErrors.Any())
			{
				// Only the first conditions error is shown on the row.
				_adapter.SetItemInvalidated(CONDITIONSINDEX, VM.ConditionsValidationErrors[0]);
			}
			else
			{
				_adapter.SetItemValidated(CONDITIONSINDEX, VMStrings.ThreeParameter.IndoorNTemperatureUnitsOutdoorMTemperatureUnits(VM.LocationIndoorTemp, VM.LocationOutdoorTemp, UnitsManager.CurrentUnitSet.TemperatureUnit.Display));
			}
			// CONDITIONS -------------------
		}

		private void ValidateGPS()
		{
			if (App.IsDM32XAndroid)
			{ return; }

			// GPS +++++++++++++++++++
			if (AutoTestVM.AutoTestStarted)
			{
				_adapter.SetItemInvalidated(GPSINDEX, VMStrings.UnableToSaveLocationAfterTestStart);
			}
			else
			{
				if (VM.ValidatedPosition == null)
				{
					_adapter.SetItemInvalidated(GPSINDEX, VMStrings.TesterLocationNotVerified);
				}
				else
				{
					if ((VM.ValidatedPositionVerifiedLocationDistance > 0) && (VM.ValidatedPosition?.Accuracy != null))
					{
						_adapter.SetItemValidated(GPSINDEX, VMStrings.ThreeParameter.VerifiedDistFromAddressPlusMinusAccuracyLinearUnits(VM.ValidatedPositionVerifiedLocationDistance.ToString(), VM.ValidatedPosition.Accuracy.ToString(), UnitsManager.CurrentUnitSet.LinearUnit.Display));
					}
					else
					{
						_adapter.SetItemValidated(GPSINDEX, VMStrings.TesterLocationVerified);
					}
				}
			}
			// GPS -------------------
		}

		void ShowConditionsUI()
		{
			// If we are already displaying the fragment or it has already been added to the display queue for after OnResume() do nothing
			// This prevents our situation when double clicking the item from loading the UI twice, first time for click and second time for the end of click
			if (_conditionsFragment?.IsAdded == true || _conditionsFragment?.IsVisible == true || SupportFragmentManager.FindFragmentByTag("conditionsFragment") != null) { return; }

			if (_conditionsFragment == null)
			{ _conditionsFragment = new TestLocationConditionsFragment(); }

			// Attached on each show and removed again in ConditionsFragment_Dismissed, so handlers
			// do not pile up across repeated opens.
			_conditionsFragment.Dismissed += ConditionsFragment_Dismissed;

			try
			{
				// The fragment is added over the whole content view and placed on the back stack,
				// so system Back can pop it.
				SupportFragmentManager.BeginTransaction()
					.Add(Android.Resource.Id.Content, _conditionsFragment, "conditionsFragment")
					.AddToBackStack("conditions")
					.Commit();
			}
			catch (Exception ex)
			{
				// A failed transaction is logged, not rethrown, so the screen stays usable.
				App.LogDebugMessage(LocalClassName + ".ShowConditionsUI() Error adding TestLocationConditionsFragment - " + ex.Message);
			}
		}

		private void ConditionsFragment_Dismissed(object sender, DialogEventArgs e)
		{
			var frag = (TestLocationConditionsFragment)sender;

			if (frag != null)
			{ frag.Dismissed -= ConditionsFragment_Dismissed; }

			// Only the conditions row is refreshed after the sub-screen closes; the GPS row is
			// left as it was.
			ValidateConditions();
		}

		void ShowGPSUI()
		{
			// GPS Data gets pulled in DroidHelpers for DM32X.
			// It is considered a "Top Level" fragment and therefore
			// handled through the fragment manager.
			// This means there will also be no GPS validation item
			// on the list so just return from here
			if (App.IsDM32XAndroid)
			{ return; }

			// If we are already displaying the fragment or it has already been added to the display queue for after OnResume() do nothing
			// This prevents our situation when double clicking the item from loading the UI twice, first time for click and second time for the end of click
			if (_gpsFragment?.IsAdded == true || _gpsFragment?.IsVisible == true || SupportFragmentManager.FindFragmentByTag("gpsFragment") != null) { return; }

			if (_gpsFragment == null) { _gpsFragment = new TestLocationGPSFragment(); }

			// The same fragment instance is reused across opens, so it is checked again after
			// creation.
			if (_gpsFragment.IsAdded || _gpsFragment.IsVisible)
			{ return; }

			_gpsFragment.Dismissed += GpsFragment_Dismissed;

			try
			{
				SupportFragmentManager.BeginTransaction()
					.Add(Android.Resource.Id.Content, _gpsFragment, "gpsFragment")
					.AddToBackStack("preload_gps")
					.Commit();
			}
			catch (Exception ex)
			{
				App.LogDebugMessage(LocalClassName + ".ShowGPSUI() Error adding TestLocationGPSFragment - " + ex.Message);
			}
		}

		private void GpsFragment_Dismissed(object sender, DialogEventArgs e)
		{
			var frag = (TestLocationGPSFragment)sender;

			if (frag != null)
			{ frag.Dismissed -= GpsFragment_Dismissed; }

			// Only the GPS row is refreshed after the sub-screen closes.
			ValidateGPS();
		}
		#endregion

	}
}

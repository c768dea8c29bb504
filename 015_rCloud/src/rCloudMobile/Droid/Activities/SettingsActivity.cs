/*
 * Shows and edits display settings: the language, a named unit set, twelve per-quantity unit
 * choices, and whether report photos are included. OnCreate fills each spinner from lists on the
 * shared settings view model, selects the view model's current choice, and then subscribes
 * item-selected handlers that write the user's pick back. In the other direction,
 * VM_PropertyChanged moves a unit spinner whenever the view model changes a selected unit.
 * Bindings enable the unit spinners only while the custom unit set is chosen, and keep the photo
 * checkbox in step with its view-model flag. Both back paths await saving units and language to
 * user preferences before the page closes. The base activity's teardown hooks,
 * DetachBindingsAndHandlers and DisposeAndNullifyViews, unhook the handlers and release the view
 * wrappers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Linq;
using Android.App;
using Android.Widget;
using rCloud.Common;
using GalaSoft.MvvmLight.Helpers;
using rCloud.ViewModel;
using CommonCalcApp;
using AndroidX.Activity;
using Android.Content.PM;

namespace rCloudMobile.Droid.Activities
{
	/// <summary>
	/// Listing keyboard, orientation and screen-size changes tells Android to keep this activity
	/// alive across rotation rather than recreate it. As a result, OnCreate and the handler
	/// subscriptions it makes are not repeated when the device turns.
	/// </summary>
	[Activity(Label = "SettingsActivity", Theme = "@style/MyTheme.Base", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class SettingsActivity : RcloudAppCompatActivity
    {
		/// <summary>
		/// Resolved through the app locator on every read rather than stored. The nested back
		/// callback, which has no reference to this activity, reaches the same settings through the
		/// same locator path.
		/// </summary>
		public SettingsViewModel VM => App.Locator.Settings;

        /// <summary>
        /// Created only on the first call of the matching init method, when the field is still
        /// null. The adapter keeps the list of names that the spinner displays.
        /// </summary>
        private ArrayAdapter<string> _languagesAdapter;
        private ArrayAdapter<string> _unitSetsAdapter;
		private List<string> _massUnitNames = new List<string>();

		/// <summary>
		/// SetContentView must come first, because every view getter below looks its view up in the
		/// inflated layout. The spinners get their adapters and initial selections before the
		/// bindings and the view-model handler are attached, and the back callback is registered
		/// last.
		/// </summary>
		protected override void OnCreate(Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.Activity_Settings);
			// Replaces the header's layout text with the ToCapitalized form of that same text.
			MassSpinnerHeader.Text = MassSpinnerHeader.Text.ToCapitalized();
			InitLanguagesSpinner();
			InitUnitSetSpinner();
			InitCustomUnitSpinners();
			CreateViewBindings();
			CreateEventHandlers();
			// Registered as enabled, so this callback intercepts the system back gesture until it
			// removes itself.
			OnBackPressedDispatcher.AddCallback(new MyOnBackPressed(true));
		}
		/// <summary>
		/// Holds no reference to the activity, so it reaches the settings view model through
		/// App.Locator. For that reason it does not use the activity's VM property.
		/// </summary>
		public class MyOnBackPressed : OnBackPressedCallback
		{
			public MyOnBackPressed(bool enabled) : base(enabled)
			{

			}
			/// <summary>
			/// Awaits the save before leaving the page. It then removes itself so that it stops
			/// intercepting back presses, and finally asks the base activity class to navigate
			/// back.
			/// </summary>
			public async override void HandleOnBackPressed()
			{
				await App.Locator.Settings.SaveUnitsAndLanguageToUserPreferencesAsync();
				Remove();
				MvvmLightAppCompat.Views.AppCompatActivityBase.GoBack();
			}
		}



		TextView _massSpinnerHeader;
		/// <summary>
		/// Looks the header up through FindDisposableView on first read and stores it in the field.
		/// Later reads return the stored view.
		/// </summary>
		public TextView MassSpinnerHeader => _massSpinnerHeader ?? (_massSpinnerHeader = FindDisposableView<TextView>(Resource.Id.massSpinnerHeaderTextView));

		Spinner _languageSpinner;
		/// <summary>
		/// This getter and the unit-spinner getters below it return the backing field when it is
		/// set, and otherwise look the view up by id in the current layout.
		/// </summary>
		public Spinner LanguageSpinner => _languageSpinner ?? FindViewById<Spinner>(Resource.Id.languageSpinner);

		Spinner _unitsSetSpinner;
		public Spinner UnitsSetSpinner => _unitsSetSpinner ?? FindViewById<Spinner>(Resource.Id.unitsSetSpinner);

		LinearLayout _customUnitsLayout;
		public LinearLayout CustomUnitsLayout => _customUnitsLayout ?? FindViewById<LinearLayout>(Resource.Id.customUnitsLayout);

		Spinner _massUnitsSpinner;
		public Spinner MassUnitsSpinner => _massUnitsSpinner ?? FindViewById<Spinner>(Resource.Id.massUnitsSpinner);

		Spinner _lengthUnitsSpinner;
		public Spinner LengthUnitsSpinner => _lengthUnitsSpinner ?? FindViewById<Spinner>(Resource.Id.lengthUnitsSpinner);

		Spinner _areaUnitsSpinner;
		public Spinner AreaUnitsSpinner => _areaUnitsSpinner ?? FindViewById<Spinner>(Resource.Id.areaUnitsSpinner);

		Spinner _areaLeakageUnitsSpinner;
		public Spinner AreaLeakageUnitsSpinner => _areaLeakageUnitsSpinner ?? FindViewById<Spinner>(Resource.Id.areaLeakageUnitsSpinner);

		Spinner _areaPermeabilityUnitsSpinner;
		public Spinner AreaPermeabilityUnitsSpinner => _areaPermeabilityUnitsSpinner ?? FindViewById<Spinner>(Resource.Id.areaPermeabilityUnitsSpinner);

		Spinner _volumeUnitsSpinner;
		public Spinner VolumeUnitsSpinner => _volumeUnitsSpinner ?? FindViewById<Spinner>(Resource.Id.volumeUnitsSpinner);

		Spinner _flowUnitsSpinner;
		public Spinner FlowUnitsSpinner => _flowUnitsSpinner ?? FindViewById<Spinner>(Resource.Id.flowUnitsSpinner);

		Spinner _temperatureUnitsSpinner;
		public Spinner TemperatureUnitsSpinner => _temperatureUnitsSpinner ?? FindViewById<Spinner>(Resource.Id.temperatureUnitsSpinner);

		Spinner _pressureUnitsSpinner;
		public Spinner PressureUnitsSpinner => _pressureUnitsSpinner ?? FindViewById<Spinner>(Resource.Id.pressureUnitsSpinner);

		Spinner _massFlowUnitsSpinner;
		public Spinner MassFlowUnitsSpinner => _massFlowUnitsSpinner ?? FindViewById<Spinner>(Resource.Id.massFlowUnitsSpinner);

		Spinner _flowPerAreaUnitsSpinner;
		public Spinner FlowPerAreaUnitsSpinner => _flowPerAreaUnitsSpinner ?? FindViewById<Spinner>(Resource.Id.flowPerAreaUnitsSpinner);

		Spinner _velocityUnitsSpinner;
		public Spinner VelocityUnitsSpinner => _velocityUnitsSpinner ?? FindViewById<Spinner>(Resource.Id.velocityUnitsSpinner);

		CheckBox _includeReportPhotosCheckBox;
		/// <summary>
		/// Like the mass header, the checkbox is stored in its field on first lookup.
		/// </summary>
		public CheckBox IncludeReportPhotosCheckBox => _includeReportPhotosCheckBox ?? (_includeReportPhotosCheckBox = FindViewById<CheckBox>(Resource.Id.includePhotosInReportCheckBox));




		/// <summary>
		/// Disposes the managed wrapper of each view this activity uses, then sets the backing
		/// field to null. Clearing the field means a later getter call looks the view up by id
		/// again instead of returning a disposed wrapper.
		/// </summary>
		protected override void DisposeAndNullifyViews()
		{
			LanguageSpinner.Dispose();
			_languageSpinner = null;

			UnitsSetSpinner.Dispose();
			_unitsSetSpinner = null;

            MassSpinnerHeader.Dispose();
			_massSpinnerHeader = null;

			MassUnitsSpinner.Dispose();
			_massUnitsSpinner = null;

			LengthUnitsSpinner.Dispose();
			_lengthUnitsSpinner = null;

			AreaUnitsSpinner.Dispose();
			_areaUnitsSpinner = null;

			AreaLeakageUnitsSpinner.Dispose();
			_areaLeakageUnitsSpinner = null;

			AreaPermeabilityUnitsSpinner.Dispose();
			_areaPermeabilityUnitsSpinner = null;

			VolumeUnitsSpinner.Dispose();
			_volumeUnitsSpinner = null;

			FlowUnitsSpinner.Dispose();
			_flowUnitsSpinner = null;

			TemperatureUnitsSpinner.Dispose();
			_temperatureUnitsSpinner = null;

			PressureUnitsSpinner.Dispose();
			_pressureUnitsSpinner = null;

			MassFlowUnitsSpinner.Dispose();
			_massFlowUnitsSpinner = null;

			FlowPerAreaUnitsSpinner.Dispose();
			_flowPerAreaUnitsSpinner = null;

			VelocityUnitsSpinner.Dispose();
			_velocityUnitsSpinner = null;

			CustomUnitsLayout.Dispose();
			_customUnitsLayout = null;

			IncludeReportPhotosCheckBox.Dispose();
			_includeReportPhotosCheckBox = null;


		}




		/// <summary>
		/// Calls the base teardown first, then drops this activity's PropertyChanged handler. This
		/// stops the view model obtained from the app locator from calling back into a closed page.
		/// It also removes the shared unit handler from each of the twelve unit spinners.
		/// </summary>
		protected override void DetachBindingsAndHandlers()
		{
			base.DetachBindingsAndHandlers();
			VM.PropertyChanged -= VM_PropertyChanged;
			
			MassUnitsSpinner.ItemSelected -= CustomUnitSpinner_ItemSelected;
			
			LengthUnitsSpinner.ItemSelected -= CustomUnitSpinner_ItemSelected;
			AreaUnitsSpinner.ItemSelected -= CustomUnitSpinner_ItemSelected;
			AreaLeakageUnitsSpinner.ItemSelected -= CustomUnitSpinner_ItemSelected;
			AreaPermeabilityUnitsSpinner.ItemSelected -= CustomUnitSpinner_ItemSelected;
			VolumeUnitsSpinner.ItemSelected -= CustomUnitSpinner_ItemSelected;
			FlowUnitsSpinner.ItemSelected -= CustomUnitSpinner_ItemSelected;
			TemperatureUnitsSpinner.ItemSelected -= CustomUnitSpinner_ItemSelected;
			PressureUnitsSpinner.ItemSelected -= CustomUnitSpinner_ItemSelected;
			MassFlowUnitsSpinner.ItemSelected -= CustomUnitSpinner_ItemSelected;
			FlowPerAreaUnitsSpinner.ItemSelected -= CustomUnitSpinner_ItemSelected;
			VelocityUnitsSpinner.ItemSelected -= CustomUnitSpinner_ItemSelected;

			IncludeReportPhotosCheckBox.CheckedChange -= (s, e) => { };

		}


		/// <summary>
		/// This is the second back path, used by the activity base. It also saves before returning
		/// true, so the page may close.
		/// </summary>
		public async override Task<bool> BackPressed()
		{
			await VM.SaveUnitsAndLanguageToUserPreferencesAsync();

			return true;
		}


        /// <summary>
        /// Builds the list of native language names in the view model's order, so a spinner
        /// position maps directly to an index in DisplayLanguages. For example, if the selected
        /// language is the third entry, its native name is found at index 2 and the spinner starts
        /// at position 2. The item-selected handler is subscribed only after that initial selection
        /// is made.
        /// </summary>
        private void InitLanguagesSpinner()
        {
            List<string> languages = VM.DisplayLanguages.Select(l => l.NativeName).ToList();

            if (_languagesAdapter == null)
            {
                _languagesAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, languages);
                _languagesAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            }

            LanguageSpinner.Adapter = _languagesAdapter;

            if (VM.SelectedLanguage != null)
            {
                int position = languages.IndexOf(VM.SelectedLanguage.NativeName);
                LanguageSpinner.SetSelection(position);
            }

            LanguageSpinner.ItemSelected += LangaugeSpinner_ItemSelected;
        }


        /// <summary>
        /// Mirrors InitLanguagesSpinner for unit sets, matching entries by Name instead of
        /// NativeName.
        /// </summary>
        private void InitUnitSetSpinner()
        {
            List<string> unitSets = VM.DisplayUnitTypes.Select(u => u.Name).ToList();

            if (_unitSetsAdapter == null)
            {
                _unitSetsAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, unitSets);
                _unitSetsAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            }

            UnitsSetSpinner.Adapter = _unitSetsAdapter;

            if (VM.SelectedDisplayUnitSet != null)
            {
                int position = unitSets.IndexOf(VM.SelectedDisplayUnitSet.Name);
                UnitsSetSpinner.SetSelection(position);
            }

            UnitsSetSpinner.ItemSelected += UnitsSetSpinner_ItemSelected;
        }


        /// <summary>
        /// For each of the twelve quantities, this method does the same four steps. It wraps the
        /// view model's unit list in a UnitInfoAdapter and finds the current unit's position with
        /// IndexOf, which compares using the element type's Equals. It then selects that position
        /// and subscribes the shared handler, so spinner positions and list indexes stay aligned.
        /// </summary>
        private void InitCustomUnitSpinners()
        {
            var massAdapter = new UnitInfoAdapter(this, VM.MassUnits);
			MassUnitsSpinner.Adapter = massAdapter;
            int position = VM.MassUnits.IndexOf(VM.SelectedMassUnit);
            MassUnitsSpinner.SetSelection(position);
			MassUnitsSpinner.ItemSelected += CustomUnitSpinner_ItemSelected;

            var lengthAdapter = new UnitInfoAdapter(this, VM.LinearUnits);
			LengthUnitsSpinner.Adapter = lengthAdapter;
            position = VM.LinearUnits.IndexOf(VM.SelectedLinearUnit);
			LengthUnitsSpinner.SetSelection(position);
			LengthUnitsSpinner.ItemSelected += CustomUnitSpinner_ItemSelected;

            var areaAdapter = new UnitInfoAdapter(this, VM.SquareInputUnits);
			AreaUnitsSpinner.Adapter = areaAdapter;
            position = VM.SquareInputUnits.IndexOf(VM.SelectedSquareInputUnit);
			AreaUnitsSpinner.SetSelection(position);
			AreaUnitsSpinner.ItemSelected += CustomUnitSpinner_ItemSelected;

            var areaLeakageAdapter = new UnitInfoAdapter(this, VM.SquareLeakageUnits);
			AreaLeakageUnitsSpinner.Adapter = areaLeakageAdapter;
            position = VM.SquareLeakageUnits.IndexOf(VM.SelectedSquareLeakageUnit);
			AreaLeakageUnitsSpinner.SetSelection(position);
			AreaLeakageUnitsSpinner.ItemSelected += CustomUnitSpinner_ItemSelected;

            var permeabilityAdapter = new UnitInfoAdapter(this, VM.SquarePermeabilityUnits);
			AreaPermeabilityUnitsSpinner.Adapter = permeabilityAdapter;
            position = VM.SquarePermeabilityUnits.IndexOf(VM.SelectedSquarePermeabilityUnit);
			AreaPermeabilityUnitsSpinner.SetSelection(position);
			AreaPermeabilityUnitsSpinner.ItemSelected += CustomUnitSpinner_ItemSelected;

            var volumeAdapter = new UnitInfoAdapter(this, VM.CubicUnits);
			VolumeUnitsSpinner.Adapter = volumeAdapter;
            position = VM.CubicUnits.IndexOf(VM.SelectedCubicUnit);
			VolumeUnitsSpinner.SetSelection(position);
			VolumeUnitsSpinner.ItemSelected += CustomUnitSpinner_ItemSelected;

            var flowAdapter = new UnitInfoAdapter(this, VM.FlowUnits);
			FlowUnitsSpinner.Adapter = flowAdapter;
            position = VM.FlowUnits.IndexOf(VM.SelectedFlowUnit);
			FlowUnitsSpinner.SetSelection(position);
			FlowUnitsSpinner.ItemSelected += CustomUnitSpinner_ItemSelected;

            var tempAdapter = new UnitInfoAdapter(this, VM.TemperatureUnits);
			TemperatureUnitsSpinner.Adapter = tempAdapter;
            position = VM.TemperatureUnits.IndexOf(VM.SelectedTemperatureUnit);
			TemperatureUnitsSpinner.SetSelection(position);
			TemperatureUnitsSpinner.ItemSelected += CustomUnitSpinner_ItemSelected;

            var pressureAdapter = new UnitInfoAdapter(this, VM.PressureUnits);
			PressureUnitsSpinner.Adapter = pressureAdapter;
            position = VM.PressureUnits.IndexOf(VM.SelectedPressureUnit);
			PressureUnitsSpinner.SetSelection(position);
			PressureUnitsSpinner.ItemSelected += CustomUnitSpinner_ItemSelected;

            var massFlowAdpater = new UnitInfoAdapter(this, VM.MassFlowUnits);
			MassFlowUnitsSpinner.Adapter = massFlowAdpater;
            position = VM.MassFlowUnits.IndexOf(VM.SelectedMassFlowUnit);
			MassFlowUnitsSpinner.SetSelection(position);
			MassFlowUnitsSpinner.ItemSelected += CustomUnitSpinner_ItemSelected;

            var flowAreaAdapter = new UnitInfoAdapter(this, VM.FlowPerAreaUnits);
			FlowPerAreaUnitsSpinner.Adapter = flowAreaAdapter;
            position = VM.FlowPerAreaUnits.IndexOf(VM.SelectedFlowPerAreaUnit);
			FlowPerAreaUnitsSpinner.SetSelection(position);
			FlowPerAreaUnitsSpinner.ItemSelected += CustomUnitSpinner_ItemSelected;

            var velocityAdapter = new UnitInfoAdapter(this, VM.VelocityUnits);
			VelocityUnitsSpinner.Adapter = velocityAdapter;
            position = VM.VelocityUnits.IndexOf(VM.SelectedVelocityUnit);
			VelocityUnitsSpinner.SetSelection(position);
			VelocityUnitsSpinner.ItemSelected += CustomUnitSpinner_ItemSelected;
        }


        /// <summary>
        /// Reads the chosen native name back from the spinner's adapter and finds the first
        /// language carrying that name. FirstOrDefault yields null when no language matches.
        /// </summary>
        private void LangaugeSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            string name = (string)LanguageSpinner.GetItemAtPosition(e.Position);
			VM.SelectedLanguage = VM.DisplayLanguages.FirstOrDefault(f => f.NativeName == name);
        }

        
        /// <summary>
        /// Maps the chosen position back to a unit-set name, then takes the first unit set carrying
        /// that name.
        /// </summary>
        private void UnitsSetSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            string name = (string)UnitsSetSpinner.GetItemAtPosition(e.Position);
			VM.SelectedDisplayUnitSet = VM.DisplayUnitTypes.FirstOrDefault(x => x.Name == name);
        }


        /// <summary>
        /// One handler serves all twelve unit spinners and picks the list by the sender's view id.
        /// Because each adapter was built from the same list, the position indexes that list
        /// directly. The view model is assigned only when the Display text differs. For example, if
        /// the view model switches SelectedMassUnit to index 3 and VM_PropertyChanged then selects
        /// position 3, a following ItemSelected finds equal Display text and writes nothing back.
        /// </summary>
        private void CustomUnitSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Spinner spinner = (Spinner)sender;

            int position = e.Position;

            switch (spinner.Id)
            {
                case Resource.Id.massUnitsSpinner:
					if (VM.SelectedMassUnit.Display != VM.MassUnits[position].Display)
					{
						VM.SelectedMassUnit = VM.MassUnits[position];
					}
					break;

				case Resource.Id.lengthUnitsSpinner:
					if (VM.SelectedLinearUnit.Display != VM.LinearUnits[position].Display)
					{
						VM.SelectedLinearUnit = VM.LinearUnits[position];
					}
					break;

				case Resource.Id.areaUnitsSpinner:
					if (VM.SelectedSquareInputUnit.Display != VM.SquareInputUnits[position].Display)
					{
						VM.SelectedSquareInputUnit = VM.SquareInputUnits[position];
					}
					break;

				case Resource.Id.areaLeakageUnitsSpinner:
					if (VM.SelectedSquareLeakageUnit.Display != VM.SquareLeakageUnits[position].Display)
					{
						VM.SelectedSquareLeakageUnit = VM.SquareLeakageUnits[position];
					}
					break;

				case Resource.Id.areaPermeabilityUnitsSpinner:
					if (VM.SelectedSquarePermeabilityUnit.Display != VM.SquarePermeabilityUnits[position].Display)
					{
						VM.SelectedSquarePermeabilityUnit = VM.SquarePermeabilityUnits[position];
					}
					break;

				case Resource.Id.volumeUnitsSpinner:
					if (VM.SelectedCubicUnit.Display != VM.CubicUnits[position].Display)
					{
						VM.SelectedCubicUnit = VM.CubicUnits[position];
					}
					break;

				case Resource.Id.flowUnitsSpinner:
					if (VM.SelectedFlowUnit.Display != VM.FlowUnits[position].Display)
					{
						VM.SelectedFlowUnit = VM.FlowUnits[position];
					}
					break;

				case Resource.Id.temperatureUnitsSpinner:
					if (VM.SelectedTemperatureUnit.Display != VM.TemperatureUnits[position].Display)
					{
						VM.SelectedTemperatureUnit = VM.TemperatureUnits[position];
					}
					break;

				case Resource.Id.pressureUnitsSpinner:
					if (VM.SelectedPressureUnit.Display != VM.PressureUnits[position].Display)
					{
						VM.SelectedPressureUnit = VM.PressureUnits[position];
					}
					break;

				case Resource.Id.massFlowUnitsSpinner:
					if (VM.SelectedMassFlowUnit.Display != VM.MassFlowUnits[position].Display)
					{
						VM.SelectedMassFlowUnit = VM.MassFlowUnits[position];
					}
					break;

				case Resource.Id.flowPerAreaUnitsSpinner:
					if (VM.SelectedFlowPerAreaUnit.Display != VM.FlowPerAreaUnits[position].Display)
					{
						VM.SelectedFlowPerAreaUnit = VM.FlowPerAreaUnits[position];
					}
					break;

				case Resource.Id.velocityUnitsSpinner:
					if (VM.SelectedVelocityUnit.Display != VM.VelocityUnits[position].Display)
					{
						VM.SelectedVelocityUnit = VM.VelocityUnits[position];
					}
					break;
			}
        }


		/// <summary>
		/// The view-model subscription here is undone in DetachBindingsAndHandlers. The checkbox's
		/// CheckedChange handler itself does no work; the checkbox value reaches the view model
		/// through the two-way binding in CreateViewBindings.
		/// </summary>
		private void CreateEventHandlers()
		{
			VM.PropertyChanged += VM_PropertyChanged;
			IncludeReportPhotosCheckBox.CheckedChange += (s, e) => { return; };
		}


        /// <summary>
        /// Reacts only to the twelve selected-unit property names; any other property change
        /// matches no case and does nothing. In each case, position &gt;= 0 skips a unit that is
        /// absent from its list. The comparison with SelectedItemPosition skips re-selecting an
        /// item the spinner already shows, which also keeps a user's own pick from being set again.
        /// </summary>
        private void VM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SelectedMassUnit":
					// Declared in the first case and reused by the later ones, because all
					// sections of a C# switch share one scope.
					int position = VM.MassUnits.IndexOf(VM.SelectedMassUnit);
					if (MassUnitsSpinner.SelectedItemPosition != position && position >= 0)
					{
						MassUnitsSpinner.SetSelection(position);
					}
					break;

				case "SelectedLinearUnit":
					position = VM.LinearUnits.IndexOf(VM.SelectedLinearUnit);
					if (LengthUnitsSpinner.SelectedItemPosition != position && position >= 0)
					{
						LengthUnitsSpinner.SetSelection(position);
					}
					break;

				case "SelectedSquareInputUnit":
					position = VM.SquareInputUnits.IndexOf(VM.SelectedSquareInputUnit);
					if (AreaUnitsSpinner.SelectedItemPosition != position && position >= 0)
					{
						AreaUnitsSpinner.SetSelection(position);
					}
					break;

				case "SelectedSquareLeakageUnit":
					position = VM.SquareLeakageUnits.IndexOf(VM.SelectedSquareLeakageUnit);
					if (AreaLeakageUnitsSpinner.SelectedItemPosition != position && position >= 0)
					{
						AreaLeakageUnitsSpinner.SetSelection(position);
					}
					break;

				case "SelectedSquarePermeabilityUnit":
					position = VM.SquarePermeabilityUnits.IndexOf(VM.SelectedSquarePermeabilityUnit);
					if (AreaPermeabilityUnitsSpinner.SelectedItemPosition != position && position >= 0)
					{
						AreaPermeabilityUnitsSpinner.SetSelection(position);
					}
					break;

				case "SelectedCubicUnit":
					position = VM.CubicUnits.IndexOf(VM.SelectedCubicUnit);
					if (VolumeUnitsSpinner.SelectedItemPosition != position && position >= 0)
					{
						VolumeUnitsSpinner.SetSelection(position);
					}
					break;

				case "SelectedFlowUnit":
					position = VM.FlowUnits.IndexOf(VM.SelectedFlowUnit);
					if (FlowUnitsSpinner.SelectedItemPosition != position && position >= 0)
					{
						FlowUnitsSpinner.SetSelection(position);
					}
					break;

				case "SelectedTemperatureUnit":
					position = VM.TemperatureUnits.IndexOf(VM.SelectedTemperatureUnit);
					if (TemperatureUnitsSpinner.SelectedItemPosition != position && position >= 0)
					{
						TemperatureUnitsSpinner.SetSelection(position);
					}
					break;

				case "SelectedPressureUnit":
					position = VM.PressureUnits.IndexOf(VM.SelectedPressureUnit);
					if (PressureUnitsSpinner.SelectedItemPosition != position && position >= 0)
					{
						PressureUnitsSpinner.SetSelection(position);
					}
					break;

				case "SelectedMassFlowUnit":
					position = VM.MassFlowUnits.IndexOf(VM.SelectedMassFlowUnit);
					if (MassFlowUnitsSpinner.SelectedItemPosition != position && position >= 0)
					{
						MassFlowUnitsSpinner.SetSelection(position);
					}
					break;

				case "SelectedFlowPerAreaUnit":
					position = VM.FlowPerAreaUnits.IndexOf(VM.SelectedFlowPerAreaUnit);
					if (FlowPerAreaUnitsSpinner.SelectedItemPosition != position && position >= 0)
					{
						FlowPerAreaUnitsSpinner.SetSelection(position);
					}
					break;

				case "SelectedVelocityUnit":
					position = VM.VelocityUnits.IndexOf(VM.SelectedVelocityUnit);
					if (VelocityUnitsSpinner.SelectedItemPosition != position && position >= 0)
					{
						VelocityUnitsSpinner.SetSelection(position);
					}
					break;
			}
        }


		/// <summary>
		/// The first twelve bindings use BindingMode.Default, which flows one way, from the view
		/// model to the spinner's Enabled flag. As a result, every unit spinner is editable only
		/// while IsCustomUnitSetSelected is true.
		/// </summary>
		private void CreateViewBindings()
		{
			AddBinding(this.SetBinding(() => VM.IsCustomUnitSetSelected, () => MassUnitsSpinner.Enabled, BindingMode.Default));
			AddBinding(this.SetBinding(() => VM.IsCustomUnitSetSelected, () => LengthUnitsSpinner.Enabled, BindingMode.Default));
			AddBinding(this.SetBinding(() => VM.IsCustomUnitSetSelected, () => AreaUnitsSpinner.Enabled, BindingMode.Default));
			AddBinding(this.SetBinding(() => VM.IsCustomUnitSetSelected, () => AreaLeakageUnitsSpinner.Enabled, BindingMode.Default));
			AddBinding(this.SetBinding(() => VM.IsCustomUnitSetSelected, () => AreaPermeabilityUnitsSpinner.Enabled, BindingMode.Default));
			AddBinding(this.SetBinding(() => VM.IsCustomUnitSetSelected, () => VolumeUnitsSpinner.Enabled, BindingMode.Default));
			AddBinding(this.SetBinding(() => VM.IsCustomUnitSetSelected, () => FlowUnitsSpinner.Enabled, BindingMode.Default));
			AddBinding(this.SetBinding(() => VM.IsCustomUnitSetSelected, () => TemperatureUnitsSpinner.Enabled, BindingMode.Default));
			AddBinding(this.SetBinding(() => VM.IsCustomUnitSetSelected, () => PressureUnitsSpinner.Enabled, BindingMode.Default));
			AddBinding(this.SetBinding(() => VM.IsCustomUnitSetSelected, () => MassFlowUnitsSpinner.Enabled, BindingMode.Default));
			AddBinding(this.SetBinding(() => VM.IsCustomUnitSetSelected, () => FlowPerAreaUnitsSpinner.Enabled, BindingMode.Default));
			AddBinding(this.SetBinding(() => VM.IsCustomUnitSetSelected, () => VelocityUnitsSpinner.Enabled, BindingMode.Default));
			// This binding is two-way. Ticking the checkbox writes IncludePhotosInReportIsChecked,
			// and a view-model change updates the checkbox.
			AddBinding(this.SetBinding(() => VM.IncludePhotosInReportIsChecked, () => IncludeReportPhotosCheckBox.Checked, BindingMode.TwoWay));
		}


	}
}

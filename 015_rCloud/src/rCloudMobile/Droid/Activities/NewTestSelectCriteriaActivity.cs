/*
 * Runs the Android screen where the user enters the pass/fail criteria for a new automated test.
 * It shows one of five parameter forms inside a shared content frame, chosen by the current
 * template's standard. OnResumeFragments inflates the matching form the first time it is needed
 * and hides the others. On the first resume only, it also builds spinner adapters, restores
 * spinner selections from TestSetupViewModel, attaches handlers and creates data bindings. After
 * that, spinner picks are written back to the view model by list position, and text fields are
 * two-way bound to it. DetachBindingsAndHandlers and DisposeAndNullifyViews undo the handlers and
 * release the cached widget wrappers.
 */
using Android.App;
using Android.Views;
using Android.Views.InputMethods;
using AndroidX.Fragment.App;
using DialogService;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.TextField;
using rCloud;
using rCloud.Common;
using rCloud.Model;
using rCloud.StringClasses;
using rCloud.TestClasses;
using rCloud.ViewModel;
using rCloudMobile.Droid.Common;
using System;
using System.Linq;
using static Android.Views.View;
using static Xamarin.Essentials.Platform;

namespace rCloudMobile.Droid.Activities
{
    /// <summary>
    /// The ConfigurationChanges flags keep Android from recreating the activity on rotation,
    /// screen-size or keyboard changes. The inflated forms, the cached widgets and _bindingsSet
    /// therefore survive those events. AdjustPan makes the window pan, rather than resize, when the
    /// soft keyboard opens.
    /// </summary>
    [Activity(Label = "NewTestSelectCriteriaActivity", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan, ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, Theme="@style/MyTheme.Base")]
    public class NewTestSelectCriteriaActivity : RcloudAppCompatActivity
    {
        #region Constructor
        public NewTestSelectCriteriaActivity()
        {
        }
        #endregion
        #region Properties
        /// <summary>
        /// Each access goes through App.Locator, so the activity always reads whichever
        /// TestSetupViewModel the locator currently returns instead of holding its own reference.
        /// </summary>
        public TestSetupViewModel VM => App.Locator.TestSetup;
        /// <summary>
        /// Localized strings for the auto-test screens; used for headers and prompts that are set
        /// directly rather than bound.
        /// </summary>
        public TestStrings VMStrings => App.AppStrings.AutoTest;

        /// <summary>
        /// Guards the one-time setup in OnResumeFragments: adapters, selection restore, event
        /// handlers and bindings are created on the first resume only. The shown code only ever
        /// sets it to true, so later resumes of the same instance reuse what was created then.
        /// </summary>
        private bool _bindingsSet = false;

        /// <summary>
        /// This is where the test criteria view is displayed.  All of the UI for the criteria will be 
        /// displayed in this frame, which is swapped out as needed when the test changes.
        /// </summary>
        private Android.Widget.FrameLayout _contentFrame;
        /// <summary>
        /// The lookup result is cached in _contentFrame. A null result is not remembered, because
        /// the assignment stores null and the next access finds the field null again. A lookup made
        /// before SetContentView therefore retries on the next access.
        /// </summary>
        public Android.Widget.FrameLayout ContentFrame => _contentFrame ?? (_contentFrame = FindViewById<Android.Widget.FrameLayout>(Resource.Id.newTestSelectCriteria_content));
        #endregion

        #region Pass Fail View Properties
        // We save a reference to the UI view for each of the parameter layouts.
        // As a test type changes, we can quickly reinflate/dispose UIs.

        public Android.Views.View PassFailParametersLayout { get; set; }
        /// <summary>
        /// Each of these holds the root view of one inflated criteria form. Each is null until
        /// OnResumeFragments first needs that form, and DisposeAndNullifyViews sets it back to
        /// null. Once inflated, a form is kept and toggled between Visible and Gone rather than
        /// inflated again.
        /// </summary>
        public Android.Views.View Title24ParametersLayout { get; set; }
        public Android.Views.View AttmaParametersLayout { get; set; }
        public Android.Views.View ISOParametersLayout { get; set; }
        public Android.Views.View Resnet380ParametersLayout { get; set; }

        private Android.Widget.TextView _titleText;
        /// <summary>
        /// Same lazy pattern as every widget property below: the field caches the view once
        /// FindViewById finds it, and a failed lookup leaves it null so the search repeats on later
        /// access. Widgets that live inside a criteria form can therefore only resolve after that
        /// form has been added to ContentFrame.
        /// </summary>
        public Android.Widget.TextView TitleText => _titleText ?? (_titleText = FindViewById<Android.Widget.TextView>(Resource.Id.newTestSelectCriteria_titleText));

        private ValidatingTextInputEditText _amountText;
        /// <summary>
        /// Written as a full getter but behaves like the expression-bodied properties: it looks the
        /// view up only while the field is null and caches whatever is found. It is the target of
        /// the two-way binding on VM.TestPassMaxAmount in the amount block of CreateViewBindings.
        /// </summary>
        public ValidatingTextInputEditText AmountText
        {
            get
            {
                if (_amountText == null)
                {
                    _amountText = FindViewById<ValidatingTextInputEditText>(Resource.Id.newTestPassFailSetup_amountText);
                }

                return _amountText;
            }
        }

        private ValidatingTextInputEditText _volumeText;

        /// <summary>
        /// Two-way bound to VM.TestedAreaVolume when VolumeInputLayout resolves; edits in this
        /// field flow straight back to the view model.
        /// </summary>
        public ValidatingTextInputEditText VolumeText
        {
            get
            {

                if (_volumeText == null)
                {
                    _volumeText = FindViewById<ValidatingTextInputEditText>(Resource.Id.newTestPassFailSetup_volumeText);
                }

                return _volumeText;
            }
        }

        private ValidatingTextInputEditText _areaText;
        /// <summary>
        /// Two-way bound to VM.ConditionedFloorArea when AreaInputLayout resolves.
        /// </summary>
        public ValidatingTextInputEditText AreaText
        {
            get
            {
                if (_areaText == null)
                {
                    _areaText = FindViewById<ValidatingTextInputEditText>(Resource.Id.newTestPassFailSetup_areaText);
                }

                return _areaText;
            }
        }
        private ValidatingTextInputEditText _envelopeText;
        /// <summary>
        /// Two-way bound to VM.TestedEnvelopeArea when EnvelopeAreaInputLayout resolves.
        /// </summary>
        public ValidatingTextInputEditText EnvelopeText
        {
            get
            {

                if (_envelopeText == null)
                {
                    _envelopeText = FindViewById<ValidatingTextInputEditText>(Resource.Id.newTestPassFailSetup_envelopeText);

                }

                return _envelopeText;
            }
        }

        private Android.Widget.TextView _passFailResultUnitSpinnerHeader;
        /// <summary>
        /// Its visibility, like the unit spinner's, is bound to the template's
        /// HasMultiplePassFailResultUnits flag, and its text is set on every resume.
        /// </summary>
        public Android.Widget.TextView PassFailResultUnitSpinnerHeader
           => _passFailResultUnitSpinnerHeader ?? (_passFailResultUnitSpinnerHeader = FindViewById<Android.Widget.TextView>(Resource.Id.newTestPassFailSetup_resultUnitHeader));

        private Android.Widget.Spinner _passFailResultUnitSpinner;
        /// <summary>
        /// Its adapter is built from VM.PassFailResultUnitChoices, so row positions index that list
        /// directly. Its ItemSelected handler also rebuilds the determiner spinner.
        /// </summary>
        public Android.Widget.Spinner PassFailResultUnitSpinner
            => _passFailResultUnitSpinner ?? (_passFailResultUnitSpinner = FindViewById<Android.Widget.Spinner>(Resource.Id.newTestPassFailSetup_resultUnitSpinner));

        private Android.Widget.TextView _passFailResultDeterminerSpinnerHeader;
        /// <summary>
        /// Its text follows VM.PassFailDeterminerHeader, and it is hidden while no result unit is
        /// selected.
        /// </summary>
        public Android.Widget.TextView PassFailResultDeterminerSpinnerHeader
            => _passFailResultDeterminerSpinnerHeader ?? (_passFailResultDeterminerSpinnerHeader = FindViewById<Android.Widget.TextView>(Resource.Id.newTestPassFailSetup_resultHeader));

        private Android.Widget.Spinner _passFailResultDeterminerSpinner;
        /// <summary>
        /// Its adapter is rebuilt every time the result unit changes, because the determiner
        /// choices are read again from the view model at that point.
        /// </summary>
        public Android.Widget.Spinner PassFailResultDeterminerSpinner
            => _passFailResultDeterminerSpinner ?? (_passFailResultDeterminerSpinner = FindViewById<Android.Widget.Spinner>(Resource.Id.newTestPassFailSetup_resultSpinner));

        private TextInputLayout _amountInputLayout;
        /// <summary>
        /// Its visibility is bound through NullToGoneConverter to VM.SelectedPassFailResultUnit,
        /// and its hint to that unit's ResultUnit.Name. The amount field therefore appears only
        /// once a unit is chosen.
        /// </summary>
        public TextInputLayout AmountInputLayout => _amountInputLayout ?? (_amountInputLayout = FindViewById<TextInputLayout>(Resource.Id.newTestPassFailSetup_amountInputLayout));

        private TextInputLayout _areaInputLayout;
        public TextInputLayout AreaInputLayout
           => _areaInputLayout ?? (_areaInputLayout = FindViewById<TextInputLayout>(Resource.Id.newTestPassFailSetup_areaLayout));

        private TextInputLayout _volumeInputLayout;
        public TextInputLayout VolumeInputLayout
           => _volumeInputLayout ?? (_volumeInputLayout = FindViewById<TextInputLayout>(Resource.Id.newTestPassFailSetup_volumeLayout));
        #endregion

        #region Criteria Form Properties
        private Android.Widget.Spinner _climateZoneSpinner;
        /// <summary>
        /// Its visibility is bound to the template's RequiresClimateZone flag. A selection stores
        /// the matching element of VM.ClimateZones.
        /// </summary>
        public Android.Widget.Spinner ClimateZoneSpinner
            => _climateZoneSpinner ?? (_climateZoneSpinner = FindViewById<Android.Widget.Spinner>(Resource.Id.newTestSelectCriteria_climateZoneSpinner));

        private Android.Widget.TextView _climateZoneHeader;
        public Android.Widget.TextView ClimateZoneHeader
            => _climateZoneHeader ?? (_climateZoneHeader = FindViewById<Android.Widget.TextView>(Resource.Id.newTestSelectCriteria_climateZoneHeader));

        private TextInputLayout _envelopeAreaInputLayout;
        /// <summary>
        /// For non-Generic templates its visibility follows VM.PassFailResultRequiresEnvelopeArea.
        /// Its hint always follows TestedEnvelopeAreaHeader.
        /// </summary>
        public TextInputLayout EnvelopeAreaInputLayout
           => _envelopeAreaInputLayout ?? (_envelopeAreaInputLayout = FindViewById<TextInputLayout>(Resource.Id.newTestSelectCriteria_envelopeAreaInputLayout));

        private Android.Widget.TextView _fanLocationHeader;
        public Android.Widget.TextView FanLocationHeader
            => _fanLocationHeader ?? (_fanLocationHeader = FindViewById<Android.Widget.TextView>(Resource.Id.newTestSelectCriteria_locationTestFanHeader));

        private Android.Widget.Spinner _fanLocationSpinner;
        /// <summary>
        /// Shown only for House enclosures. OnResumeFragments toggles it together with
        /// FanLocationHeader, and CreateEventHandlers attaches its handler only in that case.
        /// </summary>
        public Android.Widget.Spinner FanLocationSpinner
           => _fanLocationSpinner ?? (_fanLocationSpinner = FindViewById<Android.Widget.Spinner>(Resource.Id.newTestSelectCriteria_locationTestFanSpinner));

        private Android.Widget.TextView _testDirectionHeader;
        public Android.Widget.TextView TestDirectionHeader
           => _testDirectionHeader ?? (_testDirectionHeader = FindViewById<Android.Widget.TextView>(Resource.Id.newTestSelectCriteria_testDirectionHeader));

        private Android.Widget.Spinner _testDirectionSpinner;
        /// <summary>
        /// Its visibility and its header's visibility are both bound to VM.ShowTestDirection.
        /// </summary>
        public Android.Widget.Spinner TestDirectionSpinner
            => _testDirectionSpinner ?? (_testDirectionSpinner = FindViewById<Android.Widget.Spinner>(Resource.Id.newTestSelectCriteria_testDirectionSpinner));

        private Android.Widget.TextView _requiredText;
        /// <summary>
        /// Its visibility is bound to the template's IsGenericStandard flag, so it is shown only
        /// for generic templates.
        /// </summary>
        public Android.Widget.TextView RequiredText
            => _requiredText ?? (_requiredText = FindViewById<Android.Widget.TextView>(Resource.Id.newTestSelectCriteria_requiredText));
        #endregion

        #region Title24 Properties
        // Title 24 Duct test parameters
        private TextInputLayout _title24BlowerDoorAmountLayout;
        /// <summary>
        /// For Title24 templates this is shown when the enclosure is not a duct, and hidden in
        /// favour of Title24DuctTestLayout when it is.
        /// </summary>
        public TextInputLayout Title24BlowerDoorAmountLayout
           => _title24BlowerDoorAmountLayout ?? (_title24BlowerDoorAmountLayout = FindViewById<TextInputLayout>(Resource.Id.newTest_title24TargetBlowerDoorAmountLayout));

        private Android.Widget.LinearLayout _title24DuctTestLayout;
        /// <summary>
        /// Holds the duct-specific Title24 inputs. OnResumeFragments shows it only when the
        /// template's EnclosureType is Duct.
        /// </summary>
        public Android.Widget.LinearLayout Title24DuctTestLayout
           => _title24DuctTestLayout ?? (_title24DuctTestLayout = FindViewById<Android.Widget.LinearLayout>(Resource.Id.newTestSelectCriteria_title24DuctTestLayout));

        private ValidatingTextInputEditText _title24BlowerDoorAmountText;
        /// <summary>
        /// Two-way bound to VM.TestPassMaxAmount for Title24 templates. This is the same view-model
        /// property the pass/fail amount field edits.
        /// </summary>
        public ValidatingTextInputEditText Title24BlowerDoorAmountText
           => _title24BlowerDoorAmountText ?? (_title24BlowerDoorAmountText = FindViewById<ValidatingTextInputEditText>(Resource.Id.newTestSelectCriteria_title24TargetBlowerDoorAmountText));

        private Android.Widget.TextView _title24TitleText;
        /// <summary>
        /// Shows the template name with the parameters title for duct tests, and the building
        /// leakage target prompt otherwise.
        /// </summary>
        public Android.Widget.TextView Title24TitleText
           => _title24TitleText ?? (_title24TitleText = FindViewById<Android.Widget.TextView>(Resource.Id.newTestSelectCriteria_title24TitleText));

        private Android.Widget.Spinner _title24DuctTestCategorySpinner;
        public Android.Widget.Spinner Title24DuctTestCategorySpinner
           => _title24DuctTestCategorySpinner ?? (_title24DuctTestCategorySpinner = FindViewById<Android.Widget.Spinner>(Resource.Id.newTestSelectCriteria_title24ComplianceCategorySpinner));

        private Android.Widget.Spinner _title24DuctTestBuildingSpinner;
        public Android.Widget.Spinner Title24DuctTestBuildingSpinner
           => _title24DuctTestBuildingSpinner ?? (_title24DuctTestBuildingSpinner = FindViewById<Android.Widget.Spinner>(Resource.Id.newTestSelectCriteria_title24BuildingTypeSpinner));

        private Android.Widget.Spinner _title24DuctTestCodeSpinner;
        public Android.Widget.Spinner Title24DuctTestCodeSpinner
            => _title24DuctTestCodeSpinner ?? (_title24DuctTestCodeSpinner = FindViewById<Android.Widget.Spinner>(Resource.Id.newTestSelectCriteria_title24CodeStandardSpinner));

        private ValidatingTextInputEditText _title24CoolingCapacityText;
        public ValidatingTextInputEditText Title24CoolingCapacityText
            => _title24CoolingCapacityText ?? (_title24CoolingCapacityText = FindViewById<ValidatingTextInputEditText>(Resource.Id.newTestSelectCriteria_title24CoolingCapacityText));

        private ValidatingTextInputEditText _title24HeatingCapacityText;
        public ValidatingTextInputEditText Title24HeatingCapacityText
            => _title24HeatingCapacityText ?? (_title24HeatingCapacityText = FindViewById<ValidatingTextInputEditText>(Resource.Id.newTestSelectCriteria_title24HeatingCapacityText));
        private ValidatingTextInputEditText _title24FloorAreaText;
        public ValidatingTextInputEditText Title24FloorAreaText
            => _title24FloorAreaText ?? (_title24FloorAreaText = FindViewById<ValidatingTextInputEditText>(Resource.Id.newTestSelectCriteria_title24FloorAreaText));

        private TextInputLayout _title24FloorAreaLayout;
        public TextInputLayout Title24FloorAreaLayout
           => _title24FloorAreaLayout ?? (_title24FloorAreaLayout = FindViewById<TextInputLayout>(Resource.Id.newTestSelectCriteria_title24FloorAreaLayout));


        private Android.Widget.Spinner _title24DuctTestConditionsSpinner;
        public Android.Widget.Spinner Title24DuctTestConditionsSpinner
           => _title24DuctTestConditionsSpinner ?? (_title24DuctTestConditionsSpinner = FindViewById<Android.Widget.Spinner>(Resource.Id.newTestSelectCriteria_title24TestConditionsSpinner));

        private Android.Widget.Spinner _title24DuctLeakageMethodSpinner;
        public Android.Widget.Spinner Title24DuctLeakageMethodSpinner
          => _title24DuctLeakageMethodSpinner ?? (_title24DuctLeakageMethodSpinner = FindViewById<Android.Widget.Spinner>(Resource.Id.newTestSelectCriteria_title24TestMethodSpinner));

        private Android.Widget.TextView _title24DuctLeakageFactorText;
        /// <summary>
        /// A plain TextView with a one-way binding from VM.DuctLeakageFactor. It only displays a
        /// value that the view model derives.
        /// </summary>
        public Android.Widget.TextView Title24DuctLeakageFactorText
            => _title24DuctLeakageFactorText ?? (_title24DuctLeakageFactorText = FindViewById<Android.Widget.TextView>(Resource.Id.newTestSelectCriteria_title24DuctLeakageFactorText));

        private Android.Widget.Spinner _title24AhuMethodSpinner;
        public Android.Widget.Spinner Title24AhuMethodSpinner
           => _title24AhuMethodSpinner ?? (_title24AhuMethodSpinner = FindViewById<Android.Widget.Spinner>(Resource.Id.newTestSelectCriteria_title24AhuMethodSpinner));

        private ValidatingTextInputEditText _title24MeasuredAhuAirflowText;
        /// <summary>
        /// Two-way bound to VM.MeasuredAhuAirFlow. Its visibility follows the selected AHU airflow
        /// method through DuctTestAirflowMethodToTitle24MeasuredAhuAirflowTextVisiblity.
        /// </summary>
        public ValidatingTextInputEditText Title24MeasuredAhuAirflowText
            => _title24MeasuredAhuAirflowText ?? (_title24MeasuredAhuAirflowText = FindViewById<ValidatingTextInputEditText>(Resource.Id.newTestSelectCriteria_title24MeasuredAhuAirflowText));

        private TextInputLayout _title24MeasuredAhuAirflowLayout;
        public TextInputLayout Title24MeasuredAhuAirflowLayout
           => _title24MeasuredAhuAirflowLayout ?? (_title24MeasuredAhuAirflowLayout = FindViewById<TextInputLayout>(Resource.Id.newTestSelectCriteria_title24MeasuredAhuAirflowLayout));

        private Android.Widget.TextView _title24TargetAllowableLeakageRateText;
        /// <summary>
        /// One-way display of VM.DuctLeakageAllowed, which the view model computes from the other
        /// Title24 inputs.
        /// </summary>
        public Android.Widget.TextView Title24TargetAllowableLeakageRateText
            => _title24TargetAllowableLeakageRateText ?? (_title24TargetAllowableLeakageRateText = FindViewById<Android.Widget.TextView>(Resource.Id.newTestSelectCriteria_title24AllowableLeakageRateText));
        #endregion

        #region ATTMA Form Properties
        // ATTMA form properties
        private ValidatingTextInputEditText _attmaPermeabilityText;
        /// <summary>
        /// For ATTMA templates this field edits VM.TestPassMaxAmount, the same pass threshold
        /// edited by the pass/fail and Title24 amount fields.
        /// </summary>
        public ValidatingTextInputEditText AttmaPermeabilityText
            => _attmaPermeabilityText ?? (_attmaPermeabilityText = FindViewById<ValidatingTextInputEditText>(Resource.Id.newTestSelectCriteria_attmaPermeabilityText));

        private ValidatingTextInputEditText _attmaEnvelopeAreaText;
        /// <summary>
        /// Looks up the same resource id as EnvelopeText. Both properties therefore refer to
        /// whichever view with that id FindViewById reaches first in the activity's hierarchy,
        /// although they cache it in separate fields.
        /// </summary>
        public ValidatingTextInputEditText AttmaEnvelopeAreaText
           => _attmaEnvelopeAreaText ?? (_attmaEnvelopeAreaText = FindViewById<ValidatingTextInputEditText>(Resource.Id.newTestPassFailSetup_envelopeText));

        private ValidatingTextInputEditText _attmaBuildingAccuracyText;
        public ValidatingTextInputEditText AttmaBuildingAccuracyText
            => _attmaBuildingAccuracyText ?? (_attmaBuildingAccuracyText = FindViewById<ValidatingTextInputEditText>(Resource.Id.newTestSelectCriteria_attmaBuildingAccuracyText));

        private TextInputEditText _attmaLegalPlotText;
        /// <summary>
        /// A plain TextInputEditText rather than a validating field. It is two-way bound to
        /// VM.AttmaLegalPlotNumber as free text.
        /// </summary>
        public TextInputEditText AttmaLegalPlotText
            => _attmaLegalPlotText ?? (_attmaLegalPlotText = FindViewById<TextInputEditText>(Resource.Id.newTestSelectCriteria_attmaLegalPlotText));

        private TextInputEditText _attmaPropertyIdText;
        public TextInputEditText AttmaPropertyIdText
           => _attmaPropertyIdText ?? (_attmaPropertyIdText = FindViewById<TextInputEditText>(Resource.Id.newTestSelectCriteria_attmaPropertyIdText));

        private Android.Widget.Spinner _attmaBuildingUseSpinner;

        public Android.Widget.Spinner AttmaBuildingUseSpinner
             => _attmaBuildingUseSpinner ?? (_attmaBuildingUseSpinner = FindViewById<Android.Widget.Spinner>(Resource.Id.newTestSelectCriteria_attmaBuildingUseSpinner));

        private Android.Widget.Spinner _attmaTestMethodSpinner;
        public Android.Widget.Spinner AttmaTestMethodSpinner
            => _attmaTestMethodSpinner ?? (_attmaTestMethodSpinner = FindViewById<Android.Widget.Spinner>(Resource.Id.newTestSelectCriteria_attmaTestMethodSpinner));
        #endregion

        #region ISO Form Properties
        // ISO form properties
        private Android.Widget.Spinner _gaugeLocationSpinner;
        /// <summary>
        /// Hidden for duct enclosures and shown otherwise, each time the screen resumes. A
        /// selection stores the matching element of VM.GaugeLocations.
        /// </summary>
        public Android.Widget.Spinner GaugeLocationSpinner
            => _gaugeLocationSpinner ?? (_gaugeLocationSpinner = FindViewById<Android.Widget.Spinner>(Resource.Id.newTestSelectCriteria_gaugeLocationSpinner));

        private Android.Widget.TextView _gaugeLocationHeader;
        public Android.Widget.TextView GaugeLocationHeader
            => _gaugeLocationHeader ?? (_gaugeLocationHeader = FindViewById<Android.Widget.TextView>(Resource.Id.newTestSelectCriteria_gaugeLocationHeader));

        private Android.Widget.Spinner _isoTestMethodSpinner;
        /// <summary>
        /// Its adapter lists the DisplayString of each VM.ISOTestMethods element in order, so a row
        /// position indexes back into that list.
        /// </summary>
        public Android.Widget.Spinner ISOTestMethodSpinner => _isoTestMethodSpinner ?? (_isoTestMethodSpinner = FindViewById<Android.Widget.Spinner>(Resource.Id.newTestSelectCriteria_isoTestMethodSpinner));

        private TextInputLayout _isoEnvelopeInputLayout;
        public TextInputLayout ISOEnvelopeInputLayout => _isoEnvelopeInputLayout ?? (_isoEnvelopeInputLayout = FindViewById<TextInputLayout>(Resource.Id.newTestSelectCriteria_isoEnvelopeAreaInputLayout));

        private ValidatingTextInputEditText _isoEnvelopeAreaText;
        /// <summary>
        /// In the ISO form, each measured value has its own accuracy field, and both are two-way
        /// bound to the view model.
        /// </summary>
        public ValidatingTextInputEditText ISOEnvelopeAreaText => _isoEnvelopeAreaText ?? (_isoEnvelopeAreaText = FindViewById<ValidatingTextInputEditText>(Resource.Id.newTestSelectCriteria_isoEnvelopeAreaText));

        private ValidatingTextInputEditText _isoEnvelopeAreaAccuracyText;
        public ValidatingTextInputEditText ISOEnvelopeAreaAccuracyText => _isoEnvelopeAreaAccuracyText ?? (_isoEnvelopeAreaAccuracyText = FindViewById<ValidatingTextInputEditText>(Resource.Id.newTestSelectCriteria_isoEnvelopeAreaAccuracyText));

        private TextInputLayout _isoFloorAreaInputLayout;
        public TextInputLayout ISOFloorAreaInputLayout => _isoFloorAreaInputLayout ?? (_isoFloorAreaInputLayout = FindViewById<TextInputLayout>(Resource.Id.newTestSelectCriteria_isoFloorAreaInputLayout));

        private ValidatingTextInputEditText _isoFloorAreaText;
        public ValidatingTextInputEditText ISOFloorAreaText => _isoFloorAreaText ?? (_isoFloorAreaText = FindViewById<ValidatingTextInputEditText>(Resource.Id.newTestSelectCriteria_isoFloorAreaText));

        private ValidatingTextInputEditText _isoFloorAreaAccuracyText;
        public ValidatingTextInputEditText ISOFloorAreaAccuracyText => _isoFloorAreaAccuracyText ?? (_isoFloorAreaAccuracyText = FindViewById<ValidatingTextInputEditText>(Resource.Id.newTestSelectCriteria_isoFloorAreaAccuracyText));

        private TextInputLayout _isoVolumeInputLayout;
        public TextInputLayout ISOVolumeInputLayout => _isoVolumeInputLayout ?? (_isoVolumeInputLayout = FindViewById<TextInputLayout>(Resource.Id.newTestSelectCriteria_isoVolumeInputLayout));

        private ValidatingTextInputEditText _isoVolumeText;
        public ValidatingTextInputEditText ISOVolumeText => _isoVolumeText ?? (_isoVolumeText = FindViewById<ValidatingTextInputEditText>(Resource.Id.newTestSelectCriteria_isoVolumeText));

        private ValidatingTextInputEditText _isoVolumeAccuracyText;
        public ValidatingTextInputEditText ISOVolumeAccuracyText => _isoVolumeAccuracyText ?? (_isoVolumeAccuracyText = FindViewById<ValidatingTextInputEditText>(Resource.Id.newTestSelectCriteria_isoVolumeAccuracyText));
        #endregion

        #region RESNET380 Properties
        // RESNET380 form properties
        private Android.Widget.Spinner _resnet380FanLocationSpinner;
        /// <summary>
        /// Uses the same resource id as FanLocationSpinner, so it resolves to the same view that
        /// FanLocationSpinner finds.
        /// </summary>
        public Android.Widget.Spinner Resnet380FanLocationSpinner => _resnet380FanLocationSpinner ?? (_resnet380FanLocationSpinner = FindViewById<Android.Widget.Spinner>(Resource.Id.newTestSelectCriteria_locationTestFanSpinner));

        private TextInputLayout _resnet380FloorAreaInputLayout;
        public TextInputLayout Resnet380FloorAreaInputLayout => _resnet380FloorAreaInputLayout ?? (_resnet380FloorAreaInputLayout = FindViewById<TextInputLayout>(Resource.Id.resnet380_floorAreaInputLayout));

        private ValidatingTextInputEditText _resnet380FloorAreaText;
        public ValidatingTextInputEditText Resnet380FloorAreaText => _resnet380FloorAreaText ?? (_resnet380FloorAreaText = FindViewById<ValidatingTextInputEditText>(Resource.Id.resnet380_floorAreaText));

        private TextInputLayout _resnet380VolumeInputLayout;
        public TextInputLayout Resnet380VolumeInputLayout => _resnet380VolumeInputLayout ?? (_resnet380VolumeInputLayout = FindViewById<TextInputLayout>(Resource.Id.resnet380_volumeInputLayout));

        private ValidatingTextInputEditText _resnet380VolumeText;
        public ValidatingTextInputEditText Resnet380VolumeText => _resnet380VolumeText ?? (_resnet380VolumeText = FindViewById<ValidatingTextInputEditText>(Resource.Id.resnet380_volumeText));

        private TextInputLayout _resnet380NumberStoriesInputLayout;
        public TextInputLayout Resnet380NumberStoriesInputLayout => _resnet380NumberStoriesInputLayout ?? (_resnet380NumberStoriesInputLayout = FindViewById<TextInputLayout>(Resource.Id.newTestSelectCriteria_resnet380NumberStoriesInputLayout));

        private ValidatingTextInputEditText _resnet380NumberStoriesText;
        /// <summary>
        /// Two-way bound to the nullable int VM.NumberOfStories through string converters in each
        /// direction. Its layout is shown only when the template reports IsNumberStoriesRequired.
        /// </summary>
        public ValidatingTextInputEditText Resnet380NumberStoriesText => _resnet380NumberStoriesText ?? (_resnet380NumberStoriesText = FindViewById<ValidatingTextInputEditText>(Resource.Id.newTestSelectCriteria_resnet380NumberStoriesText));
        #endregion
        #region CancelNext
        private Android.Widget.Button _cancelButton;
        public Android.Widget.Button CancelButton => _cancelButton ?? (_cancelButton = FindViewById<Android.Widget.Button>(Resource.Id.newTestSelectCriteria_cancelButton));

        private Android.Widget.Button _nextButton;
        /// <summary>
        /// Its click runs VM.GoToTestLocationPageCommand through SetCommand, and a second click
        /// handler passes the button to FormUtils.FocusAndHideKeyboard.
        /// </summary>
        public Android.Widget.Button NextButton => _nextButton ?? (_nextButton = FindViewById<Android.Widget.Button>(Resource.Id.newTestSelectCriteria_nextButton));
        #endregion

        #region Lifecycle

        /// <summary>
        /// Only the outer layout is set here. The criteria forms are inflated later in
        /// OnResumeFragments, so widget properties that live inside a form return null until then.
        /// </summary>
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_new_test_select_criteria);
        }

        /// <summary>
        /// Disposes the managed wrapper of each cached view and clears its field, so the next
        /// property access does a fresh lookup. Calling a getter here can itself run FindViewById
        /// when its field is still null, so a view that was never touched can still be found and
        /// disposed. Most form widgets are released before the parameter layout roots near the end.
        /// </summary>
        protected override void DisposeAndNullifyViews()
        {
            TitleText?.Dispose();
            _titleText = null;

            AmountText?.Dispose();
            _amountText = null;

            VolumeText?.Dispose();
            _volumeText = null;

            FanLocationHeader?.Dispose();
            _fanLocationHeader = null;

            FanLocationSpinner?.Dispose();
            _fanLocationSpinner = null;

            PassFailResultDeterminerSpinnerHeader?.Dispose();
            _passFailResultDeterminerSpinnerHeader = null;

            PassFailResultDeterminerSpinner?.Dispose();
            _passFailResultDeterminerSpinner = null;

            PassFailResultUnitSpinnerHeader?.Dispose();
            _passFailResultUnitSpinnerHeader = null;

            PassFailResultUnitSpinner?.Dispose();
            _passFailResultUnitSpinner = null;

            AmountInputLayout?.Dispose();
            _amountInputLayout = null;

            CancelButton.Dispose();
            _cancelButton = null;

            NextButton.Dispose();
            _nextButton = null;

            AreaInputLayout?.Dispose();
            _areaInputLayout = null;

            VolumeInputLayout?.Dispose();
            _volumeInputLayout = null;

            // Title 24
            // Title 24 Form Properties
            Title24AhuMethodSpinner?.Dispose();
            _title24AhuMethodSpinner = null;

            Title24BlowerDoorAmountText?.Dispose();
            _title24BlowerDoorAmountText = null;

            Title24CoolingCapacityText?.Dispose();
            _title24CoolingCapacityText = null;

            Title24DuctLeakageFactorText?.Dispose();
            _title24DuctLeakageFactorText = null;

            Title24DuctLeakageMethodSpinner?.Dispose();
            _title24DuctLeakageMethodSpinner = null;

            Title24DuctTestBuildingSpinner?.Dispose();
            _title24DuctTestBuildingSpinner = null;

            Title24DuctTestCategorySpinner?.Dispose();
            _title24DuctTestCategorySpinner = null;

            Title24DuctTestCodeSpinner?.Dispose();
            _title24DuctTestCodeSpinner = null;

            Title24DuctTestConditionsSpinner?.Dispose();
            _title24DuctTestConditionsSpinner = null;

            Title24TitleText?.Dispose();
            _title24TitleText = null;

            Title24FloorAreaText?.Dispose();
            _title24FloorAreaText = null;

            Title24FloorAreaLayout?.Dispose();
            _title24FloorAreaLayout = null;

            Title24HeatingCapacityText?.Dispose();
            _title24HeatingCapacityText = null;

            Title24MeasuredAhuAirflowText?.Dispose();
            _title24MeasuredAhuAirflowText = null;

            Title24MeasuredAhuAirflowLayout?.Dispose();
            _title24MeasuredAhuAirflowLayout = null;

            Title24TargetAllowableLeakageRateText?.Dispose();
            _title24TargetAllowableLeakageRateText = null;

            // ATTMA
            // ATTMA Form Properties
            AttmaEnvelopeAreaText?.Dispose();
            _attmaEnvelopeAreaText = null;

            AttmaPermeabilityText?.Dispose();
            _attmaPermeabilityText = null;

            AttmaBuildingAccuracyText?.Dispose();
            _attmaBuildingAccuracyText = null;

            AttmaLegalPlotText?.Dispose();
            _attmaLegalPlotText = null;

            AttmaPropertyIdText?.Dispose();
            _attmaPropertyIdText = null;

            AttmaBuildingUseSpinner?.Dispose();
            _attmaBuildingUseSpinner = null;

            AttmaTestMethodSpinner?.Dispose();
            _attmaTestMethodSpinner = null;

            // ISO

            ISOEnvelopeAreaAccuracyText?.Dispose();
            _isoEnvelopeAreaAccuracyText = null;

            ISOEnvelopeAreaText?.Dispose();
            _isoEnvelopeAreaText = null;

            ISOFloorAreaAccuracyText?.Dispose();
            _isoFloorAreaAccuracyText = null;

            ISOFloorAreaText?.Dispose();
            _isoFloorAreaText = null;

            ISOVolumeAccuracyText?.Dispose();
            _isoVolumeAccuracyText = null;

            ISOVolumeText?.Dispose();
            _isoVolumeText = null;

            ISOTestMethodSpinner?.Dispose();
            _isoTestMethodSpinner = null;

            // RESNET380
            Resnet380NumberStoriesInputLayout?.Dispose();
            _resnet380NumberStoriesInputLayout = null;

            Resnet380NumberStoriesText?.Dispose();
            _resnet380NumberStoriesText = null;

            Resnet380FloorAreaText?.Dispose();
            _resnet380FloorAreaText = null;

            Resnet380VolumeText?.Dispose();
            _resnet380VolumeText = null;

            Title24DuctTestLayout?.Dispose();
            _title24DuctTestLayout = null;

            Title24BlowerDoorAmountLayout?.Dispose();
            _title24BlowerDoorAmountLayout = null;

            // The parameter layout roots are plain auto-properties rather than lazy lookups, so
            // they are disposed and cleared directly. Once one is null, the next OnResumeFragments
            // inflates and adds a fresh copy.
            Title24ParametersLayout?.Dispose();
            Title24ParametersLayout = null;

            PassFailParametersLayout?.Dispose();
            PassFailParametersLayout = null;

            AttmaParametersLayout?.Dispose();
            AttmaParametersLayout = null;

            ISOParametersLayout?.Dispose();
            ISOParametersLayout = null;

            Resnet380ParametersLayout?.Dispose();
            Resnet380ParametersLayout = null;

            TestDirectionSpinner?.Dispose();
            _testDirectionSpinner = null;

            GaugeLocationSpinner?.Dispose();
            _gaugeLocationSpinner = null;

            RequiredText?.Dispose();
            _requiredText = null;
        }

        /// <summary>
        /// Runs on every resume. It picks one form by testing the template in a fixed order:
        /// Title24, ATTMA, ISO 9972, either RESNET 380 variant, and otherwise pass/fail. A template
        /// matching several checks gets the first match. A null template makes every check false
        /// through the ?? false fallbacks and lands on the pass/fail form. The one-time setup waits
        /// until the form is in ContentFrame, because adapters and bindings reach widgets inside
        /// it.
        /// </summary>
        protected override void OnResumeFragments()
        {
            base.OnResumeFragments();

            // Initialize the parameters form matching the template's standard
            if (VM.AutoTestTemplate?.IsTitle24Template() ?? false)
            {
                // Inflated with ContentFrame as root but attachToRoot false, so the frame supplies
                // the layout parameters and the view is then added explicitly. On later resumes
                // the same view is reused by making it visible.
                if(Title24ParametersLayout == null)
                {
                    Title24ParametersLayout = LayoutInflater.Inflate(Resource.Layout.item_newtest_title24_ducttest, ContentFrame, false);
                    ContentFrame.AddView(Title24ParametersLayout);

                }
                else
                {
                    Title24ParametersLayout.Visibility = Android.Views.ViewStates.Visible;
                }

                // Another form may have been inflated on an earlier resume. Each one is hidden
                // rather than removed, so its widgets stay in the hierarchy and can still be found
                // by lookups.
                if (AttmaParametersLayout != null)
                {
                    AttmaParametersLayout.Visibility = Android.Views.ViewStates.Gone;
                }

                if (ISOParametersLayout != null)
                {
                    ISOParametersLayout.Visibility = Android.Views.ViewStates.Gone;
                }
                if (Resnet380ParametersLayout != null)
                {
                    Resnet380ParametersLayout.Visibility = Android.Views.ViewStates.Gone;
                }

                if (PassFailParametersLayout != null)
                {
                    PassFailParametersLayout.Visibility= Android.Views.ViewStates.Gone;
                }

                // AutoTestTemplate is known to be non-null here, because the ?. test above
                // returned true. A duct enclosure shows the duct-test section and hides the blower
                // door target field; any other enclosure gets the reverse.
                if (VM.AutoTestTemplate.EnclosureType == EnclosureType.Duct)
                {
                    Title24BlowerDoorAmountLayout.Visibility = Android.Views.ViewStates.Gone;
                    Title24DuctTestLayout.Visibility = Android.Views.ViewStates.Visible;
                }
                else
                {
                    Title24BlowerDoorAmountLayout.Visibility = Android.Views.ViewStates.Visible;
                    Title24DuctTestLayout.Visibility = Android.Views.ViewStates.Gone;
                }
            }
            else if (VM.AutoTestTemplate?.IsATTMATemplate() ?? false)
            {
                // Same pattern for the ATTMA form: inflate once and add it, or make the existing
                // view visible again, then hide the other forms.
                if (AttmaParametersLayout == null)
                {
                    AttmaParametersLayout = LayoutInflater.Inflate(Resource.Layout.item_newtest_attma_test, ContentFrame, false);
                    ContentFrame.AddView(AttmaParametersLayout);
                }
                else
                {
                    AttmaParametersLayout.Visibility = Android.Views.ViewStates.Visible;
                }

                if (Title24ParametersLayout != null)
                {
                    Title24ParametersLayout.Visibility = Android.Views.ViewStates.Gone;
                }

                if(ISOParametersLayout != null)
                {
                    ISOParametersLayout.Visibility = Android.Views.ViewStates.Gone;
                }

                if (Resnet380ParametersLayout != null)
                {
                    Resnet380ParametersLayout.Visibility = Android.Views.ViewStates.Gone;
                }

                if (PassFailParametersLayout != null)
                {
                    PassFailParametersLayout.Visibility= Android.Views.ViewStates.Gone;
                }
            }
            else if (VM.AutoTestTemplate?.IsISO9972Template() ?? false)
            {
                
                // Same inflate-once-then-toggle pattern for the ISO 9972 form.
                if (ISOParametersLayout == null)
                {
                    ISOParametersLayout = LayoutInflater.Inflate(Resource.Layout.item_newtest_iso_format, ContentFrame, false);
                    ContentFrame.AddView(ISOParametersLayout);
                }
                else
                {
                    ISOParametersLayout.Visibility = Android.Views.ViewStates.Visible;
                }
                
                if (AttmaParametersLayout != null)
                {
                    AttmaParametersLayout.Visibility = Android.Views.ViewStates.Gone;
                }

                if (Title24ParametersLayout != null)
                {
                    Title24ParametersLayout.Visibility = Android.Views.ViewStates.Gone;
                }

                if (Resnet380ParametersLayout != null)
                {
                    Resnet380ParametersLayout.Visibility = Android.Views.ViewStates.Gone;
                }
                
                if (PassFailParametersLayout != null)
                {
                    PassFailParametersLayout.Visibility = Android.Views.ViewStates.Gone;
                }
            }
            else if ((VM.AutoTestTemplate?.IsRESNET380Template() ?? false)||(VM.AutoTestTemplate?.IsRESNET3802019Template() ?? false))
            {
                // Both RESNET 380 template variants share this one form. The later binding step
                // checks the 2016 and 2019 standards for the same reason.
                if (Resnet380ParametersLayout == null){
                    Resnet380ParametersLayout = LayoutInflater.Inflate(Resource.Layout.item_newtest_resnet380, ContentFrame, false);
                    ContentFrame.AddView(Resnet380ParametersLayout);
                }
                else
                {
                    Resnet380ParametersLayout.Visibility = Android.Views.ViewStates.Visible;
                }

                if (AttmaParametersLayout != null)
                {
                    AttmaParametersLayout.Visibility = Android.Views.ViewStates.Gone;
                }

                if (Title24ParametersLayout != null)
                {
                    Title24ParametersLayout.Visibility = Android.Views.ViewStates.Gone;
                }

                if (ISOParametersLayout != null)
                {
                    ISOParametersLayout.Visibility = Android.Views.ViewStates.Gone;
                }

                if (PassFailParametersLayout != null)
                {
                    PassFailParametersLayout.Visibility = Android.Views.ViewStates.Gone;
                }

                // The number-of-stories input is shown only when the template requires it, and is
                // re-evaluated on every resume.
                if (VM.AutoTestTemplate?.IsNumberStoriesRequired ?? false)
                {
                    Resnet380NumberStoriesInputLayout.Visibility = Android.Views.ViewStates.Visible;
                }
                else
                {
                    Resnet380NumberStoriesInputLayout.Visibility = Android.Views.ViewStates.Gone;
                }

            }
            else
            {
                // Fallback for any template not matched above, including a null template. The
                // pass/fail form is inflated or re-shown and all others are hidden.
                if (PassFailParametersLayout == null)
                {
                    PassFailParametersLayout = LayoutInflater.Inflate(Resource.Layout.item_newtest_passfai_setup, ContentFrame, false);
                    ContentFrame.AddView(PassFailParametersLayout);
                }
                else
                {
                    PassFailParametersLayout.Visibility = Android.Views.ViewStates.Visible;
                }

                if (AttmaParametersLayout != null)
                {
                    AttmaParametersLayout.Visibility = Android.Views.ViewStates.Gone;
                }

                if (Title24ParametersLayout != null)
                {
                    Title24ParametersLayout.Visibility = Android.Views.ViewStates.Gone;
                }

                if (ISOParametersLayout != null)
                {
                    ISOParametersLayout.Visibility = Android.Views.ViewStates.Gone;
                }

                if (Resnet380ParametersLayout != null)
                {
                    Resnet380ParametersLayout.Visibility = Android.Views.ViewStates.Gone;
                }
            }

            // fan location only for house enclosures
            if (FanLocationSpinner != null && FanLocationHeader != null)
            {
                // A null template gives a null EnclosureType, which is not House, so the fan
                // location is hidden. The outer check skips this whole step when either view is
                // missing from the current hierarchy.
                if (VM.AutoTestTemplate?.EnclosureType != EnclosureType.House)
                {
                    FanLocationHeader.Visibility = Android.Views.ViewStates.Gone;
                    FanLocationSpinner.Visibility = Android.Views.ViewStates.Gone;
                }
                else
                {
                    FanLocationHeader.Visibility = Android.Views.ViewStates.Visible;
                    FanLocationSpinner.Visibility = Android.Views.ViewStates.Visible;
                }
            }

            if(GaugeLocationHeader != null && GaugeLocationSpinner != null)
            {
                // Gauge location is hidden only for duct enclosures. A null template is not Duct,
                // so it leaves the gauge location visible.
                if(VM.AutoTestTemplate?.EnclosureType == EnclosureType.Duct)
                {
                    GaugeLocationHeader.Visibility= Android.Views.ViewStates.Gone;
                    GaugeLocationSpinner.Visibility= Android.Views.ViewStates.Gone;
                }
                else
                {
                    GaugeLocationHeader.Visibility= Android.Views.ViewStates.Visible;
                    GaugeLocationSpinner.Visibility= Android.Views.ViewStates.Visible;
                }
            }

            // InitViewsAndCreateHandlers assigns adapters, restores selections and attaches
            // handlers before CreateViewBindings runs. Both run at most once per activity
            // instance, because the flag is set straight after them.
            if (!_bindingsSet)
            {
                InitViewsAndCreateHandlers();
                CreateViewBindings();
                _bindingsSet = true;
            }

            // With a template named N and a parameters title T, TitleText becomes "N - T".
            // Title24TitleText gets the same text only for duct tests and the leakage-target
            // prompt otherwise. With no template, both show T alone.
            var passFailParametersTitle = VM.PassFailParametersTitleText;
            if (VM.AutoTestTemplate != null)
            {
                if (TitleText != null)
                {
                    TitleText.Text = VM.AutoTestTemplate.Name + " - " + passFailParametersTitle;
                }

                if (Title24TitleText != null)
                {
                    if (VM.AutoTestTemplate.IsDuctTest)
                    {
                        Title24TitleText.Text = VM.AutoTestTemplate.Name + " - " + passFailParametersTitle;
                    }
                    else
                    {
                        Title24TitleText.Text = VMStrings.Title24.EnterBuildingLeakageTargetRequired;
                    }
                }
            }
            else
            {
                if (TitleText != null)
                {
                    TitleText.Text = passFailParametersTitle;
                }

                if (Title24TitleText != null)
                {
                    Title24TitleText.Text = passFailParametersTitle;
                }
            }

            // Header texts and the Title24 floor area hint are plain assignments, so they are
            // refreshed from the view model on every resume rather than through bindings.
            if (PassFailResultUnitSpinnerHeader != null)
            {
                PassFailResultUnitSpinnerHeader.Text = VMStrings.SelectPassingResultUnit;
            }

            if (ClimateZoneHeader != null)
            {
                ClimateZoneHeader.Text = VMStrings.ClimateZone;
            }

            if (Title24FloorAreaLayout != null)
            {
                Title24FloorAreaLayout.Hint = VM.ConditionedFloorAreaHeader;
            }

            // Runs last, because it chooses between the ATTMA and ISO forms by their visibility,
            // which was settled above.
            InitializeUnitStrings();
        }

        /// <summary>
        /// Runs the view model's command for the test-points page, then returns the base class's
        /// result for the back press.
        /// </summary>
        public override System.Threading.Tasks.Task<bool> BackPressed()
        {
            VM.GoToNewTestSelectTestPointsPageCommand.Execute(null);
            return base.BackPressed();
        }

        #endregion Lifecycle

        #region Setup
        /// <summary>
        /// Undoes the subscriptions made in CreateViewBindings and CreateEventHandlers after the
        /// base class has detached its own. Named handlers are removed by reference, since
        /// delegates to the same method on the same instance compare equal.
        /// </summary>
        protected override void DetachBindingsAndHandlers()
        {
            base.DetachBindingsAndHandlers();

            // views
            if (AmountInputLayout != null)
            {
                AmountInputLayout.SystemUiVisibilityChange -= (s, e) => UpdateSoftInputView(s); ;
            }
            if (PassFailResultDeterminerSpinnerHeader != null)
            {
                PassFailResultDeterminerSpinnerHeader.SystemUiVisibilityChange -= (s, e) => UpdateSoftInputView(s); ;
            }
            if (PassFailResultDeterminerSpinner != null)
            {
                PassFailResultDeterminerSpinner.SystemUiVisibilityChange -= (s, e) => UpdateSoftInputView(s); ;
            }
            if (PassFailResultUnitSpinnerHeader != null)
            {
                PassFailResultUnitSpinnerHeader.SystemUiVisibilityChange -= (s, e) => UpdateSoftInputView(s); ;
            }
            if (PassFailResultUnitSpinnerHeader != null)
            {
                PassFailResultUnitSpinner.SystemUiVisibilityChange -= (s, e) => UpdateSoftInputView(s); ;
            }
            if (ClimateZoneSpinner != null)
            {
                ClimateZoneSpinner.SystemUiVisibilityChange -= (s, e) => UpdateSoftInputView(s);
            }
            if (ClimateZoneHeader != null)
            {
                ClimateZoneHeader.SystemUiVisibilityChange -= (s, e) => UpdateSoftInputView(s);
            }
            if (AreaInputLayout != null)
            {
                AreaInputLayout.SystemUiVisibilityChange -= (s, e) => UpdateSoftInputView(s); ;
            }
            if (VolumeInputLayout != null)
            {
                VolumeInputLayout.SystemUiVisibilityChange -= (s, e) => UpdateSoftInputView(s); ;
            }
            if (EnvelopeAreaInputLayout != null)
            {
                EnvelopeAreaInputLayout.SystemUiVisibilityChange -= (s, e) => UpdateSoftInputView(s); ;
            }
            if (Title24MeasuredAhuAirflowText != null)
            {
                Title24MeasuredAhuAirflowText.SystemUiVisibilityChange -= (s, e) => UpdateSoftInputView(s); ;
            }

            if (Resnet380FloorAreaInputLayout != null)
            {
                Resnet380FloorAreaInputLayout.SystemUiVisibilityChange -= (s, e) => UpdateSoftInputView(s);
            }
            if (Resnet380VolumeInputLayout != null)
            {
                Resnet380VolumeInputLayout.SystemUiVisibilityChange -= (s, e) => UpdateSoftInputView(s);
            }

            if(RequiredText != null)
            {
                RequiredText.SystemUiVisibilityChange -= (s, e) => UpdateSoftInputView(s);
            }

            NextButton.Click -= (s, e) => FormUtils.FocusAndHideKeyboard(s as Android.Views.View);

            // CancelClick is a named method, so removing it here matches the delegate that
            // CreateEventHandlers added.
            CancelButton.Click -= CancelClick;

            // StartShowPopup is an event on the view model held by App.Locator. Removing this
            // handler stops that view model from calling into this activity after it has detached.
            VM.StartShowPopup -= VM_StartShowPopup;
            if (PassFailResultDeterminerSpinner != null)
            {
                // Each ItemSelected removal is guarded, because a spinner is only found when the
                // form that holds it has been inflated.
                PassFailResultDeterminerSpinner.ItemSelected -= ResultsSpinner_ItemSelected;
            }
            if (PassFailResultUnitSpinner != null)
            {
                PassFailResultUnitSpinner.ItemSelected -= PassFailResultUnitSpinner_ItemSelected;
            }

            if (Title24DuctTestCategorySpinner != null)
            {
                Title24DuctTestCategorySpinner.ItemSelected -= Title24DuctTestCategorySpinner_ItemSelected;
            }

            if (Title24DuctTestBuildingSpinner != null)
            {
                Title24DuctTestBuildingSpinner.ItemSelected -= Title24DuctTestBuildingSpinner_ItemSelected;
            }
            if (Title24DuctTestCodeSpinner != null)
            {
                Title24DuctTestCodeSpinner.ItemSelected -= Title24DuctTestCodeSpinner_ItemSelected;
            }
            if (Title24DuctTestConditionsSpinner != null)
            {
                Title24DuctTestConditionsSpinner.ItemSelected -= Title24DuctTestConditionsSpinner_ItemSelected;
            }

            if (Title24DuctLeakageMethodSpinner != null)
            {
                Title24DuctLeakageMethodSpinner.ItemSelected -= Title24DuctLeakageMethodSpinner_ItemSelected;
            }

            if (Title24AhuMethodSpinner != null)
            {
                Title24AhuMethodSpinner.ItemSelected -= Title24AhuMethodSpinner_ItemSelected;
            }
            if (AttmaBuildingUseSpinner != null)
            {
                AttmaBuildingUseSpinner.ItemSelected -= AttmaBuildingUseSpinner_ItemSelected;
            }
            if (AttmaTestMethodSpinner != null)
            {
                AttmaTestMethodSpinner.ItemSelected -= AttmaTestMethodSpinner_ItemSelected;
            }

            if (ISOTestMethodSpinner != null)
            {
                ISOTestMethodSpinner.ItemSelected -= ISOTestMethodSpinner_ItemSelected;
            }

            if (GaugeLocationSpinner != null)
            {
                GaugeLocationSpinner.ItemSelected -= GaugeLocationSpinner_ItemSelected;
            }

            if (ClimateZoneSpinner != null)
            {
                ClimateZoneSpinner.ItemSelected -= ClimateZoneSpinner_ItemSelected;
            }

            if (FanLocationSpinner != null)
            {
                FanLocationSpinner.ItemSelected -= FanLocationSpinner_ItemSelected;
            }

            if (TestDirectionSpinner != null)
            {
                TestDirectionSpinner.ItemSelected -= TestDirectionSpinner_ItemSelected;
            }
        }
        #endregion Setup

        #region Viewmodel Events
        /// <summary>
        /// Reacts only to the TemplateValidationErrors target and ignores all others. The errors
        /// shown are read from VM.ComplianceValidationErrors when the event fires, not taken from
        /// the event args.
        /// </summary>
        void VM_StartShowPopup(object sender, PopupEventArgs e)
        {
            if (e.Target == PopupEventArgsTarget.TemplateValidationErrors)
            {
                ShowValidationErrors(VM.ComplianceValidationErrors);
            }
        }
        #endregion Viewmodel Event Handlers

        #region Event Handlers
        /// <summary>
        /// The confirmation dialog is started through RunOnUiThread with an async lambda, so the
        /// click handler returns without waiting for the dialog to finish.
        /// </summary>
        private void CancelClick(object sender, EventArgs e)
        {
            RunOnUiThread(async () => await TestDataManager.ShowCancelAutoTestDialogAsync());
        }

        /// <summary>
        /// Spinner rows map one-to-one onto DuctTestAirFlowMethodList, because the adapter was
        /// built from that same list. Picking the third row stores VM.DuctTestAirFlowMethodList[2].
        /// The new value also drives the measured-airflow field's visibility through its binding.
        /// </summary>
        private void Title24AhuMethodSpinner_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            VM.DuctTestAirflowMethod = VM.DuctTestAirFlowMethodList[e.Position];
        }

        /// <summary>
        /// Position indexes VM.DuctTestMethodList, the list the adapter was built from.
        /// </summary>
        private void Title24DuctLeakageMethodSpinner_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            VM.DuctTestMethod = VM.DuctTestMethodList[e.Position];
        }
        /// <summary>
        /// Position indexes VM.DuctTestConditionList, the list the adapter was built from.
        /// </summary>
        private void Title24DuctTestConditionsSpinner_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            VM.DuctTestCondition = VM.DuctTestConditionList[e.Position];
        }

        /// <summary>
        /// Position indexes VM.Title24CodeStandards, the list the adapter was built from.
        /// </summary>
        private void Title24DuctTestCodeSpinner_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            VM.Title24CodeStandard = VM.Title24CodeStandards[e.Position];
        }

        /// <summary>
        /// Position indexes VM.Title24BuildingTypes, the list the adapter was built from.
        /// </summary>
        private void Title24DuctTestBuildingSpinner_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            VM.Title24BuildingType = VM.Title24BuildingTypes[e.Position];
        }

        /// <summary>
        /// Position indexes VM.DuctTestComplianceCategoryList, the list the adapter was built from.
        /// </summary>
        private void Title24DuctTestCategorySpinner_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            VM.DuctTestComplianceCategory = VM.DuctTestComplianceCategoryList[e.Position];
        }

        /// <summary>
        /// PassFailDeterminerChoices is the list the current adapter was built from, both at setup
        /// and each time the unit spinner rebuilds it.
        /// </summary>
        private void ResultsSpinner_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            VM.SelectedPassFailDeterminer = VM.PassFailDeterminerChoices[e.Position];
        }

        /// <summary>
        /// Changing the unit rebuilds the determiner spinner. The current determiner's index is
        /// read after the new unit is stored, so it reflects the choices as the view model now
        /// exposes them. Replacing the adapter resets the spinner, and that index is then
        /// reapplied. With no determiner selected, or when IndexOf returns -1 because the
        /// determiner is absent, selectedOption stays negative and no selection is restored.
        /// </summary>
        private void PassFailResultUnitSpinner_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            VM.SelectedPassFailResultUnit = VM.PassFailResultUnitChoices[e.Position];

            // update the pass fail results spinner
            int selectedOption = -1;
           
            if (VM.SelectedPassFailDeterminer != null)
            {
                selectedOption = VM.PassFailDeterminerChoices.IndexOf(VM.SelectedPassFailDeterminer);
            }

            PassFailResultDeterminerSpinner.Adapter = VM.PassFailDeterminerChoices
                .GetAdapter(GetPassFailChoicesAdapter);

            if(selectedOption>=0)
            {
                PassFailResultDeterminerSpinner.SetSelection(selectedOption);
            }
        }

        /// <summary>
        /// Adapter rows are the DisplayString of each VM.ClimateZones element in order, so the
        /// position maps back to the zone object.
        /// </summary>
        private void ClimateZoneSpinner_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            VM.SelectedClimateZone = VM.ClimateZones[e.Position];
        }

        /// <summary>
        /// Stores the gauge location object at the chosen row; the row order matches
        /// VM.GaugeLocations.
        /// </summary>
        private void GaugeLocationSpinner_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            VM.SelectedGaugeLocation = VM.GaugeLocations[e.Position];
        }

        /// <summary>
        /// Only attached for House enclosures, so fan locations are written back only when the
        /// spinner is shown.
        /// </summary>
        private void FanLocationSpinner_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            VM.TestFanInstallLocation = VM.FanLocations[e.Position];
        }

        /// <summary>
        /// Rows come from VM.AttmaTestMethods in order, so the position selects the matching method
        /// object.
        /// </summary>
        private void AttmaTestMethodSpinner_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            VM.AttmaTestMethod = VM.AttmaTestMethods[e.Position];
        }

        /// <summary>
        /// Rows come from VM.AttmaBuildingUses in order, so the position selects the matching
        /// building use object.
        /// </summary>
        private void AttmaBuildingUseSpinner_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            VM.AttmaBuildingUse = VM.AttmaBuildingUses[e.Position];
        }

        /// <summary>
        /// Rows come from VM.ISOTestMethods in order, so the position selects the matching method
        /// object.
        /// </summary>
        private void ISOTestMethodSpinner_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            VM.ISOTestMethod = VM.ISOTestMethods[e.Position];
        }

        /// <summary>
        /// Only attached when the template is not dual-direction multipoint; rows follow
        /// VM.TestPressurizationTypes.
        /// </summary>
        private void TestDirectionSpinner_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            VM.TestPressurizationType = VM.TestPressurizationTypes[e.Position];
        }

        #endregion Event Handlers

        #region Form Setup for PassFail and HS
        /// <summary>
        /// Initial prep for the PassFail and HS Forms.  Centralized here since these are a bit
        /// more complex than most forms because of the dynamic aspects of the forms.
        /// </summary>
        private void InitViewsAndCreateHandlers()
        {
            // setup the spinners
            if (PassFailResultUnitSpinner != null)
            {
                // GetAdapter wraps the list in an adapter that calls the given delegate for each
                // row. The determiner spinner's adapter is set under the unit spinner's null
                // check, so it gets one here only when the unit spinner was found.
                PassFailResultUnitSpinner.Adapter = VM.PassFailResultUnitChoices
                    .GetAdapter(GetPassFailUnitAdapter);

                PassFailResultDeterminerSpinner.Adapter = VM.PassFailDeterminerChoices
                    .GetAdapter(GetPassFailChoicesAdapter);
            }

            // Only the Title24 Forms
            if (VM.AutoTestTemplate?.IsTitle24Template() ?? false)
            {
                // The Title24 lists are lists of strings, so they go straight to
                // GetStringListAdapter. The spinners are dereferenced without null checks because
                // the Title24 form was inflated just before this runs.
                Title24DuctTestCategorySpinner.Adapter = VM.DuctTestComplianceCategoryList
                    .GetAdapter(GetStringListAdapter);

                Title24DuctTestBuildingSpinner.Adapter = VM.Title24BuildingTypes
                    .GetAdapter(GetStringListAdapter);

                Title24DuctTestCodeSpinner.Adapter = VM.Title24CodeStandards
                    .GetAdapter(GetStringListAdapter);

                Title24DuctTestConditionsSpinner.Adapter = VM.DuctTestConditionList
                    .GetAdapter(GetStringListAdapter);

                Title24DuctLeakageMethodSpinner.Adapter = VM.DuctTestMethodList
                    .GetAdapter(GetStringListAdapter);

                Title24AhuMethodSpinner.Adapter = VM.DuctTestAirFlowMethodList
                    .GetAdapter(GetStringListAdapter);
            }
            // Only the ATTMA Forms
            if (VM.AutoTestTemplate?.IsATTMATemplate() ?? false)
            {
                // ATTMA and the later lists hold objects, so a list of their DisplayString values
                // is projected. ToList copies the strings once: the spinner shows the names as
                // they were at this moment, while the selection handlers still index the original
                // object list by position.
                AttmaBuildingUseSpinner.Adapter = VM.AttmaBuildingUses.Select(b => b.DisplayString).ToList()
                    .GetAdapter(GetStringListAdapter);

                AttmaTestMethodSpinner.Adapter = VM.AttmaTestMethods.Select(b => b.DisplayString).ToList()
                    .GetAdapter(GetStringListAdapter);
            }
            // The ISO test method spinner gets its adapter only for ISO 9972 templates, matching
            // the form shown by OnResumeFragments.
            if (VM.AutoTestTemplate?.IsISO9972Template() ?? false)
            {
                ISOTestMethodSpinner.Adapter = VM.ISOTestMethods.Select(t => t.DisplayString).ToList()
                    .GetAdapter(GetStringListAdapter);
            }

            // These shared spinners are keyed on whether the widget was found rather than on the
            // template, since they can appear in more than one form.
            if (GaugeLocationSpinner != null)
            {
                GaugeLocationSpinner.Adapter = VM.GaugeLocations.Select(g => g.DisplayString).ToList()
                .GetAdapter(GetStringListAdapter);
            }

            if (ClimateZoneSpinner != null)
            {
                ClimateZoneSpinner.Adapter = VM.ClimateZones.Select(c => c.DisplayString).ToList()
                    .GetAdapter(GetStringListAdapter);
            }

            if (FanLocationSpinner != null)
            {
                FanLocationSpinner.Adapter = VM.FanLocations.Select(f => f.DisplayString).ToList()
                    .GetAdapter(GetStringListAdapter);
            }

            if (TestDirectionSpinner != null)
            {
                TestDirectionSpinner.Adapter = VM.TestPressurizationTypes.Select(p => p.DisplayString).ToList()
                    .GetAdapter(GetStringListAdapter);
            }

            // Must follow the adapter assignments, because SetSelection positions refer to adapter
            // rows. On an empty adapter there is nothing to select.
            CreateEventHandlers();
        }

        /// <summary>
        /// Serves as the binding converter for the measured AHU airflow field. The field is visible
        /// only when the chosen method equals the localized MeasuredAirflowMethod string exactly;
        /// any other value, including null, gives Gone. Being static, it reaches the strings
        /// through Droid.App.Locator.AutoTest rather than the instance's VMStrings.
        /// </summary>
        private static ViewStates DuctTestAirflowMethodToTitle24MeasuredAhuAirflowTextVisiblity(string ductTestAirflowMethod)
        {
            if (ductTestAirflowMethod == Droid.App.Locator.AutoTest.VMStrings.Title24.MeasuredAirflowMethod){
                return ViewStates.Visible;
            }
            else
            {
                return ViewStates.Gone;
            }
        }

        /// <summary>
        /// Sets the hints and header labels of whichever of the ATTMA or ISO forms is currently
        /// visible; the other forms get theirs from bindings or OnResumeFragments. Each lookup sits
        /// in a using block, so the temporary managed wrapper is disposed once its hint is set
        /// while the view itself stays in the layout.
        /// </summary>
        private void InitializeUnitStrings()
        {
            if (AttmaParametersLayout != null && AttmaParametersLayout.Visibility == ViewStates.Visible)
            {
                using (var layout = AttmaParametersLayout.FindViewById<TextInputLayout>(Resource.Id.attmaSetup_permeabilityLayout))
                {
                    layout.Hint = VM.AirPermeabilityHeader;
                }
                using (var layout = AttmaParametersLayout.FindViewById<TextInputLayout>(Resource.Id.newTestSelectCriteria_envelopeAreaInputLayout))
                {
                    layout.Hint = VM.TestedEnvelopeAreaHeader;
                }
                using (var layout = AttmaParametersLayout.FindViewById<TextInputLayout>(Resource.Id.attmaSetup_accuracyLayout))
                {
                    // The accuracy hints append " (%)*" to the localized label, so a label L is
                    // shown as "L (%)*".
                    layout.Hint = VM.VMStrings.AccuracyOfBuildingMeasurementsPlusMinus + " (%)*";
                }
                using (var layout = AttmaParametersLayout.FindViewById<TextInputLayout>(Resource.Id.attmaSetup_legalPlotLayout))
                {
                    layout.Hint = VM.VMStrings.LegalPlotNumber;
                }
                using (var layout = AttmaParametersLayout.FindViewById<TextInputLayout>(Resource.Id.attmaSetup_propertyIdLayout))
                {
                    layout.Hint = VM.VMStrings.UniquePropertyId;
                }
                using (var layout = AttmaParametersLayout.FindViewById<TextInputLayout>(Resource.Id.attmaSetup_propertyIdLayout))
                {
                    layout.Hint = VM.VMStrings.UniquePropertyId;
                }
                using (var spinnerTitle = AttmaParametersLayout.FindViewById<Android.Widget.TextView>(Resource.Id.attmaSetup_buildingUseHeader))
                {
                    spinnerTitle.Hint = VM.VMStrings.BuildingUse;
                }
                using (var spinnerTitle = AttmaParametersLayout.FindViewById<Android.Widget.TextView>(Resource.Id.attmaSetup_testMethodHeader))
                {
                    spinnerTitle.Hint = VM.VMStrings.TestMethod;
                }
            }
            else if (ISOParametersLayout != null && ISOParametersLayout.Visibility == ViewStates.Visible)
            {
                // Only the accuracy hints are set here. The ISO floor area, volume and envelope
                // hints come from bindings in CreateViewBindings.
                using (var layout = ISOParametersLayout.FindViewById<TextInputLayout>(Resource.Id.newTestSelectCriteria_isoFloorAreaAccuracyLayout))
                {
                    layout.Hint = VM.VMStrings.AccuracyOfFloorAreaMeasurementsPlusMinus + " (%)*";
                }
                using (var layout = ISOParametersLayout.FindViewById<TextInputLayout>(Resource.Id.newTestSelectCriteria_isoEnvelopeAreaAccuracyLayout))
                {
                    layout.Hint = VM.VMStrings.AccuracyOfEnvelopeAreaMeasurementsPlusMinus + " (%)*";
                }
                using (var layout = ISOParametersLayout.FindViewById<TextInputLayout>(Resource.Id.newTestSelectCriteria_isoVolumeAccuracyLayout))
                {
                    layout.Hint = VM.VMStrings.AccuracyOfVolumeMeasurementsPlusMinus + " (%)*";
                }
            }
        }
        #endregion


        #region Bindings
        /// <summary>
        /// Create the views bindings.  This requires creating the subviews (in the cases of HS and PassFail)
        /// initializing the spinners and the rest of the UI for those views, then creating the bindings.
        /// We only create the bindings once.
        /// </summary>
        private void CreateViewBindings()
        {
            // Each SystemUiVisibilityChange subscription makes its view lay itself out again
            // through UpdateSoftInputView. Every binding below is guarded by a null check or a
            // template test, because widget properties resolve only inside the inflated form. In
            // the amount block, the Enabled binding passes fallback true and null value false, and
            // the Hint binding passes fallback "". A missing template or result unit along the
            // path then yields those values.
            if (AmountInputLayout != null)
            {
                AmountInputLayout.SystemUiVisibilityChange += (s, e) => UpdateSoftInputView(s);
            }
            if (PassFailResultDeterminerSpinnerHeader != null)
            {
                PassFailResultDeterminerSpinnerHeader.SystemUiVisibilityChange += (s, e) => UpdateSoftInputView(s);
            }
            if (PassFailResultDeterminerSpinner != null)
            {
                PassFailResultDeterminerSpinner.SystemUiVisibilityChange += (s, e) => UpdateSoftInputView(s);
            }
            if (PassFailResultUnitSpinnerHeader != null)
            {
                PassFailResultUnitSpinnerHeader.SystemUiVisibilityChange += (s, e) => UpdateSoftInputView(s);
            }
            if (PassFailResultUnitSpinnerHeader != null)
            {
                PassFailResultUnitSpinner.SystemUiVisibilityChange += (s, e) => UpdateSoftInputView(s);
            }
            if (ClimateZoneSpinner != null)
            {
                ClimateZoneSpinner.SystemUiVisibilityChange += (s, e) => UpdateSoftInputView(s);
            }
            if (ClimateZoneHeader != null)
            {
                ClimateZoneHeader.SystemUiVisibilityChange += (s, e) => UpdateSoftInputView(s);
            }
            if (AreaInputLayout != null)
            {
                AreaInputLayout.SystemUiVisibilityChange += (s, e) => UpdateSoftInputView(s);
            }
            if (VolumeInputLayout != null)
            {
                VolumeInputLayout.SystemUiVisibilityChange += (s, e) => UpdateSoftInputView(s);
            }
            if (EnvelopeAreaInputLayout != null)
            {
                EnvelopeAreaInputLayout.SystemUiVisibilityChange += (s, e) => UpdateSoftInputView(s);
            }
            if (Title24MeasuredAhuAirflowText != null)
            {
                Title24MeasuredAhuAirflowText.SystemUiVisibilityChange += (s, e) => UpdateSoftInputView(s);
            }
            if (Resnet380FloorAreaInputLayout != null)
            {
                Resnet380FloorAreaInputLayout.SystemUiVisibilityChange += (s, e) => UpdateSoftInputView(s);
            }
            if (Resnet380VolumeInputLayout != null)
            {
                Resnet380VolumeInputLayout.SystemUiVisibilityChange += (s, e) => UpdateSoftInputView(s);
            }
            if(RequiredText != null)
            {
                RequiredText.SystemUiVisibilityChange -= (s, e) => UpdateSoftInputView(s);
            }

            // bindings:
            if (AmountInputLayout != null)
            {
                // amount

                // Visibility
                AddBinding(
                        this.SetBinding(() => VM.SelectedPassFailResultUnit,
                            () => AmountInputLayout.Visibility,
                             BindingMode.Default,
                             null,
                             null)
                                .ConvertSourceToTarget(Converters.NullToGoneConverter));

                // Text Binding
                AddBinding(
                    this.SetBinding(() => VM.TestPassMaxAmount,
                        () => this.AmountText.Text, BindingMode.TwoWay));

                // Enabled Binding
                AddBinding(
                    this.SetBinding(() => VM.AutoTestTemplate.IsPassFailAmountUserEntered,
                        () => AmountText.Enabled, BindingMode.Default, true, false));

                // Hint Binding (for hint in text entry, indicates the result unit name)
                AddBinding(
                    this.SetBinding(() => VM.SelectedPassFailResultUnit.ResultUnit.Name,
                        () => AmountInputLayout.Hint, BindingMode.Default, "", null));
            }

            // The text binding writes edits back to VM.TestedAreaVolume. The hint follows
            // TestedAreaVolumeHeader one way, so header changes in the view model reach the field.
            if (VolumeInputLayout != null)
            {
                // volume
                AddBinding(
                    this.SetBinding(() => VM.TestedAreaVolume,
                        () => VolumeText.Text, BindingMode.TwoWay));

                AddBinding(
                     this.SetBinding(() => VM.TestedAreaVolumeHeader,
                         () => VolumeInputLayout.Hint));
            }

            if (AreaInputLayout != null)
            {
                // The floor area text is two-way. The hint is bound one way, so it updates
                // whenever the view model raises a change for ConditionedFloorAreaHeader.
                AddBinding(
                    this.SetBinding(() => VM.ConditionedFloorArea,
                        () => AreaText.Text, BindingMode.TwoWay));

                AddBinding(
                      this.SetBinding(() => VM.ConditionedFloorAreaHeader,
                          () => AreaInputLayout.Hint));
            }

            if (EnvelopeAreaInputLayout != null)
            {
                // The envelope field binds through EnvelopeText while the null check uses the
                // layout. Both resolve only when the form that holds them is inflated.
                AddBinding(
                    this.SetBinding(() => VM.TestedEnvelopeArea,
                        () => EnvelopeText.Text, BindingMode.TwoWay));


                AddBinding(
                      this.SetBinding(() => VM.TestedEnvelopeAreaHeader,
                          () => EnvelopeAreaInputLayout.Hint));
            }

            // Hide the pass fail results determiner spinner when no result unit is selected
            if (PassFailResultDeterminerSpinnerHeader != null)
            {
                // With no unit selected, NullToGoneConverter hides both the determiner header and
                // its spinner, so a determiner can only be picked after a unit. Clearing the unit
                // back to null hides them again.
                AddBinding(
                    this.SetBinding(() => VM.SelectedPassFailResultUnit,
                        () => PassFailResultDeterminerSpinnerHeader.Visibility)
                        .ConvertSourceToTarget(Converters.NullToGoneConverter));

                AddBinding(
                    this.SetBinding(() => VM.SelectedPassFailResultUnit,
                        () => PassFailResultDeterminerSpinner.Visibility)
                       .ConvertSourceToTarget(Converters.NullToGoneConverter));
                // Update the Pass/Fail Determiner Spinner Header
                AddBinding(
                     this.SetBinding(() => VM.PassFailDeterminerHeader,
                         () => PassFailResultDeterminerSpinnerHeader.Text));
            }

            // The unit header and spinner appear only when the template has more than one result
            // unit. With a single unit, the unit picker stays hidden.
            if (PassFailResultUnitSpinner != null)
            {
                // pass fail result type spinner
                AddBinding(this.SetBinding(() => VM.AutoTestTemplate.HasMultiplePassFailResultUnits,
                    () => PassFailResultUnitSpinnerHeader.Visibility)
                        .ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));

                AddBinding(this.SetBinding(() => VM.AutoTestTemplate.HasMultiplePassFailResultUnits,
                    () => PassFailResultUnitSpinner.Visibility)
                        .ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
            }

            // climate zone is only available if required
            if (ClimateZoneSpinner != null)
            {
                // The climate zone spinner and header both follow RequiresClimateZone, so they are
                // shown or hidden together.
                AddBinding(
                    this.SetBinding(() => VM.AutoTestTemplate.RequiresClimateZone,
                        () => ClimateZoneSpinner.Visibility)
                        .ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));

                AddBinding(
                    this.SetBinding(() => VM.AutoTestTemplate.RequiresClimateZone,
                        () => ClimateZoneHeader.Visibility)
                        .ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
            }

            // set the visibility of the pass fail views
            if (VM.AutoTestTemplate?.Standard != RCloudStandard.Generic)
            {
                // These bindings are made only when the standard is not Generic. A null template
                // also passes, because null is not equal to Generic. For Generic templates the
                // three fields keep the visibility set in their layout.
                if (AreaInputLayout != null)
                {
                    AddBinding(
                        this.SetBinding(() => VM.PassFailResultRequiresFloorArea,
                            () => AreaInputLayout.Visibility)
                            .ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
                }

                if (VolumeInputLayout != null)
                {
                    AddBinding(
                        this.SetBinding(() => VM.PassFailResultRequiresVolume,
                            () => VolumeInputLayout.Visibility)
                            .ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
                }

                if (EnvelopeAreaInputLayout != null)
                {
                    AddBinding(
                        this.SetBinding(() => VM.PassFailResultRequiresEnvelopeArea,
                            () => EnvelopeAreaInputLayout.Visibility)
                            .ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
                }
            }

            // Set the visibility of the title 24 views
            if (VM.AutoTestTemplate?.Standard == RCloudStandard.Title24)
            {
                // blower door amount
                AddBinding(
                    this.SetBinding(() => VM.TestPassMaxAmount,
                        () => this.Title24BlowerDoorAmountText.Text, BindingMode.TwoWay));

                // condenser cooling capacity
                AddBinding(
                    this.SetBinding(() => VM.CondenserCoolingCapacity,
                        () => this.Title24CoolingCapacityText.Text, BindingMode.TwoWay));

                // In the Title24 block, TestPassMaxAmount is bound to the blower door amount
                // field, the same property the pass/fail amount field uses. Whichever form is
                // showing edits the same value.
                AddBinding(
                    this.SetBinding(() => VM.HeatingCapacity,
                        () => this.Title24HeatingCapacityText.Text, BindingMode.TwoWay));

                AddBinding(
                    this.SetBinding(() => VM.ConditionedFloorArea,
                        () => this.Title24FloorAreaText.Text, BindingMode.TwoWay));

                // The leakage factor and, below, the allowable leakage rate are one-way: the view
                // model derives them and the fields only display them.
                AddBinding(
                   this.SetBinding(() => VM.DuctLeakageFactor,
                       () => this.Title24DuctLeakageFactorText.Text));

                // measured ahu air flow
                AddBinding(
                    this.SetBinding(() => VM.MeasuredAhuAirFlow,
                        () => this.Title24MeasuredAhuAirflowText.Text, BindingMode.TwoWay));

                // duct leakage allowed
                AddBinding(
                    this.SetBinding(() => VM.DuctLeakageAllowed,
                        () => this.Title24TargetAllowableLeakageRateText.Text));

                // Measured Airflow Method specified when AHU Method is Measured
                AddBinding(
                        this.SetBinding(() => VM.DuctTestAirflowMethod,
                            () => Title24MeasuredAhuAirflowText.Visibility)
                                .ConvertSourceToTarget(DuctTestAirflowMethodToTitle24MeasuredAhuAirflowTextVisiblity));
            }
            else if (VM.AutoTestTemplate?.Standard == RCloudStandard.ATTMA)
            {
                // permeability
                AddBinding(this.SetBinding(() => VM.TestPassMaxAmount,
                    () => this.AttmaPermeabilityText.Text, BindingMode.TwoWay));

                // tested envelope area
                AddBinding(this.SetBinding(() => VM.TestedEnvelopeArea,
                    () => this.AttmaEnvelopeAreaText.Text, BindingMode.TwoWay));

                // accuracy
                AddBinding(this.SetBinding(() => VM.OverallBuildingMeasurementAccuracy,
                    () => this.AttmaBuildingAccuracyText.Text, BindingMode.TwoWay));

                // The legal plot number and the unique property id are free-text fields, bound two
                // way without converters.
                AddBinding(this.SetBinding(() => VM.AttmaLegalPlotNumber,
                    () => this.AttmaLegalPlotText.Text, BindingMode.TwoWay));

                AddBinding(this.SetBinding(() => VM.AttmaUniquePropertyId,
                    () => this.AttmaPropertyIdText.Text, BindingMode.TwoWay));
            }
            else if (VM.AutoTestTemplate?.Standard == RCloudStandard.ISO9972)
            {
                // tested volume
                AddBinding(this.SetBinding(() => VM.TestedAreaVolume,
                    () => ISOVolumeText.Text, BindingMode.TwoWay));

                // Each ISO measurement is bound together with its own accuracy value, and the
                // hints for floor area, volume and envelope follow the view model's headers.
                AddBinding(this.SetBinding(() => VM.BuildingVolumeAccuracy,
                    () => ISOVolumeAccuracyText.Text, BindingMode.TwoWay));

                // conditioned floor area
                AddBinding(this.SetBinding(() => VM.ConditionedFloorArea,
                    () => ISOFloorAreaText.Text, BindingMode.TwoWay));

                AddBinding(this.SetBinding(() => VM.BuildingFloorAreaAccuracy,
                    () => ISOFloorAreaAccuracyText.Text, BindingMode.TwoWay));

                //tested shell area
                AddBinding(this.SetBinding(() => VM.TestedEnvelopeArea,
                    () => ISOEnvelopeAreaText.Text, BindingMode.TwoWay));

                AddBinding(this.SetBinding(() => VM.BuildingEnvelopeAreaAccuracy,
                    () => ISOEnvelopeAreaAccuracyText.Text, BindingMode.TwoWay));

                AddBinding(this.SetBinding(() => VM.ConditionedFloorAreaHeader,
                    () => ISOFloorAreaInputLayout.Hint));

                AddBinding(this.SetBinding(() => VM.TestedAreaVolumeHeader,
                    () => ISOVolumeInputLayout.Hint));

                AddBinding(this.SetBinding(() => VM.TestedEnvelopeAreaHeader,
                    () => ISOEnvelopeInputLayout.Hint));
            }
            else if (VM.AutoTestTemplate?.Standard == RCloudStandard.RESNET3802016 || VM.AutoTestTemplate?.Standard == RCloudStandard.RESNET3802019)
            {
                // Both RESNET 380 standards share this block. The floor area and volume layouts
                // are shown only when the chosen result needs them.
                AddBinding(this.SetBinding(() => VM.PassFailResultRequiresFloorArea,
                    () => Resnet380FloorAreaInputLayout.Visibility)
                        .ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));

                AddBinding(this.SetBinding(() => VM.PassFailResultRequiresVolume,
                    () => Resnet380VolumeInputLayout.Visibility)
                        .ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));

                // NumberOfStories is a nullable int. NullableIntToString renders it for the field,
                // and StringToNullableInt parses edits back before they reach the view model.
                AddBinding(
                    this.SetBinding(() => VM.NumberOfStories,
                        () => Resnet380NumberStoriesText.Text, BindingMode.TwoWay)
                            .ConvertSourceToTarget(BindingConverters.NullableIntToString)
                            .ConvertTargetToSource(BindingConverters.StringToNullableInt));

                AddBinding(this.SetBinding(() => VM.TestedAreaVolume,
                    () => Resnet380VolumeText.Text, BindingMode.TwoWay));

                AddBinding(this.SetBinding(() => VM.ConditionedFloorArea,
                    () => Resnet380FloorAreaText.Text, BindingMode.TwoWay));

                AddBinding(this.SetBinding(() => VM.ConditionedFloorAreaHeader,
                    () => Resnet380FloorAreaInputLayout.Hint));

                AddBinding(this.SetBinding(() => VM.TestedAreaVolumeHeader,
                    () => Resnet380VolumeInputLayout.Hint));
            }

            if (TestDirectionSpinner != null)
            {
                // The test direction header and spinner share one visibility source,
                // ShowTestDirection, so they never show apart.
                AddBinding(this.SetBinding(() => VM.ShowTestDirection,
                    () => TestDirectionSpinner.Visibility)
                    .ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));

                AddBinding(this.SetBinding(() => VM.ShowTestDirection,
                    () => TestDirectionHeader.Visibility)
                    .ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
            }

            if(RequiredText != null)
            {
                // The binding path reads VM.AutoTestTemplate.IsGenericStandard, so the
                // required-fields note follows that flag on the current template.
                AddBinding(this.SetBinding(()=>VM.AutoTestTemplate.IsGenericStandard,
                    ()=>RequiredText.Visibility)
                        .ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
                
            }
        }


        /// <summary>
        /// Call this when the various forms require setup that must happen each time the
        /// VM is created and the UI is loaded.
        /// </summary>
        private void CreateEventHandlers()
        {
            // Title 24
            if (VM.AutoTestTemplate?.IsTitle24Template() ?? false)
            {
                // spinners - set the selected index
                if (!string.IsNullOrEmpty(VM.DuctTestComplianceCategory))
                {
                    // A value the view model already holds is mapped to its row by IndexOf on the
                    // same list the adapter uses. Null or empty strings skip the restore, which
                    // leaves the spinner on its default first row.
                    var categoryIndex = VM.DuctTestComplianceCategoryList.IndexOf(VM.DuctTestComplianceCategory);
                    Title24DuctTestCategorySpinner.SetSelection(categoryIndex);
                }

                if (!string.IsNullOrEmpty(VM.Title24BuildingType))
                {
                    var buildingTypeIndex = VM.Title24BuildingTypes.IndexOf(VM.Title24BuildingType);
                    Title24DuctTestBuildingSpinner.SetSelection(buildingTypeIndex);
                }

                if (!string.IsNullOrEmpty(VM.Title24CodeStandard))
                {
                    var codeStandardsIndex = VM.Title24CodeStandards.IndexOf(VM.Title24CodeStandard);
                    Title24DuctTestCodeSpinner.SetSelection(codeStandardsIndex);
                }

                if (!string.IsNullOrEmpty(VM.DuctTestCondition))
                {
                    var ductTestConditionIndex = VM.DuctTestConditionList.IndexOf(VM.DuctTestCondition);
                    Title24DuctTestConditionsSpinner.SetSelection(ductTestConditionIndex);
                }

                if (!string.IsNullOrEmpty(VM.DuctTestMethod))
                {
                    var ductLeakageTestMethodIndex = VM.DuctTestMethodList.IndexOf(VM.DuctTestMethod);
                    Title24DuctLeakageMethodSpinner.SetSelection(ductLeakageTestMethodIndex);
                }

                if (!string.IsNullOrEmpty(VM.DuctTestAirflowMethod))
                {
                    var ductAirFlowMethodIndex = VM.DuctTestAirFlowMethodList.IndexOf(VM.DuctTestAirflowMethod);
                    Title24AhuMethodSpinner.SetSelection(ductAirFlowMethodIndex);
                }

                // spinners - event handlers for item selected
                Title24DuctTestCategorySpinner.ItemSelected += Title24DuctTestCategorySpinner_ItemSelected;
                // The Title24 ItemSelected handlers are attached only after the selections above
                // have been applied.
                Title24DuctTestBuildingSpinner.ItemSelected += Title24DuctTestBuildingSpinner_ItemSelected;
                Title24DuctTestCodeSpinner.ItemSelected += Title24DuctTestCodeSpinner_ItemSelected;
                Title24DuctTestConditionsSpinner.ItemSelected += Title24DuctTestConditionsSpinner_ItemSelected;
                Title24DuctLeakageMethodSpinner.ItemSelected += Title24DuctLeakageMethodSpinner_ItemSelected;
                Title24AhuMethodSpinner.ItemSelected += Title24AhuMethodSpinner_ItemSelected;
            }

            if (VM.AutoTestTemplate?.IsATTMATemplate() ?? false)
            {
                // ATTMA choices are objects, so IndexOf locates the stored choice by the element
                // type's equality within the same list the adapter was projected from.
                if (VM.AttmaBuildingUse != null)
                {
                    var buildingUseIndex = VM.AttmaBuildingUses.IndexOf(VM.AttmaBuildingUse);
                    AttmaBuildingUseSpinner.SetSelection(buildingUseIndex);
                }

                if (VM.AttmaTestMethod != null)
                {
                    var attmaTestMethodIndex = VM.AttmaTestMethods.IndexOf(VM.AttmaTestMethod);
                    AttmaTestMethodSpinner.SetSelection(attmaTestMethodIndex);
                }

                AttmaBuildingUseSpinner.ItemSelected += AttmaBuildingUseSpinner_ItemSelected;
                AttmaTestMethodSpinner.ItemSelected += AttmaTestMethodSpinner_ItemSelected;
            }
            // ISO Template
            if (VM.AutoTestTemplate?.IsISO9972Template() ?? false)
            {
                // The ISO test method is restored the same way, then its handler is attached.
                if (VM.ISOTestMethod != null)
                {
                    var testMethodIndex = VM.ISOTestMethods.IndexOf(VM.ISOTestMethod);
                    ISOTestMethodSpinner.SetSelection(testMethodIndex);
                }

                ISOTestMethodSpinner.ItemSelected += ISOTestMethodSpinner_ItemSelected;
            }

            // For the shared spinners, restoring the selection and attaching the handler are
            // guarded separately, so a spinner missing from the current form is skipped.
            if (VM.SelectedPassFailResultUnit != null && PassFailResultUnitSpinner != null)
            {
                var resultUnitIndex = VM.PassFailResultUnitChoices.IndexOf(VM.SelectedPassFailResultUnit);
                PassFailResultUnitSpinner.SetSelection(resultUnitIndex);
            }
            if (PassFailResultUnitSpinner != null)
            {
                PassFailResultUnitSpinner.ItemSelected += PassFailResultUnitSpinner_ItemSelected;
            }

            if (VM.SelectedPassFailDeterminer != null && PassFailResultDeterminerSpinner != null)
            {
                var determinerIndex = VM.PassFailDeterminerChoices.IndexOf(VM.SelectedPassFailDeterminer);
                PassFailResultDeterminerSpinner.SetSelection(determinerIndex);
            }
            if (PassFailResultDeterminerSpinner != null)
            {
                PassFailResultDeterminerSpinner.ItemSelected += ResultsSpinner_ItemSelected;
            }

            if (VM.SelectedGaugeLocation != null && GaugeLocationSpinner != null)
            {
                var gaugeLocationIndex = VM.GaugeLocations.IndexOf(VM.SelectedGaugeLocation);
                GaugeLocationSpinner.SetSelection(gaugeLocationIndex);
            }
            if (GaugeLocationSpinner != null)
            {
                GaugeLocationSpinner.ItemSelected += GaugeLocationSpinner_ItemSelected;
            }

            if (VM.SelectedClimateZone != null && ClimateZoneSpinner != null)
            {
                var selectedClimateZoneIndex = VM.ClimateZones.IndexOf(VM.SelectedClimateZone);

                ClimateZoneSpinner.SetSelection(selectedClimateZoneIndex);
            }
            if (ClimateZoneSpinner != null)
            {
                ClimateZoneSpinner.ItemSelected += ClimateZoneSpinner_ItemSelected;
            }

            // The enclosure condition matches the fan-location visibility rule in
            // OnResumeFragments: only House enclosures restore and listen to this spinner.
            if (VM.AutoTestTemplate?.EnclosureType == EnclosureType.House && VM.TestFanInstallLocation != null && FanLocationSpinner != null)
            {
                var fanLocationIndex = VM.FanLocations.IndexOf(VM.TestFanInstallLocation);
                FanLocationSpinner.SetSelection(fanLocationIndex);
            }
            if (VM.AutoTestTemplate?.EnclosureType == EnclosureType.House && FanLocationSpinner != null)
            {
                FanLocationSpinner.ItemSelected += FanLocationSpinner_ItemSelected;
            }

            // Dual-direction multipoint templates neither restore nor listen to the test direction
            // spinner, so VM.TestPressurizationType is not changed from this screen for them.
            if (!(VM.AutoTestTemplate?.IsDualDirectionMultiPoint ?? false) && VM.TestPressurizationType != null && TestDirectionSpinner != null)
            {
                var testDirectionIndex = VM.TestPressurizationTypes.IndexOf(VM.TestPressurizationType);
                TestDirectionSpinner.SetSelection(testDirectionIndex);
            }
            if (!(VM.AutoTestTemplate?.IsDualDirectionMultiPoint ?? false) && TestDirectionSpinner != null)
            {
                TestDirectionSpinner.ItemSelected += TestDirectionSpinner_ItemSelected;
            }

            // Fixup
            NextButton.SetCommand(VM.GoToTestLocationPageCommand);

            // SetCommand above ties the button to GoToTestLocationPageCommand. This extra click
            // handler passes the button to FormUtils.FocusAndHideKeyboard.
            NextButton.Click += (s, e) => FormUtils.FocusAndHideKeyboard(s as Android.Views.View);
            CancelButton.Click += CancelClick;
            // StartShowPopup is how template validation errors reach this screen.
            // DetachBindingsAndHandlers removes the subscription again.
            VM.StartShowPopup += VM_StartShowPopup;
        }

        /// <summary>
        /// When the system UI (soft keyboard, bars) changes under a field, the field is laid out
        /// again so it settles in the panned window.
        /// </summary>
        private void UpdateSoftInputView(object sender)
        {
            (sender as Android.Views.View)?.RequestLayout();
        }

        // view adapter
        private Android.Views.View GetPassFailChoicesAdapter(int position, PassFailDeterminerChoice choice, Android.Views.View convertView)
        {
            // Inflates a fresh platform list row on every call, with a null parent, instead of
            // reusing convertView. The row's text1 view shows the determiner's DisplayString.
            convertView = this.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItemActivated1, null);
            convertView.FindViewById<Android.Widget.TextView>(Android.Resource.Id.Text1).Text = choice.DisplayString;
            return convertView;
        }

        private Android.Views.View GetPassFailUnitAdapter(int position, PassFailResultUnit unit, Android.Views.View convertView)
        {
            // Same row template as the determiner adapter, showing the result unit's
            // DisplayString.
            convertView = this.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItemActivated1, null);
            convertView.FindViewById<Android.Widget.TextView>(Android.Resource.Id.Text1).Text = unit.DisplayString;
            return convertView;
        }

        private Android.Views.View GetStringListAdapter(int position, string item, Android.Views.View convertView)
        {
            // Used for every spinner whose items are plain strings, including the DisplayString
            // lists projected from object lists.
            convertView = this.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItemActivated1, null);
            convertView.FindViewById<Android.Widget.TextView>(Android.Resource.Id.Text1).Text = item;
            return convertView;
        }
        #endregion

    }
}

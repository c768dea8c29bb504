/*
 * Validates the compliance inputs for a new test, keeps area, volume and envelope entries
 * consistent with the selected unit set, rebuilds the translated picker lists, and derives the
 * Title 24 duct leakage factor. IsComplianceDataValidated is the entry point for validation. It
 * clears ComplianceValidationErrors, routes to one standard-specific validator that appends a
 * message for every failed field, and pushes dimension, fan and pressurization data only on
 * success. On a unit change, SelectedUnitsChanged first recomputes the allowed ranges and number
 * formats that the validators later read, then converts the entered values and refreshes the
 * headers. ReloadStringProperties and CalculateTitle24DuctLeakageFactor both depend on the
 * selections holding exact strings from the rebuilt lists.
 */
using AutoTestManagement;
using CommonCalcApp;
using DM32SDKBase;
using GalaSoft.MvvmLight;
using MvvmLightAppCompat.Threading;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.Model;
using rCloud.StringClasses;
using rCloud.TestClasses;
using rCloudServiceClient.DataModel;
using RalraRio.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace rCloud.ViewModel
{
    public partial class TestSetupViewModel : ViewModelBase
    {
        #region Validation
        /// <summary>
        /// Returns whether the Title 24 entries are usable, appending one message per failed field
        /// to ComplianceValidationErrors. 4 Pa test-point templates skip every check. Duct
        /// enclosures check floor area, capacity, leakage factor and leakage allowed. Any other
        /// enclosure only needs a positive building leakage target.
        /// </summary>
        private bool IsTitle24DataValidated()
        {
            // Receives each parsed value; only the leakage target branch reads the number back.
            double refval;
            bool validation;
            bool success = false;
            // validate the data
            if (AutoTestTemplate.TestPointsType == TestPoints.Test4PA)
            {
                return true;
            }
            // Each duct check stores its own flag instead of returning early, so the user sees
            // every failing field at once rather than one per attempt.
            if (AutoTestTemplate.EnclosureType == EnclosureType.Duct)
            {
                string ductConditionAreaMessage = "";
                if (AutoTestTemplate?.EnclosureType == EnclosureType.Duct)
                {
                    // The range in the message is formatted with the same unit-dependent format
                    // and culture as the input, so it matches what the user typed.
                    ductConditionAreaMessage = ErrorStrings.TwoParameter.DuctSystemAreaRangeError(_floorAreaMin.ToString(_squareNumberFormat, TranslationManager.CurrentCulture.NumberFormat), _floorAreaMax.ToString(_squareNumberFormat, TranslationManager.CurrentCulture.NumberFormat));
                }
                else
                {
                    ductConditionAreaMessage = ErrorStrings.TwoParameter.ConditionedFloorAreaRangeError(_floorAreaMin.ToString(_squareNumberFormat, TranslationManager.CurrentCulture.NumberFormat), _floorAreaMax.ToString(_squareNumberFormat, TranslationManager.CurrentCulture.NumberFormat));
                }
                // The area is parsed in the current UI culture, so "1.234,5" is accepted in a
                // comma-decimal culture.
                bool floorAreaValidation = DoubleHelper.TryParseIfNotEmpty(ConditionedFloorArea, NumberStyles.Number, TranslationManager.CurrentCulture.NumberFormat, out double floorArea);
                if (floorAreaValidation == true)
                {
                    // Both bounds are inclusive and come from SetUnitDependentValidationFields,
                    // already in the current area unit; with a min of 1 and a max of 5000, entries
                    // 1 and 5000 pass and 0.5 fails.
                    if (floorArea <= _floorAreaMax && floorArea >= _floorAreaMin)
                    {
                        floorAreaValidation = true;
                    }
                    else
                    {
                        floorAreaValidation = false;
                        ComplianceValidationErrors.Add(ductConditionAreaMessage);
                    }
                }
                else
                {
                    floorAreaValidation = false;
                    ComplianceValidationErrors.Add(ductConditionAreaMessage);
                }

                var ductCoolingErrorMessage = VMStrings.Title24.CondenserCapacityInvalid;
                bool coolingValidation;
                // The condenser capacity is only required when the airflow method picker shows the
                // cooling-system method; the comparison is against the translated string, so it
                // relies on ReloadStringProperties keeping the selection in step with the list.
                if (DuctTestAirflowMethod == VMStrings.Title24.CoolingSystemMethod)
                {
                    coolingValidation = DoubleHelper.TryParseIfNotEmpty(CondenserCoolingCapacity, NumberStyles.Number, TranslationManager.CurrentCulture.NumberFormat, out refval);
                    if (coolingValidation == false)
                    {
                        coolingValidation = false;
                        ComplianceValidationErrors.Add(ductCoolingErrorMessage);
                    }
                }
                else
                {
                    //ignore other scenario
                    coolingValidation = true;
                }

                var ductHeatingErrorMessage = VMStrings.Title24.HeatingCapacityInvalid;
                bool heatingValidation;
                // Same rule as cooling: heating capacity is only checked when the heating-system
                // method is selected, and both can't be required at once because only one method
                // is chosen.
                if (DuctTestAirflowMethod == VMStrings.Title24.HeatingSystemMethod)
                {
                    heatingValidation = DoubleHelper.TryParseIfNotEmpty(HeatingCapacity, NumberStyles.Number, TranslationManager.CurrentCulture.NumberFormat, out refval);
                    if (heatingValidation == false)
                    {
                        heatingValidation = false;
                        ComplianceValidationErrors.Add(ductHeatingErrorMessage);
                    }
                }
                else
                {
                    //ignore other scenario
                    heatingValidation = true;
                }

                var ductFactorErrorMessage = VMStrings.Title24.DuctLeakageFactorInvalid;
                // The factor field can hold the N/A text written by
                // CalculateTitle24DuctLeakageFactor, which will not parse as a number and so adds
                // this message.
                bool ductLeakageFactorValidation = DoubleHelper.TryParseIfNotEmpty(DuctLeakageFactor, NumberStyles.Number, TranslationManager.CurrentCulture.NumberFormat, out refval);
                if (ductLeakageFactorValidation == false)
                {
                    ductLeakageFactorValidation = false;
                    ComplianceValidationErrors.Add(ductFactorErrorMessage);
                }

                bool ductLeakageAllowdValidation = DoubleHelper.TryParseIfNotEmpty(DuctLeakageAllowed, NumberStyles.Number, TranslationManager.CurrentCulture.NumberFormat, out refval);
                if (ductLeakageAllowdValidation == false)
                {
                    ductLeakageAllowdValidation = false;
                    var ductAllowedErrorMessage = GetDuctLeakageAllowedErrorMessage();
                    ComplianceValidationErrors.Add(ductAllowedErrorMessage);
                }

                // All five flags are combined only after every check has run, so messages for all
                // failures are already collected.
                success = ductLeakageFactorValidation && ductLeakageAllowdValidation && floorAreaValidation && coolingValidation && heatingValidation;
            }
            else
            {
                validation = true;
                var errorMessage = VMStrings.BuildingLeakageTargetInvalid;
                // TestPassMaxAmount is required
                validation = DoubleHelper.TryParseIfNotEmpty(TestPassMaxAmount, NumberStyles.Number, TranslationManager.CurrentCulture.NumberFormat, out refval);
                if (validation == true)
                {
                    validation = true;
                    // test amount amount is greater than 0
                    if (refval <= 0)
                    {
                        validation = false;
                        ComplianceValidationErrors.Add(errorMessage);
                    }
                }
                else
                {
                    validation = false;
                    ComplianceValidationErrors.Add(errorMessage);
                }
                success = validation;
            }
            return success;
        }

        /// <summary>
        /// Validates RESNET 380 entries: story count, the fan location when the template demands
        /// it, then the generic floor-area/volume/envelope checks. All three always run, so each
        /// adds its own messages before the flags are combined.
        /// </summary>
        private bool IsResnet380DataValidated()
        {
            var success = false;
            bool numberStoriesValidation;
            // NumberOfStories is nullable; null, anything below 1 or anything above the blower
            // door test's maximum fails, while 1 and the maximum itself pass.
            if (NumberOfStories != null && !(NumberOfStories < 1) && !(NumberOfStories > Resnet380BlowerDoorTest.NumberOfStoriesMaximum))
            {
                numberStoriesValidation = true;
            }
            else
            {
                numberStoriesValidation = false;
                var numberStoriesMessage = ErrorStrings.OneParameter.NumberStoriesRangeError(Resnet380BlowerDoorTest.NumberOfStoriesMaximum.ToString());
                ComplianceValidationErrors.Add(numberStoriesMessage);
            }

            // fan location required if box is checked
            bool fanLocationValidation;
            // The fan location is only enforced for house enclosures whose template flag is set;
            // every other case counts as valid.
            if (AutoTestTemplate.EnclosureType == EnclosureType.House)
            {
                if (AutoTestTemplate?.IsTestFanInstallLocationRequired == true)
                {
                    // The Unspecified entry is the first item of the fan location picker, so
                    // choosing it counts the same as no choice.
                    if (TestFanInstallLocation == null || TestFanInstallLocation.EnumTestFanLocation == EnumTestFanLocation.Unspecified)
                    {
                        var fanLocationError = TestSetupStrings.YouMustSelectFanLocation;
                        // This message is added through the UI dispatcher, unlike every other
                        // message here, which is added directly.
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            ComplianceValidationErrors.Add(fanLocationError);
                        });
                        fanLocationValidation = false;
                    }
                    else
                    {
                        fanLocationValidation = true;
                    }
                }
                else
                {
                    fanLocationValidation = true;
                }
            }
            else
            {
                fanLocationValidation = true;
            }

            // The three flags choose which of floor area, volume and envelope area the generic
            // check must see filled in and in range.
            var complianceValidation = IsGenericComplianceDataValidated(PassFailResultRequiresFloorArea, PassFailResultRequiresVolume, PassFailResultRequiresEnvelopeArea);

            success = numberStoriesValidation && fanLocationValidation && complianceValidation;
            return success;
        }

        /// <summary>
        /// Entry point for compliance validation. It starts from an empty error list and picks the
        /// first matching standard in a fixed order: Title 24, ATTMA, ISO 9972, then either RESNET
        /// 380 variant. Any other template, or no template, falls to the generic check. That check
        /// only runs when the new test has pass/fail criteria; otherwise the result is simply true.
        /// </summary>
        private bool IsComplianceDataValidated()
        {
            bool success = false;
            // Cleared first so messages from an earlier attempt don't pile up with the new ones.
            ComplianceValidationErrors.Clear();
            RcloudTestTemplate template = AutoTestTemplate;
            if (template != null && rCloud.Common.Extensions.IsTitle24Template(template))
            {
                success = IsTitle24DataValidated();
            }
            else if (template != null && rCloud.Common.Extensions.IsATTMATemplate(template))
            {
                success = IsAttmaDataValidated();
            }
            else if (template != null && rCloud.Common.Extensions.IsISO9972Template(template))
            {
                success = IsISO9972Validated();
            }
            else if (template != null && (rCloud.Common.Extensions.IsRESNET380Template(template) || rCloud.Common.Extensions.IsRESNET3802019Template(template)))
            {
                success = IsResnet380DataValidated();
            }
            else
            {
                if (NewTestHasPassFailCriteria)
                {
                    success = IsGenericComplianceDataValidated(PassFailResultRequiresFloorArea, PassFailResultRequiresVolume, PassFailResultRequiresEnvelopeArea);
                }
                else
                {
                    success = true;
                }
            }

            // Dimension data (also into the location's blank dimensions), fan location and
            // pressurization are pushed to the test manager only after validation succeeds, so
            // invalid input never reaches it.
            if (success == true)
            {
                TestLocationSetDimensionData();
                SetDimensionData();
                TestManagerSetFanLocation();
                TestManagerSetTestPressurizationType();
            }

            return success;
        }
        #endregion

        #region Units and display strings
        /// <summary>
        /// Builds the column headers and channel unit labels from the current unit set. It writes
        /// the underscore fields directly, while ApplyUnitConversion later updates the matching
        /// properties after a unit change.
        /// </summary>
        internal void InitDisplayUnitStrings()
        {
            // A duct enclosure labels the area field as the area served by the duct system instead
            // of floor area; the same choice is repeated in ApplyUnitConversion, and the two must
            // stay in step.
            if(AutoTestTemplate?.EnclosureType == EnclosureType.Duct)
            {
                _conditionedFloorAreaHeader = VMStrings.OneParameter.AreaServedDuctSystemUnits(UnitsManager.CurrentUnitSet.SquareInputUnit.Display);
            }
            else
            {
                _conditionedFloorAreaHeader = VMStrings.OneParameter.FloorAreaUnits(UnitsManager.CurrentUnitSet.SquareInputUnit.Display);
            }
            _testedAreaVolumeHeader = VMStrings.OneParameter.VolumeOfTestedAreaUnits(UnitsManager.CurrentUnitSet.CubicUnit.Display);
            _testedEnvelopeAreaHeader = VMStrings.OneParameter.EnvelopeAreaUnits(UnitsManager.CurrentUnitSet.SquareInputUnit.Display);
            // The air permeability header always shows CFM50 per square foot of envelope area,
            // whatever unit set is active.
            _airPermeabilityHeader = VMStrings.OneParameter.TargetAirPermeabilityUnits(UnitInfo.GetDisplayForUnit(Units.CFM50_over_SQ_FEET_ENVELOPEAREA));
            _channelADisplayUnits = rCloud.Common.Extensions.GetChannelADisplayUnits(UnitsManager.CurrentUnitSet);
            _channelBDisplayUnits = rCloud.Common.Extensions.GetChannelBDisplayUnits(UnitsManager.CurrentUnitSet);
        }

        /// <summary>
        /// Handles a switch between unit sets. The entered values are converted and the ranges
        /// recomputed first, then the channel unit labels are updated. When a template is loaded,
        /// its gauge display modes are also set to match the new units.
        /// </summary>
        internal void SelectedUnitsChanged(UnitSet originalUnits, UnitSet targetUnits)
        {
            ApplyUnitConversion(originalUnits, targetUnits);

            ChannelADisplayUnits = rCloud.Common.Extensions.GetChannelADisplayUnits(targetUnits);
            ChannelBDisplayUnits = rCloud.Common.Extensions.GetChannelBDisplayUnits(targetUnits);

            if (AutoTestTemplate != null)
            {
                var channelAGaugeMode = rCloud.Common.Extensions.GetGaugeDisplayAMode(targetUnits);
                var channelBGaugeMode = rCloud.Common.Extensions.GetGaugeDisplayBMode(targetUnits);
                SetAutoTestTemplateDisplayUnits(AutoTestTemplate, channelAGaugeMode, channelBGaugeMode);
            }
        }

        /// <summary>
        /// Converts the user's area, volume and envelope entries from the old units to the new ones
        /// and refreshes the headers. The validation ranges are recomputed before anything else, so
        /// a validation run after a unit switch compares against limits in the new units.
        /// </summary>
        private void ApplyUnitConversion(UnitSet originalUnits, UnitSet targetunits)
        {
            SetUnitDependentValidationFields(targetunits);

            // Blank fields are left blank instead of being converted, and fields whose unit
            // doesn't change between the two sets are left exactly as typed, so no rounding is
            // introduced.
            if (!string.IsNullOrWhiteSpace(ConditionedFloorArea))
            {
                if (originalUnits.SquareInputUnit.UnitEnum != targetunits.SquareInputUnit.UnitEnum)
                {
                    // The string entry is converted straight from the old unit to the new one. The
                    // result is reformatted with the target unit's numeric format, so the field
                    // shows the precision used for that unit.
                    var converted = Conversion.UnitConvert(ConditionedFloorArea, originalUnits.SquareInputUnit.UnitEnum, targetunits.SquareInputUnit.UnitEnum, true);
                    var newformat = targetunits.SquareInputUnit.GetNumericStringFormat();
                    ConditionedFloorArea = converted.ToString(newformat, TranslationManager.CurrentCulture.NumberFormat);
                }
            }

            if (!string.IsNullOrWhiteSpace(TestedAreaVolume))
            {
                if (originalUnits.CubicUnit.UnitEnum != targetunits.CubicUnit.UnitEnum)
                {
                    var converted = Conversion.UnitConvert(TestedAreaVolume, originalUnits.CubicUnit.UnitEnum, targetunits.CubicUnit.UnitEnum, true);
                    var newformat = targetunits.CubicUnit.GetNumericStringFormat();
                    TestedAreaVolume = converted.ToString(newformat, TranslationManager.CurrentCulture.NumberFormat);
                }
            }

            // The envelope area shares the square input unit with floor area, so both convert
            // together or not at all.
            if (!string.IsNullOrWhiteSpace(TestedEnvelopeArea))
            {
                if (originalUnits.SquareInputUnit.UnitEnum != targetunits.SquareInputUnit.UnitEnum)
                {
                    var converted = Conversion.UnitConvert(TestedEnvelopeArea, originalUnits.SquareInputUnit.UnitEnum, targetunits.SquareInputUnit.UnitEnum, true);
                    var newformat = targetunits.SquareInputUnit.GetNumericStringFormat();
                    TestedEnvelopeArea = converted.ToString(newformat, TranslationManager.CurrentCulture.NumberFormat);
                }
            }

            if (AutoTestTemplate?.EnclosureType == EnclosureType.Duct)
            {
                ConditionedFloorAreaHeader = VMStrings.OneParameter.AreaServedDuctSystemUnits(targetunits.SquareInputUnit.Display);
            }
            else
            {
                ConditionedFloorAreaHeader = VMStrings.OneParameter.FloorAreaUnits(targetunits.SquareInputUnit.Display);
            }
            TestedAreaVolumeHeader = VMStrings.OneParameter.VolumeOfTestedAreaUnits(targetunits.CubicUnit.Display);
            TestedEnvelopeAreaHeader = VMStrings.OneParameter.EnvelopeAreaUnits(targetunits.SquareInputUnit.Display);
            AirPermeabilityHeader = VMStrings.OneParameter.TargetAirPermeabilityUnits(UnitInfo.GetDisplayForUnit(Units.CFM50_over_SQ_FEET_ENVELOPEAREA));
        }

        /// <summary>
        /// Writes the channel A and channel B gauge modes into the template. Either mode may be
        /// passed as null, and then it is taken from the current unit set; a null template leaves
        /// nothing to update.
        /// </summary>
        private void SetAutoTestTemplateDisplayUnits(RcloudTestTemplate template, PressureAMode channelAMode = null, DM32DisplayMode channelBMode = null)
        {
            if (template == null)
            {
                return;
            }
            channelAMode = channelAMode ?? rCloud.Common.Extensions.GetGaugeDisplayAMode(UnitsManager.CurrentUnitSet);
            channelBMode = channelBMode ?? rCloud.Common.Extensions.GetGaugeDisplayBMode(UnitsManager.CurrentUnitSet);
            template.ChannelAUnits = channelAMode;
            template.DefaultMode = channelBMode;
        }

        /// <summary>
        /// Recomputes the number formats and the allowed ranges used in validation messages and
        /// range checks. The location limits are given in square or cubic feet and converted into
        /// the target units. Each lower bound is raised to at least 1; for example, a minimum of 0
        /// square feet converts to 0 and becomes 1, so a zero entry still fails.
        /// </summary>
        private void SetUnitDependentValidationFields(UnitSet targetunits)
        {
            // The formats are read from UnitsManager.CurrentUnitSet, while the ranges use the
            // targetunits argument.
            _squareNumberFormat = UnitsManager.CurrentUnitSet.SquareInputUnit.GetNumericStringFormat();
            _volumeNumberFormat = UnitsManager.CurrentUnitSet.CubicUnit.GetNumericStringFormat();

            _floorAreaMin = Conversion.UnitConvert(TestLocation.SquareFootageMin, Units.SQ_FOOT, targetunits.SquareInputUnit.UnitEnum);
            _floorAreaMax = Conversion.UnitConvert(TestLocation.SquareFootageMax, Units.SQ_FOOT, targetunits.SquareInputUnit.UnitEnum);
            if(_floorAreaMin < 1)
            {
                _floorAreaMin = 1;
            }

            _volumeMin = Conversion.UnitConvert(TestLocation.VolumeMin, Units.CUBIC_FOOT, targetunits.CubicUnit.UnitEnum);
            _volumeMax = Conversion.UnitConvert(TestLocation.VolumeMax, Units.CUBIC_FOOT, targetunits.CubicUnit.UnitEnum);
            if(_volumeMin < 1)
            {
                _volumeMin = 1;
            }
            _envelopeMin = Conversion.UnitConvert(TestLocation.EnvelopeAreaMin, Units.SQ_FOOT, targetunits.SquareInputUnit.UnitEnum);
            _envelopeMax = Conversion.UnitConvert(TestLocation.EnvelopeAreaMax, Units.SQ_FOOT, targetunits.SquareInputUnit.UnitEnum);
            if (_envelopeMin < 1)
            {
                _envelopeMin = 1;
            }
        }
        #endregion

        #region "Display picker-specific data"
        /// <summary>
        /// Rebuilds every picker list with the current translated strings and restores each
        /// selection by position. The position of every current selection is captured first,
        /// because once the text changes the old strings no longer match any item. This depends on
        /// each new list keeping the same order as the old one.
        /// </summary>
        internal void ReloadStringProperties()
        {
            // These six values are looked up and later indexed without a check, so each must
            // already be one of its list's entries.
            int buildingTypeIndex = _title24BuildingTypes.IndexOf(Title24BuildingType);
            int conditionIndex = DuctTestConditionList.IndexOf(DuctTestCondition);
            int complianceCategoryIndex = _ductTestComplianceCategoryList.IndexOf(DuctTestComplianceCategory);
            int airflowMethodIndex = _ductTestAirFlowMethodList.IndexOf(DuctTestAirflowMethod);
            int methodIndex = _ductTestMethodList.IndexOf(DuctTestMethod);
            int codeStandardIndex = _title24CodeStandards.IndexOf(Title24CodeStandard);
            // The object-based pickers may have no selection; -1 marks that, and such a picker is
            // left unselected below.
            int gaugeLocationIndex = (SelectedGaugeLocation != null) ? _gaugeLocations.IndexOf(SelectedGaugeLocation) : -1;
            int attmaBuildingUseIndex = (AttmaBuildingUse != null) ? _attmaBuildingUses.IndexOf(AttmaBuildingUse) : -1;
            int attmaTestMethodIndex = (AttmaTestMethod != null) ? _attmaTestMethods.IndexOf(AttmaTestMethod) : -1;
            int isoTestMethodIndex = (ISOTestMethod != null) ? _isoTestMethods.IndexOf(ISOTestMethod) : -1;
            int fanLocationIndex = (TestFanInstallLocation != null) ? _fanLocations.IndexOf(TestFanInstallLocation) : -1;

            _title24BuildingTypes = new List<string> { VMStrings.SingleFamily, VMStrings.MultiFamily };
            // This list is cleared and refilled in place instead of being replaced, so anything
            // bound to the same collection instance keeps that instance.
            DuctTestConditionList.Clear();
            DuctTestConditionList.Add(VMStrings.Title24.TestFinal); //string value
            DuctTestConditionList.Add(VMStrings.Title24.TestRoughInAHU); //string value
            DuctTestConditionList.Add(VMStrings.Title24.TestRoughInNoAHU); //string value
            _ductTestComplianceCategoryList = new List<string> { VMStrings.New, VMStrings.Title24.Replacement, VMStrings.Title24.Alteration };
            _ductTestAirFlowMethodList = new List<string> { VMStrings.Title24.DefaultAirflowMethod, VMStrings.Title24.CoolingSystemMethod, VMStrings.Title24.HeatingSystemMethod, VMStrings.Title24.MeasuredAirflowMethod };
            _ductTestMethodList = new List<string> { VMStrings.Title24.LeakageToOutside, VMStrings.Title24.TotalLeakage };
            _title24CodeStandards = new List<string> { VMStrings.TwentyThirteen, VMStrings.TwentySixteen };
            _gaugeLocations = new List<DisplayGaugeLocation> { new DisplayGaugeLocation(EnumGaugeLocation.Inside, VMStrings.Inside),
                                                        new DisplayGaugeLocation(EnumGaugeLocation.Outside, VMStrings.Outside)};
            _attmaBuildingUses = new List<AttmaBuildingUse> { new AttmaBuildingUse(EnumBuildingUse.Commercial, VMStrings.Commercial),
                                                        new AttmaBuildingUse(EnumBuildingUse.Residential, VMStrings.Residential)};
            _attmaTestMethods = new List<AttmaTestMethod> { new AttmaTestMethod(EnumATTMATestMethod.MethodA, VMStrings.MethodA),
                                                        new AttmaTestMethod(EnumATTMATestMethod.MethodB, VMStrings.MethodB),
                                                        new AttmaTestMethod(EnumATTMATestMethod.MethodC, VMStrings.MethodC)};
            _isoTestMethods = new List<ISOTestMethod> { new ISOTestMethod(EnumISOTestMethod.ISO_1, VMStrings.Method1),
                                                        new ISOTestMethod(EnumISOTestMethod.ISO_2, VMStrings.Method2),
                                                        new ISOTestMethod(EnumISOTestMethod.ISO_3, VMStrings.Method3)};

            // Unspecified stays first, matching the check in IsResnet380DataValidated that treats
            // it as no fan location.
            _fanLocations = new List<DisplayTestFanLocation> { new DisplayTestFanLocation(EnumTestFanLocation.Unspecified, TestSetupStrings.Unspecified),
                                                        new DisplayTestFanLocation(EnumTestFanLocation.FrontDoor, TestSetupStrings.FrontDoor),
                                                        new DisplayTestFanLocation(EnumTestFanLocation.BackDoor, TestSetupStrings.BackDoor),
                                                        new DisplayTestFanLocation(EnumTestFanLocation.GarageDoor, TestSetupStrings.GarageDoor),
                                                        new DisplayTestFanLocation(EnumTestFanLocation.Window, TestSetupStrings.Window),
                                                        new DisplayTestFanLocation(EnumTestFanLocation.Other, TestSetupStrings.Other)};

            // The lists are announced before the selections are set, so bound pickers hold the new
            // items when the selected values arrive.
            RaisePropertyChanged(nameof(Title24BuildingTypes));
            RaisePropertyChanged(nameof(DuctTestConditionList));
            RaisePropertyChanged(nameof(DuctTestComplianceCategoryList));
            RaisePropertyChanged(nameof(DuctTestAirFlowMethodList));
            RaisePropertyChanged(nameof(DuctTestMethodList));
            RaisePropertyChanged(nameof(Title24CodeStandards));
            RaisePropertyChanged(nameof(GaugeLocations));
            RaisePropertyChanged(nameof(AttmaBuildingUses));
            RaisePropertyChanged(nameof(AttmaTestMethods));
            RaisePropertyChanged(nameof(ISOTestMethods));
            RaisePropertyChanged(nameof(FanLocations));

            // The selection is set from the new list, so later string comparisons, such as those
            // in CalculateTitle24DuctLeakageFactor and IsTitle24DataValidated, compare against
            // text in the current language.
            Title24BuildingType = _title24BuildingTypes[buildingTypeIndex];
            DuctTestCondition = DuctTestConditionList[conditionIndex];
            DuctTestComplianceCategory = _ductTestComplianceCategoryList[complianceCategoryIndex];
            DuctTestAirflowMethod = _ductTestAirFlowMethodList[airflowMethodIndex];
            DuctTestMethod = _ductTestMethodList[methodIndex];
            Title24CodeStandard = _title24CodeStandards[codeStandardIndex];
            if (gaugeLocationIndex >= 0)
            {
                this.SelectedGaugeLocation = _gaugeLocations[gaugeLocationIndex];
            }
            if (attmaBuildingUseIndex >= 0)
            {
                this.AttmaBuildingUse = _attmaBuildingUses[attmaBuildingUseIndex];
            }
            if (attmaTestMethodIndex >= 0)
            {
                this.AttmaTestMethod = _attmaTestMethods[attmaTestMethodIndex];
            }
            if (isoTestMethodIndex >= 0)
            {
                this.ISOTestMethod = _isoTestMethods[isoTestMethodIndex];
            }
            if (fanLocationIndex >= 0)
            {
                this.TestFanInstallLocation = _fanLocations[fanLocationIndex];
            }
        }
        #endregion

        /// <summary>
        /// Sets DuctLeakageFactor from the Title 24 pickers, and only for Title 24 duct templates.
        /// Total leakage combinations get a numeric factor and anything else gets the N/A text. The
        /// value is formatted with two decimals in the current culture; for example, New
        /// construction, single family, final test under the 2016 standard gives 0.05, shown as
        /// "0,05" in a comma-decimal culture. Every comparison is against the translated picker
        /// strings.
        /// </summary>
        internal void CalculateTitle24DuctLeakageFactor()
        {
            if (AutoTestTemplate == null || !rCloud.Common.Extensions.IsTitle24Template(AutoTestTemplate) || AutoTestTemplate.EnclosureType != EnclosureType.Duct)
            {
                return;
            }
            // Replacement and Alteration are handled here; the smoke-test variants of each are
            // matched too, though the compliance category list built in ReloadStringProperties
            // holds only the plain three entries.
            if (DuctTestComplianceCategory != VMStrings.New)
            {
                // Replacement or Alteration
                if (DuctTestMethod == VMStrings.Title24.TotalLeakage 
                    && Title24BuildingType == VMStrings.SingleFamily 
                    && DuctTestCondition == VMStrings.Title24.TestFinal 
                    &&(DuctTestComplianceCategory == VMStrings.Title24.Replacement || DuctTestComplianceCategory == VMStrings.Title24.ReplacementUsingSmokeTest))
                {
                    // Any code standard other than 2013 uses the 2016 factor; for example, single
                    // family, final, Replacement gives 0.06 under 2013 and 0.05 otherwise.
                    if (Title24CodeStandard == VMStrings.TwentyThirteen)
                    {
                        DuctLeakageFactor = 0.06.ToString("F2", TranslationManager.CurrentCulture.NumberFormat);
                    }
                    else
                    {
                        DuctLeakageFactor = 0.05.ToString("F2", TranslationManager.CurrentCulture.NumberFormat);
                    }
                }

                else if (DuctTestMethod == VMStrings.Title24.TotalLeakage 
                    && Title24BuildingType == VMStrings.MultiFamily 
                    && DuctTestCondition == VMStrings.Title24.TestFinal 
                    && (DuctTestComplianceCategory == VMStrings.Title24.Replacement || DuctTestComplianceCategory == VMStrings.Title24.ReplacementUsingSmokeTest))
                {
                    DuctLeakageFactor = 0.12.ToString("F2", TranslationManager.CurrentCulture.NumberFormat);
                }
                else if (DuctTestMethod == VMStrings.Title24.TotalLeakage && DuctTestCondition == VMStrings.Title24.TestFinal 
                    && (DuctTestComplianceCategory == VMStrings.Title24.Alteration || DuctTestComplianceCategory == VMStrings.Title24.AlterationUsingSmokeTest))
                {
                    DuctLeakageFactor = 0.15.ToString("F2", TranslationManager.CurrentCulture.NumberFormat);
                }
                else
                {
                    // The N/A text isn't numeric, so a duct validation run while it is shown
                    // reports the leakage factor as invalid.
                    DuctLeakageFactor = VMStrings.NAWithSlash;
                }
            }
            else // New Construction
            {
                // For new construction, single-family rough-in tests are split by air handler
                // presence: without one the factor is 0.04, with one 0.06, independent of the code
                // standard.
                if (DuctTestMethod == VMStrings.Title24.TotalLeakage 
                    && Title24BuildingType == VMStrings.SingleFamily 
                    && DuctTestCondition == VMStrings.Title24.TestRoughInNoAHU)
                {
                    DuctLeakageFactor = 0.04.ToString("F2", TranslationManager.CurrentCulture.NumberFormat);
                }
                else if (DuctTestMethod == VMStrings.Title24.TotalLeakage 
                    && Title24BuildingType == VMStrings.SingleFamily 
                    && DuctTestCondition == VMStrings.Title24.TestRoughInAHU)
                {
                    DuctLeakageFactor = 0.06.ToString("F2", TranslationManager.CurrentCulture.NumberFormat);
                }
                else if (DuctTestMethod == VMStrings.Title24.TotalLeakage 
                    && Title24BuildingType == VMStrings.SingleFamily 
                    && DuctTestCondition == VMStrings.Title24.TestFinal)
                {
                    if (Title24CodeStandard == VMStrings.TwentyThirteen)
                    {
                        DuctLeakageFactor = 0.06.ToString("F2", TranslationManager.CurrentCulture.NumberFormat);
                    }
                    else
                    {
                        DuctLeakageFactor = 0.05.ToString("F2", TranslationManager.CurrentCulture.NumberFormat);
                    }
                }
                else if (DuctTestMethod == VMStrings.Title24.TotalLeakage 
                    && Title24BuildingType == VMStrings.MultiFamily 
                    && DuctTestCondition == VMStrings.Title24.TestFinal)
                {
                    // Multi-family final tests get 0.12 under either standard; multi-family
                    // rough-in tests fall through to N/A.
                    DuctLeakageFactor = 0.12.ToString("F2", TranslationManager.CurrentCulture.NumberFormat);
                }
                else
                {
                    DuctLeakageFactor = VMStrings.NAWithSlash;
                }
            }
        }
    }
}

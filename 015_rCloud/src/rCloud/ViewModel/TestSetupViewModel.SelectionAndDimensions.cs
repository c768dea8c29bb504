/*
 * Handles the test setup screen's selection changes and dimension fields, and pushes the results
 * into TestDataManager and UnitsManager. Choosing a climate zone, template standard or pass/fail
 * result unit sets dependent state: the maximum pass amount, a forced CFM flow-per-area unit,
 * which dimension inputs are required, and which pass/fail determiner stays selected. Those
 * required flags then drive asterisks on the dimension headers through
 * UpdateRequiredDimensionHeaders, so the flags must be set before it runs. The dimension and
 * accuracy strings are parsed with the current culture and, where needed, converted to the native
 * units before they are stored. Reset restores every field to its default and clears the stored
 * measurements.
 */
using CommonCalcApp;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using RalraRio;
using RalraRio.Enums;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.Model;
using rCloud.Services;
using rCloud.StringClasses;
using rCloud.TestClasses;
using rCloudMobile.Droid;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace rCloud.ViewModel
{
    public partial class TestSetupViewModel : ViewModelBase
    {
        /// <summary>
        /// Acts only when the template needs a climate zone and uses the IECC standard. Zones 1 and
        /// 2 set the maximum to "5" and zones 3 to 8 set it to "3". Any other zone value leaves
        /// TestPassMaxAmount unchanged. climateZone is read without a null check once the IECC
        /// branch is reached.
        /// </summary>
        private void SelectedClimateZoneChanged(ClimateZone climateZone)
        {
            if (AutoTestTemplate?.RequiresClimateZone == true)
            {
                if (AutoTestTemplate?.Standard == RCloudStandard.IECC)
                {
                    if (climateZone.EnumClimateZone == EnumClimateZone.CZ_1
                        || climateZone.EnumClimateZone == EnumClimateZone.CZ_2)
                    {
                        TestPassMaxAmount = "5";
                    }
                    else if (climateZone.EnumClimateZone == EnumClimateZone.CZ_3
                        || climateZone.EnumClimateZone == EnumClimateZone.CZ_4
                        || climateZone.EnumClimateZone == EnumClimateZone.CZ_5
                        || climateZone.EnumClimateZone == EnumClimateZone.CZ_6
                        || climateZone.EnumClimateZone == EnumClimateZone.CZ_7
                        || climateZone.EnumClimateZone == EnumClimateZone.CZ_8)
                    {
                        TestPassMaxAmount = "3";
                    }
                }
            }
        }

        /// <summary>
        /// Only a Generic template while the flow-per-area unit is not already CFM triggers a
        /// change. The current flow-per-area unit is saved in PreviouslySetFlowPerAreaUnits, then a
        /// new unit set is applied that copies every other unit from the current set and swaps in
        /// CFM. Choosing any other standard does nothing here, so the saved unit is not restored by
        /// this method.
        /// </summary>
        private void SelectedTemplateStandardChanged(TemplateStandard selectedTemplateStandard)
        {
            if (selectedTemplateStandard.Standard == RCloudStandard.Generic && UnitsManager.CurrentUnitSet.FlowPerAreaUnit.UnitEnum != Units.CFM)
            {
                PreviouslySetFlowPerAreaUnits = UnitsManager.CurrentUnitSet.FlowPerAreaUnit.UnitEnum;
                var cubicUnit = UnitsManager.CurrentUnitSet.CubicUnit;
                var flowPerAreaUnit = new CommonCalcApp.UnitInfo(CommonCalcApp.Units.CFM);
                var flowUnit = UnitsManager.CurrentUnitSet.FlowUnit;
                var linearUnit = UnitsManager.CurrentUnitSet.LinearUnit;
                var massFlowUnit = UnitsManager.CurrentUnitSet.MassFlowUnit;
                var massUnit = UnitsManager.CurrentUnitSet.MassUnit;
                var pressureUnit = UnitsManager.CurrentUnitSet.PressureUnit;
                var squareInputUnit = UnitsManager.CurrentUnitSet.SquareInputUnit;
                var squareLeakageUnit = UnitsManager.CurrentUnitSet.SquareLeakageUnit;
                var squarePermeabilityUnit = UnitsManager.CurrentUnitSet.SquarePermeabilityUnit;
                var temperatureUnit = UnitsManager.CurrentUnitSet.TemperatureUnit;
                var unitType = UnitsManager.CurrentUnitSet.UnitsType;
                var velocityUnit = UnitsManager.CurrentUnitSet.VelocityUnit;
                // The UnitSet constructor takes its units by position, so the argument order must
                // stay exactly as written or units end up in the wrong slots.
                UnitsManager.ApplyUnitSet(new CommonCalcApp.UnitSet(unitType, massUnit, linearUnit, squareInputUnit, squareLeakageUnit, squarePermeabilityUnit, cubicUnit, flowUnit, temperatureUnit, pressureUnit, massFlowUnit, flowPerAreaUnit, velocityUnit));
            }
        }

        /// <summary>
        /// Maps the chosen result unit to the dimensions it needs and to the enum stored by
        /// TestDataManager. A null choice, or one without a ResultUnit, clears all three flags and
        /// stores Undefined. That branch does not touch the headers or the determiner choices.
        /// </summary>
        private void SelectedPassFailResultUnitChanged(PassFailResultUnit newPassFailResultUnit)
        {
            if (newPassFailResultUnit?.ResultUnit == null)
            {
                PassFailResultRequiresFloorArea = false;
                PassFailResultRequiresVolume = false;
                PassFailResultRequiresEnvelopeArea = false;
                TestDataManager.SetPassFailResultUnit(EnumTestTypePassFailResultUnit.Undefined);
            }
            else
            {
                // Stays Undefined when the DisplayString matches none of the names below. In that
                // case the three Requires flags keep whatever values they had before.
                EnumTestTypePassFailResultUnit enumTestTypePassFailResultUnit = EnumTestTypePassFailResultUnit.Undefined;
                // Matching is plain string equality on the display text, so a renamed display
                // string falls through to Undefined.
                if (newPassFailResultUnit.DisplayString == PassFailResultUnitNames.ACH)
                {
                    PassFailResultRequiresFloorArea = false;
                    PassFailResultRequiresVolume = true;
                    PassFailResultRequiresEnvelopeArea = false;
                    enumTestTypePassFailResultUnit = EnumTestTypePassFailResultUnit.ACH;
                }
                else if (newPassFailResultUnit.DisplayString == PassFailResultUnitNames.CFM)
                {
                    PassFailResultRequiresFloorArea = false;
                    PassFailResultRequiresVolume = false;
                    PassFailResultRequiresEnvelopeArea = false;
                    enumTestTypePassFailResultUnit = EnumTestTypePassFailResultUnit.CFM;
                }
                else if (newPassFailResultUnit.DisplayString == PassFailResultUnitNames.CFM100)
                {
                    PassFailResultRequiresFloorArea = true;
                    PassFailResultRequiresVolume = false;
                    PassFailResultRequiresEnvelopeArea = false;
                    enumTestTypePassFailResultUnit = EnumTestTypePassFailResultUnit.CFM100;
                }
                else if (newPassFailResultUnit.DisplayString == PassFailResultUnitNames.M3HM2)
                {
                    PassFailResultRequiresFloorArea = false;
                    PassFailResultRequiresVolume = false;
                    PassFailResultRequiresEnvelopeArea = true;
                    enumTestTypePassFailResultUnit = EnumTestTypePassFailResultUnit.M3HM2;
                }
                else if (newPassFailResultUnit.DisplayString == PassFailResultUnitNames.CFMFT2)
                {
                    PassFailResultRequiresFloorArea = false;
                    PassFailResultRequiresVolume = false;
                    PassFailResultRequiresEnvelopeArea = true;
                    // CFMFT2 stores the same enum value as M3HM2. What sets it apart here is that
                    // it also switches the flow-per-area unit to CFM below.
                    enumTestTypePassFailResultUnit = EnumTestTypePassFailResultUnit.M3HM2;

                    // Same unit swap as in SelectedTemplateStandardChanged: the previous
                    // flow-per-area unit is remembered and only the flow-per-area slot becomes
                    // CFM.
                    if (UnitsManager.CurrentUnitSet.FlowPerAreaUnit.UnitEnum != Units.CFM)
                    {
                        PreviouslySetFlowPerAreaUnits = UnitsManager.CurrentUnitSet.FlowPerAreaUnit.UnitEnum;
                        var cubicUnit = UnitsManager.CurrentUnitSet.CubicUnit;
                        var flowPerAreaUnit = new CommonCalcApp.UnitInfo(CommonCalcApp.Units.CFM);
                        var flowUnit = UnitsManager.CurrentUnitSet.FlowUnit;
                        var linearUnit = UnitsManager.CurrentUnitSet.LinearUnit;
                        var massFlowUnit = UnitsManager.CurrentUnitSet.MassFlowUnit;
                        var massUnit = UnitsManager.CurrentUnitSet.MassUnit;
                        var pressureUnit = UnitsManager.CurrentUnitSet.PressureUnit;
                        var squareInputUnit = UnitsManager.CurrentUnitSet.SquareInputUnit;
                        var squareLeakageUnit = UnitsManager.CurrentUnitSet.SquareLeakageUnit;
                        var squarePermeabilityUnit = UnitsManager.CurrentUnitSet.SquarePermeabilityUnit;
                        var temperatureUnit = UnitsManager.CurrentUnitSet.TemperatureUnit;
                        var unitType = UnitsManager.CurrentUnitSet.UnitsType;
                        var velocityUnit = UnitsManager.CurrentUnitSet.VelocityUnit;
                        UnitsManager.ApplyUnitSet(new CommonCalcApp.UnitSet(unitType, massUnit, linearUnit, squareInputUnit, squareLeakageUnit, squarePermeabilityUnit, cubicUnit, flowUnit, temperatureUnit, pressureUnit, massFlowUnit, flowPerAreaUnit, velocityUnit));
                    }
                }
                else if (newPassFailResultUnit.DisplayString == PassFailResultUnitNames.SLA)
                {
                    PassFailResultRequiresFloorArea = true;
                    PassFailResultRequiresVolume = false;
                    PassFailResultRequiresEnvelopeArea = false;
                    enumTestTypePassFailResultUnit = EnumTestTypePassFailResultUnit.SLA;
                }
                else if (newPassFailResultUnit.DisplayString == PassFailResultUnitNames.NLA)
                {
                    PassFailResultRequiresFloorArea = true;
                    PassFailResultRequiresVolume = false;
                    PassFailResultRequiresEnvelopeArea = false;
                    enumTestTypePassFailResultUnit = EnumTestTypePassFailResultUnit.NLA;
                }
                else if (newPassFailResultUnit.DisplayString == PassFailResultUnitNames.ELA)
                {
                    PassFailResultRequiresFloorArea = true;
                    PassFailResultRequiresVolume = false;
                    PassFailResultRequiresEnvelopeArea = false;
                    enumTestTypePassFailResultUnit = EnumTestTypePassFailResultUnit.ELA;
                }

                // Must run after the flags above are set, because for Generic templates the header
                // asterisks are read from those flags.
                UpdateRequiredDimensionHeaders();

                // The determiner list is replaced with the new unit's choices, and the old
                // selection is kept if an equal entry exists. For example, if the old determiner
                // sits at position 2 of the new list, index becomes 2; if it is absent, index
                // stays 0 and the first choice is selected.
                PassFailDeterminerChoices = newPassFailResultUnit.PassFailDeterminerChoices;
                var index = 0;
                // An empty list, or no current selection, leaves SelectedPassFailDeterminer as it
                // was.
                if (PassFailDeterminerChoices.Count > 0)
                {
                    if (SelectedPassFailDeterminer != null)
                    {
                        var newSelectedDeterminer = PassFailDeterminerChoices.FirstOrDefault(c => c.DisplayString == SelectedPassFailDeterminer.DisplayString && c.PassFailDeterminer == SelectedPassFailDeterminer.PassFailDeterminer);
                        if (newSelectedDeterminer != null)
                        {
                            index = PassFailDeterminerChoices.IndexOf(newSelectedDeterminer);
                        }
                        SelectedPassFailDeterminer = PassFailDeterminerChoices[index];
                    }
                }

                // The header text is built from the result unit's Name, not from its
                // DisplayString.
                PassFailDeterminerHeader = VMStrings.OneParameter.PassingXResult(newPassFailResultUnit.ResultUnit.Name);
                App.LogDebugMessage($"{CLASSNAME}.SelectedPassFailResultUnitChanged - passFailResultUnit is set to '{enumTestTypePassFailResultUnit}'");
                // The enum is stored last, after the UI state has been updated. It is Undefined if
                // no display string matched.
                TestDataManager.SetPassFailResultUnit(enumTestTypePassFailResultUnit);
            }
        }

        /// <summary>
        /// Only hands off to TestDataManager, which shows the cancel dialog.
        /// </summary>
        internal Task ShowConfirmCancelTestDialogAsync()
        {
            return TestDataManager.ShowCancelAutoTestDialogAsync();
        }

        /// <summary>
        /// The log text names CancelAutoTestAsync; the returned task is the one from
        /// TestDataManager's cancel call.
        /// </summary>
        private Task CancelTestAsync()
        {
            App.LogDebugMessage($"TestSetupViewModel.CancelAutoTestAsync()");
            return TestDataManager.CancelAutoTestAsync();
        }

        /// <summary>
        /// Exhaust fan templates skip the parameters page and go straight to the test location
        /// page. AutoTestTemplate is read without a null check here.
        /// </summary>
        internal void TemplateSelectionComplete()
        {
            if (AutoTestTemplate.EnclosureType != EnclosureType.ExhaustFan)
            {
                _navigationService.NavigateTo("NewTestTemplateParameters");
            }
            else
            {
                GoToTestLocationPage();
            }
        }

        /// <summary>
        /// Adds a trailing asterisk to each dimension header that is required and removes it from
        /// those that are not. Generic templates take the requirement from the pass/fail result
        /// unit flags. Every other standard takes it from the template's own Requires properties,
        /// and a null template counts as not required. For example, "Volume" becomes "Volume*", a
        /// second call leaves it unchanged, and when the dimension is no longer required it returns
        /// to "Volume".
        /// </summary>
        private void UpdateRequiredDimensionHeaders()
        {
            const char asteriskChar = '*';
            var asterisk = asteriskChar.ToString();
            if (AutoTestTemplate?.Standard == RCloudStandard.Generic)
            {
                if (PassFailResultRequiresFloorArea)
                {
                    // The Contains check keeps repeated calls from stacking asterisks. It looks
                    // anywhere in the string, so an asterisk elsewhere in the header also blocks
                    // the append.
                    if (!ConditionedFloorAreaHeader.Contains(asterisk))
                    {
                        ConditionedFloorAreaHeader += asterisk;
                    }
                }
                else
                {
                    if (ConditionedFloorAreaHeader.Contains(asterisk))
                    {
                        // TrimEnd removes every trailing asterisk; one in the middle of the header
                        // would stay.
                        ConditionedFloorAreaHeader = ConditionedFloorAreaHeader.TrimEnd(asteriskChar);
                    }
                }

                if (PassFailResultRequiresEnvelopeArea)
                {
                    if (!TestedEnvelopeAreaHeader.Contains(asterisk))
                    {
                        TestedEnvelopeAreaHeader += asterisk;
                    }
                }
                else
                {
                    if (TestedEnvelopeAreaHeader.Contains(asterisk))
                    {
                        TestedEnvelopeAreaHeader = TestedEnvelopeAreaHeader.TrimEnd(asteriskChar);
                    }
                }

                if (PassFailResultRequiresVolume)
                {
                    if (!TestedAreaVolumeHeader.Contains(asterisk))
                    {
                        TestedAreaVolumeHeader += asterisk;
                    }
                }
                else
                {
                    if (TestedAreaVolumeHeader.Contains(asterisk))
                    {
                        TestedAreaVolumeHeader = TestedAreaVolumeHeader.TrimEnd(asteriskChar);
                    }
                }
            }
            else
            {
                // The non-Generic branch checks volume first. Order does not matter here because
                // each header is handled on its own.
                if (AutoTestTemplate?.RequiresVolume == true)
                {
                    if (!TestedAreaVolumeHeader.Contains(asterisk))
                    {
                        TestedAreaVolumeHeader += asterisk;
                    }
                }
                else
                {
                    if (TestedAreaVolumeHeader.Contains(asterisk))
                    {
                        TestedAreaVolumeHeader = TestedAreaVolumeHeader.TrimEnd(asteriskChar);
                    }
                }

                if (AutoTestTemplate?.RequiresFloorArea == true)
                {
                    if (!ConditionedFloorAreaHeader.Contains(asterisk))
                    {
                        ConditionedFloorAreaHeader += asterisk;
                    }
                }
                else
                {
                    if (ConditionedFloorAreaHeader.Contains(asterisk))
                    {
                        ConditionedFloorAreaHeader = ConditionedFloorAreaHeader.TrimEnd(asteriskChar);
                    }
                }

                if (AutoTestTemplate?.RequiresEnvelopeArea == true)
                {
                    if (!TestedEnvelopeAreaHeader.Contains(asterisk))
                    {
                        TestedEnvelopeAreaHeader += asterisk;
                    }
                }
                else
                {
                    if (TestedEnvelopeAreaHeader.Contains(asterisk))
                    {
                        TestedEnvelopeAreaHeader = TestedEnvelopeAreaHeader.TrimEnd(asteriskChar);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the dimension and accuracy fields into TestDataManager.
        /// </summary>
        internal void SetDimensionData()
        {
            TestManagerSetDimensionData();
        }

        /// <summary>
        /// Copies the setup dimensions into TestLocationVM, but only for location values that are
        /// blank or show the NotAvailable text, so existing location data is never overwritten.
        /// Values are passed without conversion, together with the current area or volume unit.
        /// Text that fails to parse is skipped silently.
        /// </summary>
        private void TestLocationSetDimensionData()
        {
            if (string.IsNullOrWhiteSpace(TestLocationVM.LocationFloorArea) || TestLocationVM.LocationFloorArea == App.AppStrings.TestLocation.NotAvailable)
            {
                if (!string.IsNullOrWhiteSpace(ConditionedFloorArea))
                {
                    double floorArea = 0.0;
                    if (DoubleHelper.TryParseIfNotEmpty(ConditionedFloorArea,
                            System.Globalization.NumberStyles.Number,
                            TranslationManager.CurrentCulture.NumberFormat, out floorArea))
                    {
                        TestLocationVM.SetLocationFloorArea(floorArea, UnitsManager.CurrentUnitSet.SquareInputUnit.UnitEnum);
                    }
                }
            }

            if (string.IsNullOrWhiteSpace(TestLocationVM.LocationEnvelopeSurfaceArea) || TestLocationVM.LocationEnvelopeSurfaceArea == App.AppStrings.TestLocation.NotAvailable)
            {
                if (!string.IsNullOrWhiteSpace(TestedEnvelopeArea))
                {
                    double envelopeSurfaceArea = 0.0;
                    if (DoubleHelper.TryParseIfNotEmpty(TestedEnvelopeArea,
                            System.Globalization.NumberStyles.Number,
                            TranslationManager.CurrentCulture.NumberFormat, out envelopeSurfaceArea))
                    {
                        TestLocationVM.SetLocationEnvelopeArea(envelopeSurfaceArea, UnitsManager.CurrentUnitSet.SquareInputUnit.UnitEnum);
                    }
                }
            }

            if (string.IsNullOrWhiteSpace(TestLocationVM.LocationVolume) || TestLocationVM.LocationVolume == App.AppStrings.TestLocation.NotAvailable)
            {
                if (!string.IsNullOrWhiteSpace(TestedAreaVolume))
                {
                    double volume = 0.0;
                    if (DoubleHelper.TryParseIfNotEmpty(TestedAreaVolume,
                            System.Globalization.NumberStyles.Number,
                            TranslationManager.CurrentCulture.NumberFormat, out volume))
                    {
                        TestLocationVM.SetLocationVolume(volume, UnitsManager.CurrentUnitSet.CubicUnit.UnitEnum);
                    }
                }
            }
        }

        /// <summary>
        /// Parses each non-blank dimension field with the current culture number format; text that
        /// fails to parse is skipped. Each value goes to SetTestLocationMeasurements on its own
        /// call, in its own slot, with null in the other slots. The order of the slots is floor
        /// area, volume, envelope area.
        /// </summary>
        private void TestManagerSetDimensionData()
        {
            App.LogDebugMessage($"TestSetupViewModel.TestManagerSetDimensionData() - Started");
            if (!string.IsNullOrWhiteSpace(ConditionedFloorArea))
            {
                double floorArea = 0.0;
                if (DoubleHelper.TryParseIfNotEmpty(ConditionedFloorArea,
                        System.Globalization.NumberStyles.Number,
                        TranslationManager.CurrentCulture.NumberFormat, out floorArea))
                {
                    // Values already in native units keep their decimals. Converted values go
                    // through Convert.ToInt32, which rounds to the nearest integer with ties to
                    // even: a converted 1076.39 becomes 1076 and 2.5 becomes 2. A result outside
                    // the int range throws OverflowException.
                    if (UnitsManager.CurrentUnitSet.SquareInputUnit.UnitEnum != UnitsManager.RCloudNativeUnits.SquareInputUnit.UnitEnum)
                    {
                        floorArea = Convert.ToInt32(Conversion.UnitConvert(floorArea, UnitsManager.CurrentUnitSet.SquareInputUnit.UnitEnum, UnitsManager.RCloudNativeUnits.SquareInputUnit.UnitEnum));
                    }
                    TestDataManager.SetTestLocationMeasurements(true, null, floorArea, null, null);
                }
            }

            if (!string.IsNullOrWhiteSpace(TestedEnvelopeArea))
            {
                double envelopeSurfaceArea = 0.0;
                if (DoubleHelper.TryParseIfNotEmpty(TestedEnvelopeArea,
                        System.Globalization.NumberStyles.Number,
                        TranslationManager.CurrentCulture.NumberFormat, out envelopeSurfaceArea))
                {
                    if (UnitsManager.CurrentUnitSet.SquareInputUnit.UnitEnum != UnitsManager.RCloudNativeUnits.SquareInputUnit.UnitEnum)
                    {
                        envelopeSurfaceArea = Convert.ToInt32(Conversion.UnitConvert(envelopeSurfaceArea, UnitsManager.CurrentUnitSet.SquareInputUnit.UnitEnum, UnitsManager.RCloudNativeUnits.SquareInputUnit.UnitEnum));
                    }
                    TestDataManager.SetTestLocationMeasurements(true, null, null, null, envelopeSurfaceArea);
                }
            }

            if (!string.IsNullOrWhiteSpace(TestedAreaVolume))
            {
                double volume = 0.0;
                if (DoubleHelper.TryParseIfNotEmpty(TestedAreaVolume,
                        System.Globalization.NumberStyles.Number,
                        TranslationManager.CurrentCulture.NumberFormat, out volume))
                {
                    // Volume is checked against the cubic unit, not the square input unit used for
                    // the two areas.
                    if (UnitsManager.CurrentUnitSet.CubicUnit.UnitEnum != UnitsManager.RCloudNativeUnits.CubicUnit.UnitEnum)
                    {
                        volume = Convert.ToInt32(Conversion.UnitConvert(volume, UnitsManager.CurrentUnitSet.CubicUnit.UnitEnum, UnitsManager.RCloudNativeUnits.CubicUnit.UnitEnum));
                    }
                    TestDataManager.SetTestLocationMeasurements(true, null, null, volume, null);
                }
            }

            // Accuracy fields are tested with IsNullOrEmpty rather than IsNullOrWhiteSpace, so
            // whitespace-only text reaches the parser. They are stored as parsed, with no unit
            // conversion.
            if (!string.IsNullOrEmpty(BuildingEnvelopeAreaAccuracy))
            {
                // The -1.0 start value is always overwritten, because an out argument must be
                // assigned by the call.
                var envelopeBuildingAccuracy = -1.0;
                if (DoubleHelper.TryParseIfNotEmpty(BuildingEnvelopeAreaAccuracy,
                        System.Globalization.NumberStyles.Number,
                        TranslationManager.CurrentCulture.NumberFormat, out envelopeBuildingAccuracy))
                {
                    // SetBuildingMeasurementAccuracy takes volume, envelope area, floor area in
                    // that order; only the matching slot is filled.
                    TestDataManager.SetBuildingMeasurementAccuracy(null, envelopeBuildingAccuracy, null);
                }
            }

            if (!string.IsNullOrEmpty(BuildingFloorAreaAccuracy))
            {
                var floorBuildingAccuracy = -1.0;
                if (DoubleHelper.TryParseIfNotEmpty(BuildingFloorAreaAccuracy,
                        System.Globalization.NumberStyles.Number,
                        TranslationManager.CurrentCulture.NumberFormat, out floorBuildingAccuracy))
                {
                    TestDataManager.SetBuildingMeasurementAccuracy(null, null, floorBuildingAccuracy);
                }
            }

            if (!string.IsNullOrEmpty(BuildingVolumeAccuracy))
            {
                var volumeBuildingAccuracy = -1.0;
                if (DoubleHelper.TryParseIfNotEmpty(BuildingVolumeAccuracy,
                        System.Globalization.NumberStyles.Number,
                        TranslationManager.CurrentCulture.NumberFormat, out volumeBuildingAccuracy))
                {
                    TestDataManager.SetBuildingMeasurementAccuracy(volumeBuildingAccuracy, null, null);
                }
            }

            if (!string.IsNullOrEmpty(OverallBuildingMeasurementAccuracy))
            {
                var overallBuildingAccuracy = -1.0;
                if (DoubleHelper.TryParseIfNotEmpty(OverallBuildingMeasurementAccuracy,
                        System.Globalization.NumberStyles.Number,
                        TranslationManager.CurrentCulture.NumberFormat, out overallBuildingAccuracy))
                {
                    TestDataManager.SetOverallBuildingmeasurementAcuracy(overallBuildingAccuracy);
                }
            }
            App.LogDebugMessage($"TestSetupViewModel.TestManagerSetDimensionData - Finished.");
        }

        /// <summary>
        /// Stores the fan location's display text, or an empty string when nothing is selected.
        /// </summary>
        internal void TestManagerSetFanLocation()
        {
            if (TestFanInstallLocation != null)
            {
                TestDataManager.SetBlowerDoorLocation(TestFanInstallLocation.DisplayString);
            }
            else
            {
                TestDataManager.SetBlowerDoorLocation("");
            }
        }

        /// <summary>
        /// Stores the selected pressurization enum, or Undefined when nothing is selected.
        /// </summary>
        internal void TestManagerSetTestPressurizationType()
        {
            if (TestPressurizationType != null)
            {
                TestDataManager.SetTestPressurizationType(TestPressurizationType.EnumTestPressurizationType);
            }
            else
            {
                TestDataManager.SetTestPressurizationType(EnumTestPressurizationType.Undefined);
            }
        }

        /// <summary>
        /// Returns the setup to its defaults: text fields are emptied, duct fields get their fixed
        /// strings, and each choice field takes the first entry of its backing list. Each of those
        /// lists must therefore hold at least one item, or the indexing throws. TestDataManager is
        /// then given zeroed measurements, an empty fan location and the default pressurization
        /// type.
        /// </summary>
        internal void Reset()
        {
            App.LogDebugMessage($"TestSetupViewModel.Reset()");

            TestPassMaxAmount = string.Empty;
            SelectedPassFailDeterminer = null;
            SelectedPassFailResultUnit = null;
            SelectedGaugeLocation = _gaugeLocations[0];
            IsPassFailComplianceRequired = false;
            CondenserCoolingCapacity = string.Empty;
            HeatingCapacity = string.Empty;
            ConditionedFloorArea = string.Empty;
            TestedEnvelopeArea = string.Empty;
            TestedAreaVolume = string.Empty;
            MeasuredAhuAirFlow = string.Empty;

            DuctLeakageFactor = VMStrings.NAWithSlash;
            DuctLeakageAllowed = VMStrings.NAWithSlash;
            DuctTestCondition = VMStrings.Title24.TestFinal;
            DuctTestMethod = VMStrings.Title24.TotalLeakage;
            DuctTestAirflowMethod = VMStrings.Title24.DefaultAirflowMethod;
            DuctTestComplianceCategory = VMStrings.New;

            Title24BuildingType = _title24BuildingTypes[0];

            OverallBuildingMeasurementAccuracy = string.Empty;
            AttmaBuildingUse = _attmaBuildingUses[0];
            AttmaLegalPlotNumber = string.Empty;
            AttmaTestMethod = _attmaTestMethods[0];
            AttmaUniquePropertyId = string.Empty;
            ISOTestMethod = _isoTestMethods[0];
            BuildingEnvelopeAreaAccuracy = string.Empty;
            BuildingFloorAreaAccuracy = string.Empty;
            BuildingVolumeAccuracy = string.Empty;
            TestFanInstallLocation = _fanLocations[0];
            // The story count is reset to 1, not 0.
            NumberOfStories = 1;
            TestPressurizationType = _testPressurizationTypes[0];
            // Unlike TestManagerSetDimensionData, all four measurement slots are set at once, to
            // 0.0.
            TestDataManager.SetTestLocationMeasurements(true, 0.0, 0.0, 0.0, 0.0);
            TestDataManager.SetBlowerDoorLocation("");
            // Reads TestPressurizationType after it was reset on the line above, so the stored
            // type is the first entry of the pressurization list.
            TestDataManager.SetTestPressurizationType(TestPressurizationType.EnumTestPressurizationType);
        }
    }
}

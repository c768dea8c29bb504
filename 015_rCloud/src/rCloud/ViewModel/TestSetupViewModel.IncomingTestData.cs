/*
 * Fills the test setup from an incoming app-to-app DTO and reports whether the resulting
 * compliance data validates. It first resets the view model and picks the preset template whose ID
 * equals the DTO's TestTypeId. It then applies the common selections: fan location, gauge location
 * and pressurization type. Building geometry is applied only when the DTO asks for compliance.
 * Next it branches on TestTypeId into at most one test-family block, which reads that family's
 * parameter object and can overwrite geometry, pass limits and selections set earlier. Finally it
 * sets IsPassFailComplianceRequired and returns IsComplianceDataValidated(). Numeric values are
 * stored as text in the current culture's number format.
 */
using System.Linq;
using GalaSoft.MvvmLight;
using AutoTestManagement;
using rCloud.DataManagement;
using rCloud.Model;
using rCloud.TestClasses;
using RalraRio.DTO;
using RalraRio.Enums;
using App = rCloudMobile.Droid.App;


namespace rCloud.ViewModel
{
    public partial class TestSetupViewModel : ViewModelBase
    {
        // Don't forget that if you add a new test type, you'll have to update the CreateFromIncomingTestData
        // method below to accommodate incoming templates of your new type.
        internal bool CreateFromIncomingTestData(RalraRio.DTO.AppToAppDTO incomingStateData, bool isPassFailComplianceRequired)
        {
            // Reset runs first so that fields this DTO omits fall back to the reset state instead
            // of keeping values from an earlier import or edit. Every step below only writes when
            // the DTO supplies something, so without this call stale values would survive the
            // import.
            Reset();

            // This assumes that the ID was set to match the specified default template.
            var matchingTestTemplate =
                App.TemplateData.PresetTemplates.AllTemplates.FirstOrDefault(
                    t => t.ID == incomingStateData.TestTypeId);

            // If no preset template has this ID, AutoTestTemplate keeps whatever Reset left. The
            // pass/fail requirement computed at the end reads AutoTestTemplate, so a missing
            // template makes that flag false.
            if (matchingTestTemplate != null) AutoTestTemplate = matchingTestTemplate;

            // The DTO enum is compared with the lifted nullable ==. When a value is present but no
            // entry in FanLocations matches, FirstOrDefault returns the default and the selection
            // is replaced rather than kept. The lookup is skipped only when the DTO value is
            // absent.
            if (incomingStateData.TestFanLocation.HasValue)
            {
                TestFanInstallLocation = FanLocations.FirstOrDefault(
                    f => f.EnumTestFanLocation == incomingStateData.TestFanLocation);
            }

            // The ATTMA branch further down can overwrite this gauge selection with its own
            // GaugeLocation, because that branch runs later.
            if (incomingStateData.GaugeLocation.HasValue)
            {
                SelectedGaugeLocation = GaugeLocations.FirstOrDefault(
                    g => g.EnumGaugeLocation == incomingStateData.GaugeLocation);
            }

            // This uses the same rule as the fan and gauge lookups: a present but unmatched enum
            // value leaves TestPressurizationType at the lookup's default.
            if (incomingStateData.TestPressurizationType.HasValue)
            {
                TestPressurizationType = TestPressurizationTypes.FirstOrDefault(
                    p => p.EnumTestPressurizationType == incomingStateData.TestPressurizationType);
            }

            // This field is required for all types of tests in rcloud
            // But not if nothing is given
            if (incomingStateData.IsComplianceRequired)
            {

                // Each geometry value must fall inside its own inclusive min/max pair. A value
                // outside the range is dropped silently and the property keeps its post-Reset
                // text. For example, a floor area equal to _floorAreaMax is accepted, while
                // anything above it is not.
                if (incomingStateData.FloorArea.HasValue)
                {
                    if (incomingStateData.FloorArea.Value >= _floorAreaMin)
                    {
                        if (incomingStateData.FloorArea.Value <= _floorAreaMax)
                        {
                            // The number is turned into text with the current culture's
                            // NumberFormat and the default general format. So 1234.5 becomes
                            // "1234.5", or "1234,5" in a culture whose decimal separator is a
                            // comma, with no group separators.
                            ConditionedFloorArea = incomingStateData.FloorArea.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                        }
                    }
                }

                // The general Volume is applied here, but the family blocks below run afterwards.
                // When they carry their own valid tested volume, they replace TestedAreaVolume.
                if (incomingStateData.Volume.HasValue)
                {
                    if (incomingStateData.Volume.Value >= _volumeMin)
                    {
                        if (incomingStateData.Volume.Value >= _volumeMin)
                        {
                            if (incomingStateData.Volume.Value <= _volumeMax)
                            {
                                TestedAreaVolume = incomingStateData.Volume.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                            }
                        }
                    }
                }

                // The envelope area has its own _envelopeMin/_envelopeMax bounds. The custom,
                // ATTMA and ISO branches may later overwrite TestedEnvelopeArea with their own
                // in-range envelope value.
                if (incomingStateData.EnvelopeArea.HasValue)
                {
                    if (incomingStateData.EnvelopeArea.Value >= _envelopeMin)
                    {
                        if (incomingStateData.EnvelopeArea.Value >= _envelopeMin)
                        {
                            if (incomingStateData.EnvelopeArea.Value <= _envelopeMax)
                            {
                                TestedEnvelopeArea = incomingStateData.EnvelopeArea.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                            }
                        }
                    }
                }
            }


            // default RESNET Blower Door Test
            if (incomingStateData.TestTypeId == (int) AutoTestTemplateIds.ResnetAtd2015BlowerDoor ||
                incomingStateData.TestTypeId == (int)AutoTestTemplateIds.ResnetAtd2015SupplyLeakage ||
                incomingStateData.TestTypeId == (int)AutoTestTemplateIds.Resnet2018BlowerDoor)
            {
                // A null parameter object skips the whole family block silently. The template,
                // common selections and geometry set above still stand, and validation at the end
                // judges them as they are.
                if (incomingStateData.ResnetBlowerDoorTestParameters != null)
                {
                    if (incomingStateData.ResnetBlowerDoorTestParameters.ACHValue.HasValue)
                    {
                        // The ACH value becomes the pass limit text with no range check, unlike
                        // the geometry values.
                        TestPassMaxAmount = incomingStateData.ResnetBlowerDoorTestParameters.ACHValue.Value
                            .ToString(TranslationManager.CurrentCulture.NumberFormat);
                    }

                    // The family's TestedVolume wins over the general Volume only when it is in
                    // range. For example, if both are present and valid, TestedVolume is what
                    // remains. If TestedVolume is above _volumeMax, the general Volume from the
                    // compliance block stays.
                    if (incomingStateData.ResnetBlowerDoorTestParameters.TestedVolume.HasValue)
                    {
                        if (incomingStateData.ResnetBlowerDoorTestParameters.TestedVolume.Value >= _volumeMin)
                        {
                            if (incomingStateData.ResnetBlowerDoorTestParameters.TestedVolume.Value <= _volumeMax)
                            {
                                TestedAreaVolume = incomingStateData.ResnetBlowerDoorTestParameters.TestedVolume.Value
                                    .ToString(TranslationManager.CurrentCulture.NumberFormat);
                            }
                        }
                    }

                    if (incomingStateData.ResnetBlowerDoorTestParameters.PassingResult.HasValue)
                    {
                        // A DTO helper turns PassingResult into display text. The determiner
                        // choice is then found by exact string equality with DisplayString, so the
                        // helper's text must match an entry in PassFailDeterminerChoices. If none
                        // matches, SelectedPassFailDeterminer becomes the default.
                        var displayString = incomingStateData.GetPassFailDeterminerStringForResnetBlowerDoorTest();

                        SelectedPassFailDeterminer = PassFailDeterminerChoices.FirstOrDefault(p => p.DisplayString == displayString);
                    }
                }
            }
            //  RESNET Duct Leakage Test Parameters - Used for Standalone Tests - THIS IS NOT THE 380 Duct Test
            else if (incomingStateData.TestTypeId == (int)AutoTestTemplateIds.ResnetAtd2015DuctLeakage ||
                     incomingStateData.TestTypeId == (int)AutoTestTemplateIds.ResnetAtd2015TotalLeakage)
            {
                // The standalone duct leakage and total leakage templates share
                // ResnetDuctTestParameters. Their limit is a CFM value rather than an ACH value.
                if (incomingStateData.ResnetDuctTestParameters != null)
                {
                    if (incomingStateData.ResnetDuctTestParameters.CFMValue.HasValue)
                    {
                        // The CFM value is copied as the pass limit text without any range check.
                        TestPassMaxAmount = incomingStateData.ResnetDuctTestParameters.CFMValue.Value
                            .ToString(TranslationManager.CurrentCulture.NumberFormat);
                    }

                    // AreaServed is checked against the floor-area bounds and stored as
                    // ConditionedFloorArea. When valid, it replaces any floor area set by the
                    // compliance block.
                    if (incomingStateData.ResnetDuctTestParameters.AreaServed.HasValue)
                    {
                        if (incomingStateData.ResnetDuctTestParameters.AreaServed.Value >= _floorAreaMin)
                        {
                            if (incomingStateData.ResnetDuctTestParameters.AreaServed.Value <= _floorAreaMax)
                            {
                                ConditionedFloorArea = incomingStateData.ResnetDuctTestParameters.AreaServed.Value
                                    .ToString(TranslationManager.CurrentCulture.NumberFormat);
                            }
                        }
                    }

                    if (incomingStateData.ResnetDuctTestParameters.PassingResult.HasValue)
                    {
                        // The duct family uses its own helper to build the determiner text.
                        // Matching is by DisplayString, exactly as in the blower door branch
                        // above.
                        var displayString = incomingStateData.GetPassFailDeterminerStringForResnetDuctTest();

                        SelectedPassFailDeterminer = PassFailDeterminerChoices.FirstOrDefault(p => p.DisplayString == displayString);
                    }
                }
            }
            // Title24 Duct Leakage Parameters
            else if (incomingStateData.TestTypeId == (int)AutoTestTemplateIds.Title24DuctLeakage)
            {
                // Title 24 duct leakage maps several DTO enums straight to list positions. Each
                // mapping follows the index rule explained at the compliance category assignment.
                if (incomingStateData.Title24DuctTestParameters != null)
                {
                    if (incomingStateData.Title24DuctTestParameters.ComplianceCategory.HasValue)
                    {
                        if ((int)incomingStateData.Title24DuctTestParameters.ComplianceCategory > (int)EnumDuctTestComplianceCategory.Unknown)
                        {
                            if ((int)incomingStateData.Title24DuctTestParameters.ComplianceCategory <
                                DuctTestComplianceCategoryList.Count)
                            {
                                // The enum's integer value is used directly as an index into the
                                // list, so the list order must match the enum order. Values at or
                                // below Unknown are skipped, and values at or past Count are
                                // skipped too. For example, with a list of 4 entries, only values
                                // 0 to 3 are accepted, as Unknown is -1.
                                DuctTestComplianceCategory = DuctTestComplianceCategoryList[(int)incomingStateData.Title24DuctTestParameters.ComplianceCategory];
                            }
                        }
                    }

                    // The same index rule applies to BuildingType, so the order of
                    // Title24BuildingTypes must follow EnumDuctTestBuildingType. A value that is
                    // not above Unknown or not below Count is ignored.
                    if (incomingStateData.Title24DuctTestParameters.BuildingType.HasValue)
                    {
                        if ((int)incomingStateData.Title24DuctTestParameters.BuildingType > (int)EnumDuctTestBuildingType.Unknown)
                        {
                            if ((int)incomingStateData.Title24DuctTestParameters.BuildingType <
                                Title24BuildingTypes.Count)
                            {
                                Title24BuildingType = Title24BuildingTypes[(int)incomingStateData.Title24DuctTestParameters.BuildingType];
                            }
                        }
                    }

                    // CodeStandard indexes Title24CodeStandards in enum order. Out-of-range values
                    // leave Title24CodeStandard as Reset left it.
                    if (incomingStateData.Title24DuctTestParameters.CodeStandard.HasValue)
                    {
                        if ((int)incomingStateData.Title24DuctTestParameters.CodeStandard > (int)EnumDuctTestCodeStandard.Unknown)
                        {
                            if ((int)incomingStateData.Title24DuctTestParameters.CodeStandard <
                                Title24CodeStandards.Count)
                            {
                                Title24CodeStandard = Title24CodeStandards[(int)incomingStateData.Title24DuctTestParameters.CodeStandard];
                            }
                        }
                    }

                    if (incomingStateData.Title24DuctTestParameters.Condenser.HasValue)
                    {
                        // The condenser capacity is copied as culture-formatted text with no
                        // bounds check.
                        CondenserCoolingCapacity = incomingStateData.Title24DuctTestParameters.Condenser.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                    }

                    if (incomingStateData.Title24DuctTestParameters.HeatingCapacity.HasValue)
                    {
                        // The heating capacity is also taken as is, with no bounds check.
                        HeatingCapacity = incomingStateData.Title24DuctTestParameters.HeatingCapacity.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                    }

                    // TestedFloorArea goes through the inclusive floor-area bounds. When valid, it
                    // overwrites the ConditionedFloorArea from the compliance block.
                    if (incomingStateData.Title24DuctTestParameters.TestedFloorArea.HasValue)
                    {
                        if (incomingStateData.Title24DuctTestParameters.TestedFloorArea.Value >= _floorAreaMin)
                        {
                            if (incomingStateData.Title24DuctTestParameters.TestedFloorArea.Value <= _floorAreaMax)
                            {
                                ConditionedFloorArea = incomingStateData.Title24DuctTestParameters.TestedFloorArea.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                            }
                        }
                    }

                    // TestConditions indexes DuctTestConditionList. That list's order must match
                    // EnumDuctTestCondition for the right entry to be chosen.
                    if (incomingStateData.Title24DuctTestParameters.TestConditions.HasValue)
                    {
                        if ((int)incomingStateData.Title24DuctTestParameters.TestConditions > (int)EnumDuctTestCondition.Unknown)
                        {
                            if ((int)incomingStateData.Title24DuctTestParameters.TestConditions <
                                DuctTestConditionList.Count)
                            {
                                DuctTestCondition = DuctTestConditionList[(int)incomingStateData.Title24DuctTestParameters.TestConditions];
                            }
                        }
                    }

                    // TestMethod indexes DuctTestMethodList by its integer enum value, with the
                    // same lower and upper guards as the other Title 24 lists.
                    if (incomingStateData.Title24DuctTestParameters.TestMethod.HasValue)
                    {
                        if ((int)incomingStateData.Title24DuctTestParameters.TestMethod > (int)EnumDuctTestMethod.Unknown)
                        {
                            if ((int)incomingStateData.Title24DuctTestParameters.TestMethod <
                                DuctTestMethodList.Count)
                            {
                                DuctTestMethod = DuctTestMethodList[(int)incomingStateData.Title24DuctTestParameters.TestMethod];
                            }
                        }
                    }

                    // AirflowMethod indexes DuctTestAirFlowMethodList. The check that follows
                    // reads the DTO value directly, not this selection.
                    if (incomingStateData.Title24DuctTestParameters.AirflowMethod.HasValue)
                    {
                        if ((int)incomingStateData.Title24DuctTestParameters.AirflowMethod > (int)EnumDuctTestAirFlowMethod.Unknown)
                        {
                            if ((int)incomingStateData.Title24DuctTestParameters.AirflowMethod <
                                DuctTestAirFlowMethodList.Count)
                            {
                                DuctTestAirflowMethod = DuctTestAirFlowMethodList[(int)incomingStateData.Title24DuctTestParameters.AirflowMethod];
                            }
                        }
                    }

                    // If AHU Then Measured AHU Airflow is a valid value

                    if (incomingStateData.Title24DuctTestParameters.AirflowMethod == EnumDuctTestAirFlowMethod.AHUMeasured)
                    {
                        // The measured airflow is used only when the DTO's AirflowMethod equals
                        // AHUMeasured. An absent AirflowMethod compares unequal, so it is skipped.
                        // This check does not depend on whether the list lookup above succeeded.
                        if (incomingStateData.Title24DuctTestParameters.MeasuredAirflow.HasValue)
                        {
                            MeasuredAhuAirFlow = incomingStateData.Title24DuctTestParameters.MeasuredAirflow.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                        }
                    }
                }
            }
            // ASNI Blower Door
            else if (incomingStateData.TestTypeId == (int)AutoTestTemplateIds.AsniGeneralBlowerDoor)
            {
                // This template reads Title24BlowerDoorTestParameters and uses only its
                // TotalLeakage, which becomes the pass limit text.
                if (incomingStateData.Title24BlowerDoorTestParameters != null)
                {
                    if (incomingStateData.Title24BlowerDoorTestParameters.TotalLeakage.HasValue)
                    {
                        TestPassMaxAmount =
                            incomingStateData.Title24BlowerDoorTestParameters.TotalLeakage.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                    }
                }
            }
            // Custom Blower Door Parameters
            else if (incomingStateData.TestTypeId == (int) AutoTestTemplateIds.CustomBlowerDoor ||
                     incomingStateData.TestTypeId == (int) AutoTestTemplateIds.CustomSupplyDuctLeakage ||
                     incomingStateData.TestTypeId == (int) AutoTestTemplateIds.CustomTotalDuctLeakage)
            {
                // The three custom templates share CustomBlowerDoorTestParameters. Unlike the
                // fixed families, the incoming data can choose both the result unit and the
                // determiner.
                if (incomingStateData.CustomBlowerDoorTestParameters != null)
                {
                    if (incomingStateData.CustomBlowerDoorTestParameters.PassingUnit.HasValue)
                    {
                        // The DTO helper converts PassingUnit to a result unit. A null result
                        // keeps the current unit selection instead of clearing it. Otherwise the
                        // choice is found by ResultUnit equality and becomes the default when none
                        // matches.
                        var dm32Unit = incomingStateData.GetDM32UnitForCustomBlowerFoorTest();

                        if (dm32Unit != null)
                        {
                            SelectedPassFailResultUnit = PassFailResultUnitChoices.FirstOrDefault(p => p.ResultUnit == dm32Unit);
                        }
                    }


                    if (incomingStateData.CustomBlowerDoorTestParameters.PassingResult.HasValue)
                    {
                        // The null guard keeps the existing determiner when the helper returns no
                        // text. Otherwise the match is by DisplayString, as in the other branches.
                        var displayString = incomingStateData.GetPassFailDeterminerStringForCustomBlowerFoorTest();

                        if (displayString != null)
                        {
                            SelectedPassFailDeterminer = PassFailDeterminerChoices.FirstOrDefault(p => p.DisplayString == displayString);
                        }
                    }

                    if (incomingStateData.CustomBlowerDoorTestParameters.PassingValue.HasValue)
                    {
                        // The passing value becomes the pass limit text. It is read together with
                        // the unit and determiner chosen just above.
                        TestPassMaxAmount =
                            incomingStateData.CustomBlowerDoorTestParameters.PassingValue.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                    }

                    // Floor area, volume and envelope area each use the same inclusive bounds as
                    // the compliance block. Each one that passes replaces the earlier general
                    // value.
                    if (incomingStateData.CustomBlowerDoorTestParameters.TestedFloorArea.HasValue)
                    {
                        if (incomingStateData.CustomBlowerDoorTestParameters.TestedFloorArea.Value >= _floorAreaMin)
                        {
                            if (incomingStateData.CustomBlowerDoorTestParameters.TestedFloorArea.Value <= _floorAreaMax)
                            {
                                ConditionedFloorArea =
                                    incomingStateData.CustomBlowerDoorTestParameters.TestedFloorArea.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                            }
                        }
                    }

                    if (incomingStateData.CustomBlowerDoorTestParameters.TestedVolume.HasValue)
                    {
                        if (incomingStateData.CustomBlowerDoorTestParameters.TestedVolume.Value >= _volumeMin)
                        {
                            if (incomingStateData.CustomBlowerDoorTestParameters.TestedVolume.Value <= _volumeMax)
                            {
                                TestedAreaVolume =
                                    incomingStateData.CustomBlowerDoorTestParameters.TestedVolume.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                            }
                        }
                    }

                    if (incomingStateData.CustomBlowerDoorTestParameters.TestedEnvelopeArea.HasValue)
                    {
                        if (incomingStateData.CustomBlowerDoorTestParameters.TestedEnvelopeArea.Value >= _envelopeMin)
                        {
                            if (incomingStateData.CustomBlowerDoorTestParameters.TestedEnvelopeArea.Value <= _envelopeMax)
                            {
                                TestedEnvelopeArea =
                                    incomingStateData.CustomBlowerDoorTestParameters.TestedEnvelopeArea.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                            }
                        }
                    }
                }
            }

            // ATTMA Blower Door and ATTMA Supply Duct Leakage
            else if (incomingStateData.TestTypeId == (int) AutoTestTemplateIds.AttmaBlowerDoor ||
                     incomingStateData.TestTypeId == (int) AutoTestTemplateIds.AttmaSupplyLeakage)
            {
                // The ATTMA blower door and supply leakage templates read
                // ATTMABlowerDoorTestParameters. This block can replace the gauge location,
                // envelope area and pass limit set earlier.
                if (incomingStateData.ATTMABlowerDoorTestParameters != null)
                {
                    if (incomingStateData.ATTMABlowerDoorTestParameters.Accuracy.HasValue)
                    {
                        // Accuracy is stored as culture-formatted text without any bounds check.
                        OverallBuildingMeasurementAccuracy = incomingStateData.ATTMABlowerDoorTestParameters.Accuracy.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                    }

                    if (incomingStateData.ATTMABlowerDoorTestParameters.BuildingUse.HasValue)
                    {
                        // This searches the _attmaBuildingUses field directly. A present
                        // BuildingUse with no matching entry leaves AttmaBuildingUse at the
                        // lookup's default.
                        AttmaBuildingUse = _attmaBuildingUses.FirstOrDefault(a =>
                            a.EnumBuildingUse == incomingStateData.ATTMABlowerDoorTestParameters.BuildingUse.Value);
                    }

                    // The envelope area must lie within _envelopeMin and _envelopeMax inclusive to
                    // replace TestedEnvelopeArea.
                    if (incomingStateData.ATTMABlowerDoorTestParameters.EnvelopeArea.HasValue)
                    {
                        if (incomingStateData.ATTMABlowerDoorTestParameters.EnvelopeArea.Value >= _envelopeMin)
                        {
                            if (incomingStateData.ATTMABlowerDoorTestParameters.EnvelopeArea.Value <= _envelopeMax)
                            {
                                TestedEnvelopeArea =
                                    incomingStateData.ATTMABlowerDoorTestParameters.EnvelopeArea.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                            }
                        }
                    }

                    if (incomingStateData.ATTMABlowerDoorTestParameters.GaugeLocation.HasValue)
                    {
                        // This replaces the general gauge location chosen near the top, because it
                        // runs later. The lookup here goes through the _gaugeLocations field.
                        SelectedGaugeLocation = _gaugeLocations.FirstOrDefault(gl =>
                            gl.EnumGaugeLocation == incomingStateData.ATTMABlowerDoorTestParameters.GaugeLocation.Value);
                    }


                    // The legal plot ID is copied with no presence check. Whatever the DTO holds
                    // replaces the current value.
                    AttmaLegalPlotNumber = incomingStateData.ATTMABlowerDoorTestParameters.LegalPlotId;

                    if (incomingStateData.ATTMABlowerDoorTestParameters.TargetPermeability.HasValue)
                    {
                        // The target permeability serves as the pass limit for ATTMA tests.
                        TestPassMaxAmount = incomingStateData.ATTMABlowerDoorTestParameters.TargetPermeability.Value
                            .ToString(TranslationManager.CurrentCulture.NumberFormat);
                    }

                    if (incomingStateData.ATTMABlowerDoorTestParameters.TestMethod.HasValue)
                    {
                        // The lifted nullable comparison is safe here because the HasValue check
                        // above guarantees a value.
                        AttmaTestMethod = _attmaTestMethods.FirstOrDefault(tm =>
                            tm.EnumATTMATestMethod == incomingStateData.ATTMABlowerDoorTestParameters.TestMethod);
                    }

                    // Like the legal plot ID, the unique property ID is assigned without any
                    // presence check.
                    AttmaUniquePropertyId = incomingStateData.ATTMABlowerDoorTestParameters.UniquePropertyId;
                }
            }
            // ISO Blower Door Parameters
            // Total and Supply Duct
            else if (incomingStateData.TestTypeId == (int) AutoTestTemplateIds.IsoBlowerDoor ||
                     incomingStateData.TestTypeId == (int) AutoTestTemplateIds.IsoSupplyDuctLeakage ||
                     incomingStateData.TestTypeId == (int)AutoTestTemplateIds.IsoTotalDuctLeakage ||
                     incomingStateData.TestTypeId == (int)AutoTestTemplateIds.IsoReturnDuctLeakage)
            {
                // The four ISO templates share ISO9972BlowerDoorTestParameters. This block sets no
                // pass limit, only accuracies, geometry and the test method.
                if (incomingStateData.ISO9972BlowerDoorTestParameters != null)
                {
                    if (incomingStateData.ISO9972BlowerDoorTestParameters.AccuracyOfEnvelopeArea.HasValue)
                    {
                        // The three accuracy values are copied as text with no range checks, each
                        // into its own property.
                        BuildingEnvelopeAreaAccuracy = incomingStateData.ISO9972BlowerDoorTestParameters.AccuracyOfEnvelopeArea.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                    }

                    if (incomingStateData.ISO9972BlowerDoorTestParameters.AccuracyOfFloorArea.HasValue)
                    {
                        BuildingFloorAreaAccuracy = incomingStateData.ISO9972BlowerDoorTestParameters.AccuracyOfFloorArea.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                    }

                    if (incomingStateData.ISO9972BlowerDoorTestParameters.AccuracyOfVolume.HasValue)
                    {
                        BuildingVolumeAccuracy = incomingStateData.ISO9972BlowerDoorTestParameters.AccuracyOfVolume.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                    }

                    // The ISO envelope area, floor area and volume each use the shared inclusive
                    // bounds and overwrite the general geometry when valid.
                    if (incomingStateData.ISO9972BlowerDoorTestParameters.EnvelopeArea.HasValue)
                    {
                        if (incomingStateData.ISO9972BlowerDoorTestParameters.EnvelopeArea.Value >= _envelopeMin)
                        {
                            if (incomingStateData.ISO9972BlowerDoorTestParameters.EnvelopeArea.Value <= _envelopeMax)
                            {
                                TestedEnvelopeArea =
                                    incomingStateData.ISO9972BlowerDoorTestParameters.EnvelopeArea.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                            }
                        }
                    }

                    if (incomingStateData.ISO9972BlowerDoorTestParameters.FloorArea.HasValue)
                    {
                        if (incomingStateData.ISO9972BlowerDoorTestParameters.FloorArea.Value >= _floorAreaMin)
                        {
                            if (incomingStateData.ISO9972BlowerDoorTestParameters.FloorArea.Value <= _floorAreaMax)
                            {
                                ConditionedFloorArea =
                                    incomingStateData.ISO9972BlowerDoorTestParameters.FloorArea.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                            }
                        }
                    }

                    if (incomingStateData.ISO9972BlowerDoorTestParameters.TestMethod.HasValue)
                    {
                        // The ISO test method is looked up in the _isoTestMethods field by enum.
                        // An unmatched value yields the lookup's default.
                        ISOTestMethod = _isoTestMethods.FirstOrDefault(tm =>
                            tm.EnumISOTestMethod == incomingStateData.ISO9972BlowerDoorTestParameters.TestMethod.Value);
                    }

                    if (incomingStateData.ISO9972BlowerDoorTestParameters.Volume.HasValue)
                    {
                        if (incomingStateData.ISO9972BlowerDoorTestParameters.Volume.Value >= _volumeMin)
                        {
                            if (incomingStateData.ISO9972BlowerDoorTestParameters.Volume.Value <= _volumeMax)
                            {
                                TestedAreaVolume =
                                    incomingStateData.ISO9972BlowerDoorTestParameters.Volume.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                            }
                        }
                    }
                }
            }
            // RESNET 380 Duct - 4.3.3 Blower Door Depressurization
            else if (incomingStateData.TestTypeId == (int)AutoTestTemplateIds.Resnet380Duct)
            {
                // The RESNET 380 duct template reads Resnet380DuctTestParameters. Besides the
                // setup fields, it writes answers into the compliance checklist.
                if (incomingStateData.Resnet380DuctTestParameters != null)
                {
                    if (incomingStateData.Resnet380DuctTestParameters.PassingValue.HasValue)
                    {
                        // The passing value becomes the pass limit text.
                        TestPassMaxAmount =
                            incomingStateData.Resnet380DuctTestParameters.PassingValue.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                    }

                    if (incomingStateData.Resnet380DuctTestParameters.PassingResult.HasValue)
                    {
                        // The determiner text comes from the same DTO helper as the standalone
                        // duct branch. It is applied only when that text is non-null.
                        var displayString = incomingStateData.GetPassFailDeterminerStringForResnetDuctTest();

                        if (displayString != null)
                        {
                            SelectedPassFailDeterminer = PassFailDeterminerChoices.FirstOrDefault(p => p.DisplayString == displayString);
                        }
                    }

                    // AreaServed must lie within the floor-area bounds to replace
                    // ConditionedFloorArea.
                    if (incomingStateData.Resnet380DuctTestParameters.AreaServed.HasValue)
                    {
                        if (incomingStateData.Resnet380DuctTestParameters.AreaServed.Value >= _floorAreaMin)
                        {
                            if (incomingStateData.Resnet380DuctTestParameters.AreaServed.Value <= _floorAreaMax)
                            {
                                ConditionedFloorArea =
                                    incomingStateData.Resnet380DuctTestParameters.AreaServed.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                            }
                        }
                    }

                    // Load up Section 4.3.2, 4.4.1.1, 4.3.4 Part 1 and 2 Annex L Checklist answers from this pass/fail
                    var vm = App.Locator.ComplianceChecklist;

                    // Checklist items are found by exact Description equality with app template
                    // strings, and an item that is not found is skipped. The cast needs
                    // Resnet380DuctTestParameters to be an rCloudResnet380DuctTest at run time,
                    // otherwise it throws InvalidCastException. The answers go into the checklist
                    // view model obtained from App.Locator, not into this view model.
                    var airHandlerItem = vm.TestComplianceItems.FirstOrDefault(c => c.Description == App.AppStrings.Template.Resnet380Duct422);
                    if (airHandlerItem != null)
                        airHandlerItem.IsInCompliance = ((rCloudResnet380DuctTest)incomingStateData.Resnet380DuctTestParameters).AirHandler422;

                    // The vents answer is a compliance flag, set the same way as the air handler
                    // answer.
                    var vents = vm.TestComplianceItems.FirstOrDefault(c => c.Description == App.AppStrings.Template.Resnet380Duct4411);
                    if (vents != null)
                        vents.IsInCompliance = ((rCloudResnet380DuctTest)incomingStateData.Resnet380DuctTestParameters).Vents4411;

                    // The probe and tester locations are free-text answers, so they go into
                    // UserEnteredString rather than IsInCompliance.
                    var probe = vm.TestComplianceItems.FirstOrDefault(c => c.Description == App.AppStrings.Template.Resnet380Duct434ProbeLocation);
                    if (probe != null)
                        probe.UserEnteredString = ((rCloudResnet380DuctTest)incomingStateData.Resnet380DuctTestParameters).ProbeLocation434;

                    // The tester location text is written only if the checklist holds an item with
                    // the matching description.
                    var tester = vm.TestComplianceItems.FirstOrDefault(c => c.Description == App.AppStrings.Template.Resnet380Duct434TesterLocation);
                    if (tester != null)
                        tester.UserEnteredString = ((rCloudResnet380DuctTest)incomingStateData.Resnet380DuctTestParameters).TesterLocation434;
                }
            }
            // RESNET 380 Blower Door - 6.6.2 Blower Door Pressurization
            else if (incomingStateData.TestTypeId == (int)AutoTestTemplateIds.Resnet380BlowerDoor ||
                     incomingStateData.TestTypeId == (int)AutoTestTemplateIds.Resnet380BlowerDoorDepressurization)
            {
                // The 380 pressurization and depressurization templates both read
                // Resnet380BlowerDoorTestParameters.
                if (incomingStateData.Resnet380BlowerDoorTestParameters != null)
                {
                    if (incomingStateData.Resnet380BlowerDoorTestParameters.PassingValue.HasValue)
                    {
                        TestPassMaxAmount =
                            incomingStateData.Resnet380BlowerDoorTestParameters.PassingValue.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                    }

                    if (incomingStateData.Resnet380BlowerDoorTestParameters.PassingResult.HasValue)
                    {
                        // This helper is specific to the 380 blower door family. A null result
                        // leaves the determiner unchanged.
                        var displayString = incomingStateData.GetPassFailDeterminerStringForResnet380BlowerFoorTest();

                        if (displayString != null)
                        {
                            SelectedPassFailDeterminer = PassFailDeterminerChoices.FirstOrDefault(p => p.DisplayString == displayString);
                        }
                    }

                    // The tested volume replaces TestedAreaVolume only when it lies within the
                    // inclusive volume bounds.
                    if (incomingStateData.Resnet380BlowerDoorTestParameters.TestedVolume.HasValue)
                    {
                        if (incomingStateData.Resnet380BlowerDoorTestParameters.TestedVolume.Value >= _volumeMin)
                        {
                            if (incomingStateData.Resnet380BlowerDoorTestParameters.TestedVolume.Value <= _volumeMax)
                            {
                                TestedAreaVolume =
                                    incomingStateData.Resnet380BlowerDoorTestParameters.TestedVolume.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                            }
                        }
                    }
                }
            }
            // RESNET 380 2019 Blower Door
            else if (incomingStateData.TestTypeId == (int)AutoTestTemplateIds.Resnet380_2019BlowerDoor ||
                     incomingStateData.TestTypeId == (int)AutoTestTemplateIds.Resnet380_2019BlowerDoorDepressurization)
            {
                // The 2019 variants follow the same steps as the older 380 blower door block, but
                // read Resnet380_2019BlowerDoorTestParameters and use their own determiner helper.
                if (incomingStateData.Resnet380_2019BlowerDoorTestParameters != null)
                {
                    if (incomingStateData.Resnet380_2019BlowerDoorTestParameters.PassingValue.HasValue)
                    {
                        TestPassMaxAmount =
                            incomingStateData.Resnet380_2019BlowerDoorTestParameters.PassingValue.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                    }

                    if (incomingStateData.Resnet380_2019BlowerDoorTestParameters.PassingResult.HasValue)
                    {
                        // The determiner text from the 2019 helper is matched by DisplayString and
                        // is applied only when non-null.
                        var displayString = incomingStateData.GetPassFailDeterminerStringForResnet380_2019BlowerFoorTest();

                        if (displayString != null)
                        {
                            SelectedPassFailDeterminer = PassFailDeterminerChoices.FirstOrDefault(p => p.DisplayString == displayString);
                        }
                    }

                    // This uses the same inclusive volume bounds, and a valid value overwrites the
                    // general volume.
                    if (incomingStateData.Resnet380_2019BlowerDoorTestParameters.TestedVolume.HasValue)
                    {
                        if (incomingStateData.Resnet380_2019BlowerDoorTestParameters.TestedVolume.Value >= _volumeMin)
                        {
                            if (incomingStateData.Resnet380_2019BlowerDoorTestParameters.TestedVolume.Value <= _volumeMax)
                            {
                                TestedAreaVolume =
                                    incomingStateData.Resnet380_2019BlowerDoorTestParameters.TestedVolume.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                            }
                        }
                    }
                }
            }
            // IECC 2015 Blower Leakage Tests
            else if (incomingStateData.TestTypeId == (int)AutoTestTemplateIds.Iecc2015BlowerDoor ||
                     incomingStateData.TestTypeId == (int)AutoTestTemplateIds.Iecc2015SupplyLeakage)
            {

                // The IECC templates use only the climate zone and tested volume from their
                // parameter object.
                if (incomingStateData.IECC2015BlowerDoorTestParameters != null)
                {
                    if (incomingStateData.IECC2015BlowerDoorTestParameters.ClimateZone.HasValue)
                    {
                        var climateZone =
                            ClimateZones.FirstOrDefault(c => c.EnumClimateZone == incomingStateData.IECC2015BlowerDoorTestParameters.ClimateZone.Value);

                        // Unlike most lookups here, an unmatched climate zone keeps the current
                        // selection instead of assigning the lookup's default.
                        if (climateZone != null)
                            SelectedClimateZone = climateZone;
                    }

                    // VolumeOfTestedArea uses the same inclusive volume bounds as every other
                    // volume in this method.
                    if (incomingStateData.IECC2015BlowerDoorTestParameters.VolumeOfTestedArea.HasValue)
                    {
                        if (incomingStateData.IECC2015BlowerDoorTestParameters.VolumeOfTestedArea.Value >= _volumeMin)
                        {
                            if (incomingStateData.IECC2015BlowerDoorTestParameters.VolumeOfTestedArea.Value <= _volumeMax)
                            {
                                TestedAreaVolume =
                                    incomingStateData.IECC2015BlowerDoorTestParameters.VolumeOfTestedArea.Value.ToString(TranslationManager.CurrentCulture.NumberFormat);
                            }
                        }
                    }
                }
            }

            // Both conditions must hold, and a null template counts as false. For example, if the
            // caller passes true but the template's HasPassFailCriteria is false, the result is
            // false. The same happens when no template matched, even if the caller passes true.
            IsPassFailComplianceRequired = (AutoTestTemplate?.HasPassFailCriteria ?? false) &&
                                           isPassFailComplianceRequired;

            // Validation runs last so that it sees every field written above. The method's bool
            // result is therefore the validation outcome, not whether the import matched a
            // template.
            return IsComplianceDataValidated();
        }
    }
}

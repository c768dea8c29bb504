/*
 * Handles the setup screen's response to a test template change and computes the Title 24 allowed
 * duct leakage. AutoTestTemplateChanged resets every setup input to defaults, maps the template to
 * an enclosure type and standard, rebuilds the pass/fail choices, sets direction and gauge
 * defaults, and finally passes the template to TestDataManager. ResumeTestSetAutoTestTemplate
 * snapshots the user's entered values before assigning AutoTestTemplate and writes them back
 * afterwards, so whatever the assignment changed is restored. The Title 24 helpers keep the duct
 * test condition list consistent with the compliance category and building type, and turn the
 * parsed inputs into DuctLeakageAllowed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;

using Newtonsoft.Json;

using rCloud.Model;
using rCloud.DataManagement;
using rCloud.Common;
using rCloud.TestClasses;
using AutoTestManagement;
using rCloudMobile.Droid.Helpers;
using rCloudServiceClient;
using rCloudMobile.Droid;

namespace rCloud.ViewModel
{
    public partial class TestSetupViewModel : ViewModelBase
    {
        /// <summary>
        /// Computes DuctLeakageAllowed as text with one decimal place, or N/A, and copies a numeric
        /// result into TestPassMaxAmount. Only the input belonging to the selected airflow method
        /// is used; the others are parsed but ignored.
        /// </summary>
        internal void CalculateTitle24DuctLeakageAllowed()
        {
            // Returns without touching any field unless the current template is a Title 24 duct
            // template, so both outputs keep their old values for any other template.
            if (AutoTestTemplate == null || !AutoTestTemplate.IsTitle24Template() || AutoTestTemplate.EnclosureType != EnclosureType.Duct) { return; }
            double ductLeakageFactor = 0;
            // If the leakage factor does not parse, the else branch sets the allowed value to N/A
            // no matter what the other inputs hold.
            if (DoubleHelper.TryParseIfNotEmpty(DuctLeakageFactor, NumberStyles.Number, TranslationManager.CurrentCulture.NumberFormat, out ductLeakageFactor))
            {
                // Now see what method they are using.
                double conditionedFloorArea = 0;
                double condenserCoolingCapacity = 0;
                double heatingCapacity = 0;
                double measuredAirFlow = 0;

                // get parsed inputs
                DoubleHelper.TryParseIfNotEmpty(ConditionedFloorArea, NumberStyles.Number, TranslationManager.CurrentCulture.NumberFormat, out conditionedFloorArea);
                DoubleHelper.TryParseIfNotEmpty(CondenserCoolingCapacity, NumberStyles.Number, TranslationManager.CurrentCulture.NumberFormat, out condenserCoolingCapacity);
                DoubleHelper.TryParseIfNotEmpty(HeatingCapacity, NumberStyles.Number, TranslationManager.CurrentCulture.NumberFormat, out heatingCapacity);
                DoubleHelper.TryParseIfNotEmpty(MeasuredAhuAirFlow, NumberStyles.Number, TranslationManager.CurrentCulture.NumberFormat, out measuredAirFlow);


                // Example for the default method: floor area 1500 and factor 0.05 give 1500 × 0.5
                // × 0.05 = 37.5, shown as "37.5".
                if (DuctTestAirflowMethod == VMStrings.Title24.DefaultAirflowMethod && conditionedFloorArea > 0)
                {
                    DuctLeakageAllowed = (((conditionedFloorArea * 0.5) * ductLeakageFactor)).ToString("F1", TranslationManager.CurrentCulture.NumberFormat);
                }
                else if (DuctTestAirflowMethod == VMStrings.Title24.CoolingSystemMethod && condenserCoolingCapacity > 0)
                {
                    // Example: a cooling capacity of 3 with factor 0.05 gives 3 × 400 × 0.05 = 60,
                    // shown as "60.0".
                    DuctLeakageAllowed = ((condenserCoolingCapacity * 400) * ductLeakageFactor).ToString("F1", TranslationManager.CurrentCulture.NumberFormat);
                }
                else if (DuctTestAirflowMethod == VMStrings.Title24.HeatingSystemMethod && heatingCapacity > 0)
                {
                    // Example: a heating capacity of 60 with factor 0.05 gives 60 × 21.7 × 0.05 =
                    // 65.1.
                    DuctLeakageAllowed = ((heatingCapacity * 21.7) * ductLeakageFactor).ToString("F1", TranslationManager.CurrentCulture.NumberFormat);
                }
                else if (DuctTestAirflowMethod == VMStrings.Title24.MeasuredAirflowMethod && measuredAirFlow > 0)
                {
                    // The measured airflow is scaled by the factor alone, for example 1200 × 0.05
                    // = 60.0.
                    DuctLeakageAllowed = (measuredAirFlow * ductLeakageFactor).ToString("F1", TranslationManager.CurrentCulture.NumberFormat);
                }
                else
                {
                    // Reached when the method is unrecognised or the input for the chosen method
                    // is not positive.
                    DuctLeakageAllowed = VMStrings.NAWithSlash;
                }

            }
            else
            {
                DuctLeakageAllowed = VMStrings.NAWithSlash;
            }

            // An N/A result never overwrites TestPassMaxAmount, so an earlier numeric maximum
            // survives until a new number is computed.
            if (DuctLeakageAllowed != VMStrings.NAWithSlash) { TestPassMaxAmount = DuctLeakageAllowed; }
        }
        /// <summary>
        /// Builds the message naming the selected airflow method and the input that method needs.
        /// Returns an empty string when the method matches none of the four known methods.
        /// </summary>
        private string GetDuctLeakageAllowedErrorMessage()
        {
            string errorMessage = "";

            if (DuctTestAirflowMethod == VMStrings.Title24.DefaultAirflowMethod)
            {
                // The floor area label comes from the dynamic header, which carries units, so any
                // trailing '*' characters are removed before it goes into the message.
                errorMessage = VMStrings.Title24.TwoParameter.DuctLeakageAllowedInvalid(VMStrings.Title24.DefaultAirflowMethod, ConditionedFloorAreaHeader.TrimEnd('*'));
            }
            else if (DuctTestAirflowMethod == VMStrings.Title24.CoolingSystemMethod)
            {
                errorMessage = VMStrings.Title24.TwoParameter.DuctLeakageAllowedInvalid(VMStrings.Title24.CoolingSystemMethod, VMStrings.Title24.CondenserCapacityTon);
            }
            else if (DuctTestAirflowMethod == VMStrings.Title24.HeatingSystemMethod)
            {
                errorMessage = VMStrings.Title24.TwoParameter.DuctLeakageAllowedInvalid(VMStrings.Title24.HeatingSystemMethod, VMStrings.Title24.HeatingCapacityKbtuH);
            }
            else if (DuctTestAirflowMethod == VMStrings.Title24.MeasuredAirflowMethod)
            {
                errorMessage = VMStrings.Title24.TwoParameter.DuctLeakageAllowedInvalid(VMStrings.Title24.MeasuredAirflowMethod, VMStrings.Title24.MeasuredAhuFlowCFM);
            }

            return errorMessage;

        }

        /// <summary>
        /// Keeps DuctTestConditionList matched to the compliance category: Replacement and
        /// Alteration allow only the final test, and every other category restores all three
        /// conditions. Whenever the list is rebuilt, the selected condition resets to its first
        /// entry, which is always the final test.
        /// </summary>
        private void DuctTestComplianceCategoryChanged(string newValue)
        {
            if (newValue == VMStrings.Title24.Replacement || newValue == VMStrings.Title24.Alteration)
            {
                // The list is rebuilt only if a rough-in entry is present, so an already-reduced
                // list and its current selection are left alone.
                if (DuctTestConditionList.Contains(VMStrings.Title24.TestRoughInAHU) || DuctTestConditionList.Contains(VMStrings.Title24.TestRoughInNoAHU))
                {
                    DuctTestConditionList.Clear();
                    DuctTestConditionList.Add(VMStrings.Title24.TestFinal);
                    // Raised explicitly after Clear/Add so that bound views re-read the list
                    // before the selection changes.
                    RaisePropertyChanged("DuctTestConditionList");
                    DuctTestCondition = DuctTestConditionList[0];
                }
            }
            else
            {
                // For categories other than Replacement and Alteration, the full list is rebuilt
                // unconditionally, so the selection returns to the final test even when it was
                // already valid.
                DuctTestConditionList.Clear();
                DuctTestConditionList.Add(VMStrings.Title24.TestFinal);
                DuctTestConditionList.Add(VMStrings.Title24.TestRoughInAHU);
                DuctTestConditionList.Add(VMStrings.Title24.TestRoughInNoAHU);
                RaisePropertyChanged("DuctTestConditionList");
                DuctTestCondition = DuctTestConditionList[0];
            }
        }

        /// <summary>
        /// Works like the compliance category handler but is keyed on building type: multifamily
        /// allows only the final test, and single family restores all three conditions. Any other
        /// value leaves the list and the selection unchanged.
        /// </summary>
        private void Title24BuildingTypeChanged(string newValue)
        {
            if (newValue == VMStrings.MultiFamily)
            {
                if (DuctTestConditionList.Contains(VMStrings.Title24.TestRoughInAHU) || DuctTestConditionList.Contains(VMStrings.Title24.TestRoughInNoAHU))
                {
                    DuctTestConditionList.Clear();
                    DuctTestConditionList.Add(VMStrings.Title24.TestFinal);
                    RaisePropertyChanged("DuctTestConditionList");
                    DuctTestCondition = DuctTestConditionList[0];
                }
            }
            else if (newValue == VMStrings.SingleFamily)
            {
                DuctTestConditionList.Clear();
                DuctTestConditionList.Add(VMStrings.Title24.TestFinal);
                DuctTestConditionList.Add(VMStrings.Title24.TestRoughInAHU);
                DuctTestConditionList.Add(VMStrings.Title24.TestRoughInNoAHU);
                RaisePropertyChanged("DuctTestConditionList");
                DuctTestCondition = DuctTestConditionList[0];
            }
        }

        /// <summary>
        /// Messenger handler; a null message is ignored, but a message carrying a null template
        /// still clears AutoTestTemplate.
        /// </summary>
        private void AutoTestTemplateChangedMessageReceived(AutoTestTemplateChangedMessage msg)
        {
            if (msg != null) this.AutoTestTemplate = msg.Template;
        }


        /// <summary>
        /// Reapplies a template while keeping the values the user has already entered. Every field
        /// is captured before the template is assigned and written back after it. The ATTMA, ISO,
        /// fan location and pressurization selections are restored by enum value, so the restored
        /// object is the matching entry from the backing list, or null if none matches.
        /// </summary>
        internal void ResumeTestSetAutoTestTemplate(RcloudTestTemplate template)
        {
            var localConditionedFloorArea = this.ConditionedFloorArea;
            var localTestedAreaVolume = this.TestedAreaVolume;
            var localTestedEnvelopeArea = this.TestedEnvelopeArea;

            var testPassCheckAmount = this.TestPassCheckAmount;
            var testPassMaxAmount = this.TestPassMaxAmount;

            var bea = this.BuildingEnvelopeAreaAccuracy;
            var bfa = this.BuildingFloorAreaAccuracy;
            var bv = this.BuildingVolumeAccuracy;
            var cc = this.CondenserCoolingCapacity;
            var hc = this.HeatingCapacity;
            var aaf = this.MeasuredAhuAirFlow;
            var dlf = this.DuctLeakageFactor;
            var dla = this.DuctLeakageAllowed;
            var dtc = this.DuctTestCondition;
            var dtm = this.DuctTestMethod;
            var dtam = this.DuctTestAirflowMethod;
            var dtcc = this.DuctTestComplianceCategory;
            var title24Type = this.Title24BuildingType;
            var oba = this.OverallBuildingMeasurementAccuracy;
            var attmaBuildingUse = this.AttmaBuildingUse;
            var attmaLegalPlotNumber = this.AttmaLegalPlotNumber;
            var attmaTestMethod = this.AttmaTestMethod;
            var attmaUniquePropertyId = this.AttmaUniquePropertyId;
            var isoTestMethod = this.ISOTestMethod;
            // A second copy of the three accuracy values is taken; they are written again after
            // the ATTMA and ISO selections below.
            var bea1 = this.BuildingEnvelopeAreaAccuracy;
            var bfa1 = this.BuildingFloorAreaAccuracy;
            var bv1 = this.BuildingVolumeAccuracy;

            // Pass/fail selections are remembered by position rather than by object, because the
            // choice lists may be replaced when the template is assigned. Units match by
            // ResultUnit name and determiners by display string plus determiner value; no match
            // keeps index 0.
            var passFailResultUnitIndex = 0;
            if (PassFailResultUnitChoices.Count > 0)
            {
                var prior = PassFailResultUnitChoices.FirstOrDefault(c => c.ResultUnit?.Name == SelectedPassFailResultUnit?.ResultUnit?.Name);
                if (prior != null)
                {
                    passFailResultUnitIndex = PassFailResultUnitChoices.IndexOf(prior);
                }
            }
            var passFailDeterminerIndex = 0;
            if (PassFailDeterminerChoices.Count > 0 && SelectedPassFailDeterminer != null)
            {
                var prior = PassFailDeterminerChoices.FirstOrDefault(c => c.DisplayString == SelectedPassFailDeterminer.DisplayString && c.PassFailDeterminer == SelectedPassFailDeterminer.PassFailDeterminer);
                if (prior != null) { passFailDeterminerIndex = PassFailDeterminerChoices.IndexOf(prior); }
            }
            // Only the enum values are kept, so the current fan location and pressurization type
            // must be non-null, and the same applies to the ATTMA and ISO snapshots used in the
            // lookups below.
            var fanLocation = TestFanInstallLocation.EnumTestFanLocation;
            var testPressurizationType = TestPressurizationType.EnumTestPressurizationType;

            // Everything captured above must be read before this assignment, and everything below
            // must be written after it.
            this.AutoTestTemplate = template;
            this.ConditionedFloorArea = localConditionedFloorArea;
            this.TestedAreaVolume = localTestedAreaVolume;
            this.TestedEnvelopeArea = localTestedEnvelopeArea;
            this.TestPassCheckAmount = testPassCheckAmount;
            this.TestPassMaxAmount = testPassMaxAmount;
            this.BuildingEnvelopeAreaAccuracy = bea;
            this.BuildingFloorAreaAccuracy = bfa;
            this.BuildingVolumeAccuracy = bv;
            this.CondenserCoolingCapacity = cc;
            this.HeatingCapacity = hc;
            this.MeasuredAhuAirFlow = aaf;
            this.DuctLeakageFactor = dlf;
            this.DuctLeakageAllowed = dla;
            this.DuctTestCondition = dtc;
            this.DuctTestMethod = dtm;
            this.DuctTestAirflowMethod = dtam;
            this.DuctTestComplianceCategory = dtcc;
            this.Title24BuildingType = title24Type;
            this.OverallBuildingMeasurementAccuracy = oba;
            // The lookup dereferences the snapshot, so a null building use, test method or ISO
            // method taken before the assignment would throw here.
            this.AttmaBuildingUse = _attmaBuildingUses.FirstOrDefault(a => a.EnumBuildingUse == attmaBuildingUse.EnumBuildingUse);
            this.AttmaLegalPlotNumber = attmaLegalPlotNumber;
            this.AttmaTestMethod = _attmaTestMethods.FirstOrDefault(a => a.EnumATTMATestMethod == attmaTestMethod.EnumATTMATestMethod);
            this.AttmaUniquePropertyId = attmaUniquePropertyId;
            this.ISOTestMethod = _isoTestMethods.FirstOrDefault(i => i.EnumISOTestMethod == isoTestMethod.EnumISOTestMethod);
            this.BuildingEnvelopeAreaAccuracy = bea1;
            this.BuildingFloorAreaAccuracy = bfa1;
            this.BuildingVolumeAccuracy = bv1;
            if (PassFailResultUnitChoices.Count > 0)
            {
                // If the new list is shorter than the remembered index, the first entry is used.
                // For example, a saved index of 2 with a two-item list falls back to index 0, and
                // an empty determiner list gives null.
                this.SelectedPassFailResultUnit = PassFailResultUnitChoices.Count > passFailResultUnitIndex ? PassFailResultUnitChoices[passFailResultUnitIndex] : PassFailResultUnitChoices[0];
                this.SelectedPassFailDeterminer = PassFailDeterminerChoices.Count > passFailDeterminerIndex ? PassFailDeterminerChoices[passFailDeterminerIndex] : PassFailDeterminerChoices.Count > 0 ? PassFailDeterminerChoices[0] : null;
            }
            else
            {
                this.SelectedPassFailResultUnit = null;
                this.SelectedPassFailDeterminer = null;
            }

            this.TestFanInstallLocation = _fanLocations.FirstOrDefault(f => f.EnumTestFanLocation == fanLocation);
            this.TestPressurizationType = _testPressurizationTypes.FirstOrDefault(p => p.EnumTestPressurizationType == testPressurizationType);

        }

        /// <summary>
        /// Applies a newly selected template. It maps the enclosure type and standard, clears all
        /// setup inputs, rebuilds the pass/fail choices and sets display, direction and gauge
        /// defaults. The template is handed to TestDataManager only after all of this. A null
        /// template returns before anything changes.
        /// </summary>
        private void AutoTestTemplateChanged(RcloudTestTemplate selectedTemplate)
        {
            App.LogDebugMessage("TestSetupViewModel.AutoTestTemplateChanged()");
            if (selectedTemplate == null)
            {
                App.LogDebugMessage("TestSetupViewModel.AutoTestTemplateChanged - selectedTemplate parameter is null. Returning.");
                return;
            }
            this.AutoTestTemplateId = selectedTemplate.ID;

            // Any enclosure type other than Duct or ExhaustFan maps to the blower door test type.
            switch (selectedTemplate.EnclosureType)
            {
                case EnclosureType.Duct:
                    SelectedTemplateEnclosureType = rCloudMobile.Droid.App.TemplateData.TemplateTestTypes.Duct;
                    break;

                case EnclosureType.ExhaustFan:
                    SelectedTemplateEnclosureType = rCloudMobile.Droid.App.TemplateData.TemplateTestTypes.ExhaustFan;
                    break;

                default:
                    SelectedTemplateEnclosureType = rCloudMobile.Droid.App.TemplateData.TemplateTestTypes.BlowerDoor;
                    break;
            }

            // The first standard predicate the template satisfies decides the selection, and
            // FirstOrDefault yields null if the enclosure type does not list that standard. If no
            // predicate matches and the enclosure type lists more than one standard,
            // SelectedTemplateStandard keeps its previous value.
            if (selectedTemplate.IsWeatherizationTemplate())
            {
                SelectedTemplateStandard = SelectedTemplateEnclosureType.Standards.FirstOrDefault(s => s.Standard == RCloudStandard.Weatherization);
            }
            else if (selectedTemplate.IsIECCTemplate())
            {
                SelectedTemplateStandard = SelectedTemplateEnclosureType.Standards.FirstOrDefault(s => s.Standard == RCloudStandard.IECC);
            }
            else if (selectedTemplate.IsResnetChapterEightTemplate())
            {
                SelectedTemplateStandard = SelectedTemplateEnclosureType.Standards.FirstOrDefault(s => s.Standard == RCloudStandard.RESNETChapter8);
            }
            else if (selectedTemplate.IsTitle24Template())
            {
                SelectedTemplateStandard = SelectedTemplateEnclosureType.Standards.FirstOrDefault(s => s.Standard == RCloudStandard.Title24);
            }
            else if (selectedTemplate.IsATTMATemplate())
            {
                SelectedTemplateStandard = SelectedTemplateEnclosureType.Standards.FirstOrDefault(s => s.Standard == RCloudStandard.ATTMA);
            }
            else if (selectedTemplate.IsISO9972Template())
            {
                SelectedTemplateStandard = SelectedTemplateEnclosureType.Standards.FirstOrDefault(s => s.Standard == RCloudStandard.ISO9972);
            }
            else if (selectedTemplate.IsRESNET380Template())
            {
                SelectedTemplateStandard =
                    SelectedTemplateEnclosureType.Standards.FirstOrDefault(s => s.Standard == RCloudStandard.RESNET3802016);
            }
            else if (selectedTemplate.IsRESNET3802019Template())
            {
                SelectedTemplateStandard =
                    SelectedTemplateEnclosureType.Standards.FirstOrDefault(s => s.Standard == RCloudStandard.RESNET3802019);
            }
            else if (SelectedTemplateEnclosureType.Standards.Count() == 1)
            {
                SelectedTemplateStandard = SelectedTemplateEnclosureType.Standards.FirstOrDefault();
            }

            // Resets every user input to its default: entries are cleared, the Title 24 factor and
            // allowed values become N/A, and each picker takes its first entry. The
            // _title24BuildingTypes, _attmaBuildingUses, _attmaTestMethods, _isoTestMethods and
            // _fanLocations lists must therefore be non-empty, or the [0] lookups throw.
            ConditionedFloorArea = string.Empty;
            TestedAreaVolume = string.Empty;
            TestedEnvelopeArea = string.Empty;
            TestPassCheckAmount = string.Empty;
            TestPassMaxAmount = string.Empty;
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
            NumberOfStories = 1;
            // Duct templates label the area as the area served by the duct system; other templates
            // use floor area. In both cases the current unit set's area unit is shown.
            if (selectedTemplate.EnclosureType == EnclosureType.Duct)
            {
                ConditionedFloorAreaHeader = VMStrings.OneParameter.AreaServedDuctSystemUnits(UnitsManager.CurrentUnitSet.SquareInputUnit.Display);
            }
            else
            {
                ConditionedFloorAreaHeader = VMStrings.OneParameter.FloorAreaUnits(UnitsManager.CurrentUnitSet.SquareInputUnit.Display);
            }
            UpdateRequiredDimensionHeaders();
            // The first result unit is selected, and that unit's determiners become the determiner
            // choices. If there are no result units, the determiner list is set to a new empty
            // list and both selections become null.
            PassFailResultUnitChoices = selectedTemplate.PassFailResultUnitChoices;

            if (PassFailResultUnitChoices.Count > 0)
            {
                SelectedPassFailResultUnit = PassFailResultUnitChoices[0];
            }
            else
            {
                SelectedPassFailResultUnit = null;
            }
            if (SelectedPassFailResultUnit != null)
            {
                PassFailDeterminerChoices = SelectedPassFailResultUnit.PassFailDeterminerChoices;
            }
            else
            {
                PassFailDeterminerChoices = new List<PassFailDeterminerChoice>();
            }
            if (PassFailDeterminerChoices.Count > 0)
            {
                SelectedPassFailDeterminer = PassFailDeterminerChoices[0];
            }
            else
            {
                SelectedPassFailDeterminer = null;
            }
            NewTestHasPassFailCriteria = selectedTemplate.HasPassFailCriteria;

            // Building dimensions are required if the template needs any one of volume, floor area
            // or envelope area.
            if (selectedTemplate.RequiresVolume || selectedTemplate.RequiresFloorArea || selectedTemplate.RequiresEnvelopeArea)
            {
                NewTestRequiresBuildingDimensions = true;
            }
            else
            {
                NewTestRequiresBuildingDimensions = false;
            }

            SetAutoTestTemplateDisplayUnits(selectedTemplate, null, null);

            //forcing update for IECC climate zone so ASHRAE settings appear for existing tests
            if (selectedTemplate.RequiresClimateZone && selectedTemplate.Standard == RCloudStandard.IECC)
            {
                // Re-running the climate zone handler with the current zone makes the settings
                // that depend on it appear even though the zone itself has not changed.
                SelectedClimateZoneChanged(_selectedClimateZone);
            }

            // Mandatory wording is used for House templates that pass a RESNET 380 check, or
            // whenever IsPassFailCriteriaRequired is set; all other templates get the optional
            // wording.
            PassFailParametersTitleText = ((selectedTemplate.IsRESNET380Template()
                                           || AutoTestTemplate.IsRESNET3802019Template())
                                           && selectedTemplate.EnclosureType == EnclosureType.House)
                ? VMStrings.EnterAdditionalComplianceParameters :
                selectedTemplate.IsPassFailCriteriaRequired
                    ? VMStrings.EnterAdditionalComplianceParameters
                    : VMStrings.OptionalEnterParametersForTest;
            // The allowed value is computed first and the factor second.
            // CalculateTitle24DuctLeakageAllowed also checks AutoTestTemplate, so it only produces
            // a value if that property already refers to a Title 24 duct template.
            if (selectedTemplate.Standard == RCloudStandard.Title24 && selectedTemplate.EnclosureType == EnclosureType.Duct)
            {
                CalculateTitle24DuctLeakageAllowed();
                CalculateTitle24DuctLeakageFactor();
            }

            // Exhaust fan and dual-direction multipoint templates hide the test direction; all
            // others show it.
            if ((selectedTemplate.EnclosureType == EnclosureType.ExhaustFan) || selectedTemplate.IsDualDirectionMultiPoint)
            {
                ShowTestDirection = false;
            }
            else
            {
                ShowTestDirection = true;
            }

            if (!selectedTemplate.IsDualDirectionMultiPoint)
            {
                // The first suggested direction set is indexed directly, so Duct and House
                // templates that are not dual-direction must suggest at least one set. A direction
                // other than Push or Draw leaves TestPressurizationType unchanged.
                if ((selectedTemplate.EnclosureType == EnclosureType.Duct) || (selectedTemplate.EnclosureType == EnclosureType.House))
                {
                    // Filter manually because Duct Leakage define push as Supply direction and draw as Return direction
                    if (selectedTemplate.SuggestedTestDirectionSets[0] == TestDirection.Push)
                    {
                        TestPressurizationType = TestPressurizationTypes.FirstOrDefault(p => p.EnumTestPressurizationType == RalraRio.Enums.EnumTestPressurizationType.Supply);
                    }

                    if (selectedTemplate.SuggestedTestDirectionSets[0] == TestDirection.Draw)
                    {
                        TestPressurizationType = TestPressurizationTypes.FirstOrDefault(p => p.EnumTestPressurizationType == RalraRio.Enums.EnumTestPressurizationType.Return);
                    }
                }
            }

            // Duct and exhaust fan templates default the gauge to internal and House templates to
            // indoor; any other enclosure type keeps the current gauge location.
            if (selectedTemplate.EnclosureType == EnclosureType.Duct)
            {
                SelectedGaugeLocation = GaugeLocations.FirstOrDefault(g => g.EnumGaugeLocation == RalraRio.Enums.EnumGaugeLocation.Internally);
            }
            else if (selectedTemplate.EnclosureType == EnclosureType.House)
            {
                SelectedGaugeLocation = GaugeLocations.FirstOrDefault(g => g.EnumGaugeLocation == RalraRio.Enums.EnumGaugeLocation.Indoor);
            }
            else if (selectedTemplate.EnclosureType == EnclosureType.ExhaustFan)
            {
                SelectedGaugeLocation = GaugeLocations.FirstOrDefault(g =>
                    g.EnumGaugeLocation ==
                    RalraRio.Enums.EnumGaugeLocation.Internally);
            }

            // Runs last so the data manager receives the template only after the view model's
            // fields reflect it.
            TestDataManager.SetAutoTestTemplate(selectedTemplate);
        }

        /// <summary>
        /// Re-selects the pass/fail result unit and determiner by their positions in the current
        /// choice lists. Entries are matched the same way as when resuming a test, and the
        /// selection falls back to the first entry, or to null when a list is empty. Here
        /// ResultUnit is read without null checks, so every choice and the current selection must
        /// carry one.
        /// </summary>
        internal void ReloadTemplateProperties(RcloudTestTemplate template)
        {
            

            var passFailResultUnitIndex = 0;
            var passFailDeterminerIndex = 0;

            if (PassFailResultUnitChoices.Count > 0 && SelectedPassFailResultUnit != null)
            {
                var prior = PassFailResultUnitChoices.FirstOrDefault(r => r.ResultUnit.Name == SelectedPassFailResultUnit.ResultUnit.Name);
                if (prior != null)
                {
                    passFailResultUnitIndex = PassFailResultUnitChoices.IndexOf(prior);
                }
            }

            if (PassFailDeterminerChoices.Count > 0 && SelectedPassFailDeterminer != null)
            {
                var prior = PassFailDeterminerChoices.FirstOrDefault(c => c.DisplayString == SelectedPassFailDeterminer.DisplayString && c.PassFailDeterminer == SelectedPassFailDeterminer.PassFailDeterminer);
                if (prior != null) { passFailDeterminerIndex = PassFailDeterminerChoices.IndexOf(prior); }
            }

            if (PassFailResultUnitChoices.Count > 0)
            {
                // An index past the end of the list falls back to the first entry, and an empty
                // determiner list yields null.
                this.SelectedPassFailResultUnit = PassFailResultUnitChoices.Count > passFailResultUnitIndex ? PassFailResultUnitChoices[passFailResultUnitIndex] : PassFailResultUnitChoices[0];
                this.SelectedPassFailDeterminer = PassFailDeterminerChoices.Count > passFailDeterminerIndex ? PassFailDeterminerChoices[passFailDeterminerIndex] : PassFailDeterminerChoices.Count > 0 ? PassFailDeterminerChoices[0] : null;
            }
            else
            {
                this.SelectedPassFailResultUnit = null;
                this.SelectedPassFailDeterminer = null;
            }
        }
    }
}

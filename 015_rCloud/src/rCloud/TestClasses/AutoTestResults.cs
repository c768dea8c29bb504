using DM32SDKBase;
using Newtonsoft.Json;
using rCloud.DataManagement;
using rCloud.Model;
using rCloudMobile.Droid;
using ZennoLia;
using RalraRio.Enums;
using MelveNix;
using WelvaRo;
using JallaTec;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using CommonCalcApp;
using AutoTestManagement.TestClasses;
using AutoTestManagement;

#if __ANDROID__
using Xamarin.Essentials;
#endif

namespace rCloud.TestClasses
{
    public class AutoTestResults : DM32SDKBase.ObservableObject
    {
        #region Constructor

        public AutoTestResults()
        {
        }
        #endregion

        #region Public Properties

        public const string CLASSNAME = "AutoTestResults";

        private static Dictionary<int, double> TStatisticTableRESNET = new Dictionary<int, double>
        {
            { 5, 2.78 },
            { 6, 2.57 },
            { 7, 2.45 },
            { 8, 2.37 },
            { 9, 2.31 }
        };

        public const string InducedPressureResultPropertyName = "InducedPressureResult";
        private double _inducedPressureResult = default;
        public double InducedPressureResult
        {
            get
            {
                return _inducedPressureResult;
            }
            set
            {
                if (_inducedPressureResult == value)
                {
                    return;
                }

                _inducedPressureResult = value;
                RaisePropertyChanged(InducedPressureResultPropertyName);
            }
        }

        public const string NominalFlowResultPropertyName = "NominalFlowResult";
        private double _nominalFlowResult = default;
        public double NominalFlowResult
        {
            get
            {
                return _nominalFlowResult;
            }
            set
            {
                if (_nominalFlowResult == value)
                {
                    return;
                }

                _nominalFlowResult = value;
                RaisePropertyChanged(NominalFlowResultPropertyName);
            }
        }

        public const string CorrectedFlowResultPropertyName = "CorrectedFlowResult";
        private double _correctedFlowResult = default;
        public double CorrectedFlowResult
        {
            get
            {
                return _correctedFlowResult;
            }
            set
            {
                if (_correctedFlowResult == value)
                {
                    return;
                }

                _correctedFlowResult = value;
                RaisePropertyChanged(CorrectedFlowResultPropertyName);
            }
        }

        public const string FlowUncertaintyAt95PropertyName = "FlowUncertaintyAt95";
        private double? _flowUncertaintyAt95 = default;
        public double? FlowUncertaintyAt95
        {
            get
            {
                return _flowUncertaintyAt95;
            }
            set
            {
                if (_flowUncertaintyAt95 == value) {
                    return;
                }

                _flowUncertaintyAt95 = value;
                RaisePropertyChanged(FlowUncertaintyAt95PropertyName);
            }
        }

        public const string AdjustedFlowResultPropertyName = "AdjustedFlowResult";
        private double _adjustedFlowResult = default;
        public double AdjustedFlowResult
        {
            get
            {
                return _adjustedFlowResult;
            }
            set
            {
                if (_adjustedFlowResult == value)
                {
                    return;
                }

                _adjustedFlowResult = value;
                RaisePropertyChanged(AdjustedFlowResultPropertyName);
            }
        }

        public const string AccuracyAdjustmentFactorPropertyName = "AccuracyAdjustmentFactor";
        private double _accuracyAdjustmentFactor = default;
        public double AccuracyAdjustmentFactor
        {
            get
            {
                return _accuracyAdjustmentFactor;
            }
            set
            {
                if (_accuracyAdjustmentFactor == value)
                {
                    return;
                }

                _accuracyAdjustmentFactor = value;
                RaisePropertyChanged(AccuracyAdjustmentFactorPropertyName);
            }
        }

        public const string AchResultPropertyName = "AchResult";
        private double _achResult = default;
        public double AchResult
        {
            get
            {
                return _achResult;
            }
            set
            {
                if (_achResult == value)
                {
                    return;
                }

                _achResult = value;
                RaisePropertyChanged(AchResultPropertyName);
            }
        }

        public const string StandardDeviationResultPropertyName = "StandardDeviationResult";
        private double? _standardDeviationResult = default;
        public double? StandardDeviationResult
        {
            get
            {
                return _standardDeviationResult;
            }
            set
            {
                if (_standardDeviationResult == value)
                {
                    return;
                }

                _standardDeviationResult = value;
                RaisePropertyChanged(StandardDeviationResultPropertyName);
            }
        }

        public const string EqlaResultPropertyName = "EqlaResult";
        private double? _eqlaResult = default;
        public double? EqlaResult
        {
            get
            {
                return _eqlaResult;
            }
            set
            {
                if (_eqlaResult == value)
                {
                    return;
                }

                _eqlaResult = value;
                RaisePropertyChanged(EqlaResultPropertyName);
            }
        }

        public const string AirPermeabilityResultPropertyName = "AirPermeabilityResult";
        private double? _airPermeabilityResult = default;
        public double? AirPermeabilityResult
        {
            get
            {
                return _airPermeabilityResult;
            }
            set
            {
                if (_airPermeabilityResult == value)
                {
                    return;
                }

                _airPermeabilityResult = value;
                RaisePropertyChanged(AirPermeabilityResultPropertyName);
            }
        }

        public const string EflaResultPropertyName = "EflaResult";
        private double? _eflaResult = default;
        public double? EflaResult
        {
            get
            {
                return _eflaResult;
            }
            set
            {
                if (_eflaResult == value)
                {
                    return;
                }

                _eflaResult = value;
                RaisePropertyChanged(EflaResultPropertyName);
            }
        }

        public const string NlaFloorAreaResultPropertyName = "NlaFloorAreaResult";
        private double? _nlaFloorAreaResult = default;
        public double? NlaFloorAreaResult
        {
            get
            {
                return _nlaFloorAreaResult;
            }
            set
            {
                if (_nlaFloorAreaResult == value)
                {
                    return;
                }

                _nlaFloorAreaResult = value;
                RaisePropertyChanged(NlaFloorAreaResultPropertyName);
            }
        }

        public const string SlaFloorAreaResultPropertyName = "SlaFloorAreaResult";
        private double? _slaFloorAreaResult = default;
        public double? SlaFloorAreaResult
        {
            get
            {
                return _slaFloorAreaResult;
            }
            set
            {
                if (_slaFloorAreaResult == value)
                {
                    return;
                }

                _slaFloorAreaResult = value;
                RaisePropertyChanged(SlaFloorAreaResultPropertyName);
            }
        }

        [JsonIgnore]
        [XmlIgnore]
        [Obsolete("No longer used for RESNET Ch 8, use ASTME779Result instead")]
        public AstmCalculationResults AstmResult { get; set; }

        [JsonIgnore]
        [XmlIgnore]
        public ATTMASummaryResultsObject AttmaResult { get; set; }

        [JsonIgnore]
        [XmlIgnore]
        public ISO9972SummaryResultsObject ISO9972Result { get; set; }

        [JsonIgnore]
        [XmlIgnore]
        public ASTMSummaryResultsObject ASTME779Result { get; set; }

        [JsonIgnore]
        [XmlIgnore]
        public ICC380Residential_SummaryResultsObject ICCRESNET380Result { get; set; }

        public const string AutoTestAccuracyLevelPropertyName = "AutoTestAccuracyLevel";
        private AutoTestAccuracyLevel _autoTestAccuracyLevel = AutoTestAccuracyLevels.Standard;
        public AutoTestAccuracyLevel AutoTestAccuracyLevel
        {
            get
            {
                return _autoTestAccuracyLevel;
            }
            set
            {
                if (_autoTestAccuracyLevel == value)
                {
                    return;
                }

                _autoTestAccuracyLevel = value;
                RaisePropertyChanged(AutoTestAccuracyLevelPropertyName);
            }
        }

        #endregion

        #region Public Methods

        public async Task CalculateAttmaResultsAsync(RcloudTestTemplate template, List<AutoTestSet> testSets, AutoTestCalculationInputs inputs)
        {
            await CalculateTestResults_ATTMAAsync(template, testSets, inputs);
        }

        public async Task CalculateRESNET_CH8viaEngineResultsAsync(RcloudTestTemplate template, List<AutoTestSet> testSets, AutoTestCalculationInputs inputs)
        {
            await CalculateTestResults_RESNET_CH8viaEngineAsync(template, testSets, inputs);
        }

        public async Task CalculateISO9972ResultsAsync(RcloudTestTemplate template, List<AutoTestSet> testSets, AutoTestCalculationInputs inputs)
        {
            await CalculateTestResults_ISO9972Async(template, testSets, inputs);
        }

        public async Task CalculateASTME779ResultsAsync(RcloudTestTemplate template, List<AutoTestSet> testSets, AutoTestCalculationInputs inputs)
        {
            await CalculateTestResults_ASTME779Async(template, testSets, inputs);
        }
        public async Task CalculateICCRESNET380ResultsAsync(RcloudTestTemplate template, List<AutoTestSet> testSets, AutoTestCalculationInputs inputs)
        {
            await CalculateTestResults_ICCRESNET380Async(template, testSets, inputs);
        }

        public async Task CalculateGenericResultsAsync(RcloudTestTemplate template, List<AutoTestSet> testSets, AutoTestCalculationInputs inputs)
        {
            await CalculateTestResults_GenericAsync(template, testSets, inputs);
        }

        public async Task CalculateGenericNoPassFailResultsAsync(RcloudTestTemplate template, List<AutoTestSet> testSets, AutoTestCalculationInputs inputs)
        {
            await CalculateTestResults_GenericNoPassFailAsync(template, testSets, inputs);
        }
        #endregion

        #region Private Methods

        private async Task CalculateTestResults_ATTMAAsync(RcloudTestTemplate template, List<AutoTestSet> testSets, AutoTestCalculationInputs inputs)
        {
            App.LogDebugMessage($"AutoTestResults.CalculateTestResults_ATTMAAsync()");
            AttmaResult = await GetATTMAResultAsync(template, testSets, inputs);

            CorrectedFlowResult = Math.Round(Conversion.UnitConvert(AttmaResult.OverallFlowResult, AttmaResult.SummaryUnitSet.FlowUnit.UnitEnum, Units.Cfm50), 8);

            FlowUncertaintyAt95 = Math.Round(AttmaResult.OverallFlowUncertainty * 100.0, 1);

            AchResult = Math.Round(AttmaResult.OverallACHResult, 6);

            EqlaResult = Math.Round(Conversion.UnitConvert(AttmaResult.OverallEQLAResult, AttmaResult.SummaryUnitSet.SquareLeakageUnit.UnitEnum, Units.SqInch), 8);

            AirPermeabilityResult = Math.Round(Conversion.UnitConvert(AttmaResult.OverallFlowPerEnvelopeAreaResult, AttmaResult.SummaryUnitSet.FlowPerAreaUnit.UnitEnum, Units.SqFtPerMinute50), 8);

            EflaResult = Math.Round(Conversion.UnitConvert(AttmaResult.OverallEFLAResult, AttmaResult.SummaryUnitSet.SquareLeakageUnit.UnitEnum, Units.SqInch), 8);
            SlaFloorAreaResult = Math.Round(Conversion.UnitConvertPer(AttmaResult.OverallEFLAPerFloorAreaResult, AttmaResult.SummaryUnitSet.SquareLeakageUnit.UnitEnum, Units.SqFt,
                AttmaResult.SummaryUnitSet.SquareInputUnit.UnitEnum, Units.SqFt), 8);
            NlaFloorAreaResult = SlaFloorAreaResult;

            AdjustedFlowResult = CorrectedFlowResult;

            AccuracyAdjustmentFactor = 1;

            AutoTestAccuracyLevel = AutoTestAccuracyLevels.Standard;
        }

        #region RESNET Chapter 8

        private async Task CalculateTestResults_ICCRESNET380Async(RcloudTestTemplate template, List<AutoTestSet> testSets, AutoTestCalculationInputs inputs)
        {
            App.LogDebugMessage($"AutoTestResults.CalculateTestResults_ICCRESNET380Async()");
            if (testSets != null && inputs != null && template != null)
            {
                ICCRESNET380Result = await GetICCRESNET380ResultAsync(template, testSets, inputs);
                    CorrectedFlowResult = Math.Round(Conversion.UnitConvert(ICCRESNET380Result.OverallFlowAtACHRefResult, ICCRESNET380Result.SummaryUnitSet.FlowUnit.UnitEnum, Units.Cfm50), 8);
                    FlowUncertaintyAt95 = Math.Round(ICCRESNET380Result.OverallFlowAtACHRefUncertainty * 100.0, 1);
                    AchResult = Math.Round(ICCRESNET380Result.OverallACHResult, 6);
                    EqlaResult = Math.Round(Conversion.UnitConvert(ICCRESNET380Result.OverallEQLAResult, ICCRESNET380Result.SummaryUnitSet.SquareLeakageUnit.UnitEnum, Units.SqInch), 8);
                    AirPermeabilityResult = Math.Round(Conversion.UnitConvert(ICCRESNET380Result.OverallFlowPerEnvelopeAreaResult, ICCRESNET380Result.SummaryUnitSet.FlowPerAreaUnit.UnitEnum, Units.SqFtPerMinute50), 8);
                    EflaResult = Math.Round(Conversion.UnitConvert(ICCRESNET380Result.OverallEFLAResult, ICCRESNET380Result.SummaryUnitSet.SquareLeakageUnit.UnitEnum, Units.SqInch), 8);

                    SlaFloorAreaResult = Math.Round(Conversion.UnitConvertPer(ICCRESNET380Result.OverallSpecificLeakageAreaResult, ICCRESNET380Result.SummaryUnitSet.SquareLeakageUnit.UnitEnum, Units.SqFt,
                        ICCRESNET380Result.SummaryUnitSet.SquareInputUnit.UnitEnum, Units.SqFt), 8);

                    NlaFloorAreaResult = Math.Round(Conversion.UnitConvertPer(ICCRESNET380Result.OverallNormalizedLeakageAreaResult, ICCRESNET380Result.SummaryUnitSet.SquareLeakageUnit.UnitEnum, Units.SqFt,
                        ICCRESNET380Result.SummaryUnitSet.SquareInputUnit.UnitEnum, Units.SqFt), 8);

                AutoTestAccuracyLevel = AutoTestAccuracyLevels.Standard;
                double overallSlope = ICCRESNET380Result.OverallSlope;
                if (template.TestPointsType == AutoTestManagement.TestPoints.SinglePoint)
                {
                    if (template.EnclosureType == EnclosureType.House) { overallSlope = 0.65; } else { overallSlope = 0.6; }
                }

                ComplianceRequirement resnet380CompliantReq = null;
                if (template.ID == (int)RcloudTemplateEnum.Resnet380Pass3Seal || template.ID == (int)RcloudTemplateEnum.Resnet380Fail3Seal)//V2
                {
                    resnet380CompliantReq = App.Locator.ComplianceChecklist.TestComplianceItems.FirstOrDefault(c => c.Description == App.AppStrings.Template.Resnet380BlowerDoor351);
                }
                else if (template.ID == (int)RcloudTemplateEnum.Resnet3802019Pass5Seal || template.ID == (int)RcloudTemplateEnum.Resnet3802019Fail5Seal)//V3
                {
                    resnet380CompliantReq = App.Locator.ComplianceChecklist.TestComplianceItems.FirstOrDefault(c => c.Description == App.AppStrings.Template.Resnet3802019BlowerDoor451);
                }

                bool is380Compliant = resnet380CompliantReq != null && resnet380CompliantReq.SelectedChoiceIndex == 2;
                if (template.TestPointsType == AutoTestManagement.TestPoints.SinglePoint && is380Compliant)
                {
                    AccuracyAdjustmentFactor = 1.1;
                    AdjustedFlowResult = Math.Round(Conversion.UnitConvert(ICCRESNET380Result.AdjustedOverallFlow_ForSinglePointEnergyRatings, ICCRESNET380Result.SummaryUnitSet.FlowUnit.UnitEnum, Units.Cfm50), 8);
                    AchResult = ICCRESNET380Result.AdjustedOverallACH_ForSinglePointEnergyRatings;
                    EflaResult = Math.Round(Conversion.UnitConvert(ICCRESNET380Result.AdjustedOverallELA_ForSinglePointEnergyRatings, ICCRESNET380Result.SummaryUnitSet.SquareLeakageUnit.UnitEnum, Units.SqInch), 8);
                }
                else
                {
                    //Assume Standard Accuracy Level
                    AccuracyAdjustmentFactor = 1.0;
                    AdjustedFlowResult = CorrectedFlowResult;
                }

                bool isDepressurizationTest = testSets?.FirstOrDefault()?.TestDirection == TestDirection.Depressurization;
                double flowRefPressure = template.FanFlowRefPressure;

                if (ICCRESNET380Result.ReturnFirstInducedPressureAndFlows(isDepressurizationTest, out double avgInducedPressure, out double avgFlow, out double avgFlowUncertaintyPercent, out double avgAccuracyPa))
                {
                    double flow = FlowCalculator.ExtrapolateToPressure(avgFlow, overallSlope, avgInducedPressure, flowRefPressure);
                    NominalFlowResult = Math.Round(Conversion.UnitConvert(flow, Units.ProcessedFlowM3_s, Units.Cfm50), 8);
                    InducedPressureResult = Math.Round(avgInducedPressure, 6);
                }
                else
                {
                    NominalFlowResult = 0;
                    InducedPressureResult = 0;
                }

                if (template.IsDuctTest)
                {
                    AdjustedFlowResult = NominalFlowResult;
                }
            }
        }

        /// <summary>
        /// return the induced pressure result when only one induced pressure was recorded
        /// </summary>
        /// <param name="testSets"></param>
        /// <returns></returns>
        protected InducedPressureResult ReturnSinglePointInducedResult(List<AutoTestSet> testSets)
        {
            InducedPressureResult singlePointResult = null;
            if (testSets != null && testSets.Count == 1)
            {
                var testSet = testSets.First();
                if (testSet != null && testSet.InducedPressureTargets?.Count == 1)
                {
                    singlePointResult = testSet.InducedPressureTargets.First();
                }
            }
            return singlePointResult;
        }

        protected double ReturnSinglePointBaseline_Pa(List<AutoTestSet> testSets, bool hasBaselineBefore = true, bool hasBaselineAfter = false)
        {
            double singlePoint = 0.0;
            if ((hasBaselineBefore || hasBaselineAfter) && testSets != null && testSets.Count == 1)
            {
                var testSet = testSets.First();
                if (testSet != null)
                {
                    double baselineBefore = 0;
                    double baselineAfter = 0;

                    if (hasBaselineBefore)
                    {
                        baselineBefore = testSet.BaselineBefore == null ? 0 : testSet.BaselineBefore.AverageBaseline;
                    }

                    if (hasBaselineAfter)
                    {
                        baselineAfter = testSet.BaselineAfter == null ? 0 : testSet.BaselineAfter.AverageBaseline;
                    }

                    if (hasBaselineBefore && hasBaselineAfter)
                    {
                        singlePoint = (baselineBefore + baselineAfter) / 2;
                    }
                    else if (hasBaselineBefore && !hasBaselineAfter)
                    {
                        singlePoint = baselineBefore;
                    }
                    else if (!hasBaselineBefore && hasBaselineAfter)
                    {
                        singlePoint = baselineAfter;
                    }
                }
            }
            return singlePoint;
        }

        private async Task CalculateTestResults_RESNET_CH8viaEngineAsync(RcloudTestTemplate template, List<AutoTestSet> testSets, AutoTestCalculationInputs inputs)
        {
            if (testSets != null && testSets.FirstOrDefault() != null && inputs != null)
            {
                App.LogDebugMessage($"AutoTestResults.CalculateTestResults_RESNET_CH8viaEngineAsync()");

                bool isSinglePointTest = template.TestPointsType == AutoTestManagement.TestPoints.SinglePoint;
                bool isDepressurized = testSets?.FirstOrDefault()?.TestDirection == TestDirection.Depressurization;

                ASTME779Result = await GetResnetCh8ResultAsync(template, testSets, inputs);

                double inducedPressure = 0;
                double nominalFlowResult = 0;
                double correctedFlow = 0;
                double adjustedFlow = 0;
                double uncertainty_result = 0;
                double std_deviation_result = 0;
                double overallAch = 0;
                double overallFlowPerEnvArea = 0;
                double accuracyLevelFactor = 1.0;

                AutoTestAccuracyLevel accuracyLevel = AutoTestAccuracyLevels.Standard;

                double overallSlope = 0;
                if (template.EnclosureType == EnclosureType.House)
                {
                    overallSlope = 0.65;
                }
                else
                {
                    //Use slope value of 0.6 for Duct Testing which is more suitable
                    overallSlope = 0.6;
                }

                double flowRefPressure = template.FanFlowRefPressure;
                
                if (template.TestPointsType == AutoTestManagement.TestPoints.TwoPoint)
                {
                    TwoPointCollection tpc = new TwoPointCollection();
                    double overallPr = 0, overallFlow = 0;

                    double flow = 0d;
                    foreach (var testSet in testSets)
                    {
                        if (testSet != null && testSet.InducedPressureTargets[0] != null && testSet.BaselineResults != null && testSet.BaselineResults[0] != null)
                        {
                            var correctedInducedPressure = testSet.InducedPressureTargets[0].AvgPrA - testSet.BaselineResults[0].AverageBaseline;

                            flow = testSet.InducedPressureTargets[0].AvgFlow;

                            var tpcPt = new TwoPointCollectionPoint(correctedInducedPressure, flow);

                            tpc.Add(tpcPt);
                        }
                    }

                    double delPr = template.FanFlowRefPressure;
                    double exponent = overallSlope;
                    double averageTemp_f = inputs.IndoorTemperature;
                    double averageOutdoorTemp_f = inputs.OutdoorTemperature;
                    int? elevation = inputs.Elevation;
                    double? elevation_ft = elevation;

                    ResultsCalculator_RESNET_CH8.CalculateRepeatedSinglePoint(tpc, averageTemp_f, averageOutdoorTemp_f, elevation_ft, isDepressurized, out overallPr, out overallFlow, out uncertainty_result, out std_deviation_result, delPr, exponent);

                    nominalFlowResult = overallPr;
                    correctedFlow = overallFlow;

                    if (inputs.EnclosureEnvelopeArea > 0)
                    {
                        overallFlowPerEnvArea = correctedFlow / inputs.EnclosureEnvelopeArea;
                    }
                    else if (inputs.EnclosureArea > 0)
                    {
                        overallFlowPerEnvArea = correctedFlow / inputs.EnclosureArea;
                    }

                    if (inputs.EnclosureVolume > 0)
                    {
                        overallAch = correctedFlow * 60.0 / inputs.EnclosureVolume;
                    }
                }
                else if (template.TestPointsType == TestPoints.FourPoint)
                {
                correctedFlow = Math.Round(Conversion.UnitConvert(ASTME779Result.OverallFlowAtACHRefResult, ASTME779Result.SummaryUnitSet.FlowUnit.UnitEnum, Units.Cfm50), 8);
                uncertainty_result = Math.Round(ASTME779Result.OverallFlowAtACHRefUncertainty * 100.0, 1);
                double tempSlope = ASTME779Result.OverallSlope;
                overallAch = Math.Round(ASTME779Result.OverallACHResult, 6);

                if (inputs.EnclosureEnvelopeArea > 0)
                {
                    overallFlowPerEnvArea = Math.Round(Conversion.UnitConvert(ASTME779Result.OverallFlowPerEnvelopeAreaResult, ASTME779Result.SummaryUnitSet.FlowPerAreaUnit.UnitEnum, Units.SqFtPerMinute50), 8);
                }
                else if (inputs.EnclosureArea > 0)
                {
                    overallFlowPerEnvArea = Math.Round(Conversion.UnitConvert(ASTME779Result.OverallFlowPerFloorAreaResult, ASTME779Result.SummaryUnitSet.FlowPerAreaUnit.UnitEnum, Units.SqFtPerMinute50), 8);
                }
            }
                else if (template.TestPointsType == TestPoints.SinglePoint)
                {
                    correctedFlow = Math.Round(Conversion.UnitConvert(ASTME779Result.OverallFlowResult, ASTME779Result.SummaryUnitSet.FlowUnit.UnitEnum, Units.Cfm50), 8);

                    if (ASTME779Result.ReturnFirstInducedPressureAndFlows(isDepressurized, out double avgInducedPressure, out double avgFlow, out double avgFlowUncertaintyPercent, out double avgAccuracyPa))
                    {
                        nominalFlowResult = Math.Round(Conversion.UnitConvert(FlowCalculator.ExtrapolateToPressure(avgFlow, overallSlope, avgInducedPressure, flowRefPressure), Units.ProcessedFlowM3_s, Units.Cfm50), 8);
                        inducedPressure = Math.Round(avgInducedPressure, 6);
                    }
                    else
                    {
                        inducedPressure = 0;
                    }

                    overallAch = Math.Round(ASTME779Result.OverallACHResult, 6);

                    if (inputs.EnclosureEnvelopeArea > 0)
                    {
                        overallFlowPerEnvArea = Math.Round(Conversion.UnitConvert(ASTME779Result.OverallFlowPerEnvelopeAreaResult, ASTME779Result.SummaryUnitSet.FlowPerAreaUnit.UnitEnum, Units.SqFtPerMinute50), 8);
                    }
                    else if (inputs.EnclosureArea > 0)
                    {
                        overallFlowPerEnvArea = Math.Round(Conversion.UnitConvert(ASTME779Result.OverallFlowPerFloorAreaResult, ASTME779Result.SummaryUnitSet.FlowPerAreaUnit.UnitEnum, Units.SqFtPerMinute50), 8);
                    }
                }

                if (template.RequiredCalculations.Contains(ResultCalculation.STDev))
                {
                    bool useReducedAccuracyMax = template.AccuracyLevelBasedOn == AccuracyLevelBase.EnclosureAirflow;
                    bool useFlowAtBaselineMax = template.AccuracyLevelBasedOn == AccuracyLevelBase.FlowRange;
                    double baselinePressureRange = 0;
                    if (useFlowAtBaselineMax == true)
                    {
                        baselinePressureRange = testSets[0].BaselineBefore.BaselineRange;
                    }

                    double accuracyMax = template.StandardAccuracyMaximum;
                    double reducedAccuracyMax = template.ReducedAccuracyMaximum;
                    double pressureInPa = template.FanFlowRefPressure;

                    double inducedPressureForAccuracy = inducedPressure;
                    double measurementUncertainty = uncertainty_result;

                    AutoTestAccuracyLevel accuracyLevelDetermined;
                    bool accuracyLevelPassed = ResultsCalculator_RESNET_CH8.CalculateTestAccuracy(useFlowAtBaselineMax, accuracyMax, reducedAccuracyMax, baselinePressureRange, useReducedAccuracyMax, measurementUncertainty, isSinglePointTest, pressureInPa, inducedPressureForAccuracy, correctedFlow, out bool accuracyLevel2Achieved, out accuracyLevelFactor, out adjustedFlow);
                    if (!accuracyLevelPassed)
                    {
                        accuracyLevelDetermined = AutoTestAccuracyLevels.Invalid;
                    }
                    else if (!accuracyLevel2Achieved)
                    {
                        accuracyLevelDetermined = AutoTestAccuracyLevels.Reduced;
                    }
                    else
                    {
                        accuracyLevelDetermined = AutoTestAccuracyLevels.Standard;
                    }
                    accuracyLevel = accuracyLevelDetermined;
                }
                else
                {
                    adjustedFlow = correctedFlow;
                    accuracyLevelFactor = 1.0;
                    accuracyLevel = AutoTestAccuracyLevels.Standard;
                }

                double overallEQLA = ResultsCalculator_RESNET_CH8.CalculateELA50(correctedFlow);
                EflaResult = Math.Round(overallEQLA, 6);

                EqlaResult = Math.Round(overallEQLA, 6);
                if (inputs.EnclosureArea > 0)
                {
                    SlaFloorAreaResult = 69.4 * overallEQLA / inputs.EnclosureArea;
                }
                else
                {
                    SlaFloorAreaResult = 0;
                }
                SlaFloorAreaResult = Math.Round(SlaFloorAreaResult.Value, 6);
                NlaFloorAreaResult = SlaFloorAreaResult.Value * Math.Pow(inputs.NumberOfStoreys, 0.3);
                NlaFloorAreaResult = Math.Round(NlaFloorAreaResult.Value, 6);

                InducedPressureResult = Math.Round(inducedPressure, 6);
                NominalFlowResult = Math.Round(nominalFlowResult, 6);
                CorrectedFlowResult = Math.Round(correctedFlow, 6);
                AdjustedFlowResult = Math.Round(adjustedFlow, 6);
                FlowUncertaintyAt95 = Math.Round(uncertainty_result, 1);
                AchResult = Math.Round(overallAch, 6);
                StandardDeviationResult = Math.Round(std_deviation_result, 1);
                AirPermeabilityResult = Math.Round(overallFlowPerEnvArea, 6);
                AccuracyAdjustmentFactor = Math.Round(accuracyLevelFactor, 6);

                AutoTestAccuracyLevel = accuracyLevel;

                if (template.IsDuctTest)
                {
                    CorrectedFlowResult = NominalFlowResult;
                    AdjustedFlowResult = CorrectedFlowResult;
                }
            }
        }

        #endregion

        #region ASTM

        private async Task CalculateTestResults_ASTME779Async(RcloudTestTemplate template, List<AutoTestSet> testSets, AutoTestCalculationInputs inputs)
        {
            if (testSets != null && testSets.FirstOrDefault() != null && inputs != null)
            {
                App.LogDebugMessage($"AutoTestResults.CalculateTestResults_ASTME779Async()");
                ASTME779Result = await GetASTME779ResultAsync(template, testSets, inputs);

                CorrectedFlowResult = Math.Round(Conversion.UnitConvert(ASTME779Result.OverallFlowAtACHRefResult, ASTME779Result.SummaryUnitSet.FlowUnit.UnitEnum, Units.Cfm50), 8);

                FlowUncertaintyAt95 = Math.Round(ASTME779Result.OverallFlowAtACHRefUncertainty * 100.0, 1);

                AchResult = Math.Round(ASTME779Result.OverallACHResult, 6);

                EqlaResult = Math.Round(Conversion.UnitConvert(ASTME779Result.OverallEQLAResult, ASTME779Result.SummaryUnitSet.SquareLeakageUnit.UnitEnum, Units.SqInch), 8);

                EflaResult = Math.Round(Conversion.UnitConvert(ASTME779Result.OverallEFLAResult, ASTME779Result.SummaryUnitSet.SquareLeakageUnit.UnitEnum, Units.SqInch), 8);

                if (inputs.EnclosureEnvelopeArea > 0)
                {
                    AirPermeabilityResult = Math.Round(Conversion.UnitConvert(ASTME779Result.OverallFlowPerEnvelopeAreaResult, ASTME779Result.SummaryUnitSet.FlowPerAreaUnit.UnitEnum, Units.SqFtPerMinute50), 8);
                }
                else if (inputs.EnclosureArea > 0)
                {
                    AirPermeabilityResult = Math.Round(Conversion.UnitConvert(ASTME779Result.OverallFlowPerFloorAreaResult, ASTME779Result.SummaryUnitSet.FlowPerAreaUnit.UnitEnum, Units.SqFtPerMinute50), 8);
                }

                SlaFloorAreaResult = Math.Round(Conversion.UnitConvertPer(ASTME779Result.OverallEFLAPerFloorAreaResult, ASTME779Result.SummaryUnitSet.SquareLeakageUnit.UnitEnum, Units.SqFt,
                        ASTME779Result.SummaryUnitSet.SquareInputUnit.UnitEnum, Units.SqFt), 8);

                NlaFloorAreaResult = SlaFloorAreaResult.Value * Math.Pow(inputs.NumberOfStoreys, 0.3);
                NlaFloorAreaResult = Math.Round(NlaFloorAreaResult.Value, 6);

                AdjustedFlowResult = CorrectedFlowResult;

                AccuracyAdjustmentFactor = 1;

                AutoTestAccuracyLevel = AutoTestAccuracyLevels.Standard;

                bool isDepressurizationTest = testSets?.FirstOrDefault()?.TestDirection == TestDirection.Depressurization;
                double overallSlope = ASTME779Result.OverallSlope;
                if (template.TestPointsType == AutoTestManagement.TestPoints.SinglePoint)
                {
                    if (template.EnclosureType == EnclosureType.House) { overallSlope = 0.65; } else { overallSlope = 0.6; }
                }
                double flowRefPressure = template.FanFlowRefPressure;

                if (ASTME779Result.ReturnFirstInducedPressureAndFlows(isDepressurizationTest, out double avgInducedPressure, out double avgFlow, out double avgFlowUncertaintyPercent, out double avgAccuracyPa))
                {
                    double flow = FlowCalculator.ExtrapolateToPressure(avgFlow, overallSlope, avgInducedPressure, flowRefPressure);
                    NominalFlowResult = Math.Round(Conversion.UnitConvert(flow, Units.ProcessedFlowM3_s, Units.Cfm50), 8);
                    InducedPressureResult = Math.Round(avgInducedPressure, 6);
                }
                else
                {
                    NominalFlowResult = 0;
                    InducedPressureResult = 0;
                }

                if (template.IsDuctTest)
                {
                    AdjustedFlowResult = NominalFlowResult;
                }
            }
        }

        #endregion

        #region ISO9972

        private async Task CalculateTestResults_ISO9972Async(RcloudTestTemplate template, List<AutoTestSet> testSets, AutoTestCalculationInputs inputs)
        {
            App.LogDebugMessage($"AutoTestResults.CalculateTestResults_ISO9972Async()");
            ISO9972Result = await GetISO9972ResultAsync(template, testSets, inputs);

            // The standard ties its own flow result to 10 Pa (EU) or 4 Pa (FR); the flow reported is the one at 50 Pa.
            CorrectedFlowResult = Math.Round(Conversion.UnitConvert(ISO9972Result.OverallFlowAtACHRefResult, ISO9972Result.SummaryUnitSet.FlowUnit.UnitEnum, Units.Cfm50), 8);

            FlowUncertaintyAt95 = Math.Round(ISO9972Result.OverallFlowAtACHRefUncertainty * 100.0, 1);

            AchResult = Math.Round(ISO9972Result.OverallACHResult, 6);

            EqlaResult = Math.Round(Conversion.UnitConvert(ISO9972Result.OverallEQLAResult, ISO9972Result.SummaryUnitSet.SquareLeakageUnit.UnitEnum, Units.SqInch), 8);

            AirPermeabilityResult = Math.Round(Conversion.UnitConvert(ISO9972Result.OverallFlowPerEnvelopeAreaResult, Units.M3PerHourPerSqMeter50, Units.SqFtPerMinute50), 8);

            EflaResult = Math.Round(Conversion.UnitConvert(ISO9972Result.OverallEFLAResult, ISO9972Result.SummaryUnitSet.SquareLeakageUnit.UnitEnum, Units.SqInch), 8);
            SlaFloorAreaResult = Math.Round(Conversion.UnitConvertPer(ISO9972Result.OverallEFLAPerFloorAreaResult, ISO9972Result.SummaryUnitSet.SquareLeakageUnit.UnitEnum, Units.SqFt,
                ISO9972Result.SummaryUnitSet.SquareInputUnit.UnitEnum, Units.SqFt), 8);
            NlaFloorAreaResult = SlaFloorAreaResult;

            AdjustedFlowResult = CorrectedFlowResult;

            AccuracyAdjustmentFactor = 1;

            AutoTestAccuracyLevel = AutoTestAccuracyLevels.Standard;
        }

        #endregion

        #region Generic

        private async Task CalculateTestResults_GenericAsync(RcloudTestTemplate template, List<AutoTestSet> testSets, AutoTestCalculationInputs inputs)
        {
            if (testSets != null && testSets.FirstOrDefault() != null && inputs != null)
            {
                App.LogDebugMessage($"AutoTestResults.CalculateTestResults_GenericAsync()");
                ASTME779Result = await GetASTME779ResultAsync(template, testSets, inputs);

                CorrectedFlowResult = Math.Round(Conversion.UnitConvert(ASTME779Result.OverallFlowAtACHRefResult, ASTME779Result.SummaryUnitSet.FlowUnit.UnitEnum, Units.Cfm50), 8);

                FlowUncertaintyAt95 = Math.Round(ASTME779Result.OverallFlowAtACHRefUncertainty * 100.0, 1);

                if (inputs.EnclosureVolume > 0)
                {
                    AchResult = Math.Round(ASTME779Result.OverallACHResult, 6);
                }

                EqlaResult = Math.Round(Conversion.UnitConvert(ASTME779Result.OverallEQLAResult, ASTME779Result.SummaryUnitSet.SquareLeakageUnit.UnitEnum, Units.SqInch), 8);

                EflaResult = Math.Round(Conversion.UnitConvert(ASTME779Result.OverallEFLAResult, ASTME779Result.SummaryUnitSet.SquareLeakageUnit.UnitEnum, Units.SqInch), 8);


                SlaFloorAreaResult = Math.Round(Conversion.UnitConvertPer(ASTME779Result.OverallEFLAPerFloorAreaResult, ASTME779Result.SummaryUnitSet.SquareLeakageUnit.UnitEnum, Units.SqFt,
                        ASTME779Result.SummaryUnitSet.SquareInputUnit.UnitEnum, Units.SqFt), 8);

                NlaFloorAreaResult = SlaFloorAreaResult.Value * Math.Pow(inputs.NumberOfStoreys, 0.3);
                NlaFloorAreaResult = Math.Round(NlaFloorAreaResult.Value, 6);

                if (inputs.EnclosureEnvelopeArea > 0)
                {
                    AirPermeabilityResult = Math.Round(Conversion.UnitConvert(ASTME779Result.OverallFlowPerEnvelopeAreaResult, ASTME779Result.SummaryUnitSet.FlowPerAreaUnit.UnitEnum, Units.SqFtPerMinute50), 8);
                }
                else if (inputs.EnclosureArea > 0)
                {
                    AirPermeabilityResult = Math.Round(Conversion.UnitConvert(ASTME779Result.OverallFlowPerFloorAreaResult, ASTME779Result.SummaryUnitSet.FlowPerAreaUnit.UnitEnum, Units.SqFtPerMinute50), 8);
                }

                AdjustedFlowResult = CorrectedFlowResult;

                AccuracyAdjustmentFactor = 1;

                AutoTestAccuracyLevel = AutoTestAccuracyLevels.Standard;

                bool isDepressurizationTest = testSets?.FirstOrDefault()?.TestDirection == TestDirection.Depressurization;
                double overallSlope = ASTME779Result.OverallSlope;
                if (template.TestPointsType == AutoTestManagement.TestPoints.SinglePoint)
                {
                    if (template.EnclosureType == EnclosureType.House) { overallSlope = 0.65; } else { overallSlope = 0.6; }
                }
                double flowRefPressure = template.FanFlowRefPressure;

                if (ASTME779Result.ReturnFirstInducedPressureAndFlows(isDepressurizationTest, out double avgInducedPressure, out double avgFlow, out double avgFlowUncertaintyPercent, out double avgAccuracyPa))
                {
                    double flow = FlowCalculator.ExtrapolateToPressure(avgFlow, overallSlope, avgInducedPressure, flowRefPressure);
                    NominalFlowResult = Math.Round(Conversion.UnitConvert(flow, Units.ProcessedFlowM3_s, Units.Cfm50), 8);
                    InducedPressureResult = Math.Round(avgInducedPressure, 6);
                }
                else
                {
                    NominalFlowResult = 0;
                    InducedPressureResult = 0;
                }

                if (template.IsDuctTest)
                {
                    AdjustedFlowResult = NominalFlowResult;
                }
            }
        }


        private async Task CalculateTestResults_GenericNoPassFailAsync(RcloudTestTemplate template, List<AutoTestSet> testSets, AutoTestCalculationInputs inputs)
        {
            if (testSets != null && testSets.FirstOrDefault() != null && inputs != null)
            {
                App.LogDebugMessage($"AutoTestResults.CalculateTestResults_GenericNoPassFailAsync()");
                ASTME779Result = await GetGenericNoPassFailResultAsync(template, testSets, inputs);

                CorrectedFlowResult = Math.Round(Conversion.UnitConvert(ASTME779Result.OverallFlowAtACHRefResult, ASTME779Result.SummaryUnitSet.FlowUnit.UnitEnum, Units.Cfm50), 8);

                FlowUncertaintyAt95 = Math.Round(ASTME779Result.OverallFlowAtACHRefUncertainty * 100.0, 1);

                if (inputs.EnclosureVolume > 0)
                {
                    AchResult = Math.Round(ASTME779Result.OverallACHResult, 6);
                }

                if (inputs.EnclosureArea > 0)
                {
                    EqlaResult = Math.Round(Conversion.UnitConvert(ASTME779Result.OverallEQLAResult, ASTME779Result.SummaryUnitSet.SquareLeakageUnit.UnitEnum, Units.SqInch), 8);

                    EflaResult = Math.Round(Conversion.UnitConvert(ASTME779Result.OverallEFLAResult, ASTME779Result.SummaryUnitSet.SquareLeakageUnit.UnitEnum, Units.SqInch), 8);


                    SlaFloorAreaResult = Math.Round(Conversion.UnitConvertPer(ASTME779Result.OverallEFLAPerFloorAreaResult, ASTME779Result.SummaryUnitSet.SquareLeakageUnit.UnitEnum, Units.SqFt,
                            ASTME779Result.SummaryUnitSet.SquareInputUnit.UnitEnum, Units.SqFt), 8);

                    NlaFloorAreaResult = SlaFloorAreaResult.Value * Math.Pow(inputs.NumberOfStoreys, 0.3);
                    NlaFloorAreaResult = Math.Round(NlaFloorAreaResult.Value, 6);
                }

                AdjustedFlowResult = CorrectedFlowResult;

                AccuracyAdjustmentFactor = 1;

                AutoTestAccuracyLevel = AutoTestAccuracyLevels.Standard;

                bool isDepressurizationTest = testSets?.FirstOrDefault()?.TestDirection == TestDirection.Depressurization;
                double overallSlope = ASTME779Result.OverallSlope;
                if (template.TestPointsType == AutoTestManagement.TestPoints.SinglePoint)
                {
                    if (template.EnclosureType == EnclosureType.House) { overallSlope = 0.65; } else { overallSlope = 0.6; }
                }
                double flowRefPressure = template.FanFlowRefPressure;

                if (ASTME779Result.ReturnFirstInducedPressureAndFlows(isDepressurizationTest, out double avgInducedPressure, out double avgFlow, out double avgFlowUncertaintyPercent, out double avgAccuracyPa))
                {
                    double flow = FlowCalculator.ExtrapolateToPressure(avgFlow, overallSlope, avgInducedPressure, flowRefPressure);
                    NominalFlowResult = Math.Round(Conversion.UnitConvert(flow, Units.ProcessedFlowM3_s, Units.Cfm50), 8);
                    InducedPressureResult = Math.Round(avgInducedPressure, 6);
                }
                else
                {
                    NominalFlowResult = 0;
                    InducedPressureResult = 0;
                }

                if (template.IsDuctTest)
                {
                    AdjustedFlowResult = NominalFlowResult;
                }
            }
        }

        #endregion

        #region Common

        private List<TestDataSetObject> CreateTestDataSets(RcloudTestTemplate template, List<AutoTestSet> testSets, AutoTestCalculationInputs inputs, bool usingManualData, ZennoLia.CalculationStandard theStandard)
        {
            App.LogDebugMessage($"AutoTestResults.CreateTestDataSets()");

            WeatherConditionsBase before = new WeatherConditionsBase
            {
                AtmosphericPressurekPa = inputs.AtmosphericPressure,
                IndoorTempF = inputs.IndoorTemperature,
                OutdoorTempF = inputs.OutdoorTemperature,
                ElevationAboveSeaLevel = Conversion.UnitConvert(inputs.Elevation, Units.Foot, Units.Meter)
            };
            WeatherConditionsBase after = new WeatherConditionsBase
            {
                AtmosphericPressurekPa = inputs.AtmosphericPressure,
                IndoorTempF = inputs.PostTestIndoorTemperature,
                OutdoorTempF = inputs.PostTestOutdoorTemperature,
                ElevationAboveSeaLevel = Conversion.UnitConvert(inputs.Elevation, Units.Foot, Units.Meter)
            };
            WeatherConditionsBase average = new WeatherConditionsBase
            {
                AtmosphericPressurekPa = inputs.AtmosphericPressure,
                IndoorTempF = (inputs.IndoorTemperature + inputs.PostTestIndoorTemperature) / 2,
                OutdoorTempF = (inputs.OutdoorTemperature + inputs.PostTestOutdoorTemperature) / 2,
                ElevationAboveSeaLevel = Conversion.UnitConvert(inputs.Elevation, Units.Foot, Units.Meter)
            };


            List<TestDataSetObject> datasetsList = new List<TestDataSetObject>();
            string allErrorMessage = "";
            foreach (var t in testSets)
            {
                var gaugeModel = GaugeModelEnum.Unknown;
                int gaugeSerial = -1;
                string serialString = inputs.GaugeSerial;
                bool isNumeric;
                if (serialString.Contains("SIMULATED"))
                {
                    isNumeric = true;
                    if (serialString.Contains("X"))
                    {
                        gaugeSerial = 555555;
                    }
                    else
                    {
                        gaugeSerial = 444444;
                    }
                }
                else
                {
                    isNumeric = int.TryParse(serialString, out gaugeSerial);
                }

                if (isNumeric)
                {
                    if (gaugeSerial >= 500000)
                    {
                        gaugeModel = GaugeModelEnum.DM32X;
                    }
                    else if (gaugeSerial < 500000 && gaugeSerial >= 400000)
                    {
                        gaugeModel = GaugeModelEnum.DM32Bore;
                    }
                    else if (gaugeSerial < 400000 && gaugeSerial >= 300000)
                    {
                        gaugeModel = GaugeModelEnum.DM32;
                    }
                }

                var isDepressurization = t.TestDirection == AutoTestManagement.TestDirection.Depressurization;
                var gaugeLocation = inputs.GaugeLocation == GaugeLocation.OutsideExposed;
                var tubingArrangement = !template.IsDuctTest;
                FlowTestSituationBase testingSituation = new FlowTestSituationBase();
                testingSituation.SetTestDirectionAndGaugeLocation(isDepressurization, gaugeLocation);
                testingSituation.SetTubingArrangement(tubingArrangement);
                TestDataSetObject testDataSet = new TestDataSetObject(average, before, after, testingSituation, 1, theStandard);
                testDataSet.SetStandardUsedToCalculateResultsAndCorrectFlows(theStandard, true, UnitsManager.CurrentUnitSet, (int)inputs.NumberOfStoreys);

                List<DoorFanInfoBase> doorFansList = new List<DoorFanInfoBase>();

                var deviceName = t.InducedPressureTargets.Select(t => t.DeviceName).Distinct().First();
                int deviceId = GetDeviceId(deviceName, gaugeModel);

                int doorFanCurrentNumber = 1;

                DoorFanInfoBase doorFanInfo = DevicesCollection.ReturnCustomOrFactoryDeviceForIndex(deviceId, gaugeModel, gaugeSerial);
                doorFanInfo.Number = doorFanCurrentNumber;
                doorFanInfo.GaugeSerialNumber = gaugeSerial;
                doorFanInfo.IsPrimary = true;

                bool hasLoadedCustomFanParameters = false;
                bool customIsSelfReferencing = doorFanInfo.DeviceIsSelfReferencing;
                try
                {
                    if (inputs.FanFlowEquationParameters != null)
                    {
                        hasLoadedCustomFanParameters = !inputs.FanFlowEquationParameters.IsFactoryDefault;

                        if (inputs.FanFlowEquationParameters.SelfReferencing != customIsSelfReferencing)
                        {
                            App.LogDebugMessage($"AutoTestResults.organizeRCloudDataForEngineAsync - BUG self-referencing does not match for: {doorFanInfo.DeviceModel}");
                        }

                        var customRangeInfosList = new List<IFlowCalculatable>();
                        int currentRangeIndex = 1;
                        foreach (var rangeInfo in doorFanInfo.RangesForDevice)
                        {
                            var currentRange = rangeInfo.RangeData;
                            currentRangeIndex = currentRange.ID;
                            var flowEPRange = inputs.FanFlowEquationParameters.ReturnUnitConvertedFlowEPRangeForRangeIndex(currentRangeIndex);
                            if (flowEPRange != null)
                            {
                                var newRange = new RangeInfoBase(ReturnCustomRangeBasedOn(currentRange, flowEPRange), currentRange);
                                customRangeInfosList.Add(newRange);
                            }
                        }

                        //Don't know how to deal with the baselines in some tests, so just set them always
                        var allRanges = "B1"; //not saving baseline range.
                        doorFanInfo.UpdateDoorFanWithRangeValues(customRangeInfosList, hasLoadedCustomFanParameters, inputs.FanFlowEquationParameters.ParametersCreatedOn,
                            "retrieved from rCloud", allRanges, inputs.FanFlowEquationParameters.FirmwareVersion, 1.19884, string.Empty, string.Empty, string.Empty, false);
                    }
                }
                catch (Exception e)
                {
                    App.LogDebugMessage($"AutoTestResults.organizeRCloudDataForEngineAsync - ERROR updating fan with custom parameters: {e.Message}");
                }

                doorFansList.Add(doorFanInfo);
                testingSituation.SetIsMultipleFanTest(doorFansList.Count > 1);

                var targetPressuresList = t.InducedPressureTargets.Select(t => t.TargetPressure).ToList();
                var tmpDoorFanGroups = new List<DoorFanGroupBase> { new DoorFanGroupBase(doorFansList, ref allErrorMessage) };
                testDataSet.CreateTargetPointsWithFanGroups(targetPressuresList, tmpDoorFanGroups, new List<FanPressureLine>(), usingManualData, false, ref allErrorMessage);
                datasetsList.Add(testDataSet);

                //ADD THE READING

                //First the key parameters for the engine

                int currentDeviceId = -1, currentRangeId = -1;

                UnitSet nullifiedUnitSet = new UnitSet(UnitType.SI);
                var isAccuracyByDaqAverageUsed = false;


                #region Baseline Before

                if (t.BaselineBefore != null)
                {

                    bool isBaseline = true;
                    int totalReadings = t.BaselineBefore.Readings.Count;
                    currentDeviceId = GetDeviceId(t.InducedPressureTargets.First().DeviceName, gaugeModel);
                    currentRangeId = GetRangeId(inputs.GaugeFirmwareVersion, t.InducedPressureTargets.First().DeviceName, t.InducedPressureTargets[0].RangeName, gaugeModel);
                    var doorFanInfoBase = doorFanInfo.ReturnRangeInfoBaseForID(currentRangeId);
                    for (int i = 0; i < totalReadings; i++)
                    {
                        var reading = t.BaselineBefore.Readings[i];

                        int currentIndexToTargetReading = t.BaselineBefore.Readings.IndexOf(reading);
                        int numberOfReadings = template.BaselineMinimumDuration / t.BaselineBefore.Readings.Count;
                        isAccuracyByDaqAverageUsed = false;

                        float pressure_pa = (float)reading.PrA;
                        float pressure_pb = (float)reading.PrB;
                        float flow_cfm = (float)reading.Flow;

                        if (reading.PressureUnit.UnitEnum != nullifiedUnitSet.PressureUnit.UnitEnum)
                        {
                            pressure_pa = (float)Conversion.UnitConvert(reading.PrA, reading.PressureUnit.UnitEnum, nullifiedUnitSet.PressureUnit.UnitEnum);
                            pressure_pb = (float)Conversion.UnitConvert(reading.PrB, reading.PressureUnit.UnitEnum, nullifiedUnitSet.PressureUnit.UnitEnum);
                        }

                        testDataSet.AddReadingWithCustomRangeToTargetPointViaRawInfo(ref allErrorMessage, isDepressurization, gaugeLocation, gaugeSerial,
                            pressure_pa, pressure_pb, currentDeviceId, currentRangeId, new decimal(0), currentIndexToTargetReading, numberOfReadings, flow_cfm,
                            gaugeModel, isBaseline, doorFanCurrentNumber, doorFanInfoBase, "", true, false, usingManualData, 0,
                            isAccuracyByDaqAverageUsed, testingSituation.TubingSetUpForHouseTest);
                    }
                }

                #endregion

                #region Induced Pressures

                var readings = t.InducedPressureTargets.SelectMany(p => p.Readings).ToList();
                int totalInducedPressureReadings = readings.Count();
                double givenInducedPr = 0;
                int currentIndexToInducedTargetReading = 0;
                int numberOfDaqReadings = 2; //This no longer necessarily applies
                ReadingInfoBase rawInfo = null;
                string deviceNameTemp = "";
                TestReading testReading = null;
                for (int tprRdg = 0; tprRdg < totalInducedPressureReadings; tprRdg++)
                {
                    testReading = readings[tprRdg];
                    //1 obtain defaults
                    givenInducedPr = t.InducedPressureTargets[testReading.CollectionIndex].TargetPressure;
                    currentIndexToInducedTargetReading = readings.IndexOf(testReading);
                    numberOfDaqReadings = 1;
                    isAccuracyByDaqAverageUsed = false;

                    deviceNameTemp = t.InducedPressureTargets[testReading.CollectionIndex].DeviceName;
                    currentDeviceId = GetDeviceId(deviceNameTemp, gaugeModel);
                    currentRangeId = GetRangeId(inputs.GaugeFirmwareVersion, deviceNameTemp, t.InducedPressureTargets[testReading.CollectionIndex].RangeName, gaugeModel);
                    var doorFanInfoBase = doorFanInfo.ReturnRangeInfoBaseForID(currentRangeId);

                    //2 value conversion
                    float pr1 = (float)testReading.PrA;
                    float pr2 = (float)testReading.PrB;
                    float flow = (float)testReading.Flow;
                    if (testReading.PressureUnit.UnitEnum != nullifiedUnitSet.PressureUnit.UnitEnum)
                    {
                        pr1 = (float)Conversion.UnitConvert(testReading.PrA, testReading.PressureUnit.UnitEnum, nullifiedUnitSet.PressureUnit.UnitEnum);
                        pr2 = (float)Conversion.UnitConvert(testReading.PrB, testReading.PressureUnit.UnitEnum, nullifiedUnitSet.PressureUnit.UnitEnum);
                    }
                    if (testReading.FlowUnit.UnitEnum != Units.Cfm50)
                    {
                        flow = (float)Conversion.UnitConvert(testReading.Flow, testReading.FlowUnit.UnitEnum, Units.Cfm50);
                    }

                    //3 add to TargetPoint and list
                    rawInfo = testDataSet.AddReadingWithCustomRangeToTargetPointViaRawInfo(ref allErrorMessage, isDepressurization, gaugeLocation, gaugeSerial,
                        pr1, pr2, currentDeviceId, currentRangeId, new decimal(0),
                        currentIndexToInducedTargetReading, numberOfDaqReadings, flow, gaugeModel, true, doorFanCurrentNumber, doorFanInfoBase, "", false, false, usingManualData, givenInducedPr,
                        isAccuracyByDaqAverageUsed, testingSituation.TubingSetUpForHouseTest);

                    testReading.Flow = Conversion.UnitConvert(rawInfo.RawCalculatedFlow.CalculatedFlow, Units.ProcessedFlowM3_s, testReading.FlowUnit.UnitEnum);
                }
                foreach (var indPr in targetPressuresList)
                {
                    testDataSet.RecalculateFlowValuesForTargetPressure(indPr);
                }
                #endregion

                #region Baseline After

                if (t.BaselineAfter != null)
                {

                    bool isBaseline = true;
                    int totalReadings = t.BaselineAfter.Readings.Count;
                    currentDeviceId = GetDeviceId(t.InducedPressureTargets.Last().DeviceName, gaugeModel);
                    currentRangeId = GetRangeId(inputs.GaugeFirmwareVersion, t.InducedPressureTargets.Last().DeviceName, t.InducedPressureTargets[0].RangeName, gaugeModel);
                    var doorFanInfoBase = doorFanInfo.ReturnRangeInfoBaseForID(currentRangeId);
                    int currentIndexToTargetReading;
                    int numberOfReadings;
                    for (int i = 0; i < totalReadings; i++)
                    {
                        var reading = t.BaselineAfter.Readings[i];

                        currentIndexToTargetReading = t.BaselineAfter.Readings.IndexOf(reading);
                        numberOfReadings = template.BaselineMinimumDuration / t.BaselineAfter.Readings.Count;
                        isAccuracyByDaqAverageUsed = false;

                        float pressure_pa = (float)reading.PrA;
                        float pressure_pb = (float)reading.PrB;
                        float flow_cfm = (float)reading.Flow;

                        if (reading.PressureUnit.UnitEnum != nullifiedUnitSet.PressureUnit.UnitEnum)
                        {
                            pressure_pa = (float)Conversion.UnitConvert(reading.PrA, reading.PressureUnit.UnitEnum, nullifiedUnitSet.PressureUnit.UnitEnum);
                            pressure_pb = (float)Conversion.UnitConvert(reading.PrB, reading.PressureUnit.UnitEnum, nullifiedUnitSet.PressureUnit.UnitEnum);
                        }

                        testDataSet.AddReadingWithCustomRangeToTargetPointViaRawInfo(ref allErrorMessage, isDepressurization, gaugeLocation, gaugeSerial,
                            pressure_pa, pressure_pb, currentDeviceId, currentRangeId, new decimal(0), currentIndexToTargetReading, numberOfReadings, flow_cfm,
                            gaugeModel, isBaseline, doorFanCurrentNumber, doorFanInfoBase, "", false, true, usingManualData, 0,
                            isAccuracyByDaqAverageUsed, testingSituation.TubingSetUpForHouseTest);
                    }
                }

                #endregion
            }


            return datasetsList;
        }

        private async Task<bool> InitDevicesLibAsync()
        {
            App.LogDebugMessage($"AutoTestResults.InitDevicesLibAsync - Starting");
            var resourceFilesInitialized = false;
            var factoryXmlLoaded = false;
            try
            {
                resourceFilesInitialized = await Task.Run(() =>
                {
                    //Obtain all user-specific devices xml and range settings xml files. This will set any custom settings set by the user
                    var isInitialized = DataPersister.InitializeResourcesFilesOntoDevice(App.Log, rCloud.Common.FileHelpers.LocalStorageFolderPath, overwriteExistingFiles: false);
                    return isInitialized;
                });
            }
            catch (Exception ex)
            {
                App.LogDebugMessage($"AutoTestResults.InitDevicesLibAsync - Error calling DataPersister.InitializeResourcesFilesOntoDevice: {ex.Message}");
            }

            try
            {
                //the LoadFactoryXml call will read the currently available xml files regardless of whether the DataPersister.InitializeResourcesFilesOntoDevice() set any or not
                factoryXmlLoaded = await Task.Run(() =>
                {
                    var isLoaded = DevicesCollection.LoadFactoryXml(rCloud.Common.FileHelpers.LocalStorageFolderPath, null);
                    return isLoaded;
                });
            }
            catch (Exception ex)
            {
                App.LogDebugMessage($"AutoTestResults.InitDevicesLibAsync - Error calling DevicesCollection.LoadFactoryXmlAsync: {ex.Message}");
            }

            return resourceFilesInitialized && factoryXmlLoaded;
        }

        public static int GetDeviceId(string deviceName, GaugeModelEnum gaugeModel)
        {
            int deviceIdTemp = -1;

            //Find device id
            var deviceList = new ObservableCollection<Device>();

            switch (gaugeModel)
            {
                case GaugeModelEnum.DM32Bore:
                    deviceList = DM32ManagerBase.AllDM32Devices;
                    break;
                case GaugeModelEnum.DM32X:
                    deviceList = DM32ManagerBase.AllDM32XDevices;
                    break;
            }
            var device = deviceList.FirstOrDefault(d => d.Name == deviceName);

            if (device != null)
            {
                deviceIdTemp = device.ID;
            }

            return deviceIdTemp;
        }

        public static int GetRangeId(string gaugeFirmwareVersion, string deviceName, string rangeName, GaugeModelEnum gaugeModel)
        {
            int rangeIdTemp = -1;

            var device = DM32ManagerBase.GetDeviceList(gaugeFirmwareVersion, gaugeModel == GaugeModelEnum.DM32X).FirstOrDefault(d => d.Name == deviceName);

            if (device != null)
            {
                var range = device.FindRange(rangeName);

                if (range != null)
                {
                    rangeIdTemp = range.ID;
                }
            }

            return rangeIdTemp;
        }

        public static IFlowCalculatable ReturnCustomRangeBasedOn(RangeInfoBase rangeBase, UnitConvertedFlowEPRange flowEPRange)
        {
            return new CustomRangeParms(rangeBase, flowEPRange);
        }

        private async Task<ICC380Residential_SummaryResultsObject> GetICCRESNET380ResultAsync(RcloudTestTemplate template, List<AutoTestSet> testSets, AutoTestCalculationInputs inputs)
        {
            ICC380Residential_SummaryResultsObject resultsObject = null;
            App.LogDebugMessage($"AutoTestResults.GetICCRESNET380ResultAsync - Starting");
            await InitDevicesLibAsync();

            bool useMetricUnitsOnlyInCalc = false; //this retains the previous behavior, and all tests must use SI units.

            CalculationStandard standardInUse = WelvaRo.ResultsCalculator_ICCRESNET380_Residential.StandardInUse;

            var datasetList = CreateTestDataSets(template, testSets, inputs, useMetricUnitsOnlyInCalc, standardInUse);

            double enclosureEnvelopeArea = Conversion.UnitConvert(inputs.EnclosureEnvelopeArea, Units.SqFt, Units.SqMeters);
            double enclosureArea = Conversion.UnitConvert(inputs.EnclosureArea, Units.SqFt, Units.SqMeters);
            double enclosureVolume = Conversion.UnitConvert(inputs.EnclosureVolume, Units.FeetCubed, Units.Meter3);
            double numberOfStoreys = inputs.NumberOfStoreys;

            bool isDuctTest = template.IsDuctTest;
            bool useRoundingDuringCalculations = true;

            List<CalculationErrorCodes> calcErrors = WelvaRo.ResultsCalculator_ICCRESNET380_Residential.CalculateSummaryResults(datasetList, out resultsObject, enclosureEnvelopeArea, enclosureArea, enclosureVolume, numberOfStoreys, inputs.BuildingVolumeMeasurementError,
                inputs.BuildingAreaMeasurementError, inputs.BuildingFloorAreaMeasurementError, useMetricUnitsOnlyInCalc, isDuctTest, useRoundingDuringCalculations);
            if (calcErrors.Count > 0)
            {
                foreach (var errMsg in calcErrors)
                {
                    App.LogDebugMessage($"AutoTestResults.GetICCRESNET380ResultAsync - ResultsCalculator_ICCRESNET380_Residential.CalculateResults complete. Returned code: {errMsg}");
                }
            }

            App.LogDebugMessage($"AutoTestResults.GetICCRESNET380ResultAsync - Finished");
            return resultsObject;
        }

        private async Task<ASTMSummaryResultsObject> GetResnetCh8ResultAsync(RcloudTestTemplate template, List<AutoTestSet> testSets, AutoTestCalculationInputs inputs)
        {
            ASTMSummaryResultsObject resultsObject = null;
            App.LogDebugMessage($"AutoTestResults.GetResnetCh8ResultAsync - Starting");
            await InitDevicesLibAsync();

            bool useMetricUnitsOnlyInCalc = false; //this retains the previous behavior, and all tests must use SI units.

            CalculationStandard standardInUse = WelvaRo.ResultsCalculator_RESNET_CH8.StandardInUse;

            var datasetList = CreateTestDataSets(template, testSets, inputs, useMetricUnitsOnlyInCalc, standardInUse);

            double enclosureEnvelopeArea = Conversion.UnitConvert(inputs.EnclosureEnvelopeArea, Units.SqFt, Units.SqMeters);
            double enclosureArea = Conversion.UnitConvert(inputs.EnclosureArea, Units.SqFt, Units.SqMeters);
            double enclosureVolume = Conversion.UnitConvert(inputs.EnclosureVolume, Units.FeetCubed, Units.Meter3);
            double stackEffectParameterH = 3;
            double numberOfMetersFromNeutralPlane = inputs.NumberOfStoreys * stackEffectParameterH;

            bool isDuctTest = template.IsDuctTest;
            bool useRoundingDuringCalculations = true;

            List<CalculationErrorCodes> calcErrors = WelvaRo.ResultsCalculator_RESNET_CH8.CalculateSummaryResults(datasetList, out resultsObject, enclosureEnvelopeArea, enclosureArea, enclosureVolume, numberOfMetersFromNeutralPlane, inputs.BuildingVolumeMeasurementError,
                inputs.BuildingAreaMeasurementError, inputs.BuildingFloorAreaMeasurementError, useMetricUnitsOnlyInCalc, isDuctTest, useRoundingDuringCalculations);
            if (calcErrors.Count > 0)
            {
                foreach (var errMsg in calcErrors)
                {
                    if (errMsg != CalculationErrorCodes.Success)
                    {
                        App.LogDebugMessage($"AutoTestResults.GetResnetCh8ResultAsync - ERROR: {errMsg}");
                    }
                    else
                    {
                        App.LogDebugMessage($"AutoTestResults.GetResnetCh8ResultAsync - SUCCESS! No errors.");
                    }
                }
            }
            App.LogDebugMessage($"AutoTestResults.GetResnetCh8ResultAsync - Finished");
            return resultsObject;
        }

        private async Task<ASTMSummaryResultsObject> GetASTME779ResultAsync(RcloudTestTemplate template, List<AutoTestSet> testSets, AutoTestCalculationInputs inputs)
        {
            ASTMSummaryResultsObject resultsObject = null;
            App.LogDebugMessage($"AutoTestResults.GetASTME779ResultAsync - Starting");
            await InitDevicesLibAsync(); //must be called before getting started with DevicesCollection
            bool useMetricUnitsOnlyInCalc = false; //this retains the previous behavior, and all tests must use SI units.

            CalculationStandard standardInUse = WelvaRo.ResultsCalculator_ASTM.StandardInUse;

            var datasetList = CreateTestDataSets(template, testSets, inputs, useMetricUnitsOnlyInCalc, standardInUse);

            double enclosureEnvelopeArea = Conversion.UnitConvert(inputs.EnclosureEnvelopeArea, Units.SqFt, Units.SqMeters);
            double enclosureArea = Conversion.UnitConvert(inputs.EnclosureArea, Units.SqFt, Units.SqMeters);
            double enclosureVolume = Conversion.UnitConvert(inputs.EnclosureVolume, Units.FeetCubed, Units.Meter3);
            double stackEffectParameterH = 3;
            double numberOfMetersFromNeutralPlane = inputs.NumberOfStoreys * stackEffectParameterH;

            bool isDuctTest = template.IsDuctTest;
            bool useRoundingDuringCalculations = true;
            bool useBufferQualityAdjustment = false;

            List<CalculationErrorCodes> calcErrors = WelvaRo.ResultsCalculator_ASTM.CalculateSummaryResults(datasetList, out resultsObject, enclosureEnvelopeArea, enclosureArea, enclosureVolume, numberOfMetersFromNeutralPlane, inputs.BuildingVolumeMeasurementError,
                inputs.BuildingAreaMeasurementError, inputs.BuildingFloorAreaMeasurementError, useMetricUnitsOnlyInCalc, isDuctTest, useRoundingDuringCalculations, useBufferQualityAdjustment);

            if (calcErrors.Count > 0)
            {
                foreach (var errMsg in calcErrors)
                {
                    if (errMsg != CalculationErrorCodes.Success)
                    {
                        App.LogDebugMessage($"AutoTestResults.GetASTME779ResultAsync - ERROR: {errMsg}");
                    }
                    else
                    {
                        App.LogDebugMessage($"AutoTestResults.GetASTME779ResultAsync - SUCCESS! No errors.");
                    }
                }
            }

            App.LogDebugMessage($"AutoTestResults.GetASTME779ResultAsync - Finished");
            return resultsObject;
        }

        private async Task<ATTMASummaryResultsObject> GetATTMAResultAsync(RcloudTestTemplate template, List<AutoTestSet> testSets, AutoTestCalculationInputs inputs)
        {
            ATTMASummaryResultsObject resultsObject = null;
            App.LogDebugMessage($"AutoTestResults.GetATTMAResultAsync - Starting");
            await InitDevicesLibAsync();

            bool useMetricUnitsOnlyInCalc = false; //this retains the previous behavior, and all tests must use SI units.

            CalculationStandard standardInUse = WelvaRo.ResultsCalculator_ATTMA.StandardInUse;

            var datasetList = CreateTestDataSets(template, testSets, inputs, useMetricUnitsOnlyInCalc, standardInUse);

            double enclosureEnvelopeArea = Conversion.UnitConvert(inputs.EnclosureEnvelopeArea, Units.SqFt, Units.SqMeters);
            double enclosureArea = Conversion.UnitConvert(inputs.EnclosureArea, Units.SqFt, Units.SqMeters);
            double enclosureVolume = Conversion.UnitConvert(inputs.EnclosureVolume, Units.FeetCubed, Units.Meter3);

            bool isDuctTest = template.IsDuctTest;

            bool useRoundingDuringCalculations = true;

            List<CalculationErrorCodes> calcErrors = WelvaRo.ResultsCalculator_ATTMA.CalculateSummaryResults(datasetList, out resultsObject, enclosureEnvelopeArea, enclosureArea, enclosureVolume, inputs.BuildingVolumeMeasurementError,
                inputs.BuildingAreaMeasurementError, inputs.BuildingFloorAreaMeasurementError, useMetricUnitsOnlyInCalc, isDuctTest, useRoundingDuringCalculations);
            if (calcErrors.Count > 0)
            {
                foreach (var errMsg in calcErrors)
                {
                    if (errMsg != CalculationErrorCodes.Success)
                    {
                        App.LogDebugMessage($"AutoTestResults.GetATTMAResultAsync - ERROR: {errMsg}");

                    }
                    else
                    {
                        App.LogDebugMessage($"AutoTestResults.GetATTMAResultAsync - SUCCESS! No errors.");
                    }
                }
            }

            App.LogDebugMessage($"AutoTestResults.GetATTMAResultAsync - Finished");
            return resultsObject;
        }

        private async Task<ISO9972SummaryResultsObject> GetISO9972ResultAsync(RcloudTestTemplate template, List<AutoTestSet> testSets, AutoTestCalculationInputs inputs)
        {
            ISO9972SummaryResultsObject resultsObject = null;
            App.LogDebugMessage($"AutoTestResults.GetISO9972ResultAsync - Starting");
            await InitDevicesLibAsync();

            bool useMetricUnitsOnlyInCalc = false; //this retains the previous behavior, and all tests must use SI units.

            var isEu = template.StandardVariant == RalraRio.Enums.EnumTestStandardVariant.EU_Standard;
            CalculationStandard standardInUse = isEu ? WelvaRo.ResultsCalculator_ISO9972EU.StandardInUse : WelvaRo.ResultsCalculator_ISO9972FR.StandardInUse;

            List<TestDataSetObject> datasetList = CreateTestDataSets(template, testSets, inputs, useMetricUnitsOnlyInCalc, standardInUse);

            double enclosureEnvelopeArea = Conversion.UnitConvert(inputs.EnclosureEnvelopeArea, Units.SqFt, Units.SqMeters);
            double enclosureArea = Conversion.UnitConvert(inputs.EnclosureArea, Units.SqFt, Units.SqMeters);
            double enclosureVolume = Conversion.UnitConvert(inputs.EnclosureVolume, Units.FeetCubed, Units.Meter3);

            bool isDuctTest = template.IsDuctTest;

            bool useRoundingDuringCalculations = true;

            List<CalculationErrorCodes> calcErrors = new List<CalculationErrorCodes>();
            if (isEu == true)
            {
                App.LogDebugMessage($"AutoTestResults.GetISO9972ResultAsync - EU Version");
                calcErrors = WelvaRo.ResultsCalculator_ISO9972EU.CalculateSummaryResults(datasetList, out resultsObject, enclosureEnvelopeArea, enclosureArea, enclosureVolume, inputs.BuildingVolumeMeasurementError,
                inputs.BuildingAreaMeasurementError, inputs.BuildingFloorAreaMeasurementError, useMetricUnitsOnlyInCalc, isDuctTest, useRoundingDuringCalculations);
            }
            else
            {
                App.LogDebugMessage($"AutoTestResults.GetISO9972ResultAsync - FR Version");
                calcErrors = WelvaRo.ResultsCalculator_ISO9972FR.CalculateSummaryResults(datasetList, out resultsObject, enclosureEnvelopeArea, enclosureArea, enclosureVolume, inputs.BuildingVolumeMeasurementError,
                inputs.BuildingAreaMeasurementError, inputs.BuildingFloorAreaMeasurementError, useMetricUnitsOnlyInCalc, isDuctTest, useRoundingDuringCalculations);
            }

            if (calcErrors.Count > 0)
            {
                foreach (var errMsg in calcErrors)
                {
                    if (errMsg != CalculationErrorCodes.Success)
                    {
                        App.LogDebugMessage($"AutoTestResults.GetISO9972ResultAsync - ERROR: {errMsg}");

                    }
                    else
                    {
                        App.LogDebugMessage($"AutoTestResults.GetISO9972ResultAsync - SUCCESS! No errors.");
                    }
                }
            }

            App.LogDebugMessage($"AutoTestResults.GetISO9972ResultAsync - Finished");
            return resultsObject;
        }

        private async Task<ASTMSummaryResultsObject> GetGenericNoPassFailResultAsync(RcloudTestTemplate template, List<AutoTestSet> testSets, AutoTestCalculationInputs inputs)
        {
            ASTMSummaryResultsObject resultsObject = null;
            App.LogDebugMessage($"AutoTestResults.GetASTME779ResultAsync - Starting");
            await InitDevicesLibAsync(); //must be called before getting started with DevicesCollection
            bool useMetricUnitsOnlyInCalc = false; //this retains the previous behavior, and all tests must use SI units.

            CalculationStandard standardInUse = WelvaRo.ResultsCalculator_ASTM.StandardInUse;

            var datasetList = CreateTestDataSets(template, testSets, inputs, useMetricUnitsOnlyInCalc, standardInUse);

            double enclosureEnvelopeArea = inputs.EnclosureEnvelopeArea > 0 ? Conversion.UnitConvert(inputs.EnclosureEnvelopeArea, Units.SqFt, Units.SqMeters) : 0;
            double enclosureArea = inputs.EnclosureArea > 0 ? Conversion.UnitConvert(inputs.EnclosureArea, Units.SqFt, Units.SqMeters) : 0;
            double enclosureVolume = inputs.EnclosureVolume > 0 ? Conversion.UnitConvert(inputs.EnclosureVolume, Units.FeetCubed, Units.Meter3) : 0;
            double stackEffectParameterH = 3;
            double numberOfMetersFromNeutralPlane = inputs.NumberOfStoreys * stackEffectParameterH;

            bool isDuctTest = template.IsDuctTest;
            bool useRoundingDuringCalculations = true;
            bool useBufferQualityAdjustment = false;

            List<CalculationErrorCodes> calcErrors = WelvaRo.ResultsCalculator_ASTM.CalculateSummaryResults(datasetList, out resultsObject, enclosureEnvelopeArea, enclosureArea, enclosureVolume, numberOfMetersFromNeutralPlane, inputs.BuildingVolumeMeasurementError,
                inputs.BuildingAreaMeasurementError, inputs.BuildingFloorAreaMeasurementError, useMetricUnitsOnlyInCalc, isDuctTest, useRoundingDuringCalculations, useBufferQualityAdjustment);

            if (calcErrors.Count > 0)
            {
                foreach (var errMsg in calcErrors)
                {
                    if (errMsg != CalculationErrorCodes.Success)
                    {
                        App.LogDebugMessage($"AutoTestResults.GetASTME779ResultAsync - ERROR: {errMsg}");

                    }
                    else
                    {
                        App.LogDebugMessage($"AutoTestResults.GetASTME779ResultAsync - SUCCESS! No errors.");
                    }
                }
            }

            App.LogDebugMessage($"AutoTestResults.GetASTME779ResultAsync - Finished");
            return resultsObject;
        }
        #endregion
        #endregion
    }

}

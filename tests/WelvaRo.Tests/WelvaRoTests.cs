using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommonCalcApp;
using JallaTec;
using MelveNix;
using WelvaRo;
using ZennoLia;

/// <summary>
/// Readings are made for a house leaking 2000 CFM at 50 Pa with n = 0.65, measured through range
/// Ring 1 (flow = 100 x fan pressure^0.5 CFM) of door fan 1 in the factory device library.
/// </summary>
public class WelvaRoTests
{
    const int Serial = 333333;
    static readonly double[] Targets = { 60, 50, 40, 30, 20 };
    static readonly double Flow50_m3h = Conversion.UnitConvert(2000, Units.CFM, Units.CubicMetersPerHour);

    static WelvaRoTests()
    {
        string dir = Path.Combine(Path.GetTempPath(), "welvaro-tests-" + Guid.NewGuid());
        Directory.CreateDirectory(dir);
        DevicesCollection.LoadFactoryXml(dir, null);
    }

    static BuildingEnergyCalculationStandard Standard(Func<BuildingEnergyCalculationStandard, bool> which) =>
        BuildingEnergyCalculationStandard.ReturnEnergyCalculationStandardsForFanTestic().First(which);

    static DoorFanInfoBase Fan()
    {
        DoorFanInfoBase fan = DevicesCollection.ReturnCustomOrFactoryDeviceForIndex(1, GaugeModelEnum.DM32, Serial);
        fan.Number = 1;
        fan.GaugeSerialNumber = Serial;
        fan.IsPrimary = true;
        return fan;
    }

    static TestDataSetObject DataSet(CalculationStandard standard, IEnumerable<double> readAt, bool pressurize = false, float? fanPressure = null, float baseline = 0)
    {
        var env = new WeatherConditionsBase { AtmosphericPressurekPa = 101.325, IndoorTempF = 68, OutdoorTempF = 68, ElevationAboveSeaLevel = 0 };
        var situation = new FlowTestSituationBase();
        situation.SetTestDirectionAndGaugeLocation(pressurize, true);
        var set = new TestDataSetObject(env, env, env, situation, 1, standard);
        set.SetStandardUsedToCalculateResultsAndCorrectFlows(standard, true, new UnitSet(UnitType.Metric), 1);
        DoorFanInfoBase fan = Fan();
        string log = "";
        var groups = new List<DoorFanGroupBase> { new DoorFanGroupBase(new List<DoorFanInfoBase> { fan }, ref log) };
        set.CreateTargetPointsWithFanGroups(Targets, groups, new List<FanPressureLine>(), false, false, ref log);
        RangeInfoBase range = fan.ReturnRangeInfoBaseForID(2);
        for (int i = 0; i < 3; i++)
        {
            set.AddReadingWithCustomRangeToTargetPointViaRawInfo(ref log, pressurize, true, Serial, baseline, 0f, 1, 2, 0, i, 10, 0,
                GaugeModelEnum.DM32, true, 1, range, "", isStaticBefore: true);
        }
        foreach (double p in readAt)
        {
            double cfm = 2000 * Math.Pow(p / 50, 0.65);
            // The fan is not self-referenced: pressurizing, its channel also reads the room's pressure.
            set.AddReadingWithCustomRangeToTargetPointViaRawInfo(ref log, pressurize, true, Serial, (float)(pressurize ? p : -p) + baseline,
                fanPressure ?? (float)(Math.Pow(cfm / 100, 2) + (pressurize ? p : 0)), 1, 2, 0, 0, 10, (float)cfm, GaugeModelEnum.DM32, true, 1, range, "", targetPressure: p);
        }
        foreach (double p in Targets)
        {
            set.RecalculateFlowValuesForTargetPressure(p);
        }
        return set;
    }

    [Fact]
    public void MultiPointDataSet_GivesFlowAtReferenceNCAndLeakageArea()
    {
        TestDataSetObject set = DataSet(Standard(s => s.IsASTM2019), Targets);

        List<CalculationErrorCodes> errors = set.RecalculateFlowAndDataSetResults(false, true);

        RegressionResult fit = set.DataSetRegression.Results;
        Assert.Equal(new[] { CalculationErrorCodes.Success }, errors);
        Assert.Equal(0.65, fit.CalculatedSlope, 0.01);
        Assert.Equal(Flow50_m3h / Math.Pow(50, 0.65), fit.InterceptCL, Flow50_m3h * 0.0003);
        Assert.Equal(Flow50_m3h, set.DataSetResults.FlowResult, Flow50_m3h * 0.02);
        Assert.Equal(1030, set.DataSetResults.EFLAResult, 25.0);
        Assert.All(set.TargetInfoPointSet.ListOfTargetPointInfos, point => Assert.InRange(point.ErrorFromExpectedFlow, -1, 1));
    }

    [Fact]
    public void DataSetWithABaseline_GivesTheFlowOfTheBuilding()
    {
        // A 3 Pa baseline: the gauge reads the room 3 Pa above the pressure the fan makes.
        TestDataSetObject set = DataSet(Standard(s => s.IsASTM2019), Targets, baseline: 3f);

        List<CalculationErrorCodes> errors = set.RecalculateFlowAndDataSetResults(false, true, true);

        Assert.Equal(new[] { CalculationErrorCodes.Success }, errors);
        Assert.Equal(0.65, set.DataSetRegression.Results.CalculatedSlope, 0.01);
        Assert.Equal(Flow50_m3h, set.DataSetResults.FlowResult, Flow50_m3h * 0.02);
    }

    [Fact]
    public void StaticReadingListsOfOneSign_MergeWithoutLosingTheOtherSign()
    {
        // Starting values as a static point passes them: "nothing seen" extremes, NaN averages.
        double minBias = 99999, maxBias = -99999, minNeg = 99999, maxNeg = -99999, minPos = 99999, maxPos = -99999;
        double avgPos = double.NaN, avgNeg = double.NaN, avg = double.NaN, range = 0, greatest = 0;

        // 2, 4 and -6: positives average 3, negatives -6, least positive 2.
        CalculationsBias.ComputeStaticAverages(new[] { 2.0, 4.0, -6.0 }, ref minBias, ref maxBias, ref minNeg, ref maxNeg, ref minPos, ref maxPos, ref avgPos, ref avgNeg, ref avg, ref range, ref greatest);
        // Only 5: positives merge to (5 + 3) / 2 = 4; negatives keep -6.
        CalculationsBias.ComputeStaticAverages(new[] { 5.0 }, ref minBias, ref maxBias, ref minNeg, ref maxNeg, ref minPos, ref maxPos, ref avgPos, ref avgNeg, ref avg, ref range, ref greatest);
        Assert.Equal(4.0, avgPos, 1e-9);
        Assert.Equal(-6.0, avgNeg, 1e-9);

        // Only -2: negatives merge to (-2 - 6) / 2 = -4; positives keep 4, least positive 2.
        CalculationsBias.ComputeStaticAverages(new[] { -2.0 }, ref minBias, ref maxBias, ref minNeg, ref maxNeg, ref minPos, ref maxPos, ref avgPos, ref avgNeg, ref avg, ref range, ref greatest);
        Assert.Equal(4.0, avgPos, 1e-9);
        Assert.Equal(-4.0, avgNeg, 1e-9);
        Assert.Equal(2.0, minPos, 1e-9);
    }

    [Fact]
    public void StaticPointGivenAManualReading_AveragesIt()
    {
        DoorFanInfoBase fan = Fan();
        string log = "";
        var readings = new FanGroupReadingsCollectionInfo(new List<DoorFanGroupBase> { new DoorFanGroupBase(new List<DoorFanInfoBase> { fan }, ref log) });
        ManuallyEnteredReadingInfo reading = ManuallyEnteredReadingInfo.ReturnEmptyReadingFromRawInfo(Serial, 1, 1, 2, GaugeModelEnum.DM32, true, fan.ReturnRangeInfoBaseForID(2));
        reading.SetLiveMeasuredValues(-4f, 0f, 0, 0f, 0, 10);
        readings.AddGaugeReading(reading, ref log, needToPutIntoRangeSpecificCollections: false);
        var point = new StaticPointInfo();

        point.SetReadingsCollection(readings, usingManualEntry: true);

        // The one reading, -4 Pa, is the average and the negative average.
        Assert.Equal(-4.0, point.AverageStaticPressure, 1e-6);
        Assert.Equal(-4.0, point.AvgNegStaticPressure, 1e-6);
    }

    [Fact]
    public void StaticPointOfNegativeReadings_GivesTheirExtremes()
    {
        DoorFanInfoBase fan = Fan();
        string log = "";
        var point = new StaticPointInfo(new List<DoorFanGroupBase> { new DoorFanGroupBase(new List<DoorFanInfoBase> { fan }, ref log) }, false);
        foreach (float p in new[] { -3f, -5f })
        {
            GaugeReadingInfo reading = GaugeReadingInfo.ReturnEmptyReadingFromRawInfo(Serial, 1, 1, 2, GaugeModelEnum.DM32, true, fan.ReturnRangeInfoBaseForID(2));
            reading.SetLiveMeasuredValues(p, 0f, 0, 0f, 0, 10);
            point.AddGaugeReading(reading, ref log);
        }

        // -3 and -5: average -4, the reading nearest zero -3, the most negative -5.
        Assert.Equal(-4.0, point.AvgNegStaticPressure, 1e-6);
        Assert.Equal(-3.0, point.MinNegStaticPressure, 1e-6);
        Assert.Equal(-5.0, point.MaxNegStaticPressure, 1e-6);
    }

    static (List<CalculationErrorCodes> Errors, SummaryResultsObject Summary) Summarize(string calculator, List<TestDataSetObject> sets)
    {
        switch (calculator)
        {
            case "ASTM":
                return (ResultsCalculator_ASTM.CalculateSummaryResults(sets, out ASTMSummaryResultsObject astm, 300, 150, 400, 5), astm);
            case "ATTMA":
                return (ResultsCalculator_ATTMA.CalculateSummaryResults(sets, out ATTMASummaryResultsObject attma, 300, 150, 400), attma);
            case "ISO9972EU":
                return (ResultsCalculator_ISO9972EU.CalculateSummaryResults(sets, out ISO9972SummaryResultsObject isoEU, 300, 150, 400), isoEU);
            case "ISO9972FR":
                return (ResultsCalculator_ISO9972FR.CalculateSummaryResults(sets, out ISO9972SummaryResultsObject isoFR, 300, 150, 400), isoFR);
            case "RESNET_CH8":
                return (ResultsCalculator_RESNET_CH8.CalculateSummaryResults(sets, out ASTMSummaryResultsObject resnet, 300, 150, 400, 5), resnet);
            default:
                return (ResultsCalculator_ICCRESNET380_Residential.CalculateSummaryResults(sets, out ICC380Residential_SummaryResultsObject icc, 300, 150, 400, 2), icc);
        }
    }

    static BuildingEnergyCalculationStandard StandardFor(string calculator)
    {
        switch (calculator)
        {
            case "ASTM": return ResultsCalculator_ASTM.StandardInUse;
            case "ATTMA": return ResultsCalculator_ATTMA.StandardInUse;
            case "ISO9972EU": return ResultsCalculator_ISO9972EU.StandardInUse;
            case "ISO9972FR": return ResultsCalculator_ISO9972FR.StandardInUse;
            case "RESNET_CH8": return ResultsCalculator_RESNET_CH8.StandardInUse;
            default: return ResultsCalculator_ICCRESNET380_Residential.StandardInUse;
        }
    }

    [Theory]
    [InlineData("ASTM")]
    [InlineData("ATTMA")]
    [InlineData("ISO9972EU")]
    [InlineData("ISO9972FR")]
    [InlineData("RESNET_CH8")]
    [InlineData("ICCRESNET380")]
    public void StandardSummary_GivesItsResults(string calculator)
    {
        BuildingEnergyCalculationStandard standard = StandardFor(calculator);
        var sets = new List<TestDataSetObject> { DataSet(standard, Targets), DataSet(standard, Targets, pressurize: true) };

        var (errors, summary) = Summarize(calculator, sets);

        Assert.Equal(new[] { CalculationErrorCodes.Success }, errors);
        double flowAtReference = Flow50_m3h * Math.Pow(standard.ReturnFlowReferencePa() / 50, 0.65);
        Assert.Equal(flowAtReference, summary.OverallFlowResult, flowAtReference * 0.03);
        Assert.Equal(Flow50_m3h / 400, summary.OverallACHResult, Flow50_m3h / 400 * 0.03);
        if (summary is ICC380Residential_SummaryResultsObject icc)
        {
            Assert.Equal(summary.OverallEFLAPerFloorAreaResult, icc.OverallSpecificLeakageAreaResult, 1e-9);
            Assert.Equal(icc.OverallSpecificLeakageAreaResult * Math.Pow(2, 0.4), icc.OverallNormalizedLeakageAreaResult, 1e-9);
        }
    }

    [Theory]
    [InlineData(0)]
    [InlineData(-1)]
    public void ICCSummaryWithFewerThanOneStorey_NormalizesAsOneStorey(double storeys)
    {
        BuildingEnergyCalculationStandard standard = ResultsCalculator_ICCRESNET380_Residential.StandardInUse;
        var sets = new List<TestDataSetObject> { DataSet(standard, Targets), DataSet(standard, Targets, pressurize: true) };

        List<CalculationErrorCodes> errors = ResultsCalculator_ICCRESNET380_Residential.CalculateSummaryResults(sets, out ICC380Residential_SummaryResultsObject icc, 300, 150, 400, storeys);

        // 2000 CFM at 50 Pa with n = 0.65 is 2000 x 0.08^0.65 = 387 CFM (0.183 m³/s) at 4 Pa, a
        // leakage area of 0.183 x sqrt(1.2 / (2 x 4)) = 0.0708 m² = 708 cm²: over 150 m² of floor,
        // 4.72 cm²/m². Fewer than one storey counts as one, and 1^0.4 = 1, so the normalized
        // leakage area is that same 4.72.
        Assert.Equal(new[] { CalculationErrorCodes.Success }, errors);
        Assert.Equal(4.72, icc.OverallSpecificLeakageAreaResult, 0.1);
        Assert.Equal(4.72, icc.OverallNormalizedLeakageAreaResult, 0.1);
    }

    [Fact]
    public void CalculatorsOneAfterAnother_EachSummarizeWithTheirOwnStandard()
    {
        // As a session runs them, each calculator giving the standard for its own data sets.
        foreach (var (calculator, isOwn) in new (string, Func<BuildingEnergyCalculationStandard, bool>)[]
                 { ("ICCRESNET380", s => s.IsICC380_Residential), ("ASTM", s => s.IsASTM2019), ("RESNET_CH8", s => s.IsRESNETChapter8) })
        {
            BuildingEnergyCalculationStandard standard = StandardFor(calculator);
            Assert.True(standard != null && isOwn(standard), calculator);
            var sets = new List<TestDataSetObject> { DataSet(standard, Targets), DataSet(standard, Targets, pressurize: true) };

            Assert.Equal(new[] { CalculationErrorCodes.Success }, Summarize(calculator, sets).Errors);
        }
    }

    [Theory]
    [InlineData(2, 100f, 0f, 1000, false, false)]
    [InlineData(2, 4f, 0f, 0, true, false)]
    [InlineData(4, 900f, 0f, 360, false, true)]
    public void DeviceLibraryRange_GivesFlowFromFanPressure(int rangeId, float fanPressure, float enteredFlowCFM, double expectedCFM, bool lowFanPressure, bool tooHighFlow)
    {
        RangeInfoBase range = Fan().ReturnRangeInfoBaseForID(rangeId);
        GaugeReadingInfo reading = GaugeReadingInfo.ReturnEmptyReadingFromRawInfo(Serial, 1, 1, rangeId, GaugeModelEnum.DM32, true, range);
        reading.SetLiveMeasuredValues(-50f, fanPressure, 0, enteredFlowCFM, 0, 10);

        reading.ReadingInfoCalculateFlow();

        double flow = reading.IsDirectEntryFlow ? reading.RawCalculatedFlow.DirectEntryFlow : reading.RawCalculatedFlow.CalculatedFlow;
        Assert.Equal(expectedCFM, flow, 0.01);
        Assert.Equal(lowFanPressure, reading.HasLowFanPressure);
        Assert.Equal(tooHighFlow, reading.RawCalculatedFlow.HasTooHighFlow);
    }

    [Fact]
    public void ClonedFan_GetsItsOwnGauge()
    {
        DoorFanInfoBase fan = Fan();
        DoorFanInfoBase second = DoorFanInfoBase.NewDoorFanWithClonedFanInfo(fan);

        second.Number = 2;
        second.GaugeSerialNumber = 444444;
        second.IsPrimary = false;

        Assert.Equal(Serial, fan.GaugeSerialNumber);
        Assert.True(fan.IsPrimary);
        Assert.Equal(444444, second.GaugeSerialNumber);
        Assert.False(second.IsPrimary);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DataSetWithoutUsableTargetReadings_HasTooFewPoints(bool readingsBelowFanRange)
    {
        TestDataSetObject set = DataSet(Standard(s => s.IsASTM2019), readingsBelowFanRange ? Targets : new double[0], fanPressure: readingsBelowFanRange ? 4f : null);

        Assert.Equal(new[] { CalculationErrorCodes.TooFewTargetPoints }, set.RecalculateFlowAndDataSetResults(false, true));
        var (errors, _) = Summarize("ASTM", new List<TestDataSetObject> { set });
        Assert.DoesNotContain(CalculationErrorCodes.Success, errors);
    }

    [Theory]
    [InlineData("ASTM", CalculationErrorCodes.CollectionsAreEmpty)]
    [InlineData("ICCRESNET380", CalculationErrorCodes.NoTestDataSetsPresentForCalculations)]
    public void SummaryWithoutDataSets_ReportsIt(string calculator, CalculationErrorCodes expected)
    {
        Assert.Equal(new[] { expected }, Summarize(calculator, new List<TestDataSetObject>()).Errors);
    }
}

using System;
using System.Globalization;
using System.Linq;
using CommonCalcApp;
using PrivoMex;
using RalraRio.DTO;
using RalraRio.Enums;
using UglyToad.PdfPig;

namespace TaldeRen.Tests
{
    public class ReportTests
    {
        /// <summary>A two-point, one-set test with every standard's block filled in.</summary>
        static rCloudTestDTO Build(string testTypeId)
        {
            const string setId = "set-1";
            return new rCloudTestDTO
            {
                Id = "test-1",
                LocationName = "Maple House",
                ExportId = "EXP-42",
                TestDate = new DateTimeOffset(2024, 5, 6, 14, 30, 0, TimeSpan.Zero),
                Technician = new rCloudTechnicianDTO { Id = "tech-1", FirstName = "Ada", LastName = "Lovelace", CompanyName = "Tight Homes", EmailAddress = "ada@example.test" },
                TestLocation = new rCloudTestLocationDTO { Address1 = "12 Elm Street", City = "Springfield", State = "IL", Zip = "62701", Country = "US", SquareFootage = 2000, Volume = 16000, YearBuilt = 1990 },
                TestType = new rCloudTestTypeDTO
                {
                    Id = testTypeId, Name = "Test type " + testTypeId, FanFlowRefPressure = 50, FanFlowRefPressure2 = 4, EqlaRefPressure = 4,
                    FlowPerUnitAreaRefPressure = 50, LeakageAreaRefPressure = 4, AccuracyLevelBasedOn = "None",
                    EnclosureType = testTypeId == "27" ? "Duct" : "Building", PassFailResultUnit = testTypeId == "27" ? EnumTestTypePassFailResultUnit.CFM : EnumTestTypePassFailResultUnit.ACH,
                },
                FanModel = "Selsato Model 3", FanSerial = "F123", GaugeModel = "DM32", GaugeSerial = "G456", FanRanges = "Open,A",
                InsideTempF = 68, OutsideTempF = 50, WindSpeedMph = 5, TimeAverageSeconds = 10,
                CorrectedFlowResult = 1500, AdjustedFlowResult = 1500, NominalFlowResult = 1480, AchResult = 5.625, AirPermeabilityResult = 0.3, EquivalentLeakageAreaResult = 80,
                CalculatedInterceptResult = 110, CalculatedSlopeResult = 0.65, CorrelationResult = 0.999, PercentUncertainty = 2.5,
                TestTarget = 7, TestTargetComparison = EnumTestTargetComparison.IsLessThanOrEqual, ResultComplaint = EnumTestResultCompliant.Yes,
                SquareFootage = 2000, Volume = 16000, EnvelopeSurfaceArea = 5000,
                PressureTargets = new[] { 50d, 40d }.Select(pa => new rCloudPressureTargetDTO
                {
                    TestSetIndex = 0, TestDataSetId = setId, IsDepressurize = true, TargetPa = pa, AvgPrA = -pa, AvgPrB = 120, AvgFlow = pa * 30,
                    IntermediateFlow = pa * 30, CorrectedFlow = pa * 30, Error = 1.5, Range = "A",
                }).ToArray(),
                BaselineTargets = new[]
                {
                    new rCloudBaselineTargetDTO { TestSetIndex = 0, TestDataSetId = setId, IsBaselineBefore = true, Average = 0.2, DurationSeconds = 30, SamplesString = "0.1;0.3" },
                    new rCloudBaselineTargetDTO { TestSetIndex = 0, TestDataSetId = setId, IsBaselineAfter = true, Average = 0.4, DurationSeconds = 30, SamplesString = "0.5;0.3" },
                },
                TestDataSets = new[]
                {
                    new rCloudTestDataSetDTO
                    {
                        Id = setId, TestSetNumber = 0, TestDirection = EnumTestPressurizationType.Depressurization, GaugeLocation = EnumGaugeLocation.Inside,
                        Slope = 0.65, SlopeUpConf = 0.7, SlopeLowConf = 0.6, InterceptCEnv = 110, InterceptCEnvUpConf = 120, InterceptCEnvLowConf = 100,
                        InterceptCL = 111, InterceptCLUpConf = 121, InterceptCLLowConf = 101, Correlation = 0.999,
                        AirFlow = 1500, AirFlowUncert = 2, AirFlow2 = 300, AirFlow2Uncert = 3, AirChanges = 5.625, AirChangesUncert = 2,
                        FlowPerEnvelopeArea = 0.3, FlowPerEnvelopeAreaUncert = 2, FlowPerFloorArea = 0.75, FlowPerFloorAreaUncert = 2,
                        SpecificLeakageAreaEnvelope = 0.016, SpecificLeakageAreaEnvelopeUncert = 2, SpecificLeakageAreaFloor = 0.04, SpecificLeakageAreaFloorUncert = 2,
                        EffectiveLeakageArea = 80, EffectiveLeakageAreaUncert = 10, EquivalentLeakageArea = 150, EquivalentLeakageAreaUncert = 2,
                    },
                },
                ATTMABlowerDoorTest = new rCloudATTMABlowerDoorTestDTO { LegalPlot = "Plot 7", UniquePropertyId = "UPRN-99", AirFlowUncertainty = 2, AirPermeabilityUncertainty = 2, EquivalentLeakageAreaUncertainty = 2, AirChangesUncertainty = 2 },
                ISO9972BlowerDoorTest = new rCloudISO9972BlowerDoorTest
                {
                    AirFlow = 1500, AirFlowUncert = 2, AirFlow2 = 300, AirFlow2Uncert = 3, AirChanges = 5.625, AirChangesUncert = 2, EffectiveLeakageArea = 80, EffectiveLeakageAreaUncert = 10,
                    FlowPerEnvelopeArea = 0.3, FlowPerEnvelopeAreaUncert = 2, FlowPerFloorArea = 0.75, FlowPerFloorAreaUncert = 2,
                    SpecificLeakageAreaEnvelope = 0.016, SpecificLeakageAreaEnvelopeUncert = 2, SpecificLeakageAreaFloor = 0.04, SpecificLeakageAreaFloorUncert = 2,
                },
                ExhaustFanTestDataSets = new[] { new rCloudExhaustFanTestDataSet { TestSetNumber = 0, LocationName = "Bathroom", TargetFlow = 50, FlowResult = 62, TestTargetComparison = EnumTestTargetComparison.GreaterThanOrEqualTo, ResultCompliant = EnumTestResultCompliant.Yes, DeviceName = "Exhaust Hood", GaugeSerial = "G456", GaugeModel = "DM32" } },
                Resnet380BlowerDoorTest = new rCloudResnet380BlowerDoorTest { NumberOfStories = 2, AdjustedCFM50 = 1500 },
                Resnet380_2019BlowerDoorTest = new rCloudResnet380_2019BlowerDoorTest { NumberOfStories = 2, AdjustedCFM50 = 1500 },
                Resnet380DuctTest = new rCloudResnet380DuctTest { ProbeLocation434 = "Supply plenum", TesterLocation434 = "Return", PressurizationType4413 = EnumTestPressurizationType.Depressurization },
            };
        }

        static string Render(rCloudTestDTO test, UnitType units, string culture)
        {
            var creator = new TranslatedReportCreator(new CultureInfo(culture), new DefaultDebugLogger(), FormatFor.XamarinAndroid);
            using var stream = creator.CreatePDFReport(test, new MapImageProvider(MapsSiteProvider.Google, ""), new UnitSet(units), false, false, out string message);
            using var pdf = PdfDocument.Open(stream.ToArray());
            return string.Join(" ", pdf.GetPages().SelectMany(p => p.GetWords()).Select(w => w.Text));
        }

        /// <summary>Each standard's creator: the location, its results in the chosen units and
        /// culture, and the pass/fail box.</summary>
        [Theory]
        [InlineData("15", UnitType.Metric, "en-GB", true, new[] { "Air flow at 50 Pa (Q50) 2548.516 m³/h +/- 2.0%", "UPRN-99 Bldg legal Plot 7 Address" })]
        [InlineData("21", UnitType.Metric, "de-DE", true, new[] { "Effective leakage area at 516,2 cm² 464,5 cm² 567,8 cm²", "Air flow at 50 Pa (q50) 2548,516 m³/h 2497,546 m³/h 2599,487 m³/h" })]
        [InlineData("24", UnitType.Imperial, "en-US", false, new[] { "Your Result: 62 CFM", "Target >= 50 CFM", "Measured flow (CFM) 62 Result Fail" })]
        [InlineData("28", UnitType.ImperialMixed, "en-US", true, new[] { "Your Result: 5.62 ACH50", "Corrected Flow 1500 CFM @ 50 Pa" })]
        [InlineData("27", UnitType.Metric, "en-US", true, new[] { "-40 -50 Measured pressure (Pa)", "Flow (m³/h) 2038.813 2548.516" })]
        [InlineData("3", UnitType.Imperial, "en-US", false, new[] { "Flow (CFM) 1200 1500", "Corrected Flow 1500 CFM @ 1.0443 psf" })]
        public void ReportShowsLocationResultsAndCompliance(string testTypeId, UnitType units, string culture, bool pass, string[] expected)
        {
            rCloudTestDTO test = Build(testTypeId);
            test.ResultComplaint = pass ? EnumTestResultCompliant.Yes : EnumTestResultCompliant.No;
            test.ExhaustFanTestDataSets[0].ResultCompliant = test.ResultComplaint;
            string text = Render(test, units, culture);
            foreach (string part in expected.Concat(new[] { "Quality Assurance Report", "12 Elm Street City Springfield", pass ? "Pass" : "Fail" }))
                Assert.True(text.Contains(part), $"'{part}' not in: {text}");
        }

        /// <summary>A missing standard block gives the error page; a creator that throws gives the
        /// exception report in its place.</summary>
        [Theory]
        [InlineData("16", "Error Problem with test data")]
        [InlineData("27", "Exception thrown Object reference not set")]
        public void BadTestDataGivesAnErrorReport(string testTypeId, string expected)
        {
            rCloudTestDTO test = Build(testTypeId);
            test.ATTMABlowerDoorTest = null;
            test.FanModel = null;
            string text = Render(test, UnitType.Metric, "en-US");
            Assert.True(text.Contains(expected), text);
        }
    }
}

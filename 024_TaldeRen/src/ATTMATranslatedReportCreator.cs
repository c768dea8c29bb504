/*
 * Builds a blower door test report for tests that carry ATTMA data, as a Syncfusion DocIO Word
 * document, and returns it converted to a PDF memory stream. CreatePDFReport runs the page
 * builders in a fixed order: a first page of test, building, ATTMA, location, equipment and
 * dimension details, then a summary, the detailed results, the flow equation parameters and
 * optional photos. Most table, paragraph, border and formatting helpers, the unit set, the number
 * formats and the culture used for every LocalizationManager label come from
 * BaseTranslatedReportCreator. CreateTestSetResults overrides a base hook that writes one data
 * set. It reuses the same three-column combined-data table as the test-level summary and splits
 * pressure-target readings into as many side-by-side tables as the column limit needs. Measured
 * pressures are converted from Pa and flows from cfm50 into the unit set's display units before
 * they are formatted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Syncfusion.DocIO.DLS;
using CommonCalcApp;
using RalraRio.DTO;
using RalraRio.Enums;
using PrilaVel;
using PrivoMex;

namespace TaldeRen
{
    /// <summary>
    /// Report creator for tests with ATTMA blower door data; it overrides CreatePDFReport and
    /// CreateTestSetResults and otherwise builds its pages from inherited helpers.
    /// </summary>
    public class ATTMATranslatedReportCreator : BaseTranslatedReportCreator
    {
        /// <summary>
        /// Passes its own class name to the base constructor together with the formatting
        /// dependencies; nothing extra is stored here.
        /// </summary>
        public ATTMATranslatedReportCreator(UnitSet unitSet,
                                            System.Globalization.CultureInfo cultureInfo,
                                            MapImageProvider provider,
                                            IDebugLogger debugLogger,
                                            FormatFor formatFor)
                           : base(unitSet, cultureInfo, provider, debugLogger, "ATTMATranslatedReportCreator", formatFor)
        {
        }

        /// <summary>
        /// includePhotos decides whether the photo section is added, while downloadPhotos and
        /// localPhotoUris are passed to CreatePhotosSection unchanged. Any exception thrown while
        /// building or converting is caught, so callers get the stream from
        /// CreateExceptionReportPDF rather than an exception.
        /// </summary>
        public override MemoryStream CreatePDFReport(rCloudTestDTO test, bool includePhotos, bool downloadPhotos, IEnumerable<string> localPhotoUris = null)
        {
            MemoryStream outputStream = null;

            try
            {
                // The document is created with the report styles already set up; the style names
                // passed to later helpers, such as ParaStyle_BoldNormalText, refer to them.
                WordDocument wordDocument = CreateWordDocumentWithStyles();

                // Both the test and its ATTMA block must be present, because the page builders
                // below read test.ATTMABlowerDoorTest (the ATTMA table, the uncertainties and the
                // test method). Without them only a single-section error notice is written.
                if (test != null && test.ATTMABlowerDoorTest != null)
                {
                    // Each call appends its own content to the document, so pages appear in
                    // exactly this call order; photos, when requested, always come last.
                    CreateFirstPage(wordDocument, test);
                    CreateTestSummaryResultsPages(wordDocument, test);
                    CreateTestResultsPages(wordDocument, test);
                    CreateRemainingPages(wordDocument, test);

                    if (includePhotos)
                    {
                        CreatePhotosSection(wordDocument, test, downloadPhotos, localPhotoUris);
                    }
                }
                else
                {
                    WSection section = AddSectionToWordDocument(wordDocument, PageOrientation.Portrait);
                    AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "Error"));
                    AddBoldNormalTextParagraph(section, LocalizationManager.Translate(_cultureInfo, "ProblemWithTestData"));
                }

                // Conversion sits inside the try block, so a failure while converting is also
                // reported through the exception PDF.
                outputStream = ConvertWordDocumentToMemoryStream(wordDocument, QATitle, TestTypeName(test.TestType), TechnicianName(test.Technician));
            }
            catch(Exception ex)
            {
                // Null-conditional access is used because the failure may have come from a null
                // test, test type or technician; any null along that chain is passed on as null.
                outputStream = CreateExceptionReportPDF(ex, QATitle, test?.TestType?.Name, test?.Technician?.FullName, "CreatePDFReport");
            }

            return outputStream;
        }

        private void CreateFirstPage(WordDocument wordDocument, rCloudTestDTO test)
        {
            // The whole first page lives in one portrait section; the address header and the
            // page-number footer are attached to this same section after its content.
            WSection section = AddSectionToWordDocument(wordDocument, PageOrientation.Portrait);

            // Add title paragraph
            AddDocumentHeaderParagraphToSection(section, QATitle, false);
            // The heading is written twice: the report title first and then the test type name,
            // with only the final flag differing between the two calls.
            AddDocumentHeaderParagraphToSection(section, TestTypeName(test.TestType), true);

            // Add compliance row
            CreateTestComplianceRow(section, test);

            // Add 'TEST INFORMATION' section
            CreateTestInformationSection(section, test);

            // Add 'BUILDING INFORMATION' section
            CreateBuildingInformationSection(section, test);

            // Add 'ATTMA' section
            CreateAttmaTable(section, test);

            // Add 'BUILDING LOCATION' section
            CreateGPSMapSection(section, test);

            // Add 'TEST EQUIPMENT' section
            CreateTestEquipmentSection(section, test, false);

            // Add 'TEST DIMENSIONS' section
            CreateTestDimensionsSection(section, test);

            // Add Selsato address header
            AddSelsatoHeader(section);

            // Add page numbers to footer
            AddPageNumberFooter(section);
        }

        /// <summary>
        /// Two-column 50/50 table of ATTMA-specific building facts. The first row must come from
        /// AddFirstRowToTable, which receives the column widths; the property ID and legal
        /// description rows are appended with table.AddRow.
        /// </summary>
        private void CreateAttmaTable(WSection section, rCloudTestDTO test)
        {
            WTable table = AddTableToSection(section, TableStyle_NoBorderLines);

            List<float> columnWidths = new List<float> { 50.0f, 50.0f };
            WTableRow firstRow = AddFirstRowToTable(section, table, columnWidths);

            // Add uncertainty row
            CreateUncertainityOfBuildingMeasurementsRow(firstRow, "Bldg_Dimensional_Uncertainty", test.BuildingAreaMeasurementsAccuracy);

            // Add unique property ID row
            AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "UniquePropertyId"), test.ATTMABlowerDoorTest.UniquePropertyId);

            // Add legal description row
            AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Bldg_Legal"), test.ATTMABlowerDoorTest.LegalPlot);
        }

        /// <summary>
        /// Summary page group in its own section: test results summary, environmental conditions
        /// and the test-level combined data, separated by spacer paragraphs.
        /// </summary>
        private void CreateTestSummaryResultsPages(WordDocument wordDocument, rCloudTestDTO test)
        {
            WSection section = AddSectionToWordDocument(wordDocument, PageOrientation.Portrait);

            // Add 'Test Results Summary' section title
            CreateTestResultsSummarySection(section, test);

            AddSpacerParagraph(section);

            // Add 'Environmental Conditions' section
            CreateEnvironmentalConditionsSection(section, test);

            AddSpacerParagraph(section);

            // Add 'COMBINED TEST DATA' section
            CreateCombinedDataSection(section, test);
        }

        /// <summary>
        /// Prompt/value rows for test type and the flow, ELA and time-averaging settings. When the
        /// base flag _testHasTestType is false, the type cell is left empty and TestTypeName is not
        /// called.
        /// </summary>
        private void CreateTestResultsSummarySection(WSection section, rCloudTestDTO test)
        {
            AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "TestResultsSummary", true));

            WTable table = AddTableToSection(section, TableStyle_NoBorderLines);

            List<float> columnWidths = new List<float> { 50.0f, 50.0f };
            WTableRow firstRow = AddFirstRowToTable(section, table, columnWidths);

            // Add 'Test Type' row
            AddPromptAndValueRow(firstRow, LocalizationManager.Translate(_cultureInfo, "TestType", true), _testHasTestType ? TestTypeName(test.TestType) : "");

            // Add 'Flow Reference Pressure' row
            CreateFlowReferencePressureRow(table.AddRow(), test);

            // Add 'ELA Reference Pressure' row
            CreateELAReferencePressureRow(table.AddRow(), test);

            // Add 'Time Averaging' row
            CreateTimeAveragingRow(table.AddRow(), test);

            AddSpacerParagraph(section);
        }

        /// <summary>
        /// Test-level combined data: intercept in the first row, slope appended by CreateSlopeRow,
        /// then the shared three-column results table fed with test-wide results and ATTMA
        /// uncertainties, and finally the notes.
        /// </summary>
        private void CreateCombinedDataSection(WSection section, rCloudTestDTO test)
        {
            AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "CombinedTestData", true));

            WTable table = AddTableToSection(section, TableStyle_NoBorderLines);

            List<float> columnWidths = new List<float> { 50.0f, 50.0f };
            WTableRow firstRow = AddFirstRowToTable(section, table, columnWidths);

            // Add 'Intercept' row
            CreateInterceptRow(firstRow, test.CalculatedInterceptResult, true, LocalizationManager.Translate(_cultureInfo, "InterceptCL", true));

            // Add 'Slope' row
            CreateSlopeRow(table, test.CalculatedSlopeResult, true);

            // Passing EnumTestPressurizationType.None makes the overload head the value column
            // with the neutral 'Results' text rather than a direction-specific one.
            CreateCombinedDataSection(section, test.TestType.FanFlowRefPressure,
                                                   test.TestType.FlowPerUnitAreaRefPressure,
                                                   test.TestType.EqlaRefPressure,
                                                   test.CorrectedFlowResult,
                                                   test.ATTMABlowerDoorTest.AirFlowUncertainty,
                                                   test.AirPermeabilityResult,
                                                   test.ATTMABlowerDoorTest.AirPermeabilityUncertainty,
                                                   test.EquivalentLeakageAreaResult,
                                                   test.ATTMABlowerDoorTest.EquivalentLeakageAreaUncertainty,
                                                   test.AchResult,
                                                   test.ATTMABlowerDoorTest.AirChangesUncertainty,
                                                   EnumTestPressurizationType.None);

            AddSpacerParagraph(section);

            AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "TestNotes", true));
            // Notes that are null, empty or whitespace only are replaced by the translated 'no
            // notes' text, so the notes heading is never left without a line under it.
            AddNormalTextParagraph(section, !string.IsNullOrWhiteSpace(test.Notes) ? test.Notes : LocalizationManager.Translate(_cultureInfo, "NoNotesEntered"));
        }

        /// <summary>
        /// Shared by the test-level summary and every data set. Reference pressures arrive in Pa
        /// and are shown in the unit set's pressure unit. The nullable results and uncertainties
        /// get no checks here and are passed straight to the cell builders.
        /// </summary>
        private void CreateCombinedDataSection(WSection section, double fanFlowRefPressure,
                                                                  double flowPerUnitRefPressure,
                                                                  double eqlaRefPressure,
                                                                  double? correctedFlowResult,
                                                                  double? airFlowUncertainty,
                                                                  double? airPermeabilityResult,
                                                                  double? airPermeabilityUncertainty,
                                                                  double? equivalentLeakageAreaResult,
                                                                  double? equivalentLeakageAreaUncertainty,
                                                                  double? achResult,
                                                                  double? airChangesUncertainty,
                                                                  EnumTestPressurizationType pressurizationType)
        {
            // Convert Fan Flow Reference Pressure to current display unit and build display string.
            double displayFanFlowRefPressure = Conversion.UnitConvert(fanFlowRefPressure, Units.Pa, _unitSet.PressureUnit.UnitEnum);
            // For example, a 50 Pa reference with a Pa pressure unit stays 50 and is then
            // formatted with _pressureFormat and the culture's number format, so decimal
            // separators follow the report culture.
            string displayFanFlowRefPressureString = displayFanFlowRefPressure.ToString(_pressureFormat, _cultureInfo.NumberFormat);

            // Convert Flow Per Unit Area Reference Pressure to current display unit and build display string.
            double displayFlowPerUnitAreaRefPressure = Conversion.UnitConvert(flowPerUnitRefPressure, Units.Pa, _unitSet.PressureUnit.UnitEnum);
            string displayFlowPerUnitAreaRefPressureString = displayFlowPerUnitAreaRefPressure.ToString(_pressureFormat, _cultureInfo.NumberFormat);

            // Convert ELA reference pressure to current display unit and build display string.
            double displayEqlaRefPressure = Conversion.UnitConvert(eqlaRefPressure, Units.Pa, _unitSet.PressureUnit.UnitEnum);
            string displayEqlaRefPressureString = displayEqlaRefPressure.ToString(_pressureFormat, _cultureInfo.NumberFormat);

            // Only Depressurize and Pressurize choose a direction heading; None and any other
            // value fall back to the neutral 'Results' heading.
            string text = "";
            if (pressurizationType == EnumTestPressurizationType.Depressurize)
            {
                text = LocalizationManager.Translate(_cultureInfo, "DepressurizeResults", true);
            }
            else if (pressurizationType == EnumTestPressurizationType.Pressurize)
            {
                text = LocalizationManager.Translate(_cultureInfo, "PressurizeResults", true);
            }
            else
            {
                text = LocalizationManager.Translate(_cultureInfo, "Results", true);
            }

            WTable table = AddTableToSection(section, TableStyle_NoBorderLines);

            // Three columns for prompt, value and uncertainty at 40/30/30. The header row leaves
            // cell 0 empty and labels cells 1 and 2.
            List<float> columnWidths = new List<float> { 40.0f, 30.0f, 30.0f };
            WTableRow firstRow = AddFirstRowToTable(section, table, columnWidths);
            AddParagraphToCell(firstRow.Cells[1], text, ParaStyle_BoldNormalText);
            AddParagraphToCell(firstRow.Cells[2], LocalizationManager.Translate(_cultureInfo, "Uncertainty", true), ParaStyle_BoldNormalText);
            // The outer header cells get the first and third border flags here. The loop at the
            // end adds the second flag across the whole header row and the fourth across the last
            // row.
            AddBorderToCell(firstRow.Cells[0], BorderStyle.Single, true, false, false, false);
            AddBorderToCell(firstRow.Cells[2], BorderStyle.Single, false, false, true, false);

            // Add 'Air Flow' combined data row
            CreateAirFlowCombinedDataRow(table.AddRow(), displayFanFlowRefPressureString, correctedFlowResult, airFlowUncertainty);

            // Add 'Air Permeability' combined data row
            CreateAirPermeabilityCombinedDataRow(table.AddRow(), displayFlowPerUnitAreaRefPressureString, airPermeabilityResult, airPermeabilityUncertainty);

            // Add 'Equivalent Leakage' combined data row
            CreateEquivalentLeakageCombinedDataRow(table.AddRow(), displayEqlaRefPressureString, equivalentLeakageAreaResult, equivalentLeakageAreaUncertainty);

            // Add 'Air Changes' combined data row
            WTableRow lastRow = table.AddRow();
            // The air changes row reuses the fan flow reference pressure string, because no
            // separate reference pressure is passed in for air changes.
            CreateAirChangesCombinedDataRow(lastRow, displayFanFlowRefPressureString, achResult, airChangesUncertainty);

            // Runs to 3 because this table always has three columns. lastRow is kept from the
            // AddRow call above so that the final row can receive its border after all rows exist.
            for (int i = 0; i < 3; i++)
            {
                AddBorderToCell(firstRow.Cells[i], BorderStyle.Single, false, true, false, false);
                AddBorderToCell(lastRow.Cells[i], BorderStyle.Single, false, false, false, true);
            }
        }

        /// <summary>
        /// The prompt is translated with two format arguments that both hold the same reference
        /// pressure string. It goes through the HTML-converting paragraph helper so that markup in
        /// the translated text is rendered.
        /// </summary>
        private void CreateAirFlowCombinedDataRow(WTableRow row, string correctedFlowRefPressureValue, double? correctedFlowResult, double? airFlowUncertainty)
        {
            // Add 'PROMPT' <TD> element with line of text
            AddParagraphToCellConvertHtml(row.Cells[0], LocalizationManager.Translate(_cultureInfo, "AirFlowAt50ATTMA", false, false, new string[] { correctedFlowRefPressureValue, correctedFlowRefPressureValue }), ParaStyle_BoldNormalText);

            // Add 'VALUE' <TD> element with line of text (Flow Units)
            CreateFlowUnitCell(row.Cells[1], correctedFlowResult);

            // Add 'UNCERTAINTY' <TD> element
            CreateUncertaintyCell(row.Cells[2], airFlowUncertainty);
        }

        /// <summary>
        /// Same layout as the air flow row: the flow-per-area reference pressure fills both format
        /// slots and the value is shown in flow-per-area units.
        /// </summary>
        private void CreateAirPermeabilityCombinedDataRow(WTableRow row, string flowPerAreaRefPressureValue, double? airPermeabilityResult, double? airPermeabilityUncertainty)
        {
            // Add 'PROMPT' <TD> element with line of text
            AddParagraphToCellConvertHtml(row.Cells[0], LocalizationManager.Translate(_cultureInfo, "AirPermeabilityAt50ATTMA", false, false, new string[] { flowPerAreaRefPressureValue, flowPerAreaRefPressureValue }), ParaStyle_BoldNormalText);

            // Add 'VALUE' <TD> element with line of text (aka Permeable Flow Units)
            CreateFlowPerAreaCell(row.Cells[1], airPermeabilityResult);

            // Add 'UNCERTAINTY' <TD> element
            CreateUncertaintyCell(row.Cells[2], airPermeabilityUncertainty);
        }

        /// <summary>
        /// Unlike the other rows, the leakage prompt takes a single format argument, the ELA
        /// reference pressure.
        /// </summary>
        private void CreateEquivalentLeakageCombinedDataRow(WTableRow row, string eqlaRefPressureValue, double? equivalentLeakageAreaResult, double? equivalentLeakageAreaUncertainty)
        {
            // Add 'PROMPT' <TD> element with line of text
            AddParagraphToCellConvertHtml(row.Cells[0], LocalizationManager.Translate(_cultureInfo, "EquivalentLeakageArea", false, false, new string[] { eqlaRefPressureValue }), ParaStyle_BoldNormalText);

            // Add 'VALUE' <TD> element with line of text (aka Leakage Area Units)
            CreateSquareLeakageCell(row.Cells[1], equivalentLeakageAreaResult);

            // Add 'UNCERTAINTY' <TD> element
            CreateUncertaintyCell(row.Cells[2], equivalentLeakageAreaUncertainty);
        }

        /// <summary>
        /// The pressure string fills both format slots, as in the air flow row.
        /// </summary>
        private void CreateAirChangesCombinedDataRow(WTableRow row, string correctedFlowRefPressureValue, double? achResult, double? airChangesUncertainty)
        {
            // Add 'PROMPT' <TD> element with line of text
            AddParagraphToCellConvertHtml(row.Cells[0], LocalizationManager.Translate(_cultureInfo, "AirChangesAt50", false, false, new string[] { correctedFlowRefPressureValue, correctedFlowRefPressureValue }), ParaStyle_BoldNormalText);

            // Add 'VALUE' <TD> element with line of text (aka Air Change Units)
            CreateAirChangeCell(row.Cells[1], achResult);

            // Add 'UNCERTAINTY' <TD> element
            CreateUncertaintyCell(row.Cells[2], airChangesUncertainty);
        }

        /// <summary>
        /// Opens its own section so the detailed results start apart from the summary content, then
        /// passes that section to the inherited CreateTestResultsTable.
        /// </summary>
        private void CreateTestResultsPages(WordDocument wordDocument, rCloudTestDTO test)
        {
            WSection section = AddSectionToWordDocument(wordDocument, PageOrientation.Portrait);

            // Add 'TEST RESULTS' title
            AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "TestResults", true));
            AddSmallSpacerParagraph(section);

            // Add 'Test Results' table
            CreateTestResultsTable(section, test, true);
        }

        private void CreateRemainingPages(WordDocument wordDocument, rCloudTestDTO test)
        {
            // The flow equation parameters for the test's FlowEPFan go into a final section of
            // their own, ahead of any photos.
            WSection section = AddSectionToWordDocument(wordDocument, PageOrientation.Portrait);

            // Add 'FlowEPFan' table
            CreateFlowEquationParametersSection(section, test.FlowEPFan, test);
        }

        /// <summary>
        /// Writes one data set in this order: heading, settings table, the set's combined results,
        /// the before baseline, the pressure-target tables, the after baseline and a results
        /// summary table. TestSetNumber is zero-based, so set 0 is headed with number 1.
        /// </summary>
        protected override void CreateTestSetResults(WSection section, rCloudTestDTO test, rCloudTestDataSetDTO testDataSet)
        {
            // Add 'TEST DATASET #' heading
            AddSubSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "TestDataSet") + " " + (testDataSet.TestSetNumber + 1).ToString());

            // Add pressure direction, gauge location, test method and baseline rows
            WTable table = AddTableToSection(section, TableStyle_NoBorderLines);

            List<float> columnWidths = new List<float> { 50.0f, 50.0f };
            // 50/50 prompt/value table. CreateAverageBaselinesForDataSet is given the table itself
            // rather than a prepared row, unlike the three row builders before it.
            WTableRow firstRow = AddFirstRowToTable(section, table, columnWidths);
            CreatePressureDirectionRow(firstRow, testDataSet);
            CreateGaugeLocationRow(table.AddRow(), testDataSet);
            CreateAttmaTestMethodRow(table.AddRow(), test);
            CreateAverageBaselinesForDataSet(table, test, testDataSet);

            AddSmallSpacerParagraph(section);

            // Add 'COMBINED TEST DATA' section
            CreateCombinedDataSection(section, test.TestType.FanFlowRefPressure,
                                               test.TestType.FlowPerUnitAreaRefPressure,
                                               test.TestType.EqlaRefPressure,
                                               testDataSet.AirFlow,
                                               testDataSet.AirFlowUncert,
                                               testDataSet.AirPermeability,
                                               testDataSet.AirPermeabilityUncert,
                                               testDataSet.EquivalentLeakageArea,
                                               testDataSet.EquivalentLeakageAreaUncert,
                                               testDataSet.AirChanges,
                                               testDataSet.AirChangesUncert,
                                               testDataSet.TestDirection);

            AddSmallSpacerParagraph(section);

            // Add baseline data before
            if (test.BaselineTargets.Any(b => b.TestSetIndex == testDataSet.TestSetNumber && b.IsBaselineBefore))
            {
                // Only the first matching before-baseline is shown, even if several share the set
                // index and flag. The Any check above guarantees that the result is not null.
                rCloudBaselineTargetDTO baseline = test.BaselineTargets.FirstOrDefault(b => b.TestSetIndex == testDataSet.TestSetNumber && b.IsBaselineBefore);
                CreateBaseLineDataRow(section, baseline, true, true);
            }

            // Add test results
            if (test.PressureTargets != null)
            {
                // startIndex walks through the sorted targets in chunks, and each pass draws one
                // table holding at most CalculateMaxTestResultsColumns(count) targets.
                int startIndex = 0;
                // Targets are limited to this data set and ordered by TargetPa, so the columns run
                // from the lowest target pressure upward across the chunked tables.
                List<rCloudPressureTargetDTO> pressureTargets = test.PressureTargets.Where(p => p.TestSetIndex == testDataSet.TestSetNumber).OrderBy(p => p.TargetPa).ToList();
                // The before and after baselines of this set are both passed on, because the table
                // subtracts their combined average from each building pressure.
                List<rCloudBaselineTargetDTO> baselineTargets = test.BaselineTargets.Where(b => b.TestSetIndex == testDataSet.TestSetNumber).ToList();

                // With no targets for this set the loop body never runs and no results table is
                // drawn.
                while (startIndex < pressureTargets.Count())
                {
                    CreateTestSetResultsTable(section, test, testDataSet, startIndex, pressureTargets, baselineTargets);
                    // For example, with 7 targets and a limit of 4, the loop draws targets 0–3,
                    // then 4–6, and stops once startIndex reaches 8. The loop only advances when
                    // the limit is positive.
                    startIndex += CalculateMaxTestResultsColumns(pressureTargets.Count());
                    AddSmallSpacerParagraph(section);
                }
            }

            // Add baseline data after
            if (test.BaselineTargets.Any(b => b.TestSetIndex == testDataSet.TestSetNumber && b.IsBaselineAfter))
            {
                // As with the before baseline, only the first matching after-baseline is written.
                rCloudBaselineTargetDTO baseline = test.BaselineTargets.FirstOrDefault(b => b.TestSetIndex == testDataSet.TestSetNumber && b.IsBaselineAfter);
                CreateBaseLineDataRow(section, baseline, false, true);
            }

            AddSmallSpacerParagraph(section);

            // Add test data set results information
            CreateTestDataSetResultsTable(section, testDataSet);
        }

        /// <summary>
        /// Defaults to Method A: only ATDMethodB and ATDMethodC change the text, so any other enum
        /// value is reported as Method A.
        /// </summary>
        private void CreateAttmaTestMethodRow(WTableRow row, rCloudTestDTO test)
        {
            string method = LocalizationManager.Translate(_cultureInfo, "MethodA");
            if (test.ATTMABlowerDoorTest.ATTMATestMethod == EnumATTMATestMethod.ATDMethodB)
            {
                method = LocalizationManager.Translate(_cultureInfo, "MethodB");
            }
            else if (test.ATTMABlowerDoorTest.ATTMATestMethod == EnumATTMATestMethod.ATDMethodC)
            {
                method = LocalizationManager.Translate(_cultureInfo, "MethodC");
            }

            AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "Bldg_TestMethod"), method);
        }

        /// <summary>
        /// Draws one chunk of targets as a table whose column 0 holds the row labels and whose
        /// remaining columns hold one target each. The rows are building pressure, induced
        /// pressure, one row per fan range, total, intermediate and corrected flow, and error.
        /// </summary>
        private void CreateTestSetResultsTable(WSection section, rCloudTestDTO test, rCloudTestDataSetDTO testDataSet, int startIndex, List<rCloudPressureTargetDTO> pressureTargets, List<rCloudBaselineTargetDTO> baselineTargets)
        {
            float firstColumnWidth = 50.0f;
            // Multi-point tests get a 35 label column instead of 50, which leaves 65 of the 100
            // width for the value columns.
            if (test.IsMultiPointTest)
            {
                firstColumnWidth = 35.0f;
            }

            // endIndex is inclusive and is clamped to the last target. For example, with 7
            // targets, a limit of 4 and startIndex 4, 4 + 4 − 1 = 7 is clamped to 6, so this table
            // shows three value columns.
            int endIndex = startIndex + CalculateMaxTestResultsColumns(pressureTargets.Count()) - 1;
            if (endIndex >= pressureTargets.Count)
            {
                endIndex = pressureTargets.Count - 1;
            }

            WTable table = AddTableToSection(section, TableStyle_NoBorderLines);

            // Equal widths are computed for the value columns first, for example three columns
            // sharing 65 on a multi-point test, and the label width is then inserted at position
            // 0.
            List<float> columnWidths = CreateEqualColumnWidths((endIndex - startIndex) + 1, (100.0f - firstColumnWidth));
            columnWidths.Insert(0, firstColumnWidth);

            WTableRow firstRow = AddFirstRowToTable(section, table, columnWidths);
            AddParagraphToCell(firstRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "BuildingPressureUnits", false, false, new string[] { _unitSet.PressureUnit.Display }), ParaStyle_NormalText);
            AddBorderToCell(firstRow.Cells[0], BorderStyle.Single, true, false, false, false);

            // A single baseline average for the whole data set is subtracted from every building
            // pressure in this chunk.
            double avgBaseline = CalculateBeforeAndAfterBaselineAverage(baselineTargets);

            WTableRow pressureInducedRow = table.AddRow();
            AddParagraphToCell(pressureInducedRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "InducedPressureUnits", false, false, new string[] { _unitSet.PressureUnit.Display }), ParaStyle_NormalText);

            // Range names come from a comma-separated string. Empty entries are dropped, but
            // entries are not trimmed. The list is reversed, so "A,B,C" produces rows in the order
            // C, B, A.
            List<string> fanRanges = test.FanRanges.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            fanRanges.Reverse();

            // Removes the literal prefix and its trailing space from the model name. If the name
            // contains the word without that exact prefix followed by a space, Replace leaves it
            // unchanged.
            string fanModel = (test.FanModel.Contains("Selsato") ? test.FanModel.Replace("Selsato ", "") : test.FanModel);

            // Maps each range name to its row so that the column loop can fill the matching row.
            // Dictionary.Add throws on a duplicate key, so a range listed twice ends the build,
            // and CreatePDFReport then returns the exception report.
            Dictionary<string, WTableRow> fanRangeRows = new Dictionary<string, WTableRow>();
            for (int i = 0; i < fanRanges.Count(); i++)
            {
                WTableRow row = table.AddRow();
                AddParagraphToCell(row.Cells[0], LocalizationManager.Translate(_cultureInfo, "FanPressureByModelRangeUnits", false, false, new string[] { fanModel, fanRanges[i], _unitSet.PressureUnit.Display }), ParaStyle_NormalText);
                fanRangeRows.Add(fanRanges[i], row);
            }

            WTableRow totalFlowRow = table.AddRow();
            AddParagraphToCellConvertHtml(totalFlowRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "TotalFlowATTMA") + " (" + _unitSet.FlowUnit.Display + ")", ParaStyle_NormalText);

            WTableRow intermediateFlowRow = table.AddRow();
            AddParagraphToCellConvertHtml(intermediateFlowRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "IntermediateFlowATTMA") + " (" + _unitSet.FlowUnit.Display + ")", ParaStyle_NormalText);

            WTableRow correctedFlowRow = table.AddRow();
            AddParagraphToCellConvertHtml(correctedFlowRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "CorrectedFlowRateATTMA") + " (" + _unitSet.FlowUnit.Display + ")", ParaStyle_NormalText);

            WTableRow errorRow = table.AddRow();
            AddParagraphToCell(errorRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "Error"), ParaStyle_NormalText);
            // The header label cell gets the second flag in addition to the first flag set
            // earlier, and the error label cell gets the first and fourth.
            AddBorderToCell(firstRow.Cells[0], BorderStyle.Single, true, true, false, false);
            AddBorderToCell(errorRow.Cells[0], BorderStyle.Single, true, false, false, true);

            // Value columns start at 1 because column 0 holds the labels, so cellIndex always
            // equals i − startIndex + 1.
            int cellIndex = 1;
            for (int i = startIndex; i <= endIndex; i++)
            {
                // Display Average Building Pressure                
                double displayAvgPressureA = Conversion.UnitConvert(pressureTargets[i].AvgPrA, Units.Pa, _unitSet.PressureUnit.UnitEnum);
                AddParagraphToCell(firstRow.Cells[cellIndex], displayAvgPressureA.ToString(_averagePressureFormat, _cultureInfo.NumberFormat), ParaStyle_NormalText);
                AddBorderToCell(firstRow.Cells[cellIndex], BorderStyle.Single, false, true, false, false);

                // Induced pressure is AvgPrA minus the set's baseline average, and the subtraction
                // happens before unit conversion. For example, 52 Pa with a 2 Pa baseline gives 50
                // in a Pa unit set.
                double displayPressureInducedBy = Conversion.UnitConvert(pressureTargets[i].AvgPrA - avgBaseline, Units.Pa, _unitSet.PressureUnit.UnitEnum);
                AddParagraphToCell(pressureInducedRow.Cells[cellIndex], displayPressureInducedBy.ToString(_averagePressureFormat, _cultureInfo.NumberFormat), ParaStyle_NormalText);

                // Every range row gets a cell in each column. The row whose name exactly equals
                // this target's Range shows AvgPrB, and the other range rows get an empty
                // paragraph.
                foreach (string range in fanRangeRows.Keys)
                {
                    if (pressureTargets[i].Range == range)
                    {
                        double displayAvgPressureB = Conversion.UnitConvert(pressureTargets[i].AvgPrB, Units.Pa, _unitSet.PressureUnit.UnitEnum);
                        AddParagraphToCell(fanRangeRows[range].Cells[cellIndex], displayAvgPressureB.ToString(_averagePressureFormat, _cultureInfo.NumberFormat), ParaStyle_NormalText);
                    }
                    else
                    {
                        AddParagraphToCell(fanRangeRows[range].Cells[cellIndex], "", ParaStyle_NormalText);
                    }

                    // On the chunk's final column the range cells get the third border flag, as
                    // the other rows do further down.
                    if (i == endIndex)
                    {
                        AddBorderToCell(fanRangeRows[range].Cells[cellIndex], BorderStyle.Single, false, false, true, false);
                    }
                }

                // Display total flow
                double displayTotalFlow = Conversion.UnitConvert(pressureTargets[i].AvgFlow, Units.cfm50, _unitSet.FlowUnit.UnitEnum);
                // Flows are stored in cfm50 units and converted to the unit set's flow unit.
                // Total, intermediate and corrected flow all follow this same path and use
                // _flowFormat.
                AddParagraphToCell(totalFlowRow.Cells[cellIndex], displayTotalFlow.ToString(_flowFormat, _cultureInfo.NumberFormat), ParaStyle_NormalText);

                // Display intermediate flow
                double displayIntermediateFlow = Conversion.UnitConvert(pressureTargets[i].IntermediateFlow, Units.cfm50, _unitSet.FlowUnit.UnitEnum);
                AddParagraphToCell(intermediateFlowRow.Cells[cellIndex], displayIntermediateFlow.ToString(_flowFormat, _cultureInfo.NumberFormat), ParaStyle_NormalText);

                // Display corrected flow
                double displayCorrectedFlow = Conversion.UnitConvert(pressureTargets[i].CorrectedFlow, Units.cfm50, _unitSet.FlowUnit.UnitEnum);
                AddParagraphToCell(correctedFlowRow.Cells[cellIndex], displayCorrectedFlow.ToString(_flowFormat, _cultureInfo.NumberFormat), ParaStyle_NormalText);

                // Display error
                string error = LocalizationManager.Translate(_cultureInfo, "Unknown", true);
                // A missing Error shows the translated 'Unknown'. Otherwise the value is rounded
                // to one decimal and followed by a percent sign, so 3.27 becomes "3.3%".
                if (pressureTargets[i].Error.HasValue)
                {
                    error = Math.Round((double)pressureTargets[i].Error, 1).ToString("F1", _cultureInfo.NumberFormat) + "%";
                }
                AddParagraphToCell(errorRow.Cells[cellIndex], error, ParaStyle_NormalText);
                // Every error cell gets the fourth border flag, matching the label cell of the
                // same row.
                AddBorderToCell(errorRow.Cells[cellIndex], BorderStyle.Single, false, false, false, true);

                // Runs once per table, on its last column, so each chunked table gets the third
                // border flag on its own rightmost cells.
                if (i == endIndex)
                {
                    AddBorderToCell(firstRow.Cells[cellIndex], BorderStyle.Single, false, false, true, false);
                    AddBorderToCell(pressureInducedRow.Cells[cellIndex], BorderStyle.Single, false, false, true, false);
                    AddBorderToCell(totalFlowRow.Cells[cellIndex], BorderStyle.Single, false, false, true, false);
                    AddBorderToCell(intermediateFlowRow.Cells[cellIndex], BorderStyle.Single, false, false, true, false);
                    AddBorderToCell(correctedFlowRow.Cells[cellIndex], BorderStyle.Single, false, false, true, false);
                    AddBorderToCell(errorRow.Cells[cellIndex], BorderStyle.Single, false, false, true, false);
                }

                cellIndex++;
            }
        }
    }
}

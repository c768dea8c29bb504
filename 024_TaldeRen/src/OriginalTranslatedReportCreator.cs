/*
 * Builds a translated PDF report for one test by filling a Syncfusion DocIO Word document and
 * converting it to a stream. The document is built in order: a first-page section, a test-results
 * section, a notes and flow-equation section, then photos when requested. Helpers and fields such
 * as _cultureInfo, _unitSet, the number formats and the table styles come from
 * BaseTranslatedReportCreator. CreateTestSetResults overrides a base hook and lays out each test
 * set's pressure targets across one or more tables, each with at most
 * CalculateMaxTestResultsColumns target columns. Any exception during building produces an
 * exception-report PDF instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CommonCalcApp;
using RalraRio.DTO;
using PrilaVel;
using PrivoMex;
using Syncfusion.DocIO.DLS;

namespace TaldeRen
{
    /// <summary>
    /// Supplies the page layout for this report type and reuses the base class's table, paragraph,
    /// border and conversion helpers.
    /// </summary>
    public class OriginalTranslatedReportCreator : BaseTranslatedReportCreator
    {
        #region Constructor
        /// <summary>
        /// Passes its own name to the base constructor together with the unit set, culture, map
        /// provider, logger and output format.
        /// </summary>
        public OriginalTranslatedReportCreator(UnitSet unitSet, CultureInfo cultureInfo, MapImageProvider provider, IDebugLogger debugLogger, FormatFor formatFor)
            : base(unitSet, cultureInfo, provider, debugLogger, "OriginalTranslatedReportCreator", formatFor)
        {
        }
        #endregion

        /// <summary>
        /// Never lets an exception escape: the result is either the finished report or an exception
        /// report. localPhotoUris is handed to the photo section unchanged, even when it is null.
        /// </summary>
        public override MemoryStream CreatePDFReport(rCloudTestDTO test, bool includePhotos, bool downloadPhotos, IEnumerable<string> localPhotoUris = null)
        {
            MemoryStream retVal = null;
            try
            {
                // Each Create call appends a new section to the document, so changing the order of
                // these calls changes the page order of the report.
                var wordDocument = CreateWordDocumentWithStyles();
                CreateFirstPage(wordDocument, test);
                CreateTestResultsPages(wordDocument, test);
                CreateRemainingPages(wordDocument, test);

                if (includePhotos)
                {
                    CreatePhotosSection(wordDocument, test, downloadPhotos, localPhotoUris);
                }

                retVal = ConvertWordDocumentToMemoryStream(wordDocument, QATitle, TestTypeName(test.TestType), TechnicianName(test.Technician));
            }
            catch (Exception exception)//It is possible that any exception is thrown here so gotta catch-em-all
            {
                // Uses null-conditional access so a test with no TestType or Technician cannot
                // throw a second time inside the catch block.
                retVal = CreateExceptionReportPDF(exception, QATitle, test.TestType?.Name, test.Technician?.FullName, "CreatePDFReport");
            }

            return retVal;
        }

        private void CreateFirstPage(WordDocument wordDocument, rCloudTestDTO test)
        {
            // Adds the title and test-type headers, the compliance row and the information,
            // equipment and condition blocks, then the header and page-number footer.
            var section = AddSectionToWordDocument(wordDocument);
            AddDocumentHeaderParagraphToSection(section, QATitle);
            AddDocumentHeaderParagraphToSection(section, TestTypeName(test.TestType), true);
            CreateTestComplianceRow(section, test);
            CreateTestInformationSection(section, test);
            CreateBuildingInformationSection(section, test);
            CreateGPSMapSection(section, test);
            CreateTestEquipmentSection(section, test, false);
            CreateEnvironmentalConditionsSection(section, test);
            CreateTestDimensionsSection(section, test);
            AddSelsatoHeader(section);
            AddPageNumberFooter(section);
        }

        private void CreateTestResultsPages(WordDocument wordDocument, rCloudTestDTO test)
        {
            var section = AddSectionToWordDocument(wordDocument);
            CreateTestResultsSummarySection(section, test);
            CreateTestResultsSection(section, test);
        }

        private void CreateTestResultsSummarySection(WSection section, rCloudTestDTO test)
        {
            // Builds a two-column prompt/value table, with each column at width 50.
            AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "TestResultsSummary"));

            var summaryTable = AddTableToSection(section, TableStyle_NoBorderLines);
            var columnsWidths = new List<float>() { 50, 50 };
            var summaryRow = AddFirstRowToTable(section, summaryTable, columnsWidths);
            // When _testHasTestType is false, the value cell is left empty instead of showing a
            // name.
            AddPromptAndValueRow(summaryRow, LocalizationManager.Translate(_cultureInfo, "TestType"), (_testHasTestType ? TestTypeName(test.TestType) : ""));

            CreateAccuracyLevelRow(summaryTable, test);
            // These two helpers are given a freshly added row, while the other row helpers receive
            // the whole table.
            CreateFlowReferencePressureRow(summaryTable.AddRow(), test);
            CreateTimeAveragingRow(summaryTable.AddRow(), test);
            CreateInducedPressureRow(summaryTable, test);
            CreateNominalFlowRow(summaryTable, test);
            CreateCorrectedFlowRow(summaryTable, test);
            CreateAdjustedFlowRow(summaryTable, test);
            CreateACHRow(summaryTable, test);
            CreateAdjustmentFactorRow(summaryTable, test);
            CreatePercentUncertaintyRow(summaryTable, test);
            CreateStandardDeviationRow(summaryTable, test);
            CreateCorrelationRow(summaryTable, test);
            // The intercept and slope rows get the calculated result together with the multi-point
            // flag.
            CreateInterceptRow(summaryTable, test.CalculatedInterceptResult, test.IsMultiPointTest, LocalizationManager.Translate(_cultureInfo, "Intercept"));
            CreateSlopeRow(summaryTable, test.CalculatedSlopeResult, test.IsMultiPointTest);

            AddSpacerParagraph(section);
        }

        private void CreateTestResultsSection(WSection section, rCloudTestDTO test)
        {
            AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "TestResults"));
            AddSmallSpacerParagraph(section);

            CreateTestResultsTable(section, test);
        }

        private void CreateRemainingPages(WordDocument wordDocument, rCloudTestDTO test)
        {
            var section = AddSectionToWordDocument(wordDocument);
            AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "TestNotes"));
            // If Notes is null, empty or whitespace, a translated placeholder text is shown
            // instead.
            AddNormalTextParagraph(section, string.IsNullOrWhiteSpace(test.Notes) ? LocalizationManager.Translate(_cultureInfo, "NoNotesEntered", false, false) : test.Notes);
            AddSpacerParagraph(section);
            // Ends the section with the flow-equation parameters for test.FlowEPFan.
            CreateFlowEquationParametersSection(section, test.FlowEPFan, test);
        }

        /// <summary>
        /// Writes one test set: a header showing the set number plus one, the pressure direction
        /// and gauge location rows, the before-baseline data, the pressure-target tables, then the
        /// after-baseline data.
        /// </summary>
        protected override void CreateTestSetResults(WSection section, rCloudTestDTO test, rCloudTestDataSetDTO testDataSet)
        {
            //TestSets are numbered from 0 so adding 1.
            AddSubSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "TestDataSet", false, false) + " " + (testDataSet.TestSetNumber + 1));

            var mainTable = AddTableToSection(section, TableStyle_NoBorderLines);
            var columnsWidths = new List<float>() { 50, 50 };
            var firstRow = AddFirstRowToTable(section, mainTable, columnsWidths);
            CreatePressureDirectionRow(firstRow, testDataSet);
            CreateGaugeLocationRow(mainTable.AddRow(), testDataSet);
            AddSmallSpacerParagraph(section);

            // When several baselines match, only the first one found is printed.
            if (test.BaselineTargets.Any(b => b.TestSetIndex == testDataSet.TestSetNumber && b.IsBaselineBefore))
            {
                var beforeBaselineTarget = test.BaselineTargets.FirstOrDefault(b => b.TestSetIndex == testDataSet.TestSetNumber && b.IsBaselineBefore);
                CreateBaseLineDataRow(section, beforeBaselineTarget, true);
            }

            // When PressureTargets is null, the set gets no result tables, but its baselines are
            // still written.
            if (test.PressureTargets != null)
            {
                //see if we have to split this up into groups
                var startPressureTargetIndex = 0;

                // Only the targets of this test set are kept, sorted by ascending TargetPa so the
                // columns run from the lowest pressure to the highest.
                var testPressureTargets = test.PressureTargets
                        .Where(p => p.TestSetIndex == testDataSet.TestSetNumber)
                        .OrderBy(p => p.TargetPa)
                        .ToList();

                //If there are more results than fit in one table then this while loop builds several tables
                while (startPressureTargetIndex < testPressureTargets.Count())
                {
                    CreateTestSetResultsTable(section, test, startPressureTargetIndex, testPressureTargets);
                    // Moves the start by a full table width. For example, with 12 targets and a
                    // maximum of 5 columns, the tables begin at indexes 0, 5 and 10.
                    startPressureTargetIndex += CalculateMaxTestResultsColumns(testPressureTargets.Count());
                    //Don't leave page (or table) break off the table & blank page looks weird
                    AddSmallSpacerParagraph(section);
                }
            }

            AddSmallSpacerParagraph(section);

            if (test.BaselineTargets.Any(b => b.TestSetIndex == testDataSet.TestSetNumber && b.IsBaselineAfter))
            {
                var afterBaselineTarget = test.BaselineTargets.FirstOrDefault(b => b.TestSetIndex == testDataSet.TestSetNumber && b.IsBaselineAfter);
                CreateBaseLineDataRow(section, afterBaselineTarget, false);
            }
        }

        /// <summary>
        /// Builds one table for the targets from startIndex to endIndex. It has a measured-pressure
        /// row, one fan-pressure row for each fan range and a flow row, with a label column
        /// followed by one column for each target.
        /// </summary>
        private void CreateTestSetResultsTable(WSection section, rCloudTestDTO test, int startIndex, List<rCloudPressureTargetDTO> pressureTargets)
        {
            var maxHeaderColumnsWidth = 50f;
            // Multi-point tests use a narrower label column, 35 instead of 50, which leaves more
            // width for the target columns.
            if (test.IsMultiPointTest)
            {
                maxHeaderColumnsWidth = 35f;
            }

            // The last table may be partial. With 12 targets, a start of 10 and a maximum of 5,
            // endIndex would be 14, so it is clamped to 11 and the table gets 2 target columns.
            var endIndex = startIndex + CalculateMaxTestResultsColumns(pressureTargets.Count()) - 1;
            if (endIndex >= pressureTargets.Count())
            {
                endIndex = pressureTargets.Count() - 1;
            }

            // Create table with current number of target results (endIndex - startIndex + 1) to display .
            var finalTable = AddTableToSection(section, TableStyle_NoBorderLines);

            // Adding static columns (pressure units, flow units, fan range) .
            var columnsWidths = CreateEqualColumnWidths(endIndex - startIndex + 1, 100 - maxHeaderColumnsWidth);
            // The label column goes first. The target columns share the remaining 100 minus the
            // label width.
            columnsWidths.Insert(0, maxHeaderColumnsWidth);
            var avgPressureRow = AddFirstRowToTable(section, finalTable, columnsWidths);
            AddParagraphToCell(avgPressureRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "MeasuredPressureUnits", false, false, _unitSet.PressureUnit.Display), ParaStyle_NormalText);
            AddBorderToCell(avgPressureRow.Cells[0], BorderStyle.Single, true, false, false);

            // FanRanges is a comma-separated list. Empty entries are dropped and the order is
            // reversed before one row is created for each range.
            var fanRange = test.FanRanges.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            fanRange.Reverse();
            // Removes the "Selsato " prefix from the model name so the row label stays short.
            var fanModel = test.FanModel.Contains("Selsato") ? test.FanModel.Replace("Selsato ", "") : test.FanModel;
            // Keyed by range name so that each target's fan pressure can be placed in its own
            // range row. A range listed twice makes Add throw, and CreatePDFReport then catches
            // it.
            var pressureFanRangeRows = new Dictionary<string, WTableRow>();
            for (var i = 0; i < fanRange.Count(); i++)
            {
                var pressureFanRow = finalTable.AddRow();
                AddParagraphToCell(pressureFanRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "FanPressureByModelRangeUnits", false, false, fanModel, fanRange[i], _unitSet.PressureUnit.Display), ParaStyle_NormalText);
                pressureFanRangeRows.Add(fanRange[i], pressureFanRow);
            }
            var avgFlowRow = finalTable.AddRow();
            AddParagraphToCell(avgFlowRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "FlowUnits", false, false, _unitSet.FlowUnit.Display), ParaStyle_NormalText);
            AddBorderToCell(avgPressureRow.Cells[0], BorderStyle.Single, true, true);
            AddBorderToCell(avgFlowRow.Cells[0], BorderStyle.Single, true, false, false, true);

            // cellPointer is the table column for target i. Column 0 holds the labels, so
            // startIndex maps to column 1.
            var cellPointer = 1; //Skip first column as it is for the pressure units.
            for (var i = startIndex; i <= endIndex; i++)
            {
                //measured pressure values
                var avgPr = Conversion.UnitConvert(pressureTargets[i].AvgPrA, Units.Pa, _unitSet.PressureUnit.UnitEnum);
                // AvgPrA is stored in Pa and is converted to the selected pressure unit before it
                // is formatted with the report culture.
                AddParagraphToCell(avgPressureRow.Cells[cellPointer], avgPr.ToString(_averagePressureFormat, _cultureInfo.NumberFormat), ParaStyle_NormalText);
                AddBorderToCell(avgPressureRow.Cells[cellPointer], BorderStyle.Single, false, true, false);

                // add column values
                foreach (var key in pressureFanRangeRows.Keys)
                {
                    // A target's fan pressure AvgPrB appears only in the row matching its Range.
                    // Every other range row gets a single space, so each cell still receives a
                    // paragraph.
                    if (pressureTargets[i].Range == key)
                    {
                        var avgFanPresure = Conversion.UnitConvert(pressureTargets[i].AvgPrB, Units.Pa, _unitSet.PressureUnit.UnitEnum);
                        AddParagraphToCell(pressureFanRangeRows[key].Cells[cellPointer], avgFanPresure.ToString(_averagePressureFormat, _cultureInfo.NumberFormat), ParaStyle_NormalText);
                    }
                    else
                    {
                        AddParagraphToCell(pressureFanRangeRows[key].Cells[cellPointer], " ", ParaStyle_NormalText);
                    }
                    if (i == endIndex)
                    {
                        // Only the last target column gets this extra border on each fan-range
                        // row.
                        AddBorderToCell(pressureFanRangeRows[key].Cells[cellPointer], BorderStyle.Single, false, false, true);
                    }
                }

                // Stored flow is in CFM and is converted to the chosen flow unit.
                var avgFlow = Conversion.UnitConvert(pressureTargets[i].AvgFlow, Units.CFM, _unitSet.FlowUnit.UnitEnum);
                // Formats the converted flow with the flow format and the culture's number format.
                AddParagraphToCell(avgFlowRow.Cells[cellPointer], avgFlow.ToString(_flowFormat, _cultureInfo.NumberFormat), ParaStyle_NormalText);
                AddBorderToCell(avgFlowRow.Cells[cellPointer], BorderStyle.Single, false, false, false, true);
                if (i == endIndex)
                {
                    // The closing border is applied only to the final column of the pressure and
                    // flow rows.
                    AddBorderToCell(avgPressureRow.Cells[cellPointer], BorderStyle.Single, false, false, true);
                    AddBorderToCell(avgFlowRow.Cells[cellPointer], BorderStyle.Single, false, false, true);
                }
                cellPointer++;
            }
        }
    }
}

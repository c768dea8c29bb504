/*
 * Builds a translated exhaust fan test report as a Syncfusion DocIO Word document and returns it
 * as a PDF in a MemoryStream. CreatePDFReport drives the work: a first page with titles, a
 * pass/fail compliance table, test, building and map sections; then one section holding a results
 * summary and one detail table per data set; then a notes section and, optionally, photos. Data
 * sets are ordered by TestSetNumber in both the compliance table and the detail tables, so the nth
 * compliance row matches the nth detail table. Flows are stored in CFM: the compliance rows print
 * them unconverted, while the detail tables convert them to the unit set's flow unit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using RalraRio.DTO;
using RalraRio.Enums;
using PrivoMex;
using System.Linq;
using Syncfusion.DocIO.DLS;
using Syncfusion.Drawing;
using PrilaVel;
using CommonCalcApp;


namespace TaldeRen
{
    public class ExhaustFanTranslatedReportCreator : BaseTranslatedReportCreator
    {
        /// <summary>
        /// Passes the creator's name string to the base constructor along with the unit set,
        /// culture, map provider, logger and output format, and sets nothing of its own.
        /// </summary>
        public ExhaustFanTranslatedReportCreator(UnitSet unitSet, CultureInfo cultureInfo, MapImageProvider provider,
            IDebugLogger debugLogger, FormatFor formatFor)
            : base(unitSet, cultureInfo, provider, debugLogger, "ExhaustFanTranslatedReportCreator", formatFor)
        {
            // nothing else to do...
        }

        /// <summary>
        /// Sections are added to the document in call order, so the order of the calls below is the
        /// page order of the report. A test with no exhaust fan data sets gets a one-section error
        /// page instead of results. Any exception thrown while building or converting replaces the
        /// whole report with an exception report.
        /// </summary>
        public override MemoryStream CreatePDFReport(rCloudTestDTO test, bool includePhotos,
            bool downloadPhotos, IEnumerable<string> localPhotoUris = null)
        {
            MemoryStream memoryStream = null;
            try
            {
                WordDocument document = CreateWordDocumentWithStyles();

                if (test != null && test.ExhaustFanTestDataSets != null && test.ExhaustFanTestDataSets.Length > 0)
                {
                    CreateFirstPage(document, test);
                    // One section is shared by the summary and the detail tables, so the detail
                    // tables follow the summary within the same section.
                    WSection subSection = AddSectionToWordDocument(document);
                    CreateTestSummaryResultsPages(subSection, test);
                    CreateTestResultsPages(subSection, test);
                    CreateRemainingPages(document, test);

                    if (includePhotos)
                    {
                        CreatePhotosSection(document, test, downloadPhotos, localPhotoUris);
                    }
                }
                else
                {
                    // Error path, taken when the test is null or has no exhaust fan data sets.
                    WSection subSection = AddSectionToWordDocument(document);                           
                    AddSectionHeaderParagraph(subSection, LocalizationManager.Translate(_cultureInfo, "Error", false, false));
                    AddBoldNormalTextParagraph(subSection, LocalizationManager.Translate(_cultureInfo, "ProblemWithTestData", false, false));
                }

                // The document is converted to a stream only after every section is added. The
                // title, test type name and technician name are passed along with it.
                memoryStream = ConvertWordDocumentToMemoryStream(document, QATitle, TestTypeName(test.TestType),
                    TechnicianName(test.Technician));
            }

            catch (Exception ex)
            {
                // The null-conditional accesses let this fallback run even when the test, its type
                // or its technician is null.
                memoryStream = CreateExceptionReportPDF(ex, QATitle, test?.TestType?.Name, test?.Technician?.FullName);
            }

            return memoryStream;
        }

        private void CreateFirstPage(WordDocument wordDocument, rCloudTestDTO test)
        {
            // This first section gets its own header and page-number footer, added after the body
            // content.
            WSection subSection = AddSectionToWordDocument(wordDocument);
            AddDocumentHeaderParagraphToSection(subSection, QATitle, false);
            AddDocumentHeaderParagraphToSection(subSection, TestTypeName(test.TestType), true);
            CreateTestComplianceTable(subSection, test);
            CreateTestInformationSection(subSection, test);
            CreateBuildingInformationSection(subSection, test);
            CreateGPSMapSection(subSection, test);
            AddSelsatoHeader(subSection);
            AddPageNumberFooter(subSection);
        }

        private void CreateTestComplianceTable(WSection section, rCloudTestDTO test)
        {
            // The same guard appears in CreatePDFReport, so this method also does nothing on its
            // own when there are no data sets.
            if (test.ExhaustFanTestDataSets != null && test.ExhaustFanTestDataSets.Length > 0)
            {
                // Set up the first and only table, and the first row
                WTable table = AddTableToSection(section, TableStyle_NoBorderLines);
           
                // The three widths sum to 100, like the 50/50 tables: a pass/fail cell, a narrow
                // empty gap column, and a detail cell.
                List<float> columnWidths = new List<float>() { 25f, 0.33f, 74.67f };
                // The first row is created together with the table, so the loop reuses it for the
                // first data set and adds a row only for later ones. For example, three data sets
                // give the first row plus two added rows, three in all.
                WTableRow row = AddFirstRowToTable(section, table, columnWidths);

                // Add the first row using existing row
                int count = 1;

                // Ordering by TestSetNumber keeps these rows in the same order as the detail
                // tables written by CreateTestResultsPages.
                foreach (rCloudExhaustFanTestDataSet exhaustFanTestDataSet in (test.ExhaustFanTestDataSets.OrderBy(
                    tds => tds.TestSetNumber)).ToList())
                {
                    if (count > 1)
                        row = table.AddRow();

                    CreateTestComplianceRow(row, exhaustFanTestDataSet);
                    count++;
                }

                AddSpacerParagraph(section);
            }
        }

        /// <summary>
        /// Fills cell 0 with a large Pass or Fail and cell 2 with the location, the result and the
        /// target. Cell 1 is left empty as the gap column.
        /// </summary>
        private void CreateTestComplianceRow(WTableRow row, rCloudExhaustFanTestDataSet exhaustFanTestDataSet)
        {
            // set target and compliance display strings
            string targetString = LocalizationManager.Translate(_cultureInfo, "Target", true, false);

            // The comparison picks the symbol joined to the "Target" label. For example,
            // LessThanOrEqualTo with TargetFlow 50 gives "Target <= 50" followed by the CFM
            // display text. A comparison value not listed here adds no separator, so the number
            // follows the label directly.
            if (exhaustFanTestDataSet.TestTargetComparison == EnumTestTargetComparison.EqualTo)
                targetString += ": ";
            else if (exhaustFanTestDataSet.TestTargetComparison == EnumTestTargetComparison.LessThan)
                targetString += " < ";
            else if (exhaustFanTestDataSet.TestTargetComparison == EnumTestTargetComparison.LessThanOrEqualTo)
                targetString += " <= ";
            else if (exhaustFanTestDataSet.TestTargetComparison == EnumTestTargetComparison.GreaterThan)
                targetString += " > ";
            else if (exhaustFanTestDataSet.TestTargetComparison == EnumTestTargetComparison.GreaterThanOrEqualTo)
                targetString += " >= ";

            // String interpolation formats TargetFlow with the current thread culture and default
            // formatting. FlowResult, on the next line, uses _CFMNumberFormat and _cultureInfo
            // instead.
            targetString += $"{exhaustFanTestDataSet.TargetFlow} {_CFMDisplay}";

            var resultString = exhaustFanTestDataSet.FlowResult.ToString(_CFMNumberFormat, _cultureInfo.NumberFormat) +
                               " " +
                               _CFMDisplay;
                
            string testResultString = LocalizationManager.Translate(_cultureInfo, "YourResult", true, false) + ":  " + resultString;
            
            WTableCell cell = row.Cells[0];

            // Any value other than Compliant is shown as Fail, with the fail colour.
            if (exhaustFanTestDataSet.ResultCompliant == EnumTestResultCompliant.Compliant)
            {
                AddParagraphToCell(cell,
                    LocalizationManager.Translate(_cultureInfo, "Pass", false, false),
                    ParaStyle_PassComplianceLarge);

                FormatPassFailComplianceCell(cell, _passComplianceColor);    
            }
            else
            {
                AddParagraphToCell(cell,
                    LocalizationManager.Translate(_cultureInfo, "Fail", false, false),
                    ParaStyle_FailComplianceLarge);

                FormatPassFailComplianceCell(cell, _failComplianceColor);    
            }

            // Cell 2 holds the detail text and gets a double black border. Cell 1 gets no border.
            cell = row.Cells[2];

            // add border to cell
            cell.CellFormat.Borders.BorderType = BorderStyle.Double;
            cell.CellFormat.Borders.Color = Color.Black;

            // The location name is the heading, and the result and target lines are appended to
            // the same paragraph after line breaks rather than as new paragraphs.
            IWParagraph paragraph = AddParagraphToCell(cell, exhaustFanTestDataSet.LocationName,
                ParaStyle_SubSectionHeaderText);

            paragraph.AppendBreak(BreakType.LineBreak);
            paragraph.AppendText(testResultString);
            paragraph.AppendBreak(BreakType.LineBreak);
            paragraph.AppendText(targetString);
        }
        
        /// <summary>
        /// Writes a two-column table with a test type row and a time-averaging row. The test type
        /// value is left blank when _testHasTestType is false.
        /// </summary>
        private void CreateTestSummaryResultsPages(WSection section, rCloudTestDTO test)
        {
            AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "TestResultsSummary", true, false));

            // Set up the first and only table, and the first row
            WTable mainTable = AddTableToSection(section, TableStyle_NoBorderLines);

            List<float> columnWidths = new List<float>() {50f, 50f};
            WTableRow row = AddFirstRowToTable(section, mainTable, columnWidths);

            AddPromptAndValueRow(row,
                LocalizationManager.Translate(_cultureInfo, "TestType", true, false),
                _testHasTestType ? TestTypeName(test.TestType) : "");

            // AddRow appends below the first row, so the time-averaging row always comes second.
            CreateTimeAveragingRow(mainTable.AddRow(), test);

            AddSpacerParagraph(section);
        }

        private void CreateTestResultsPages(WSection section, rCloudTestDTO test)
        {
            AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "TestResults", true, false));
            AddSmallSpacerParagraph(section);

            // count numbers the tables from 1 in sorted order and is not the TestSetNumber itself.
            // For example, sets numbered 3 and 7 get headings 1 and 2.
            if (test.ExhaustFanTestDataSets != null && test.ExhaustFanTestDataSets.Length > 0)
            {
                int count = 1;

                foreach
                (rCloudExhaustFanTestDataSet exhaustFanTestDataSet in (test.ExhaustFanTestDataSets
                    .OrderBy(tds => tds.TestSetNumber)).ToList())
                {
                    CreateTestResultsLocationTable(section, exhaustFanTestDataSet, count);
                    count++;
                    AddSmallSpacerParagraph(section);
                }
            }
        }

        /// <summary>
        /// Builds a ten-row, two-column table: a heading, then location, gauge model, gauge serial,
        /// device, range, target flow, measured flow, result and notes.
        /// </summary>
        private void CreateTestResultsLocationTable(WSection section, rCloudExhaustFanTestDataSet exhaustFanTestDataSet, int count)
        {
            WTable table = AddTableToSection(section, TableStyle_NoBorderLines);
            
            List<float> columnWidths = new List<float>() { 50f, 50f };
            WTableRow row = AddFirstRowToTable(section, table, columnWidths);

            // heading row with its border
            AddParagraphToCell(row.Cells[0],
                LocalizationManager.Translate(_cultureInfo, "ExhaustFanTestHeader", true, false, new[] {count.ToString()}),
                ParaStyle_BoldNormalText);

            AddBorderToCell(row.Cells[0], BorderStyle.Single, true, false, false, false);
            AddBorderToCell(row.Cells[1], BorderStyle.Single, false, false, true, false);

            // next row
            row = table.AddRow();

            AddParagraphToCell(row.Cells[0],
                LocalizationManager.Translate(_cultureInfo, "Location", true, false),
                ParaStyle_NormalText);

            AddParagraphToCell(row.Cells[1],
                exhaustFanTestDataSet.LocationName, ParaStyle_NormalText);

            row = table.AddRow();

            AddParagraphToCell(row.Cells[0],
                LocalizationManager.Translate(_cultureInfo, "PressureGaugeModel", true, false), ParaStyle_NormalText);

            // A null gauge model or serial becomes an empty string. LocationName, DeviceName,
            // DeviceRange and Notes are passed to the cells as they are.
            AddParagraphToCell(row.Cells[1],
                exhaustFanTestDataSet.GaugeModel != null ? exhaustFanTestDataSet.GaugeModel : "", ParaStyle_NormalText);

            row = table.AddRow();

            AddParagraphToCell(row.Cells[0],
                LocalizationManager.Translate(_cultureInfo, "GaugeSerialNumber", true, false),
                ParaStyle_NormalText);

            AddParagraphToCell(row.Cells[1],
                exhaustFanTestDataSet.GaugeSerial != null ? exhaustFanTestDataSet.GaugeSerial : "", ParaStyle_NormalText);

            row = table.AddRow();

            AddParagraphToCell(row.Cells[0],
                LocalizationManager.Translate(_cultureInfo, "Device", true, false), ParaStyle_NormalText);

            AddParagraphToCell(row.Cells[1], exhaustFanTestDataSet.DeviceName, ParaStyle_NormalText);

            row = table.AddRow();

            AddParagraphToCell(row.Cells[0], LocalizationManager.Translate(_cultureInfo, "Range", true, false),
                ParaStyle_NormalText);

            AddParagraphToCell(row.Cells[1], exhaustFanTestDataSet.DeviceRange, ParaStyle_NormalText);

            // Stored flows are treated as CFM and converted to the unit set's flow unit before
            // formatting with _flowFormat. When that unit is itself CFM, the value is unchanged.
            double displayedTargetFlow = Conversion.UnitConvert(exhaustFanTestDataSet.TargetFlow,
                Units.CFM, _unitSet.FlowUnit.UnitEnum);

            row = table.AddRow();

            // The unit's display text is substituted into the translated label, so the label names
            // the same unit the converted value uses.
            AddParagraphToCell(row.Cells[0],
                LocalizationManager.Translate(_cultureInfo, "TargetFlowUnits", false, false,
                    new[] {_unitSet.FlowUnit.Display}),
                ParaStyle_NormalText);

            AddParagraphToCell(row.Cells[1],
                displayedTargetFlow.ToString(_flowFormat, _cultureInfo.NumberFormat),
                ParaStyle_NormalText);

            double displayedResult = Conversion.UnitConvert(exhaustFanTestDataSet.FlowResult,
                Units.CFM, _unitSet.FlowUnit.UnitEnum);

            row = table.AddRow();

            AddParagraphToCell(row.Cells[0],
                LocalizationManager.Translate(_cultureInfo, "MeasuredFlowUnits", false, false,
                    new[] {_unitSet.FlowUnit.Display}),
                ParaStyle_NormalText);

            AddParagraphToCell(row.Cells[1],
                displayedResult.ToString(_flowFormat, _cultureInfo.NumberFormat),
                ParaStyle_NormalText);

            row = table.AddRow();

            AddParagraphToCell(row.Cells[0],
                LocalizationManager.Translate(_cultureInfo, "Result", true, false),
                ParaStyle_NormalText);

            // As in the compliance table, every value other than Compliant shows Fail, here in the
            // small style.
            if (exhaustFanTestDataSet.ResultCompliant == EnumTestResultCompliant.Compliant)
                AddParagraphToCell(row.Cells[1],
                    LocalizationManager.Translate(_cultureInfo, "Pass", true, false),
                    ParaStyle_PassComplianceSmall);
            else
                AddParagraphToCell(row.Cells[1],
                    LocalizationManager.Translate(_cultureInfo, "Fail", true, false),
                    ParaStyle_FailComplianceSmall);

            row = table.AddRow();

            AddParagraphToCell(row.Cells[0],
                LocalizationManager.Translate(_cultureInfo, "Notes", true, false), ParaStyle_NormalText);

            AddParagraphToCell(row.Cells[1], exhaustFanTestDataSet.Notes, ParaStyle_NormalText);

            // add top border to first row
            AddBorderToCell(table.FirstRow.Cells[0], BorderStyle.Single, false, true, false, false);
            AddBorderToCell(table.FirstRow.Cells[1], BorderStyle.Single, false, true, false, false);

            // add bottom border to last row
            AddBorderToCell(table.LastRow.Cells[0], BorderStyle.Single, false, false, false, true);
            AddBorderToCell(table.LastRow.Cells[1], BorderStyle.Single, false, false, false, true);
        }

        // CreateTestSetResults - not used for this test type - results are written differently  
        protected override void CreateTestSetResults(
            WSection section,
            rCloudTestDTO test,
            rCloudTestDataSetDTO testDataSet)
        {
        }

        /// <summary>
        /// Adds a new section, so the notes start apart from the results. Empty or whitespace-only
        /// notes are replaced by a translated "no notes" message.
        /// </summary>
        private void CreateRemainingPages(WordDocument wordDocument, rCloudTestDTO test)
        {
            WSection subSection = AddSectionToWordDocument(wordDocument);
            AddSectionHeaderParagraph(subSection, LocalizationManager.Translate(_cultureInfo, "TestNotes", true, false));
            AddNormalTextParagraph(subSection, !string.IsNullOrWhiteSpace(test.Notes) ? test.Notes : LocalizationManager.Translate(_cultureInfo, "NoNotesEntered", false, false));
        }

    }
}

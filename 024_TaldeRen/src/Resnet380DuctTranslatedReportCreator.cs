/*
 * Builds a translated PDF report for a test that carries a Resnet380DuctTest by assembling a DocIO
 * Word document section by section and converting it to a stream. CreatePDFReport fixes the page
 * order: a first page of test, building, map, equipment and condition details, then one section
 * with the results summary and the per-data-set results, then the compliance checklist, then notes
 * with flow equation parameters, and photos when asked. Each data set's pressure points are split
 * across tables with a bounded number of columns. Any exception while building yields an exception
 * report instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Syncfusion.DocIO.DLS;
using RalraRio.DTO;
using PrilaVel;
using PrivoMex;
using CommonCalcApp;

namespace TaldeRen
{
    /// <summary>
    /// TranslatedReportCreator chooses this creator when the test type id is "27"; the
    /// page-building helpers, styles, unit set and culture it uses come from
    /// BaseTranslatedReportCreator.
    /// </summary>
    public class Resnet380DuctTranslatedReportCreator : BaseTranslatedReportCreator
    {
        /// <summary>
        /// Passes its class name as a string to the base constructor, along with the unit set,
        /// culture, map provider, logger and target format.
        /// </summary>
        public Resnet380DuctTranslatedReportCreator(UnitSet unitSet, CultureInfo cultureInfo, MapImageProvider provider, IDebugLogger debugLogger, FormatFor formatFor) 
            : base(unitSet, cultureInfo, provider, debugLogger, "Resnet380DuctTranslatedReportCreator", formatFor) {}

          /// <summary>
          /// Returns the finished PDF stream, or an exception report stream when anything throws;
          /// downloadPhotos and localPhotoUris are only handed on to CreatePhotosSection.
          /// </summary>
          public override MemoryStream CreatePDFReport(rCloudTestDTO test, bool includePhotos, bool downloadPhotos, IEnumerable<string> localPhotoUris = null)
        {
            MemoryStream memoryStream = null;
            try
            {
                WordDocument wordDocument = CreateWordDocumentWithStyles();
                // Without a duct test record no result pages are built; the document then holds a
                // single localized error section and is still converted, so the caller gets a PDF.
                if (test != null && test.Resnet380DuctTest != null)
                {
                    // Sections are appended in call order, so this sequence is the page order of
                    // the report; the summary and the detailed results share one section.
                    CreateFirstPage(wordDocument, test);
                    WSection testResultsPages = AddSectionToWordDocument(wordDocument);
                    CreateTestSummaryResultsPages(testResultsPages, test);
                    CreateTestResultsPages(testResultsPages, test);
                    CreateResnet380ComplianceVerificationChecklistSection(wordDocument, test.Resnet380DuctTest);
                    CreateRemainingPages(wordDocument, test);

                    if (includePhotos == true)
                    {
                        CreatePhotosSection(wordDocument, test, downloadPhotos, localPhotoUris);
                    }
                }
                else
                {
                    WSection errorSection = AddSectionToWordDocument(wordDocument);
                    AddSectionHeaderParagraph(errorSection, LocalizationManager.Translate(_cultureInfo, "Error"));
                    AddBoldNormalTextParagraph(errorSection, LocalizationManager.Translate(_cultureInfo, "ProblemWithTestData"));
                }

                // The document is converted together with the title, the test type name and the
                // technician name; an exception thrown here is also caught below.
                memoryStream = ConvertWordDocumentToMemoryStream(wordDocument, QATitle, TestTypeName(test.TestType), TechnicianName(test.Technician));
            }
            catch (Exception ex)
            {
                // Null-conditional access lets the error path run even when the test, its type or
                // its technician is missing; the method name is passed along for the report.
                memoryStream = CreateExceptionReportPDF(ex, QATitle, test?.TestType?.Name, test?.Technician?.FullName, "CreatePDFReport");
            }

            return memoryStream;
		}
        /// <summary>
        /// The first page has two header paragraphs, the compliance row and the information
        /// sections in a fixed order, then gets its own page header and page-number footer.
        /// </summary>
        private void CreateFirstPage(WordDocument wordDocument, rCloudTestDTO test)
        {
            WSection firstPage = AddSectionToWordDocument(wordDocument);

            AddDocumentHeaderParagraphToSection(firstPage, QATitle, false);
            AddDocumentHeaderParagraphToSection(firstPage, TestTypeName(test.TestType));

            CreateTestComplianceRow(firstPage, test);
            CreateTestInformationSection(firstPage, test);
            CreateBuildingInformationSection(firstPage, test);
            CreateGPSMapSection(firstPage, test);
            CreateTestEquipmentSection(firstPage, test, false);
            CreateEnvironmentalConditionsSection(firstPage, test);
            CreateTestDimensionsSection(firstPage, test);

            AddSelsatoHeader(firstPage);
            AddPageNumberFooter(firstPage);
        }

        /// <summary>
        /// The summary table has two columns of width 50 and rows for test type, flow reference
        /// pressure, time averaging and nominal flow. The test type cell stays empty when
        /// _testHasTestType is false.
        /// </summary>
        private void CreateTestSummaryResultsPages(WSection testResultsPages, rCloudTestDTO test)
        {
            AddSectionHeaderParagraph(testResultsPages, LocalizationManager.Translate(_cultureInfo, "TestResultsSummary", true));

            WTable table1 = AddTableToSection(testResultsPages, TableStyle_NoBorderLines);
            List<float> table1Widths = new List<float> { 50, 50 };
            WTableRow tableHeaderSummaryRow1 = AddFirstRowToTable(testResultsPages, table1, table1Widths);
            AddPromptAndValueRow(tableHeaderSummaryRow1, LocalizationManager.Translate(_cultureInfo, "TestType", true), _testHasTestType ? TestTypeName(test.TestType): "");
            CreateFlowReferencePressureRow(table1.AddRow(), test);
            CreateTimeAveragingRow(table1.AddRow(), test);
            CreateNominalFlowRow(table1, test);
            AddSpacerParagraph(testResultsPages);        
        }

         private void CreateTestResultsPages(WSection testResultsPage, rCloudTestDTO test)
        {
            AddSectionHeaderParagraph(testResultsPage, LocalizationManager.Translate(_cultureInfo, "TestResults", true));
            AddSmallSpacerParagraph(testResultsPage);
            CreateTestResultsTable(testResultsPage, test, true);
        }

        /// <summary>
        /// Writes one data set. The header is numbered from one, so TestSetNumber 0 appears as "1".
        /// A two-row table of pressure direction and gauge location follows, then the set's
        /// pressure points spread over as many tables as needed.
        /// </summary>
        protected override void CreateTestSetResults(WSection testResultsPage, rCloudTestDTO test, rCloudTestDataSetDTO testDataSet)
        {
            AddSubSectionHeaderParagraph(testResultsPage, LocalizationManager.Translate(_cultureInfo, "TestDataSet") + " " + (testDataSet.TestSetNumber + 1));
            WTable table = AddTableToSection(testResultsPage, TableStyle_NoBorderLines);
            List<float> tableWidths = new List<float> { 50, 50 };

            WTableRow testDataSetRow0 = AddFirstRowToTable(testResultsPage, table, tableWidths);
            CreatePressureDirectionRow(testDataSetRow0, testDataSet);

            WTableRow testDataSetRow1 = table.AddRow();
            CreateGaugeLocationRow(testDataSetRow1, testDataSet);
            AddSmallSpacerParagraph(testResultsPage);        

            // With no pressure targets, the set shows only its header and the two detail rows.
            if (test.PressureTargets != null)
            {
                int pressurePointIndex = 0;

                // Only grab the pressure targets for the current set and sort it in order of target pressure magnitude 
                List<rCloudPressureTargetDTO> pressureTargets = test.PressureTargets.Where(p => p.TestSetIndex == testDataSet.TestSetNumber).OrderBy(p => p.TargetPa).ToList();

                // Each pass renders one table starting at pressurePointIndex, then advances by the
                // column limit. For example, if CalculateMaxTestResultsColumns returned 4 for 7
                // points, the tables would cover points 0 to 3 and 4 to 6.
                while (pressurePointIndex < pressureTargets.Count())
                {
                    CreateTestSetResultsTable(testResultsPage, test, pressurePointIndex, pressureTargets);
                    pressurePointIndex += CalculateMaxTestResultsColumns(pressureTargets.Count());
                    AddSmallSpacerParagraph(testResultsPage);
                }
            }
        }

        /// <summary>
        /// Renders points startIndex to endIndex as columns. The rows are measured pressure
        /// (AvgPrA), one fan pressure row per fan range (AvgPrB goes only in the row whose range
        /// matches the point) and flow (AvgFlow).
        /// </summary>
        private void CreateTestSetResultsTable(WSection testResultsPage, rCloudTestDTO test, int startIndex, List<rCloudPressureTargetDTO> pressureTargets)
        {
            // The last table may be shorter. With startIndex 4, a limit of 4 and 7 points,
            // endIndex is first 7 and is clamped to 6, which gives three point columns.
            int endIndex = startIndex + CalculateMaxTestResultsColumns(pressureTargets.Count()) - 1;
            if (endIndex >= pressureTargets.Count())
            {
                endIndex = pressureTargets.Count() - 1;
            }

            WTable table = AddTableToSection(testResultsPage, TableStyle_NoBorderLines);

            // A label column, then one column per point shown.
            List<float> tableWidths = CreateEqualColumnWidths(endIndex - startIndex + 1, 50f);
            tableWidths.Insert(0, 50f);
            WTableRow testDataSetHeaderRow = AddFirstRowToTable(testResultsPage, table, tableWidths);

            AddParagraphToCell(testDataSetHeaderRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "MeasuredPressureUnits", false, false, new string[] { _unitSet.PressureUnit.Display }), ParaStyle_NormalText);
            AddBorderToCell(testDataSetHeaderRow.Cells[0], BorderStyle.Single, true, false, false, false);

            // Reverse the FanRanges list so that the Higher ranges are at the top instead of the bottom
            List<string> fanRanges = test.FanRanges.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            // Only the row order is reversed. The ranges were split on commas with empty entries
            // dropped, so "a,,b" gives rows b then a.
            fanRanges.Reverse();

            // For RESNET380Pass2015 need to remove "Selsato " from TestModel name.
            string fanModelName = test.FanModel.Contains("Selsato") ? test.FanModel.Replace("Selsato ", "") : test.FanModel;

            // Maps each range string to its row so that a point can find its row by Range. A range
            // listed twice makes Add throw, and CreatePDFReport turns that into an exception
            // report.
            Dictionary<string, WTableRow> fanPressureRows = new Dictionary<string, WTableRow>();
            for (int j = 0; j < fanRanges.Count(); j++)
            {
                WTableRow fanPressureRow = table.AddRow();
                AddParagraphToCell(fanPressureRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "FanPressureByModelRangeUnits", false, false, new string[] { fanModelName, fanRanges[j], _unitSet.PressureUnit.Display }), ParaStyle_NormalText);
                fanPressureRows.Add(fanRanges[j], fanPressureRow);
            }

            // The flow row follows the fan range rows. The label cells of the header and flow rows
            // get their further borders here, once all rows exist.
            WTableRow flowRow = table.AddRow();
            AddParagraphToCell(flowRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "FlowUnits", false, false, new string[] { _unitSet.FlowUnit.Display }), ParaStyle_NormalText);
            AddBorderToCell(testDataSetHeaderRow.Cells[0], BorderStyle.Single, true, true, false, false);
            AddBorderToCell(flowRow.Cells[0], BorderStyle.Single, true, false, false, true);

            // Point columns start at 1 because column 0 holds the row labels.
            int columnIndex = 1;
            for (int i = startIndex; i <= endIndex; i++)
            {
                // Despite the name, the value is only unit-converted; the digits shown come from
                // _averagePressureFormat.
                double roundedPrA = Conversion.UnitConvert(pressureTargets[i].AvgPrA, Units.Pascal, _unitSet.PressureUnit.UnitEnum);
                AddParagraphToCell(testDataSetHeaderRow.Cells[columnIndex], roundedPrA.ToString(_averagePressureFormat, _cultureInfo.NumberFormat), ParaStyle_NormalText);
                AddBorderToCell(testDataSetHeaderRow.Cells[columnIndex], BorderStyle.Single, false, true, false, false);

                // Every fan range row gets a paragraph in this column, left empty when the point
                // belongs to another range. A point whose Range matches no listed range shows no
                // fan pressure at all.
                foreach (string fanRange in fanPressureRows.Keys)
                {
                    if (pressureTargets[i].Range == fanRange)
                    {
                        double roundedPrB = Conversion.UnitConvert(pressureTargets[i].AvgPrB, Units.Pascal, _unitSet.PressureUnit.UnitEnum);
                        AddParagraphToCell(fanPressureRows[fanRange].Cells[columnIndex], roundedPrB.ToString(_averagePressureFormat, _cultureInfo.NumberFormat), ParaStyle_NormalText);
                    }
                    else
                    {
                        AddParagraphToCell(fanPressureRows[fanRange].Cells[columnIndex], "", ParaStyle_NormalText);
                    }

                    // In the last column the third border flag is set on each fan range cell, as
                    // it is for the header and flow cells below.
                    if (i == endIndex)
                    {
                        AddBorderToCell(fanPressureRows[fanRange].Cells[columnIndex], BorderStyle.Single, false, false, true, false);
                    }
                }

                // Stored flow is in CFM and stored pressures are in pascals; both are converted
                // to the unit set before formatting.
                double roundedFlow = Conversion.UnitConvert(pressureTargets[i].AvgFlow, Units.CFM, _unitSet.FlowUnit.UnitEnum);
                AddParagraphToCell(flowRow.Cells[columnIndex], roundedFlow.ToString(_flowFormat, _cultureInfo.NumberFormat), ParaStyle_NormalText);
                AddBorderToCell(flowRow.Cells[columnIndex], BorderStyle.Single, false, false, false, true);

                if (i == endIndex)
                {
                    AddBorderToCell(testDataSetHeaderRow.Cells[columnIndex], BorderStyle.Single, false, false, true, false);
                    AddBorderToCell(flowRow.Cells[columnIndex], BorderStyle.Single, false, false, true, false);
                }

                columnIndex++;
            }
        }
        /// <summary>
        /// The notes section shows the test's notes, or the localized "NoNotesEntered" text when
        /// they are null, empty or whitespace, followed by the flow equation parameters built from
        /// FlowEPFan.
        /// </summary>
        private void CreateRemainingPages(WordDocument wordDocument, rCloudTestDTO test)
        {
            WSection remainingSection = AddSectionToWordDocument(wordDocument);
            AddSectionHeaderParagraph(remainingSection, LocalizationManager.Translate(_cultureInfo, "TestNotes", true));
            AddNormalTextParagraph(remainingSection, !string.IsNullOrWhiteSpace(test.Notes) ? test.Notes : LocalizationManager.Translate(_cultureInfo, "NoNotesEntered"));
            AddSpacerParagraph(remainingSection);
            
			CreateFlowEquationParametersSection(remainingSection, test.FlowEPFan, test);
        }
        /// <summary>
        /// Builds a bordered table with 80/20 widths and five rows, each pairing a localized item
        /// label with the matching field of the duct test; nothing is added when the record is
        /// null.
        /// </summary>
        private void CreateResnet380ComplianceVerificationChecklistSection(WordDocument wordDocument, rCloudResnet380DuctTest resnet380DuctTest)
        {
            if (resnet380DuctTest != null)
            {
                WSection resnet380dtChecklistPage = AddSectionToWordDocument(wordDocument);
                AddSectionHeaderParagraph(resnet380dtChecklistPage, LocalizationManager.Translate(_cultureInfo, "ComplianceVerification", true));

                WTable resnet380dtChecklistTable = AddTableToSection(resnet380dtChecklistPage, TableStyle_BorderLines);
                List<float> resnet380dtTableWidths = new List<float> { 80, 20 };

                WTableRow resnet380dtTableHeaderRow = AddFirstRowToTable(resnet380dtChecklistPage, resnet380dtChecklistTable, resnet380dtTableWidths);
                CreateComplianceVerificationRow(resnet380dtTableHeaderRow, LocalizationManager.Translate(_cultureInfo, "Resnet380Duct422"), resnet380DuctTest.AirHandler422);
                CreateComplianceVerificationRow(resnet380dtChecklistTable.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380Duct434ProbeLocation"), resnet380DuctTest.ProbeLocation434);
                CreateComplianceVerificationRow(resnet380dtChecklistTable.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380Duct434TesterLocation"), resnet380DuctTest.TesterLocation434);
                CreateComplianceVerificationRow(resnet380dtChecklistTable.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380Duct4411"), resnet380DuctTest.Vents4411);
                CreateComplianceVerificationRow(resnet380dtChecklistTable.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380Duct4413"), resnet380DuctTest.PressurizationType4413);
            }
        }
    }
}

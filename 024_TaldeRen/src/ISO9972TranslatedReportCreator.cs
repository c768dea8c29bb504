/*
 * Builds a translated PDF report for an ISO 9972 blower door test. It assembles a Syncfusion DocIO
 * WordDocument one section at a time and converts it to a stream using helpers and fields
 * inherited from BaseTranslatedReportCreator, such as _cultureInfo, _unitSet, the number formats
 * and the cell and paragraph builders. CreatePDFReport is the entry point. When the test carries
 * ISO 9972 data it appends the first page, the results summary, the per-data-set results, the flow
 * equation page and, if asked, the photos. Otherwise it writes a short error section, and any
 * exception thrown along the way is turned into an exception report. Combined results use one
 * five-column table shape: label, value, lower limit, upper limit and uncertainty. Apart from air
 * changes, the limits are recomputed from the uncertainty percentage in display units.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CommonCalcApp;
using RalraRio.DTO;
using RalraRio.Enums;
using PrilaVel;
using PrivoMex;
using Syncfusion.DocIO.DLS;

namespace TaldeRen
{
    /// <summary>
    /// Report creator for ISO 9972 tests. It reuses the base class's document plumbing and adds the
    /// ISO-specific tables: measurement accuracies, combined results with confidence limits, test
    /// method and the multi-range fan pressure grid.
    /// </summary>
    public class ISO9972TranslatedReportCreator : BaseTranslatedReportCreator
    {
        /// <summary>
        /// Passes the class name to the base constructor as the creator's name, along with the unit
        /// set, culture, map provider, logger and target format.
        /// </summary>
        public ISO9972TranslatedReportCreator(
            UnitSet unitSet, CultureInfo cultureInfo, MapImageProvider provider, 
            IDebugLogger debugLogger, FormatFor formatFor) : base(
            unitSet, cultureInfo, provider, debugLogger, 
            nameof(ISO9972TranslatedReportCreator), formatFor)
        {
        }

        /// <summary>
        /// Returns the finished PDF stream. The photo arguments are only used when includePhotos is
        /// true. A failure anywhere in building or converting the document produces an
        /// exception-report stream instead, so callers get a stream from both paths.
        /// </summary>
        public override MemoryStream CreatePDFReport(rCloudTestDTO test, bool includePhotos,
            bool downloadPhotos, IEnumerable<string> localPhotoUris = null)
        {
            // Starts as null and is assigned in the try block or in the catch block before it is
            // returned.
            MemoryStream rs = null;
            try
            {
                var wordDocument = CreateWordDocumentWithStyles();
                // Both checks are needed because the page builders read test.ISO9972BlowerDoorTest
                // members directly. A test without ISO data gets the error section instead of a
                // null dereference.
                if (test != null && test.ISO9972BlowerDoorTest != null)
                {
                    // Each builder appends its own section with AddSectionToWordDocument, so the
                    // order of these calls is the order of the pages in the report.
                    CreateFirstPage(wordDocument, test);
                    CreateTestSummaryResultsPages(wordDocument, test);
                    CreateTestResultsPages(wordDocument, test);
                    CreateRemainingPages(wordDocument, test);
                    // The photos section is added last, and only on request. downloadPhotos and
                    // localPhotoUris are passed through unchanged.
                    if (includePhotos)
                    {
                        CreatePhotosSection(wordDocument, test, downloadPhotos, localPhotoUris);
                    }
                }
                else
                {
                    // Error path: one section with a translated "Error" header and a bold
                    // "ProblemWithTestData" message. It still goes through the normal conversion
                    // below.
                    var errorSection = AddSectionToWordDocument(wordDocument);
                    AddSectionHeaderParagraph(errorSection,
                        LocalizationManager.Translate(_cultureInfo, "Error"));
                    AddBoldNormalTextParagraph(errorSection,
                        LocalizationManager.Translate(_cultureInfo, "ProblemWithTestData"));
                }

                // Conversion runs for both branches, so the error report also gets the title, test
                // type and technician metadata; a null test passes null test type and technician.
                rs = ConvertWordDocumentToMemoryStream(wordDocument, QATitle,
                    TestTypeName(test?.TestType), TechnicianName(test?.Technician));
            }
            catch (Exception e)
            {
                // Reads the test type name and technician name straight off the DTOs with
                // null-conditional access, so a null test, type or technician yields null rather
                // than a second exception. The method name is passed as the failure context.
                rs = CreateExceptionReportPDF(e, QATitle, test?.TestType?.Name,
                    test?.Technician?.FullName, "CreatePDFReport");
            }

            // Either the normal report stream or the exception report; the try/catch leaves no
            // path that returns the initial null.
            return rs;
        }

        /// <summary>
        /// First page: the two document headers (report title, then test type name), the compliance
        /// row, test and building information, the accuracy table, the GPS map, equipment and
        /// dimensions. The header and page-number footer are attached to this section after its
        /// body content.
        /// </summary>
        private void CreateFirstPage(WordDocument wordDocument, rCloudTestDTO test)
        {
            var firstSection = AddSectionToWordDocument(wordDocument);
            AddDocumentHeaderParagraphToSection(firstSection, QATitle);
            AddDocumentHeaderParagraphToSection(firstSection, TestTypeName(test.TestType), true);
            CreateTestComplianceRow(firstSection, test);
            CreateTestInformationSection(firstSection, test);
            CreateBuildingInformationSection(firstSection, test);
            CreateISO9972Table(firstSection, test);
            CreateGPSMapSection(firstSection, test);
            CreateTestEquipmentSection(firstSection, test, false);
            CreateTestDimensionsSection(firstSection, test);
            AddSelsatoHeader(firstSection);
            AddPageNumberFooter(firstSection);
        }

        /// <summary>
        /// Two-column table (50/50) with one row each for the stated accuracy of floor area,
        /// envelope area and volume measurements. The first row must come from AddFirstRowToTable
        /// so the column widths are set; later rows come from table.AddRow.
        /// </summary>
        private void CreateISO9972Table(WSection section, rCloudTestDTO test)
        {
            var table = AddTableToSection(section, TableStyle_NoBorderLines);
            var widths = new List<Single>{50, 50};
            var firstRow = AddFirstRowToTable(section, table, widths);
            CreateUncertainityOfBuildingMeasurementsRow(firstRow, "AccuracyOfBuildingMeasurementsFloor",
                test.BuildingFloorAreaMeasurementsAccuracy);
            CreateUncertainityOfBuildingMeasurementsRow(table.AddRow(), "AccuracyOfBuildingMeasurementsEnv",
                test.BuildingAreaMeasurementsAccuracy);
            CreateUncertainityOfBuildingMeasurementsRow(table.AddRow(), "AccuracyOfBuildingMeasurementsVol",
                test.BuildingVolumeMeasurementsAccuracy);
        }

        /// <summary>
        /// Results summary pages: the summary table, environmental conditions and then the combined
        /// data table with notes, separated by spacer paragraphs, all in one new section.
        /// </summary>
        private void CreateTestSummaryResultsPages(WordDocument wordDocument, rCloudTestDTO test)
        {
            var resultsSummarySection = AddSectionToWordDocument(wordDocument);
            CreateTestResultsSummarySection(resultsSummarySection, test);
            AddSpacerParagraph(resultsSummarySection);
            CreateEnvironmentalConditionsSection(resultsSummarySection, test);
            AddSpacerParagraph(resultsSummarySection);
            CreateCombinedDataSection(resultsSummarySection, test);
        }

        /// <summary>
        /// Summary table of test type and the flow, ELA and time-averaging reference rows, all
        /// built by base helpers into a borderless 50/50 table.
        /// </summary>
        private void CreateTestResultsSummarySection(WSection section, rCloudTestDTO test)
        {
            AddSectionHeaderParagraph(section,
                LocalizationManager.Translate(_cultureInfo, "TestResultsSummary", true));
            var table = AddTableToSection(section, TableStyle_NoBorderLines);
            var widths = new List<Single>{50, 50};
            var firstRow = AddFirstRowToTable(section, table, widths);
            // When the base flag _testHasTestType is false, the value cell is left blank instead
            // of naming the test type.
            AddPromptAndValueRow(firstRow, LocalizationManager.Translate(_cultureInfo, "TestType", true),
                _testHasTestType ? TestTypeName(test.TestType) : "");
            CreateFlowReferencePressureRow(table.AddRow(), test);
            CreateELAReferencePressureRow(table.AddRow(), test);
            CreateTimeAveragingRow(table.AddRow(), test);
            AddSpacerParagraph(section);
        }

        /// <summary>
        /// Whole-test combined results, followed by the notes. It reads test.TestType and
        /// test.ISO9972BlowerDoorTest without null checks, which CreatePDFReport's guard covers for
        /// the ISO data.
        /// </summary>
        private void CreateCombinedDataSection(WSection section, rCloudTestDTO test)
        {
            AddSectionHeaderParagraph(section,
                LocalizationManager.Translate(_cultureInfo, "CombinedTestData", true));
            // Passing Combined makes the overload below use the generic "Results" column header.
            // The four reference pressures come from the test type in pascals, and the 32 result
            // values are taken from the ISO test in the order the overload's parameters expect.
            CreateCombinedDataSection(section, EnumTestPressurizationType.Combined, test.TestType.FanFlowRefPressure,
                test.TestType.FanFlowRefPressure2, test.TestType.FlowPerUnitAreaRefPressure,
                test.TestType.LeakageAreaRefPressure, test.ISO9972BlowerDoorTest.AirChanges,
                test.ISO9972BlowerDoorTest.AirChangesUncert, test.ISO9972BlowerDoorTest.AirChangesUpConf,
                test.ISO9972BlowerDoorTest.AirChangesLowConf, test.ISO9972BlowerDoorTest.AirFlow,
                test.ISO9972BlowerDoorTest.AirFlowUncert, test.ISO9972BlowerDoorTest.AirFlowUpConf,
                test.ISO9972BlowerDoorTest.AirFlowLowConf, test.ISO9972BlowerDoorTest.AirFlow2,
                test.ISO9972BlowerDoorTest.AirFlow2Uncert, test.ISO9972BlowerDoorTest.AirFlow2UpConf,
                test.ISO9972BlowerDoorTest.AirFlow2LowConf, test.ISO9972BlowerDoorTest.FlowPerEnvelopeArea,
                test.ISO9972BlowerDoorTest.FlowPerEnvelopeAreaUncert, test.ISO9972BlowerDoorTest.FlowPerEnvelopeAreaUpConf,
                test.ISO9972BlowerDoorTest.FlowPerEnvelopeAreaLowConf, test.ISO9972BlowerDoorTest.FlowPerFloorArea,
                test.ISO9972BlowerDoorTest.FlowPerFloorAreaUncert, test.ISO9972BlowerDoorTest.FlowPerFloorAreaUpConf,
                test.ISO9972BlowerDoorTest.FlowPerFloorAreaLowConf, test.ISO9972BlowerDoorTest.EffectiveLeakageArea,
                test.ISO9972BlowerDoorTest.EffectiveLeakageAreaUncert, test.ISO9972BlowerDoorTest.EffectiveLeakageAreaUpConf,
                test.ISO9972BlowerDoorTest.EffectiveLeakageAreaLowConf, test.ISO9972BlowerDoorTest.SpecificLeakageAreaEnvelope,
                test.ISO9972BlowerDoorTest.SpecificLeakageAreaEnvelopeUncert, test.ISO9972BlowerDoorTest.SpecificLeakageAreaEnvelopeUpConf,
                test.ISO9972BlowerDoorTest.SpecificLeakageAreaEnvelopeLowConf, test.ISO9972BlowerDoorTest.SpecificLeakageAreaFloor,
                test.ISO9972BlowerDoorTest.SpecificLeakageAreaFloorUncert, test.ISO9972BlowerDoorTest.SpecificLeakageAreaFloorUpConf,
                test.ISO9972BlowerDoorTest.SpecificLeakageAreaFloorLowConf);
            AddSpacerParagraph(section);
            AddSectionHeaderParagraph(section,
                LocalizationManager.Translate(_cultureInfo, "TestNotes", true));
            // Null, empty or whitespace-only notes are replaced by the translated "NoNotesEntered"
            // text, so the notes heading is never followed by an empty paragraph.
            AddNormalTextParagraph(section, !String.IsNullOrWhiteSpace(test.Notes) ? test.Notes :
                LocalizationManager.Translate(_cultureInfo, "NoNotesEntered"));
        }

        /// <summary>
        /// Shared builder for the combined results table, used for the whole test and for each data
        /// set. The reference pressures arrive in pascals and are shown in the label column. The
        /// nullable results feed the eight data rows, each with its value, uncertainty and upper
        /// and lower limits in that parameter order. The UpConf and LowConf arguments are shown
        /// only in the air changes row.
        /// </summary>
        private void CreateCombinedDataSection(WSection section, EnumTestPressurizationType pressurizationType, 
            double fanFlowPressure, double fanFlowPressure2, double flowPerUnitRefPressure, double elaRefPressure, 
            double? airChanges, double? airChangesUncert, double? airChangesUpConf, double? airChangesLowConf,
            double? airFlow, double? airFlowUncert, double? airFlowUpConf, double? airFlowLowConf,
            double? airFlow2, double? airFlow2Uncert, double? airFlow2UpConf, double? airFlow2LowConf,
            double? flowPerEnvelopeArea, double? flowPerEnvelopeAreaUncert, double? flowPerEnvelopeAreaUpConf,
            double? flowPerEnvelopeAreaLowConf, double? flowPerFloorArea, double? flowPerFloorAreaUncert,
            double? flowPerFloorAreaUpConf, double? flowPerFloorAreaLowConf, double? effectiveLeakageArea,
            double? effectiveLeakageAreaUncert, double? effectiveLeakageAreaUpConf, double? effectiveLeakageAreaLowConf,
            double? specificLeakageEnvelopeArea, double? specificLeakageEnvelopeAreaUncert, double? specificLeakageEnvelopeAreaUpConf,
            double? specificLeakageEnvelopeAreaLowConf, double? specificLeakageFloorArea, double? specificLeakageFloorAreaUncert,
            double? specificLeakageFloorAreaUpConf, double? specificLeakageFloorAreaLowConf)
        {
            // Each reference pressure is converted from Pa to the unit set's pressure unit and
            // formatted with _pressureFormat and the culture's number format. For example, 50 Pa
            // with a Pa display unit becomes "50" under that format, and this string is
            // substituted into the row labels.
            var correctedFlowpressure =
                Conversion.UnitConvert(fanFlowPressure, Units.Pa, _unitSet.PressureUnit.UnitEnum);
            var correctedFlowRefPressureValue = correctedFlowpressure.ToString(_pressureFormat, _cultureInfo.NumberFormat);

            var correctedFlowpressure2 =
                Conversion.UnitConvert(fanFlowPressure2, Units.Pa, _unitSet.PressureUnit.UnitEnum);
            var correctedFlowRefPressureValue2 = 
                correctedFlowpressure2.ToString(_pressureFormat, _cultureInfo.NumberFormat);
            
            var correctedFlowPerRefPressure =
                Conversion.UnitConvert(flowPerUnitRefPressure, Units.Pa, _unitSet.PressureUnit.UnitEnum);
            string correctedFlowPerRefPressureValue =
                correctedFlowPerRefPressure.ToString(_pressureFormat, _cultureInfo.NumberFormat);
            
            var correctedFlowELARefPressure =
                Conversion.UnitConvert(elaRefPressure, Units.Pa, _unitSet.PressureUnit.UnitEnum);
            string correctedFlowELARefPressureValue =
                correctedFlowELARefPressure.ToString(_pressureFormat, _cultureInfo.NumberFormat);
            
            string combinedHeader;
            // Depressurize and Pressurize get their own column headers. Combined, and any other
            // direction value, fall through to the plain "Results" header.
            if (pressurizationType == EnumTestPressurizationType.Depressurize)
            {
                combinedHeader = LocalizationManager.Translate(_cultureInfo, "DepressurizeResults", true);
            }
            else if (pressurizationType == EnumTestPressurizationType.Pressurize)
            {
                combinedHeader = LocalizationManager.Translate(_cultureInfo, "PressurizeResults", true);
            }
            else
            {
                combinedHeader = LocalizationManager.Translate(_cultureInfo, "Results", true);
            }

            var table = AddTableToSection(section, TableStyle_NoBorderLines);
            // One label column of 30 and four data columns of 17.5, which adds up to 100. The
            // border loop at the end assumes exactly these five cells.
            var widths = new List<Single>{30, 17.5f, 17.5f, 17.5f, 17.5f};
            var headerRow = AddFirstRowToTable(section, table, widths);
            // Header cells 1 to 4 hold the value header and then the lower confidence, upper
            // confidence and uncertainty titles. The data rows fill their cells in the same order,
            // with the lower limit before the upper.
            AddParagraphToCell(headerRow.Cells[1], combinedHeader, ParaStyle_BoldNormalText);
            AddParagraphToCell(headerRow.Cells[2], LocalizationManager.Translate(_cultureInfo, "LowerConfidence", true), ParaStyle_BoldNormalText);
            AddParagraphToCell(headerRow.Cells[3], LocalizationManager.Translate(_cultureInfo, "UpperConfidence", true), ParaStyle_BoldNormalText);
            AddParagraphToCell(headerRow.Cells[4], LocalizationManager.Translate(_cultureInfo, "Uncertainty", true), ParaStyle_BoldNormalText);
            // Extra borders for the header's first and last cells; the loop at the end adds one
            // more border to every header cell.
            AddBorderToCell(headerRow.Cells[0], BorderStyle.Single, true, false);
            AddBorderToCell(headerRow.Cells[4], BorderStyle.Single, false, false, true);
            
            // Fixed row order: air changes, airflow at the first and second flow reference
            // pressures, flow per envelope area, flow per floor area, effective leakage area, then
            // specific leakage area per envelope area and per floor area.
            CreateAirChangesCombinedDataRow(table.AddRow(),
                correctedFlowRefPressureValue, airChanges, airChangesUncert, airChangesUpConf, airChangesLowConf);
            CreateAirLeakageAtCombinedDataRow(table.AddRow(),
                correctedFlowRefPressureValue, airFlow, airFlowUncert, airFlowUpConf, airFlowLowConf);
            // Same airflow row builder as above, but labelled with the second flow reference
            // pressure and fed the AirFlow2 results.
            CreateAirLeakageAtCombinedDataRow(table.AddRow(),
                correctedFlowRefPressureValue2, airFlow2, airFlow2Uncert, airFlow2UpConf, airFlow2LowConf);
            CreateSpecificLeakageAtCombinedDataRow(table.AddRow(),
                correctedFlowPerRefPressureValue, flowPerEnvelopeArea,flowPerEnvelopeAreaUncert, 
                flowPerEnvelopeAreaUpConf, flowPerEnvelopeAreaLowConf, true);
            CreateSpecificLeakageAtCombinedDataRow(table.AddRow(),
                correctedFlowPerRefPressureValue, flowPerFloorArea, flowPerFloorAreaUncert, 
                flowPerFloorAreaUpConf, flowPerFloorAreaLowConf, false);
            CreateEffectiveLeakageAreaCombinedDataRow(table.AddRow(),
                correctedFlowELARefPressureValue, effectiveLeakageArea, effectiveLeakageAreaUncert, 
                effectiveLeakageAreaUpConf, effectiveLeakageAreaLowConf);
            CreateSpecificLeakageAreaAtCombinedDataRow(table.AddRow(),
                correctedFlowELARefPressureValue, specificLeakageEnvelopeArea, specificLeakageEnvelopeAreaUncert, 
                specificLeakageEnvelopeAreaUpConf, specificLeakageEnvelopeAreaLowConf, true);
            // The last row is kept in a variable so the loop below can add its border after all
            // rows exist.
            var lastRow = table.AddRow();
            CreateSpecificLeakageAreaAtCombinedDataRow( lastRow, correctedFlowELARefPressureValue, specificLeakageFloorArea, 
                specificLeakageFloorAreaUncert, specificLeakageFloorAreaUpConf, specificLeakageFloorAreaLowConf, false);

            // Runs over all five columns, matching the five widths, and adds a border to every
            // header cell and every cell of the last row, framing the table.
            for (int i = 0; i < 5; i++)
            {
                AddBorderToCell(headerRow.Cells[i], BorderStyle.Single, false, true);
                AddBorderToCell(lastRow.Cells[i], BorderStyle.Single, false, false, false, true);
            }
        }

        /// <summary>
        /// Air changes row. The label template receives the formatted flow reference pressure
        /// twice. Value, lower and upper limit come straight from the stored values through
        /// CreateAirChangeCell, and cell 4 shows the uncertainty.
        /// </summary>
        private void CreateAirChangesCombinedDataRow(WTableRow row, string correctedFlowRefPressureValue, 
            double? airChanges, double? airChangesUncert, double? airChangesUpConf, double? airChangesLowConf)
        {
            AddParagraphToCellConvertHtml(row.Cells[0],
                LocalizationManager.Translate(_cultureInfo, "AirChangesAt50", false, false,
                new []{correctedFlowRefPressureValue, correctedFlowRefPressureValue}), ParaStyle_BoldNormalText);
            CreateAirChangeCell(row.Cells[1], airChanges);
            CreateAirChangeCell(row.Cells[2], airChangesLowConf);
            CreateAirChangeCell(row.Cells[3], airChangesUpConf);
            CreateUncertaintyCell(row.Cells[4], airChangesUncert);
        }
        
        /// <summary>
        /// Airflow row. The value cell gets the stored airflow as it is, while the limits are
        /// derived here from that flow converted from CFM to the display flow unit and the
        /// uncertainty percentage. For example, an uncertainty of 5 becomes the fraction 0.05
        /// handed to CalculateUpperAndLowerConfidences.
        /// </summary>
        private void CreateAirLeakageAtCombinedDataRow(WTableRow row, string correctedFlowRefPressureValue, 
            double? airFlow, double? airFlowUncert, double? airFlowUpConf, double? airFlowLowConf)
        {
            AddParagraphToCellConvertHtml(row.Cells[0],
                LocalizationManager.Translate(_cultureInfo, "AirFlowAtNPaISO9972", false, false,
                new []
                {
                    correctedFlowRefPressureValue, correctedFlowRefPressureValue
                }), ParaStyle_BoldNormalText);
            CreateFlowUnitCell(row.Cells[1], airFlow);
            // Both limits start at 0 and are filled through the ref parameters. A null airflow or
            // null uncertainty becomes 0 before the call rather than being skipped.
            double upConf = 0, lowConf = 0;
            double airFlowCFM = airFlow != null ? Conversion.UnitConvert(airFlow.Value, Units.CFM, _unitSet.FlowUnit.UnitEnum) : 0d;
            DataSetResultsCalculator.CalculateUpperAndLowerConfidences(airFlowUncert != null ? airFlowUncert.Value / 100 : 0, airFlowCFM,
                ref lowConf, ref upConf);
            // The limits are already in display units, so they are written with the unit label and
            // _flowFormat through CreateUnconvertedCell, which does no further conversion.
            CreateUnconvertedCell(row.Cells[2], lowConf, _unitSet.FlowUnit.Display, _flowFormat);
            CreateUnconvertedCell(row.Cells[3], upConf, _unitSet.FlowUnit.Display, _flowFormat);
            CreateUncertaintyCell(row.Cells[4], airFlowUncert);
        }

        /// <summary>
        /// Specific leakage rate row. isEnvelope only picks the label template (envelope or floor).
        /// The value, limits and uncertainty are built the same way for both.
        /// </summary>
        private void CreateSpecificLeakageAtCombinedDataRow(WTableRow row, string correctedFlowRefPressureValue, 
            double? flowPerArea, double? flowPerAreaUncert, double? flowPerAreaUpConf, double? flowPerAreaLowConf, bool isEnvelope)
        {
            if (isEnvelope)
            {
                AddParagraphToCellConvertHtml(row.Cells[0],
                    LocalizationManager.Translate(_cultureInfo, "SpecificLeakageRateEnvelopeAtNPa", false, false,
                    new []{correctedFlowRefPressureValue, correctedFlowRefPressureValue}), ParaStyle_BoldNormalText);
            }
            else
            {
                AddParagraphToCellConvertHtml(row.Cells[0],
                    LocalizationManager.Translate(_cultureInfo, "SpecificLeakageRateFloorAtNPa", false, false,
                    new []{correctedFlowRefPressureValue, correctedFlowRefPressureValue}), ParaStyle_BoldNormalText);
            }
            CreateFlowPerAreaCell(row.Cells[1], flowPerArea);
            double upConf = 0, lowConf = 0;
            // Factors for a value of 1 give a single ratio to turn CFM per ft² into display flow
            // per display area, as the value cell does; e.g. with CFM and ft² as the display units
            // both factors are 1 and the value is unchanged.
            double cfmToDisplayFlow = Conversion.UnitConvert(1, Units.CFM, _unitSet.FlowUnit.UnitEnum);
            double squareFeetToDisplayArea = Conversion.UnitConvert(1, Units.SquareFeet, _unitSet.SquarePermeabilityUnit.UnitEnum);
            String specificLeakageUnitMeasurementPerArea = $"{_unitSet.FlowUnit.Display}/{_unitSet.SquarePermeabilityUnit.Display}";
            // flowPerArea.Value requires a non-null value; a null here throws
            // InvalidOperationException, which CreatePDFReport's catch turns into an exception
            // report. The product is in display flow per display area, the unit the label at 289
            // names.
            double flowConv = flowPerArea.Value * cfmToDisplayFlow / squareFeetToDisplayArea;
            DataSetResultsCalculator.CalculateUpperAndLowerConfidences(flowPerAreaUncert != null ? flowPerAreaUncert.Value / 100 : 0, flowConv,
                ref lowConf, ref upConf);
            // Limits are shown with the combined "flow/area" unit label and
            // _specificLeakageAreaFormat; the uncertainty cell shows the stored percentage.
            CreateUnconvertedCell(row.Cells[2], lowConf, specificLeakageUnitMeasurementPerArea, _specificLeakageAreaFormat);
            CreateUnconvertedCell(row.Cells[3], upConf, specificLeakageUnitMeasurementPerArea, _specificLeakageAreaFormat);
            CreateUncertaintyCell(row.Cells[4], flowPerAreaUncert);
        }

        /// <summary>
        /// Effective leakage area row. Unlike the other label templates, this one receives the ELA
        /// reference pressure only once.
        /// </summary>
        private void CreateEffectiveLeakageAreaCombinedDataRow(WTableRow row, string correctedFlowRefPressureValue, 
            double? effectiveLeakageArea, double? effectiveLeakageAreaUncert, double? effectiveLeakageAreaUpConf, 
            double? effectiveLeakageAreaLowConf)
        {
            AddParagraphToCellConvertHtml(row.Cells[0],
                LocalizationManager.Translate(_cultureInfo, "EffectiveLeakageAreaAtNPa", false, false,
                new []{correctedFlowRefPressureValue}), ParaStyle_BoldNormalText);
            // The effective leakage area is stored in in², as the value cell reads it, and converted
            // to the display area unit before the limits are computed.
            CreateSquareLeakageCell(row.Cells[1], effectiveLeakageArea);
            double upConf = 0, lowConf = 0;
            String uncertaintyUnits = _unitSet.SquareLeakageUnit.Display;
            // effectiveLeakageArea.Value requires a non-null value, as in the specific leakage
            // rate row. The converted area is what the limits are computed from, so they match the
            // value cell's unit.
            double displayEffectiveLeakageArea = Conversion.UnitConvert(effectiveLeakageArea.Value, Units.SquareInches, _unitSet.SquareLeakageUnit.UnitEnum);
            DataSetResultsCalculator.CalculateUpperAndLowerConfidences(effectiveLeakageAreaUncert != null ? effectiveLeakageAreaUncert.Value / 100 : 0, displayEffectiveLeakageArea,
                ref lowConf, ref upConf);
            // Limits use the leakage area display label and _squareLeakageFormat.
            CreateUnconvertedCell(row.Cells[2], lowConf, uncertaintyUnits, _squareLeakageFormat);
            CreateUnconvertedCell(row.Cells[3], upConf, uncertaintyUnits, _squareLeakageFormat);
            CreateUncertaintyCell(row.Cells[4], effectiveLeakageAreaUncert);
        }

        /// <summary>
        /// Specific effective leakage area row, envelope or floor depending on isEnvelope, with
        /// limits in leakage area per envelope or floor area.
        /// </summary>
        private void CreateSpecificLeakageAreaAtCombinedDataRow(WTableRow row, string correctedFlowRefPressureValue, 
            double? specificLeakageArea, double? specificLeakageAreaUncert, double? specificLeakageAreaUpConf, 
            double? specificLeakageAreaLowConf, bool isEnvelope)
        {
            if (isEnvelope)
            {
                AddParagraphToCellConvertHtml(row.Cells[0],
                    LocalizationManager.Translate(_cultureInfo, "SpecificEffectiveLeakageAreaEnvelopeAtNPa", false, false,
                    new []{correctedFlowRefPressureValue, correctedFlowRefPressureValue}), ParaStyle_BoldNormalText);
            }
            else
            {
                AddParagraphToCellConvertHtml(row.Cells[0],
                    LocalizationManager.Translate(_cultureInfo, "SpecificEffectiveLeakageAreaFloorAtNPa", false, false,
                    new []{correctedFlowRefPressureValue, correctedFlowRefPressureValue}), ParaStyle_BoldNormalText);
            }
            CreateSpecificLeakageAreaCell(row.Cells[1], specificLeakageArea);
            double upConf = 0, lowConf = 0;
            // This factor converts in² to the display leakage-area unit; with the
            // ft² factor the limits are in the value cell's unit, leakage area per envelope or floor area.
            double squareInchesToDisplayArea =
                Conversion.UnitConvert(1, Units.SquareInches, _unitSet.SquareLeakageUnit.UnitEnum);
            double squareFeetToDisplayArea = Conversion.UnitConvert(1, Units.SquareFeet, _unitSet.SquarePermeabilityUnit.UnitEnum);
            String specificLeakageUnitMeasurementPerArea = $"{_unitSet.SquareLeakageUnit.Display}/{_unitSet.SquarePermeabilityUnit.Display}";
            // .Value again requires a non-null input. For example, 2 in²/ft² with in² and ft² as
            // the display units keeps both factors at 1, so 2 is used for the limits.
            double specificLeakageAreaConv = specificLeakageArea.Value * squareInchesToDisplayArea / squareFeetToDisplayArea;
            DataSetResultsCalculator.CalculateUpperAndLowerConfidences(specificLeakageAreaUncert != null ? specificLeakageAreaUncert.Value / 100 : 0, specificLeakageAreaConv,
                ref lowConf, ref upConf);
            CreateUnconvertedCell(row.Cells[2], lowConf, specificLeakageUnitMeasurementPerArea, _specificLeakageAreaFormat);
            CreateUnconvertedCell(row.Cells[3], upConf, specificLeakageUnitMeasurementPerArea, _specificLeakageAreaFormat);
            CreateUncertaintyCell(row.Cells[4], specificLeakageAreaUncert);
        }

        /// <summary>
        /// Detailed results in a new section: header, small spacer, then the base class's results
        /// table. The true flag is passed through unchanged.
        /// </summary>
        private void CreateTestResultsPages(WordDocument wordDocument, rCloudTestDTO test)
        {
            var section = AddSectionToWordDocument(wordDocument);
            AddSectionHeaderParagraph(section,
                LocalizationManager.Translate(_cultureInfo, "TestResults", true));
            AddSmallSpacerParagraph(section);
            CreateTestResultsTable(section, test, true);
        }

        /// <summary>
        /// Last fixed page: the flow equation parameters from test.FlowEPFan, in a new section.
        /// </summary>
        private void CreateRemainingPages(WordDocument wordDocument, rCloudTestDTO test)
        {
            var section = AddSectionToWordDocument(wordDocument);
            CreateFlowEquationParametersSection(section, test.FlowEPFan, test);
        }
        
        /// <summary>
        /// Overrides the base member to lay out one data set: a header, a settings table, the
        /// combined results for that direction, the pressure target grids framed by the before and
        /// after baselines, and finally the data set results table.
        /// </summary>
        protected override void CreateTestSetResults(WSection section, rCloudTestDTO test, rCloudTestDataSetDTO testDataSet)
        {
            // TestSetNumber is shown plus one, so data set 0 is headed as number 1.
            AddSubSectionHeaderParagraph(section,
                LocalizationManager.Translate(_cultureInfo, "TestDataSet") + " " + (testDataSet.TestSetNumber + 1));
            var table = AddTableToSection(section, TableStyle_NoBorderLines);
            var widths = new List<Single>{50, 50};
            var firstRow = AddFirstRowToTable(section, table, widths);
            CreatePressureDirectionRow(firstRow, testDataSet);
            CreateGaugeLocationRow(table.AddRow(), testDataSet);
            CreateISO9972TestMethodRow(table.AddRow(), test);
            CreateAverageBaselinesForDataSet(table, test, testDataSet);
            AddSmallSpacerParagraph(section);
            // The data set's TestDirection picks the Depressurize or Pressurize header in the
            // shared builder. The reference pressures still come from the test type.
            CreateCombinedDataSection(section, testDataSet.TestDirection, test.TestType.FanFlowRefPressure,
                test.TestType.FanFlowRefPressure2, test.TestType.FlowPerUnitAreaRefPressure,
                test.TestType.LeakageAreaRefPressure, testDataSet.AirChanges, testDataSet.AirChangesUncert,
                testDataSet.AirChangesUpConf, testDataSet.AirChangesLowConf, testDataSet.AirFlow, testDataSet.AirFlowUncert,
                testDataSet.AirFlowUpConf, testDataSet.AirFlowLowConf, testDataSet.AirFlow2,
                testDataSet.AirFlow2Uncert, testDataSet.AirFlow2UpConf, testDataSet.AirFlow2LowConf,
                testDataSet.FlowPerEnvelopeArea, testDataSet.FlowPerEnvelopeAreaUncert,
                testDataSet.FlowPerEnvelopeAreaUpConf, testDataSet.FlowPerEnvelopeAreaLowConf,
                testDataSet.FlowPerFloorArea, testDataSet.FlowPerFloorAreaUncert, testDataSet.FlowPerFloorAreaUpConf,
                testDataSet.FlowPerFloorAreaLowConf, testDataSet.EffectiveLeakageArea,
                testDataSet.EffectiveLeakageAreaUncert, testDataSet.EffectiveLeakageAreaUpConf,
                testDataSet.EffectiveLeakageAreaLowConf, testDataSet.SpecificLeakageAreaEnvelope,
                testDataSet.SpecificLeakageAreaEnvelopeUncert, testDataSet.SpecificLeakageAreaEnvelopeUpConf,
                testDataSet.SpecificLeakageAreaEnvelopeLowConf, testDataSet.SpecificLeakageAreaFloor,
                testDataSet.SpecificLeakageAreaFloorUncert, testDataSet.SpecificLeakageAreaFloorUpConf,
                testDataSet.SpecificLeakageAreaFloorLowConf);
            AddSmallSpacerParagraph(section);
            // Any and FirstOrDefault use the same predicate, so the target found is never null,
            // and only the first matching "before" baseline is printed. test.BaselineTargets is
            // read without a null check.
            if (test.BaselineTargets.Any(b => b.TestSetIndex == testDataSet.TestSetNumber && b.IsBaselineBefore))
            {
                var baseLineTarget = test.BaselineTargets.FirstOrDefault(b => b.TestSetIndex == testDataSet.TestSetNumber && b.IsBaselineBefore);
                CreateBaseLineDataRow(section, baseLineTarget, true, true);
            }
            
            // Only this data set's targets are used, sorted by ascending TargetPa so the grid
            // columns run from low to high target pressure.
            if (test.PressureTargets != null)
            {
                var preTestResultsBreakCounter = 0;
                var pressureTargets = test.PressureTargets.Where(p => p.TestSetIndex == testDataSet.TestSetNumber)
                    .OrderBy(p => p.TargetPa).ToList();
                // This data set's baselines, passed to every grid so each computes the same
                // before/after baseline average.
                var baselineTargets =
                    test.BaselineTargets.Where(b => b.TestSetIndex == testDataSet.TestSetNumber).ToList();
                // Splits the targets into grids of at most CalculateMaxTestResultsColumns columns.
                // For example, with 14 targets and a maximum of 6, grids start at 0, 6 and 12, and
                // the last one holds 2 columns.
                while (preTestResultsBreakCounter < pressureTargets.Count)
                {
                    CreateTestSetResultsTable(section, test, testDataSet,
                        preTestResultsBreakCounter, pressureTargets, baselineTargets);
                    preTestResultsBreakCounter += CalculateMaxTestResultsColumns(pressureTargets.Count);
                    AddSmallSpacerParagraph(section);
                }
            }

            if (test.BaselineTargets.Any(b => b.TestSetIndex == testDataSet.TestSetNumber && b.IsBaselineAfter))
            {
                var baseLineTarget = test.BaselineTargets.FirstOrDefault(b => b.TestSetIndex == testDataSet.TestSetNumber && b.IsBaselineAfter);
                CreateBaseLineDataRow(section, baseLineTarget, false, true);
            }

            AddSmallSpacerParagraph(section);
            CreateTestDataSetResultsTable(section, testDataSet);
        }

        /// <summary>
        /// Test method row. Method1 is the default, so any ISOTestMethod other than Method2 or
        /// Method3 is shown as method 1.
        /// </summary>
        private void CreateISO9972TestMethodRow(WTableRow row, rCloudTestDTO test)
        {
            string Method = LocalizationManager.Translate(_cultureInfo, "Method1");

            if (test.ISO9972BlowerDoorTest.ISOTestMethod == EnumISOTestMethod.Method2)
            {
                Method = LocalizationManager.Translate(_cultureInfo, "Method2");
            }
            else if (test.ISO9972BlowerDoorTest.ISOTestMethod == EnumISOTestMethod.Method3)
            {
                Method = LocalizationManager.Translate(_cultureInfo, "Method3");
            }

            AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "Bldg_TestMethod"), Method);
        }
        
        /// <summary>
        /// Builds one grid for pressureTargets[startIndex..endIndex]; endIndex is the last index
        /// included.
        /// </summary>
        private void CreateTestSetResultsTable(WSection section, rCloudTestDTO test,
            rCloudTestDataSetDTO testDataSet, int startIndex, List<rCloudPressureTargetDTO> pressureTargets,
            List<rCloudBaselineTargetDTO> baselineTargets)
        {
            // first column is 50% (35% for multipoint tests), remainder of page is other columns
            var firstColumnWidth = 50.0f;
            // Multipoint tests get a narrower caption column, leaving more width for the target
            // columns.
            if (test.IsMultiPointTest)
            {
                firstColumnWidth = 35.0f;
            }

            // Clamps the last index to the list. For example, with startIndex 12, a maximum of 6
            // and 14 targets, 17 becomes 13, giving 2 columns.
            var endIndex = startIndex + CalculateMaxTestResultsColumns(pressureTargets.Count()) - 1;
            if (endIndex >= pressureTargets.Count)
            {
                endIndex = pressureTargets.Count - 1;
            }
            var table = AddTableToSection(section, TableStyle_NoBorderLines);
            // CreateEqualColumnWidths gets the column count and the width left after the caption
            // column. The caption width is then inserted at position 0 so it lines up with
            // Cells[0].
            var widths = CreateEqualColumnWidths(endIndex - startIndex + 1, 100f - firstColumnWidth);
            widths.Insert(0, firstColumnWidth);
            var headerRow = AddFirstRowToTable(section, table, widths);
            AddParagraphToCell(headerRow.Cells[0],
                LocalizationManager.Translate(_cultureInfo, "BuildingPressureUnits", parms: _unitSet.PressureUnit.Display), ParaStyle_NormalText);
            AddBorderToCell(headerRow.Cells[0], BorderStyle.Single, true, false);
            // One baseline average per grid. It is subtracted from each target's AvgPrA below to
            // give the induced pressure. For example, -52.0 Pa with an average of -2.0 Pa gives
            // -50.0 Pa before unit conversion.
            var befAfterAverage = CalculateBeforeAndAfterBaselineAverage(baselineTargets);
            var pressureTargetsRow = table.AddRow();
            AddParagraphToCell(pressureTargetsRow.Cells[0],
                LocalizationManager.Translate(_cultureInfo, "InducedPressureUnits", parms: _unitSet.PressureUnit.Display), ParaStyle_NormalText);
            // FanRanges is a comma-separated list. Empty entries are dropped and the order is
            // reversed, so "R1,R2," gives rows for R2 and then R1.
            var fanRanges = test.FanRanges.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            fanRanges.Reverse();
            // Drops the leading "Selsato " from the model name in the row caption.
            var fanModel = test.FanModel.Contains("Selsato") ? test.FanModel.Replace("Selsato ", "") : test.FanModel;
            // Keyed by range name so each target can find its row. A range name repeated in
            // FanRanges would make Add throw ArgumentException.
            var fanTargetRows = new Dictionary<string, WTableRow>();
            for (int i = 0; i < fanRanges.Count(); i++)
            {
                var fanTargetRow = table.AddRow();
                AddParagraphToCell(fanTargetRow.Cells[0],
                    LocalizationManager.Translate(_cultureInfo, "FanPressureByModelRangeUnits",
                    parms: new [] {fanModel, fanRanges[i], _unitSet.PressureUnit.Display}), ParaStyle_NormalText);
                fanTargetRows.Add(fanRanges[i], fanTargetRow);
            }
            // Rows follow in this order: gauge flow, measured flow, envelope flow and error, each
            // captioned with the display flow unit where it applies.
            var flowTargetsRow = table.AddRow();
            AddParagraphToCellConvertHtml(flowTargetsRow.Cells[0],
                LocalizationManager.Translate(_cultureInfo, "GaugeFlowISO9972") + " (" + _unitSet.FlowUnit.Display + ")", ParaStyle_NormalText);
            var intermediateFlowRow = table.AddRow();
            AddParagraphToCellConvertHtml(intermediateFlowRow.Cells[0],
                LocalizationManager.Translate(_cultureInfo, "MeasuredFlowISO9972") + " (" + _unitSet.FlowUnit.Display + ")", ParaStyle_NormalText);
            var correctedFlowRow = table.AddRow();
            AddParagraphToCellConvertHtml(correctedFlowRow.Cells[0],
                LocalizationManager.Translate(_cultureInfo, "EnvelopeFlowISO9972") + " (" + _unitSet.FlowUnit.Display + ")", ParaStyle_NormalText);
            var errorsRow = table.AddRow();
            AddParagraphToCell(errorsRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "Error"), ParaStyle_NormalText);
            AddBorderToCell(headerRow.Cells[0], BorderStyle.Single, true, true);
            AddBorderToCell(errorsRow.Cells[0], BorderStyle.Single, true, false, false, true);
            // Data columns start at 1 because column 0 holds the captions; cell advances once per
            // target.
            var cell = 1;
            for (int i = startIndex; i <= endIndex; i++)
            {
                var avgPrA =
                    Conversion.UnitConvert(pressureTargets[i].AvgPrA, Units.Pa, _unitSet.PressureUnit.UnitEnum);
                AddParagraphToCell(headerRow.Cells[cell], avgPrA.ToString(_averagePressureFormat,
                    _cultureInfo.NumberFormat), ParaStyle_NormalText);
                AddBorderToCell(headerRow.Cells[cell], BorderStyle.Single, false, true);
                var testPressure =
                    Conversion.UnitConvert(pressureTargets[i].AvgPrA - befAfterAverage, Units.Pa, _unitSet.PressureUnit.UnitEnum);
                AddParagraphToCell(pressureTargetsRow.Cells[cell], testPressure.ToString(_averagePressureFormat,
                    _cultureInfo.NumberFormat), ParaStyle_NormalText);
                // Every fan range row gets a paragraph in this column. Only the row whose key
                // equals the target's Range shows AvgPrB, and a target whose Range is not in
                // FanRanges shows a blank in every fan row.
                foreach (var fanRange in fanTargetRows.Keys)
                {
                    if (pressureTargets[i].Range == fanRange)
                    {
                        var avgPrB =
                            Conversion.UnitConvert(
                                pressureTargets[i].AvgPrB, Units.Pa, _unitSet.PressureUnit.UnitEnum);
                        AddParagraphToCell(fanTargetRows[fanRange].Cells[cell], avgPrB.ToString(
                            _averagePressureFormat,
                            _cultureInfo.NumberFormat), ParaStyle_NormalText);
                    }
                    else
                    {
                        AddParagraphToCell(fanTargetRows[fanRange].Cells[cell], "", ParaStyle_NormalText);
                    }
                    if (i == endIndex)
                    {
                        AddBorderToCell(fanTargetRows[fanRange].Cells[cell], BorderStyle.Single, false, false, true);
                    }
                }
                // The three flows are stored in CFM and converted to the display flow unit before
                // being formatted with _flowFormat.
                var targetFlow =
                    Conversion.UnitConvert(pressureTargets[i].AvgFlow, Units.CFM, _unitSet.FlowUnit.UnitEnum);
                AddParagraphToCell(flowTargetsRow.Cells[cell], targetFlow.ToString(_flowFormat,
                    _cultureInfo.NumberFormat), ParaStyle_NormalText);
                var intermediateFlow =
                    Conversion.UnitConvert(pressureTargets[i].IntermediateFlow, Units.CFM, _unitSet.FlowUnit.UnitEnum);
                AddParagraphToCell(intermediateFlowRow.Cells[cell], intermediateFlow.ToString(_flowFormat,
                    _cultureInfo.NumberFormat), ParaStyle_NormalText);
                var correctedFlow =
                    Conversion.UnitConvert(pressureTargets[i].CorrectedFlow, Units.CFM, _unitSet.FlowUnit.UnitEnum);
                AddParagraphToCell(correctedFlowRow.Cells[cell], correctedFlow.ToString(_flowFormat,
                    _cultureInfo.NumberFormat), ParaStyle_NormalText);
                // A missing error shows the translated "Unknown". Otherwise it is rounded to one
                // decimal with a percent sign, so 3.46 becomes "3.5%", or "3,5%" in cultures that
                // use a decimal comma.
                var error = LocalizationManager.Translate(_cultureInfo, "Unknown", true);
                if (pressureTargets[i].Error.HasValue)
                {
                    error = Math.Round(pressureTargets[i].Error.Value, 1).ToString("F1", _cultureInfo.NumberFormat) + "%";
                }
                AddParagraphToCell(errorsRow.Cells[cell], error, ParaStyle_NormalText);
                AddBorderToCell(errorsRow.Cells[cell], BorderStyle.Single, false, false, false, true);
                // The final column of the grid gets an extra border on every fixed row. The fan
                // range rows get theirs inside the loop above, when i equals endIndex.
                if (i == endIndex)
                {
                    AddBorderToCell(headerRow.Cells[cell], BorderStyle.Single, false, false, true, false);
                    AddBorderToCell(pressureTargetsRow.Cells[cell], BorderStyle.Single, false, false, true, false);
                    AddBorderToCell(flowTargetsRow.Cells[cell], BorderStyle.Single, false, false, true, false);
                    AddBorderToCell(intermediateFlowRow.Cells[cell], BorderStyle.Single, false, false, true, false);
                    AddBorderToCell(correctedFlowRow.Cells[cell], BorderStyle.Single, false, false, true, false);
                    AddBorderToCell(errorsRow.Cells[cell], BorderStyle.Single, false, false, true, false);
                }
                cell++;
            }
        }
    }
}

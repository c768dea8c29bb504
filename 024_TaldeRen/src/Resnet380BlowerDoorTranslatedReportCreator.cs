/*
 * Builds the translated PDF report for a blower door test whose DTO carries either a
 * Resnet380BlowerDoorTest or a Resnet380_2019BlowerDoorTest. It fills a Syncfusion DocIO
 * WordDocument section by section and then converts it to a MemoryStream. CreatePDFReport fixes
 * the order of the parts: first page, results summary, per-data-set results, the compliance
 * checklist for whichever test object is present, notes and flow equation parameters, then photos
 * if asked for. The CreateTestSetResults override renders each data set as a combined-results
 * block, an optional pre-baseline row, and one or more pressure target tables paged by
 * CalculateMaxTestResultsColumns. Stored flows are in CFM and pressures in Pascals; they are
 * converted to the caller's UnitSet and formatted with the culture's number format before
 * printing. Any exception during the build is caught and replaced by an exception report PDF.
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
    /// Specialises BaseTranslatedReportCreator for this test type. The unit set, culture, format
    /// strings, paragraph and table styles and the _testHasTestType flag used below are not
    /// declared here, so they come from the base class.
    /// </summary>
    public class Resnet380BlowerDoorTranslatedReportCreator : BaseTranslatedReportCreator
	{
        #region Constructor

        /// <summary>
        /// Hands every setting to the base creator together with the class name as a fixed string;
        /// the body adds nothing, so all shared state lives in the base.
        /// </summary>
        public Resnet380BlowerDoorTranslatedReportCreator(UnitSet unitSet, CultureInfo cultureInfo, 
                                                            MapImageProvider provider,
                                                            IDebugLogger debugLogger,
                                                            FormatFor formatFor)
            : base(unitSet, cultureInfo, provider, debugLogger, "Resnet380BlowerDoorTranslatedReportCreator", formatFor)
        {

        }

        #endregion Constructor

        #region Override Methods to Create PDF

        /// <summary>
        /// Returns a MemoryStream with the PDF report data, as a PDF byte array, or a PDF mentioning an exception was thrown
        /// </summary>
        /// <returns>MemoryStream of the PDF Report bytes</returns>
        /// <param name="testDTO"></param>
        public override MemoryStream CreatePDFReport(rCloudTestDTO testDTO, bool includePhotos, bool downloadPhotos, IEnumerable<string> localPhotoUris = null)
        {
            // Both the try block and the catch block assign this, so the caller gets a stream from
            // one path or the other.
            MemoryStream memStream = null;
            try
            {

                //The Document Object, our WordDocument, which is similar to a Microsoft Word Doc, "an automated approach, which resembles a human building a document in Word."
                WordDocument wordDocument = CreateWordDocumentWithStyles();

                // A report body is built only when the DTO exists and holds at least one of the
                // two test objects. Otherwise a single error page is written, so a null DTO still
                // yields a document instead of a null reference failure.
                if (testDTO != null && (testDTO.Resnet380BlowerDoorTest != null || testDTO.Resnet380_2019BlowerDoorTest != null))
                {
                    // The first page opens its own section, so it is built before the summary
                    // section that is created next.
                    CreateFirstPage(wordDocument, testDTO);

                    // The summary and, for single-point tests, the detailed results share this one
                    // section.
                    WSection section = AddSectionToWordDocument(wordDocument, PageOrientation.Portrait);

                    CreateTestSummaryResultsPages(section, testDTO);

                    // For a multi-point test the detailed results start in a separate section of
                    // their own instead of continuing after the summary.
                    if (testDTO.IsMultiPointTest)
                        section = AddSectionToWordDocument(wordDocument, PageOrientation.Portrait);

                    CreateTestResultsPages(section, testDTO);

                    // If both test objects are set, only the checklist for Resnet380BlowerDoorTest
                    // is printed, because the else-if branch is then skipped.
                    if (testDTO.Resnet380BlowerDoorTest != null)
                    {
                        CreateResnet380ComplianceVerificationChecklistSection(wordDocument, testDTO.Resnet380BlowerDoorTest);
                    }
                    else if (testDTO.Resnet380_2019BlowerDoorTest != null)
                    {
                       // The 2019 checklist has its own row set and property names, so it is a
                       // separate method instead of a shared one.
                       CreateResnet380_2019ComplianceVerificationChecklistSection(wordDocument, testDTO.Resnet380_2019BlowerDoorTest); 
                    }

                    // Notes and flow equation parameters go in a new section after the checklist.
                    CreateRemainingPages(wordDocument, testDTO);

                    if (includePhotos)
                    {
                        // Photos are added last and only on request; downloadPhotos and
                        // localPhotoUris are passed through unchanged.
                        CreatePhotosSection(wordDocument, testDTO, downloadPhotos, localPhotoUris);
                    }
                }
                else
                {
                    // Error path: one section with a translated "Error" header and a translated
                    // message, so the output is still a valid document.
                    WSection section = AddSectionToWordDocument(wordDocument, PageOrientation.Portrait);

                    AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "Error"));
                    AddBoldNormalTextParagraph(section, LocalizationManager.Translate(_cultureInfo, "ProblemWithTestData"));
                }

                // The null-conditional access lets the conversion run in the error path, where
                // testDTO may be null. The title, test type name and technician name are passed
                // along with the document.
                memStream = ConvertWordDocumentToMemoryStream(wordDocument, QATitle, TestTypeName(testDTO?.TestType), TechnicianName(testDTO?.Technician));
            }
            catch (Exception ex)
            {
                // Catches failures from building and from converting. The fallback reads the test
                // type name and technician full name directly, each null-safe, instead of going
                // through TestTypeName and TechnicianName.
                memStream = CreateExceptionReportPDF(ex, QATitle, testDTO?.TestType?.Name, testDTO?.Technician?.FullName);
            }
            return memStream;
        }

        /// <summary>
        /// Writes the title block and the descriptive sections in the order they appear on the
        /// page, all into one new section.
        /// </summary>
        private void CreateFirstPage(WordDocument wordDocument, rCloudTestDTO test)
        {
            //Create the Word Document, and the 1st Section -- there will be more as we have different paragraphs
            WSection section = AddSectionToWordDocument(wordDocument, PageOrientation.Portrait);

            // The two header paragraphs differ only in their final flag; the QA title comes first,
            // then the test type name.
            AddDocumentHeaderParagraphToSection(section, QATitle, false);
            AddDocumentHeaderParagraphToSection(section, TestTypeName(test.TestType), true);
            // Pass or fail status goes right under the title, ahead of the information sections.
            CreateTestComplianceRow(section, test);   //Test Passed / Failed

            CreateTestInformationSection(section, test);

            CreateBuildingInformationSection(section, test);

            CreateGPSMapSection(section, test);

            // The false argument is passed through to the base equipment section as given.
            CreateTestEquipmentSection(section, test, false);

            CreateEnvironmentalConditionsSection(section, test); //print the Environmental Conditions Section

            //Don't really have calculated results (summary or individual sets) yet...

            CreateTestDimensionsSection(section, test);

            // The header image and page-number footer are applied to this first section after its
            // content is in place.
            AddSelsatoHeader(section); //and then the Selsato Image baked into the top margin...
            AddPageNumberFooter(section);
        }

        /// <summary>
        /// Writes a two-column prompt and value table. Single-point tests get induced pressure,
        /// adjusted flow and adjustment factor rows; multi-point tests get a correlation row
        /// instead. Both kinds get test type, time averaging, ACH, corrected flow, intercept and
        /// slope rows, in that order.
        /// </summary>
        private void CreateTestSummaryResultsPages(WSection section, rCloudTestDTO test)
        {
            AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "TestResultsSummary", true));

            //create the resulting table
            WTable table = AddTableToSection(section, TableStyle_NoBorderLines);

            // Two equal columns, prompt on the left and value on the right.
            List<float> columnWidths = new List<float> { 50f, 50f };
            // The first row is created through AddFirstRowToTable with the widths; every later row
            // is appended with table.AddRow.
            WTableRow row = AddFirstRowToTable(section, table, columnWidths);
            // Without a test type, TestTypeName is not called and the value cell is left empty.
            AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "TestType", true), _testHasTestType ? TestTypeName(test.TestType) : "");

            // Some helpers take a new row, others take the table and add their own rows, which is
            // why the calls differ.
            CreateTimeAveragingRow(table.AddRow(), test);
            CreateACHRow(table, test);

            if (!test.IsMultiPointTest)
                CreateInducedPressureRow(table, test);
            
            CreateCorrectedFlowRow(table, test);

            if (!test.IsMultiPointTest)
            {
                // The overload is chosen by which test object is present; if neither is set, no
                // adjusted flow row is written.
                if (test.Resnet380BlowerDoorTest != null)
                    CreateAdjustedFlowRow(table, test.Resnet380BlowerDoorTest, test); //This is important Selsato data display row for Resnet 380-2016 English
                else if (test.Resnet380_2019BlowerDoorTest != null)
                    CreateAdjustedFlowRow(table, test.Resnet380_2019BlowerDoorTest, test); //This is important Selsato data display row for Resnet 380-2019 English

                CreateAdjustmentFactorRow(table, test);
            }
            
            if (test.IsMultiPointTest)
                CreateCorrelationRow(table, test);

            // Fixed to true, so both the intercept and slope rows are always written in their
            // leakage-area form on this report.
            bool showLeakageArea = true;

            CreateInterceptRow(table, test.CalculatedInterceptResult, showLeakageArea, LocalizationManager.Translate(_cultureInfo, "Intercept", true));
            CreateSlopeRow(table, test.CalculatedSlopeResult, showLeakageArea);

            AddSpacerParagraph(section);
            
        }

        /// <summary>
        /// Builds the value as "flow @ pressure" from this test's AdjustedCFM50 and the test type's
        /// FanFlowRefPressure, both converted to the user's units. For example, 1200 CFM at 50 Pa
        /// with CFM and Pa selected prints as "1200 CFM @ 50 Pa" when the formats show no decimals.
        /// </summary>
        protected void CreateAdjustedFlowRow(WTable table, rCloudResnet380BlowerDoorTest resnet380BlowerDoorTest, rCloudTestDTO test)
        {
            //This row needs a Test Type to exist...
            if (_testHasTestType)
            {
                // AdjustedCFM50 is stored in CFM, so CFM is the source unit of the conversion.
                double adjustedFlow = Conversion.UnitConvert(resnet380BlowerDoorTest.AdjustedCFM50, Units.CFM, _unitSet.FlowUnit.UnitEnum);
                // test.TestType is dereferenced here, which is why the whole row is guarded by
                // _testHasTestType.
                double fanFlowReferencePressureValue = Conversion.UnitConvert(test.TestType.FanFlowRefPressure, Units.Pascals, _unitSet.PressureUnit.UnitEnum);
                // Number formatting uses the report culture, so decimal separators follow the
                // chosen language.
                string adjustedFlowValue = $"{adjustedFlow.ToString(_flowFormat, _cultureInfo.NumberFormat)} {_unitSet.FlowUnit.Display} @ {fanFlowReferencePressureValue.ToString(_pressureFormat, _cultureInfo.NumberFormat)} {_unitSet.PressureUnit.Display}";
                AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "AdjustedFlow", true), adjustedFlowValue);
            }
        }

        /// <summary>
        /// Same layout as the overload above; the two test classes are distinct types, each with
        /// its own AdjustedCFM50, so each needs its own overload.
        /// </summary>
        protected void CreateAdjustedFlowRow(WTable table, rCloudResnet380_2019BlowerDoorTest resnet380_2019BlowerDoorTest, rCloudTestDTO test)
        {
            //This row needs a Test Type to exist...
            if (_testHasTestType)
            {
                // Reads AdjustedCFM50 from the 2019 test object; every other part matches the 2016
                // overload.
                double adjustedFlow = Conversion.UnitConvert(resnet380_2019BlowerDoorTest.AdjustedCFM50, Units.CFM, _unitSet.FlowUnit.UnitEnum);
                double fanFlowReferencePressureValue = Conversion.UnitConvert(test.TestType.FanFlowRefPressure, Units.Pascals, _unitSet.PressureUnit.UnitEnum);
                string adjustedFlowValue = $"{adjustedFlow.ToString(_flowFormat, _cultureInfo.NumberFormat)} {_unitSet.FlowUnit.Display} @ {fanFlowReferencePressureValue.ToString(_pressureFormat, _cultureInfo.NumberFormat)} {_unitSet.PressureUnit.Display}";
                AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "AdjustedFlow", true), adjustedFlowValue);
            }
        }

        /// <summary>
        /// Adds the "Test Results" header and then hands the rest of the work to the base
        /// CreateTestResultsTable.
        /// </summary>
        private void CreateTestResultsPages(WSection section, rCloudTestDTO test)
        {
            //7a.) Create Test Results Section

            //add the Test Results Grid
            AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "TestResults", true));
            // A small spacer separates the header from the first data set.
            AddSmallSpacerParagraph(section);

            //then add each Test Set and the results
            CreateTestResultsTable(section, test, true);

        }

        /// <summary>
        /// Override of the base hook that renders one test data set. It writes a settings table, a
        /// combined-results block, the pre-baseline row if one exists, paged pressure target
        /// tables, and finally the data set results table.
        /// </summary>
        protected override void CreateTestSetResults(WSection section, rCloudTestDTO test, rCloudTestDataSetDTO testDataSet)
        {
            // TestSetNumber is zero-based, so 0 prints as "Test Data Set 1" under the translated
            // label.
            AddSubSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "TestDataSet") + " " + (testDataSet.TestSetNumber + 1).ToString());

            WTable table = AddTableToSection(section, TableStyle_NoBorderLines);

            List<float> columnWidths = new List<float> { 50f, 50f };
            // The same two-column layout as the summary: pressure direction, gauge location and
            // fan location, one per row.
            WTableRow row = AddFirstRowToTable(section, table, columnWidths);
            CreatePressureDirectionRow(row, testDataSet);
            CreateGaugeLocationRow(table.AddRow(), testDataSet);
            // BlowerDoorLocation comes from the test itself, so every data set of a test shows the
            // same fan location.
            AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "TestFanLocation"), test.BlowerDoorLocation);

            // Baseline averages are added to this same table before the spacer and the combined
            // block.
            CreateAverageBaselinesForDataSet(table, test, testDataSet);

            // The combined block below takes the test type's FanFlowRefPressure twice, for both
            // flow reference pressures, and LeakageAreaRefPressure for the area rows.
            AddSmallSpacerParagraph(section);

            //let's attempt to duplicate the combined data from Summary Page so it only prints 1 time per Pressure Half-Set
            CreateCombinedDataSection(section, testDataSet.TestDirection, //PressurizationType
                                              test.TestType.FanFlowRefPressure,
                                              test.TestType.FanFlowRefPressure,
                                              test.TestType.LeakageAreaRefPressure,
                                              testDataSet.AirChanges,
                                              testDataSet.AirFlow,
                                              testDataSet.AirFlow2, //AirFlow2
                                              testDataSet.EffectiveLeakageArea,
                                              testDataSet.SpecificLeakageAreaFloor,
                                              testDataSet.NormalizedLeakageArea);

            // Spacer between the combined block and the baseline and pressure tables.
            AddSmallSpacerParagraph(section);

            // The pre-baseline row is printed only when a baseline marked IsBaselineBefore exists
            // for this data set's Id.
            if (test.BaselineTargets.Any(b => b.TestDataSetId == testDataSet.Id && b.IsBaselineBefore))
            {
                //print the Pre-Baseline Row that, that this Test Set, / Test Data Set, should be under...
                rCloudBaselineTargetDTO preBaseline = test.BaselineTargets.FirstOrDefault(b => b.TestSetIndex == testDataSet.TestSetNumber && b.IsBaselineBefore);
                // The two true flags are passed straight through to the base row builder.
                CreateBaseLineDataRow(section, preBaseline, true, true);
            }

            //Added in our little loop so as the number of pressure targets increases so too does this function in terms of how many tests we put on a page...

            if (test.PressureTargets != null)
            {
                // startIndex marks the first pressure target of the current table; each loop pass
                // prints one table and moves forward by the page width.
                int startIndex = 0;
                // Only this data set's targets are used, ordered by ascending TargetPa, so columns
                // run from the lowest target pressure to the highest across the tables.
                var sortedPTargets = test.PressureTargets.Where(p => p.TestSetIndex == testDataSet.TestSetNumber).OrderBy(p => p.TargetPa).ToList();
                //We will want to sort the BaseLine targets as well in the same manner as Pressure targets
                var sortedBTargets = test.BaselineTargets.Where(b => b.TestSetIndex == testDataSet.TestSetNumber).ToList();
                // With no targets for this set the loop body never runs and no pressure table is
                // printed.
                while (startIndex < sortedPTargets.Count())
                {
                    CreateTestSetResultsTable(section, test, testDataSet, startIndex, sortedPTargets, sortedBTargets);
                    // The step equals the column cap for this target count. For example, if the
                    // cap were 4 for 10 targets, tables would cover indices 0-3, 4-7 and 8-9, the
                    // last one clamped in CreateTestSetResultsTable.
                    startIndex = startIndex + CalculateMaxTestResultsColumns(sortedPTargets.Count());

                    AddSmallSpacerParagraph(section);
                }
            }

            // The per-set results table always ends the set, after any pressure tables.
            CreateTestDataSetResultsTable(section, testDataSet); //this came from a very old method CreateResultsPage
        }

        //Resnet 1100 version of this method, we should implement this with TimeAvg but we ignore that info here...
        private void CreateCombinedDataSection(WSection section, EnumTestPressurizationType pressurizationType, double fanFlowPressure, double fanFlowPressure2, 
                                               double elaRefPressure, double? airChanges, double? airFlow, double? airFlow2, double? effectiveLeakageArea,
                                               double? specificLeakageFloorArea, double? normalizedLeakageArea)
        {
            //Two important constants, fan flow pressure, and ela ref pressure
            double fanFlowPressureValue = Conversion.UnitConvert(fanFlowPressure, Units.Pascals, _unitSet.PressureUnit.UnitEnum);
            // Each reference pressure is converted from Pascals to the user's pressure unit and
            // formatted once, then reused in the row labels.
            string correctedFlowRefPressureValue = fanFlowPressureValue.ToString(_pressureFormat, _cultureInfo.NumberFormat);
            //next set of stuff for ELA calculations without the 0.65 offset for the 400-2021 document...
            double fanFlowPressureValue2 = Conversion.UnitConvert(fanFlowPressure2, Units.Pascals, _unitSet.PressureUnit.UnitEnum);
            // Computed from the second fan flow pressure argument, which the caller sets to the
            // same FanFlowRefPressure as the first.
            string correctedFlowRefPressureValue2 = fanFlowPressureValue2.ToString(_pressureFormat, _cultureInfo.NumberFormat);
            //and then ela ref pressure for calculations that do NOT actually require the 0.65 offset for the 200-2021 document...
            double ELARefPressureValue = Conversion.UnitConvert(elaRefPressure, Units.Pascals, _unitSet.PressureUnit.UnitEnum);
            // The ELA reference pressure is the one shown in the effective, specific and
            // normalized leakage area labels.
            string correctedELARefPressureValue = ELARefPressureValue.ToString(_pressureFormat, _cultureInfo.NumberFormat);

            string sectionTitle = "";
            // Minus selects the depressurize title and Plus the pressurize title; any other
            // direction gets the generic "Results" title.
            if (pressurizationType == EnumTestPressurizationType.Minus)
            {
                sectionTitle = LocalizationManager.Translate(_cultureInfo, "DepressurizeResults", true);
            }
            else if (pressurizationType == EnumTestPressurizationType.Plus)
            {
                sectionTitle = LocalizationManager.Translate(_cultureInfo, "PressurizeResults", true);
            }
            else
            {
                sectionTitle = LocalizationManager.Translate(_cultureInfo, "Results", true);
            }


            WTable table = AddTableToSection(section, TableStyle_NoBorderLines);

            // A wider label column (60) and a narrower value column (40).
            List<float> columnWidths = new List<float> { 60f, 40f };
            WTableRow row = AddFirstRowToTable(section, table, columnWidths);
            // The title goes in the value column, leaving the label cell of the header row empty.
            AddParagraphToCell(row.Cells[1], sectionTitle, ParaStyle_BoldNormalText);
            // The header cells get different border flags from each other here; the loop below
            // adds one more flag to each header cell.
            AddBorderToCell(row.Cells[0], BorderStyle.Single, true, false, false, false);
            AddBorderToCell(row.Cells[1], BorderStyle.Single, false, false, true, false);

            // Each row helper adds its row only when its value is non-null, so the table can hold
            // anywhere from zero to five data rows.
            CreateAirChangesCombinedDataRow(table, correctedFlowRefPressureValue, airChanges);
            CreateAirLeakageAtCombinedDataRow(table, correctedFlowRefPressureValue, airFlow);
            CreateEffectiveLeakageAreaCombinedDataRow(table, correctedELARefPressureValue, effectiveLeakageArea);
            // isEnvelope is false here, so the floor-area label is used for the specific leakage
            // row.
            CreateSpecificLeakageAreaAtCombinedDataRow(table, correctedELARefPressureValue, specificLeakageFloorArea, false);
            CreateNormalizedLeakageAreaAtCombinedDataRow(table, correctedELARefPressureValue, normalizedLeakageArea);

            // Runs after all rows are added, so LastRow is whichever data row was added last. If
            // every value was null, LastRow is the header row itself, and both border flags land
            // on that row.
            for (int i = 0; i < 2; i++)
            {
                AddBorderToCell(row.Cells[i], BorderStyle.Single, false, true, false, false);
                AddBorderToCell(table.LastRow.Cells[i], BorderStyle.Single, false, false, false, true);
            }
        }

        /// <summary>
        /// Adds the air changes row only when a value exists; no placeholder row is written for
        /// null.
        /// </summary>
        private void CreateAirChangesCombinedDataRow(WTable table, string correctedFlowRefPressureValue, double? airChanges)
        {
            if (airChanges != null)
            {
                WTableRow row = table.AddRow();
                // The label is HTML-converted and receives the flow reference pressure twice, once
                // for each placeholder in the translated text.
                AddParagraphToCellConvertHtml(row.Cells[0], LocalizationManager.Translate(_cultureInfo, "AirChangesAt50", false, false, correctedFlowRefPressureValue, correctedFlowRefPressureValue), ParaStyle_BoldNormalText);

                CreateAirChangeCell(row.Cells[1], airChanges);
            }
        }

        /// <summary>
        /// Adds the air leakage flow row only when airFlow has a value.
        /// </summary>
        private void CreateAirLeakageAtCombinedDataRow(WTable table, string correctedFlowRefPressureValue, double? airFlow)
        {
            if (airFlow != null)
            {
                WTableRow row = table.AddRow();
                // The flow label also receives the formatted flow reference pressure twice.
                AddParagraphToCellConvertHtml(row.Cells[0], LocalizationManager.Translate(_cultureInfo, "AirFlowAtNPaISO9972", false, false, correctedFlowRefPressureValue, correctedFlowRefPressureValue), ParaStyle_BoldNormalText);

                CreateFlowUnitCell(row.Cells[1], airFlow);
            }
        }

        /// <summary>
        /// Adds the effective leakage area row only when the area has a value.
        /// </summary>
        private void CreateEffectiveLeakageAreaCombinedDataRow(WTable table, string correctedELARefPressureValue, double? effectiveLeakageArea)
        {
            if (effectiveLeakageArea != null)
            {
                WTableRow row = table.AddRow();
                // The ELA label takes one pressure argument, unlike the flow labels above.
                AddParagraphToCellConvertHtml(row.Cells[0], LocalizationManager.Translate(_cultureInfo, "EffectiveLeakageAreaAtNPa", false, false, correctedELARefPressureValue), ParaStyle_BoldNormalText);

                CreateSquareLeakageCell(row.Cells[1], effectiveLeakageArea);
            }
        }

        /// <summary>
        /// isEnvelope only picks the label key; the value cell is filled the same way either way.
        /// </summary>
        private void CreateSpecificLeakageAreaAtCombinedDataRow(WTable table, string correctedELARefPressureValue, double? specificLeakageArea, bool isEnvelope)
        {
            if (specificLeakageArea != null)
            {
                WTableRow row = table.AddRow();
                // The envelope label is chosen when isEnvelope is true; the floor label otherwise.
                if (isEnvelope)
                {
                    AddParagraphToCellConvertHtml(row.Cells[0], LocalizationManager.Translate(_cultureInfo, "SpecificEffectiveLeakageAreaEnvelopeAtNPa", false, false, correctedELARefPressureValue, correctedELARefPressureValue), ParaStyle_BoldNormalText);
                }
                else
                {//We need another row for the dynamic version here, which is covered by SpecificLeakageAreaFloor...
                    AddParagraphToCellConvertHtml(row.Cells[0], LocalizationManager.Translate(_cultureInfo, "SpecificEffectiveLeakageAreaFloorAtNPa", false, false, correctedELARefPressureValue, correctedELARefPressureValue), ParaStyle_BoldNormalText);
                }

                CreateSpecificLeakageAreaCell(row.Cells[1], specificLeakageArea);
            }
        }

        /// <summary>
        /// Adds the normalized leakage area row only when a value exists; its label gets the ELA
        /// reference pressure once.
        /// </summary>
        private void CreateNormalizedLeakageAreaAtCombinedDataRow(WTable table, string correctedELARefPressureValue, double? normalizedLeakageArea)
        {
            if (normalizedLeakageArea != null)
            {
                WTableRow row = table.AddRow();
                AddParagraphToCellConvertHtml(row.Cells[0], LocalizationManager.Translate(_cultureInfo, "NormalizedLeakageArea", false, false, correctedELARefPressureValue), ParaStyle_BoldNormalText);

                CreateNormalizedLeakageAreaCell(row.Cells[1], normalizedLeakageArea);
            }
        }

        //Selsato methodology implemented in testSetResults
        /// <summary>
        /// Gets the Pressure Bars
        /// Consolidates all the duplicated code, and any modifications that should always be here but were in the 380-2019 document...
        /// </summary>
        private void CreateTestSetResultsTable(WSection section, rCloudTestDTO test, rCloudTestDataSetDTO testDataSet, 
                                                int startIndex, List<rCloudPressureTargetDTO> pressureTargets, List<rCloudBaselineTargetDTO> baselineTargets)
        {
            // Width, in the same units as the column widths below, of the label column;
            // multi-point tests get 35 instead of 50, which leaves more room for value columns.
            float extraHeaderSpace = 50;
            if(test.IsMultiPointTest == true)
            {
                extraHeaderSpace = 35;
            }

            // endIndex is the last target shown in this table, clamped to the list. For example,
            // with 10 targets, startIndex 8 and a cap of 4, it would be 11 and is clamped to 9.
            int endIndex = startIndex + CalculateMaxTestResultsColumns(pressureTargets.Count()) - 1;
            if (endIndex >= pressureTargets.Count)
            {
                endIndex = pressureTargets.Count - 1;
            }

            WTable table = AddTableToSection(section, TableStyle_NoBorderLines);

            // The label column takes extraHeaderSpace and the value columns share the rest. For
            // example, three targets in a multi-point test pass 3 columns and 65 to
            // CreateEqualColumnWidths.
            List<float> columnWidths = CreateEqualColumnWidths(endIndex - startIndex + 1, 100f - extraHeaderSpace);
            columnWidths.Insert(0, extraHeaderSpace);
            WTableRow row = AddFirstRowToTable(section, table, columnWidths);
            // The first row holds the raw building pressure per target; its label carries the
            // pressure unit.
            AddParagraphToCell(row.Cells[0], LocalizationManager.Translate(_cultureInfo, "BuildingPressureUnits", false, false, _unitSet.PressureUnit.Display), ParaStyle_NormalText);
            AddBorderToCell(row.Cells[0], BorderStyle.Single, true, false, false, false);

            // The baseline average is subtracted from each target's AvgPrA below to get the
            // induced pressure.
            double averageBaseLine = CalculateBeforeAndAfterBaselineAverage(baselineTargets);

            WTableRow row2 = table.AddRow();
            AddParagraphToCell(row2.Cells[0], LocalizationManager.Translate(_cultureInfo, "InducedPressureUnits", false, false, _unitSet.PressureUnit.Display), ParaStyle_NormalText);

            // FanRanges is split on commas with empty entries dropped, then reversed. For example,
            // "Open,A,B" yields rows in the order B, A, Open. Entries are not trimmed.
            List<string> ranges = test.FanRanges.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
            ranges.Reverse();
            
            // Only the exact "Selsato " prefix with a trailing space is removed from the model
            // label. A model containing "Selsato" with no following space keeps its name
            // unchanged.
            string modelName = test.FanModel.Contains("Selsato") ? test.FanModel.Replace("Selsato ", "") : test.FanModel;


            // One row per fan range, keyed by the range text. A repeated range name makes Add
            // throw, which ends in the exception report from CreatePDFReport.
            Dictionary<string, WTableRow> rangeRowDictionary = new Dictionary<string, WTableRow>();

            // Range rows sit between the induced pressure row and the flow rows, labelled with the
            // model name and range.
            for (int i = 0; i < ranges.Count; i++)
            {
                WTableRow nextRow = table.AddRow();
                AddParagraphToCell(nextRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "FanPressureByModelRangeUnits", false, false, 
                    modelName, ranges[i], _unitSet.PressureUnit.Display), ParaStyle_NormalText);
                rangeRowDictionary.Add(ranges[i], nextRow);
            }

            // Gauge flow, measured flow, envelope flow and error follow as the last four rows,
            // each label carrying the flow unit except the error row.
            WTableRow gaugeFlowRow = table.AddRow();
            AddParagraphToCellConvertHtml(gaugeFlowRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "GaugeFlowISO9972") + " (" + _unitSet.FlowUnit.Display + ")", ParaStyle_NormalText);
            WTableRow measuredFlowRow = table.AddRow();
            AddParagraphToCellConvertHtml(measuredFlowRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "MeasuredFlowISO9972") + " (" + _unitSet.FlowUnit.Display + ")", ParaStyle_NormalText);
            WTableRow envelopeFlowRow = table.AddRow();
            AddParagraphToCellConvertHtml(envelopeFlowRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "EnvelopeFlowISO9972") + " (" + _unitSet.FlowUnit.Display + ")", ParaStyle_NormalText);
            WTableRow errorFlowRow = table.AddRow();
            AddParagraphToCell(errorFlowRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "Error"), ParaStyle_NormalText);

            // Border flags on the label cells of the first and last rows; the value cells get
            // theirs inside the loop.
            AddBorderToCell(row.Cells[0], BorderStyle.Single, true, true, false, false);
            // I believe this is here to cover the fact that a value as "NULL"/Not Allowed to print here, in terms of our PDF methodology that exists...
            AddBorderToCell(errorFlowRow.Cells[0], BorderStyle.Single, true, false, false, true);

            // i1 is the table column for target i; column 0 holds the labels, so it starts at 1
            // whatever startIndex is.
            int i1 = 1;
            for (int i = startIndex; i <= endIndex; i++)
            {
                // Building pressure is the target's AvgPrA, converted from Pascals.
                double appliedPressure = Conversion.UnitConvert(pressureTargets[i].AvgPrA, Units.Pascals, _unitSet.PressureUnit.UnitEnum);
                AddParagraphToCell(row.Cells[i1], appliedPressure.ToString(_averagePressureFormat, _cultureInfo.NumberFormat), ParaStyle_NormalText);
                AddBorderToCell(row.Cells[i1], BorderStyle.Single, false, true, false, false);

                // The baseline is subtracted in Pascals before conversion. For example, AvgPrA
                // -50.3 with a baseline of -0.8 gives -49.5 Pa.
                double appliedInducedPressure = Conversion.UnitConvert(pressureTargets[i].AvgPrA - averageBaseLine, Units.Pascals, _unitSet.PressureUnit.UnitEnum);
                AddParagraphToCell(row2.Cells[i1], appliedInducedPressure.ToString(_averagePressureFormat, _cultureInfo.NumberFormat), ParaStyle_NormalText);
                
                //Helps create the table's row off of the Average PressureB for a pressure target by range
                foreach(string range in rangeRowDictionary.Keys)
                {
                    // Exact string comparison: a target's fan pressure AvgPrB appears only in the
                    // row whose key equals its Range, so " A" with a space would not match "A".
                    if (pressureTargets[i].Range == range)
                    {
                        double fanAppliedPressure = Conversion.UnitConvert(pressureTargets[i].AvgPrB, Units.Pascals, _unitSet.PressureUnit.UnitEnum);
                        AddParagraphToCell(rangeRowDictionary[range].Cells[i1], fanAppliedPressure.ToString(_averagePressureFormat, _cultureInfo.NumberFormat), ParaStyle_NormalText);
                    }
                    else
                    {
                        // Non-matching range rows get an empty paragraph, so every cell in those
                        // rows still holds content.
                        AddParagraphToCell(rangeRowDictionary[range].Cells[i1], "", ParaStyle_NormalText);
                    }

                    //Add a border between the extra ranges and the last column which determines the actual pressure target only...
                    if (i == endIndex)
                    {
                        AddBorderToCell(rangeRowDictionary[range].Cells[i1], BorderStyle.Single, false, false, true, false);
                    }
                }
                // Gauge flow is the target's AvgFlow, converted from CFM.
                double gaugeFlowFan = Conversion.UnitConvert(pressureTargets[i].AvgFlow, Units.CFM, _unitSet.FlowUnit.UnitEnum);
                AddParagraphToCell(gaugeFlowRow.Cells[i1], gaugeFlowFan.ToString(_flowFormat, _cultureInfo.NumberFormat), ParaStyle_NormalText);
                //This would normally be calculated with an adjustment factor, which is confusing in the Resnet 380 PDF, however that adjustment factor has been combined with the original PrB...

                double measuredFlow = Conversion.UnitConvert(pressureTargets[i].IntermediateFlow, Units.CFM, _unitSet.FlowUnit.UnitEnum);
                // Measured flow prints IntermediateFlow, and envelope flow prints CorrectedFlow,
                // both converted from CFM.
                AddParagraphToCell(measuredFlowRow.Cells[i1], measuredFlow.ToString(_flowFormat, _cultureInfo.NumberFormat), ParaStyle_NormalText);
                double envelopeFlow = Conversion.UnitConvert(pressureTargets[i].CorrectedFlow, Units.CFM, _unitSet.FlowUnit.UnitEnum);
                AddParagraphToCell(envelopeFlowRow.Cells[i1], envelopeFlow.ToString(_flowFormat, _cultureInfo.NumberFormat), ParaStyle_NormalText);
                // Defaults to the translated "Unknown" when no error value is stored.
                string error = LocalizationManager.Translate(_cultureInfo, "Unknown", true);
                // Rounded to one decimal and suffixed with "%". For example, 2.46 prints as
                // "2.5%".
                if (pressureTargets[i].Error != null)
                    error = Math.Round((double)pressureTargets[i].Error, 1).ToString("F1", _cultureInfo.NumberFormat) + "%";
                AddParagraphToCell(errorFlowRow.Cells[i1], error, ParaStyle_NormalText);
                //This is simple as the Pressure target tells us what kind of error it is... positive or negative
                AddBorderToCell(errorFlowRow.Cells[i1], BorderStyle.Single, false, false, false, true);

                // Only the last column of this table gets this extra border flag on each of its
                // non-range rows.
                if (i == endIndex)
                {
                    AddBorderToCell(row.Cells[i1], BorderStyle.Single, false, false, true, false);
                    AddBorderToCell(row2.Cells[i1], BorderStyle.Single, false, false, true, false);
                    AddBorderToCell(gaugeFlowRow.Cells[i1], BorderStyle.Single, false, false, true, false);
                    AddBorderToCell(measuredFlowRow.Cells[i1], BorderStyle.Single, false, false, true, false);
                    AddBorderToCell(envelopeFlowRow.Cells[i1], BorderStyle.Single, false, false, true, false);
                    AddBorderToCell(errorFlowRow.Cells[i1], BorderStyle.Single, false, false, true, false);
                }
                // Moves to the next table column in step with i.
                i1++;
            }
        }

        /// <summary>
        /// Opens a new section for the notes and the flow equation parameters.
        /// </summary>
        private void CreateRemainingPages(WordDocument wordDocument, rCloudTestDTO test)
        {
            //Create the Word Document, and the 1st Section -- there will be more as we have different paragraphs
            WSection section = AddSectionToWordDocument(wordDocument, PageOrientation.Portrait);

            //Notes Section
            AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "TestNotes", true));
            // Null, empty or whitespace-only notes are replaced by the translated "No notes
            // entered" message.
            AddNormalTextParagraph(section, !string.IsNullOrWhiteSpace(test.Notes) ? test.Notes : LocalizationManager.Translate(_cultureInfo, "NoNotesEntered"));
            AddSpacerParagraph(section);

            //print the Flow Equation Parameters Section, dragging the test as a whole around, really only for Ratio and AmalgalationK...
            CreateFlowEquationParametersSection(section, test.FlowEPFan, test);

        }

        // A section on RESNET 380 Blower Door Test Compliance for Forms 321-329, 3210, 3213, 3214, and 3215.
        private void CreateResnet380ComplianceVerificationChecklistSection(WordDocument wordDocument, rCloudResnet380BlowerDoorTest resnet380BlowerDoorTest)
        {
            // Writes nothing, not even a section, when the test object is null.
            if (resnet380BlowerDoorTest != null)
            {
                WSection section = AddSectionToWordDocument(wordDocument, PageOrientation.Portrait);

                AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "ComplianceVerification", true));

                WTable table = AddTableToSection(section, TableStyle_BorderLines);

                // A bordered table with a wide label column (80) and a narrow answer column (20).
                List<float> columnWidths = new List<float> { 80f, 20f };
                WTableRow row = AddFirstRowToTable(section, table, columnWidths);

                // Each row pairs a translated checklist label with the matching property of the
                // test object, in form order.
                CreateComplianceVerificationRow(row, LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor321"), resnet380BlowerDoorTest.Fenstration321);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor322"), resnet380BlowerDoorTest.AttachedGarages322);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor323"), resnet380BlowerDoorTest.Crawlspaces323);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor324"), resnet380BlowerDoorTest.AtticDoors324);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor325"), resnet380BlowerDoorTest.BasementDoors325);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor326"), resnet380BlowerDoorTest.InteriorDoors326);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor327"), resnet380BlowerDoorTest.ChimneyDampers327);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor328"), resnet380BlowerDoorTest.GasVents328);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor329"), resnet380BlowerDoorTest.Fans329);
                // 321 supply to 326 Note: While some homes do require conditioned access for some types of tests, as described in Table 4.2.1(1) of ANSI/RESNET/ACCA/ICC 380-2016*, this is not one of those tests.

                // 3210 Wrapped in line with QA App
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor32101"), resnet380BlowerDoorTest.Dampers3210);
                // Both 3210 label rows read the same Dampers3210 value, so they always show the
                // same answer.
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor32102"), resnet380BlowerDoorTest.Dampers3210);
                // 3211 Wrapped in line with QA App
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor32111"), resnet380BlowerDoorTest.NonDamperedOpenings3211);
                // All five 3211 label rows read NonDamperedOpenings3211 and show the same answer.
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor32112"), resnet380BlowerDoorTest.NonDamperedOpenings3211);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor32113"), resnet380BlowerDoorTest.NonDamperedOpenings3211);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor32114"), resnet380BlowerDoorTest.NonDamperedOpenings3211);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor32115"), resnet380BlowerDoorTest.NonDamperedOpenings3211);

                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor3212"), resnet380BlowerDoorTest.FanLouvers3212);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor3213"), resnet380BlowerDoorTest.EvaporativeCoolers3213);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor3214"), resnet380BlowerDoorTest.Vents3214);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor3215"), resnet380BlowerDoorTest.Registers3215);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor3216"), resnet380BlowerDoorTest.PlumbingDrains3216);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor3217"), resnet380BlowerDoorTest.CombustionAppliances3217);

                // The leakage test purpose row is added only for single-point tests.
                if (resnet380BlowerDoorTest.IsMultiPointTest == false)
                {
                    // Only a value of true prints "Yes"; any other value prints "No".
                    string purpose = resnet380BlowerDoorTest.LeakageTestPurpose351 == true ? LocalizationManager.Translate(_cultureInfo, "Yes") : LocalizationManager.Translate(_cultureInfo, "No");
                    CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet380BlowerDoor351"), purpose);
                }

                // 351 Wrapped with the table as a reflection of the QA app.
            }
        }

        // A section on RESNET 380-2019 Blower Door Test Compliance for Forms 421-429, 4210, 4213, 4214, and 4215.
        private void CreateResnet380_2019ComplianceVerificationChecklistSection(WordDocument wordDocument, rCloudResnet380_2019BlowerDoorTest resnet380_2019BlowerDoorTest)
        {
            // Writes nothing when the 2019 test object is null.
            if (resnet380_2019BlowerDoorTest != null)
            {
                WSection section = AddSectionToWordDocument(wordDocument, PageOrientation.Portrait);

                AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "ComplianceVerification", true));

                WTable table = AddTableToSection(section, TableStyle_BorderLines);

                // Same 80/20 bordered layout as the 2016 checklist.
                List<float> columnWidths = new List<float> { 80f, 20f };
                WTableRow row = AddFirstRowToTable(section, table, columnWidths);

                // Same row pattern as the 2016 checklist, using the 2019 label keys and
                // properties.
                CreateComplianceVerificationRow(row, LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor421"), resnet380_2019BlowerDoorTest.Fenstration421);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor422"), resnet380_2019BlowerDoorTest.AttachedGarages422);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor423"), resnet380_2019BlowerDoorTest.Crawlspaces423);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor424"), resnet380_2019BlowerDoorTest.AtticDoors424);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor425"), resnet380_2019BlowerDoorTest.BasementDoors425);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor426"), resnet380_2019BlowerDoorTest.InteriorDoors426);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor427"), resnet380_2019BlowerDoorTest.ChimneyDampers427);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor428"), resnet380_2019BlowerDoorTest.GasVents428);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor429"), resnet380_2019BlowerDoorTest.Fans429);
                // 421 supply to 426 Note: While some homes do require conditioned access for some types of tests, as described in Table 4.2.1(1) of ANSI/RESNET/ACCA/ICC 380-2016*, this is not one of those tests.

                // 4210 Wrapped in line with QA App
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor42101"), resnet380_2019BlowerDoorTest.Dampers4210);
                // Both 4210 label rows read Dampers4210.
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor42102"), resnet380_2019BlowerDoorTest.Dampers4210);
                // 4211 Wrapped in line with QA App
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor42111"), resnet380_2019BlowerDoorTest.NonDamperedOpenings4211);

                // These four rows read NonDamperedOpenings4211, like the 4211 row above,
                // so all five 4211 rows show the same answer.
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor42112"), resnet380_2019BlowerDoorTest.NonDamperedOpenings4211);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor42113"), resnet380_2019BlowerDoorTest.NonDamperedOpenings4211);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor42114"), resnet380_2019BlowerDoorTest.NonDamperedOpenings4211);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor42115"), resnet380_2019BlowerDoorTest.NonDamperedOpenings4211);

                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor4212"), resnet380_2019BlowerDoorTest.FanLouvers4212);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor4213"), resnet380_2019BlowerDoorTest.EvaporativeCoolers4213);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor4214"), resnet380_2019BlowerDoorTest.Vents4214);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor4215"), resnet380_2019BlowerDoorTest.Registers4215);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor4216"), resnet380_2019BlowerDoorTest.PlumbingDrains4216);
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor4217"), resnet380_2019BlowerDoorTest.CombustionAppliances4217);
                // This 4218 air bypass row has no counterpart in the 2016 checklist.
                CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor4218"), resnet380_2019BlowerDoorTest.RequiredAirBypass4218);

                // 4216 Supply to 4218 Wrapped with the table as a reflection of the QA app.

                if (resnet380_2019BlowerDoorTest.IsMultiPointTest == false)
                {
                    // As in the 2016 checklist, only true prints "Yes", and multi-point tests omit
                    // this row.
                    string purpose = resnet380_2019BlowerDoorTest.LeakageTestPurpose451 == true ? LocalizationManager.Translate(_cultureInfo, "Yes") : LocalizationManager.Translate(_cultureInfo, "No");
                    CreateComplianceVerificationRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Resnet3802019BlowerDoor451"), purpose);
                } // 451 is at the end of the table as a reflection of the QA app.

            }
        }//End 380-2019 version
        #endregion Override Methods to Create PDF

    }
}

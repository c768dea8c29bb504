/*
 * Builds the shared sections of a translated, unit-converted test report as Syncfusion DocIO
 * sections, tables and paragraphs, and leaves the whole document and the per-data-set results to
 * subclasses through CreatePDFReport and CreateTestSetResults. The constructor works out the
 * numeric format strings and translated fallback words once, from the unit set and culture. Each
 * section builder then converts stored values (CFM, square feet, pascals, Fahrenheit, metres) into
 * the chosen units and formats them with those cached strings. SetFlags records whether the test
 * has a technician, location and test type, and several builders read those flags, so it must run
 * for a test before that test's sections are written. Output appears in call order, and photos
 * come either from local paths or from Azure blob storage over HTTP.
 */
using CommonCalcApp;
using GallaLia;
using ZennoLia;
using PelneVia.Common;
using PelneVia.Enums;
using RalraRio.DTO;
using RalraRio.Enums;
using PrilaVel;
using PrivoMex;
using Syncfusion.DocIO.DLS;
using Syncfusion.Drawing;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace TaldeRen
{
	/// <summary>
	/// Abstract base for report creators. It holds the unit set, the cached format strings and the
	/// per-test presence flags. Every helper appends straight into the section, table or row it is
	/// given, so the order of calls in a subclass is the order of content in the document.
	/// </summary>
	public abstract class BaseTranslatedReportCreator : BasePDFCreator
	{
		/// <summary>
		/// Map provider. Only its SiteProvider is read here, when the GPS validation row picks the
		/// map link pattern.
		/// </summary>
		protected MapImageProvider _provider;
		/// <summary>
		/// Unit set that output is converted into. Builders convert from the fixed base unit of
		/// each stored value into the matching unit of this set before formatting.
		/// </summary>
		protected UnitSet _unitSet;
		/// <summary>
		/// Format strings cached by the constructor from _unitSet. They are readonly, so assigning
		/// a new _unitSet later does not change them.
		/// </summary>
		protected readonly string _pressureFormat;
		protected readonly string _averagePressureFormat;
		protected readonly string _flowFormat;
		protected readonly string _squareLeakageFormat;
		protected readonly string _flowPerAreaFormat;
		protected readonly string _squareNumberFormat;
		protected readonly string _linearNumberFormat;
		protected readonly string _cubicNumberFormat;
		/// <summary>
		/// Translated "Unknown" text. Most cell and row helpers start from this value and replace
		/// it only when the nullable input has a value.
		/// </summary>
		protected readonly string _unknownTranslation;
		/// <summary>
		/// Display text for CFM. Formula text and the flow-equation section use it whatever flow
		/// unit the unit set selects.
		/// </summary>
		protected readonly string _CFMDisplay;
		protected readonly string _squarePermeabilityFormat;
		protected readonly string _specificLeakageAreaFormat;
		protected readonly string _temperatureFormat;
		protected readonly string _CFMNumberFormat;
		/// <summary>
		/// Presence flags filled by SetFlags. They default to false, so before SetFlags runs, rows
		/// that depend on them show blanks or are left out.
		/// </summary>
		protected bool _testHasTechnician;
		protected bool _testHasTestLocation;
		protected bool _testHasTestType;
		/// <summary>
		/// Translated "not available" text. The constructor replaces the empty initial value.
		/// </summary>
		protected string _notAvailable = "";

		/// <summary>
		/// Subclasses produce the finished document as a stream. The photo arguments match those
		/// CreatePhotosSection accepts.
		/// </summary>
		public abstract MemoryStream CreatePDFReport(rCloudTestDTO test, bool includePhotos, bool downloadPhotos, IEnumerable<string> localPhotoUris = null);

		/// <summary>
		/// Writes the results for one data set. CreateTestResultsTable calls it once per data set,
		/// in TestSetNumber order.
		/// </summary>
		protected abstract void CreateTestSetResults(WSection section, rCloudTestDTO test, rCloudTestDataSetDTO testDataSet);

		/// <summary>
		/// Resolves the translated fallback words and every format string in one pass, so later row
		/// builders never query the unit set for formats. The base constructor runs first with the
		/// same culture, logger, class name and target.
		/// </summary>
		protected BaseTranslatedReportCreator(UnitSet unitSet, CultureInfo cultureInfo, MapImageProvider provider, IDebugLogger debugLogger, string className, FormatFor formatFor)
			: base(cultureInfo, debugLogger, className, formatFor)
		{
			_notAvailable = LocalizationManager.Translate(cultureInfo, "NotAvailable", false, false);
			_provider = provider;
			_unitSet = unitSet;
			_flowFormat = _unitSet.FlowUnit.GetNumericStringFormat(false, false);
			_pressureFormat = _unitSet.PressureUnit.GetNumericStringFormat(false, false);
			// Average pressure uses the same pressure unit as _pressureFormat but sets the first
			// flag, so averaged pressures can carry a different format from single readings.
			_averagePressureFormat = _unitSet.PressureUnit.GetNumericStringFormat(true, false);
			_squareLeakageFormat = _unitSet.SquareLeakageUnit.GetNumericStringFormat(false, false);
			_flowPerAreaFormat = _unitSet.FlowPerAreaUnit.GetNumericStringFormat(false, false);
			_squareNumberFormat = _unitSet.SquareInputUnit.GetNumericStringFormat(false, false);
			_linearNumberFormat = _unitSet.LinearUnit.GetNumericStringFormat(false, false);
			_cubicNumberFormat = _unitSet.CubicUnit.GetNumericStringFormat(false, false);
			_squarePermeabilityFormat = _unitSet.SquarePermeabilityUnit.GetNumericStringFormat(false, false);
			// Specific leakage area takes its format from the square permeability unit with the
			// second flag set. _squarePermeabilityFormat uses the same unit with neither flag.
			_specificLeakageAreaFormat = _unitSet.SquarePermeabilityUnit.GetNumericStringFormat(false, true);
			_unknownTranslation = LocalizationManager.Translate(_cultureInfo, "Unknown", false, false);
			_CFMDisplay = UnitInfo.GetDisplayForUnit(Units.CFM);
			// Fahrenheit temperatures use "#", which rounds to whole degrees (72.6 shows as 73).
			// Any other temperature unit uses "0.##", which keeps up to two decimals (21.456 shows
			// as 21.46, 21.5 as 21.5).
			_temperatureFormat = unitSet.TemperatureUnit.UnitEnum != Units.Fahrenheit ? "0.##" : "#";
			_CFMNumberFormat = UnitInfo.GetNumericStringFormat(Units.CFM, true, false);
		}

		/// <summary>
		/// Caches whether the test has a technician, a test location and a test type. Call it with
		/// the same test before any section builder, because the builders read these flags instead
		/// of checking the test again. A creator reused for a second test keeps the first test's
		/// flags until this runs again.
		/// </summary>
		public void SetFlags(rCloudTestDTO test)
		{
			_testHasTechnician = test.Technician != null;
			_testHasTestLocation = test.TestLocation != null;
			_testHasTestType = test.TestType != null;
		}

		/// <summary>
		/// Looks up the translated name by test type Id first and falls back to the stored Name
		/// when the lookup returns null or empty. A null test type gives an empty string.
		/// </summary>
		protected string TestTypeName(rCloudTestTypeDTO testType)
		{
			string testTypeName = "";
			if (testType != null)
			{
				testTypeName = TranslationHelper.GetTranslatedTestTypeNameForId(_cultureInfo, testType.Id);
				if (string.IsNullOrEmpty(testTypeName))
				{
					testTypeName = testType.Name;
				}
			}
			return testTypeName;
		}

		/// <summary>
		/// Returns the technician's FullName, or an empty string when there is no technician.
		/// </summary>
		protected string TechnicianName(rCloudTechnicianDTO technician)
		{
			string technicianName = "";
			if (technician != null)
			{
				technicianName = technician.FullName;
			}
			return technicianName;
		}

		/// <summary>
		/// Writes the pass/fail banner. It adds nothing when TestTarget is zero or negative.
		/// Otherwise it builds three strings from the pass/fail unit: targetText (prompt,
		/// comparison sign, target), resultText (the measured value) and formulaText (an HTML
		/// fragment showing how the value is derived). It then lays them out in a table, with the
		/// pass or fail cell on the left. testDTO.TestType must not be null.
		/// </summary>
		protected void CreateTestComplianceRow(WSection section, rCloudTestDTO testDTO)
		{
			if (testDTO.TestTarget <= 0d)
			{
				return;
			}

			// A test type either fixes the pass/fail unit or leaves the choice to the user. In the
			// second case, the unit stored on the test is used.
			EnumTestTypePassFailResultUnit passFailUnit;
			if (testDTO.TestType.PassFailResultUnit == EnumTestTypePassFailResultUnit.TestTypePassFailResultUnitUserSelected)
			{
				passFailUnit = testDTO.UserSelectedPassFailUnit;
			}
			else
			{
				passFailUnit = testDTO.TestType.PassFailResultUnit;
			}

			// Appends the comparison sign to the translated "Target" prompt. A comparison outside
			// the five handled values leaves the prompt with no separator before the value.
			// LessThanOrEqual with a target of 3 ACH at 50 gives "Target <= 3 ACH50".
			string targetText = LocalizationManager.Translate(_cultureInfo, "Target", true, false);
			if (testDTO.TestTargetComparison == EnumTestTargetComparison.TestTargetComparisonEqual)
			{
				targetText += ": ";
			}
			else if (testDTO.TestTargetComparison == EnumTestTargetComparison.TestTargetComparisonLessThan)
			{
				targetText += " < ";
			}
			else if (testDTO.TestTargetComparison == EnumTestTargetComparison.TestTargetComparisonLessThanOrEqual)
			{
				targetText += " <= ";
			}
			else if (testDTO.TestTargetComparison == EnumTestTargetComparison.TestTargetComparisonGreaterThan)
			{
				targetText += " > ";
			}
			else if (testDTO.TestTargetComparison == EnumTestTargetComparison.TestTargetComparisonGreaterThanOrEqual)
			{
				targetText += " >= ";
			}

			// Every branch below appends its value to this prompt. If passFailUnit matches no
			// case, the result line is just the prompt and the formula stays empty.
			string resultText = LocalizationManager.Translate(_cultureInfo, "YourResult", true, false) + ": ";
			string formulaText = "";
			// The reference pressure is appended directly after the unit label with no space. A
			// FanFlowRefPressure of 50 makes "ACH" read "ACH50" in both the target and result
			// text.
			string referencePressure = testDTO.TestType.FanFlowRefPressure.ToString();

			switch (passFailUnit)
			{
				case EnumTestTypePassFailResultUnit.TestTypePassFailResultUnitAch:
				{
					// ACH result: AchResult rounded to two places and written with "F2", so 4.567
					// becomes "4.57". The formula shows a flow times 60 divided by the test Volume
					// with the cubic-feet label.
					string volumeDisplay = UnitInfo.GetDisplayForUnit(Units.CubicFeet);
					targetText += string.Format("{0} ACH{1}", testDTO.TestTarget, referencePressure);
					resultText = resultText + Math.Round(testDTO.AchResult, 2).ToString("F2", _cultureInfo.NumberFormat) + " ACH" + referencePressure;
					// When a Resnet380BlowerDoorTest record exists with LeakageTestPurpose351 set,
					// the formula shows the adjusted flow; otherwise it shows the corrected flow.
					// The displayed result is AchResult in both cases.
					if (testDTO.Resnet380BlowerDoorTest != null && testDTO.Resnet380BlowerDoorTest.LeakageTestPurpose351)
					{
						formulaText = string.Format("({0} {1}{2} * 60 / {3} {4})", Math.Round(testDTO.AdjustedFlowResult, 2).ToString("F2", _cultureInfo.NumberFormat), _CFMDisplay, referencePressure, testDTO.Volume, volumeDisplay);
					}
					else
					{
						formulaText = string.Format("({0} {1}{2} * 60 / {3} {4})", Math.Round(testDTO.CorrectedFlowResult, 2).ToString("F2", _cultureInfo.NumberFormat), _CFMDisplay, referencePressure, testDTO.Volume, volumeDisplay);
					}
					break;
				}
				case EnumTestTypePassFailResultUnit.TestTypePassFailResultUnitCfm:
				{
					// Result and formula both round AdjustedFlowResult to the CFM decimal count
					// and format it the same way, so the two numbers always match.
					int decimals = UnitInfo.GetNumberOfRoundingDecimals(Units.CFM, true);
					string numberFormat = UnitInfo.GetNumericStringFormat(Units.CFM, true, false);
					targetText += string.Format("{0} {1}", testDTO.TestTarget, _CFMDisplay);
					resultText = resultText + Math.Round(testDTO.AdjustedFlowResult, decimals).ToString(numberFormat, _cultureInfo.NumberFormat) + " " + _CFMDisplay;
					// The formula text uses "<" only for a LessThan comparison and "<=" for every
					// other comparison.
					string comparison = testDTO.TestTargetComparison == EnumTestTargetComparison.TestTargetComparisonLessThan ? "<" : "<=";
					formulaText = string.Format("({0} {1} {2} {3}: {4} {5})", Math.Round(testDTO.AdjustedFlowResult, decimals).ToString(numberFormat, _cultureInfo.NumberFormat), _CFMDisplay, comparison, LocalizationManager.Translate(_cultureInfo, "Target", true, false), testDTO.TestTarget, _CFMDisplay);
					break;
				}
				case EnumTestTypePassFailResultUnit.TestTypePassFailResultUnitCfmPer100SquareFeet:
				{
					int decimals = UnitInfo.GetNumberOfRoundingDecimals(Units.CFMPer100SquareFeet, true);
					string numberFormat = UnitInfo.GetNumericStringFormat(Units.CFMPer100SquareFeet, true, false);
					string flowPerAreaDisplay = UnitInfo.GetDisplayForUnit(Units.CFMPer100SquareFeet);
					string areaDisplay = UnitInfo.GetDisplayForUnit(Units.SquareFeet);
					targetText += string.Format("{0} {1}", testDTO.TestTarget, flowPerAreaDisplay);
					// The flow is rounded first and then scaled to 100 square feet. An adjusted
					// flow of 1200 over 2400 square feet gives 1200 * 100 / 2400 = 50. This is
					// double division, so a SquareFootage of zero produces an infinite value
					// rather than an exception.
					double flowPer100SquareFeet = Math.Round(testDTO.AdjustedFlowResult, decimals) * (100d / testDTO.SquareFootage);
					resultText = resultText + flowPer100SquareFeet.ToString(numberFormat, _cultureInfo.NumberFormat) + " " + flowPerAreaDisplay;
					formulaText = string.Format("({0} {1} * 100 / {2} {3})", Math.Round(testDTO.AdjustedFlowResult, decimals).ToString(numberFormat, _cultureInfo.NumberFormat), _CFMDisplay, testDTO.SquareFootage, areaDisplay);
					break;
				}
				case EnumTestTypePassFailResultUnit.TestTypePassFailResultUnitAirPermeability:
				{
					int decimals = UnitInfo.GetNumberOfRoundingDecimals(Units.CFMPerSquareFoot, true);
					string numberFormat = UnitInfo.GetNumericStringFormat(Units.CFMPerSquareFoot, true, false);
					// Target and result are stored in CFM per square foot and converted into the
					// unit set's flow-per-area unit before rounding with the CFM-per-square-foot
					// decimal count.
					double target = Conversion.UnitConvert(testDTO.TestTarget, Units.CFMPerSquareFoot, _unitSet.FlowPerAreaUnit.UnitEnum);
					double airPermeability = Conversion.UnitConvert(testDTO.AirPermeabilityResult, Units.CFMPerSquareFoot, _unitSet.FlowPerAreaUnit.UnitEnum);
					// Single-point tests recompute the value as corrected flow over envelope area
					// instead of using the stored result: 1500 CFM over 6000 square feet is 0.25
					// before conversion. Multi-point tests keep AirPermeabilityResult.
					if (!testDTO.IsMultiPointTest)
					{
						airPermeability = Conversion.UnitConvert(testDTO.CorrectedFlowResult / testDTO.EnvelopeSurfaceArea, Units.CFMPerSquareFoot, _unitSet.FlowPerAreaUnit.UnitEnum);
					}
					string envelopeArea = CalculateEnvelopeSurfaceArea(testDTO);
					double correctedFlow = Conversion.UnitConvert(testDTO.CorrectedFlowResult, Units.CFM, _unitSet.FlowUnit.UnitEnum);
					string correctedFlowText = correctedFlow.ToString(_flowFormat, _cultureInfo.NumberFormat) + " " + _unitSet.FlowUnit.Display;
					targetText = targetText + Math.Round(target, decimals).ToString(numberFormat, _cultureInfo.NumberFormat) + " " + _unitSet.FlowPerAreaUnit.Display;
					resultText = resultText + Math.Round(airPermeability, decimals).ToString(numberFormat, _cultureInfo.NumberFormat) + " " + _unitSet.FlowPerAreaUnit.Display;
					// The formula shows the corrected flow in the set's flow unit over the
					// envelope area text that CalculateEnvelopeSurfaceArea formats.
					formulaText = "(" + correctedFlowText + " / " + envelopeArea + ")";
					break;
				}
				case EnumTestTypePassFailResultUnit.TestTypePassFailResultUnitAirPermeabilityMetric:
				{
					int decimals = UnitInfo.GetNumberOfRoundingDecimals(Units.CubicMetersPerHourPerSquareMeter, true);
					string numberFormat = UnitInfo.GetNumericStringFormat(Units.CubicMetersPerHourPerSquareMeter, true, false);
					// Here the target is read as cubic metres per hour per square metre, while the
					// result is still converted from CFM per square foot. Unlike the previous
					// case, there is no single-point recomputation.
					double target = Conversion.UnitConvert(testDTO.TestTarget, Units.CubicMetersPerHourPerSquareMeter, _unitSet.FlowPerAreaUnit.UnitEnum);
					double airPermeability = Conversion.UnitConvert(testDTO.AirPermeabilityResult, Units.CFMPerSquareFoot, _unitSet.FlowPerAreaUnit.UnitEnum);
					string envelopeArea = CalculateEnvelopeSurfaceArea(testDTO);
					double correctedFlow = Conversion.UnitConvert(testDTO.CorrectedFlowResult, Units.CFM, _unitSet.FlowUnit.UnitEnum);
					string correctedFlowText = correctedFlow.ToString(_flowFormat, _cultureInfo.NumberFormat) + " " + _unitSet.FlowUnit.Display;
					targetText = targetText + Math.Round(target, decimals).ToString(numberFormat, _cultureInfo.NumberFormat) + " " + _unitSet.FlowPerAreaUnit.Display;
					resultText = resultText + Math.Round(airPermeability, decimals).ToString(numberFormat, _cultureInfo.NumberFormat) + " " + _unitSet.FlowPerAreaUnit.Display;
					formulaText = "(" + correctedFlowText + " / " + envelopeArea + ")";
					break;
				}
				case EnumTestTypePassFailResultUnit.TestTypePassFailResultUnitSpecificLeakageArea:
				{
					// Leakage-area ratios use a fixed "ft²/ft²" label and up to eight decimals
					// instead of the unit set's formats.
					string ratioDisplay = "ft²/ft²";
					int decimals = 8;
					string numberFormat = "0.########";
					// Reads the first data set's floor value, falling back to 0 when that element
					// is null or has no value. The null-conditional operator guards only a null
					// element; an empty TestDataSets array still fails on the [0] index.
					double specificLeakageAreaFloor = testDTO.TestDataSets[0]?.SpecificLeakageAreaFloor.HasValue == true ? testDTO.TestDataSets[0].SpecificLeakageAreaFloor.Value : 0d;
					double specificLeakageArea = 0.00694 * specificLeakageAreaFloor;
					double effectiveLeakageArea = testDTO.TestDataSets[0]?.EffectiveLeakageArea.HasValue == true ? testDTO.TestDataSets[0].EffectiveLeakageArea.Value : 0d;
					targetText += string.Format("{0} {1}", testDTO.TestTarget, ratioDisplay);
					resultText = resultText + Math.Round(specificLeakageArea, decimals).ToString(numberFormat, _cultureInfo.NumberFormat) + " " + ratioDisplay;
					// The formula is built with the effective leakage area and SquareFootage
					// through string.Format, which uses the current culture rather than the report
					// culture.
					formulaText = string.Format("(0.00694 * {0} / {1})", effectiveLeakageArea, testDTO.SquareFootage);
					break;
				}
				case EnumTestTypePassFailResultUnit.TestTypePassFailResultUnitNormalizedLeakageArea:
				{
					string ratioDisplay = "ft²/ft²";
					int decimals = 8;
					string numberFormat = "0.########";
					double specificLeakageAreaFloor = testDTO.TestDataSets[0]?.SpecificLeakageAreaFloor.HasValue == true ? testDTO.TestDataSets[0].SpecificLeakageAreaFloor.Value : 0d;
					// The floor value and the normalized leakage area are both converted from
					// square inches per square foot into square feet per square foot before
					// rounding to eight places.
					double specificLeakageArea = Conversion.UnitConvertPer(specificLeakageAreaFloor, Units.SquareInches, Units.SquareFeet, Units.SquareFeet, Units.SquareFeet);
					double normalizedLeakageAreaValue = testDTO.TestDataSets[0]?.NormalizedLeakageArea.HasValue == true ? testDTO.TestDataSets[0].NormalizedLeakageArea.Value : 0d;
					double normalizedLeakageArea = Conversion.UnitConvertPer(normalizedLeakageAreaValue, Units.SquareInches, Units.SquareFeet, Units.SquareFeet, Units.SquareFeet);
					targetText += string.Format("{0} {1}", testDTO.TestTarget, ratioDisplay);
					resultText = resultText + Math.Round(normalizedLeakageArea, decimals).ToString(numberFormat, _cultureInfo.NumberFormat) + " " + ratioDisplay;
					// The exponent is written as <sup> markup. It only renders as a superscript
					// because ConvertHtmlToPDF processes formulaText below.
					formulaText = "(" + Math.Round(specificLeakageArea, decimals).ToString(numberFormat, _cultureInfo.NumberFormat) + " * (" + testDTO.NumberOfStoreys + ")<sup>0.4</sup>)";
					break;
				}
				case EnumTestTypePassFailResultUnit.TestTypePassFailResultUnitEffectiveLeakageArea:
				{
					int decimals = UnitInfo.GetNumberOfRoundingDecimals(Units.SquareInches, true);
					string numberFormat = UnitInfo.GetNumericStringFormat(Units.SquareInches, true, false);
					// ELA, intercept and slope fall back to 0 when missing, so the formula still
					// renders, with zeros.
					double effectiveLeakageArea = testDTO.EffectiveLeakageAreaResult.HasValue ? testDTO.EffectiveLeakageAreaResult.Value : 0d;
					double intercept = testDTO.CalculatedInterceptResult.HasValue ? testDTO.CalculatedInterceptResult.Value : 0d;
					double slope = testDTO.CalculatedSlopeResult.HasValue ? testDTO.CalculatedSlopeResult.Value : 0d;
					string leakageAreaDisplay = UnitInfo.GetDisplayForUnit(Units.SquareInches);
					targetText += string.Format("{0} {1}", testDTO.TestTarget, leakageAreaDisplay);
					resultText = resultText + Math.Round(effectiveLeakageArea, decimals).ToString(numberFormat, _cultureInfo.NumberFormat) + " " + leakageAreaDisplay;
					// Intercept and slope are rounded to two places for the formula, and the
					// exponent is wrapped in <sup> markup like the normalized-area case.
					formulaText = "(" + Math.Round(intercept, 2).ToString("F2", _cultureInfo.NumberFormat) + " * 0.567 * 4<sup>(" + Math.Round(slope, 2).ToString("F2", _cultureInfo.NumberFormat) + " - 0.5)</sup>)";
					break;
				}
			}

			WTable table = AddTableToSection(section, TableStyle_NoBorderLines);
			// Three columns summing to 100. The narrow middle column separates the pass/fail cell
			// from the result cell.
			List<float> columnWidths = new List<float> { 25.0f, 0.33f, 74.67f };
			WTableRow row = AddFirstRowToTable(section, table, columnWidths);
			WTableCell cell = row.Cells[0];
			// Only the Pass value counts as a pass. Every other ResultComplaint value, including
			// unset ones, is drawn as Fail in the fail colour.
			if (testDTO.ResultComplaint == EnumTestResultCompliant.TestResultCompliantPass)
			{
				AddParagraphToCell(cell, LocalizationManager.Translate(_cultureInfo, "Pass", false, false), ParaStyle_PassComplianceLarge);
				FormatPassFailComplianceCell(cell, _passComplianceColor);
			}
			else
			{
				AddParagraphToCell(cell, LocalizationManager.Translate(_cultureInfo, "Fail", false, false), ParaStyle_FailComplianceLarge);
				FormatPassFailComplianceCell(cell, _failComplianceColor);
			}

			cell = row.Cells[2];
			cell.CellFormat.Borders.BorderType = BorderStyle.Double;
			cell.CellFormat.Borders.Color = Color.Black;
			// The result text, then the formula markup through ConvertHtmlToPDF, then a line break
			// and the target all go into one paragraph of the right-hand cell. The trailing space
			// keeps the result and formula apart.
			IWParagraph paragraph = AddParagraphToCell(cell, resultText + " ", ParaStyle_SubSectionHeaderText);
			ConvertHtmlToPDF(paragraph, formulaText);
			paragraph.AppendBreak(BreakType.LineBreak);
			paragraph.AppendText(targetText);
			AddSpacerParagraph(section);
		}

		/// <summary>
		/// Six prompt/value rows. The first uses the row from AddFirstRowToTable, which sets the
		/// column widths; the rest are added with AddRow. Technician fields stay blank unless
		/// SetFlags found a technician.
		/// </summary>
		protected void CreateTestInformationSection(WSection section, rCloudTestDTO test)
		{
			AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "TestInformation", true, false));
			WTable table = AddTableToSection(section, TableStyle_NoBorderLines);

			List<float> columnWidths = new List<float> { 50.0f, 50.0f };
			WTableRow row = AddFirstRowToTable(section, table, columnWidths);
			AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "TestName", true, false), test.LocationName != null ? test.LocationName : "");
			// The local date uses a fixed year-month-day pattern with a 12-hour clock and AM/PM
			// designator, followed by the stored time zone text in parentheses. No format provider
			// is passed, so the designator comes from the current culture.
			AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "TestDate", true, false), test.TestLocalDate.ToString("yyyy-MM-dd hh:mm tt") + " (" + test.TestTimeZone + ")");
			AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "ExportId", true, false), test.ExportId);
			AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "CompanyName", true, false), _testHasTechnician ? test.Technician.CompanyName : "");
			AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "TechnicianName", true, false), _testHasTechnician ? test.Technician.FullName : "");
			AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "TechnicianEmail", true, false), _testHasTechnician ? test.Technician.EmailAddress : "");
			AddSpacerParagraph(section);
		}

		/// <summary>
		/// Virtual so subclasses can change the building block. The address lines are joined by
		/// AddressHelper, and CreateLocationRows then appends year built and elevation to the same
		/// table. Location fields are blank when the test has no location.
		/// </summary>
		protected virtual void CreateBuildingInformationSection(WSection section, rCloudTestDTO test)
		{
			AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "BuildingInformation", true, false));
			WTable table = AddTableToSection(section, TableStyle_NoBorderLines);

			List<float> columnWidths = new List<float> { 50.0f, 50.0f };
			WTableRow row = AddFirstRowToTable(section, table, columnWidths);
			AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "Address", true, false), _testHasTestLocation ? AddressHelper.DisplayAddressLines(test.TestLocation.SuiteNumber, test.TestLocation.Address1, test.TestLocation.Address2) : "");
			AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "City", true, false), _testHasTestLocation ? test.TestLocation.City : "");
			AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "State", true, false), _testHasTestLocation ? test.TestLocation.State : "");
			AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "ZipOrPostalCode", true, false), _testHasTestLocation ? test.TestLocation.Zip : "");
			AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Country", true, false), _testHasTestLocation ? test.TestLocation.Country : "");
			CreateLocationRows(table, test);
		}

		/// <summary>
		/// Four rows in a fixed order (address verified, building coordinates, GPS validation,
		/// distance) with no section header. The GPS row reads _provider, so a provider must have
		/// been supplied.
		/// </summary>
		protected void CreateGPSMapSection(WSection section, rCloudTestDTO test)
		{
			WTable table = AddTableToSection(section, TableStyle_NoBorderLines);

			List<float> columnWidths = new List<float> { 50.0f, 50.0f };
			WTableRow row = AddFirstRowToTable(section, table, columnWidths);
			CreateAddressVerifiedRow(row, test);
			CreateBuildingLocationRow(table.AddRow(), test);
			CreateGPSVerifiedRow(table.AddRow(), test);
			CreateEstimatedDistanceRow(table.AddRow(), test);
			AddSpacerParagraph(section);
		}

		/// <summary>
		/// With gaugeOnly the fan model and serial rows are omitted. The gauge model then goes into
		/// the table's first row.
		/// </summary>
		protected void CreateTestEquipmentSection(WSection section, rCloudTestDTO test, bool gaugeOnly = false)
		{
			AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "TestEquipment", true, false));
			WTable table = AddTableToSection(section, TableStyle_NoBorderLines);

			List<float> columnWidths = new List<float> { 50.0f, 50.0f };
			WTableRow row = AddFirstRowToTable(section, table, columnWidths);
			if (!gaugeOnly)
			{
				AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "FanModel", true, false), test.FanModel != null ? test.FanModel : "");
				AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "FanSerialNumber", true, false), test.FanSerial != null ? test.FanSerial : "");
				// After the two fan rows, a new row is needed so that the gauge model is not
				// written into the already-filled first row.
				row = table.AddRow();
			}
			AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "PressureGaugeModel", true, false), test.GaugeModel != null ? test.GaugeModel : "");
			AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "GaugeSerialNumber", true, false), test.GaugeSerial != null ? test.GaugeSerial : "");
			AddSpacerParagraph(section);
		}

		protected void CreateEnvironmentalConditionsSection(WSection section, rCloudTestDTO test)
		{
			AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "EnvironmentalConditions", true, false));
			WTable table = AddTableToSection(section, TableStyle_NoBorderLines);

			List<float> columnWidths = new List<float> { 50.0f, 50.0f };
			WTableRow row = AddFirstRowToTable(section, table, columnWidths);

			// Pre-test temperatures are always written, converted from Fahrenheit and formatted
			// with _temperatureFormat. Post-test temperatures are added only when present.
			double indoorTemperature = Conversion.UnitConvert((double)test.InsideTempF, Units.Fahrenheit, _unitSet.TemperatureUnit.UnitEnum);
			string indoorTemperatureText = indoorTemperature.ToString(_temperatureFormat, _cultureInfo.NumberFormat);
			AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "PreTestTempIndoor", true, false), indoorTemperatureText + " " + _unitSet.TemperatureUnit.Display);

			double outdoorTemperature = Conversion.UnitConvert((double)test.OutsideTempF, Units.Fahrenheit, _unitSet.TemperatureUnit.UnitEnum);
			string outdoorTemperatureText = outdoorTemperature.ToString(_temperatureFormat, _cultureInfo.NumberFormat);
			AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "PreTestTempOutdoor", true, false), outdoorTemperatureText + " " + _unitSet.TemperatureUnit.Display);

			if (test.PostTestInsideTempF.HasValue)
			{
				double postIndoorTemperature = Conversion.UnitConvert(test.PostTestInsideTempF, Units.Fahrenheit, _unitSet.TemperatureUnit.UnitEnum);
				string postIndoorTemperatureText = postIndoorTemperature.ToString(_temperatureFormat, _cultureInfo.NumberFormat);
				AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "PostTestTempIndoor", true, false), postIndoorTemperatureText + " " + _unitSet.TemperatureUnit.Display);
			}

			if (test.PostTestOutsideTempF.HasValue)
			{
				double postOutdoorTemperature = Conversion.UnitConvert(test.PostTestOutsideTempF, Units.Fahrenheit, _unitSet.TemperatureUnit.UnitEnum);
				string postOutdoorTemperatureText = postOutdoorTemperature.ToString(_temperatureFormat, _cultureInfo.NumberFormat);
				AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "PostTestTempOutdoor", true, false), postOutdoorTemperatureText + " " + _unitSet.TemperatureUnit.Display);
			}

			string windSpeed = "";
			if (test.WindSpeedMph.HasValue)
			{
				// Wind speed is converted from miles per hour and rounded to a whole number. It is
				// formatted with the culture's number format and no format string. A missing value
				// shows the translated "Unknown".
				double convertedWindSpeed = Math.Round(Conversion.UnitConvert(test.WindSpeedMph, Units.MilesPerHour, _unitSet.VelocityUnit.UnitEnum), 0);
				windSpeed = convertedWindSpeed.ToString(_cultureInfo.NumberFormat) + " " + _unitSet.VelocityUnit.Display;
			}
			else
			{
				windSpeed = LocalizationManager.Translate(_cultureInfo, "Unknown", true, false);
			}
			AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "WindSpeed", true, false), windSpeed);

			string barometricPressure = "";
			if (test.AtmosphericPressure.HasValue)
			{
				// Atmospheric pressure is shown in kilopascals with no conversion, whatever
				// pressure unit the set uses.
				string pressureDisplay = UnitInfo.GetDisplayForUnit(Units.Kilopascal);
				string pressureFormat = UnitInfo.GetNumericStringFormat(Units.Kilopascal, false, false);
				barometricPressure = test.AtmosphericPressure.Value.ToString(pressureFormat, _cultureInfo.NumberFormat) + " " + pressureDisplay;
			}
			else
			{
				barometricPressure = LocalizationManager.Translate(_cultureInfo, "Unknown", true, false);
			}
			AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "AverageBarometricPressure", true, false), barometricPressure);
			AddSpacerParagraph(section);
		}

		protected void CreateTestDimensionsSection(WSection section, rCloudTestDTO test)
		{
			AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "TestDimensions", true, false));
			WTable table = AddTableToSection(section, TableStyle_NoBorderLines);

			List<float> columnWidths = new List<float> { 50.0f, 50.0f };
			WTableRow row = AddFirstRowToTable(section, table, columnWidths);
			// Floor area comes from CalculateSurfaceArea, which prefers the test's own value over
			// the location's.
			string floorArea = CalculateSurfaceArea(test);
			AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "ConditionedFloorArea", true, false), floorArea);

			// The envelope area row appears only when the stored area is positive.
			if (test.EnvelopeSurfaceArea > 0)
			{
				string envelopeArea = CalculateEnvelopeSurfaceArea(test);
				AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "EnvelopeArea", true, false), envelopeArea);
			}

			// Prefers the test volume when it is positive. Otherwise it uses the location's volume
			// whenever a location exists, even if that volume is zero. With test volume 0 and
			// location volume 18000 cubic feet, the location value is converted and shown. With
			// neither, the text is _notAvailable.
			double? testVolume = test.Volume > 0d ? Conversion.UnitConvert(test.Volume, Units.CubicFeet, _unitSet.CubicUnit.UnitEnum) : (double?)null;
			double? locationVolume = test.TestLocation != null ? Conversion.UnitConvert(test.TestLocation.Volume, Units.CubicFeet, _unitSet.CubicUnit.UnitEnum) : (double?)null;
			double? volume = testVolume ?? locationVolume;
			string volumeText = volume.HasValue ? volume.Value.ToString(_cubicNumberFormat, _cultureInfo.NumberFormat) + " " + _unitSet.CubicUnit.Display : _notAvailable;
			AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Volume1", true, false), volumeText);
			AddSpacerParagraph(section);
		}

		/// <summary>
		/// Writes each data set through the subclass's CreateTestSetResults after sorting by
		/// TestSetNumber. A null or empty array writes nothing.
		/// </summary>
		protected void CreateTestResultsTable(WSection section, rCloudTestDTO test, bool addPageBreakAfterEachDataSet = false)
		{
			if (test.TestDataSets != null && test.TestDataSets.Length != 0)
			{
				List<rCloudTestDataSetDTO> sortedDataSets = test.TestDataSets.OrderBy(tds => tds.TestSetNumber).ToList();
				int dataSetNumber = 1;
				foreach (rCloudTestDataSetDTO testDataSet in sortedDataSets)
				{
					CreateTestSetResults(section, test, testDataSet);
					// Adds a separator only between data sets. With three sets, a break or spacer
					// follows the first and second but not the third. A page break replaces the
					// spacer when addPageBreakAfterEachDataSet is true.
					if (dataSetNumber < sortedDataSets.Count)
					{
						dataSetNumber++;
						if (addPageBreakAfterEachDataSet)
						{
							section.AddParagraph().AppendBreak(BreakType.PageBreak);
						}
						else
						{
							AddSpacerParagraph(section);
						}
					}
				}
			}
		}

		protected void CreateAccuracyLevelRow(WTable table, rCloudTestDTO test)
		{
			// Written only when a test type exists and its AccuracyLevelBasedOn is not "None". The
			// same guard controls the adjusted flow and adjustment factor rows, so the three
			// appear together. A missing accuracy level shows an empty value.
			if (_testHasTestType && test.TestType.AccuracyLevelBasedOn != "None")
			{
				string accuracyLevel;
				if (test.AccuracyLevel != null)
				{
					accuracyLevel = TranslationHelper.GetTranslatedAccuracyLevelNameById(_cultureInfo, test.AccuracyLevel.Id);
				}
				else
				{
					accuracyLevel = "";
				}
				AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "AccuracyLevel", true, false), accuracyLevel);
			}
		}

		/// <summary>
		/// Converts the test type's FanFlowRefPressure from pascals into the set's pressure unit.
		/// test.TestType must not be null.
		/// </summary>
		protected void CreateFlowReferencePressureRow(WTableRow row, rCloudTestDTO test)
		{
			double referencePressure = Conversion.UnitConvert(test.TestType.FanFlowRefPressure, Units.Pascal, _unitSet.PressureUnit.UnitEnum);
			AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "FlowReferencePressure", true, false), referencePressure.ToString(_flowFormat, _cultureInfo.NumberFormat) + " " + _unitSet.PressureUnit.Display);
		}

		/// <summary>
		/// Virtual variant for the ELA reference pressure, built from EqlaRefPressure and formatted
		/// with _pressureFormat.
		/// </summary>
		protected virtual void CreateELAReferencePressureRow(WTableRow row, rCloudTestDTO test)
		{
			double referencePressure = Conversion.UnitConvert(test.TestType.EqlaRefPressure, Units.Pascal, _unitSet.PressureUnit.UnitEnum);
			AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "ELAReferencePressure", false, false), referencePressure.ToString(_pressureFormat, _cultureInfo.NumberFormat) + " " + _unitSet.PressureUnit.Display);
		}

		protected void CreateCorrectedFlowRow(WTable table, rCloudTestDTO test)
		{
			// Duct tests get no corrected flow row. Otherwise the value reads as the converted
			// flow, "@", and the converted reference pressure, each with its unit label.
			if (!test.IsDuctTest)
			{
				double correctedFlow = Conversion.UnitConvert(test.CorrectedFlowResult, Units.CFM, _unitSet.FlowUnit.UnitEnum);
				double referencePressure = Conversion.UnitConvert(test.TestType.FanFlowRefPressure, Units.Pascal, _unitSet.PressureUnit.UnitEnum);
				string value = correctedFlow.ToString(_flowFormat, _cultureInfo.NumberFormat) + " " + _unitSet.FlowUnit.Display + " @ " + referencePressure.ToString(_pressureFormat, _cultureInfo.NumberFormat) + " " + _unitSet.PressureUnit.Display;
				AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "CorrectedFlow", true, false), value);
			}
		}

		protected void CreateTimeAveragingRow(WTableRow row, rCloudTestDTO test)
		{
			// TimeAverageSeconds is written as is, followed by the translated "Seconds".
			AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "TimeAveraging", true, false), test.TimeAverageSeconds.ToString() + " " + LocalizationManager.Translate(_cultureInfo, "Seconds", false, false));
		}

		protected void CreateInducedPressureRow(WTable table, rCloudTestDTO test)
		{
			// Only for single-point tests whose test type requires no repeats
			// (RepeatedSinglePointMinimumRepeatCount of zero). test.TestType must not be null,
			// since it is read before the _testHasTestType check below.
			if (!test.IsMultiPointTest && !test.IsMultiPointTest && test.TestType.RepeatedSinglePointMinimumRepeatCount == 0)
			{
				string prompt = "";
				double inducedPressure = Conversion.UnitConvert(test.InducedPressureResult, Units.Pascal, _unitSet.PressureUnit.UnitEnum);
				string value = inducedPressure.ToString(_averagePressureFormat, _cultureInfo.NumberFormat) + " " + _unitSet.PressureUnit.Display;
				// The prompt is a translation that takes the enclosure type display text as a
				// parameter. The baseline note is added when the test type applies the baseline to
				// the gauge.
				prompt = LocalizationManager.Translate(_cultureInfo, "InducedPressureType", false, false, new string[] { test.EnclosureType_Display });
				if (_testHasTestType && test.TestType.ApplyBaselineToGauge)
				{
					prompt = prompt + " (" + LocalizationManager.Translate(_cultureInfo, "IncludesBaseline", false, false) + ")";
				}
				AddPromptAndValueRow(table.AddRow(), prompt, value);
			}
		}

		protected virtual void CreateNominalFlowRow(WTable table, rCloudTestDTO test)
		{
			// Virtual so subclasses can replace it. Multi-point tests skip it. The value has the
			// same flow "@" pressure shape as the corrected flow row.
			if (!test.IsMultiPointTest)
			{
				double nominalFlow = Conversion.UnitConvert(test.NominalFlowResult, Units.CFM, _unitSet.FlowUnit.UnitEnum);
				double referencePressure = Conversion.UnitConvert(test.TestType.FanFlowRefPressure, Units.Pascal, _unitSet.PressureUnit.UnitEnum);
				string value = nominalFlow.ToString(_flowFormat, _cultureInfo.NumberFormat) + " " + _unitSet.FlowUnit.Display + " @ " + referencePressure.ToString(_pressureFormat, _cultureInfo.NumberFormat) + " " + _unitSet.PressureUnit.Display;
				AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "NominalFanFlow", true, false), value);
			}
		}

		protected void CreateAdjustedFlowRow(WTable table, rCloudTestDTO test)
		{
			if (_testHasTestType && test.TestType.AccuracyLevelBasedOn != "None")
			{
				double adjustedFlow = Conversion.UnitConvert(test.AdjustedFlowResult, Units.CFM, _unitSet.FlowUnit.UnitEnum);
				double referencePressure = Conversion.UnitConvert(test.TestType.FanFlowRefPressure, Units.Pascal, _unitSet.PressureUnit.UnitEnum);
				string value = adjustedFlow.ToString(_flowFormat, _cultureInfo.NumberFormat) + " " + _unitSet.FlowUnit.Display + " @ " + referencePressure.ToString(_pressureFormat, _cultureInfo.NumberFormat) + " " + _unitSet.PressureUnit.Display;
				AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "AdjustedFlow", true, false), value);
			}
		}

		protected void CreateACHRow(WTable table, rCloudTestDTO test)
		{
			// Both branches add a row, so the ACH row is always present. Duct tests or a
			// non-positive AchResult show the fixed English text "Not calculated"; otherwise the
			// value has three decimals.
			if (!test.IsDuctTest && test.AchResult > 0d)
			{
				AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "AirChangesPerHour", true, false), test.AchResult.ToString("F3", _cultureInfo.NumberFormat));
			}
			else
			{
				AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "AirChangesPerHour", true, false), "Not calculated");
			}
		}

		protected void CreateCorrelationRow(WTable table, rCloudTestDTO test)
		{
			// Multi-point tests only. The prompt goes through HTML conversion so markup in the
			// translation renders. A missing correlation shows an empty value.
			if (test.IsMultiPointTest)
			{
				string correlation = test.CorrelationResult.HasValue ? test.CorrelationResult.Value.ToString("F3", _cultureInfo.NumberFormat) : "";
				string prompt = LocalizationManager.Translate(_cultureInfo, "CorrelationR", true, false);
				WTableRow row = table.AddRow();
				AddParagraphToCellConvertHtml(row.Cells[0], prompt, ParaStyle_BoldNormalText);
				AddParagraphToCell(row.Cells[1], correlation, ParaStyle_NormalText);
			}
		}

		protected void CreateAdjustmentFactorRow(WTable table, rCloudTestDTO test)
		{
			if (_testHasTestType && test.TestType.AccuracyLevelBasedOn != "None")
			{
				// The adjustment factor is rounded to one decimal, so 1.25 rounds to 1.2 under
				// Math.Round's default banker's rounding, and is written with "F1".
				AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "AccuracyAdjustmentFactor", true, false), Math.Round(test.AccuracyAdjustmentFactor, 1).ToString("F1", _cultureInfo.NumberFormat));
			}
		}

		protected void CreateStandardDeviationRow(WTable table, rCloudTestDTO test)
		{
			// Only non-duct single-point tests whose type requires repeated readings. A missing
			// deviation is shown as an empty string.
			if (!test.IsDuctTest && !test.IsMultiPointTest && test.TestType.RepeatedSinglePointMinimumRepeatCount > 0)
			{
				string standardDeviation = test.StandardDeviation.HasValue ? Math.Round(test.StandardDeviation.Value, 1).ToString("F1", _cultureInfo.NumberFormat) : "";
				AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "StandardDeviation", true, false), standardDeviation);
			}
		}

		protected void CreatePercentUncertaintyRow(WTable table, rCloudTestDTO test)
		{
			if (!test.IsDuctTest)
			{
				// Applies to multi-point tests and to repeated single-point tests. Duct tests are
				// excluded first.
				if ((!test.IsMultiPointTest && test.TestType.RepeatedSinglePointMinimumRepeatCount > 0) || test.IsMultiPointTest)
				{
					// A comparison with a null nullable is false, so a missing PercentUncertainty
					// falls to the "Not calculated" branch, as does a value of zero or below.
					if (test.PercentUncertainty > 0d)
					{
						string uncertainty = test.PercentUncertainty.HasValue ? Math.Round(test.PercentUncertainty.Value, 1).ToString("F1", _cultureInfo.NumberFormat) + "%" : "";
						AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "PercentUncertainty", true, false), uncertainty);
					}
					else
					{
						AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "PercentUncertainty", true, false), "Not calculated");
					}
				}
			}
		}

		/// <summary>
		/// Adds a row only for multi-point tests, then delegates to the row overload. Single-point
		/// tests therefore leave the table untouched.
		/// </summary>
		protected void CreateInterceptRow(WTable table, double? calculatedInterceptResult, bool isMultiPointTest, string prompt)
		{
			if (isMultiPointTest)
			{
				CreateInterceptRow(table.AddRow(), calculatedInterceptResult, isMultiPointTest, prompt);
			}
		}

		/// <summary>
		/// The intercept is converted from CFM into the set's flow unit and written with three
		/// decimals. The caller supplies the prompt, which is HTML-converted.
		/// </summary>
		protected void CreateInterceptRow(WTableRow row, double? calculatedInterceptResult, bool isMultiPointTest, string prompt)
		{
			if (isMultiPointTest)
			{
				string intercept = _unknownTranslation;
				if (calculatedInterceptResult.HasValue)
				{
					intercept = Conversion.UnitConvert(calculatedInterceptResult.Value, Units.CFM, _unitSet.FlowUnit.UnitEnum).ToString("F3", _cultureInfo.NumberFormat);
				}
				AddParagraphToCellConvertHtml(row.Cells[0], prompt, ParaStyle_BoldNormalText);
				AddParagraphToCell(row.Cells[1], intercept, ParaStyle_NormalText);
			}
		}

		/// <summary>
		/// The slope is unitless, so it is written with three decimals and no conversion. It shows
		/// "Unknown" when missing.
		/// </summary>
		protected void CreateSlopeRow(WTable table, double? calculatedSlopeResult, bool isMultiPointTest)
		{
			if (isMultiPointTest)
			{
				string slope = _unknownTranslation;
				if (calculatedSlopeResult.HasValue)
				{
					slope = calculatedSlopeResult.HasValue ? calculatedSlopeResult.Value.ToString("F3", _cultureInfo.NumberFormat) : "";
				}
				string prompt = LocalizationManager.Translate(_cultureInfo, "Slope", true, false);
				WTableRow row = table.AddRow();
				AddParagraphToCellConvertHtml(row.Cells[0], prompt, ParaStyle_BoldNormalText);
				AddParagraphToCell(row.Cells[1], slope, ParaStyle_NormalText);
			}
		}

		protected void CreatePressureDirectionRow(WTableRow row, rCloudTestDataSetDTO testDataSet)
		{
			// A null data set, or a direction other than pressurize or depressurize, shows the
			// translated "Unknown".
			string direction = _unknownTranslation;
			if (testDataSet != null)
			{
				switch (testDataSet.TestDirection)
				{
					case EnumTestPressurizationType.TestPressurizationTypeDepressurize:
						direction = LocalizationManager.Translate(_cultureInfo, "Depressurize", false, false);
						break;
					case EnumTestPressurizationType.TestPressurizationTypePressurize:
						direction = LocalizationManager.Translate(_cultureInfo, "Pressurize", false, false);
						break;
				}
			}
			AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "FlowDirection", false, false), direction);
		}

		/// <summary>
		/// testDataSet must not be null. Any gauge location other than the three handled values
		/// shows "Unknown".
		/// </summary>
		protected void CreateGaugeLocationRow(WTableRow row, rCloudTestDataSetDTO testDataSet)
		{
			string gaugeLocation = _unknownTranslation;
			if (testDataSet.GaugeLocation == EnumGaugeLocation.GaugeLocationOutside)
			{
				gaugeLocation = LocalizationManager.Translate(_cultureInfo, "Outside", true, false);
			}
			else if (testDataSet.GaugeLocation == EnumGaugeLocation.GaugeLocationInside)
			{
				gaugeLocation = LocalizationManager.Translate(_cultureInfo, "Inside", false, false);
			}
			else if (testDataSet.GaugeLocation == EnumGaugeLocation.GaugeLocationNotApplicable)
			{
				gaugeLocation = LocalizationManager.Translate(_cultureInfo, "NotApplicable", false, false);
			}
			AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "GaugeLocation", false, false), gaugeLocation);
		}

		/// <summary>
		/// Writes one baseline block in this order: a bold heading with the pressure unit, the
		/// table of samples, optionally the averages table, and then a table with the duration row.
		/// A null baseline writes nothing.
		/// </summary>
		protected void CreateBaseLineDataRow(WSection section, rCloudBaselineTargetDTO baseline, bool isBeforeBaseLine, bool addAverageRow = false)
		{
			if (baseline != null)
			{
				string duration = baseline.DurationSeconds.ToString() + " " + LocalizationManager.Translate(_cultureInfo, "Seconds", false, false);
				if (isBeforeBaseLine)
				{
					AddBoldNormalTextParagraph(section, LocalizationManager.Translate(_cultureInfo, "BaselinePressureInitial", false, false) + " (" + _unitSet.PressureUnit.Display + ")");
				}
				else
				{
					AddBoldNormalTextParagraph(section, LocalizationManager.Translate(_cultureInfo, "BaselinePressureFinal", false, false) + " (" + _unitSet.PressureUnit.Display + ")");
				}
				CreateBaseLineDataResultsRow(section, baseline);
				// When the averages table is requested, it already shows the overall average, so
				// the single average row below is skipped to avoid showing it twice.
				if (addAverageRow)
				{
					AddSmallSpacerParagraph(section);
					CreateAveragesBaseLineRow(section, baseline, isBeforeBaseLine);
				}

				WTable table = AddTableToSection(section, TableStyle_NoBorderLines);
				List<float> columnWidths = new List<float> { 50.0f, 50.0f };
				WTableRow row = AddFirstRowToTable(section, table, columnWidths);
				AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "BaselineDuration", false, false), duration);
				if (!addAverageRow)
				{
					CreateAverageBaselineRow(table, new List<rCloudBaselineTargetDTO> { baseline });
				}
				// Only the initial (before) block ends with a small spacer.
				if (isBeforeBaseLine)
				{
					AddSmallSpacerParagraph(section);
				}
			}
		}

		/// <summary>
		/// Averages the Average values of the given baselines in pascals, then converts the result.
		/// Baselines of 1.2 and -0.4 give 0.8 / 2 = 0.4 Pa before conversion. A null or empty list
		/// adds no row.
		/// </summary>
		protected void CreateAverageBaselineRow(WTable table, List<rCloudBaselineTargetDTO> baselines)
		{
			if (baselines != null && baselines.Count > 0)
			{
				double total = 0d;
				foreach (rCloudBaselineTargetDTO baseline in baselines)
				{
					total += baseline.Average;
				}
				double average = Conversion.UnitConvert(total / baselines.Count(), Units.Pascal, _unitSet.PressureUnit.UnitEnum);
				string value = average.ToString(_averagePressureFormat, _cultureInfo.NumberFormat) + " " + _unitSet.PressureUnit.Display;
				AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "AverageBaseline", false, false), value);
			}
		}

		/// <summary>
		/// The percentage is written with the nullable double's default ToString and no format
		/// string, so 2.5 becomes "2.5 %". A null value shows the translated "Unknown".
		/// </summary>
		protected void CreateUncertainityOfBuildingMeasurementsRow(WTableRow row, string promptKey, double? value)
		{
			string uncertainty = LocalizationManager.Translate(_cultureInfo, "Unknown", true, false);
			if (value.HasValue)
			{
				uncertainty = value.ToString() + " %";
			}
			AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, promptKey, true, false), uncertainty);
		}

		protected void CreateFlowUnitCell(WTableCell cell, double? flowUnitValue)
		{
			string value = _unknownTranslation;
			if (flowUnitValue.HasValue)
			{
				// Converts from CFM into the set's flow unit and formats with _flowFormat and the
				// unit label.
				value = Conversion.UnitConvert(flowUnitValue, Units.CFM, _unitSet.FlowUnit.UnitEnum).ToString(_flowFormat, _cultureInfo.NumberFormat) + " " + _unitSet.FlowUnit.Display;
			}
			AddParagraphToCell(cell, value, ParaStyle_NormalText);
		}

		protected void CreateUncertaintyCell(WTableCell cell, double? uncertaintyValue)
		{
			string value = _unknownTranslation;
			if (uncertaintyValue.HasValue)
			{
				// Rounds to one decimal and adds the sign prefix, so 3.44 becomes "+/- 3.4%".
				value = "+/- " + Math.Round(uncertaintyValue.Value, 1).ToString("F1", _cultureInfo.NumberFormat) + "%";
			}
			AddParagraphToCell(cell, value, ParaStyle_NormalText);
		}

		protected void CreateFlowPerAreaCell(WTableCell cell, double? flowPerAreaValue)
		{
			string value = _unknownTranslation;
			if (flowPerAreaValue.HasValue)
			{
				// Builds the conversion from per-unit factors: one CFM in the set's flow unit and
				// one square foot in its permeability area unit. With factors of 1.7 and 0.093, a
				// value of 0.5 becomes 0.5 * 1.7 / 0.093, about 9.14. When both units are already
				// CFM and square feet, the factors are 1 and the value is unchanged.
				double flowFactor = Conversion.UnitConvert(1d, Units.CFM, _unitSet.FlowUnit.UnitEnum);
				double areaFactor = Conversion.UnitConvert(1d, Units.SquareFeet, _unitSet.SquarePermeabilityUnit.UnitEnum);
				string unitDisplay = _unitSet.FlowUnit.Display + "/" + _unitSet.SquarePermeabilityUnit.Display;
				value = (flowPerAreaValue.Value * flowFactor / areaFactor).ToString(_flowPerAreaFormat, _cultureInfo.NumberFormat) + " " + unitDisplay;
			}
			AddParagraphToCell(cell, value, ParaStyle_NormalText);
		}

		protected void CreateSquareLeakageCell(WTableCell cell, double? squareLeakageValue)
		{
			string value = _unknownTranslation;
			if (squareLeakageValue.HasValue)
			{
				value = Conversion.UnitConvert(squareLeakageValue, Units.SquareInches, _unitSet.SquareLeakageUnit.UnitEnum).ToString(_squareLeakageFormat, _cultureInfo.NumberFormat) + " " + _unitSet.SquareLeakageUnit.Display;
			}
			AddParagraphToCell(cell, value, ParaStyle_NormalText);
		}

		protected void CreateAirChangeCell(WTableCell cell, double? airChangeValue)
		{
			string value = _unknownTranslation;
			if (airChangeValue.HasValue)
			{
				// Air change values are not converted. They are written with four decimals and a
				// "/hr" suffix.
				value = airChangeValue.Value.ToString("F4", _cultureInfo.NumberFormat) + " /hr";
			}
			AddParagraphToCell(cell, value, ParaStyle_NormalText);
		}

		/// <summary>
		/// Collects at most one initial and one final baseline for this data set: the first match
		/// of each kind. Any then FirstOrDefault means no null is ever added. test.BaselineTargets
		/// must not be null.
		/// </summary>
		protected void CreateAverageBaselinesForDataSet(WTable table, rCloudTestDTO test, rCloudTestDataSetDTO testDataSet)
		{
			List<rCloudBaselineTargetDTO> baselines = new List<rCloudBaselineTargetDTO>();
			if (test.BaselineTargets.Any(b => b.TestDataSetId == testDataSet.Id && b.IsBaselineBefore))
			{
				rCloudBaselineTargetDTO beforeBaseline = test.BaselineTargets.FirstOrDefault(b => b.TestDataSetId == testDataSet.Id && b.IsBaselineBefore);
				baselines.Add(beforeBaseline);
			}
			if (test.BaselineTargets.Any(b => b.TestDataSetId == testDataSet.Id && b.IsBaselineAfter))
			{
				rCloudBaselineTargetDTO afterBaseline = test.BaselineTargets.FirstOrDefault(b => b.TestDataSetId == testDataSet.Id && b.IsBaselineAfter);
				baselines.Add(afterBaseline);
			}
			CreateAverageBaselineRow(table, baselines);
		}

		/// <summary>
		/// For values already in their display unit. The caller supplies both the format string and
		/// the unit label.
		/// </summary>
		protected void CreateUnconvertedCell(WTableCell cell, double? incomingUnitValue, string incomingUnitDisplay, string incomingStringFormat)
		{
			string value = _unknownTranslation;
			if (incomingUnitValue.HasValue)
			{
				value = incomingUnitValue.Value.ToString(incomingStringFormat, _cultureInfo.NumberFormat) + " " + incomingUnitDisplay;
			}
			AddParagraphToCell(cell, value, ParaStyle_NormalText);
		}

		protected void CreateSpecificLeakageAreaCell(WTableCell cell, double? specificLeakageValue)
		{
			string value = _unknownTranslation;
			if (specificLeakageValue.HasValue)
			{
				// Same factor approach as the flow-per-area cell, with square inches converted
				// into the set's leakage unit over square feet converted into its area unit. It is
				// formatted with _specificLeakageAreaFormat and a combined unit label.
				double leakageFactor = Conversion.UnitConvert(1d, Units.SquareInches, _unitSet.SquareLeakageUnit.UnitEnum);
				double areaFactor = Conversion.UnitConvert(1d, Units.SquareFeet, _unitSet.SquarePermeabilityUnit.UnitEnum);
				string unitDisplay = _unitSet.SquareLeakageUnit.Display + "/" + _unitSet.SquarePermeabilityUnit.Display;
				value = (specificLeakageValue.Value * leakageFactor / areaFactor).ToString(_specificLeakageAreaFormat, _cultureInfo.NumberFormat) + " " + unitDisplay;
			}
			AddParagraphToCell(cell, value, ParaStyle_NormalText);
		}

		/// <summary>
		/// Four columns (label, value, lower limit, upper limit) and four rows: correlation, two
		/// intercepts and slope. All rows are created before any are filled, so cells can be
		/// addressed by row and column.
		/// </summary>
		protected void CreateTestDataSetResultsTable(WSection section, rCloudTestDataSetDTO testDataSet)
		{
			WTable table = AddTableToSection(section, TableStyle_NoBorderLines);
			List<float> columnWidths = new List<float> { 40.0f, 20.0f, 20.0f, 20.0f };
			WTableRow correlationRow = AddFirstRowToTable(section, table, columnWidths);
			AddBorderToCell(correlationRow.Cells[0], BorderStyle.Single, true, false, false, false);
			WTableRow interceptCEnvRow = table.AddRow();
			WTableRow interceptCLRow = table.AddRow();
			WTableRow slopeRow = table.AddRow();

			string correlation = testDataSet.Correlation.HasValue ? testDataSet.Correlation.Value.ToString("F4", _cultureInfo.NumberFormat) : _unknownTranslation;
			AddParagraphToCellConvertHtml(correlationRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "CorrelationR", false, false), ParaStyle_NormalText);
			AddParagraphToCell(correlationRow.Cells[1], correlation, ParaStyle_NormalText);
			// The confidence-limits heading is placed in the third cell of the correlation row,
			// above the lower and upper limit columns of the rows below.
			MergeRowCells(correlationRow, 2, 100);
			AddParagraphToCell(correlationRow.Cells[2], LocalizationManager.Translate(_cultureInfo, "ConfidenceLimits", false, false), ParaStyle_NormalText);
			AddBorderToCell(correlationRow.Cells[0], BorderStyle.Single, false, true, false, false);
			AddBorderToCell(correlationRow.Cells[1], BorderStyle.Single, false, true, false, false);
			AddBorderToCell(correlationRow.Cells[2], BorderStyle.Single, false, true, false, false);
			AddBorderToCell(correlationRow.Cells[3], BorderStyle.Single, false, true, true, false);

			// One scratch variable is reused for each converted intercept. Each string is assigned
			// only from a conversion made in its own branch.
			double convertedValue = 0d;
			string interceptCEnv = _unknownTranslation;
			if (testDataSet.InterceptCEnv.HasValue)
			{
				convertedValue = Conversion.UnitConvert(testDataSet.InterceptCEnv.Value, Units.CFM, _unitSet.FlowUnit.UnitEnum);
				interceptCEnv = convertedValue.ToString("F3", _cultureInfo.NumberFormat);
			}
			string interceptCEnvUpper = _unknownTranslation;
			if (testDataSet.InterceptCEnvUpConf.HasValue)
			{
				convertedValue = Conversion.UnitConvert(testDataSet.InterceptCEnvUpConf.Value, Units.CFM, _unitSet.FlowUnit.UnitEnum);
				interceptCEnvUpper = convertedValue.ToString("F3", _cultureInfo.NumberFormat);
			}
			string interceptCEnvLower = _unknownTranslation;
			if (testDataSet.InterceptCEnvLowConf.HasValue)
			{
				convertedValue = Conversion.UnitConvert(testDataSet.InterceptCEnvLowConf.Value, Units.CFM, _unitSet.FlowUnit.UnitEnum);
				interceptCEnvLower = convertedValue.ToString("F3", _cultureInfo.NumberFormat);
			}
			AddParagraphToCellConvertHtml(interceptCEnvRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "InterceptCenv", false, false), ParaStyle_NormalText);
			AddParagraphToCell(interceptCEnvRow.Cells[1], interceptCEnv, ParaStyle_NormalText);
			// Lower limits go in the third column and upper limits in the fourth, even though each
			// upper limit is computed first.
			AddParagraphToCell(interceptCEnvRow.Cells[2], interceptCEnvLower, ParaStyle_NormalText);
			AddParagraphToCell(interceptCEnvRow.Cells[3], interceptCEnvUpper, ParaStyle_NormalText);
			AddBorderToCell(interceptCEnvRow.Cells[3], BorderStyle.Single, false, false, true, false);

			string interceptCL = _unknownTranslation;
			if (testDataSet.InterceptCL.HasValue)
			{
				convertedValue = Conversion.UnitConvert(testDataSet.InterceptCL.Value, Units.CFM, _unitSet.FlowUnit.UnitEnum);
				interceptCL = convertedValue.ToString("F3", _cultureInfo.NumberFormat);
			}
			string interceptCLUpper = _unknownTranslation;
			if (testDataSet.InterceptCLUpConf.HasValue)
			{
				convertedValue = Conversion.UnitConvert(testDataSet.InterceptCLUpConf.Value, Units.CFM, _unitSet.FlowUnit.UnitEnum);
				interceptCLUpper = convertedValue.ToString("F3", _cultureInfo.NumberFormat);
			}
			string interceptCLLower = _unknownTranslation;
			if (testDataSet.InterceptCLLowConf.HasValue)
			{
				convertedValue = Conversion.UnitConvert(testDataSet.InterceptCLLowConf.Value, Units.CFM, _unitSet.FlowUnit.UnitEnum);
				interceptCLLower = convertedValue.ToString("F3", _cultureInfo.NumberFormat);
			}
			AddParagraphToCellConvertHtml(interceptCLRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "InterceptCL", false, false), ParaStyle_NormalText);
			AddParagraphToCell(interceptCLRow.Cells[1], interceptCL, ParaStyle_NormalText);
			AddParagraphToCell(interceptCLRow.Cells[2], interceptCLLower, ParaStyle_NormalText);
			AddParagraphToCell(interceptCLRow.Cells[3], interceptCLUpper, ParaStyle_NormalText);
			AddBorderToCell(interceptCLRow.Cells[3], BorderStyle.Single, false, false, true, false);

			// Slope values and limits are unitless, so they are formatted without conversion.
			string slope = testDataSet.Slope.HasValue ? testDataSet.Slope.Value.ToString("F3", _cultureInfo.NumberFormat) : _unknownTranslation;
			string slopeUpper = testDataSet.SlopeUpConf.HasValue ? testDataSet.SlopeUpConf.Value.ToString("F3", _cultureInfo.NumberFormat) : _unknownTranslation;
			string slopeLower = testDataSet.SlopeLowConf.HasValue ? testDataSet.SlopeLowConf.Value.ToString("F3", _cultureInfo.NumberFormat) : _unknownTranslation;
			AddParagraphToCellConvertHtml(slopeRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "SlopeN", false, false), ParaStyle_NormalText);
			AddParagraphToCell(slopeRow.Cells[1], slope, ParaStyle_NormalText);
			AddParagraphToCell(slopeRow.Cells[2], slopeLower, ParaStyle_NormalText);
			AddParagraphToCell(slopeRow.Cells[3], slopeUpper, ParaStyle_NormalText);
			AddBorderToCell(slopeRow.Cells[0], BorderStyle.Single, false, false, false, true);
			AddBorderToCell(slopeRow.Cells[1], BorderStyle.Single, false, false, false, true);
			AddBorderToCell(slopeRow.Cells[2], BorderStyle.Single, false, false, false, true);
			AddBorderToCell(slopeRow.Cells[3], BorderStyle.Single, false, false, true, true);
		}

		/// <summary>
		/// Uses the same conversion as the specific leakage cell but appends no unit label.
		/// </summary>
		protected void CreateNormalizedLeakageAreaCell(WTableCell cell, double? normalizedLeakageValue)
		{
			string value = _unknownTranslation;
			if (normalizedLeakageValue.HasValue)
			{
				double leakageFactor = Conversion.UnitConvert(1d, Units.SquareInches, _unitSet.SquareLeakageUnit.UnitEnum);
				double areaFactor = Conversion.UnitConvert(1d, Units.SquareFeet, _unitSet.SquarePermeabilityUnit.UnitEnum);
				value = (normalizedLeakageValue.Value * leakageFactor / areaFactor).ToString(_specificLeakageAreaFormat, _cultureInfo.NumberFormat);
			}
			AddParagraphToCell(cell, value, ParaStyle_NormalText);
		}

		/// <summary>
		/// Shows the translated "Confirmed" or "NotConfirmed" for the flag.
		/// </summary>
		protected void CreateComplianceVerificationRow(WTableRow row, string compliancePoint, bool confirmed)
		{
			AddParagraphToCell(row.Cells[0], compliancePoint, ParaStyle_NormalText);
			if (confirmed)
			{
				AddParagraphToCell(row.Cells[1], LocalizationManager.Translate(_cultureInfo, "Confirmed", false, false), ParaStyle_NormalText);
			}
			else
			{
				AddParagraphToCell(row.Cells[1], LocalizationManager.Translate(_cultureInfo, "NotConfirmed", false, false), ParaStyle_NormalText);
			}
		}

		/// <summary>
		/// Writes the caller's text as it is.
		/// </summary>
		protected void CreateComplianceVerificationRow(WTableRow row, string compliancePoint, string complianceInformation)
		{
			AddParagraphToCell(row.Cells[0], compliancePoint, ParaStyle_NormalText);
			AddParagraphToCell(row.Cells[1], complianceInformation, ParaStyle_NormalText);
		}

		protected void CreateComplianceVerificationRow(WTableRow row, string compliancePoint, EnumTestPressurizationType? pressurizationType)
		{
			AddParagraphToCell(row.Cells[0], compliancePoint, ParaStyle_NormalText);
			// A null value, or any value other than depressurize or pressurize, shows
			// "Unspecified".
			if (pressurizationType == EnumTestPressurizationType.TestPressurizationTypeDepressurize)
			{
				AddParagraphToCell(row.Cells[1], LocalizationManager.Translate(_cultureInfo, "Depressurize", false, false), ParaStyle_NormalText);
			}
			else if (pressurizationType == EnumTestPressurizationType.TestPressurizationTypePressurize)
			{
				AddParagraphToCell(row.Cells[1], LocalizationManager.Translate(_cultureInfo, "Pressurize", false, false), ParaStyle_NormalText);
			}
			else
			{
				AddParagraphToCell(row.Cells[1], LocalizationManager.Translate(_cultureInfo, "Unspecified", false, false), ParaStyle_NormalText);
			}
		}

		protected void CreateComplianceVerificationRow(WTableRow row, string compliancePoint, EnumVentStatus? ventStatus)
		{
			AddParagraphToCell(row.Cells[0], compliancePoint, ParaStyle_NormalText);
			// A null status shows "Unspecified". The three known statuses map to their own words,
			// and any other enum value uses the "NAWithSlash" translation.
			if (ventStatus.HasValue)
			{
				if (ventStatus == EnumVentStatus.VentStatusUnvented)
				{
					AddParagraphToCell(row.Cells[1], LocalizationManager.Translate(_cultureInfo, "Unvented", false, false), ParaStyle_NormalText);
				}
				else if (ventStatus == EnumVentStatus.VentStatusVented)
				{
					AddParagraphToCell(row.Cells[1], LocalizationManager.Translate(_cultureInfo, "Vented", false, false), ParaStyle_NormalText);
				}
				else if (ventStatus == EnumVentStatus.VentStatusUnspecified)
				{
					AddParagraphToCell(row.Cells[1], LocalizationManager.Translate(_cultureInfo, "Unspecified", false, false), ParaStyle_NormalText);
				}
				else
				{
					AddParagraphToCell(row.Cells[1], LocalizationManager.Translate(_cultureInfo, "NAWithSlash", false, false), ParaStyle_NormalText);
				}
			}
			else
			{
				AddParagraphToCell(row.Cells[1], LocalizationManager.Translate(_cultureInfo, "Unspecified", false, false), ParaStyle_NormalText);
			}
		}

		protected void CreateComplianceVerificationRow(WTableRow row, string compliancePoint, EnumDoorStatus? doorStatus)
		{
			AddParagraphToCell(row.Cells[0], compliancePoint, ParaStyle_NormalText);
			// Follows the same mapping as the vent status overload: null is "Unspecified", three
			// known statuses, and "NAWithSlash" for anything else.
			if (doorStatus.HasValue)
			{
				if (doorStatus == EnumDoorStatus.DoorStatusClosed)
				{
					AddParagraphToCell(row.Cells[1], LocalizationManager.Translate(_cultureInfo, "Closed", false, false), ParaStyle_NormalText);
				}
				else if (doorStatus == EnumDoorStatus.DoorStatusOpen)
				{
					AddParagraphToCell(row.Cells[1], LocalizationManager.Translate(_cultureInfo, "Open", false, false), ParaStyle_NormalText);
				}
				else if (doorStatus == EnumDoorStatus.DoorStatusUnspecified)
				{
					AddParagraphToCell(row.Cells[1], LocalizationManager.Translate(_cultureInfo, "Unspecified", false, false), ParaStyle_NormalText);
				}
				else
				{
					AddParagraphToCell(row.Cells[1], LocalizationManager.Translate(_cultureInfo, "NAWithSlash", false, false), ParaStyle_NormalText);
				}
			}
			else
			{
				AddParagraphToCell(row.Cells[1], LocalizationManager.Translate(_cultureInfo, "Unspecified", false, false), ParaStyle_NormalText);
			}
		}

		/// <summary>
		/// Converts the envelope area from square feet into the set's input area unit, rounds to
		/// that unit's decimal count, and appends its label. Unlike floor area there is no
		/// fallback, so a zero area is formatted as zero.
		/// </summary>
		protected string CalculateEnvelopeSurfaceArea(rCloudTestDTO test)
		{
			int decimals = UnitInfo.GetNumberOfRoundingDecimals(_unitSet.SquareInputUnit.UnitEnum, false);
			return Math.Round(Conversion.UnitConvert((double)test.EnvelopeSurfaceArea, Units.SquareFeet, _unitSet.SquareInputUnit.UnitEnum), decimals).ToString(_squareNumberFormat, _cultureInfo.NumberFormat) + " " + _unitSet.SquareInputUnit.Display;
		}

		protected string CalculateSurfaceArea(rCloudTestDTO test)
		{
			int decimals = UnitInfo.GetNumberOfRoundingDecimals(_unitSet.SquareInputUnit.UnitEnum, false);
			// Prefers the test's positive SquareFootage. Otherwise it uses the location's value,
			// even zero, when a location exists. Both are rounded after conversion. With neither,
			// the method returns _notAvailable.
			double? testArea = test.SquareFootage > 0d ? Math.Round(Conversion.UnitConvert(test.SquareFootage, Units.SquareFeet, _unitSet.SquareInputUnit.UnitEnum), decimals) : (double?)null;
			double? locationArea = test.TestLocation != null ? Math.Round(Conversion.UnitConvert(test.TestLocation.SquareFootage, Units.SquareFeet, _unitSet.SquareInputUnit.UnitEnum), decimals) : (double?)null;
			double? area = testArea ?? locationArea;
			if (!area.HasValue)
			{
				return _notAvailable;
			}
			return area.Value.ToString(_squareNumberFormat, _cultureInfo.NumberFormat) + " " + _unitSet.SquareInputUnit.Display;
		}

		/// <summary>
		/// Up to five targets gives one column per target. From six upward it uses half the targets
		/// rounded up, capped at six: 7 gives 4, 12 gives 6, 13 gives ceil(6.5) = 7 capped to 6.
		/// Zero targets gives zero columns.
		/// </summary>
		protected int CalculateMaxTestResultsColumns(int pressureTargetsCount)
		{
			int columns = 1;
			if (pressureTargetsCount >= 6)
			{
				int halfCount = (int)Math.Ceiling(pressureTargetsCount / 2f);
				if (halfCount <= 6)
				{
					columns = halfCount;
				}
				else
				{
					columns = 6;
				}
			}
			else
			{
				columns = pressureTargetsCount;
			}
			return columns;
		}

		/// <summary>
		/// Returns the mean of the Average values in pascals, with no unit conversion. 0.5 and 1.5
		/// give 1.0. A null or empty list gives 0.
		/// </summary>
		protected double CalculateBeforeAndAfterBaselineAverage(List<rCloudBaselineTargetDTO> targets)
		{
			double average = 0d;
			if (targets != null && targets.Count > 0)
			{
				double total = 0d;
				foreach (rCloudBaselineTargetDTO target in targets)
				{
					total += target.Average;
				}
				average = total / targets.Count();
			}
			return average;
		}

		protected void CreateFlowEquationParametersSection(WSection section, rCloudFlowEPFanDTO flowEPFan, rCloudTestDTO test)
		{
			// Writes nothing when the fan data or its range list is null.
			if (flowEPFan != null && flowEPFan.FlowEPRanges != null)
			{
				WTable table;
				List<float> columnWidths = new List<float> { 50.0f, 50.0f };
				WTableRow row;
				// The header depends on the data source: factory default, custom, or any other
				// source. Only non-factory sources get the certificate and calibration date rows
				// ahead of the fan rows.
				if (flowEPFan.DataSource == EnumFlowEPFanDataSource.FlowEPFanDataSourceFactoryDefault)
				{
					AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "FanCalibration", true, false, new string[] { LocalizationManager.Translate(_cultureInfo, "FactoryDefault", true, false) }));
					table = AddTableToSection(section, TableStyle_NoBorderLines);
					row = AddFirstRowToTable(section, table, columnWidths);
				}
				else
				{
					if (flowEPFan.DataSource == EnumFlowEPFanDataSource.FlowEPFanDataSourceCustom)
					{
						AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "FanCalibration", true, false, new string[] { LocalizationManager.Translate(_cultureInfo, "Custom", true, false) }));
					}
					else
					{
						AddSectionHeaderParagraph(section, LocalizationManager.Translate(_cultureInfo, "FanCalibration", true, false, new string[] { LocalizationManager.Translate(_cultureInfo, "SelsatoCalibratedFlowParameters", true, false) }));
					}
					table = AddTableToSection(section, TableStyle_NoBorderLines);
					row = AddFirstRowToTable(section, table, columnWidths);
					// The certificate row is added only when there is certificate text. The row is
					// then advanced so the date does not overwrite it.
					if (!string.IsNullOrWhiteSpace(flowEPFan.CertificateNumber))
					{
						AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "CertificateNumber", true, false) + ":", flowEPFan.CertificateNumber);
						row = table.AddRow();
					}
					AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "FanCalibrationDate", true, false), flowEPFan.ParametersCreatedOn.ToString("yyyy-MM-dd"));
					row = table.AddRow();
				}

				AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "FanModel", true, false), test.FanModel != null ? test.FanModel : "");
				AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "FanSerialNumber", true, false), test.FanSerial != null ? test.FanSerial : "");
				// Factory defaults get a calibration row whose translation takes "B1" as its
				// parameter and has an empty value. Other sources show the calibration date here.
				if (flowEPFan.DataSource == EnumFlowEPFanDataSource.FlowEPFanDataSourceFactoryDefault)
				{
					AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "FanCalibration", false, false, new string[] { "B1" }), "");
				}
				else
				{
					AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "FanCalibrationDate", true, false), flowEPFan.ParametersCreatedOn.ToString("yyyy-MM-dd"));
				}
				AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "FlowEquationUnitsUsed", true, false), _CFMDisplay);

				string rangePrompt = LocalizationManager.Translate(_cultureInfo, "Range", false, false);
				AddNormalTextParagraph(section, LocalizationManager.Translate(_cultureInfo, "FlowEquationParamsHeader", false, false));
				AddNormalTextParagraph(section, LocalizationManager.Translate(_cultureInfo, "FlowEquationParamsSelfRefEquation1", false, false));
				AddNormalTextParagraph(section, LocalizationManager.Translate(_cultureInfo, "FlowEquationParamsSelfRefEquation2", false, false));
				AddNormalTextParagraph(section, LocalizationManager.Translate(_cultureInfo, "FlowEquationParamsWarning", false, false));
				AddNormalTextParagraph(section, LocalizationManager.Translate(_cultureInfo, "FlowEquationParamsTerms", false, false));

				// Fills in a missing (zero) SelsatoRangeId from the firmware model and range name.
				// This changes the DTOs in place, and it has to happen before the sort below,
				// which orders by that id.
				int firmwareModelId = DoorFanHelpers.DoorFanModelToFirmwareModelId(test.FanModel);
				foreach (rCloudFlowEPRangeDTO flowEPRange in flowEPFan.FlowEPRanges)
				{
					if (flowEPRange.SelsatoRangeId == 0d)
					{
						flowEPRange.SelsatoRangeId = DoorFanHelpers.GetSelsatoRangeId(firmwareModelId, flowEPRange.Range);
					}
				}

				bool hasPowerCurveRanges = false;
				bool hasPolynomialRanges = false;
				// A single pass over the sorted ranges finds which kinds exist, so each table is
				// written only when it has rows.
				List<rCloudFlowEPRangeDTO> sortedFlowEPRanges = flowEPFan.FlowEPRanges.OrderBy(fepr => fepr.SelsatoRangeId).ToList();
				foreach (rCloudFlowEPRangeDTO flowEPRange in sortedFlowEPRanges)
				{
					if (flowEPRange.IsPolynomial)
					{
						hasPolynomialRanges = true;
					}
					else
					{
						hasPowerCurveRanges = true;
					}
				}

				if (hasPowerCurveRanges)
				{
					CreatePowerCurveFlowEquationParameterRangeTable(section, rangePrompt, sortedFlowEPRanges);
				}
				// Power-curve ranges come first. A small spacer separates the two tables only when
				// both are written.
				if (hasPolynomialRanges)
				{
					if (hasPowerCurveRanges)
					{
						AddSmallSpacerParagraph(section);
					}
					CreatePolynomialFlowEquationParameterRangeTable(section, rangePrompt, sortedFlowEPRanges);
				}
			}
		}

		/// <summary>
		/// One table of power-curve ranges. The header row and each data row go through the same
		/// row writer, so the columns line up.
		/// </summary>
		private void CreatePowerCurveFlowEquationParameterRangeTable(WSection section, string rangePrompt, List<rCloudFlowEPRangeDTO> sortedFlowEPRanges)
		{
			WTable table = AddTableToSection(section, TableStyle_NoBorderLines);
			List<float> columnWidths = CreateEqualColumnWidths(8, 100f);
			WTableRow headerRow = AddFirstRowToTable(section, table, columnWidths);
			CreatePowerCurveFlowEquationParameterRangeRow(headerRow, rangePrompt, "N", "K", "K1", "K2", "K3", "K4", "MF");
			foreach (rCloudFlowEPRangeDTO flowEPRange in sortedFlowEPRanges)
			{
				if (!flowEPRange.IsPolynomial)
				{
					// N, K, K1, K2 and K3 have four decimals, K4 has none, and MF uses its default
					// ToString.
					CreatePowerCurveFlowEquationParameterRangeRow(table.AddRow(), flowEPRange.Range,
						flowEPRange.N.ToString("F4", _cultureInfo.NumberFormat),
						flowEPRange.K.ToString("F4", _cultureInfo.NumberFormat),
						flowEPRange.K1.ToString("F4", _cultureInfo.NumberFormat),
						flowEPRange.K2.ToString("F4", _cultureInfo.NumberFormat),
						flowEPRange.K3.ToString("F4", _cultureInfo.NumberFormat),
						flowEPRange.K4.ToString("F0", _cultureInfo.NumberFormat),
						flowEPRange.MF.ToString());
				}
			}
			// An empty row separates the parameters from the row that holds the equation text.
			table.AddRow();
			WTableRow equationRow = table.AddRow();
			MergeRowCells(equationRow, 0, 100);
			AddParagraphToCellConvertHtml(equationRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "FlowEquationParamsPowerCurveEquation", false, false), ParaStyle_NormalText);
			// The loop bound must stay equal to the eight columns requested above, because both
			// rows are indexed by column.
			for (int cellIndex = 0; cellIndex < 8; cellIndex++)
			{
				AddBorderToCell(headerRow.Cells[cellIndex], BorderStyle.Single, false, true, false, false);
				AddBorderToCell(equationRow.Cells[cellIndex], BorderStyle.Single, false, false, false, true);
			}
		}

		private void CreatePolynomialFlowEquationParameterRangeTable(WSection section, string rangePrompt, List<rCloudFlowEPRangeDTO> sortedFlowEPRanges)
		{
			WTable table = AddTableToSection(section, TableStyle_NoBorderLines);
			// Nine widths summing to 100, with the wider second and third columns for A and B,
			// which carry the most decimals.
			List<float> columnWidths = new List<float> { 10.0f, 16.0f, 14.0f, 10.0f, 10.0f, 10.0f, 10.0f, 10.0f, 10.0f };
			WTableRow headerRow = AddFirstRowToTable(section, table, columnWidths);
			CreatePolynomialFlowEquationParameterRangeRow(headerRow, rangePrompt, "A", "B", "C", "D", "F", "G", "K2", "MF");
			foreach (rCloudFlowEPRangeDTO flowEPRange in sortedFlowEPRanges)
			{
				if (flowEPRange.IsPolynomial)
				{
					// A has ten decimals, B eight, C four, D and F two, G none, K2 four, and MF
					// its default ToString.
					CreatePolynomialFlowEquationParameterRangeRow(table.AddRow(), flowEPRange.Range,
						flowEPRange.A.ToString("F10", _cultureInfo.NumberFormat),
						flowEPRange.B.ToString("F8", _cultureInfo.NumberFormat),
						flowEPRange.C.ToString("F4", _cultureInfo.NumberFormat),
						flowEPRange.D.ToString("F2", _cultureInfo.NumberFormat),
						flowEPRange.F.ToString("F2", _cultureInfo.NumberFormat),
						flowEPRange.G.ToString("F0", _cultureInfo.NumberFormat),
						flowEPRange.K2.ToString("F4", _cultureInfo.NumberFormat),
						flowEPRange.MF.ToString());
				}
			}
			table.AddRow();
			WTableRow equationRow = table.AddRow();
			MergeRowCells(equationRow, 0, 100);
			AddParagraphToCellConvertHtml(equationRow.Cells[0], LocalizationManager.Translate(_cultureInfo, "FlowEquationParamsPolynomialEquation", false, false), ParaStyle_NormalText);
			// The loop bound must stay equal to the nine column widths defined above.
			for (int cellIndex = 0; cellIndex < 9; cellIndex++)
			{
				AddBorderToCell(headerRow.Cells[cellIndex], BorderStyle.Single, false, true, false, false);
				AddBorderToCell(equationRow.Cells[cellIndex], BorderStyle.Single, false, false, false, true);
			}
		}

		/// <summary>
		/// Writes range and the eight polynomial values into fixed cell positions. The range cell
		/// and the last cell get extra border settings that frame the row.
		/// </summary>
		private void CreatePolynomialFlowEquationParameterRangeRow(WTableRow row, string range, string A, string B, string C, string D, string F, string G, string K2, string MF)
		{
			AddParagraphToCell(row.Cells[0], range, ParaStyle_NormalText);
			AddBorderToCell(row.Cells[0], BorderStyle.Single, true, false, false, false);
			AddParagraphToCell(row.Cells[1], A, ParaStyle_NormalText);
			AddParagraphToCell(row.Cells[2], B, ParaStyle_NormalText);
			AddParagraphToCell(row.Cells[3], C, ParaStyle_NormalText);
			AddParagraphToCell(row.Cells[4], D, ParaStyle_NormalText);
			AddParagraphToCell(row.Cells[5], F, ParaStyle_NormalText);
			AddParagraphToCell(row.Cells[6], G, ParaStyle_NormalText);
			AddParagraphToCell(row.Cells[7], K2, ParaStyle_NormalText);
			AddParagraphToCell(row.Cells[8], MF, ParaStyle_NormalText);
			AddBorderToCell(row.Cells[8], BorderStyle.Single, false, false, true, false);
		}

		/// <summary>
		/// Power-curve counterpart with eight cells. The range cell and the last cell get the
		/// framing borders.
		/// </summary>
		private void CreatePowerCurveFlowEquationParameterRangeRow(WTableRow row, string range, string N, string K, string K1, string K2, string K3, string K4, string MF)
		{
			AddParagraphToCell(row.Cells[0], range, ParaStyle_NormalText);
			AddBorderToCell(row.Cells[0], BorderStyle.Single, true, false, false, false);
			AddParagraphToCell(row.Cells[1], N, ParaStyle_NormalText);
			AddParagraphToCell(row.Cells[2], K, ParaStyle_NormalText);
			AddParagraphToCell(row.Cells[3], K1, ParaStyle_NormalText);
			AddParagraphToCell(row.Cells[4], K2, ParaStyle_NormalText);
			AddParagraphToCell(row.Cells[5], K3, ParaStyle_NormalText);
			AddParagraphToCell(row.Cells[6], K4, ParaStyle_NormalText);
			AddParagraphToCell(row.Cells[7], MF, ParaStyle_NormalText);
			AddBorderToCell(row.Cells[7], BorderStyle.Single, false, false, true, false);
		}

		/// <summary>
		/// Gives the pass/fail cell a double border in the given colour and centres its content
		/// vertically.
		/// </summary>
		protected void FormatPassFailComplianceCell(WTableCell cell, Color color)
		{
			cell.CellFormat.Borders.BorderType = BorderStyle.Double;
			cell.CellFormat.Borders.Color = color;
			cell.CellFormat.VerticalAlignment = VerticalAlignment.Middle;
		}

		private void CreateLocationRows(WTable table, rCloudTestDTO test)
		{
			// Year built shows "not available" when there is no location, no value, or the value
			// -1.
			string yearBuilt;
			if (test.TestLocation == null)
			{
				yearBuilt = _notAvailable;
			}
			else if (test.TestLocation.YearBuilt.HasValue && test.TestLocation.YearBuilt.Value != -1)
			{
				yearBuilt = test.TestLocation.YearBuilt.Value.ToString();
			}
			else
			{
				yearBuilt = _notAvailable;
			}
			AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "YearConstructed", true, false), yearBuilt);

			int decimals = UnitInfo.GetNumberOfRoundingDecimals(_unitSet.LinearUnit.UnitEnum, false);
			// Prefers the test elevation when positive. Otherwise it uses the location's
			// elevation, even zero, when a location exists. It is rounded to the linear unit's
			// decimal count and falls back to _notAvailable.
			double? testElevation = test.Elevation > 0 ? Math.Round(Conversion.UnitConvert(test.Elevation, Units.Feet, _unitSet.LinearUnit.UnitEnum), decimals) : (double?)null;
			double? locationElevation = test.TestLocation != null ? Math.Round(Conversion.UnitConvert(test.TestLocation.Elevation, Units.Feet, _unitSet.LinearUnit.UnitEnum), decimals) : (double?)null;
			double? elevation = testElevation ?? locationElevation;
			string elevationText = elevation.HasValue ? elevation.Value.ToString(_linearNumberFormat, _cultureInfo.NumberFormat) + " " + _unitSet.LinearUnit.Display : _notAvailable;
			AddPromptAndValueRow(table.AddRow(), LocalizationManager.Translate(_cultureInfo, "Elevation", true, false), elevationText);
		}

		private void CreateAddressVerifiedRow(WTableRow row, rCloudTestDTO test)
		{
			bool addressVerified = false;
			// An address counts as verified when the test has a location and its VerifiedAddress
			// is non-empty.
			if (_testHasTestLocation && !string.IsNullOrEmpty(test.TestLocation.VerifiedAddress))
			{
				addressVerified = true;
			}
			AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "AddressVerifiedQ", true, false), addressVerified ? LocalizationManager.Translate(_cultureInfo, "Yes", false, false) : LocalizationManager.Translate(_cultureInfo, "No", false, false));
		}

		private void CreateBuildingLocationRow(WTableRow row, rCloudTestDTO test)
		{
			string location = "";
			string prompt = LocalizationManager.Translate(_cultureInfo, "Building", true, false) + " " + LocalizationManager.Translate(_cultureInfo, "Latitude", false, false) + ", " + LocalizationManager.Translate(_cultureInfo, "Longitude", false, false);
			// Coordinates are written with six decimals using the report culture, so the decimal
			// separator follows that culture. Lat and Long are read through .Value once
			// HasCoordinates is true.
			if (_testHasTestLocation && test.TestLocation.HasCoordinates)
			{
				location = test.TestLocation.Lat.Value.ToString("F6", _cultureInfo) + ", " + test.TestLocation.Long.Value.ToString("F6", _cultureInfo);
			}
			else
			{
				location = LocalizationManager.Translate(_cultureInfo, "YourLocationNotValidated", false, false);
			}
			AddPromptAndValueRow(row, prompt, location);
		}

		private void CreateGPSVerifiedRow(WTableRow row, rCloudTestDTO test)
		{
			string mapUrlFormat = "";
			// The map link pattern depends on the provider. Any provider other than the two
			// handled leaves the pattern empty, which string.Format turns into an empty link.
			if (_provider.SiteProvider == MapsSiteProvider.Google)
			{
				mapUrlFormat = "https://www.google.com/maps?q={0},{1}";
			}
			else if (_provider.SiteProvider == MapsSiteProvider.Bing)
			{
				mapUrlFormat = "https://www.bing.com/maps/?sp=point.{0}_{1}_Verified%20location&lvl=17";
			}

			string mapUrl = "";
			string gpsText = "";
			// Text and link are built only for a verified test with both coordinates. The accuracy
			// is converted from metres into the set's linear unit.
			if (test.GpsVerified && test.GpsLat.HasValue && test.GpsLon.HasValue)
			{
				double accuracy = Conversion.UnitConvert(test.GpsReportedAccuracy, Units.Meters, _unitSet.LinearUnit.UnitEnum);
				string accuracyText = accuracy.ToString(_linearNumberFormat, _cultureInfo.NumberFormat);
				gpsText = LocalizationManager.Translate(_cultureInfo, "Latitude", false, false) + "/" + LocalizationManager.Translate(_cultureInfo, "Longitude", false, false) + ": " + test.GpsLat.Value.ToString("F6", _cultureInfo) + ", " + test.GpsLon.Value.ToString("F6", _cultureInfo) + "; " + LocalizationManager.Translate(_cultureInfo, "Accuracy", false, false) + ": " + accuracyText + " " + _unitSet.LinearUnit.Display;
				mapUrl = string.Format(mapUrlFormat, test.GpsLat.Value.ToString("F6"), test.GpsLon.Value.ToString("F6"));
			}

			// A verified test always takes the hyperlink branch. If its coordinates are missing,
			// the row gets empty text and an empty link.
			if (test.GpsVerified)
			{
				AddPromptAndHyperLinkValueRow(row, LocalizationManager.Translate(_cultureInfo, "GpsValidation", false, false), gpsText, mapUrl);
			}
			else
			{
				AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "GpsValidation", false, false), LocalizationManager.Translate(_cultureInfo, "TesterLocationNotVerified", false, false));
			}
		}

		private void CreateEstimatedDistanceRow(WTableRow row, rCloudTestDTO test)
		{
			string distance = LocalizationManager.Translate(_cultureInfo, "NotAvailable", false, false);
			// -1 marks an unknown distance. Other values are converted from metres and rounded to
			// whole units, so 152.6 m in metres shows as 153.
			if (test.DistanceToLocation != -1d)
			{
				distance = Math.Round(Conversion.UnitConvert(test.DistanceToLocation, Units.Meters, _unitSet.LinearUnit.UnitEnum), 0).ToString(_linearNumberFormat, _cultureInfo.NumberFormat) + " " + _unitSet.LinearUnit.Display;
			}
			AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "EstimatedDistanceFromAddress", true, false), distance);
		}

		private void CreateBaseLineDataResultsRow(WSection section, rCloudBaselineTargetDTO baseline)
		{
			// One equal-width column per sample, with no table when there are no samples.
			// SamplesList must not be null.
			if (baseline.SamplesList.Count > 0)
			{
				WTable table = AddTableToSection(section, TableStyle_NoBorderLines);
				List<float> columnWidths = CreateEqualColumnWidths(baseline.SamplesList.Count, 100f);
				WTableRow row = AddFirstRowToTable(section, table, columnWidths);
				for (int sampleIndex = 0; sampleIndex < baseline.SamplesList.Count; sampleIndex++)
				{
					// Each sample's PrA is converted from pascals and formatted with the
					// average-pressure format.
					double pressure = Conversion.UnitConvert(baseline.SamplesList[sampleIndex].PrA, Units.Pascal, _unitSet.PressureUnit.UnitEnum);
					WTableCell cell = row.Cells[sampleIndex];
					AddBorderToCell(cell, BorderStyle.Single, false, true, false, true);
					cell.CellFormat.Borders.Bottom.BorderType = BorderStyle.Single;
					// The first and last cells get extra borders to close the row. A single sample
					// gets both.
					if (sampleIndex == 0)
					{
						AddBorderToCell(cell, BorderStyle.Single, true, false, false, false);
					}
					if (sampleIndex == baseline.SamplesList.Count - 1)
					{
						AddBorderToCell(cell, BorderStyle.Single, false, false, true, false);
					}
					AddParagraphToCell(cell, pressure.ToString(_averagePressureFormat, _cultureInfo.NumberFormat), ParaStyle_NormalText);
				}
			}
		}

		private void CreateAveragesBaseLineRow(WSection section, rCloudBaselineTargetDTO baseline, bool isBeforeBaseLine)
		{
			WTable table = AddTableToSection(section, TableStyle_NoBorderLines);
			// Seven columns: a 34-wide label and six of 11, summing to 100.
			List<float> columnWidths = new List<float> { 34.0f, 11.0f, 11.0f, 11.0f, 11.0f, 11.0f, 11.0f };
			WTableRow row = AddFirstRowToTable(section, table, columnWidths);
			double convertedAllPressure = Conversion.UnitConvert(baseline.Average, Units.Pascal, _unitSet.PressureUnit.UnitEnum);
			double convertedNegativeAverage = Conversion.UnitConvert(baseline.CalculateNegativeAverage(), Units.Pascal, _unitSet.PressureUnit.UnitEnum);
			double convertedPositiveAverage = Conversion.UnitConvert(baseline.CalculatePositiveAverage(), Units.Pascal, _unitSet.PressureUnit.UnitEnum);
			// Initial and final blocks use different translation keys for the bias prompt, the
			// average prompt and the delta labels. The numbers come from the same three averages.
			if (isBeforeBaseLine)
			{
				CreateAverageBaseLineRowCells(row, LocalizationManager.Translate(_cultureInfo, "AverageBiasPressureInitial", false, false), convertedAllPressure, LocalizationManager.Translate(_cultureInfo, "AveragePressureInitial", false, false), convertedNegativeAverage, LocalizationManager.Translate(_cultureInfo, "DeltaMinusOne", false, false), convertedPositiveAverage, LocalizationManager.Translate(_cultureInfo, "DeltaPlusOne", false, false));
			}
			else
			{
				CreateAverageBaseLineRowCells(row, LocalizationManager.Translate(_cultureInfo, "AverageBiasPressureFinal", false, false), convertedAllPressure, LocalizationManager.Translate(_cultureInfo, "AveragePressureFinal", false, false), convertedNegativeAverage, LocalizationManager.Translate(_cultureInfo, "DeltaMinusTwo", false, false), convertedPositiveAverage, LocalizationManager.Translate(_cultureInfo, "DeltaPlusTwo", false, false));
			}
		}

		/// <summary>
		/// Cells in order: bias prompt, average prompt, overall average, minus label, negative
		/// average, plus label, positive average. Only the prompt and delta labels go through HTML
		/// conversion.
		/// </summary>
		private void CreateAverageBaseLineRowCells(WTableRow row, string averageBiasPressurePrompt, double convertedAllPressure, string averagePressurePrompt, double convertedNegativeAverage, string deltaMinus, double convertedPositiveAverage, string deltaPlus)
		{
			WTableCell cell = row.Cells[0];
			AddBorderToCell(cell, BorderStyle.Single, true, true, false, true);
			AddParagraphToCell(cell, averageBiasPressurePrompt, ParaStyle_NormalText);

			cell = row.Cells[1];
			AddBorderToCell(cell, BorderStyle.Single, true, true, false, true);
			AddParagraphToCellConvertHtml(cell, averagePressurePrompt, ParaStyle_NormalText);

			cell = row.Cells[2];
			AddBorderToCell(cell, BorderStyle.Single, false, true, false, true);
			AddParagraphToCell(cell, convertedAllPressure.ToString(_averagePressureFormat, _cultureInfo.NumberFormat), ParaStyle_NormalText);

			cell = row.Cells[3];
			AddBorderToCell(cell, BorderStyle.Single, false, true, false, true);
			AddParagraphToCellConvertHtml(cell, deltaMinus, ParaStyle_NormalText);

			cell = row.Cells[4];
			AddBorderToCell(cell, BorderStyle.Single, false, true, false, true);
			AddParagraphToCell(cell, convertedNegativeAverage.ToString(_averagePressureFormat, _cultureInfo.NumberFormat), ParaStyle_NormalText);

			cell = row.Cells[5];
			AddBorderToCell(cell, BorderStyle.Single, false, true, false, true);
			AddParagraphToCellConvertHtml(cell, deltaPlus, ParaStyle_NormalText);

			cell = row.Cells[6];
			AddBorderToCell(cell, BorderStyle.Single, false, true, true, true);
			AddParagraphToCell(cell, convertedPositiveAverage.ToString(_averagePressureFormat, _cultureInfo.NumberFormat), ParaStyle_NormalText);
		}

		/// <summary>
		/// Does nothing when the test has no pictures. Otherwise it adds a portrait section headed
		/// "TestPhotos", gathers photo locations, loads the bytes through GetPhotos and appends
		/// each photo centred.
		/// </summary>
		protected void CreatePhotosSection(WordDocument wordDocument, rCloudTestDTO test, bool downloadPhotos, IEnumerable<string> localPhotoUris = null)
		{
			if (!test.HasPictures)
			{
				return;
			}

			WSection photoSection = AddSectionToWordDocument(wordDocument, PageOrientation.Portrait);
			AddSectionHeaderParagraph(photoSection, LocalizationManager.Translate(_cultureInfo, "TestPhotos", true, false));

			// Without a technician Id or a test Id, the section only states that there are no
			// photos.
			if (test.Technician?.Id != null && !string.IsNullOrWhiteSpace(test.Id))
			{
				List<string> photoUris = null;
				// Downloads from blob storage only when downloadPhotos is set and no local URIs
				// were given. Otherwise it uses the local list. With downloading off and no local
				// list, the empty list leads to the "Couldn't get photos" message.
				bool downloadFromAzure = downloadPhotos && (localPhotoUris == null || !localPhotoUris.Any());
				if (downloadFromAzure)
				{
					using (AzureBlobStorageServices azureBlobServices = new AzureBlobStorageServices())
					{
						// The container name is the technician Id in lower case with hyphens
						// removed.
						string container = test.Technician.Id.ToLower();
						container = container.Replace("-", "");
						// The async listing is run on the thread pool and waited on synchronously.
						// A failure surfaces as an AggregateException from Wait and is not caught
						// in this method.
						Task<List<string>> fileNamesTask = Task.Run(async () => await azureBlobServices.DownloadBlobFileNames(container, test.Id).ConfigureAwait(false));
						fileNamesTask.Wait();
						photoUris = fileNamesTask.Result;
					}
				}
				else
				{
					photoUris = localPhotoUris?.ToList() ?? new List<string>();
				}

				if (photoUris.Count > 0)
				{
					List<byte[]> photos = new List<byte[]>();
					// If GetPhotos throws, photos stays the empty list and a message is written.
					try
					{
						photos = GetPhotos(downloadFromAzure, photoUris, test.ImageStoreUrl);
					}
					catch
					{
						AddNormalTextParagraph(photoSection, "Couldn't get photos for report");
					}

					if (photos.Count > 0)
					{
						foreach (byte[] photo in photos)
						{
							IWParagraph paragraph = photoSection.AddParagraph();
							paragraph.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
							paragraph.ParagraphFormat.BeforeSpacing = 4f;
							paragraph.ParagraphFormat.AfterSpacing = 4f;
							try
							{
								if (photo != null && photo.Length != 0)
								{
									// Photos wider than half the page client width are scaled
									// down, and width and height use the same percentage. With a
									// client width of 500 and a 1000-wide picture, maxWidth is 250
									// and scale is 25. Narrower pictures keep 100.
									float maxWidth = photoSection.PageSetup.ClientWidth / 2f;
									float scale = 100f;
									IWPicture picture = paragraph.AppendPicture(photo);
									if (picture.Width > maxWidth)
									{
										scale = maxWidth / picture.Width * 100f;
									}
									picture.WidthScale = scale;
									picture.HeightScale = scale;
								}
							}
							catch (Exception ex)
							{
								// A photo that fails to insert is logged and skipped. Its empty
								// paragraph remains and the remaining photos are still added.
								DebugLogger.LogDebugMessage(_className + ".CreatePhotosSection - EXCEPTION: " + ex.Message);
							}
						}
					}
					else
					{
						AddNormalTextParagraph(photoSection, "Couldn't get photos for report");
					}
				}
				else
				{
					AddNormalTextParagraph(photoSection, "Couldn't get photos for report");
				}
			}
			else
			{
				AddNormalTextParagraph(photoSection, LocalizationManager.Translate(_cultureInfo, "NoPhotosForTest", false, false));
			}
		}

		/// <summary>
		/// Returns photo bytes from HTTP downloads or from local files, skipping empty results.
		/// </summary>
		protected List<byte[]> GetPhotos(bool getFromAzure, List<string> photoUrls, string imageStoreUrl)
		{
			List<byte[]> photos = new List<byte[]>();
			if (getFromAzure)
			{
				using (HttpClient client = new HttpClient())
				{
					foreach (string photoUrl in photoUrls)
					{
						// Each entry is a blob file name appended to imageStoreUrl with a "/"
						// separator.
						string fullUrl = imageStoreUrl + "/" + photoUrl;
						try
						{
							// GetAsync does not throw on an error status code, so any non-empty
							// response body is kept.
							Task<HttpResponseMessage> responseTask = Task.Run(async () => await client.GetAsync(new Uri(fullUrl)).ConfigureAwait(false));
							responseTask.Wait();
							HttpResponseMessage fileResponse = responseTask.Result;
							Task<byte[]> contentTask = Task.Run(async () => await fileResponse.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
							contentTask.Wait();
							byte[] photoBytes = contentTask.Result;
							// The response is disposed once its content has been read.
							fileResponse.Dispose();
							if (photoBytes != null && photoBytes.Length != 0)
							{
								photos.Add(photoBytes);
							}
						}
						catch (Exception)
						{
							// The first failure ends the download loop. The photos gathered so far
							// are returned and the remaining names are not tried.
							break;
						}
					}
				}
				return photos;
			}

			// Local mode reads each file fully into memory. A missing or unreadable file throws
			// out of this method to the caller.
			foreach (string photoPath in photoUrls)
			{
				using (FileStream fileStream = File.OpenRead(photoPath))
				using (MemoryStream memoryStream = new MemoryStream())
				{
					fileStream.CopyTo(memoryStream);
					byte[] photoBytes = memoryStream.ToArray();
					if (photoBytes != null && photoBytes.Length != 0)
					{
						photos.Add(photoBytes);
					}
				}
			}
			return photos;
		}
	}
}

/*
 * Builds PDF reports by first assembling a Syncfusion DocIO Word document and then rendering it to
 * PDF in memory. A derived creator calls CreateWordDocumentWithStyles first, because every helper
 * that applies a paragraph or table style finds it by a name string registered there. It then adds
 * sections, header, footer, tables and paragraphs with the helpers and hands the finished document
 * to ConvertWordDocumentToMemoryStream. A failed conversion is turned into a separate
 * exception-report PDF built with the same helpers, and a shared flag stops that report from
 * recursing when its own conversion fails. Culture, target platform and logger are fixed at
 * construction.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocIORenderer;
using Syncfusion.Pdf;

using Syncfusion.Drawing;
using System.Linq;
using PelneVia;
using PrivoMex;
using PrilaVel;

namespace TaldeRen
{
    /// <summary>
    /// Abstract base that holds shared state and building helpers; derived creators supply the
    /// report content.
    /// </summary>
    public abstract class BasePDFCreator
    {
        /// <summary>
        /// Culture passed to LocalizationManager for the title and the exception-report labels.
        /// </summary>
        protected CultureInfo _cultureInfo;
        /// <summary>
        /// Cache behind QATitle, filled on first read.
        /// </summary>
        string _qaTitle;
        /// <summary>
        /// True while CreateExceptionReportPDF is building a report, so that a nested call returns
        /// null instead of starting another one. It is instance state, so every call on the same
        /// creator shares it.
        /// </summary>
        private bool _buildingExceptionReport;
        /// <summary>
        /// Prefix for log lines; the constructor replaces this default with the value it is given.
        /// </summary>
        protected string _className = "BasePDFCreator";

        protected BasePDFCreator(CultureInfo cultureInfo, IDebugLogger debugLogger, string className, FormatFor formatFor)
        {
            _cultureInfo = cultureInfo;
            DebugLogger = debugLogger;
            _className = className;
            FormatFor = formatFor;
        }
        /// <summary>
        /// Translated once and then cached. If the translation comes back null or whitespace, the
        /// next read asks again, because the cache check treats that value as empty.
        /// </summary>
        protected string QATitle
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_qaTitle))
                {
                    _qaTitle = LocalizationManager.Translate(_cultureInfo, "QualityAssuranceReport", true);
                }
                return _qaTitle;
            }
        }
        protected FormatFor FormatFor { get; private set; }
        protected IDebugLogger DebugLogger { get; private set; }
        /// <summary>
        /// Writes "className.functionName: message" to the logger. Blank messages and a null logger
        /// are skipped, and any exception the logger throws is caught and dropped, so it never
        /// reaches the report code.
        /// </summary>
        protected void LogDebugMessage(string functionName, string message)
        {
            if (!string.IsNullOrWhiteSpace(message))
            {
                if(DebugLogger != null)
                {
                    try
                    {
                        DebugLogger.LogDebugMessage(_className + "." + functionName + ": " + message);
                    }
                    catch (Exception ex)
                    { }
                }
            }
        }


        #region Document Creation / Conversion
        /// <summary>
        /// Renders the Word document to PDF, sets the metadata and returns the PDF in a new
        /// MemoryStream rewound to position 0; the caller owns the stream and must dispose it. A
        /// null document, a null render result or any exception yields an exception-report PDF
        /// instead. If that report cannot be built either, null can come back.
        /// </summary>
        protected MemoryStream ConvertWordDocumentToMemoryStream(WordDocument wordDocument, string title, string subject, string author)
        {
            MemoryStream memoryStreamPDFDocument = null;
            DocIORenderer renderer = null;
            PdfDocument pdfDocument = null;

            if (wordDocument != null)
            {
                try
                {
                    renderer = new DocIORenderer();
                    pdfDocument = renderer.ConvertToPDF(wordDocument);
                    // Once rendering succeeds the input document is disposed, so the caller must
                    // not use it after this call, even when the conversion worked.
                    wordDocument.Dispose();

                    if (pdfDocument != null)
                    {
                        //Set the properties to the PDF document
                        pdfDocument.DocumentInformation.Author = author;
                        pdfDocument.DocumentInformation.Title = title;
                        pdfDocument.DocumentInformation.Subject = subject;
                        pdfDocument.DocumentInformation.Keywords = "PDF, rCloud, Selsato";
                        pdfDocument.EnableMemoryOptimization = true;
                        
                        memoryStreamPDFDocument = new MemoryStream();
                        // Save leaves the position at the end of the stream; the Seek that follows
                        // lets the caller read from the first byte.
                        pdfDocument.Save(memoryStreamPDFDocument);
                        memoryStreamPDFDocument.Seek(0, SeekOrigin.Begin);
                    }
                    else
                    {
                        // A null render result becomes an exception report titled QATitle instead
                        // of the title the caller asked for.
                        memoryStreamPDFDocument = CreateExceptionReportPDF(new Exception("PDFDocument is null when creating test report PDF document.  Please contact support@vendor.example for more details."), QATitle, subject, author, "CreatePDFReport");
                        memoryStreamPDFDocument.Seek(0, SeekOrigin.Begin);
                    }
                }
                catch (Exception ex)
                {
                    // A partly written stream is released before the exception report takes its
                    // place.
                    if (memoryStreamPDFDocument != null)
                        memoryStreamPDFDocument.Dispose();
                    memoryStreamPDFDocument = null;
                    memoryStreamPDFDocument = CreateExceptionReportPDF(ex, QATitle, subject, author, "CreatePDFReport");
                }
                finally
                {
                    // Renderer and PDF object are released on every path; by this point the PDF
                    // bytes already live in the returned stream.
                    if (renderer != null)
                        renderer.Dispose();
                    if (pdfDocument != null)
                        pdfDocument.Dispose();
                }
            }
            else
            {
                // A null input produces an exception report titled QATitle; nothing is rendered or
                // disposed.
                memoryStreamPDFDocument = CreateExceptionReportPDF(new Exception("WordDocument is null.  Please contact support@vendor.example for assistance."), QATitle, subject, author, "CreatePDFReport");
            }
            return memoryStreamPDFDocument;
        }
        #endregion


        #region Styles
        /// <summary>
        /// Style names are the keys that CreateWordDocumentWithStyles registers and that the Add
        /// helpers apply. A name used before it is registered, or changed on only one side, will
        /// not resolve to the intended formatting.
        /// </summary>
        protected string ParaStyle_NormalText = "ParaStyle_NormalText", ParaStyle_SmallText = "ParaStyle_SmallText", ParaStyle_SectionHeaderText = "ParaStyle_SectionHeaderText", ParaStyle_SubSectionHeaderText = "ParaStyle_SubSectionHeaderText", ParaStyle_BoldNormalText = "ParaStyle_BoldNormalText", ParaStyle_DocumentTitleText = "ParaStyle_DocumentTitleText",
            ParaStyle_PassComplianceLarge = "ParaStyle_PassComplianceLarge", ParaStyle_FailComplianceLarge = "ParaStyle_FailComplianceLarge", ParaStyle_PassComplianceSmall = "ParaStyle_PassComplianceSmall", ParaStyle_FailComplianceSmall = "ParaStyle_FailComplianceSmall";
        protected string TableStyle_NoBorderLines = "TableStyle_NoBorderLines", TableStyle_BorderLines = "TableStyle_BorderLines";
        protected string LogoFileName = "selsato.png";
        /// <summary>
        /// Page margins in points for every section created by AddSectionToWordDocument, 20 points
        /// on each side.
        /// </summary>
        protected float DefaultLeftPageMargin = 20f, DefaultRightPageMargin = 20f, DefaultTopPageMargin = 20f, DefaultBottonPageMargin = 20f, DefaultTableRowPadding = 1f;
        /// <summary>
        /// Green and red text colours used by the pass and fail compliance styles.
        /// </summary>
        protected readonly Syncfusion.Drawing.Color _passComplianceColor = Syncfusion.Drawing.Color.Green;
        protected readonly Syncfusion.Drawing.Color _failComplianceColor = Syncfusion.Drawing.Color.Red;
        /// <summary>
        /// Font family that CreateWordDocumentWithStyles picks according to FormatFor; all three
        /// are Arial here.
        /// </summary>
        protected string iOSFontName = "Arial", AndroidFontName = "Arial", WindowsFontName = "Arial";

        /// <summary>
        /// Creates an empty document with every named paragraph and table style registered. A
        /// derived style copies its base through ApplyBaseStyle and then overrides some values, so
        /// each base must be added before anything built on it: Normal comes first, and BoldNormal
        /// and DocumentTitle come before the compliance styles that sit on them.
        /// </summary>
        protected WordDocument CreateWordDocumentWithStyles()
        {
            WordDocument document = new WordDocument();

            //Create a Normal paragraph style.
            WParagraphStyle style = document.AddParagraphStyle(ParaStyle_NormalText) as WParagraphStyle;
            // Only the base Normal style chooses a font by platform, and every other paragraph
            // style inherits it. iOS and Android each get their own name; anything else gets the
            // Windows one.
            if (FormatFor == FormatFor.XamarinIOS)
                style.CharacterFormat.Font = new Font(iOSFontName, 11f);
            else if (FormatFor == FormatFor.XamarinAndroid)
                style.CharacterFormat.Font = new Font(AndroidFontName, 11f);
            else
                style.CharacterFormat.Font = new Font(WindowsFontName, 11f);
            style.CharacterFormat.TextColor = Color.Black;
            style.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Left;

            //Create Bold Normal style
            style = document.AddParagraphStyle(ParaStyle_BoldNormalText) as WParagraphStyle;
            style.ApplyBaseStyle(ParaStyle_NormalText);
            style.CharacterFormat.Bold = true;

            //Create a small paragraph style.
            style = document.AddParagraphStyle(ParaStyle_SmallText) as WParagraphStyle;
            style.ApplyBaseStyle(ParaStyle_NormalText);
            style.CharacterFormat.FontSize = 9;

            //Create a SectionHeader paragraph style
            style = document.AddParagraphStyle(ParaStyle_SectionHeaderText) as WParagraphStyle;
            style.ApplyBaseStyle(ParaStyle_NormalText);
            style.CharacterFormat.FontSize = 15.0f;
            style.CharacterFormat.Bold = true;

            //Create a SubSectionHeader paragraph style
            style = document.AddParagraphStyle(ParaStyle_SubSectionHeaderText) as WParagraphStyle;
            style.ApplyBaseStyle(ParaStyle_NormalText);
            style.CharacterFormat.FontSize = 13.0f;
            style.CharacterFormat.Bold = true;

            //Create largest header to start off the document with its title
            style = document.AddParagraphStyle(ParaStyle_DocumentTitleText) as WParagraphStyle;
            style.ApplyBaseStyle(ParaStyle_NormalText);
            style.CharacterFormat.FontSize = 20f;
            style.CharacterFormat.Bold = true;
            style.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;

            // For example, PassComplianceLarge inherits DocumentTitleText, so it is 20 pt, bold
            // and centred, and only its colour changes to green.
            style = document.AddParagraphStyle(ParaStyle_PassComplianceLarge) as WParagraphStyle;
            style.ApplyBaseStyle(ParaStyle_DocumentTitleText);
            style.CharacterFormat.TextColor = _passComplianceColor;

            style = document.AddParagraphStyle(ParaStyle_FailComplianceLarge) as WParagraphStyle;
            style.ApplyBaseStyle(ParaStyle_DocumentTitleText);
            style.CharacterFormat.TextColor = _failComplianceColor;

            // The small compliance styles sit on BoldNormalText, so they are 11 pt, bold, left
            // aligned and coloured.
            style = document.AddParagraphStyle(ParaStyle_PassComplianceSmall) as WParagraphStyle;
            style.ApplyBaseStyle(ParaStyle_BoldNormalText);
            style.CharacterFormat.TextColor = _passComplianceColor;

            style = document.AddParagraphStyle(ParaStyle_FailComplianceSmall) as WParagraphStyle;
            style.ApplyBaseStyle(ParaStyle_BoldNormalText);
            style.CharacterFormat.TextColor = _failComplianceColor;

            // Table styles set borders on both the table and its cells. None therefore gives a
            // layout grid with no lines, and Single outlines every cell.
            WTableStyle tableStyle = document.AddTableStyle(TableStyle_NoBorderLines);
            tableStyle.TableProperties.Borders.BorderType = BorderStyle.None;
            tableStyle.CellProperties.Borders.BorderType = BorderStyle.None;

            tableStyle = document.AddTableStyle(TableStyle_BorderLines);
            tableStyle.TableProperties.Borders.BorderType = BorderStyle.Single;
            tableStyle.CellProperties.Borders.BorderType = BorderStyle.Single;

            return document;
        }
        #endregion

        #region Section Adders
        /// <summary>
        /// Adds a section with the default margins and a 10-point footer distance, in portrait
        /// unless told otherwise.
        /// </summary>
        protected WSection AddSectionToWordDocument(WordDocument wordDocument, PageOrientation pageOrientation = PageOrientation.Portrait)
        {
            WSection section = wordDocument.AddSection() as WSection;
            section.PageSetup.Orientation = pageOrientation;                    
            section.PageSetup.Margins.Left = DefaultLeftPageMargin;
            section.PageSetup.Margins.Right = DefaultRightPageMargin;
            section.PageSetup.Margins.Top = DefaultTopPageMargin;
            section.PageSetup.Margins.Bottom = DefaultBottonPageMargin;
            section.PageSetup.FooterDistance = 10;
            return section;
        }
        /// <summary>
        /// The style name must be one registered by CreateWordDocumentWithStyles.
        /// </summary>
        protected WTable AddTableToSection(WSection section, string tableStyle)
        {
            WTable table = section.AddTable() as WTable;
            table.ApplyStyle(tableStyle);
            return table;
        }
        protected IWParagraph AddSectionHeaderParagraph(WSection section, string sectionHeaderText)
        {
            IWParagraph paragraph = section.AddParagraph();
            paragraph.ApplyStyle(ParaStyle_SectionHeaderText);
            paragraph.AppendText(sectionHeaderText);
            return paragraph;
        }
        protected IWParagraph AddSubSectionHeaderParagraph(WSection section, string sectionHeaderText)
        {
            IWParagraph paragraph = section.AddParagraph();
            paragraph.ApplyStyle(ParaStyle_SubSectionHeaderText);
            paragraph.AppendText(sectionHeaderText);
            return paragraph;
        }
        protected IWParagraph AddBoldNormalTextParagraph(WSection section, string text)
        {
            IWParagraph paragraph = section.AddParagraph();
            paragraph.ApplyStyle(ParaStyle_BoldNormalText);
            paragraph.AppendText(text);
            return paragraph;
        }
        protected IWParagraph AddNormalTextParagraph(WSection section, string text)
        {
            IWParagraph paragraph = section.AddParagraph();
            paragraph.ApplyStyle(ParaStyle_NormalText);
            paragraph.AppendText(text);
            return paragraph;
        }
        #endregion
        #region Row / Cell Adders
        /// <summary>
        /// Creates the first row with one cell per percentage, each cell's width a share of the
        /// section's client width. For example, a client width of 500 points and percentages 40, 20
        /// and 40 give cells of 200, 100 and 200 points. The number of entries in the list sets how
        /// many cells the other helpers can index into.
        /// </summary>
        protected WTableRow AddFirstRowToTable(WSection section, WTable table, List<float> columnWidthPercentages)
        {
            WTableRow dataRow = table.AddRow();
            foreach (float widthPercent in columnWidthPercentages)
            {
                var cell = dataRow.AddCell();
                float clientWidthAdjusted = section.PageSetup.ClientWidth * (widthPercent / 100);
                cell.Width = clientWidthAdjusted;
            }
            return dataRow;
        }
        /// <summary>
        /// Expects a row with at least two cells: a bold prompt goes in the first cell and a plain
        /// value in the second.
        /// </summary>
        protected void AddPromptAndValueRow(WTableRow row, string prompt, string value)
        {
            AddParagraphToCell(row.Cells[0], prompt, ParaStyle_BoldNormalText);
            AddParagraphToCell(row.Cells[1], value, ParaStyle_NormalText);
        }
        protected void AddPromptAndHyperLinkValueRow(WTableRow row, string prompt, string displayText, string hyperLinkValue)
        {
            AddParagraphToCell(row.Cells[0], prompt, ParaStyle_BoldNormalText);
            AddHyperLinkParagraphToCell(row.Cells[1], displayText, hyperLinkValue, ParaStyle_NormalText);
        }

        /// <summary>
        /// Marks cell startIndex as the start of a horizontal merge and up to numberOfCellsToMerge
        /// following cells as continuations, stopping at the end of the row. For example, in a
        /// 4-cell row with startIndex 1 and the default of 100, cell 1 becomes Start and cells 2
        /// and 3 become Continue; at x = 3 the index 4 reaches Cells.Count and the loop breaks.
        /// </summary>
        protected void MergeRowCells(WTableRow row, int startIndex, int numberOfCellsToMerge = 100)
        {
            row.Cells[startIndex].CellFormat.HorizontalMerge = Syncfusion.DocIO.DLS.CellMerge.Start;
            for (int x = 1; x <= numberOfCellsToMerge; x++)
            {
                if (startIndex + x >= row.Cells.Count)
                    break;
                row.Cells[startIndex + x].CellFormat.HorizontalMerge = Syncfusion.DocIO.DLS.CellMerge.Continue;
            }
        }

        /// <summary>
        /// The paragraph is added and styled even when value is null or whitespace, so the cell
        /// always gains a styled paragraph. The footer helper relies on this to get a paragraph for
        /// its page field.
        /// </summary>
        protected IWParagraph AddParagraphToCell(WTableCell cell, string value, string paragraphStyle)
        {
            IWParagraph paragraph = cell.AddParagraph();
            paragraph.ApplyStyle(paragraphStyle);
            if (!string.IsNullOrWhiteSpace(value))
            {
                paragraph.AppendText(value);
            }
            return paragraph;
        }
        /// <summary>
        /// Works like AddParagraphToCell, except that the value goes through ConvertHtmlToPDF. The
        /// text is then formatted from the parsed markup, or shown as raw text when parsing fails.
        /// </summary>
        protected IWParagraph AddParagraphToCellConvertHtml(WTableCell cell, string value, string paragraphStyle)
        {
            IWParagraph paragraph = cell.AddParagraph();
            paragraph.ApplyStyle(paragraphStyle);
            ConvertHtmlToPDF(paragraph, value);
            return paragraph;
        }
        /// <summary>
        /// Appends a web hyperlink that shows displayText and points to hyperLinkValue.
        /// </summary>
        protected IWParagraph AddHyperLinkParagraphToCell(WTableCell cell, string displayText, string hyperLinkValue, string paragraphStyle)
        {
            IWParagraph paragraph = cell.AddParagraph();
            paragraph.ApplyStyle(paragraphStyle);
            paragraph.AppendHyperlink(hyperLinkValue, displayText, HyperlinkType.WebLink);
            return paragraph;
        }

        /// <summary>
        /// Appends a run of spaces so that the paragraph takes up one blank line at the style's
        /// size.
        /// </summary>
        protected IWParagraph AddSpacerParagraph(WSection section)
        {
            IWParagraph paragraph = section.AddParagraph();
            paragraph.ApplyStyle(ParaStyle_NormalText);
            paragraph.AppendText("           ");
            return paragraph;
        }
        /// <summary>
        /// Leaves a smaller gap than AddSpacerParagraph, because SmallText is 9 pt instead of 11.
        /// </summary>
        protected IWParagraph AddSmallSpacerParagraph(WSection section)
        {
            IWParagraph paragraph = section.AddParagraph();
            paragraph.ApplyStyle(ParaStyle_SmallText);
            paragraph.AppendText("           ");
            return paragraph;
        }
        /// <summary>
        /// Adds a title paragraph in the 20-point centred style, optionally followed by one normal
        /// spacer line.
        /// </summary>
        protected IWParagraph AddDocumentHeaderParagraphToSection(WSection section, string headerValue, bool addSpacerParagraphAfter = false)
        {
            IWParagraph paragraph = section.AddParagraph();
            paragraph.ApplyStyle(ParaStyle_DocumentTitleText);
            paragraph.AppendText(headerValue);
            if (addSpacerParagraphAfter)
                AddSpacerParagraph(section);
            return paragraph;
        }

        /// <summary>
        /// Sets the chosen sides of one cell to borderStyle. Sides that are left out keep whatever
        /// the cell already has, such as borders from the table style.
        /// </summary>
        protected void AddBorderToCell(WTableCell cell, BorderStyle borderStyle, bool addLeft = true, bool addTop = true, bool addRight = true, bool addBottom = true)
        {
            if (addLeft)
                cell.CellFormat.Borders.Left.BorderType = borderStyle;
            if (addTop)
                cell.CellFormat.Borders.Top.BorderType = borderStyle;
            if (addRight)
                cell.CellFormat.Borders.Right.BorderType = borderStyle;
            if (addBottom)
                cell.CellFormat.Borders.Bottom.BorderType = borderStyle;
        }
        #endregion




        /// <summary>
        /// TextFragments parses the markup, and its formatted runs are applied only when parsing
        /// succeeds. When ParseHtml returns false, the input is appended as plain text with the
        /// tags included.
        /// </summary>
        protected void ConvertHtmlToPDF(IWParagraph paragraph, string html)
        {
            TextFragments textFragments = new TextFragments();
            if (textFragments.ParseHtml(html))
            {
                textFragments.ApplyPDFFormatting(paragraph);
            }
            else
            {
                paragraph.AppendText(html);
            }
        }

        #region Title Page Info
        /// <summary>
        /// Builds a two-column borderless table in the section header. The embedded logo, if found,
        /// goes in the left cell, and a fixed bold label sits right-aligned and vertically centred
        /// in the right cell.
        /// </summary>
        protected void AddSelsatoHeader(WSection section)
        {
            WTable titlePageTable = section.HeadersFooters.Header.AddTable() as WTable;
            titlePageTable.ApplyStyle(TableStyle_NoBorderLines);
            List<float> colWidthPcts = new List<float>() { 50, 50 };
            var estimateRow = AddFirstRowToTable(section, titlePageTable, colWidthPcts);
            estimateRow.RowFormat.Paddings.Bottom = 10;
            // A missing resource gives null and no picture is added; the using block disposes the
            // stream once the picture has been appended.
            using (Stream imageStream = LoadImageStreamFromResource(LogoFileName))
            {
                if (imageStream != null)
                {
                    estimateRow.Cells[0].AddParagraph().AppendPicture(imageStream);
                }
            }
            AddParagraphToCell(estimateRow.Cells[1], "Selsato rCloud", ParaStyle_BoldNormalText).ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Right;
            estimateRow.Cells[1].CellFormat.VerticalAlignment = VerticalAlignment.Middle;
        }

        /// <summary>
        /// Uses column widths of 40, 20 and 40 percent so that the page-number field sits centred
        /// in the middle column. The empty text passed to AddParagraphToCell only provides a
        /// paragraph to hold the field.
        /// </summary>
        protected void AddPageNumberFooter(WSection section)
        {
            WTable footerTable = section.HeadersFooters.Footer.AddTable() as WTable;
            footerTable.ApplyStyle(TableStyle_NoBorderLines);
            List<float> colWidthPcts = new List<float>() { 40, 20, 40 };
            var estimateRow = AddFirstRowToTable(section, footerTable, colWidthPcts);
            estimateRow.RowFormat.Paddings.Top = 5;
            IWParagraph paragraph = AddParagraphToCell(estimateRow.Cells[1], "", ParaStyle_NormalText);
            paragraph.AppendField("Page", Syncfusion.DocIO.FieldType.FieldPage);
            paragraph.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
        }
        #endregion

        /// <summary>
        /// Resource names take the form "TaldeRen." plus the file name. The method returns null
        /// when no resource by that name is embedded.
        /// </summary>
        protected Stream LoadImageStreamFromResource(string imageName)
        {
            string resourceName = "TaldeRen." + imageName;
            var assembly = typeof(BasePDFCreator).GetTypeInfo().Assembly;
            return assembly.GetManifestResourceStream(resourceName);
        }
        /// <summary>
        /// Builds a new document titled QATitle with a bordered two-column table. It holds a row
        /// for the message, one for the inner exception's message when there is one, and one for
        /// the stack trace when it is not blank; every prompt is translated from the same
        /// "ExceptionThrown" key. The title, subject and author go on to the conversion. Returns
        /// null when called while a report is already being built, or when building fails.
        /// </summary>
        protected MemoryStream CreateExceptionReportPDF(Exception exception, string title, string subject, string author, string function = "CreatePDFReport")
        {
            MemoryStream memoryStreamPDFDocument = null;
            // Logging happens before the guard, so even a nested failure is written to the log.
            LogDebugMessage(function, "Exception Thrown: " + exception.Message);
            LogDebugMessage(function, "Stack Trace: " + exception.StackTrace);
            // A conversion failure inside this method calls back into it, and returning null here
            // ends that chain.
            if (_buildingExceptionReport)
                return null;
            _buildingExceptionReport = true;
            try
            {
                WordDocument document = CreateWordDocumentWithStyles();
                WSection section = AddSectionToWordDocument(document, PageOrientation.Portrait);
                AddDocumentHeaderParagraphToSection(section, QATitle, true);
                WTable table = AddTableToSection(section, TableStyle_BorderLines);
                List<float> columnWidths = new List<float>() { 50, 50 };
                WTableRow row = AddFirstRowToTable(section, table, columnWidths);
                AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "ExceptionThrown"), exception.Message);
                if (exception.InnerException != null)
                {
                    // New rows are filled through the same cell indexes, 0 and 1, as the first
                    // row.
                    row = table.AddRow();
                    AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "ExceptionThrown"), exception.InnerException.Message);
                }
                if (!string.IsNullOrWhiteSpace(exception.StackTrace))
                {
                    row = table.AddRow();
                    AddPromptAndValueRow(row, LocalizationManager.Translate(_cultureInfo, "ExceptionThrown"), exception.StackTrace);
                }

                // Goes through the same conversion used for normal reports. A failure there calls
                // this method again, which returns null while a report is already being built.
                memoryStreamPDFDocument = ConvertWordDocumentToMemoryStream(document, title, subject, author);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // Cleared on every exit so that the next failure can build its own report.
                _buildingExceptionReport = false;
            }

            return memoryStreamPDFDocument;
        }

        /// <summary>
        /// Splits totalPercentage equally, with each share rounded to three decimals. For example,
        /// 3 columns of 100 give 33.333 each, which sums to 99.999. Zero columns give an empty
        /// list, and a negative count makes Enumerable.Range throw.
        /// </summary>
        protected List<float> CreateEqualColumnWidths(int numberOfColumns, float totalPercentage = 100)
        {
            float equalWidth = (float)Math.Round(totalPercentage / (float)numberOfColumns, 3);
            List<float> widths = Enumerable.Range(0, numberOfColumns).Select(x => { return equalWidth; }).ToList();
            return widths;
        }
    }
}

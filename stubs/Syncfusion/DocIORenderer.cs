// Stands in for Syncfusion.DocIORenderer (Essential DocIO's PDF conversion): lays the Word
// document model out with MigraDocCore and renders it to a PdfSharpCore PDF. No licence is ever
// registered (see Licensing.cs), so the first page carries a one-line evaluation notice.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharpCore.Fonts;
using PdfSharpCore.Utils;
using SixLabors.ImageSharp.PixelFormats;
using Syncfusion.DocIO.DLS;
using MD = MigraDocCore.DocumentObjectModel;
using MDTables = MigraDocCore.DocumentObjectModel.Tables;
using MDShapes = MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;

namespace Syncfusion.DocIORenderer
{
    public class DocIORenderer : IDisposable
    {
        internal const string EvaluationNotice = "Created with an evaluation copy of Syncfusion Essential DocIO: no licence is registered.";
        private const float DefaultFontSize = 10f;

        static DocIORenderer()
        {
            if (!(GlobalFontSettings.FontResolver is DejaVuFontResolver))
                GlobalFontSettings.FontResolver = new DejaVuFontResolver();
            if (MDShapes.ImageSource.ImageSourceImpl == null)
                MDShapes.ImageSource.ImageSourceImpl = new ImageSharpImageSource<Rgba32>();
        }

        private WordDocument _word;

        public Syncfusion.Pdf.PdfDocument ConvertToPDF(WordDocument wordDocument)
        {
            _word = wordDocument;
            MD.Document document = new MD.Document();
            document.Styles.Normal.Font.Name = "Arial";
            document.Styles.Normal.Font.Size = DefaultFontSize;
            foreach (string name in _word.Styles.Keys)
                AddStyle(document, name);

            HeaderFooter header = null, footer = null;
            foreach (WSection wordSection in _word.Sections)
            {
                // A section with an empty header or footer keeps the previous section's.
                if (wordSection.HeadersFooters.Header.Items.Count > 0)
                    header = wordSection.HeadersFooters.Header;
                if (wordSection.HeadersFooters.Footer.Items.Count > 0)
                    footer = wordSection.HeadersFooters.Footer;

                MD.Section section = document.AddSection();
                WPageSetup setup = wordSection.PageSetup;
                section.PageSetup = document.DefaultPageSetup.Clone();
                section.PageSetup.PageWidth = MD.Unit.FromPoint(WPageSetup.PageWidth);
                section.PageSetup.PageHeight = MD.Unit.FromPoint(WPageSetup.PageHeight);
                section.PageSetup.Orientation = setup.Orientation == PageOrientation.Landscape ? MD.Orientation.Landscape : MD.Orientation.Portrait;
                section.PageSetup.LeftMargin = MD.Unit.FromPoint(setup.Margins.Left);
                section.PageSetup.RightMargin = MD.Unit.FromPoint(setup.Margins.Right);
                section.PageSetup.HeaderDistance = MD.Unit.FromPoint(setup.HeaderDistance);
                section.PageSetup.FooterDistance = MD.Unit.FromPoint(setup.FooterDistance);
                // As in Word, a header or footer taller than its margin pushes the body away.
                float top = setup.Margins.Top, bottom = setup.Margins.Bottom;
                if (header != null)
                {
                    top = Math.Max(top, setup.HeaderDistance + BodyHeight(header) + 4f);
                    AddBody(section.Headers.Primary.Elements, header);
                }
                if (footer != null)
                {
                    bottom = Math.Max(bottom, setup.FooterDistance + BodyHeight(footer) + 4f);
                    AddBody(section.Footers.Primary.Elements, footer);
                }
                section.PageSetup.TopMargin = MD.Unit.FromPoint(top);
                section.PageSetup.BottomMargin = MD.Unit.FromPoint(bottom);

                if (document.Sections.Count == 1)
                {
                    MD.Paragraph notice = section.AddParagraph(EvaluationNotice);
                    notice.Format.Font.Size = 8;
                    notice.Format.Font.Color = MD.Colors.Red;
                }
                AddBody(section.Elements, wordSection);
            }

            MigraDocCore.Rendering.PdfDocumentRenderer renderer = new MigraDocCore.Rendering.PdfDocumentRenderer(true);
            renderer.Document = document;
            renderer.RenderDocument();
            return new Syncfusion.Pdf.PdfDocument(renderer.PdfDocument);
        }

        public void Dispose()
        {
            _word = null;
        }

        private void AddStyle(MD.Document document, string name)
        {
            if (document.Styles.GetIndex(name) >= 0 || !(_word.Styles.TryGetValue(name, out object found) && found is WParagraphStyle wordStyle))
                return;
            string baseName = "Normal";
            if (wordStyle.BaseStyleName != null && _word.Styles.ContainsKey(wordStyle.BaseStyleName))
            {
                AddStyle(document, wordStyle.BaseStyleName);
                baseName = wordStyle.BaseStyleName;
            }
            MD.Style style = document.Styles.AddStyle(name, baseName);
            ApplyFont(style.Font, wordStyle.CharacterFormat);
            ApplyParagraphFormat(style.ParagraphFormat, wordStyle.ParagraphFormat);
        }

        private static void ApplyFont(MD.Font font, WCharacterFormat format)
        {
            if (format.FontName != null) font.Name = format.FontName;
            if (format.Size.HasValue) font.Size = format.Size.Value;
            if (format.IsBold.HasValue) font.Bold = format.IsBold.Value;
            if (format.IsItalic.HasValue) font.Italic = format.IsItalic.Value;
            if (format.Color.HasValue) font.Color = new MD.Color(format.Color.Value.R, format.Color.Value.G, format.Color.Value.B);
            if (format.Underline.HasValue) font.Underline = format.Underline.Value == UnderlineStyle.Single ? MD.Underline.Single : MD.Underline.None;
            if (format.Script.HasValue)
            {
                // MigraDoc clears one of the two when the other is set.
                font.Superscript = false;
                font.Subscript = format.Script.Value == SubSuperScript.SubScript;
                font.Superscript = format.Script.Value == SubSuperScript.SuperScript;
            }
        }

        private static void ApplyParagraphFormat(MD.ParagraphFormat mdFormat, WParagraphFormat format)
        {
            if (format.Alignment.HasValue)
                mdFormat.Alignment = format.Alignment.Value == HorizontalAlignment.Center ? MD.ParagraphAlignment.Center : format.Alignment.Value == HorizontalAlignment.Right ? MD.ParagraphAlignment.Right : MD.ParagraphAlignment.Left;
            if (format.Before.HasValue) mdFormat.SpaceBefore = MD.Unit.FromPoint(format.Before.Value);
            if (format.After.HasValue) mdFormat.SpaceAfter = MD.Unit.FromPoint(format.After.Value);
        }

        /// <summary>Adds the body's paragraphs and tables; a page break item ends the page there.</summary>
        private void AddBody(MD.DocumentElements elements, WTextBody body)
        {
            foreach (object item in body.Items)
            {
                if (item is WTable table)
                {
                    AddTable(elements, table);
                    continue;
                }
                WParagraph wordParagraph = (WParagraph)item;
                MD.Paragraph paragraph = NewParagraph(elements, wordParagraph);
                foreach (object run in wordParagraph.Items)
                {
                    switch (run)
                    {
                        case WTextRange range:
                            MD.FormattedText text = range.Link != null && range.Link.Length > 0
                                ? paragraph.AddHyperlink(range.Link, MD.HyperlinkType.Web).AddFormattedText()
                                : paragraph.AddFormattedText();
                            ApplyFont(text.Font, range.CharacterFormat);
                            string[] lines = range.Text.Replace("\r", "").Split('\n');
                            for (int i = 0; i < lines.Length; i++)
                            {
                                if (i > 0) text.AddLineBreak();
                                text.AddText(lines[i]);
                            }
                            break;
                        case WBreak lineBreak when lineBreak.BreakType == BreakType.LineBreak:
                            paragraph.AddLineBreak();
                            break;
                        case WBreak _:
                            elements.AddPageBreak();
                            paragraph = NewParagraph(elements, wordParagraph);
                            break;
                        case WField _:
                            paragraph.AddPageField();
                            break;
                        case WPicture picture:
                            byte[] bytes = picture.ImageBytes;
                            var image = paragraph.AddImage(MDShapes.ImageSource.FromBinary(Guid.NewGuid().ToString("N"), () => bytes));
                            image.Width = MD.Unit.FromPoint(picture.Width * picture.WidthScale / 100f);
                            image.Height = MD.Unit.FromPoint(picture.Height * picture.HeightScale / 100f);
                            break;
                    }
                }
            }
        }

        private static MD.Paragraph NewParagraph(MD.DocumentElements elements, WParagraph wordParagraph)
        {
            MD.Paragraph paragraph = elements.AddParagraph();
            paragraph.Style = wordParagraph.StyleName ?? "Normal";
            ApplyParagraphFormat(paragraph.Format, wordParagraph.ParagraphFormat);
            return paragraph;
        }

        /// <summary>Columns come from the first row's cell widths (later rows are copies of it);
        /// a Start cell spans the Continue cells after it; each side's border is the cell's own,
        /// else the table style's (its table borders on the outer edges).</summary>
        private void AddTable(MD.DocumentElements elements, WTable wordTable)
        {
            if (wordTable.Rows.Count == 0 || wordTable.FirstRow.Cells.Count == 0)
                return;
            WTableStyle style = wordTable.StyleName != null && _word.Styles.TryGetValue(wordTable.StyleName, out object found) ? found as WTableStyle : null;
            MDTables.Table table = elements.AddTable();
            table.LeftPadding = MD.Unit.FromPoint(5.4);
            table.RightPadding = MD.Unit.FromPoint(5.4);
            foreach (WTableCell cell in wordTable.FirstRow.Cells)
                table.AddColumn(MD.Unit.FromPoint(cell.Width));
            int columnCount = wordTable.FirstRow.Cells.Count;

            for (int rowIndex = 0; rowIndex < wordTable.Rows.Count; rowIndex++)
            {
                WTableRow wordRow = wordTable.Rows[rowIndex];
                MDTables.Row row = table.AddRow();
                row.TopPadding = MD.Unit.FromPoint(wordRow.RowFormat.Paddings.Top);
                row.BottomPadding = MD.Unit.FromPoint(wordRow.RowFormat.Paddings.Bottom);
                bool firstRow = rowIndex == 0, lastRow = rowIndex == wordTable.Rows.Count - 1;
                int count = Math.Min(columnCount, wordRow.Cells.Count);
                for (int cellIndex = 0; cellIndex < count; cellIndex++)
                {
                    WTableCell wordCell = wordRow.Cells[cellIndex];
                    int last = cellIndex;
                    if (wordCell.CellFormat.HorizontalMerge == CellMerge.Start)
                    {
                        while (last + 1 < count && wordRow.Cells[last + 1].CellFormat.HorizontalMerge == CellMerge.Continue)
                            last++;
                    }
                    MDTables.Cell cell = row.Cells[cellIndex];
                    cell.MergeRight = last - cellIndex;
                    cell.VerticalAlignment = wordCell.CellFormat.VerticalAlignment == VerticalAlignment.Middle ? MDTables.VerticalAlignment.Center
                        : wordCell.CellFormat.VerticalAlignment == VerticalAlignment.Bottom ? MDTables.VerticalAlignment.Bottom : MDTables.VerticalAlignment.Top;
                    Borders cellBorders = wordCell.CellFormat.Borders;
                    SetBorder(cell.Borders.Left, cellBorders.Left, style, b => b.Left, cellIndex == 0);
                    SetBorder(cell.Borders.Top, cellBorders.Top, style, b => b.Top, firstRow);
                    SetBorder(cell.Borders.Right, wordRow.Cells[last].CellFormat.Borders.Right, style, b => b.Right, last == columnCount - 1);
                    SetBorder(cell.Borders.Bottom, cellBorders.Bottom, style, b => b.Bottom, lastRow);
                    for (int merged = cellIndex; merged <= last; merged++)
                    {
                        // MigraDoc draws a merged cell's edges from the cells it covers.
                        if (merged > cellIndex)
                            row.Cells[merged].Borders = cell.Borders.Clone();
                        AddBody(cell.Elements, wordRow.Cells[merged]);
                    }
                    cellIndex = last;
                }
            }
        }

        private static void SetBorder(MD.Border border, Border own, WTableStyle style, Func<Borders, Border> side, bool outerEdge)
        {
            BorderStyle? borderStyle = own.Style;
            MigraDocCore.DocumentObjectModel.Color color = MD.Colors.Black;
            Drawing.Color? ownColor = own.LineColor;
            if (!borderStyle.HasValue && style != null)
            {
                Border styleBorder = outerEdge && side(style.TableProperties.Borders).Style.HasValue ? side(style.TableProperties.Borders) : side(style.CellProperties.Borders);
                borderStyle = styleBorder.Style;
                ownColor = ownColor ?? styleBorder.LineColor;
            }
            if (ownColor.HasValue)
                color = new MD.Color(ownColor.Value.R, ownColor.Value.G, ownColor.Value.B);
            if (borderStyle == BorderStyle.Single || borderStyle == BorderStyle.Double)
            {
                border.Style = MD.BorderStyle.Single;
                // MigraDoc draws no double line: a double border is drawn as a thicker one.
                border.Width = MD.Unit.FromPoint(borderStyle == BorderStyle.Double ? 2.25 : 0.5);
                border.Color = color;
            }
            else
            {
                border.Visible = false;
            }
        }

        /// <summary>Estimated height in points of a header or footer: its paragraphs' lines and
        /// pictures, and its table rows with their paddings.</summary>
        private float BodyHeight(WTextBody body)
        {
            float height = 0f;
            foreach (object item in body.Items)
            {
                if (item is WTable table)
                    height += table.Rows.Sum(row => row.RowFormat.Paddings.Top + row.RowFormat.Paddings.Bottom + row.Cells.Select(BodyHeight).DefaultIfEmpty(0f).Max());
                else
                {
                    WParagraph paragraph = (WParagraph)item;
                    float line = FontSize(paragraph.StyleName) * 1.2f;
                    float pictures = paragraph.Items.OfType<WPicture>().Select(p => p.Height * p.HeightScale / 100f).DefaultIfEmpty(0f).Max();
                    height += Math.Max(line, pictures) + line * paragraph.Items.OfType<WBreak>().Count();
                }
            }
            return height;
        }

        private float FontSize(string styleName)
        {
            while (styleName != null && _word.Styles.TryGetValue(styleName, out object found) && found is WParagraphStyle style)
            {
                if (style.CharacterFormat.Size.HasValue)
                    return style.CharacterFormat.Size.Value;
                styleName = style.BaseStyleName;
            }
            return DefaultFontSize;
        }
    }

    /// <summary>Every font family is drawn with DejaVu Sans (Debian packages fonts-dejavu-core and,
    /// for the oblique faces, fonts-dejavu-extra), in its bold and oblique faces as asked.</summary>
    internal class DejaVuFontResolver : IFontResolver
    {
        private const string FontFolder = "/usr/share/fonts/truetype/dejavu";

        public string DefaultFontName => "DejaVu Sans";

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            string face = "DejaVuSans" + (isBold && isItalic ? "-BoldOblique" : isBold ? "-Bold" : isItalic ? "-Oblique" : "");
            return new FontResolverInfo(face);
        }

        public byte[] GetFont(string faceName) => File.ReadAllBytes(Path.Combine(FontFolder, faceName + ".ttf"));
    }
}

// Stands in for Syncfusion.DocIO (Essential DocIO): the Word document model the report creators
// build (styles, sections with page setup, headers and footers, paragraphs, text ranges, pictures,
// tables); DocIORenderer turns it into a PDF.
using System;
using System.Collections.Generic;
using System.IO;
using Syncfusion.Drawing;

namespace Syncfusion.DocIO
{
    public enum FieldType { FieldPage }
}

namespace Syncfusion.DocIO.DLS
{
    public enum PageOrientation { Portrait, Landscape }
    public enum BorderStyle { None, Single, Double }
    public enum HorizontalAlignment { Left, Center, Right }
    public enum VerticalAlignment { Top, Middle, Bottom }
    public enum CellMerge { None, Start, Continue }
    public enum HyperlinkType { None, WebLink }
    public enum BreakType { PageBreak, LineBreak }
    public enum UnderlineStyle { None, Single }
    public enum SubSuperScript { None, SuperScript, SubScript }

    public class WordDocument : IDisposable
    {
        internal readonly List<WSection> Sections = new List<WSection>();
        internal readonly Dictionary<string, object> Styles = new Dictionary<string, object>();

        public WParagraphStyle AddParagraphStyle(string name)
        {
            WParagraphStyle style = new WParagraphStyle(name);
            Styles[name] = style;
            return style;
        }

        public WTableStyle AddTableStyle(string name)
        {
            WTableStyle style = new WTableStyle();
            Styles[name] = style;
            return style;
        }

        public WSection AddSection()
        {
            WSection section = new WSection();
            Sections.Add(section);
            return section;
        }

        public void Dispose()
        {
            Sections.Clear();
            Styles.Clear();
        }
    }

    /// <summary>Character formatting; only the values set here override the style's.</summary>
    public class WCharacterFormat
    {
        internal string FontName;
        internal float? Size;
        internal bool? IsBold, IsItalic;
        internal Color? Color;
        internal UnderlineStyle? Underline;
        internal SubSuperScript? Script;

        public Font Font { get => new Font(FontName, Size ?? 10f); set { FontName = value.Name; Size = value.Size; } }
        public float FontSize { get => Size ?? 10f; set => Size = value; }
        public bool Bold { get => IsBold == true; set => IsBold = value; }
        public bool Italic { get => IsItalic == true; set => IsItalic = value; }
        public Color TextColor { get => Color ?? Drawing.Color.Black; set => Color = value; }
        public UnderlineStyle UnderlineStyle { get => Underline ?? UnderlineStyle.None; set => Underline = value; }
        public SubSuperScript SubSuperScript { get => Script ?? SubSuperScript.None; set => Script = value; }
    }

    public class WParagraphFormat
    {
        internal HorizontalAlignment? Alignment;
        internal float? Before, After;

        public HorizontalAlignment HorizontalAlignment { get => Alignment ?? HorizontalAlignment.Left; set => Alignment = value; }
        public float BeforeSpacing { get => Before ?? 0f; set => Before = value; }
        public float AfterSpacing { get => After ?? 0f; set => After = value; }
    }

    public class WParagraphStyle
    {
        internal WParagraphStyle(string name) => Name = name;

        public string Name { get; }
        internal string BaseStyleName { get; private set; }
        public WCharacterFormat CharacterFormat { get; } = new WCharacterFormat();
        public WParagraphFormat ParagraphFormat { get; } = new WParagraphFormat();

        public void ApplyBaseStyle(string styleName) => BaseStyleName = styleName;
    }

    public class WTableStyle
    {
        public TableStyleFormat TableProperties { get; } = new TableStyleFormat();
        public TableStyleFormat CellProperties { get; } = new TableStyleFormat();
    }

    public class TableStyleFormat
    {
        public Borders Borders { get; } = new Borders();
    }

    public class Border
    {
        internal BorderStyle? Style;
        internal Color? LineColor;

        public BorderStyle BorderType { get => Style ?? BorderStyle.None; set => Style = value; }
        public Color Color { get => LineColor ?? Drawing.Color.Black; set => LineColor = value; }

        internal void CopyFrom(Border other)
        {
            Style = other.Style;
            LineColor = other.LineColor;
        }
    }

    public class Borders
    {
        public Border Left { get; } = new Border();
        public Border Top { get; } = new Border();
        public Border Right { get; } = new Border();
        public Border Bottom { get; } = new Border();

        /// <summary>Sets all four sides.</summary>
        public BorderStyle BorderType
        {
            get => Left.BorderType;
            set { Left.BorderType = value; Top.BorderType = value; Right.BorderType = value; Bottom.BorderType = value; }
        }

        /// <summary>Sets the colour of all four sides.</summary>
        public Color Color
        {
            get => Left.Color;
            set { Left.Color = value; Top.Color = value; Right.Color = value; Bottom.Color = value; }
        }
    }

    public interface IWTextRange
    {
        WCharacterFormat CharacterFormat { get; }
    }

    public interface IWPicture
    {
        float Width { get; }
        float WidthScale { get; set; }
        float HeightScale { get; set; }
    }

    public interface IWParagraph
    {
        WParagraphFormat ParagraphFormat { get; }
        void ApplyStyle(string styleName);
        IWTextRange AppendText(string text);
        void AppendBreak(BreakType breakType);
        IWTextRange AppendHyperlink(string link, string text, HyperlinkType type);
        void AppendField(string fieldName, Syncfusion.DocIO.FieldType fieldType);
        IWPicture AppendPicture(Stream imageStream);
        IWPicture AppendPicture(byte[] imageBytes);
    }

    internal class WTextRange : IWTextRange
    {
        public WTextRange(string text, string link)
        {
            Text = text;
            Link = link;
        }

        public string Text { get; }
        /// <summary>The web address of a hyperlink's display text; null for plain text.</summary>
        public string Link { get; }
        public WCharacterFormat CharacterFormat { get; } = new WCharacterFormat();
    }

    internal class WBreak
    {
        public BreakType BreakType;
    }

    internal class WField
    {
        public Syncfusion.DocIO.FieldType FieldType;
    }

    /// <summary>Width and Height are the image's size in points (pixels at its resolution, 96 dpi
    /// when it has none); the scales are percentages.</summary>
    internal class WPicture : IWPicture
    {
        public WPicture(byte[] imageBytes)
        {
            ImageBytes = imageBytes;
            SixLabors.ImageSharp.IImageInfo info = SixLabors.ImageSharp.Image.Identify(imageBytes);
            if (info == null)
            {
                throw new NotSupportedException("The picture is not in a known image format.");
            }
            double dpiX = 96d, dpiY = 96d;
            var metadata = info.Metadata;
            if (metadata.ResolutionUnits == SixLabors.ImageSharp.Metadata.PixelResolutionUnit.PixelsPerInch && metadata.HorizontalResolution > 1d && metadata.VerticalResolution > 1d)
            {
                dpiX = metadata.HorizontalResolution;
                dpiY = metadata.VerticalResolution;
            }
            Width = (float)(info.Width * 72d / dpiX);
            Height = (float)(info.Height * 72d / dpiY);
        }

        public byte[] ImageBytes { get; }
        public float Width { get; }
        public float Height { get; }
        public float WidthScale { get; set; } = 100f;
        public float HeightScale { get; set; } = 100f;
    }

    public class WParagraph : IWParagraph
    {
        internal readonly List<object> Items = new List<object>();
        internal string StyleName;

        public WParagraphFormat ParagraphFormat { get; } = new WParagraphFormat();

        public void ApplyStyle(string styleName) => StyleName = styleName;

        public IWTextRange AppendText(string text)
        {
            WTextRange range = new WTextRange(text ?? "", null);
            Items.Add(range);
            return range;
        }

        public void AppendBreak(BreakType breakType) => Items.Add(new WBreak { BreakType = breakType });

        public IWTextRange AppendHyperlink(string link, string text, HyperlinkType type)
        {
            WTextRange range = new WTextRange(text ?? "", link ?? "");
            Items.Add(range);
            return range;
        }

        public void AppendField(string fieldName, Syncfusion.DocIO.FieldType fieldType) => Items.Add(new WField { FieldType = fieldType });

        public IWPicture AppendPicture(Stream imageStream)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                imageStream.CopyTo(memoryStream);
                return AppendPicture(memoryStream.ToArray());
            }
        }

        public IWPicture AppendPicture(byte[] imageBytes)
        {
            WPicture picture = new WPicture(imageBytes);
            Items.Add(picture);
            return picture;
        }
    }

    /// <summary>A run of paragraphs and tables: a section's body, a header or footer, a table cell.</summary>
    public class WTextBody
    {
        internal readonly List<object> Items = new List<object>();

        public IWParagraph AddParagraph()
        {
            WParagraph paragraph = new WParagraph();
            Items.Add(paragraph);
            return paragraph;
        }

        public WTable AddTable()
        {
            WTable table = new WTable();
            Items.Add(table);
            return table;
        }
    }

    public class HeaderFooter : WTextBody
    {
    }

    public class WHeadersFooters
    {
        public HeaderFooter Header { get; } = new HeaderFooter();
        public HeaderFooter Footer { get; } = new HeaderFooter();
    }

    public class MarginsF
    {
        public float Left { get; set; } = 72f;
        public float Right { get; set; } = 72f;
        public float Top { get; set; } = 72f;
        public float Bottom { get; set; } = 72f;
    }

    /// <summary>A Letter page (612 x 792 pt) with Word's default margins and header/footer distances.</summary>
    public class WPageSetup
    {
        internal const float PageWidth = 612f, PageHeight = 792f;

        public PageOrientation Orientation { get; set; } = PageOrientation.Portrait;
        public MarginsF Margins { get; } = new MarginsF();
        internal float HeaderDistance { get; } = 36f;
        public float FooterDistance { get; set; } = 36f;

        /// <summary>The width between the left and right margins.</summary>
        public float ClientWidth => (Orientation == PageOrientation.Landscape ? PageHeight : PageWidth) - Margins.Left - Margins.Right;
    }

    /// <summary>Each section starts on a new page. A section without its own header or footer
    /// repeats the one of the section before, as Word links them.</summary>
    public class WSection : WTextBody
    {
        public WPageSetup PageSetup { get; } = new WPageSetup();
        public WHeadersFooters HeadersFooters { get; } = new WHeadersFooters();
    }

    public class CellPaddings
    {
        public float Top { get; set; }
        public float Bottom { get; set; }
    }

    public class RowFormat
    {
        public CellPaddings Paddings { get; } = new CellPaddings();
    }

    public class CellFormat
    {
        public CellMerge HorizontalMerge { get; set; } = CellMerge.None;
        public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Top;
        public Borders Borders { get; } = new Borders();
    }

    public class WTableCell : WTextBody
    {
        public float Width { get; set; }
        public CellFormat CellFormat { get; } = new CellFormat();
    }

    public class WTableRow
    {
        public List<WTableCell> Cells { get; } = new List<WTableCell>();
        public RowFormat RowFormat { get; } = new RowFormat();

        public WTableCell AddCell()
        {
            WTableCell cell = new WTableCell();
            Cells.Add(cell);
            return cell;
        }
    }

    public class WTable
    {
        internal readonly List<WTableRow> Rows = new List<WTableRow>();
        internal string StyleName;

        public WTableRow FirstRow => Rows.Count > 0 ? Rows[0] : null;
        public WTableRow LastRow => Rows.Count > 0 ? Rows[Rows.Count - 1] : null;

        public void ApplyStyle(string styleName) => StyleName = styleName;

        /// <summary>Adds a row with the format of the last one: as many cells, of the same widths,
        /// vertical alignment and borders, and the same paddings; no content and no merge.</summary>
        public WTableRow AddRow()
        {
            WTableRow previous = LastRow;
            WTableRow row = new WTableRow();
            if (previous != null)
            {
                row.RowFormat.Paddings.Top = previous.RowFormat.Paddings.Top;
                row.RowFormat.Paddings.Bottom = previous.RowFormat.Paddings.Bottom;
                foreach (WTableCell previousCell in previous.Cells)
                {
                    WTableCell cell = row.AddCell();
                    cell.Width = previousCell.Width;
                    cell.CellFormat.VerticalAlignment = previousCell.CellFormat.VerticalAlignment;
                    cell.CellFormat.Borders.Left.CopyFrom(previousCell.CellFormat.Borders.Left);
                    cell.CellFormat.Borders.Top.CopyFrom(previousCell.CellFormat.Borders.Top);
                    cell.CellFormat.Borders.Right.CopyFrom(previousCell.CellFormat.Borders.Right);
                    cell.CellFormat.Borders.Bottom.CopyFrom(previousCell.CellFormat.Borders.Bottom);
                }
            }
            Rows.Add(row);
            return row;
        }
    }
}
